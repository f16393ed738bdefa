/*
 * Drives a drill-down of order statistics across four tab levels: grouping, articles, customers
 * and agents, each backed by a child list view model built in the constructor. Selection changes
 * in each list arrive through PropertyChanged and go to a SetRiferimenti method, which rewrites
 * the labels, styles, alert and visibility flags of that tab and of the tabs below it, and passes
 * the chosen entity to the linked panels. Opening a tab compares the upstream selections with the
 * references the target list last loaded with, and reloads behind a loading popup only when one of
 * them differs. A search from the filter panel, a new-period message or a grouping toggle resets
 * the dependent lists, reloads the top level and recomputes the tab state.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using Login.BraneLio;
using Login.BraneLio.BLL;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoArticolo
{
    /// <summary>
    /// Rappresentazione grafica del pannello della funzione "Statistica Ordinato Articolo"
    /// </summary>
    public class FunctionStatisticaOrdinatoArticoloViewModel : FunctionOrdinatoBaseViewModel
    {
        #region Costruttore

        /// <summary>
        /// The base constructor runs first, so agentiSelezionati, the management flags and
        /// FunctionId are already set when the four lists are built. Each list is subscribed
        /// immediately so that its selections drive the tab state. The grouping list gets no
        /// FunctionId; the other three get it along with the extra boolean arguments shown.
        /// </summary>
        public FunctionStatisticaOrdinatoArticoloViewModel(bool isOrdinato, bool isResiudo) : base(isOrdinato, isResiudo)
        {
            this.ListaStatisticaRaggruppata = new ListaStatisticaordinatoRaggruppataViewModel(this.agentiSelezionati, this.IsGestioneOrdinato, this.IsGestioneResiduo, this.IsAbilitatoTerzoAnno);
            this.ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            this.ListaStatisticaArticoli = new ListaStatisticaOrdinatoArticoloViewModel(this.agentiSelezionati, this.IsGestioneOrdinato, this.IsGestioneResiduo, this.IsAbilitatoTerzoAnno, true, this.FunctionId);
            this.ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            this.ListaStatisticaClienti = new ListaStatisticaOrdinatoClienteViewModel(this.agentiSelezionati, this.IsGestioneOrdinato, this.IsGestioneResiduo, this.IsAbilitatoTerzoAnno, false, true, this.FunctionId);
            this.ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            this.ListaStatisticaAgenti = new ListaStatisticaOrdinatoAgenteViewModel(this.agentiSelezionati, this.IsGestioneOrdinato, this.IsGestioneResiduo, this.IsAbilitatoTerzoAnno, false, true, this.FunctionId);
            this.ListaStatisticaAgenti.PropertyChanged += ListaStatisticaAgenti_PropertyChanged;

            // The filter panel only receives the ordered/residual flags from this constructor. Its
            // search command runs PannelloImpostazioni_Search and its close command runs
            // CloseAllPanels. The messaging subscription that follows puts FunctionId in its key,
            // so only messages sent for this instance start LaunchNewPeriodo.
            this.PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, false, isOrdinato, isResiudo, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels),
            };

            // creazione ricezione route da messaging center
            MessagingCenter.Subscribe<string>(this, "LaunchNewPeriodoDatiMensili_" + this.FunctionId, (msg) => { this.LaunchNewPeriodo(); },null);
        }

        #endregion

        #region Istanze delle tab

        /// <summary>
        /// Only switches the active-tab flags; nothing is loaded here, so callers load the grouping
        /// list themselves afterwards.
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            // When the tab is already active nothing changes, which is why SetRaggruppamenti
            // clears IsActiveTabRaggruppamenti before calling this.
            if (this.IsActiveTabRaggruppamenti == false)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = false;
                this.IsActiveTabRaggruppamenti = true;
                this.IsActiveTabArticoli = false;
                this.IsActiveCollegamenti = false;
            }
        }

        /// <summary>
        /// Activates the articles tab and then reloads the article list when the grouping it was
        /// last loaded for differs from the current one. Links are enabled only if an article is
        /// already selected.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (this.IsActiveTabArticoli == false)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = false;
                this.IsActiveTabRaggruppamenti = false;
                this.IsActiveTabArticoli = true;
                this.IsActiveCollegamenti = this.ListaStatisticaArticoli.ItemSelezionato != null;

                string codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato;
                // The four codes of the selected group become the article filter and are also the
                // values compared against the list's stored references.
                this.ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // A reload happens when any of the four codes differs. For example, if the list
                // was loaded with marca "A" and the group still gives "A" with the other codes
                // unchanged, returning to the tab keeps the loaded rows and the current selection.
                if ((codiceTipoTipologia != this.ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato) ||
                    (codiceTipologia != this.ListaStatisticaArticoli.RiferimentoTipologiaSelezionata) ||
                    (codiceMarca != this.ListaStatisticaArticoli.RiferimentoMarcaSelezionata) ||
                    (codiceStato != this.ListaStatisticaArticoli.RiferimentoStatoSelezionato))
                {
                    // The popup is opened and a short delay awaited so that its binding is shown
                    // before the synchronous load runs.
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    await Task.Delay(150); /* Carica Prima il Binding e la lista carica durante il show popup caricamento */
                    // The first four arguments are passed as null/false, the same as at the other
                    // article-load call sites; only the grouping codes vary.
                    this.ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);

                    // The load can change the selection, so the article tab and the tabs below it
                    // are recomputed before the popup closes.
                    this.SetRiferimentiArticoloSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// The customer list depends on the selected article, on the "all articles" flag and on the
        /// group codes. It is reloaded only when one of these six values differs from the
        /// references it holds.
        /// </summary>
        protected override async void ShowTabClienti()
        {
            if (this.IsActiveTabClienti == false)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = true;
                this.IsActiveTabRaggruppamenti = false;
                this.IsActiveTabArticoli = false;
                this.IsActiveCollegamenti = this.ListaStatisticaClienti.ItemSelezionato != null;

                // The null-conditional yields null for both code and unit when no article is
                // selected. The customers are then filtered by isSelectedAllArticoli and the group
                // codes only.
                var codiceInternoArticolo = this.ListaStatisticaArticoli.ItemSelezionato?.StatisticaOrdinato.CodiceInternoArticolo;
                var unitaDiMisuraArticolo = this.ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                var isSelectedAllArticoli = this.ListaStatisticaArticoli.IsActiveSelectedAll;
                string codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato;
                this.ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // Each comparison matches one reference the customer list keeps from its previous
                // load. A new article, or switching between a single article and all articles,
                // triggers a reload.
                if ((codiceInternoArticolo != this.ListaStatisticaClienti.RiferimentoArticoloSelezionato) ||
                    (isSelectedAllArticoli != this.ListaStatisticaClienti.RiferimentoAllArticoliSelezionati) ||
                    (codiceTipoTipologia != this.ListaStatisticaClienti.RiferimentoTipoTipologiaSelezionato) ||
                    (codiceTipologia != this.ListaStatisticaClienti.RiferimentoTipologiaSelezionata) ||
                    (codiceMarca != this.ListaStatisticaClienti.RiferimentoMarcaSelezionata) ||
                    (codiceStato != this.ListaStatisticaClienti.RiferimentoStatoSelezionato))
                {
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    await Task.Delay(150);
                    // The first two arguments are null/false, leaving the customer filter itself
                    // empty; the article and group values narrow the list.
                    this.ListaStatisticaClienti.LoadListaClienti(null, false, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);

                    // Recomputes the customer tab and the agent tab that follows it, because the
                    // reload may have changed the selected customer.
                    this.SetRiferimentiClienteSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// The agent list sits at the bottom of the chain and depends on the customer, the article
        /// and the group at once, so eight values are read.
        /// </summary>
        protected override async void ShowTabAgenti()
        {
            if (this.IsActiveTabAgenti == false)
            {
                this.IsActiveTabAgenti = true;
                this.IsActiveTabClienti = false;
                this.IsActiveTabRaggruppamenti = false;
                this.IsActiveTabArticoli = false;
                this.IsActiveCollegamenti = this.ListaStatisticaAgenti.ItemSelezionato != null;

                var codiceInternoCliente = this.ListaStatisticaClienti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoCliente;
                var isSelectedAllClienti = this.ListaStatisticaClienti.IsActiveSelectedAll;
                var codiceInternoArticolo = this.ListaStatisticaArticoli.ItemSelezionato?.StatisticaOrdinato.CodiceInternoArticolo;
                var unitaDiMisuraArticolo = this.ListaStatisticaArticoli.ItemSelezionato?.UnitaDiMisura;
                var isSelectedAllArticoli = this.ListaStatisticaArticoli.IsActiveSelectedAll;

                string codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato;
                this.ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out codiceTipoTipologia, out codiceTipologia, out codiceMarca, out codiceStato);

                // Any of the eight differences triggers a reload. For example, changing only the
                // customer while the same article stays selected still reloads the agents.
                if ((codiceInternoCliente != this.ListaStatisticaAgenti.RiferimentoClienteSelezionato) ||
                    (isSelectedAllClienti != this.ListaStatisticaAgenti.RiferimentoAllClientiSelezionati) ||
                    (codiceInternoArticolo != this.ListaStatisticaAgenti.RiferimentoArticoloSelezionato) ||
                    (isSelectedAllArticoli != this.ListaStatisticaAgenti.RiferimentoAllArticoliSelezionati) ||
                    (codiceTipoTipologia != this.ListaStatisticaAgenti.RiferimentoTipoTipologiaSelezionato) ||
                    (codiceTipologia != this.ListaStatisticaAgenti.RiferimentoTipologiaSelezionata) ||
                    (codiceMarca != this.ListaStatisticaAgenti.RiferimentoMarcaSelezionata) ||
                    (codiceStato != this.ListaStatisticaAgenti.RiferimentoStatoSelezionato))
                {
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    await Task.Delay(150);
                    // Unlike the other levels, the customer and article selections are passed in
                    // the first positions, so the agents are filtered by every upstream choice.
                    this.ListaStatisticaAgenti.LoadListaAgenti(codiceInternoCliente, isSelectedAllClienti, codiceInternoArticolo, unitaDiMisuraArticolo, isSelectedAllArticoli, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);

                    // Recomputes the agent tab labels and links after the reload.
                    this.SetRiferimentiAgenteSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        #endregion

        #region ListaStatistica

        /// <summary>
        /// A new grouping row recomputes every tab below it. A change of grouping type only
        /// refreshes the second label of the grouping tab.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ListaStatisticaRaggruppata.ItemSelezionato))
                this.SetRiferimentiRaggruppamentoSelezionato();
            else if (e.PropertyName == nameof(this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato))
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
        }

        /// <summary>
        /// With a row selected, the grouping tab shows the group and the articles tab appears with
        /// a red prompt to load articles. With no row, the grouping tab itself shows the alert and
        /// the articles tab is hidden. In both cases the customer and agent tabs are hidden,
        /// because their data would belong to a previous group.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (this.ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                this.TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Raggruppamenti");
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                this.TabRaggruppamenti_Label3 = this.ListaStatisticaRaggruppata.ItemSelezionato.StatisticaOrdinato.DescrizionePerRottura;
                this.TabRaggruppamenti_Style2 = "labelNera12(T)";
                this.TabRaggruppamenti_Style3 = "labelNera12(T)";
                this.IsAlertTabRaggruppamenti = false;
                this.IsVisibleTabRaggruppamenti = true;

                // Links stay off here because no article is selected yet at this level.
                this.IsActiveCollegamenti = false;

                this.TabArticoli_Label1 = string.Empty;
                this.TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.CaricaArticoli");
                this.TabArticoli_Label3 = string.Empty;
                this.TabArticoli_Style2 = "labelRossa15B(T)";
                this.IsAlertTabArticoli = true;
                this.IsVisibleTabArticoli = true;

                this.IsVisibleTabClienti = false;
                this.IsVisibleTabAgenti = false;
            }
            else
            {
                this.TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Raggruppamenti");
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                this.TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.SelezionareDettaglio");
                this.TabRaggruppamenti_Style2 = "labelNera12(T)";
                this.TabRaggruppamenti_Style3 = "labelRossaPiccola";
                this.IsAlertTabRaggruppamenti = true;
                this.IsVisibleTabRaggruppamenti = true;

                this.IsActiveCollegamenti = false;

                this.IsAlertTabArticoli = false;
                this.IsVisibleTabArticoli = false;

                this.IsVisibleTabClienti = false;
                this.IsVisibleTabAgenti = false;
            }

            // Raised after every branch so the view re-reads the reset-selection icon state.
            this.RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        /// <summary>
        /// Both a single selection and the select-all flag change what the customers can load, so
        /// either one routes to the article recompute. A filter visibility change only updates the
        /// filter background.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaArticoli.ItemSelezionato) || e.PropertyName == nameof(ListaStatisticaArticoli.IsActiveSelectedAll))
                SetRiferimentiArticoloSelezionato();
            else if (e.PropertyName == nameof(ListaStatisticaArticoli.IsVisibileFiltro))
                this.RaisePropertyChanged(nameof(this.IsVisibleSfontoFiltro));
        }

        /// <summary>
        /// Three cases, in priority order: one article selected, all articles selected, nothing
        /// selected. Only the first has a concrete article to give the linked panels; the first two
        /// both open the customers tab with a load prompt.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (this.ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // Looks up the full article by internal code. Its code and description fill the
                // tab, and the same object goes to all three linked panels.
                var articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(this.ListaStatisticaArticoli.ItemSelezionato.StatisticaOrdinato.CodiceInternoArticolo);

                this.TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Articolo");
                this.TabArticoli_Label2 = articolo.Codice;
                this.TabArticoli_Label3 = articolo.Descrizione;
                this.TabArticoli_Style2 = "labelNera12(T)";
                this.TabArticoli_Style3 = "labelNera12(T)";
                this.IsAlertTabArticoli = false;
                this.IsVisibleTabArticoli = true;

                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiArticolo.Articolo = articolo;
                this.PannelloCollegamentiCliente.Articolo = articolo;
                this.PannelloCollegamentiAgente.Articolo = articolo;

                this.TabClienti_Label1 = string.Empty;
                this.TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.CaricaClienti");
                this.TabClienti_Label3 = string.Empty;
                this.TabClienti_Style2 = "labelRossa15B(T)";
                this.IsAlertTabClienti = true;
                this.IsVisibleTabClienti = true;

                this.IsVisibleTabAgenti = false;
            }
            else if (this.ListaStatisticaArticoli.IsActiveSelectedAll == true)
            {
                this.TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Articolo");
                this.TabArticoli_Label2 = string.Empty;
                this.TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.TuttiSelezionati");
                this.TabArticoli_Style3 = "labelNera12(T)";
                this.IsAlertTabArticoli = false;
                this.IsVisibleTabArticoli = true;

                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiArticolo.Articolo = null;
                this.PannelloCollegamentiCliente.Articolo = null;
                this.PannelloCollegamentiAgente.Articolo = null;

                this.TabClienti_Label1 = string.Empty;
                this.TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.CaricaClienti");
                this.TabClienti_Label3 = string.Empty;
                this.TabClienti_Style2 = "labelRossa15B(T)";
                this.IsAlertTabClienti = true;
                this.IsVisibleTabClienti = true;

                this.IsVisibleTabAgenti = false;
            }
            else
            {
                // With nothing selected, the tab shows a red prompt to select an article, and both
                // lower tabs are hidden.
                this.TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Articolo");
                this.TabArticoli_Label2 = string.Empty;
                this.TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.SelezionareArticolo");
                this.TabArticoli_Style3 = "labelRossaPiccola";
                this.IsAlertTabArticoli = true;
                this.IsVisibleTabArticoli = true;

                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiArticolo.Articolo = null;
                this.PannelloCollegamentiCliente.Articolo = null;
                this.PannelloCollegamentiAgente.Articolo = null;

                this.IsAlertTabClienti = false;
                this.IsVisibleTabClienti = false;

                this.IsVisibleTabAgenti = false;
            }

            // Raised after every branch so the view re-reads the reset-selection icon state.
            this.RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        /// <summary>
        /// Same routing as for articles: a single selection or the select-all flag recomputes the
        /// customer level, and a filter visibility change updates the filter background.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaClienti.ItemSelezionato) || e.PropertyName == nameof(ListaStatisticaClienti.IsActiveSelectedAll))
                SetRiferimentiClienteSelezionato();
            else if (e.PropertyName == nameof(ListaStatisticaClienti.IsVisibileFiltro))
                this.RaisePropertyChanged(nameof(this.IsVisibleSfontoFiltro));
        }

        /// <summary>
        /// Mirrors the article logic one level down. The customer goes only to the customer and
        /// agent panels, so the article panel keeps the article set earlier.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (this.ListaStatisticaClienti.ItemSelezionato != null)
            {
                // The customer is looked up in the current environment by internal code; its code
                // and description fill the tab labels.
                var cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, this.ListaStatisticaClienti.ItemSelezionato.StatisticaOrdinato.CodiceInternoCliente, false);

                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Cliente");
                this.TabClienti_Label2 = cliente.Codice;
                this.TabClienti_Label3 = cliente.Descrizione;
                this.TabClienti_Style2 = "labelNera12(T)";
                this.TabClienti_Style3 = "labelNera12(T)";
                this.IsAlertTabClienti = false;
                this.IsVisibleTabClienti = true;

                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiCliente.Cliente = cliente;
                this.PannelloCollegamentiAgente.Cliente = cliente;

                this.TabAgenti_Label1 = string.Empty;
                this.TabAgenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.CaricaAgenti");
                this.TabAgenti_Label3 = string.Empty;
                this.TabAgenti_Style2 = "labelRossa15B(T)";
                this.IsAlertTabAgenti = true;
                this.IsVisibleTabAgenti = true;
            }
            else if (this.ListaStatisticaClienti.IsActiveSelectedAll == true)
            {
                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Cliente");
                this.TabClienti_Label2 = string.Empty;
                this.TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.TuttiSelezionati");
                this.TabClienti_Style3 = "labelNera12(T)";
                this.IsAlertTabClienti = false;
                this.IsVisibleTabClienti = true;

                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiAgente.Cliente = null;

                this.TabAgenti_Label1 = string.Empty;
                this.TabAgenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.CaricaAgenti");
                this.TabAgenti_Label3 = string.Empty;
                this.TabAgenti_Style2 = "labelRossa15B(T)";
                this.IsAlertTabAgenti = true;
                this.IsVisibleTabAgenti = true;
            }
            else
            {
                // With nothing selected, the tab prompts for a customer in red and the agents tab
                // is hidden.
                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Cliente");
                this.TabClienti_Label2 = string.Empty;
                this.TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.SelezionareCliente");
                this.TabClienti_Style3 = "labelRossaPiccola";
                this.IsAlertTabClienti = true;
                this.IsVisibleTabClienti = true;

                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiAgente.Cliente = null;

                this.IsAlertTabAgenti = false;
                this.IsVisibleTabAgenti = false;
            }

            // Raised after every branch so the view re-reads the reset-selection icon state.
            this.RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));

        }

        /// <summary>
        /// Only a single selection matters here: the agent level has no select-all case and no tab
        /// below it.
        /// </summary>
        private void ListaStatisticaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaAgenti.ItemSelezionato))
                SetRiferimentiAgenteSelezionato();
            else if (e.PropertyName == nameof(ListaStatisticaAgenti.IsVisibileFiltro))
                this.RaisePropertyChanged(nameof(this.IsVisibleSfontoFiltro));
        }

        /// <summary>
        /// Two cases only: an agent is selected, or a red prompt asks for one. Just the agent panel
        /// receives the result.
        /// </summary>
        private void SetRiferimentiAgenteSelezionato()
        {
            
            if (this.ListaStatisticaAgenti.ItemSelezionato != null)
            {
                // Looks up the agent by internal code; its code and description fill the tab
                // labels, and the same object goes to the agent panel.
                var agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(this.ListaStatisticaAgenti.ItemSelezionato.StatisticaOrdinato.CodiceInternoAgente);

                this.TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Agente");
                this.TabAgenti_Label2 = agente.Codice;
                this.TabAgenti_Label3 = agente.Descrizione;
                this.TabAgenti_Style2 = "labelNera12(T)";
                this.TabAgenti_Style3 = "labelNera12(T)";
                this.IsAlertTabAgenti = false;
                this.IsVisibleTabAgenti = true;

                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiAgente.Agente = agente;
            }
            else
            {
                this.TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.Agente");
                this.TabAgenti_Label2 = string.Empty;
                this.TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoArticolo.SelezionareAgente");
                this.TabAgenti_Style3 = "labelRossaPiccola";
                this.IsAlertTabAgenti = true;
                this.IsVisibleTabAgenti = true;

                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiAgente.Agente = null;
            }

            // Raised after every branch so the view re-reads the reset-selection icon state.
            this.RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        #endregion

        #region Gestione Popup

        /// <summary>
        /// Runs from the filter panel's search command and wraps the reload in the loading popup,
        /// with the same short delay used before every load.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            this.LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// The order matters: panels are closed, filter parameters are read, and the dependent
        /// lists are reset before the top level is reloaded and its tab state recomputed.
        /// </summary>
        public void LoadDatiFunzione()
        {
            this.CloseAllPanels();

            // RECUPERO I PARAMETRI DI FILTRO PER I CARICAMENTI  
            SetParametriFiltro();
            // Customers and agents are reset in both branches; articles are reset only in the
            // grouping branch, because in the other branch the article list is loaded directly
            // below.
            this.ListaStatisticaClienti.ResetDatiCaricati();
            this.ListaStatisticaAgenti.ResetDatiCaricati();
            
            if (this.IsGestioneRaggruppamenti)
            {
                // Only switches tabs; the grouping list is loaded explicitly on the next lines.
                this.ShowTabRaggruppamenti();
                this.ListaStatisticaArticoli.ResetDatiCaricati();

                this.ListaStatisticaRaggruppata.LoadListaArticoli(null, false, null, false);

                this.SetRiferimentiRaggruppamentoSelezionato();
            }
            else
            {
                // Without grouping, the articles are loaded with all four group codes null, so
                // they are not narrowed by any group.
                this.ShowTabArticoli();

                this.ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, null, null, null, null);

                this.SetRiferimentiArticoloSelezionato();
            }
        }

        /// <summary>
        /// Runs when the period message for this FunctionId arrives. It applies the year and month
        /// indices selected in the monthly data list, then reloads the articles for that period.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            this.SetPeriodoSelezionato(this.ListaDatiMensili.IndiceAnnoSelezionato, this.ListaDatiMensili.IndiceMeseSelezionato);
            this.ListaStatisticaClienti.ResetDatiCaricati();
            this.ListaStatisticaAgenti.ResetDatiCaricati();

            // The tab switch happens before this method opens its own popup; the period load below
            // runs regardless of the comparison inside ShowTabArticoli.
            this.ShowTabArticoli();

            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150); /* Carica Prima il Binding e la lista carica durante il show popup caricamento */
            // The full-screen flag is passed so the period load matches the current layout.
            this.ListaStatisticaArticoli.LoadListaArticoliPerPeriodo(this.IsGestioneFullScreen);

            // Recomputes the article tab and the tabs below it, because the period reload may have
            // changed the selection.
            this.SetRiferimentiArticoloSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region Icone per settare della griglia

        /// <summary>
        /// Toggles full screen and copies the flag to the article, customer and agent lists; the
        /// grouping list does not receive it. When leaving full screen with grouping on, the
        /// grouping toggle is turned off, and then the period label is refreshed.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            this.IsGestioneFullScreen = !this.IsGestioneFullScreen;
            this.ListaStatisticaArticoli.IsGestioneFullScreen = this.IsGestioneFullScreen;
            this.ListaStatisticaClienti.IsGestioneFullScreen = this.IsGestioneFullScreen;
            this.ListaStatisticaAgenti.IsGestioneFullScreen = this.IsGestioneFullScreen;
            if (this.IsGestioneFullScreen == false && this.IsGestioneRaggruppamenti == true)
                this.IsToggledRaggruppamenti = false;
            this.SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggles grouping mode. Both top-level lists are reset, then only the tab for the new
        /// mode is made visible and loaded.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            this.IsGestioneRaggruppamenti = !this.IsGestioneRaggruppamenti;
            this.ListaStatisticaRaggruppata.ResetDatiCaricati();
            this.ListaStatisticaArticoli.ResetDatiCaricati();

            if (this.IsGestioneRaggruppamenti == true)
            {
                this.IsActiveTabRaggruppamenti = false; //serve questo if per fare in modo che venga generato il caricamento delle liste raggruppamenti

                // Swaps visibility so that only the grouping tab is shown as the top level.
                this.IsVisibleTabRaggruppamenti = true;
                this.IsVisibleTabArticoli = false;
                this.ShowTabRaggruppamenti();
                // ShowTabRaggruppamenti loads nothing, so the grouping list is loaded here and its
                // tab state recomputed.
                this.ListaStatisticaRaggruppata.LoadListaArticoli(null, false, null, false);
                this.SetRiferimentiRaggruppamentoSelezionato();

            }
            else
            {
                this.IsActiveTabArticoli = false; //serve questo if per fare in modo che venga generato il caricamento delle liste articoli

                // Swaps visibility so that only the articles tab is shown as the top level.
                this.IsVisibleTabRaggruppamenti = false;
                this.IsVisibleTabArticoli = true;
                this.ShowTabArticoli();
                // Loads the articles with null group codes, since grouping is now off, and then
                // recomputes the article tab state.
                this.ListaStatisticaArticoli.LoadListaArticoli(null, false, null, false, null, null, null, null);
                this.SetRiferimentiArticoloSelezionato();
            }
        }

        #endregion

    }
}
