/*
 * Lists customers that still have residual order quantities, one row per customer, for a single
 * agent or for the cached selection of agents. LoadResiduoCliente builds every row into
 * ResiduoClientiCompleteCollection, and ListaResiduoClienti is the bound subset drawn from it. On
 * iOS that subset holds all visible rows at once; on other platforms it is filled in pages of 30
 * that NextPageCommand extends. Search hides rows through their IsVisible flag, the sort commands
 * reorder the full list, and OrderListaByParametro then rebuilds the bound list and restores the
 * selection. Every rebuild resets _page, ItemSelezionato and select-all, and SetTotali recounts
 * the visible rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using GalaSoft.MvvmLight;
using Light = Login.BraneLio.Ambiente;

namespace BraneLio.Forms.StatoEconomico.Residuo
{
    public class ListaResiduoClienteViewModel : ViewModelBase
    {
        /// <summary>
        /// OrderListaByParametro sets this to true just before it puts the earlier selection back.
        /// It is a plain field, so setting it raises no change notification.
        /// </summary>
        public bool IsRefreshing;
        private CellResiduoSoggettoViewModel _itemSelezionato;
        /// <summary>
        /// Zero-based index of the last page appended to ListaResiduoClienti on non-iOS platforms.
        /// Every rebuild resets it to 0, and NextPage increments it.
        /// </summary>
        private int _page;

        /// <summary>
        /// Internal code of the agent passed to the last load. When it is null or empty,
        /// IsSelectedClienteMultiIndirizzo does not filter the raw headers by agent.
        /// </summary>
        public string RiferimentoAgenteSelezionato;

        public bool IsSelectedAllAgenti;
        /// <summary>
        /// Every customer row from the last load, in the current sort order. Search only flips
        /// IsVisible and never removes rows, so paging, totals and select-all all work on the
        /// visible part of this list. The sort methods replace it with a new list.
        /// </summary>
        public List<CellResiduoSoggettoViewModel> ResiduoClientiCompleteCollection { get; set; } = new List<CellResiduoSoggettoViewModel>();

        private ObservableCollection<CellResiduoSoggettoViewModel> _listaResiduoClienti = new ObservableCollection<CellResiduoSoggettoViewModel>();

        /// <summary>
        /// With the NextPage threshold, the next page is requested when the row 5 places before the
        /// end of the loaded rows is reached: row 25 for the first page.
        /// </summary>
        private readonly int _pageSize = 30;

        /// <summary>
        /// NextPageCommand is created only off iOS, because iOS binds the full visible list. On iOS
        /// the command stays null.
        /// </summary>
        public ListaResiduoClienteViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoCodiceCliente = new Command(OrderByCodiceCliente);
            OrdinamentoDescrizioneCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoResiduo = new Command(OrderByResiduo);

            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellResiduoSoggettoViewModel>(NextPage);
            }
        }

        /// <summary>
        /// The iOS paths replace the whole collection through this setter, which raises the change
        /// notification. The paged paths call Clear and Add on the existing instance instead.
        /// </summary>
        public ObservableCollection<CellResiduoSoggettoViewModel> ListaResiduoClienti
        {
            get { return _listaResiduoClienti; }
            set
            {
                _listaResiduoClienti = value;
                RaisePropertyChanged(nameof(ListaResiduoClienti));
            }
        }

        public CellResiduoSoggettoViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                if (_itemSelezionato != value)
                {
                    // se selezionata selezionatutti e se seleziona una cella
                    // disattiva selezionatutti
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                    {
                        // The IsActiveSelectedAll setter writes ItemSelezionato = null back into
                        // this property. Because the field is still null at that moment, the
                        // nested call changes nothing, and the new value is stored once it
                        // returns.
                        IsActiveSelectedAll = false;
                    }

                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        public Command<CellResiduoSoggettoViewModel> NextPageCommand { get; private set; }

        /// <summary>
        /// Shows Caricamento while a list is being rebuilt, then Visualizzazione or NessunElemento
        /// depending on whether any row is visible.
        /// </summary>
        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value; RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        /// <summary>
        /// Entry point for a fresh load. It is async void, so callers cannot await it. It clears
        /// the filter, the selection and both collections, keeps the raw headers, resolves the
        /// agents and builds one row per grouped customer.
        /// </summary>
        public async void LoadResiduoCliente(List<TestataOrdine> testateOrdiniGrezzeCollection, string codiceInternoAgente, bool isSelectedAllAgenti)
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;
            ResiduoClientiCompleteCollection.Clear();
            ListaResiduoClienti.Clear();

            // Awaiting the delay gives the UI thread time to show the popup and the cleared list
            // before the grouping work runs.
            await Task.Delay(150);

            RiferimentoAgenteSelezionato = codiceInternoAgente;
            IsSelectedAllAgenti = isSelectedAllAgenti;

            // Kept ungrouped for IsSelectedClienteMultiIndirizzo, which counts distinct customers
            // and address codes in these headers.
            _testateOrdiniGrezzeCollection = testateOrdiniGrezzeCollection;

            List<Agente> agenti;

            // A given agent code narrows the grouping to that one agent; an empty code uses the
            // agents selected in the cache.
            if (!string.IsNullOrEmpty(codiceInternoAgente))
            {
                agenti = new List<Agente>
                {
                    Light.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(codiceInternoAgente)
                };
            }
            else
            {
                agenti = GestioneUtility.GetListaAgentiSelezionatiCache(Light.ambienteCorrente);
            }

            // Only headers whose first residual quantity total is above zero are grouped. For
            // example, headers with residuals 0, 4 and 10 leave two headers to group. The grouped
            // rows are then sorted by that same total, highest first.
            List<TestataOrdine> listaTestateResiduoCliente = GestioneDocumento.GetListaTotaliTestateOrdineRaggruppateXCliente(testateOrdiniGrezzeCollection.Where(o => o.TotaliDocumentoQuantitaResidua[0] > 0).ToList(), agenti).OrderByDescending(i => i.TotaliDocumentoQuantitaResidua[0]).ToList();

            // Marks the residual column as the active sort, descending, to match the order above.
            // A first tap on OrdinamentoResiduo sees |−3| == 3, so it sets TipoOrdinamento to 3
            // and switches to ascending.
            TipoOrdinamento = -3;
            IsOrdinamentoCrescente = false;

            listaTestateResiduoCliente.ForEach(i =>
            {
                ResiduoClientiCompleteCollection.Add(new CellResiduoSoggettoViewModel(i));
            });

            // iOS binds every row at once. Other platforms bind only the first 30 rows and load
            // the rest through NextPage.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoClienti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoClientiCompleteCollection);
            }
            else
            {
                ResiduoClientiCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaResiduoClienti.Add(i);
                });
            }

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();

            StatoPannello = ResiduoClientiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Runs for the row passed as the command parameter, and loads a page only when that row
        /// sits exactly at index (_page+1)*30−5. With _page 0, index 25 raises _page to 1 and
        /// appends visible rows 30 to 59. The next trigger is then index 55.
        /// </summary>
        private async void NextPage(CellResiduoSoggettoViewModel cellLista)
        {
            if (ListaResiduoClienti.IndexOf(cellLista) == (_page + 1)*_pageSize - 5)
            {
                _page++;

                await Task.Delay(150);

                // Skip and Take count visible rows only, so paging follows the current search
                // result.
                ResiduoClientiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i =>
                {
                    ListaResiduoClienti.Add(i);
                });
            }
        }



        private bool _isActiveSelectedAll;

        /// <summary>
        /// Changing this sets IsSelectedAll only on visible rows; rows hidden by search keep their
        /// flag. It also clears the single selection. LabelSelectedAll is raised here because its
        /// text depends on this value.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get { return _isActiveSelectedAll; }
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;
                    RaisePropertyChanged(nameof(IsActiveSelectedAll));
                    RaisePropertyChanged(nameof(LabelSelectedAll));

                    ItemSelezionato = null;

                    if (_isActiveSelectedAll)
                    {
                        ResiduoClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
                        {
                            i.IsSelectedAll = true;
                        });
                    }
                    else
                    {
                        ResiduoClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
                        {
                            i.IsSelectedAll = false;
                        });
                    }
                }
            }
        }

        public string LabelSelectedAll => !IsActiveSelectedAll ? TranslateHelper.GetLabel("ListaResiduoCliente.SelezionaTutti") : TranslateHelper.GetLabel("ListaResiduoCliente.DeselezionaTutti");



        public Command Search { get; set; }
        public Command Clear { get; set; }

        private bool _isVisibileFiltro;

        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }

        private string _textFilter;

        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged(nameof(TextFilter));
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the current TextFilter. GetSplitFilterStandard returns the
        /// search terms and a regex. Each row is first made visible, and every term then narrows
        /// it. If the split returns no terms, every row stays visible.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            ListaResiduoClienti.Clear();

            await Task.Delay(150);

            string[] valoriDaCercareStandard = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

            ResiduoClientiCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });

            foreach (CellResiduoSoggettoViewModel cellListaClienti in ResiduoClientiCompleteCollection)
            {
                valoriDaCercareStandard.ForEach(i =>
                {
                    // The terms are ANDed together. A row survives only if each term occurs in its
                    // customer code or its description, after the regex matches are removed and
                    // the text is upper-cased. With two terms, a row that matches only one of them
                    // is hidden.
                    cellListaClienti.IsVisible &= rex.Replace(cellListaClienti.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i) || rex.Replace(cellListaClienti.TestataOrdine.ClienteDoc.Descrizione, "").ToUpper().Contains(i);
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoClienti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoClientiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                // Takes the first 30 visible rows; NextPage continues from the same visible
                // sequence.
                ResiduoClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    ListaResiduoClienti.Add(i);
                });
            }

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();

            StatoPannello = ResiduoClientiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Empties TextFilter, makes every row visible again and rebinds either the full list or
        /// its first page. The current sort order is kept.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            TextFilter = string.Empty;

            ListaResiduoClienti.Clear();

            await Task.Delay(150);

            ResiduoClientiCompleteCollection.ForEach(i => { i.IsVisible = true; });

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoClienti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoClientiCompleteCollection);
            }
            else
            {
                ResiduoClientiCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaResiduoClienti.Add(i);
                });
            }

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();

            StatoPannello = ResiduoClientiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }


        /// <summary>
        /// The sign gives the direction and the absolute value gives the column: 1 for code, 2 for
        /// description, 3 for residual. Negative means descending.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        private bool _isOrdinamentoCrescente;

        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        public Command OrdinamentoCodiceCliente { get; private set; }
        public Command OrdinamentoDescrizioneCliente { get; private set; }
        public Command OrdinamentoResiduo { get; private set; }

        /// <summary>
        /// Tapping the active column again flips both the sign and the direction. Tapping another
        /// column keeps the current direction. Starting from −3 descending, a tap on code gives −1
        /// descending, and a second tap gives 1 ascending.
        /// </summary>
        private void OrderByCodiceCliente()
        {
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
                // OrderListaByParametro is async void, so this method returns before the bound
                // list has been rebuilt.
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderBy(i => i.TestataOrdine.ClienteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderByDescending(i => i.TestataOrdine.ClienteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Uses the same toggle rule as OrderByCodiceCliente, with column number 2 and the customer
        /// description as the key.
        /// </summary>
        private void OrderByDescrizioneCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;
            }

            if (IsOrdinamentoCrescente)
            {
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderBy(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderByDescending(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Uses the same toggle rule with column number 3, sorting on ValoreResiduo, the value that
        /// SetTotali sums.
        /// </summary>
        private void OrderByResiduo()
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
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderBy(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoClientiCompleteCollection = ResiduoClientiCompleteCollection.OrderByDescending(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
        }


        /// <summary>
        /// Rebuilds the bound list after a reorder. The selected customer's internal code is read
        /// before ItemSelezionato is cleared, so the same customer can be selected again after the
        /// rebuild.
        /// </summary>
        private async void OrderListaByParametro()
        {
            var codiceSelezionato = ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno;

            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;

            ListaResiduoClienti.Clear();

            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS all visible rows are bound, so the earlier customer is found if it is
                // still visible.
                ListaResiduoClienti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoClientiCompleteCollection.Where(i => i.IsVisible));

                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoClienti.FirstOrDefault(i => i.TestataOrdine.ClienteDoc.CodiceInterno == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // The index is taken in the full collection, and enough pages are loaded to
                    // reach it. Index 65 gives _page = 65 / 30 = 2, so 90 visible rows are
                    // added. If the customer is not found, the index is -1, which gives _page 0.
                    int indiceItemSelezionato = ResiduoClientiCompleteCollection.IndexOf(ResiduoClientiCompleteCollection.FirstOrDefault(i => i.TestataOrdine.ClienteDoc.CodiceInterno == codiceSelezionato));
                    _page = indiceItemSelezionato / _pageSize;

                    ResiduoClientiCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i =>
                    {
                        ListaResiduoClienti.Add(i);
                    });

                    IsRefreshing = true;
                    // FirstOrDefault returns null when the customer is not among the loaded rows,
                    // and in that case the selection stays empty.
                    ItemSelezionato = ListaResiduoClienti.FirstOrDefault(i => i.TestataOrdine.ClienteDoc.CodiceInterno == codiceSelezionato);
                }
                else
                {
                    ResiduoClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                    {
                        ListaResiduoClienti.Add(i);
                    });
                }
            }

            PopUpManager.ClosePopUpCaricamento();

            // Counts visible rows in the full collection rather than in the bound list.
            StatoPannello = ResiduoClientiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }


        public string TotaleClienti
        {
            get { return _totaleClienti; }
            set
            {
                _totaleClienti = value;
                RaisePropertyChanged(nameof(TotaleClienti));
            }
        }

        public string TotaleResiduo
        {
            get { return _totaleResiduo; }
            set
            {
                _totaleResiduo = value;
                RaisePropertyChanged(nameof(TotaleResiduo));
            }
        }

        private string _totaleClienti;
        private string _totaleResiduo;

        /// <summary>
        /// Counts and sums only visible rows. A count of 1 takes the singular label and any other
        /// count, 0 included, the plural. The "#,0" and "#,0.00" formats use the group and decimal
        /// separators of the current culture.
        /// </summary>
        private void SetTotali()
        {
            int numeroClienti = ResiduoClientiCompleteCollection.Count(i => i.IsVisible);

            TotaleClienti = numeroClienti == 1 ? numeroClienti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoCliente.cliente") : numeroClienti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoCliente.clienti");

            TotaleResiduo = ResiduoClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreResiduo).ToString("#,0.00");
        }

        private List<TestataOrdine> _testateOrdiniGrezzeCollection;

        /// <summary>
        /// With select-all active, returns true when the raw headers, filtered by agent if one is
        /// set, hold more than one distinct customer. Otherwise it returns true when the selected
        /// customer's headers use more than one distinct address code. The raw headers are used
        /// here, so search visibility and the residual filter play no part.
        /// </summary>
        public bool IsSelectedClienteMultiIndirizzo()
        {
            List<TestataOrdine> listaTestateOrdini = _testateOrdiniGrezzeCollection;

            if (!string.IsNullOrEmpty(RiferimentoAgenteSelezionato))
            {
                listaTestateOrdini = listaTestateOrdini.Where(i => i.AgenteDoc.CodiceInterno == RiferimentoAgenteSelezionato).ToList();
            }

            return IsActiveSelectedAll ? listaTestateOrdini.Select(i => i.ClienteDoc.CodiceInterno).Distinct().Count() > 1 : listaTestateOrdini.Where(i => i.ClienteDoc.CodiceInterno == ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno).Select(i => i.IndirizzoDoc.Codice).Distinct().Count() > 1;
        }
    }
}
