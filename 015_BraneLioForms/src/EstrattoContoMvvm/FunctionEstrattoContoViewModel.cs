/*
 * View model for a customer account-statement screen with two tabs: a customer list and the detail
 * documents of the selected customer, plus toggleable links and settings panels. The filter
 * panel's search command loads the customer list. Selection changes in that list arrive through
 * its PropertyChanged event and rewrite the tab header labels, styles and alert flags, and enable
 * the links panel. Opening the documents tab loads detail rows only when the selected customer's
 * internal code differs from the one already loaded. The PDF command builds a statement from the
 * selected customer and the loaded rows, then hands an attachment viewer model to MessagingCenter.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BraneLio.Forms.StatoEconomico.PannelloFiltro;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Login.BraneLio.BLL;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.EstrattoContoMvvm
{
	public class FunctionEstrattoContoViewModel : UtilityMvvm.FunctionViewModelBase
	{
		/// <summary>
		/// Evaluated once, when the instance is created; later changes to the environment are not
		/// reflected here.
		/// </summary>
		public bool IsEnabledImpostazioni { get; private set; } = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

		public FunctionEstrattoContoViewModel()
		{
			ListaClienti = new ListaEstrattoContoClienteViewModel();
			ListaClienti.PropertyChanged += ListaClienti_PropertyChanged;

			ListaDocumenti = new DettaglioEstrattoContoViewModel();

			PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.ClientiEConcorrenti, NodoListaFieldGUI.TipoCategoria.NONE, NodoListaFieldGUI.TipoCategoriaDocumenti.NONE, false, FunctionId);

			PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, true, false, false)
			{
				CercaCommand = new Command(PannelloImpostazioni_Search),
				CloseAllPannel = new Command(CloseAllPanels)
			};
			// Runs one search with the filter's initial values, which also activates the customer
			// tab and fills the headers. It runs before the commands below are assigned, so those
			// properties are still null during this call.
			PannelloImpostazioni_Search();

			ShowTabClientiCommand = new Command(ShowTabClienti);
			ShowTabDocumentiCommand = new Command(ShowTabDocumenti);
			ResetSelezioneCommand = new Command(ResetSelezione);
			SetVisibilitaFiltroCommand = new Command(SetVisibilitaFiltro);
			CollegamentiOpen = new Command(ShowPanelCollegamenti);
			ImpostazioniOpen = new Command(ShowPanelImpostazioni);
			ImpostazioniCommand = new Command(ShowFunctionSettings);
			PDFCommand =new Command(OpenPdfEstrattoConto);

			// The message key carries FunctionId, so a close request only reaches the panels of
			// the instance with that id.
			MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{FunctionId}", (msg) =>
			{
				CloseAllPanels();
			});
		}

		#region Comandi globali

		public Command ShowTabClientiCommand { get; private set; }
		public Command ShowTabDocumentiCommand { get; private set; }

		public Command ResetSelezioneCommand { get; private set; }
		public Command SetVisibilitaFiltroCommand { get; private set; }
		#endregion

		#region Proprietà visibilità tabs

		private bool _isActiveTabClienti;
		/// <summary>
		/// Also raises the computed icon properties, because both read this flag and the view would
		/// not refresh them otherwise.
		/// </summary>
		public bool IsActiveTabClienti
		{
			get { return this._isActiveTabClienti; }
			set
			{
				this._isActiveTabClienti = value;
				RaisePropertyChanged("IsActiveTabClienti");
				RaisePropertyChanged("IsIconaFiltroVisibile");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");
			}
		}

		private bool _isActiveTabDocumenti;
		/// <summary>
		/// Besides the icons, IsEnabledPDF depends on this flag, so it is raised too.
		/// </summary>
		public bool IsActiveTabDocumenti
		{
			get { return this._isActiveTabDocumenti; }
			set
			{
				this._isActiveTabDocumenti = value;
				RaisePropertyChanged("IsActiveTabDocumenti");
				RaisePropertyChanged("IsIconaFiltroVisibile");
				RaisePropertyChanged("IsIconaResetSelezioneVisibile");
				RaisePropertyChanged("IsEnabledPDF");
			}
		}

		public bool IsIconaFiltroVisibile
		{
			get
			{
				return IsActiveTabClienti;
			}
		}

		/// <summary>
		/// Needs both the customer tab and a selection. SetRiferimentoClienteSelezionato re-raises
		/// this property whenever the selection changes.
		/// </summary>
		public bool IsIconaResetSelezioneVisibile
		{
			get
			{
				return IsActiveTabClienti && ListaClienti.ItemSelezionato != null;
			}
		}

		/// <summary>
		/// The guard makes a repeated tap on the active tab do nothing. Links become active only
		/// when a customer is selected.
		/// </summary>
		private void ShowTabClienti()
		{
			if (!IsActiveTabClienti)
			{
				this.IsActiveTabClienti = true;
				this.IsActiveTabDocumenti = false;
				this.IsActiveCollegamenti= ListaClienti.ItemSelezionato!=null;
			}
		}

		/// <summary>
		/// Switching to documents always disables the links. cod is null when nothing is selected.
		/// </summary>
		private void ShowTabDocumenti()
		{
			if (!IsActiveTabDocumenti)
			{
				this.IsActiveTabClienti = false;
				this.IsActiveTabDocumenti = true;
				this.IsActiveCollegamenti = false;

				var cod= ListaClienti.ItemSelezionato?.RigaEstrattoConto.ClienteCorrente.CodiceInterno;
				// Reloads only on a change of customer. For example, if customer code X is already
				// loaded and still selected, nothing is reloaded and the header keeps its current
				// text.
				if (ListaDocumenti.RiferimentoClienteSelezionato != cod)
				{
					ListaDocumenti.LoadDataListaDettaglioEstrattoContoCliente(cod);
					SetRiferimentoDocumentoSelezionato();
				}
			}
		}

		/// <summary>
		/// Only acts on the customer tab. If the list raises PropertyChanged for ItemSelezionato,
		/// the handler below then switches the headers to the "select a customer" state.
		/// </summary>
		private void ResetSelezione()
		{
			if (this.IsActiveTabClienti)
			{
				ListaClienti.ItemSelezionato = null;
			}
		}

		private void SetVisibilitaFiltro()
		{
			if (this.IsActiveTabClienti)
			{
				ListaClienti.IsVisibileFiltro = !ListaClienti.IsVisibileFiltro;
			}
		}
		#endregion

		#region Collegamenti, settings, pdf
		public Command CollegamentiOpen { get; private set; }

		public Command ImpostazioniOpen { get; private set; }

		public Command ImpostazioniCommand { get; private set; }

		public Command PDFCommand { get; private set; }

		/// <summary>
		/// Enabled only on the documents tab, whose opening has just loaded the rows of the
		/// currently selected customer, so the PDF below matches that customer.
		/// </summary>
		public bool IsEnabledPDF
		{
			get { return IsActiveTabDocumenti; }
		}

		/// <summary>
		/// Toggles the links panel and closes settings when links open. The customer-links subpanel
		/// shows only while links are open and the customer tab is active. For example, a first tap
		/// on the customer tab sets links and subpanel to true and settings to false; a second tap
		/// sets links and subpanel to false.
		/// </summary>
		private void ShowPanelCollegamenti()
		{
			this.IsVisibilePannelloCollegamenti = !this.IsVisibilePannelloCollegamenti;
			if (IsVisibilePannelloCollegamenti)
				IsVisibilePannelloImpostazioni = false;

			IsVisibilePannelloCollegamentiCliente = IsVisibilePannelloCollegamenti && IsActiveTabClienti;
		}

		/// <summary>
		/// Whether settings open or close, the customer-links subpanel is hidden.
		/// </summary>
		private void ShowPanelImpostazioni()
		{
			this.IsVisibilePannelloImpostazioni = !this.IsVisibilePannelloImpostazioni;
			if (IsVisibilePannelloImpostazioni)
				this.IsVisibilePannelloCollegamenti = false;

			IsVisibilePannelloCollegamentiCliente = false;
		}

		/// <summary>
		/// Shared by the search, the FunctionId close message and the filter panel's CloseAllPannel
		/// command.
		/// </summary>
		protected void CloseAllPanels()
		{
			IsVisibilePannelloCollegamenti = false;
			IsVisibilePannelloImpostazioni = false;
			IsVisibilePannelloCollegamentiCliente = false;
		}

		private void ShowFunctionSettings()
		{
			PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(width: 1000, height: 700));
		}

		/// <summary>
		/// Does nothing without a selected customer.
		/// </summary>
		private void OpenPdfEstrattoConto()
		{
			if (ListaClienti.ItemSelezionato!=null)
			{
				var cliente = ListaClienti.ItemSelezionato.RigaEstrattoConto.ClienteCorrente;

				// The platform generator returns a file name without extension. The full path is
				// the environment's base directory plus that name and ".pdf".
				var nomeFile = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFEstrattoConto(cliente,
					 ListaDocumenti.ListaDettaglioDocumentoCompleteCollection.Select(i => i.RigaEstrattoConto).ToList());

				nomeFile = Path.Combine(Ambiente.ambienteCorrente.baseDirectory,nomeFile + ".pdf");

				// A missing legal-address e-mail becomes an empty recipient rather than null.
				var mail = cliente.IndirizzoSedeLegale.EMailAddress ?? string.Empty;
				var oggetto = TranslateHelper.GetLabel("FunctionEstrattoConto.EstrattoContoCliente");

				var viewModelAllegato = new VisualizzatoreAllegatoViewModel(oggetto, nomeFile);
				viewModelAllegato.SetRiferimentiMail(new string[] { mail }, null, oggetto, String.Empty);

				// The viewer is opened by whichever subscriber listens for "openAllegatoBacheca".
				MessagingCenter.Send(viewModelAllegato, "openAllegatoBacheca");
			}
		}
		#endregion

		#region ListaClienti

		public ListaEstrattoContoClienteViewModel ListaClienti { get; private set; }

		private bool _isAlertTabClienti;
		public bool IsAlertTabClienti
		{
			get { return this._isAlertTabClienti; }
			set
			{
				this._isAlertTabClienti = value;
				RaisePropertyChanged("IsAlertTabClienti");
			}
		}

		private string _tabClienti_Label1;
		public string TabClienti_Label1
		{
			get { return this._tabClienti_Label1; }
			set
			{
				this._tabClienti_Label1 = value;
				RaisePropertyChanged("TabClienti_Label1");
			}
		}

		private string _tabClienti_Label2;
		public string TabClienti_Label2
		{
			get { return this._tabClienti_Label2; }
			set
			{
				this._tabClienti_Label2 = value;
				RaisePropertyChanged("TabClienti_Label2");
			}
		}

		private string _tabClienti_Label3;
		public string TabClienti_Label3
		{
			get { return this._tabClienti_Label3; }
			set
			{
				this._tabClienti_Label3 = value;
				RaisePropertyChanged("TabClienti_Label3");
			}
		}

		private string _tabClienti_Style2;
		public string TabClienti_Style2
		{
			get { return this._tabClienti_Style2; }
			set
			{
				this._tabClienti_Style2 = value;
				RaisePropertyChanged("TabClienti_Style2");
			}
		}

		private string _tabClienti_Style3;
		public string TabClienti_Style3
		{
			get { return this._tabClienti_Style3; }
			set
			{
				this._tabClienti_Style3 = value;
				RaisePropertyChanged("TabClienti_Style3");
			}
		}

		/// <summary>
		/// Only ItemSelezionato changes affect this view model; all other properties of the list
		/// are ignored.
		/// </summary>
		private void ListaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "ItemSelezionato")
			{
				SetRiferimentoClienteSelezionato();
			}
		}

		/// <summary>
		/// With a selection, the full Cliente is fetched by internal code, the customer header
		/// shows its code and description, and the documents tab appears with an alert asking to
		/// load documents. Without one, the header asks the user to pick a customer, and both the
		/// documents tab and the links are turned off.
		/// </summary>
		private void SetRiferimentoClienteSelezionato()
		{
			if (ListaClienti.ItemSelezionato != null)
			{
				var cliente =
					GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaClienti.ItemSelezionato.RigaEstrattoConto.ClienteCorrente.CodiceInterno);

				TabClienti_Label1 = TranslateHelper.GetLabel("FunctionEstrattoConto.Cliente");
				TabClienti_Label2 = cliente.Codice;
				TabClienti_Label3 = cliente.Descrizione;
				TabClienti_Style2 = "labelNera12(T)";
				TabClienti_Style3 = "labelNera12(T)";
				IsAlertTabClienti = false;

				IsActiveCollegamenti = true;
				// Gives the links panel the freshly fetched customer, so its links refer to the
				// current selection.
				PannelloCollegamentiCliente.Cliente = cliente;

				TabDocumenti_Label1 = string.Empty;
				TabDocumenti_Label2 = TranslateHelper.GetLabel("FunctionEstrattoConto.CaricaDocumenti");
				TabDocumenti_Style2 = "labelRossa15B(T)";
				// The alert stays on until ShowTabDocumenti loads rows for this customer and calls
				// SetRiferimentoDocumentoSelezionato.
				IsAlertTabDocumenti = true;
				IsVisibleTabDocumenti = true;
			}
			else
			{
				TabClienti_Label1 = TranslateHelper.GetLabel("FunctionEstrattoConto.Cliente");
				TabClienti_Label2 = string.Empty;
				TabClienti_Label3 = TranslateHelper.GetLabel("FunctionEstrattoConto.SelezionareCliente");
				TabClienti_Style3 = "labelRossaPiccola";
				IsAlertTabClienti = true;

				IsActiveCollegamenti = false;

				IsAlertTabDocumenti = false;
				IsVisibleTabDocumenti = false;
			}

			// Raised by hand because the property is computed from the selection and has no setter
			// of its own.
			RaisePropertyChanged("IsIconaResetSelezioneVisibile");
		}
		#endregion

		#region ListaDocumenti
		public DettaglioEstrattoContoViewModel ListaDocumenti { get; private set; }

		private bool _isAlertTabDocumenti;
		public bool IsAlertTabDocumenti
		{
			get { return this._isAlertTabDocumenti; }
			set
			{
				this._isAlertTabDocumenti = value;
				RaisePropertyChanged("IsAlertTabDocumenti");
			}
		}


		private bool _isVisibleTabDocumenti;
		public bool IsVisibleTabDocumenti
		{
			get { return this._isVisibleTabDocumenti; }
			set
			{
				this._isVisibleTabDocumenti = value;
				RaisePropertyChanged("IsVisibleTabDocumenti");
			}
		}

		private string _tabDocumenti_Label1;
		public string TabDocumenti_Label1
		{
			get { return this._tabDocumenti_Label1; }
			set
			{
				this._tabDocumenti_Label1 = value;
				RaisePropertyChanged("TabDocumenti_Label1");
			}
		}

		private string _tabDocumenti_Label2;
		public string TabDocumenti_Label2
		{
			get { return this._tabDocumenti_Label2; }
			set
			{
				this._tabDocumenti_Label2 = value;
				RaisePropertyChanged("TabDocumenti_Label2");
			}
		}

		private string _tabDocumenti_Style2;
		public string TabDocumenti_Style2
		{
			get { return this._tabDocumenti_Style2; }
			set
			{
				this._tabDocumenti_Style2 = value;
				RaisePropertyChanged("TabDocumenti_Style2");
			}
		}

		/// <summary>
		/// Called right after a detail load. It replaces the "load documents" prompt with the
		/// detail label and clears the alert.
		/// </summary>
		private void SetRiferimentoDocumentoSelezionato()
		{
			TabDocumenti_Label1 = TranslateHelper.GetLabel("FunctionEstrattoConto.Dettaglio");
			TabDocumenti_Label2 = string.Empty;
			TabDocumenti_Style2 = "labelNera12(T)";
			IsAlertTabDocumenti = false;
		}
		#endregion

		#region Impostazioni

		public PannelloParametriFiltroViewModel PannelloParametriFiltro { get; private set; }

		/// <summary>
		/// Impostazioni (area di ricerca)
		/// </summary>

		private bool _isVisibilePannelloImpostazioni;
		public bool IsVisibilePannelloImpostazioni
		{
			get { return this._isVisibilePannelloImpostazioni; }
			set
			{
				this._isVisibilePannelloImpostazioni = value;
				RaisePropertyChanged("IsVisibilePannelloImpostazioni");
				RaisePropertyChanged("LabelImpostazioni");
			}
		}

		/// <summary>
		/// The translation key switches with the panel's open state, so the label text changes as
		/// the panel toggles.
		/// </summary>
		public string LabelImpostazioni
		{
			get
			{
				if (!IsVisibilePannelloImpostazioni)
					return TranslateHelper.GetLabel("FunctionEstrattoConto.Impostazioni>");
				else
					return TranslateHelper.GetLabel("FunctionEstrattoConto.<Impostazioni");
			}
		}

		/// <summary>
		/// When the filter holds a target customer, the full Cliente is looked up by its internal
		/// code and passed to the load; otherwise null is passed.
		/// </summary>
		protected void PannelloImpostazioni_Search()
		{
			var target = PannelloParametriFiltro.ParametriFiltroCliente.Cliente;
			Cliente cliente = null;
			if (target != null)
			{
				var codiceCliente = target.CodiceInterno;
				cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, codiceCliente);
				var codiceIndirizzo = PannelloParametriFiltro.ParametriFiltroCliente.Indirizzo?.Codice;
			}
			else
			{
				var codiceNazione = PannelloParametriFiltro.ParametriFiltroCliente.Nazione?.Codice;
				var codiceRegione = PannelloParametriFiltro.ParametriFiltroCliente.Regione?.Codice;
				var codiceProvincia = PannelloParametriFiltro.ParametriFiltroCliente.Provincia?.Codice;
				var codiceZona = PannelloParametriFiltro.ParametriFiltroCliente.Zona?.Codice;
				var codiceCategoriaStatistica = PannelloParametriFiltro.ParametriFiltroCliente.CategoriaStatistica?.Codice;
				var codiceCategoriaAttivita = PannelloParametriFiltro.ParametriFiltroCliente.CategoriaAttivita?.Codice;
			}

			// Order matters: panels close, the customer tab becomes active, the list reloads, and
			// then the headers are refreshed explicitly, since the load may leave the selection
			// unchanged and raise no event.
			CloseAllPanels();
			ShowTabClienti();
			ListaClienti.LoadEstrattoContoCliente(cliente);

			SetRiferimentoClienteSelezionato();
		}
		#endregion

		#region Collegamenti

		public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }


		private bool _isActiveCollegamenti;
		public bool IsActiveCollegamenti
		{
			get { return this._isActiveCollegamenti; }
			set
			{
				this._isActiveCollegamenti = value;
				RaisePropertyChanged("IsActiveCollegamenti");
			}
		}

		/// <summary>
		/// Collegamenti (area espandibile)
		/// </summary>

		private bool _isVisibilePannelloCollegamenti;
		public bool IsVisibilePannelloCollegamenti
		{
			get { return this._isVisibilePannelloCollegamenti; }
			set
			{
				this._isVisibilePannelloCollegamenti = value;
				RaisePropertyChanged("IsVisibilePannelloCollegamenti");
				RaisePropertyChanged("LabelCollegamenti");
			}
		}

		private bool _isVisibilePannelloCollegamentiCliente;
		/// <summary>
		/// Unlike the other setters, this one skips the notification when the value is unchanged.
		/// </summary>
		public bool IsVisibilePannelloCollegamentiCliente
		{
			get { return this._isVisibilePannelloCollegamentiCliente; }
			set
			{
				if (this._isVisibilePannelloCollegamentiCliente != value)
				{
					this._isVisibilePannelloCollegamentiCliente = value;
					RaisePropertyChanged("IsVisibilePannelloCollegamentiCliente");
				}
			}
		}

		/// <summary>
		/// Like LabelImpostazioni, the translation key depends on whether the links panel is open.
		/// </summary>
		public string LabelCollegamenti
		{
			get
			{
				if (!IsVisibilePannelloCollegamenti)
					return TranslateHelper.GetLabel("FunctionEstrattoConto.<Collegamenti");
				else
					return TranslateHelper.GetLabel("FunctionEstrattoConto.Collegamenti>");
			}
		}
		#endregion
	}
}
