/*
 * Backs a Xamarin.Forms client list screen. On construction it loads cached clients, dropping the
 * default client codes and, when agents are given, clients with no address for any of them,
 * together with all report object instances. A search builds ClientiCompleteCollection: cell view
 * models sorted by description, each with its report count. The visible cells are then copied into
 * the bound ListaClienti, all at once on iOS and in pages of 30 elsewhere through NextPage. The
 * report-only toggle, sorting and filter clearing all rebuild ListaClienti from that same
 * collection, while StatoPannello and a loading popup track progress, and a MessagingCenter
 * message keyed by the function id recounts reports in place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using BraneLio.Forms;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm;

using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.Lucene.Client;

using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using System;
using Xamarin.Forms.Internals;
using BraneLio.Forms.Segnalazioni;

namespace BraneLio.Forms.Segnalazioni
{
    public class ListaClientiViewModel : ViewModelBase
    {
        #region Proprietà Private

        /// <summary>
        /// Agents to restrict to. Null or empty means no agent filter in LoadDatiClientiCache, but
        /// GetCellaCliente reloads addresses whenever this is non-null, even when it is empty.
        /// </summary>
        private readonly List<Agente> _agentiSelected;
        /// <summary>
        /// Appended to the MessagingCenter message name, so this instance receives only reload
        /// requests for its own function.
        /// </summary>
        private readonly Guid _functionId;
        private readonly GestioneObjClass _goc;

        /// <summary>
        /// Zero-based index of the last page appended to ListaClienti on non-iOS platforms; every
        /// rebuild resets it to 0.
        /// </summary>
        private int _page;
        /// <summary>
        /// Rows added per page; NextPage also derives its trigger row from this value.
        /// </summary>
        private readonly int _pageSize = 30;

        /// <summary>
        /// Clients left after the default-code and agent filters; every search starts from this
        /// list.
        /// </summary>
        private List<ClienteRidotto> _clientiRidottiCollection;

        private ObservableCollection<CellClienteViewModel> _listaClienti = new ObservableCollection<CellClienteViewModel>();

        /// <summary>
        /// Report instances, counted per client through their CodiceInternoCliente property;
        /// replaced on every reload.
        /// </summary>
        private List<ObjClassInstance> _segnalazioniCollection = null;

        /// <summary>
        /// Full sorted result of the last search, hidden rows included. It is null before the first
        /// search and after ClearFilter, and several methods check for that before using it.
        /// </summary>
        public List<CellClienteViewModel> ClientiCompleteCollection = null;

        private CellClienteViewModel _itemSelected;

        /// <summary>
        /// Starts in parameter entry, so the panel asks for a search before any list is shown.
        /// </summary>
        private StatePanel _statoPannello = StatePanel.InserisciParametri;

        /// <summary>
        /// Overwritten by every GetCellaCliente call, so after a search it holds the text of the
        /// last client built, not of any selected one.
        /// </summary>
        public string riferimentoAgente;

        #endregion

        public ListaClientiViewModel(List<Agente> agentiSelected, Guid functionId)
        {
            _agentiSelected = agentiSelected;
            _functionId = functionId;

            _goc = new GestioneObjClass(Ambiente.ambienteCorrente);

            // Runs synchronously, so the client list and report instances are ready before any
            // command can fire.
            LoadDatiClientiCache();

            //Command
            SearchFilterCommand = new Command(SearchFilter);

            ClearFilterCommand = new Command(ClearFilter);

            SetSoloSegnalazioniCommand = new Command(SetSoloSegnalazioni);

            // On iOS NextPageCommand stays null, and every rebuild copies all visible rows at once
            // instead of paging.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellClienteViewModel>(NextPage);
            }

            // The sender type is string, so only messages published with a string sender and this
            // exact name reach the handler.
            MessagingCenter.Subscribe<string>(this, "ReloadDatiSegnalazioni_" + _functionId, (msg) =>
            {
                ReloadDatiSegnalazioni();

            });

        }

        #region Proprietà Pubbliche

        public Command NextPageCommand { get; private set; }

        public ObservableCollection<CellClienteViewModel> ListaClienti
        {
            get
            {
                return _listaClienti;
            }
            set
            {
                _listaClienti = value;
                RaisePropertyChanged("ListaClienti");
            }
        }

        public CellClienteViewModel ItemSelected
        {
            get
            {
                return _itemSelected;
            }
            set
            {
                // Notifies only on a real change, so resetting an already null selection raises
                // nothing.
                if (_itemSelected != value)
                {
                    _itemSelected = value;
                    RaisePropertyChanged("ItemSelected");
                }
            }
        }

        public StatePanel StatoPannello
        {
            get
            {
                return _statoPannello;
            }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        #endregion

        #region Lista Clienti

        private void LoadDatiClientiCache()
        {
            _clientiRidottiCollection = null;
            _segnalazioniCollection = null;

            // Codes of default clients; both branches below remove them.
            List<string> codiciClientiModello = Ambiente.ambienteCorrente.ParametriDAL.ClientiDiDefault;


            List<ClienteRidotto> clientiRidottiCollectionAll = CacheUtility.GetClientiCache(Ambiente.ambienteCorrente, false);

            // The agent filter applies only to a non-empty list. A client stays if at least one of
            // its addresses belongs to a selected agent.
            if (_agentiSelected?.Any() == true)
            {
                 _clientiRidottiCollection = clientiRidottiCollectionAll
                    .Where(x => !codiciClientiModello.Contains(x.Codice))
                    .Where(x => x.ListaIndirizzi.Any(y => _agentiSelected.Any(z => z.CodiceInterno == y.CodiceInternoAgente)))
                    .ToList();
            }
            else
            {
                _clientiRidottiCollection = clientiRidottiCollectionAll
                .Where(x => !codiciClientiModello.Contains(x.Codice))
                .ToList();
            }

            // Fetched with no filter; counting per client happens later in memory.
            _segnalazioniCollection = _goc.GetObjClassInstances(null, null, null, null);
        }

        public void ReloadDatiSegnalazioni()
        {
            _segnalazioniCollection = _goc.GetObjClassInstances(null, null, null, null);

            // With no search result there are no cells to update, but the fresh instances are kept
            // for the next search.
            if (ClientiCompleteCollection == null)
            {
                return;
            }

            // Zeroes counts first, so clients whose reports disappeared do not keep a stale
            // number.
            ClientiCompleteCollection
                .Where(i => i.NumeroSegnalazioni != 0)
                .ForEach(i => i.NumeroSegnalazioni = 0);

            //Recupero delle segnalazioni associate ai clienti
            _segnalazioniCollection
                .GroupBy(i => i.Properties.Values.FirstOrDefault(y => y.Name == "CodiceInternoCliente").StringValue)
                .ForEach(i =>
                {
                    // Each group's size goes into the cell with the matching client code, so three
                    // instances with one code set that client to 3. Groups for clients not in the
                    // current result are ignored.
                    var cliente = ClientiCompleteCollection.FirstOrDefault(y => y.Cliente.CodiceInterno == i.Key);

                    if (cliente != null)
                    {
                        cliente.NumeroSegnalazioni = i.Count();
                    }

                });
        }

        CellClienteViewModel GetCellaCliente(ClienteRidotto clienteRidotto)
        {

            // Addresses are reloaded whenever an agent list exists or none are cached, passing the
            // agents to the lookup; otherwise the cached addresses are kept.
            if (_agentiSelected != null || clienteRidotto.ListaIndirizzi == null)
            {
                var listaIndirizzi = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteRidotto.CodiceInterno, null, true, _agentiSelected, null, false, null, null, null);
                clienteRidotto.ListaIndirizzi = listaIndirizzi.Select(i => IndirizzoRidotto.GetIndirizzoRidottoFromIndirizzo(i)).ToList();
            }


            clienteRidotto.NrIndirizzi = clienteRidotto.ListaIndirizzi.Count;

            // One agent label is shown for a single address or when all addresses share one agent.
            // Three addresses of the same agent give "Ag. " plus that agent's code, while two
            // different agents give "Ag. ....". Zero addresses give a group count of 0, so the
            // else branch runs.
            if(clienteRidotto.NrIndirizzi == 1 || clienteRidotto.ListaIndirizzi.GroupBy(x => x.CodiceInternoAgente).Count() == 1)
            {
                Agente agenteZona = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(clienteRidotto.ListaIndirizzi.FirstOrDefault().CodiceInternoAgente);
                riferimentoAgente = "Ag. " + agenteZona.Codice;
            }
            else
            {
                riferimentoAgente = "Ag. ....";
            }


            // Counts instances whose CodiceInternoCliente equals this client's code; a null
            // instance list yields 0 through the null-conditional chain.
            var numeroSegnalazioni = _segnalazioniCollection
                ?.Where(i => i.Properties.Values.FirstOrDefault(y => y.Name == "CodiceInternoCliente").StringValue == clienteRidotto.CodiceInterno)
                .Count() ?? 0;

            return new CellClienteViewModel(clienteRidotto, riferimentoAgente, numeroSegnalazioni);
        }

        /// <summary>
        /// Called per row through NextPageCommand. With _page 0 and page size 30 it fires when row
        /// 25 is passed, appends visible rows 30 to 59, and moves the next trigger to row 55.
        /// </summary>
        private async void NextPage(CellClienteViewModel cellCliente)
        {
            // Exact equality means only the row five before the end of the loaded pages triggers
            // loading; any other row does nothing.
            if (ListaClienti.IndexOf(cellCliente) == ((_page + 1) * _pageSize) - 5)
            {
                _page += 1;

                await Task.Delay(150);

                // Skip counts visible rows only, matching what earlier pages added.
                ClientiCompleteCollection
                    .Where(i => i.IsVisible == true)
                    .Skip(_page * _pageSize)
                    .Take(_pageSize)
                    .ForEach(i => ListaClienti.Add(i));
            }
        }

        #endregion

        #region Filtro Lista

        /// <summary>
        /// Raised with null sender and args after clearing the filter or after dismissing the
        /// empty-result alert.
        /// </summary>
        public event EventHandler<EventArgs> FocusFiltroRicercaClienti;

        public Command SearchFilterCommand { get; private set; }

        public Command ClearFilterCommand { get; private set; }

        private string _textFilter;
        public string TextFilter
        {
            get
            {
                return _textFilter;
            }
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }
        }

        /// <summary>
        /// Rebuilds the whole result from _clientiRidottiCollection: filter by text, sort by
        /// Descrizione, build cells with report counts, then show the first page, or everything on
        /// iOS.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");

            StatoPannello = StatePanel.Caricamento;

            // The delay lets the loading popup and panel state appear before the synchronous work
            // below runs.
            await Task.Delay(250);

            _page = 0;

            ItemSelected = null;

            // Records whether the toggle was on before forcing it off; if it was, the next
            // SetSoloSegnalazioni call only clears this flag instead of rebuilding. The setter
            // notifies only on change, so the flag is set only when the toggle really changes.
            _isHandledSoloSegnalazioni = IsToggledSoloSegnalazioni;

            IsToggledSoloSegnalazioni = false;



            ListaClienti.Clear();

            List<ClienteRidotto> clientiFiltrati = new List<ClienteRidotto>();

            // Text is trimmed and upper-cased before filtering. A whitespace-only filter is not
            // empty here, so it still reaches the filter call as an empty string.
            if (!string.IsNullOrEmpty(TextFilter))
            {
                //Recupero i Clienti filtrati
                GestioneSoggetto.GetListaClientiFiltrataPer(_clientiRidottiCollection, TextFilter.Trim().ToUpper(), ref clientiFiltrati, false);

                ClientiCompleteCollection = clientiFiltrati
                    .OrderBy(i => i.Descrizione)
                    .Select(i => GetCellaCliente(i))
                    .ToList();
            }
            else
            {
                //Recupero la lista dei clienti
                ClientiCompleteCollection = _clientiRidottiCollection
                    .OrderBy(i => i.Descrizione)
                    .Select(i => GetCellaCliente(i))
                    .ToList();
            }

            // The toggle was just forced off, so this marks every cell visible.
            ClientiCompleteCollection
                .ForEach(i => i.IsVisible = IsToggledSoloSegnalazioni ? i.NumeroSegnalazioni != 0 : true);

            // iOS gets a new collection with all visible rows, while other platforms append the
            // first 30 to the cleared collection and rely on NextPage.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaClienti = new ObservableCollection<CellClienteViewModel>(ClientiCompleteCollection.Where(i => i.IsVisible == true));
            }
            else
            {
                ClientiCompleteCollection
                    .Where(i => i.IsVisible == true)
                    .Take(_pageSize)
                    .ForEach(i => ListaClienti.Add(i));
            }

            // The report-only selector appears only when the search found something.
            IsVisibleSelettoreSoloSegnalazioni = ClientiCompleteCollection.Count > 0;

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();

            if (ClientiCompleteCollection.Count > 0)
            {
                StatoPannello = StatePanel.Visualizzazione;
            }
            else
            {
                // An empty result returns the panel to parameter entry and shows an alert;
                // confirming it closes the popup and raises FocusFiltroRicercaClienti.
                StatoPannello = StatePanel.InserisciParametri;

                AlertPopUpViewModel loPopOut = new AlertPopUpViewModel(TranslateHelper.GetLabel("ListaClienti.Attenzione"), TranslateHelper.GetLabel("ListaClienti.NessunClienteTrovato"), TranslateHelper.GetLabel("ListaClienti.Ok"),250,400);
                PopUpManager.OpenPopUp(loPopOut);
                loPopOut.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    FocusFiltroRicercaClienti?.Invoke(null, null);
                });
            }
        }

        /// <summary>
        /// Returns to the initial empty state. With ClientiCompleteCollection null,
        /// ReloadDatiSegnalazioni and SetSoloSegnalazioni do nothing until the next search.
        /// </summary>
        private void ClearFilter()
        {
            StatoPannello = StatePanel.InserisciParametri;

            _page = 0;

            ItemSelected = null;

            TextFilter = string.Empty;



            // Same flag step as in SearchFilter, so that turning the toggle off does not trigger a
            // rebuild of a list that is being cleared.
            _isHandledSoloSegnalazioni = IsToggledSoloSegnalazioni;

            IsToggledSoloSegnalazioni = false;

            IsVisibleSelettoreSoloSegnalazioni = false;



            ListaClienti.Clear();

            ClientiCompleteCollection = null;

            FocusFiltroRicercaClienti?.Invoke(null, null);

        }

        #endregion

        #region Ordinamento lista

        /// <summary>
        /// Magnitude gives the sort column and sign gives direction: positive when ascending,
        /// negative when descending, and 0 before any sort is chosen.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get
            {
                return _tipoOrdinamento;
            }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get
            {
                return _isOrdinamentoCrescente;
            }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }

        public Command OrderByClienteCommand { get; private set; }

        public Command OrderByCodiceFiscaleCommand { get; private set; }

        public Command OrderByPartitaIvaCommand { get; private set; }

        public Command OrderByAgenteCommand { get; private set; }

        public Command OrderByStatoCommand { get; private set; }

        public Command OrderByIndirizziCommand { get; private set; }

        public Command OrderBySegnalazioniCommand { get; private set; }

        /// <summary>
        /// Column id 1: sorts the full collection by client description in the current direction,
        /// then redisplays it. ClientiCompleteCollection must be non-null here.
        /// </summary>
        private void OrderByCliente()
        {
            SetNewOrderType(1);

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.Cliente.Descrizione).ToList();
            }
            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.Cliente.Descrizione).ToList();
            }

            OrderListaByParametro();
        }

        /// <summary>
        /// The same column flips both sign and direction, while a new column keeps the current
        /// direction. From the defaults (0, descending), id 1 gives -1, then id 1 again gives 1 and
        /// ascending, then id 2 gives 2.
        /// </summary>
        private void SetNewOrderType(int idOrdinamento)
        {
            if(Math.Abs(TipoOrdinamento) == idOrdinamento)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? idOrdinamento : -1 * idOrdinamento;
            }
        }

        /// <summary>
        /// Redisplays the already sorted collection without recomputing visibility flags or totals.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            await Task.Delay(250);

            _page = 0;
            ItemSelected = null;

            _isHandledSoloSegnalazioni = IsToggledSoloSegnalazioni;
            IsToggledSoloSegnalazioni = false;

            ListaClienti.Clear();

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaClienti = new ObservableCollection<CellClienteViewModel>(ClientiCompleteCollection.Where(i => i.IsVisible == true));
            }
            else
            {
                ClientiCompleteCollection
                    .Where(i => i.IsVisible == true)
                    .Take(_pageSize)
                    .ForEach(i => ListaClienti.Add(i));
            }

            // NessunElemento is used when no row is visible after the redisplay.
            StatoPannello = ClientiCompleteCollection.Where(i => i.IsVisible == true).Count() > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();

        }

        #endregion

        #region Selettore solo segnalazioni

        public Command SetSoloSegnalazioniCommand { get; private set; }

        private bool _isVisibleSelettoreSoloSegnalazioni;
        public bool IsVisibleSelettoreSoloSegnalazioni
        {
            get
            {
                return _isVisibleSelettoreSoloSegnalazioni;
            }
            set
            {
                _isVisibleSelettoreSoloSegnalazioni = value;
                RaisePropertyChanged("IsVisibleSelettoreSoloSegnalazioni");
            }
        }

        private bool _isToggledSoloSegnalazioni;
        public bool IsToggledSoloSegnalazioni
        {
            get
            {
                return _isToggledSoloSegnalazioni;
            }
            set
            {
                if (_isToggledSoloSegnalazioni != value)
                {
                    _isToggledSoloSegnalazioni = value;
                    RaisePropertyChanged("IsToggledSoloSegnalazioni");
                }
            }
        }


        private bool _isHandledSoloSegnalazioni;
        /// <summary>
        /// Rebuilds the shown rows from the current toggle value; with the toggle on, only clients
        /// with at least one report stay visible. Totals are recomputed, and the panel shows
        /// NessunElemento when nothing is visible.
        /// </summary>
        private async void SetSoloSegnalazioni()
        {
            // A flag left by a rebuild that forced the toggle off is consumed here, skipping
            // exactly one run.
            if (_isHandledSoloSegnalazioni)
            {
                _isHandledSoloSegnalazioni = false;
            }
            else
            {
                // Does nothing before a search or after ClearFilter, since there is no collection.
                if (ClientiCompleteCollection?.Any() == true)
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    StatoPannello = StatePanel.Caricamento;

                    _page = 0;

                    ItemSelected = null;
                    ListaClienti.Clear();

                    await Task.Delay(250);

                    ClientiCompleteCollection
                        .ForEach(i => i.IsVisible = IsToggledSoloSegnalazioni ? i.NumeroSegnalazioni != 0 : true);

                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        ListaClienti = new ObservableCollection<CellClienteViewModel>(ClientiCompleteCollection.Where(i => i.IsVisible == true));
                    }
                    else
                    {
                        ClientiCompleteCollection
                            .Where(i => i.IsVisible == true)
                            .Take(_pageSize)
                            .ForEach(i => ListaClienti.Add(i));
                    }

                    SetTotali();

                    StatoPannello = ClientiCompleteCollection.Where(i => i.IsVisible == true).Count() > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                    PopUpManager.ClosePopUpCaricamento();
                }


            }
        }
        #endregion

        #region Totale Stringa

        private string _totaleClienti;
        public string TotaleClienti
        {
            get
            {
                return _totaleClienti;
            }
            set
            {
                _totaleClienti = value;
                RaisePropertyChanged("TotaleClienti");
            }
        }

        /// <summary>
        /// With the toggle on, shows clients with reports over all clients, so 12 of 1234 gives "12
        /// / 1,234" using the current culture's group separator. Otherwise it shows the total, with
        /// the singular label only for exactly 1 and the plural label for 0.
        /// </summary>
        private void SetTotali()
        {
            if (IsToggledSoloSegnalazioni)
            {
                int segnalazioni = ClientiCompleteCollection.Where(i => i.NumeroSegnalazioni != 0).Count();
                // Counts all clients, hidden ones included.
                int clienti = ClientiCompleteCollection.Count();

                TotaleClienti = segnalazioni.ToString("#,0")
                                + " / "
                                + clienti.ToString("#,0")
                                + " " + TranslateHelper.GetLabel("ListaClienti.clienti");
            }
            else
            {
                int nrClienti = ClientiCompleteCollection.Count();

                if (nrClienti == 1)
                {
                    TotaleClienti = "1 " + TranslateHelper.GetLabel("ListaClienti.cliente");
                }
                else
                {
                    TotaleClienti = nrClienti.ToString("#,0")
                                    + " "
                                    + TranslateHelper.GetLabel("ListaClienti.clienti");
                }

            }
        }
        #endregion
    }
}
