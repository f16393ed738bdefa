/*
 * Drives a drill-down of statistics across three child view models: a customer list, an optional
 * grouping list and an article list. This class listens to the PropertyChanged events of each
 * list. On each selection change it rewrites the inherited bottom-tab labels, styles, alert and
 * visibility flags and the link panels, and flags the next level as needing a load. Switching to a
 * lower tab reloads that list only when the references it last loaded with differ from the current
 * upper selection. A filter search or a period-change message resets the lower lists and reloads
 * the customers. SetRaggruppamenti decides whether the grouping level sits between customers and
 * articles.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoCliente
{
    /// <summary>
    /// Tab flags, labels, styles, link panels and agentiSelezionati are inherited from
    /// FunctionSaldatoBaseViewModel. This class only decides their values for the customer-first
    /// flow.
    /// </summary>
    public class FunctionSaldatoClienteViewModel : FunctionSaldatoBaseViewModel
    {
        #region Constructors

        public FunctionSaldatoClienteViewModel()
            : base()
        {

            // The three lists are built with the same agentiSelezionati and IsAbilitatoTerzoAnno,
            // so they share one scope. Each is subscribed right after creation, so every later
            // selection change reaches the matching handler below.
            ListaStatisticaClienti = new ListaStatisticaSaldatoClientiViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, true, false, this.FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataSaldatoViewModel(agentiSelezionati, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            ListaStatisticaArticoli = new ListaStatisticaSaldatoArticoliViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, false, this.FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            // Only the sixth constructor flag is true. Cerca starts PannelloImpostazioni_Search,
            // which reloads the whole function, and CloseAllPannel closes the floating panels.
            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, false, false, false, true)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels)
            };

            // The message name carries FunctionId, so only the instance with a matching id reacts.
            // For example, FunctionId 7 listens to "LaunchNewPeriodoDatiMensili_7". The string
            // payload is ignored.
            MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{this.FunctionId}", (msg) =>
            {
                LaunchNewPeriodo();
            });
        }
        #endregion

        #region Bottom Tab Clienti / Raggruppamenti / Articoli

        /// <summary>
        /// Does nothing when the tab is already active. The customer list is never reloaded here;
        /// only search and period change load it. Links are enabled only when a single customer row
        /// is selected.
        /// </summary>
        protected override void ShowTabClienti()
        {
            if(!IsActiveTabClienti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = true;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = (ListaStatisticaClienti.ItemSelezionato != null);
            }  
        }

        protected override void ShowTabRaggruppamenti()
        {
            if(!IsActiveTabRaggruppamenti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = true;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = false;

                // The grouping list keeps the customer code and the all-selected flag it was last
                // loaded with. It reloads only if either differs. For example, leaving and
                // reopening the tab with the same customer still selected skips the load.
                var currentCodiceInternoSelezionato = ListaStatisticaClienti.ItemSelezionato?.StatisticaSaldato.CodiceInternoCliente;
                var currentAllClientiSelezionati = ListaStatisticaClienti.IsActiveSelectedAll;
                if (currentCodiceInternoSelezionato != ListaStatisticaRaggruppata.RiferimentoClienteSelezionato ||
                    currentAllClientiSelezionati != ListaStatisticaRaggruppata.RiferimentoAllClientiSelezionati)
                {
                    // After the load, the grouping labels are recomputed from the list's current
                    // ItemSelezionato, so the tab does not show a row from the previous load.
                    ListaStatisticaRaggruppata.LoadListaArticoli(null, false, currentCodiceInternoSelezionato, currentAllClientiSelezionati);
                    SetRiferimentiRaggruppamentoSelezionato();
                }
            }
        }

        /// <summary>
        /// Same switch-then-compare pattern as the grouping tab, with six references. These are the
        /// customer, the all-selected flag, and the four codes of the selected group. For example,
        /// the same customer with a group of a different marca still triggers a reload.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;
                IsActiveCollegamenti = (ListaStatisticaArticoli.ItemSelezionato != null);

                var currentCodiceInternoClienteSelezionato = ListaStatisticaClienti.ItemSelezionato?.StatisticaSaldato.CodiceInternoCliente;
                var currentAllClientiSelezionati = ListaStatisticaClienti.IsActiveSelectedAll;
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia, out string codiceTipologia, out string codiceMarca, out string codiceStato);
                if (currentCodiceInternoClienteSelezionato != ListaStatisticaArticoli.RiferimentoClienteSelezionato ||
                    currentAllClientiSelezionati != ListaStatisticaArticoli.RiferimentoAllClientiSelezionati ||
                    codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata ||
                    codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata ||
                    codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    // Awaiting Task.Delay yields to the UI loop, so the loading popup can appear
                    // before the load call runs. The popup is closed only on the reload path.
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(150);
                    ListaStatisticaArticoli.LoadListaArticoli(
                        null, false, currentCodiceInternoClienteSelezionato, currentAllClientiSelezionati,
                        codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    SetRiferimentiArticoloSelezionato();

                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }
        #endregion

        #region Gestione Lista Clienti
        /// <summary>
        /// Both a single selection and a select-all toggle change what the lower tabs must show, so
        /// both refresh the customer references. A filter visibility change is re-raised as
        /// IsVisibleSfontoFiltro so the background overlay binding re-reads it.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiClienteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged("IsVisibleSfontoFiltro");
            }
        }

        /// <summary>
        /// Handles three states, checked in order: one customer selected, all customers selected,
        /// or none. A single selection is tested first, so it wins over IsActiveSelectedAll. In the
        /// first two states, IsGestioneRaggruppamenti chooses the next tab to flag with a red load
        /// prompt. With grouping on, the grouping tab is flagged and articles are hidden; otherwise
        /// the articles tab is flagged.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                // The customer is looked up by internal code in the current environment. The same
                // object feeds the labels and both link panels.
                var clienteSelezionato = Login.BraneLio.BLL.GestioneSoggetto.GetClienteFromCodiceInterno(Login.BraneLio.Ambiente.ambienteCorrente, this.ListaStatisticaClienti.ItemSelezionato.StatisticaSaldato.CodiceInternoCliente, false);

                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Cliente");
                TabClienti_Label2 = clienteSelezionato.Codice;
                TabClienti_Label3 = clienteSelezionato.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = true;

                // The article link panel also gets the customer, so article links stay tied to the
                // selected customer.
                this.PannelloCollegamentiCliente.Cliente = clienteSelezionato;
                this.PannelloCollegamentiArticolo.Cliente = clienteSelezionato;

                if (IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoCliente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoCliente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }

            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoCliente.TuttiSelezionati");
                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;

                // With all customers selected there is no single customer, so both panels are
                // cleared and links are turned off.
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;

                if(IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoCliente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoCliente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoCliente.SelezionareCliente");
                TabClienti_Style3 = "labelRossaPiccola";

                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;

                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;

                // With no customer selected, both lower tabs are hidden and their alerts cleared,
                // so no further drill-down is offered.
                IsAlertTabRaggruppamenti = false;
                IsAlertTabArticoli = false;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }

            // Raised after every branch so the computed reset-icon and row-detail properties
            // re-evaluate against the new state.
            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }
        #endregion

        #region Gestione Lista Raggruppata
        /// <summary>
        /// A change of grouping type only rewrites the type description in the second label.
        /// Row-level labels wait for a row selection.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else if (e.PropertyName == "RaggruppamentoSelezionato")
            {
                this.TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
            }
        }

        /// <summary>
        /// A selected group row prompts loading articles for it. With no row, the tab asks for a
        /// detail and hides articles. Links stay off in both branches, because a group row has no
        /// link panel.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                // DescrizionePerRottura is used as the third label for the selected group row.
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaSaldato.DescrizionePerRottura;
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";

                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoCliente.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;
                TabArticoli_Style2 = "labelRossa15B(T)";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
            }
            else
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoCliente.SelezionareDettaglio");
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelRossaPiccola";

                IsAlertTabRaggruppamenti = true;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = false;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }
        #endregion

        #region Gestione Lista Articoli
        /// <summary>
        /// Mirrors the customer handler, but only ItemSelezionato refreshes references, because the
        /// article list has no select-all case here.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiArticoloSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged("IsVisibleSfontoFiltro");
            }
        }

        /// <summary>
        /// Only the article on the link panel changes. The customer set by the customer handler
        /// stays, so links combine both selections.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // The article is looked up through ArticoloDAL of the current environment, by the
                // row's internal article code.
                var articoloSelezionato = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaSaldato.CodiceInternoArticolo);

                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Articolo");
                TabArticoli_Label2 = articoloSelezionato.Codice;
                TabArticoli_Label3 = articoloSelezionato.Descrizione;
                TabArticoli_Style2 = "labelNera12(T)";
                TabArticoli_Style3 = "labelNera12(T)";

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = true;

                PannelloCollegamentiArticolo.Articolo = articoloSelezionato;
            }
            else
            {
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoCliente.Articolo");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionSaldatoCliente.SelezionareArticolo");
                TabArticoli_Style3 = "labelRossaPiccola";

                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiArticolo.Articolo = null;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }
        #endregion

        #region Gestione Filtro e Load Iniziale
        /// <summary>
        /// Esegue azioni quando si fa partire la ricerca
        /// </summary>
        async void PannelloImpostazioni_Search()
        {
            // Same popup, delay and close pattern as the article tab, wrapped around the full
            // reload.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Order matters. Panels close and filter parameters apply first. The lower lists are reset
        /// before ShowTabClienti. The customers then load with null and false arguments, and
        /// SetRiferimentiClienteSelezionato runs last so the labels reflect the freshly loaded
        /// list.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();

            SetParametriFiltro();
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();
            ShowTabClienti();

            ListaStatisticaClienti.LoadListaClienti(null, false, null, null, false, null, null, null, null);
            SetRiferimentiClienteSelezionato();
        }

        /// <summary>
        /// Gestisce la situazione quando viene cambiato periodo
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            // The period is taken from the year and month indices selected in ListaDatiMensili.
            // The lower lists are reset and the customer tab is shown before the popup opens, so
            // only the customer load runs under it.
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();
            ShowTabClienti();

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            // Unlike LoadDatiFunzione, this reload is period-based and passes the current
            // full-screen state.
            ListaStatisticaClienti.LoadListaClientiPerPeriodo(IsGestioneFullScreen);
            SetRiferimentiClienteSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region Gestione Pannelli Floating e Toggle Raggruppamenti e Fullscreen
        /// <summary>
        /// Full screen is pushed to the customer and article lists only. Leaving full screen while
        /// grouping is on turns off IsToggledRaggruppamenti, and the period label is rebuilt for
        /// the new layout.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
                IsToggledRaggruppamenti = false;
            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggles the grouping level and resets both lower lists. The target tab's active flag is
        /// cleared before calling its Show method, because each Show method does nothing while its
        /// tab is already active. This forces the tab switch and the reload check.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            IsGestioneRaggruppamenti = !IsGestioneRaggruppamenti;
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            if (IsGestioneRaggruppamenti)
            {
                IsActiveTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsVisibleTabArticoli = false;
                // Grouping on: the grouping tab becomes visible and articles are hidden until a
                // group row is picked.
                ShowTabRaggruppamenti();
            }
            else
            {
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;
                // Grouping off: articles follow the customer directly, and the grouping tab is
                // hidden.
                ShowTabArticoli();
            }
        }
        #endregion
    }
}
