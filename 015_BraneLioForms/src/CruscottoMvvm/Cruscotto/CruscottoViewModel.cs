/*
 * Builds and refreshes a two-page dashboard grid for a Xamarin.Forms view. A list of CruscottoItem
 * slots, each holding an ordering id and an item type, is loaded from a per-environment cache and
 * filled out to ids 0 to 31. CreateCollection turns the slots of the current page (16 per page, 4
 * columns) into cell view models: statistic slots get values fetched in one batch from
 * GestioneAmministrazioneEStatistiche, and other slots get a translated link title.
 * MessagingCenter messages add or remove links and refresh one statistic, and each change to the
 * slot list is written back to the cache. _cruscottoCollection must be assigned by
 * LoadCollectionFromCache or SetNewCollection before anything builds or reloads the grid.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;

using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.CruscottoMvvm.Cruscotto
{
    public class CruscottoViewModel : ViewModelBase
    {
        #region Collections
        /// <summary>
        /// Cells of the current page only, bound by the view. CreateCollection empties and refills
        /// it; ReloadCollection and ReloadDatiDocumentiNonInoltrati change values on the cells
        /// already in it.
        /// </summary>
        public ObservableCollection<CellEmptyViewModel> DataCollection { get; set; } = new ObservableCollection<CellEmptyViewModel>();
        /// <summary>
        /// Full slot configuration for both pages, shared with the cache through GestioneUtility.
        /// It is null until LoadCollectionFromCache or SetNewCollection assigns it, so the build,
        /// reload, add and delete paths all depend on one of those running first.
        /// </summary>
        private List<CruscottoItem> _cruscottoCollection;
        #endregion

        #region Varibiles
        /// <summary>
        /// IdOrdinamento / 16 gives the page of a slot, and IdOrdinamento % 16 gives its position
        /// within that page.
        /// </summary>
        private readonly int _itemsPerPage = 16;
        /// <summary>
        /// Four columns at 16 items per page give four rows per page.
        /// </summary>
        private readonly int _columnsQuantity = 4;

        /// <summary>
        /// Either 0 or 1, set only by SetFirstPage and SetSecondPage. The default of 0 matches
        /// _isActiveFirstPage starting true.
        /// </summary>
        private int _pageNumber;
        #endregion

        #region View Element
        // State
        private bool _isActiveFirstPage = true;
        /// <summary>
        /// Starts false, so exactly one of the two page flags is true from construction onward.
        /// </summary>
        private bool _isActiveSecondPage;
        #endregion

        #region Constructor
        public CruscottoViewModel()
        {
            // The string payload is ignored by the handler; the message only triggers a refresh of
            // the not-forwarded documents cell.
            MessagingCenter.Subscribe<string>(this, "ReloadDatiDocumentiNonInoltrati", ReloadDatiDocumentiNonInoltrati);

            // Add and delete requests come from menu function and link cell view models through
            // MessagingCenter, not through direct calls.
            MessagingCenter.Subscribe<FunctionViewModel>(this, "AddLinkCruscotto", AddLinkCruscotto);
            MessagingCenter.Subscribe<CellLinkViewModel>(this, "DeleteLinkCruscotto", DeleteLinkCruscotto);

            // Page switching goes through these commands, which rebuild the grid only when the
            // page actually changes.
            SetFirstPageCommand = new Command(SetFirstPage);
            SetSecondPageCommand = new Command(SetSecondPage);
        }
        #endregion

        #region Commands
        public Command SetFirstPageCommand { get; set; }
        public Command SetSecondPageCommand { get; set; }
        #endregion

        #region Functions
        #region Create-Reload-Load-SetNewCollection
        /// <summary>
        /// Rebuilds DataCollection from scratch for _pageNumber. Statistics are requested for every
        /// statistic slot on both pages, and then only slots on the current page become cells. For
        /// example, IdOrdinamento 21 is on page 21 / 16 = 1, column 21 % 4 = 1 and row (21 % 16) /
        /// 4 = 1.
        /// </summary>
        private void CreateCollection()
        {
            // Clearing first means cells left from the other page or from a previous configuration
            // never remain in the grid.
            DataCollection.Clear();

            // One batch request for all statistic types avoids a separate fetch per cell.
            List<IndicatoriFunzioniItemType> indicatori = _cruscottoCollection.Where(i => i.IsIndicatoreStatistico).Select(i => i.ItemType).ToList();
            List<IndicatoreStatistico> listaDatiStatistici = GestioneAmministrazioneEStatistiche.GetListaIndicatoriStatistici(Ambiente.ambienteCorrente, indicatori);
            // Slot order within the page follows the order of _cruscottoCollection, not
            // IdOrdinamento; position comes only from the column and row computed below.
            foreach (CruscottoItem cruscottoItem in _cruscottoCollection.Where(i => i.IdOrdinamento / _itemsPerPage == _pageNumber))
            {
                int column = cruscottoItem.IdOrdinamento % _columnsQuantity;
                int row = (cruscottoItem.IdOrdinamento % _itemsPerPage) / _columnsQuantity;

                if (cruscottoItem.IsIndicatoreStatistico)
                {
                    // Statistic results are matched to slots by comparing enum names as strings.
                    // When no result matches, the value array passed on is null and the cell shows
                    // zeros.
                    IndicatoreStatistico indicatoreStatistico = listaDatiStatistici.FirstOrDefault(i => i.TipoIndicatore.ToString() == cruscottoItem.ItemType.ToString());

                    // A NULL statistic slot gives a CellEmptyViewModel, which keeps the grid
                    // position occupied without content.
                    DataCollection.Add(GetCellTipoIndicatoreStatistico(cruscottoItem.ItemType, indicatoreStatistico?.Valore, column, row));
                }
                else
                {
                    // Non-statistic slots become link cells titled by GetNomeFromTipoLink.
                    DataCollection.Add(GetCellTipoLinkMenu(cruscottoItem.ItemType, column, row));
                }
            }
        }

        /// <summary>
        /// Aggiorna solo i valori della collezione esistente
        /// Attenzione: non aggiorna la CruscottoCollection (lista con le configurazioni di funzioni/stats)
        /// </summary>
        private void ReloadCollection()
        {

            // Same batch request as CreateCollection, but the result only updates values on
            // existing cells. The layout stays as it is, so a slot change since the last
            // CreateCollection is not shown.
            List<IndicatoriFunzioniItemType> indicatori = _cruscottoCollection.Where(i => i.IsIndicatoreStatistico).Select(i => i.ItemType).ToList();
            List<IndicatoreStatistico> listaDatiStatistici = GestioneAmministrazioneEStatistiche.GetListaIndicatoriStatistici(Ambiente.ambienteCorrente, indicatori);

            // Empty slots have no cell value to update.
            foreach (IndicatoreStatistico indicatoreStatistico in listaDatiStatistici.Where(i => i.TipoIndicatore != IndicatoriFunzioniItemType.NULL))
            {
                // Cells on the other page are not in DataCollection, so cell is null there. Each
                // `as` cast below then yields null, and the ?. call skips the update.
                CellEmptyViewModel cell = DataCollection.FirstOrDefault(i => i.ItemType == indicatoreStatistico.TipoIndicatore);

                // The array index used for each type must match GetCellTipoIndicatoreStatistico,
                // or a refresh would show a different figure than the first build.
                switch (indicatoreStatistico.TipoIndicatore)
                {
                    case IndicatoriFunzioniItemType.StatisticaPercentualeScaduto:
                        // A null Valore falls back to 0, just as when the cell is first built.
                        decimal valueStatisticaPercentualeScaduto = indicatoreStatistico.Valore?[0] ?? 0;
                        (cell as CellButtonViewModel)?.SetNewValue(valueStatisticaPercentualeScaduto);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaVendutoMese:
                        // This returns decimal.MaxValue whenever Valore[0] or Valore[1] is 0, and
                        // Valore[2] otherwise. For example, {0, 5, 7} and {3, 0, 7} both give
                        // MaxValue, while {3, 5, 7} gives 7.
                        decimal valueStatisticaVendutoMese_Oldest = 0;
                        if (indicatoreStatistico.Valore == null)
                            valueStatisticaVendutoMese_Oldest = 0;
                        else if (indicatoreStatistico.Valore[0] == 0 && indicatoreStatistico.Valore[1] != 0)
                            valueStatisticaVendutoMese_Oldest = decimal.MaxValue;
                        else if (indicatoreStatistico.Valore[1] == 0)
                            valueStatisticaVendutoMese_Oldest = decimal.MaxValue;
                        else
                            valueStatisticaVendutoMese_Oldest = indicatoreStatistico.Valore[2];

                        (cell as CellIndicatoreViewModel)?.SetNewValue(valueStatisticaVendutoMese_Oldest);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaVendutoAnno:
                        // Unlike the month rule, only Valore[1] is checked here. For example, {0,
                        // 5, 7} gives 7, and {3, 0, 7} gives MaxValue.
                        decimal valueStatisticaVendutoAnno_Oldest = 0;
                        if (indicatoreStatistico.Valore == null)
                            valueStatisticaVendutoAnno_Oldest = 0;
                        else if (indicatoreStatistico.Valore[1] == 0)
                            valueStatisticaVendutoAnno_Oldest = decimal.MaxValue;
                        else
                            valueStatisticaVendutoAnno_Oldest = indicatoreStatistico.Valore[2];

                        (cell as CellIndicatoreViewModel)?.SetNewValue(valueStatisticaVendutoAnno_Oldest);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaClientiFuorifido:
                        // The value comes from index 1 and the subtitle from index 0, the reverse
                        // of the not-confirmed purchases case below.
                        decimal valueStatisticaClientiFuorifido = indicatoreStatistico.Valore?[1] ?? 0;
                        decimal subTitleStatisticaClientiFuorifido = indicatoreStatistico.Valore?[0] ?? 0;
                        (cell as CellDoubleButtonViewModel)?.SetNewValue(valueStatisticaClientiFuorifido, subTitleStatisticaClientiFuorifido);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaPercentualeScadutoDueLinee:
                        decimal valueStatisticaPercentualeScadutoDueLinee = indicatoreStatistico.Valore?[1] ?? 0;
                        decimal subTitleStatisticaPercentualeScadutoDueLinee = indicatoreStatistico.Valore?[0] ?? 0;
                        (cell as CellDoubleButtonViewModel)?.SetNewValue(valueStatisticaPercentualeScadutoDueLinee, subTitleStatisticaPercentualeScadutoDueLinee);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaClientiAcquistoNonConfermati:
                        // The value comes from index 0 and the subtitle from index 1.
                        decimal valueStatisticaClientiAcquistoNonConfermati= indicatoreStatistico.Valore?[0] ?? 0;
                        decimal subTitleStatisticaClientiAcquistoNonConfermati = indicatoreStatistico.Valore?[1] ?? 0;
                        (cell as CellDoubleButtonViewModel)?.SetNewValue(valueStatisticaClientiAcquistoNonConfermati, subTitleStatisticaClientiAcquistoNonConfermati);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaClientiSenzaAcquisti:
                        decimal valueStatisticaClientiSenzaAcquisti = indicatoreStatistico.Valore?[0] ?? 0;
                        // The subtitle is the constant -12, not read from the fetched data.
                        decimal subTitleStatisticaClientiSenzaAcquisti = -12;
                        (cell as CellDoubleButtonViewModel)?.SetNewValue(valueStatisticaClientiSenzaAcquisti, subTitleStatisticaClientiSenzaAcquisti);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaListiniPromo:
                        decimal valueStatisticaListiniPromo = indicatoreStatistico.Valore?[0] ?? 0;
                        (cell as CellButtonViewModel)?.SetNewValue(valueStatisticaListiniPromo);
                        break;
                    case IndicatoriFunzioniItemType.StatisticaResiduo:
                        // The value comes from index 3 and the subtitle from index 1, so a
                        // non-null Valore needs at least four elements.
                        decimal valueStatisticaResiduo = indicatoreStatistico.Valore?[3] ?? 0;
                        decimal subTitleStatisticaResiduo = indicatoreStatistico.Valore?[1] ?? 0;
                        (cell as CellDoubleButtonViewModel)?.SetNewValue(valueStatisticaResiduo, subTitleStatisticaResiduo);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a statistic type to its cell subclass with translated labels and values taken from
        /// fixed indexes of values. A null values array yields zeros, except for the MaxValue rules
        /// of the sales cases. Any type without a case reaches the throw at the end.
        /// </summary>
        private CellEmptyViewModel GetCellTipoIndicatoreStatistico(IndicatoriFunzioniItemType itemType, decimal[] values, int column, int row)
        {
            switch (itemType)
            {
                // An empty slot becomes a plain placeholder cell at its grid position.
                case IndicatoriFunzioniItemType.NULL:
                    return new CellEmptyViewModel(itemType, column, row);

                // This cell gets no values from the statistics batch.
                case IndicatoriFunzioniItemType.StatisticaDatiSocieta:
                    return new CellDatiSocietaViewModel(itemType, column, row);


                // A null values array gives 0 rather than an exception.
                case IndicatoriFunzioniItemType.StatisticaPercentualeScaduto:
                    decimal valueStatisticaPercentualeScaduto = values != null ? values[0] : 0;
                    return new CellButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.Bloccati"),
                                            TranslateHelper.GetLabel("Cruscotto.Clienti"), valueStatisticaPercentualeScaduto, true, column, row);


                // Same rule as in ReloadCollection: MaxValue when values[0] or values[1] is 0,
                // values[2] otherwise.
                case IndicatoriFunzioniItemType.StatisticaVendutoMese:
                    decimal valueStatisticaVendutoMese_Oldest = 0;
                    if (values == null)
                        valueStatisticaVendutoMese_Oldest = 0;
                    else if (values[0] == 0 && values[1] != 0)
                        valueStatisticaVendutoMese_Oldest = decimal.MaxValue;
                    else if (values[1] == 0)
                        valueStatisticaVendutoMese_Oldest = decimal.MaxValue;
                    else
                        valueStatisticaVendutoMese_Oldest = values[2];

                    return new CellIndicatoreViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.VendutoMese"), valueStatisticaVendutoMese_Oldest, column, row);

                // Only values[1] decides the MaxValue case, matching the year rule in
                // ReloadCollection.
                case IndicatoriFunzioniItemType.StatisticaVendutoAnno:
                    decimal valueStatisticaVendutoAnno_Oldest = 0;
                    if (values == null)
                        valueStatisticaVendutoAnno_Oldest = 0;
                    else if (values[1] == 0)
                        valueStatisticaVendutoAnno_Oldest = decimal.MaxValue;
                    else
                        valueStatisticaVendutoAnno_Oldest = values[2];

                    return new CellIndicatoreViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.VendutoAnno"), valueStatisticaVendutoAnno_Oldest, column, row);

                case IndicatoriFunzioniItemType.StatisticaClientiFuorifido:
                    // The index order here is value [1] and subtitle [0], kept in step with
                    // ReloadCollection.
                    decimal valueStatisticaClientiFuorifido = values != null ? values[1] : 0;
                    decimal subTitleStatisticaClientiFuorifido = values != null ? values[0] : 0;
                    return new CellDoubleButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.FuoriFido"),
                                            TranslateHelper.GetLabel("Cruscotto.Clienti"), valueStatisticaClientiFuorifido,
                                            TranslateHelper.GetLabel("Cruscotto.Valore"), subTitleStatisticaClientiFuorifido, true, column, row);

                case IndicatoriFunzioniItemType.StatisticaPercentualeScadutoDueLinee:
                    decimal valueStatisticaPercentualeScadutoDueLinee = values != null ? values[1] : 0;
                    decimal subTitleStatisticaPercentualeScadutoDueLinee = values != null ? values[0] : 0;
                    return new CellDoubleButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.Scaduto"),
                                            TranslateHelper.GetLabel("Cruscotto.Clienti"), valueStatisticaPercentualeScadutoDueLinee,
                                            TranslateHelper.GetLabel("Cruscotto.Valore"), subTitleStatisticaPercentualeScadutoDueLinee, true, column, row);

                case IndicatoriFunzioniItemType.StatisticaClientiAcquistoNonConfermati:
                    // The index order here is value [0] and subtitle [1], the reverse of the
                    // over-credit case.
                    decimal valueStatisticaClientiAcquistoNonConfermati = values != null ? values[0] : 0;
                    decimal subTitleStatisticaClientiAcquistoNonConfermati = values != null ? values[1] : 0;
                    // The subtitle label "In Anomalia" is a literal and is not passed through
                    // TranslateHelper like the other labels.
                    return new CellDoubleButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.NonInoltrati"),
                                            TranslateHelper.GetLabel("Cruscotto.Documenti"), valueStatisticaClientiAcquistoNonConfermati,
                                            "In Anomalia", subTitleStatisticaClientiAcquistoNonConfermati, true, column, row);

                case IndicatoriFunzioniItemType.StatisticaClientiSenzaAcquisti:
                    decimal valueStatisticaClientiSenzaAcquisti = values != null ? values[0] : 0;
                    // The same constant subtitle is used in ReloadCollection, so a refresh does
                    // not change it.
                    decimal subTitleStatisticaClientiSenzaAcquisti = -12;
                    return new CellDoubleButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.SenzaAcquisti"),
                                            TranslateHelper.GetLabel("Cruscotto.Clienti"), valueStatisticaClientiSenzaAcquisti,
                                            TranslateHelper.GetLabel("Cruscotto.Mesi"), subTitleStatisticaClientiSenzaAcquisti, true, column, row);

                case IndicatoriFunzioniItemType.StatisticaListiniPromo:
                    decimal valueStatisticaListiniPromo = values != null ? values[0] : 0;
                    return new CellButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.ListinoPromo"),
                                                            TranslateHelper.GetLabel("Cruscotto.Articoli"), valueStatisticaListiniPromo, false, column, row);

                case IndicatoriFunzioniItemType.StatisticaResiduo:
                    // Index 3 is read, so the fetched array must have at least four elements when
                    // it is not null.
                    decimal valueStatisticaResiduo = values != null ? values[3] : 0;
                    decimal subTitleStatisticaResiduo = values != null ? values[1] : 0;
                    return new CellDoubleButtonViewModel(itemType, TranslateHelper.GetLabel("Cruscotto.Resiudo"),
                                            TranslateHelper.GetLabel("Cruscotto.Clienti"), valueStatisticaResiduo,
                                            TranslateHelper.GetLabel("Cruscotto.Valore"), subTitleStatisticaResiduo, false, column, row);
            }
            // Reached for any type with no case above, for example a link type sent down the
            // statistic path.
            throw new ArgumentOutOfRangeException(nameof(itemType));
        }

        /// <summary>
        /// Link cells carry only a type, a title and a grid position; they get no statistic values.
        /// </summary>
        private CellEmptyViewModel GetCellTipoLinkMenu(IndicatoriFunzioniItemType itemType, int column, int row)
        {
            string title = GetNomeFromTipoLink(itemType);
            return new CellLinkViewModel(itemType, title, column, row);
        }

        /// <summary>
        /// Puts the requested function into the empty slot with the lowest IdOrdinamento across
        /// both pages. For example, with slots 0 to 20 filled, the link lands in slot 21 on page 1
        /// and is not visible while page 0 is shown. There is no check for the type already being
        /// present, so adding it twice fills two slots.
        /// </summary>
        private void AddLinkCruscotto(FunctionViewModel functionViewModel)
        {
            IndicatoriFunzioniItemType itemType = functionViewModel.MenuItem.FunctionEnum;

            // Sorting first makes the choice of slot independent of the list order coming from the
            // cache.
            CruscottoItem firstEmptyItem = _cruscottoCollection.OrderBy(i => i.IdOrdinamento).FirstOrDefault(i => i.ItemType == IndicatoriFunzioniItemType.NULL);

            if (firstEmptyItem != null)
            {
                try
                {
                    // The slot is changed in memory before the rebuild. If CreateCollection or the
                    // cache write throws, the catch shows an error, but the slot keeps the new
                    // type in memory.
                    firstEmptyItem.ItemType = itemType;

                    CreateCollection();
                    // The cache is written only after a successful rebuild, so the stored
                    // configuration follows what is displayed.
                    GestioneUtility.SetCache_ItemsCruscotto(Ambiente.ambienteCorrente, _cruscottoCollection);

                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.AggiuntaLink"), TranslateHelper.GetLabel("Cruscotto.LinkAllaFunzione") + " " + functionViewModel.MenuItem.Title + " " + TranslateHelper.GetLabel("Cruscotto.AggiuntoConSuccesso"), TranslateHelper.GetLabel("Cruscotto.Ok"), 400, 250);
                }
                catch (Exception)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.Errore"), TranslateHelper.GetLabel("Cruscotto.NonEStatoPossibileCreareIlLinkAllaFunzione") + " " + itemType.ToString(), TranslateHelper.GetLabel("Cruscotto.Ok"), 400, 250);
                }
            }
            else
            {
                // Reached when no slot holds NULL, meaning every slot already has a function or
                // statistic.
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.Attenzione"), TranslateHelper.GetLabel("PopUpAlert.SpazioInsufficentePerAggiuntaFunzione") + " " + itemType.ToString(), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
            }
        }

        /// <summary>
        /// Asks for confirmation first. The slot is cleared only inside ConfirmCommand, so
        /// cancelling just closes the popup and leaves the configuration unchanged.
        /// </summary>
        private void DeleteLinkCruscotto(CellLinkViewModel cellLink)
        {
            AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(
                                TranslateHelper.GetLabel("Cruscotto.EliminazioneLink"),
                                TranslateHelper.GetLabel("Cruscotto.LaFunzione") + " " + cellLink.ItemType.ToString() + " " + TranslateHelper.GetLabel("Cruscotto.EStataSelezionataXEliminazioneProcedere"),
                                TranslateHelper.GetLabel("Cruscotto.Annulla"),
                                TranslateHelper.GetLabel("Cruscotto.Conferma"), 250, 400);

            PopUpManager.OpenPopUp(alertPopUp);
            // The commands are assigned after the popup opens; they are only read when the user
            // taps a button.
            alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            alertPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // Only the first slot with this type is cleared, so when the type appears twice,
                // the other slot keeps it.
                CruscottoItem itemToDelete = _cruscottoCollection.FirstOrDefault(i => i.ItemType == cellLink.ItemType);

                if (itemToDelete != null)
                {
                    try
                    {
                        // The slot is kept and set to NULL rather than removed, so the 32 ordering
                        // ids stay filled and later links can reuse this position.
                        itemToDelete.ItemType = IndicatoriFunzioniItemType.NULL;

                        CreateCollection();
                        GestioneUtility.SetCache_ItemsCruscotto(Ambiente.ambienteCorrente, _cruscottoCollection);

                        // Sent after the cache is written, so listeners that re-read the cache see
                        // the updated configuration.
                        MessagingCenter.Send(string.Empty, "RefreshRiferimentiLinkCruscotto");

                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.EliminazioneLink"), TranslateHelper.GetLabel("Cruscotto.LinkAllaFunzione") + " " + cellLink.ItemType.ToString() + " " + TranslateHelper.GetLabel("Cruscotto.EliminatoConSuccesso"), TranslateHelper.GetLabel("Cruscotto.Ok"), 400, 250);
                    }
                    catch (Exception)
                    {
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.Errore"), TranslateHelper.GetLabel("Cruscotto.NonEStatoPossibileEliminareIlLink") + " " + cellLink.ItemType.ToString(), TranslateHelper.GetLabel("Cruscotto.Ok"), 400, 250);
                    }
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Cruscotto.Errore"), TranslateHelper.GetLabel("Cruscotto.NonEStatoPossibileEliminareIlLinkSel"), TranslateHelper.GetLabel("Cruscotto.Ok"), 400, 250);
                }
            });
        }
        /// <summary>
        /// Reads the cached slots for the current environment and clears the first slot of each of
        /// two statistic types. It then adds a NULL slot for each id from 0 to 31 that is missing
        /// and writes the result back. For example, a cache holding ids 0 to 15 gets ids 16 to 31
        /// added as empty slots. Ids outside 0 to 31 and duplicate ids are left as they are.
        /// </summary>
        private void LoadCollectionFromCache()
        {
            _cruscottoCollection = GestioneUtility.GetCache_ItemsCruscotto(Ambiente.ambienteCorrente);

            // mi devo assicurare che non ci siano funzionalità che sul nuovo aggiornamento non ci sono più
            CruscottoItem senzaAcquisti = _cruscottoCollection.FirstOrDefault(i => i.ItemType == IndicatoriFunzioniItemType.StatisticaClientiSenzaAcquisti);
            // FirstOrDefault clears only one slot per type; a second slot with the same type would
            // keep it.
            if (senzaAcquisti != null)
                senzaAcquisti.ItemType = IndicatoriFunzioniItemType.NULL;

            CruscottoItem listiniPromo = _cruscottoCollection.FirstOrDefault(i => i.ItemType == IndicatoriFunzioniItemType.StatisticaListiniPromo);
            if (listiniPromo != null)
                listiniPromo.ItemType = IndicatoriFunzioniItemType.NULL;

            // devo assiucurami che ci sia uno slot per ogni IdOrdinamento
            for (int i = 0; i < 32; i++)
            {
                // Filling the gaps is what lets AddLinkCruscotto find an empty slot on either
                // page.
                if (!_cruscottoCollection.Any(y => y.IdOrdinamento == i))
                    _cruscottoCollection.Add(new CruscottoItem(IndicatoriFunzioniItemType.NULL, i));
            }

            // Writing back stores the normalized list, so the cleared types and added slots
            // persist.
            GestioneUtility.SetCache_ItemsCruscotto(Ambiente.ambienteCorrente, _cruscottoCollection);
        }

        /// <summary>
        /// Replaces the whole configuration as given, without the normalization done by
        /// LoadCollectionFromCache. The steps run in order: cache write, then the refresh message
        /// to listeners, then the rebuild of the current page.
        /// </summary>
        public void SetNewCollection(List<CruscottoItem> newCollection)
        {
            _cruscottoCollection = newCollection;
            GestioneUtility.SetCache_ItemsCruscotto(Ambiente.ambienteCorrente, _cruscottoCollection);
            MessagingCenter.Send(string.Empty, "RefreshRiferimentiLinkCruscotto");
            CreateCollection();
        }
        #endregion

        /// <summary>
        /// Refreshes only the not-forwarded documents cell, and only while it is on the current
        /// page. A failed fetch is swallowed, so the cell keeps its previous values.
        /// </summary>
        private void ReloadDatiDocumentiNonInoltrati(string msg)
        {
            // The type test before the cast makes the lambda skip cells of other subclasses.
            CellDoubleButtonViewModel cellView = DataCollection.FirstOrDefault(i => (i is CellDoubleButtonViewModel) && ((CellDoubleButtonViewModel)i).ItemType == IndicatoriFunzioniItemType.StatisticaClientiAcquistoNonConfermati) as CellDoubleButtonViewModel;

            if (cellView != null)
            {
                IndicatoreStatistico indicatoreStatistico = null;

                try
                {
                    indicatoreStatistico = GestioneAmministrazioneEStatistiche.GetIndicatoreStatisticoDocNonInoltrati(Ambiente.ambienteCorrente);
                }
                catch { }

                if (indicatoreStatistico != null)
                {
                    // Valore is indexed directly here, unlike the ?. fallbacks elsewhere, so it
                    // must hold at least two elements.
                    decimal valueStatisticaClientiAcquistoNonConfermati = indicatoreStatistico.Valore[0];
                    decimal subTitleStatisticaClientiAcquistoNonConfermati = indicatoreStatistico.Valore[1];
                    cellView.SetNewValue(valueStatisticaClientiAcquistoNonConfermati, subTitleStatisticaClientiAcquistoNonConfermati);
                }


            }
        }

        /// <summary>
        /// LoadCollectionFromCache + (CreateCollection o ReloadCollection)
        /// </summary>
        public void ReloadDatiXCambioUtente(bool isFromLogin)
        {
            // The cache load must run first, because both CreateCollection and ReloadCollection
            // read _cruscottoCollection.
            LoadCollectionFromCache();

            // After a login the grid is rebuilt, so the layout matches the cached slots. Otherwise
            // only statistic values on the existing cells are updated.
            if (isFromLogin)
                CreateCollection();
            else
                ReloadCollection();
        }
        #endregion
        #region Translancion
        /// <summary>
        /// Maps a link type to its translated title. A type without a case falls back to its enum
        /// name.
        /// </summary>
        private string GetNomeFromTipoLink(IndicatoriFunzioniItemType itemType)
        {
            switch (itemType)
            {

                case IndicatoriFunzioniItemType.MenuLinkCall:
                    return TranslateHelper.GetLabel("Cruscotto.Chiamate");
                case IndicatoriFunzioniItemType.MenuLinkCallCompleted:
                    return TranslateHelper.GetLabel("Cruscotto.InterventiInoltrati");
                case IndicatoriFunzioniItemType.MenuLinkCallNotCompleted:
                    return TranslateHelper.GetLabel("Cruscotto.InterventiNonInoltrati");
                case IndicatoriFunzioniItemType.MenuLinkCustomers:
                    return TranslateHelper.GetLabel("Cruscotto.Clienti");
                case IndicatoriFunzioniItemType.MenuLinkArticoli:
                    return TranslateHelper.GetLabel("Cruscotto.Articoli");
                case IndicatoriFunzioniItemType.MenuLinkMap:        
                    return TranslateHelper.GetLabel("Cruscotto.Mappa");
                case IndicatoriFunzioniItemType.MenuLinkMescole:
                    return TranslateHelper.GetLabel("Cruscotto.Mescole");
                case IndicatoriFunzioniItemType.MenuLinkGestioneIngredienti:
                    return TranslateHelper.GetLabel("Cruscotto.AnagraficaIngredienti");
                case IndicatoriFunzioniItemType.MenuLinkNewDocument:
                    return TranslateHelper.GetLabel("Cruscotto.NuovoDocumento");
                case IndicatoriFunzioniItemType.MenuLinkUltimiGestiti:
                    return TranslateHelper.GetLabel("Cruscotto.UltimiGestiti");
                case IndicatoriFunzioniItemType.MenuLinkDocumentiNonInoltrati:
                    return TranslateHelper.GetLabel("Cruscotto.NonInoltrati");
                case IndicatoriFunzioniItemType.MenuLinkDocumentiInoltrati:
                    return TranslateHelper.GetLabel("Cruscotto.Inoltrati");
                case IndicatoriFunzioniItemType.MenuLinkDDT:
                    return TranslateHelper.GetLabel("Cruscotto.DDT");
                case IndicatoriFunzioniItemType.MenuLinkInvoice:
                    return TranslateHelper.GetLabel("Cruscotto.Fatture");
                case IndicatoriFunzioniItemType.MenuLinkTuttiDoc:
                    // This title is made of two labels joined by a space.
                    return TranslateHelper.GetLabel("Cruscotto.Documenti") + " " + TranslateHelper.GetLabel("Cruscotto.Tutti");
                case IndicatoriFunzioniItemType.MenuLinkProvvigioni:
                    return TranslateHelper.GetLabel("Cruscotto.Provvigioni");
                case IndicatoriFunzioniItemType.MenuLinkRichiestaResi:
                    return TranslateHelper.GetLabel("Cruscotto.RichiestaResi");
                case IndicatoriFunzioniItemType.MenuLinkRichiestaResiInoltrati:
                    return TranslateHelper.GetLabel("Cruscotto.RichiesteResoInoltrate");


                    // DASBOARD
                case IndicatoriFunzioniItemType.DashboardLinkStatoClienti:
                    return TranslateHelper.GetLabel("Cruscotto.StatoClienti");
                case IndicatoriFunzioniItemType.DashboardLinkClientiBloccati:
                    return TranslateHelper.GetLabel("Cruscotto.ClientiBloccati");
                case IndicatoriFunzioniItemType.DashboardLinkEsposizione:
                    return TranslateHelper.GetLabel("Cruscotto.Esposizione");
                case IndicatoriFunzioniItemType.DashboardLinkScadenzario:
                    return TranslateHelper.GetLabel("Cruscotto.Scadenzario");
                case IndicatoriFunzioniItemType.DashboardLinkPromoArticle:
                    return TranslateHelper.GetLabel("Cruscotto.ResiduoArticolo");
                case IndicatoriFunzioniItemType.DashboardLinkPromoConsegna:
                    return TranslateHelper.GetLabel("Cruscotto.ResiduoDataConsegna");
                case IndicatoriFunzioniItemType.DashboardLinkPromoWeek:
                    return TranslateHelper.GetLabel("Cruscotto.Consegnato");
                case IndicatoriFunzioniItemType.DashboardLinkEstrattoConto:
                    return TranslateHelper.GetLabel("Cruscotto.EstrattoConto");
                case IndicatoriFunzioniItemType.DashboardLinkVenduto:
                    return TranslateHelper.GetLabel("Cruscotto.Venduto");
                case IndicatoriFunzioniItemType.DashboardLinkMarginedOrdine:
                    return TranslateHelper.GetLabel("Cruscotto.Margine");
                case IndicatoriFunzioniItemType.DashboardLinkOrdinato:
                    return TranslateHelper.GetLabel("Cruscotto.Ordinato");

                // HELP
                case IndicatoriFunzioniItemType.MenuLinkCatalogs:
                    return TranslateHelper.GetLabel("Cruscotto.Cataloghi");
                case IndicatoriFunzioniItemType.HelpVideo:
                    return TranslateHelper.GetLabel("Cruscotto.Video");

                case IndicatoriFunzioniItemType.MenuLinkSegnalazioni:
                    return TranslateHelper.GetLabel("Cruscotto.SegnalazioniCliente");
                case IndicatoriFunzioniItemType.MenuLinkTutorials:
                    return TranslateHelper.GetLabel("Cruscotto.TutorialsMyMB");

                case IndicatoriFunzioniItemType.MenuLinkProspect:
                    return TranslateHelper.GetLabel("Cruscotto.AnagraficaProspect");
            }
            // Fallback for any type not listed above, including NULL if it ever reaches this path.
            return itemType.ToString();
        }
        #endregion
        #region Properties
        // State
        public bool IsActiveFirstPage
        {
            get
            {
                return _isActiveFirstPage;
            }
            set
            {
                _isActiveFirstPage = value;
                // RaisePropertyChanged from ViewModelBase notifies bindings to this flag.
                RaisePropertyChanged(nameof(IsActiveFirstPage));
            }
        }
        public bool IsActiveSecondPage
        {
            get
            {
                return _isActiveSecondPage;
            }
            set
            {
                _isActiveSecondPage = value;
                // The view is notified for each flag separately, so a switch raises two
                // notifications.
                RaisePropertyChanged(nameof(IsActiveSecondPage));
            }
        }

        /// <summary>
        /// The guard skips the rebuild and refetch when page 0 is already showing. Setting both
        /// flags keeps exactly one of them true.
        /// </summary>
        private void SetFirstPage()
        {
            if (IsActiveFirstPage == false)
            {
                IsActiveFirstPage = true;
                IsActiveSecondPage = false;
                // Page 0 covers ordering ids 0 to 15.
                _pageNumber = 0;
                CreateCollection();
            }
        }
        private void SetSecondPage()
        {
            if (IsActiveSecondPage == false)
            {
                IsActiveFirstPage = false;
                IsActiveSecondPage = true;
                // Page 1 covers ordering ids 16 to 31.
                _pageNumber = 1;
                // The rebuild fetches statistics again, so switching pages also refreshes values.
                CreateCollection();
            }
        }
        #endregion
    }
}
