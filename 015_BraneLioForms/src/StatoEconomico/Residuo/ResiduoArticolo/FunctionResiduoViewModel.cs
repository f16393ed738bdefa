/*
 * Drives a four-level drill-down over outstanding order data: agents, then customers, then
 * documents, then articles, each level backed by its own list view model. The constructor queries
 * one collection of order headers, and every tab later loads from that same collection, filtered
 * by the agent, customer and document chosen on the tabs before it. Handlers on each child list
 * react to changes of its selection or select-all flag: they rewrite that tab's header texts and
 * styles, push the chosen entity into the link panels, and show or hide the tabs that follow.
 * Switching to a later tab reloads its list only when the choices it was last loaded with differ
 * from the current ones. Commands for the header icons, the links panel and the settings popup are
 * created in the constructor, and a message subscription closes every panel.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    /// <summary>
    /// View model of the outstanding-order function, holding the four child lists, their header
    /// labels and the link panels that follow the current selection.
    /// </summary>
    public class FunctionResiduoViewModel : FunctionViewModelBase
    {
        /// <summary>
        /// Set once in the constructor, it picks the starting tab (agents or customers) and decides
        /// whether ShowTabClienti ever reloads the customer list.
        /// </summary>
        private readonly bool _isUtenteMultiAgente;

        /// <summary>
        /// Agents read from the cache, used only as a filter for the order query in the
        /// constructor.
        /// </summary>
        private readonly List<Agente> _agentiSelezionati;
        /// <summary>
        /// Order headers queried once in the constructor; every Load call of the four lists
        /// receives this same collection, and nothing in this class refreshes it.
        /// </summary>
        private readonly List<TestataOrdine> _testateOrdiniGrezzeCollection;

        /// <summary>
        /// Agent code the document list was last loaded with, compared in ShowTabDocumenti; null
        /// when no single agent was selected at that load.
        /// </summary>
        private string _riferimentoAgenteDocumenti;
        /// <summary>
        /// Agent code the article list was last loaded with; the list keeps its own document key
        /// but not the agent, so the value is kept here.
        /// </summary>
        private string _riferimentoAgenteArticoli;
        /// <summary>
        /// Customer code the article list was last loaded with, compared in ShowTabArticoli
        /// together with the agent code above.
        /// </summary>
        private string _riferimentoClienteArticoli;

        #region BottoniIntestazione

        /// <summary>
        /// The four Show commands switch the active tab through the ShowTab methods below.
        /// </summary>
        public Command ShowResiduoAgente { get; private set; }
        public Command ShowResiduoCliente { get; private set; }
        public Command ShowResiduoDocumento { get; private set; }
        public Command ShowResiduoArticolo { get; private set; }
        /// <summary>
        /// Clears the selection of whichever tab is active; see ResetSelezione.
        /// </summary>
        public Command ResetSelezioneCommand { get; set; }
        /// <summary>
        /// Toggles the filter bar of the active tab; it has no effect on the article tab, whose
        /// filter icon is hidden by IsVisibileFiltroResiudo.
        /// </summary>
        public Command OpenFiltro { get; private set; }

        #endregion BottoniIntestazione

        #region Icone Intestazioni

        private bool _isActiveResiduoAgente;

        /// <summary>
        /// One of four flags that the ShowTab methods keep mutually exclusive. The setter also
        /// raises the two derived properties because both read which tab is active, and it raises
        /// nothing when the value does not change.
        /// </summary>
        public bool IsActiveResiduoAgente
        {
            get { return ((_isActiveResiduoAgente)); }
            set
            {
                if (_isActiveResiduoAgente != value)
                {
                    _isActiveResiduoAgente = value;
                    RaisePropertyChanged(() => IsActiveResiduoAgente);
                    RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
                    RaisePropertyChanged(() => IsVisibileFiltroResiudo);
                }
            }
        }

        private bool _isActiveResiduoCliente;

        /// <summary>
        /// Active-tab flag for customers; same notification rules as IsActiveResiduoAgente.
        /// </summary>
        public bool IsActiveResiduoCliente
        {
            get { return ((_isActiveResiduoCliente)); }
            set
            {
                if (_isActiveResiduoCliente != value)
                {
                    _isActiveResiduoCliente = value;
                    RaisePropertyChanged(() => IsActiveResiduoCliente);
                    RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
                    RaisePropertyChanged(() => IsVisibileFiltroResiudo);
                }
            }
        }

        private bool _isActiveResiduoDocumenti;

        /// <summary>
        /// Active-tab flag for documents; same notification rules as IsActiveResiduoAgente.
        /// </summary>
        public bool IsActiveResiduoDocumenti
        {
            get { return ((_isActiveResiduoDocumenti)); }
            set
            {
                if (_isActiveResiduoDocumenti != value)
                {
                    _isActiveResiduoDocumenti = value;
                    RaisePropertyChanged(() => IsActiveResiduoDocumenti);
                    RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
                    RaisePropertyChanged(() => IsVisibileFiltroResiudo);
                }
            }
        }

        private bool _isActiveResiduoArticolo;

        /// <summary>
        /// Active-tab flag for articles; turning it on also hides the filter icon through
        /// IsVisibileFiltroResiudo.
        /// </summary>
        public bool IsActiveResiduoArticolo
        {
            get { return ((_isActiveResiduoArticolo)); }
            set
            {
                if (_isActiveResiduoArticolo != value)
                {
                    _isActiveResiduoArticolo = value;
                    RaisePropertyChanged(() => IsActiveResiduoArticolo);
                    RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
                    RaisePropertyChanged(() => IsVisibileFiltroResiudo);
                }
            }
        }

        /// <summary>
        /// True when the active tab has something to reset. For agents, customers and documents
        /// either a selected item or the select-all flag counts, so agent tab active with no item
        /// but IsActiveSelectedAll true gives true. For articles only a selected item counts, read
        /// from the article list or from its document detail depending on which of the two is
        /// showing.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get
            {
                if (IsActiveResiduoAgente && (ListaResiduoAgente.ItemSelezionato != null || ListaResiduoAgente.IsActiveSelectedAll)) return true;
                if (IsActiveResiduoCliente && (ListaResiduoCliente.ItemSelezionato != null || ListaResiduoCliente.IsActiveSelectedAll)) return true;
                if (IsActiveResiduoDocumenti && (ListaResiduoDocumenti.ItemSelezionato != null || ListaResiduoDocumenti.IsActiveSelectedAll)) return true;
                if (IsActiveResiduoArticolo && ((ListaResiduoArticolo.IsActiveListaArticoli && ListaResiduoArticolo.ItemSelezionato != null) || (ListaResiduoArticolo.IsActiveDettaglioDocumento && ListaResiduoArticolo.DettaglioDocumento.ItemSelezionato != null))) return true;

                return false;
            }
        }

        /// <summary>
        /// The filter icon is offered on every tab except articles, matching SetFiltroOnTabs, which
        /// has no article branch.
        /// </summary>
        public bool IsVisibileFiltroResiudo
        {
            get { return (!IsActiveResiduoArticolo); }
        }

        /// <summary>
        /// Activates the agent tab. The agent list is not reloaded here because it is loaded once
        /// in the constructor and does not depend on other tabs.
        /// </summary>
        private void ShowTabAgenti()
        {
            // Returning early leaves IsActiveCollegamenti untouched when the tab is tapped again.
            if (IsActiveResiduoAgente) return;

            // All four flags are set every time so exactly one tab stays active.
            IsActiveResiduoAgente = true;
            IsActiveResiduoCliente = false;
            IsActiveResiduoDocumenti = false;
            IsActiveResiduoArticolo = false;
            // The links icon is enabled only when a single agent is selected; select-all alone
            // leaves it off.
            IsActiveCollegamenti = ListaResiduoAgente.ItemSelezionato != null;
        }

        /// <summary>
        /// Activates the customer tab and, for multi-agent users, reloads the customers when the
        /// agent choice has changed since the last load.
        /// </summary>
        private void ShowTabClienti()
        {
            if (IsActiveResiduoCliente) return;

            IsActiveResiduoAgente = false;
            IsActiveResiduoCliente = true;
            IsActiveResiduoDocumenti = false;
            IsActiveResiduoArticolo = false;
            IsActiveCollegamenti = ListaResiduoCliente.ItemSelezionato != null;

            // Null when no single agent is selected, which is also the case under select-all.
            string riferimentoAgenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;
            // For a user without multiple agents the customer list is loaded once in the
            // constructor for all agents and never reloaded here.
            if (_isUtenteMultiAgente)
            {
                // The list remembers the agent and the all-agents flag of its last load. Example:
                // agent A chosen, customer tab visited, then agent B chosen; on return
                // RiferimentoAgenteSelezionato is A, which differs from B, so the customers are
                // reloaded for B.
                if ((ListaResiduoCliente.IsSelectedAllAgenti != ListaResiduoAgente.IsActiveSelectedAll) || (ListaResiduoCliente.RiferimentoAgenteSelezionato != riferimentoAgenteSelezionato))
                {
                    ListaResiduoCliente.LoadResiduoCliente(_testateOrdiniGrezzeCollection, riferimentoAgenteSelezionato, ListaResiduoAgente.IsActiveSelectedAll);
                    // Rebuilds the customer header and the visibility of the document and article
                    // tabs from the list's selection after the reload.
                    SetRiferimentoClienteSelezionato();
                }
            }
        }

        /// <summary>
        /// Activates the document tab and reloads the documents when the customer or agent choice
        /// differs from the last load; unlike customers, this check runs for every user.
        /// </summary>
        private void ShowTabDocumenti()
        {
            if (IsActiveResiduoDocumenti) return;

            IsActiveResiduoAgente = false;
            IsActiveResiduoCliente = false;
            IsActiveResiduoDocumenti = true;
            IsActiveResiduoArticolo = false;
            // Links are enabled only when a single document is selected.
            IsActiveCollegamenti = ListaResiduoDocumenti.ItemSelezionato != null;

            // Both codes are null when the matching tab has no single selection, for example under
            // select-all.
            string riferimentoAgenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;
            string riferimentoClienteSelezionato = ListaResiduoCliente.ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno;

            // This compares both the customer choice and the agent the documents were last
            // loaded with.
            if (ListaResiduoDocumenti.RiferimentoIsSelectedAllClienti != ListaResiduoCliente.IsActiveSelectedAll || ListaResiduoDocumenti.RiferimentoCodiceInternoCliente != riferimentoClienteSelezionato || _riferimentoAgenteDocumenti != riferimentoAgenteSelezionato)
            {
                // Storing the agent before loading makes the next visit compare against the agent
                // this load used.
                _riferimentoAgenteDocumenti = riferimentoAgenteSelezionato;
                ListaResiduoDocumenti.LoadResiduoDocumenti(_testateOrdiniGrezzeCollection, riferimentoAgenteSelezionato, riferimentoClienteSelezionato, ListaResiduoCliente.IsActiveSelectedAll);
                // Rebuilds the document header and article tab visibility after the reload.
                SetRiferimentoDocumentoSelezionato();
            }
        }

        /// <summary>
        /// Activates the article tab and reloads the articles when the document, agent or customer
        /// choice differs from the last load.
        /// </summary>
        private void ShowTabArticoli()
        {
            if (IsActiveResiduoArticolo) return;

            IsActiveResiduoAgente = false;
            IsActiveResiduoCliente = false;
            IsActiveResiduoDocumenti = false;
            IsActiveResiduoArticolo = true;
            // The article list shows either its article list or a document detail; the links icon
            // follows the selection of whichever is showing.
            if (ListaResiduoArticolo.IsActiveListaArticoli)
                IsActiveCollegamenti = ListaResiduoArticolo.ItemSelezionato != null;
            else
                IsActiveCollegamenti = ListaResiduoArticolo.DettaglioDocumento.ItemSelezionato != null;

            // Null when no single document is selected, including under select-all documents.
            ChiaveDocumento chiaveDocumentoSelezionato = ListaResiduoDocumenti.ItemSelezionato?.TestataOrdine.PkDocDefinitivo;
            string riferimentoAgenteSelezionato = ListaResiduoAgente.ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;
            string riferimentoClienteSelezionato = ListaResiduoCliente.ItemSelezionato?.TestataOrdine.ClienteDoc.CodiceInterno;

            // Four comparisons: the document select-all flag and document key kept by the list
            // itself, plus the agent and customer codes kept in this class.
            if (ListaResiduoArticolo.RiferimentoIsSelectedAllDocumenti != ListaResiduoDocumenti.IsActiveSelectedAll || ListaResiduoArticolo.RiferimentoChiaveDocumento != chiaveDocumentoSelezionato || _riferimentoAgenteArticoli != riferimentoAgenteSelezionato || _riferimentoClienteArticoli != riferimentoClienteSelezionato)
            {
                // The last argument is passed as null, and the agent and customer references act
                // as extra filters. A change of document, of the all-documents flag, of agent or
                // of customer triggers a reload.
                _riferimentoAgenteArticoli = riferimentoAgenteSelezionato;
                // Both codes are stored before the load so the next visit compares against what
                // this load used.
                _riferimentoClienteArticoli = riferimentoClienteSelezionato;
                ListaResiduoArticolo.LoadResiduoArticoli(_testateOrdiniGrezzeCollection, chiaveDocumentoSelezionato, ListaResiduoDocumenti.IsActiveSelectedAll, riferimentoAgenteSelezionato, riferimentoClienteSelezionato, null);
                // Rebuilds the article header from the reloaded list.
                SetRiferimentoArticoloSelezionato();
            }
        }

        /// <summary>
        /// Clears the selection of the active tab only. The handlers registered in the constructor
        /// listen for ItemSelezionato and IsActiveSelectedAll, so when the list raises those
        /// changes the header texts and later tabs are recomputed.
        /// </summary>
        private void ResetSelezione()
        {
            if (IsActiveResiduoAgente)
            {
                ListaResiduoAgente.ItemSelezionato = null;
                ListaResiduoAgente.IsActiveSelectedAll = false;
                return;
            }

            if (IsActiveResiduoCliente)
            {
                ListaResiduoCliente.ItemSelezionato = null;
                ListaResiduoCliente.IsActiveSelectedAll = false;
                return;
            }

            if (IsActiveResiduoDocumenti)
            {
                ListaResiduoDocumenti.ItemSelezionato = null;
                ListaResiduoDocumenti.IsActiveSelectedAll = false;
                return;
            }

            // Reached only when the article tab is active; it clears either the article or the
            // document detail selection, and there is no select-all flag to clear on this tab.
            if (ListaResiduoArticolo.IsActiveListaArticoli)
                ListaResiduoArticolo.ItemSelezionato = null;
            else
                ListaResiduoArticolo.DettaglioDocumento.ItemSelezionato = null;
        }

        /// <summary>
        /// Flips the filter bar of the active tab; with the article tab active nothing happens.
        /// </summary>
        private void SetFiltroOnTabs()
        {
            if (IsActiveResiduoAgente)
            {
                ListaResiduoAgente.IsVisibileFiltro = !ListaResiduoAgente.IsVisibileFiltro;
                return;
            }

            if (IsActiveResiduoCliente)
            {
                ListaResiduoCliente.IsVisibileFiltro = !ListaResiduoCliente.IsVisibileFiltro;
                return;
            }

            if (IsActiveResiduoDocumenti)
            {
                ListaResiduoDocumenti.IsVisibileFiltro = !ListaResiduoDocumenti.IsVisibileFiltro;
                return;
            }
        }

        #endregion Icone Intestazioni

        #region LabelLink

        /// <summary>
        /// Opens or closes the links panel through ShowPanelCollegamenti.
        /// </summary>
        public Command CollegamentiOpen { get; private set; }
        /// <summary>
        /// Opens the agent settings popup through ShowFunctionSettings.
        /// </summary>
        public Command ImpostazioniCommand { get; private set; }

        #endregion LabelLink

        #region ListaResiduoAgente

        /// <summary>
        /// Created in the constructor with its PropertyChanged handler attached; loaded only for
        /// multi-agent users.
        /// </summary>
        public ListaResiduoAgenteViewModel ListaResiduoAgente { get; private set; }

        private bool _isAlertResiduoAgente;

        /// <summary>
        /// True when the agent tab has neither a selected agent nor select-all, as set by
        /// SetRiferimentoAgenteSelezionato. Unlike the tab flags, this setter raises a notification
        /// even when the value is unchanged.
        /// </summary>
        public bool IsAlertResiduoAgente
        {
            get { return _isAlertResiduoAgente; }
            set
            {
                _isAlertResiduoAgente = value;
                RaisePropertyChanged(() => IsAlertResiduoAgente);
            }
        }

        private bool _isVisibileTabAgente;

        /// <summary>
        /// Set only in the constructor, and only for multi-agent users.
        /// </summary>
        public bool IsVisibileTabAgente
        {
            get { return _isVisibileTabAgente; }
            set
            {
                _isVisibileTabAgente = value;
                RaisePropertyChanged(() => IsVisibileTabAgente);
            }
        }

        private string _residuoAg_Text1;

        /// <summary>
        /// First of three agent header texts: Text1 holds the translated caption, Text2 the agent
        /// code, and Text3 the description or a translated prompt.
        /// </summary>
        public string ResiduoAg_Text1
        {
            get { return _residuoAg_Text1; }
            set
            {
                _residuoAg_Text1 = value;
                RaisePropertyChanged(() => ResiduoAg_Text1);
            }
        }

        private string _residuoAg_Text2;

        /// <summary>
        /// Agent code when one agent is selected, otherwise empty.
        /// </summary>
        public string ResiduoAg_Text2
        {
            get { return _residuoAg_Text2; }
            set
            {
                _residuoAg_Text2 = value;
                RaisePropertyChanged(() => ResiduoAg_Text2);
            }
        }

        private string _residuoAg_Text3;

        /// <summary>
        /// Agent description, the all-selected text, or the select-agent prompt.
        /// </summary>
        public string ResiduoAg_Text3
        {
            get { return _residuoAg_Text3; }
            set
            {
                _residuoAg_Text3 = value;
                RaisePropertyChanged(() => ResiduoAg_Text3);
            }
        }

        private string _stileLabelAg2;

        /// <summary>
        /// Style keys for the agent header labels; StileLabelAg3 turns to the red prompt style only
        /// when nothing is selected.
        /// </summary>
        public string StileLabelAg2
        {
            get { return _stileLabelAg2; }
            set
            {
                _stileLabelAg2 = value;
                RaisePropertyChanged(() => StileLabelAg2);
            }
        }

        private string _stileLabelAg3;

        public string StileLabelAg3
        {
            get { return _stileLabelAg3; }
            set
            {
                _stileLabelAg3 = value;
                RaisePropertyChanged(() => StileLabelAg3);
            }
        }

        /// <summary>
        /// Rebuilds the agent header only for the two properties that express the agent choice;
        /// other notifications from the list are ignored.
        /// </summary>
        private void ListaResiduoAgente_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ItemSelezionato") || (e.PropertyName == "IsActiveSelectedAll"))
                SetRiferimentoAgenteSelezionato();
        }

        /// <summary>
        /// Rebuilds the agent header from the agent list and cascades to the customer level. One
        /// agent selected: its code and description are shown and pushed into every link panel.
        /// Select-all: a translated all-selected text is shown and the panels get no agent.
        /// Neither: a red prompt and alert are shown and the customer tab is hidden. In the first
        /// two cases the customer header is reset to a load prompt and the document and article
        /// tabs are hidden until a customer is chosen again.
        /// </summary>
        private void SetRiferimentoAgenteSelezionato()
        {
            if (ListaResiduoAgente.ItemSelezionato != null)
            {
                // The agent is looked up by the internal code on the selected order header, and
                // its fields are read without a null check.
                var agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaResiduoAgente.ItemSelezionato.TestataOrdine.AgenteDoc.CodiceInterno);

                ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Agente");
                ResiduoAg_Text2 = agente.Codice;
                ResiduoAg_Text3 = agente.Descrizione;

                StileLabelAg2 = "labelNera12(T)";
                StileLabelAg3 = "labelNera12(T)";

                IsAlertResiduoAgente = false;
                IsActiveCollegamenti = true;

                // The agent goes into all five link panels, including the two owned by the article
                // list, so each panel filters on the same agent.
                PannelloCollegamentiAgente.Agente = agente;
                PannelloCollegamentiCliente.Agente = agente;
                PannelloCollegamentiDocumento.Agente = agente;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Agente = agente;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Agente = agente;

                // The customer header shows a load prompt because the customer list is reloaded
                // for the new agent on the next visit to that tab.
                ResiduoCli_Text1 = string.Empty;
                ResiduoCli_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaClienti");
                ResiduoCli_Text3 = string.Empty;

                StileLabelCli2 = "labelRossa15B(T)";
                StileLabelCli3 = "labelNera12(T)";

                // Only the customer tab stays reachable; documents and articles need a new
                // customer choice.
                IsAlertResiduoCliente = true;
                IsVisibileTabCliente = true;
                IsVisibileTabDocumenti = false;
                IsVisibileTabArticolo = false;
            }
            else if (ListaResiduoAgente.IsActiveSelectedAll)
            {
                // Select-all branch: no single agent exists, so links are disabled and the panels
                // drop their agent.
                ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Agente");
                ResiduoAg_Text2 = string.Empty;
                ResiduoAg_Text3 = TranslateHelper.GetLabel("FunctionResiduo.TuttiSelezionati");

                StileLabelAg2 = "labelNera12(T)";
                StileLabelAg3 = "labelNera12(T)";

                IsAlertResiduoAgente = false;
                IsActiveCollegamenti = false;

                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiDocumento.Agente = null;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Agente = null;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Agente = null;

                ResiduoCli_Text1 = string.Empty;
                ResiduoCli_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaClienti");
                ResiduoCli_Text3 = string.Empty;

                StileLabelCli2 = "labelRossa15B(T)";
                StileLabelCli3 = "labelNera12(T)";

                IsAlertResiduoCliente = true;
                IsVisibileTabCliente = true;
                IsVisibileTabDocumenti = false;
                IsVisibileTabArticolo = false;
            }
            else
            {
                // Nothing chosen: the header asks for an agent and every later tab, including
                // customers, is hidden.
                ResiduoAg_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Agente");
                ResiduoAg_Text2 = string.Empty;
                ResiduoAg_Text3 = TranslateHelper.GetLabel("FunctionResiduo.SelezionareAgente");

                StileLabelAg2 = "labelNera12(T)";
                StileLabelAg3 = "labelRossaPiccola";

                IsAlertResiduoAgente = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiDocumento.Agente = null;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Agente = null;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Agente = null;

                IsAlertResiduoCliente = false;
                IsVisibileTabCliente = false;
                IsVisibileTabDocumenti = false;
                IsVisibileTabArticolo = false;
            }

            // The setters above do not cover this derived property, which depends on the agent
            // list's selection, so it is raised here.
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion ListaResiduoAgente

        #region ListaResiduoCliente

        /// <summary>
        /// Created in the constructor; loaded there for users without multiple agents and by
        /// ShowTabClienti for multi-agent users.
        /// </summary>
        public ListaResiduoClienteViewModel ListaResiduoCliente { get; private set; }

        private bool _isAlertResiduoCliente;

        /// <summary>
        /// True when the customer tab has neither a selected customer nor select-all, or when it
        /// waits for a reload after an agent change.
        /// </summary>
        public bool IsAlertResiduoCliente
        {
            get { return _isAlertResiduoCliente; }
            set
            {
                _isAlertResiduoCliente = value;
                RaisePropertyChanged(() => IsAlertResiduoCliente);
            }
        }

        private bool _isVisibileTabCliente;

        /// <summary>
        /// Shown by the constructor for users without multiple agents, and by
        /// SetRiferimentoAgenteSelezionato once an agent or all agents are chosen.
        /// </summary>
        public bool IsVisibileTabCliente
        {
            get { return _isVisibileTabCliente; }
            set
            {
                _isVisibileTabCliente = value;
                RaisePropertyChanged(() => IsVisibileTabCliente);
            }
        }

        private string _residuoCli_Text1;

        /// <summary>
        /// Customer header texts follow the same pattern as the agent ones: caption, code, then
        /// description or prompt.
        /// </summary>
        public string ResiduoCli_Text1
        {
            get { return _residuoCli_Text1; }
            set
            {
                _residuoCli_Text1 = value;
                RaisePropertyChanged(() => ResiduoCli_Text1);
            }
        }

        private string _residuoCli_Text2;

        public string ResiduoCli_Text2
        {
            get { return _residuoCli_Text2; }
            set
            {
                _residuoCli_Text2 = value;
                RaisePropertyChanged(() => ResiduoCli_Text2);
            }
        }

        private string _residuoCli_Text3;

        public string ResiduoCli_Text3
        {
            get { return _residuoCli_Text3; }
            set
            {
                _residuoCli_Text3 = value;
                RaisePropertyChanged(() => ResiduoCli_Text3);
            }
        }

        private string _stileLabelCli2;

        /// <summary>
        /// Style keys for the customer header; StileLabelCli2 uses the large red style while the
        /// header shows the load prompt.
        /// </summary>
        public string StileLabelCli2
        {
            get { return _stileLabelCli2; }
            set
            {
                _stileLabelCli2 = value;
                RaisePropertyChanged(() => StileLabelCli2);
            }
        }

        private string _stileLabelCli3;

        public string StileLabelCli3
        {
            get { return _stileLabelCli3; }
            set
            {
                _stileLabelCli3 = value;
                RaisePropertyChanged(() => StileLabelCli3);
            }
        }

        /// <summary>
        /// Rebuilds the customer header only for the properties that express the customer choice.
        /// </summary>
        private void ListaResiduoCliente_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ItemSelezionato") || (e.PropertyName == "IsActiveSelectedAll"))
                SetRiferimentoClienteSelezionato();
        }

        /// <summary>
        /// Rebuilds the customer header and cascades to the document level, mirroring
        /// SetRiferimentoAgenteSelezionato one level lower. A single customer is shown and pushed
        /// into the link panels, select-all shows the all-selected text, and no choice shows a red
        /// prompt and hides the document and article tabs. The agent link panel is never touched
        /// here.
        /// </summary>
        private void SetRiferimentoClienteSelezionato()
        {
            if (ListaResiduoCliente.ItemSelezionato != null)
            {
                // The customer is looked up by the internal code on the selected order header and
                // its fields are read without a null check.
                var cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaResiduoCliente.ItemSelezionato.TestataOrdine.ClienteDoc.CodiceInterno, false);

                ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Cliente");
                ResiduoCli_Text2 = cliente.Codice;
                ResiduoCli_Text3 = cliente.Descrizione;

                StileLabelCli2 = "labelNera12(T)";
                StileLabelCli3 = "labelNera12(T)";

                IsAlertResiduoCliente = false;
                IsActiveCollegamenti = true;

                // The customer goes into every link panel except the agent one, which has no
                // customer level.
                PannelloCollegamentiCliente.Cliente = cliente;
                PannelloCollegamentiDocumento.Cliente = cliente;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Cliente = cliente;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Cliente = cliente;

                // The document header shows a load prompt because the document list is reloaded on
                // the next visit to that tab.
                ResiduoDoc_Text1 = string.Empty;
                ResiduoDoc_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaDocumenti");
                ResiduoDoc_Text3 = string.Empty;

                StileLabelDoc2 = "labelRossa15B(T)";
                StileLabelDoc3 = "labelNera12(T)";

                IsAlertResiduoDocumenti = true;
                // Documents become reachable while articles stay hidden until a document is
                // chosen.
                IsVisibileTabDocumenti = true;
                IsVisibileTabArticolo = false;
            }
            else if (ListaResiduoCliente.IsActiveSelectedAll)
            {
                // Select-all branch: links are disabled and the panels drop their customer.
                ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Cliente");
                ResiduoCli_Text2 = string.Empty;
                ResiduoCli_Text3 = TranslateHelper.GetLabel("FunctionResiduo.TuttiSelezionati");

                StileLabelCli2 = "labelNera12(T)";
                StileLabelCli3 = "labelNera12(T)";

                IsAlertResiduoCliente = false;
                IsActiveCollegamenti = false;

                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiDocumento.Cliente = null;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Cliente = null;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Cliente = null;

                ResiduoDoc_Text1 = string.Empty;
                ResiduoDoc_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaDocumenti");
                ResiduoDoc_Text3 = string.Empty;

                StileLabelDoc2 = "labelRossa15B(T)";
                StileLabelDoc3 = "labelNera12(T)";

                IsAlertResiduoDocumenti = true;
                IsVisibileTabDocumenti = true;
                IsVisibileTabArticolo = false;
            }
            else
            {
                // Nothing chosen: the header asks for a customer and the document and article tabs
                // are hidden.
                ResiduoCli_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Cliente");
                ResiduoCli_Text2 = string.Empty;
                ResiduoCli_Text3 = TranslateHelper.GetLabel("FunctionResiduo.SelezionareCliente");

                StileLabelCli2 = "labelNera12(T)";
                StileLabelCli3 = "labelRossaPiccola";

                IsAlertResiduoCliente = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiDocumento.Cliente = null;
                ListaResiduoArticolo.PannelloCollegamentiDocumento.Cliente = null;
                ListaResiduoArticolo.PannelloCollegamentiArticolo.Cliente = null;

                IsAlertResiduoDocumenti = false;
                IsVisibileTabDocumenti = false;
                IsVisibileTabArticolo = false;
            }

            // Raised explicitly because the reset icon depends on the customer list's selection.
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion ListaResiduoCliente

        #region ListaResiduoDocumenti

        /// <summary>
        /// Created in the constructor and loaded only by ShowTabDocumenti.
        /// </summary>
        public ListaResiduoDocumentiViewModel ListaResiduoDocumenti { get; private set; }

        private bool _isAlertResiduoDocumenti;

        /// <summary>
        /// True when the document tab has neither a selected document nor select-all, or when it
        /// waits for a reload.
        /// </summary>
        public bool IsAlertResiduoDocumenti
        {
            get { return _isAlertResiduoDocumenti; }
            set
            {
                _isAlertResiduoDocumenti = value;
                RaisePropertyChanged(() => IsAlertResiduoDocumenti);
            }
        }

        private bool _isVisibileTabDocumenti;

        /// <summary>
        /// Shown by SetRiferimentoClienteSelezionato once a customer or all customers are chosen.
        /// </summary>
        public bool IsVisibileTabDocumenti
        {
            get { return _isVisibileTabDocumenti; }
            set
            {
                _isVisibileTabDocumenti = value;
                RaisePropertyChanged(() => IsVisibileTabDocumenti);
            }
        }

        private string _residuoDoc_Text1;

        /// <summary>
        /// Document header texts; Text2 stays empty and Text3 carries the document number, the
        /// all-selected text or a prompt.
        /// </summary>
        public string ResiduoDoc_Text1
        {
            get { return _residuoDoc_Text1; }
            set
            {
                _residuoDoc_Text1 = value;
                RaisePropertyChanged(() => ResiduoDoc_Text1);
            }
        }

        private string _residuoDoc_Text2;

        public string ResiduoDoc_Text2
        {
            get { return _residuoDoc_Text2; }
            set
            {
                _residuoDoc_Text2 = value;
                RaisePropertyChanged(() => ResiduoDoc_Text2);
            }
        }

        private string _residuoDoc_Text3;

        public string ResiduoDoc_Text3
        {
            get { return _residuoDoc_Text3; }
            set
            {
                _residuoDoc_Text3 = value;
                RaisePropertyChanged(() => ResiduoDoc_Text3);
            }
        }

        private string _stileLabelDoc2;

        /// <summary>
        /// Style keys for the document header; StileLabelDoc3 turns red only when no document is
        /// chosen.
        /// </summary>
        public string StileLabelDoc2
        {
            get { return _stileLabelDoc2; }
            set
            {
                _stileLabelDoc2 = value;
                RaisePropertyChanged(() => StileLabelDoc2);
            }
        }

        private string _stileLabelDoc3;

        public string StileLabelDoc3
        {
            get { return _stileLabelDoc3; }
            set
            {
                _stileLabelDoc3 = value;
                RaisePropertyChanged(() => StileLabelDoc3);
            }
        }

        /// <summary>
        /// Rebuilds the document header only for the properties that express the document choice.
        /// </summary>
        private void ListaResiduoDocumenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ItemSelezionato") || (e.PropertyName == "IsActiveSelectedAll"))
                SetRiferimentoDocumentoSelezionato();
        }

        /// <summary>
        /// Rebuilds the document header and cascades to the article level. A selected document
        /// shows its number and goes into the document link panel, select-all shows the
        /// all-selected text, and no choice shows a prompt and hides the article tab.
        /// </summary>
        private void SetRiferimentoDocumentoSelezionato()
        {
            if (ListaResiduoDocumenti.ItemSelezionato != null)
            {
                string numeroDocumento;

                // An environment parameter chooses between the external document number and the
                // string form of the document key.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno)
                    numeroDocumento = ListaResiduoDocumenti.ItemSelezionato.TestataOrdine.DocumentoEsterno;
                else
                    numeroDocumento = ListaResiduoDocumenti.ItemSelezionato.TestataOrdine.PkDocDefinitivo.ToString();

                ResiduoDoc_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Documento");
                ResiduoDoc_Text2 = string.Empty;
                ResiduoDoc_Text3 = numeroDocumento;

                StileLabelDoc2 = "labelNera12(T)";
                StileLabelDoc3 = "labelNera12(T)";

                IsAlertResiduoDocumenti = false;
                IsActiveCollegamenti = true;

                // The whole order header is handed to the document link panel owned by this class;
                // the article list's document panel is not set here.
                PannelloCollegamentiDocumento.Documento = ListaResiduoDocumenti.ItemSelezionato.TestataOrdine;

                // The article header shows a load prompt because the article list is reloaded on
                // the next visit to that tab.
                ResiduoArt_Text1 = string.Empty;
                ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaArticoli");
                ResiduoArt_Text3 = string.Empty;

                StileLabelArt2 = "labelRossa15B(T)";
                StileLabelArt3 = "labelNera12(T)";

                IsAlertResiduoArticolo = true;
                IsVisibileTabArticolo = true;
            }
            else if (ListaResiduoDocumenti.IsActiveSelectedAll)
            {
                // Select-all branch: the article tab stays reachable, so articles can be loaded
                // across every document.
                ResiduoDoc_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Documento");
                ResiduoDoc_Text2 = string.Empty;
                ResiduoDoc_Text3 = TranslateHelper.GetLabel("FunctionResiduo.TuttiSelezionati");

                StileLabelDoc2 = "labelNera12(T)";
                StileLabelDoc3 = "labelNera12(T)";

                IsAlertResiduoDocumenti = false;
                IsActiveCollegamenti = false;

                PannelloCollegamentiDocumento.Documento = null;

                ResiduoArt_Text1 = string.Empty;
                ResiduoArt_Text2 = TranslateHelper.GetLabel("FunctionResiduo.CaricaArticoli");
                ResiduoArt_Text3 = string.Empty;

                StileLabelArt2 = "labelRossa15B(T)";
                StileLabelArt3 = "labelNera12(T)";

                IsAlertResiduoArticolo = true;
                IsVisibileTabArticolo = true;
            }
            else
            {
                // Nothing chosen: the header asks for a document and the article tab is hidden.
                ResiduoDoc_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Documento");
                ResiduoDoc_Text2 = string.Empty;
                ResiduoDoc_Text3 = TranslateHelper.GetLabel("FunctionResiduo.SelezionareDocumento");

                StileLabelDoc2 = "labelNera12(T)";
                StileLabelDoc3 = "labelRossaPiccola";

                IsAlertResiduoDocumenti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiDocumento.Documento = null;

                IsAlertResiduoArticolo = false;
                IsVisibileTabArticolo = false;
            }

            // Raised explicitly because the reset icon depends on the document list's selection.
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion ListaResiduoDocumenti

        #region ListaResiduoArticolo

        /// <summary>
        /// Created in the constructor with FunctionId and loaded only by ShowTabArticoli.
        /// </summary>
        public ListaResiduoArticoloViewModel ListaResiduoArticolo { get; private set; }

        private bool _isAlertResiduoArticolo;

        /// <summary>
        /// True when no article is selected, as set by SetRiferimentoArticoloSelezionato.
        /// </summary>
        public bool IsAlertResiduoArticolo
        {
            get { return _isAlertResiduoArticolo; }
            set
            {
                _isAlertResiduoArticolo = value;
                RaisePropertyChanged(() => IsAlertResiduoArticolo);
            }
        }

        private bool _isVisibileTabArticolo;

        /// <summary>
        /// Shown by SetRiferimentoDocumentoSelezionato once a document or all documents are chosen.
        /// </summary>
        public bool IsVisibileTabArticolo
        {
            get { return _isVisibileTabArticolo; }
            set
            {
                _isVisibileTabArticolo = value;
                RaisePropertyChanged(() => IsVisibileTabArticolo);
            }
        }

        private string _residuoArt_Text1;

        /// <summary>
        /// Article header texts: caption, article code, then description or a prompt.
        /// </summary>
        public string ResiduoArt_Text1
        {
            get { return _residuoArt_Text1; }
            set
            {
                _residuoArt_Text1 = value;
                RaisePropertyChanged(() => ResiduoArt_Text1);
            }
        }

        private string _residuoArt_Text2;

        public string ResiduoArt_Text2
        {
            get { return _residuoArt_Text2; }
            set
            {
                _residuoArt_Text2 = value;
                RaisePropertyChanged(() => ResiduoArt_Text2);
            }
        }

        private string _residuoArt_Text3;

        public string ResiduoArt_Text3
        {
            get { return _residuoArt_Text3; }
            set
            {
                _residuoArt_Text3 = value;
                RaisePropertyChanged(() => ResiduoArt_Text3);
            }
        }

        private string _stileLabelArt2;

        /// <summary>
        /// Style keys for the article header; StileLabelArt3 turns red when no article is selected.
        /// </summary>
        public string StileLabelArt2
        {
            get { return _stileLabelArt2; }
            set
            {
                _stileLabelArt2 = value;
                RaisePropertyChanged(() => StileLabelArt2);
            }
        }

        private string _stileLabelArt3;

        public string StileLabelArt3
        {
            get { return _stileLabelArt3; }
            set
            {
                _stileLabelArt3 = value;
                RaisePropertyChanged(() => StileLabelArt3);
            }
        }

        /// <summary>
        /// Besides refreshing the article header on a selection change, this handler keeps the
        /// links icon in step with the two link panels shown inside the article list.
        /// </summary>
        private void ListaResiduoArticolo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "ItemSelezionato" || e.PropertyName == "ItemSelezionato"))
                SetRiferimentoArticoloSelezionato();
            else if ((e.PropertyName == "IsVisibleCollegamentiArticolo") || (e.PropertyName == "IsVisibleCollegamentiDocumento"))
            {
                // The icon is enabled when either inner panel is visible; for example article
                // links visible and document links hidden gives true.
                IsActiveCollegamenti = ListaResiduoArticolo.IsVisibleCollegamentiArticolo || ListaResiduoArticolo.IsVisibleCollegamentiDocumento;
            }
        }

        /// <summary>
        /// Rebuilds the article header. There is no select-all branch and no later tab to hide, so
        /// only the header and its alert change.
        /// </summary>
        private void SetRiferimentoArticoloSelezionato()
        {
            if (ListaResiduoArticolo.ItemSelezionato != null)
            {
                // The article is looked up by the code on the selected order row, and its fields
                // are read without a null check.
                var articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodice(ListaResiduoArticolo.ItemSelezionato.RigaOrdine.art.Codice);

                ResiduoArt_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Articolo");
                ResiduoArt_Text2 = articolo.Codice;
                ResiduoArt_Text3 = articolo.Descrizione;

                StileLabelArt2 = "labelNera12(T)";
                StileLabelArt3 = "labelNera12(T)";

                IsAlertResiduoArticolo = false;
            }
            else
            {
                ResiduoArt_Text1 = TranslateHelper.GetLabel("FunctionResiduo.Articolo");
                ResiduoArt_Text2 = string.Empty;
                ResiduoArt_Text3 = TranslateHelper.GetLabel("FunctionResiduo.SelezionareArticolo");

                StileLabelArt2 = "labelNera12(T)";
                StileLabelArt3 = "labelRossaPiccola";

                IsAlertResiduoArticolo = true;
            }

            // Raised explicitly because the reset icon depends on the article list's selection.
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion ListaResiduoArticolo

        #region PannelliColegamenti

        /// <summary>
        /// Link panels for the agent, customer and document levels; their entities are filled by
        /// the SetRiferimento methods, while the article level uses panels owned by
        /// ListaResiduoArticolo.
        /// </summary>
        public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }
        public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }
        public PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento { get; private set; }

        private bool _isActiveCollegamenti;

        /// <summary>
        /// Enables the links icon. It is written by the tab switches, the header methods and the
        /// article list handler, so the last of these to run decides its value.
        /// </summary>
        public bool IsActiveCollegamenti
        {
            get { return ((_isActiveCollegamenti)); }
            set
            {
                _isActiveCollegamenti = value;
                RaisePropertyChanged(() => IsActiveCollegamenti);
            }
        }

        private bool _isVisibilePannelloCollegamenti;

        /// <summary>
        /// Master switch of the links panel; the setter also raises LabelCollegamenti, whose text
        /// depends on it.
        /// </summary>
        public bool IsVisibilePannelloCollegamenti
        {
            get { return _isVisibilePannelloCollegamenti; }
            set
            {
                _isVisibilePannelloCollegamenti = value;
                RaisePropertyChanged(() => IsVisibilePannelloCollegamenti);
                RaisePropertyChanged(() => LabelCollegamenti);
            }
        }

        private bool _isVisibilePannelloCollegamentiAgente;

        /// <summary>
        /// Per-tab panel flags raise a notification only on an actual change; ShowPanelCollegamenti
        /// and CloseAllPanels set them.
        /// </summary>
        public bool IsVisibilePannelloCollegamentiAgente
        {
            get { return _isVisibilePannelloCollegamentiAgente; }
            set
            {
                if (_isVisibilePannelloCollegamentiAgente != value)
                {
                    _isVisibilePannelloCollegamentiAgente = value;
                    RaisePropertyChanged(() => IsVisibilePannelloCollegamentiAgente);
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiCliente;

        public bool IsVisibilePannelloCollegamentiCliente
        {
            get { return _isVisibilePannelloCollegamentiCliente; }
            set
            {
                if (_isVisibilePannelloCollegamentiCliente != value)
                {
                    _isVisibilePannelloCollegamentiCliente = value;
                    RaisePropertyChanged(() => IsVisibilePannelloCollegamentiCliente);
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiDocumenti;

        public bool IsVisibilePannelloCollegamentiDocumenti
        {
            get { return _isVisibilePannelloCollegamentiDocumenti; }
            set
            {
                if (_isVisibilePannelloCollegamentiDocumenti != value)
                {
                    _isVisibilePannelloCollegamentiDocumenti = value;
                    RaisePropertyChanged(() => IsVisibilePannelloCollegamentiDocumenti);
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiArticolo;

        public bool IsVisibilePannelloCollegamentiArticolo
        {
            get { return _isVisibilePannelloCollegamentiArticolo; }
            set
            {
                if (_isVisibilePannelloCollegamentiArticolo != value)
                {
                    _isVisibilePannelloCollegamentiArticolo = value;
                    RaisePropertyChanged(() => IsVisibilePannelloCollegamentiArticolo);
                }
            }
        }

        /// <summary>
        /// Chooses between two translated captions according to whether the links panel is open.
        /// </summary>
        public string LabelCollegamenti
        {
            get
            {
                if (!IsVisibilePannelloCollegamenti)
                    return (TranslateHelper.GetLabel("FunctionResiduo.<Collegamenti"));
                else
                    return (TranslateHelper.GetLabel("FunctionResiduo.Collegamenti>"));
            }
        }

        /// <summary>
        /// Toggles the links panel and opens only the sub-panel of the active tab. Example:
        /// customer tab active and panel closed gives master true, customer panel true and the
        /// other three false; calling it again sets all five false. Switching tabs afterwards does
        /// not change these flags.
        /// </summary>
        private void ShowPanelCollegamenti()
        {
            IsVisibilePannelloCollegamenti = !IsVisibilePannelloCollegamenti;

            IsVisibilePannelloCollegamentiAgente = IsVisibilePannelloCollegamenti && IsActiveResiduoAgente;
            IsVisibilePannelloCollegamentiCliente = IsVisibilePannelloCollegamenti && IsActiveResiduoCliente;
            IsVisibilePannelloCollegamentiDocumenti = IsVisibilePannelloCollegamenti && IsActiveResiduoDocumenti;
            IsVisibilePannelloCollegamentiArticolo = IsVisibilePannelloCollegamenti && IsActiveResiduoArticolo;
        }

        #endregion PannelliColegamenti

        /// <summary>
        /// Hides the links panel and all four sub-panels; the message subscription in the
        /// constructor calls it.
        /// </summary>
        protected void CloseAllPanels()
        {
            IsVisibilePannelloCollegamenti = false;
            IsVisibilePannelloCollegamentiAgente = false;
            IsVisibilePannelloCollegamentiCliente = false;
            IsVisibilePannelloCollegamentiDocumenti = false;
            IsVisibilePannelloCollegamentiArticolo = false;
        }

        /// <summary>
        /// Opens the agent settings popup through PopUpManager.
        /// </summary>
        private void ShowFunctionSettings()
        {
            PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
        }

        /// <summary>
        /// The child lists and link panels are created before any SetRiferimento call because those
        /// methods write into the panels, including the two owned by ListaResiduoArticolo. The
        /// handlers are attached before the first load, so changes raised during loading reach
        /// them.
        /// </summary>
        public FunctionResiduoViewModel()
        {
            ListaResiduoAgente = new ListaResiduoAgenteViewModel();
            ListaResiduoAgente.PropertyChanged += ListaResiduoAgente_PropertyChanged;

            ListaResiduoCliente = new ListaResiduoClienteViewModel();
            ListaResiduoCliente.PropertyChanged += ListaResiduoCliente_PropertyChanged;

            ListaResiduoDocumenti = new ListaResiduoDocumentiViewModel();
            ListaResiduoDocumenti.PropertyChanged += ListaResiduoDocumenti_PropertyChanged;

            // FunctionId comes from the base class and ties the article list to this function
            // instance.
            ListaResiduoArticolo = new ListaResiduoArticoloViewModel(FunctionId);
            ListaResiduoArticolo.PropertyChanged += ListaResiduoArticolo_PropertyChanged;

            // The panels start with no entities; the SetRiferimento methods fill them as the user
            // drills down.
            PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Agente_FunzioneResiduo, NodoListaFieldGUI.TipoCategoria.TitoloVuoto, NodoListaFieldGUI.TipoCategoriaDocumenti.TitoloVuoto, false, FunctionId);
            PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Cliente_FunzioneResiduo, NodoListaFieldGUI.TipoCategoria.TitoloVuoto, NodoListaFieldGUI.TipoCategoriaDocumenti.TitoloVuoto, false, FunctionId);
            PannelloCollegamentiDocumento = new PannelloCollegamentiDocumentoViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Documento_FunzioneResiduo, NodoListaFieldGUI.TipoCategoria.TitoloVuoto, NodoListaFieldGUI.TipoCategoriaDocumenti.Ordine_FunzioneResiduo, false, FunctionId);

            // The cached agent list is passed to the order query below as a filter.
            _agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            // The query runs only here; its result is the single data source for all four tabs.
            _testateOrdiniGrezzeCollection = GestioneDocumento.GetListaOrdiniInoltrati(Ambiente.ambienteCorrente, TipoDocumento.Ordine, false, true, "T", null, 0, 0, null, null, null, null, null, null, _agentiSelezionati, "S", null, null, null, null, null);

            // Multi-agent users start on the agent tab; other users start on the customer tab with
            // customers from every agent.
            _isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);
            if (_isUtenteMultiAgente)
            {
                //Abilito Tab Agenti x multiagente
                IsActiveResiduoAgente = true;

                // The agent tab is shown only for multi-agent users.
                IsVisibileTabAgente = true;
                // Agents are listed from the full collection; no other tab filters them.
                ListaResiduoAgente.LoadResiduoAgente(_testateOrdiniGrezzeCollection);
                // Builds the agent header and hides the later tabs until an agent or all agents
                // are chosen.
                SetRiferimentoAgenteSelezionato();
            }
            else
            {
                //Abilito Tab Clienti x NON multiagente
                IsActiveResiduoCliente = true;

                // The customer tab is the first visible tab for users without multiple agents.
                IsVisibileTabCliente = true;
                // A null agent with the all-agents flag set lists customers across the whole
                // collection; ShowTabClienti never reloads this for these users.
                ListaResiduoCliente.LoadResiduoCliente(_testateOrdiniGrezzeCollection, null, true);
                // Builds the customer header and the visibility of the document and article tabs.
                SetRiferimentoClienteSelezionato();
            }

            // Commands are created after the data load; each wraps one private method of this
            // class.
            ShowResiduoAgente = new Command(ShowTabAgenti);
            ShowResiduoCliente = new Command(ShowTabClienti);
            ShowResiduoDocumento = new Command(ShowTabDocumenti);
            ShowResiduoArticolo = new Command(ShowTabArticoli);
            ResetSelezioneCommand = new Command(ResetSelezione);
            OpenFiltro = new Command(SetFiltroOnTabs);

            CollegamentiOpen = new Command(ShowPanelCollegamenti);
            ImpostazioniCommand = new Command(ShowFunctionSettings);

            // The message name includes FunctionId, so only the instance with a matching id closes
            // its panels when the message is sent.
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{FunctionId}", (msg) =>
            {
                CloseAllPanels();
            });
        }
    }
}
