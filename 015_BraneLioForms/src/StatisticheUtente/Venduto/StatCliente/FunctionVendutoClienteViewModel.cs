/*
 * Drives a drill-down of sales statistics from customers, through an optional grouping step, to
 * articles. Each sub-list raises PropertyChanged, and the matching SetRiferimenti method rewrites
 * the tab header labels, styles, alert and visibility flags, and passes the chosen customer or
 * article to the link panels. Switching to a downstream tab reloads it only when the selection
 * references stored on that list no longer match the current upstream selection. A filter search,
 * a period message, a full-screen toggle or a grouping toggle each reset the downstream lists
 * before new data is shown, and the data loads put up a loading popup with a 150 ms wait before
 * the query runs.
 */
using GalaSoft.MvvmLight.Ioc;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using Xamarin.Forms.Internals;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.StatisticheUtente.Venduto.StatCliente
{
    /// <summary>
    /// Tab headers use three labels each: Label1 holds the tab title, and Label2 and Label3 hold
    /// either the selected code and description or a red prompt styled "labelRossa15B(T)" or
    /// "labelRossaPiccola".
    /// </summary>
    public class FunctionVendutoClienteViewModel: FunctionVendutoBaseViewModel
    {
        /// <summary>
        /// The MvvmLight container uses this constructor when it resolves the type. It fixes the
        /// base flags to true and false, builds the filter panel with constant flags and, unlike
        /// the other constructor, loads data straight away.
        /// </summary>
        [PreferredConstructor]
        public FunctionVendutoClienteViewModel(): base(true, false)
        {
            // The base constructor has already run at this point, so agentiSelezionati, the Is*
            // flags and FunctionId hold their values when they are handed to the sub-lists.
            ListaStatisticaClienti = new ListaStatisticaClientiViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, true, false, FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            ListaStatisticaArticoli = new ListaStatisticaArticoliViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, false, FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            // The filter panel's search command runs PannelloImpostazioni_Search, and its close
            // command runs CloseAllPanels.
            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, true, false, false, false, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels),
            };

            //Subscribe eventi
            MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}", (msg) =>
            {
                // The key embeds FunctionId, so only messages sent for this function's id reach
                // this instance; the message text is ignored.
                LaunchNewPeriodo();
            });

            // LoadDatiFunzione runs only after the handlers and the filter panel exist, because it
            // reads the filter and raises selection changes on the customer list.
            LoadDatiFunzione();
        }

        /// <summary>
        /// This constructor passes the venduto and margine flags on to the filter panel but loads
        /// nothing; the caller has to call the public LoadDatiFunzione itself.
        /// </summary>
        public FunctionVendutoClienteViewModel(bool isGestioneVenduto, bool isGestioneMargine) : base(isGestioneVenduto, isGestioneMargine)
        {
            ListaStatisticaClienti = new ListaStatisticaClientiViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, true, false, FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            ListaStatisticaArticoli = new ListaStatisticaArticoliViewModel(agentiSelezionati, IsGestioneVenduto, IsGestioneMargine, IsAbilitatoTerzoAnno, false, FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, isGestioneVenduto, isGestioneMargine, false, false, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels),
            };

            //Subscribe eventi
            MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}", (msg) =>
            {
                LaunchNewPeriodo();
            });
        }

        /// <summary>
        /// The guard makes a repeat tap on the active tab do nothing. Links are enabled only when a
        /// customer row is selected; selecting all customers does not enable them.
        /// </summary>
        protected override void ShowTabClienti()
        {
            if (!IsActiveTabClienti)
            {
                //Gestisco tab
                IsActiveTabAgenti = false;
                IsActiveTabClienti = true;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;

                //Attivo la possibilità di richiamare i collegamenti
                IsActiveCollegamenti = ListaStatisticaClienti.ItemSelezionato != null ? true : false;
            }
        }

        /// <summary>
        /// Links stay off on this tab in every case, because a grouping row stands for neither a
        /// single customer nor a single article.
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            if (!IsActiveTabRaggruppamenti)
            {
                //Gestisco tab
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = true;
                IsActiveTabArticoli = false;

                //Disattivo la possibilità di richiamare i collegamenti
                IsActiveCollegamenti = false;

                //Ricarico i raggruppamenti solo se si è scelto un dettaglio diverso
                string riferimentoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaVenduto.CodiceInternoCliente;
                bool isAllClientiSelezionati = ListaStatisticaClienti.IsActiveSelectedAll;

                // The grouped list reloads only if the customer code or the select-all flag
                // differs from the values it last loaded for. For example, returning with the same
                // customer "C1" still selected skips the query, while changing from "C1" to
                // select-all (code null) reloads. No loading popup is shown here, unlike the
                // articles tab.
                if (riferimentoCliente != ListaStatisticaRaggruppata.RiferimentoClienteSelezionato || isAllClientiSelezionati != ListaStatisticaRaggruppata.RiferimentoAllClientiSelezionati)
                {
                    ListaStatisticaRaggruppata.LoadListaArticoli(codiceInternoCliente: riferimentoCliente, isSelectedAllClienti: isAllClientiSelezionati);
                    // The header is rebuilt after the reload because the reloaded list may hold a
                    // different selected row.
                    SetRiferimentiRaggruppamentoSelezionato();
                }
            }
        }

        /// <summary>
        /// The method is async void, so the caller regains control at the first await while the
        /// article load is still pending. The tab flags are set before that await, which means the
        /// UI switches tab first.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                //Gestisco tab
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;

                //Attivo la possibilità di richiamare i collegamenti
                IsActiveCollegamenti = ListaStatisticaArticoli.ItemSelezionato != null ? true : false;

                //Ricarico gli articoli solo se si è scelto un dettaglio diverso
                string riferimentoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaVenduto.CodiceInternoCliente;
                bool isAllClientiSelezionati = ListaStatisticaClienti.IsActiveSelectedAll;

                // The selected group's type, category, brand and status codes join the comparison
                // key, so choosing a different group, or none, forces a new article query even
                // when the customer is unchanged.
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato (out string codiceTipoTipologia, out string codiceTipologia, out string codiceMarca, out string codiceStato);
                if (riferimentoCliente != ListaStatisticaArticoli.RiferimentoClienteSelezionato
                    || isAllClientiSelezionati != ListaStatisticaArticoli.RiferimentoAllClientiSelezionati
                    || codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato
                    || codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata
                    || codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata
                    || codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    // The popup opens and the 150 ms delay lets it render before the load.
                    // LoadListaArticoli is called without await, so the popup closes as soon as
                    // that call returns.
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150); // lascio tempo di far vedere il caricamento prima che si arrivi alla query

                    ListaStatisticaArticoli.LoadListaArticoli(codiceInternoCliente: riferimentoCliente, isSelectedAllClienti: isAllClientiSelezionati,
                        codiceTipoTipologia: codiceTipoTipologia, codiceTipologia: codiceTipologia, codiceMarca: codiceMarca, codiceStato: codiceStato);
                    // Rebuilding the article header after the load keeps Label2/Label3 and the
                    // link panel in line with the reloaded list's selection.
                    SetRiferimentiArticoloSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// A change to either the selected customer or the select-all flag can change which of the
        /// three header states applies, so both lead to the same rebuild.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaClienti.ItemSelezionato) || e.PropertyName == nameof(ListaStatisticaClienti.IsActiveSelectedAll))
            {
                SetRiferimentiClienteSelezionato();
            }
            else if (e.PropertyName == nameof(ListaStatisticaClienti.IsVisibileFiltro))
            {
                // The filter backdrop visibility is exposed on this view model, so a change to the
                // list's own filter visibility is re-announced here.
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        /// <summary>
        /// There are three states, checked in order: a single selected customer, then select-all,
        /// then nothing. If a row is selected, it takes precedence even when select-all is active.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                // The full customer record is looked up by internal code, because the statistic
                // row carries only the code, while the header and link panels need the code, the
                // description and the entity itself.
                Cliente cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, ListaStatisticaClienti.ItemSelezionato.StatisticaVenduto.CodiceInternoCliente, false);

                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Clienti");
                TabClienti_Label2 = cliente.Codice;
                TabClienti_Label3 = cliente.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = true;

                PannelloCollegamentiCliente.Cliente = cliente;
                PannelloCollegamentiArticolo.Cliente = cliente;

                // With groupings on, the next step is the grouping tab, which shows a red "load"
                // prompt, and the article tab is hidden until a group row is chosen. With
                // groupings off, the article tab shows the prompt directly.
                if (IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionVendutoCliente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";

                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionVendutoCliente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";

                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                // With every customer selected there is no single customer for the links, so both
                // link panels are cleared and links are disabled. The downstream tabs still become
                // available.
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Clienti");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionVendutoCliente.TuttiSelezionati");
                TabClienti_Style3 = "labelNera12(T)";

                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiArticolo.Cliente = null;

                if (IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionVendutoCliente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";

                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionVendutoCliente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";

                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else
            {
                // With nothing selected, the customer tab carries the alert and a red prompt, and
                // the downstream tabs are hidden with their alerts cleared, so the user cannot
                // drill further.
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Clienti");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionVendutoCliente.SelezionareCliente");
                TabClienti_Style3 = "labelRossaPiccola";

                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiArticolo.Cliente = null;

                IsAlertTabRaggruppamenti = false;
                IsAlertTabArticoli = false;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }

            //Abilito/Disabilito pulsante "Reset" e pulsante "Dettaglio" nella riga del tab attivo
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            // Both notifications fire after all flags are set, so bindings recompute from the
            // final state of the header.
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// A change to RaggruppamentoSelezionato only refreshes the description in Label2; a null
        /// grouping yields a null label.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaRaggruppata.ItemSelezionato))
            {
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else if (e.PropertyName == nameof(ListaStatisticaRaggruppata.RaggruppamentoSelezionato))
            {
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
            }
        }

        /// <summary>
        /// A selected group row unlocks the article tab with a red "load" prompt. The actual
        /// article query waits for ShowTabArticoli, which compares the group codes.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaVenduto.DescrizionePerRottura;
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";

                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionVendutoCliente.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;
                TabArticoli_Style2 = "labelRossa15B(T)";

                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
            }
            else
            {
                // With no group row, the grouping tab keeps its title and description but shows a
                // red prompt in Label3, and the article tab is hidden.
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionVendutoCliente.SelezionareDettaglio");
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelRossaPiccola";

                IsAlertTabRaggruppamenti = true;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = false;
            }

            //Abilito/Disabilito pulsante "Reset" e pulsante "Dettaglio" nella riga del tab attivo
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// It mirrors the customer handler: the selection rebuilds the article header, and the
        /// filter visibility re-announces the backdrop.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ListaStatisticaArticoli.ItemSelezionato))
            {
                SetRiferimentiArticoloSelezionato();
            }
            else if (e.PropertyName == nameof(ListaStatisticaArticoli.IsVisibileFiltro))
            {
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        /// <summary>
        /// Only the article link panel receives the article; the customer already assigned to it by
        /// SetRiferimentiClienteSelezionato is left as it is.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                // The article is looked up through ArticoloDAL by the internal code carried on the
                // statistic row.
                Articolo articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaVenduto.CodiceInternoArticolo);

                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Articoli");
                TabArticoli_Label2 = articolo.Codice;
                TabArticoli_Label3 = articolo.Descrizione;
                TabArticoli_Style2 = "labelNera12(T)";
                TabArticoli_Style3 = "labelNera12(T)";

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = true;

                PannelloCollegamentiArticolo.Articolo = articolo;
            }
            else
            {
                // Without a selected article, the tab stays visible with the alert and a red
                // prompt. Label2 is emptied but TabArticoli_Style2 is not reassigned, so it keeps
                // its previous value.
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionVendutoCliente.Articoli");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionVendutoCliente.SelezionareArticolo");
                TabArticoli_Style3 = "labelRossaPiccola";

                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiArticolo.Articolo = null;
            }

            //Abilito/Disabilito pulsante "Reset" e pulsante "Dettaglio" nella riga del tab attivo
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
        }

        /// <summary>
        /// Same pattern as the article load: the popup opens, a 150 ms delay lets it render, the
        /// full reload runs, and the popup closes when LoadDatiFunzione returns.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150); // lascio tempo di far vedere il caricamento prima che si arrivi alla query
            LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// It is public and called from the parameterless constructor and from the search command.
        /// The order matters: panels close, filter parameters are applied, both downstream lists
        /// are reset, the customer tab is shown, customers are reloaded, and the header is rebuilt
        /// from whatever the reloaded list has selected.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();

            //Imposto i parametri a video in base a quanto selezionato nel filtro
            SetParametriFiltro();
            // ResetDatiCaricati is called on both downstream lists so they are not tied to results
            // from the previous filter.
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            //Primo Tab visibile
            ShowTabClienti();

            //Recupero lista Clienti
            ListaStatisticaClienti.LoadListaClienti();

            //Riepilogo
            SetRiferimentiClienteSelezionato();
        }

        /// <summary>
        /// It reacts to the period message: the year and month indices are read from
        /// ListaDatiMensili, and customers are reloaded for that period with the current
        /// full-screen flag. Unlike LoadDatiFunzione, it neither reapplies the filter nor closes
        /// panels.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            // The customer tab is shown before the popup opens, so the tab switch is visible while
            // the query runs.
            ShowTabClienti();

            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150); // lascio tempo di far vedere il caricamento prima che si arrivi alla query

            //Recupero lista Clienti
            ListaStatisticaClienti.LoadListaClientiPerPeriodo(IsGestioneFullScreen);

            //Riepilogo
            SetRiferimentiClienteSelezionato();

            // The popup closes only after the header rebuild, so the summary is already updated
            // when the popup disappears.
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// It toggles full screen and passes the new value to the customer and article lists; the
        /// grouped list does not receive it.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;

            // On leaving full screen with groupings active, IsToggledRaggruppamenti is set to
            // false.
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
            {
                //Torno in vista pannello, rimuovo i raggruppamenti
                IsToggledRaggruppamenti = false;
            }

            //Imposto label periodo selezionato
            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// It toggles the grouping step and resets both downstream lists, so the next tab switch
        /// starts from empty references and reloads.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            IsGestioneRaggruppamenti = !IsGestioneRaggruppamenti;

            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            if (IsGestioneRaggruppamenti)
            {
                // The target tab's active flag is cleared first, because ShowTabRaggruppamenti
                // returns immediately when its tab is already active, and the switch would be
                // skipped.
                IsActiveTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsVisibleTabArticoli = false;

                ShowTabRaggruppamenti();
            }
            else
            {
                // The same applies here: IsActiveTabArticoli is cleared so that ShowTabArticoli
                // goes past its guard and runs the reload comparison.
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;

                ShowTabArticoli();
            }
        }
    }
}
