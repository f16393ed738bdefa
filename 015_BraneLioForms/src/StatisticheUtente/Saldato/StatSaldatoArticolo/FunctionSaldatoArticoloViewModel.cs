/*
 * Drives a sales statistics screen as a drill-down chain of four lists: optional groupings, then
 * articles, then customers, then agents, each backed by its own list view model created in the
 * constructor. Selection changes in any list arrive through PropertyChanged handlers. These
 * rewrite the header tab labels, styles and visibility, clear deeper selections from the link
 * panels, and reveal only the next tab as a prompt to load it. Opening a tab compares the current
 * upstream selection with the references stored in that tab's list, and reloads only when they
 * differ, between opening and closing a loading popup. A search from the filter panel, a period
 * message or a grouping toggle restarts the chain from its first tab.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoArticolo
{
    /// <summary>
    /// Tab flags, labels, styles, link panels, period and mode state are inherited from
    /// FunctionSaldatoBaseViewModel. This class decides which of the four tabs is active, visible
    /// or in alert, and when each list reloads.
    /// </summary>
    public class FunctionSaldatoArticoloViewModel : FunctionSaldatoBaseViewModel
    {
        #region COSTRUTTORE E INIZIALIZZAZIONI
        /// <summary>
        /// Builds the four lists from the base class's agentiSelezionati and IsAbilitatoTerzoAnno
        /// and hooks each one's PropertyChanged immediately, so every later selection change
        /// reaches the tab logic. The filter panel's search and close commands are wired to
        /// PannelloImpostazioni_Search and CloseAllPanels. The message subscription key carries
        /// FunctionId, so only period messages sent for this function start LaunchNewPeriodo.
        /// </summary>
        public FunctionSaldatoArticoloViewModel() : base()
        {
            // LISTE
            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataSaldatoViewModel(agentiSelezionati, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;
            ListaStatisticaArticoli = new ListaStatisticaSaldatoArticoliViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, true, FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;
            ListaStatisticaClienti = new ListaStatisticaSaldatoClientiViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, false, true, FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;
            ListaStatisticaAgenti = new ListaStatisticaSaldatoAgentiViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, false, true, FunctionId);
            ListaStatisticaAgenti.PropertyChanged += ListaStatisticaAgenti_PropertyChanged;

            // PANNELLI
            PannelloParametriFiltro = new StatisticheNuoveMvvm.PannelloFiltro.PannelloParametriFiltroViewModel(false, false, false, false, false, true)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels),
            };

            // REGISTRA MESSAGGI
            MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}", (msg) => { LaunchNewPeriodo(); });
        }
        #endregion

        #region TABS TESTATA
        /// <summary>
        /// Only flips the active flags. The grouping list is the root of the chain and has no
        /// upstream selection to check, so nothing is loaded here; its data is loaded by
        /// LoadDatiFunzione and SetRaggruppamenti.
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            // The guard makes a repeated tap on the already active tab do nothing. Callers that
            // need the tab shown again clear its active flag first, as SetRaggruppamenti does.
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
        /// Activates the articles tab and reloads its list only when the grouping selection has
        /// changed since the last load. Example: with brand A selected, a load stores A as
        /// RiferimentoMarcaSelezionata. Switching to another tab and back with A still selected
        /// finds all four references equal, so the load is skipped.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;
                // The link panel is enabled only if this list already has a selected row.
                IsActiveCollegamenti = ListaStatisticaArticoli.ItemSelezionato != null;

                // RIFERIMENTI RAGGRUPPAMENTO ATTUALE
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia, out string codiceTipologia, out string codiceMarca, out string codiceStato);
                // Plain string inequality: a code changing from a value to null, or back, also
                // counts as a change, and any one of the four differing triggers the reload.
                if (codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata ||
                    codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata ||
                    codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    // LANCIA CARICAMENTO DEI DATI
                    PopUpManager.OpenPopUpCaricamento();
                    // The await hands control back for 150 ms after the popup is opened. The load
                    // then runs synchronously until the popup is closed.
                    await Task.Delay(150);
                    ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    // Runs after the load so the tab header and the next tab reflect whatever
                    // selection the reloaded list ends with.
                    SetRiferimentiArticoloSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Same pattern as the articles tab, one level down. The customer list depends on the
        /// selected article or the select-all flag, plus the grouping codes, and all six are
        /// compared with the references stored in ListaStatisticaClienti. With no article row
        /// selected, the article code and unit of measure are null through the ?. operator, and the
        /// select-all flag decides the scope.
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

                // PROVVEDE AL CARICAMENTO DEI DATI
                string codiceInternoArticolo = ListaStatisticaArticoli.ItemSelezionato?.StatisticaSaldato.CodiceInternoArticolo;
                string unitaDiMisuraArticolo = ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                bool isSelectedAllArticoli = ListaStatisticaArticoli.IsActiveSelectedAll;

                // RIFERIMENTI RAGGRUPPAMENTO ATTUALE
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia, out string codiceTipologiaSelezionata, out string codiceMarca, out string codiceStato);
                // A single mismatch is enough. Picking a different article while the grouping
                // stays the same changes codiceInternoArticolo and forces the reload.
                if (codiceInternoArticolo != ListaStatisticaClienti.RiferimentoArticoloSelezionato ||
                    isSelectedAllArticoli != ListaStatisticaClienti.RiferimentoAllArticoliSelezionati ||
                    codiceTipoTipologia != ListaStatisticaClienti.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologiaSelezionata != ListaStatisticaClienti.RiferimentoTipologiaSelezionata ||
                    codiceMarca != ListaStatisticaClienti.RiferimentoMarcaSelezionata ||
                    codiceStato != ListaStatisticaClienti.RiferimentoStatoSelezionato)
                {
                    // LANCIA CARICAMENTO DEI DATI
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    // The unit of measure is passed along with the article code but is not part of
                    // the comparison above, so a change in it alone never triggers a reload.
                    ListaStatisticaClienti.LoadListaClienti(null, false, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli,
                        codiceTipoTipologia, codiceTipologiaSelezionata, codiceMarca, codiceStato);
                    SetRiferimentiClienteSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Deepest level: the agent list depends on the chosen customer, the chosen article, both
        /// select-all flags and the grouping codes. A change anywhere upstream is detected here by
        /// comparing all eight values with the references kept in ListaStatisticaAgenti.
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

                // PROVVEDE AL CARICAMENTO DEI DATI
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaSaldato.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;
                string codiceInternoArticolo = ListaStatisticaArticoli.ItemSelezionato?.StatisticaSaldato.CodiceInternoArticolo;
                string unitaDiMisuraArticolo = ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                bool isSelectedAllArticoli = ListaStatisticaArticoli.IsActiveSelectedAll;

                // RIFERIMENTI RAGGRUPPAMENTO ATTUALE
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia, out string codiceTipologiaSelezionata, out string codiceMarca, out string codiceStato);
                if (codiceInternoCliente != ListaStatisticaAgenti.RiferimentoClienteSelezionato ||
                    isSelectedAllClienti != ListaStatisticaAgenti.RiferimentoAllClientiSelezionati ||
                    codiceInternoArticolo != ListaStatisticaAgenti.RiferimentoArticoloSelezionato ||
                    isSelectedAllArticoli != ListaStatisticaAgenti.RiferimentoAllArticoliSelezionati ||
                    codiceTipoTipologia != ListaStatisticaAgenti.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologiaSelezionata != ListaStatisticaAgenti.RiferimentoTipologiaSelezionata ||
                    codiceMarca != ListaStatisticaAgenti.RiferimentoMarcaSelezionata ||
                    codiceStato != ListaStatisticaAgenti.RiferimentoStatoSelezionato)
                {
                    // LANCIA CARICAMENTO DEI DATI
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    // Only the agent load receives a customer code and its select-all flag in the
                    // first two positions. The customer and article loads pass null and false
                    // there instead.
                    ListaStatisticaAgenti.LoadListaAgenti(codiceInternoCliente, isSelectedAllClienti, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli,
                        codiceTipoTipologia, codiceTipologiaSelezionata, codiceMarca, codiceStato);
                    SetRiferimentiAgenteSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }
        #endregion

        #region EVENTI
        /// <summary>
        /// Only two property names matter here. A new selected row rebuilds the whole tab chain,
        /// while a new grouping type refreshes only the second label of the grouping tab.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ListaStatisticaRaggruppata.ItemSelezionato):
                    SetRiferimentiRaggruppamentoSelezionato();
                    break;

                case nameof(ListaStatisticaRaggruppata.RaggruppamentoSelezionato):
                    TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                    break;
            }
        }

        /// <summary>
        /// Sets the grouping tab and resets every tab below it. With a row selected, the grouping
        /// tab shows the row's description in normal style, the articles tab appears in alert with
        /// the load prompt, and customers and agents are hidden. With no row, the grouping tab
        /// itself goes into alert asking for a detail, and the articles tab is hidden as well.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaSaldato.DescrizionePerRottura;
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";
                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;
                // Clearing labels 1 and 3 leaves only the red load prompt on the articles tab.
                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;
                TabArticoli_Style2 = "labelRossa15B(T)";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
                IsVisibleTabClienti = false;
                IsVisibleTabAgenti = false;
            }
            else
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.SelezionareDettaglio");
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
            // These two values are not assigned here, so change notifications are raised
            // explicitly to make bindings re-read them after the selection changes. Every
            // SetRiferimenti method ends with the same pair.
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// Selecting a row and toggling select-all both go through
        /// SetRiferimentiArticoloSelezionato, because either one changes the scope passed to the
        /// customer load. A change in filter visibility only refreshes the background overlay flag.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ListaStatisticaArticoli.ItemSelezionato):
                case nameof(ListaStatisticaArticoli.IsActiveSelectedAll):
                    SetRiferimentiArticoloSelezionato();
                    break;

                case nameof(ListaStatisticaArticoli.IsVisibileFiltro):
                    RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                    break;
            }
        }

        /// <summary>
        /// Three cases are checked in order: a selected row takes precedence over select-all,
        /// select-all comes next, and having neither leaves the tab in alert. The first two cases
        /// both reveal the customer tab with its load prompt and hide agents. Only a single article
        /// enables the link panels.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // Reads the full article from the data layer by the row's internal code, to show
                // its code and description.
                Articolo articolo = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaSaldato.CodiceInternoArticolo);
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Articolo");
                TabArticoli_Label2 = articolo.Codice;
                TabArticoli_Label3 = articolo.Descrizione;
                TabArticoli_Style2 = "labelNera12(T)";
                TabArticoli_Style3 = "labelNera12(T)";
                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = true;
                // The same article goes to all three link panels, so the customer and agent links
                // keep the chosen article as context.
                PannelloCollegamentiArticolo.Articolo = articolo;
                PannelloCollegamentiCliente.Articolo = articolo;
                PannelloCollegamentiAgente.Articolo = articolo;
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;
                IsVisibleTabAgenti = false;
            }
            else if (ListaStatisticaArticoli.IsActiveSelectedAll)
            {
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Articolo");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.TuttiSelezionati");
                TabArticoli_Style3 = "labelNera12(T)";
                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = false;
                // With everything selected there is no single article, so the link panels drop any
                // article left from an earlier selection.
                PannelloCollegamentiArticolo.Articolo = null;
                PannelloCollegamentiCliente.Articolo = null;
                PannelloCollegamentiAgente.Articolo = null;
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;
                IsVisibleTabAgenti = false;
            }
            else
            {
                // Nothing selected: the customer and agent tabs are hidden, so the chain stops at
                // articles.
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Articolo");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.SelezionareArticolo");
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
        /// Mirrors the article handler one level down. Row selection and select-all both rebuild
        /// the customer and agent tabs.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ListaStatisticaClienti.ItemSelezionato):
                case nameof(ListaStatisticaClienti.IsActiveSelectedAll):
                    SetRiferimentiClienteSelezionato();
                    break;


                case nameof(ListaStatisticaClienti.IsVisibileFiltro):
                    RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                    break;
            }
        }

        /// <summary>
        /// Same three cases as for articles, one level down. Only the customer and agent link
        /// panels receive the customer. The article panel is left untouched, so the article context
        /// stays as it was.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                // Unlike the other levels, the customer is read through GestioneSoggetto, with the
                // current environment passed explicitly.
                Cliente cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Login.BraneLio.Ambiente.ambienteCorrente, ListaStatisticaClienti.ItemSelezionato.StatisticaSaldato.CodiceInternoCliente);
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Cliente");
                TabClienti_Label2 = cliente.Codice;
                TabClienti_Label3 = cliente.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = true;
                PannelloCollegamentiCliente.Cliente = cliente;
                PannelloCollegamentiAgente.Cliente = cliente;
                TabAgenti_Label1 = string.Empty;
                TabAgenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.CaricaAgenti");
                TabAgenti_Label3 = string.Empty;
                TabAgenti_Style2 = "labelRossa15B(T)";
                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;
            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                // With all customers selected, the agents tab is still offered, but no single
                // customer reaches the link panels.
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.TuttiSelezionati");
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiAgente.Cliente = null;
                TabAgenti_Label1 = string.Empty;
                TabAgenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.CaricaAgenti");
                TabAgenti_Label3 = string.Empty;
                TabAgenti_Style2 = "labelRossa15B(T)";
                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;
            }
            else
            {
                // No customer and no select-all: agents are hidden.
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.SelezionareCliente");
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
        /// This handler has no select-all case. Only the selected row and the filter visibility are
        /// handled.
        /// </summary>
        private void ListaStatisticaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ListaStatisticaAgenti.ItemSelezionato):
                    SetRiferimentiAgenteSelezionato();
                    break;

                case nameof(ListaStatisticaAgenti.IsVisibileFiltro):
                    RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                    break;
            }
        }

        /// <summary>
        /// Last level, so there is no next tab to reveal. A selected agent fills the tab and the
        /// agent link panel; no selection puts the tab in alert and clears that panel.
        /// </summary>
        private void SetRiferimentiAgenteSelezionato()
        {
            if (ListaStatisticaAgenti.ItemSelezionato != null)
            {
                Agente agente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaStatisticaAgenti.ItemSelezionato.StatisticaSaldato.CodiceInternoAgente);
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Agente");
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
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoArticolo.SelezionareAgente");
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

        #region PANNELLO FILTRI
        /// <summary>
        /// Handler of the filter panel's search command. It reloads the whole function between
        /// opening and closing the loading popup.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150);
            LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region CARICAMENTO DATI
        /// <summary>
        /// Restarts the chain from its root after a search. Customer and agent data are always
        /// reset. In grouping mode the article data is reset too and the grouping list is loaded;
        /// otherwise the article list is loaded directly. Each branch ends with its SetRiferimenti
        /// call, so the tabs match the fresh selection.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();

            SetParametriFiltro();
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaAgenti.ResetDatiCaricati();

            if (IsGestioneRaggruppamenti)
            {
                ShowTabRaggruppamenti();
                ListaStatisticaArticoli.ResetDatiCaricati();
                ListaStatisticaRaggruppata.LoadListaArticoli();
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else
            {
                // ShowTabArticoli is async void. It runs synchronously up to its first await, and
                // this method then continues without waiting for it to finish.
                ShowTabArticoli();
                ListaStatisticaArticoli.LoadListaArticoli();
                SetRiferimentiArticoloSelezionato();
            }
        }

        /// <summary>
        /// Handles the period message. It applies the year and month indices chosen in
        /// ListaDatiMensili, drops customer and agent data, and switches to the articles tab. It
        /// then reloads articles for the new period, passing the full-screen flag.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaAgenti.ResetDatiCaricati();
            ShowTabArticoli();
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150);
            ListaStatisticaArticoli.LoadListaArticoliPerPeriodo(IsGestioneFullScreen);
            SetRiferimentiArticoloSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region GESTIONE VISUALIZZAZIONE STANDARD
        /// <summary>
        /// Toggles full screen and copies the new value to the article, customer and agent lists;
        /// the grouping list does not receive it. Leaving full screen while in grouping mode also
        /// switches IsToggledRaggruppamenti off. The period label is refreshed last.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaAgenti.IsGestioneFullScreen = IsGestioneFullScreen;
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
                IsToggledRaggruppamenti = false;
            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggles grouping mode and resets both grouping and article data before loading the root
        /// list of the newly chosen mode.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            IsGestioneRaggruppamenti = !IsGestioneRaggruppamenti;
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();
            if (IsGestioneRaggruppamenti)
            {
                // Clearing the active flag first gets past the guard in ShowTabRaggruppamenti, so
                // the tab is activated again even if it was already active.
                IsActiveTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsVisibleTabArticoli = false;
                ShowTabRaggruppamenti();
                ListaStatisticaRaggruppata.LoadListaArticoli();
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else
            {
                // Same step for ShowTabArticoli. With the flag cleared, it also runs its reference
                // comparison and may load once before the explicit load below.
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;
                ShowTabArticoli();
                ListaStatisticaArticoli.LoadListaArticoli();
                SetRiferimentiArticoloSelezionato();
            }
        }
        #endregion
    }
}
