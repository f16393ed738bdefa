/*
 * A three-level drill-down over statistics rows: a customer list, an optional grouping list for
 * the chosen customer, and an article list filtered by customer and grouping. The constructor
 * builds the three child list view models and the filter panel, and listens to their
 * PropertyChanged events. Each change of selection rewrites the tab headers' labels, styles, alert
 * flags and visibility, and points the link panels at the chosen customer or article. Showing the
 * grouping or article tab compares the current customer and grouping keys with those the child
 * list last loaded, and reloads only when a key differs. A filter search or a period message
 * resets the two lower lists and reloads the customer list.
 */
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoCliente;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoCliente
{
    /// <summary>
    /// FunctionStatisticaOrdinatoClienteViewModel
    /// </summary>
    public class FunctionStatisticaOrdinatoClienteViewModel: FunctionOrdinatoBaseViewModel
    {
        /// <summary>
        /// Builds the three child lists with the same agent selection and ordered, residual and
        /// third-year flags taken from the base class, then subscribes to each one so header state
        /// follows its selection.
        /// </summary>
        public FunctionStatisticaOrdinatoClienteViewModel(bool isOrdinato, bool isResiudo)
            : base(isOrdinato, isResiudo)
        {
            this.ListaStatisticaClienti = new ListaStatisticaOrdinatoClienteViewModel(agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno, true, false, FunctionId);
            this.ListaStatisticaClienti.PropertyChanged += this.ListaStatisticaClienti_PropertyChanged;
            this.ListaStatisticaRaggruppata = new ListaStatisticaordinatoRaggruppataViewModel(agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno);
            this.ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;
            this.ListaStatisticaArticoli = new ListaStatisticaOrdinatoArticoloViewModel(agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno, false, FunctionId);
            this.ListaStatisticaArticoli.PropertyChanged += this.ListaStatisticaArticoli_PropertyChanged;
            // The filter panel's search and close commands are wired to this view model, so a
            // search runs PannelloImpostazioni_Search and closing runs CloseAllPanels.
            this.PannelloParametriFiltro = new Forms.StatisticheNuoveMvvm.PannelloFiltro.PannelloParametriFiltroViewModel(false,
                false, false, isOrdinato, isResiudo, false)
            {
                CercaCommand = new Command(this.PannelloImpostazioni_Search),
                CloseAllPannel =new Command(CloseAllPanels)
            };
            // The message key includes FunctionId, so only messages sent for this function
            // instance reach this handler; the string payload is ignored and the period is read
            // from ListaDatiMensili instead.
            MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}", (msg) =>
             {
                 this.LaunchNewPeriodo();
             });
        }

        #region TabHeader
        /// <summary>
        /// ShowTabClienti
        /// </summary>
        protected override void ShowTabClienti()
        {
            // The guard makes the call a no-op when the customer tab is already active, so
            // LoadDatiFunzione and LaunchNewPeriodo can call it without resetting anything.
            if (!this.IsActiveTabClienti)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = true;
                this.IsActiveTabRaggruppamenti = false;
                this.IsActiveTabArticoli = false;
                // The links panel can be used only while a single customer row is selected; in
                // select-all mode ItemSelezionato is null, so it stays off.
                this.IsActiveCollegamenti = this.ListaStatisticaClienti.ItemSelezionato != null;
            }
        }
        /// <summary>
        /// ShowTabRaggruppamenti
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            // Like the other tab methods, this returns early if the tab is already active;
            // SetRaggruppamenti clears IsActiveTabRaggruppamenti first so the load check below
            // still runs.
            if (!this.IsActiveTabRaggruppamenti)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = false;
                this.IsActiveTabRaggruppamenti = true;
                this.IsActiveTabArticoli = false;
                this.IsActiveCollegamenti = false;
                // With no customer selected this is null, and the comparison then depends only on
                // the select-all flag. For example, if customer A was loaded last and B is now
                // selected, the keys differ and the list reloads; reselecting A keeps the current
                // list and its selection.
                var riferimentoCliente = this.ListaStatisticaClienti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoCliente;
                var isSelectedAllClienti = this.ListaStatisticaClienti.IsActiveSelectedAll;
                if (riferimentoCliente != this.ListaStatisticaRaggruppata.RiferimentoClienteSelezionato ||
                    isSelectedAllClienti != this.ListaStatisticaRaggruppata.RiferimentoAllClientiSelezionati)
                {
                    this.ListaStatisticaRaggruppata.LoadListaArticoli(null, false, riferimentoCliente, isSelectedAllClienti);
                    // The load may change the grouping list's selection, so the header is rebuilt
                    // from the new state.
                    this.SetRiferimentiRaggruppamentoSelezionato();
                }
            }
        }
        /// <summary>
        /// ShowTabArticoli
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!this.IsActiveTabArticoli)
            {
                this.IsActiveTabAgenti = false;
                this.IsActiveTabClienti = false;
                this.IsActiveTabRaggruppamenti = false;
                this.IsActiveTabArticoli = true;
                // Only rows picked in the article list enable the links panel; a customer
                // selection alone does not.
                this.IsActiveCollegamenti = this.ListaStatisticaArticoli.ItemSelezionato != null;

                var codiceInternoCliente = this.ListaStatisticaClienti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoCliente;
                var isSelectedAllClienti = this.ListaStatisticaClienti.IsActiveSelectedAll;
                // The four grouping keys come from the grouping list's current selection and,
                // together with the customer key and select-all flag, make up the six values the
                // article list is checked against.
                this.ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia,
                    out string codiceTipologia, out string codiceMarca, out string codiceStato);
                // A difference in any one of the six keys is enough to reload; when all match, the
                // article list and its selection are kept as they are.
                if (codiceInternoCliente != this.ListaStatisticaArticoli.RiferimentoClienteSelezionato ||
                    isSelectedAllClienti != this.ListaStatisticaArticoli.RiferimentoAllClientiSelezionati ||
                    codiceTipoTipologia != this.ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologia != this.ListaStatisticaArticoli.RiferimentoTipologiaSelezionata ||
                    codiceMarca != this.ListaStatisticaArticoli.RiferimentoMarcaSelezionata ||
                     codiceStato != this.ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    PopUpManager.OpenPopUpCaricamento(string.Empty);
                    // Awaiting the short delay yields to the UI loop so the loading popup can
                    // appear before the article load runs on the same thread.
                    await Task.Delay(150);
                    this.ListaStatisticaArticoli.LoadListaArticoli(null, false, codiceInternoCliente, isSelectedAllClienti,
                        codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    // Rebuilds the article header after the load, since the selection the header
                    // showed may no longer match the new list.
                    this.SetRiferimentiArticoloSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }
        #endregion TabHeader

        #region Setting riferimenti
        /// <summary>
        /// ListaStatisticaClienti_PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A single selection and the select-all switch both change which customer the lower
            // tabs depend on, so both rebuild the headers; a filter visibility change only
            // re-raises the background property bound to it.
            if (e.PropertyName == nameof(this.ListaStatisticaClienti.ItemSelezionato) ||
                e.PropertyName == nameof(this.ListaStatisticaClienti.IsActiveSelectedAll))
            {
                this.SetRiferimentiClienteSelezionato();
            }
            else if (e.PropertyName == nameof(this.ListaStatisticaClienti.IsVisibileFiltro))
            {
                this.RaisePropertyChanged(nameof(this.IsVisibleSfontoFiltro));
            }
        }
        /// <summary>
        /// SetRiferimentiClienteSelezionato
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            // Three states are handled in turn: one customer selected, all customers selected, or
            // nothing selected. The next tab offered depends on IsGestioneRaggruppamenti.
            if (this.ListaStatisticaClienti.ItemSelezionato != null)
            {
                // The statistics row carries only the internal code, so the full customer is
                // looked up to show its code and description and to hand it to both link panels.
                var cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente,
                    this.ListaStatisticaClienti.ItemSelezionato.StatisticaOrdinato.CodiceInternoCliente, false);
                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Cliente");
                this.TabClienti_Label2 = cliente.Codice;
                this.TabClienti_Label3 = cliente.Descrizione;
                this.TabClienti_Style2 = "labelNera12(T)";
                this.TabClienti_Style3 = "labelNera12(T)";
                this.IsAlertTabClienti = false;
                this.IsVisibleTabClienti = true;
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiCliente.Cliente = cliente;
                this.PannelloCollegamentiArticolo.Cliente = cliente;
                // With groupings enabled the next step is the grouping tab, shown as an alert
                // prompting a load, and the article tab stays hidden until a grouping row is
                // chosen; otherwise the article tab is offered directly.
                if (this.IsGestioneRaggruppamenti)
                {
                    this.TabRaggruppamenti_Label1 = string.Empty;
                    this.TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.CaricaRaggruppamenti");
                    this.TabRaggruppamenti_Label3 = string.Empty;
                    this.TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    this.IsAlertTabRaggruppamenti = true;
                    this.IsVisibleTabRaggruppamenti = true;
                    this.IsVisibleTabArticoli = false;
                }
                else
                {
                    this.TabArticoli_Label1 = string.Empty;
                    this.TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.CaricaArticoli");
                    this.TabArticoli_Label3 = string.Empty;
                    this.TabArticoli_Style2 = "labelRossa15B(T)";
                    this.IsAlertTabArticoli = true;
                    this.IsVisibleTabArticoli = true;
                }
            }
            else if (this.ListaStatisticaClienti.IsActiveSelectedAll)
            {
                // Select-all has no single customer, so the header shows the all-selected text,
                // the links panel is disabled, and both link panels get a null customer, while the
                // lower tabs are still offered for loading.
                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Cliente");
                this.TabClienti_Label2 = string.Empty;
                this.TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.TuttiSelezionati");
                this.TabClienti_Style3 = "labelNera12(T)";
                this.IsAlertTabClienti = false;
                this.IsVisibleTabClienti = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;
                if (this.IsGestioneRaggruppamenti)
                {
                    this.TabRaggruppamenti_Label1 = string.Empty;
                    this.TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.CaricaRaggruppamenti");
                    this.TabRaggruppamenti_Label3 = string.Empty;
                    this.TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    this.IsAlertTabRaggruppamenti = true;
                    this.IsVisibleTabRaggruppamenti = true;
                    this.IsVisibleTabArticoli = false;
                }
                else
                {
                    this.TabArticoli_Label1 = string.Empty;
                    this.TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.CaricaArticoli");
                    this.TabArticoli_Label3 = string.Empty;
                    this.TabArticoli_Style2 = "labelRossa15B(T)";
                    this.IsAlertTabArticoli = true;
                    this.IsVisibleTabArticoli = true;
                }
            }
            else
            {
                // With nothing selected, the customer tab turns into an alert asking for a
                // selection, and both lower tabs are hidden and have their alerts cleared, because
                // they have no customer to load against.
                this.TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Cliente");
                this.TabClienti_Label2 = string.Empty;
                this.TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.SelezionareCliente");
                this.TabClienti_Style3 = "labelRossaPiccola";
                this.IsAlertTabClienti = true;
                this.IsVisibleTabClienti = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;

                this.IsAlertTabRaggruppamenti = false;
                this.IsAlertTabArticoli = false;
                this.IsVisibleTabRaggruppamenti = false;
                this.IsVisibleTabArticoli = false;
            }
            // The reset icon's visibility depends on the current selections, so it is re-raised
            // after every header rebuild; the other two rebuild methods do the same.
            this.RaisePropertyChanged(nameof(this.IsIconaResetSelezioneVisibile));
        }
        /// <summary>
        /// ListaStatisticaRaggruppata_PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of detail row rebuilds the whole grouping header and the article prompt,
            // while a change of grouping type only updates the description shown in the second
            // label.
            if (e.PropertyName == nameof(this.ListaStatisticaRaggruppata.ItemSelezionato))
            {
                this.SetRiferimentiRaggruppamentoSelezionato();
            }
            else if (e.PropertyName == nameof(this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato))
            {
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
            }
        }
        /// <summary>
        /// SetRiferimentiRaggruppamentoSelezionato
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            // Choosing a detail row makes the article tab the next step, shown as an alert
            // prompting a load. The links panel stays off because a grouping row is neither a
            // customer nor an article.
            if (this.ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                this.TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Raggruppamenti");
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                this.TabRaggruppamenti_Label3 = this.ListaStatisticaRaggruppata.ItemSelezionato.StatisticaOrdinato.DescrizionePerRottura;
                this.TabRaggruppamenti_Style2 = "labelNera12(T)";
                this.TabRaggruppamenti_Style3 = "labelNera12(T)";
                this.IsAlertTabRaggruppamenti = false;
                this.IsVisibleTabRaggruppamenti = true;
                this.IsActiveCollegamenti = false;
                this.TabArticoli_Label1 = string.Empty;
                this.TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.CaricaArticoli");
                this.TabArticoli_Label3 = string.Empty;
                this.TabArticoli_Style2 = "labelRossa15B(T)";
                this.IsAlertTabArticoli = true;
                this.IsVisibleTabArticoli = true;
            }
            else
            {
                // Without a detail row, the header keeps the grouping type, asks for a detail in
                // red, and hides the article tab, since the article filter needs the grouping
                // keys.
                this.TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Raggruppamenti");
                this.TabRaggruppamenti_Label2 = this.ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                this.TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.SelezionareDettaglio");
                this.TabRaggruppamenti_Style2 = "labelNera12(T)";
                this.TabRaggruppamenti_Style3 = "labelRossaPiccola";
                this.IsAlertTabRaggruppamenti = true;
                this.IsVisibleTabRaggruppamenti = true;
                this.IsActiveCollegamenti = false;
                this.IsAlertTabArticoli = false;
                this.IsVisibleTabArticoli = false;
            }
            this.RaisePropertyChanged(nameof(this.IsIconaResetSelezioneVisibile));
        }
        /// <summary>
        /// ListaStatisticaArticoli_PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the customer handler: selection changes rebuild the article header, and
            // filter visibility re-raises the shared background property.
            if (e.PropertyName == nameof(this.ListaStatisticaArticoli.ItemSelezionato))
            {
                this.SetRiferimentiArticoloSelezionato();
            }
            else if (e.PropertyName == nameof(this.ListaStatisticaArticoli.IsVisibileFiltro))
            {
                this.RaisePropertyChanged(nameof(this.IsVisibleSfontoFiltro));
            }
        }
        /// <summary>
        /// SetRiferimentiArticoloSelezionato
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (this.ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // As with the customer, the row has only the internal code, so the full article is
                // fetched for the labels and for the article link panel.
                var articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(
                               this.ListaStatisticaArticoli.ItemSelezionato.StatisticaOrdinato.CodiceInternoArticolo);
                this.TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Articolo");
                this.TabArticoli_Label2 = articolo.Codice;
                this.TabArticoli_Label3 = articolo.Descrizione;
                this.TabArticoli_Style2 = "labelNera12(T)";
                this.TabArticoli_Style3 = "labelNera12(T)";
                this.IsAlertTabArticoli = false;
                this.IsVisibleTabArticoli = true;
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiArticolo.Articolo = articolo;
            }
            else
            {
                // Clearing the article selection keeps the tab visible but shows it as an alert
                // asking for an article, and removes the article from the link panel.
                this.TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.Articolo");
                this.TabArticoli_Label2 = string.Empty;
                this.TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoCliente.SelezionareArticolo");
                this.TabArticoli_Style3 = "labelRossaPiccola";
                this.IsAlertTabArticoli = true;
                this.IsVisibleTabArticoli = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiArticolo.Articolo = null;
            }
            this.RaisePropertyChanged(nameof(this.IsIconaResetSelezioneVisibile));
        }
        #endregion Setting riferimenti

        #region Gestione
        /// <summary>
        /// PannelloImpostazioni_Search
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            // The popup is opened and the delay awaited before the synchronous reload, so the user
            // sees the loading indicator during LoadDatiFunzione.
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            this.LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// LoadDatiFunzione
        /// </summary>
        public void LoadDatiFunzione()
        {
            // The order matters. Panels are closed and filter parameters applied before loading,
            // and the lower lists are reset before the customer tab is shown. The customer list is
            // loaded and then the headers are rebuilt from its new selection state.
            this.CloseAllPanels();
            this.SetParametriFiltro();
            this.ListaStatisticaRaggruppata.ResetDatiCaricati();
            this.ListaStatisticaArticoli.ResetDatiCaricati();
            this.ShowTabClienti();
            this.ListaStatisticaClienti.LoadListaClienti(null, false);
            this.SetRiferimentiClienteSelezionato();
        }

        /// <summary>
        /// LaunchNewPeriodo
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            // The year and month indices come from the monthly data list, which set them before
            // the message was sent; the base class turns them into the selected period.
            this.SetPeriodoSelezionato(this.ListaDatiMensili.IndiceAnnoSelezionato,
                this.ListaDatiMensili.IndiceMeseSelezionato);
            this.ListaStatisticaRaggruppata.ResetDatiCaricati();
            this.ListaStatisticaArticoli.ResetDatiCaricati();
            // The customer tab is activated before loading so the reload is seen on the tab that
            // shows it; the lower lists were reset just before, so they reload when next opened.
            this.ShowTabClienti();
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            // Unlike LoadDatiFunzione, this reloads the customers for the new period without
            // reapplying the filter parameters, and passes the full-screen mode to the list.
            this.ListaStatisticaClienti.LoadListaClientiPerPeriodo(this.IsGestioneFullScreen);
            this.SetRiferimentiClienteSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// ContentToFullScreen
        /// </summary>
        protected override void ContentToFullScreen()
        {
            // The mode is toggled and then copied to the customer and article lists, so all three
            // share one value; the grouping list is not given the flag.
            this.IsGestioneFullScreen = !this.IsGestioneFullScreen;
            this.ListaStatisticaClienti.IsGestioneFullScreen = this.IsGestioneFullScreen;
            this.ListaStatisticaArticoli.IsGestioneFullScreen = this.IsGestioneFullScreen;
            // On leaving full screen with groupings enabled, the groupings toggle is switched off.
            if (!this.IsGestioneFullScreen && this.IsGestioneRaggruppamenti)
            {
                this.IsToggledRaggruppamenti = false;
            }
            this.SetLabelPeriodoSelezionato();
        }
       
        /// <summary>
        /// SetRaggruppamenti
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            // Switching between grouped and ungrouped mode changes which keys the article list
            // depends on, so both lower lists are reset before either tab is shown.
            this.IsGestioneRaggruppamenti = !this.IsGestioneRaggruppamenti;
            this.ListaStatisticaRaggruppata.ResetDatiCaricati();
            this.ListaStatisticaArticoli.ResetDatiCaricati();
            if (this.IsGestioneRaggruppamenti)
            {
                // Clearing the active flag before calling ShowTabRaggruppamenti gets past its
                // early-return guard, so the tab is activated and its load check runs even if it
                // was already marked active.
                this.IsActiveTabRaggruppamenti = false;
                this.IsVisibleTabRaggruppamenti = true;
                this.IsVisibleTabArticoli = false;
                this.ShowTabRaggruppamenti();
            }
            else
            {
                // The same trick applies here: clearing IsActiveTabArticoli makes ShowTabArticoli
                // do its full work, including the six-key comparison and a possible reload.
                this.IsActiveTabArticoli = false;
                this.IsVisibleTabRaggruppamenti = false;
                this.IsVisibleTabArticoli = true;
                this.ShowTabArticoli();
            }
        }
        #endregion Gestione
    }
}
