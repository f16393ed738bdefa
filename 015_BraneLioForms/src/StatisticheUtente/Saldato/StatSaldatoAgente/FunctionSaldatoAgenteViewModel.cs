/*
 * Drives a four-step drill-down over saldato statistics: agents, then clients, then optionally
 * groupings, then articles, each step kept in its own list view model. The constructor builds the
 * four lists with the same agentiSelezionati and IsAbilitatoTerzoAnno and listens to their
 * PropertyChanged, so picking a row in one list rewrites that tab's header and unlocks or hides
 * the tabs after it. The Show* overrides switch the active tab and reload the target list only
 * when the upstream choices differ from those the list recorded at its last load. LoadDatiFunzione
 * (filter search) and LaunchNewPeriodo (period message) reset the downstream lists and reload
 * agents. IsGestioneRaggruppamenti decides whether clients lead to groupings or straight to
 * articles.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.UtilityMvvm.PopUp;


namespace BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoAgente
{
    public class FunctionSaldatoAgenteViewModel : FunctionSaldatoBaseViewModel
    {
        public FunctionSaldatoAgenteViewModel()
        {
            // The agent list is the only one built with its first flag true. Each handler is
            // attached right after its list is created, so every later change of ItemSelezionato
            // or IsActiveSelectedAll reaches the matching SetRiferimenti* method.
            ListaStatisticaAgenti = new ListaStatisticaSaldatoAgentiViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, true, false, FunctionId);
            ListaStatisticaAgenti.PropertyChanged += ListaStatisticaAgenti_PropertyChanged;

            ListaStatisticaClienti = new ListaStatisticaSaldatoClientiViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, false, false, FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;

            ListaStatisticaRaggruppata = new ListaStatisticaRaggruppataSaldatoViewModel(agentiSelezionati, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;

            ListaStatisticaArticoli = new ListaStatisticaSaldatoArticoliViewModel(agentiSelezionati, IsAbilitatoTerzoAnno, false, FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;

            // The filter panel's search command runs the full reload through
            // PannelloImpostazioni_Search. Its close command shares CloseAllPanels with
            // LoadDatiFunzione.
            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, false, false, false, true)
            {
                CercaCommand = new Xamarin.Forms.Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Xamarin.Forms.Command(CloseAllPanels)
            };

            // The message name carries FunctionId, so only a period change aimed at this function
            // instance triggers LaunchNewPeriodo. The string payload is ignored, and the null
            // source accepts the message from any sender.
            Xamarin.Forms.MessagingCenter.Subscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}", (msg) =>
             {
                 LaunchNewPeriodo();
             }, null);
        }

        /// <summary>
        /// Returning to the agents tab never reloads anything: the agent list is filled only by
        /// LoadDatiFunzione and LaunchNewPeriodo. The guard makes a second tap on the active tab a
        /// no-op, and the collegamenti state follows whether the agent list itself has a row
        /// selected.
        /// </summary>
        protected override void ShowTabAgenti()
        {
            if (!IsActiveTabAgenti)
            {
                IsActiveTabAgenti = true;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = ListaStatisticaAgenti.ItemSelezionato != null ? true : false;
            }
        }

        /// <summary>
        /// The client list is reloaded only when the agent references changed since its last load.
        /// For example, clients loaded for agent A and then agent B picked: the codes differ, so it
        /// reloads. Coming back with A still selected keeps the current list and skips the popup.
        /// </summary>
        protected override async void ShowTabClienti()
        {
            if (!IsActiveTabClienti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = true;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = ListaStatisticaClienti.ItemSelezionato != null ? true : false;

                // With no agent row selected this is null. When "select all" is on instead, the
                // pair becomes (null, true), which is compared as a distinct state from (null,
                // false).
                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaSaldato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;

                if (codiceInternoAgente != ListaStatisticaClienti.RiferimentoAgenteSelezionato ||
                isSelectedAllAgenti != ListaStatisticaClienti.RiferimentoAllAgentiSelezionati)
                {
                    // The short await lets the UI loop show the loading popup before the load
                    // call, which is not awaited, runs on the same thread. Because the method is
                    // async void, an exception after the await does not return to the caller, and
                    // the popup would stay open.
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    ListaStatisticaClienti.LoadListaClienti(codiceInternoAgente, isSelectedAllAgenti, null, null, false, null, null, null, null);
                    // Refreshing the client header right after the load keeps the tab labels and
                    // the next-tab visibility in step with the list's selection state after
                    // reloading.
                    SetRiferimentiClienteSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Unlike the client and article tabs, groupings load without the popup and without a
        /// delay. Collegamenti are switched off here whatever is selected, and
        /// SetRiferimentiRaggruppamentoSelezionato never turns them back on.
        /// </summary>
        protected override void ShowTabRaggruppamenti()
        {
            if (!IsActiveTabRaggruppamenti)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = true;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = false;

                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaSaldato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaSaldato.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;

                // Four references decide a reload: agent code, all-agents flag, client code and
                // all-clients flag. Any single difference triggers LoadListaArticoli on the
                // grouping list.
                if (codiceInternoAgente != ListaStatisticaRaggruppata.RiferimentoAgenteSelezionato ||
                codiceInternoCliente != ListaStatisticaRaggruppata.RiferimentoClienteSelezionato ||
                isSelectedAllClienti != ListaStatisticaRaggruppata.RiferimentoAllClientiSelezionati ||
                isSelectedAllAgenti != ListaStatisticaRaggruppata.RiferimentoAllAgentiSelezionati)
                {
                    ListaStatisticaRaggruppata.LoadListaArticoli(codiceInternoAgente, isSelectedAllAgenti, codiceInternoCliente, isSelectedAllClienti);
                    SetRiferimentiRaggruppamentoSelezionato();
                }
            }
        }

        /// <summary>
        /// The articles tab is the last in the chain, so its reload check covers every upstream
        /// choice: two agent references, two client references and the four group codes.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;
                IsActiveCollegamenti = ListaStatisticaArticoli.ItemSelezionato != null ? true : false;

                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaSaldato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaSaldato.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;
                // The four codes read from the grouping list's current group are part of the
                // comparison below and are passed to the article load. A different group therefore
                // forces a reload even when agent and client are unchanged.
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia, out string codiceTipologia, out string codiceMarca, out string codiceStato);

                if (codiceInternoAgente != ListaStatisticaArticoli.RiferimentoAgenteSelezionato ||
                isSelectedAllAgenti != ListaStatisticaArticoli.RiferimentoAllAgentiSelezionati ||
                codiceInternoCliente != ListaStatisticaArticoli.RiferimentoClienteSelezionato ||
                isSelectedAllClienti != ListaStatisticaArticoli.RiferimentoAllClientiSelezionati ||
                codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato ||
                codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata ||
                codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata ||
                codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    ListaStatisticaArticoli.LoadListaArticoli(codiceInternoAgente, isSelectedAllAgenti, codiceInternoCliente, isSelectedAllClienti, codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    SetRiferimentiArticoloSelezionato();
                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Dispatch is by property name string, so renaming ItemSelezionato, IsActiveSelectedAll or
        /// IsVisibileFiltro on the list would silently stop these updates. A filter visibility
        /// change is forwarded as IsVisibleSfontoFiltro, so the view can update its filter
        /// backdrop.
        /// </summary>
        private void ListaStatisticaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiAgenteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged("IsVisibleSfontoFiltro");
            }
        }

        /// <summary>
        /// There are three states: one agent, all agents, or none. In the first two the clients tab
        /// is shown with a red "CaricaClienti" prompt. With no selection the clients tab is hidden.
        /// In every branch the groupings and articles tabs are hidden, so a new agent choice makes
        /// the user walk the chain again from clients.
        /// </summary>
        private void SetRiferimentiAgenteSelezionato()
        {
            if (ListaStatisticaAgenti.ItemSelezionato != null)
            {
                //Recupero l'agente selezionato
                Login.BraneLio.Entity.Agente agenteSelezionato = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(ListaStatisticaAgenti.ItemSelezionato.StatisticaSaldato.CodiceInternoAgente);

                //Imposto i riferimenti agente
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Agente");
                TabAgenti_Label2 = agenteSelezionato.Codice;
                TabAgenti_Label3 = agenteSelezionato.Descrizione;
                TabAgenti_Style2 = "labelNera12(T)";
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = true;

                //Abilito i collegamenti
                IsActiveCollegamenti = true;
                PannelloCollegamentiAgente.Agente = agenteSelezionato;
                PannelloCollegamentiCliente.Agente = agenteSelezionato;
                PannelloCollegamentiArticolo.Agente = agenteSelezionato;

                //Riattivo le tab non selezionate
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }
            else if (ListaStatisticaAgenti.IsActiveSelectedAll)
            {
                //Imposto i riferimenti agente
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.TuttiSelezionati");
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;
                // With all agents selected there is no single agent, so all three panels drop
                // their agent and collegamenti are disabled.
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiArticolo.Agente = null;

                //Riattivo le tab non selezionate
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }
            else
            {
                //Reset riferimenti agente
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.SelezionareAgente");
                TabAgenti_Style3 = "labelRossaPiccola";
                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiArticolo.Agente = null;

                //Disabilito le tab non agente selezionate
                IsAlertTabClienti = false;
                IsVisibleTabClienti = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }

            // Both notifications are raised after every branch because these properties depend on
            // the current selection, which has just changed.
            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }

        /// <summary>
        /// Same name-based dispatch as the agent handler.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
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
        /// This mirrors the agent logic one level down, but which tab is unlocked depends on
        /// IsGestioneRaggruppamenti: the groupings tab, with articles hidden, or the articles tab
        /// directly. The agent collegamenti panel is left untouched, so an agent link stays set
        /// while clients change.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                //Recupero il cliente selezionato
                Login.BraneLio.Entity.Cliente clienteSelezionato = Login.BraneLio.BLL.GestioneSoggetto.GetClienteFromCodiceInterno(Login.BraneLio.Ambiente.ambienteCorrente, ListaStatisticaClienti.ItemSelezionato.StatisticaSaldato.CodiceInternoCliente);

                //Imposto i riferimenti cliente
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Cliente");
                TabClienti_Label2 = clienteSelezionato.Codice;
                TabClienti_Label3 = clienteSelezionato.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;

                //Abilito i collegamenti
                IsActiveCollegamenti = true;
                PannelloCollegamentiCliente.Cliente = clienteSelezionato;
                PannelloCollegamentiArticolo.Cliente = clienteSelezionato;

                if (IsGestioneRaggruppamenti)
                {
                    //Riattivo le tab non selezionate
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;

                    IsVisibleTabArticoli = false;
                }
                else
                {
                    //Riattivo le tab non selezionate
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                //Imposto i riferimenti cliente
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.TuttiSelezionati");
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiArticolo.Cliente = null;

                // With all clients selected, the next tab is still unlocked, exactly as for a
                // single client. Only the collegamenti panels lose their client.
                if (IsGestioneRaggruppamenti)
                {
                    //Riattivo le tab non selezionate
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;

                    IsVisibleTabArticoli = false;
                }
                else
                {
                    //Riattivo le tab non selezionate
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else
            {
                //Reset riferimenti cliente
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.SelezionareCliente");
                TabClienti_Style3 = "labelRossaPiccola";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiArticolo.Cliente = null;

                //Disabilito le tab non cliente selezionate
                IsAlertTabRaggruppamenti = false; //E1-4080
                IsAlertTabArticoli = false; //E1-4080
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }

        /// <summary>
        /// A change of grouping kind (RaggruppamentoSelezionato) rewrites only the middle label
        /// with its description. The line-selection text and the tab states stay as they are until
        /// ItemSelezionato changes.
        /// </summary>
        private void ListaStatisticaRaggruppata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiRaggruppamentoSelezionato();
            }
            else if (e.PropertyName == "RaggruppamentoSelezionato")
            {
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
            }
        }

        /// <summary>
        /// Groupings never enable collegamenti, in either branch. A selected row unlocks the
        /// articles tab. With no row, Label2 still shows the grouping kind, while Label3 asks the
        /// user to pick a detail line.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                //Imposto i riferimenti raggruppamento
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                // DescrizionePerRottura of the selected row is shown as the chosen group. The four
                // group codes used by ShowTabArticoli come from the same list.
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaSaldato.DescrizionePerRottura;
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";
                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;

                //Riattivo le tab non selezionate
                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionSaldatoAgente.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;
                TabArticoli_Style2 = "labelRossa15B(T)";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
            }
            else
            {
                //Imposto i riferimenti raggruppamento
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.SelezionareDettaglio");
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelRossaPiccola";
                IsAlertTabRaggruppamenti = true;
                IsVisibleTabRaggruppamenti = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;

                //Disabilito le tab non selezionate
                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = false;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }

        /// <summary>
        /// Article selection has no "select all" case, so only ItemSelezionato and the filter
        /// visibility are handled.
        /// </summary>
        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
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
        /// Articles are the end of the chain, so no further tab is touched. Only the article
        /// collegamenti panel is updated; it already holds the agent and client set by the earlier
        /// steps.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                //Recupero l'articolo selezionato
                Login.BraneLio.Entity.Articolo articoloSelezionato = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaSaldato.CodiceInternoArticolo);

                //Imposto i riferimenti articolo
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Articolo");
                TabArticoli_Label2 = articoloSelezionato.Codice;
                TabArticoli_Label3 = articoloSelezionato.Descrizione;
                TabArticoli_Style2 = "labelNera12(T)";
                TabArticoli_Style3 = "labelNera12(T)";
                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = true;

                //Abilito i collegamenti
                IsActiveCollegamenti = true;
                PannelloCollegamentiArticolo.Articolo = articoloSelezionato;
            }
            else
            {
                //Reset riferimenti articolo
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionSaldatoAgente.Articolo");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionSaldatoAgente.SelezionareArticolo");
                TabArticoli_Style3 = "labelRossaPiccola";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;

                //Disabilito i collegamenti
                IsActiveCollegamenti = false;
                PannelloCollegamentiArticolo.Articolo = null;
            }

            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsVisibleDettaglioRiga");
        }

        /// <summary>
        /// Search path from the filter panel: the popup and the short await wrap the synchronous
        /// LoadDatiFunzione. As in the other async void methods, a failure leaves the popup open.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150);
            LoadDatiFunzione();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Order matters. Panels close and filter parameters are applied before any load. The three
        /// downstream lists are reset before the agent reload, so only agents are loaded here; the
        /// other lists are filled when their tab is shown and the Show* checks see changed
        /// references.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();
            SetParametriFiltro();
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            // Switching to the agents tab first means the clients, groupings and articles tabs are
            // not left active over the reset lists. If agents is already active, the guard makes
            // this call do nothing.
            ShowTabAgenti();

            // Agents are the top of the chain, so every upstream reference passed is null or
            // false.
            ListaStatisticaAgenti.LoadListaAgenti(null, false, null, null, false, null, null, null, null);
            // The agent header is rebuilt after the load. Because the downstream tabs are hidden
            // here unless an agent or all agents are selected, the user cannot reach them before
            // choosing.
            SetRiferimentiAgenteSelezionato();
        }

        /// <summary>
        /// This runs from the FunctionId-specific message. The year and month indexes from
        /// ListaDatiMensili are stored before anything reloads, and the downstream lists are reset,
        /// as in LoadDatiFunzione.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            //Salvo riferimenti nuovo periodo
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            //Seleziono la tab agente
            ShowTabAgenti();

            //Carico i dati
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(150);
            // The agent list reloads for the stored period and receives the current full-screen
            // state. Unlike LoadDatiFunzione, filter parameters are not reapplied and panels are
            // not closed.
            ListaStatisticaAgenti.LoadListaAgentiPerPeriodo(IsGestioneFullScreen);
            SetRiferimentiAgenteSelezionato();
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// The new full-screen state is pushed to the agent, client and article lists. The grouping
        /// list is not given the flag.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;
            ListaStatisticaAgenti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;

            //Se sto disattivando il fullscreen, disattivo anche i raggruppamenti
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
                IsToggledRaggruppamenti = false;

            // The period label is rebuilt after every toggle.
            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggling groupings invalidates both the grouping list and the article list, since the
        /// article filter includes group codes. The target tab's active flag is cleared before
        /// calling its Show* method, because otherwise the guard there would skip the switch and
        /// the reload check when that tab is already active.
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
                ShowTabRaggruppamenti();
            }
            else
            {
                // With groupings off, the groupings tab is hidden and the articles tab is shown
                // and opened directly. The next article load then compares against whatever group
                // codes the grouping list still reports.
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;
                ShowTabArticoli();
            }
        }

    }
}
