/*
 * Shows the article rows of one forwarded order as a list that the user can filter, sort and page
 * through, with totals for the rows that are visible. LoadArticoli fills
 * ArticoliInoltratiCompleteCollection with one cell per row. Filtering only flips each cell's
 * IsVisible flag, and sorting reorders that same list. ListaArticoliInoltrati is the bound list
 * and is always rebuilt from the complete one. On iOS it receives every visible cell at once. On
 * other platforms it grows 30 cells at a time through NextPageCommand, so _page must be reset to 0
 * whenever the bound list is cleared.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
	/// <summary>
	/// The bound list holds visible cells from the complete collection, in the same order. Cells
	/// are shared between the two lists, not copied, so a change to a cell shows in both.
	/// </summary>
	public class ListaArticoliInoltratiViewModel : ViewModelBase, IDisposable
	{
		/// <summary>
		/// Holds every row loaded by LoadArticoli in the current sort order, including rows the
		/// text filter has hidden. Each sort method replaces it with a new sorted list.
		/// </summary>
		public List<CellArticoloInoltratiViewModel> ArticoliInoltratiCompleteCollection = new List<CellArticoloInoltratiViewModel>();

		/// <summary>
		/// Set to true just before a selection is restored after a sort. No code in this class sets
		/// it back to false.
		/// </summary>
		public bool IsRefreshing = false;

		private CellArticoloInoltratiViewModel _itemSelezionato = null;

		/// <summary>
		/// Zero-based index of the last page added to the bound list on non-iOS platforms. Page n
		/// covers visible cells n*30 to n*30+29.
		/// </summary>
		private int _page = 0;

		/// <summary>
		/// Keeps the tipoValore passed to LoadArticoli (1 to 5 select a quantity column, any other
		/// value keeps all rows).
		/// </summary>
		public int RiferimentoTipoValore = 0;

		/// <summary>
		/// Keeps the order's PkDocDefinitivo key from the last LoadArticoli call.
		/// </summary>
		public ChiaveDocumento RiferimentoDocumentoSelezionato = null;

		private StatePanel _statoPannello = StatePanel.NessunElemento;

		private bool _isVisibileFiltro = false;

		private string _textFilter = string.Empty;

		/// <summary>
		/// Page size for incremental loading. NextPage also uses it to find the trigger index, five
		/// cells before the end of the loaded pages.
		/// </summary>
		private readonly int _pageSize = 30;

		/// <summary>
		/// The absolute value names the sort column (1 description, 2 row id, 3 unit, 4 net price,
		/// 5 ordered, 6 settled, 7 delivered, 8 residual, 9 available). The sign is negative for
		/// descending order.
		/// </summary>
		private int _tipoOrdinamento = 0;

		private bool _isOrdinamentoCrescente = true;

		private string _totaleArticoli = string.Empty;

		private string _totaleOrdinato = string.Empty;

		private string _totaleSaldato = string.Empty;

		private string _totaleConsegnato = string.Empty;

		private string _totaleResiduo = string.Empty;

		private string _totaleEvadibile = string.Empty;

		private ObservableCollection<CellArticoloInoltratiViewModel> _listaArticoliInoltrati = new ObservableCollection<CellArticoloInoltratiViewModel>();

		/// <summary>
		/// Passed to every cell created by GetCellaArticolo.
		/// </summary>
		public bool IsSaldatoVisibile { get; private set; }

		/// <summary>
		/// The setter raises a change notification because the iOS paths and Dispose replace the
		/// whole instance rather than editing it.
		/// </summary>
		public ObservableCollection<CellArticoloInoltratiViewModel> ListaArticoliInoltrati
		{
			get => _listaArticoliInoltrati;
			set
			{
				_listaArticoliInoltrati = value;
				RaisePropertyChanged("ListaArticoliInoltrati");
			}
		}

		/// <summary>
		/// Raises a notification only when a different reference is assigned. Setting the same cell
		/// again does nothing.
		/// </summary>
		public CellArticoloInoltratiViewModel ItemSelezionato
		{
			get => _itemSelezionato;
			set
			{
				if (_itemSelezionato != value)
				{
					_itemSelezionato = value;
					RaisePropertyChanged("ItemSelezionato");
				}
			}
		}

		/// <summary>
		/// Stays null on iOS, where the whole visible list is shown at once and no paging happens.
		/// </summary>
		public Command<CellArticoloInoltratiViewModel> NextPageCommand { get; private set; }

		/// <summary>
		/// Every rebuild sets this to Caricamento first, then to Visualizzazione or NessunElemento
		/// depending on whether any visible cell remains.
		/// </summary>
		public StatePanel StatoPannello
		{
			get => _statoPannello;
			set
			{
				_statoPannello = value;
				RaisePropertyChanged("StatoPannello");
			}
		}

		/// <summary>
		/// Creates the commands for filtering, clearing and the nine sort columns. The flag is
		/// stored before any cell is built.
		/// </summary>
		public ListaArticoliInoltratiViewModel(bool isSaldatoVisibile)
		{
			IsSaldatoVisibile = isSaldatoVisibile;
			Search = new Command(SearchFilter);
			Clear = new Command(ClearFilter);
			OrdinamentoArticolo = new Command(OrderByDescrizioneArticolo);
			OrdinamentoRiga = new Command(OrderByIdRiga);
			OrdinamentoUM = new Command(OrderByUnitaMisura);
			OrdinamentoNetto = new Command(OrderByNetto);
			OrdinamentoOrdinato = new Command(OrderByOrdinato);
			OrdinamentoSaldato = new Command(OrderBySaldato);
			OrdinamentoConsegnato = new Command(OrderByConsegnato);
			OrdinamentoResiduo = new Command(OrderByResiduo);
			OrdinamentoEvadibile = new Command(OrderByEvadibile);
			// Only non-iOS platforms page the list, so only they get a next-page command.
			if (Device.RuntimePlatform != "iOS")
			{
				NextPageCommand = new Command<CellArticoloInoltratiViewModel>(NextPage);
			}
		}

		/// <summary>
		/// Resets the paging, selection, filter and both lists, then loads the rows synchronously
		/// and builds the cells. As an async void method, any exception it throws goes to the
		/// synchronization context and not to the caller.
		/// </summary>
		public async void LoadArticoli(TestataOrdine testataOrdine, int tipoValore)
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			TextFilter = string.Empty;
			ClearArticoliInoltratiCompleteCollection();
			ClearListaArticoliInoltrati();
			// Yields for 150 ms after the loading state is set and the lists are cleared, before
			// the synchronous load runs on the same context.
			await Task.Delay(150);
			RiferimentoTipoValore = tipoValore;
			RiferimentoDocumentoSelezionato = testataOrdine.PkDocDefinitivo;
			// Codes of the visible points of sale, passed to GetRighe to scope the loaded rows.
			List<string> codPvCompList = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente).Select((CoppiaValori i) => i.Codice).ToList();
			List<RigaOrdine> righeTotali = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, 0, IsEvitaPopolamentoSottoEntita: false, codPvCompList, false, 0, Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS, null, null);
			// Keeps only rows whose chosen quantity, read at index 0, is above zero. For example,
			// tipoValore 4 keeps a row with residual 3 and drops one with residual 0. Values
			// outside 1 to 5 keep every row.
			switch (tipoValore)
			{
				case 1:
					righeTotali = (from i in righeTotali
								   where i.Valore[0] > 0m
								   select i).ToList();
					break;
				case 2:
					righeTotali = (from i in righeTotali
								   where i.ValoreQuantitaSaldata[0] > 0m
								   select i).ToList();
					break;
				case 3:
					righeTotali = (from i in righeTotali
								   where i.ValoreQuantitaBollettata[0] > 0m
								   select i).ToList();
					break;
				case 4:
					righeTotali = (from i in righeTotali
								   where i.ValoreQuantitaResidua[0] > 0m
								   select i).ToList();
					break;
				case 5:
					righeTotali = (from i in righeTotali
								   where i.ValoreQuantitaEvadibile[0] > 0m
								   select i).ToList();
					break;
			}
			// The initial order is by row id ascending. This matches TipoOrdinamento = 2 and
			// IsOrdinamentoCrescente = true, set next, so the first tap on the row column flips to
			// descending.
			righeTotali = (from i in righeTotali
						   orderby i.IdRiga
						   select i).ToList();
			TipoOrdinamento = 2;
			IsOrdinamentoCrescente = true;
			righeTotali.ForEach(delegate (RigaOrdine i)
			{
				ArticoliInoltratiCompleteCollection.Add(GetCellaArticolo(i, testataOrdine, IsSaldatoVisibile));
			});
			// iOS shows every cell. Other platforms add only the first 30 cells, and NextPage adds
			// the rest.
			if (Device.RuntimePlatform == "iOS")
			{
				ListaArticoliInoltrati = new ObservableCollection<CellArticoloInoltratiViewModel>(ArticoliInoltratiCompleteCollection);
			}
			else
			{
				ArticoliInoltratiCompleteCollection.Take(_pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				{
					ListaArticoliInoltrati.Add(i);
				});
			}
			// All cells are visible at this point, so the totals cover every loaded row.
			SetTotali();
			StatoPannello = ((ArticoliInoltratiCompleteCollection.Count > 0) ? StatePanel.Visualizzazione : StatePanel.NessunElemento);
			PopUpManager.ClosePopUpCaricamento();
		}

		/// <summary>
		/// Builds one cell for a row and wires its two commands. For articles managed by size or
		/// colour, it first loads their per-size or per-colour sub-rows, but only when pricing by
		/// single size or colour is enabled.
		/// </summary>
		private CellArticoloInoltratiViewModel GetCellaArticolo(RigaOrdine rigaOrdine, TestataOrdine testataOrdine, bool isSaldatoVisibile)
		{
			if ((rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) && Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
			{
				// With grouping enabled and an order not in the InAttesaEvadibilita phase,
				// sub-rows are fetched grouped by the article's internal code and net display
				// price. Otherwise they are fetched for this row's IdRiga.
				if (Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && testataOrdine.FaseOrdineInoltrato != FaseTestataOrdine.InAttesaEvadibilita)
				{
					rigaOrdine.listaRigheTagliaColore = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, 0, IsEvitaPopolamentoSottoEntita: false, null, false, 0, IsRaggruppaVirtualmenteRigheTagliaColore: true, rigaOrdine.art.CodiceInterno, rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
				}
				else
				{
					rigaOrdine.listaRigheTagliaColore = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, 0, IsEvitaPopolamentoSottoEntita: false, null, true, rigaOrdine.IdRiga, true);
				}
			}
			CellArticoloInoltratiViewModel cellArticolo = new CellArticoloInoltratiViewModel(rigaOrdine, IsSaldatoVisibile);
			// Both commands first select their own cell, so the tapped row is highlighted while
			// its popup is open.
			cellArticolo.ShowImgArticolo = new Command(delegate ()
			{
				ItemSelezionato = cellArticolo;
				PopUpManager.OpenFileMultimedialePopUp(cellArticolo.RigaOrdine.art, 700, 500);
			});
			cellArticolo.PrezzoNettoClicked = new Command(delegate ()
			{
				ItemSelezionato = cellArticolo;
				DettaglioPrezzaturaPopUpViewModel dettaglioPrezzaturaPopUpViewModel = new DettaglioPrezzaturaPopUpViewModel(cellArticolo.RigaOrdine, 700, 300);
				PopUpManager.OpenPopUp(dettaglioPrezzaturaPopUpViewModel);
				// The close command is assigned after the popup is opened, on the same view model
				// instance that the popup received.
				dettaglioPrezzaturaPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
			});
			return cellArticolo;
		}

		/// <summary>
		/// Called by the list as cells appear and adds the next page once the user nears the end.
		/// With _page 0, reaching index 25 sets _page to 1 and adds visible cells 30 to 59. The
		/// next trigger is then index 55.
		/// </summary>
		private async void NextPage(CellArticoloInoltratiViewModel cellLista)
		{
			// The comparison uses exact equality, so only the cell at exactly that index triggers
			// loading. Reaching other indices adds nothing.
			if (ListaArticoliInoltrati.IndexOf(cellLista) == (_page + 1) * _pageSize - 5)
			{
				_page++;
				await Task.Delay(150);
				(from i in ArticoliInoltratiCompleteCollection
				 where i.IsVisible
				 select i).Skip(_page * _pageSize).Take(_pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				 {
					 ListaArticoliInoltrati.Add(i);
				 });
			}
		}

		/// <summary>
		/// Empties both lists and the filter without touching paging, totals or the panel state.
		/// </summary>
		public void ClearArticoli()
		{
			ItemSelezionato = null;
			TextFilter = string.Empty;
			ClearArticoliInoltratiCompleteCollection();
			ClearListaArticoliInoltrati();
		}

		/// <summary>
		/// Clears only the selection. The lists and filter are left as they are.
		/// </summary>
		public void ResetSelezionato()
		{
			ItemSelezionato = null;
		}

		public Command Search { get; private set; }

		public Command Clear { get; private set; }

		public bool IsVisibileFiltro
		{
			get => _isVisibileFiltro;
			set
			{
				_isVisibileFiltro = value;
				RaisePropertyChanged("IsVisibileFiltro");
			}
		}

		public string TextFilter
		{
			get => _textFilter;
			set
			{
				_textFilter = value;
				RaisePropertyChanged("TextFilter");
			}
		}

		/// <summary>
		/// Applies TextFilter by marking matching cells visible and rebuilding the bound list from
		/// page 0. The totals then reflect only the matches.
		/// </summary>
		private async void SearchFilter()
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			ClearListaArticoliInoltrati();
			await Task.Delay(150);
			// Splits the filter text into tokens and returns a regex whose matches are removed
			// from the code and description before comparison.
			string[] searchSplit = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
			// Every cell is made visible again before matching, so each search starts from the
			// full list and not from the previous result.
			ArticoliInoltratiCompleteCollection.ForEach(delegate (CellArticoloInoltratiViewModel i)
			{
				i.IsVisible = true;
			});
			foreach (CellArticoloInoltratiViewModel cellLista in ArticoliInoltratiCompleteCollection)
			{
				searchSplit.ForEach(delegate (string i)
				{
					// The &= makes every token required, though each token may match either the
					// code or the description. For example, tokens "AB" and "12" keep code "AB-12"
					// only if both appear after the regex removal and upper-casing. If the split
					// yields no tokens, every cell stays visible.
					cellLista.IsVisible &= (rex.Replace(cellLista.RigaOrdine.art.Codice, "").ToUpper().Contains(i) ||
					rex.Replace(cellLista.RigaOrdine.art.Descrizione, "").ToUpper().Contains(i));
				});
			}
			// As in LoadArticoli, iOS gets all visible cells and other platforms get the first
			// page. Here the page counts only visible cells.
			if (Device.RuntimePlatform == "iOS")
			{
				ListaArticoliInoltrati = new ObservableCollection<CellArticoloInoltratiViewModel>(from i in ArticoliInoltratiCompleteCollection
																								  where i.IsVisible
																								  select i);
			}
			else
			{
				(from i in ArticoliInoltratiCompleteCollection
				 where i.IsVisible
				 select i).Take(_pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				 {
					 ListaArticoliInoltrati.Add(i);
				 });
			}
			SetTotali();
			StatoPannello = ((ArticoliInoltratiCompleteCollection.Count((CellArticoloInoltratiViewModel i) => i.IsVisible) > 0) ? StatePanel.Visualizzazione : StatePanel.NessunElemento);
			PopUpManager.ClosePopUpCaricamento();
		}

		/// <summary>
		/// Makes every cell visible again and rebuilds the bound list from the first page. The
		/// current sort order of the complete collection is kept.
		/// </summary>
		private async void ClearFilter()
		{
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			TextFilter = string.Empty;
			ClearListaArticoliInoltrati();
			await Task.Delay(150);
			ArticoliInoltratiCompleteCollection.ForEach(delegate (CellArticoloInoltratiViewModel i)
			{
				i.IsVisible = true;
			});
			if (Device.RuntimePlatform == "iOS")
			{
				ListaArticoliInoltrati = new ObservableCollection<CellArticoloInoltratiViewModel>(ArticoliInoltratiCompleteCollection);
			}
			else
			{
				// No IsVisible check is needed here, because every cell was just made visible.
				ArticoliInoltratiCompleteCollection.Take(_pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				{
					ListaArticoliInoltrati.Add(i);
				});
			}
			SetTotali();
			StatoPannello = ((ArticoliInoltratiCompleteCollection.Count > 0) ? StatePanel.Visualizzazione : StatePanel.NessunElemento);
			PopUpManager.ClosePopUpCaricamento();
		}

		/// <summary>
		/// Read by the view to mark the active column and its direction, using the sign convention
		/// described on _tipoOrdinamento.
		/// </summary>
		public int TipoOrdinamento
		{
			get => _tipoOrdinamento;
			set
			{
				_tipoOrdinamento = value;
				RaisePropertyChanged("TipoOrdinamento");
			}
		}

		public bool IsOrdinamentoCrescente
		{
			get => _isOrdinamentoCrescente;
			set
			{
				_isOrdinamentoCrescente = value;
				RaisePropertyChanged("IsOrdinamentoCrescente");
			}
		}

		public Command OrdinamentoArticolo { get; set; }

		public Command OrdinamentoRiga { get; set; }

		public Command OrdinamentoUM { get; set; }

		public Command OrdinamentoNetto { get; set; }

		public Command OrdinamentoOrdinato { get; set; }

		public Command OrdinamentoSaldato { get; set; }

		public Command OrdinamentoConsegnato { get; set; }

		public Command OrdinamentoResiduo { get; set; }

		public Command OrdinamentoEvadibile { get; set; }

		/// <summary>
		/// Sorts by article description. Tapping the active column flips both the sign and the
		/// direction. Tapping another column keeps the current direction. From -4 (net,
		/// descending), this gives -1 (description, descending). Tapping again gives 1, ascending.
		/// </summary>
		private void OrderByDescrizioneArticolo()
		{
			if (Math.Abs(TipoOrdinamento) == 1)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 1 : (-1));
			}
			if (IsOrdinamentoCrescente)
			{
				// LINQ orderby is stable, so cells with equal keys keep their previous relative
				// order.
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.art.Descrizione
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.art.Descrizione descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by row id (column 2), with the same toggle rule as the description sort.
		/// </summary>
		private void OrderByIdRiga()
		{
			if (Math.Abs(TipoOrdinamento) == 2)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 2 : (-2));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.IdRiga
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.IdRiga descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the article's unit of measure (column 3).
		/// </summary>
		private void OrderByUnitaMisura()
		{
			if (Math.Abs(TipoOrdinamento) == 3)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 3 : (-3));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.art.UM
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.art.UM descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the net display price of the row's applied pricing (column 4).
		/// </summary>
		private void OrderByNetto()
		{
			if (Math.Abs(TipoOrdinamento) == 4)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 4 : (-4));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the cell's ordered value (column 5).
		/// </summary>
		private void OrderByOrdinato()
		{
			if (Math.Abs(TipoOrdinamento) == 5)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 5 : (-5));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreOrdinato
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreOrdinato descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the cell's settled value (column 6).
		/// </summary>
		private void OrderBySaldato()
		{
			if (Math.Abs(TipoOrdinamento) == 6)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 6 : (-6));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreSaldato
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreSaldato descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the cell's delivered value (column 7).
		/// </summary>
		private void OrderByConsegnato()
		{
			if (Math.Abs(TipoOrdinamento) == 7)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 7 : (-7));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreConsegnato
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreConsegnato descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the cell's residual value (column 8).
		/// </summary>
		private void OrderByResiduo()
		{
			if (Math.Abs(TipoOrdinamento) == 8)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 8 : (-8));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreResiduo
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreResiduo descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Sorts by the cell's available value (column 9).
		/// </summary>
		private void OrderByEvadibile()
		{
			if (Math.Abs(TipoOrdinamento) == 9)
			{
				TipoOrdinamento = -TipoOrdinamento;
				IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
			}
			else
			{
				TipoOrdinamento = (IsOrdinamentoCrescente ? 9 : (-9));
			}
			if (IsOrdinamentoCrescente)
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreEvadibile
													   select i).ToList();
				OrderListaByParametro();
			}
			else
			{
				ArticoliInoltratiCompleteCollection = (from i in ArticoliInoltratiCompleteCollection
													   orderby i.ValoreEvadibile descending
													   select i).ToList();
				OrderListaByParametro();
			}
		}

		/// <summary>
		/// Rebuilds the bound list after a sort and tries to keep the selection. It must run after
		/// the complete collection has been reordered. The totals are not recomputed, because
		/// sorting does not change which cells are visible.
		/// </summary>
		private async void OrderListaByParametro()
		{
			// The selection is remembered by IdRiga, with -1 meaning none. The cleared selection
			// is then looked up again by id in the rebuilt list.
			int codiceSelezionato = ItemSelezionato?.RigaOrdine.IdRiga ?? (-1);
			PopUpManager.OpenPopUpCaricamento("");
			StatoPannello = StatePanel.Caricamento;
			_page = 0;
			ItemSelezionato = null;
			ClearListaArticoliInoltrati();
			await Task.Delay(150);
			if (Device.RuntimePlatform == "iOS")
			{
				ListaArticoliInoltrati = new ObservableCollection<CellArticoloInoltratiViewModel>(from i in ArticoliInoltratiCompleteCollection
																								  where i.IsVisible
																								  select i);
				// If the selected row is now hidden by the filter, FirstOrDefault returns null and
				// the selection stays empty.
				if (codiceSelezionato != -1)
				{
					IsRefreshing = true;
					ItemSelezionato = ListaArticoliInoltrati.FirstOrDefault((CellArticoloInoltratiViewModel i) => i.RigaOrdine.IdRiga == codiceSelezionato);
				}
			}
			else if (codiceSelezionato != -1)
			{
				// The index is taken in the full sorted collection, hidden rows included. Enough
				// pages are then loaded so the row can be reselected. For an index of 65 with a
				// page size of 30, _page is 65 / 30 = 2, so the first 90 visible rows are
				// added.
				int indice = ArticoliInoltratiCompleteCollection.IndexOf(ArticoliInoltratiCompleteCollection.FirstOrDefault((CellArticoloInoltratiViewModel i) => i.RigaOrdine.IdRiga == codiceSelezionato));
				_page = indice / _pageSize;
				(from i in ArticoliInoltratiCompleteCollection
				 where i.IsVisible
				 select i).Take((_page + 1) * _pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				 {
					 ListaArticoliInoltrati.Add(i);
				 });
				// Set right before reselecting, on both this path and the iOS path.
				IsRefreshing = true;
				ItemSelezionato = ListaArticoliInoltrati.FirstOrDefault((CellArticoloInoltratiViewModel i) => i.RigaOrdine.IdRiga == codiceSelezionato);
			}
			else
			{
				(from i in ArticoliInoltratiCompleteCollection
				 where i.IsVisible
				 select i).Take(_pageSize).ForEach(delegate (CellArticoloInoltratiViewModel i)
				 {
					 ListaArticoliInoltrati.Add(i);
				 });
			}
			// Counts only visible cells, so a filter that hides every row shows the empty state
			// even when rows are loaded.
			StatoPannello = ((ArticoliInoltratiCompleteCollection.Count((CellArticoloInoltratiViewModel i) => i.IsVisible) > 0) ? StatePanel.Visualizzazione : StatePanel.NessunElemento);
			PopUpManager.ClosePopUpCaricamento();
		}

		public string TotaleArticoli
		{
			get => _totaleArticoli;
			set
			{
				_totaleArticoli = value;
				RaisePropertyChanged("TotaleArticoli");
			}
		}

		public string TotaleOrdinato
		{
			get => _totaleOrdinato;
			set
			{
				_totaleOrdinato = value;
				RaisePropertyChanged("TotaleOrdinato");
			}
		}

		public string TotaleSaldato
		{
			get => _totaleSaldato;
			set
			{
				_totaleSaldato = value;
				RaisePropertyChanged("TotaleSaldato");
			}
		}

		public string TotaleConsegnato
		{
			get => _totaleConsegnato;
			set
			{
				_totaleConsegnato = value;
				RaisePropertyChanged("TotaleConsegnato");
			}
		}

		public string TotaleResiduo
		{
			get => _totaleResiduo;
			set
			{
				_totaleResiduo = value;
				RaisePropertyChanged("TotaleResiduo");
			}
		}

		public string TotaleEvadibile
		{
			get => _totaleEvadibile;
			set
			{
				_totaleEvadibile = value;
				RaisePropertyChanged("TotaleEvadibile");
			}
		}

		/// <summary>
		/// Recomputes the six totals over visible cells only, so they follow the filter. Paging
		/// does not affect them. The counts and sums use culture-aware formatting with group
		/// separators.
		/// </summary>
		private void SetTotali()
		{
			int totaleArticoli = ArticoliInoltratiCompleteCollection.Count((CellArticoloInoltratiViewModel i) => i.IsVisible);
			if (totaleArticoli == 1)
			{
				// Picks the singular label only for exactly one article. A count of zero uses the
				// plural label.
				TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliInoltrati.articolo");
			}
			else
			{
				TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliInoltrati.articoli");
			}
			// Each sum is formatted with two decimals. For example, 1234.5 becomes 1,234.50 under
			// a culture that uses commas for groups.
			TotaleOrdinato = ArticoliInoltratiCompleteCollection.Where((CellArticoloInoltratiViewModel i) => i.IsVisible).Sum((CellArticoloInoltratiViewModel i) => i.ValoreOrdinato).ToString("##,0.00");
			TotaleSaldato = ArticoliInoltratiCompleteCollection.Where((CellArticoloInoltratiViewModel i) => i.IsVisible).Sum((CellArticoloInoltratiViewModel i) => i.ValoreSaldato).ToString("##,0.00");
			TotaleConsegnato = ArticoliInoltratiCompleteCollection.Where((CellArticoloInoltratiViewModel i) => i.IsVisible).Sum((CellArticoloInoltratiViewModel i) => i.ValoreConsegnato).ToString("##,0.00");
			TotaleResiduo = ArticoliInoltratiCompleteCollection.Where((CellArticoloInoltratiViewModel i) => i.IsVisible).Sum((CellArticoloInoltratiViewModel i) => i.ValoreResiduo).ToString("##,0.00");
			TotaleEvadibile = ArticoliInoltratiCompleteCollection.Where((CellArticoloInoltratiViewModel i) => i.IsVisible).Sum((CellArticoloInoltratiViewModel i) => i.ValoreEvadibile).ToString("##,0.00");
		}

		/// <summary>
		/// Drops the selection, the document key, every command and both lists. After this, the
		/// bound list property is null. Later calls to the clear helpers still return without
		/// error, but the load, filter and sort methods would fail on the null collections.
		/// </summary>
		public void Dispose()
		{
			ItemSelezionato = null;
			RiferimentoDocumentoSelezionato = null;
			NextPageCommand = null;
			Search = null;
			Clear = null;
			OrdinamentoArticolo = null;
			OrdinamentoRiga = null;
			OrdinamentoUM = null;
			OrdinamentoNetto = null;
			OrdinamentoOrdinato = null;
			OrdinamentoSaldato = null;
			OrdinamentoConsegnato = null;
			OrdinamentoResiduo = null;
			OrdinamentoEvadibile = null;
			// The complete collection is emptied before the reference is dropped. The cells are
			// shared with the bound list, which is cleared the same way below.
			if (ArticoliInoltratiCompleteCollection != null)
			{
				ClearArticoliInoltratiCompleteCollection();
				ArticoliInoltratiCompleteCollection = null;
			}
			if (ListaArticoliInoltrati != null)
			{
				ClearListaArticoliInoltrati();
				ListaArticoliInoltrati = null;
			}
		}

		/// <summary>
		/// Returns without action when the collection is null, which is the case after Dispose.
		/// </summary>
		private void ClearArticoliInoltratiCompleteCollection()
		{
			if (ArticoliInoltratiCompleteCollection != null)
			{
				ArticoliInoltratiCompleteCollection.Clear();
			}
		}

		/// <summary>
		/// Returns without action when the bound list is null. Clearing the bound list raises a
		/// single reset notification for any bound view.
		/// </summary>
		private void ClearListaArticoliInoltrati()
		{
			if (ListaArticoliInoltrati != null)
			{
				ListaArticoliInoltrati.Clear();
			}
		}
	}
}
