/*
 * A view model for a screen where the user picks a customer from a list and then browses, creates,
 * edits or exports to PDF the reports tied to that customer. The constructor summarises the user's
 * agents, builds the customer list, the report list and the links panel, and subscribes to
 * MessagingCenter messages whose names carry FunctionId. Selection changes in either child list
 * arrive through PropertyChanged handlers, which rewrite tab labels, styles, alert flags and the
 * links button, then re-raise the derived properties. Only one of the two lists is active at a
 * time, and the report list is reloaded only when the selected customer differs from the one it
 * was loaded for. The dynamic form panel is opened by messages and closed through
 * CloseDynamicForm, which either reloads both lists or releases a pending checkout.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.RicercaClientiMvvm;
using BraneLio.Forms.Segnalazioni.CampiDinamici;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.Segnalazioni
{
    /// <summary>
    /// Classe del FrontEnd contenente la logica della funzione
    /// </summary>
    public class FunctionSegnalazioniViewModel : FunctionViewModelBase
    {
        /* Dichiarazioni delle variabili private */
        private bool _isActiveListaAgenti;
        /// <summary>
        /// Starts false, so the customer list, not the report list, is the active tab at startup.
        /// </summary>
        private bool _isActiveListaSegnalazioni;
        /// <summary>
        /// Agents read from the selection cache in InitTabAgenti; null means no cached selection.
        /// It is passed to the customer list and used in GetCellaCliente to filter addresses by
        /// agent.
        /// </summary>
        private List<Agente> _agentiSelezionati;
        /// <summary>
        /// Agents from the user's full list whose CodiceInterno is not among the selected ones;
        /// null when there is no cached selection. ShowInfoAgenti shows it and uses it to pick the
        /// popup height.
        /// </summary>
        private List<Agente> _agentiEsclusiCollection;
        private bool _isAlertListaClienti;
        private bool _isVisibleListaClienti;
        private string _tabClienti_Label1;
        private string _tabClienti_Label2;
        private string _tabClienti_Label3;
        private string _tabClienti_Style2;
        private string _tabClienti_Style3;
        private bool _isVisibileListaSegnalazioni;
        private bool _isAlertListaSegnalazioni;
        private string _tabSegnalazioni_Label1;
        private string _tabSegnalazioni_Label2;
        private string _tabSegnalazioni_Style2;
        private FormDynamicClassViewModel _formDynamicClass;
        private bool _isOpenPanelFormDynamicClass;
        private bool _isActiveCollegamenti;
        private bool _isVisibilePannelloCollegamenti;
        /// <summary>
        /// True at start, so the customer tab is active before any command runs.
        /// </summary>
        private bool _isActiveListaClienti = true;

        #region Constructor

        public FunctionSegnalazioniViewModel()
        {
            #region Command

            // Must run first: it fills _agentiSelezionati, which the customer list receives on the
            // next line.
            InitTabAgenti();

            ListaClientiModel = new ListaClientiViewModel(_agentiSelezionati, this.FunctionId);
            // Only ItemSelected changes are acted on by the handler, which rebuilds the customer
            // and report tabs.
            ListaClientiModel.PropertyChanged += ListaClienti_PropertyChanged;

            ListaSegnalazioniModel = new ListaSegnalazioniViewModel(this.FunctionId);
            ListaSegnalazioniModel.PropertyChanged += ListaSegnalazioniModel_PropertyChanged;

            // The panel starts with no customer; SetRiferimentoClienteSelezionato assigns its
            // Cliente whenever the customer selection changes.
            PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, default, default, default, false, this.FunctionId);
            // Needs the panel created above, since both of its branches write
            // PannelloCollegamentiCliente.Cliente; this call sets the initial tab texts from the
            // current selection.
            SetRiferimentoClienteSelezionato();

            ShowInfoAgentiCommand = new Command(ShowInfoAgenti);

            ShowListaClientiCommand = new Command(ShowListaClienti);

            ShowListaSegnalazioniCommand = new Command(ShowListaSegnalazioni);

            ResetSelezioneCommand = new Command(ResetSelezione);

            OpenCollegamentiCommand = new Command(ShowPanelCollegamenti);

            ImpostazioniFunzioneCommand = new Command(ShowFunctionSettings);
            // The message name carries FunctionId, so only the view model with the same id reacts;
            // the payload is ignored and only the links panel is hidden.
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{this.FunctionId}", (msg) => { CloseAllPanels(); });

            OpenPDFCommand = new Command(OpenPDF);

            ClosePanelFormDynamicClassCommand = new Command(CloseDynamicForm);
            // The payload is the report type id as text; it is later parsed with int.Parse and
            // needs a customer to be selected.
            MessagingCenter.Subscribe<string>(this, $"NuovaSegnalazioneMessage_{this.FunctionId}", (tipoSegnalazione) => CreateNuovaSegnalazione(tipoSegnalazione));
            // The edit and view messages share one handler; the flag false opens the form
            // editable, true opens it read-only.
            MessagingCenter.Subscribe<ObjClassInstance>(this, $"ModificaSegnalazioneMessage_{this.FunctionId}", (objClassInstance) => OpenPanelFormDynamicClass(objClassInstance, false));
            MessagingCenter.Subscribe<ObjClassInstance>(this, $"VisualizzaSegnalazioneMessage_{this.FunctionId}", (objClassInstance) => OpenPanelFormDynamicClass(objClassInstance, true));

            #endregion
        }

        #endregion

        #region Comandi

        public Command ShowInfoAgentiCommand { get; private set; }
        public Command ShowListaClientiCommand { get; private set; }
        public Command ShowListaSegnalazioniCommand { get; private set; }
        public Command ResetSelezioneCommand { get; private set; }
        #endregion

        #region Searchbar

        /// <summary>
        /// Set true only for the short span in which ShowInfoAgenti opens the agents popup.
        /// </summary>
        public bool IsActiveListaAgenti
        {
            get
            {
                return _isActiveListaAgenti;
            }
            set
            {
                _isActiveListaAgenti = value;
                RaisePropertyChanged("IsActiveListaAgenti");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            }
        }


        /// <summary>
        /// Indica se la lista Clienti è attiva
        /// </summary>
        public bool IsActiveListaClienti
        {
            get
            {
                return _isActiveListaClienti;
            }
            set
            {
                _isActiveListaClienti = value;
                // The reset icon and PDF availability are derived from the active list, so both
                // are re-raised whenever this flag changes.
                RaisePropertyChanged("IsActiveListaClienti");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsEnabledPDF");
            }
        }


        /// <summary>
        /// Indica se la lista Segnalazioni è attiva
        /// </summary>
        public bool IsActiveListaSegnalazioni
        {
            get
            {
                return _isActiveListaSegnalazioni;
            }
            set
            {
                _isActiveListaSegnalazioni = value;
                RaisePropertyChanged("IsActiveListaSegnalazioni");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsEnabledPDF");
            }
        }


        /// <summary>
        /// Indica se l'icona per annullare la selezione della lista attiva è visibile
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            // True only when the active list has a selection; for example, the customer tab is
            // active with nothing picked while a report is selected, which gives false.
            get { return (IsActiveListaClienti && ListaClientiModel.ItemSelected != null) || (IsActiveListaSegnalazioni && ListaSegnalazioniModel.ItemSelected != null); }
        }

        /// <summary>
        /// Mostra le informazioni sugli agenti esclusi dalla selezione
        /// </summary>
        private async void ShowInfoAgenti()
        {
            // The flag is raised for 150 ms before the popup opens and dropped 150 ms after; the
            // popup stays open on its own.
            this.IsActiveListaAgenti = true;
            await Task.Delay(150);
            // 450 when at least one agent is excluded, 300 when the collection is null or empty.
            int height = this._agentiEsclusiCollection != null && this._agentiEsclusiCollection.Any() ? 450 : 300;

            InfoAgentiSelezionatiPopUpViewModel popUpModel = new InfoAgentiSelezionatiPopUpViewModel(this._agentiEsclusiCollection, width: 500, height: height);
            PopUpManager.OpenPopUp(popUpModel);
            // The close command is attached after the popup is opened, through the same
            // PopUpManager.
            popUpModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
            await Task.Delay(150);
            this.IsActiveListaAgenti = false;
        }

        private void ShowListaClienti()
        {
            // Does nothing if the tab is already active, so repeated taps leave the links state
            // alone.
            if (!IsActiveListaClienti)
            {
                IsActiveListaClienti = true;
                IsActiveListaSegnalazioni = false;
                // The links button comes back only if a customer is still selected.
                this.IsActiveCollegamenti = this.ListaClientiModel.ItemSelected != null;
            }
        }

        private void ShowListaSegnalazioni()
        {
            if (!IsActiveListaSegnalazioni)
            {
                IsActiveListaClienti = false;
                IsActiveListaSegnalazioni = true;
                // The links button is disabled whenever the report tab is shown.
                this.IsActiveCollegamenti = false;

                // Null when no customer is selected; only ItemSelected is null-checked, so a
                // selected row is expected to carry a Cliente.
                string codiceCliente = this.ListaClientiModel.ItemSelected?.Cliente.CodiceInterno;
                // Reloads only on a change of customer; for example, returning to the same
                // customer keeps the loaded reports and their selection. After a reload the report
                // tab is rebuilt for the new list's selection state.
                if (codiceCliente != this.ListaSegnalazioniModel.RiferimentoClienteSelezionato)
                {
                    ListaSegnalazioniModel.LoadDatiApplicazioni(codiceCliente);
                    SetRiferimentoSegnalazioneSelezionata();
                }
            }
        }

        /// <summary>
        /// Clears the selection of the active list only; the tab refresh then depends on the list
        /// raising PropertyChanged for ItemSelected, which the handlers below catch.
        /// </summary>
        private void ResetSelezione()
        {
            if (IsActiveListaClienti)
            {
                this.ListaClientiModel.ItemSelected = null;
            }
            else if (IsActiveListaSegnalazioni)
            {
                this.ListaSegnalazioniModel.ItemSelected = null;
            }
        }
        #endregion

        #region Toolbar

        public Command OpenCollegamentiCommand { get; private set; }
        public Command ImpostazioniFunzioneCommand { get; private set; }
        public Command OpenPDFCommand { get; private set; }

        /// <summary>
        /// Set once in InitTabAgenti from the multi-agent check; the setter raises no change
        /// notification.
        /// </summary>
        public bool IsEnabledImpostazioni { get; private set; }

        public bool IsEnabledPDF
        {
            // PDF export is possible only while the report tab is active and a report is selected.
            get { return this.IsActiveListaSegnalazioni && ListaSegnalazioniModel.ItemSelected != null; }
        }

        private void ShowPanelCollegamenti()
        {
            // Toggles the panel; the setter also re-raises LabelCollegamenti so the button text
            // flips.
            this.IsVisibilePannelloCollegamenti = !this.IsVisibilePannelloCollegamenti;
        }

        private void CloseAllPanels()
        {
            // Hides only the links panel; the dynamic form and popups are not touched.
            this.IsVisibilePannelloCollegamenti = false;
        }

        private void ShowFunctionSettings()
        {
            // Opens the agent settings popup at 1000 by 700.
            PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
        }

        private void OpenPDF()
        {
            // Precondition: a report is selected here, and a customer too, since the export below
            // reads ListaClientiModel.ItemSelected.Cliente.
            ObjClassInstance instanceSelezionata = this.ListaSegnalazioniModel.ItemSelected.ObjClassInstance;
            // Gets the GUI field list for the instance's class; the blocks below then copy
            // instance property values into the matching fields by IdField.
            List<FieldGUI> fieldCollection = Login.BraneLio.BLL.GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, instanceSelezionata.ObjClass.Name, true);

            #region Setting fields
            // Only two class names get values copied; any other class is exported with the fields
            // as returned.
            if (instanceSelezionata.ObjClass.Name == "SchedaClassificazioneCli")
            {
                foreach (FieldGUI item in fieldCollection)
                {
                    switch (item.IdField)
                    {
                        case "Categoria":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["Categoria"].StringValue;
                            break;
                        case "SottoCategoria":
                            item.Value = this.ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SottoCategoria"].StringValue;
                            break;
                        case "SettoreMerceologico":
                            // The text "Nuovo Valore Manuale" marks a manually entered value: the
                            // field then takes the StringValue of the related property whose key
                            // is ObjClassPropertyIdRelated, not the marker text itself.
                            if (this.ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreMerceologico"].StringValue != "Nuovo Valore Manuale")
                            {
                                item.Value = this.ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreMerceologico"].StringValue;
                            }
                            else
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties[ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreMerceologico"].ObjClassProperty.ObjClassPropertyIdRelated].StringValue;
                            }
                            break;
                    }
                }
            }


            // Same marker rule for the three type fields; thickness and hole diameter are decimals
            // turned into text with ToString, so their format follows the current culture.
            if (instanceSelezionata.ObjClass.Name == "SchedaApplicazione")
            {
                foreach (FieldGUI item in fieldCollection)
                {
                    switch (item.IdField)
                    {
                        case "SettoreApplicazione":
                            if (ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreApplicazione"].StringValue != "Nuovo Valore Manuale")
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreApplicazione"].StringValue;
                            }
                            else
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties[ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["SettoreApplicazione"].ObjClassProperty.ObjClassPropertyIdRelated].StringValue;
                            }
                            break;
                        case "TipologiaMaterialeRicevente1":
                            if (ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente1"].StringValue != "Nuovo Valore Manuale")
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente1"].StringValue;
                            }
                            else
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties[ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente1"].ObjClassProperty.ObjClassPropertyIdRelated].StringValue;
                            }
                            break;
                        case "MaterialeRiceventeSpessore1":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["MaterialeRiceventeSpessore1"].DecimalValue.ToString();
                            break;
                        case "MaterialeRiceventeDiametroForatura1":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["MaterialeRiceventeDiametroForatura1"].DecimalValue.ToString();
                            break;
                        // Article codes are copied as plain strings; any IdField without a case
                        // keeps its value.
                        case "CodiceArticoloSuMateriale1-1":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["CodiceArticoloSuMateriale1-1"].StringValue;
                            break;
                        case "CodiceArticoloSuMateriale1-2":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["CodiceArticoloSuMateriale1-2"].StringValue;
                            break;
                        case "TipologiaMaterialeRicevente2":
                            if (ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente2"].StringValue != "Nuovo Valore Manuale")
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente2"].StringValue;
                            }
                            else
                            {
                                item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties[ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["TipologiaMaterialeRicevente2"].ObjClassProperty.ObjClassPropertyIdRelated].StringValue;
                            }
                            break;
                        case "MaterialeRiceventeSpessore2":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["MaterialeRiceventeSpessore2"].DecimalValue.ToString();
                            break;
                        case "MaterialeRiceventeDiametroForatura2":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["MaterialeRiceventeDiametroForatura2"].DecimalValue.ToString();
                            break;
                        case "CodiceArticoloSuMateriale2-1":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["CodiceArticoloSuMateriale2-1"].StringValue;
                            break;
                        case "CodiceArticoloSuMateriale2-2":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["CodiceArticoloSuMateriale2-2"].StringValue;
                            break;
                        case "RapportoTecnico":
                            item.Value = ListaSegnalazioniModel.ItemSelected.ObjClassInstance.Properties["RapportoTecnico"].StringValue;
                            break;

                    }
                }
            }
            #endregion

            // Esportazione PDF
            string nomeFileSegnalazionePDF = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFSegnalazioni(fieldCollection, instanceSelezionata, this.ListaClientiModel.ItemSelected.Cliente, this.ListaClientiModel.ItemSelected.LabelAgenteRiferimento, null);
            // Invio del file
            nomeFileSegnalazionePDF = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFileSegnalazionePDF + ".pdf");
            // The mail recipient is the returns address parameter, or an empty string when it
            // returns null.
            string indirizzoGestioneReso = Login.BraneLio.BLL.GestioneParametri.IndirizzoMailXInvioRichiestaReso(Ambiente.ambienteCorrente) ?? string.Empty;
            // The viewer is titled "Segnalazione" and gets the full path built above: the base
            // directory plus the generated name plus ".pdf".
            VisualizzatoreAllegatoViewModel dialoghiViewModel = new VisualizzatoreAllegatoViewModel("Segnalazione", nomeFileSegnalazionePDF);
            dialoghiViewModel.SetRiferimentiMail(new string[] { indirizzoGestioneReso }, null, "Segnalazione", string.Empty);
            // The viewer is handed over by MessagingCenter under "openAllegatoBacheca"; the
            // subscriber to that message shows it.
            MessagingCenter.Send(dialoghiViewModel, "openAllegatoBacheca");
        }

        #endregion

        #region Tabs Agenti

        /// <summary>
        /// Shows "selected/total" agent counts, built in InitTabAgenti.
        /// </summary>
        public string LabelAgentiAttivi { get; private set; }

        /// <summary>
        /// True when the selected count differs from the total, so some agents are excluded.
        /// </summary>
        public bool IsActiveAlertMessage { get; private set; }

        /// <summary>
        /// Setta il testo del tab dei soggetti Selezionati
        /// </summary>
        private void InitTabAgenti()
        {
            // IsEnabledImpostazioni is decided once here and is never refreshed afterwards.
            this.IsEnabledImpostazioni = Login.BraneLio.BLL.GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

            // Fetches the user's full flat agent list, then replaces it with its ordered version.
            List<Agente> listaAgentiFull = Login.BraneLio.BLL.GestioneSoggetto.GetListaAgentiPiattaXutente(Ambiente.ambienteCorrente);
            listaAgentiFull = Login.BraneLio.BLL.GestioneSoggetto.GetListaAgentiPiattaOrdinata(listaAgentiFull);
            // Null from the cache means no restriction: every agent counts as selected.
            _agentiSelezionati = Login.BraneLio.BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            if (_agentiSelezionati != null)
            {
                // Example: 5 agents in total and 3 in the cache give 2 excluded, label "3/5" and
                // the alert on. Only the counts are compared for the alert.
                List<string> listaCodici = _agentiSelezionati.Select(i => i.CodiceInterno).ToList();
                _agentiEsclusiCollection = listaAgentiFull.Where(i => !listaCodici.Contains(i.CodiceInterno)).ToList();
                this.IsActiveAlertMessage = listaCodici.Count != listaAgentiFull.Count;
                this.LabelAgentiAttivi = $"{listaCodici.Count}/{listaAgentiFull.Count}";
            }
            else
            {
                // With no cache, the label is the total over itself, such as "5/5", with no alert
                // and no excluded list.
                _agentiEsclusiCollection = null;
                this.IsActiveAlertMessage = false;
                this.LabelAgentiAttivi = $"{listaAgentiFull.Count}/{listaAgentiFull.Count}";
            }
        }

        #endregion

        #region GestioneCliente

        /// <summary>
        /// The customer list; its ItemSelected drives the customer and report tabs and is required
        /// by report creation, editing and PDF export.
        /// </summary>
        public ListaClientiViewModel ListaClientiModel { get; private set; }

        /// <summary>
        /// Indica se il tab del Clienti in alto va mostrata con alert (rosso bold)
        /// </summary>
        public bool IsAlertListaClienti
        {
            get
            {
                return _isAlertListaClienti;
            }
            set
            {
                _isAlertListaClienti = value;
                RaisePropertyChanged("IsAlertListaClienti");
            }
        }

        /// <summary>
        /// Indica se la lista dei Clienti va mostrata
        /// </summary>
        public bool IsVisibleListaClienti
        {
            get
            {
                return _isVisibleListaClienti;
            }
            set
            {
                _isVisibleListaClienti = value;
                RaisePropertyChanged("IsVisibleListaClienti");
            }
        }

        /// <summary>
        /// Primo tab del menù in alto sinistra (LISTA CLIENTI)
        /// </summary>
        public string TabClienti_Label1
        {
            get
            {
                return _tabClienti_Label1;
            }
            set
            {
                _tabClienti_Label1 = value;
                RaisePropertyChanged("TabClienti_Label1");
            }
        }

        /// <summary>
        /// Secondo tab del menù in alto sinistra (riferimento cliente)
        /// </summary>
        public string TabClienti_Label2
        {
            get
            {
                return _tabClienti_Label2;
            }
            set
            {
                _tabClienti_Label2 = value;
                RaisePropertyChanged("TabClienti_Label2");
            }
        }

        /// <summary>
        /// Terzo tab del menù in alto sinistra (descrizione cliente o informazione)
        /// </summary>
        public string TabClienti_Label3
        {
            get
            {
                return _tabClienti_Label3;
            }
            set
            {
                _tabClienti_Label3 = value;
                RaisePropertyChanged("TabClienti_Label3");
            }
        }

        public string TabClienti_Style2
        {
            get
            {
                return _tabClienti_Style2;
            }
            set
            {
                _tabClienti_Style2 = value;
                RaisePropertyChanged("TabClienti_Style2");
            }
        }

        public string TabClienti_Style3
        {
            get
            {
                return _tabClienti_Style3;
            }
            set
            {
                _tabClienti_Style3 = value;
                RaisePropertyChanged("TabClienti_Style3");
            }
        }

        /// <summary>
        /// Only ItemSelected changes rebuild the tabs; other properties of the list are ignored.
        /// </summary>
        private void ListaClienti_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelected")
            {
                SetRiferimentoClienteSelezionato();
            }
        }

        /// <summary>
        /// Carica le informazioni nel tab del cliente che è stato selezionato.
        /// </summary>
        private void SetRiferimentoClienteSelezionato()
        {
            // With a customer selected, the full record is loaded by internal code to show its
            // code and description and to give the links panel its customer.
            if (ListaClientiModel.ItemSelected != null)
            {
                Cliente clienteFull = Login.BraneLio.BLL.GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, this.ListaClientiModel.ItemSelected.Cliente.CodiceInterno, false);
                this.TabClienti_Label2 = clienteFull.Codice;
                this.TabClienti_Label3 = clienteFull.Descrizione;
                this.TabClienti_Style3 = "labelNera12(T)";
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiCliente.Cliente = clienteFull;

                // The report tab is reset to a red bold prompt to load reports; the reports
                // themselves are loaded only when the user switches to that tab.
                this.TabSegnalazioni_Label1 = string.Empty;
                this.TabSegnalazioni_Label2 = TranslateHelper.GetLabel("FunctionSegnalazioni.CaricaSegnalazioni");
                this.TabSegnalazioni_Style2 = "labelRossa15B(T)";

                this.IsAlertListaSegnalazioni = true;
                this.IsVisibileListaSegnalazioni = true;
            }
            else
            {
                // Without a customer, the code is blanked, a red prompt asks to pick one, the
                // links are disabled and the report tab is hidden.
                this.TabClienti_Label2 = string.Empty;
                this.TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSegnalazioni.SelezionareCliente");
                this.TabClienti_Style3 = "labelRossaPiccola";
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;

                this.IsAlertListaSegnalazioni = false;
                this.IsVisibileListaSegnalazioni = false;
            }

            // Both derived properties read ItemSelected, so they are re-raised after every
            // selection change.
            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsEnabledPDF");
        }

        #endregion

        #region GestioneSegnalazioni

        /// <summary>
        /// The report list for the selected customer; RiferimentoClienteSelezionato tells which
        /// customer it was last loaded for.
        /// </summary>
        public ListaSegnalazioniViewModel ListaSegnalazioniModel { get; private set; }

        /// <summary>
        /// Indica se la lista delle Segnalazioni va mostrata
        /// </summary>
        public bool IsVisibileListaSegnalazioni
        {
            get
            {
                return _isVisibileListaSegnalazioni;
            }
            set
            {
                _isVisibileListaSegnalazioni = value;
                RaisePropertyChanged("IsVisibileListaSegnalazioni");
            }
        }

        /// <summary>
        /// Indica se il tab delle Segnalazioni in alto va mostrato con alert (rosso bold)
        /// </summary>
        public bool IsAlertListaSegnalazioni
        {
            get
            {
                return _isAlertListaSegnalazioni;
            }
            set
            {
                _isAlertListaSegnalazioni = value;
                RaisePropertyChanged("IsAlertListaSegnalazioni");
            }
        }

        public string TabSegnalazioni_Label1
        {
            get
            {
                return _tabSegnalazioni_Label1;
            }
            set
            {
                _tabSegnalazioni_Label1 = value;
                RaisePropertyChanged("TabSegnalazioni_Label1");
            }
        }

        public string TabSegnalazioni_Label2
        {
            get
            {
                return _tabSegnalazioni_Label2;
            }
            set
            {
                _tabSegnalazioni_Label2 = value;
                RaisePropertyChanged("TabSegnalazioni_Label2");
            }
        }

        public string TabSegnalazioni_Style2
        {
            get
            {
                return _tabSegnalazioni_Style2;
            }
            set
            {
                _tabSegnalazioni_Style2 = value;
                RaisePropertyChanged("TabSegnalazioni_Style2");
            }
        }

        /// <summary>
        /// As with the customer list, only ItemSelected changes are acted on.
        /// </summary>
        private void ListaSegnalazioniModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelected")
            {
                SetRiferimentoSegnalazioneSelezionata();
            }
        }

        /// <summary>
        /// Carica le informazioni nel tab della Segnalazione che è stato selezionato.
        /// </summary>
        private void SetRiferimentoSegnalazioneSelezionata()
        {
            // Both branches set the same first label; a selected report blanks the second label,
            // while no selection shows a red prompt to pick one.
            if (ListaSegnalazioniModel.ItemSelected != null)
            {
                this.TabSegnalazioni_Label1 = TranslateHelper.GetLabel("FunctionSegnalazioni.Segnalazioni");
                this.TabSegnalazioni_Label2 = string.Empty;

                this.IsAlertListaSegnalazioni = false;
                // The links button stays off in both cases while reports are handled.
                this.IsActiveCollegamenti = false;
            }
            else
            {
                this.TabSegnalazioni_Label1 = TranslateHelper.GetLabel("FunctionSegnalazioni.Segnalazioni");
                this.TabSegnalazioni_Label2 = TranslateHelper.GetLabel("FunctionSegnalazioni.SelezionareSegnalazione");
                this.TabSegnalazioni_Style2 = "labelRossaPiccola";

                this.IsAlertListaSegnalazioni = false;
                this.IsActiveCollegamenti = false;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsEnabledPDF");
        }

        public Command ClosePanelFormDynamicClassCommand { get; private set; }

        /// <summary>
        /// Holds the form shown in the panel; it is set to null again when the panel closes.
        /// </summary>
        public FormDynamicClassViewModel FormDynamicClass
        {
            get { return _formDynamicClass; }
            set
            {
                _formDynamicClass = value;
                RaisePropertyChanged("FormDynamicClass");
            }
        }

        public bool IsOpenPanelFormDynamicClass
        {
            get { return _isOpenPanelFormDynamicClass; }
            set
            {
                _isOpenPanelFormDynamicClass = value;
                RaisePropertyChanged("IsOpenPanelFormDynamicClass");
            }
        }

        /// <summary>
        /// Needs a selected customer. With more than one address the user picks the destination in
        /// a popup; otherwise the customer's own address is loaded by CodiceIndirizzo.
        /// </summary>
        private void CreateNuovaSegnalazione(string tipoSegnalazione)
        {
            ClienteRidotto cliente = this.ListaClientiModel.ItemSelected.Cliente;
            // Example: NrIndirizzi 3 opens the destinations popup; 1 or 0 goes straight to the
            // address lookup.
            if (cliente.NrIndirizzi > 1)
            {
                DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(cliente, false);
                PopUpManager.OpenPopUp(destinazioniClientePopUp);
                destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The chosen row is read on confirm, after the popup is closed; the form opens
                    // with that address.
                    Indirizzo indirizzoSelezionato = destinazioniClientePopUp.SelectedItem.Indirizzo;
                    OpenPanelFormDynamicClass(cliente, indirizzoSelezionato, tipoSegnalazione);
                });
            }
            else
            {
                Indirizzo indirizzoSelezionato = Login.BraneLio.BLL.GestioneSoggetto.GetIndirizzoCliente(Ambiente.ambienteCorrente, cliente.CodiceInterno, cliente.CodiceIndirizzo, false);
                OpenPanelFormDynamicClass(cliente, indirizzoSelezionato, tipoSegnalazione);
            }
        }

        private void OpenPanelFormDynamicClass(ClienteRidotto cliente, Indirizzo indirizzo, string tipoSegnalazione)
        {
            ClienteCellViewModel cellCliente = this.GetCellaCliente(cliente);
            cellCliente.Cliente.IndirizzoSelezionato = indirizzo;
            // int.Parse throws FormatException if the message payload is not a whole number.
            int idTipoSegnalazione = int.Parse(tipoSegnalazione);

            // The form's own close command runs the same CloseDynamicForm as
            // ClosePanelFormDynamicClassCommand, so both paths do the same cleanup.
            this.FormDynamicClass = new FormDynamicClassViewModel(cellCliente, idTipoSegnalazione)
            {
                CloseDynamicFormCommand = new Command(CloseDynamicForm)
            };
            this.IsOpenPanelFormDynamicClass = true;
        }

        private void OpenPanelFormDynamicClass(ObjClassInstance objClassInstance, bool isSolaLettura)
        {
            // Edit and view always use the customer currently selected in the customer list.
            ClienteCellViewModel cellCliente = this.GetCellaCliente(this.ListaClientiModel.ItemSelected.Cliente);

            this.FormDynamicClass = new FormDynamicClassViewModel(cellCliente, objClassInstance, isSolaLettura)
            {
                CloseDynamicFormCommand = new Command(CloseDynamicForm)
            };

            this.IsOpenPanelFormDynamicClass = true;
        }

        /// <summary>
        /// Reads FormDynamicClass before clearing it, so the cleanup must stay ahead of the two
        /// assignments at the end.
        /// </summary>
        private void CloseDynamicForm()
        {
            // A newly created report reloads both lists so they show it.
            if (FormDynamicClass.IsSegnalazioneCreata)
            {
                ListaClientiModel.ReloadDatiSegnalazioni();
                ListaSegnalazioniModel.ReloadDatiSegnalazioni();
            }
            else if (!FormDynamicClass.IsSolaLettura)
            {
                // An editable form closed without creating a report, and holding a nonzero token,
                // has its checkout cancelled; a read-only form needs no cleanup.
                if (FormDynamicClass.DynamicClassInstance.TokenId.HasValue && FormDynamicClass.DynamicClassInstance.TokenId.Value != 0)
                {
                    this.ListaSegnalazioniModel.AnnullamentoCheckOutSegnalazione(FormDynamicClass.DynamicClassInstance);
                }
            }

            FormDynamicClass = null;
            IsOpenPanelFormDynamicClass = false;
        }

        /// <summary>
        /// Builds a customer cell with an agent label: "Ag. " plus the agent code of the first
        /// address when there is exactly one address or all addresses share one agent, otherwise
        /// "Ag. ....".
        /// </summary>
        private ClienteCellViewModel GetCellaCliente(ClienteRidotto clienteRidotto)
        {
            string nrAgentiDescription = string.Empty;

            if (clienteRidotto.ListaIndirizzi == null)
            {
                // When the customer has no address list loaded, addresses are fetched filtered by
                // the selected agents and NrIndirizzi is set to their count; the fetched list is
                // not stored on the customer.
                List<Indirizzo> listaIndirizzi = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteRidotto.CodiceInterno, null, true, _agentiSelezionati);
                clienteRidotto.NrIndirizzi = listaIndirizzi.Count;
                // Example: three addresses all with the same agent give one group, so that agent's
                // code is shown.
                if (clienteRidotto.NrIndirizzi == 1 || listaIndirizzi.GroupBy(x => x.CodiceInternoAgente).Count() == 1)
                {
                    nrAgentiDescription = "Ag. " + Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(listaIndirizzi.FirstOrDefault().CodiceInternoAgente).Codice;
                }
                else
                {
                    nrAgentiDescription = "Ag. ....";
                }
            }
            else
            {
                // With a cached agent selection, NrIndirizzi is recounted as the addresses flagged
                // IsUsatoXIngressoMerci whose agent is selected; with no selection the existing
                // count is kept.
                if (_agentiSelezionati != null)
                {
                    clienteRidotto.NrIndirizzi = clienteRidotto.ListaIndirizzi?.Count(i => i.IsUsatoXIngressoMerci && _agentiSelezionati.Any(y => y.CodiceInterno == i.CodiceInternoAgente)) ?? 0;
                }

                // The agent grouping here is done over the whole address list, not over the
                // filtered count above.
                if (clienteRidotto.NrIndirizzi == 1 || clienteRidotto.ListaIndirizzi?.GroupBy(x => x.CodiceInternoAgente).Count() == 1)
                {
                    nrAgentiDescription = "Ag. " + Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(clienteRidotto.ListaIndirizzi.FirstOrDefault().CodiceInternoAgente).Codice;
                }
                else
                {
                    nrAgentiDescription = "Ag. ....";
                }
            }

            ClienteCellViewModel cellCliente = new ClienteCellViewModel(clienteRidotto, nrAgentiDescription);
            // The command captures this cell, so it shows its destinations read-only.
            cellCliente.ShowDestinazioniCommand = new Command(() => { ShowDestinazioni(cellCliente); });

            return cellCliente;
        }

        private void ShowDestinazioni(ClienteCellViewModel cellCliente)
        {
            // The popup is read-only: it lists the customer's destinations without a confirm
            // action.
            DestinazioniClientePopUpViewModel popUpModel = new DestinazioniClientePopUpViewModel(cellCliente.Cliente, isSolaLettura: true);
            PopUpManager.OpenPopUp(popUpModel);
            popUpModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
        }

        #endregion

        #region Pannello Collegamenti

        /// <summary>
        /// Oggetto di tipo PannelloCollegamentiClienteViewModel che gestisce il pannello per i collegamenti del cliente selezionato
        /// </summary>
        public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }

        /// <summary>
        /// Indica se è attivo il pulsante dei collegamenti.
        /// </summary>
        public bool IsActiveCollegamenti
        {
            get
            {
                return _isActiveCollegamenti;
            }
            set
            {
                // Set true by a customer selection and false whenever the report tab is active or
                // no customer is selected.
                _isActiveCollegamenti = value;
                RaisePropertyChanged("IsActiveCollegamenti");
            }
        }

        /// <summary>
        /// Indica se il pannello per i collegamenti deve essere mostrato o no.
        /// </summary>
        public bool IsVisibilePannelloCollegamenti
        {
            get
            {
                return _isVisibilePannelloCollegamenti;
            }
            set
            {
                // LabelCollegamenti depends on this flag, so it is re-raised together with it.
                _isVisibilePannelloCollegamenti = value;
                RaisePropertyChanged("IsVisibilePannelloCollegamenti");
                RaisePropertyChanged("LabelCollegamenti");
            }
        }

        /// <summary>
        /// Testo del pulsante dei collegamenti in base alla visibilità del pannello.
        /// </summary>
        public string LabelCollegamenti
        {
            // The label key changes with the panel's visibility, so the button text shows which
            // way the panel will move.
            get { return this.IsVisibilePannelloCollegamenti ? TranslateHelper.GetLabel("FunctionSegnalazioni.Collegamenti>") : TranslateHelper.GetLabel("FunctionSegnalazioni.<Collegamenti"); }
        }

        #endregion
    }
}
