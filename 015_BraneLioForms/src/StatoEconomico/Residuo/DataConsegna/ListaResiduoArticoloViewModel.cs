/*
 * Builds a sortable, paged list of order-line rows, with totals, from order headers filtered by
 * agent, customer and address. LoadResiduoArticoli filters the headers and asks GestioneDocumento
 * for grouped order lines, keeping only the line rows. It wraps each row in a cell, sorts the
 * cells by delivery date into ResiduoArticoloCompleteCollection, and fills the bound
 * ListaResiduoArticoli. On iOS the bound list holds every row; on other platforms it starts with
 * one page, and NextPage appends a page when a row near its end is reached. The seven sort
 * commands reorder the full collection and call OrderListaByParametro, which refills the bound
 * list and tries to restore the selected row. SetTotali derives the counts and sums from the full
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BraneLio.Forms.UtilityMvvm.PopUp;
using GalaSoft.MvvmLight;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.StatoEconomico.Residuo.DataConsegna
{
    public class ListaResiduoArticoloViewModel : ViewModelBase
    {
        /// <summary>
        /// Full sorted set of cells and the source for paging and totals. Each sort assigns a new
        /// list rather than reordering in place, so a reference captured before a sort no longer
        /// matches the current order.
        /// </summary>
        public List<CellResiduoArticoliViewModel> ResiduoArticoloCompleteCollection { get; set; } = new List<CellResiduoArticoliViewModel>();

        /// <summary>
        /// Bound list. On iOS it is replaced with a new collection holding every row. Elsewhere it
        /// is cleared and refilled in steps of _pageSize.
        /// </summary>
        private ObservableCollection<CellResiduoArticoliViewModel> _listaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>();
        /// <summary>
        /// Rows per page. NextPage appends the next page when the row five places before the end of
        /// the loaded rows is reached.
        /// </summary>
        private readonly int _pageSize = 30;
        /// <summary>
        /// Set to true just before the selection is restored after a sort.
        /// </summary>
        public bool IsRefreshing;
        private CellResiduoArticoliViewModel _itemSelezionato;
        private bool _isSaldatoVisibile;
        /// <summary>
        /// Zero-based index of the last page loaded on non-iOS platforms, so (_page + 1) *
        /// _pageSize rows are in the bound list. For example, _page 1 means 60 rows.
        /// </summary>
        private int _page;
        /// <summary>
        /// Remembers the customer and address codes from the last load.
        /// </summary>
        public string RiferimentoClienteSelezionato;
        public string RiferimentoIndirizzoSelezionato;
        /// <summary>
        /// Passed to every new cell's constructor in GetCellaResiduoArticolo, so these must be set
        /// before cells are built.
        /// </summary>
        public bool IsSelectedAllClienti;
        public bool IsSelectedAllIndirizzi;
        private BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel _statoPannello;

        public ListaResiduoArticoloViewModel()
        {

            // Settles the visibility flags for the Saldato and Evadibile columns. If
            // IsEvadibileInvisibile is true, both Saldato flags end up false. If it is false,
            // exactly one Saldato flag is true, following the IsVisibileSaldato parameter.
            IsEvadibileInvisibile = Ambiente.ambienteCorrente.ParametriDAL.IsEvadibileInvisibile;
            IsSaldatoVisibile = Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;
            IsSaldatoInvisibile = !Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;
            if (IsEvadibileInvisibile)
            {
                IsSaldatoVisibile = false;
                IsSaldatoInvisibile = false;
            }

            // Each column header gets its own command. A second tap on the same column reverses
            // the direction.
            OrderByDescrizioneArticoloCommand = new Command(OrderByDescrizioneArticolo);
            OrderByDataConsegnaCommand = new Command(OrderByDataConsegna);
            OrderByOrdinatoCommand = new Command(OrderByOrdinato);
            OrderBySaldatoCommand = new Command(OrderBySaldato);
            OrderByConsegnatoCommand = new Command(OrderByConsegnato);
            OrderByResiduoCommand = new Command(OrderByResiduo);
            OrderByEvadibileCommand = new Command(OrderByEvadibile);

            // Paging exists only off iOS. On iOS NextPageCommand stays null because the whole list
            // is loaded at once.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellResiduoArticoliViewModel>(NextPage);
            }
        }

        public ObservableCollection<CellResiduoArticoliViewModel> ListaResiduoArticoli
        {
            get => _listaResiduoArticoli;
            set { _listaResiduoArticoli = value; RaisePropertyChanged(nameof(ListaResiduoArticoli)); }
        }

        /// <summary>
        /// Changing the selection first resets the old cell and then marks the new one, so two
        /// cells are not marked through this setter at the same time. Assigning the current value
        /// does nothing and raises no notification.
        /// </summary>
        public CellResiduoArticoliViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                if (_itemSelezionato != value)
                {
                    _itemSelezionato?.ResetSelezione();

                    _itemSelezionato = value;

                    RaisePropertyChanged(nameof(ItemSelezionato));

                    _itemSelezionato?.SetSelezione();
                }
            }
        }

        public bool IsSaldatoVisibile
        {
            get => _isSaldatoVisibile;
            set { _isSaldatoVisibile = value; RaisePropertyChanged(nameof(IsSaldatoVisibile)); }
        }

        public Command<CellResiduoArticoliViewModel> NextPageCommand { get; }

        public BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel StatoPannello
        {
            get => _statoPannello;
            set { _statoPannello = value; RaisePropertyChanged(nameof(StatoPannello)); }
        }

        /// <summary>
        /// Resets all list state, filters the headers, and rebuilds the rows. Because the method is
        /// async void, callers cannot await it and continue before the list is filled.
        /// </summary>
        public async void LoadResiduoArticoli(List<TestataOrdine> testateOrdiniGrezzeCollection, string codiceInternoCliente, bool isSelectedAllClienti, string codiceIndirizzo, bool isSelectedAllIndirizzi, string codiceInternoAgente)
        {
            PopUpManager.OpenPopUpCaricamento(TranslateHelper.GetLabel("Generici.Caricamento.loading"));

            StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            // Clearing the selection here also resets the previously selected cell through the
            // ItemSelezionato setter.
            ItemSelezionato = null;
            ResiduoArticoloCompleteCollection.Clear();
            ListaResiduoArticoli.Clear();

            // Awaiting yields control for 150 ms, so the UI thread can process the popup and the
            // cleared list before the synchronous filtering below runs.
            await Task.Delay(150);

            // These values are stored before any cell is created because GetCellaResiduoArticolo
            // reads the two IsSelectedAll flags.
            RiferimentoClienteSelezionato = codiceInternoCliente;
            RiferimentoIndirizzoSelezionato = codiceIndirizzo;
            IsSelectedAllClienti = isSelectedAllClienti;
            IsSelectedAllIndirizzi = isSelectedAllIndirizzi;

            List<Login.BraneLio.Entity.TestataOrdine> testateFiltrate;
            // An explicit agent code takes priority. Otherwise the cached selection of agents is
            // used. A null cache applies no agent filter at all, while an empty list removes every
            // header because Any is false.
            if (!string.IsNullOrWhiteSpace(codiceInternoAgente))
                testateFiltrate = testateOrdiniGrezzeCollection.Where(i => i.AgenteDoc.CodiceInterno == codiceInternoAgente).ToList();
            else
            {
                List<Login.BraneLio.Entity.Agente> agentiCoinvolti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
                if (agentiCoinvolti != null)
                    testateFiltrate = testateOrdiniGrezzeCollection.Where(i => agentiCoinvolti.Any(y => y.CodiceInterno == i.AgenteDoc.CodiceInterno)).ToList();
                else
                    testateFiltrate = testateOrdiniGrezzeCollection;
            }

            // A null or empty code skips this filter. Unlike the agent check, a code made only of
            // spaces is still applied and will likely match nothing.
            if (!string.IsNullOrEmpty(codiceInternoCliente))
                testateFiltrate = testateFiltrate.Where(i => i.ClienteDoc.CodiceInterno == codiceInternoCliente).ToList();

            if (!string.IsNullOrEmpty(codiceIndirizzo))
                testateFiltrate = testateFiltrate.Where(i => i.IndirizzoDoc.Codice == codiceIndirizzo).ToList();

            // Only the order lines become rows, each with its own document and delivery date. The
            // per-article summary rows returned with them (placeholder header) are dropped.
            GestioneDocumento.GetRigheOrdineRaggruppateXArticolo(Ambiente.ambienteCorrente, testateFiltrate, false, TipoFiltroXRigheOrdine.DaConsegnare)
                .Where(i => i.TipoRecord != (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato).ToList().ForEach(i => { ResiduoArticoloCompleteCollection.Add(GetCellaResiduoArticolo(i)); });

            // Default order is ascending delivery date. TipoOrdinamento 2 matches
            // OrderByDataConsegna, so the first tap on that column switches to descending.
            ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.DataConsegna).ToList();
            TipoOrdinamento = 2;
            IsOrdinamentoCrescente = true;

            // iOS shows every row at once. Other platforms start with the first 30 rows, and later
            // pages arrive through NextPage.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>(ResiduoArticoloCompleteCollection);
            }
            else
            {
                ResiduoArticoloCompleteCollection.Take(this._pageSize).ForEach(i => { ListaResiduoArticoli.Add(i); });
            }

            // Totals cover the full collection, not just the rows currently loaded into the bound
            // list.
            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            // The panel shows the empty state when the filters left no rows.
            StatoPannello = ResiduoArticoloCompleteCollection.Count > 0 ? BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }

        /// <summary>
        /// Wraps one grouped order line in a cell and wires the cell's events back to this view
        /// model's selection.
        /// </summary>
        private CellResiduoArticoliViewModel GetCellaResiduoArticolo(RigaOrdineRaggruppata rigaOridineRaggruppata)
        {
            var cell = new CellResiduoArticoliViewModel(rigaOridineRaggruppata, (IsSelectedAllClienti || IsSelectedAllIndirizzi));
            // The image command selects the row before opening the media popup for the line's
            // article, with 700 and 500 passed as size arguments.
            cell.ShowImageArticoloCommand = new Command(() => {

                ItemSelezionato = cell;

                PopUpManager.OpenFileMultimedialePopUp(cell.RigaOrdine.art, 700, 500);

            });

            // Tapping the button on a row that is already selected still raises the
            // ItemSelezionato notification, so bound views react even though the value is
            // unchanged.
            cell.ItemSelezionatoDaBottone += (s, e) => {

                if (ItemSelezionato != cell)
                {
                    ItemSelezionato = cell;
                }
                else
                {
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }

            };

            return cell;
        }

        /// <summary>
        /// Called with the cell that was reached. It loads another page only when that cell sits
        /// exactly five rows before the end of the loaded rows. For example, with _page 0, index 25
        /// triggers: _page becomes 1, rows 30–59 are appended, and the next trigger is index 55.
        /// After the last page, Skip yields nothing, so no rows are added.
        /// </summary>
        private async void NextPage(CellResiduoArticoliViewModel cellProvvigioniArticoli)
        {
            if (ListaResiduoArticoli.IndexOf(cellProvvigioniArticoli) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await Task.Delay(150);
                ResiduoArticoloCompleteCollection.Skip(_page * _pageSize).Take(_pageSize).ForEach(i => { ListaResiduoArticoli.Add(i); });
            }
        }

        /// <summary>
        /// Active sort column from 1 to 7, in the order of the commands below. The sign gives the
        /// direction: positive means ascending.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento { get => _tipoOrdinamento; set { _tipoOrdinamento = value; RaisePropertyChanged(nameof(TipoOrdinamento)); } }

        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente { get => _isOrdinamentoCrescente; set { _isOrdinamentoCrescente = value; RaisePropertyChanged(nameof(IsOrdinamentoCrescente)); } }

        public Command OrderByDescrizioneArticoloCommand { get; }
        public Command OrderByDataConsegnaCommand { get; }
        public Command OrderByOrdinatoCommand { get; }
        public Command OrderBySaldatoCommand { get; }
        public Command OrderByConsegnatoCommand { get; }
        public Command OrderByResiduoCommand { get; }
        public Command OrderByEvadibileCommand { get; }

        /// <summary>
        /// Column 1, article description. Tapping the active column flips the sign and the
        /// direction, while tapping a new column keeps the current direction. For example, starting
        /// from 2 ascending, a tap gives 1 ascending and a second tap gives -1 descending. The full
        /// collection is then re-sorted and the bound list rebuilt.
        /// </summary>
        private void OrderByDescrizioneArticolo()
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
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.RigaOrdine.art.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 2, delivery date, using the same toggle rule as the description column.
        /// </summary>
        private void OrderByDataConsegna()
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
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.DataConsegna).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.DataConsegna).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 3, ordered value, using the same toggle rule.
        /// </summary>
        private void OrderByOrdinato()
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
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.ValoreOrdinato).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.ValoreOrdinato).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 4, Saldato value, using the same toggle rule.
        /// </summary>
        private void OrderBySaldato()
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
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.ValoreSaldato).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.ValoreSaldato).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 5, delivered value, using the same toggle rule.
        /// </summary>
        private void OrderByConsegnato()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;
            }

            if (IsOrdinamentoCrescente)
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.ValoreConsegnato).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.ValoreConsegnato).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 6, residual value, using the same toggle rule.
        /// </summary>
        private void OrderByResiduo()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;
            }

            if (IsOrdinamentoCrescente)
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column 7, Evadibile value, using the same toggle rule.
        /// </summary>
        private void OrderByEvadibile()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;
            }

            if (IsOrdinamentoCrescente)
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderBy(i => i.ValoreEvadibile).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoArticoloCompleteCollection = ResiduoArticoloCompleteCollection.OrderByDescending(i => i.ValoreEvadibile).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the newly sorted collection and restores the selection by
        /// code. It is async void and is not awaited, so the sort methods return before the list is
        /// refilled.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The code is captured before clearing, because setting ItemSelezionato to null below
            // loses the reference to the selected row. If several rows share a code, the first one
            // in the new order is reselected.
            string codiceSelezionato = ItemSelezionato?.CodiceRiferimento;

            PopUpManager.OpenPopUpCaricamento(TranslateHelper.GetLabel("Generici.Caricamento.loading"));

            _page = 0;
            ItemSelezionato = null;
            ListaResiduoArticoli.Clear();

            // Yields for 250 ms so the popup and the cleared list can be processed before the list
            // is repopulated.
            await Task.Delay(250);
            if (Device.RuntimePlatform == Device.iOS)
            {
                // If the code is no longer found, FirstOrDefault returns null and the list is left
                // with no selection.
                ListaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>(ResiduoArticoloCompleteCollection);

                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoArticoli.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // Enough pages are loaded to include the selected row. For example, index 45
                    // gives _page 1, so 60 rows load and the next paging trigger is index 55. If
                    // the code is no longer present, IndexOf returns -1, _page becomes 0, and only
                    // the first page loads, with no row selected.
                    int index = ResiduoArticoloCompleteCollection.IndexOf(ResiduoArticoloCompleteCollection.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato));
                    _page = index / _pageSize;

                    // Loads from the first row through the page that holds the selected row, so
                    // the selected row is present in the bound list.
                    ResiduoArticoloCompleteCollection.Take((_page + 1) * _pageSize).ForEach((i) => { ListaResiduoArticoli.Add(i); });
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoArticoli.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato);
                }
                else
                {
                    // With nothing selected, only the first page is loaded again.
                    ResiduoArticoloCompleteCollection.Take(_pageSize).ForEach((i) => { ListaResiduoArticoli.Add(i); });
                }
            }

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ResiduoArticoloCompleteCollection.Count > 0 ? BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }

        private string _totaleDocumenti;
        public string TotaleDocumenti { get => _totaleDocumenti; set { _totaleDocumenti = value; RaisePropertyChanged(nameof(TotaleDocumenti)); } }

        private string _totaleArticoli;
        public string TotaleArticoli { get => _totaleArticoli; set { _totaleArticoli = value; RaisePropertyChanged(nameof(TotaleArticoli)); } }

        private string _totaleOrdinato;
        public string TotaleOrdinato { get => _totaleOrdinato; set { _totaleOrdinato = value; RaisePropertyChanged(nameof(TotaleOrdinato)); } }

        private string _totaleSaldato;
        public string TotaleSaldato { get => _totaleSaldato; set { _totaleSaldato = value; RaisePropertyChanged(nameof(TotaleSaldato)); } }

        private string _totaleConsegnato;
        public string TotaleConsegnato { get => _totaleConsegnato; set { _totaleConsegnato = value; RaisePropertyChanged(nameof(TotaleConsegnato)); } }

        private string _totaleResiduo;
        public string TotaleResiduo { get => _totaleResiduo; set { _totaleResiduo = value; RaisePropertyChanged(nameof(TotaleResiduo)); } }

        private string _totaleEvadibile;
        public string TotaleEvadibile { get => _totaleEvadibile; set { _totaleEvadibile = value; RaisePropertyChanged(nameof(TotaleEvadibile)); } }

        /// <summary>
        /// Counts distinct document labels and distinct article codes, then sums each value column
        /// over the full collection. The singular label is used only for a count of exactly 1, so 0
        /// gets the plural label. With "##,0", 1234 shows as 1,234 under a comma group separator.
        /// With "##,0.00", 0 shows as 0.00 and 1234.5 shows as 1,234.50, and the separators follow
        /// the current culture.
        /// </summary>
        private void SetTotali()
        {
            var numeroDocumeni = ResiduoArticoloCompleteCollection.GroupBy(i => i.LabelRiferimentoDocumento).Count();
            if (numeroDocumeni == 1)
                TotaleDocumenti = "1 " + TranslateHelper.GetLabel("ListaResiduoArticoloDataConsegna.documento");
            else
                TotaleDocumenti = numeroDocumeni.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticoloDataConsegna.documenti");

            var numeroArticoli = ResiduoArticoloCompleteCollection.GroupBy(i => i.CodiceRiferimento).Count();
            if (numeroArticoli == 1)
                TotaleArticoli = "1 " + TranslateHelper.GetLabel("ListaResiduoArticoloDataConsegna.articolo");
            else
                TotaleArticoli = numeroArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticoloDataConsegna.articoli");

            TotaleOrdinato = ResiduoArticoloCompleteCollection.Sum(i => i.ValoreOrdinato).ToString("##,0.00");

            TotaleSaldato = ResiduoArticoloCompleteCollection.Sum(i => i.ValoreSaldato).ToString("##,0.00");

            TotaleConsegnato = ResiduoArticoloCompleteCollection.Sum(i => i.ValoreConsegnato).ToString("##,0.00");

            TotaleResiduo = ResiduoArticoloCompleteCollection.Sum(i => i.ValoreResiduo).ToString("##,0.00");

            TotaleEvadibile = ResiduoArticoloCompleteCollection.Sum(i => i.ValoreEvadibile).ToString("##,0.00");
        }

        /// <summary>
        /// Set in the constructor from the environment parameters, as the counterpart of
        /// IsSaldatoVisibile. Both flags are false when IsEvadibileInvisibile is true.
        /// </summary>
        private bool _isSaldatoInvisibile;
        public bool IsSaldatoInvisibile { get => _isSaldatoInvisibile; set { _isSaldatoInvisibile = value; RaisePropertyChanged(nameof(IsSaldatoInvisibile)); } }

        private bool _isEvadibileInvisibile;
        public bool IsEvadibileInvisibile { get => _isEvadibileInvisibile; set { _isEvadibileInvisibile = value; RaisePropertyChanged(nameof(IsEvadibileInvisibile)); } }

    }
}
