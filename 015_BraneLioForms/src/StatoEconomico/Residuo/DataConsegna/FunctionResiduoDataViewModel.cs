/*
 * Builds a step-by-step drill-down over customer order headers: agent, then client, then a
 * delivery address when the client has several, then article. The constructor loads the raw
 * headers once for the cached selected agents. Every tab later rebuilds its list from that same
 * collection, filtered by the choices made on the tabs before it. The child list view models raise
 * PropertyChanged, and the handlers here turn each selection change into header labels, alert
 * flags, visibility of the next tab and the entity shown in the links panels. The tab commands
 * keep exactly one tab active and reload a list only when the choices it was built from have
 * changed.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static Login.BraneLio.Entity.NodoListaFieldGUI;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.Residuo.DataConsegna
{
	/// <summary>
	/// View model of the delivery-date residual function. It owns the four tab lists and the three
	/// links panels, and coordinates them through the base class's RaisePropertyChanged.
	/// </summary>
	public class FunctionResiduoDataViewModel : FunctionViewModelBase
	{
		/// <summary>
		/// Builds everything in a fixed order. Child lists and handlers come first, then the links
		/// panels, then the data load and the first SetRiferimento call, then the commands. The
		/// SetRiferimento methods write to the panels, so the panels must exist before that first
		/// call.
		/// </summary>
		public FunctionResiduoDataViewModel()
		{
			// ----------------------------------------------------------------
			// INIT
			// ----------------------------------------------------------------
			ListaResiduoAgente = new ListaResiduoAgenteViewModel();
			// Handlers are attached before any list is loaded. If loading changes ItemSelezionato
			// or IsActiveSelectedAll, the change already reaches the matching SetRiferimento
			// method.
			ListaResiduoAgente.PropertyChanged += ListaResiduoAgente_PropertyChanged;
			ListaResiduoCliente = new ListaResiduoClienteViewModel();
			// The client list raises the same two property names as the agent list, so one filter
			// pattern serves all three list handlers.
			ListaResiduoCliente.PropertyChanged += ListaResiduoCliente_PropertyChanged;
			ListaResiduoIndirizzo = new ListaResiduoDestinazioneViewModel();
			// The address tab has no links panel of its own. Its handler only updates labels and
			// the article step.
			ListaResiduoIndirizzo.PropertyChanged += ListaResiduoIndirizzo_PropertyChanged;
			GestioneTabArticolo = new GestioneTabArticoloViewModel();
			// The article tab is wrapped in GestioneTabArticolo, and its handler listens only for
			// ArticoloSelezionato. There is no select-all state on this tab.
			GestioneTabArticolo.PropertyChanged += GestioneTabArticolo_PropertyChanged;

			// Init contenuto pannello collegamenti
			PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null, TipoCollegamenti.DEFAULT_LIST_AGENTI, TipoCategoria.RESIDUO_CONSEGNA, TipoCategoriaDocumenti.NESSUNO, false, this.FunctionId);
			// The client panel starts with no agent or client. SetRiferimentoAgenteSelezionato and
			// SetRiferimentoClienteSelezionato fill these in later.
			PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, TipoCollegamenti.DEFAULT_LIST_CLIENTI, TipoCategoria.RESIDUO_CONSEGNA, TipoCategoriaDocumenti.NESSUNO, false, this.FunctionId);
			// Only the article panel is given a document category other than NESSUNO. It receives
			// agent, client and article from the three SetRiferimento methods.
			PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, TipoCollegamenti.DEFAULT_LIST_ARTICOLI, TipoCategoria.RESIDUO_CONSEGNA, TipoCategoriaDocumenti.CentroDIStime, false, this.FunctionId);

			// Recupero agenti selezionati
			_agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

			// ----------------------------------------------------------------
			// Recupero collection ordini (grezze senza raggruppamenti)
			// ----------------------------------------------------------------
			_testateOrdiniGrezzeCollection = GestioneDocumento.GetListaOrdiniInoltrati(
				Ambiente.ambienteCorrente,
				TipoDocumento.ordineCliente,
				false,
				true,
				"T",
				null,
				0,
				0,
				null,
				null,
				null,
				null,
				null,
				null,
				_agentiSelezionati,
				"S",
				null,
				null,
				null,
				null
			);

			// Verifica se è un utente multi agente o meno
			_isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

			// The multi-agent check decides whether the agent step exists at all.
			// IsVisibileTabAgente is assigned only in the multi-agent branch, so a single-agent
			// user never sees the agent tab and starts on clients.
			if (_isUtenteMultiAgente)
			{
				// Multi Agente -> Tab agenti default
				IsActiveResiduoAgente = true;
				// Only the agent tab is made visible here. SetRiferimentoAgenteSelezionato then
				// shows or hides the client, address and article tabs according to the initial
				// selection.
				IsVisibileTabAgente = true;

				// Popolo lista residui agenti
				ListaResiduoAgente.LoadResiduoAgente(_testateOrdiniGrezzeCollection);

				// Set riferimento agente
				SetRiferimentoAgenteSelezionato();

			}
			else
			{
				// Monoagente -> Tab clienti default
				IsActiveResiduoCliente = true;
				// For a single-agent user the client list is loaded with agent null and all-agents
				// true, so it covers every header in the collection. ShowTabClienti never reloads
				// it for this user.
				IsVisibileTabCliente = true;

				// Popolo lista residui clienti (tutti i residui sono inclusi -> quindi il parametro targaAgenteSelezionato non serve e nemmeno il flag isSelezionatoTuttoClienteAgente
				ListaResiduoCliente.LoadResiduoCliente(_testateOrdiniGrezzeCollection, null, true);

				// Set riferimento Cliente
				SetRiferimentoClienteSelezionato();
			}


			// ----------------------------------------------------------------
			// COMMAND
			// ----------------------------------------------------------------
			ShowResiduoAgente = new Command(ShowTabAgenti);
			// Each ShowTab command returns at once if its tab is already active. Tapping the
			// current tab therefore never reloads data or changes the links button.
			ShowResiduoCliente = new Command(ShowTabClienti);
			ShowResiduoIndirizzo = new Command(ShowTabIndirizzi);
			ShowResiduoArticolo = new Command(ShowTabArticoli);
			// Clears only the active tab's selection. The icon that triggers it is shown according
			// to IsIconaResetSelezioneVisibile.
			ResetSelezioneCommand = new Command(ResetSelezione);
			// Toggles the filter of the active list. The filter button is hidden on the articles
			// tab through IsVisibileFiltroResiudo.
			OpenFiltro = new Command(SetFiltroOnTabs);

			// Command (bottine collegamenti)
			CollegamentiOpen = new Command(ShowPanelCollegamenti);

			// Command (bottone impostzioni)
			ImpostazioniCommand = new Command(ShowFunctionSettings);

			// The message name includes FunctionId, so only the instance with that id closes its
			// panels. The string payload is ignored.
			MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{FunctionId}", (msg) =>
			{
				// Closes the general links panel and all three entity panels together. The next
				// ShowPanelCollegamenti call then starts again from closed.
				CloseAllPanels();
			});
		}

		// Per operazione di MultiAgente
		private readonly bool _isUtenteMultiAgente;

		// Collectoin dei docuemnti (totale senza raggruppamenti)
		private readonly List<TestataOrdine> _testateOrdiniGrezzeCollection;

		// Collection agenti selezionati
		private readonly List<Agente> _agentiSelezionati;

		// Agente usato nell'ultimo caricamento di indirizzi e articoli
		private string _agenteIndirizziCaricati;
		/// <summary>
		/// Both fields start null, which equals the null agent used when no single agent is chosen.
		/// ShowTabIndirizzi and ShowTabArticoli compare them with the current agent, because the
		/// other reload checks there look only at client and address references.
		/// </summary>
		private string _agenteArticoliCaricati;

		// Commands
		public Command ShowResiduoAgente { get; private set; }
		public Command ShowResiduoCliente { get; private set; }
		/// <summary>
		/// The address tab is made visible only when the selected client, or the select-all client
		/// state, reports multiple destinations.
		/// </summary>
		public Command ShowResiduoIndirizzo { get; private set; }
		public Command ShowResiduoArticolo { get; private set; }
		/// <summary>
		/// This command has a public setter, unlike the other tab commands. It is assigned once in
		/// the constructor.
		/// </summary>
		public Command ResetSelezioneCommand { get; set; }
		public Command OpenFiltro { get; private set; }

		/// <summary>
		/// Get e Set tab agente selezionato
		/// </summary>
		private bool _isActiveResiduoAgente;
		/// <summary>
		/// The four IsActive setters fire only on a real change. When a ShowTab method writes all
		/// four flags, only the two that flip raise events, each with the two dependent computed
		/// properties.
		/// </summary>
		public bool IsActiveResiduoAgente
		{
			get { return _isActiveResiduoAgente; }
			set
			{
				if (_isActiveResiduoAgente != value)
				{
					_isActiveResiduoAgente = value;
					RaisePropertyChanged("IsActiveResiduoAgente");
					// IsIconaResetSelezioneVisibile and IsVisibileFiltroResiudo are computed from
					// these flags. They must be raised by hand, or the bound icons keep their old
					// state after a tab switch.
					RaisePropertyChanged("IsIconaResetSelezioneVisibile");
					RaisePropertyChanged("IsVisibileFiltroResiudo");
				}
			}
		}

		/// <summary>
		/// Get e Set tab cliente selezionato
		/// </summary>
		private bool _isActiveResiduoCliente;
		public bool IsActiveResiduoCliente
		{
			get { return _isActiveResiduoCliente; }
			set
			{
				if (_isActiveResiduoCliente != value)
				{
					_isActiveResiduoCliente = value;
					RaisePropertyChanged("IsActiveResiduoCliente");
					RaisePropertyChanged("IsIconaResetSelezioneVisibile");
					RaisePropertyChanged("IsVisibileFiltroResiudo");
				}
			}
		}

		/// <summary>
		/// Get e Set tab indirizzo selezionato
		/// </summary>
		private bool _isActiveResiduoIndirizzo;
		public bool IsActiveResiduoIndirizzo
		{
			get { return _isActiveResiduoIndirizzo; }
			set
			{
				if (_isActiveResiduoIndirizzo != value)
				{
					_isActiveResiduoIndirizzo = value;
					RaisePropertyChanged("IsActiveResiduoIndirizzo");
					RaisePropertyChanged("IsIconaResetSelezioneVisibile");
					RaisePropertyChanged("IsVisibileFiltroResiudo");
				}
			}
		}

		/// <summary>
		/// Get e Set tab articolo selezionato
		/// </summary>
		private bool _isActiveResiduoArticolo;
		public bool IsActiveResiduoArticolo
		{
			get { return _isActiveResiduoArticolo; }
			set
			{
				if (_isActiveResiduoArticolo != value)
				{
					_isActiveResiduoArticolo = value;
					RaisePropertyChanged("IsActiveResiduoArticolo");
					RaisePropertyChanged("IsIconaResetSelezioneVisibile");
					RaisePropertyChanged("IsVisibileFiltroResiudo");
				}
			}
		}

		/// <summary>
		/// Determina se deve essere visibile l'icona reset selezione
		/// </summary>
		public bool IsIconaResetSelezioneVisibile
		{
			get
			{
				// Shows the reset icon when the active tab has something to clear: a single item
				// or the select-all state. For example, on the agent tab with select-all on and no
				// item chosen, the first test is true.
				if (IsActiveResiduoAgente && (ListaResiduoAgente.ItemSelezionato != null || ListaResiduoAgente.IsActiveSelectedAll == true))
					return true;

				if (IsActiveResiduoCliente && (ListaResiduoCliente.ItemSelezionato != null || ListaResiduoCliente.IsActiveSelectedAll == true))
					return true;

				if (IsActiveResiduoIndirizzo && (ListaResiduoIndirizzo.ItemSelezionato != null || ListaResiduoIndirizzo.IsActiveSelectedAll == true))
					return true;

				// Articles only check ArticoloSelezionato because that tab has no select-all
				// state.
				if (IsActiveResiduoArticolo && GestioneTabArticolo.ArticoloSelezionato != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Determina se deve essere visibile il filtro (non sul tab articoli)
		/// </summary>
		public bool IsVisibileFiltroResiudo
		{
			get
			{
				// True on every tab except articles. The articles tab toggles its filter itself,
				// so SetFiltroOnTabs ignores it.
				if (IsActiveResiduoArticolo != true)
					return true;

				return false;
			}
		}

		#region [ COMMAND ]

		/// <summary>
		/// Enabled or disabled through IsActiveCollegamenti. Opens the links panel that matches the
		/// active tab.
		/// </summary>
		public Command CollegamentiOpen { get; private set; }
		public Command ImpostazioniCommand { get; private set; }

		/// <summary>
		/// The agent list is loaded once in the constructor, so coming back to this tab never
		/// reloads it.
		/// </summary>
		private void ShowTabAgenti()
		{
			// Se è già attivo non fare nulla 
			if (IsActiveResiduoAgente == true)
				return;

			IsActiveResiduoAgente = true;
			IsActiveResiduoCliente = false;
			IsActiveResiduoIndirizzo = false;
			IsActiveResiduoArticolo = false;

			// The links button follows this tab's own selection. The select-all state leaves it
			// disabled because no single agent can be linked.
			IsActiveCollegamenti = (ListaResiduoAgente.ItemSelezionato != null) ? true : false;

		}

		private void ShowTabClienti()
		{
			// Se è già attivo non fare nulla 
			if (IsActiveResiduoCliente == true)
				return;

			IsActiveResiduoAgente = false;
			IsActiveResiduoCliente = true;
			IsActiveResiduoIndirizzo = false;
			IsActiveResiduoArticolo = false;

			// Evaluated before the possible reload below. SetRiferimentoClienteSelezionato may
			// then set IsActiveCollegamenti again.
			IsActiveCollegamenti = (ListaResiduoCliente.ItemSelezionato != null) ? true : false;

			// Null when no single agent is chosen, which covers select-all, nothing selected and
			// single-agent users.
			string agenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;

			if (_isUtenteMultiAgente)
			{
				// Se sono cambiate le selezioni ricarico i dati
				if (ListaResiduoCliente.IsSelectedAllAgenti != ListaResiduoAgente.IsActiveSelectedAll || ListaResiduoCliente.RiferimentoAgenteSelezionato != agenteSelezionato)
				{
					// Popolo lista residui clienti
					ListaResiduoCliente.LoadResiduoCliente(_testateOrdiniGrezzeCollection, agenteSelezionato, ListaResiduoAgente.IsActiveSelectedAll);

					// Set riferimento Cliente
					SetRiferimentoClienteSelezionato();
				}
			}

		}

		private void ShowTabIndirizzi()
		{
			// Se è già attivo non fare nulla 
			if (IsActiveResiduoIndirizzo == true)
				return;

			IsActiveResiduoAgente = false;
			IsActiveResiduoCliente = false;
			IsActiveResiduoIndirizzo = true;
			IsActiveResiduoArticolo = false;

			// There is no address links panel, so links are always disabled on this tab.
			IsActiveCollegamenti = false;

			string agenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;
			// The chosen client's internal code, or null if select-all or nothing is selected. A
			// null here goes with the all-clients flag passed to the load.
			string clienteSelezionato = ListaResiduoCliente.ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno;

			// Se sono cambiate le selezioni ricarico i dati
			if(ListaResiduoIndirizzo.IsSelectedAllClienti != ListaResiduoCliente.IsActiveSelectedAll || ListaResiduoIndirizzo.RiferimentoClienteSelezionato != clienteSelezionato || _agenteIndirizziCaricati != agenteSelezionato)
			{
				// Popolo lista residui destinazioni
				ListaResiduoIndirizzo.LoadResiduoIndirizzo(_testateOrdiniGrezzeCollection, clienteSelezionato, ListaResiduoCliente.IsActiveSelectedAll, agenteSelezionato);
				// Recorded only after a reload. The next visit compares against the agent this
				// list was really built for.
				_agenteIndirizziCaricati = agenteSelezionato;
			}

			// Set riferimento destinazione
			SetRiferimentoIndirizzoSelezionato();

		}

		private void ShowTabArticoli()
		{
			// Se è già attivo non fare nulla 
			if (IsActiveResiduoArticolo == true)
				return;

			IsActiveResiduoAgente = false;
			IsActiveResiduoCliente = false;
			IsActiveResiduoIndirizzo = false;
			IsActiveResiduoArticolo = true;

			// Based on the article selected before any reload below. If the reload clears it, the
			// handler then runs SetRiferimentoArticoloSelezionato, which disables links again.
			IsActiveCollegamenti = (GestioneTabArticolo.ArticoloSelezionato != null) ? true : false;

			string agenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;
			string clienteSelezionato = ListaResiduoCliente.ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno;
			// The address code of the selected address row, or null when select-all or nothing is
			// chosen.
			string indirizzoDoc = ListaResiduoIndirizzo.ItemSelezionato?.TestataOrdine.IndirizzoDoc.Codice;

			// Il cliente ha le destinazioni multiple
			if (_isClienteMultiDestinazioni == true)
			{
				// Se sono cambiate le selezioni ricarico i dati
				if(GestioneTabArticolo.ListaResiduoArticolo.IsSelectedAllIndirizzi != ListaResiduoIndirizzo.IsActiveSelectedAll || GestioneTabArticolo.ListaResiduoArticolo.RiferimentoIndirizzoSelezionato != indirizzoDoc || GestioneTabArticolo.ListaResiduoArticolo.RiferimentoClienteSelezionato != clienteSelezionato || _agenteArticoliCaricati != agenteSelezionato)
				{
					// Pulisco l'articolo selezionato
					GestioneTabArticolo.ClearItemSelected();

					// Popolo lista residui Articoli
					GestioneTabArticolo.ListaResiduoArticolo.LoadResiduoArticoli(_testateOrdiniGrezzeCollection, clienteSelezionato, ListaResiduoCliente.IsActiveSelectedAll, indirizzoDoc, ListaResiduoIndirizzo.IsActiveSelectedAll, agenteSelezionato);
					// Stored so that a later agent change forces a reload even when client and
					// address stay the same.
					_agenteArticoliCaricati = agenteSelezionato;
				}
			}
			// Il cliente non ha le destinazioni multiple
			else
			{
				// Se sono cambiate le selezioni ricarico i dati
				if (GestioneTabArticolo.ListaResiduoArticolo.IsSelectedAllClienti != ListaResiduoCliente.IsActiveSelectedAll || GestioneTabArticolo.ListaResiduoArticolo.RiferimentoClienteSelezionato != clienteSelezionato || _agenteArticoliCaricati != agenteSelezionato)
				{
					// Pulisco l'articolo selezionato
					GestioneTabArticolo.ClearItemSelected();

					// Passo null come indirizzo perche questo cliente non ha destinazioni multiple
					GestioneTabArticolo.ListaResiduoArticolo.LoadResiduoArticoli(_testateOrdiniGrezzeCollection, clienteSelezionato, ListaResiduoCliente.IsActiveSelectedAll, null, false, agenteSelezionato);
					// Kept the same way as in the multi-destination branch above.
					_agenteArticoliCaricati = agenteSelezionato;
				}
			}

			// Set riferimento articolo
			SetRiferimentoArticoloSelezionato();
		}

		/// <summary>
		/// Only one tab is active at a time, so each branch returns after clearing its own list.
		/// </summary>
		private void ResetSelezione()
		{
			// Cancello la selezione del tab attivo

			if (IsActiveResiduoAgente)
			{
				// Clearing the item and then select-all lets the list handler end in the
				// nothing-selected branch. That branch hides the later tabs and disables links.
				ListaResiduoAgente.ItemSelezionato = null;
				ListaResiduoAgente.IsActiveSelectedAll = false;
				return;
			}

			if (IsActiveResiduoCliente)
			{
				// Same two-step clear for clients. The final nothing-selected state also resets
				// _isClienteMultiDestinazioni and hides the address and article tabs.
				ListaResiduoCliente.ItemSelezionato = null;
				ListaResiduoCliente.IsActiveSelectedAll = false;
				return;
			}

			if (IsActiveResiduoIndirizzo)
			{
				// Clearing the address hides the article tab again through
				// SetRiferimentoIndirizzoSelezionato.
				ListaResiduoIndirizzo.ItemSelezionato = null;
				ListaResiduoIndirizzo.IsActiveSelectedAll = false;
				return;
			}

			if (IsActiveResiduoArticolo)
			{
				// The articles tab only has a single selection, which GestioneTabArticolo clears.
				GestioneTabArticolo.ClearItemSelected();
				return;
			}

		}

		private void SetFiltroOnTabs()
		{
			if (IsActiveResiduoAgente)
			{
				// Inverts the active list's filter visibility. Each list keeps its own state, so
				// switching tabs does not carry the filter across.
				ListaResiduoAgente.IsVisibileFiltro = ListaResiduoAgente.IsVisibileFiltro == true ? false : true;
				return;
			}

			if (IsActiveResiduoCliente)
			{
				ListaResiduoCliente.IsVisibileFiltro = ListaResiduoCliente.IsVisibileFiltro == true ? false : true;
				return;
			}

			if (IsActiveResiduoIndirizzo)
			{
				ListaResiduoIndirizzo.IsVisibileFiltro = ListaResiduoIndirizzo.IsVisibileFiltro == true ? false : true;
				return;
			}

			// Lo faccio direttamente dal tab articoli
		}

		/// <summary>
		/// The general flag is toggled first because the three entity flags below read its new
		/// value.
		/// </summary>
		private void ShowPanelCollegamenti()
		{
			// Visibilità pannello generale
			IsVisibilePannelloCollegamenti = IsVisibilePannelloCollegamenti == true ? false : true;

			// La visibiltià dei singoli pannelli dipende da qual è il tab attivo al momento della chiamata.
			IsVisibilePannelloCollegamentiAgente = IsVisibilePannelloCollegamenti == true && IsActiveResiduoAgente == true ? true : false;
			// At most one entity panel is visible, the one for the active tab. On the address tab
			// the general panel toggles with none of them shown.
			IsVisibilePannelloCollegamentiCliente = IsVisibilePannelloCollegamenti == true && IsActiveResiduoCliente == true ? true : false;
			IsVisibilePannelloCollegamentiArticolo = IsVisibilePannelloCollegamenti == true && IsActiveResiduoArticolo == true ? true : false;
		}

		/// <summary>
		/// Forces every panel flag to false whatever the current tab. The entity setters raise
		/// events only for panels that were open.
		/// </summary>
		protected void CloseAllPanels()
		{
			IsVisibilePannelloCollegamenti = false;
			IsVisibilePannelloCollegamentiAgente = false;
			IsVisibilePannelloCollegamentiCliente = false;
			IsVisibilePannelloCollegamentiArticolo = false;
		}

		private void ShowFunctionSettings()
		{
			// Opens the agent settings popup through PopUpManager. This view model keeps no
			// reference to it.
			PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
		}

		#endregion


		#region [ TAB AGENTI ]

		/// <summary>
		/// Its ItemSelezionato and IsActiveSelectedAll drive SetRiferimentoAgenteSelezionato
		/// through the handler attached in the constructor.
		/// </summary>
		public ListaResiduoAgenteViewModel ListaResiduoAgente { get; private set; }

		private bool _isAlertResiduoAgente;
		/// <summary>
		/// Unlike the IsActive flags, this and the other alert and text setters raise
		/// PropertyChanged on every assignment, even when the value does not change.
		/// </summary>
		public bool IsAlertResiduoAgente
		{
			get { return _isAlertResiduoAgente; }
			set
			{
				_isAlertResiduoAgente = value;
				RaisePropertyChanged("IsAlertResiduoAgente");
			}
		}

		private bool _isVisibileTabAgente;
		/// <summary>
		/// Set true in the constructor only for multi-agent users.
		/// </summary>
		public bool IsVisibileTabAgente
		{
			get { return _isVisibileTabAgente; }
			set
			{
				_isVisibileTabAgente = value;
				RaisePropertyChanged("IsVisibileTabAgente");
			}
		}

		private string _residuoAg_Text1;
		/// <summary>
		/// Text1 is the caption, Text2 the code, and Text3 the description or a prompt, depending
		/// on the selection state.
		/// </summary>
		public string ResiduoAg_Text1
		{
			get { return _residuoAg_Text1; }
			set
			{
				_residuoAg_Text1 = value;
				RaisePropertyChanged("ResiduoAg_Text1");
			}
		}

		private string _residuoAg_Text2;
		public string ResiduoAg_Text2
		{
			get { return _residuoAg_Text2; }
			set
			{
				_residuoAg_Text2 = value;
				RaisePropertyChanged("ResiduoAg_Text2");
			}
		}

		private string _residuoAg_Text3;
		public string ResiduoAg_Text3
		{
			get { return _residuoAg_Text3; }
			set
			{
				_residuoAg_Text3 = value;
				RaisePropertyChanged("ResiduoAg_Text3");
			}
		}

		private string _stileLabelAg2;
		/// <summary>
		/// Holds a style name that the SetRiferimento methods switch between black and red variants
		/// to flag a missing choice.
		/// </summary>
		public string StileLabelAg2
		{
			get { return _stileLabelAg2; }
			set
			{
				_stileLabelAg2 = value;
				RaisePropertyChanged("StileLabelAg2");
			}
		}

		private string _stileLabelAg3;
		public string StileLabelAg3
		{
			get { return _stileLabelAg3; }
			set
			{
				_stileLabelAg3 = value;
				RaisePropertyChanged("StileLabelAg3");
			}
		}

		/// <summary>
		/// Gestisce il cambiamento di stato del residuo agente
		/// </summary>
		private void ListaResiduoAgente_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes of the agent list, such as filter visibility, do not touch
			// the header or the later steps.
			if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
			{
				SetRiferimentoAgenteSelezionato();
			}
		}

		/// <summary>
		/// Gestisce l'aggiornamento delle informazioni del singolo agente selezionato
		/// </summary>
		private void SetRiferimentoAgenteSelezionato()
		{
			// Agente selezionato
			if (ListaResiduoAgente.ItemSelezionato != null)
			{
				// Ricava l'oggetto agente direttametne perche ho il codice interno
				Agente agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaResiduoAgente.ItemSelezionato.TestataOrdine.AgenteDoc.CodiceInterno);

				// Single agent chosen. The full agent record is fetched by internal code to show
				// its code and description and to feed the links panels.
				ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Agente");
				// The lookup result is used without a null check, so the internal code in the
				// order header must resolve to an agent.
				ResiduoAg_Text2 = agente.Codice;
				ResiduoAg_Text3 = agente.Descrizione;

				StileLabelAg2 = "labelNera12(T)";
				StileLabelAg3 = "labelNera12(T)";

				IsAlertResiduoAgente = false;
				IsActiveCollegamenti = true;

				// Aggiorna il collegamento agente
				PannelloCollegamentiAgente.Agente = agente;
				// All three panels get the agent because the client and article links are scoped
				// to it.
				PannelloCollegamentiCliente.Agente = agente;
				PannelloCollegamentiArticolo.Agente = agente;

				// Pulisco i dati per la labels del passo cliente
				ResiduoCli_Text1 = string.Empty;
				// The client step goes back to its red "load clients" prompt, because the client
				// list will be rebuilt for this agent.
				ResiduoCli_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaClienti");
				ResiduoCli_Text3 = string.Empty;

				StileLabelCli2 = "labelRossa15B(T)";
				StileLabelCli3 = "labelNera12(T)";

				// Devo attivare il prossimo step del processo
				IsAlertResiduoCliente = true;
				IsVisibileTabCliente = true;

				// The article tab is hidden until a client is picked again. The address tab is
				// left as it is in this branch.
				IsVisibileTabArticolo = false;
			}
			// Non è selezionato nessun agente ma sono selezionati tutti
			else if (ListaResiduoAgente.IsActiveSelectedAll)
			{
				// Select-all leaves Text2 empty and shows the all-selected label in black, with no
				// alert.
				ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Agente");
				ResiduoAg_Text2 = string.Empty;
				ResiduoAg_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.TuttiSelezionati");

				StileLabelAg2 = "labelNera12(T)";
				StileLabelAg3 = "labelNera12(T)";

				IsAlertResiduoAgente = false;
				IsActiveCollegamenti = false;

				// Aggiorna il collegamento agente
				PannelloCollegamentiAgente.Agente = null;
				// No single agent can be linked, so the panels get null and links stay disabled.
				PannelloCollegamentiCliente.Agente = null;
				PannelloCollegamentiArticolo.Agente = null;

				// Pulisco i dati per la labels del passo cliente
				ResiduoCli_Text1 = string.Empty;
				ResiduoCli_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaClienti");
				ResiduoCli_Text3 = string.Empty;

				StileLabelCli2 = "labelRossa15B(T)";
				StileLabelCli3 = "labelNera12(T)";

				// Devo attivare il prossimo step del processo
				IsAlertResiduoCliente = true;
				// Select-all still unlocks the client step, just like a single agent.
				IsVisibileTabCliente = true;

				IsVisibileTabArticolo = false;
			}
			// Non è selezionato nessun agente
			else
			{
				// Nothing is selected, so the description slot shows a red prompt and the agent
				// alert is raised.
				ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Agente");
				ResiduoAg_Text2 = string.Empty;
				ResiduoAg_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.SelezionareAgente");

				StileLabelAg2 = "labelNera12(T)";
				StileLabelAg3 = "labelRossaPiccola";

				IsAlertResiduoAgente = true;
				IsActiveCollegamenti = false;

				// Aggiorna il collegamento agente
				PannelloCollegamentiAgente.Agente = null;
				PannelloCollegamentiCliente.Agente = null;
				PannelloCollegamentiArticolo.Agente = null;

				// Devo disattivare il prossimo step del processo
				IsAlertResiduoCliente = false;
				// Every later step is hidden, so the user cannot reach clients, addresses or
				// articles without an agent choice.
				IsVisibileTabCliente = false;
				IsVisibileTabIndirizzo = false;

				IsVisibileTabArticolo = false;
			}


			// Raised here because a selection change inside the child list does not pass through
			// any IsActive setter.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}

		#endregion

		#region [ TAB CLIENTI ]

		/// <summary>
		/// Loaded in the constructor for single-agent users, and otherwise by ShowTabClienti when
		/// the agent choice changes.
		/// </summary>
		public ListaResiduoClienteViewModel ListaResiduoCliente { get; private set; }

		// Indica se il cliente selezionato ha destinazioni multiple
		private bool _isClienteMultiDestinazioni;

		private bool _isAlertResiduoCliente;
		public bool IsAlertResiduoCliente
		{
			get { return _isAlertResiduoCliente; }
			set
			{
				_isAlertResiduoCliente = value;
				RaisePropertyChanged("IsAlertResiduoCliente");
			}
		}

		private bool _isVisibileTabCliente;
		/// <summary>
		/// Shown by the agent step or by the constructor, and hidden when no agent is chosen.
		/// </summary>
		public bool IsVisibileTabCliente
		{
			get { return _isVisibileTabCliente; }
			set
			{
				_isVisibileTabCliente = value;
				RaisePropertyChanged("IsVisibileTabCliente");
			}
		}

		private string _residuoCli_Text1;
		public string ResiduoCli_Text1
		{
			get { return _residuoCli_Text1; }
			set
			{
				_residuoCli_Text1 = value;
				RaisePropertyChanged("ResiduoCli_Text1");
			}
		}

		private string _residuoCli_Text2;
		public string ResiduoCli_Text2
		{
			get { return _residuoCli_Text2; }
			set
			{
				_residuoCli_Text2 = value;
				RaisePropertyChanged("ResiduoCli_Text2");
			}
		}

		private string _residuoCli_Text3;
		public string ResiduoCli_Text3
		{
			get { return _residuoCli_Text3; }
			set
			{
				_residuoCli_Text3 = value;
				RaisePropertyChanged("ResiduoCli_Text3");
			}
		}

		private string _stileLabelCli2;
		public string StileLabelCli2
		{
			get { return _stileLabelCli2; }
			set
			{
				_stileLabelCli2 = value;
				RaisePropertyChanged("StileLabelCli2");
			}
		}

		private string _stileLabelCli3;
		public string StileLabelCli3
		{
			get { return _stileLabelCli3; }
			set
			{
				_stileLabelCli3 = value;
				RaisePropertyChanged("StileLabelCli3");
			}
		}

		/// <summary>
		/// Gestisce il cambiamento di stato del residuo cliente
		/// </summary>
		private void ListaResiduoCliente_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
			{
				// Recomputes the client header, the links panels and which step follows, addresses
				// or articles.
				SetRiferimentoClienteSelezionato();
			}
		}

		/// <summary>
		/// Gestisce l'aggiornamento delle informazioni del singolo cliente selezionato
		/// </summary>
		private void SetRiferimentoClienteSelezionato()
		{
			// Cliente selezionato
			if (ListaResiduoCliente.ItemSelezionato != null)
			{
				// Ricava l'oggetto cliente direttametne perche ho il codice interno
				Cliente cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaResiduoCliente.ItemSelezionato.TestataOrdine.ClienteDoc.CodiceInterno, false);

				// Single client chosen. The full client record is fetched by internal code, and
				// the trailing false is passed through to GestioneSoggetto unchanged.
				ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Cliente");
				// The lookup result is used without a null check, just like the agent lookup.
				ResiduoCli_Text2 = cliente.Codice;
				ResiduoCli_Text3 = cliente.Descrizione;

				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelNera12(T)";

				IsAlertResiduoCliente = false;
				IsActiveCollegamenti = true;

				// Aggiorna il collegamento cliente
				PannelloCollegamentiCliente.Cliente = cliente;
				// The article panel gets the client too. The agent panel is left alone.
				PannelloCollegamentiArticolo.Cliente = cliente;

				// Verifico se questo cliente ha le destiazioni multiple
				_isClienteMultiDestinazioni = ListaResiduoCliente.IsSelectedClienteMultiIndirizzo();

				// Stored in the field so that ShowTabArticoli later knows whether an address
				// filter applies.
				if (_isClienteMultiDestinazioni == true)
				{
					// With multiple destinations the address step follows. It is reset to its red
					// load prompt.
					ResiduoInd_Text1 = string.Empty;
					ResiduoInd_Text2 = "Carica indirizzi";
					ResiduoInd_Text3 = string.Empty;

					StileLabelInd2 = "labelRossa15B(T)";
					StileLabelInd3 = "labelNera12(T)";

					// Devo attivare il prossimo step del processo
					IsAlertResiduoIndirizzo = true;
					IsVisibileTabIndirizzo = true;

					// Articles stay hidden until an address choice unlocks them.
					IsAlertResiduoArticolo = false;
					IsVisibileTabArticolo = false;
				}
				else
				{
					// With one destination the address step is skipped and the article step opens
					// directly.
					ResiduoArt_Text1 = string.Empty;
					ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaArticoli");
					ResiduoArt_Text3 = string.Empty;

					StileLabelArt2 = "labelRossa15B(T)";
					StileLabelArt3 = "labelNera12(T)";

					// Devo attivare il prossimo step del processo
					IsAlertResiduoArticolo = true;
					IsVisibileTabArticolo = true;

					IsAlertResiduoIndirizzo = false;
					// The address tab is hidden so a stale address list from an earlier client
					// cannot be opened.
					IsVisibileTabIndirizzo = false;
				}
			}
			// Non è selezionato nessun cliente ma sono selezionati tutti
			else if (ListaResiduoCliente.IsActiveSelectedAll)
			{
				// Select-all clients. The header shows the all-selected label, and the panels get
				// null because there is no single client.
				ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Cliente");
				ResiduoCli_Text2 = string.Empty;
				ResiduoCli_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.TuttiSelezionati");

				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelNera12(T)";

				IsAlertResiduoCliente = false;
				IsActiveCollegamenti = false;

				// Aggiorna il collegamento cliente
				PannelloCollegamentiCliente.Cliente = null;
				PannelloCollegamentiArticolo.Cliente = null;

				// Verifico se questo cliente ha le destiazioni multiple
				_isClienteMultiDestinazioni = ListaResiduoCliente.IsSelectedClienteMultiIndirizzo();

				if (_isClienteMultiDestinazioni == true)
				{
					ResiduoInd_Text1 = string.Empty;
					ResiduoInd_Text2 = "Carica indirizzi";
					ResiduoInd_Text3 = string.Empty;

					StileLabelInd2 = "labelRossa15B(T)";
					StileLabelInd3 = "labelNera12(T)";

					// Devo attivare il prossimo step del processo
					IsAlertResiduoIndirizzo = true;
					IsVisibileTabIndirizzo = true;

					IsAlertResiduoArticolo = false;
					IsVisibileTabArticolo = false;
				}
				else
				{
					ResiduoArt_Text1 = string.Empty;
					ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaArticoli");
					ResiduoArt_Text3 = string.Empty;

					StileLabelArt2 = "labelRossa15B(T)";
					StileLabelArt3 = "labelNera12(T)";

					// Devo attivare il prossimo step del processo
					IsAlertResiduoArticolo = true;
					IsVisibileTabArticolo = true;

					IsAlertResiduoIndirizzo = false;
					IsVisibileTabIndirizzo = false;
				}
			}
			// Non è selezionato nessun cliente
			else
			{
				// No client. The header shows a red prompt, and the multi-destination flag is
				// reset below so ShowTabArticoli cannot use a stale value.
				ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Cliente");
				ResiduoCli_Text2 = string.Empty;
				ResiduoCli_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.SelezionareCliente");

				StileLabelCli2 = "labelNera12(T)";
				StileLabelCli3 = "labelRossaPiccola";

				IsAlertResiduoCliente = true;
				IsActiveCollegamenti = false;

				// Aggiorna il collegamento cliente
				PannelloCollegamentiCliente.Cliente = null;
				PannelloCollegamentiArticolo.Cliente = null;

				// Devo disattivare i prossimi step del processo
				_isClienteMultiDestinazioni = false;

				// Both later steps lose their alerts and are hidden.
				IsAlertResiduoIndirizzo = false;
				IsAlertResiduoArticolo = false;

				IsVisibileTabIndirizzo = false;
				IsVisibileTabArticolo = false;
			}

			// Raised for the same reason as at the end of the agent method.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}

		#endregion


		#region [ TAB INDIRIZZO ]

		/// <summary>
		/// Loaded only by ShowTabIndirizzi, filtered by the client and agent choices made so far.
		/// </summary>
		public ListaResiduoDestinazioneViewModel ListaResiduoIndirizzo { get; private set; }

		private bool _isAlertResiduoIndirizzo;
		public bool IsAlertResiduoIndirizzo
		{
			get { return _isAlertResiduoIndirizzo; }
			set
			{
				_isAlertResiduoIndirizzo = value;
				RaisePropertyChanged("IsAlertResiduoIndirizzo");
			}
		}

		private bool _isVisibileTabIndirizzo;
		public bool IsVisibileTabIndirizzo
		{
			get { return _isVisibileTabIndirizzo; }
			set
			{
				_isVisibileTabIndirizzo = value;
				RaisePropertyChanged("IsVisibileTabIndirizzo");
			}
		}

		private string _residuoInd_Text1;
		public string ResiduoInd_Text1
		{
			get { return _residuoInd_Text1; }
			set
			{
				_residuoInd_Text1 = value;
				RaisePropertyChanged("ResiduoInd_Text1");
			}
		}

		private string _residuoInd_Text2;
		public string ResiduoInd_Text2
		{
			get { return _residuoInd_Text2; }
			set
			{
				_residuoInd_Text2 = value;
				RaisePropertyChanged("ResiduoInd_Text2");
			}
		}

		private string _residuoInd_Text3;
		public string ResiduoInd_Text3
		{
			get { return _residuoInd_Text3; }
			set
			{
				_residuoInd_Text3 = value;
				RaisePropertyChanged("ResiduoInd_Text3");
			}
		}

		private string _stileLabelInd2;
		public string StileLabelInd2
		{
			get { return _stileLabelInd2; }
			set
			{
				_stileLabelInd2 = value;
				RaisePropertyChanged("StileLabelInd2");
			}
		}

		private string _stileLabelInd3;
		public string StileLabelInd3
		{
			get { return _stileLabelInd3; }
			set
			{
				_stileLabelInd3 = value;
				RaisePropertyChanged("StileLabelInd3");
			}
		}

		/// <summary>
		/// Gestisce il cambiamento di stato del residuo indirizzo
		/// </summary>
		private void ListaResiduoIndirizzo_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
			{
				// Selection changes refresh the address header and show or hide the article tab.
				SetRiferimentoIndirizzoSelezionato();
			}
		}

		/// <summary>
		/// Gestisce l'aggiornamento delle informazioni del singolo indirizzo selezionato
		/// </summary>
		private void SetRiferimentoIndirizzoSelezionato()
		{
			// Destinazione selezionata
			if (ListaResiduoIndirizzo.ItemSelezionato != null)
			{
				// The address code and full address come straight from the order header of the
				// selected row. No lookup is made.
				ResiduoInd_Text1 = "Indirizzo";
				ResiduoInd_Text2 = ListaResiduoIndirizzo.ItemSelezionato.TestataOrdine.IndirizzoDoc.Codice;
				ResiduoInd_Text3 = ListaResiduoIndirizzo.ItemSelezionato.TestataOrdine.IndirizzoDoc.IndirizzoCompleto;

				StileLabelInd2 = "labelNera12(T)";
				StileLabelInd3 = "labelNera12(T)";

				IsAlertResiduoIndirizzo = false;
				// Links stay disabled because there is no address panel to open.
				IsActiveCollegamenti = false;

				ResiduoArt_Text1 = string.Empty;
				// The article step is reset to its load prompt, because the article list depends
				// on this address.
				ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaArticoli");
				ResiduoArt_Text3 = string.Empty;

				StileLabelArt2 = "labelRossa15B(T)";
				StileLabelArt3 = "labelNera12(T)";

				// Devo attivare il prossimo step del processo
				IsAlertResiduoArticolo = true;
				IsVisibileTabArticolo = true;
			}
			// Non è selezionato nessuna destinazione ma sono selezionate tutte
			else if (ListaResiduoIndirizzo.IsActiveSelectedAll)
			{
				// Select-all addresses unlocks articles just like a single address.
				ResiduoInd_Text1 = "Indirizzo";
				ResiduoInd_Text2 = string.Empty;
				ResiduoInd_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.TuttiSelezionati");

				StileLabelInd2 = "labelNera12(T)";
				StileLabelInd3 = "labelNera12(T)";

				IsAlertResiduoIndirizzo = false;
				IsActiveCollegamenti = false;

				ResiduoArt_Text1 = string.Empty;
				ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduoData.CaricaArticoli");
				ResiduoArt_Text3 = string.Empty;

				StileLabelArt2 = "labelRossa15B(T)";
				StileLabelArt3 = "labelNera12(T)";

				// Devo attivare il prossimo step del processo
				IsAlertResiduoArticolo = true;
				IsVisibileTabArticolo = true;
			}
			// Non è selezionato nessun indirizzo
			else
			{
				// No address. The article tab is hidden again, so the user must pick an address or
				// select-all first.
				ResiduoInd_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Indirizzo");
				ResiduoInd_Text2 = string.Empty;
				ResiduoInd_Text3 = "Selezionare indirizzo";

				StileLabelInd2 = "labelNera12(T)";
				StileLabelInd3 = "labelRossaPiccola";

				IsAlertResiduoIndirizzo = true;
				IsActiveCollegamenti = false;

				// Devo (ri)disattivare il prossimo step del processo
				IsAlertResiduoArticolo = false;
				IsVisibileTabArticolo = false;
			}

			// Keeps the reset icon in step with the address selection.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}
		#endregion


		#region [ TAB ARTICOLO ]

		/// <summary>
		/// Holds the article list and ArticoloSelezionato. ShowTabArticoli loads the list and
		/// clears the selection through ClearItemSelected.
		/// </summary>
		public GestioneTabArticoloViewModel GestioneTabArticolo { get; private set; }

		private bool _isAlertResiduoArticolo;
		public bool IsAlertResiduoArticolo
		{
			get { return _isAlertResiduoArticolo; }
			set
			{
				_isAlertResiduoArticolo = value;
				RaisePropertyChanged("IsAlertResiduoArticolo");
			}
		}

		private bool _isVisibileTabArticolo;
		/// <summary>
		/// Shown by the client or address step once the article filter is complete.
		/// </summary>
		public bool IsVisibileTabArticolo
		{
			get { return _isVisibileTabArticolo; }
			set
			{
				_isVisibileTabArticolo = value;
				RaisePropertyChanged("IsVisibileTabArticolo");
			}
		}

		private string _residuoArt_Text1;
		public string ResiduoArt_Text1
		{
			get { return _residuoArt_Text1; }
			set
			{
				_residuoArt_Text1 = value;
				RaisePropertyChanged("ResiduoArt_Text1");
			}
		}

		private string _residuoArt_Text2;
		public string ResiduoArt_Text2
		{
			get { return _residuoArt_Text2; }
			set
			{
				_residuoArt_Text2 = value;
				RaisePropertyChanged("ResiduoArt_Text2");
			}
		}

		private string _residuoArt_Text3;
		public string ResiduoArt_Text3
		{
			get { return _residuoArt_Text3; }
			set
			{
				_residuoArt_Text3 = value;
				RaisePropertyChanged("ResiduoArt_Text3");
			}
		}

		private string _stileLabelArt2;
		public string StileLabelArt2
		{
			get { return _stileLabelArt2; }
			set
			{
				_stileLabelArt2 = value;
				RaisePropertyChanged("StileLabelArt2");
			}
		}

		private string _stileLabelArt3;
		public string StileLabelArt3
		{
			get { return _stileLabelArt3; }
			set
			{
				_stileLabelArt3 = value;
				RaisePropertyChanged("StileLabelArt3");
			}
		}

		/// <summary>
		/// Gestisce il cambiamento di stato del residuo articolo
		/// </summary>
		private void GestioneTabArticolo_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ArticoloSelezionato")
			{
				// Updates the article header and the article links panel.
				SetRiferimentoArticoloSelezionato();
			}
		}

		/// <summary>
		/// Gestisce l'aggiornamento delle informazioni dell'articolo selezionato
		/// </summary>
		private void SetRiferimentoArticoloSelezionato()
		{
			// Articolo selezionato
			if (GestioneTabArticolo.ArticoloSelezionato != null)
			{
				// Il codice articolo ce l'ho, vado a recuperare l'oggetto
				bool? isArticoloFoto = null;
				// Only the code is available from the selection, so the full article is fetched.
				// The photo flag is passed as null.
				Articolo articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodice(GestioneTabArticolo.ArticoloSelezionato.Codice, isArticoloFoto);

				ResiduoArt_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Articolo");
				// The article is used without a null check, so the code must resolve.
				ResiduoArt_Text2 = articolo.Codice;
				ResiduoArt_Text3 = articolo.Descrizione;

				StileLabelArt2 = "labelNera12(T)";
				StileLabelArt3 = "labelNera12(T)";

				IsAlertResiduoArticolo = false;
				// A chosen article enables links, which ShowPanelCollegamenti opens on the article
				// panel.
				IsActiveCollegamenti = true;

				// Aggiorna il collegamento articolo
				PannelloCollegamentiArticolo.Articolo = articolo;
			}
			else
			{
				// No article. The header shows a red prompt, and links stay disabled.
				ResiduoArt_Text1 = TranslateHelper.GetLabel("FunctionResiduoData.Articolo");
				ResiduoArt_Text2 = string.Empty;
				ResiduoArt_Text3 = TranslateHelper.GetLabel("FunctionResiduoData.SelezionareArticolo");

				StileLabelArt2 = "labelNera12(T)";
				StileLabelArt3 = "labelRossaPiccola";

				IsAlertResiduoArticolo = true;
				IsActiveCollegamenti = false;

				// Aggiorna il collegamento articolo
				PannelloCollegamentiArticolo.Articolo = null;
			}


			// Raised so the reset icon hides once the article is cleared.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}
		#endregion

		#region [ PANNELLO COLLEGAMENTI ]

		// ViewModel pannelli collegamenti
		public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }
		public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }
		/// <summary>
		/// Gets agent, client and article, each from its own SetRiferimento method.
		/// </summary>
		public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get; private set; }

		/// <summary>
		/// Get e Set backbone collegamenti
		/// </summary>
		private bool _isActiveCollegamenti;
		/// <summary>
		/// Overwritten by whichever ShowTab or SetRiferimento method ran last. It is not limited to
		/// the active tab.
		/// </summary>
		public bool IsActiveCollegamenti
		{
			get { return _isActiveCollegamenti; }
			set
			{
				_isActiveCollegamenti = value;
				RaisePropertyChanged("IsActiveCollegamenti");
			}
		}

		/// <summary>
		/// Get e Set visibilità pannello generale collegamenti
		/// </summary>
		private bool _isVisibilePannelloCollegamenti;
		public bool IsVisibilePannelloCollegamenti
		{
			get { return _isVisibilePannelloCollegamenti; }
			set
			{
				_isVisibilePannelloCollegamenti = value;
				RaisePropertyChanged("IsVisibilePannelloCollegamenti");
				// LabelCollegamenti has no field of its own. It is raised here because it picks
				// one of two labels from this flag.
				RaisePropertyChanged("LabelCollegamenti");
			}
		}

		/// <summary>
		/// Get e Set visibilità pannello agente
		/// </summary>
		private bool _isVisibilePannelloCollegamentiAgente;
		/// <summary>
		/// The three entity setters fire only on change, so CloseAllPanels raises events only for
		/// panels that were open.
		/// </summary>
		public bool IsVisibilePannelloCollegamentiAgente
		{
			get { return _isVisibilePannelloCollegamentiAgente; }
			set
			{
				if (_isVisibilePannelloCollegamentiAgente != value)
				{
					_isVisibilePannelloCollegamentiAgente = value;
					RaisePropertyChanged("IsVisibilePannelloCollegamentiAgente");
				}
			}
		}

		/// <summary>
		/// Get e Set visibilità pannello cliente
		/// </summary>
		private bool _isVisibilePannelloCollegamentiCliente;
		public bool IsVisibilePannelloCollegamentiCliente
		{
			get { return _isVisibilePannelloCollegamentiCliente; }
			set
			{
				if (_isVisibilePannelloCollegamentiCliente != value)
				{
					_isVisibilePannelloCollegamentiCliente = value;
					RaisePropertyChanged("IsVisibilePannelloCollegamentiCliente");
				}
			}
		}

		/// <summary>
		/// Get e Set visibilità articolo
		/// </summary>
		private bool _isVisibilePannelloCollegamentiArticolo;
		public bool IsVisibilePannelloCollegamentiArticolo
		{
			get { return _isVisibilePannelloCollegamentiArticolo; }
			set
			{
				if (_isVisibilePannelloCollegamentiArticolo != value)
				{
					_isVisibilePannelloCollegamentiArticolo = value;
					RaisePropertyChanged("IsVisibilePannelloCollegamentiArticolo");
				}
			}
		}

		// Label collegamenti
		public string LabelCollegamenti => IsVisibilePannelloCollegamenti == false ? TranslateHelper.GetLabel("FunctionResiduoData.<Collegamenti") : TranslateHelper.GetLabel("FunctionResiduoData.Collegamenti>");

		#endregion
	}
}
