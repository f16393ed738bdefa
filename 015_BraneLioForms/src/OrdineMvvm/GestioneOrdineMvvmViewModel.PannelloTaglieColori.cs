/*
 * Handles the order screen's follow-up actions around the size, colour and promotion panels and
 * the cart variants panel. It opens the PDF of a saved order, and it reacts to the "row already
 * inserted" popup in one of three ways: it sends an edit message, or it builds the new panel, or
 * it builds the old panel, as a parameter decides. Each panel's close and confirm handlers add
 * rows to the cart, then drop the panel reference and remove the promotion links set up before it
 * opened. Closing the cart variants panel asks for confirmation when unconfirmed quantities are
 * pending. The last part of the file holds plain data classes with settable properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RigaOrdineGiaInserita;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel
    {
        /// <summary>
        /// Closes the current popup and shows a loading popup first, so the user sees progress
        /// while the PDF name is generated and the file is opened; the function itself is closed
        /// last.
        /// </summary>
        private async void AperturaPdfOrdineSalvato(TestataOrdine testatOrdine, ChiusuraDocumento.ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel configurazionePDF)
        {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    // Yields for 150 ms so the loading popup can render before the synchronous
                    // generation call runs.
                    await Task.Delay(150);

                    // The arguments are positional flags read from the print configuration, so
                    // their order must match the method's parameters; the result is a bare name,
                    // and the next line adds the base directory and the ".pdf" extension.
                    string stringaNomeFile = Utility_view.GenerazioneTestataPerPDF(testatOrdine, false, configurazionePDF.IsVisualizzaSoloNetto, false, configurazionePDF.IsVisualizzaPDFConFoto, configurazionePDF.IsVisualizzaBarcode, configurazionePDF.IsActivePDFOrdine, configurazionePDF.IsActivePDFOfferta, configurazionePDF.IsVisualizzaPDFOffertaConFoto, configurazionePDF.IsVisualizzaSoloNettoPDFOfferta, configurazionePDF.IsVisualizzaBarcodePDFOfferta, configurazionePDF.LinguaSelezionataCV, configurazionePDF.LinguaSelezionataCVOrdine, IsOrdineDiReso, false, false, false, false);
                    stringaNomeFile = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, $"{stringaNomeFile}.pdf");
                    AperturaPdfDocumento(stringaNomeFile, true);
                    // Runs the catalog search's own full-screen command to leave full-screen mode,
                    // but only when search is open and currently full screen, so the command
                    // toggles it off and never on.
                    if (IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
                    {
                        RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                    }

                    CloseFunction();
        }

        /// <summary>
        /// Edit mode only forwards the selected row's id. Otherwise it sets up promotion links and
        /// builds the size/colour/promotion panel: the new panel when per-size-or-colour pricing is
        /// enabled, the old one when it is not.
        /// </summary>
        private async void ConfermaRigaOrdineGiaInserita(RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp, RigaOrdine rigaOrdine, List<RigaOrdine> listaRigheRicera, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            PopUpManager.ClosePopUp();
            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
            {
                // The message name carries FunctionId, so only subscribers registered for this
                // function instance receive the row id.
                Xamarin.Forms.MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), $"RicercaToCarrello_{FunctionId}");
            }
            else if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(150);
                    // The links created here are removed by each close and confirm handler below
                    // through DeleteCollegamentiPannelloPromozione.
                    RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();
                    TagliaColoreRicercaModel = new TagliaColore.NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine, rigaOrdine, listaRigheRicera, true, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                    // The new panel may have no promotions panel, so the subscription is guarded;
                    // the old panel below subscribes without a check.
                    if (TagliaColoreRicercaModel.PannelloPromozioni != null)
                        TagliaColoreRicercaModel.PannelloPromozioni.PromozioneSelected += PannelloPromozioniRicerca_PromozioneSelected;

                    TagliaColoreRicercaModel.ClosePressed += PannelloTaglieColoriRicerca_ClosePressed;
                    // The lambda captures listaRigheRicera so the confirm handler can pass the
                    // search rows on to group promotions.
                    TagliaColoreRicercaModel.ConfirmPressed += (s, e) => PannelloTaglieColoriRicerca_ConfirmPressed(listaRigheRicera);

                    PopUpManager.ClosePopUpCaricamento();
                }
            else
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);
                RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();
                OldPanelTCePromoRicerca = new TagliaColore.GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, listaRigheRicera, true, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                OldPanelTCePromoRicerca.PannelloPromozioni.PromozioneSelected += PannelloPromozioniRicerca_PromozioneSelected;

                OldPanelTCePromoRicerca.ClosePressed += OldPanelTCePromoRicerca_ClosePressed;
                OldPanelTCePromoRicerca.ConfirmPressed += (s, e) => OldPanelTCePromoRicerca_ConfirmPressed(listaRigheRicera);
                // In the old panel, "add to cart" runs exactly the same logic as confirm.
                OldPanelTCePromoRicerca.AggiungiAlCarrelloPressed += (s, e) => PannelloTaglieColoriRicerca_AggiungiAlCarrelloPressed(listaRigheRicera);

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// The "as" cast stores null when the value is not a RigaPromozioneXVisualizzazione, which
        /// clears the selected promotion.
        /// </summary>
        private void PannelloPromozioniRicerca_PromozioneSelected(object sender, NewValueEventArgs e)
        {
            RicercaModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
        }

        private void PannelloTaglieColoriRicerca_ClosePressed(object sender, EventArgs e)
        {
            TagliaColoreRicercaModel = null;
            RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
        }

        /// <summary>
        /// Only group promotions (ScontoSuGruppoArticoli or OmaggioSuGruppoArticoli) receive the
        /// search rows. Any other promotion, a null promotion, or a missing promotions panel gets
        /// an empty list. For example, a group discount passes listaRigheRicera, while a
        /// single-article promo passes an empty list.
        /// </summary>
        private void PannelloTaglieColoriRicerca_ConfirmPressed(List<RigaOrdine> listaRigheRicera)
        {
            var pannelloPromozioni = TagliaColoreRicercaModel.PannelloPromozioni;
            if (pannelloPromozioni != null)
            {
                var promoApplicata = pannelloPromozioni.PromoApplicata;
                if (promoApplicata != null
                    && (promoApplicata.testata.TipoPromozione == TipoTestataPromozione.ScontoSuGruppoArticoli
                        || promoApplicata.testata.TipoPromozione == TipoTestataPromozione.OmaggioSuGruppoArticoli))
                {
                    RicercaModel.AddRigaPromozioneAlCarrello(TagliaColoreRicercaModel.RigaOrdineClone, promoApplicata, listaRigheRicera);
                }
                else
                {
                    RicercaModel.AddRigaPromozioneAlCarrello(TagliaColoreRicercaModel.RigaOrdineClone, promoApplicata, new List<RigaOrdine>());
                }
            }
            else
            {
                RicercaModel.AddRigaPromozioneAlCarrello(TagliaColoreRicercaModel.RigaOrdineClone, null, new List<RigaOrdine>());
            }

            // The panel reference is cleared only after RigaOrdineClone has been read, because the
            // add calls above use it.
            RicercaModel.RefreshBindingPulsanteAggiungiCarrello();
            TagliaColoreRicercaModel = null;
            RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
        }

        private void OldPanelTCePromoRicerca_ClosePressed(object sender, EventArgs e)
        {
            OldPanelTCePromoRicerca = null;
            RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
        }

        /// <summary>
        /// Unlike the new panel, this checks IsPromozioneApplicata. With no promotion applied,
        /// nothing is added to the cart: the search's selected item just takes the panel's working
        /// row RigaOrdineAppoggio.
        /// </summary>
        private void OldPanelTCePromoRicerca_ConfirmPressed(List<RigaOrdine> listaRigheRicera)
        {
            var pannelloPromozioni = OldPanelTCePromoRicerca.PannelloPromozioni;
            if (pannelloPromozioni.IsPromozioneApplicata)
            {
                var promoApplicata = pannelloPromozioni.PromoApplicata;
                if (promoApplicata != null
                    && (promoApplicata.testata.TipoPromozione == TipoTestataPromozione.ScontoSuGruppoArticoli
                        || promoApplicata.testata.TipoPromozione == TipoTestataPromozione.OmaggioSuGruppoArticoli))
                {
                    RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, promoApplicata, listaRigheRicera);
                }
                else
                {
                    RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, promoApplicata, new List<RigaOrdine>());
                }
            }
            else
            {
                RicercaModel.SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;
            }

            RicercaModel.RefreshBindingPulsanteAggiungiCarrello();
            OldPanelTCePromoRicerca = null;
            RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
        }

        /// <summary>
        /// Delegates to the old panel's confirm logic, so confirm and "add to cart" behave the
        /// same.
        /// </summary>
        private void PannelloTaglieColoriRicerca_AggiungiAlCarrelloPressed(List<RigaOrdine> listaRigheRicera)
        {
            OldPanelTCePromoRicerca_ConfirmPressed(listaRigheRicera);
        }

        /// <summary>
        /// With unconfirmed quantities (IsVisibleConferma), it opens a confirmation alert and
        /// returns without closing. Cancel only dismisses the alert; confirm runs
        /// ConfermaChiusuraVariantiPanelCarrello. Without pending quantities it closes right away.
        /// </summary>
        private void ChiudiVariantiPanelCarrello()
        {
            if (VariantiPanelViewModel.IsVisibleConferma)
            {
                string messaggio = string.Concat(TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello"), " \n", TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate"));
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdine.Attenzione!"), messaggio, TranslateHelper.GetLabel("GestioneOrdine.Annulla"), TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                // The commands are assigned after OpenPopUp, so the alert's buttons act only
                // through these commands.
                alertPopUp.CloseCommand = new Xamarin.Forms.Command(PopUpManager.ClosePopUp);
                alertPopUp.ConfirmCommand = new Xamarin.Forms.Command(ConfermaChiusuraVariantiPanelCarrello);
                return;
            }

            // Clears the external link row and gives the links model back the article of the
            // cart's selected row, which becomes null when nothing is selected.
            CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
            CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
            CloseVariantiPanel();
        }

        /// <summary>
        /// Performs the same reset and close as the direct path in ChiudiVariantiPanelCarrello,
        /// after dismissing the confirmation alert.
        /// </summary>
        private void ConfermaChiusuraVariantiPanelCarrello()
        {
            PopUpManager.ClosePopUp();
            CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
            CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
            CloseVariantiPanel();
        }

        /// <summary>
        /// Only SelectedItem changes matter. A null variants panel resets the links to the cart
        /// selection; a selected variant row becomes the external link; with no selected variant,
        /// the panel's parent row RigaPadre is linked instead.
        /// </summary>
        private void VariantiPanelCarrello_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItem")
            {
                if (VariantiPanelViewModel == null)
                {
                    CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                    CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
                }
                else if (VariantiPanelViewModel?.SelectedItem != null)
                {
                    CarrelloModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine);
                }
                else
                {
                    CarrelloModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.RigaPadre);
                }

                // Raised after every SelectedItem change, so bindings to
                // IsActiveChiamataWebBottomBar re-read it once the link row has changed.
                RaisePropertyChanged("IsActiveChiamataWebBottomBar");
            }
        }
    }


    /// <summary>
    /// Pairs a row with a new decimal quantity; no logic, only settable properties.
    /// </summary>
    public class ModificaQtaScontiImballiMessage
    {
        public RigaOrdine RigaOrdine { get; set; }
        public decimal NuovaQta { get; set; }
    }
    
    public class OpenPanelTagliaColoreMessage
    {
        public RigaOrdine RigaOrdine { get; set; }
        public bool IsRicercaArticolo { get; set; }
    }
    
    public class OpenPopUpDataConsegnaMessage
    {
        public DateTime DataConsegna { get; set; }
        public string TipoRigaOrdine { get; set; }
    }
    
    /// <summary>
    /// Carries a date-popup request: title, starting date, a conversation id, and flags; none of
    /// these are checked here.
    /// </summary>
    public class OpenPopupDateMessage
    {
        public string Title { get; set; }
        public DateTime SelectedDate { get; set; }
        public string ConversationId { get; set; }

        // Gestione della le validaizoni in base al quale campo ha aperto
        public string Field { get; set; }
        public string TipoRigaOrdine { get; set; }
        public bool IsFuture { get; set; }
        public bool CloseLaunchers { get; set; }
        public bool NuoviLauncher { get; set; }
    }
    
    /// <summary>
    /// Carries a list-popup request built from CoppiaValori items, with a preselected item, an
    /// origin, and a callback id.
    /// </summary>
    public class OpenPopupListMessage
    {
        public string Title { get; set; }
        public List<CoppiaValori> Items { get; set; }
        public CoppiaValori SelectedItem { get; set; }
        public TipoOrigine Origine { get; set; }

        // Gestione della le validaizoni in base al quale campo ha aperto
        public string Field { get; set; }
        public string CallBackId { get; set; }
    }
    
    public class OpenPopupScontiEImballiMessage
    {

        public RigaOrdine RigaOrdine { get; set; }
        public bool IsApertoTabImballi { get; set; }
        public bool IsOrigineRicerca { get; set; }
    }
    
    /// <summary>
    /// Carries the keypad's starting value as a string, together with the affected row, a sign
    /// flag, and the edit origin.
    /// </summary>
    public class OpenPopupTastierinoMessage
    {
        public string Valore { get; set; }
        public RigaOrdine RigaOrdine { get; set; }
        public bool IsAbilitatoSegno { get; set; }
        public TipoModificaScontoEImballo Origine { get; set; }
    }

    /// <summary>
    /// Carries the popup title, body, and button labels, plus the IsMessaggioSiNo flag.
    /// </summary>
    public class OpenPopupXMessaggioMessage
    {
        public string Titolo { get; set; }
        public string Contenuto { get; set; }
        public string Conferma { get; set; }
        public string Annulla { get; set; }
        public bool IsMessaggioSiNo { get; set; }
    }
}
