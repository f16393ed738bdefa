/*
 * Static helpers that open popups for articles, order rows and order documents, using two
 * mechanisms from PopUpManager. View-model popups go through OpenPopUp, and their CloseCommand is
 * replaced after opening so that it calls ClosePopUp. Older popup views go through OpenOldPopUp,
 * and a handler on their close event calls CloseOldPopUp. The button-driven methods tint the
 * SuperButton, show a loading popup and wait 150 ms before doing their work. The PDF path
 * generates the file, measures its size for the attachment name and hands a viewer to
 * MessagingCenter.
 */
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.AnagraficaPromozione;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region popUp barcode
        /// <summary>
        /// Opens the barcode popup for the article at 800 by 700; the close command is assigned
        /// only after the popup is open.
        /// </summary>
        private static void OpenPopUpBarcodeArticolo(Articolo articoloSelezionato)
        {
            BraneLio.Forms.PopUpMvvm.BarcodePopUpViewModel viewModel = new PopUpMvvm.BarcodePopUpViewModel(articoloSelezionato, 800, 700);
            PopUpManager.OpenPopUp(viewModel);

            //in questo modo chiudo il popup modificando il command
            viewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);

        }
        #endregion

        #region popUp Prezzatura
        public static void OpenPopUpVisualizzazionePrezzatura(RigaOrdine rigaOrdine)
        {
            // The constructor receives 500 and 450, while the view itself requests 650 by 500.
            VisualizzazionePrezzaturaPopUpView viewModel = new VisualizzazionePrezzaturaPopUpView(rigaOrdine, 500, 450) { WidthRequest = 650, HeightRequest = 500 };
            PopUpManager.OpenOldPopUp(viewModel);
            // CloseCommand is an event on this view, so closing is wired by subscription, unlike
            // the view-model popups where the command is replaced.
            viewModel.CloseCommand += (sender, args) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }
        #endregion

        #region popUp Tracking
        public static void OpenPopUpTrackingRigaOrdine(RigaOrdine riga, ChiaveDocumento pkDoc)
        {
            TrackingRigaOrdinePopUpView viewModel = new TrackingRigaOrdinePopUpView(riga, pkDoc) { WidthRequest = 500, HeightRequest = 500 };
            PopUpManager.OpenOldPopUp(viewModel);
            // Same old-popup close wiring as the pricing popup; the handler ignores sender and
            // args.
            viewModel.CloseCommand += (sender, args) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        #endregion

        #region popUp Descrizioni Estese
        public static void ApriCollegamentoArticolo_DescrizioniEstese(Articolo articolo)
        {
            DescrizioniEstesePopUpViewModel viewModel = new DescrizioniEstesePopUpViewModel(articolo, 900, 700);
            PopUpManager.OpenPopUp(viewModel);

            //in questo modo chiudo il popup modificando il command
            viewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
        }
        #endregion

        #region collegamento stampe
        /// <summary>
        /// apre il collegamento stampa PDF del listino
        /// </summary>
        public static async void ApriCollegamentiDocumenti_PDFListino(SuperButton bRiferimento, TestataOrdine testataOrdine)
        {
            if (bRiferimento != null)
            {
                // The blue tint marks the pressed button while the loading popup shows; awaiting
                // the 150 ms delay lets the UI show both before the colour returns to white.
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.White;
            }

            // All boolean options start fixed, and the order's document address goes to the popup;
            // the user's choices are read back from its properties on confirm.
            var configurazioneStampaPDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(false, true, testataOrdine.IndirizzoDoc, false, false, false, false, false, 650, 500);

            PopUpManager.OpenPopUp(configurazioneStampaPDF);

            // The loading popup is closed only after the configuration popup has been opened.
            PopUpManager.ClosePopUpCaricamento();

            configurazioneStampaPDF.ConfirmCommand = new Command(async () =>
            {
                // The configuration popup is closed and given 150 ms before PDF generation starts.
                PopUpManager.ClosePopUp();
                await Task.Delay(150);
                // The returned name has no extension; the next line resolves it against the
                // environment's base directory and appends ".pdf".
                string pathFile = Utility_view.GenerazioneTestataPerPDF(testataOrdine, false, configurazioneStampaPDF.IsVisualizzaSoloNetto, false, configurazioneStampaPDF.IsVisualizzaPDFConFoto, configurazioneStampaPDF.IsVisualizzaBarcode, configurazioneStampaPDF.IsActivePDFOrdine, configurazioneStampaPDF.IsActivePDFOfferta, configurazioneStampaPDF.IsVisualizzaPDFOffertaConFoto, configurazioneStampaPDF.IsVisualizzaSoloNettoPDFOfferta, configurazioneStampaPDF.IsVisualizzaBarcodePDFOfferta, configurazioneStampaPDF.LinguaSelezionataCV, configurazioneStampaPDF.LinguaSelezionataCVOrdine, false, false, false, false, false);
                pathFile = Path.Combine(Login.BraneLio.Ambiente.ambienteCorrente.baseDirectory, pathFile + ".pdf");
                // A missing address becomes an empty string, so the recipient array still holds
                // exactly one entry.
                string email = testataOrdine.IndirizzoDoc.EMailAddress ?? string.Empty;
                string nomeAllegato = string.Empty;

                // For example, a 1,572,864-byte file gives "<causale> ORDINE N° <IDElaborazione> -
                // 1.5 MB". The size is read from disk, so the PDF must already exist at pathFile.
                nomeAllegato = string.Format("{0} ORDINE N° {1} - {2}", testataOrdine.PkDocDefinitivo.CausaleDocumento, testataOrdine.IDElaborazione, GetFileSizePdf(pathFile));

                VisualizzatoreAllegatoViewModel sottoscritturaModello = new VisualizzatoreAllegatoViewModel(nomeAllegato, pathFile);
                sottoscritturaModello.SetRiferimentiMail(new string[] { email }, null, nomeAllegato, string.Empty);
                // The viewer is not opened here; it is published under "openAllegatoBacheca" for
                // whichever subscriber displays it.
                MessagingCenter.Send(sottoscritturaModello, "openAllegatoBacheca");
            });
            configurazioneStampaPDF.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
            });

        }
        /// <summary>
        /// Restitusice la dimensione del file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GetFileSizePdf(string path)
        {
            string sfileSize = string.Empty;
            // FileInfo.Length throws if the file is missing; the long is stored as a float so the
            // loop can divide it fractionally.
            float len = new FileInfo(path).Length;

            if (len == 0)
            {
                sfileSize = "0 B";
            }
            else
            {
                string[] sizes = { "B", "KB", "MB", "GB" };
                int order = 0;
                // Divides by 1024 until the value drops below 1024 or GB is reached. For example,
                // 1,572,864 becomes 1536 KB, then 1.5 MB. Anything of 1024 GB or more stays in GB.
                while (len >= 1024 && order < sizes.Length - 1)
                {
                    order++;
                    len = len / 1024;
                }
                // Rounds to two decimals and formats with the current culture's decimal separator.
                sfileSize = string.Format("{0} {1}", Math.Round(len, 2), sizes[order]);
            }

            return sfileSize;
        }
        /// <summary>
        /// apre il collegamento stampe ordine
        /// </summary>
        public static async void ApriCollegamentiDocumenti_TestataOrdine(SuperButton bRiferimento, TestataOrdine testataOrdine)
        {

            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.White;
            }

            var view = new PopUpTestataOrdineView(testataOrdine) { WidthRequest = 800, HeightRequest = 800 };

            // Here the loading popup closes before the order view opens, the reverse of the PDF
            // flow.
            PopUpManager.ClosePopUpCaricamento();

            PopUpManager.OpenOldPopUp(view);
            view.eventoChiudi += (sender2, e2) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        #endregion

        #region Ultimo Venduto
        public static void OpenPopUpUltimoVenduto(Cliente cliente, Articolo articolo)
        {
            // The article is passed before the client, the reverse of this method's parameter
            // order; the popup is 500 by 500.
            UltimoVendutoPopUpViewModel viewModel = new PopUpMvvm.UltimoVendutoPopUpViewModel(articolo, cliente, 500, 500);
            PopUpManager.OpenPopUp(viewModel);

            //in questo modo chiudo il popup modificando il command
            viewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
        }
        #endregion
        /// <summary>
        /// apre il collegamento cambio cliente
        /// </summary>
        public static async void ApriCollegamentiDocumenti_CambioCliente(SuperButton bRiferimento, TestataOrdine testataOrdine)
        {
            // Shows and hides the loading popup and resets the button to white, without tinting it
            // first; nothing else is opened.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.White;
            }
            PopUpManager.ClosePopUpCaricamento();

        }
        #region collegamento MetaPromozione
        /// <summary>
        /// apre il collegamento delle MetaPromozioni
        /// </summary>
        private static void OpenAnagraficaPromozione(RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Opens the promotion details for the given row at 800 by 600, closed through the
            // replaced CloseCommand.
            AnagraficaPromozionePopUpViewModel viewModel = new AnagraficaPromozionePopUpViewModel(rigaPromozione, 800, 600);
            PopUpManager.OpenPopUp(viewModel);

            viewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);

        }
        #endregion
    }
}
