/*
 * Backs a popup about one order line's article. It shows the article's description and
 * availability light, plus two tabs: one lists stock balances per point of sale, the other lists
 * incoming supplier order lines. The constructor decides which tabs exist and which one is active,
 * loads all three data sets at once, then binds the commands. The balances can be refreshed
 * through an asynchronous synchronisation that writes the new values back to the order line,
 * refreshes the calling cells and reloads the list. Both lists use one sort scheme, a signed
 * column number plus a direction flag, and outcomes are shown in an in-popup message panel.
 */
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.PopUpMvvm.ArrivoMerce
{
    public class ArrivoMercePopUpViewModel : PopUpBaseViewModel
    {
        #region InfoArticolo

        /// <summary>
        /// Order-line cell that opened the popup; it may be null, and is only touched through
        /// null-conditional calls after a successful balance refresh.
        /// </summary>
        private readonly RigaOrdineViewModelBase _cellaGrafica;
        /// <summary>
        /// Variant summary cell, refreshed together with the order-line cell after a balance sync;
        /// it may also be null.
        /// </summary>
        private readonly CellVariantiViewModel _cellaGraficaVarianti;

        public Command ShowImageArticoloCommand { get; private set; }

        public RigaOrdine RigaOrdine { get; private set; }

        public string DescrizioneArticolo { get; private set; }

        public bool IsArticoloFiglioVarianti { get; private set; }

        private string _immagineDisponibilita;
        public string ImmagineDisponibilita
        {
            get { return _immagineDisponibilita; }
            set { Set(ref _immagineDisponibilita, value); }
        }

        private bool _isSemaforoDisponibilitaVisible;
        public bool IsSemaforoDisponibilitaVisible
        {
            get { return _isSemaforoDisponibilitaVisible; }
            set { Set(ref _isSemaforoDisponibilitaVisible, value); }
        }

        private bool _isDisponibilitaVisible;
        public bool IsDisponibilitaVisible
        {
            get { return _isDisponibilitaVisible; }
            set { Set(ref _isDisponibilitaVisible, value); }
        }

        /// <summary>
        /// RigaOrdine is assigned first because the tab flags computed below read it through
        /// IsEnabledTabDisponibilita and IsEnabledTabArrivoMerce. Width and height default to 600
        /// by 500 when the caller omits them.
        /// </summary>
        public ArrivoMercePopUpViewModel(RigaOrdine rigaOrdine, bool isDefaultTabSaldi, RigaOrdineViewModelBase cellaGrafica, CellVariantiViewModel cellaGraficaVarianti, int width = 600, int height = 500)
        {
            RigaOrdine = rigaOrdine;

            _cellaGrafica = cellaGrafica;
            _cellaGraficaVarianti = cellaGraficaVarianti;

            HeightRequest = height;
            WidthRequest = width;

            IsArticoloFiglioVarianti = RigaOrdine.art.IsArticoloFiglioVarianti();

            #region Inizializzazioni

            // When both tabs are enabled, isDefaultTabSaldi picks the active one; otherwise each
            // tab is active exactly when it is enabled. For example, both enabled with
            // isDefaultTabSaldi false gives availability inactive and incoming goods active; only
            // availability enabled gives true and false; neither enabled gives both false and
            // hides the tab bar.
            IsVisibleTabsBar = IsEnabledTabDisponibilita || IsEnabledTabArrivoMerce;
            IsActiveTabDisponibilita = IsEnabledTabDisponibilita && IsEnabledTabArrivoMerce ? isDefaultTabSaldi : IsEnabledTabDisponibilita;
            IsActiveTabArrivoMerce = IsEnabledTabDisponibilita && IsEnabledTabArrivoMerce ? !isDefaultTabSaldi : IsEnabledTabArrivoMerce;

            // All three loads run synchronously here, so the popup opens with both lists already
            // filled, even for a tab that is not shown.
            LoadInfoArticolo();
            LoadListaDocumenti();
            LoadListaSaldi();

            #endregion

            #region Comandi 

            // Commands are created after the data loads; the sort handlers below read the already
            // filled collections.
            ShowImageArticoloCommand = new Command(() => PopUpManager.OpenFileMultimedialePopUp(RigaOrdine.art));
            ShowTabDisponibilitaCommand = new Command(ShowTabDisponibilita);
            ShowTabArrivoMerceCommand = new Command(ShowTabArrivoMerce);

            ////Order Commands ArrivoMerce
            OrderByDataArrivoCommand = new Command(OrderByDataArrivo);
            // The incoming-goods columns are numbered 1 to 5 in the order these commands appear,
            // matching the ids passed to SetNewOrderType.
            OrderByDocumentoCommand = new Command(OrderByDocumento);
            OrderByNumeroRigaCommand = new Command(OrderByNumeroRiga);
            OrderByUnitaMisuraCommand = new Command(OrderByUnitaMisura);
            OrderByQuantitaCommand = new Command(OrderByQuantita);


            //Order Commands Disponibilita
            OrderByPuntoVenditaCommand = new Command(OrderByPuntoVendita);
            // The availability columns are numbered 1 to 3, matching the ids passed to
            // SetNewOrderTypeDisponibilita.
            OrderByLottoCommand = new Command(OrderByLotto);
            OrderByDisponibilitaCommand = new Command(OrderByDisponibilita);
            


            // Starts the online balance refresh; its handler runs as async void, so the command
            // returns before the sync ends.
            AggiornaDisponibilitaCommand = new Command(CallServiceAggiornamentoDisponibilita);

            //Messaggio interno alla popup
            CloseMessageCommand = new Command(() => PopUpManager.ClosePopUp());
            // Confirm only hides the in-popup message, while the close command above closes the
            // whole popup.
            ConfirmMessageCommand = new Command(CloseInternalMessage);

            #endregion
        }

        private void LoadInfoArticolo()
        {
            // Each extended property is a pair: Valore1 is compared against keys below and Valore2
            // supplies the displayed text.
            List<CoppiaStringhe> infoCollection = GestioneProprietaEstese.GetListProprietaEsteseArticolo(Ambiente.ambienteCorrente, RigaOrdine.art);

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese)
            {
                // With extended properties enabled, only the title and short description entries
                // are kept. The lazy pattern strips every tag separately, so "<b>Red</b> shirt"
                // becomes "Red shirt". The kept values are joined with newlines, and an empty
                // match gives an empty description.
                DescrizioneArticolo = string.Join("\n", infoCollection.Where(i => i.Valore1 == "title_frontend" || i.Valore1 == "short_description").Select(i => Regex.Replace(i.Valore2, "<.*?>", string.Empty)));
            }
            else
            {
                // Without extended properties, every entry's value is shown, tags stripped the
                // same way.
                DescrizioneArticolo = string.Join("\n", infoCollection.Select(i => Regex.Replace(i.Valore2, "<.*?>", string.Empty)));
            }

            // These three values are also recomputed after a balance refresh that changes the
            // availability, so the header stays in step with the list.
            ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
            IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
            IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, RigaOrdine);
        }

        #endregion
        
        #region Tabs

        public Command ShowTabDisponibilitaCommand { get; private set; }

        public Command ShowTabArrivoMerceCommand { get; private set; }

        /// <summary>
        /// Set once in the constructor without change notification, so later changes to the
        /// parameters do not show or hide the bar.
        /// </summary>
        public bool IsVisibleTabsBar { get; private set; }
        
        private bool _isActiveTabDisponibilita;
        public bool IsActiveTabDisponibilita
        {
            get { return _isActiveTabDisponibilita; }
            // Raises a second notification because IsEnabledAggiornamentoDisponibilita is derived
            // from this flag; the refresh button's state would go stale without it.
            set
            {
                _isActiveTabDisponibilita = value;

                RaisePropertyChanged("IsActiveTabDisponibilita");
                RaisePropertyChanged("IsEnabledAggiornamentoDisponibilita");
            }
        }

        private bool _isActiveTabArrivoMerce;
        public bool IsActiveTabArrivoMerce
        {
            get { return _isActiveTabArrivoMerce; }
            set { Set(ref _isActiveTabArrivoMerce, value); }
        }


        /// <summary>
        /// Evaluated on every read from the current environment and order line, so it reflects
        /// parameters at read time.
        /// </summary>
        public bool IsEnabledTabDisponibilita
        {
            get { return GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, RigaOrdine); }
        }

        public bool IsEnabledTabArrivoMerce
        {
            // Incoming goods require the environment switch, and the tab is refused for articles
            // flagged as on reservation.
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoArrivoMerce && !RigaOrdine.art.IsSuPrenotazione; }
        }

        /// <summary>
        /// The two tab flags are kept mutually exclusive; calling this while the tab is already
        /// active changes nothing and raises no notifications.
        /// </summary>
        public void ShowTabDisponibilita()
        {
            if (IsActiveTabDisponibilita == false)
            {
                IsActiveTabDisponibilita = true;
                IsActiveTabArrivoMerce = false;
            }
        }

        public void ShowTabArrivoMerce()
        {
            if (IsActiveTabArrivoMerce == false)
            {
                IsActiveTabDisponibilita = false;
                IsActiveTabArrivoMerce = true;
            }
        }

        #endregion

        #region TabDisponibilita
        
        public Command AggiornaDisponibilitaCommand { get; private set; }
        
        private StatePanel _statoPannelloDisponibilita;
        public StatePanel StatoPannelloDisponibilita
        {
            get { return _statoPannelloDisponibilita; }
            set { Set(ref _statoPannelloDisponibilita, value); }
        }

        /// <summary>
        /// Filled by appending; any reload must clear it first, as the refresh path does, or rows
        /// would be duplicated.
        /// </summary>
        public ObservableCollection<CellDisponibilitaViewModel> ListaDisponibilita { get; set; } = new ObservableCollection<CellDisponibilitaViewModel>();

        private decimal _totaleDisponibilita;
        public decimal TotaleDisponibilita
        {
            get { return _totaleDisponibilita; }
            set { Set(ref _totaleDisponibilita, value); }
        }

        /// <summary>
        /// The refresh is offered only when the environment allows it and the availability tab is
        /// the one showing.
        /// </summary>
        public bool IsEnabledAggiornamentoDisponibilita
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi && IsActiveTabDisponibilita; }
        }

        #region Load

        /// <summary>
        /// Fetches balances per point of sale, sorted ascending by point-of-sale code, which
        /// matches the initial sort state of column 1 ascending. Each row gets the article's
        /// decimal places and the lot-visibility flag.
        /// </summary>
        private void LoadListaSaldi()
        {
            StatoPannelloDisponibilita = StatePanel.Caricamento;

            GestioneArticolo.GetDisponibilitaXPuntiVendita(Ambiente.ambienteCorrente, RigaOrdine.art)
                .OrderBy(i => i.CodicePuntoVendita).ToList()
                .ForEach(i => ListaDisponibilita.Add(new CellDisponibilitaViewModel(i, RigaOrdine.art.NrDecimaliXUM, IsVisibleLotto)));

            // Total of all shown balances; an empty list gives 0 and the panel state
            // NessunElemento.
            TotaleDisponibilita = ListaDisponibilita.Sum(i => i.Saldo.ValoreDisponibilita);

            StatoPannelloDisponibilita = ListaDisponibilita.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion
        
        #region CallServiceAggiornamentoDisponibilita

        /// <summary>
        /// The availability is captured before the sync so the completion handler can tell whether
        /// anything changed. Without connectivity, only an in-popup error message is shown.
        /// </summary>
        async void CallServiceAggiornamentoDisponibilita()
        {
            decimal oldDisponibilita = RigaOrdine.Disponibilita;

            if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                PopUpManager.OpenPopUpCaricamento("");
                // The 150 ms await hands control back to the UI loop after the loading popup is
                // opened and before the synchronisation starts.
                await Task.Delay(150);

                SincronizzazioneSaldiArticolo ss = new SincronizzazioneSaldiArticolo(Ambiente.ambienteCorrente);

                // Both handlers are attached before Sincronizza is called, so neither outcome can
                // be raised without a listener.
                ss.eventoErrore += new SincronizzazioneSaldiArticolo.EventoErrore((stato, messaggio) =>
                {
                    // The alert's confirm button is labelled as support and sends the error text
                    // by e-mail; its close button only dismisses the alert.
                    AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore:\n" + messaggio, "Chiudi", "Supporto", 400, 400);
                    PopUpManager.OpenPopUp(alertPopUp);

                    alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertPopUp.ConfirmCommand = new Command(delegate ()
                    {
                        PopUpManager.ClosePopUp();

                        // The mail subject joins the company's business name, its company code and
                        // a fixed label, all taken from the current user's company.
                        string ragioneSociale = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione saldi articolo";
                        Ambiente.ambienteCorrente.Platform.SendEmail(null, "", ragioneSociale, messaggio, new string[] { "support@helpdesk.example" }, null, null, null);
                    });

                    // The loading popup is closed on the error path too, so it never stays open
                    // after a failure.
                    PopUpManager.ClosePopUpCaricamento();
                });

                ss.eventoTerminato += new SincronizzazioneSaldiArticolo.EventoTerminato((List<Saldo> saldiArticoloCollection) =>
                {
                    // Switching to the availability tab first makes the updated balances visible
                    // and enables the refresh button.
                    PopUpManager.ClosePopUpCaricamento();

                    ShowTabDisponibilita();

                    // Persists the new balances into the order line; the comparison below reads
                    // RigaOrdine.Disponibilita after this call.
                    GestioneDocumento.RefreshDatiDaListaSaldi(Ambiente.ambienteCorrente, RigaOrdine, saldiArticoloCollection); //Salvataggio modifiche

                    _cellaGrafica?.LoadInfoDisponibilitaArticolo(); //Aggiorna dati nella cella ordine lista
                    _cellaGraficaVarianti?.LoadInfoDisponibilitaArticolo(); //Aggiorna dati nel riepilogo variante

                    // Equal values only produce an "unchanged" message and leave the list as it
                    // was. Different values refresh the header indicators and rebuild the list
                    // from the stored balances.
                    if (oldDisponibilita != RigaOrdine.Disponibilita)
                    {
                        string content = $"Disponibilità aggiornata per l'articolo \"{RigaOrdine.art.Codice}\"\n\nda {oldDisponibilita} {RigaOrdine.art.UM}\n\na {RigaOrdine.Disponibilita} {RigaOrdine.art.UM}";
                        OpenInternalMessage("Aggiornamento Disponibilità", content, string.Empty, "Ok");

                        //Update dati qui
                        ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
                        // Recomputed here so the header matches the refreshed order line.
                        IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
                        IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, RigaOrdine);

                        // Cleared before reloading because LoadListaSaldi only appends.
                        ListaDisponibilita.Clear();
                        LoadListaSaldi();
                    }
                    else
                    {
                        OpenInternalMessage("Aggiornamento Disponibilità", $"Disponibilità invariata per l'articolo \"{RigaOrdine.art.Codice}\"", string.Empty, "Ok");
                    }
                });

                ss.Sincronizza(RigaOrdine.art);
            }
            else
            {
                string content = "Per questa funzionalità occorre la connessione alla rete.\nIn questo momento non risulta disponibile una connessione.";
                OpenInternalMessage("Errore di connessione!", content, string.Empty, "OK");
            }
        }      
        
        #endregion

        #region Ordinamento

        /// <summary>
        /// Signed sort state: the absolute value is the last sorted column (1 point of sale, 2 lot,
        /// 3 availability) and a negative sign means descending. It starts at 1 ascending, matching
        /// the order used by LoadListaSaldi.
        /// </summary>
        private int _tipoOrdinamentoDisponibilita = 1;

        public int TipoOrdinamentoDisponibilita
        {
            get { return _tipoOrdinamentoDisponibilita; }
            set
            {
                _tipoOrdinamentoDisponibilita = value;
                RaisePropertyChanged("TipoOrdinamentoDisponibilita");
            }
        }

        /// <summary>
        /// Direction used by the next sort; it is flipped only when the same column is chosen
        /// again.
        /// </summary>
        private bool _isOrdinamentoCrescenteDisponibilita = true;


        public bool IsOrdinamentoCrescenteDisponibilita
        {
            get { return _isOrdinamentoCrescenteDisponibilita; }
            set
            {
                _isOrdinamentoCrescenteDisponibilita = value;
                RaisePropertyChanged("IsOrdinamentoCrescenteDisponibilita");
            }
        }
        
        public Command OrderByPuntoVenditaCommand { get; private set; }

        public Command OrderByLottoCommand { get; private set; }

        public Command OrderByDisponibilitaCommand { get; private set; }

        private void OrderByPuntoVendita()
        {
            SetNewOrderTypeDisponibilita(1);
            // The direction is read after SetNewOrderTypeDisponibilita has run, so it reflects
            // this click. The sorted list is built with ToList before the collection is cleared.
            OrderListaByParametroDisponibilita(IsOrdinamentoCrescenteDisponibilita ? ListaDisponibilita.OrderBy(i => i.Saldo.CodicePuntoVendita).ToList() : ListaDisponibilita.OrderByDescending(i => i.Saldo.CodicePuntoVendita).ToList());
        }

        private void OrderByLotto()
        {
            SetNewOrderTypeDisponibilita(2);
            // Sorts by the lot code inside each balance.
            OrderListaByParametroDisponibilita(IsOrdinamentoCrescenteDisponibilita ? ListaDisponibilita.OrderBy(i => i.Saldo.LottoSaldo.CodiceLotto).ToList() : ListaDisponibilita.OrderByDescending(i => i.Saldo.LottoSaldo.CodiceLotto).ToList());
        }

        private void OrderByDisponibilita()
        {
            SetNewOrderTypeDisponibilita(3);
            // Numeric sort on the availability value itself.
            OrderListaByParametroDisponibilita(IsOrdinamentoCrescenteDisponibilita ? ListaDisponibilita.OrderBy(i => i.Saldo.ValoreDisponibilita).ToList() : ListaDisponibilita.OrderByDescending(i => i.Saldo.ValoreDisponibilita).ToList());
        }

        //bool return tiene conto del segno ovvero se è il primo ordinamento o un ordinamento per esclusione (ovvero l'inverso del precedente)
        private bool SetNewOrderTypeDisponibilita(int idOrdinamento)
        {
            // Trace starting from 1 ascending: clicking column 3 gives 3 and keeps ascending;
            // clicking 3 again gives -3 and descending; then clicking 1 gives -1, because a new
            // column keeps the current direction.
            bool isNewOrdinamentoColonna;


            if (Math.Abs(TipoOrdinamentoDisponibilita) == idOrdinamento)
            {
                TipoOrdinamentoDisponibilita *= -1;
                IsOrdinamentoCrescenteDisponibilita = !IsOrdinamentoCrescenteDisponibilita;
                isNewOrdinamentoColonna = false;
            }
            else
            {
                TipoOrdinamentoDisponibilita = IsOrdinamentoCrescenteDisponibilita ? idOrdinamento : -idOrdinamento;
                isNewOrdinamentoColonna = true;
            }

            return isNewOrdinamentoColonna;
        }

        /// <summary>
        /// The list passed in must already be a separate, materialised copy, since the observable
        /// collection is cleared first. The state goes to Caricamento and waits 150 ms before the
        /// rows are re-added. Runs as async void, so callers do not wait for it.
        /// </summary>
        private async void OrderListaByParametroDisponibilita(List<CellDisponibilitaViewModel> supportoOrdinamento)
        {
            ListaDisponibilita.Clear();
            StatoPannelloDisponibilita = StatePanel.Caricamento;
            await Task.Delay(150);

            supportoOrdinamento.ForEach(i => ListaDisponibilita.Add(i));
            // An empty result shows the NessunElemento state instead of an empty grid.
            StatoPannelloDisponibilita = ListaDisponibilita.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #endregion
        
        #region TabArrivoMerce 

        private StatePanel _statoPannelloArrivoMerce;
        public StatePanel StatoPannelloArrivoMerce
        {
            get { return _statoPannelloArrivoMerce; }
            set { Set(ref _statoPannelloArrivoMerce, value); }
        }

        public ObservableCollection<CellArrivoMerceViewModel> ListaArticoliInArrivo { get; set; } = new ObservableCollection<CellArrivoMerceViewModel>();

        /// <summary>
        /// Computed once by LoadListaDocumenti, without change notification.
        /// </summary>
        public decimal TotaleArrivoMerce { get; private set; }

        /// <summary>
        /// This and the following visibility flags are read from environment parameters on each
        /// access and passed to every row when it is built.
        /// </summary>
        public bool IsVisibleDocumento
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsVisibileNumeroDocumentoDettaglioOrdiniInArrivo; }
        }

        public bool IsVisibleNumeroRigaDocumento
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsVisibileNumeroRigaPopUpArticoliInArrivo; }
        }

        public bool IsVisibleUnitaDiMisura
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsVisibileUnitaDiMisuraPopUpArticoliInArrivo; }
        }

        public bool IsVisibleQuantitaTotale
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsVisualizzaDettaglioOrdiniDiArrivo; }
        }

        public bool IsVisibleLotto
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisulizzazioneLottiArticolo; }
        }

        #region Load

        /// <summary>
        /// Loads the supplier order lines for the article's internal code, sorted by delivery date,
        /// and builds one row each. The rows carry the column-visibility flags.
        /// </summary>
        private void LoadListaDocumenti()
        {
            StatoPannelloArrivoMerce = StatePanel.Caricamento;

            List<RigaOrdineFornitoreXarticolo> documentiInOrdine = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(RigaOrdine.art.CodiceInterno)
                                                                                                         .OrderBy(x => x.DataConsegna).ToList();

            //Parametro per alcuni clienti (visualizza solo il primo elemento dell'ArrivoMerce)
            if (Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSoloPrimaConsegnaPopUpArrivoMerce)
            {
                // Take(1) keeps only the earliest delivery after the sort above; an empty result
                // stays empty.
                documentiInOrdine = documentiInOrdine.Take(1).ToList();
            }

            documentiInOrdine.ForEach(i => ListaArticoliInArrivo.Add(new CellArrivoMerceViewModel(i, RigaOrdine.art.NrDecimaliXUM, IsVisibleDocumento, IsVisibleNumeroRigaDocumento, IsVisibleUnitaDiMisura, IsVisibleQuantitaTotale)));
            // The total adds up only the rows kept, so with the single-delivery option it equals
            // that delivery's quantity.
            TotaleArrivoMerce = ListaArticoliInArrivo.Sum(i => i.RigaOrdineFornitoreXarticolo.Quantita);
            StatoPannelloArrivoMerce = ListaArticoliInArrivo.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// Same signed scheme as the availability tab, with columns 1 to 5: confirmed delivery
        /// date, document, line number, unit of measure and quantity. It starts at 1 ascending, so
        /// the first click on column 1 switches to descending.
        /// </summary>
        private int _tipoOrdinamentoArrivoMerce = 1;

        public int TipoOrdinamentoArrivoMerce
        {
            get { return _tipoOrdinamentoArrivoMerce; }
            set
            {
                _tipoOrdinamentoArrivoMerce = value;
                RaisePropertyChanged("TipoOrdinamentoArrivoMerce");
            }
        }

        private bool _isOrdinamentoCrescenteArrivoMerce = true;


        public bool IsOrdinamentoCrescenteArrivoMerce
        {
            get { return _isOrdinamentoCrescenteArrivoMerce; }
            set
            {
                _isOrdinamentoCrescenteArrivoMerce = value;
                RaisePropertyChanged("IsOrdinamentoCrescenteArrivoMerce");
            }
        }

        public Command OrderByDataArrivoCommand { get; private set; }

        public Command OrderByDocumentoCommand { get; private set; }

        public Command OrderByNumeroRigaCommand { get; private set; }

        public Command OrderByUnitaMisuraCommand { get; private set; }

        public Command OrderByQuantitaCommand { get; private set; }

        private void OrderByDataArrivo()
        {
            SetNewOrderType(1);
            // Sorts by the confirmed delivery date, while the initial load sorts by DataConsegna.
            OrderListaByParametro(IsOrdinamentoCrescenteArrivoMerce ? ListaArticoliInArrivo.OrderBy(i => i.RigaOrdineFornitoreXarticolo.DataConsegnaConfermata).ToList() : ListaArticoliInArrivo.OrderByDescending(i => i.RigaOrdineFornitoreXarticolo.DataConsegnaConfermata).ToList());
        }

        private void OrderByDocumento()
        {
            SetNewOrderType(2);
            // Sorts by the row's document reference text.
            OrderListaByParametro(IsOrdinamentoCrescenteArrivoMerce ? ListaArticoliInArrivo.OrderBy(i => i.RiferimentoDocumento).ToList() : ListaArticoliInArrivo.OrderByDescending(i => i.RiferimentoDocumento).ToList());
        }

        private void OrderByNumeroRiga()
        {
            SetNewOrderType(3);
            // Sorts by the line number inside the supplier line key.
            OrderListaByParametro(IsOrdinamentoCrescenteArrivoMerce ? ListaArticoliInArrivo.OrderBy(i => i.RigaOrdineFornitoreXarticolo.PkRiga.NumeroRiga).ToList() : ListaArticoliInArrivo.OrderByDescending(i => i.RigaOrdineFornitoreXarticolo.PkRiga.NumeroRiga).ToList());
        }

        private void OrderByUnitaMisura()
        {
            SetNewOrderType(4);
            // Ordinal comparison is not forced; the default string comparer decides the order of
            // units.
            OrderListaByParametro(IsOrdinamentoCrescenteArrivoMerce ? ListaArticoliInArrivo.OrderBy(i => i.RigaOrdineFornitoreXarticolo.UM).ToList() : ListaArticoliInArrivo.OrderByDescending(i => i.RigaOrdineFornitoreXarticolo.UM).ToList());
        }

        private void OrderByQuantita()
        {
            SetNewOrderType(5);
            // Quantity sort; the quantity values are the same ones that TotaleArrivoMerce adds up.
            OrderListaByParametro(IsOrdinamentoCrescenteArrivoMerce ? ListaArticoliInArrivo.OrderBy(i => i.RigaOrdineFornitoreXarticolo.Quantita).ToList() : ListaArticoliInArrivo.OrderByDescending(i => i.RigaOrdineFornitoreXarticolo.Quantita).ToList());
        }

        //bool return tiene conto del segno ovvero se è il primo ordinamento o un ordinamento per esclusione (ovvero l'inverso del precedente)
        private bool SetNewOrderType(int idOrdinamento)
        {
            // Same toggling rule as SetNewOrderTypeDisponibilita, applied to the incoming-goods
            // sort state and direction.
            bool isNewOrdinamentoColonna;


            if (Math.Abs(TipoOrdinamentoArrivoMerce) == idOrdinamento)
            {
                TipoOrdinamentoArrivoMerce *= -1;
                IsOrdinamentoCrescenteArrivoMerce = !IsOrdinamentoCrescenteArrivoMerce;
                isNewOrdinamentoColonna = false;
            }
            else
            {
                TipoOrdinamentoArrivoMerce = IsOrdinamentoCrescenteArrivoMerce ? idOrdinamento : -idOrdinamento;
                isNewOrdinamentoColonna = true;
            }

            return isNewOrdinamentoColonna;
        }

        /// <summary>
        /// The argument is a materialised copy taken before the clear, and the rows are restored
        /// after a 150 ms pause in the loading state.
        /// </summary>
        private async void OrderListaByParametro(List<CellArrivoMerceViewModel> supportoOrdinamento)
        {
            ListaArticoliInArrivo.Clear();
            StatoPannelloArrivoMerce = StatePanel.Caricamento;
            await Task.Delay(150);

            supportoOrdinamento.ForEach(i => ListaArticoliInArrivo.Add(i));

            StatoPannelloArrivoMerce = ListaArticoliInArrivo.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #endregion  

        #region Messaggio Interno

        public Command CloseMessageCommand { get; private set; }

        public Command ConfirmMessageCommand { get; private set; }


        private bool _isVisibleInternalMessage;
        public bool IsVisibleInternalMessage
        {
            get { return _isVisibleInternalMessage; }
            set { Set(ref _isVisibleInternalMessage, value); }
        }

        private string _labelMessage_Title;
        public string LabelMessage_Title
        {
            get { return _labelMessage_Title; }
            set { Set(ref _labelMessage_Title, value); }
        }

        private string _labelMessage_Content;
        public string LabelMessage_Content
        {
            get { return _labelMessage_Content; }
            set { Set(ref _labelMessage_Content, value); }
        }

        private string _labelMessage_Confirm;
        public string LabelMessage_Confirm
        {
            get { return _labelMessage_Confirm; }
            set { Set(ref _labelMessage_Confirm, value); }
        }

        private string _labelMessage_Close;
        public string LabelMessage_Close
        {
            get { return _labelMessage_Close; }
            set { Set(ref _labelMessage_Close, value); }
        }

        /// <summary>
        /// Shows the in-popup message panel. Every caller here passes an empty close label, so only
        /// the confirm button has text.
        /// </summary>
        public void OpenInternalMessage(string labelTitle, string labelContent, string labelClose, string labelConfirm)
        {
            LabelMessage_Title = labelTitle;
            LabelMessage_Content = labelContent;
            LabelMessage_Close = labelClose;
            LabelMessage_Confirm = labelConfirm;

            IsVisibleInternalMessage = true;
        }

        /// <summary>
        /// Empties all labels before hiding the panel, so a later message never shows stale text.
        /// </summary>
        public void CloseInternalMessage()
        {
            LabelMessage_Title = string.Empty;
            LabelMessage_Content = string.Empty;
            LabelMessage_Close = string.Empty;
            LabelMessage_Confirm = string.Empty;

            IsVisibleInternalMessage = false;
        }

        #endregion  
    }
}
