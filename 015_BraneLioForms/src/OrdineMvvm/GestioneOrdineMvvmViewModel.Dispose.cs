/*
 * Tears down the order-management view model and handles the confirm actions of the
 * document-closing popups. Dispose disposes each child panel model and then drops its reference,
 * tells the views to close the extra panels through messages keyed by FunctionId, and clears the
 * commands and order state. Each Apply handler first closes the open popup. The two closing-level
 * handlers then record an anomaly code and description on TestataOrdine, save the header with
 * GestioneDocumento.UpdateTestataOrdine, and move on to the next closing level.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        public override void Dispose()
        {
            // Each child model is disposed before its reference is cleared, and the
            // null-conditional call skips models that were never created or were already cleared.
            TestataModel?.Dispose();
            TestataModel = null;
            RicercaModel?.Dispose();
            RicercaModel = null;
            CarrelloModel?.Dispose();
            CarrelloModel = null;
            SelezioneTipoModel?.Dispose();
            SelezioneTipoModel = null;
            RicercaCatalogoViewModel?.Dispose();
            RicercaCatalogoViewModel = null;
            ItemCarrellinoSelected = null;
            AlternativiAccessoriModel?.Dispose();
            AlternativiAccessoriModel = null;
            // The message key contains FunctionId, so only views subscribed for this function
            // instance close their panel. The same pattern follows for the variants and promotions
            // panels.
            MessagingCenter.Send(string.Empty, $"ClosePanelAlternativiAccessoriView_{FunctionId}");
            VariantiPanelViewModel?.Dispose();
            VariantiPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelVariantiView_{FunctionId}");
            PromozioniPanelViewModel?.Dispose();
            PromozioniPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelPromozioniView_{FunctionId}");

            // Commands and order data are set to null so that bindings no longer reach the
            // disposed models. The three plain-text notes are cleared together with the other
            // state.
            SetVisibilitaFiltroCommand = null;
            ClosePanelVariantiCommand = null;
            ClosePanelAlternativiAccessoriCommand = null;
            ClosePanelRicercaTagliaColoreCommand = null;
            ClosePanelCarrelloTagliaColoreCommand = null;
            ShowPDFCommand = null;
            ShowPDFListinoCommand = null;
            ShowImpostazioniCommand = null;
            ChiamataWebCommand = null;
            ChiusuraDocumentoCommand = null;
            TopPanelLeftCommand = null;
            TopPanelRightCommand = null;
            ShowHeader = null;
            ShowSearch = null;
            ShowCart = null;
            ChangeSearchType = null;
            SearchRicercaEstesa = null;
            FiltroExtendedCommand = null;
            FullScreenCommand = null;
            cliente = null;
            TestataOrdine = null;
            ShowCarrellino = null;
            ShowPreferitiRicerca = null;
            GoToRigaCarrello = null;
            ShowImageSelected = null;
            ShowNoteCarrello = null;
            ShowPreferitiCarrello = null;
            NotaRiferimentoCliente = null;
            NotaInterna = null;
            NotaEstesa = null;
            ClickNuovoCliente = null;
            DataConsegna = null;
            ClickPdfListino = null;
            ClickVendutoXReso = null;
            ShowNotaRiferimentoCliente = null;
            ShowNotaInterna = null;
            ShowNotaEstesa = null;
            ShowDataConsegna = null;
            ShowNuovoCliente = null;
            ShowUltimoVendutoXReso = null;
            ChangeVisualizzaDataConsegnaCommand = null;
            OldPanelTCePromoRicerca = null;
            OldPanelTCePromoCarrello = null;
            TagliaColoreRicercaModel = null;
            TagliaColoreCarrelloModel = null;
            ContentXSchedaCliente = null;
            ResetSelezioneCommand = null;
            ClosePanelPromozioniCommand = null;
        }

        private void ApplyChiusuraDocumentoSecondoLivello()
        {
            PopUpManager.ClosePopUp();
            // Marks the header as below the minimum order and saves it before the second closing
            // level runs.
            TestataOrdine.CodiceAnomaliaDocumento = "ANIMPMIN";
            TestataOrdine.DescrizioneAnomaliaDocumento = TranslateHelper.GetLabel("GestioneOrdineMvvm.MinimoOrdineNonConforme");
            GestioneDocumento.UpdateTestataOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine);
            ChiusuraDocumento_SecondoLivello();
        }
        private void ApplyChiusuraDocumentoTerzoLivello()
        {
            PopUpManager.ClosePopUp();
            // This test must come before the code is overwritten below. When the minimum-order
            // anomaly is already set, the free-shipping note is appended, so description "A"
            // becomes "A - B". Otherwise the note replaces the description.
            if (TestataOrdine.CodiceAnomaliaDocumento == "ANIMPMIN")
            {
                TestataOrdine.DescrizioneAnomaliaDocumento = TestataOrdine.DescrizioneAnomaliaDocumento + " - " + TranslateHelper.GetLabel("GestioneOrdineMvvm.PortoFrancoNonConforme");
            }
            else
            {
                TestataOrdine.DescrizioneAnomaliaDocumento = TranslateHelper.GetLabel("GestioneOrdineMvvm.PortoFrancoNonConforme");
            }
            // The combined code is set in both branches, and the transport cost is set to zero
            // before the header is saved.
            TestataOrdine.CodiceAnomaliaDocumento = "ANIMPMINPF";
            TestataOrdine.AmmontareSpeseDiTrasporto = 0;
            GestioneDocumento.UpdateTestataOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine);
            ChiusuraDocumento_TerzoLivello();
        }
        private void ApplyCloseFunction()
        {
            // Closes the popup before the function closes.
            PopUpManager.ClosePopUp();
            CloseFunction();
        }
        private void ApplyChiusuraRicercaCatalogoFalse()
        {
            PopUpManager.ClosePopUp();
            // With && the catalog view model is read only when the catalog search is open. Running
            // its FullScreenCommand leaves full screen before the function closes.
            if (IsOpenRicercaCatalogo && RicercaCatalogoViewModel.IsFullScreen)
            {
                RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
            }
            CloseFunction();
        }
    }
}
