/*
 * Shows one row per agent with that agent's document counts, for the modes selected by the six
 * IsGestione flags set at construction. SetParametriFiltro stores the query filters.
 * LoadDocumentiPerAgente then runs GestioneDocumento.GetInfoDocumenti and wraps each result in a
 * cell view model for the active mode, kept in AgentiCompleteCollection. ListaDocumentiPerAgente
 * is the bound subset of that collection: on iOS it holds every visible row at once, and elsewhere
 * it grows 30 rows at a time through NextPageCommand. Text search, the 23 sort commands and
 * select-all all act on the visibility flags and order of AgentiCompleteCollection and then
 * rebuild ListaDocumentiPerAgente from it, while SetTotali sums the visible rows into formatted
 * totals.
 */
using CarouselView.FormsPlugin.Abstractions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.GestioneDocumenti.Documenti.DDT;
using BraneLio.Forms.GestioneDocumenti.Documenti.Fatture;
using BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.ResiInoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.Tutti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti
{
	/// <summary>
	/// Rows live in two layers. AgentiCompleteCollection owns every cell from the last load,
	/// including rows hidden by the text filter. ListaDocumentiPerAgente holds only what the list
	/// control shows. Every rebuild copies from the first layer into the second, never the other
	/// way. Dispose empties and releases every list, including the ones the caller handed in, and
	/// leaves both row collections null.
	/// </summary>
	public class ListaAgentiViewModel : ViewModelBase, System.IDisposable
	{
		/// <summary>
		/// Agents passed to the constructor and forwarded unchanged to every query. Dispose empties
		/// this caller-supplied list in place.
		/// </summary>
		private List<Agente> _agentiSelezionati;
		/// <summary>
		/// Passed through to GetInfoDocumenti on every load. Like the agent list, Dispose clears it
		/// in place.
		/// </summary>
		private List<TestataOrdine> _testateAperte;
		/// <summary>
		/// Backing field for the single highlighted row. The ItemSelezionato setter keeps it in
		/// step with the cells through ResetSelezione and SetSelezione.
		/// </summary>
		private CellSoggettoBaseViewModel _itemSelezionato;
		/// <summary>
		/// Zero-based number of the last page appended to ListaDocumentiPerAgente on non-iOS
		/// platforms. Every reload, search and reorder resets it to 0.
		/// </summary>
		private int _page;
		private StatePanel _statoPannello;
		private bool _isActiveSelectedAll;
		/// <summary>
		/// The fields from here down to _articoliCoinvolti are written only by SetParametriFiltro
		/// and read only by LoadDocumentiPerAgente, so a filter change takes effect on the next
		/// load, not at once.
		/// </summary>
		private List<CoppiaStringhe> _clientiCoinvolti;
		private string _codiceNazione;
		private string _codiceRegione;
		private string _codiceProvincia;
		private string _codiceZona;
		private string _codiceCategoriaStatistica;
		private string _codiceCategoriaAttivita;
		private string _causaleDocumento;
		private int _numeroDocumento;
		/// <summary>
		/// In the IsGestioneNonInoltrati mode the two registration dates are left out of the query.
		/// The two expiry dates are passed in every mode.
		/// </summary>
		private System.DateTime? _dataInizioRegistrazione;
		private System.DateTime? _dataFineRegistrazione;
		private System.DateTime? _dataInizioScadenza;
		private System.DateTime? _dataFineScadenza;
		private List<string> _articoliCoinvolti;
		private bool _isVisibileFiltro;
		private string _textFilter;
		/// <summary>
		/// Sort state. The absolute value, from 1 to 23, picks the column, and the sign gives the
		/// direction: positive for ascending, negative for descending, matching
		/// _isOrdinamentoCrescente.
		/// </summary>
		private int _tipoOrdinamento;
		private bool _isOrdinamentoCrescente;
		/// <summary>
		/// Display strings produced by SetTotali. Only the group that matches the active mode is
		/// refreshed, and the others keep their last value, which is null until first set.
		/// </summary>
		private string _totaleAgenti;
		private string _totaleDocProvvisori;
		private string _totaleDocInAnomalia;
		private string _totaleDocInErrore;
		private string _totaleDocDefinitivi;
		private string _totaleDocNonInoltrati;
		private string _totaleDocInAccettazione;
		private string _totaleDocDaEvadere;
		private string _totaleDocEvasi;
		private string _totaleDocInoltrati;
		private string _totaleDocConsegnati;
		private string _totaleDocResi;
		private string _totaleDocCVisione;
		private string _totaleDocCRiparazione;
		private string _totaleDDT;
		private string _totaleFattureAccompagnatorieXAgente;
		private string _totaleFattureDifferiteXAgente;
		private string _totaleScontriniXAgente;
		private string _totaleFatture;
		private string _totaleResiInAccettazione;
		private string _totaleResiDaEvadere;
		private string _totaleResiEvasi;
		private string _totaleResiInoltrati;
		/// <summary>
		/// Indica se nella lista dei documenti per singolo agente dovrà essere mostrata la sezione relativa ai documenti evasi
		/// </summary>
		public bool IsVisibileDocumentiEvasi { get; set; } = GestioneParametri.IsAbilitataVisualizzazioneDocumentiChiusi(Ambiente.ambienteCorrente);
		/// <summary>
		/// Every OrderBy method reassigns this property to a newly sorted list, so a reference
		/// taken before a sort no longer reflects the shown order.
		/// </summary>
		public List<CellSoggettoBaseViewModel> AgentiCompleteCollection { get; set; } = new List<CellSoggettoBaseViewModel>();
		/// <summary>
		/// Bound list. It starts empty. Non-iOS paths fill it with Add, while iOS paths replace it
		/// whole through the property setter.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<CellSoggettoBaseViewModel> _listaDocumentiPerAgente = new System.Collections.ObjectModel.ObservableCollection<CellSoggettoBaseViewModel>();
		/// <summary>
		/// Rows per page on non-iOS. The same value also sets the look-ahead threshold in NextPage.
		/// </summary>
		private readonly int _pageSize = 30;
		/// <summary>
		/// Only stores state and builds commands; nothing is queried until LoadDocumentiPerAgente
		/// runs. The six flags are not checked against each other here. GetCellaAgente, SetTotali
		/// and SetSelezionatiTutti each take the first true flag in their own fixed order and throw
		/// NotImplementedException if none is set.
		/// </summary>
		public ListaAgentiViewModel(List<Agente> agentiSelezionati, List<TestataOrdine> testateAperte, bool isNonInoltrati, bool isInoltrati, bool isDDT, bool isFatture, bool isTutti, bool isResiInoltrati)
		{
			_agentiSelezionati = agentiSelezionati;
			_testateAperte = testateAperte;
			IsGestioneNonInoltrati = isNonInoltrati;
			IsGestioneInoltrati = isInoltrati;
			IsGestioneDDT = isDDT;
			IsGestioneFatture = isFatture;
			IsGestioneTutti = isTutti;
			IsGestioneResiInoltrati = isResiInoltrati;
			// Each sort command is bound to the OrderBy method that carries the same column
			// number, listed below at the command properties.
			Search = new Command(SearchFilter);
			Clear = new Command(ClearFilter);
			OrdinamentoAgente = new Command(OrderByDescizioneAgente);
			OrdinamentoProvvisorio = new Command(OrderByProvvisori);
			OrdinamentoInAnomalia = new Command(OrderByInAnomalia);
			OrdinamentoInErrore = new Command(OrderByInErrore);
			OrdinamentoDefinitivo = new Command(OrderByDefinitivi);
			OrdinamentoInAccettazione = new Command(OrderByInAccettazione);
			OrdinamentoDaEvadere = new Command(OrderByDaEvadere);
			OrdinamentoEvasi = new Command(OrderByEvasi);
			OrdinamentoConsegnato = new Command(OrderByConsegnati);
			OrdinamentoResi = new Command(OrderByResi);
			OrdinamentoCVisione = new Command(OrderByContoVisione);
			OrdinamentoCRiparazione = new Command(OrderByContoRiparazione);
			OrdinamentoFattAccompagnatorie = new Command(OrderByFattureAccompagnatorie);
			OrdinamentoFattDifferite = new Command(OrderByFattureDifferite);
			OrdinamentoScontrini = new Command(OrderByScontrini);
			OrdinamentoNonInoltrati = new Command(OrderByNonInoltrati);
			OrdinamentoInoltrati = new Command(OrderByInoltrati);
			OrdinamentoDDT = new Command(OrderByDDT);
			OrdinamentoFatture = new Command(OrderByFatture);
			OrdinamentoResiInAccettazione = new Command(OrderByResiInAccettazione);
			OrdinamentoResiDaEvadere = new Command(OrderByResiDaEvadere);
			OrdinamentoResiEvasi = new Command(OrderByResiEvasi);
			OrdinamentoResiInoltrati = new Command(OrderByResiInoltrati);
			// The paging command is created only off iOS. On iOS it stays null and the whole
			// filtered list is bound at once instead.
			if (Device.RuntimePlatform != Device.iOS)
			{
				NextPageCommand = new Command<CellSoggettoBaseViewModel>(NextPage);
			}
		}
		/// <summary>
		/// Fixed after construction. Together these flags pick the query scope, the cell type and
		/// which totals are computed.
		/// </summary>
		public bool IsGestioneNonInoltrati { get; private set; }
		public bool IsGestioneInoltrati { get; private set; }
		public bool IsGestioneDDT { get; private set; }
		public bool IsGestioneFatture { get; private set; }
		public bool IsGestioneTutti { get; private set; }
		public bool IsGestioneResiInoltrati { get; private set; }

		/// <summary>
		/// The setter replaces the whole collection and raises a change so the list control rebinds
		/// to the new instance.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<CellSoggettoBaseViewModel> ListaDocumentiPerAgente
		{
			get { return _listaDocumentiPerAgente; }
			set
			{
				_listaDocumentiPerAgente = value;
				RaisePropertyChanged("ListaDocumentiPerAgente");
			}
		}
		public CellSoggettoBaseViewModel ItemSelezionato
		{
			get { return _itemSelezionato; }
			set
			{
				// The equality guard also breaks re-entry: the IsActiveSelectedAll setter writes
				// null here, and that write does nothing while no row is selected.
				if (_itemSelezionato != value)
				{
					// Picking a row while select-all is active first turns select-all off. That
					// resets the marks on every visible row before the new row is marked.
					if (_itemSelezionato == null && IsActiveSelectedAll)
					{
						IsActiveSelectedAll = false;
					}
					// The old row is unmarked before the field changes. The new row is marked only
					// after the change notification has gone out.
					_itemSelezionato?.ResetSelezione();
					_itemSelezionato = value;
					RaisePropertyChanged("ItemSelezionato");
					_itemSelezionato?.SetSelezione();
				}
			}
		}
		/// <summary>
		/// Called by the view with a cell. NextPage uses that cell's position to decide when to
		/// append the next page.
		/// </summary>
		public Command<CellSoggettoBaseViewModel> NextPageCommand { get; set; }
		/// <summary>
		/// Drives the loading, empty and content panel. Every rebuild sets Caricamento first and
		/// ends with Visualizzazione or NessunElemento.
		/// </summary>
		public StatePanel StatoPannello
		{
			get { return _statoPannello; }
			set
			{
				_statoPannello = value;
				RaisePropertyChanged("StatoPannello");
			}
		}
		/// <summary>
		/// Full reload. It resets selection, paging and the search text, queries with the stored
		/// filters, orders rows by agent description ascending and shows the first page. Because it
		/// is async void, callers cannot await its completion.
		/// </summary>
		public async void LoadDocumentiPerAgente()
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			IsActiveSelectedAll = false;
			// Clearing the search text keeps the box in step with the fresh cells, which have not
			// been through SearchFilter.
			TextFilter = string.Empty;
			// Both collections are emptied in place before the delay, so the view shows an empty
			// list while loading.
			ClearAgentiCompleteCollection();
			ClearListaDocumentiPerAgente();
			// Yields for 150 ms so the popup and the Caricamento state can be drawn before the
			// synchronous query below runs on this thread.
			await Task.Delay(150);
			// IsGestioneTutti widens the query to the first four document groups. The
			// forwarded-returns mode reuses the forwarded scope and also passes its own flag as
			// the last argument.
			bool isGestioneNonInoltrato = IsGestioneNonInoltrati || IsGestioneTutti;
			bool isGestioneInoltrato = IsGestioneInoltrati || IsGestioneTutti || IsGestioneResiInoltrati;
			bool isGestioneDDT = IsGestioneDDT || IsGestioneTutti;
			bool isGestioneFatture = IsGestioneFatture || IsGestioneTutti;
			// Only IsGestioneNonInoltrati drops the registration range. IsGestioneTutti still
			// passes the stored dates, even though it includes non-forwarded documents.
			DateTime? dataInizioRegistrazione = !IsGestioneNonInoltrati ? _dataInizioRegistrazione : null;
			DateTime? dataFineRegistrazione = !IsGestioneNonInoltrati ? _dataFineRegistrazione : null;
			// Results are ordered by agent description here. That is why TipoOrdinamento is set to
			// 1 ascending right after: the sort state must match the order actually shown.
			List<InfoDocumentiXSoggetto> listaInfoDocumentiXAgente = GestioneDocumento.GetInfoDocumenti(Ambiente.ambienteCorrente, _agentiSelezionati, _clientiCoinvolti, _causaleDocumento, 0, _numeroDocumento, _codiceNazione, _codiceRegione, _codiceProvincia, _codiceZona, _codiceCategoriaStatistica, _codiceCategoriaAttivita, true, false, string.Empty, dataInizioRegistrazione, dataFineRegistrazione, string.Empty, _dataInizioScadenza, _dataFineScadenza, _articoliCoinvolti, isGestioneNonInoltrato, isGestioneInoltrato, isGestioneDDT, isGestioneFatture, _testateAperte, null, IsGestioneResiInoltrati).OrderBy(i => i.SoggettoCorrente.Descrizione).ToList();
			TipoOrdinamento = 1;
			IsOrdinamentoCrescente = true;
			// Each query result becomes one cell. GetCellaAgente also wires that cell's
			// quantity-button event back to ItemSelezionato.
			listaInfoDocumentiXAgente.ForEach((i) => AgentiCompleteCollection.Add(GetCellaAgente(i)));
			if (Device.RuntimePlatform == Device.iOS)
			{
				// iOS gets a new collection holding every row, so there is no paging there.
				ListaDocumentiPerAgente = new ObservableCollection<CellSoggettoBaseViewModel>(AgentiCompleteCollection);
			}
			else
			{
				// Only the first 30 rows are added now, and NextPage appends the rest as rows are
				// reached. Example: 75 agents show 30 rows, then 60, then 75.
				AgentiCompleteCollection.Take(_pageSize).ForEach((i) => ListaDocumentiPerAgente.Add(i));
			}
			// Totals are computed over all visible rows, not just the loaded page.
			SetTotali();
			PopUpManager.ClosePopUpCaricamento();
			// An empty result both shows the empty panel and raises an alert popup.
			StatoPannello = AgentiCompleteCollection.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
			if (!AgentiCompleteCollection.Any())
			{
				PopUpManager.OpenAlertPopUp("Attenzione!", "La ricerca effettuata non ha prodotto risultati.", "Ok", 400, 250);
			}
		}
		/// <summary>
		/// Creates the cell type for the active mode. Flags are checked in the order
		/// IsGestioneNonInoltrati, Inoltrati, DDT, Fatture, Tutti, ResiInoltrati, so the first true
		/// flag wins. With no flag set it throws.
		/// </summary>
		private CellSoggettoBaseViewModel GetCellaAgente(InfoDocumentiXSoggetto infoDocumenti)
		{
			CellSoggettoBaseViewModel cellaSoggetto = null;
			if (IsGestioneNonInoltrati)
			{
				cellaSoggetto = new NonInoltrati.CellSoggettoNonInoltratiViewModel(infoDocumenti, false);
			}
			else if (IsGestioneInoltrati)
			{
				cellaSoggetto = new Inoltrati.CellSoggettoInoltratiViewModel(infoDocumenti, false);
			}
			else if (IsGestioneDDT)
			{
				cellaSoggetto = new DDT.CellSoggettoDDTViewModel(infoDocumenti, false);
			}
			else if (IsGestioneFatture)
			{
				cellaSoggetto = new Fatture.CellSoggettoFattureViewModel(infoDocumenti, false);
			}
			else if (IsGestioneTutti)
			{
				cellaSoggetto = new Tutti.CellSoggettoTuttiViewModel(infoDocumenti, false);
			}
			else if (IsGestioneResiInoltrati)
			{
				cellaSoggetto = new ResiInoltrati.CellSoggettoResiInoltratiViewModel(infoDocumenti, false);
			}
			else
			{
				throw new System.NotImplementedException();
			}
			// The handler captures this cell. A click on an unselected row selects it. A click on
			// the row already selected re-raises ItemSelezionato so bound views react again,
			// because the setter ignores a write of the same value.
			cellaSoggetto.ButtonQuantitaClicked += (s, e) =>
			{
				if (ItemSelezionato != cellaSoggetto)
				{
					ItemSelezionato = cellaSoggetto;
				}
				else
				{
					RaisePropertyChanged("ItemSelezionato");
				}
			};
			return cellaSoggetto;
		}
		/// <summary>
		/// Appends the next page when the given cell sits five rows before the end of the loaded
		/// pages. Example: with _page 0 the trigger index is (0+1)*30-5 = 25; reaching it sets
		/// _page to 1 and adds visible rows 30 to 59, and the next trigger is index 55. Any other
		/// index does nothing, including -1 for a cell not in the list.
		/// </summary>
		private async void NextPage(CellSoggettoBaseViewModel cellaListaStatoCliente)
		{
			if (ListaDocumentiPerAgente.IndexOf(cellaListaStatoCliente) == (((_page + 1) * _pageSize) - 5))
			{
				// _page must be bumped before the Skip below, because the skip is computed from
				// the new page number.
				_page++;
				await Task.Delay(150);
				// Paging counts only visible rows. This matches how SearchFilter and
				// OrderListaByParametro fill the first page, so no row is skipped or repeated.
				AgentiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach((i) => ListaDocumentiPerAgente.Add(i));
			}
		}
		public bool IsActiveSelectedAll
		{
			get { return _isActiveSelectedAll; }
			set
			{
				// Only a real change does work, so writing the same value again does not re-mark
				// every row.
				if (_isActiveSelectedAll != value)
				{
					_isActiveSelectedAll = value;
					RaisePropertyChanged("IsActiveSelectedAll");
					RaisePropertyChanged("LabelSelectedAll");
					// Single selection and select-all exclude each other. The highlighted row is
					// released before rows are marked or reset.
					ItemSelezionato = null;
					if (_isActiveSelectedAll)
					{
						SetSelezionatiTutti();
					}
					else
					{
						// Only visible rows are reset. This mirrors SetSelezionatiTutti, which
						// marks only visible rows.
						AgentiCompleteCollection.Where(i => i.IsVisible).ForEach((i) => i.ResetSelezione());
					}
				}
			}
		}
		/// <summary>
		/// Recomputed on each read. The IsActiveSelectedAll setter raises its change, so the button
		/// text flips with the state.
		/// </summary>
		public string LabelSelectedAll
		{
			get
			{
				return IsActiveSelectedAll ? TranslateHelper.GetLabel("ListaDocumentiAgenti.DeselezionaTutti") : TranslateHelper.GetLabel("ListaDocumentiAgenti.SelezionaTutti");
			}
		}

		/// <summary>
		/// Marks every visible row as selected for one document type. In a single-type mode the
		/// type follows the flag. In IsGestioneTutti the first type present among visible rows
		/// wins, in the order non-forwarded, forwarded, DDT, invoices. Example: in IsGestioneTutti,
		/// if no visible row has NrDocNonInoltrati above 0 but one has NrDocInoltrati 3, every
		/// visible row gets Inoltrato.
		/// </summary>
		private void SetSelezionatiTutti()
		{
			FunctionDocumentiBaseViewModel.TipologiaDocumento tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Empty;
			if (IsGestioneNonInoltrati || (IsGestioneTutti && AgentiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocNonInoltrati > 0)))
			{
				tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato;
			}
			else if (IsGestioneInoltrati || (IsGestioneTutti && AgentiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocInoltrati > 0)))
			{
				tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Inoltrato;
			}
			else if (IsGestioneDDT || (IsGestioneTutti && AgentiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDDT > 0)))
			{
				tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.DDT;
			}
			else if (IsGestioneFatture || (IsGestioneTutti && AgentiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrFatture > 0)))
			{
				tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Fattura;
			}
			else if (IsGestioneResiInoltrati)
			{
				tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoInoltrato;
			}
			else if (IsGestioneTutti)
			{
				// No visible row has documents of any type, so there is nothing to mark.
				return;
			}
			else
			{
				throw new System.NotImplementedException();
			}
			// The chosen type is set on every visible row, including rows that have no document of
			// that type.
			AgentiCompleteCollection.Where(i => i.IsVisible).ForEach((i) =>
			{
				i.IsSelectedAll = true;
				i.TipologiaDocumento = tipologia;
			});
		}

		/// <summary>
		/// Stores the filters for the next LoadDocumentiPerAgente; nothing is reloaded here. The
		/// instance takes over the two lists: the previously stored client and article lists are
		/// emptied in place before being replaced, and Dispose empties the current ones, so callers
		/// must not rely on their contents afterwards.
		/// </summary>
		public void SetParametriFiltro(List<CoppiaStringhe> clientiCoinvolti, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string causaleDocumento, int numeroDocumento, DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione, DateTime? dataInizioScadenza, DateTime? dataFineScadenza, List<string> articoliCoinvolti)
		{
			Clear_clientiCoinvolti();
			_clientiCoinvolti = clientiCoinvolti;
			_codiceNazione = codiceNazione;
			_codiceRegione = codiceRegione;
			_codiceProvincia = codiceProvincia;
			_codiceZona = codiceZona;
			_codiceCategoriaStatistica = codiceCategoriaStatistica;
			_codiceCategoriaAttivita = codiceCategoriaAttivita;
			_causaleDocumento = causaleDocumento;
			_numeroDocumento = numeroDocumento;
			_dataInizioRegistrazione = dataInizioRegistrazione;
			_dataFineRegistrazione = dataFineRegistrazione;
			_dataInizioScadenza = dataInizioScadenza;
			_dataFineScadenza = dataFineScadenza;
			Clear_articoliCoinvolti();
			_articoliCoinvolti = articoliCoinvolti;
		}

		/// <summary>
		/// Applies the current TextFilter to the loaded rows without querying again.
		/// </summary>
		public Command Search { get; set; }

		/// <summary>
		/// Empties TextFilter and reruns the search with no text.
		/// </summary>
		public Command Clear { get; set; }
		public bool IsVisibileFiltro
		{
			get { return _isVisibileFiltro; }
			set
			{
				_isVisibileFiltro = value;
				RaisePropertyChanged("IsVisibileFiltro");
			}
		}
		/// <summary>
		/// Setting the text does not filter anything by itself. Only the Search and Clear commands
		/// apply it.
		/// </summary>
		public string TextFilter
		{
			get { return _textFilter; }
			set
			{
				_textFilter = value;
				RaisePropertyChanged("TextFilter");
			}
		}
		/// <summary>
		/// Recomputes IsVisible on every loaded row and rebuilds the shown list. It keeps the
		/// current sort order and does not query again. A row stays visible only if every token
		/// from the split text occurs in its code or its description, after the returned regex
		/// strips characters and the text is upper-cased. Example: with tokens A and B, a row whose
		/// code contains A and whose description contains B stays visible; one matching only A is
		/// hidden.
		/// </summary>
		private async void SearchFilter()
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			// Select-all is turned off before filtering, so it resets the rows that are visible
			// now. Doing it after the filter would miss rows that are about to be hidden.
			IsActiveSelectedAll = false;
			ClearListaDocumentiPerAgente();
			await Task.Delay(150);
			string[] filtri = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
			foreach (CellSoggettoBaseViewModel cellListaAgenti in AgentiCompleteCollection)
			{
				// Visibility is reset to true before the tokens are applied, so an earlier search
				// never narrows this one. If the split yields no tokens, the row stays visible.
				cellListaAgenti.IsVisible = true;
				filtri.ForEach(i => cellListaAgenti.IsVisible &= rex.Replace(cellListaAgenti.InfoDocumentiPerSoggetto.SoggettoCorrente.Codice, "").ToUpper().Contains(i) ||
																rex.Replace(cellListaAgenti.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione, "").ToUpper().Contains(i));
			}
			if (Device.RuntimePlatform == Device.iOS)
			{
				// On iOS the shown list becomes every visible row at once. Elsewhere only the
				// first page is added.
				ListaDocumentiPerAgente = new ObservableCollection<CellSoggettoBaseViewModel>(AgentiCompleteCollection.Where(i => i.IsVisible).ToList());
			}
			else
			{
				AgentiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach((i) => ListaDocumentiPerAgente.Add(i));
			}
			// Totals follow the filter and are recomputed over the visible rows only.
			SetTotali();
			PopUpManager.ClosePopUpCaricamento();
			StatoPannello = AgentiCompleteCollection.Any(i => i.IsVisible) ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
		}
		private void ClearFilter()
		{
			TextFilter = string.Empty;
			// Runs synchronously up to the await inside SearchFilter, then returns before the list
			// is rebuilt.
			SearchFilter();
		}
		/// <summary>
		/// Encoded as described at _tipoOrdinamento. LoadDocumentiPerAgente and the OrderBy methods
		/// are the only writers.
		/// </summary>
		public int TipoOrdinamento
		{
			get { return _tipoOrdinamento; }
			set
			{
				_tipoOrdinamento = value;
				RaisePropertyChanged("TipoOrdinamento");
			}
		}
		/// <summary>
		/// Stays in step with the sign of TipoOrdinamento. The direction carries over between
		/// columns, so a newly chosen column is sorted in the direction last used.
		/// </summary>
		public bool IsOrdinamentoCrescente
		{
			get { return _isOrdinamentoCrescente; }
			set
			{
				_isOrdinamentoCrescente = value;
				RaisePropertyChanged("IsOrdinamentoCrescente");
			}
		}
		/// <summary>
		/// Sort commands for columns 1 to 23. Several pairs sort by the same count: 6 and 20 by
		/// NrDocInAccettazione, 7 and 21 by NrDocDaEvadere, 8 and 22 by NrDocEvasi, 17 and 23 by
		/// NrDocInoltrati.
		/// </summary>
		public Command OrdinamentoAgente { get; private set; }
		public Command OrdinamentoProvvisorio { get; private set; }
		public Command OrdinamentoInAnomalia { get; private set; }
		public Command OrdinamentoInErrore { get; private set; }
		public Command OrdinamentoDefinitivo { get; private set; }
		public Command OrdinamentoNonInoltrati { get; private set; }
		public Command OrdinamentoInAccettazione { get; private set; }
		public Command OrdinamentoDaEvadere { get; private set; }
		public Command OrdinamentoEvasi { get; private set; }
		public Command OrdinamentoInoltrati { get; private set; }
		public Command OrdinamentoConsegnato { get; private set; }
		public Command OrdinamentoResi { get; private set; }
		public Command OrdinamentoCVisione { get; private set; }
		public Command OrdinamentoCRiparazione { get; private set; }
		public Command OrdinamentoDDT { get; private set; }
		public Command OrdinamentoFattAccompagnatorie { get; private set; }
		public Command OrdinamentoFattDifferite { get; private set; }
		public Command OrdinamentoScontrini { get; private set; }
		public Command OrdinamentoFatture { get; private set; }
		public Command OrdinamentoResiInAccettazione { get; private set; }
		public Command OrdinamentoResiDaEvadere { get; private set; }
		public Command OrdinamentoResiEvasi { get; private set; }
		public Command OrdinamentoResiInoltrati { get; private set; }
		/// <summary>
		/// Column 1, by agent description; every OrderBy method below follows the same pattern. A
		/// second click on the same column flips both the sign and the direction, and a click on
		/// another column takes that column's number with the current direction. Example: from 1
		/// ascending, column 2 gives 2 ascending, clicking it again gives -2 descending, then
		/// column 5 gives -5 descending.
		/// </summary>
		private void OrderByDescizioneAgente()
		{
			if (System.Math.Abs(TipoOrdinamento) == 1)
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
				// LINQ OrderBy is stable, so rows with equal keys keep their previous relative
				// order. The new list replaces the old reference.
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione).ToList();
				// OrderListaByParametro is async void and is not awaited, so this method returns
				// before the shown list is refilled.
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 2, by NrDocInCarrello, the count summed into TotaleDocProvvisori.
		/// </summary>
		private void OrderByProvvisori()
		{
			if (System.Math.Abs(TipoOrdinamento) == 2)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 3, by NrDocInAnomalia, matching TotaleDocInAnomalia.
		/// </summary>
		private void OrderByInAnomalia()
		{
			if (System.Math.Abs(TipoOrdinamento) == 3)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 4, by NrDocInErrore, matching TotaleDocInErrore.
		/// </summary>
		private void OrderByInErrore()
		{
			if (System.Math.Abs(TipoOrdinamento) == 4)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 5, by NrDocDaInviare, the count summed into TotaleDocDefinitivi.
		/// </summary>
		private void OrderByDefinitivi()
		{
			if (System.Math.Abs(TipoOrdinamento) == 5)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 6, by NrDocInAccettazione. Column 20 sorts by the same key.
		/// </summary>
		private void OrderByInAccettazione()
		{
			if (System.Math.Abs(TipoOrdinamento) == 6)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 7, by NrDocDaEvadere. Column 21 sorts by the same key.
		/// </summary>
		private void OrderByDaEvadere()
		{
			if (System.Math.Abs(TipoOrdinamento) == 7)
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
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 8, by NrDocEvasi. Column 22 sorts by the same key.
		/// </summary>
		private void OrderByEvasi()
		{
			if (System.Math.Abs(TipoOrdinamento) == 8)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 9, by NrDDTConsegnati, matching TotaleDocConsegnati.
		/// </summary>
		private void OrderByConsegnati()
		{
			if (System.Math.Abs(TipoOrdinamento) == 9)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 10, by NrDDTResi, matching TotaleDocResi.
		/// </summary>
		private void OrderByResi()
		{
			if (System.Math.Abs(TipoOrdinamento) == 10)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 11, by NrDDTContoVisione, matching TotaleDocCVisione.
		/// </summary>
		private void OrderByContoVisione()
		{
			if (System.Math.Abs(TipoOrdinamento) == 11)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 11 : -11;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 12, by NrDDTContoRiparazione, matching TotaleDocCRiparazione.
		/// </summary>
		private void OrderByContoRiparazione()
		{
			if (System.Math.Abs(TipoOrdinamento) == 12)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 12 : -12;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 13, by NrFattureAccompagnatorie.
		/// </summary>
		private void OrderByFattureAccompagnatorie()
		{
			if (System.Math.Abs(TipoOrdinamento) == 13)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 13 : -13;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 14, by NrFattureDifferite.
		/// </summary>
		private void OrderByFattureDifferite()
		{
			if (System.Math.Abs(TipoOrdinamento) == 14)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 14 : -14;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 15, by NrFattureScontrini, the count summed into TotaleScontriniXAgente.
		/// </summary>
		private void OrderByScontrini()
		{
			if (System.Math.Abs(TipoOrdinamento) == 15)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 15 : -15;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 16, by NrDocNonInoltrati.
		/// </summary>
		private void OrderByNonInoltrati()
		{
			if (System.Math.Abs(TipoOrdinamento) == 16)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 16 : -16;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 17, by NrDocInoltrati. Column 23 sorts by the same key.
		/// </summary>
		private void OrderByInoltrati()
		{
			if (System.Math.Abs(TipoOrdinamento) == 17)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 17 : -17;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 18, by NrDDT.
		/// </summary>
		private void OrderByDDT()
		{
			if (System.Math.Abs(TipoOrdinamento) == 18)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 18 : -18;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDT).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDT).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 19, by NrFatture.
		/// </summary>
		private void OrderByFatture()
		{
			if (System.Math.Abs(TipoOrdinamento) == 19)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 19 : -19;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFatture).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFatture).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 20 uses the same key as column 6. Its separate number lets the two headers keep
		/// their own sort state.
		/// </summary>
		private void OrderByResiInAccettazione()
		{
			if (System.Math.Abs(TipoOrdinamento) == 20)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 20 : -20;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 21 uses the same key as column 7.
		/// </summary>
		private void OrderByResiDaEvadere()
		{
			if (System.Math.Abs(TipoOrdinamento) == 21)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 21 : -21;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 22 uses the same key as column 8.
		/// </summary>
		private void OrderByResiEvasi()
		{
			if (System.Math.Abs(TipoOrdinamento) == 22)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 22 : -22;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Column 23 uses the same key as column 17.
		/// </summary>
		private void OrderByResiInoltrati()
		{
			if (System.Math.Abs(TipoOrdinamento) == 23)
			{
				TipoOrdinamento *= -1;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = IsOrdinamentoCrescente ? 23 : -23;
			}
			if (IsOrdinamentoCrescente)
			{
				AgentiCompleteCollection = AgentiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();
				OrderListaByParametro();
				return;
			}
			AgentiCompleteCollection = AgentiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();
			OrderListaByParametro();
		}
		/// <summary>
		/// Rebuilds the shown list from the already sorted AgentiCompleteCollection, keeping the
		/// visibility flags and therefore the text filter. It leaves select-all marks and totals
		/// alone, since a reorder changes neither the set of rows nor the sums.
		/// </summary>
		private async void OrderListaByParametro()
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			ClearListaDocumentiPerAgente();
			// Same 150 ms yield as in the reload, so the loading state can be drawn before the
			// list is refilled.
			await Task.Delay(150);
			if (Device.RuntimePlatform == Device.iOS)
			{
				// On iOS every visible row is bound in the new order. Elsewhere only the first
				// page is added and NextPage continues from page 0.
				ListaDocumentiPerAgente = new ObservableCollection<CellSoggettoBaseViewModel>(AgentiCompleteCollection.Where(i => i.IsVisible).ToList());
			}
			else
			{
				AgentiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach((i) => ListaDocumentiPerAgente.Add(i));
			}
			PopUpManager.ClosePopUpCaricamento();
			StatoPannello = AgentiCompleteCollection.Any(i => i.IsVisible) ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
		}
		public string TotaleAgenti
		{
			get { return _totaleAgenti; }
			set
			{
				_totaleAgenti = value;
				RaisePropertyChanged("TotaleAgenti");
			}
		}
		public string TotaleDocProvvisori
		{
			get { return _totaleDocProvvisori; }
			set
			{
				_totaleDocProvvisori = value;
				RaisePropertyChanged("TotaleDocProvvisori");
			}
		}
		public string TotaleDocInAnomalia
		{
			get { return _totaleDocInAnomalia; }
			set
			{
				_totaleDocInAnomalia = value;
				RaisePropertyChanged("TotaleDocInAnomalia");
			}
		}
		public string TotaleDocInErrore
		{
			get { return _totaleDocInErrore; }
			set
			{
				_totaleDocInErrore = value;
				RaisePropertyChanged("TotaleDocInErrore");
			}
		}
		public string TotaleDocDefinitivi
		{
			get { return _totaleDocDefinitivi; }
			set
			{
				_totaleDocDefinitivi = value;
				RaisePropertyChanged("TotaleDocDefinitivi");
			}
		}
		public string TotaleDocNonInoltrati
		{
			get { return _totaleDocNonInoltrati; }
			set
			{
				_totaleDocNonInoltrati = value;
				RaisePropertyChanged("TotaleDocNonInoltrati");
			}
		}
		public string TotaleDocInAccettazione
		{
			get { return _totaleDocInAccettazione; }
			set
			{
				_totaleDocInAccettazione = value;
				RaisePropertyChanged("TotaleDocInAccettazione");
			}
		}
		public string TotaleDocDaEvadere
		{
			get { return _totaleDocDaEvadere; }
			set
			{
				_totaleDocDaEvadere = value;
				RaisePropertyChanged("TotaleDocDaEvadere");
			}
		}
		public string TotaleDocEvasi
		{
			get { return _totaleDocEvasi; }
			set
			{
				_totaleDocEvasi = value;
				RaisePropertyChanged("TotaleDocEvasi");
			}
		}
		public string TotaleDocInoltrati
		{
			get { return _totaleDocInoltrati; }
			set
			{
				_totaleDocInoltrati = value;
				RaisePropertyChanged("TotaleDocInoltrati");
			}
		}
		public string TotaleDocConsegnati
		{
			get { return _totaleDocConsegnati; }
			set
			{
				_totaleDocConsegnati = value;
				RaisePropertyChanged("TotaleDocConsegnati");
			}
		}
		public string TotaleDocResi
		{
			get { return _totaleDocResi; }
			set
			{
				_totaleDocResi = value;
				RaisePropertyChanged("TotaleDocResi");
			}
		}
		public string TotaleDocCVisione
		{
			get { return _totaleDocCVisione; }
			set
			{
				_totaleDocCVisione = value;
				RaisePropertyChanged("TotaleDocCVisione");
			}
		}
		public string TotaleDocCRiparazione
		{
			get { return _totaleDocCRiparazione; }
			set
			{
				_totaleDocCRiparazione = value;
				RaisePropertyChanged("TotaleDocCRiparazione");
			}
		}
		public string TotaleDDT
		{
			get { return _totaleDDT; }
			set
			{
				_totaleDDT = value;
				RaisePropertyChanged("TotaleDDT");
			}
		}
		public string TotaleFattureAccompagnatorieXAgente
		{
			get { return _totaleFattureAccompagnatorieXAgente; }
			set
			{
				_totaleFattureAccompagnatorieXAgente = value;
				RaisePropertyChanged("TotaleFattureAccompagnatorieXAgente");
			}
		}
		public string TotaleFattureDifferiteXAgente
		{
			get { return _totaleFattureDifferiteXAgente; }
			set
			{
				_totaleFattureDifferiteXAgente = value;
				RaisePropertyChanged("TotaleFattureDifferiteXAgente");
			}
		}
		public string TotaleScontriniXAgente
		{
			get { return _totaleScontriniXAgente; }
			set
			{
				_totaleScontriniXAgente = value;
				RaisePropertyChanged("TotaleScontriniXAgente");
			}
		}
		public string TotaleFatture
		{
			get { return _totaleFatture; }
			set
			{
				_totaleFatture = value;
				RaisePropertyChanged("TotaleFatture");
			}
		}
		public string TotaleResiInAccettazione
		{
			get { return _totaleResiInAccettazione; }
			set
			{
				_totaleResiInAccettazione = value;
				RaisePropertyChanged("TotaleResiInAccettazione");
			}
		}
		public string TotaleResiDaEvadere
		{
			get { return _totaleResiDaEvadere; }
			set
			{
				_totaleResiDaEvadere = value;
				RaisePropertyChanged("TotaleResiDaEvadere");
			}
		}
		public string TotaleResiEvasi
		{
			get { return _totaleResiEvasi; }
			set
			{
				_totaleResiEvasi = value;
				RaisePropertyChanged("TotaleResiEvasi");
			}
		}
		public string TotaleResiInoltrati
		{
			get { return _totaleResiInoltrati; }
			set
			{
				_totaleResiInoltrati = value;
				RaisePropertyChanged("TotaleResiInoltrati");
			}
		}
		/// <summary>
		/// Recomputes the visible row count and the sums for the active mode. Each number uses the
		/// "#,0" format: a whole number with the current culture's group separators, so 1234
		/// becomes "1,234" under an English culture. Flags are checked in the same order as
		/// GetCellaAgente, and the method throws if none is set.
		/// </summary>
		private void SetTotali()
		{
			// Despite its name, this variable counts visible agent rows. Exactly one row takes the
			// singular label; zero or more take the plural.
			int nrDocument = AgentiCompleteCollection.Count(i => i.IsVisible);
			if (nrDocument == 1)
			{
				TotaleAgenti = $"1 {TranslateHelper.GetLabel("ListaDocumentiAgenti.agente")}";
			}
			else
			{
				TotaleAgenti = $"{nrDocument.ToString("#,0")} {TranslateHelper.GetLabel("ListaDocumentiAgenti.agenti")}";
			}
			if (IsGestioneNonInoltrati)
			{
				// Provvisori are summed from NrDocInCarrello and Definitivi from NrDocDaInviare,
				// the same keys as sort columns 2 and 5.
				TotaleDocProvvisori = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToString("#,0");
				TotaleDocInAnomalia = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToString("#,0");
				TotaleDocInErrore = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToString("#,0");
				TotaleDocDefinitivi = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToString("#,0");
				TotaleDocNonInoltrati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToString("#,0");
			}
			else if (IsGestioneInoltrati)
			{
				TotaleDocInAccettazione = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToString("#,0");
				TotaleDocDaEvadere = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToString("#,0");
				TotaleDocEvasi = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToString("#,0");
				TotaleDocInoltrati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
			}
			else if (IsGestioneDDT)
			{
				TotaleDocConsegnati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToString("#,0");
				TotaleDocResi = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToString("#,0");
				TotaleDocCVisione = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToString("#,0");
				TotaleDocCRiparazione = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToString("#,0");
				TotaleDDT = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDT).ToString("#,0");
			}
			else if (IsGestioneFatture)
			{
				TotaleFattureAccompagnatorieXAgente = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToString("#,0");
				TotaleFattureDifferiteXAgente = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToString("#,0");
				TotaleScontriniXAgente = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToString("#,0");
				TotaleFatture = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFatture).ToString("#,0");
			}
			else if (IsGestioneTutti)
			{
				// IsGestioneTutti shows only the four group totals, not the per-status ones.
				TotaleDocNonInoltrati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToString("#,0");
				TotaleDocInoltrati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
				TotaleDDT = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDT).ToString("#,0");
				TotaleFatture = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFatture).ToString("#,0");
			}
			else if (IsGestioneResiInoltrati)
			{
				// Returns reuse the count fields of the forwarded mode but write them to the Resi
				// totals, matching sort columns 20 to 23.
				TotaleResiInAccettazione = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToString("#,0");
				TotaleResiDaEvadere = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToString("#,0");
				TotaleResiEvasi = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToString("#,0");
				TotaleResiInoltrati = AgentiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
			}
			else
			{
				throw new System.NotImplementedException();
			}
		}
		/// <summary>
		/// Commands become null, stored filters and caller-supplied lists are emptied in place, and
		/// both row collections are cleared and set to null. After this, LoadDocumentiPerAgente
		/// cannot run again, because it adds to AgentiCompleteCollection.
		/// </summary>
		public void Dispose()
		{
			// Clearing the selection first lets the highlighted cell reset its selection state
			// before the collections are released.
			ItemSelezionato = null;
			NextPageCommand = null;
			OrdinamentoAgente = null;
			OrdinamentoProvvisorio = null;
			OrdinamentoInAnomalia = null;
			OrdinamentoInErrore = null;
			OrdinamentoDefinitivo = null;
			OrdinamentoNonInoltrati = null;
			OrdinamentoInAccettazione = null;
			OrdinamentoDaEvadere = null;
			OrdinamentoEvasi = null;
			OrdinamentoInoltrati = null;
			OrdinamentoConsegnato = null;
			OrdinamentoResi = null;
			OrdinamentoCVisione = null;
			OrdinamentoCRiparazione = null;
			OrdinamentoDDT = null;
			OrdinamentoFattAccompagnatorie = null;
			OrdinamentoFattDifferite = null;
			OrdinamentoScontrini = null;
			OrdinamentoFatture = null;
			OrdinamentoResiInAccettazione = null;
			OrdinamentoResiDaEvadere = null;
			OrdinamentoResiEvasi = null;
			OrdinamentoResiInoltrati = null;
			Search = null;
			Clear = null;
			_dataInizioRegistrazione = null;
			_dataFineRegistrazione = null;
			_dataInizioScadenza = null;
			_dataFineScadenza = null;
			Clear_clientiCoinvolti();
			Clear_articoliCoinvolti();
			if (_agentiSelezionati != null)
			{
				_agentiSelezionati.Clear();
				_agentiSelezionati = null;
			}
			if (_testateAperte != null)
			{
				_testateAperte.Clear();
				_testateAperte = null;
			}
			if (AgentiCompleteCollection != null)
			{
				// Cleared before being nulled, so the cells are also removed from the list object
				// itself, not just dropped by reference.
				ClearAgentiCompleteCollection();
				AgentiCompleteCollection = null;
			}
			if (ListaDocumentiPerAgente != null)
			{
				ClearListaDocumentiPerAgente();
				// This write goes through the property setter, so bound views are notified of the
				// null collection.
				ListaDocumentiPerAgente = null;
			}
		}
		/// <summary>
		/// Empties the list object itself, not just the reference, so the caller's list is emptied
		/// too. The null check covers the first SetParametriFiltro call and a repeated Dispose.
		/// </summary>
		private void Clear_clientiCoinvolti()
		{
			if (_clientiCoinvolti != null)
			{
				_clientiCoinvolti.Clear();
				_clientiCoinvolti = null;
			}
		}
		/// <summary>
		/// Same in-place emptying as the client list, applied to the article codes.
		/// </summary>
		private void Clear_articoliCoinvolti()
		{
			if (_articoliCoinvolti != null)
			{
				_articoliCoinvolti.Clear();
				_articoliCoinvolti = null;
			}
		}
		/// <summary>
		/// Guarded against null because Dispose sets the collection to null. Clearing in place
		/// keeps the same list instance during a reload.
		/// </summary>
		private void ClearAgentiCompleteCollection()
		{
			if (AgentiCompleteCollection != null)
			{
				AgentiCompleteCollection.Clear();
			}
		}
		/// <summary>
		/// Clearing in place makes the bound ObservableCollection raise a reset notification
		/// instead of being replaced. The null guard covers calls after Dispose.
		/// </summary>
		private void ClearListaDocumentiPerAgente()
		{
			if (ListaDocumentiPerAgente != null)
			{
				ListaDocumentiPerAgente.Clear();
			}
		}
	}
}
