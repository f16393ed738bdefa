/*
 * Builds and manages the list of statistical-category filter values for an order's facet panel,
 * with text search, select-all and sorting. LoadValueCollection must run first: it joins the facet
 * counts from a LuceneArticoliSearcher with the category descriptions into
 * ValoriCategoriaCompleteCollection, the master list that every other method reads. ListaCategorie
 * is only the displayed subset, rebuilt from the master list after each filter, sort or reset,
 * with a separate path for iOS. Enabling or disabling values updates IsActiveTipoFiltro and raises
 * CellValueToggledAbilitato so listeners can react to the new selection.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.FacetPanel.ImpostazioniFiltri.TipiFiltro
{
    public class TipoFiltroCategoriaViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised with null sender and null args when the text filter is shown, so the view can
        /// move focus to the search field.
        /// </summary>
        public event EventHandler<EventArgs> FocusFiltroValori;
        /// <summary>
        /// Raised with null sender and null args after any change to which values are enabled,
        /// whether from a single toggle or from select-all.
        /// </summary>
        public event EventHandler<EventArgs> CellValueToggledAbilitato;
        public TipoFiltroCategoriaViewModel(TestataOrdine testataOrdine)
        {
            TestataOrdine = testataOrdine;
            SetVisibilitaFiltroCommand = new Command(SetVisibilitaFiltro);
            AddTextFilterCommand = new Command(AddTextFilter);
            ClearTextFilterCommand = new Command(ClearTextFilter);
            StatoOrderCommand = new Command(OrderByStato);
            DescrizioneOrderCommand = new Command(OrderByDescrizione);
            NumeroArticoliOrderCommand = new Command(OrderByNumeroArticoli);
        }
        #region Proprietà
        public TestataOrdine TestataOrdine { get; private set; }
        /// <summary>
        /// Set to true by LoadValueCollection; nothing in this class reads it.
        /// </summary>
        public bool IsLoadedValues;
        private bool _isActiveTipoFiltro;
        public bool IsActiveTipoFiltro
        {
            get => _isActiveTipoFiltro;
            set
            {
                _isActiveTipoFiltro = value;
                RaisePropertyChanged(nameof(IsActiveTipoFiltro));
            }
        }
        private ObservableCollection<CellValoreFiltroViewModel> _listaCategorie = new ObservableCollection<CellValoreFiltroViewModel>();
        public ObservableCollection<CellValoreFiltroViewModel> ListaCategorie
        {
            get => _listaCategorie;
            set
            {
                _listaCategorie = value;
                RaisePropertyChanged(nameof(ListaCategorie));
            }
        }
        /// <summary>
        /// Master list of every value loaded, including those hidden by the text filter; IsVisible
        /// on each item decides whether it appears in ListaCategorie.
        /// </summary>
        public List<CellValoreFiltroViewModel> ValoriCategoriaCompleteCollection;
        private CellValoreFiltroViewModel _selectedItemValore;
        /// <summary>
        /// The setter ignores the incoming value and always stores null, so the getter always
        /// returns null and a bound list's selection is cleared right after each tap.
        /// </summary>
        public CellValoreFiltroViewModel SelectedItemValore
        {
            get => _selectedItemValore;
            set
            {
                _selectedItemValore = null;
                RaisePropertyChanged(nameof(SelectedItemValore));
            }
        }
        private CellValoreFiltroViewModel _categoriaSelected;
        /// <summary>
        /// Keeps the IsSelected highlight on at most one cell set through this property: the
        /// previous cell is cleared before the new one is stored and flagged.
        /// </summary>
        public CellValoreFiltroViewModel CategoriaSelected
        {
            get => _categoriaSelected;
            set
            {
                if (_categoriaSelected != value)
                {
                    if (_categoriaSelected != null)
                        _categoriaSelected.IsSelected = false;
                    _categoriaSelected = value;
                    RaisePropertyChanged(nameof(CategoriaSelected));
                    if (_categoriaSelected != null)
                        _categoriaSelected.IsSelected = true;
                }
            }
        }

        #endregion

        #region Comandi

        #region IsAbilitatoValue
        /// <summary>
        /// Loads the facet values, pairs each with its category description, and fills both the
        /// master list and the displayed list in facet order.
        /// </summary>
        public void LoadValueCollection()
        {
            IsLoadedValues = true;
            TextFilter = string.Empty;
            // The searcher is built for the statistical-category search type and must be
            // initialized before facets are requested.
            var luceneArticoliSearcher = new LuceneArticoliSearcher(Ambiente.ambienteCorrente, BraneLioLuceneDefaults.TipoRicerca.CategoriaStatistica, null, false, false);
            luceneArticoliSearcher.Initialize();
            var listFacet = luceneArticoliSearcher.GetFacetingLivelloOrListCT(0);
            var listaCategorieStat = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetCategorieStatistiche();
            // Left join on facet value and category code: a facet with no matching category still
            // yields a row, described as "Articoli senza categoria", and its NrItems count is cast
            // to int.
            var resultStat = from facet in listFacet
                             join categoria in listaCategorieStat on facet.FieldValue equals categoria.Codice into recordsInner
                             from recordInner in recordsInner.DefaultIfEmpty()
                             select new CoppiaValori
                             {
                                 Codice = facet.FieldValue,
                                 Descrizione = recordInner?.Descrizione ?? "Articoli senza categoria",
                                 NrSottoElementi = (int)facet.NrItems
                             };
            var listaResultStat = resultStat.ToList();
            ValoriCategoriaCompleteCollection = new List<CellValoreFiltroViewModel>();
            foreach (var item in listaResultStat)
            {
                CellValoreFiltroViewModel cellValore = new CellValoreFiltroViewModel(item);
                // Each cell's toggle command captures that cell, so the tap enables or disables
                // exactly that value.
                cellValore.ToggledAbilitatoCommand = new Command(() => ToggledAbilitato(cellValore));
                ValoriCategoriaCompleteCollection.Add(cellValore);
            }
            // Matches the descrizione sort code in ascending order, so the first tap on the
            // description header flips it to descending.
            TipoOrdinamento = 3;
            IsOrdinamentoCrescente = true;
            // On iOS a new collection is assigned, raising one PropertyChanged for ListaCategorie;
            // elsewhere items are added one at a time to the existing collection, raising
            // CollectionChanged for each item.
            if (Device.RuntimePlatform == "iOS")
            {
                ListaCategorie = new ObservableCollection<CellValoreFiltroViewModel>(ValoriCategoriaCompleteCollection);
            }
            else
            {
                ValoriCategoriaCompleteCollection.ForEach(i =>
                {
                    ListaCategorie.Add(i);
                });
            }
            SetTotale();
        }
        /// <summary>
        /// Selecting the cell first moves the highlight to it before its enabled state flips.
        /// </summary>
        void ToggledAbilitato(CellValoreFiltroViewModel cellValore)
        {
            CategoriaSelected = cellValore;
            CategoriaSelected.IsAbilitatoValue = !CategoriaSelected.IsAbilitatoValue;
            // Checks the whole master list, so values hidden by the text filter still count as an
            // active filter if enabled.
            IsActiveTipoFiltro = ValoriCategoriaCompleteCollection.Any(i => i.IsAbilitatoValue);
            CellValueToggledAbilitato?.Invoke(null, null);
        }
        /// <summary>
        /// Resets search text, selection, select-all and enabled flags, and shows every value
        /// again.
        /// </summary>
        public void PulisciFiltri()
        {
            TextFilter = string.Empty;
            CategoriaSelected = null;
            // If select-all was on, this setter disables all values and raises
            // CellValueToggledAbilitato; if it was already off, nothing happens here.
            IsActiveSelectedAll = false;
            ClearListaCategorie();
            IsActiveTipoFiltro = false;
            // Before LoadValueCollection the master list is null, so only the displayed list is
            // cleared and the count is left as it was.
            if (ValoriCategoriaCompleteCollection?.Any() == true)
            {
                foreach (var item in ValoriCategoriaCompleteCollection)
                {
                    item.IsAbilitatoValue = false;
                    item.IsVisible = true;
                }
                if (Device.RuntimePlatform == "iOS")
                {
                    ListaCategorie = new ObservableCollection<CellValoreFiltroViewModel>(ValoriCategoriaCompleteCollection);
                }
                else
                {
                    ValoriCategoriaCompleteCollection.ForEach(i =>
                    {
                        ListaCategorie.Add(i);
                    });
                }
                SetTotale();
            }
        }
        private bool _isActiveSelectedAll;
        /// <summary>
        /// Only a real change does anything. Turning it on enables exactly the visible values and
        /// disables hidden ones; turning it off disables every value.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get => _isActiveSelectedAll;
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;
                    RaisePropertyChanged(nameof(IsActiveSelectedAll));
                    RaisePropertyChanged(nameof(LabelSelectedAll));
                    CategoriaSelected = null;
                    if (_isActiveSelectedAll)
                    {
                        ValoriCategoriaCompleteCollection.ForEach(i =>
                        {
                            i.IsAbilitatoValue = i.IsVisible;
                        });
                    }
                    else
                    {
                        ValoriCategoriaCompleteCollection.ForEach(i =>
                        {
                            i.IsAbilitatoValue = false;
                        });
                    }
                    IsActiveTipoFiltro = ValoriCategoriaCompleteCollection.Any(i => i.IsAbilitatoValue);
                    CellValueToggledAbilitato?.Invoke(null, null);
                }
            }
        }
        /// <summary>
        /// Button caption that follows the current select-all state.
        /// </summary>
        public string LabelSelectedAll => IsActiveSelectedAll ? "Deseleziona Tutti" : "Seleziona Tutti";
        #endregion

        #region Filtro
        public Command SetVisibilitaFiltroCommand { get; private set; }
        public Command AddTextFilterCommand { get; private set; }
        public Command ClearTextFilterCommand { get; private set; }
        private bool _isVisibleFiltro;
        public bool IsVisibleFiltro
        {
            get => _isVisibleFiltro;
            set
            {
                _isVisibleFiltro = value;
                RaisePropertyChanged(nameof(IsVisibleFiltro));
            }
        }
        private string _textFilter;
        public string TextFilter
        {
            get => _textFilter;
            set
            {
                _textFilter = value;
                RaisePropertyChanged(nameof(TextFilter));
            }
        }
        /// <summary>
        /// Toggles the search bar; focus is requested only when it becomes visible.
        /// </summary>
        void SetVisibilitaFiltro()
        {
            IsVisibleFiltro = !IsVisibleFiltro;
            if (IsVisibleFiltro)
                FocusFiltroValori?.Invoke(null, null);
        }
        /// <summary>
        /// Marks each value visible only if every search term is found in its code or its
        /// description after rex removes its matches and the text is uppercased. If there are no
        /// terms, every value stays visible.
        /// </summary>
        void AddTextFilter()
        {
            CategoriaSelected = null;
            ClearListaCategorie();
            var stringaRegEx = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
            foreach (var item in ValoriCategoriaCompleteCollection)
            {
                // Reset to true first, so each term can only narrow visibility with the &= below.
                item.IsVisible = true;
                EnumerableExtensions.ForEach(stringaRegEx, i =>
                {
                    item.IsVisible &= rex.Replace(item.CoppiaValori.Codice, "").ToUpper().Contains(i)
                    || rex.Replace(item.CoppiaValori.Descrizione, "").ToUpper().Contains(i);
                });
            }

            if (Device.RuntimePlatform == "iOS")
            {
                ListaCategorie = new ObservableCollection<CellValoreFiltroViewModel>(ValoriCategoriaCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ValoriCategoriaCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
                {
                    ListaCategorie.Add(i);
                });
            }
            SetTotale();
        }
        /// <summary>
        /// Empties the search text and makes every value visible again without touching which
        /// values are enabled.
        /// </summary>
        void ClearTextFilter()
        {
            TextFilter = string.Empty;
            CategoriaSelected = null;
            ClearListaCategorie();
            ValoriCategoriaCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });
            if (Device.RuntimePlatform == "iOS")
            {
                ListaCategorie = new ObservableCollection<CellValoreFiltroViewModel>(ValoriCategoriaCompleteCollection);
            }
            else
            {
                ValoriCategoriaCompleteCollection.ForEach(i =>
                {
                    ListaCategorie.Add(i);
                });
            }
            SetTotale();
        }

        #endregion

        #region Ordinamento
        /// <summary>
        /// Sort code: 1 for stato, 3 for descrizione, 4 for numero articoli; a negative sign means
        /// descending, and 0 means no column yet.
        /// </summary>
        private int _tipoOrdinamento = 0;
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }
        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }
        public Command StatoOrderCommand { get; private set; }
        public Command DescrizioneOrderCommand { get; private set; }
        public Command NumeroArticoliOrderCommand { get; private set; }
        /// <summary>
        /// Tapping the current column flips the code's sign and the direction; tapping another
        /// column keeps the current direction. E.g. from 3 ascending, tapping this gives 1; tapping
        /// again gives -1 and descending.
        /// </summary>
        void OrderByStato()
        {
            // Ascending puts disabled values (false) before enabled ones.
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;
            }
            if (IsOrdinamentoCrescente)
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderBy(i => i.IsAbilitatoValue).ToList();
                OrderByParametro(finalOrderList);
            }
            else
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderByDescending(i => i.IsAbilitatoValue).ToList();
                OrderByParametro(finalOrderList);
            }
        }
        /// <summary>
        /// After load the code is 3 ascending, so the first tap here gives -3 and sorts
        /// descriptions descending.
        /// </summary>
        void OrderByDescrizione()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;
            }
            if (IsOrdinamentoCrescente)
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderBy(i => i.CoppiaValori.Descrizione).ToList();
                OrderByParametro(finalOrderList);
            }
            else
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderByDescending(i => i.CoppiaValori.Descrizione).ToList();
                OrderByParametro(finalOrderList);
            }
        }
        /// <summary>
        /// Sorts by the item count taken from the facet; from -3 descending a first tap here gives
        /// -4, staying descending.
        /// </summary>
        void OrderByNumeroArticoli()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;
            }
            if (IsOrdinamentoCrescente)
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderBy(i => i.CoppiaValori.NrSottoElementi).ToList();
                OrderByParametro(finalOrderList);
            }
            else
            {
                var finalOrderList = ValoriCategoriaCompleteCollection.OrderByDescending(i => i.CoppiaValori.NrSottoElementi).ToList();
                OrderByParametro(finalOrderList);
            }
        }
        /// <summary>
        /// Replaces the master list with the sorted copy and rebuilds the displayed list from its
        /// visible items.
        /// </summary>
        private void OrderByParametro(List<CellValoreFiltroViewModel> listaOrdinata)
        {
            CategoriaSelected = null;
            ClearListaCategorie();
            // Clearing the old master list is possible only because each caller passes a new list
            // made by ToList; clearing first and sorting later would yield an empty result.
            ClearValoriCategoriaCompleteCollection();
            ValoriCategoriaCompleteCollection = listaOrdinata;
            if (Device.RuntimePlatform == "iOS")
            {
                ListaCategorie = new ObservableCollection<CellValoreFiltroViewModel>(ValoriCategoriaCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ValoriCategoriaCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
                {
                    ListaCategorie.Add(i);
                });
            }
            SetTotale();
        }

        #endregion

        #region Totale Valori
        private string _totaleValoriFiltro;
        public string TotaleValoriFiltro
        {
            get => _totaleValoriFiltro;
            set
            {
                _totaleValoriFiltro = value;
                RaisePropertyChanged(nameof(TotaleValoriFiltro));
            }
        }
        /// <summary>
        /// Counts visible values in the master list. E.g. 1 gives "1 valore", 0 gives "0 valori",
        /// 1234 gives "1,234 valori" with the group separator of the current culture.
        /// </summary>
        void SetTotale()
        {
            var unitaMisuraVisibili = ValoriCategoriaCompleteCollection.Count(i => i.IsVisible);
            TotaleValoriFiltro = unitaMisuraVisibili == 1 ? "1 valore" : unitaMisuraVisibili.ToString("#,0") + " valori";
        }

        #endregion

        #endregion

        #region Dispose
        /// <summary>
        /// Drops references and empties both lists; the ListaCategorie setter still raises
        /// PropertyChanged when set to null.
        /// </summary>
        public void Dispose()
        {
            TestataOrdine = null;
            SelectedItemValore = null;
            CategoriaSelected = null;
            SetVisibilitaFiltroCommand = null;
            AddTextFilterCommand = null;
            ClearTextFilterCommand = null;
            StatoOrderCommand = null;
            DescrizioneOrderCommand = null;
            NumeroArticoliOrderCommand = null;
            if (ValoriCategoriaCompleteCollection != null)
            {
                ClearValoriCategoriaCompleteCollection();
                ValoriCategoriaCompleteCollection = null;
            }
            if (ListaCategorie != null)
            {
                ClearListaCategorie();
                ListaCategorie = null;
            }
        }
        /// <summary>
        /// Null-guarded, so it can run before LoadValueCollection or after Dispose.
        /// </summary>
        private void ClearValoriCategoriaCompleteCollection()
        {
            if (ValoriCategoriaCompleteCollection != null)
            {
                ValoriCategoriaCompleteCollection.Clear();
            }
        }
        /// <summary>
        /// Null-guarded like the master-list clear; on non-iOS platforms this clear must run before
        /// items are added again, or the displayed list would hold duplicates.
        /// </summary>
        private void ClearListaCategorie()
        {
            if (ListaCategorie != null)
            {
                ListaCategorie.Clear();
            }
        }
        #endregion
    }
}
