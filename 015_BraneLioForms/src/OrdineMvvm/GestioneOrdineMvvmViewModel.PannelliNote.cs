/*
 * Opens the side panel and popups that let the user edit the order header notes and add related
 * rows to the order. The alternatives/accessories panel gets a child view model built from the row
 * currently in focus. When the user confirms, every row with a positive imputed quantity across
 * the panel's lists is passed to the search model's cart method. Each of the three note commands
 * opens a popup seeded from one or more header fields. On confirm it writes the edited text back
 * into TestataOrdine, saves the header through GestioneDocumento.UpdateTestataOrdine, refreshes
 * the note switches and closes the popup. The last-sold popup applies the chosen quantities to the
 * cart, and both its confirm and close reset IsVendutoXResoToggled.
 */
using CarouselView.FormsPlugin.Abstractions;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.DocumentiMvvm.Rischiesteresi;
using BraneLio.Forms.OrdineMvvm.AlternativiAccessori;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;


namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region ----- PANNELLO ALTERNATIVI ACCESSORI -----
        //ALTERNATIVI ACCESSORI
        #region Metodi

        #region PrepareForPanelAlternativiAccessori

        public async void PrepareForPanelAlternativiAccessori(string idField = "")
        {
            // Both side panels are closed before the alternatives panel is built.
            IsOpenLeft = IsOpenRight = false;



            // When the variants panel is open, the selected variant row is used, or the parent row
            // if no variant is selected. Otherwise the selected search result is used, which is
            // accessed without a null check, so a search item must be selected.
            RigaOrdine rigaRicerca = IsOpenPanelVarianti ? VariantiPanelViewModel.SelectedItem?.RigaOrdine ?? VariantiPanelViewModel.RigaPadre : RicercaModel.SelectedItem.RigaOrdine;

            // Each boolean is true only when idField matches its key, so at most one section is
            // flagged. For example, "bKit" sets only the fourth flag, and the default empty string
            // leaves all of them false.
            AlternativiAccessoriModel = new PannelloAlternativiAccessoriViewModel(TestataOrdine, rigaRicerca, _promozioniDisponibili, _articoliInPromozioneDisponibili, idField == "bAlternativi", idField == "bAccessori", idField == "bArticoliDiCuiAccessori", idField == "bKit",
                                                                                    idField == "bConsigliati", idField == "bAttrezzature", idField == "bRicambi", FunctionId);
            AlternativiAccessoriModel.ArticoloSelected += (senderAA, eventAA) =>
            {
            };
            // The close path discards the panel without touching the cart. It sends a close
            // message keyed by FunctionId, so only this function's view reacts, then clears the
            // external link and switches off link management.
            AlternativiAccessoriModel.ClosePressed += async (senderAA, eventAA) =>                                                           //EVENTO CLOSE
            {
                AlternativiAccessoriModel?.Dispose();
                AlternativiAccessoriModel = null;
                MessagingCenter.Send(string.Empty, $"ClosePanelAlternativiAccessoriView_{FunctionId}");
                // The 150 ms pauses space the view's close apart from the two search-model updates
                // that follow.
                await Task.Delay(150);
                RicercaModel.SetRigaOrdineCollegamentoEsterno(null);

                await Task.Delay(150);
                RicercaModel.CollegamentiModel.IsAttivaGestioneAlternativiAccessori = false;
                // The search model's article goes back to the source row's article, which was
                // captured when the panel opened.
                RicercaModel.CollegamentiModel.Articolo = rigaRicerca.art;
            };

            // The confirm path gathers every row the user gave a quantity to, adds them to the
            // cart, then tears down the panel.
            AlternativiAccessoriModel.ConfirmPressed += (senderAA, eventAA) =>
            {
                List<RigaOrdine> righe = new List<RigaOrdine>();

                // The selected row is added first, and only if its imputed quantity is above zero.
                // Rows with a quantity of zero or less are left out.
                if (AlternativiAccessoriModel.RigaOrdineSelezionata.RigaOrdine.QuantitaImputata > 0)
                {
                    righe.Add(AlternativiAccessoriModel.RigaOrdineSelezionata.RigaOrdine);
                }
                // The lists are appended in a fixed order: alternatives, accessories, articles of
                // accessories, kits, equipment, recommended, spare parts. A row object present in
                // two lists would be added twice.
                AlternativiAccessoriModel.ListaAlternativi.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));
                AlternativiAccessoriModel.ListaAccessori.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));
                AlternativiAccessoriModel.ListaArticoliAccessorio.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));

                AlternativiAccessoriModel.ListaKit.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));
                AlternativiAccessoriModel.ListaAttrezzature.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));
                AlternativiAccessoriModel.ListaConsigliati.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));
                AlternativiAccessoriModel.ListaRicambi.Where(a => a.RigaOrdine.QuantitaImputata > 0).ForEach(c => righe.Add(c.RigaOrdine));

                // The rows are handed to the cart before Dispose, because they are read from the
                // panel's lists.
                RicercaModel.AddListaRigheAlCarrello(righe);

                AlternativiAccessoriModel?.Dispose();
                AlternativiAccessoriModel = null;

                MessagingCenter.Send(string.Empty, $"ClosePanelAlternativiAccessoriView_{FunctionId}");
                // The variants and promotions panels are also closed if they are open, so
                // confirming returns straight to the main screen.
                if (IsOpenPanelVarianti)
                {
                    CloseVariantiPanel();
                }
                if (IsOpenPanelPromozioni) ClosePromozioniPanel(false);

                RicercaModel.SetRigaOrdineCollegamentoEsterno(null);

                RicercaModel.CollegamentiModel.IsAttivaGestioneAlternativiAccessori = false;
                RicercaModel.CollegamentiModel.Articolo = rigaRicerca.art;

            };
            // This runs after the handlers are wired. Because the method is async void, callers
            // continue without waiting for this delay and the activation below.
            await Task.Delay(100);
            RicercaModel.SetRigaOrdineCollegamentoEsterno(null);

            // Turns on link management in the search model for the source article. Both close and
            // confirm turn it off again.
            RicercaModel.CollegamentiModel.IsAttivaGestioneAlternativiAccessori = true;
            RicercaModel.CollegamentiModel.Articolo = rigaRicerca.art;
        }

        #endregion

        #endregion
        #endregion

        #region ----- PANNELLO NOTA TESTATA -----
        //NTT 
        #region Propiete'
        #region NotaTestataPopUpCmd
        private ICommand _notaTestataPopUpCmd;
        /// <summary>
        /// The command is created once on first access. Its CanExecute always returns true, so it
        /// is never disabled.
        /// </summary>
        public ICommand NotaTestataPopUpCmd => _notaTestataPopUpCmd ?? (_notaTestataPopUpCmd = new Command(NotaTestataPopUpCmdExecute, NotaTestataPopUpCmdCanExecute));



        #endregion
        #endregion
        #region Metodi
        #region TIIC (Task)
        #region NotaTestataPopUpCmd

        private void NotaTestataPopUpCmdExecute()
        {
            NotaRiferimentoClientePopUpViewModel pop = null;
            // The popup is seeded with the header note, the customer's order number and its
            // suffix.
            pop = new NotaRiferimentoClientePopUpViewModel(TestataOrdine.NotaDoc, TestataOrdine.IdOrdineXCliente, TestataOrdine.SuffissoOrdineXcliente);
            // Closing only dismisses the popup, so edits are discarded and the header is
            // unchanged.
            pop.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // On confirm, all three fields are copied back and the header is saved before the note
            // switches are refreshed to reflect the new text.
            pop.ConfirmCommand = new Command(() =>
            {
                TestataOrdine.IdOrdineXCliente = pop.ProtocolloText;
                TestataOrdine.SuffissoOrdineXcliente = pop.SuffissoText;
                TestataOrdine.NotaDoc = pop.NotaTestataText;
                GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                RefreshSwitchNote();

                PopUpManager.ClosePopUp();
            });
            PopUpManager.OpenPopUp(pop);
        }
        private bool NotaTestataPopUpCmdCanExecute()
        {
            return true;
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region ----- PANNELLO NOTA INTERNA -----
        //NNI
        #region Proprieta'
        #region NotaInternaPopUpCmd
        private ICommand _notaInternaPopUpCmd;
        /// <summary>
        /// The command is created lazily, like the header-note command, and is always enabled.
        /// </summary>
        public ICommand NotaInternaPopUpCmd => _notaInternaPopUpCmd ?? (_notaInternaPopUpCmd = new Command(NotaInternaPopUpCmdExecute, NotaInternaPopUpCmdCanExecute));

        #endregion
        #endregion
        #region Metodi
        #region NotaInternaPopUpCmd

        private void NotaInternaPopUpCmdExecute()
        {
            NotaInternaPopUpViewModel pop = null;
            // The popup edits only NotaEstesa. The other header fields are saved as they are.
            pop = new NotaInternaPopUpViewModel(TestataOrdine.NotaEstesa);
            pop.CloseCommand = new Command(PopUpManager.ClosePopUp);
            pop.ConfirmCommand = new Command(() =>
            {
                // The header is changed and saved only on confirm; a plain close leaves NotaEstesa
                // as it was.
                TestataOrdine.NotaEstesa = pop.NotaInternaText;
                GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                RefreshSwitchNote();

                PopUpManager.ClosePopUp();
            });
            PopUpManager.OpenPopUp(pop);
        }
        private bool NotaInternaPopUpCmdCanExecute()
        {
            return true;
        }
        #endregion
        #endregion
        #endregion

        #region ----- PANNELLO NOTA ESTERNA -----
        //N
        #region Proprieta'
        #region NotaEsternaPopUpCmd
        private ICommand _notaEsternaPopUpCmd;
        /// <summary>
        /// The command is created lazily and is always enabled.
        /// </summary>
        public ICommand NotaEsternaPopUpCmd => _notaEsternaPopUpCmd ?? (_notaEsternaPopUpCmd = new Command(NotaEsternaPopUpCmdExecute, NotaEsternaPopUpCmdCanExecute));


        #endregion
        #endregion
        #region Metodi
        #region NotaEsternaPopUpCmd

        private void NotaEsternaPopUpCmdExecute()
        {
            NotaEsternaPopUpViewModel pop = null;
            // The popup edits NotaDiTestataXRighe, which is saved with the rest of the header on
            // confirm.
            pop = new NotaEsternaPopUpViewModel(TestataOrdine.NotaDiTestataXRighe);
            pop.CloseCommand = new Command(PopUpManager.ClosePopUp);
            pop.ConfirmCommand = new Command(() =>
            {
                TestataOrdine.NotaDiTestataXRighe = pop.NotaEsternaText;
                GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                RefreshSwitchNote();

                PopUpManager.ClosePopUp();
            });
            PopUpManager.OpenPopUp(pop);
        }
        private bool NotaEsternaPopUpCmdCanExecute()
        {
            return true;
        }
        #endregion
        #endregion
        #endregion

        #region ----- PANNELLO ULTIMO VENDUTO -----
        #region Metodi
        #region ToggleIsVendutoUltimo
        private void ToggleIsVendutoUltimo()
        {
            // The popup is built for the cart's selected row, so CarrelloModel.SelectedItem must
            // be set when this runs.
            BraneLio.Forms.DocumentiMvvm.Rischiesteresi.UltimoVendutoPerRichiestaResoPopUpViewModel UltimoVendutoPerRichiestaReso = new BraneLio.Forms.DocumentiMvvm.Rischiesteresi.UltimoVendutoPerRichiestaResoPopUpViewModel(CarrelloModel.SelectedItem.RigaOrdine, TestataOrdine, FunctionId, 800, 700);
            // The date is hidden in this popup.
            UltimoVendutoPerRichiestaReso.IsDataVisibile = false;
            PopUpManager.OpenPopUp(UltimoVendutoPerRichiestaReso);
            // The commands are assigned after OpenPopUp. They are used only when the user acts, so
            // the order still works.
            UltimoVendutoPerRichiestaReso.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // Confirm and close both reset IsVendutoXResoToggled, so the toggle never stays on
                // once the popup is gone.
                IsVendutoXResoToggled = false;

                // The quantities chosen in ListaArticoliDaRedere are applied to the return rows in
                // the cart. Closing the popup applies nothing.
                CarrelloModel.SettaQuantitaUltimoVendutoSuResoCarrello(UltimoVendutoPerRichiestaReso.ListaArticoliDaRedere);
            });

            UltimoVendutoPerRichiestaReso.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                IsVendutoXResoToggled = false;
            });
        }
        #endregion
        #endregion
        #endregion
    }
}
