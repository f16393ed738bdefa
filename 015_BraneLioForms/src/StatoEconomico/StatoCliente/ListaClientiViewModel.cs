/*
 * Loads administrative data for the customers of the selected agents and builds one cell view
 * model per record into a master list. The bound list is rebuilt from that master list whenever
 * the view filters, sorts or reloads. Filtering marks cells visible or hidden, and sorting
 * reorders the master list while keeping those marks. On iOS the bound list gets every visible
 * cell at once; on other platforms it is filled 30 cells at a time through NextPageCommand.
 * SetParametriDiLancio stores the query criteria that LoadDatiAmministrativi reads, so it should
 * run before each load, and footer totals are recomputed from visible cells after every rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
	public class ListaClientiViewModel : ViewModelBase, IDisposable
	{
		/// <summary>
		/// Same list instance the constructor received. It is the agent set used when
		/// LoadDatiAmministrativi gets no single agent code, and Dispose clears it in place, so the
		/// caller's list is emptied too.
		/// </summary>
		private readonly List<Agente> _agentiSelezionati;
		/// <summary>
		/// Passed to the data query as its blocked-customers argument.
		/// </summary>
		private readonly bool _isClientiBloccati;
		/// <summary>
		/// Passed both to the data query and to every cell created by GetCellaDatiAmministrativi.
		/// </summary>
		private readonly bool _isEsposizione;
		/// <summary>
		/// Handed only to each cell; the query's own out-of-credit flag comes from
		/// SetParametriDiLancio instead.
		/// </summary>
		private readonly bool _isFuoriFido;
        /// <summary>
        /// When true, LoadDatiAmministrativi computes a delivered value per customer and sorts on
        /// it.
        /// </summary>
        private readonly bool _isConsegnato;
        
        /// <summary>
        /// Public copy of the delivered-value mode, set once in the constructor for binding.
        /// </summary>
        public bool IsGestioneConsegnato { get; private set; }

        /// <summary>
        /// Dati amministrativi completi per gestirne la visibilita di ognuno per effettuare la ricerca
        /// </summary>
        public List<CellClientiViewModel> DatiAmministrativiCompleteCollection { get; set; }

        /// <summary>
        /// Set to true just before a selection is restored after sorting; no code in this class
        /// sets it back to false.
        /// </summary>
        public bool IsRefreshing = false;

        /// <summary>
        /// Mostra i dati amministrativi per singolo cliente nella singola destinazione
        /// </summary>
        private ObservableCollection<CellClientiViewModel> _listaDatiAmministrativiCliente;
        /// <summary>
        /// Bound list the view shows. On iOS it is replaced with a new collection, which raises the
        /// change notification. On other platforms it is cleared and refilled in place, page by
        /// page.
        /// </summary>
        public ObservableCollection<CellClientiViewModel> ListaDatiAmministrativiCliente
		{
			get => _listaDatiAmministrativiCliente;
			set
			{
				_listaDatiAmministrativiCliente = value;
				RaisePropertyChanged(() => ListaDatiAmministrativiCliente);
			}
		}

		/// <summary>
		/// The setter raises a notification only when the reference changes, so setting the same
		/// cell again does nothing.
		/// </summary>
		private CellClientiViewModel _itemSelezionato;
		public CellClientiViewModel ItemSelezionato
		{
			get => _itemSelezionato;
			set
			{
				if (_itemSelezionato != value)
				{
					_itemSelezionato = value;
					RaisePropertyChanged(() => ItemSelezionato);
				}
			}
		}

		/// <summary>
		/// Search runs SearchFilter and Clear runs ClearFilter. Both commands are created in the
		/// constructor.
		/// </summary>
		public Command Search { get; set; }
		public Command Clear { get; set; }

		private bool _isVisibileFiltro;
		public bool IsVisibileFiltro
		{
			get => _isVisibileFiltro;
			set
			{
				_isVisibileFiltro = value;
				RaisePropertyChanged(() => IsVisibileFiltro);
			}
		}

		private string _textFilter;
		public string TextFilter
		{
			get => _textFilter;
			set
			{
				_textFilter = value;
				RaisePropertyChanged(() => TextFilter);
			}
		}

		/// <summary>
		/// Hides every cell that fails to match all of the filter's terms, then rebuilds the first
		/// view of the list and the totals. A cell stays visible only if each term appears in its
		/// code or its company name, after both are stripped with the returned regex and
		/// upper-cased. For example, with terms "AB" and "12", a cell with code "12" and name "ABC"
		/// stays visible, while a cell with neither "AB" nor "12" in both fields is hidden.
		/// </summary>
		async void SearchFilter()
		{
			PopUpManager.OpenPopUpCaricamento();
			StatoPannello = PannelloCaricamentoLista.StatePanel.Caricamento;

			// Paging restarts at zero because the bound list is about to be rebuilt from its first
			// item.
			_page = 0;
			ItemSelezionato = null;
			ClearListaDatiAmministrativiCliente();

			// Awaiting returns control to the UI for 150 ms after the loading state is set, before
			// the synchronous filtering work runs.
			await Task.Delay(150);

			// rex comes back through the out parameter and is applied to both fields of every
			// cell, so matching uses the same normalisation the helper gives the terms.
			var splitFilter = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);
		
			// Every cell is reset to visible first, so the result depends only on the current
			// text. If the split gives no terms, the loop changes nothing and every cell stays
			// visible.
			DatiAmministrativiCompleteCollection.ForEach(i => i.IsVisible = true);

			foreach (var cellaListaStato in DatiAmministrativiCompleteCollection)
			{
				// The &= ANDs across terms, so a single missing term hides the cell for good
				// within this pass.
				splitFilter.ForEach(i =>
					cellaListaStato.IsVisible &=
						rex.Replace(cellaListaStato.DatiAmministrativiCliente.CodiceCliente, "").ToUpper().Contains(i) ||
						rex.Replace(cellaListaStato.DatiAmministrativiCliente.RagioneSociale, "").ToUpper().Contains(i));					
			}

			// iOS gets all visible cells in one new collection. Other platforms get only the first
			// 30, and NextPage appends the rest later.
			if (Device.RuntimePlatform == Device.iOS)
				ListaDatiAmministrativiCliente = new ObservableCollection<CellClientiViewModel>(DatiAmministrativiCompleteCollection
					.Where(i => i.IsVisible));
			else
				DatiAmministrativiCompleteCollection
					.Where(i => i.IsVisible)
					.Take(_pageSize)
					.ForEach(i => ListaDatiAmministrativiCliente.Add(i));

			// Totals are computed over all visible cells in the master list, not only the ones
			// loaded so far.
			SetTotali();

			// The state depends on visible cells in the full collection, so a filter that matches
			// nothing shows the empty state.
			StatoPannello = DatiAmministrativiCompleteCollection.Count(i => i.IsVisible) > 0
				? PannelloCaricamentoLista.StatePanel.Visualizzazione
				: PannelloCaricamentoLista.StatePanel.NessunElemento;

			PopUpManager.ClosePopUpCaricamento();
		}

		/// <summary>
		/// Clears the filter text and marks every cell visible again, then rebuilds the list from
		/// the start in the current sort order.
		/// </summary>
		async void ClearFilter()
		{
			PopUpManager.OpenPopUpCaricamento();
			StatoPannello = PannelloCaricamentoLista.StatePanel.Caricamento;

			_page = 0;
			ItemSelezionato = null;
			TextFilter = string.Empty;
			ClearListaDatiAmministrativiCliente();

			await Task.Delay(150);

			// No term test is needed here because clearing makes every cell visible.
			DatiAmministrativiCompleteCollection.ForEach(i => i.IsVisible = true);			

			if (Device.RuntimePlatform == Device.iOS)
				ListaDatiAmministrativiCliente =
					new ObservableCollection<CellClientiViewModel>(DatiAmministrativiCompleteCollection);
			else
				DatiAmministrativiCompleteCollection.Take(_pageSize).ForEach(i => ListaDatiAmministrativiCliente.Add(i));			

			SetTotali();

			StatoPannello = DatiAmministrativiCompleteCollection.Count() > 0
				? PannelloCaricamentoLista.StatePanel.Visualizzazione
				: PannelloCaricamentoLista.StatePanel.NessunElemento;

			PopUpManager.ClosePopUpCaricamento();
		}

        /// <summary>
        /// Utile per tenere traccia dell'ordinamento applicato alla lista, 
        /// per gestire click su colonne differenti e click su stesse colonne
        /// </summary>
        private int _tipoOrdinamento;

        /// <summary>
        /// Signed code of the current sort. The absolute value picks the column (1 to 11, one per
        /// Ordinamento command), and the sign gives the direction (positive ascending, negative
        /// descending).
        /// </summary>
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(() => TipoOrdinamento);
            }
        }

        private bool _isOrdinamentoCrescente;

        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(() => IsOrdinamentoCrescente);
            }
        }

        /// <summary>
        /// Index of the last page appended to the bound list on non-iOS platforms. Page n holds
        /// visible items n*30 to n*30+29.
        /// </summary>
        private int _page;
        private readonly int _pageSize;

        /// <summary>
        /// Set from LoadDatiAmministrativi's arguments and reset by SetParametriDiLancio.
        /// </summary>
        public string RiferimentoAgenteSelezionato;
        public bool IsSelectedAllAgenti;

		public Command OrdinamentoCodiceCliente { get; set; }
		public Command OrdinamentoNumeroDest { get; set; }
        public Command OrdinamentoAgente { get; set; }
        public Command OrdinamentoBloccoCliente { get; set; }		
		public Command OrdinamentoEsposizione { get; set; }
        public Command OrdinamentoFuoriFido { get; set; }
        public Command OrdinamentoScaduto { get; set; }
        public Command OrdinamentoDaScadere { get; set; }
        public Command OrdinamentoVendutoAC { get; set; }
        public Command OrdinamentoVendutoAP { get; set; }
        public Command OrdinamentoConsegnato { get; set; }       

        public DateTime DateAnnoCorrente { get; private set; }
        public DateTime DateAnnoPrecedente { get; private set; }

        /// <summary>
        /// Every OrderBy method uses the same toggle. Choosing the column already active flips both
        /// the code's sign and the direction. Choosing a new column keeps the current direction and
        /// takes that column's code. Example: after a load, TipoOrdinamento is -6 (descending).
        /// Choosing column 1 gives -1, still descending; choosing it again gives 1, ascending.
        /// </summary>
        private void OrderByCodiceCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

            // This column code sorts by DescrizioneCliente. The master list is replaced by a new
            // sorted list, and the visibility marks travel with the cells.
            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.DescrizioneCliente).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.DescrizioneCliente).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 2 sorts on each cell's NumeroDestinazioni, using the same toggle rules.
        /// </summary>
        private void OrderByNumeroDestinazioni()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.NumeroDestinazioni).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.NumeroDestinazioni).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 3 sorts on the registered-office agent code.
        /// </summary>
        private void OrderByAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.CodiceAgenteSedeLegale).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.CodiceAgenteSedeLegale).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 4 sorts on the blocked flag, so ascending puts unblocked (false) cells
        /// before blocked (true) ones.
        /// </summary>
        private void OrderByBloccoCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.IsBloccato).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.IsBloccato).ToList();

            OrderListaByParametro();
        }

		/// <summary>
		/// Column code 5 sorts on total exposure.
		/// </summary>
		private void OrderByEsposizione()
		{
			if (Math.Abs(TipoOrdinamento) == 5)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;

			if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.EsposizioneTotale).ToList();
			else
				DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.EsposizioneTotale).ToList();

			OrderListaByParametro();
		}

        /// <summary>
        /// Column code 6 is also the code LoadDatiAmministrativi sets when it sorts by
        /// out-of-credit descending, so the first press of this command switches to ascending.
        /// </summary>
        private void OrderByFuoriFido()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.FuoriFido).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.FuoriFido).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 7 sorts on the overdue total.
        /// </summary>
        private void OrderByScaduto()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.ScadutoTotale).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.ScadutoTotale).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 8 sorts on the amount not yet due.
        /// </summary>
        private void OrderByDaScadere()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.DaScadereTotale).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.DaScadereTotale).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 9 sorts on FatturatoTotaleAC.
        /// </summary>
        private void OrderByVendutoAnnoCorrente()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.FatturatoTotaleAC).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.FatturatoTotaleAC).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 10 sorts on FatturatoTotaleAP.
        /// </summary>
        private void OrderByVendutoAnnoPrecedente()
        {
            if (Math.Abs(TipoOrdinamento) == 10)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.FatturatoTotaleAP).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.FatturatoTotaleAP).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Column code 11 matches the initial sort of delivered-value mode, so the first press of
        /// this command switches it to ascending.
        /// </summary>
        private void OrderByConsegnato()
        {
            if (Math.Abs(TipoOrdinamento) == 11)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 11 : -11;

            if (IsOrdinamentoCrescente)
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiCliente.ValoreConsegnato).ToList();
            else
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiCliente.ValoreConsegnato).ToList();

            OrderListaByParametro();
        }
		

		/// <summary>
		/// Rebuilds the bound list after a sort and tries to keep the current selection visible.
		/// The selected customer's internal code is captured before ItemSelezionato is cleared, and
		/// the matching cell is then looked up again in the rebuilt list.
		/// </summary>
		private async void OrderListaByParametro()
		{
            // Prendo la selezione corrente
            var codiceSelezionato = ItemSelezionato?.DatiAmministrativiCliente.CodiceInternoCliente;
            
            PopUpManager.OpenPopUpCaricamento();
			StatoPannello = PannelloCaricamentoLista.StatePanel.Caricamento;

			// Clearing the selection and list before the delay means the view never shows the old
			// order against the new master list.
			_page = 0;
			ItemSelezionato = null;
			ClearListaDatiAmministrativiCliente();

			await Task.Delay(150);

			// iOS holds every visible cell, so the selection can be found directly.
			if (Device.RuntimePlatform == Device.iOS)
			{
                ListaDatiAmministrativiCliente = new ObservableCollection<CellClientiViewModel>(DatiAmministrativiCompleteCollection.Where(i => i.IsVisible));

                // Seleziono la cella dall'id corrente
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // IsRefreshing is raised before the selection is set again, per the comment in
                    // the else branch, so the view scrolls to that cell.
                    IsRefreshing = true;
                    ItemSelezionato = ListaDatiAmministrativiCliente.FirstOrDefault(i => i.DatiAmministrativiCliente.CodiceInternoCliente == codiceSelezionato);
                }
            }                
			else
			{
                // Se non è presente nessun parametro di selezione carico i dati
                if (string.IsNullOrEmpty(codiceSelezionato))
                {
                    // With no previous selection, only the first page is loaded, as after a
                    // search.
                    DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaDatiAmministrativiCliente.Add(i));
                }
                else  // Recupero gli indici so che compaiono nella lista con le pagine quando aggiungo alla lista
                {
                    // Immagazzino indice del codice selezionato
                    var indice = DatiAmministrativiCompleteCollection.IndexOf(DatiAmministrativiCompleteCollection.FirstOrDefault(i => i.DatiAmministrativiCliente.CodiceInternoCliente == codiceSelezionato));

                    // Setto la pagina fino ad arrivare alla selezionata caricando sulla lista visibile					
                    _page = indice / _pageSize;

                    // Enough pages are loaded to reach the selected cell's page. The index was
                    // found in the full master list, hidden cells included. Example: index 65
                    // gives _page = 65 / 30 = 2, so the first 90 visible cells are added. If the
                    // code is not found, IndexOf returns -1, -1 / 30 is 0 in integer division, one
                    // page loads and the selection stays null.
                    DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaDatiAmministrativiCliente.Add(i));

                    // Imposto l'indice selezionato (col refersh scorre alla cella selezionata)
                    IsRefreshing = true;
                    // Returns null if the cell is beyond the loaded visible items, which leaves
                    // nothing selected.
                    ItemSelezionato = ListaDatiAmministrativiCliente.FirstOrDefault(i => i.DatiAmministrativiCliente.CodiceInternoCliente == codiceSelezionato);
                }				
            }

			StatoPannello = DatiAmministrativiCompleteCollection.Count(i => i.IsVisible) > 0
				? PannelloCaricamentoLista.StatePanel.Visualizzazione
				: PannelloCaricamentoLista.StatePanel.NessunElemento;

			PopUpManager.ClosePopUpCaricamento();
		}

		public Command<CellClientiViewModel> NextPageCommand { get; set; }

		/// <summary>
		/// Drives the shared loading panel: Caricamento while working, then Visualizzazione or
		/// NessunElemento.
		/// </summary>
		private PannelloCaricamentoLista.StatePanel _statoPannello;

		public PannelloCaricamentoLista.StatePanel StatoPannello
		{
			get => _statoPannello;
			set
			{
				_statoPannello = value;
				RaisePropertyChanged(() => StatoPannello);
			}
		}
        

		/// <summary>
		/// Stores the filter flags and agent list, and fixes the page size at 30. Every command is
		/// bound here.
		/// </summary>
		public ListaClientiViewModel(List<Agente> agentiSelezionati, bool isClientiBloccati, bool isEsposizione, bool isFuoriFido, bool isConsegnato)
		{
			_agentiSelezionati = agentiSelezionati;
			_isClientiBloccati = isClientiBloccati;
			_isEsposizione = isEsposizione;
			_isFuoriFido = isFuoriFido;
			// One argument sets both the private flag and the public property, so the two always
			// agree.
			_isConsegnato = IsGestioneConsegnato = isConsegnato;
			_pageSize = 30;
			DatiAmministrativiCompleteCollection = new List<CellClientiViewModel>();
			ListaDatiAmministrativiCliente = new ObservableCollection<CellClientiViewModel>();
			Search = new Command(SearchFilter);
			Clear = new Command(ClearFilter);
			OrdinamentoCodiceCliente = new Command(OrderByCodiceCliente);
			OrdinamentoNumeroDest = new Command(OrderByNumeroDestinazioni);
			OrdinamentoAgente = new Command(OrderByAgente);
			OrdinamentoBloccoCliente = new Command(OrderByBloccoCliente);
			OrdinamentoEsposizione = new Command(OrderByEsposizione);
			OrdinamentoFuoriFido = new Command(OrderByFuoriFido);
			OrdinamentoScaduto = new Command(OrderByScaduto);
			OrdinamentoDaScadere = new Command(OrderByDaScadere);
			OrdinamentoVendutoAC = new Command(OrderByVendutoAnnoCorrente);
			OrdinamentoVendutoAP = new Command(OrderByVendutoAnnoPrecedente);
			OrdinamentoConsegnato = new Command(OrderByConsegnato);
			// The paging command exists only off iOS, because iOS loads every visible cell at
			// once. On iOS, NextPageCommand stays null.
			if (Device.RuntimePlatform != Device.iOS)
				NextPageCommand = new Command<CellClientiViewModel>(NextPage);
		}

		#region Dati Amministrativi	

		/// <summary>
		/// Queries the data for the chosen agent or agents with the stored launch parameters. In
		/// delivered-value mode it also computes delivered values, then applies the default sort
		/// and wraps each record in a cell. It finishes by publishing the first view and the
		/// totals. Earlier data, the filter and the selection are all discarded first.
		/// </summary>
		public async void LoadDatiAmministrativi(string codiceInternoAgente, bool isSelectedAllAgenti)
		{
			PopUpManager.OpenPopUpCaricamento();
			StatoPannello = PannelloCaricamentoLista.StatePanel.Caricamento;

			_page = 0;
			ItemSelezionato = null;
			TextFilter = string.Empty;
			// The master list is cleared in place rather than replaced, so both it and the bound
			// list start empty.
			ClearDatiAmministrativiCompleteCollection();
			ClearListaDatiAmministrativiCliente();

			await Task.Delay(150);

			// Recorded before the query so other code can read which agent choice produced this
			// list.
			RiferimentoAgenteSelezionato = codiceInternoAgente;
			IsSelectedAllAgenti = isSelectedAllAgenti;
			
			// A non-empty code loads exactly one agent from the data layer. A null or empty code
			// falls back to the list given to the constructor.
			var agenti = !string.IsNullOrEmpty(codiceInternoAgente)
				? new List<Agente>
				{
					Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(codiceInternoAgente)
				}
				: _agentiSelezionati;

			// Faccio la query solo per cliente che dovrò lavorare successivamente ne memorizzo una copia all'interno della prop dedicata
			// per selezionare il singolo di fatto faccio query su cache filtrando su questa lista
			var datiAmministrativiCliente = GestioneAmministrazioneEStatistiche.GetDatiAmministrativiCliente(Ambiente.ambienteCorrente,
				_codiceInternoCliente,
				_codiceIndirizzoCliente,
				null,
				agenti,
				_isEsposizione,
				false,
				_isClientiBloccati,
				_isVisualizzaSoloFuoriFido,
				_codiceNazione,
				_codiceRegione,
				_codiceProvincia,
				_codiceZona,
                _codiceCategoriaStatistica,
				_codiceCategoriaAttivita,
				false);

			// Imposto il valore del consegnato prima di aggiungere alla lista
			if (_isConsegnato)
			{
				// Documents with this reason code are left out of the delivered sum below.
				var saldo = Ambiente.ambienteCorrente.ParametriDAL.CausaleDocumentoDiSaldo;
				// Each customer is processed in parallel and each iteration writes only its own
				// record's ValoreConsegnato, so iterations do not share output.
				Parallel.ForEach(datiAmministrativiCliente, dati =>
				{
					// Fetches this customer's documents dated from the start of yesterday through
					// the start of today, with no address code.
					List<TestataDocumento> listaDDT = GestioneDocumento.GetListaDDTXClienteIndirizzo(Ambiente.ambienteCorrente,
						TipoDocumento.FormaNonFiscale,
						DateTime.Now.AddDays(-1).Date,
						DateTime.Now.Date,
						null,
						dati.CodiceInternoCliente, null);

                    // Get lista frai tutti scarta il saldo
					dati.ValoreConsegnato = listaDDT.Where(x => x.PkDocDefinitivo.CausaleDocumento != saldo)
                        .Sum(x => x.TotaliDocumento[2]);
				});
			}

			// In consegnato ordino per valore consegnato che sarà per ogni cliente il valore consegnato sommato in tutte le sue destinazioni
			if (_isConsegnato)
			{
				// The sort code is set to -11 so that it matches OrderByConsegnato, keeping the
				// column toggle consistent with the initial order.
				datiAmministrativiCliente = datiAmministrativiCliente.OrderByDescending(i => i.ValoreConsegnato)
					.ToList();
				TipoOrdinamento = -11;
				IsOrdinamentoCrescente = false;
			}
			else
			{
				// Outside delivered-value mode, the initial order is out-of-credit descending,
				// recorded as code -6 for OrderByFuoriFido.
				datiAmministrativiCliente = datiAmministrativiCliente.OrderByDescending(i => i.FuoriFido).ToList();
				TipoOrdinamento = -6;
				IsOrdinamentoCrescente = false;
			}

			// Cells are built in sorted order, so the master list starts with the same order the
			// sort code describes.
			datiAmministrativiCliente.ForEach(i => DatiAmministrativiCompleteCollection.Add(GetCellaDatiAmministrativi(i)));			

			// Mostro la lista specifica				
			if (Device.RuntimePlatform == Device.iOS)
				ListaDatiAmministrativiCliente = new ObservableCollection<CellClientiViewModel>(DatiAmministrativiCompleteCollection);
			else
				DatiAmministrativiCompleteCollection.Take(_pageSize).ForEach(i => ListaDatiAmministrativiCliente.Add(i));				

			// Totals are recomputed over the newly loaded cells.
			SetTotali();

			// Counts every cell in the master list, regardless of visibility.
			StatoPannello = DatiAmministrativiCompleteCollection.Count > 0
				? PannelloCaricamentoLista.StatePanel.Visualizzazione
				: PannelloCaricamentoLista.StatePanel.NessunElemento;

			PopUpManager.ClosePopUpCaricamento();
		}

		/// <summary>
		/// Ritorna la cella valorizzata dal modello passato nei parametri
		/// </summary>
		/// <param name="datiAmministrativiCliente"></param>
		/// <returns></returns>
		private CellClientiViewModel GetCellaDatiAmministrativi(DatiAmministrativiCliente datiAmministrativiCliente)
		{
			// Wraps one record in a cell, passing the same display flags given to this view model,
			// and attaches the command that shows the blocked-customer message.
			var item = new CellClientiViewModel(datiAmministrativiCliente, _isEsposizione, _isFuoriFido, _isConsegnato);
			// The lambda captures this specific cell, so the command selects the cell that raised
			// it even if the list changes later.
			item.OpenMessaggioBloccoInserimento = new Command(() =>
			{
				ItemSelezionato = item;

				// Looks up the customer in the client cache by internal code; a missing entry
				// yields null and is passed on to the popup as is.
				var cliente = CacheUtility.GetClientiCache(Ambiente.ambienteCorrente, false).FirstOrDefault(x =>
					x.CodiceInterno == ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente);

				// The popup gets the cached customer along with the two sizes shown here.
				var msgBloccoCliente = new MessaggioBloccoClientePopUpViewModel(cliente, 550, 450);

				PopUpManager.OpenPopUp(msgBloccoCliente);

				// The close command is assigned after the popup opens and simply closes the
				// current popup.
				msgBloccoCliente.CloseCommand = new Command(PopUpManager.ClosePopUp);
			});

			return item;
		}

		/// <summary>
		/// Appends the next page of visible cells when the view reports that the item five places
		/// before the end of the loaded pages has been reached. Example: with _page 0, only index
		/// 25 triggers it. _page then becomes 1 and visible items 30 to 59 are added, so the next
		/// trigger is index 55.
		/// </summary>
		private async void NextPage(CellClientiViewModel cellaListaStatoCliente)
		{
			// Any other index is ignored. Because the threshold moves with _page, scrolling back
			// over an old threshold does not load a page twice.
			if (ListaDatiAmministrativiCliente.IndexOf(cellaListaStatoCliente) != (_page + 1) * _pageSize - 5) return;

			_page++;

			await Task.Delay(150);

			// Skip and Take use visible items only, so paging stays consistent with the filter
			// applied by SearchFilter.
			DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaDatiAmministrativiCliente.Add(i));
		}

		#endregion

		#region Parametri di Lancio

		/// <summary>
		/// Query criteria stored by SetParametriDiLancio and read only when LoadDatiAmministrativi
		/// builds its query.
		/// </summary>
		private string _codiceInternoCliente;
		private string _codiceIndirizzoCliente;
		private string _codiceNazione;
		private string _codiceRegione;
		private string _codiceProvincia;
		private string _codiceZona;
		private string _codiceCategoriaStatistica;
		private string _codiceCategoriaAttivita;
		private bool _isVisualizzaSoloFuoriFido;

		public void SetParametriDiLancio(string codiceInternoCliente,
			string codiceIndirizzoCliente,
			string codiceNazione,
			string codiceRegione,
			string codiceProvincia,
			string codiceZona,
			string codiceCategoriaStatistica,
			string codiceCategoriaAttivita,
			bool isVisualizzaSoloFuoriFido)
		{
			// Stores the criteria for the next load and resets the selection, filter text, bound
			// list and agent choice. The master list is not cleared here; LoadDatiAmministrativi
			// clears it.
			_codiceInternoCliente = codiceInternoCliente;
			_codiceIndirizzoCliente = codiceIndirizzoCliente;
			_codiceNazione = codiceNazione;
			_codiceRegione = codiceRegione;
			_codiceProvincia = codiceProvincia;
			_codiceZona = codiceZona;
            _codiceCategoriaStatistica = codiceCategoriaStatistica;
			_codiceCategoriaAttivita = codiceCategoriaAttivita;
            _isVisualizzaSoloFuoriFido = isVisualizzaSoloFuoriFido;

            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearListaDatiAmministrativiCliente();
            RiferimentoAgenteSelezionato = null;
            IsSelectedAllAgenti = false;
        }

		#endregion

        #region Totale in header

        /// <summary>
        /// Footer totals, kept as formatted strings and recalculated only by SetTotali.
        /// </summary>
        private string _totaleClienti;
        public string TotaleClienti
        {
            get => _totaleClienti;
            set
            {
                _totaleClienti = value;
                RaisePropertyChanged(() => TotaleClienti);
            }
        }

        private string _totaleConsegnato;
        public string TotaleConsegnato
        {
            get => _totaleConsegnato;
            set
            {
                _totaleConsegnato = value;
                RaisePropertyChanged(() => TotaleConsegnato);
            }
        }

        private string _totaleEsposizione;
        public string TotaleEsposizione
        {
            get => _totaleEsposizione;
            set
            {
                _totaleEsposizione = value;
                RaisePropertyChanged(() => TotaleEsposizione);
            }
        }

        private string _totaleFido;
        public string TotaleFido
        {
            get => _totaleFido;
            set
            {
                _totaleFido = value;
                RaisePropertyChanged(() => TotaleFido);
            }
        }

        private string _totaleScaduto;
        public string TotaleScaduto
        {
            get => _totaleScaduto;
            set
            {
                _totaleScaduto = value;
                RaisePropertyChanged(() => TotaleScaduto);
            }
        }

        private string _totaleDaScadere;
        public string TotaleDaScadere
        {
            get => _totaleDaScadere;
            set
            {
                _totaleDaScadere = value;
                RaisePropertyChanged(() => TotaleDaScadere);
            }
        }

		private string _totaleAnnoCorrente;
		public string TotaleAnnoCorrente
		{
			get => _totaleAnnoCorrente;
			set
			{
				_totaleAnnoCorrente = value;
				RaisePropertyChanged(() => TotaleAnnoCorrente);
			}
		}

		private string _totaleAnnoPassato;
		public string TotaleAnnoPassato
		{
			get => _totaleAnnoPassato;
			set
			{
				_totaleAnnoPassato = value;
				RaisePropertyChanged(() => TotaleAnnoPassato);
			}
		}

        /// <summary>
        /// Counts and sums the visible cells of the master list. Each total uses the format "##,0",
        /// which groups thousands with the culture's separator and shows no decimals. For example,
        /// 1234567.8 is shown as "1,234,568" under a comma-separated culture.
        /// </summary>
        private void SetTotali()
        {
            #region Totali Piedi Pagina

            // Visibility decides what is counted, so totals follow the search filter and not the
            // pages loaded so far.
            var numeroClienti = DatiAmministrativiCompleteCollection.Count(i => i.IsVisible);

            // The singular label is used only for exactly one customer; zero uses the plural
            // label.
            TotaleClienti = numeroClienti == 1 ?
                numeroClienti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaStatoClienti.cliente") :
                numeroClienti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaStatoClienti.clienti");

            // Delivered values are nonzero only after a delivered-value load, so outside that mode
            // this sum shows the default values.
            TotaleConsegnato = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.ValoreConsegnato).ToString("##,0");

            TotaleEsposizione = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.EsposizioneTotale).ToString("##,0");

            TotaleFido = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.FuoriFido).ToString("##,0");

            TotaleDaScadere = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.DaScadereTotale).ToString("##,0");

            TotaleScaduto = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.ScadutoTotale).ToString("##,0");

            TotaleAnnoCorrente = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.FatturatoTotaleAC).ToString("##,0");

            TotaleAnnoPassato = DatiAmministrativiCompleteCollection
                .Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiCliente.FatturatoTotaleAP).ToString("##,0");

            #endregion
        }

        #endregion
        
        /// <summary>
        /// Empties and releases the collections and drops every command reference. After this, the
        /// methods that use the collections must not be called.
        /// </summary>
        public void Dispose()
        {
            // Clears the caller's agent list, since the field holds the same reference.
            if (_agentiSelezionati != null)
                Clear_agentiSelezionati();

            // Each collection is cleared before being set to null, so the view holding the bound
            // list sees it emptied.
            if (DatiAmministrativiCompleteCollection != null)
            {
                ClearDatiAmministrativiCompleteCollection();
                DatiAmministrativiCompleteCollection = null;
            }

            if (ListaDatiAmministrativiCliente != null)
            {
                ClearListaDatiAmministrativiCliente();
                ListaDatiAmministrativiCliente = null;
            }

            // Setting the properties to null raises no change notification, so only later reads of
            // these properties see null.
            Search = null;
            Clear = null;
            OrdinamentoCodiceCliente = null;
            OrdinamentoNumeroDest = null;
            OrdinamentoAgente = null;
            OrdinamentoBloccoCliente = null;            
            OrdinamentoEsposizione = null;
            OrdinamentoFuoriFido = null;
            OrdinamentoScaduto = null;
            OrdinamentoDaScadere = null;
            OrdinamentoVendutoAC = null;
            OrdinamentoVendutoAP = null;
            OrdinamentoConsegnato = null;
            NextPageCommand = null;
        }
        
        #region Metodi Privati
        
        /// <summary>
        /// Null-guarded because Dispose and the constructor's list share this reference.
        /// </summary>
        void Clear_agentiSelezionati()
        {
            if (_agentiSelezionati != null)
            {
                _agentiSelezionati.Clear();
            }
        }

        /// <summary>
        /// Null-guarded so loads and Dispose can call it in any order.
        /// </summary>
        void ClearDatiAmministrativiCompleteCollection()
        {
            if (DatiAmministrativiCompleteCollection != null)
            {
                DatiAmministrativiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Null-guarded so it is safe to call after Dispose has set the bound list to null.
        /// </summary>
        void ClearListaDatiAmministrativiCliente()
        {
            if (ListaDatiAmministrativiCliente != null)
            {
                ListaDatiAmministrativiCliente.Clear();
            }
        }

        #endregion
    }
}
