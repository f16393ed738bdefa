/*
 * Loads articles from earlier sales documents into the search results and replaces whatever was
 * shown before. A loading popup covers the reset of paging, selection and result lists. The
 * articles are then fetched with the given filters, grouped under variant parents when that option
 * is active, and sorted by last order date. Cart references for the current order header are
 * reloaded before only the first page of rows is built. The panel state is set last: an alert when
 * nothing is found, or the variant detail opened automatically when the single result is a parent
 * with one child.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Share;
using MR.Gestures;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.UtilityMvvm.PopUp;
using RalsaZa;
using Plugin.Media;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using Device = Xamarin.Forms.Device;

namespace BraneLio.Forms.OrdineMvvm
{
    #region Modelli applicativi

    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        #region Enumeratori

        public enum TipoOrdinamentoArticoli
        {
            Pesato = 0,
            UltimoOrdinato = 1,
            Promozionabile = 2,
            ProssimoInserimento = 3,
            ArticoloNuovo = 4,
            EsaurimentoScorta = 5
        }

        #endregion

        public async void GetArticoliDaDocumentoVenditaAsync(string filtroCodice, string filtroDescrizione,
            string codicePeriodoSelezionato, string codiceFiltroValoreSelezionato, bool isEstraiOrdinato,
            bool isEstraiSaldato, bool isEstraiCaricoMagazzino)
        {
            PopUpManager.OpenPopUpCaricamento();

            await Task.Delay(150);

            StatoPannello = StatePanel.Caricamento;
            // Paging counters restart at zero so later page loads continue from the first page of
            // the new result set.
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            SearchCriteria = string.Empty;
            Clear_resultItems();
            Clear_articoliNonSostituitiXRicerca();
            SelectedItem = null;
            RefreshBindingPulsanteAggiungiCarrello();
            ClearResults();

            #region Invio notifiche card componenti

            if (TipoRicercaArticolo == TipoRicercaArticolo.UltimiOrdiniVeloce)
                MessagingCenter.Send<CoppiaValori>(new CoppiaValori(),
                    $"SetRicercaUltimiOrdiniVeloce_{ConversationId}");

            #endregion

            #region Ricerca Articoli

            var listaArticoli = await GetArticoliUltimiOrdini(filtroCodice, filtroDescrizione,
                codicePeriodoSelezionato, codiceFiltroValoreSelezionato, isEstraiOrdinato, isEstraiSaldato,
                isEstraiCaricoMagazzino);
            // A copy of the fetched list is kept before ModificaListaXPadriVarianti may replace
            // listaArticoli by reference with the variant-grouped list.
            _articoliNonSostituitiXRicerca = listaArticoli.ToList();

            GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref listaArticoli,
                _isActiveListingConPadriVarianti);
            
            // Sorts newest last order date first and breaks ties by higher Score. For example, A
            // ordered ten days ago with score 5, B yesterday with score 1 and C yesterday with
            // score 3 end up as C, B, A.
            listaArticoli = listaArticoli
                .Select(i => new Tuple<Articolo, DateTime>(i, GetDataRegistrazioneUltimoOrdinato(i)))
                .OrderByDescending(i => i.Item2)
                .ThenByDescending(i => i.Item1.Score)
                .Select(i => i.Item1)
                .ToList();

            // Holds the full sorted list, and only the first _pageSize items become rows now.
            _resultItems = listaArticoli.ToList();

            #endregion

            #region Gestione Articoli in Carrello

            Clear_riferimentiArticoliInCarrello();
            // Reloaded for the current TestataOrdine before any row is created.
            _riferimentiArticoliInCarrello =
                GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente,
                    TestataOrdine);

            #endregion

            #region Creazione e Aggiunta Riga

            //Verifico se la piattaforma è di tipo iOS
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the page of rows is built first and assigned as one new collection, then
                // the view is told to scroll back to the start. Other platforms append rows to the
                // existing Results one at a time.
                List<RigaOrdineRicercaViewModel> listaRighe = new List<RigaOrdineRicercaViewModel>();
                foreach (var item in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    listaRighe.Add(CreaRigaOrdine(item));

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(listaRighe);
                // Scorro alla prima posizione utile il collection view della lista risultati
                MessagingCenter.Send<string>(string.Empty,
                    $"ScrollToStartCollectionView{ConversationId}");
            }
            else
            {
                foreach (var item in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    Results.Add(CreaRigaOrdine(item));
            }

            Clear?.ChangeCanExecute();
            RaisePropertyChanged("ResultCount");
            // The "#,0" format adds group separators per the current culture, so 1234 becomes
            // "1,234" under an English culture.
            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();

            PopUpManager.ClosePopUpCaricamento();

            #endregion
            
            if (ResultCount == 0)
            {
                StatoPannello = StatePanel.NessunElemento;

                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                    TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"),
                    TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
            }
            else
            {
                StatoPannello = StatePanel.Visualizzazione;

                //Apertura automatica dettaglio varianti, se trovato solo un padre
                if (ResultCount == 1)
                {
                    var parentRow = Results.FirstOrDefault();

                    // The variant panel opens only when the single row is a variant parent with
                    // exactly one child.
                    if (parentRow.IsRigaPadreVarianti && parentRow.NumeroFigliInerenti == 1)
                        OpenVariantiPanel(parentRow);
                }
            }
        }
    }

    #endregion
}
