/*
 * Drives a documents screen built from four cascading tabs (agents, clients, documents, articles):
 * a selection in one tab rebuilds the labels, alerts and visibility of the tabs after it and feeds
 * the side link panels. The lists live in ListaDocumentiXAgente, ListaDocumentiXCliente and
 * GestioneTipoDocumento. This class never creates them, but reloads one when its tab is entered
 * and the upstream selection differs from the last load. Document actions arrive as
 * MessagingCenter messages whose names end with FunctionId. Most of them change records, then
 * return to the agent tab, clear its selection and rerun the filter search. Duplication and client
 * change instead walk a chain of popups: client search, destination, address block check, optional
 * reason choice and pricing choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.GestioneDocumenti.PannelloFiltro;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.GestioneDocumenti.Documenti
{
	/// <summary>
	/// Holds the tab flags, label texts and style keys the view binds to. The child lists and the
	/// filter panel have protected setters and are dereferenced here without null checks, so they
	/// must be assigned before any tab command, filter action or message handler runs.
	/// </summary>
	public class FunctionDocumentiBaseViewModel : FunctionViewModelBase, IDisposable
	{
		/// <summary>
		/// The five names on the last line are aliases of Empty with value 0. A comparison with
		/// Empty therefore also matches Nessuno, Nessuna, Vuoto, TuttiGliInoltrati and
		/// DocumentiInoltrati, and turning 0 into text may give any of those names.
		/// </summary>
		public enum TipologiaDocumento
		{
			Empty = 0,
			Provvisorio = 1,
			InAnomalia = 2,
			InErrore = 3,
			Definitivo = 4,
			NonInoltrato = 5,
			InAccettazione = 6,
			DaEvadere = 7,
			Evaso = 8,
			Inoltrato = 9,
			Consegnato = 10,
			Reso = 11,
			ContoVisione = 12,
			ContoRiparazione = 13,
			DDT = 14,
			Accompagnatoria = 15,
			Differita = 16,
			Scontrino = 17,
			Fattura = 18,
			ResoInAccettazione = 19,
			ResoDaEvadere = 20,
			ResoEvaso = 21,
			ResoInoltrato = 22,
			Nessuno = Empty, Nessuna = Empty, Vuoto = Empty, TuttiGliInoltrati = Empty, DocumentiInoltrati = Empty,
		}

		public bool IsGestioneNonInoltrati { get; protected set; }

		public bool IsGestioneInoltrati { get; protected set; }

		public bool IsGestioneDDT { get; protected set; }

		public bool IsGestioneFatture { get; protected set; }

		public bool IsGestioneTutti { get; protected set; }

		public bool IsGestioneResiInoltrati { get; protected set; }

		#region Costruttore e Gestione lista tab left

		/// <summary>
		/// Order matters here. The two open-document requests are subscribed and sent first, and
		/// the link panels are built before any SetRiferimento method can write to them. Only then
		/// is one leading tab switched on: multi-agent users start on agents with settings enabled,
		/// others on clients with settings disabled. Only the agent or client flag is set, and
		/// neither setter reads GestioneTipoDocumento, which is still null while this base
		/// constructor runs.
		/// </summary>
		public FunctionDocumentiBaseViewModel()
		{
			ClearDocumentiVuoti();
			LoadRiferimentiDocumentiAperti();

			// Agents read from cache once; they later limit the client search and the address
			// lookups in the duplicate and client-change flows.
			agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

			PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Agenti, NodoListaFieldGUI.TipoCategoria.DocumentiAperti, NodoListaFieldGUI.TipoCategoriaDocumenti.Tutti, false, FunctionId);
			PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Clienti, NodoListaFieldGUI.TipoCategoria.DocumentiAperti, NodoListaFieldGUI.TipoCategoriaDocumenti.Tutti, false, FunctionId);
			PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Articoli, NodoListaFieldGUI.TipoCategoria.DocumentiAperti, NodoListaFieldGUI.TipoCategoriaDocumenti.Tutti, false, FunctionId);

			_isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

			if (_isUtenteMultiAgente == true)
			{
				IsActiveTabAgente = true;
				IsVisibileTabAgente = true;
				IsEnabledImpostazioni = true;
			}
			else
			{
				IsActiveTabCliente = true;
				IsVisibileTabCliente = true;
				IsEnabledImpostazioni = false;
			}

			// Each command wraps a private handler of this class; all of them are set to null
			// again in Dispose.
			ShowListaAgenti = new Command(ShowTabAgenti);
			ShowListaClienti = new Command(ShowTabClienti);
			ShowListaDocumenti = new Command(ShowTabDocumenti);
			ShowListaArtcoli = new Command(ShowTabArtcoli);
			ResetSelezioneCommand = new Command(ResetSelezione);
			OpenFiltro = new Command(SetFiltroOnTabs);
			CollegamentiOpenCommand = new Command(ShowPanelCollegamenti);
			ImpostazioniOpenCommand = new Command(ShowPanelImpostazioni);
			ImpostazioniCommand = new Command(ShowFunctionSettings);
			ShowPDFCommand = new Command(ShowPdfDocumento);

			// Every message name ends with FunctionId, so with several documents functions open
			// only the instance with the matching id reacts. For example, if FunctionId formats as
			// 3, only "EliminaDocumenti3" reaches EliminaDocumenti here.
			MessagingCenter.Subscribe<string>(this, String.Format("CloseSettingsAndLinks{0}", FunctionId), (msg) => { CloseAllPanels(); });

			MessagingCenter.Subscribe<List<TestataOrdine>>(this, String.Format("SpostaInProvvisori{0}", FunctionId), (listaTestate) => { SpostaInProvvisori(listaTestate); });
			MessagingCenter.Subscribe<List<TestataOrdine>>(this, String.Format("SpostaInDefinitivi{0}", FunctionId), (listaTestate) => { SpostaInDefinitivi(listaTestate); });
			MessagingCenter.Subscribe<List<TestataOrdine>>(this, String.Format("InoltraDocumenti{0}", FunctionId), (listaTestate) => { InoltraDocumenti(listaTestate); });
			MessagingCenter.Subscribe<List<TestataOrdine>>(this, String.Format("EliminaDocumenti{0}", FunctionId), (listaTestate) => { EliminaDocumenti(listaTestate); });
			MessagingCenter.Subscribe<TestataOrdine>(this, String.Format("ModificaDocumentoNonInoltrato{0}", FunctionId), (testataOrdine) => { ModificaDocumentoSelezionato(testataOrdine); });
			MessagingCenter.Subscribe<TestataOrdine>(this, String.Format("DuplicaDocumento{0}", FunctionId), (testataOrdine) => { DuplicaDocumentoSelezionato(testataOrdine); });
			MessagingCenter.Subscribe<TestataOrdine>(this, String.Format("CambioCliente{0}", FunctionId), (testataOrdine) => { CambioClienteDocumento(testataOrdine); });
		}

		public Command ShowListaAgenti { get; set; }

		public Command ShowListaClienti { get; set; }

		public Command ShowListaDocumenti { get; set; }

		public Command ShowListaArtcoli { get; set; }

		public Command ResetSelezioneCommand { get; set; }

		public Command OpenFiltro { get; set; }

		#endregion

		#region ListaTabAgente ListaTabCliente

		private bool _isActiveTabAgente;

		/// <summary>
		/// Turning the agent or client tab on or off always hides the PDF bar. The reset icon is
		/// re-evaluated because its getter reads this flag.
		/// </summary>
		public bool IsActiveTabAgente
		{
			get { return this._isActiveTabAgente; }
			set
			{
				this._isActiveTabAgente = value;
				RaisePropertyChanged("IsActiveTabAgente");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");

				IsActivePdfBottomBar = false;
			}
		}

		private bool _isActiveTabCliente;

		public bool IsActiveTabCliente
		{
			get { return this._isActiveTabCliente; }
			set
			{
				this._isActiveTabCliente = value;
				RaisePropertyChanged("IsActiveTabCliente");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");

				IsActivePdfBottomBar = false;
			}
		}

		private bool _isActiveTabDocumento;

		/// <summary>
		/// Recomputes the PDF bar: it shows only with a selected document while the non-forwarded
		/// or forwarded list is active. GestioneTipoDocumento is read without a null check, so it
		/// must exist before this flag changes.
		/// </summary>
		public bool IsActiveTabDocumento
		{
			get { return this._isActiveTabDocumento; }
			set
			{
				this._isActiveTabDocumento = value;
				RaisePropertyChanged("IsActiveTabDocumento");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");

				IsActivePdfBottomBar = GestioneTipoDocumento.DocumentoSelezionato != null && (GestioneTipoDocumento.IsActiveDocumentiNonInoltrati || GestioneTipoDocumento.IsActiveDocumentiInoltrati);
			}
		}

		private bool _isActiveTabArticolo;

		/// <summary>
		/// Uses the same PDF bar rule as the documents tab, so the bar survives a move between
		/// documents and articles.
		/// </summary>
		public bool IsActiveTabArticolo
		{
			get { return this._isActiveTabArticolo; }
			set
			{
				this._isActiveTabArticolo = value;
				RaisePropertyChanged("IsActiveTabArticolo");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");

				IsActivePdfBottomBar = GestioneTipoDocumento.DocumentoSelezionato != null && (GestioneTipoDocumento.IsActiveDocumentiNonInoltrati || GestioneTipoDocumento.IsActiveDocumentiInoltrati);
			}
		}

		#endregion

		#region Iconi azione dell'intestazione

		/// <summary>
		/// Computed, not stored: the view sees a change only when a tab setter or a SetRiferimento
		/// method raises this name. True when the active tab holds something to clear; on agents
		/// and clients the select-all flag also counts.
		/// </summary>
		public bool IsIconaResetSelezioneVisibile
		{
			get
			{
				if (IsActiveTabAgente == true && ListaDocumentiXAgente != null && (ListaDocumentiXAgente.ItemSelezionato != null || ListaDocumentiXAgente.IsActiveSelectedAll == true))
					return true;

				if (IsActiveTabCliente == true && ListaDocumentiXCliente != null && (ListaDocumentiXCliente.ItemSelezionato != null || ListaDocumentiXCliente.IsActiveSelectedAll == true))
					return true;

				if (IsActiveTabDocumento == true && GestioneTipoDocumento != null && GestioneTipoDocumento.DocumentoSelezionato != null)
					return true;

				if (IsActiveTabArticolo == true && GestioneTipoDocumento != null && GestioneTipoDocumento.ArticoloSelezionato != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Does nothing if agents are already active, so the message handlers that call it get the
		/// tab switch only when another tab was showing. Links are enabled only with a concrete
		/// agent selected.
		/// </summary>
		private void ShowTabAgenti()
		{
			if (IsActiveTabAgente == false)
			{
				IsActiveTabAgente = true;
				IsActiveTabCliente = false;
				IsActiveTabDocumento = false;
				IsActiveTabArticolo = false;
				IsActiveCollegamenti = ListaDocumentiXAgente.ItemSelezionato != null;
			}
		}

		private void ShowTabClienti()
		{
			if (IsActiveTabCliente == false)
			{
				IsActiveTabAgente = false;
				IsActiveTabCliente = true;
				IsActiveTabDocumento = false;
				IsActiveTabArticolo = false;
				IsActiveCollegamenti = ListaDocumentiXCliente.ItemSelezionato != null;

				string codiceAgente = ListaDocumentiXAgente.ItemSelezionato?.InfoDocumentiPerSoggetto.SoggettoCorrente.CodiceInterno;
				// Picks the type to load: the selected agent row's type, else the first row's
				// type, else Empty. For example, with no selection and a first row of type
				// Provvisorio, clients load for Provvisorio; with an empty agent list they load
				// for Empty.
				var tipoDocumenti = ListaDocumentiXAgente.ItemSelezionato == null
					? (ListaDocumentiXAgente.ListaDocumentiPerAgente.FirstOrDefault() == null ? TipologiaDocumento.Empty : ListaDocumentiXAgente.ListaDocumentiPerAgente.FirstOrDefault().TipologiaDocumento)
					: ListaDocumentiXAgente.ItemSelezionato.TipologiaDocumento;

				// Only multi-agent users reload here, and only when the agent code or select-all
				// flag differs from what the client list last loaded. Single-agent users get their
				// client list from PannelloImpostazioni_Search.
				if (_isUtenteMultiAgente == true)
				{
					if (ListaDocumentiXCliente.IsSelectedAllAgenti != ListaDocumentiXAgente.IsActiveSelectedAll || ListaDocumentiXCliente.RiferimentoAgenteSelezionato != codiceAgente)
					{
						ListaDocumentiXCliente.LoadDocumentiPerCliente(codiceAgente, ListaDocumentiXAgente.IsActiveSelectedAll, tipoDocumenti);
						SetRiferimentoClienteSelezionato();
					}
				}
			}
		}

		private void ShowTabDocumenti()
		{
			if (IsActiveTabDocumento == false)
			{
				IsActiveTabAgente = false;
				IsActiveTabCliente = false;
				IsActiveTabDocumento = true;
				IsActiveTabArticolo = false;
				IsActiveCollegamenti = GestioneTipoDocumento.DocumentoSelezionato != null;

				string codiceAgente = ListaDocumentiXAgente.ItemSelezionato?.InfoDocumentiPerSoggetto.SoggettoCorrente.CodiceInterno;
				string codiceCliente = ListaDocumentiXCliente.ItemSelezionato?.InfoDocumentiPerSoggetto.SoggettoCorrente.CodiceInterno;
				// Picks the type the same way as ShowTabClienti, but from the client list: the
				// selected row's type, else the first row's type, else Empty.
				var tipoDocumenti = ListaDocumentiXCliente.ItemSelezionato == null
					? (ListaDocumentiXCliente.ListaDocumentiPerCliente.FirstOrDefault() == null ? TipologiaDocumento.Empty : ListaDocumentiXCliente.ListaDocumentiPerCliente.FirstOrDefault().TipologiaDocumento)
					: ListaDocumentiXCliente.ItemSelezionato.TipologiaDocumento;

				// Reloads when the type, the client code or the select-all flag differs from the
				// last load. Coming back with the same client and type skips LoadDocumenti, so the
				// current document selection and its labels stay.
				if (tipoDocumenti != GestioneTipoDocumento.RiferimentoTipologiaSelezionata ||
					codiceCliente != GestioneTipoDocumento.RiferimentoCodiceSelezionato ||
					GestioneTipoDocumento.IsSelectedAllClienti != ListaDocumentiXCliente.IsActiveSelectedAll)
				{
					GestioneTipoDocumento.LoadDocumenti(codiceAgente, codiceCliente, ListaDocumentiXCliente.IsActiveSelectedAll, tipoDocumenti);
					SetRiferimentoDocumentoSelezionato();
				}
			}
		}

		/// <summary>
		/// Unlike the other tabs, entering articles always reloads the document rows and refreshes
		/// the article labels, with no comparison against a previous load.
		/// </summary>
		private void ShowTabArtcoli()
		{
			if (IsActiveTabArticolo == false)
			{
				IsActiveTabAgente = false;
				IsActiveTabCliente = false;
				IsActiveTabDocumento = false;
				IsActiveTabArticolo = true;
				IsActiveCollegamenti = GestioneTipoDocumento.ArticoloSelezionato != null;

				GestioneTipoDocumento.LoadRigheDocumento();
				SetRiferimentoArticoloSelezionato();
			}
		}

		/// <summary>
		/// Clears only the active tab's selection. On documents, all five lists are reset and the
		/// null-conditional calls skip any list that does not exist. On articles, the article list
		/// command also runs after the resets.
		/// </summary>
		private void ResetSelezione()
		{
			if (IsActiveTabAgente == true)
			{
				ListaDocumentiXAgente.ItemSelezionato = null;
				ListaDocumentiXAgente.IsActiveSelectedAll = false;
			}
			else if (IsActiveTabCliente == true)
			{
				ListaDocumentiXCliente.ItemSelezionato = null;
				ListaDocumentiXCliente.IsActiveSelectedAll = false;
			}
			else if (IsActiveTabDocumento == true)
			{
				GestioneTipoDocumento.ListaDocumentiNonInoltrati?.ResetSelezionato();
				GestioneTipoDocumento.ListaDocumentiInoltrati?.ResetSelezionato();
				GestioneTipoDocumento.ListaDocumentiDDT?.ResetSelezionato();
				GestioneTipoDocumento.ListaDocumentiFatture?.ResetSelezionato();
				GestioneTipoDocumento.ListaDocumentiResiInoltrati?.ResetSelezionato();
			}
			else if (IsActiveTabArticolo == true)
			{
				GestioneTipoDocumento.ListaArticoliNonInoltrati?.ResetSelezionato();
				GestioneTipoDocumento.ListaArticoliInoltrati?.ResetSelezionato();
				GestioneTipoDocumento.ListaArticoliDDT?.ResetSelezionato();
				GestioneTipoDocumento.ListaArticoliFatture?.ResetSelezionato();
				GestioneTipoDocumento.ListaArticoliResiInoltrati?.ResetSelezionato();
				GestioneTipoDocumento.ShowListaArticoliCommand?.Execute(null);
			}
		}

		/// <summary>
		/// Toggles the filter of whichever tab is active. The agent and client lists flip their own
		/// flag; documents and articles delegate to GestioneTipoDocumento.
		/// </summary>
		private void SetFiltroOnTabs()
		{
			if (IsActiveTabAgente == true)
			{
				ListaDocumentiXAgente.IsVisibileFiltro = !ListaDocumentiXAgente.IsVisibileFiltro;
			}
			else if (IsActiveTabCliente == true)
			{
				ListaDocumentiXCliente.IsVisibileFiltro = !ListaDocumentiXCliente.IsVisibileFiltro;
			}
			else if (IsActiveTabDocumento == true)
			{
				GestioneTipoDocumento.ShowFiltroListaDocumenti();
			}
			else if (IsActiveTabArticolo == true)
			{
				GestioneTipoDocumento.ShowFiltroListaArticoli();
			}
		}

		#endregion

		#region Plungin Boottom Sheet Collegamenti / Impostazioni

		public Command CollegamentiOpenCommand { get; set; }

		public Command ImpostazioniOpenCommand { get; set; }

		public Command ImpostazioniCommand { get; private set; }

		public Command ShowPDFCommand { get; set; }

		#region CollegamentiAgente CollegamentiCliente CollegamentiDocumento

		public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }

		public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }

		private PannelloCollegamentiDocumentoViewModel _pannelloCollegamentiDocumento;

		/// <summary>
		/// Unlike the other three link panels, this one is not created in the constructor and
		/// raises change notification when replaced. The SetRiferimento methods write to it without
		/// null checks, so it must be assigned before they run.
		/// </summary>
		public PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento
		{
			get { return this._pannelloCollegamentiDocumento; }
			set
			{
				this._pannelloCollegamentiDocumento = value;
				this.RaisePropertyChanged("PannelloCollegamentiDocumento");
			}
		}

		public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get; private set; }

		#endregion

		public PannelloParametriFiltroViewModel PannelloParametriFiltro { get; protected set; }

		/// <summary>
		/// Written only in the constructor and raises no notification, so it keeps the multi-agent
		/// result taken at construction.
		/// </summary>
		public bool IsEnabledImpostazioni { get; private set; }

		#region Gestione lista PannelliLaterali

		private bool _isActiveCollegamenti;

		/// <summary>
		/// Set by tab switches and by every SetRiferimento method. It is true only when the current
		/// level has one concrete selection, and false for select-all or no selection.
		/// </summary>
		public bool IsActiveCollegamenti
		{
			get { return this._isActiveCollegamenti; }
			set
			{
				this._isActiveCollegamenti = value;
				this.RaisePropertyChanged("IsActiveCollegamenti");
			}
		}

		private bool _isActivePdfBottomBar;

		public bool IsActivePdfBottomBar
		{
			get { return this._isActivePdfBottomBar; }
			set
			{
				this._isActivePdfBottomBar = value;
				this.RaisePropertyChanged("IsActivePdfBottomBar");
			}
		}

		/// <summary>
		/// Starts true, so the settings panel is open on first display. The setter also raises
		/// LabelImpostazioni, because that label reads this flag.
		/// </summary>
		private bool _isVisibilePannelloImpostazioni = true;

		public bool IsVisibilePannelloImpostazioni
		{
			get { return this._isVisibilePannelloImpostazioni; }
			set
			{
				this._isVisibilePannelloImpostazioni = value;
				this.RaisePropertyChanged("IsVisibilePannelloImpostazioni");
				this.RaisePropertyChanged("LabelImpostazioni");
			}
		}

		private bool _isVisibilePannelloCollegamenti;

		public bool IsVisibilePannelloCollegamenti
		{
			get { return this._isVisibilePannelloCollegamenti; }
			set
			{
				this._isVisibilePannelloCollegamenti = value;
				this.RaisePropertyChanged("IsVisibilePannelloCollegamenti");
				this.RaisePropertyChanged("LabelCollegamenti");
			}
		}

		private bool _isVisibilePannelloCollegamentiAgente;

		/// <summary>
		/// The four per-tab link sub-panel flags raise notification only on a real change, unlike
		/// the other flags in this class.
		/// </summary>
		public bool IsVisibilePannelloCollegamentiAgente
		{
			get { return this._isVisibilePannelloCollegamentiAgente; }
			set
			{
				if (_isVisibilePannelloCollegamentiAgente != value)
				{
					this._isVisibilePannelloCollegamentiAgente = value;
					this.RaisePropertyChanged("IsVisibilePannelloCollegamentiAgente");
				}
			}
		}

		private bool _isVisibilePannelloCollegamentiCliente;

		public bool IsVisibilePannelloCollegamentiCliente
		{
			get { return this._isVisibilePannelloCollegamentiCliente; }
			set
			{
				if (_isVisibilePannelloCollegamentiCliente != value)
				{
					this._isVisibilePannelloCollegamentiCliente = value;
					this.RaisePropertyChanged("IsVisibilePannelloCollegamentiCliente");
				}
			}
		}

		private bool _isVisibilePannelloCollegamentiDocumento;

		public bool IsVisibilePannelloCollegamentiDocumento
		{
			get { return this._isVisibilePannelloCollegamentiDocumento; }
			set
			{
				if (_isVisibilePannelloCollegamentiDocumento != value)
				{
					this._isVisibilePannelloCollegamentiDocumento = value;
					this.RaisePropertyChanged("IsVisibilePannelloCollegamentiDocumento");
				}
			}
		}

		private bool _isVisibilePannelloCollegamentiArticolo;

		public bool IsVisibilePannelloCollegamentiArticolo
		{
			get { return this._isVisibilePannelloCollegamentiArticolo; }
			set
			{
				if (_isVisibilePannelloCollegamentiArticolo != value)
				{
					this._isVisibilePannelloCollegamentiArticolo = value;
					this.RaisePropertyChanged("IsVisibilePannelloCollegamentiArticolo");
				}
			}
		}

		#endregion

		#region LabelImpostazioni LabelCollegamenti

		/// <summary>
		/// The arrow in the translation key flips with visibility: hidden reads
		/// "FunctionDocumenti.Impostazioni&gt;", shown reads "FunctionDocumenti.&lt;Impostazioni".
		/// </summary>
		public string LabelImpostazioni
		{
			get
			{
				if (IsVisibilePannelloImpostazioni == false)
					return TranslateHelper.GetLabel("FunctionDocumenti." + "Impostazioni>");
				return TranslateHelper.GetLabel("FunctionDocumenti." + "<Impostazioni");
			}
		}

		/// <summary>
		/// Mirrors LabelImpostazioni with the arrow on the other side: hidden reads
		/// "&lt;Collegamenti", shown reads "Collegamenti&gt;".
		/// </summary>
		public string LabelCollegamenti
		{
			get
			{
				if (IsVisibilePannelloCollegamenti == false)
					return TranslateHelper.GetLabel("FunctionDocumenti." + "<Collegamenti");
				return TranslateHelper.GetLabel("FunctionDocumenti." + "Collegamenti>");
			}
		}

		#endregion

		#region ShowPanelImpostazioni ShowPanelCollegamenti 

		/// <summary>
		/// Toggles the links panel, and opening it closes settings, so the two are never both left
		/// open by this call. Only the sub-panel for the active tab becomes visible. For example,
		/// links closed and clients active: links open, settings close, and only the client
		/// sub-panel shows. Closing links hides all four sub-panels and does not reopen settings.
		/// </summary>
		private void ShowPanelCollegamenti()
		{
			IsVisibilePannelloCollegamenti = !IsVisibilePannelloCollegamenti;
			if (IsVisibilePannelloCollegamenti == true)
				IsVisibilePannelloImpostazioni = false;

			IsVisibilePannelloCollegamentiAgente = IsVisibilePannelloCollegamenti && IsActiveTabAgente;
			IsVisibilePannelloCollegamentiCliente = IsVisibilePannelloCollegamenti && IsActiveTabCliente;
			IsVisibilePannelloCollegamentiDocumento = IsVisibilePannelloCollegamenti && IsActiveTabDocumento;
			IsVisibilePannelloCollegamentiArticolo = IsVisibilePannelloCollegamenti && IsActiveTabArticolo;
		}

		/// <summary>
		/// Toggles settings; opening it closes links. All four link sub-panels are hidden whichever
		/// way the toggle goes.
		/// </summary>
		private void ShowPanelImpostazioni()
		{
			IsVisibilePannelloImpostazioni = !IsVisibilePannelloImpostazioni;
			if (IsVisibilePannelloImpostazioni == true)
				IsVisibilePannelloCollegamenti = false;

			IsVisibilePannelloCollegamentiAgente = false;
			IsVisibilePannelloCollegamentiCliente = false;
			IsVisibilePannelloCollegamentiDocumento = false;
			IsVisibilePannelloCollegamentiArticolo = false;
		}

		private void ShowFunctionSettings()
		{
			PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
		}

		/// <summary>
		/// Acts only with a selected document while the non-forwarded or forwarded list is active,
		/// the same rule that shows the PDF bar. The header is reloaded in full before printing.
		/// With the new-PDF parameter on, the PDF is generated at once with every option off.
		/// Otherwise a configuration popup collects the options and generation waits for its
		/// confirm. Either way the result opens through the "openAllegatoBacheca" message.
		/// </summary>
		private void ShowPdfDocumento()
		{
			if (GestioneTipoDocumento.DocumentoSelezionato != null)
			{
				if (GestioneTipoDocumento.IsActiveDocumentiNonInoltrati || GestioneTipoDocumento.IsActiveDocumentiInoltrati)
				{
					// Takes the header from the selected row of the active list; the non-forwarded
					// list wins when its flag is set.
					TestataOrdine testataOrdine = GestioneTipoDocumento.IsActiveDocumentiNonInoltrati ? GestioneTipoDocumento.ListaDocumentiNonInoltrati.ItemSelezionato.TestataOrdine : GestioneTipoDocumento.ListaDocumentiInoltrati.ItemSelezionato.TestataOrdine;

					var testataOrdineCompleta = GestioneDocumento.GetTestata(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, false);

					if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF == true)
					{
						string path = Utility_view.GenerazioneTestataPerPDF(testataOrdineCompleta, false, false, false, false, false, false, false, false, false, false, null, null, false, false, false, false, false);
						// The generator returns a name without extension, and the file is then
						// looked up under the environment's base directory. For example, a
						// returned "ord57" becomes "ord57.pdf" inside baseDirectory.
						path = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, path + ".pdf");

						// A missing client email becomes an empty string, so the recipient array
						// always has exactly one element. The subject joins the document reason
						// and the processing id: reason "OC" and id 57 give "OC ORDINE N° 57".
						var destinatarioMail_Cliente = testataOrdineCompleta.IndirizzoDoc.EMailAddress ?? String.Empty;
						var oggetto = String.Format("{0} ORDINE N° {1}", testataOrdineCompleta.PkDocDefinitivo.CausaleDocumento, testataOrdineCompleta.IDElaborazione);

						VisualizzatoreAllegatoViewModel lastVisualizzatoreAllegatoViewModel = new VisualizzatoreAllegatoViewModel(oggetto, path);
						lastVisualizzatoreAllegatoViewModel.SetRiferimentiMail(new[] { destinatarioMail_Cliente }, null, oggetto, String.Empty);

						MessagingCenter.Send(lastVisualizzatoreAllegatoViewModel, "openAllegatoBacheca");
						return;
					}

					// When the selected document's reason equals the configured offer reason, the
					// popup opens with the offer option on and the order option off; otherwise it
					// is the reverse.
					bool isAbilitataStampaPDFOfferta = GestioneParametri.CausaleDocumentoOffertaFotografica(Ambiente.ambienteCorrente) == GestioneTipoDocumento.DocumentoSelezionato.PkDocDefinitivo.CausaleDocumento;
					ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel configurazionePDF =
						new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(!isAbilitataStampaPDFOfferta, isAbilitataStampaPDFOfferta,
						GestioneTipoDocumento.DocumentoSelezionato.IndirizzoDoc, false, false, false, false, false, 650, 500);
					PopUpManager.OpenPopUp(configurazionePDF);

					configurazionePDF.CloseCommand = new Command(PopUpManager.ClosePopUp);
					configurazionePDF.ConfirmCommand = new Command(async () =>
					{
						PopUpManager.ClosePopUp();

						PopUpManager.OpenPopUpCaricamento("");
						// Awaiting the short delay hands control back to the UI loop, so the
						// loading popup can be drawn before the synchronous PDF generation starts.
						await Task.Delay(150);

						string path = Utility_view.GenerazioneTestataPerPDF(testataOrdineCompleta, false,
							configurazionePDF.IsVisualizzaSoloNetto, false, configurazionePDF.IsVisualizzaPDFConFoto, configurazionePDF.IsVisualizzaBarcode,
							configurazionePDF.IsActivePDFOrdine, configurazionePDF.IsActivePDFOfferta, configurazionePDF.IsVisualizzaPDFOffertaConFoto,
							configurazionePDF.IsVisualizzaSoloNettoPDFOfferta, configurazionePDF.IsVisualizzaBarcodePDFOfferta,
							configurazionePDF.LinguaSelezionataCV, configurazionePDF.LinguaSelezionataCVOrdine, false, false, false, false, false
						);
						path = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, path + ".pdf");

						var destinatarioMail_Cliente = testataOrdineCompleta.IndirizzoDoc.EMailAddress ?? String.Empty;
						var oggetto = String.Format("{0} ORDINE N° {1}", testataOrdineCompleta.PkDocDefinitivo.CausaleDocumento, testataOrdineCompleta.IDElaborazione);

						VisualizzatoreAllegatoViewModel visualizzatoreAllegatoViewModel = new VisualizzatoreAllegatoViewModel(oggetto, path);
						visualizzatoreAllegatoViewModel.SetRiferimentiMail(new[] { destinatarioMail_Cliente }, null, oggetto, String.Empty);

						MessagingCenter.Send(visualizzatoreAllegatoViewModel, "openAllegatoBacheca");
						// The loading popup closes only after the viewer message has been sent.
						PopUpManager.ClosePopUpCaricamento();
					});
				}
			}
		}

		#endregion

		/// <summary>
		/// Hides settings, links and all four link sub-panels. Called by the close message and at
		/// the start of both filter actions.
		/// </summary>
		protected void CloseAllPanels()
		{
			IsVisibilePannelloCollegamenti = false;
			IsVisibilePannelloImpostazioni = false;

			IsVisibilePannelloCollegamentiAgente = false;
			IsVisibilePannelloCollegamentiCliente = false;
			IsVisibilePannelloCollegamentiDocumento = false;
			IsVisibilePannelloCollegamentiArticolo = false;
		}

		#endregion

		#region ListaAgenti

		public ListaAgentiViewModel ListaDocumentiXAgente { get; protected set; }

		private bool _isVisibileTabAgente;

		public bool IsVisibileTabAgente
		{
			get { return this._isVisibileTabAgente; }
			set
			{
				this._isVisibileTabAgente = value;
				RaisePropertyChanged("IsVisibileTabAgente");
			}
		}

		private bool _isAlertTabAgente;

		public bool IsAlertTabAgente
		{
			get { return this._isAlertTabAgente; }
			set
			{
				this._isAlertTabAgente = value;
				RaisePropertyChanged("IsAlertTabAgente");
			}
		}

		private string _tabAg_Text2;

		public string TabAg_Text2
		{
			get { return this._tabAg_Text2; }
			set
			{
				this._tabAg_Text2 = value;
				RaisePropertyChanged("TabAg_Text2");
			}
		}

		private string _tabAg_Text3;

		public string TabAg_Text3
		{
			get { return this._tabAg_Text3; }
			set
			{
				this._tabAg_Text3 = value;
				RaisePropertyChanged("TabAg_Text3");
			}
		}

		/// <summary>
		/// Holds style key names such as "labelNera12(T)" or "labelRossaPiccola".
		/// SetRiferimentoAgenteSelezionato chooses the red key exactly when it raises the agent
		/// alert.
		/// </summary>
		private string _stileLabelAg3;
		public string StileLabelAg3
		{
			get { return this._stileLabelAg3; }
			set
			{
				this._stileLabelAg3 = value;
				RaisePropertyChanged("StileLabelAg3");
			}
		}


		/// <summary>
		/// Applies the agent state to the whole cascade. With one agent selected, its code and name
		/// fill the tab, every link panel gets that agent, and the client tab appears as an alert
		/// asking to load clients. Select-all shows the "all selected" label, removes the agent
		/// from the panels and still opens the client tab. With nothing selected, the agent tab
		/// becomes the alert and the client tab is hidden. In every branch the document and article
		/// tabs are hidden.
		/// </summary>
		protected void SetRiferimentoAgenteSelezionato()
		{
			if (ListaDocumentiXAgente.ItemSelezionato != null)
			{
				// Looks the agent up again by internal code, so the labels and panels get the
				// stored agent record rather than the list row.
				var agenteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaDocumentiXAgente.ItemSelezionato.InfoDocumentiPerSoggetto.SoggettoCorrente.CodiceInterno);

				TabAg_Text2 = agenteSelezionato.Codice;
				TabAg_Text3 = agenteSelezionato.RagioneSociale;
				StileLabelAg3 = "labelNera12(T)";
				IsAlertTabAgente = false;

				IsActiveCollegamenti = true;
				PannelloCollegamentiAgente.Agente = agenteSelezionato;
				PannelloCollegamentiCliente.Agente = agenteSelezionato;
				PannelloCollegamentiDocumento.Agente = agenteSelezionato;
				PannelloCollegamentiArticolo.Agente = agenteSelezionato;

				TabCli_Text1 = string.Empty;
				TabCli_Text2 = TranslateHelper.GetLabel("FunctionDocumenti." + "CaricaClienti");
				TabCli_Text3 = string.Empty;
				StileLabelCli2 = "labelRossa15B(T)";
				IsAlertTabCliente = true;
				IsVisibileTabCliente = true;

				IsVisibileTabDocumento = false;
				IsVisibileTabArticolo = false;
			}
			else if (ListaDocumentiXAgente.IsActiveSelectedAll == true)
			{
				TabAg_Text2 = string.Empty;
				TabAg_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "TuttiSelezionati");
				StileLabelAg3 = "labelNera12(T)";
				IsAlertTabAgente = false;

				IsActiveCollegamenti = false;
				PannelloCollegamentiAgente.Agente = null;
				PannelloCollegamentiCliente.Agente = null;
				PannelloCollegamentiDocumento.Agente = null;
				PannelloCollegamentiArticolo.Agente = null;

				TabCli_Text1 = string.Empty;
				TabCli_Text2 = TranslateHelper.GetLabel("FunctionDocumenti." + "CaricaClienti");
				TabCli_Text3 = string.Empty;
				StileLabelCli2 = "labelRossa15B(T)";
				IsAlertTabCliente = true;
				IsVisibileTabCliente = true;

				IsVisibileTabDocumento = false;
				IsVisibileTabArticolo = false;
			}
			else
			{
				TabAg_Text2 = string.Empty;
				TabAg_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "SelezionareAgente");
				StileLabelAg3 = "labelRossaPiccola";
				IsAlertTabAgente = true;

				IsActiveCollegamenti = false;
				PannelloCollegamentiAgente.Agente = null;
				PannelloCollegamentiCliente.Agente = null;
				PannelloCollegamentiDocumento.Agente = null;
				PannelloCollegamentiArticolo.Agente = null;

				IsAlertTabCliente = false;
				IsVisibileTabCliente = false;

				IsVisibileTabDocumento = false;
				IsVisibileTabArticolo = false;
			}
			// Raised here because the reset icon getter reads the selection that this method has
			// just reflected.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}

		#endregion

		#region ListaClienti

		public ListaClientiViewModel ListaDocumentiXCliente { get; protected set; }

		private bool _isVisibileTabCliente;

		public bool IsVisibileTabCliente
		{
			get { return this._isVisibileTabCliente; }
			set
			{
				this._isVisibileTabCliente = value;
				RaisePropertyChanged("IsVisibileTabCliente");
			}
		}

		private bool _isAlertTabCliente;

		public bool IsAlertTabCliente
		{
			get { return this._isAlertTabCliente; }
			set
			{
				this._isAlertTabCliente = value;
				RaisePropertyChanged("IsAlertTabCliente");
			}
		}

		private string _tabCli_Text1;

		public string TabCli_Text1
		{
			get { return this._tabCli_Text1; }
			set
			{
				this._tabCli_Text1 = value;
				RaisePropertyChanged("TabCli_Text1");
			}
		}

		private string _tabCli_Text2;

		public string TabCli_Text2
		{
			get { return this._tabCli_Text2; }
			set
			{
				this._tabCli_Text2 = value;
				RaisePropertyChanged("TabCli_Text2");
			}
		}

		private string _tabCli_Text3;

		public string TabCli_Text3
		{
			get { return this._tabCli_Text3; }
			set
			{
				this._tabCli_Text3 = value;
				RaisePropertyChanged("TabCli_Text3");
			}
		}

		private string _stileLabelCli2;

		public string StileLabelCli2
		{
			get
			{
				return this._stileLabelCli2;
			}
			set
			{
				this._stileLabelCli2 = value;
				RaisePropertyChanged("StileLabelCli2");
			}
		}

		private string _stileLabelCli3;

		public string StileLabelCli3
		{
			get
			{
				return this._stileLabelCli3;
			}
			set
			{
				this._stileLabelCli3 = value;
				RaisePropertyChanged("StileLabelCli3");
			}
		}

		/// <summary>
		/// Same cascade one level down. A selected client fills the tab and is pushed to the
		/// client, document and article link panels; the agent panel keeps its agent. The document
		/// tab then appears as a load prompt. Select-all clears the client from those panels but
		/// still opens documents. No selection turns the client tab into a prompt and hides both
		/// documents and articles.
		/// </summary>
		protected void SetRiferimentoClienteSelezionato()
		{
			if (ListaDocumentiXCliente.ItemSelezionato != null)
			{
				var clienteSelezionato = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaDocumentiXCliente.ItemSelezionato.InfoDocumentiPerSoggetto.SoggettoCorrente.CodiceInterno);

				TabCli_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Clienti");
				TabCli_Text2 = clienteSelezionato.Codice;
				TabCli_Text3 = clienteSelezionato.RagioneSociale;
				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelNera12(T)";
				IsAlertTabCliente = false;

				IsActiveCollegamenti = true;
				PannelloCollegamentiCliente.Cliente = clienteSelezionato;
				PannelloCollegamentiDocumento.Cliente = clienteSelezionato;
				PannelloCollegamentiArticolo.Cliente = clienteSelezionato;

				TabDoc_Text1 = string.Empty;
				TabDoc_Text2 = TranslateHelper.GetLabel("FunctionDocumenti." + "CaricaDocumenti");
				TabDoc_Text3 = string.Empty;
				StileLabelDoc2 = "labelRossa15B(T)";
				IsAlertTabDocumento = true;
				IsVisibileTabDocumento = true;
				IsVisibileTabArticolo = false;
			}
			else if (ListaDocumentiXCliente.IsActiveSelectedAll == true)
			{
				TabCli_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Clienti");
				TabCli_Text2 = string.Empty;
				TabCli_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "TuttiSelezionati");
				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelNera12(T)";
				IsAlertTabCliente = false;

				IsActiveCollegamenti = false;
				PannelloCollegamentiCliente.Cliente = null;
				PannelloCollegamentiDocumento.Cliente = null;
				PannelloCollegamentiArticolo.Cliente = null;

				TabDoc_Text1 = string.Empty;
				TabDoc_Text2 = TranslateHelper.GetLabel("FunctionDocumenti." + "CaricaDocumenti");
				TabDoc_Text3 = string.Empty;
				StileLabelDoc2 = "labelRossa15B(T)";
				IsAlertTabDocumento = true;
				IsVisibileTabDocumento = true;
				IsVisibileTabArticolo = false;
			}
			else
			{
				TabCli_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Clienti");
				TabCli_Text2 = string.Empty;
				TabCli_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "SelezionareCliente");
				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelRossaPiccola";
				IsAlertTabCliente = true;

				IsActiveCollegamenti = false;
				PannelloCollegamentiCliente.Cliente = null;
				PannelloCollegamentiDocumento.Cliente = null;
				PannelloCollegamentiArticolo.Cliente = null;

				IsAlertTabDocumento = false;
				IsVisibileTabDocumento = false;
				IsVisibileTabArticolo = false;
			}
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}

		#endregion

		#region ListaDocumenti

		public GestioneTipoDocumentoViewModel GestioneTipoDocumento { get; protected set; }

		private bool _isVisibileTabDocumento;

		public bool IsVisibileTabDocumento
		{
			get { return this._isVisibileTabDocumento; }
			set
			{
				this._isVisibileTabDocumento = value;
				RaisePropertyChanged("IsVisibileTabDocumento");
			}
		}

		private bool _isAlertTabDocumento;

		public bool IsAlertTabDocumento
		{
			get { return this._isAlertTabDocumento; }
			set
			{
				this._isAlertTabDocumento = value;
				RaisePropertyChanged("IsAlertTabDocumento");
			}
		}

		private string _tabDoc_Text1;

		public string TabDoc_Text1
		{
			get { return this._tabDoc_Text1; }
			set
			{
				this._tabDoc_Text1 = value;
				RaisePropertyChanged("TabDoc_Text1");
			}
		}

		private string _tabDoc_Text2;

		public string TabDoc_Text2
		{
			get { return this._tabDoc_Text2; }
			set
			{
				this._tabDoc_Text2 = value;
				RaisePropertyChanged("TabDoc_Text2");
			}
		}

		private string _tabDoc_Text3;

		public string TabDoc_Text3
		{
			get { return this._tabDoc_Text3; }
			set
			{
				this._tabDoc_Text3 = value;
				RaisePropertyChanged("TabDoc_Text3");
			}
		}

		private string _stileLabelDoc2;
		public string StileLabelDoc2
		{
			get { return this._stileLabelDoc2; }
			set
			{
				this._stileLabelDoc2 = value;
				RaisePropertyChanged("StileLabelDoc2");
			}
		}

		private string _stileLabelDoc3;
		public string StileLabelDoc3
		{
			get { return this._stileLabelDoc3; }
			set
			{
				this._stileLabelDoc3 = value;
				RaisePropertyChanged("StileLabelDoc3");
			}
		}

		/// <summary>
		/// With a document selected, the tab shows its external number or its key, and the document
		/// goes to the document and article link panels together with its client. The article tab
		/// is then always shown: as a load prompt if rows are available, otherwise as a plain "not
		/// available" line without alert. With no document, the tab prompts for one and articles
		/// are hidden. The PDF bar is recomputed last.
		/// </summary>
		protected void SetRiferimentoDocumentoSelezionato()
		{
			if (GestioneTipoDocumento.DocumentoSelezionato != null)
			{
				TabDoc_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Documenti");
				TabDoc_Text2 = string.Empty;
				// For example, with the external-number parameter on, the label shows
				// DocumentoEsterno; with it off, it shows PkDocDefinitivo.ToString().
				TabDoc_Text3 = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno ? GestioneTipoDocumento.DocumentoSelezionato.DocumentoEsterno : GestioneTipoDocumento.DocumentoSelezionato.PkDocDefinitivo.ToString();
				StileLabelDoc2 = "labelNera12(T)";
				StileLabelDoc3 = "labelNera12(T)";
				IsAlertTabDocumento = false;

				IsActiveCollegamenti = true;

				PannelloCollegamentiDocumento.Cliente = GestioneTipoDocumento.DocumentoSelezionato?.ClienteDoc;
				PannelloCollegamentiDocumento.Documento = GestioneTipoDocumento.DocumentoSelezionato;
				PannelloCollegamentiArticolo.Documento = GestioneTipoDocumento.DocumentoSelezionato;


				if (GestioneTipoDocumento.IsDisponibiliArticoliXDocumenti() == true)
				{
					TabArt_Text1 = string.Empty;
					TabArt_Text2 = TranslateHelper.GetLabel("FunctionDocumenti." + "CaricaArticoli");
					TabArt_Text3 = string.Empty;
					StileLabelArt2 = "labelRossa15B(T)";
					IsAlertTabArticolo = true;
					IsVisibileTabArticolo = true;
				}
				else
				{
					TabArt_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Articoli");
					TabArt_Text2 = string.Empty;
					TabArt_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "ArticoliNonDisponibili");
					StileLabelArt2 = "labelNera12(T)";
					StileLabelArt3 = "labelRossaPiccola";
					IsAlertTabArticolo = false;
					IsVisibileTabArticolo = true;
				}
			}
			else
			{
				TabDoc_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Documenti");
				TabDoc_Text2 = string.Empty;
				TabDoc_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "SelezionareDocumento");
				StileLabelDoc2 = "labelNera12(T)";
				StileLabelDoc3 = "labelRossaPiccola";
				IsAlertTabDocumento = true;

				IsActiveCollegamenti = false;
				PannelloCollegamentiDocumento.Documento = null;
				PannelloCollegamentiArticolo.Documento = null;

				IsAlertTabArticolo = false;
				IsVisibileTabArticolo = false;
			}
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");

			IsActivePdfBottomBar = GestioneTipoDocumento.DocumentoSelezionato != null && (GestioneTipoDocumento.IsActiveDocumentiNonInoltrati || GestioneTipoDocumento.IsActiveDocumentiInoltrati);
		}

		#endregion

		#region ListaArticoli

		private bool _isVisibileTabArticolo;

		public bool IsVisibileTabArticolo
		{
			get { return this._isVisibileTabArticolo; }
			set
			{
				this._isVisibileTabArticolo = value;
				RaisePropertyChanged("IsVisibileTabArticolo");
			}
		}

		private bool _isAlertTabArticolo;

		public bool IsAlertTabArticolo
		{
			get { return this._isAlertTabArticolo; }
			set
			{
				this._isAlertTabArticolo = value;
				RaisePropertyChanged("IsAlertTabArticolo");
			}
		}

		private string _tabArt_Text1;

		public string TabArt_Text1
		{
			get { return this._tabArt_Text1; }
			set
			{
				this._tabArt_Text1 = value;
				RaisePropertyChanged("TabArt_Text1");
			}
		}

		private string _tabArt_Text2;

		public string TabArt_Text2
		{
			get { return this._tabArt_Text2; }
			set
			{
				this._tabArt_Text2 = value;
				RaisePropertyChanged("TabArt_Text2");
			}
		}

		private string _tabArt_Text3;

		public string TabArt_Text3
		{
			get { return this._tabArt_Text3; }
			set
			{
				this._tabArt_Text3 = value;
				RaisePropertyChanged("TabArt_Text3");
			}
		}

		private string _stileLabelArt2;
		public string StileLabelArt2
		{
			get { return this._stileLabelArt2; }
			set
			{
				this._stileLabelArt2 = value;
				RaisePropertyChanged("StileLabelArt2");
			}
		}

		private string _stileLabelArt3;
		public string StileLabelArt3
		{
			get { return this._stileLabelArt3; }
			set
			{
				this._stileLabelArt3 = value;
				RaisePropertyChanged("StileLabelArt3");

			}
		}

		/// <summary>
		/// Has three outcomes. A selected article shows its code and description and goes to the
		/// article link panel. No selection but available rows prompts for one with an alert. No
		/// rows shows "not available" without an alert. Only the last two disable links.
		/// </summary>
		protected void SetRiferimentoArticoloSelezionato()
		{
			if (GestioneTipoDocumento.ArticoloSelezionato != null)
			{
				TabArt_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Articoli");
				TabArt_Text2 = GestioneTipoDocumento.ArticoloSelezionato.Codice;
				TabArt_Text3 = GestioneTipoDocumento.ArticoloSelezionato.Descrizione;
				StileLabelArt2 = "labelNera12(T)";
				StileLabelArt3 = "labelNera12(T)";
				IsAlertTabArticolo = false;

				IsActiveCollegamenti = true;
				PannelloCollegamentiArticolo.Articolo = GestioneTipoDocumento.ArticoloSelezionato;
			}
			else if (GestioneTipoDocumento.IsDisponibiliArticoliXDocumenti() == true)
			{
				TabArt_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Articoli");
				TabArt_Text2 = string.Empty;
				TabArt_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "SelezionareArticolo");
				StileLabelArt2 = "labelNera12(T)";
				StileLabelArt3 = "labelRossaPiccola";
				IsAlertTabArticolo = true;

				IsActiveCollegamenti = false;
				PannelloCollegamentiArticolo.Articolo = null;
			}
			else
			{
				TabArt_Text1 = TranslateHelper.GetLabel("FunctionDocumenti." + "Articoli");
				TabArt_Text2 = string.Empty;
				TabArt_Text3 = TranslateHelper.GetLabel("FunctionDocumenti." + "ArticoliNonDisponibili");
				StileLabelArt2 = "labelNera12(T)";
				StileLabelArt3 = "labelRossaPiccola";
				IsAlertTabArticolo = false;

				IsActiveCollegamenti = false;
				PannelloCollegamentiArticolo.Articolo = null;
			}
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}
		#endregion

		#region MessagingCenter specifici per la gestione documenti

		/// <summary>
		/// Inserisce i documenti corrispondernti alla lista delle testate passate al messaggio in stato provvisorio.
		/// </summary>
		/// <param name="listaTestate">Lista delle testate salvate come definitivo da inserire stato provvisorio.</param>
		private void SpostaInProvvisori(List<TestataOrdine> listaTestate)
		{
			// A null or empty list does nothing, not even a refresh. Each header is reopened
			// (closed flag false) and its suspension is cleared.
			if (listaTestate != null && listaTestate.Any())
			{
				foreach (TestataOrdine testataOrdine in listaTestate)
				{
					Ambiente.ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);
					Ambiente.ambienteCorrente.DocumentoDAL.SetSospensioneTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);
				}

				// ShowTabAgenti runs first because ResetSelezione clears only the active tab. The
				// search then reloads every list with the current filters.
				ShowTabAgenti();
				ResetSelezione();
				PannelloImpostazioni_Search();
			}
		}

		/// <summary>
		/// Inserisce i documenti corrispondernti alla lista delle testate passate al messaggio in stato definitivo.
		/// </summary>
		/// <param name="listaTestate">Lista delle testate salvate come provvisorio da inserire nello stato definitivo.</param>
		private void SpostaInDefinitivi(List<TestataOrdine> listaTestate)
		{
			if (listaTestate != null && listaTestate.Any())
			{
				foreach (TestataOrdine testataOrdine in listaTestate)
				{
					// Same steps as SpostaInProvvisori, except that each header is marked closed.
					Ambiente.ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, true);
					Ambiente.ambienteCorrente.DocumentoDAL.SetSospensioneTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);
				}

				ShowTabAgenti();
				ResetSelezione();
				PannelloImpostazioni_Search();
			}
		}

		/// <summary>
		/// Effettua l'inoltro digitale delle testate selezionate dall'utente che sono state passate al messaggio.
		/// </summary>
		private void InoltraDocumenti(List<TestataOrdine> listaTestate)
		{
			if (listaTestate != null && listaTestate.Any())
			{
				List<TestataOrdine> listaTestateValida = new List<TestataOrdine>();
				foreach (TestataOrdine testataOrdine in listaTestate)
				{
					// A header qualifies if its client is not the default client, or if a ticket
					// header exists for the document. Only qualifying headers are closed,
					// unsuspended and handed to the sync view. For example, of three headers, two
					// for real clients and one for the default client with no ticket, two are
					// forwarded.
					if (GestioneSoggetto.IsClienteDiDefault(testataOrdine.ClienteDoc.Codice) == false || GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, testataOrdine) != null)
					{
						// The header's own ProgressivoElaborazione identifies the row to update.
						Ambiente.ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, true);
						Ambiente.ambienteCorrente.DocumentoDAL.SetSospensioneTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);

						listaTestateValida.Add(testataOrdine);
					}
				}

				// The sync view targets the services host with "Service/" appended and starts as
				// the forwarding caller. The screen refreshes only when the view raises closed.
				SincronizzazioneView view = new SincronizzazioneView(Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.INOLTRA, false, true)
				{
					listaTestateDaInoltrare = listaTestateValida,
					HeightRequest = 535,
					WidthRequest = 550,
				};
				PopUpManager.OpenOldPopUp(view);
				view.closed += (s, e) => {
					PopUpManager.CloseOldPopUp();
					ShowTabAgenti();
					ResetSelezione();
					PannelloImpostazioni_Search();
				};
			}
		}

		/// <summary>
		/// Elimina i documenti passati al messaggio.
		/// </summary>
		/// <param name="listaTestate">Lista delle testate da eliminare definitivamente dal database.</param>
		private void EliminaDocumenti(List<TestataOrdine> listaTestate)
		{
			if (listaTestate?.Any() == true)
			{
				// Deletion happens only on confirmation; cancelling just closes the alert. On
				// confirm, each header is deleted by processing id and progressive, then the
				// screen refreshes like the other handlers.
				AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel("Attenzione!", "Gli ordini selezionati verranno eliminati definitivamente", "Annulla", "Conferma", 250, 400);
				PopUpManager.OpenPopUp(alertPopUpViewModel);

				alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
				alertPopUpViewModel.ConfirmCommand = new Command(async () =>
				{
					PopUpManager.ClosePopUp();
					PopUpManager.OpenPopUpCaricamento("");
					await Task.Delay(150);

					foreach (TestataOrdine testataOrdine in listaTestate)
					{
						GestioneDocumento.DeleteDocumento(Ambiente.ambienteCorrente, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione);
					}

					ShowTabAgenti();
					ResetSelezione();
					PannelloImpostazioni_Search();
				});
			}
		}

		/// <summary>
		/// Apre la testata dell'ordine che è stata selezionata associata all'apertura funziona "inserisci ordine".
		/// </summary>
		/// <param name="testataOrdine">Testata dell'ordine selezionata dall'utente da aprire rispetto per l'utente in maniera integrale.</param>
		private async void ModificaDocumentoSelezionato(TestataOrdine testataOrdine)
		{
			IndicatoriFunzioniItemType functionEnum;
			// Proceeds only when the menu reports a free slot for an order-entry function. The
			// functionEnum from that check becomes the new view model's FunctionEnum; without a
			// slot nothing happens.
			if (MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum) == true)
			{
				PopUpManager.OpenPopUpCaricamento("");
				await Task.Delay(150);

				TestataOrdine testataOrdineCompleta = Login.BraneLio.BLL.GestioneDocumento.GetTestata(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, false);

				//Se l'ordine valizzato in sessione non ha un listino, allora probabilmente non è stato inizializzato l'indirizzo. fare come per l'inserisci ordine nuovo.
				if (Listino.isValorizzato(testataOrdineCompleta.PagamentoDoc.ListinoBase) == false)
				{
					// A fresh header built from the document's client and address supplies the
					// price lists and defaults. The passed header and the full header receive the
					// same values, but only the full header is saved.
					TestataOrdine testataOrdineCopia = Login.BraneLio.BLL.GestioneDocumento.GetTestataOrdineFromDatiCLiente(Ambiente.ambienteCorrente, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, TipoDocumento.OrdineCliente);

					testataOrdine.PagamentoDoc.ListinoBase = testataOrdineCopia.PagamentoDoc.ListinoBase;
					testataOrdine.PagamentoDoc.ListinoPromozionale = testataOrdineCopia.PagamentoDoc.ListinoPromozionale;
					testataOrdine.PagamentoDoc.ListinoPersonalizzato = testataOrdineCopia.PagamentoDoc.ListinoPersonalizzato;
					testataOrdineCompleta.PagamentoDoc.ListinoBase = testataOrdineCopia.PagamentoDoc.ListinoBase;
					testataOrdineCompleta.PagamentoDoc.ListinoPromozionale = testataOrdineCopia.PagamentoDoc.ListinoPromozionale;
					testataOrdineCompleta.PagamentoDoc.ListinoPersonalizzato = testataOrdineCopia.PagamentoDoc.ListinoPersonalizzato;

					if (String.IsNullOrEmpty(testataOrdineCompleta.IVATestata.Codice) == true)
					{
						testataOrdineCompleta.IVATestata = testataOrdineCopia.IVATestata;
						testataOrdine.IVATestata = testataOrdineCopia.IVATestata;
					}

					// Missing dates are detected as DateTime.MinValue on the passed header. The
					// delivery date comes from the fresh header. The pricing date is the
					// registration day without its time, so a document registered at 14:30 gets
					// midnight of that day. An empty processing state becomes "N".
					if (testataOrdine.DataConsegna == DateTime.MinValue)
					{
						testataOrdineCompleta.DataConsegna = testataOrdineCopia.DataConsegna;
						testataOrdine.DataConsegna = testataOrdineCopia.DataConsegna;
					}

					if (testataOrdine.DataPrezzatura == DateTime.MinValue)
					{
						testataOrdineCompleta.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
						testataOrdine.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
					}

					if (String.IsNullOrEmpty(testataOrdine.StatoElaborazione) == true)
					{
						testataOrdineCompleta.StatoElaborazione = "N";
						testataOrdine.StatoElaborazione = "N";
					}

					Login.BraneLio.BLL.GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, testataOrdineCompleta);
				}
				// The last-change date is updated whether or not defaults were filled in.
				Login.BraneLio.BLL.GestioneDocumento.UpdateDataUltimaModifica(Ambiente.ambienteCorrente, testataOrdine);

				if (testataOrdine != null)
					MessagingCenter.Send<MenuMvvm.CurrentModelMessage>(new MenuMvvm.CurrentModelMessage(new OrdineMvvm.GestioneOrdineMvvmViewModel(testataOrdineCompleta, false) { Group = TranslateHelper.GetLabel("FunctionDocumenti." + "Carrello"), FunctionEnum = functionEnum }, this), "SwitchOpenedFunctionModel");
			}
		}

		/// <summary>
		/// Duplica la testata dell'ordine selezionato e apre la testata risultante in base ad alcuni controlli pre-duplicazione.
		/// Tali controlli sono su cliente, documento, destinazione.
		/// </summary>
		/// <param name="testataOrdine">Testata dell'ordine selezionato dall'utente da duplicare.</param>
		private void DuplicaDocumentoSelezionato(TestataOrdine testataOrdine)
		{
			// The client search is limited to the agents cached in the constructor. After
			// confirmation the client is reloaded by internal code, and its valid shipping
			// addresses decide the path. Several addresses open a destination popup, exactly one
			// is used directly, and none stops with an alert. The chosen address initializes the
			// client before the address block check.
			RicercaClientiPopUpViewModel ricercaClientiPopUp = new RicercaClientiPopUpViewModel(agentiSelezionati, null, null, null, 650, 600);
			PopUpManager.OpenPopUp(ricercaClientiPopUp);

			ricercaClientiPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
			ricercaClientiPopUp.ConfirmCommand = new Command(() =>
			{
				PopUpManager.ClosePopUp();

				Cliente clienteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno);

				List<Indirizzo> listaIndirizzi = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, null, true, agentiSelezionati, null, false, null, null, null);
				if (listaIndirizzi.Count > 1)
				{
					DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);
					PopUpManager.OpenPopUp(destinazioniClientePopUp);

					destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
					destinazioniClientePopUp.ConfirmCommand = new Command(() =>
					{
						PopUpManager.ClosePopUp();

						GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);
						DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
					});
				}
				else if (listaIndirizzi.Count == 1)
				{
					GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, listaIndirizzi.First().Codice);
					DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
				}
				else
				{
					PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "NessunIndirizzoDiSpedizioneValido"), TranslateHelper.GetLabel("FunctionDocumenti." + "Ok"), 400, 250);
				}
			});
		}

		/// <summary>
		/// Modifica for nel documento selezionato il cliente e l'indirizzo di destinazione.
		/// </summary>
		/// <param name="testataOrdine">Testata dell'ordine selezionato dall'utente da modificare.</param>
		private void CambioClienteDocumento(TestataOrdine testataOrdine)
		{
			// Same popup chain as DuplicaDocumentoSelezionato, but it ends in the client-change
			// checks instead of duplication.
			RicercaClientiPopUpViewModel ricercaClientiPopUp = new RicercaClientiPopUpViewModel(agentiSelezionati, null, null, null, 650, 600);
			PopUpManager.OpenPopUp(ricercaClientiPopUp);

			ricercaClientiPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
			ricercaClientiPopUp.ConfirmCommand = new Command(() =>
			{
				PopUpManager.ClosePopUp();

				Cliente clienteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno);

				List<Indirizzo> listaIndirizzi = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, null, true, agentiSelezionati, null, false, null, null, null);
				if (listaIndirizzi.Count > 1)
				{
					DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);
					PopUpManager.OpenPopUp(destinazioniClientePopUp);

					destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
					destinazioniClientePopUp.ConfirmCommand = new Command(() =>
					{
						PopUpManager.ClosePopUp();

						GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);
						CambioCliente_ControlloDestinazione(testataOrdine, clienteSelezionato);
					});
				}
				else if(listaIndirizzi.Count == 1)
				{
					PopUpManager.ClosePopUp();

					GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, listaIndirizzi.First().Codice);
					CambioCliente_ControlloDestinazione(testataOrdine, clienteSelezionato);
				}
				else
				{
					PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "NessunIndirizzoDiSpedizioneValido"), TranslateHelper.GetLabel("FunctionDocumenti." + "Ok"), 400, 250);
				}
			});
		}

		/// <summary>
		/// Switches on the client's address block state. Blocked stops with an alert. Alert asks
		/// for confirmation, and "No" just closes. Free continues at once, and any other value
		/// stops without a message.
		/// </summary>
		private void DuplicazioneOrdine_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente)
		{
			switch (GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
			{
				case BloccoIndirizzoCliente.Bloccato:
					PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "NoProseguire"), TranslateHelper.GetLabel("FunctionDocumenti." + "Ok"), 400, 250);
					return;

				case BloccoIndirizzoCliente.Alert:
					AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "Continuare"), TranslateHelper.GetLabel("FunctionDocumenti." + "No"), TranslateHelper.GetLabel("FunctionDocumenti." + "Si"), 250, 400);
					PopUpManager.OpenPopUp(alertPopUpViewModel);

					alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
					alertPopUpViewModel.ConfirmCommand = new Command(() =>
					{
						PopUpManager.ClosePopUp();
						GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
					});
					return;

				case BloccoIndirizzoCliente.Libero:
					GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
					return;

				default:
					return;
			}
		}

		/// <summary>
		/// With reason choice disabled, duplication keeps the header's reason (flag false). With it
		/// enabled, no reasons stops with an alert, one reason also continues with flag false, and
		/// several open a picker whose choice is copied onto the header, passing flag true.
		/// </summary>
		private void GetCausaleDocumentoDaUtilizzare(TestataOrdine testataOrdine, Cliente cliente)
		{
			if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento == true)
			{
				List<CausaleDocumento> listaCausali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente);
				if (listaCausali.Count == 0)
				{
					PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "ErroreCaricamentoCausaliDaDatabaseControllareIDatiSincronizzati"), TranslateHelper.GetLabel("FunctionDocumenti." + "Ok"), 400, 250);
					return;
				}
				else if (listaCausali.Count == 1)
				{
					DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
				}
				else
				{
					// Default reasons sort first (true sorts after false, and the order is
					// descending), then by code. For example, A, B (default) and C become B, A, C,
					// with labels such as "B - description".
					listaCausali = listaCausali.OrderByDescending(i => i.IsUsataXDefault == true).ThenBy(i => i.Codice).ToList();
					List<CoppiaValori> listaElementi = listaCausali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();

					// The picker gets the code/label pairs and the first default reason, or null
					// when none is marked default.
					SceltaCausaleDocumentoPopUpViewModel listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(listaElementi, listaCausali.Where(i => i.IsUsataXDefault == true).FirstOrDefault());
					PopUpManager.OpenPopUp(listaGenericaPopUp);

					listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
					listaGenericaPopUp.ConfirmCommand = new Command(() =>
					{
						PopUpManager.ClosePopUp();

						// The picked code is matched back to the full reason, so both its code and
						// its document type can be copied onto the header being duplicated.
						CausaleDocumento causaleSelezionata = listaCausali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
						testataOrdine.PkDocDefinitivo.CausaleDocumento = causaleSelezionata.Codice;
						testataOrdine.TipoDoc = causaleSelezionata.TipoDoc;

						DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, true);
					});
				}
			}
			else
			{
				DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
			}
		}

		/// <summary>
		/// Nothing happens when no order-entry slot is free. On confirm, the order is duplicated
		/// for the chosen client and address, keeping or recalculating prices as the popup says.
		/// The new header is read with progressive 1 and opened in the cart group of the order
		/// function.
		/// </summary>
		private void DuplicazioneOrdine_RicalcolaPrezzatura(TestataOrdine testataOrdine, Cliente cliente, bool isCopiaCausaleDaDocumento)
		{
			IndicatoriFunzioniItemType functionEnum;
			if (MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum) == true)
			{
				RicalcoloPrezzaturaPopUpViewModel ricalcoloPrezzaturaPopUp = new RicalcoloPrezzaturaPopUpViewModel(400, 300);
				PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUp);

				ricalcoloPrezzaturaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
				ricalcoloPrezzaturaPopUp.ConfirmCommand = new Command(async () =>
				{
					PopUpManager.ClosePopUp();

					PopUpManager.OpenPopUpCaricamento("");
					await Task.Delay(150);

					// isCopiaCausaleDaDocumento is true only when the user picked a reason, which
					// was written onto testataOrdine just before.
					int pkDocumentoNewTestata = GestioneDocumento.DuplicaOrdine(Ambiente.ambienteCorrente, testataOrdine, cliente, cliente.IndirizzoSelezionato, false, false, false, true, ricalcoloPrezzaturaPopUp.IsMantieniPrezzatura, isCopiaCausaleDaDocumento);

					MessagingCenter.Send<MenuMvvm.CurrentModelMessage>(new MenuMvvm.CurrentModelMessage(new OrdineMvvm.GestioneOrdineMvvmViewModel(Login.BraneLio.BLL.GestioneDocumento.GetTestata(Ambiente.ambienteCorrente, false, pkDocumentoNewTestata, 1), false) { Group = TranslateHelper.GetLabel("FunctionDocumenti." + "Carrello"), FunctionEnum = functionEnum }, this), "SwitchOpenedFunctionModel");
				});
			}
		}

		/// <summary>
		/// Uses the same block handling as the duplication path, but leads to the repricing step
		/// instead of the reason choice.
		/// </summary>
		private void CambioCliente_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente)
		{
			switch (GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
			{
				case BloccoIndirizzoCliente.Bloccato:
					PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("FunctionDocumenti" ,"Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "NoProseguire"), TranslateHelper.GetLabel("FunctionDocumenti." + "Ok"), 400, 250);
					return;

				case BloccoIndirizzoCliente.Alert:
					AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("FunctionDocumenti." + "Attenzione"), TranslateHelper.GetLabel("FunctionDocumenti." + "Continuare"), TranslateHelper.GetLabel("FunctionDocumenti." + "No"), TranslateHelper.GetLabel("FunctionDocumenti." + "Si"), 250, 400);
					PopUpManager.OpenPopUp(alertPopUpViewModel);

					alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
					alertPopUpViewModel.ConfirmCommand = new Command(() =>
					{
						PopUpManager.ClosePopUp();
						CambioCliente_RicalcoloPrezzature(testataOrdine, cliente);
					});
					return;

				case BloccoIndirizzoCliente.Libero:
					CambioCliente_RicalcoloPrezzature(testataOrdine, cliente);
					return;

				default:
					return;
			}
		}

		/// <summary>
		/// The popup's keep-prices flag is inverted here, so keeping prices passes false to the
		/// update, unlike DuplicaOrdine, which receives the flag as is. The returned header is
		/// saved, then the screen refreshes.
		/// </summary>
		private void CambioCliente_RicalcoloPrezzature(TestataOrdine testataOrdine, Cliente cliente)
		{
			RicalcoloPrezzaturaPopUpViewModel ricalcoloPrezzaturaPopUp = new RicalcoloPrezzaturaPopUpViewModel(400, 300);
			PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUp);

			ricalcoloPrezzaturaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
			ricalcoloPrezzaturaPopUp.ConfirmCommand = new Command(async () =>
			{
				PopUpManager.ClosePopUp();

				PopUpManager.OpenPopUpCaricamento("");
				await Task.Delay(150);

				TestataOrdine lastTestataOrdine = GestioneDocumento.AggiornaDocumentoPerCambioCliente(Ambiente.ambienteCorrente, testataOrdine, cliente, !ricalcoloPrezzaturaPopUp.IsMantieniPrezzatura);
				GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, lastTestataOrdine);

				ShowTabAgenti();
				ResetSelezione();
				PannelloImpostazioni_Search();
			});
		}

		#endregion

		#region Eventi sulla function

		/// <summary>
		/// Effettua una ricerca per la lista dei clienti in base ai parametri obbligatori selezionati da plugin bottom sheet "Impostazioni".
		/// </summary>
		protected void PannelloImpostazioni_Search()
		{
			// Builds one filter set and applies it identically to all three lists, then reloads
			// the leading tab. Unset filters become null.
			PannelloParametriFiltro.IsVisibleLateralInfo = false;
			CloseAllPanels();

			// A chosen client becomes a one-element list pairing its internal code with an empty
			// string. No client gives null, not an empty list.
			var codiciClientiSelezionati = PannelloParametriFiltro.ParametriFiltroCliente.Cliente == null ? null : new List<CoppiaStringhe> { new CoppiaStringhe(PannelloParametriFiltro.ParametriFiltroCliente.Cliente.CodiceInterno, String.Empty) };
			var codiceNazione = PannelloParametriFiltro.ParametriFiltroCliente.Nazione?.Codice;
			var codiceRegione = PannelloParametriFiltro.ParametriFiltroCliente.Regione?.Codice;
			var codiceProvincia = PannelloParametriFiltro.ParametriFiltroCliente.Provincia?.Codice;
			var codiceZona = PannelloParametriFiltro.ParametriFiltroCliente.Zona?.Codice;
			var categoriaStatistica = PannelloParametriFiltro.ParametriFiltroCliente.CategoriaStatistica?.Codice;
			var categoriaAttivita = PannelloParametriFiltro.ParametriFiltroCliente.CategoriaAttivita?.Codice;

			var causaleDocumento = PannelloParametriFiltro.ParametriFiltroDocumento.CausaleDocumento?.Codice;
			int numeroDocumentoLetto;
			// Text that does not parse, including empty text, gives 0: "57" gives 57, "57a" gives
			// 0.
			var numeroDocumento = int.TryParse(PannelloParametriFiltro.ParametriFiltroDocumento.NumeroDocumento, out numeroDocumentoLetto) ? numeroDocumentoLetto : 0;
			// Registration dates are passed only while their selector is visible; delivery dates
			// only while the period toggle is on.
			var dataInizioRegistrazione = PannelloParametriFiltro.ParametriFiltroDocumento.IsVisibleSelezioneRegistrazione ? (DateTime?)PannelloParametriFiltro.ParametriFiltroDocumento.DateInizioRegistrazione : null;
			var dataFineRegistrazione = PannelloParametriFiltro.ParametriFiltroDocumento.IsVisibleSelezioneRegistrazione ? (DateTime?)PannelloParametriFiltro.ParametriFiltroDocumento.DateFineRegistrazione : null;
			var dataInizioConsegna = PannelloParametriFiltro.ParametriFiltroDocumento.IsToggledPeriodoScadenza ? (DateTime?)PannelloParametriFiltro.ParametriFiltroDocumento.DateInizioScadenza : null;
			var dataFineConsegna = PannelloParametriFiltro.ParametriFiltroDocumento.IsToggledPeriodoScadenza ? (DateTime?)PannelloParametriFiltro.ParametriFiltroDocumento.DateFineScadenza : null;
			var codiceArticoloarticoloSelezionato = PannelloParametriFiltro.ParametriFiltroArticolo.GetListaArticoliCoinvolti();

			ListaDocumentiXAgente.SetParametriFiltro(codiciClientiSelezionati, codiceNazione, codiceRegione, codiceProvincia, codiceZona, categoriaStatistica, categoriaAttivita, causaleDocumento, numeroDocumento, dataInizioRegistrazione, dataFineRegistrazione, dataInizioConsegna, dataFineConsegna, codiceArticoloarticoloSelezionato);
			ListaDocumentiXCliente.SetParametriFiltro(codiciClientiSelezionati, codiceNazione, codiceRegione, codiceProvincia, codiceZona, categoriaStatistica, categoriaAttivita, causaleDocumento, numeroDocumento, dataInizioRegistrazione, dataFineRegistrazione, dataInizioConsegna, dataFineConsegna, codiceArticoloarticoloSelezionato);
			GestioneTipoDocumento.SetParametriFiltro(codiciClientiSelezionati, codiceNazione, codiceRegione, codiceProvincia, codiceZona, categoriaStatistica, categoriaAttivita, causaleDocumento, numeroDocumento, dataInizioRegistrazione, dataFineRegistrazione, dataInizioConsegna, dataFineConsegna, codiceArticoloarticoloSelezionato);

			// Multi-agent users reload the agent list. Others reload clients directly with no
			// agent and type Empty, because ShowTabClienti reloads only for multi-agent users.
			if (_isUtenteMultiAgente == true)
			{
				ShowTabAgenti();
				ListaDocumentiXAgente.LoadDocumentiPerAgente();
				SetRiferimentoAgenteSelezionato();
			}
			else
			{
				ShowTabClienti();
				ListaDocumentiXCliente.LoadDocumentiPerCliente(null, ListaDocumentiXAgente.IsActiveSelectedAll, TipologiaDocumento.Empty);
				SetRiferimentoClienteSelezionato();
			}
		}

		/// <summary>
		/// Pulisce le lista dei clienti da qualsiasi parametro di filtro impostato dal plugin bottom sheet "Impostazioni" e aggiorna la lista dei clienti.
		/// </summary>
		protected void PannelloImpostazioni_Clear()
		{
			// ClearParametri runs before the filters are rebuilt, so the registration dates passed
			// to the lists are whatever values it leaves. Every other filter is null and the
			// document number is 0.
			CloseAllPanels();
			PannelloParametriFiltro.ClearParametri();
			ListaDocumentiXAgente.SetParametriFiltro(null, null, null, null, null, null, null, null, 0, PannelloParametriFiltro.ParametriFiltroDocumento.DateInizioRegistrazione, PannelloParametriFiltro.ParametriFiltroDocumento.DateFineRegistrazione, null, null, null);
			ListaDocumentiXCliente.SetParametriFiltro(null, null, null, null, null, null, null, null, 0, PannelloParametriFiltro.ParametriFiltroDocumento.DateInizioRegistrazione, PannelloParametriFiltro.ParametriFiltroDocumento.DateFineRegistrazione, null, null, null);
			GestioneTipoDocumento.SetParametriFiltro(null, null, null, null, null, null, null, null, 0, PannelloParametriFiltro.ParametriFiltroDocumento.DateInizioRegistrazione, PannelloParametriFiltro.ParametriFiltroDocumento.DateFineRegistrazione, null, null, null);

			if (_isUtenteMultiAgente == true)
			{
				ShowTabAgenti();
				ListaDocumentiXAgente.LoadDocumentiPerAgente();
				SetRiferimentoAgenteSelezionato();
			}
			else
			{
				ShowTabClienti();
			}
		}

		#endregion

		#region Documenti senza righe e riferimenti ai documenti aperti

		/// <summary>
		/// Fixed at construction; decides which tab leads in the constructor, ShowTabClienti and
		/// both filter actions.
		/// </summary>
		private readonly bool _isUtenteMultiAgente;
		protected List<Agente> agentiSelezionati;
		/// <summary>
		/// Filled by the open-documents reply in LoadRiferimentiDocumentiAperti and cleared in
		/// Dispose.
		/// </summary>
		protected List<TestataOrdine> testateAperte;

		/// <summary>
		/// One-shot request: subscribe, then ask for the open documents. The first reply removes
		/// documents without rows and unsubscribes. Subscribing before Send means a reply delivered
		/// during Send is not missed.
		/// </summary>
		private void ClearDocumentiVuoti()
		{
			MessagingCenter.Subscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti", testate =>
			{
				Utility_view.PulisciDocumentiSenzaRighe(testate);
				MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
			});
			MessagingCenter.Send<string>(String.Empty, "GetTestateDocumentiAperti");
		}

		/// <summary>
		/// Starts with an empty list, so testateAperte is not null before the reply arrives, then
		/// replaces it with the first list received.
		/// </summary>
		private void LoadRiferimentiDocumentiAperti()
		{
			testateAperte = new List<TestataOrdine>();
			MessagingCenter.Subscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti", testate =>
			{
				testateAperte = testate;
				MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
			});
			MessagingCenter.Send<string>(String.Empty, "GetTestateDocumentiAperti");
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the child lists and the filter panel, drops the panels and commands, and
		/// empties both lists. Everything runs inside a catch-all, so an exception from one child's
		/// Dispose skips the remaining steps without reaching the caller.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				PannelloParametriFiltro?.Dispose();
				PannelloParametriFiltro = null;
				ListaDocumentiXAgente?.Dispose();
				ListaDocumentiXAgente = null;
				ListaDocumentiXCliente?.Dispose();
				ListaDocumentiXCliente = null;
				GestioneTipoDocumento?.Dispose();
				GestioneTipoDocumento = null;
				PannelloCollegamentiAgente = null;
				PannelloCollegamentiCliente = null;
				PannelloCollegamentiDocumento = null;
				PannelloCollegamentiArticolo = null;
				ShowListaAgenti = null;
				ShowListaClienti = null;
				ShowListaDocumenti = null;
				ShowListaArtcoli = null;
				ResetSelezioneCommand = null;
				OpenFiltro = null;
				CollegamentiOpenCommand = null;
				ImpostazioniOpenCommand = null;
				ImpostazioniCommand = null;
				ShowPDFCommand = null;

				if (agentiSelezionati != null)
				{
					agentiSelezionati.Clear();
					agentiSelezionati = null;
				}

				if (testateAperte != null)
				{
					testateAperte.Clear();
					testateAperte = null;
				}
			}
			catch
			{

			}
		}

		#endregion
	}
}
