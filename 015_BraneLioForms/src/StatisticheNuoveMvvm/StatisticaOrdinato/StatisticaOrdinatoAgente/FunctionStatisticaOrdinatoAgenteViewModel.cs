/*
 * Drives a drill-down statistics screen of ordered goods that runs from agents to clients, then
 * optionally to groupings, then to articles, with one tab per level. Four list view models share
 * the same selected-agents collection, and this class listens to their PropertyChanged events to
 * rewrite the tab headers and the link panels whenever a selection changes. Opening a tab reloads
 * its list only when the upstream selection differs from the one the list was last loaded with. A
 * search from the filter panel, or a new period sent through MessagingCenter, resets the
 * downstream lists and reloads the agents list first.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoAgente
{
    public class FunctionStatisticaOrdinatoAgenteViewModel : FunctionOrdinatoBaseViewModel
    {
        #region FunctionStatisticaOrdinatoAgenteViewModel

        /// <summary>
        /// Builds the four level lists and the filter panel, then subscribes to the period message;
        /// the lists must exist before the handlers and commands below can run.
        /// </summary>
        public FunctionStatisticaOrdinatoAgenteViewModel(bool isGestioneOrdinato, bool isGestioneResiduo)
            : base(isGestioneOrdinato, isGestioneResiduo)
        {
            #region Inizializzazione

            //Inizializzazione lista agenti
            ListaStatisticaAgenti = new ListaStatisticaOrdinatoAgenteViewModel(this.agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno, true, false, this.FunctionId);
            // The event handlers below compare PropertyName against literal strings, so renaming
            // those properties in the list view models silently stops the tab headers from
            // updating.
            ListaStatisticaAgenti.PropertyChanged += ListaStatisticaAgenti_PropertyChanged;
            //Inizializzazione lista clienti
            ListaStatisticaClienti = new ListaStatisticaOrdinatoClienteViewModel(this.agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno, false, false, this.FunctionId);
            ListaStatisticaClienti.PropertyChanged += ListaStatisticaClienti_PropertyChanged;
            //Inizializzazione lista raggruppata
            ListaStatisticaRaggruppata = new ListaStatisticaordinatoRaggruppataViewModel(this.agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno);
            ListaStatisticaRaggruppata.PropertyChanged += ListaStatisticaRaggruppata_PropertyChanged;
            //Inizializzazione lista articoli
            ListaStatisticaArticoli = new ListaStatisticaOrdinatoArticoloViewModel(this.agentiSelezionati, IsGestioneOrdinato,
                IsGestioneResiduo, IsAbilitatoTerzoAnno, false, this.FunctionId);
            ListaStatisticaArticoli.PropertyChanged += ListaStatisticaArticoli_PropertyChanged;
            //Inizializzazione filtro
            PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, false, isGestioneOrdinato,
                isGestioneResiduo, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels)
            };

            #endregion

            #region Intercettazione messaggi

            // The message name carries FunctionId, so only the screen instance with the same
            // function id reacts; another open instance with a different id ignores it. The
            // payload string is not used.
            MessagingCenter.Subscribe<String>(this, string.Format("LaunchNewPeriodoDatiMensili_{0}", FunctionId), (msg) =>
            {
                LaunchNewPeriodo();
            });

            #endregion
        }

        #endregion

        #region IFunctionStatisticaOrdinatoBaseViewModel

        /// <summary>
        /// Makes the agents tab the only active one, and does nothing if it is already active. The
        /// agents list is never reloaded here; it is loaded by LoadDatiFunzione and
        /// LaunchNewPeriodo.
        /// </summary>
        protected override void ShowTabAgenti()
        {
            if (!IsActiveTabAgenti)
            {
                IsActiveTabAgenti = true;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;

                // The link panel can be opened only when a row of the agents list is selected.
                IsActiveCollegamenti = ListaStatisticaAgenti.ItemSelezionato != null;
            }
        }

        /// <summary>
        /// Activates the clients tab and reloads the clients only when the agent selection differs
        /// from the one they were last loaded for.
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

                //Verifico se i riferimenti agenti è cambiato, allora ricarico la lista nel viewmodel
                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;
                // Example: if the clients were loaded for agent code A1 and the user now picks A2,
                // the codes differ and the list reloads. If the user returns to A1 after the
                // clients were loaded for A1, nothing is reloaded and the previous client
                // selection is kept.
                if (codiceInternoAgente != ListaStatisticaClienti.RiferimentoAgenteSelezionato ||
                    isSelectedAllAgenti != ListaStatisticaClienti.RiferimentoAllAgentiSelezionati)
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    // The await hands control back to the UI loop for 150 ms so the loading popup
                    // can appear before the load call runs on this same thread.
                    await Task.Delay(150);

                    ListaStatisticaClienti.LoadListaClienti(codiceInternoAgente, isSelectedAllAgenti, null, null,
                        false, null, null, null, null);
                    // Refreshes the clients tab header and the later tabs from whatever selection
                    // the reloaded list now reports.
                    SetRiferimentiClienteSelezionato();

                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        /// <summary>
        /// Activates the groupings tab, keeping the link panel disabled because grouping rows have
        /// no linked entity, and reloads when the agent or client references changed. Unlike the
        /// other tabs it shows no loading popup and does not yield.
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

                //Verifico se i riferimenti agenti è cambiato, allora ricarico la lista nel viewmodel
                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;
                //Verifico se i riferimenti clienti è cambiato, allora ricarico la lista nel viewmodel
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;
                // All four references (agent code, all-agents flag, client code, all-clients flag)
                // must match the ones stored by the grouped list, otherwise it reloads.
                if (codiceInternoAgente != ListaStatisticaRaggruppata.RiferimentoAgenteSelezionato
                        || codiceInternoCliente != ListaStatisticaRaggruppata.RiferimentoClienteSelezionato
                        || isSelectedAllClienti != ListaStatisticaRaggruppata.RiferimentoAllClientiSelezionati
                        || isSelectedAllAgenti != ListaStatisticaRaggruppata.RiferimentoAllAgentiSelezionati)
                {
                    ListaStatisticaRaggruppata.LoadListaArticoli(codiceInternoAgente, isSelectedAllAgenti,
                        codiceInternoCliente, isSelectedAllClienti);
                    SetRiferimentiRaggruppamentoSelezionato();
                }
            }
        }

        /// <summary>
        /// Activates the articles tab and reloads the articles when any of the eight upstream
        /// references has changed.
        /// </summary>
        protected override async void ShowTabArticoli()
        {
            if (!IsActiveTabArticoli)
            {
                IsActiveTabAgenti = false;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = true;

                IsActiveCollegamenti = ListaStatisticaArticoli.ItemSelezionato != null;

                //Verifico se i riferimenti agenti è cambiato, allora ricarico la lista nel viewmodel
                string codiceInternoAgente = ListaStatisticaAgenti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoAgente;
                bool isSelectedAllAgenti = ListaStatisticaAgenti.IsActiveSelectedAll;
                //Verifico se i riferimenti clienti è cambiato, allora ricarico la lista nel viewmodel
                string codiceInternoCliente = ListaStatisticaClienti.ItemSelezionato?.StatisticaOrdinato.CodiceInternoCliente;
                bool isSelectedAllClienti = ListaStatisticaClienti.IsActiveSelectedAll;
                //Verifico se i riferimenti raggruppamenti è cambiato, allora ricarico la lista nel viewmodel
                ListaStatisticaRaggruppata.GetRiferimentiDaGruppoSelezionato(out string codiceTipoTipologia,
                    out string codiceTipologia, out string codiceMarca, out string codiceStato);
                // A change in any single reference, such as a different brand with the same agent
                // and client, is enough to reload the whole article list.
                if (codiceInternoAgente != ListaStatisticaArticoli.RiferimentoAgenteSelezionato ||
                    isSelectedAllAgenti != ListaStatisticaArticoli.RiferimentoAllAgentiSelezionati ||
                    codiceInternoCliente != ListaStatisticaArticoli.RiferimentoClienteSelezionato ||
                    isSelectedAllClienti != ListaStatisticaArticoli.RiferimentoAllClientiSelezionati ||
                    codiceTipoTipologia != ListaStatisticaArticoli.RiferimentoTipoTipologiaSelezionato ||
                    codiceTipologia != ListaStatisticaArticoli.RiferimentoTipologiaSelezionata ||
                    codiceMarca != ListaStatisticaArticoli.RiferimentoMarcaSelezionata ||
                    codiceStato != ListaStatisticaArticoli.RiferimentoStatoSelezionato)
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(150);

                    ListaStatisticaArticoli.LoadListaArticoli(codiceInternoAgente, isSelectedAllAgenti,
                        codiceInternoCliente, isSelectedAllClienti,
                        codiceTipoTipologia, codiceTipologia, codiceMarca, codiceStato);
                    // Refreshes the articles tab header after the reload, because the selection
                    // may have been cleared.
                    SetRiferimentiArticoloSelezionato();

                    PopUpManager.ClosePopUpCaricamento();
                }
            }
        }

        #endregion

        #region LIST AGENTE

        /// <summary>
        /// Both a row selection and the select-all toggle change which agents feed the next levels,
        /// so both recompute the references. A change of the list's filter visibility only makes
        /// the view re-read IsVisibleSfontoFiltro.
        /// </summary>
        private void ListaStatisticaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiAgenteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged(() => IsVisibleSfontoFiltro);
            }
        }

        /// <summary>
        /// Rewrites the agents tab header and prepares the next tab for one of three states: one
        /// agent selected, all agents selected, or nothing selected. In every state the groupings
        /// and articles tabs are hidden, because their data depended on the previous agent choice.
        /// </summary>
        private void SetRiferimentiAgenteSelezionato()
        {
            if (ListaStatisticaAgenti.ItemSelezionato != null)
            {
                // Looks up the full agent record by its internal code; its code and description
                // fill the header, and the same record is passed to all three link panels.
                Agente agenteSelezionato = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL
                    .GetAgenteFromCodiceInterno(ListaStatisticaAgenti.ItemSelezionato.StatisticaOrdinato.CodiceInternoAgente);

                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Agente");
                TabAgenti_Label2 = agenteSelezionato.Codice;
                TabAgenti_Label3 = agenteSelezionato.Descrizione;
                TabAgenti_Style2 = "labelNera12(T)";
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = true;
                IsActiveCollegamenti = true;

                PannelloCollegamentiAgente.Agente = agenteSelezionato;
                PannelloCollegamentiCliente.Agente = agenteSelezionato;
                PannelloCollegamentiArticolo.Agente = agenteSelezionato;

                // The clients tab is shown with a red load prompt and an alert flag, inviting the
                // user to open it so that the clients load for the new agent.
                TabClienti_Label1 = String.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaClienti");
                TabClienti_Label3 = String.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }
            else if (ListaStatisticaAgenti.IsActiveSelectedAll)
            {
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.TuttiSelezionati");
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertTabAgenti = false;
                IsVisibleTabAgenti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiArticolo.Agente = null;

                TabClienti_Label1 = String.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaClienti");
                TabClienti_Label3 = String.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertTabClienti = true;
                IsVisibleTabClienti = true;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }
            else
            {
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.SelezionareAgente");
                TabAgenti_Style3 = "labelRossaPiccola";
                IsAlertTabAgenti = true;
                IsVisibleTabAgenti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                PannelloCollegamentiArticolo.Agente = null;

                IsAlertTabClienti = false;
                IsVisibleTabClienti = false;

                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = false;
            }
            // Notifies the view to re-read IsIconaResetSelezioneVisibile, since the selection it
            // reflects may have changed.
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion

        #region LIST CLIENTE

        /// <summary>
        /// Mirrors the agents handler for the clients list: row selection or select-all recomputes
        /// the client references.
        /// </summary>
        private void ListaStatisticaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentiClienteSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged(() => IsVisibleSfontoFiltro);
            }
        }

        /// <summary>
        /// Rewrites the clients tab header and chooses the next tab. When groupings are enabled the
        /// groupings tab is offered and articles are hidden; otherwise the articles tab is offered
        /// directly.
        /// </summary>
        private void SetRiferimentiClienteSelezionato()
        {
            if (ListaStatisticaClienti.ItemSelezionato != null)
            {
                // Loads the full client record from its internal code through GestioneSoggetto,
                // passing false as the last argument. The agent link panel is left unchanged; only
                // the client and article panels receive the client.
                Cliente clienteSelezionato = GestioneSoggetto
                    .GetClienteFromCodiceInterno(Login.BraneLio.Ambiente.ambienteCorrente, ListaStatisticaClienti.ItemSelezionato.StatisticaOrdinato.CodiceInternoCliente, false);
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Cliente");
                TabClienti_Label2 = clienteSelezionato.Codice;
                TabClienti_Label3 = clienteSelezionato.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = true;

                PannelloCollegamentiCliente.Cliente = clienteSelezionato;
                PannelloCollegamentiArticolo.Cliente = clienteSelezionato;

                if (IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    // Articles stay hidden until a grouping detail is chosen.
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else if (ListaStatisticaClienti.IsActiveSelectedAll)
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.TuttiSelezionati");
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertTabClienti = false;
                IsVisibleTabClienti = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiCliente.Cliente = null;
                PannelloCollegamentiArticolo.Cliente = null;

                if (IsGestioneRaggruppamenti)
                {
                    TabRaggruppamenti_Label1 = string.Empty;
                    TabRaggruppamenti_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaRaggruppamenti");
                    TabRaggruppamenti_Label3 = string.Empty;
                    TabRaggruppamenti_Style2 = "labelRossa15B(T)";
                    IsAlertTabRaggruppamenti = true;
                    IsVisibleTabRaggruppamenti = true;
                    IsVisibleTabArticoli = false;
                }
                else
                {
                    TabArticoli_Label1 = string.Empty;
                    TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaArticoli");
                    TabArticoli_Label3 = string.Empty;
                    TabArticoli_Style2 = "labelRossa15B(T)";
                    IsAlertTabArticoli = true;
                    IsVisibleTabArticoli = true;
                }
            }
            else
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Cliente");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.SelezionareCliente");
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
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion

        #region LIST RAGGRUPPATA

        /// <summary>
        /// The grouped list has no select-all or filter handling here: a row selection recomputes
        /// the references, and a change of grouping kind only replaces the description in the
        /// header's middle label.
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
        /// A selected grouping row enables the articles tab with a load prompt. Without one, the
        /// header asks for a detail and the articles tab is hidden. In both cases the link panel
        /// stays disabled.
        /// </summary>
        private void SetRiferimentiRaggruppamentoSelezionato()
        {
            if (ListaStatisticaRaggruppata.ItemSelezionato != null)
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                // DescrizionePerRottura of the chosen row becomes the third header label, beside
                // the grouping kind's description.
                TabRaggruppamenti_Label3 = ListaStatisticaRaggruppata.ItemSelezionato.StatisticaOrdinato.DescrizionePerRottura;
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelNera12(T)";
                IsAlertTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                TabArticoli_Label1 = string.Empty;
                TabArticoli_Label2 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.CaricaArticoli");
                TabArticoli_Label3 = string.Empty;
                TabArticoli_Style2 = "labelRossa15B(T)";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
            }
            else
            {
                TabRaggruppamenti_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Raggruppamenti");
                TabRaggruppamenti_Label2 = ListaStatisticaRaggruppata.RaggruppamentoSelezionato?.Descrizione;
                TabRaggruppamenti_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.SelezionareDettaglio");
                TabRaggruppamenti_Style2 = "labelNera12(T)";
                TabRaggruppamenti_Style3 = "labelRossaPiccola";
                IsAlertTabRaggruppamenti = true;
                IsVisibleTabRaggruppamenti = true;
                IsActiveCollegamenti = false;

                IsAlertTabArticoli = false;
                IsVisibleTabArticoli = false;
            }
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion

        #region LIST ARTICOLO

        private void ListaStatisticaArticoli_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentiArticoloSelezionato();
            }
            else if (e.PropertyName == "IsVisibileFiltro")
            {
                RaisePropertyChanged(() => IsVisibleSfontoFiltro);
            }
        }

        /// <summary>
        /// Rewrites the articles tab header. A selected row loads the article record, shows its
        /// code and description, and passes it to the article link panel; with no selection the
        /// header asks for an article and the panel is cleared.
        /// </summary>
        private void SetRiferimentiArticoloSelezionato()
        {
            if (ListaStatisticaArticoli.ItemSelezionato != null)
            {
                Articolo articoloSelezionato = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL
                    .GetArticoloFromCodiceInterno(ListaStatisticaArticoli.ItemSelezionato.StatisticaOrdinato.CodiceInternoArticolo);
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Articolo");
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
                TabArticoli_Label1 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.Articolo");
                TabArticoli_Label2 = string.Empty;
                TabArticoli_Label3 = TranslateHelper.GetLabel("FunctionStatisticaOrdinatoAgente.SelezionareArticolo");
                TabArticoli_Style3 = "labelRossaPiccola";
                IsAlertTabArticoli = true;
                IsVisibleTabArticoli = true;
                IsActiveCollegamenti = false;

                PannelloCollegamentiArticolo.Articolo = null;
            }
            RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
        }

        #endregion

        #region PannelloFiltro

        /// <summary>
        /// Search command of the filter panel: shows the loading popup, yields 150 ms so that it
        /// renders, runs the full reload, then closes the popup.
        /// </summary>
        private async void PannelloImpostazioni_Search()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            LoadDatiFunzione();

            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region LOAD DATI

        /// <summary>
        /// Full reload. The filter parameters are applied before any list is touched, and the
        /// client, grouping and article lists are emptied so that their next tab opening sees
        /// changed references and reloads. The agents tab is then activated, and the agents list is
        /// loaded and its header set.
        /// </summary>
        public void LoadDatiFunzione()
        {
            CloseAllPanels();

            //Imposto i parametri di filtro per la ricerca
            SetParametriFiltro();
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            //Carico dati lista agente
            //Visualizzo tab agenti
            ShowTabAgenti();
            ListaStatisticaAgenti.LoadListaAgenti(null, false, null, null, false, null, null, null, null);
            SetRiferimentiAgenteSelezionato();
        }

        #endregion

        #region Comandi

        /// <summary>
        /// Reacts to a period picked in the monthly data list by storing its year and month
        /// indices, then resetting the downstream lists and reloading the agents for that period,
        /// with the full-screen flag passed to the load. The reset and the tab switch happen before
        /// the popup opens; only the load itself is shown as loading.
        /// </summary>
        private async void LaunchNewPeriodo()
        {
            SetPeriodoSelezionato(ListaDatiMensili.IndiceAnnoSelezionato, ListaDatiMensili.IndiceMeseSelezionato);
            ListaStatisticaClienti.ResetDatiCaricati();
            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();
            ShowTabAgenti();
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            ListaStatisticaAgenti.LoadListaAgentiPerPeriodo(IsGestioneFullScreen);
            SetRiferimentiAgenteSelezionato();

            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        /// <summary>
        /// Toggles full-screen mode and copies the new flag to the agents, clients and articles
        /// lists. When leaving full screen with groupings enabled, the groupings toggle is switched
        /// off; the period label is rebuilt last.
        /// </summary>
        protected override void ContentToFullScreen()
        {
            IsGestioneFullScreen = !IsGestioneFullScreen;

            ListaStatisticaAgenti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaClienti.IsGestioneFullScreen = IsGestioneFullScreen;
            ListaStatisticaArticoli.IsGestioneFullScreen = IsGestioneFullScreen;
            if (!IsGestioneFullScreen && IsGestioneRaggruppamenti)
            {
                IsToggledRaggruppamenti = false;
            }

            SetLabelPeriodoSelezionato();
        }

        /// <summary>
        /// Toggles the groupings level. Whichever way it goes, the grouping and article data are
        /// reset, because the articles depend on whether a grouping filter applies.
        /// </summary>
        protected override void SetRaggruppamenti()
        {
            IsGestioneRaggruppamenti = !IsGestioneRaggruppamenti;

            ListaStatisticaRaggruppata.ResetDatiCaricati();
            ListaStatisticaArticoli.ResetDatiCaricati();

            if (IsGestioneRaggruppamenti)
            {
                // The active flag is cleared first because ShowTabRaggruppamenti returns early
                // when its tab is already active; without this line the tab would not be
                // re-evaluated.
                IsActiveTabRaggruppamenti = false;
                IsVisibleTabRaggruppamenti = true;
                IsVisibleTabArticoli = false;
                ShowTabRaggruppamenti();
            }
            else
            {
                // Clearing the flag lets the guard in ShowTabArticoli pass, and because the
                // article list was just reset it reloads with the popup.
                IsActiveTabArticoli = false;
                IsVisibleTabRaggruppamenti = false;
                IsVisibleTabArticoli = true;
                ShowTabArticoli();
            }
        }
    }
}
