/*
 * Closing an order runs as a chain of levels, from free-shipping checks through header promotions,
 * closure info, save/send and PDF display. Each level either passes straight to the next or opens
 * a popup whose confirm command calls the next level. A close command usually just dismisses its
 * popup, so the chain stops and the order stays open. All levels read and update the shared
 * TestataOrdine through GestioneDocumento, and the chain ends in CloseFunction. The file also
 * holds catalog-search state properties and the opening of the size/colour and promotion panel
 * from search results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight.Messaging;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using BraneLio.Forms.PopUpMvvm.PromozioniTestata;
using BraneLio.Forms.PopUpMvvm.RigaOrdineGiaInserita;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using DLToolkit.Forms.Controls.Models;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : BraneLio.Forms.UtilityMvvm.FunctionViewModelBase, IDisposable
    {
        private void ChiusuraDocumento_SecondoLivello()
        {
            // Second level: looks for header promotions tied to a minimum order or free shipping.
            // If none exist, the check is skipped and the third level runs at once.
            List<RigaPromozioneXVisualizzazione> listaPromozioniDiTestata = GestioneDocumento.GetTestatePromozioniPerMinimoOrdine_PortoFranco(Ambiente.ambienteCorrente, this.TestataOrdine);

            if (listaPromozioniDiTestata.Any())
            {
                // Only the first promotion found is used. The null-conditional keeps a null first
                // element from throwing, but then testataPromo is null.
                TestataPromozione testataPromo = listaPromozioniDiTestata.FirstOrDefault()?.testata;

                List<RigaOrdine> righeNormaliOrdine = CarrelloModel.DatabaseRowCollection.ToList();
                RigaPromozione rigaPromoApplicabile = new RigaPromozione();
                List<RigaPromozione> listaRigheDifferenza = new List<RigaPromozione>();
                bool importoMinimoSuperato = true;
                decimal importoMancante = 0;
                decimal valoreOrdineAlNettoSconti = 0;
                decimal percentualeMediaSconto = 0;
                decimal valoreOrdineNetto = 0;
                // righeNormaliOrdine and the out arguments are filled or replaced by the
                // call. Only the values read after it (totals, missing amount, difference rows,
                // average discount) drive the popup.
                importoMinimoSuperato = GestioneDocumento.GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente.ambienteCorrente, this.TestataOrdine, ref righeNormaliOrdine, null, testataPromo, out rigaPromoApplicabile, out valoreOrdineAlNettoSconti, out importoMancante, out listaRigheDifferenza, out percentualeMediaSconto, out valoreOrdineNetto);

                // The returned flag is overridden. With no applicable promotion row, or a row that
                // still charges shipping above zero, the minimum counts as not reached and the
                // shipping popup is shown.
                if (rigaPromoApplicabile == null || rigaPromoApplicabile.AmmontareSpeseDiTrasporto > 0)
                {
                    importoMinimoSuperato = false;
                }

                if (importoMinimoSuperato)
                {
                    ChiusuraDocumento_TerzoLivello();
                }
                else
                {
                    // A null promotion row sends both thresholds and the shipping amount as 0. The
                    // popup also gets the order value net of discounts, the average discount and
                    // the difference rows.
                    SpeseTrasportoPopUpViewModel spesePopUp = new SpeseTrasportoPopUpViewModel(valoreOrdineAlNettoSconti, percentualeMediaSconto, rigaPromoApplicabile?.AmmontareImportoMinimo ?? 0, rigaPromoApplicabile?.AmmontareImportoMinimo_2 ?? 0, rigaPromoApplicabile?.AmmontareSpeseDiTrasporto ?? 0, listaRigheDifferenza);
                    PopUpManager.OpenPopUp(spesePopUp);
                    // Forcing free shipping despite the shortfall marks the header with anomaly
                    // code ANIMPMINPF and zero shipping. If the code was already ANIMPMIN, the
                    // label is appended after " - "; otherwise the description is replaced. The
                    // header is saved before the chain moves on.
                    spesePopUp.ForzaSpese = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        if (TestataOrdine.CodiceAnomaliaDocumento == "ANIMPMIN")
                        {
                            TestataOrdine.DescrizioneAnomaliaDocumento += " - " + TranslateHelper.GetLabel("GestioneOrdineMvvm.PortoFrancoNonConforme");
                        }
                        else
                        {
                            TestataOrdine.DescrizioneAnomaliaDocumento = TranslateHelper.GetLabel("GestioneOrdineMvvm.PortoFrancoNonConforme");
                        }

                        TestataOrdine.CodiceAnomaliaDocumento = "ANIMPMINPF";
                        TestataOrdine.AmmontareSpeseDiTrasporto = 0M;
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        ChiusuraDocumento_TerzoLivello();
                    });


                    // Accepting the charge applies the selected header promotion (testataPromo) to
                    // the order, then continues with the third level.
                    spesePopUp.ApplicaSpese = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        GestioneDocumento.ApplicaPromozioneTestata(Ambiente.ambienteCorrente, this.TestataOrdine, testataPromo);
                        ChiusuraDocumento_TerzoLivello();
                    });

                }
            }
            else
            {
                ChiusuraDocumento_TerzoLivello();
            }
        }

        private void ChiusuraDocumento_TerzoLivello()
        {
            // Third level: gathers header promotions that may apply to this order. An empty list
            // skips straight to the fourth level.
            List<RigaPromozioneXVisualizzazione> listaPromozioniPotenziali = GestioneDocumento.GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente.ambienteCorrente, this.TestataOrdine, true);

            if (listaPromozioniPotenziali.Any())
            {
                // Picks the promotions of type TMQXPRRI_PMRQXTMRI that are not applicable. These
                // must be confirmed away before the general header-promotion popup is shown.
                List<RigaPromozioneXVisualizzazione> listaPromozioniDiTestata_TMQXPRRI = listaPromozioniPotenziali.Where(x => x.testata.TipoPromozione == TipoTestataPromozione.TMQXPRRI_PMRQXTMRI && !x.IsApplicabile).ToList();

                if (listaPromozioniDiTestata_TMQXPRRI.Any())
                {

                    // Shows the non-applicable promotions first. Closing this popup stops the
                    // chain with those promotions still on the order.
                    PromozioniNonApplicabiliPopUpViewModel promotariffe = new PromozioniNonApplicabiliPopUpViewModel(listaPromozioniDiTestata_TMQXPRRI);
                    PopUpManager.OpenPopUp(promotariffe);
                    promotariffe.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    promotariffe.ConfirmCommand = new Command(() =>
                    {
                        foreach (RigaPromozioneXVisualizzazione rigaPrXVisual in listaPromozioniDiTestata_TMQXPRRI)
                        {
                            // Each non-applicable promotion is removed from the order by its
                            // header code before the promotion popup opens, so that popup sees the
                            // reduced set.
                            GestioneDocumento.EliminaPromozioneTestata(Ambiente.ambienteCorrente, this.TestataOrdine, rigaPrXVisual.testata.Codice);
                        }
                        PopUpManager.ClosePopUp();

                        PromozioniTestataPopUpViewModel promoTestataPopUp = new PromozioniTestataPopUpViewModel(this.TestataOrdine, this.FunctionId, 500, 500);
                        PopUpManager.OpenPopUp(promoTestataPopUp);

                        //PopUp Promozioni Testata
                        promoTestataPopUp.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            // Closing still reloads the cart, since promotions may have changed in
                            // the popup, but the chain stops here.
                            CarrelloModel.RicaricaListaPerCambioPromozione();
                        });

                        promoTestataPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            // The cart is reloaded before the fourth level, so the rows reflect
                            // the promotions as confirmed.
                            CarrelloModel.RicaricaListaPerCambioPromozione();

                            ChiusuraDocumento_QuartoLivello();
                        });

                    });

                }
                else
                {

                    //PopUp Promozioni Testata
                    PromozioniTestataPopUpViewModel promoTestataPopUp = new PromozioniTestataPopUpViewModel(this.TestataOrdine, this.FunctionId, 500, 500);
                    // Same popup and commands as the confirm path above, used when no
                    // non-applicable promotion has to be removed first.
                    PopUpManager.OpenPopUp(promoTestataPopUp);
                    promoTestataPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        CarrelloModel.RicaricaListaPerCambioPromozione();
                    });

                    promoTestataPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        CarrelloModel.RicaricaListaPerCambioPromozione();

                        ChiusuraDocumento_QuartoLivello();
                    });
                }

            }
            else
            {
                ChiusuraDocumento_QuartoLivello();
            }

        }

        private void ChiusuraDocumento_QuartoLivello()
        {
            // Fourth level: the closure-info popup opens only when the business layer reports that
            // information is required or that a closing date is wrong. Otherwise the chain moves
            // straight to the fifth level.
            if (GestioneDocumento.IsRichiestaInfoOErroreDataChiusuraDocumento(Ambiente.ambienteCorrente, TestataOrdine))
            {
                bool isIVAModificata = false;

                InfoDatiChiusuraDocumentoViewModel infoDati = new InfoDatiChiusuraDocumentoViewModel(this.TestataOrdine, FunctionId);
                PopUpManager.OpenPopUp(infoDati);
                infoDati.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                });

                infoDati.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    if (isIVAModificata)
                    {
                        GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente.ambienteCorrente, this.TestataOrdine);
                    }

                    // The internal note typed in the popup replaces NotaEstesa. The header is
                    // saved and the note switch refreshed before the fifth level runs.
                    this.TestataOrdine.NotaEstesa = infoDati.NotaInterna;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, this.TestataOrdine);
                    this.RefreshSwitchNote();
                    ChiusuraDocumento_QuintoLivello();
                });

            }
            else
            {
                ChiusuraDocumento_QuintoLivello();
            }
        }

        /// <summary>
        /// Fifth level, public so it can be entered directly. A return order is closed as
        /// definitive without asking and gets no PDF step here. Any other order goes through the
        /// closing popup.
        /// </summary>
        public void ChiusuraDocumento_QuintoLivello()
        {
            if (this.IsOrdineDiReso)
            {
                GestioneDocumento.UpdateChiusuraAndSospensioneTestata(Ambiente.ambienteCorrente, this.TestataOrdine, true);

                TestataOrdine testataOrdine = this.TestataOrdine;
                // A property cannot be passed by ref in C#, so a local copy is used. If the call
                // assigns a new object, this.TestataOrdine does not receive it. The minimum order
                // amount from the parameters decides which blocking anomalies are set.
                GestioneDocumento.SetAnomalieXBloccoInoltro(Ambiente.ambienteCorrente, ref testataOrdine, (decimal)Ambiente.ambienteCorrente.ParametriDAL.ImportoMinimoOrdine);

                // When the catalog search is open in full screen, FullScreenCommand runs before
                // the function closes. The same guard comes before each CloseFunction call in this
                // file.
                if (this.IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                {
                    RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                }

                // The success message shows the customer's code and description on separate lines,
                // and its OK button closes the whole function.
                AlertPopUpViewModel popUp = new AlertPopUpViewModel("Reso", "Richiesta reso creata con successo per il cliente\n" + this.TestataOrdine.ClienteDoc.Codice + "\n" + this.TestataOrdine.ClienteDoc.Descrizione, "Ok");
                PopUpManager.OpenPopUp(popUp);
                popUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    CloseFunction();
                });
            }
            else
            {
                // This branch only runs for non-return orders, so the popup always receives false.
                ChiusuraDocumentoViewModel chiusuraDocumento = new ChiusuraDocumentoViewModel(this.IsOrdineDiReso);

                PopUpManager.OpenPopUp(chiusuraDocumento);
                chiusuraDocumento.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                chiusuraDocumento.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    // The popup's choices: delete the document, or save it as definitive (closed and
                    // released) or provisional, then send it now or leave it to the unsent list.
                    if (chiusuraDocumento.IsActiveDelete)
                    {
                        // Deleting removes the document by its processing ID and progressive
                        // number, then closes the function. The return skips saving, anomaly
                        // checks and PDF display.
                        GestioneDocumento.DeleteDocumento(Ambiente.ambienteCorrente, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione);
                        if (this.IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                        {
                            RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                        }
                        CloseFunction();
                        return;
                    }

                    // The popup's definitive flag sets the closure and suspension state. The
                    // blocking anomalies are then recomputed on a local copy, as in the return
                    // branch.
                    GestioneDocumento.UpdateChiusuraAndSospensioneTestata(Ambiente.ambienteCorrente, this.TestataOrdine, chiusuraDocumento.IsStatoDocumentoDefinitivo);
                    TestataOrdine testataOrdine = this.TestataOrdine;
                    GestioneDocumento.SetAnomalieXBloccoInoltro(Ambiente.ambienteCorrente, ref testataOrdine, (decimal)Ambiente.ambienteCorrente.ParametriDAL.ImportoMinimoOrdine);

                    // Sending at once needs both choices. A provisional document is never sent
                    // here, even if immediate sending was ticked.
                    if (chiusuraDocumento.IsStatoDocumentoDefinitivo && chiusuraDocumento.IsInvioDocumentoImmediato)
                    {
                        // Sent as the unsent list sends it: the sync view with this document only; the
                        // PDF follows when the view is closed.
                        SincronizzazioneView view = new SincronizzazioneView(Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.INOLTRA, false, true)
                        {
                            listaTestateDaInoltrare = new List<TestataOrdine> { this.TestataOrdine },
                            HeightRequest = 535,
                            WidthRequest = 550,
                        };
                        // This is an older-style view rather than a view model, so it uses
                        // OpenOldPopUp and is removed with CloseOldPopUp in its closed handler.
                        PopUpManager.OpenOldPopUp(view);
                        view.closed += (s, e) =>
                        {
                            PopUpManager.CloseOldPopUp();
                            ChiusuraDocumento_SestoLivello(chiusuraDocumento.IsVisualizzaPDFDocumento);
                        };
                        // Returning here makes the sixth level run once, after the sync view
                        // closes, instead of also running straight away.
                        return;
                    }

                    // Without an immediate send, the sixth level runs directly with the popup's
                    // PDF choice.
                    ChiusuraDocumento_SestoLivello(chiusuraDocumento.IsVisualizzaPDFDocumento);
                });
            }
        }

        /// <summary>
        /// Sixth level: when no PDF is wanted it only leaves full screen and closes the function.
        /// Otherwise it generates the PDF in one of two ways, chosen by a parameter.
        /// </summary>
        private void ChiusuraDocumento_SestoLivello(bool isVisualizzaPDF)
        {
            if (isVisualizzaPDF)
            {
                //Setto i totali interni del documento prima di passarli alla generazione PDF
                TestataOrdine testataOrdine = TestataOrdine;
                // Totals are computed on a local copy passed by ref, and that copy is what both
                // PDF paths use.
                GestioneDocumento.SetTotaliDocumento(Ambiente.ambienteCorrente, ref testataOrdine);


                if (this.IsOrdineDiReso)
                {
                    // A return PDF needs a note on every row. One row without additional
                    // descriptions shows the alert, and the return leaves the function open.
                    if (this.CarrelloModel.DatabaseRowCollection.Any(i => !i.IsRigaConDescrizioniAggiuntive))
                    {
                        PopUpManager.OpenAlertPopUp("Attenzione!", "Non è possibile creare il PDF perché sono presenti delle righe di reso senza nota.", "OK");
                        return;
                    }
                }

                // With the new PDF printing enabled, the PDF is built with every option off except
                // the return flag and opened straight away. CloseFunction is not called on this
                // path.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                {
                    string pdfPath = Utility_view.GenerazioneTestataPerPDF(testataOrdine, false, false, false, false, false, false, false, false, false, false, null, null, this.IsOrdineDiReso, false, false, false, false);

                    // The generated path is passed as returned, whereas the older path below joins
                    // it to the base directory and adds ".pdf".
                    AperturaPdfDocumento(pdfPath, true);
                }
                else
                {
                    // The document counts as an accompanying invoice when its causale equals the
                    // parameter's causale for photographic offers. The two flags passed to the
                    // popup are opposites of each other.
                    bool isFatturaAccompagnatoria = GestioneParametri.CausaleDocumentoOffertaFotografica(Ambiente.ambienteCorrente) == TestataOrdine.PkDocDefinitivo.CausaleDocumento;

                    ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel configurazionePDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(!isFatturaAccompagnatoria, isFatturaAccompagnatoria, testataOrdine.IndirizzoDoc, this.IsOrdineDiReso, false, false, false, false);

                    PopUpManager.OpenPopUp(configurazionePDF);

                    configurazionePDF.CloseCommand = new Command(() =>
                    {
                        // Cancelling PDF configuration still ends the closure and closes the
                        // function. The document was already saved at the fifth level.
                        PopUpManager.ClosePopUp();
                        if (this.IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                        {
                            RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                        }
                        CloseFunction();
                    });

                    configurazionePDF.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();

                        // The short await after showing the loading popup lets it appear before
                        // the synchronous PDF generation blocks the UI thread.
                        PopUpManager.OpenPopUpCaricamento("");

                        await Task.Delay(150);

                        // Every print option comes from the configuration popup, except
                        // isInoltrato, which is always false, and the return flag, which comes
                        // from this view model.
                        string pdfPath = Utility_view.GenerazioneTestataPerPDF(testataOrdine, false, configurazionePDF.IsVisualizzaSoloNetto, isInoltrato: false, isConFoto: configurazionePDF.IsVisualizzaPDFConFoto, isVisualizzaBarcode: configurazionePDF.IsVisualizzaBarcode, isStampaPDFOrdine: configurazionePDF.IsActivePDFOrdine, isStampaPDFOfferta: configurazionePDF.IsActivePDFOfferta, isConFotoPDFOfferta: configurazionePDF.IsVisualizzaPDFOffertaConFoto, isMostraSoloNettoPDFOfferta: configurazionePDF.IsVisualizzaSoloNettoPDFOfferta, isVisualizzaBarcodePDFOfferta: configurazionePDF.IsVisualizzaBarcodePDFOfferta, codiceLingua: configurazionePDF.LinguaSelezionataCV, codiceLinguaOrdine: configurazionePDF.LinguaSelezionataCVOrdine, isOrdineDiReso: this.IsOrdineDiReso, IsStampaConsegnato: configurazionePDF.IsStampaConsegnato, IsStampaSaldato: configurazionePDF.IsStampaSaldato, IsStampaResiduo: configurazionePDF.IsStampaResiduo, IsStampaEvadibile: configurazionePDF.IsStampaEvadibile);
                        string temporaryPath = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pdfPath + ".pdf");

                        AperturaPdfDocumento(temporaryPath, true);

                        if (this.IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                        {
                            RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                        }
                        CloseFunction();
                    });
                }
            }
            else
            {
                if (this.IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                {
                    RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                }
                CloseFunction();
            }
        }

        /// <summary>
        /// Opens a PDF in the attachment viewer, set up for mail. For a return, the recipient is
        /// the return-request address from the parameters; otherwise it is the document address's
        /// e-mail. A null address becomes an empty string.
        /// </summary>
        public void AperturaPdfDocumento(string path, bool isLoadSize)
        {
            string mailAdressCliente;

            if (this.IsOrdineDiReso)
            {
                mailAdressCliente = GestioneParametri.IndirizzoMailXInvioRichiestaReso(Ambiente.ambienteCorrente) ?? string.Empty;
            }
            else
            {
                mailAdressCliente = this.TestataOrdine.IndirizzoDoc.EMailAddress ?? string.Empty;
            }

            string bodyMex = string.Empty;

            if (this.IsOrdineDiReso)
            {
                // The return body contains the registration date, customer code and company name.
                // No file size is added here, even when isLoadSize is true.
                bodyMex = $"MYMB RESI - {TestataOrdine.DataRegistrazione} - {TestataOrdine.ClienteDoc.Codice}: {TestataOrdine.ClienteDoc.RagioneSociale}";
            }
            else
            {
                if (isLoadSize)
                {
                    // Reading the size needs the file to exist at path; FileInfo.Length throws if
                    // it is missing.
                    string dimensioneFile = GetFileSizePdf(path);
                    bodyMex = $"{TestataOrdine.PkDocDefinitivo.CausaleDocumento} ORDINE N° {TestataOrdine.IDElaborazione} - {dimensioneFile}";
                }
                else
                {
                    bodyMex = $"{TestataOrdine.PkDocDefinitivo.CausaleDocumento} ORDINE N° {TestataOrdine.IDElaborazione}";
                }
            }

            // The same text goes to the viewer's constructor and to SetRiferimentiMail as its
            // third argument, with a single recipient.
            VisualizzatoreAllegatoViewModel visualizzatoreAllegato = new VisualizzatoreAllegatoViewModel(bodyMex, path);
            visualizzatoreAllegato.SetRiferimentiMail(new string[] { mailAdressCliente }, null, bodyMex, string.Empty);

            // The viewer is not opened here. It is published on MessagingCenter under
            // "openAllegatoBacheca", and a subscriber to that message handles it.
            MessagingCenter.Send(visualizzatoreAllegato, "openAllegatoBacheca");
        }


        /// <summary>
        /// Converts a byte length to a readable size by dividing by 1024 until it is under 1024 or
        /// reaches GB. For example, 1,536,000 bytes becomes 1500 and then 1.46484375, shown as
        /// "1.46 MB". The decimal separator follows the current culture, and larger files stay in
        /// GB.
        /// </summary>
        private string GetFileSizePdf(string path)
        {
            string path_to_your_file = path;
            string fileSize = string.Empty;
            float len = new System.IO.FileInfo(path_to_your_file).Length;
            // An empty file returns "0 B" directly, without entering the loop.
            if (len == 0)
            {
                fileSize = "0 B";
            }
            else
            {
                String[] sizes = { "B", "KB", "MB", "GB" };
                int order = 0;
                while (len >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    len = len / 1024;
                }

                fileSize = String.Format("{0} {1}", Math.Round(len, 2), sizes[order]);
            }

            return fileSize;
        }

        public RicercaCatalogoViewModel RicercaCatalogoViewModel
        {
            get { return _ricercaCatalogoViewModel; }
            set
            {
                _ricercaCatalogoViewModel = value;
                RaisePropertyChanged("RicercaCatalogoViewModel");
            }
        }

        /// <summary>
        /// True only when search is active and the type-selection model shows catalog search. A
        /// null SelezioneTipoModel gives false.
        /// </summary>
        public bool IsOpenRicercaCatalogo
        {
            get
            {
                if (IsActiveSearch)
                {
                    return SelezioneTipoModel?.IsVisibleRicecaCatalogo ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// Resets the catalog search. It assumes RicercaCatalogoViewModel and its child view models
        /// are not null.
        /// </summary>
        private void ClearProgressRicercaCatalogo()
        {
            RicercaCatalogoViewModel.LibreriaCataloghiViewModel.SelectedCatalogo = null;

            if (RicercaCatalogoViewModel.VisualizzatoreCatalogoViewModel.SelectedLink != null)
            {
                // The link's own IsSelected is cleared before the reference is dropped, so the
                // item does not stay highlighted once it is no longer the selected link.
                RicercaCatalogoViewModel.VisualizzatoreCatalogoViewModel.SelectedLink.IsSelected = false;
                RicercaCatalogoViewModel.VisualizzatoreCatalogoViewModel.SelectedLink = null;
            }

            RicercaCatalogoViewModel.DesideratoViewModel.ClearDesideratoCommand?.Execute(null);
        }


        /// <summary>
        /// Runs only when the catalog's cart tab is active outside full screen. It executes
        /// ShowLibreria and then this view model's ShowCart; both commands may be null.
        /// </summary>
        public void SetTabsAperti()
        {
            if (RicercaCatalogoViewModel.IsActiveCarrello && !RicercaCatalogoViewModel.IsFullScreen)
            {
                RicercaCatalogoViewModel.ShowLibreria?.Execute(null);

                ShowCart?.Execute(null);
            }
        }

        #region PROPERTIES FILTRI BOTTE GESTIONE

        /// <summary>
        /// Each setter stores the value and raises change notification under the property's own
        /// name.
        /// </summary>
        public bool IsVisibleContentXSchedaCliente
        {
            get { return _isVisibleContentXSchedaCliente; }
            set
            {
                _isVisibleContentXSchedaCliente = value;
                RaisePropertyChanged("IsVisibleContentXSchedaCliente");
            }
        }

        public ContentView ContentXSchedaCliente
        {
            get { return _contentXSchedaCliente; }
            set
            {
                _contentXSchedaCliente = value;
                RaisePropertyChanged("ContentXSchedaCliente");
            }
        }


        #endregion

        /// <summary>
        /// The setter also notifies HideLateralPanel and RicercaColumnSpan, so anything bound to
        /// those names re-reads them when the selected row type changes.
        /// </summary>
        public string TipoRigaOrdineSelezionata
        {
            get { return _tipoRigaOrdineSelezionata ; }
            set
            {
                _tipoRigaOrdineSelezionata = value;
                RaisePropertyChanged("TipoRigaOrdineSelezionata");
                RaisePropertyChanged("HideLateralPanel");
                RaisePropertyChanged("RicercaColumnSpan");

                
            }
        }

        /// <summary>
        /// Chooses one of four ways to edit a search row, tested in order. Multi-promotion handling
        /// wins first. Next, a row already inserted with zero imputed quantity gets a popup. Then
        /// the per-size-or-colour pricing parameter selects the new panel, and otherwise the old
        /// panel is used.
        /// </summary>
        private async void OpenPannelloTagliaColorePromozioneXRicerca(RigaOrdine rigaOrdine, List<RigaOrdine> listaRigheRicera, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                OpenPromozioniPanelRicerca(rigaOrdine, listaRigheRicera);
            }
            //aggiunta promo
            else if (rigaOrdine.IsInserted && rigaOrdine.QuantitaImputata == 0M)
            {
                // Lists the cart rows with the same code whose FlgAssPrm is above 0 and below 3.
                // The confirm handler receives the popup together with the original arguments.
                RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(this.CarrelloModel.DatabaseRowCollection.Where(r => r.Codice == rigaOrdine.Codice && r.FlgAssPrm < 3 && r.FlgAssPrm > 0).ToList());
                PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() => ConfermaRigaOrdineGiaInserita(rigaOrdineGiaInseritaPopUp, rigaOrdine, listaRigheRicera, isAggiuntaPromoDiretta, isDaPromo));



            }
            else if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
            {
                PopUpManager.OpenPopUpCaricamento("");

                // The await after opening the loading popup lets it appear before the panel is
                // built. The loading popup is closed once the panel and its handlers are wired.
                await Task.Delay(150);

                this.RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();


                this.TagliaColoreRicercaModel = new NuovoGestioneTagliaColoreEPromozioniViewModel(this.TestataOrdine, rigaOrdine, listaRigheRicera, true, isAggiuntaPromoDiretta, isDaPromo, this.FunctionId);

                // The promotion-selected handler is attached only when the new panel has a
                // promotions panel. The old panel below subscribes without that check.
                if (TagliaColoreRicercaModel.PannelloPromozioni != null)
                    TagliaColoreRicercaModel.PannelloPromozioni.PromozioneSelected += PannelloPromozioniRicerca_PromozioneSelected;

                TagliaColoreRicercaModel.ClosePressed += PannelloTaglieColoriRicerca_ClosePressed;
                // The lambda captures listaRigheRicera, so the confirm handler gets the same
                // search rows the panel was built with.
                TagliaColoreRicercaModel.ConfirmPressed += (s, e) => PannelloTaglieColoriRicerca_ConfirmPressed(listaRigheRicera);

                PopUpManager.ClosePopUpCaricamento();

            }
            else
            {
                PopUpManager.OpenPopUpCaricamento("");

                await Task.Delay(150);

                this.RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                OldPanelTCePromoRicerca = new GestionePannelloTagliaColoreEPromoViewModel(this.TestataOrdine, rigaOrdine, listaRigheRicera, true, isAggiuntaPromoDiretta, isDaPromo, this.FunctionId);

                OldPanelTCePromoRicerca.PannelloPromozioni.PromozioneSelected += PannelloPromozioniRicerca_PromozioneSelected;

                OldPanelTCePromoRicerca.ClosePressed += OldPanelTCePromoRicerca_ClosePressed;
                OldPanelTCePromoRicerca.ConfirmPressed += (s, e) => OldPanelTCePromoRicerca_ConfirmPressed(listaRigheRicera);
                // Only the old panel raises an add-to-cart event. It is routed to the same handler
                // the new-panel path names for search rows.
                OldPanelTCePromoRicerca.AggiungiAlCarrelloPressed += (s, e) => PannelloTaglieColoriRicerca_AggiungiAlCarrelloPressed(listaRigheRicera);

                PopUpManager.ClosePopUpCaricamento();
            }

        }

    }
}
