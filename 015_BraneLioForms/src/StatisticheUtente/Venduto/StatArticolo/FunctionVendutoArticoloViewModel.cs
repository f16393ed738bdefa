/*
 * Drives a drill-down sales statistics screen in which a selection in one list narrows the next:
 * optional groups, then articles, then clients, then agents. The constructor builds four child
 * list view models, and their PropertyChanged events feed the SetRiferimenti methods. Those
 * methods rewrite each tab's labels, styles, alert and visibility flags, and pass the chosen
 * article, client or agent to the link panels. Switching to a tab reloads its list only when the
 * upstream selections differ from the references that list kept from its last load, with the load
 * wrapped in a loading popup. The search command, a period message addressed to this FunctionId,
 * and the grouping and full-screen toggles all restart the chain from the first list.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Venduto.StatArticolo
{
    /// <summary>
    /// The tab state (IsActiveTab, IsVisibleTab, labels, styles) and the link panels are inherited.
    /// This class only decides how they change as the user drills down.
    /// </summary>
    public class FunctionVendutoArticoloViewModel : FunctionVendutoBaseViewModel
    {
        #region Constructor

        /// <summary>
        /// All four lists receive the same agentiSelezionati instance from the base, together with
        /// the same venduto, margine and third-year flags.
        /// </summary>
        public FunctionVendutoArticoloViewModel(bool isGestioneVenduto, bool isGestioneMargine) : base(isGestioneVenduto, isGestioneMargine)
        {
            // Inizializzazione Lista Raggruppata
            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno);
            // The handler is subscribed right after the list is created, so only changes raised
            // from this point on reach the code that updates the group tab.
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            // Inizializzazione Lista Articoli
            ListaStatisticaArticoli = new ListaStatisticaArticoliViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, true, FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            // Inizializzazione Lista Clienti
            ListaStatisticaClienti = new ListaStatisticaClientiViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, false, true, FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            // Inizializzazione Lista Agenti
            ListaStatisticaAgenti = new ListaStatisticaAgentiViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, false, true, FunctionId);
            ListaStatisticaAgenti.PropertyChanged += ListaStatisticaAgenti_PropertyChanged;

            // Inizializzazione Pannello Filtro
            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, isGestioneVenduto, isGestioneMargine, false, false, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels)
            };

            // The message name includes FunctionId, so only the instance with that id reacts. For
            // example, with FunctionId 7 only messages sent as LaunchNewPeriodoDatiMensili_7
            // trigger a reload.
            MessagingCenter.Subscribe<string>(this, string.Format("LaunchNewPeriodoDatiMensili_{0}", FunctionId), (msg) =>
            {
                // The message payload is ignored; only the arrival of the message matters.
                LaunchNewPeriodo();
            });
        }
        #endregion

        #region Apertura Tab

        /// <summary>
        /// Makes the group tab the only active one. Unlike the other tabs it loads nothing here,
        /// because LoadDatiFunzione and SetRaggruppamenti load the grouped list.
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            // Does nothing when the tab is already active. A caller that wants the flags reset
            // anyway must clear IsActiveTabRaggruppamenti first, as SetRaggruppamenti does.
            if (!IsActiveTabRaggruppamenti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = true;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = false;
            }
        }

        /// <summary>
        /// Activates the article tab. When the selected group's codes differ from those the article
        /// list stored at its last load, it reloads the articles filtered by that group.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;
                // Links stay active only if an article is already selected in the list being
                // shown.
                IsActiveCollegamenti = ListaStatisticaArticoli.ItemSelezionato != null;

                // Load Lista Articoli se cambiare i filtri dei gruppi
                string codiceTipoTipologia;
                string codiceTipologia;
                string codiceMarca;
                string codiceStato;
                // The four out values are both the filter the article list is compared against and
                // the filter it is loaded with.
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // String comparison is by value, and null equals null. For example, if the
                // articles were loaded for marca X and the user now selects a group row for marca
                // Y, codiceMarca differs and the list reloads. Coming back with the same row skips
                // the load and keeps the current article selection.
                if (codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato
                    || codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata
                    || codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata
                    || codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    // Mostro Pop up di caricamento
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    // The await lets the popup appear before the load call, which is not awaited,
                    // runs.
                    await Task.Delay(150);

                    // The leading arguments are passed as null or false, so only the four group
                    // codes shape this load.
                    ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);

                    // Called directly so the tab headers and link panels match the reloaded list
                    // even if no selection change is raised.
                    SetRiferimentiArticoloSelezionato();

                    // Nascondo Pop up di caricamento
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the article tab, keyed on the selected article, the article
        /// select-all flag and the group codes.
        /// </summary>
        protected override async void ShowTabClienti()
        {
            if (!IsActiveTabClienti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = true;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = ListaStatisticaClienti.ItemSelezionato != null;

                // Carico Lista Clienti se sono cambiati i filtri Articolo, Gruppo
                string codiceInternoArticolo = ListaStatisticaArticoli.ItemSelezionato?.StatisticaVenduto.CodiceInternoArticolo;
                string unitaDiMisuraArticolo = ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                // The flag is compared as well as the code. Turning select-all on or off with no
                // single article chosen still differs from the stored reference and triggers a
                // reload.
                bool isSelectedAllArticoli = ListaStatisticaArticoli.IsActiveSelectedAll;
                string codiceTipoTipologia;
                string codiceTipologia;
                string codiceMarca;
                string codiceStato;
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // For example, if the clients were loaded for article A and the user picks B, the
                // first test is true and the list reloads. Picking A again finds all six values
                // equal, so the list and its selection are kept.
                if (codiceInternoArticolo != ListaStatisticaClienti.RiferimentoArticoloSelezionato
                    || isSelectedAllArticoli != ListaStatisticaClienti.RiferimentoAllArticoliSelezionati
                    || codiceTipoTipologia != ListaStatisticaClienti.RiferimentoTipoTipologiaSelezionato
                    || codiceTipologia != ListaStatisticaClienti.RiferimentoTipologiaSelezionata
                    || codiceMarca != ListaStatisticaClienti.RiferimentoMarcaSelezionata
                    || codiceStato != ListaStatisticaClienti.RiferimentoStatoSelezionato)
                {
                    // Mostro Pop up di caricamento
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    await Task.Delay(150);

                    // The article's unit of measure travels with its code into the client load.
                    ListaStatisticaClienti.LoadListaClienti(null, false, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);

                    // Headers are refreshed from the reloaded list so the agent tab prompt matches
                    // the current client state.
                    SetRiferimentiClienteSelezionato();

                    // Nascondo Pop up di caricamento
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Agents depend on everything upstream: the client, the article, both select-all flags and
        /// the group codes.
        /// </summary>
        protected override async void ShowTabAgenti()
        {
            if (!IsActiveTabAgenti)
            {
                IsActiveTabAgenti = true;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = ListaStatisticaAgenti.ItemSelezionato != null;

                // Carico Lista Agenti se sono cambiati i filtri Articolo, Cliente Gruppo
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaVenduto.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;
                string codiceInternoArticolo = ListaStatisticaArticoli.ItemSelezionato?.StatisticaVenduto.CodiceInternoArticolo;
                string unitaDiMisuraArticolo = ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                bool isSelectedAllArticoli = ListaStatisticaArticoli.IsActiveSelectedAll;
                string codiceTipoTipologia;
                string codiceTipologia;
                string codiceMarca;
                string codiceStato;
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // Any one of the eight differences causes a reload. For example, changing only the
                // client from C1 to C2, with the same article and group, reloads the agents for
                // C2.
                if (codiceInternoCliente != ListaStatisticaAgenti.RiferimentoClienteSelezionato
                    || isSelectedAllClienti != ListaStatisticaAgenti.RiferimentoAllClientiSelezionati
                    || codiceInternoArticolo != ListaStatisticaAgenti.RiferimentoArticoloSelezionato
                    || isSelectedAllArticoli != ListaStatisticaAgenti.RiferimentoAllArticoliSelezionati
                    || codiceTipoTipologia != ListaStatisticaAgenti.RiferimentoTipoTipologiaSelezionato
                    || codiceTipologia != ListaStatisticaAgenti.RiferimentoTipologiaSelezionata
                    || codiceMarca != ListaStatisticaAgenti.RiferimentoMarcaSelezionata
                    || codiceStato != ListaStatisticaAgenti.RiferimentoStatoSelezionato)
                {
                    // Mostro Pop up di caricamento
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    await Task.Delay(150);

                    ListaStatisticaAgenti.LoadListaAgenti(codiceInternoCliente, isSelectedAllClienti, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    // Updates the agent header and link panel from whatever selection the reloaded
                    // agent list now has.
                    SetRiferimentiAgenteSelezionato();

                    // Nascondo Pop up di caricamento
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        #endregion

        #region Proprietà selezionate di ogni Lista Vendute

        /// <summary>
        /// Maps the grouped list's property names to header updates. The names are compared as
        /// plain strings, so renaming those properties would silently stop these updates.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else if (e.PropertyName == "RaggruppamentoSelezionato")
            {
                // A change of grouping kind only rewrites the second label; the selected row, if
                // any, is handled by the branch above.
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
            }
        }

        /// <summary>
        /// With a group row chosen, the group tab shows its label, grouping kind and row
        /// description, and the article tab becomes a red prompt to load articles. Clients and
        /// agents are hidden until an article is chosen again.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaVenduto.DescrizionePerRottura;

                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";

                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;

                // Articoli
                IsActiveCollegamenti = false;
                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionVendutoArticolo.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;

                // Style3 is not set because Label3 is empty in this state.
                TabArticoli_Style2 = "labelRossa15B(T)";

                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;

                IsVisibleTabClienti = false;
                IsVisibleTabAgenti = false;
            }
            else
            {
                // With no row selected, the group tab shows a red hint asking for a detail row,
                // and every downstream tab is hidden.
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.SelezionareDettaglio");

                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelRossaPiccola";

                IsAlertTabRaggruppamenti = true;
                IsVisibleTabRaggruppamenti = true;

                IsActiveCollegamenti = false;
                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = false;

                IsVisibleTabClienti = false;
                IsVisibleTabAgenti = false;
            }

            // These are raised by hand because nothing in this method assigns them, so bindings
            // re-read them after the selection change.
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// A select-all toggle counts as a selection change, because it also decides whether the
        /// client tab can be loaded.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiArticoloSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                // Raising this keeps the filter backdrop binding in step with the list's filter
                // visibility.
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        /// <summary>
        /// Handles three states: one article chosen, all articles selected, or nothing. The first
        /// two open the client tab as a red load prompt, and the last hides it. Agents are hidden
        /// in every case, because they need a client again.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // Looks up the full article by the row's internal code. Its Codice and Descrizione
                // fill the header, and the same object goes to all three link panels.
                Articolo articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaVenduto.CodiceInternoArticolo);
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Articoli");
                TabArticoli_Label2 = articolo.Codice;
                TabArticoli_Label3 = articolo.Descrizione;

                TabArticoli_Style2 = "labelNera12(T)";
                TabArticoli_Style3 = "labelNera12(T)";

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;

                IsActiveCollegamenti = true;
                PannelloCollegamentiArticolo.Articolo = articolo;
                PannelloCollegamentiCliente.Articolo = articolo;
                PannelloCollegamentiAgente.Articolo = articolo;

                // Clienti
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionVendutoArticolo.CaricaClienti");
                TabClienti_Label3 = string.Empty;

                TabClienti_Style2 = "labelRossa15B(T)";

                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabAgenti = false;
            }
            else if (ListaStatisticaArticoli.IsActiveSelectedAll)
            {
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Articoli");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.TuttiSelezionati");

                // Style2 is left as it was, since Label2 is empty here.
                TabArticoli_Style3 = "labelNera12(T)";

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;

                // With all articles selected there is no single article to give the link panels,
                // so all three are cleared.
                IsActiveCollegamenti = false;
                PannelloCollegamentiArticolo.Articolo = null;
                PannelloCollegamentiCliente.Articolo = null;
                PannelloCollegamentiAgente.Articolo = null;

                // Clienti
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionVendutoArticolo.CaricaClienti");
                TabClienti_Label3 = string.Empty;

                TabClienti_Style2 = "labelRossa15B(T)";

                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabAgenti = false;
            }
            else
            {
                // With nothing selected, a red hint asks for an article, and the client tab is
                // hidden with its alert cleared.
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Articoli");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.SelezionareArticolo");

                TabArticoli_Style3 = "labelRossaPiccola";

                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;

                IsActiveCollegamenti = false;
                PannelloCollegamentiArticolo.Articolo = null;
                PannelloCollegamentiCliente.Articolo = null;
                PannelloCollegamentiAgente.Articolo = null;

                IsAlertTabClienti = false;
                IsVisibleTabClienti = false;

                IsVisibleTabAgenti = false;
            }

            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// Uses the same mapping as the article handler, applied to the client list.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiClienteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        /// <summary>
        /// Mirrors the article logic one level down: a chosen or all-selected client opens the
        /// agent tab as a load prompt, and no client hides it. The client is set only on the client
        /// and agent link panels; the article panel keeps its article.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                // The client is read through GestioneSoggetto using the current environment and
                // the row's internal client code.
                Cliente cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaStatisticaClienti.ItemSelezionato.StatisticaVenduto.CodiceInternoCliente, false);
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Clienti");
                TabClienti_Label2 = cliente.Codice;
                TabClienti_Label3 = cliente.Descrizione;

                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;

                IsActiveCollegamenti = true;
                PannelloCollegamentiCliente.Cliente = cliente;
                PannelloCollegamentiAgente.Cliente = cliente;

                // Agenti
                TabAgenti_Label1 = string.Empty;
                TabAgenti_Label2 = TranslateHelper.GetLabel("FunctionVendutoArticolo.CaricaAgenti");
                TabAgenti_Label3 = string.Empty;

                TabAgenti_Style2 = "labelRossa15B(T)";

                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;
            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Clienti");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.TuttiSelezionati");

                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;

                IsActiveCollegamenti = false;
                // Only the client is cleared on the panels; any article set earlier stays.
                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiAgente.Cliente = null;

                // Agenti
                TabAgenti_Label1 = string.Empty;
                TabAgenti_Label2 = TranslateHelper.GetLabel("Statistiche.CaricaAgenti");
                TabAgenti_Label3 = string.Empty;

                TabAgenti_Style2 = "labelRossa15B(T)";

                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;
            }
            else
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Clienti");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.SelezionareCliente");

                TabClienti_Style3 = "labelRossaPiccola";

                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiAgente.Cliente = null;

                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = false;
            }

            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// Only ItemSelezionato is handled. The agent list has no select-all branch here, and since
        /// agents are the last level nothing downstream needs enabling.
        /// </summary>
        private void ListaStatisticaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiAgenteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        /// <summary>
        /// A chosen agent fills the agent header and the agent link panel; with no agent, a red
        /// hint asks for one. The tab stays visible either way, since agents are the last step.
        /// </summary>
        private void SetRiferimentiAgenteSelezionato()
        {
            if (ListaStatisticaAgenti.ItemSelezionato != null)
            {
                // The agent is read by its internal code through the current environment's
                // SoggettoDAL.
                Agente agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaStatisticaAgenti.ItemSelezionato.StatisticaVenduto.CodiceInternoAgente);
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Agenti");
                TabAgenti_Label2 = agente.Codice;
                TabAgenti_Label3 = agente.Descrizione;

                TabAgenti_Style2 = "labelNera12(T)";
                TabAgenti_Style3 = "labelNera12(T)";

                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = true;

                IsActiveCollegamenti = true;
                PannelloCollegamentiAgente.Agente = agente;
            }
            else
            {
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoArticolo.Agenti");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionVendutoArticolo.SelezionareAgente");

                TabAgenti_Style3 = "labelRossaPiccola";

                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;

                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
            }

            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        #endregion

        #region Pagina funzione

        /// <summary>
        /// Bound to the filter panel's search command in the constructor; it wraps a full reload in
        /// the loading popup.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            // Mostro Pop up di caricamento
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);

            LoadDatiFunzione();

            // Nascondo Pop up di caricamento
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Restarts the drill-down from its first level. Panels are closed and the filter
        /// parameters set before any list loads, so every load sees the new parameters.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();
            SetParametriFiltro();
            // Clients and agents are always reset here. Articles are reset only in grouping mode,
            // because otherwise they are reloaded right below.
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaAgenti.ResetDatiCaricati();

            // Tabs
            if (IsGestioneRaggruppamenti)
            {
                ShowTabRaggruppamenti();
                ListaStatisticaArticoli.ResetDatiCaricati();
                // In grouping mode the grouped list loads first, and the article list waits until
                // a group row is chosen.
                ListaStatisticaRaggruppata.LoadListaArticoli(null, false, null, false);
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else
            {
                ShowTabArticoli();
                // Without grouping, the articles load with all four group codes null, so no group
                // filter applies.
                ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, null, null, null, null);
                SetRiferimentiArticoloSelezionato();
            }
        }

        /// <summary>
        /// Runs on the period message: it applies the year and month indices chosen in
        /// ListaDatiMensili, resets clients and agents, and reloads the articles for the new
        /// period.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaAgenti.ResetDatiCaricati();

            // Articoli
            ShowTabArticoli();
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            // The current full-screen flag is passed to the period load.
            ListaStatisticaArticoli.LoadListaArticoliPerPeriodo(IsGestioneFullScreen);

            SetRiferimentiArticoloSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        /// <summary>
        /// Toggles full screen and copies the new value to the article, client and agent lists; the
        /// grouped list is not given the flag here.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaAgenti.IsGestioneFullScreen = IsGestioneFullScreen;

            // Disabilito il toggle Raggruppamenti solo se non sono nella fullScreen
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
            {
                IsToggledRaggruppamenti = false;
            }

            // The period label is refreshed last, once the flag holds its new value.
            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggles grouping mode, resets the grouped and article lists, and rebuilds the first
        /// level for the new mode.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            IsGestioneRaggruppamenti = !IsGestioneRaggruppamenti;

            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            if (IsGestioneRaggruppamenti)
            {
                // Clearing the active flag first lets ShowTabRaggruppamenti pass its guard and
                // reset all tab flags, even if this tab was already active.
                IsActiveTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsVisibleTabArticoli = false;
                ShowTabRaggruppamenti();

                ListaStatisticaRaggruppata.LoadListaArticoli(null, false, null, false);
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else
            {
                // Clearing the active flag first lets ShowTabArticoli pass its guard instead of
                // returning at once when the article tab was already active.
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;
                ShowTabArticoli();

                // The articles reload with no group codes, because grouping is now off.
                ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, null, null, null, null);
                SetRiferimentiArticoloSelezionato();
            }
        }
    }
}
