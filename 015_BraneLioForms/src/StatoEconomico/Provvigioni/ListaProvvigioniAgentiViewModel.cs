/*
 * Keeps a list of agent commission rows for display, with filtering, sorting, paging and totals.
 * LoadProvvigioniAgente fills a master list of cell view models. The bound observable list is then
 * built from that master list: on iOS it gets every visible row at once, elsewhere it gets pages
 * of 30 that NextPage extends. Filtering only toggles each row's IsVisible, and sorting replaces
 * the master list with a reordered copy. Every rebuild follows the same order: open the loading
 * popup, set the panel to loading, reset page and selection, clear the shown list, await a short
 * delay, refill, close the popup, then set the panel to show rows or to empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    /// <summary>
    /// Dispose must be the last call: it sets both lists to null, and only the two clear helpers
    /// check for that.
    /// </summary>
    public class ListaProvvigioniAgentiViewModel:GalaSoft.MvvmLight.ViewModelBase,IDisposable

    {

        /// <summary>
        /// Master list holding every row from the last load, in the current sort order. The shown
        /// list holds the same cell instances. Sorting assigns a new List here, so any reference
        /// taken earlier keeps the old order.
        /// </summary>
        public List<CellProvvigioniAgenteViewModel> ProvvigioniAgenteCompleteCollection { get; set; } = new List<CellProvvigioniAgenteViewModel>();
        /// <summary>
        /// Plain field with no change notification. It is set to true just before a row is
        /// reselected after sorting, and nothing in this class sets it back to false.
        /// </summary>
        public bool IsRefreshing;


        private  ObservableCollection<CellProvvigioniAgenteViewModel> _listaProvvigioniAgenti = new ObservableCollection<CellProvvigioniAgenteViewModel>();
        /// <summary>
        /// On iOS this is replaced by a new collection, which raises the property change. On other
        /// platforms the same instance is cleared and appended to, so the view relies on its
        /// collection-change events.
        /// </summary>
        public ObservableCollection<CellProvvigioniAgenteViewModel> ListaProvvigioniAgenti
        {
            get => _listaProvvigioniAgenti;
            set
            {
                _listaProvvigioniAgenti = value;
                RaisePropertyChanged(nameof(ListaProvvigioniAgenti));
            }
        }

        /// <summary>
        /// Paging unit for non-iOS platforms; NextPage fires when the row 5 places before the end
        /// of the loaded pages is passed in.
        /// </summary>
        private readonly int _pageSize = 30;

        /// <summary>
        /// NextPageCommand is only created off iOS and otherwise stays null. That matches the iOS
        /// branches below, which load all visible rows at once.
        /// </summary>
        public ListaProvvigioniAgentiViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoCodiceAgente = new Command(OrderByCodiceAgente);
            OrdinamentoDescrizioneAgente = new Command(OrderByDescrizioneAgente);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoPercentuale = new Command(OrderByPercentuali);
            OrdinamentoProvvigione = new Command(OrderByProvvigioni);
            if (Device.RuntimePlatform != "iOS")
                NextPageCommand = new Command<CellProvvigioniAgenteViewModel>(NextPage);
        }

        CellProvvigioniAgenteViewModel _itemSelezionato;
        /// <summary>
        /// When a row gets selected while select-all is on, select-all is turned off first. Its
        /// setter sets ItemSelezionato to null, which re-enters this setter with null; the field is
        /// still null there, so the inequality check stops the recursion before the new row is
        /// assigned.
        /// </summary>
        public CellProvvigioniAgenteViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                        IsActiveSelectedAll = false;
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        /// <summary>
        /// Zero-based index of the last page appended to the shown list; every rebuild resets it to
        /// 0, and OrderListaByParametro may move it further.
        /// </summary>
        private int _page;



        /// <summary>
        /// Takes a cell of the shown list, whose position decides whether another page is appended.
        /// </summary>
        public Command<CellProvvigioniAgenteViewModel> NextPageCommand { get; private set; }

        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }
        /// <summary>
        /// Clears both lists and all filter, selection and paging state, then rebuilds from the raw
        /// rows. Being async void, callers cannot await it; the awaited delay returns control to
        /// the caller after the loading state is set and before the list work runs.
        /// </summary>
        public async void LoadProvvigioniAgente(List<RigaProvvigione> provvigioniGrezze)
        {

            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            TextFilter = string.Empty;

            ClearProvvigioniAgenteCompleteCollection();
            ClearListaProvvigioniAgenti();
            await Task.Delay(150);
            // Keeps only rows whose TipoVisualizzazione is 4, sorted by Provvigione descending.
            var listaProvvigioni=
                GestioneAmministrazioneEStatistiche.GetProvvigioni01_OrdinamentoEFiltri(Ambiente.ambienteCorrente, 0, false, false, false, provvigioniGrezze).Where(i => i.TipoVisualizzazione == 4).ToList().OrderByDescending(i=>i.Provvigione).ToList();
            // -5 with IsOrdinamentoCrescente false records the descending Provvigione order
            // applied above, so the next tap on that column flips it to ascending.
            TipoOrdinamento = -5;
            IsOrdinamentoCrescente = false;
            listaProvvigioni.ForEach(i =>
            {
                ProvvigioniAgenteCompleteCollection.Add(new CellProvvigioniAgenteViewModel(i));
            });
            // Off iOS only the first 30 rows are added; later pages come from NextPage.
            if (Device.RuntimePlatform == "iOS")
               ListaProvvigioniAgenti = new ObservableCollection<CellProvvigioniAgenteViewModel>(ProvvigioniAgenteCompleteCollection);
            else
                ProvvigioniAgenteCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniAgenti.Add(i);
                });
            // Totals are computed over the whole visible master list, not just the loaded page.
            SetTotali();
            
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello =  ProvvigioniAgenteCompleteCollection.Count > 0? StatePanel.Visualizzazione : StatePanel.NessunElemento;

        }


        /// <summary>
        /// Appends the next page only when the given cell sits exactly at index (_page + 1) * 30 -
        /// 5. Example: with _page 0, the cell at index 25 raises _page to 1, and rows 30 to 59 of
        /// the visible set are added; the next trigger is then index 55. A cell not in the list
        /// gives -1, which never matches.
        /// </summary>
        private async void NextPage(CellProvvigioniAgenteViewModel cellaListaStatoCliente)
        {

            if (ListaProvvigioniAgenti.IndexOf(cellaListaStatoCliente) == ((_page + 1) * _pageSize) - 5)
            {
                _page += 1;
                await Task.Delay(150);
                ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible)
                    .Skip(_page * _pageSize).Take(_pageSize)
                    .ForEach(i =>
                    {
                        ListaProvvigioniAgenti.Add(i);
                    });
            }
        }


        bool _isActiveSelectedAll;
        /// <summary>
        /// Setting this clears the selection and sets IsSelectedAll on visible rows only; hidden
        /// rows keep whatever flag they had. LabelSelectedAll is raised too because its text
        /// depends on this value.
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
                    ItemSelezionato = null;
                    if (_isActiveSelectedAll)
                        ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible).ForEach(i => { i.IsSelectedAll = true; });
                    else
                        ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible).ForEach(i => { i.IsSelectedAll = false; });
                }

            }
        }

        public string LabelSelectedAll => !IsActiveSelectedAll ? TranslateHelper.GetLabel("ListaProvvigioniAgenti.SelezionaTutti") : TranslateHelper.GetLabel("ListaProvvigioniAgenti.DeselezionaTutti");
        public Command Search { get; set; }
        public Command Clear { get; set; }

        bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get => _isVisibileFiltro;
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }
        string _textFilter;
        /// <summary>
        /// Setting the text alone filters nothing; Search applies it and Clear empties it.
        /// </summary>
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
        /// Unlike Load, the master list is kept. Every row is made visible, then each term from the
        /// split filter narrows it, so a row stays only if every term appears in its code or its
        /// name after rex removes its matches and the text is uppercased. Example: terms "AB" and
        /// "RO" keep a row only if both are found, each in either field. With no terms, every row
        /// stays visible.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            ClearListaProvvigioniAgenti();

            await Task.Delay(150);
            string[] splitFilter = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);

            ProvvigioniAgenteCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });
            foreach (CellProvvigioniAgenteViewModel cellListaAgenti in ProvvigioniAgenteCompleteCollection)
            {
                splitFilter.ForEach(i =>
                {
                    // The non-short-circuit & still evaluates Contains for rows already hidden,
                    // but once false the result stays false.
                    cellListaAgenti.IsVisible = cellListaAgenti.IsVisible & (rex.Replace(cellListaAgenti.RigaProvvigione.CodiceAgente, "").ToUpper().Contains(i)
                                                                             || rex.Replace(cellListaAgenti.RigaProvvigione.RagioneSocialeAgente, "").ToUpper().Contains(i));

                });
            }


            // The master list's current sort order is kept, so the shown rows follow the last
            // chosen column.
            if (Device.RuntimePlatform == "iOS")
               ListaProvvigioniAgenti = new ObservableCollection<CellProvvigioniAgenteViewModel>(ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible));

            else
                ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible)
                    .Take(_pageSize)
                    .ForEach(i =>
                    {
                        ListaProvvigioniAgenti.Add(i);
                    });
            SetTotali();
            
            PopUpManager.ClosePopUpCaricamento();
            // Counts visible rows rather than all rows, so a filter with no matches shows the
            // empty state.
            StatoPannello = ProvvigioniAgenteCompleteCollection.Count(i => i.IsVisible) > 0? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Empties the filter text and makes every row visible again without re-sorting, so the
        /// current column order stays in effect.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            TextFilter = string.Empty;


            ClearListaProvvigioniAgenti();

            await Task.Delay(150);
            ProvvigioniAgenteCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });

            if (Device.RuntimePlatform == "iOS")
               ListaProvvigioniAgenti = new ObservableCollection<CellProvvigioniAgenteViewModel>(ProvvigioniAgenteCompleteCollection);
            else
                ProvvigioniAgenteCompleteCollection
                    .Take(_pageSize)
                    .ForEach(i =>
                    {
                        ListaProvvigioniAgenti.Add(i);
                    });
            SetTotali();
            
            PopUpManager.ClosePopUpCaricamento();

            StatoPannello = ProvvigioniAgenteCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Sort state: the absolute value picks the column (1 code, 2 name, 3 taxable amount, 4
        /// percentage, 5 commission) and the sign gives the direction, positive ascending. It is 0
        /// until the first load sets -5.
        /// </summary>
        int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }
        public Command OrdinamentoCodiceAgente { get; private set; }
        public Command OrdinamentoDescrizioneAgente { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoPercentuale { get; private set; }
        public Command OrdinamentoProvvigione { get; private set; }

        /// <summary>
        /// Tapping the same column (|TipoOrdinamento| == 1) flips both the sign and the direction.
        /// Tapping it from another column keeps the current direction. Example: from -5
        /// (commission, descending), a tap gives -1 and sorts codes descending; a second tap gives
        /// 1 and sorts them ascending.
        /// </summary>
        private void OrderByCodiceAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniAgenteCompleteCollection =
                    ProvvigioniAgenteCompleteCollection.OrderBy(i => i.RigaProvvigione.CodiceAgente).ToList();
                OrderListaByParametro();
                return;
            }

            ProvvigioniAgenteCompleteCollection =
                ProvvigioniAgenteCompleteCollection.OrderByDescending(i => i.RigaProvvigione.CodiceAgente).ToList();
            OrderListaByParametro();
        }


        /// <summary>
        /// Same toggle as OrderByCodiceAgente, using column 2 and the agent's RagioneSocialeAgente
        /// as the key.
        /// </summary>
        private void OrderByDescrizioneAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniAgenteCompleteCollection =
                    ProvvigioniAgenteCompleteCollection.OrderBy(i => i.RigaProvvigione.RagioneSocialeAgente).ToList();
                OrderListaByParametro();
                return;
            }

            ProvvigioniAgenteCompleteCollection =
                ProvvigioniAgenteCompleteCollection.OrderByDescending(i => i.RigaProvvigione.RagioneSocialeAgente).ToList();
            OrderListaByParametro();
        }


        /// <summary>
        /// Same toggle as OrderByCodiceAgente, using column 3 and the row's Imponibile as the key.
        /// </summary>
        private void OrderByImponibile()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniAgenteCompleteCollection =
                    ProvvigioniAgenteCompleteCollection.OrderBy(i => i.RigaProvvigione.Imponibile).ToList();
                OrderListaByParametro();
                return;
            }

            ProvvigioniAgenteCompleteCollection =
                ProvvigioniAgenteCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Imponibile).ToList();
            OrderListaByParametro();
        }

        /// <summary>
        /// Same toggle as OrderByCodiceAgente, using column 4 and the row's own Percentuale, not a
        /// value derived from the totals.
        /// </summary>
        private void OrderByPercentuali()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniAgenteCompleteCollection =
                    ProvvigioniAgenteCompleteCollection.OrderBy(i => i.RigaProvvigione.Percentuale).ToList();
                OrderListaByParametro();
                return;
            }

            ProvvigioniAgenteCompleteCollection =
                ProvvigioniAgenteCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Percentuale).ToList();
            OrderListaByParametro();
        }

        /// <summary>
        /// Same toggle as OrderByCodiceAgente, using column 5 and Provvigione, the order
        /// LoadProvvigioniAgente starts from.
        /// </summary>
        private void OrderByProvvigioni()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniAgenteCompleteCollection =
                    ProvvigioniAgenteCompleteCollection.OrderBy(i => i.RigaProvvigione.Provvigione).ToList();
                OrderListaByParametro();
                return;
            }

            ProvvigioniAgenteCompleteCollection =
                ProvvigioniAgenteCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Provvigione).ToList();
            OrderListaByParametro();
        }


        /// <summary>
        /// Rebuilds the shown list after a sort and reselects the previously selected row by
        /// CodiceInternoAgente. The code is read before ItemSelezionato is cleared, because
        /// clearing would lose it. SetTotali is not called, since reordering leaves the sums
        /// unchanged.
        /// </summary>
        private async void OrderListaByParametro()
        {
            var codiceSelezionato = ItemSelezionato?.RigaProvvigione.CodiceInternoAgente;
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;

            ClearListaProvvigioniAgenti();
            await Task.Delay(150);
            if (Device.RuntimePlatform == "iOS")
            {
                ListaProvvigioniAgenti =
                    new ObservableCollection<CellProvvigioniAgenteViewModel>(ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible));
                // The whole visible set is on screen on iOS, so the row can be found directly
                // unless a filter hides it, in which case the selection becomes null.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniAgenti.FirstOrDefault(i =>
                        i.RigaProvvigione.CodiceInternoAgente == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // When the code is not found, FirstOrDefault gives null and IndexOf gives -1;
                    // integer division then gives page 0, so only one page is loaded.
                    var indexSelezionato = ProvvigioniAgenteCompleteCollection.IndexOf(ProvvigioniAgenteCompleteCollection.FirstOrDefault(i =>
                        i.RigaProvvigione.CodiceInternoAgente == codiceSelezionato));
                    // This loads every page up to and including the one holding the selected row,
                    // so it can be selected again after sorting. Example: index 65 with page size
                    // 30 gives _page 2, so Take(90) loads 90 rows. The index is taken in the full
                    // collection, not the visible one, so with a filter active the count only
                    // needs to cover the row.
                    _page = indexSelezionato / _pageSize;
                    ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible)
                        .Take((_page + 1) * _pageSize)
                        .ForEach(i =>
                        {
                            ListaProvvigioniAgenti.Add(i);
                        });
                    IsRefreshing = true;
                    // FirstOrDefault gives null when the row is hidden by the filter or was not
                    // among the loaded rows.
                    ItemSelezionato = ListaProvvigioniAgenti.FirstOrDefault(i =>
                        i.RigaProvvigione.CodiceInternoAgente == codiceSelezionato);
                }
                else
                {
                    ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible)
                        .Take(_pageSize)
                        .ForEach(i =>
                        {
                            ListaProvvigioniAgenti.Add(i);
                        });
                }
            }

            
            PopUpManager.ClosePopUpCaricamento();

            // Counts visible rows, so with a filter that matches nothing the empty state is shown
            // after sorting too.
            StatoPannello = ProvvigioniAgenteCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

     

        string _totaleAgenti;
        public string TotaleAgenti
        {
            get => _totaleAgenti;
            set
            {
                _totaleAgenti = value;
                RaisePropertyChanged(nameof(TotaleAgenti));
            }
        }
        string _totaleImponibile;
        public string TotaleImponibile
        {
            get => _totaleImponibile;
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged(nameof(TotaleImponibile));
            }
        }
        string _totalePercentuale;
        public string TotalePercentuale
        {
            get => _totalePercentuale;
            set
            {
                _totalePercentuale = value;
                RaisePropertyChanged(nameof(TotalePercentuale));
            }
        }
        string _totaleProvvigione;
        public string TotaleProvvigione
        {
            get => _totaleProvvigione;
            set
            {
                _totaleProvvigione = value;
                RaisePropertyChanged(nameof(TotaleProvvigione));
            }
        }
        /// <summary>
        /// Recomputes the four footer strings from visible rows only. The agent label uses the
        /// singular form for exactly 1 and the plural otherwise, including 0. The "#,0" and
        /// "#,0.00" formats group thousands using the current culture.
        /// </summary>
        private void SetTotali()
        {
            var totalAgenti = ProvvigioniAgenteCompleteCollection.Count(i => i.IsVisible);
            if (totalAgenti == 1)
                TotaleAgenti = totalAgenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniAgenti.agente");
            else
                TotaleAgenti = totalAgenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniAgenti.agenti");

            var imponibile = ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Imponibile);
            TotaleImponibile = imponibile.ToString("#,0.00");

            var totProvvigione = ProvvigioniAgenteCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Provvigione);
            TotaleProvvigione = totProvvigione.ToString("#,0.00");


            // Weighted percentage from the totals, not an average of row percentages. Example:
            // taxable 2,000.00 and commission 150.00 give 150 * 100 / 2000 = 7.50. A zero taxable
            // total gives 0 instead of dividing by zero.
            var provPercentuale = imponibile != 0 ? totProvvigione * 100 / imponibile : 0;
            TotalePercentuale = provPercentuale.ToString("#,0.00");
        }
        /// <summary>
        /// Each list is cleared before being set to null, so observers of the bound list see it
        /// emptied and then see the property change. The commands are auto-properties, so setting
        /// them to null raises no notification.
        /// </summary>
        public void Dispose()
        {
            if (ListaProvvigioniAgenti != null)
            {
                ClearListaProvvigioniAgenti();
                ListaProvvigioniAgenti = null;
            }

            if (ProvvigioniAgenteCompleteCollection != null)
            {
                ClearProvvigioniAgenteCompleteCollection();
                ProvvigioniAgenteCompleteCollection = null;
            }

            NextPageCommand = null;
            Search = null;
            Clear = null;
            OrdinamentoCodiceAgente = null;
            OrdinamentoDescrizioneAgente = null;
            OrdinamentoImponibile = null;
            OrdinamentoPercentuale = null;
            OrdinamentoProvvigione = null;

        }

        /// <summary>
        /// The null check lets this run after Dispose has already set the master list to null.
        /// </summary>
        private void ClearProvvigioniAgenteCompleteCollection()
        {
            if (ProvvigioniAgenteCompleteCollection != null)
            {
                ProvvigioniAgenteCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// The null check lets this run after Dispose has already set the shown list to null.
        /// </summary>
        private void ClearListaProvvigioniAgenti()
        {
            if (ListaProvvigioniAgenti != null)
            {
                ListaProvvigioniAgenti.Clear();
            }
        }

    }
}
