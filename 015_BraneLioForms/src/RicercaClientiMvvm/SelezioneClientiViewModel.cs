/*
 * Backs a customer search screen: it filters cached customers by a text filter or by the fields of
 * an extended search message, sorts them by description and shows them as ClienteCellViewModel
 * cells, with rows added in pages everywhere except iOS. The full sorted result is kept in
 * _resultItems, and ListaClienti, the paging counters and ResultCount are all derived from it.
 * Selecting a customer loads the full Cliente for the links panel. From a chosen customer,
 * ControlloClienteInSofferenza starts a chain: exposure check, then shipping address, then address
 * block check, then document reason. Each step may stop on a popup and resume from its confirm
 * command, and the chain ends by raising ChiusuraFunzione with a new order view model. Child
 * panels and the view talk to this class through MessagingCenter messages whose names end in
 * FunctionId.
 */
using BraneLio.Forms;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.RicercaClientiMvvm.SelezioneTipoRicercaClienti;
using BraneLio.Forms.RicercaClientiMvvm.SelezioneTipoRicercaClienti.RicercaClientiEstesa;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.RicercaClientiMvvm
{
    public class SelezioneClientiViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Appended to every MessagingCenter message name this class sends or subscribes to, and
        /// passed to its child view models, so each open instance only exchanges messages with its
        /// own view and panels.
        /// </summary>
        public readonly Guid FunctionId;

        #region Fields


        /// <summary>
        /// The list bound to the view. On non-iOS platforms pages are appended to this same
        /// instance, while on iOS a search replaces it with a fully built collection through
        /// ListaClienti.
        /// </summary>
        ObservableCollection<ClienteCellViewModel> _listaClienti = new ObservableCollection<ClienteCellViewModel>();
        ClienteCellViewModel _selectedItem;
        /// <summary>
        /// Read once from the agent cache in the constructor. When null, searches and cell building
        /// apply no agent filter; otherwise only addresses whose CodiceInternoAgente matches one of
        /// these agents are taken into account.
        /// </summary>
        readonly List<Login.BraneLio.Entity.Agente> _agentiSelezionati;
        string _filtro;
        private bool _isBusy;
        /// <summary>
        /// The panel starts in the parameter-entry state and returns to it whenever a search finds
        /// nothing or the results are reset.
        /// </summary>
        StatePanel _statoPannello = StatePanel.InserisciParametri;

        #region Custom Pagination

        /// <summary>
        /// Rows added per page on non-iOS platforms; NextPage and the first load of both searches
        /// use it.
        /// </summary>
        readonly int _pageSize = 15;
        /// <summary>
        /// Zero-based index of the last page already appended. Both searches reset it to 0, and
        /// NextPage increments it.
        /// </summary>
        int _page = 0;
        /// <summary>
        /// The whole sorted result of the last search, or null after a reset. It is a deferred
        /// OrderBy query, so ResultCount and each NextPage Skip/Take enumerate and sort its source
        /// again.
        /// </summary>
        IOrderedEnumerable<Login.BraneLio.Entity.ClienteRidotto> _resultItems;

        #endregion

        #region Ricerca Estesa

        bool _isRicercaEstesa = false;

        #endregion

        #endregion

        /// <summary>
        /// Raised once the order view model has been built; the sender is the CurrentModelMessage
        /// wrapping it and the event args are null.
        /// </summary>
        public event EventHandler<EventArgs> ChiusuraFunzione;
        /// <summary>
        /// Raised from the destinations popup; the sender is the selected address Codice string and
        /// the event args are null.
        /// </summary>
        public event EventHandler<EventArgs> CreazioneDocumentoDaIndirizzo;


        public SelezioneClientiViewModel(bool isOrdineDiReso, Guid functionId)
        {
            FunctionId = functionId;
            IsOrdineDiReso = isOrdineDiReso;

            // A null agent list here disables agent filtering for the lifetime of this instance,
            // because the field is readonly.
            _agentiSelezionati = Login.BraneLio.BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Login.BraneLio.Ambiente.ambienteCorrente);

            SelezioneTipoRicercaClientiModel = new SelezioneTipoRicercaClientiViewModel(FunctionId);
            // When the search type panel asks to close, an empty result makes it switch search
            // type instead. Otherwise the settings and links panels are told to close, because
            // there are results to show behind them.
            SelezioneTipoRicercaClientiModel.ControlloChiusuraPannello += (s, e) =>
            {
                if (ResultCount == 0)
                    SelezioneTipoRicercaClientiModel.ChangeSearchType();
                else
                    MessagingCenter.Send(string.Empty, $"CloseSettingsAndLinks{FunctionId}");
            };

            // The links panel starts with no customer; the SelectedItem setter later assigns the
            // Cliente loaded for the selected row.
            CollegamentiModel = new PannelloCollegamentiClienteViewModel(null, null, null, null, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCollegamenti.Cliente, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoria.Semplice, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoriaDocumenti.Nessuna, true, FunctionId);

            // Search is built with CanSearch, so it reports as unavailable while IsBusy is true.
            Search = new Command(SearchClick, CanSearch);
            Clear = new Command(ClearClick);

            ShowRicercaEstesa = new Command(ShowRicercaEstesaClick);

            // The extended search panel publishes its criteria under this name; ExtendedSearch
            // runs the query on receipt.
            MessagingCenter.Subscribe<Forms.RicercaClientiMvvm.SelezioneTipoRicercaClienti.RicercaClientiEstesa.ExtendedSearchClientiResultsMessage>(this,
                        $"ExtendedSearch_{FunctionId}",
                        ExtendedSearch,
                        null);

            // A clear from the extended search panel only resets results and state; unlike
            // ClearClick it keeps Filtro.
            MessagingCenter.Subscribe<string>(this,
              $"ExtendedClear_{FunctionId}",
              (s) =>
              {
                  ResetRicerca();
              });

            // NextPage is created only off iOS. On iOS both searches build every cell at once, so
            // NextPage stays null there.
            if (Xamarin.Forms.Device.RuntimePlatform != Device.iOS)
            {
                NextPage = new Xamarin.Forms.Command<ClienteCellViewModel>(async (item) =>
                {
                    // Loads the next page when the row five places before the end of the loaded
                    // rows is reached. With _pageSize 15 and _page 0 the trigger is index 10;
                    // _page becomes 1, and after a 150 ms wait items 15 to 29 are appended, so the
                    // next trigger is index 25. Rows at other indexes do nothing.
                    if (_listaClienti.IndexOf(item) == ((_page + 1) * _pageSize) - 5)
                    {
                        _page++;

                        await Task.Delay(150);

                        // The null check covers a reset that happens between the trigger and the
                        // append; Skip past the end yields nothing, so the last page can hold
                        // fewer than 15 rows.
                        _resultItems?.Skip(_page * _pageSize).Take(_pageSize).ForEach(i =>
                                _listaClienti.Add(GetCellaCliente(i)));
                    }
                });
            }
        }

        #region Correlate

        /// <summary>
        /// Depends on SelectedItem, so the SelectedItem setter raises its change notification by
        /// name.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get { return SelectedItem != null; }
        }

        public ObservableCollection<ClienteCellViewModel> ListaClienti
        {
            get { return _listaClienti; }
            set
            {
                _listaClienti = value;
                RaisePropertyChanged("ListaClienti");
            }
        }

        public bool IsOrdineDiReso { get; private set; }

        /// <summary>
        /// Assigning the same cell again does nothing. Otherwise the full Cliente is read from the
        /// data layer by CodiceInterno, and null clears the links panel.
        /// </summary>
        public ClienteCellViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                    RaisePropertyChanged("IsIconaResetSelezioneVisibile");

                    Login.BraneLio.Entity.Cliente cliente = _selectedItem != null ? Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(_selectedItem?.Cliente.CodiceInterno, false) : null;

                    CollegamentiModel.Cliente = cliente;

                }
            }
        }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {

                _isBusy = value;
                RaisePropertyChanged("IsBusy");

            }
        }

        public string Filtro
        {
            get { return _filtro; }
            set
            {
                _filtro = value;
                RaisePropertyChanged("Filtro");
            }
        }


        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        #endregion

        #region Comandi

        public Command Search
        {
            get;
            set;
        }
        public Command Clear
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the panel to parameter entry and drops results and selection while keeping
        /// Filtro. The ListaClienti.Clear call is needed because NextPage and the non-iOS search
        /// append to that same collection.
        /// </summary>
        public void ResetRicerca()
        {
            StatoPannello = StatePanel.InserisciParametri;
            _resultItems = null;
            SelectedItem = null;
            ListaClienti.Clear();
            RaisePropertyChanged("ResultCount");
            RaisePropertyChanged("IsVisiblePulisci");
        }

        public Xamarin.Forms.Command<ClienteCellViewModel> NextPage
        {
            get;
            set;
        }

        /// <summary>
        /// Zero when no search result is held; otherwise the count of the deferred query, which
        /// enumerates it on each read.
        /// </summary>
        public int ResultCount { get { return _resultItems?.Count() ?? 0; } }

        /// <summary>
        /// Drives the visibility of the clear button; callers raise its change notification
        /// together with ResultCount after every change to _resultItems.
        /// </summary>
        public bool IsVisiblePulisci { get { return ResultCount > 0; } }

        /// <summary>
        /// Builds one list cell and sets NrIndirizzi on the customer as a side effect. The agent
        /// label shows a single agent code when one agent covers the customer's addresses, and "Ag.
        /// ...." otherwise.
        /// </summary>
        private ClienteCellViewModel GetCellaCliente(Login.BraneLio.Entity.ClienteRidotto clienteRidotto)
        {
            string descAgente = string.Empty;
            // Customers without a preloaded address list have their addresses read from the data
            // layer, filtered by the selected agents.
            if (clienteRidotto.ListaIndirizzi == null)
            {
                List<Login.BraneLio.Entity.Indirizzo> indirizziClienteSemplice = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteRidotto.CodiceInterno, null, true, _agentiSelezionati, null, false, null, null, null);
                clienteRidotto.NrIndirizzi = indirizziClienteSemplice.Count;
                // For example, three addresses all with the same CodiceInternoAgente form one
                // group, so that agent's Codice is shown. Addresses with two agents give "Ag.
                // ....", and so do zero addresses, because the count is 0 and there are no groups.
                if (clienteRidotto.NrIndirizzi == 1 || indirizziClienteSemplice.GroupBy(x => x.CodiceInternoAgente).Count() == 1)
                    descAgente = $"Ag. {Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(indirizziClienteSemplice.FirstOrDefault().CodiceInternoAgente).Codice}";
                else
                    descAgente = "Ag. ....";
            }
            else
            {
                // With agents selected, NrIndirizzi counts only addresses flagged
                // IsUsatoXIngressoMerci whose agent is selected; with no agents, the value already
                // on the customer is kept.
                if (_agentiSelezionati != null)
                    clienteRidotto.NrIndirizzi = clienteRidotto.ListaIndirizzi?.Count(i => i.IsUsatoXIngressoMerci && _agentiSelezionati.Any(y => y.CodiceInterno == i.CodiceInternoAgente)) ?? 0;
                // The single-agent test groups the whole ListaIndirizzi, not only the addresses
                // counted above.
                if (clienteRidotto.NrIndirizzi == 1 || clienteRidotto.ListaIndirizzi?.GroupBy(x => x.CodiceInternoAgente).Count() == 1)
                    descAgente = $"Ag. {Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(clienteRidotto.ListaIndirizzi.FirstOrDefault().CodiceInternoAgente).Codice}";
                else
                    descAgente = "Ag. ....";
            }

            ClienteCellViewModel cellCliente = new ClienteCellViewModel(clienteRidotto, descAgente);
            // The command captures the cell itself, so the popup opens for the row whose button
            // was pressed.
            cellCliente.ShowDestinazioniCommand = new Command(() => ShowDestinazioni(cellCliente));

            return cellCliente;
        }
        /// <summary>
        /// Selects the row first, which also loads its Cliente into the links panel, then lets the
        /// user pick a destination from which a document is created.
        /// </summary>
        private void ShowDestinazioni(ClienteCellViewModel cellCliente)
        {
            SelectedItem = cellCliente;

            DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(cellCliente.Cliente, false, 700, 600);

            destinazioniClientePopUp.LabelConfermaText = TranslateHelper.GetLabel("SelezioneClienti.CreaDocumento");

            PopUpManager.OpenPopUp(destinazioniClientePopUp);

            destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            // Confirm closes the popup and hands the chosen address code to the host through
            // CreazioneDocumentoDaIndirizzo; the order chain of this class is not run from here.
            destinazioniClientePopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                CreazioneDocumentoDaIndirizzo?.Invoke(destinazioniClientePopUp.SelectedItem.Indirizzo.Codice, null);
            });

        }

        public Command CreaDocumento
        {
            get;
            set;
        }

        /// <summary>
        /// Public entry of the order-creation chain. When the exposure check is off, or the
        /// customer shows no problem, it goes straight to address selection. Otherwise a popup lets
        /// the user continue to the order or open collections instead.
        /// </summary>
        public void ControlloClienteInSofferenza(Login.BraneLio.Entity.Cliente cliente, bool isOrdineDiReso, string codiceIndirizzo, Login.BraneLio.Entity.IndicatoriFunzioniItemType functionEnum)
        {
            if (Login.BraneLio.BLL.GestioneParametri.IsAbilitatoControlloClienteInSofferenza(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                Login.BraneLio.Entity.Esposizione esposizione = Login.BraneLio.Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetEsposizione(cliente.CodiceInterno);

                // The overdue-exposure warning needs its display setting enabled and either a
                // negative Differenza (for example -100) or the IsClienteConSofferenza flag set.
                bool visClienteInSofferenza = Login.BraneLio.BLL.GestioneParametri.IsAbilitataVisualizzazioneEsposizioneClienteSofferenza(Login.BraneLio.Ambiente.ambienteCorrente) &&
                                              (esposizione.Differenza < 0 || esposizione.IsClienteConSofferenza);

                // The overdue-remittance warning needs collections management enabled and a
                // positive EsposizioneRimessaScaduto.
                bool visClienteInScadenzamentoRimessa = Login.BraneLio.BLL.GestioneParametri.IsAbilitataGestioneIncassi(Login.BraneLio.Ambiente.ambienteCorrente) &&
                                                        esposizione.EsposizioneRimessaScaduto > 0;

                // When either warning applies, the chain continues only from
                // OpenNuovoOrdineCommand; the return stops the direct call below.
                if (visClienteInSofferenza || visClienteInScadenzamentoRimessa)
                {
                    PopUpManager.OpenPopUp(new InfoClienteInSofferenzaPopUpViewModel(cliente, visClienteInSofferenza, visClienteInScadenzamentoRimessa, 700, 300)
                    {
                        CloseCommand = new Xamarin.Forms.Command(PopUpManager.ClosePopUp),
                        OpenNuovoOrdineCommand = new Xamarin.Forms.Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            GetIndirizzoPerSpedizione(cliente, isOrdineDiReso, codiceIndirizzo, functionEnum);
                        }),
                        OpenGestioneIncassoCommand = new Xamarin.Forms.Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            UtilityCollegamenti.ApriCollegamentoCliente_Incassi(null, cliente.CodiceInterno);
                        }),
                    });
                    return;
                }
                else
                    GetIndirizzoPerSpedizione(cliente, isOrdineDiReso, codiceIndirizzo, functionEnum);
            }
            else
                GetIndirizzoPerSpedizione(cliente, isOrdineDiReso, codiceIndirizzo, functionEnum);
        }

        /// <summary>
        /// Fixes the delivery address on the customer through InizializzaClientePerOrdine before
        /// the block check, because ControlloDestinazioneSelezionata evaluates the block on the
        /// initialized customer.
        /// </summary>
        private void GetIndirizzoPerSpedizione(Login.BraneLio.Entity.Cliente cliente, bool isOrdineDiReso, string codiceIndirizzo, Login.BraneLio.Entity.IndicatoriFunzioniItemType functionEnum)
        {
            // An address code supplied by the caller skips the lookup and any popup.
            if (!string.IsNullOrEmpty(codiceIndirizzo))
            {
                Login.BraneLio.BLL.GestioneSoggetto.InizializzaClientePerOrdine(cliente, codiceIndirizzo);

                ControlloDestinazioneSelezionata(cliente, isOrdineDiReso, functionEnum);
            }
            else
            {
                List<Login.BraneLio.Entity.Indirizzo> indirizzi = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(cliente.CodiceInterno, null, true, _agentiSelezionati, null, false, null, null, null);

                // More than one address opens a chooser, one address is used directly, and none
                // stops the chain with an alert.
                if (indirizzi.Count > 1)
                {
                    // The chooser is built from SelectedItem.Cliente rather than the cliente
                    // argument, so SelectedItem must be non-null on this path.
                    DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(SelectedItem.Cliente, false, 700, 600);

                    PopUpManager.OpenPopUp(destinazioniClientePopUp);

                    destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    // The chain resumes only on confirm; closing the popup ends it.
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        Login.BraneLio.BLL.GestioneSoggetto.InizializzaClientePerOrdine(cliente, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);

                        ControlloDestinazioneSelezionata(cliente, isOrdineDiReso, functionEnum);

                    });
                }
                else if (indirizzi.Count == 1)
                {
                    Login.BraneLio.BLL.GestioneSoggetto.InizializzaClientePerOrdine(cliente, indirizzi.First().Codice);

                    ControlloDestinazioneSelezionata(cliente, isOrdineDiReso, functionEnum);
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                                TranslateHelper.GetLabel("SelezioneClienti.NessunIndirizzoDiSpedizioneValido"),
                                                TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
                }
            }
        }

        /// <summary>
        /// Continues to document reason selection unless the address is blocked. RichiediConferma
        /// continues only if the user confirms, and values not listed in the switch do nothing.
        /// </summary>
        private void ControlloDestinazioneSelezionata(Login.BraneLio.Entity.Cliente cliente, bool isOrdineDiReso, Login.BraneLio.Entity.IndicatoriFunzioniItemType functionEnum)
        {
            switch (Login.BraneLio.BLL.GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
            {
                case Login.BraneLio.Entity.BloccoIndirizzoCliente.BloccoIndirizzo:
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                                TranslateHelper.GetLabel("SelezioneClienti.NoProseguire"),
                                                TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
                    break;
                case Login.BraneLio.Entity.BloccoIndirizzoCliente.RichiediConferma:
                    AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                                                             TranslateHelper.GetLabel("SelezioneClienti.Continuare"),
                                                                             TranslateHelper.GetLabel("SelezioneClienti.NO"),
                                                                             TranslateHelper.GetLabel("SelezioneClienti.SI"), 250, 400);
                    PopUpManager.OpenPopUp(alertPopUp);

                    alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    alertPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        GetCausaleDocumentoDaUtilizzare(cliente, isOrdineDiReso, functionEnum);

                    });
                    break;
                case Login.BraneLio.Entity.BloccoIndirizzoCliente.NessunBlocco:
                    GetCausaleDocumentoDaUtilizzare(cliente, isOrdineDiReso, functionEnum);
                    break;
            }

        }

        /// <summary>
        /// Picks the document reason (causale) for the new document. Return orders use only PFI
        /// reasons, and other orders use PREVENTIVO or PREORDINE reasons.
        /// </summary>
        private void GetCausaleDocumentoDaUtilizzare(Login.BraneLio.Entity.Cliente cliente, bool isOrdineDiReso, Login.BraneLio.Entity.IndicatoriFunzioniItemType functionEnum)
        {
            List<Login.BraneLio.Entity.CausaleDocumento> listaCausali = Login.BraneLio.BLL.GestioneDocumento.GetCausaliXInserimentoDoc(Login.BraneLio.Ambiente.ambienteCorrente);

            if (isOrdineDiReso)
                listaCausali = listaCausali.Where(x => x.TipoDoc == Login.BraneLio.Entity.TipoDocumento.PFI).ToList();
            else
                listaCausali = listaCausali.Where(x => x.TipoDoc == Login.BraneLio.Entity.TipoDocumento.PREVENTIVO || x.TipoDoc == Login.BraneLio.Entity.TipoDocumento.PREORDINE).ToList();

            // An empty filtered list stops the chain with an alert asking to check the
            // synchronized data.
            if (listaCausali.Count == 0)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                            TranslateHelper.GetLabel("SelezioneClienti.ErroreCaricamentoDatiControllareDatiSinc"),
                                            TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
            }
            else
            {
                // No choice is offered when there is only one reason or when reason choice is
                // disabled by parameter.
                if (listaCausali.Count == 1 || Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento == false)
                {
                    // The reason flagged IsUsataXDefault wins; without one, the first reason in
                    // the list is used.
                    Login.BraneLio.Entity.CausaleDocumento causaleDocumento = listaCausali.FirstOrDefault(i => i.IsUsataXDefault) ?? listaCausali.First();
                    InitGestioneOrdineModel(cliente, causaleDocumento, isOrdineDiReso, functionEnum);
                }
                else
                {
                    // Sorting puts the default reason first, then the rest by Codice, and each
                    // entry is shown as "Codice - Descrizione" with Codice as the key.
                    listaCausali = listaCausali.OrderByDescending(i => i.IsUsataXDefault).ThenBy(i => i.Codice).ToList();
                    List<Login.BraneLio.Entity.CoppiaValori> listaValori = listaCausali.Select(i => new Login.BraneLio.Entity.CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();

                    // The default reason, or null if none is flagged, is passed so the popup can
                    // start with it.
                    SceltaCausaleDocumentoPopUpViewModel listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(listaValori, listaCausali.Where(i => i.IsUsataXDefault).FirstOrDefault());

                    PopUpManager.OpenPopUp(listaGenericaPopUp);

                    listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    listaGenericaPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        // The selection is mapped back to the reason by Codice; if no code
                        // matches, a null reason is passed on.
                        Login.BraneLio.Entity.CausaleDocumento causaleDocumento = listaCausali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.CodiceCausaleSelezionata);

                        InitGestioneOrdineModel(cliente, causaleDocumento, isOrdineDiReso, functionEnum);

                    });
                }
            }
        }

        /// <summary>
        /// Last step of the chain. It shows a loading popup, waits 200 ms, builds the order view
        /// model for the customer and reason, and hands it to the host through ChiusuraFunzione.
        /// </summary>
        private async void InitGestioneOrdineModel(Login.BraneLio.Entity.Cliente cliente, Login.BraneLio.Entity.CausaleDocumento causaleDocumento, bool isOrdineDiReso, Login.BraneLio.Entity.IndicatoriFunzioniItemType functionEnum)
        {
            // The loading popup is not closed here; this method only raises ChiusuraFunzione after
            // opening it.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(200);

            CurrentModelMessage currentModelMessage = new CurrentModelMessage(new OrdineMvvm.GestioneOrdineMvvmViewModel(cliente, causaleDocumento, isOrdineDiReso)
            {
                Group = TranslateHelper.GetLabel("MenuView.Carrello"),
                FunctionEnum = functionEnum
            });

            ChiusuraFunzione?.Invoke(currentModelMessage, null);
        }

        public Command ShowRicercaEstesa { get; set; }
        #endregion
        #region Ricerca Estesa

        public SelezioneTipoRicercaClientiViewModel SelezioneTipoRicercaClientiModel
        {
            get; set;
        }

        public bool IsRicercaEstesa
        {
            get
            {
                return _isRicercaEstesa;
            }
            set
            {
                _isRicercaEstesa = value;
                RaisePropertyChanged("IsRicercaEstesa");
            }
        }

        /// <summary>
        /// A fixed label with one character per line, so it reads vertically.
        /// </summary>
        public string LabelParametriRicerca
        {
            get
            {
                return "I\nM\nP\nO\nS\nT\nA\nZ\nI\nO\nN\nI";
            }
        }

        /// <summary>
        /// Runs the text search. Filtering and sorting happen on a background task, and cells are
        /// built after the await. IsBusy is true for the whole run.
        /// </summary>
        private async void SearchClick()
        {
            IsBusy = true;
            _page = 0;
            StatoPannello = StatePanel.Caricamento;
            SelectedItem = null;
            // The collection is cleared before the query so old rows disappear while loading; on
            // iOS it is replaced again afterwards.
            _listaClienti.Clear();
            List<Login.BraneLio.Entity.ClienteRidotto> tempFilteredItems = new List<Login.BraneLio.Entity.ClienteRidotto>();

            // Writes _resultItems from the task; tempFilteredItems is filled through the ref call
            // and becomes the source of the deferred OrderBy.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    List<string> codiciClientiModello = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.ClientiDiDefault;
                    List<Login.BraneLio.Entity.ClienteRidotto> listaClientiCache = Login.BraneLio.BLL.CacheUtility.GetClientiCache(Login.BraneLio.Ambiente.ambienteCorrente, false);

                    // Default customers listed in ClientiDiDefault are always excluded. With
                    // selected agents, a customer stays only if at least one of its addresses
                    // belongs to one of them.
                    if (_agentiSelezionati != null)
                        listaClientiCache = listaClientiCache.Where(x => !codiciClientiModello.Contains(x.Codice) && x.ListaIndirizzi.Any(y => _agentiSelezionati.Any(z => z.CodiceInterno == y.CodiceInternoAgente))).ToList();
                    else
                        listaClientiCache = listaClientiCache.Where(x => !codiciClientiModello.Contains(x.Codice)).ToList();

                    // An empty or null Filtro returns all remaining customers; otherwise the
                    // filter is trimmed and upper-cased before matching.
                    if (!string.IsNullOrEmpty(Filtro))
                    {
                        Login.BraneLio.BLL.GestioneSoggetto.GetListaClientiFiltrataPer(listaClientiCache, Filtro.Trim().ToUpper(), ref tempFilteredItems, false);
                        _resultItems = tempFilteredItems.OrderBy(c => c.Descrizione);
                    }
                    else
                    {
                        _resultItems = listaClientiCache.OrderBy(c => c.Descrizione);
                    }
                }
                catch (Exception ex)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.ERRORE"),
                                                ex.Message + " - " + ex.StackTrace,
                                                TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
                }

            });


            // iOS gets every result as a cell in one new collection and assignment. Other
            // platforms get only the first _pageSize rows, and NextPage appends the rest.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                ObservableCollection<ClienteCellViewModel> tempRicerca = new ObservableCollection<ClienteCellViewModel>();

                _resultItems?.ForEach(i =>
                {
                    tempRicerca.Add(GetCellaCliente(i));
                });

                ListaClienti = tempRicerca;
            }
            else
            {
                (_resultItems?.Take(_pageSize) ?? new List<Login.BraneLio.Entity.ClienteRidotto>()).ForEach(i =>
                           _listaClienti.Add(GetCellaCliente(i)));
            }

            // Raised by name because both values are computed from _resultItems and have no
            // setters.
            RaisePropertyChanged("ResultCount");
            RaisePropertyChanged("IsVisiblePulisci");

            IsBusy = false;

            // An empty result returns the panel to parameter entry. Confirming the alert sends a
            // message so the view can focus the filter field again.
            if (ResultCount == 0)
            {
                StatoPannello = StatePanel.InserisciParametri;

                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                                                         TranslateHelper.GetLabel("SelezioneClienti.NessunClienteTrovato"),
                                                                         TranslateHelper.GetLabel("SelezioneClienti.Ok"), 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);

                alertPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaClienti_{FunctionId}");
                });
            }
            else
            {
                // Results were found, so the list panel is shown.
                StatoPannello = StatePanel.Visualizzazione;
            }
        }
        /// <summary>
        /// Enabled only while no search is running.
        /// </summary>
        private bool CanSearch()
        {
            return !IsBusy;
        }
        /// <summary>
        /// Like ResetRicerca, but it also empties Filtro and asks the view to focus the filter
        /// field.
        /// </summary>
        private void ClearClick(object obj)
        {
            Filtro = string.Empty;
            StatoPannello = StatePanel.InserisciParametri;
            _resultItems = null;
            SelectedItem = null;
            ListaClienti.Clear();
            RaisePropertyChanged("ResultCount");
            RaisePropertyChanged("IsVisiblePulisci");
            MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaClienti_{FunctionId}");
        }

        /// <summary>
        /// Only publishes a message; the view listening for this name opens the extended search
        /// panel.
        /// </summary>
        private void ShowRicercaEstesaClick()
        {
            MessagingCenter.Send(string.Empty, $"ShowRicercaClientiEstesa_{FunctionId}");
        }

        /// <summary>
        /// Handles criteria from the extended search panel with the same loading, paging and state
        /// flow as SearchClick. The query runs in the data layer with the selected agents.
        /// Passed-in null criteria and the fixed false argument are forwarded unchanged.
        /// </summary>
        private async void ExtendedSearch(ExtendedSearchClientiResultsMessage message)
        {
            IsBusy = true;
            _page = 0;
            StatoPannello = StatePanel.Caricamento;
            SelectedItem = null;
            _listaClienti.Clear();

            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // Results are sorted by Descrizione, and the sorting is deferred like in
                    // SearchClick.
                    _resultItems = Login.BraneLio.BLL.GestioneSoggetto.GetAnagraficaClientiRidottiRaggruppati(Login.BraneLio.Ambiente.ambienteCorrente
                                                                                                          , null
                                                                                                          , message.CodiceCliente
                                                                                                          , message.Descrizione
                                                                                                          , null
                                                                                                          , null
                                                                                                          , null
                                                                                                          , message.CodiceFiscale
                                                                                                          , message.PartitaIva
                                                                                                          , null
                                                                                                          , message.Città
                                                                                                          , message.Indirizzo
                                                                                                          , _agentiSelezionati
                                                                                                          , null
                                                                                                          , false
                                                                                                          , null
                                                                                                          , null
                                                                                                          , message.Provincia
                                                                                                          , message.Zona
                                                                                                          , message.CategoriaStatistica
                                                                                                          , message.CategoriaAttivita
                                                                                                          , message.CAP)
                                                                                                          .OrderBy(i => i.Descrizione);
                }
                catch (Exception ex)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.ERRORE"),
                                                ex.Message + " - " + ex.StackTrace,
                                                TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
                }
            });


            // Same split as in SearchClick: every cell on iOS, and the first page elsewhere.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                ObservableCollection<ClienteCellViewModel> tempRicerca = new ObservableCollection<ClienteCellViewModel>();

                _resultItems?.ForEach(i =>
                {
                    tempRicerca.Add(GetCellaCliente(i));
                });

                ListaClienti = tempRicerca;
            }
            else
            {
                (_resultItems?.Take(_pageSize) ?? new List<Login.BraneLio.Entity.ClienteRidotto>()).ForEach(i =>
                           ListaClienti.Add(GetCellaCliente(i)));
            }

            RaisePropertyChanged("ResultCount");

            IsBusy = false;

            // No results gives a plain alert without the focus message that SearchClick sends.
            if (ResultCount == 0)
            {
                StatoPannello = StatePanel.InserisciParametri;
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("SelezioneClienti.Attenzione"),
                                            TranslateHelper.GetLabel("SelezioneClienti.NessunClienteTrovato"),
                                            TranslateHelper.GetLabel("SelezioneClienti.Ok"), 400, 250);
            }
            else
            {
                // On success the settings and links panels are closed so the result list is
                // visible.
                StatoPannello = StatePanel.Visualizzazione;
                MessagingCenter.Send(string.Empty, $"CloseSettingsAndLinks{FunctionId}");
            }
        }

        #region Link Correlati Cliente

        /// <summary>
        /// Shows links for the selected customer; its Cliente is set by the SelectedItem setter.
        /// </summary>
        public PannelloCollegamentiClienteViewModel CollegamentiModel { get; set; }

        #endregion
        #endregion
    }
}
