/*
 * Loads DDT document headers once into a master list of cell view models and shows a subset in a
 * bound observable list, chosen by the active category tab and a text filter. Search and clear set
 * each cell's IsVisible flag. The tab methods then rebuild the shown list from the master list
 * using that flag and the tab's category test. Sort commands reorder the master list and rebuild
 * the shown list the same way, reselecting the item that was selected before. Totals, counts and
 * panel state are recomputed from the master list each time a tab is shown, and a loading popup
 * stays open while the list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.DDT
{
	/// <summary>
	/// Holds all state in mutually exclusive IsActive tab flags, a shared selected item, a master
	/// list, and a signed sort code with a direction flag; every rebuild method reads these
	/// together.
	/// </summary>
	public class ListaDocumentiDDTViewModel : ViewModelBase, IDisposable
	{
		public ListaDocumentiDDTViewModel()
		{
			// Xamarin.Forms Command wraps each private handler so the view can bind to it; Dispose
			// later sets these properties to null.
			ShowListaConsegnato = new Command(ShowTabConsegnato);
			ShowListaReso = new Command(ShowTabReso);
			ShowListaContoVisione = new Command(ShowTabContoVisione);
			ShowListaContoRiparazione = new Command(ShowTabContoRiparazione);
			ShowListaDDT = new Command(ShowTabDDT);
			Search = new Command(SearchFilter);
			Clear = new Command(ClearFilter);

			// Each sort command is tied to one fixed code from 1 to 8, stored with a sign in
			// TipoOrdinamento by its handler.
			OrdinamentoCliente = new Command(OrderByDescrizioneCliente);
			OrdinamentoDataDocumento = new Command(OrderByDataRegistrazione);
			OrdinamentoCausale = new Command(OrderByCausale);
			OrdinamentoAnno = new Command(OrderByAnno);
			OrdinamentoNumero = new Command(OrderByNumero);
			OrdinamentoImponibile = new Command(OrderByImponibile);
			OrdinamentoTotale = new Command(OrderByTotale);
			OrdinamentoNumeroDocumentoEsterno = new Command(OrderByNumeroDocumentoEsterno);
		}

		/// <summary>
		/// Read once from the current environment's parameters when the instance is created; it
		/// does not update later.
		/// </summary>
		public bool IsNumeroDocumentoEsterno { get; } = (ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno);

		public bool IsRefreshing;

		/// <summary>
		/// Master list of every loaded cell, in the current sort order. ListaDocumentiDDT holds
		/// references to the same cell objects, so setting IsVisible on a cell here affects what
		/// the next rebuild shows.
		/// </summary>
		public List<CellDocumentoDDTViewModel> DocumentiDDTCompleteCollection = new List<CellDocumentoDDTViewModel>();
		/// <summary>
		/// Bound list that the tab, filter and sort methods clear and refill from the master list;
		/// it is never sorted itself.
		/// </summary>
		public ObservableCollection<CellDocumentoDDTViewModel> ListaDocumentiDDT { get; set; } = new ObservableCollection<CellDocumentoDDTViewModel>();

		private CellDocumentoDDTViewModel _itemSelezionato;
		public CellDocumentoDDTViewModel ItemSelezionato
		{
			get { return _itemSelezionato; }
			// Assigning the current value does nothing. Otherwise the old cell's IsSelected is
			// cleared and the new one's is set, so at most one cell is marked selected through
			// this property; null clears the selection.
			set
			{
				if (_itemSelezionato != value)
				{
					if (_itemSelezionato != null)
					{
						_itemSelezionato.IsSelected = false;
					}
					_itemSelezionato = value;
					RaisePropertyChanged(nameof(ItemSelezionato));
					if (_itemSelezionato != null)
					{
						_itemSelezionato.IsSelected = true;
					}
				}
			}
		}

		private StatePanel _statoPannello;
		public StatePanel StatoPannello
		{
			get { return _statoPannello; }
			set
			{
				_statoPannello = value;
				RaisePropertyChanged(nameof(StatoPannello));
			}
		}

		/// <summary>
		/// Appends cells to the master list without clearing it, so ClearDocumenti must run first
		/// or the documents are added twice. ClearDocumenti also resets every IsActive flag, which
		/// lets the tab chosen at the end pass its "not already active" guard and fill the list.
		/// </summary>
		public async void LoadDocumenti(FunctionDocumentiBaseViewModel.TipologiaDocumento tipologiaDocumento, List<Agente> agentiCoinvolti, List<CoppiaStringhe> clientiCoinvolti, List<string> articoliCoinvolti,
			string codiceCausaleDocumento, int annoDocumento, int numeroDocumento,
			string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,
			DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione, DateTime? dataInizioScadenza, DateTime? dataFineScadenza)
		{
			// Control returns to the caller for 150 ms before the query runs.
			await Task.Delay(150);

			// The query result is ordered newest first by DataRegistrazione, which matches the
			// sort state set next.
			var documenti = GestioneDocumento.GetListaTestateDDT(ambienteCorrente,
					agentiCoinvolti, clientiCoinvolti, codiceCausaleDocumento, annoDocumento, numeroDocumento,
					codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica,
					codiceCategoriaAttivita, dataInizioRegistrazione, dataFineRegistrazione, articoliCoinvolti, null)
				.OrderByDescending(i => i.DataRegistrazione).ToList();

			// -2 means sort code 2 (registration date) descending, the same order as the query
			// above. The next date click therefore sees Abs == 2 and flips to ascending.
			TipoOrdinamento = -2;
			IsOrdinamentoCrescente = false;

			// The ForEach on this List is List<T>.ForEach; the ForEach called on LINQ results
			// elsewhere is the Xamarin.Forms.Internals extension.
			documenti.ForEach(i =>
			{
				DocumentiDDTCompleteCollection.Add(new CellDocumentoDDTViewModel(i));
			});

			// This category test is repeated in ShowTabConsegnato, SetTotaliConsegnato and
			// OrderListaByParametro, so a change must be made in all four places. Counts here use
			// the full query result and ignore any text filter.
			var totConsegnato = documenti.Count(i => i.IsConsegnato || i.IsCausaleXFatturaAccompagnatoria);
			// A category tab is hidden when its count is zero. The "all" tab has no visibility
			// flag, so it always shows its count, which may be 0.
			IsVisibleConsegnato = totConsegnato != 0;
			LabelConsegnato = $"{TranslateHelper.GetLabel("ListaDocumentiDDT.Consegnato")} - {totConsegnato}";

			var totReso = documenti.Count(i => i.IsUsataXResi);
			IsVisibleReso = totReso != 0;
			LabelReso = $"{TranslateHelper.GetLabel("ListaDocumentiDDT.Resi")} - {totReso}";

			var totContoVisione = documenti.Count(i => i.IsUsataXContoVisione);
			IsVisibleContoVisione = totContoVisione != 0;
			LabelContoVisione = $"{TranslateHelper.GetLabel("ListaDocumentiDDT.CVisione")} - {totContoVisione}";

			var totContoRiparazione = documenti.Count(i => i.IsUsataXContoRiparazione);
			IsVisibleContoRiparazione = totContoRiparazione != 0;
			LabelContoRiparazione = $"{TranslateHelper.GetLabel("ListaDocumentiDDT.CRiparazione")} - {totContoRiparazione}";

			var totDDT = documenti.Count;
			LabelDDT = $"{TranslateHelper.GetLabel("ListaDocumentiDDT.Tutti")} - {totDDT}";

			// Only the tab picked here fills ListaDocumentiDDT. On the default branch no tab is
			// activated, the shown list stays empty, and StatoPannello keeps whatever value it
			// had.
			switch (tipologiaDocumento)
			{
				case FunctionDocumentiBaseViewModel.TipologiaDocumento.Consegnato:
					ShowTabConsegnato();
					break;
				case FunctionDocumentiBaseViewModel.TipologiaDocumento.Reso:
					ShowTabReso();
					break;
				case FunctionDocumentiBaseViewModel.TipologiaDocumento.ContoVisione:
					ShowTabContoVisione();
					break;
				case FunctionDocumentiBaseViewModel.TipologiaDocumento.ContoRiparazione:
					ShowTabContoRiparazione();
					break;
				case FunctionDocumentiBaseViewModel.TipologiaDocumento.DDT:
					ShowTabDDT();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Puts the panel into the loading state and empties both lists. Clearing every IsActive
		/// flag is what allows LoadDocumenti's tab call to run afterward.
		/// </summary>
		public void ClearDocumenti()
		{
			StatoPannello = StatePanel.Caricamento;

			ItemSelezionato = null;

			ClearDocumentiDDTCompleteCollection();
			ClearListaDocumentiDDT();

			IsActiveConsegnato = false;
			IsActiveReso = false;
			IsActiveContoVisione = false;
			IsActiveContoRiparazione = false;
			IsActiveDDT = false;

		}


		public void ResetSelezionato()
		{
			ItemSelezionato = null;
		}

		public Command ShowListaConsegnato { get; private set; }
		public Command ShowListaReso { get; private set; }
		public Command ShowListaContoVisione { get; private set; }
		public Command ShowListaContoRiparazione { get; private set; }
		public Command ShowListaDDT { get; private set; }

		#region Conegnato

		/// <summary>
		/// Every ShowTab method follows the same steps. It sets one IsActive flag and clears the
		/// other four, opens the loading popup, empties the shown list, waits 150 ms, adds the
		/// cells from the master list that are visible and match the tab's category, updates the
		/// totals and panel state, then closes the popup.
		/// </summary>
		private async void ShowTabConsegnato()
		{
			// If this tab is already active the call does nothing. Search, clear and load
			// therefore reset the flag to false before running the tab again.
			if (!IsActiveConsegnato)
			{
				IsActiveConsegnato = true;
				IsActiveReso = false;
				IsActiveContoVisione = false;
				IsActiveContoRiparazione = false;
				IsActiveDDT = false;

				PopUpManager.OpenPopUpCaricamento("");

				StatoPannello = StatePanel.Caricamento;

				// The selection is cleared before the list is emptied, so no cell keeps IsSelected
				// after the tab changes.
				ItemSelezionato = null;
				ClearListaDocumentiDDT();

				await Task.Delay(150);

				// Master-list order is kept, so the shown list follows the current sort. IsVisible
				// holds the text filter result, and the category test is applied on top of it.
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria)).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

				SetTotaliConsegnato();

				// Recounts with the same predicate used to fill the list, so the result matches
				// ListaDocumentiDDT.Count. Zero matches gives NessunElemento, otherwise
				// Visualizzazione.
				StatoPannello = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria)) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

				PopUpManager.ClosePopUpCaricamento();
			}
		}

		public bool IsActiveConsegnato
		{
			get { return _isActiveConsegnato; }
			set
			{
				_isActiveConsegnato = value;
				RaisePropertyChanged(nameof(IsActiveConsegnato));
			}
		}

		private bool _isActiveConsegnato;

		public bool IsVisibleConsegnato
		{
			get { return _isVisibleConsegnato; }
			set
			{
				_isVisibleConsegnato = value;
				RaisePropertyChanged(nameof(IsVisibleConsegnato));
			}
		}

		public string LabelConsegnato
		{
			get { return _labelConsegnato; }
			set
			{
				_labelConsegnato = value;
				RaisePropertyChanged(nameof(LabelConsegnato));
			}
		}

		private bool _isVisibleConsegnato;

		private string _labelConsegnato;

		#endregion

		#region Reso

		/// <summary>
		/// Same steps as ShowTabConsegnato; the category test is IsUsataXResi.
		/// </summary>
		private async void ShowTabReso()
		{
			if (!IsActiveReso)
			{
				IsActiveConsegnato = false;
				IsActiveReso = true;
				IsActiveContoVisione = false;
				IsActiveContoRiparazione = false;
				IsActiveDDT = false;

				PopUpManager.OpenPopUpCaricamento("");

				StatoPannello = StatePanel.Caricamento;

				ItemSelezionato = null;
				ClearListaDocumentiDDT();

				await Task.Delay(150);

				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXResi).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

				SetTotaliReso();

				StatoPannello = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXResi) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

				PopUpManager.ClosePopUpCaricamento();
			}
		}

		public bool IsActiveReso
		{
			get { return _isActiveReso; }
			set
			{
				_isActiveReso = value;
				RaisePropertyChanged(nameof(IsActiveReso));
			}
		}

		public bool IsVisibleReso
		{
			get { return _isVisibleReso; }
			set
			{
				_isVisibleReso = value;
				RaisePropertyChanged(nameof(IsVisibleReso));
			}
		}

		public string LabelReso
		{
			get { return _labelReso; }
			set
			{
				_labelReso = value;
				RaisePropertyChanged(nameof(LabelReso));
			}
		}

		private bool _isActiveReso;

		private bool _isVisibleReso;

		private string _labelReso;

		#endregion

		#region Conto Visione

		/// <summary>
		/// Same steps as ShowTabConsegnato; the category test is IsUsataXContoVisione.
		/// </summary>
		private async void ShowTabContoVisione()
		{
			if (!IsActiveContoVisione)
			{
				IsActiveConsegnato = false;
				IsActiveReso = false;
				IsActiveContoVisione = true;
				IsActiveContoRiparazione = false;
				IsActiveDDT = false;

				PopUpManager.OpenPopUpCaricamento("");

				StatoPannello = StatePanel.Caricamento;

				ItemSelezionato = null;
				ClearListaDocumentiDDT();

				await Task.Delay(150);

				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

				SetTotaliContoVisione();

				StatoPannello = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

				PopUpManager.ClosePopUpCaricamento();
			}
		}

		public bool IsActiveContoVisione
		{
			get { return _isActiveContoVisione; }
			set
			{
				_isActiveContoVisione = value;
				RaisePropertyChanged(nameof(IsActiveContoVisione));
			}
		}

		public bool IsVisibleContoVisione
		{
			get { return _isVisibleContoVisione; }
			set
			{
				_isVisibleContoVisione = value;
				RaisePropertyChanged(nameof(IsVisibleContoVisione));
			}
		}

		public string LabelContoVisione
		{
			get { return _labelContoVisione; }
			set
			{
				_labelContoVisione = value;
				RaisePropertyChanged(nameof(LabelContoVisione));
			}
		}

		private bool _isActiveContoVisione;

		private bool _isVisibleContoVisione;

		private string _labelContoVisione;

		#endregion

		#region Conto Riparazione

		/// <summary>
		/// Same steps as ShowTabConsegnato; the category test is IsUsataXContoRiparazione.
		/// </summary>
		private async void ShowTabContoRiparazione()
		{
			if (!IsActiveContoRiparazione)
			{
				IsActiveConsegnato = false;
				IsActiveReso = false;
				IsActiveContoVisione = false;
				IsActiveContoRiparazione = true;
				IsActiveDDT = false;

				PopUpManager.OpenPopUpCaricamento("");

				StatoPannello = StatePanel.Caricamento;

				ItemSelezionato = null;
				ClearListaDocumentiDDT();

				await Task.Delay(150);

				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

				SetTotaliContoRiparazione();

				StatoPannello = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

				PopUpManager.ClosePopUpCaricamento();
			}
		}

		public bool IsActiveContoRiparazione
		{
			get { return _isActiveContoRiparazione; }
			set
			{
				_isActiveContoRiparazione = value;
				RaisePropertyChanged(nameof(IsActiveContoRiparazione));
			}
		}

		public bool IsVisibleContoRiparazione
		{
			get { return _isVisibleContoRiparazione; }
			set
			{
				_isVisibleContoRiparazione = value;
				RaisePropertyChanged(nameof(IsVisibleContoRiparazione));
			}
		}

		public string LabelContoRiparazione
		{
			get { return _labelContoRiparazione; }
			set
			{
				_labelContoRiparazione = value;
				RaisePropertyChanged(nameof(LabelContoRiparazione));
			}
		}

		private bool _isActiveContoRiparazione;

		private bool _isVisibleContoRiparazione;

		private string _labelContoRiparazione;

		#endregion

		#region DDT

		/// <summary>
		/// Same steps as the other tabs but with no category test: every visible cell is shown, and
		/// SetTotali sums all of them.
		/// </summary>
		private async void ShowTabDDT()
		{
			if (!IsActiveDDT)
			{
				IsActiveConsegnato = false;
				IsActiveReso = false;
				IsActiveContoVisione = false;
				IsActiveContoRiparazione = false;
				IsActiveDDT = true;

				PopUpManager.OpenPopUpCaricamento("");

				StatoPannello = StatePanel.Caricamento;

				ItemSelezionato = null;
				ClearListaDocumentiDDT();

				await Task.Delay(150);

				DocumentiDDTCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

				SetTotali();

				StatoPannello = DocumentiDDTCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

				PopUpManager.ClosePopUpCaricamento();
			}
		}

		public bool IsActiveDDT
		{
			get { return _isActiveDDT; }
			set
			{
				_isActiveDDT = value;
				RaisePropertyChanged(nameof(IsActiveDDT));
			}
		}

		public string LabelDDT
		{
			get { return _labelDDT; }
			set
			{
				_labelDDT = value;
				RaisePropertyChanged(nameof(LabelDDT));
			}
		}

		private bool _isActiveDDT;

		private string _labelDDT;

		#endregion

		#region Filtro

		public Command Search { get; private set; }
		public Command Clear { get; private set; }

		public bool IsVisibileFiltro
		{
			get { return _isVisibileFiltro; }
			set
			{
				_isVisibileFiltro = value;
				RaisePropertyChanged(nameof(IsVisibileFiltro));
			}
		}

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
		/// Recomputes IsVisible for every cell from TextFilter, then reruns the active tab to
		/// rebuild the list. The popup opened here is closed by that tab method, which opens and
		/// closes its own popup as well.
		/// </summary>
		private async void SearchFilter()
		{
			PopUpManager.OpenPopUpCaricamento("");

			StatoPannello = StatePanel.Caricamento;

			ItemSelezionato = null;
			ClearListaDocumentiDDT();

			await Task.Delay(150);

			// Splits the filter text into words and returns a Regex that is used to strip matched
			// characters from the code and description before they are compared.
			var arrayParole = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

			// Every cell is made visible first, so each search starts from the full list instead
			// of narrowing the result of the previous search.
			DocumentiDDTCompleteCollection.ForEach(i => i.IsVisible = true);

			// A cell stays visible only if every word is found in its stripped, uppercased code or
			// description, so words combine with AND and the two fields with OR. For example,
			// words "ROSSI" and "MI" keep a cell whose description contains both. If the word
			// array is empty, every cell stays visible.
			foreach (var cellLista in DocumentiDDTCompleteCollection)
			{
				arrayParole.ForEach(i =>
				{
					// Assumes ClienteDoc and its Codice and Descrizione are non-null; otherwise
					// the Replace call throws.
					cellLista.IsVisible &= rex.Replace(cellLista.TestataDocumento.ClienteDoc.Codice, "").ToUpper().Contains(i)
						|| rex.Replace(cellLista.TestataDocumento.ClienteDoc.Descrizione, "").ToUpper().Contains(i);
				});
			}

			// The active flag is cleared before the command runs so the tab's guard lets it
			// rebuild. If no category tab is active, the final else falls back to the "all" tab.
			// The ?. skips the call once Dispose has set the commands to null.
			if (IsActiveConsegnato)
			{
				IsActiveConsegnato = false;
				ShowListaConsegnato?.Execute(null);
			}
			else if (IsActiveReso)
			{
				IsActiveReso = false;
				ShowListaReso?.Execute(null);
			}
			else if (IsActiveContoVisione)
			{
				IsActiveContoVisione = false;
				ShowListaContoVisione?.Execute(null);
			}
			else if (IsActiveContoRiparazione)
			{
				IsActiveContoRiparazione = false;
				ShowListaContoRiparazione?.Execute(null);
			}
			else
			{
				IsActiveDDT = false;
				ShowListaDDT?.Execute(null);
			}
		}

		/// <summary>
		/// Empties TextFilter, makes every cell visible again, and reruns the active tab the same
		/// way SearchFilter does.
		/// </summary>
		private async void ClearFilter()
		{
			PopUpManager.OpenPopUpCaricamento("");

			StatoPannello = StatePanel.Caricamento;

			ItemSelezionato = null;
			TextFilter = string.Empty;
			ClearListaDocumentiDDT();

			await Task.Delay(150);

			DocumentiDDTCompleteCollection.ForEach(i => i.IsVisible = true);

			if (IsActiveConsegnato)
			{
				IsActiveConsegnato = false;
				ShowListaConsegnato?.Execute(null);
			}
			else if (IsActiveReso)
			{
				IsActiveReso = false;
				ShowListaReso?.Execute(null);
			}
			else if (IsActiveContoVisione)
			{
				IsActiveContoVisione = false;
				ShowListaContoVisione?.Execute(null);
			}
			else if (IsActiveContoRiparazione)
			{
				IsActiveContoRiparazione = false;
				ShowListaContoRiparazione?.Execute(null);
			}
			else
			{
				IsActiveDDT = false;
				ShowListaDDT?.Execute(null);
			}
		}

		private bool _isVisibileFiltro;

		private string _textFilter;

		#endregion

		#region Ordinamento

		/// <summary>
		/// Signed sort code: the absolute value picks the column (1 customer, 2 registration date,
		/// 3 causale, 4 year, 5 number, 6 TotaliDocumento[0], 7 TotaliDocumento[2], 8 external
		/// document) and the sign gives the direction, positive meaning ascending.
		/// </summary>
		public int TipoOrdinamento
		{
			get { return _tipoOrdinamento; }
			set
			{
				_tipoOrdinamento = value;
				RaisePropertyChanged(nameof(TipoOrdinamento));
			}
		}

		/// <summary>
		/// Kept in step with the sign of TipoOrdinamento; the sort handlers read this flag, not the
		/// sign, to choose OrderBy or OrderByDescending.
		/// </summary>
		public bool IsOrdinamentoCrescente
		{
			get { return _isOrdinamentoCrescente; }
			set
			{
				_isOrdinamentoCrescente = value;
				RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
			}
		}

		public Command OrdinamentoCliente { get; private set; }
		public Command OrdinamentoDataDocumento { get; private set; }
		public Command OrdinamentoCausale { get; private set; }
		public Command OrdinamentoAnno { get; private set; }
		public Command OrdinamentoNumero { get; private set; }
		public Command OrdinamentoImponibile { get; private set; }
		public Command OrdinamentoTotale { get; private set; }
		public Command OrdinamentoNumeroDocumentoEsterno { get; private set; }

		/// <summary>
		/// Every sort handler follows the same toggle. Clicking the current column flips both the
		/// sign and the direction. Clicking a new column keeps the current direction. For example,
		/// starting at -2: customer gives -1 (descending), customer again gives 1 (ascending), then
		/// date gives 2 (ascending).
		/// </summary>
		private void OrderByDescrizioneCliente()
		{
			if (Math.Abs(TipoOrdinamento) == 1)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

			// The master list is replaced with a newly sorted list, not sorted in place. LINQ
			// ordering is stable, so cells with equal keys keep their previous relative order.
			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.ClienteDoc.Descrizione).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.ClienteDoc.Descrizione).ToList();

			OrderListaByParametro();
		}

		private void OrderByDataRegistrazione()
		{
			if (Math.Abs(TipoOrdinamento) == 2)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.DataRegistrazione).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.DataRegistrazione).ToList();

			OrderListaByParametro();
		}

		private void OrderByCausale()
		{
			if (Math.Abs(TipoOrdinamento) == 3)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

			// The causale, year and number keys are read from PkDocDefinitivo, which is also the
			// key used later to reselect the item.
			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.CausaleDocumento).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.CausaleDocumento).ToList();

			OrderListaByParametro();
		}

		private void OrderByAnno()
		{
			if (Math.Abs(TipoOrdinamento) == 4)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 4: -4;

			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.AnnoDocumento).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.AnnoDocumento).ToList();

			OrderListaByParametro();
		}

		private void OrderByNumero()
		{
			if (Math.Abs(TipoOrdinamento) == 5)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;

			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.NumeroDocumento).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.NumeroDocumento).ToList();

			OrderListaByParametro();
		}

		private void OrderByImponibile()
		{
			if (Math.Abs(TipoOrdinamento) == 6)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;

			// Sorts on element 0 of TotaliDocumento, the same element SetTotali sums into
			// TotaleImponibile.
			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.TotaliDocumento[0]).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.TotaliDocumento[0]).ToList();

			OrderListaByParametro();
		}

		private void OrderByTotale()
		{
			if (Math.Abs(TipoOrdinamento) == 7)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;

			// Sorts on element 2 of TotaliDocumento, the same element summed into TotaleTotale.
			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.TotaliDocumento[2]).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.TotaliDocumento[2]).ToList();

			OrderListaByParametro();
		}

		private void OrderByNumeroDocumentoEsterno()
		{
			if (Math.Abs(TipoOrdinamento) == 8)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
				TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;

			if (IsOrdinamentoCrescente)
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderBy(i => i.TestataDocumento.DocumentoEsterno).ToList();
			else
				DocumentiDDTCompleteCollection = DocumentiDDTCompleteCollection.OrderByDescending(i => i.TestataDocumento.DocumentoEsterno).ToList();

			OrderListaByParametro();
		}

		/// <summary>
		/// Rebuilds the shown list from the newly ordered master list using the active tab's
		/// filter. Totals are not recomputed because sorting does not change which cells are
		/// included.
		/// </summary>
		private async void OrderListaByParametro()
		{
			// The selected item's key is captured as a string before the selection is cleared, so
			// that the same document can be found again after the rebuild.
			var codiceSelezionato = ItemSelezionato?.TestataDocumento.PkDocDefinitivo.ToString();

			PopUpManager.OpenPopUpCaricamento("");

			StatoPannello = StatePanel.Caricamento;

			ItemSelezionato = null;
			ClearListaDocumentiDDT();

			await Task.Delay(150);

			// These branches repeat the tab predicates. The final else covers the "all" tab and
			// also the case where no tab is active.
			if(IsActiveConsegnato)
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria)).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});
			else if (IsActiveReso)
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXResi).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});
			else if (IsActiveContoVisione)
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});
			else if (IsActiveContoRiparazione)
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});
			else
				DocumentiDDTCompleteCollection.Where(i => i.IsVisible).ForEach(i =>
				{
					ListaDocumentiDDT.Add(i);
				});

			// When nothing was selected, codiceSelezionato is null and reselection is skipped. If
			// the document is not in the rebuilt list, FirstOrDefault returns null and the
			// selection stays empty.
			if (!string.IsNullOrEmpty(codiceSelezionato))
			{
				IsRefreshing = true;
				// PkDocDefinitivo + "" produces the same ToString value that was captured above,
				// so the keys compare as equal strings.
				ItemSelezionato = ListaDocumentiDDT.FirstOrDefault(i => i.TestataDocumento.PkDocDefinitivo + "" == codiceSelezionato);
			}

			// Uses the count of the rebuilt list directly instead of recounting the master list.
			StatoPannello = ListaDocumentiDDT.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

			PopUpManager.ClosePopUpCaricamento();
		}

		private int _tipoOrdinamento;
		private bool _isOrdinamentoCrescente;

		#endregion

		#region Totali

		public string TotaleDocumenti
		{
			get { return _totaleDocumenti; }
			set
			{
				_totaleDocumenti = value;
				RaisePropertyChanged(nameof(TotaleDocumenti));
			}
		}

		public string TotaleImponibile
		{
			get { return _totaleImponibile; }
			set
			{
				_totaleImponibile = value;
				RaisePropertyChanged(nameof(TotaleImponibile));
			}
		}

		public string TotaleTotale
		{
			get { return _totaleTotale; }
			set
			{
				_totaleTotale = value;
				RaisePropertyChanged(nameof(TotaleTotale));
			}
		}

		/// <summary>
		/// Totals for the "all" tab. Only visible cells are counted and summed; category flags are
		/// ignored.
		/// </summary>
		private void SetTotali()
		{
			var tot = DocumentiDDTCompleteCollection.Count(i => i.IsVisible);
			// Exactly 1 takes the singular label and any other count, including 0, takes the
			// plural. "#,0" adds group separators using the current culture, so 1234 becomes
			// "1,234" under an English culture.
			if (tot == 1)
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documento");
			else
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documenti");
			// Sums element 0 over visible cells, formatted with two decimals; for example 1234.5
			// shows as "1,234.50" under an English culture. An empty set sums to 0 and shows
			// "0.00".
			TotaleImponibile = DocumentiDDTCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
			TotaleTotale = DocumentiDDTCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
		}

		/// <summary>
		/// Same as SetTotali but limited to delivered cells, using the same category test as
		/// ShowTabConsegnato.
		/// </summary>
		private void SetTotaliConsegnato()
		{
			var tot = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria));
			if (tot == 1)
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documento");
			else
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documenti");
			TotaleImponibile = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria))
				.Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
			TotaleTotale = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && (i.TestataDocumento.IsConsegnato || i.TestataDocumento.IsCausaleXFatturaAccompagnatoria))
				.Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
		}

		/// <summary>
		/// Totals restricted to visible cells with IsUsataXResi, formatted the same way as
		/// SetTotali.
		/// </summary>
		private void SetTotaliReso()
		{
			var tot = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXResi);
			if (tot == 1)
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documento");
			else
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documenti");
			TotaleImponibile = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXResi).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
			TotaleTotale = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXResi).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
		}

		/// <summary>
		/// Totals restricted to visible cells with IsUsataXContoVisione.
		/// </summary>
		private void SetTotaliContoVisione()
		{
			var tot = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione);
			if (tot == 1)
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documento");
			else
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documenti");
			TotaleImponibile = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
			TotaleTotale = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoVisione).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
		}

		/// <summary>
		/// Totals restricted to visible cells with IsUsataXContoRiparazione.
		/// </summary>
		private void SetTotaliContoRiparazione()
		{
			var tot = DocumentiDDTCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione);
			if (tot == 1)
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documento");
			else
				TotaleDocumenti = tot.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiDDT.documenti");
			TotaleImponibile = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
			TotaleTotale = DocumentiDDTCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsUsataXContoRiparazione).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
		}

		private string _totaleDocumenti;

		private string _totaleImponibile;

		private string _totaleTotale;

		#endregion

		/// <summary>
		/// Clears the selection first so the selected cell's IsSelected flag is reset. It then sets
		/// every command to null, which the ?.Execute calls in search and clear skip, and empties
		/// and drops both lists.
		/// </summary>
		public void Dispose()
		{
			ItemSelezionato = null;

			ShowListaConsegnato = null;
			ShowListaReso = null;
			ShowListaContoVisione = null;
			ShowListaContoRiparazione = null;
			ShowListaDDT = null;
			Search = null;
			Clear = null;

			OrdinamentoCliente = null;
			OrdinamentoDataDocumento = null;
			OrdinamentoCausale = null;
			OrdinamentoAnno = null;
			OrdinamentoNumero = null;
			OrdinamentoImponibile = null;
			OrdinamentoTotale = null;
			OrdinamentoNumeroDocumentoEsterno = null;

			// The lists are emptied before the references are set to null, so the cells are also
			// removed from the bound collection. After this point the null guards in the two Clear
			// helpers prevent exceptions.
			if (DocumentiDDTCompleteCollection != null)
			{
				ClearDocumentiDDTCompleteCollection();
				DocumentiDDTCompleteCollection = null;
			}

			if (ListaDocumentiDDT != null)
			{
				ClearListaDocumentiDDT();
				ListaDocumentiDDT = null;
			}
		}

		private void ClearDocumentiDDTCompleteCollection()
		{
			if (DocumentiDDTCompleteCollection != null)
			{
				DocumentiDDTCompleteCollection.Clear();
			}
		}

		private void ClearListaDocumentiDDT()
		{
			if (ListaDocumentiDDT != null)
			{
				ListaDocumentiDDT.Clear();
			}
		}
	}
}
