/*
 * Drives a panel that lists the variant children of one parent order row and lets the user set
 * quantities, discounts, packaging and promotions on each child, with filtering and sorting of the
 * list. A constructor stores the order header, the parent row and the lookup lists, then InitPanel
 * loads the parent's display data, builds one cell view model per child through GetCellVarianti,
 * and wires the commands. VariantiCompleteCollection holds every cell in the current sort order,
 * while ListaVarianti holds the subset on screen; the selector, filter and sort methods rebuild
 * that subset. Exchanges with the cart and search screens go through MessagingCenter keys suffixed
 * with the function id, often as one-shot request and reply pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RigaOrdineGiaInserita;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.VariantiPanel
{

    /// <summary>
    /// SelectedItem is the cell every row action works on. Each cell command first assigns it, and
    /// ModificaQuantita and the popup callbacks read it back, so it must keep pointing at the
    /// edited cell until their callbacks finish. Dispose unsubscribes the constructor messages and
    /// drops references.
    /// </summary>
    public class VariantiPanelViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Suffixes every MessagingCenter key used here, so this panel only exchanges messages with
        /// peers that use the same id.
        /// </summary>
        Guid _functionId;
        /// <summary>
        /// True only for the constructor that receives the rows already in the cart. It skips the
        /// already-in-cart prompts and changes the confirm label.
        /// </summary>
        bool _isFromCarrello;
        bool _isFromPromoPadre;
        bool _isOrdineDiReso;
        string _codiceOrdinamento;
        /// <summary>
        /// Cleared at the end of the first LoadListaFiltrataPerSelettori, so the automatic
        /// packaging addition runs at most once.
        /// </summary>
        bool _isRicercaXBarcode;
        /// <summary>
        /// Combines the global promotion parameter with not being a return order; InitPanel
        /// computes it before any cell is built.
        /// </summary>
        bool _isAbilitataGestionePromozioni;

        List<TestataPromozioneRidotta> _promozioniDisponibili;
        List<string> _articoliInPromozioneDisponibili;

        List<MarcaArticolo> _marcheCollection;
        List<RigaOrdineUltimoOrdinato> _ultimoOrdinatoCollection;
        /// <summary>
        /// Both ordering settings are read once, when the instance is created. The value "1"
        /// enables them; any other value, including null, disables them.
        /// </summary>
        bool _isAggiuntaImballoMinimo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "AbilitatoImballoMinimo") == "1";
        bool _isAggiuntaAutomatica = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "AbilitatoAggiuntaAutomatica") == "1";

        string _immagineDisponibilita;
        bool _isSemaforoDisponibilitaVisible;
        bool _isDisponibilitaVisible;

        /// <summary>
        /// Internal codes of the articles already in the order. GetCellVarianti reads it, so it
        /// must be loaded before any cell is built.
        /// </summary>
        List<string> _articoliInCarrello;
        /// <summary>
        /// Article list of the calling search. It is null when the panel opens from the cart or
        /// when no reply arrives, and it drives IsInerenteARicerca and the Filtrati selector.
        /// </summary>
        List<Articolo> _articoliDaRicerca;
        CellVariantiViewModel _selectedItem;

        /// <summary>
        /// The five toggles form a radio group. Once one is set, the setters below keep exactly one
        /// of them true.
        /// </summary>
        bool _isToggledSelettoreTutti;
        bool _isToggledSelettoreFiltrati;
        bool _isToggledSelettorePromozionabili;
        bool _isToggledSelettoreFiltroManuale;
        bool _isToggledSelettoreInCarrello;
        /// <summary>
        /// Visibility of the optional selectors, computed from the complete collection in
        /// InitializeSelettori; the cart selector is computed again in ReloadDatiAggiuntaCarrello.
        /// </summary>
        bool _isVisibleSelettoreFiltrati;
        bool _isVisibleSelettorePromozionabili;
        bool _isVisibleSelettoreInCarrello;

        string _searchFilter;

        /// <summary>
        /// Encodes both sort column and direction: the absolute value is a VariantiOrderParameter
        /// value and a negative sign means descending.
        /// </summary>
        int _tipoOrdinamento = (int)VariantiOrderParameter.Codice;
        bool _isOrdinamentoCrescente = true;
        bool _isVisibleOrderByUltimoOrdinato;

        string _totaleArticoli;
        string _labelConferma;
        bool _isVisibleConferma;

        /// <summary>
        /// Both events are raised with a null sender and null args; what focusing and scrolling
        /// mean is left to the view.
        /// </summary>
        public event EventHandler<EventArgs> FocusFiltroManuale;
        public event EventHandler<EventArgs> ScollListToStart;

        /// <summary>
        /// Used when the panel opens from a search. It keeps the last-ordered rows, return flag,
        /// sort code and barcode flag, loads the panel, and subscribes four messages that act on
        /// the currently selected child. Those handlers read SelectedItem.RigaOrdine, so a child
        /// must be selected when they arrive.
        /// </summary>
        public VariantiPanelViewModel(TestataOrdine testataOrdine, RigaOrdine rigaPadre,
                                      List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, List<RigaOrdineUltimoOrdinato> righeUltimoOrdine,
                                      bool isFromPromo, bool isOrdineDiReso, string codiceOrdinamento,
                                      bool isRicercaXBarcode, Guid functionId)
        {
            TestataOrdine = testataOrdine;
            RigaPadre = rigaPadre;

            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            _ultimoOrdinatoCollection = righeUltimoOrdine;

            _functionId = functionId;
            _isFromPromoPadre = isFromPromo;
            _isFromCarrello = false;

            _isOrdineDiReso = isOrdineDiReso;
            _codiceOrdinamento = codiceOrdinamento;
            _isRicercaXBarcode = isRicercaXBarcode;

            // InitPanel runs before the subscriptions. Its list load is async void, so the
            // subscriptions are made once that load reaches its first await, not after it
            // completes.
            InitPanel(null, null);

            MessagingCenter.Subscribe<string>(this, string.Format("OpenUltimoVendutoFigliaVarianti_{0}", _functionId), (msg) =>
            {
                OpenUltimoVendutoFigliaVarianti();
            });

            MessagingCenter.Subscribe<string>(this, string.Format("OpenPopUpOmaggioFigliaVarianti_{0}", _functionId), (msg) =>
            {
                OpenOmaggioFigliaVarianti();
            });

            MessagingCenter.Subscribe<string>(this, string.Format("OpenPopUpDescrAggiuntiveFigliaVarianti_{0}", _functionId), (msg) =>
            {
                OpenDescrizioneAggiuntivaFigliaVarianti();
            });

            MessagingCenter.Subscribe<string>(this, string.Format("OpenPopUpArrivoMerciFigliaVarianti_{0}", _functionId), (msg) =>
            {
                // Only the exact string "True" gives true, because bool.TrueString is compared
                // with ordinal equality; "true" or any other text gives false.
                OpenArrivoMerciFigliaVarianti(msg == bool.TrueString);
            });
        }

        /// <summary>
        /// Used when the panel opens from the cart. It merges the cart rows into the children and
        /// preselects the child whose internal code equals codiceFigliaDefaultSelected. The
        /// last-ordered list, return flag, sort code and barcode flag keep their defaults, so the
        /// list sorts by code, the parent's last-ordered block stays hidden and no messages are
        /// subscribed.
        /// </summary>
        public VariantiPanelViewModel(TestataOrdine testataOrdine, RigaOrdine rigaPadre, List<RigaOrdine> righeInCarrello,
                                      List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, string codiceFigliaDefaultSelected,
                                      Guid functionId)
        {
            TestataOrdine = testataOrdine;
            RigaPadre = rigaPadre;

            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;

            _functionId = functionId;
            _isFromPromoPadre = false;
            _isFromCarrello = true;

            InitPanel(righeInCarrello, codiceFigliaDefaultSelected);
        }

        /// <summary>
        /// Order matters here. The promotion and price-unit flags and the brand list are set first,
        /// because GetCellVarianti reads them while building cells. LoadVariantiCollection returns
        /// at its first await, so the commands below exist before the list is filled.
        /// </summary>
        void InitPanel(List<RigaOrdine> righeInCarrello, string codiceDefaultSelected)
        {
            _isAbilitataGestionePromozioni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni && !_isOrdineDiReso;
            IsActiveUnitaDiPrezzo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneUnitaDiPrezzo && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsVisualizzaUnitaDiPrezzo") == "1";
            // Loaded only when brand labels per article are enabled. Otherwise it stays null and
            // every cell gets a null brand description.
            _marcheCollection = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo ? Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo() : null;

            LoadRigaPadre();

            LoadVariantiCollection(righeInCarrello, codiceDefaultSelected);

            // Resetting the selection goes through the SelectedItem setter, which also clears
            // IsSelected on the previous cell.
            ResetSelezioneCommand = new Command(() => { SelectedItem = null; });

            SearchByFilterCommand = new Command(SearchByFilter);
            ClearFilterCommand = new Command(ClearFilter);

            OrderByCodiceArticoloCommand = new Command(OrderByCodiceArticolo);
            OrderByPrezzoLordoCommand = new Command(OrderByPrezzoLordo);
            OrderByPrezzoScontiCommand = new Command(OrderByPrezzoSconti);
            OrderByPrezzoNettoCommand = new Command(OrderByPrezzoNetto);
            OrderByValoreRigaCommand = new Command(OrderByValoreRiga);
            OrderByPromozioneCommand = new Command(OrderByPromozione);
            OrderByUnitaMisuraCommand = new Command(OrderByUnitaMisura);
            OrderByQuantitaCommand = new Command(OrderByQuantita);
            OrderByDescrizioneArticoloCommand = new Command(OrderByDescrizioneArticolo);
            OrderByDisponibilitaCommand = new Command(OrderByDisponibilita);
            OrderByUltimoOrdinatoCommand = new Command(OrderByUltimoOrdinato);
        }

        #region <Riga Padre>

        public TestataOrdine TestataOrdine { get; private set; }
        public bool IsActiveUnitaDiPrezzo { get; private set; }
        public bool IsVisibleUnitaMisura { get; private set; }
        public Command ShowImagePadreCommand { get; private set; }

        public RigaOrdine RigaPadre { get; private set; }

        public List<CoppiaValori> DescrizioniArticolo { get; private set; }

        public DateTime DataRegistrazioneUltimoOrdinato { get; private set; }
        public decimal QuantitaUltimoOrdinato { get; private set; }
        public decimal QuantitaUltimoSaldato { get; private set; }

        public bool IsVisibleUltimoOrdinato { get; private set; }
        public bool IsVisibleQtaUltimoOrdinato { get; private set; }
        public bool IsVisibleQtaUltimoSaldato { get; private set; }

        public string ImmagineDisponibilita
        {
            get { return _immagineDisponibilita; }
            set { _immagineDisponibilita = value; RaisePropertyChanged(() => ImmagineDisponibilita); }
        }

        public bool IsSemaforoDisponibilitaVisible
        {
            get { return _isSemaforoDisponibilitaVisible; }
            set { _isSemaforoDisponibilitaVisible = value; RaisePropertyChanged(() => IsSemaforoDisponibilitaVisible); }
        }

        public bool IsDisponibilitaVisible
        {
            get { return _isDisponibilitaVisible; }
            set { _isDisponibilitaVisible = value; RaisePropertyChanged(() => IsDisponibilitaVisible); }
        }

        /// <summary>
        /// Fills the parent row's header data. The semaphore and availability flags also require a
        /// unit of measure, so an article without one shows neither.
        /// </summary>
        void LoadRigaPadre()
        {
            IsVisibleUnitaMisura = Utility.IsCodiceValorizzato(RigaPadre.art.UM);
            
            ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaPadre);
            IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaPadre) && IsVisibleUnitaMisura;
            IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, RigaPadre) && IsVisibleUnitaMisura;

            var ldesArticolo = GestioneProprietaEstese.GetListProprietaEsteseArticolo(Ambiente.ambienteCorrente, RigaPadre.art, true, true);
            // Each extended property becomes a pair. The label comes from a translation key built
            // on Valore1, and the value is Valore2 with every tag removed by a lazy match, so
            // "<b>Rosso</b>" becomes "Rosso". A null property list leaves DescrizioniArticolo
            // null.
            DescrizioniArticolo = ldesArticolo != null ? (from i in ldesArticolo
                                                          select new CoppiaValori(TranslateHelper.GetLabel($"DescrizioniEstesePopUp.{i.Valore1}"), Regex.Replace(i.Valore2, @"<.*?>", string.Empty))).ToList() : null;

            // Last-ordered rows of this parent are matched on CodicePadreVarianti against the
            // parent's internal code. With no collection or no match, the block is hidden and the
            // values below keep their defaults.
            var ultimoOrdinatoVarianteCollection = _ultimoOrdinatoCollection?.Where(i => i.CodicePadreVarianti == RigaPadre.art.CodiceInterno).ToList();
            IsVisibleUltimoOrdinato = ultimoOrdinatoVarianteCollection?.Any() == true;
            
            if (IsVisibleUltimoOrdinato)
            {
                // Aggregates over all matching rows: the latest registration date and the summed
                // ordered and settled quantities. Rows with ordered 10 and 5 and settled 0 and 4
                // give ordered 15 and settled 4.
                DataRegistrazioneUltimoOrdinato = ultimoOrdinatoVarianteCollection.Max(i => i.DataRegistrazione);
                QuantitaUltimoOrdinato= ultimoOrdinatoVarianteCollection.Sum(i => i.QuantitaOrdinata);
                QuantitaUltimoSaldato= ultimoOrdinatoVarianteCollection.Sum(i => i.QuantitaSaldata);

                // At most one quantity is shown, and settled takes precedence. Ordered 15 with
                // settled 4 shows only settled; ordered 15 with settled 0 shows only ordered; both
                // zero shows neither.
                IsVisibleQtaUltimoSaldato = QuantitaUltimoSaldato != Decimal.Zero;
                IsVisibleQtaUltimoOrdinato = !IsVisibleQtaUltimoSaldato && QuantitaUltimoOrdinato != Decimal.Zero;
            }

            // The parent's media popup opens at a fixed 700 by 500 size.
            ShowImagePadreCommand = new Command(() => 
            {
                PopUpManager.OpenFileMultimedialePopUp(RigaPadre.art, 700, 500);
            });
        }

        public Command ResetSelezioneCommand { get; set; }

        /// <summary>
        /// Starts as an empty instance, so non-iOS code can append to it before any reassignment.
        /// </summary>
        ObservableCollection<CellVariantiViewModel> _listaVarianti = new ObservableCollection<CellVariantiViewModel>();
        public ObservableCollection<CellVariantiViewModel> ListaVarianti
        {
            get { return _listaVarianti; }
            set { _listaVarianti = value; RaisePropertyChanged(() => ListaVarianti); }
        }

        /// <summary>
        /// Keeps the cells' IsSelected flags in step with the selection. The old cell is cleared
        /// before the swap and the new one is flagged after the change notifications. Assigning the
        /// cell that is already selected does nothing, not even notify.
        /// </summary>
        public CellVariantiViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null) { _selectedItem.IsSelected = false; }
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    RaisePropertyChanged(() => IsVisibleUnitaPrezzoCellaSelezionata);
                    RaisePropertyChanged(() => IsIconaResetSelezioneVisibile);
                    if (_selectedItem != null) { _selectedItem.IsSelected = true; }
                }
            }
        }

        /// <summary>
        /// Neither derived property has a backing field; the SelectedItem setter raises their
        /// change notifications.
        /// </summary>
        public bool IsVisibleUnitaPrezzoCellaSelezionata { get { return SelectedItem != null && IsActiveUnitaDiPrezzo; } }
        public bool IsIconaResetSelezioneVisibile { get { return SelectedItem != null; } }

        /// <summary>
        /// Builds every child cell once. It reads the cart codes, optionally asks the search screen
        /// for its article list, loads the children, overlays any cart rows, applies the initial
        /// sort from _codiceOrdinamento and fills the visible list. From a search, the selectors
        /// fill the list and close the loading popup; from the cart, both happen here.
        /// </summary>
        async void LoadVariantiCollection(List<RigaOrdine> righeInCarrello, string codiceDefaultSelected)
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);

            // The await yields for 150 ms before the synchronous work below, giving the UI a
            // chance to display the loading popup opened just above.
            await Task.Delay(150);

            _articoliInCarrello = GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, TestataOrdine);
            // Reset before the request, so a missing reply passes null to the child loader and
            // marks no cell as part of the search.
            _articoliDaRicerca = null;

            if (!_isFromCarrello)
            {
                // One-shot reply handler that unsubscribes itself on its first call. It is
                // registered before the request is sent because MessagingCenter delivers
                // synchronously. _articoliDaRicerca is read right after Send, so only a reply
                // delivered during that Send affects this load.
                MessagingCenter.Subscribe<List<Articolo>>(this, string.Format("SetListaArticoliFiltrataXCaricamentoVarianti_{0}", _functionId), (articoliCoinvolti) =>
                {
                    MessagingCenter.Unsubscribe<List<Articolo>>(this, string.Format("SetListaArticoliFiltrataXCaricamentoVarianti_{0}", _functionId));

                    _articoliDaRicerca = articoliCoinvolti;
                });

                MessagingCenter.Send(string.Empty, string.Format("GetListaArticoliFiltrataXCaricamentoVarianti_{0}", _functionId));
            }

            var righeOrdineFiglie = GestioneArticolo.GetListaVariantiFigliFromPadre(Ambiente.ambienteCorrente, TestataOrdine, RigaPadre, _articoliDaRicerca);
            
            // Cart rows are matched to children by internal code. A match takes the cart's row id,
            // pricing, quantity and promotion code, and unmatched cart rows are ignored. If two
            // cart rows share a code, the later one overwrites the earlier.
            if (righeInCarrello != null)
            {
                foreach (var rigaInCarrello in righeInCarrello)
                {
                    var rigaFiltrata = righeOrdineFiglie.FirstOrDefault(i => i.art.CodiceInterno == rigaInCarrello.art.CodiceInterno);
                    
                    if (rigaFiltrata != null)
                    {
                        rigaFiltrata.IdRiga = rigaInCarrello.IdRiga;
                        rigaFiltrata.PrezzaturaImputata = rigaInCarrello.PrezzaturaImputata;
                        rigaFiltrata.QuantitaImputata = rigaInCarrello.QuantitaImputata;
                        rigaFiltrata.CodicePromozione = rigaInCarrello.CodicePromozione;
                    }
                }

                // The parent's quantity becomes the sum over all children, for example 6 + 0 + 12
                // = 18.
                RigaPadre.QuantitaImputata = righeOrdineFiglie.Sum(i => i.QuantitaImputata);
            }

            var variantiCollection = righeOrdineFiglie.Select(i => GetCellVarianti(i)).ToList();
            // _codiceOrdinamento picks the initial sort. "1" puts the newest last-ordered date
            // first. "3", "4" and "5" put articles with IsSuPrenotazione, IsNuovo or
            // IsInEsaurimento true first, then sort by code. Any other value, including null,
            // sorts by code ascending.
            switch (_codiceOrdinamento)
            {
                case "1":
                    variantiCollection = variantiCollection.OrderByDescending(i => i.DataRegistrazioneUltimoOrdinato).ToList();
                    // Stored in the field without a change notification. The OrderBy methods
                    // compare against it on the next press, so pressing the last-ordered column
                    // then switches to ascending.
                    _tipoOrdinamento = -(int)VariantiOrderParameter.UltimoOrdinato;
                    IsOrdinamentoCrescente = false;
                    break;
                case "3":
                    variantiCollection = variantiCollection.OrderByDescending(i => i.RigaOrdine.art.IsSuPrenotazione).ThenBy(i => i.RigaOrdine.art.Codice).ToList();
                    _tipoOrdinamento = (int)VariantiOrderParameter.Nuovo;
                    IsOrdinamentoCrescente = true;
                    break;
                case "4":
                    variantiCollection = variantiCollection.OrderByDescending(i => i.RigaOrdine.art.IsNuovo).ThenBy(i => i.RigaOrdine.art.Codice).ToList();
                    _tipoOrdinamento = (int)VariantiOrderParameter.Nuovo;
                    IsOrdinamentoCrescente = true;
                    break;
                case "5":
                    variantiCollection = variantiCollection.OrderByDescending(i => i.RigaOrdine.art.IsInEsaurimento).ThenBy(i => i.RigaOrdine.art.Codice).ToList();
                    _tipoOrdinamento = (int)VariantiOrderParameter.Nuovo;
                    IsOrdinamentoCrescente = true;
                    break;
                default:
                    variantiCollection = variantiCollection.OrderBy(i => i.RigaOrdine.art.Codice).ToList();
                    _tipoOrdinamento = (int)VariantiOrderParameter.Codice;
                    IsOrdinamentoCrescente = true;
                    break;
            }

            // A fresh list copy. The sort methods later replace this reference instead of sorting
            // in place.
            VariantiCompleteCollection = variantiCollection.ToList();
            
            // The last-ordered sort column is offered only if at least one cell has last-ordered
            // data.
            IsVisibleOrderByUltimoOrdinato = VariantiCompleteCollection.Any(i => i.IsVisibleUltimoOrdinato);

            if (!_isFromCarrello)
            {
                // Turns on one selector, whose setter fills ListaVarianti and closes the loading
                // popup.
                InitializeSelettori();
            }
            else
            {
                // On iOS the visible collection is replaced with a new instance, which raises
                // ListaVarianti's change notification. Elsewhere, cells are appended one by one to
                // the existing instance. Every method that rebuilds the list uses the same split.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ListaVarianti = new ObservableCollection<CellVariantiViewModel>(VariantiCompleteCollection);
                }
                else
                {
                    VariantiCompleteCollection.ForEach(i => ListaVarianti.Add(i));
                }

                // Set through the field, so the setter does not reload the list that was just
                // filled; the other toggles stay false.
                _isToggledSelettoreTutti = true;
                // Preselects the child whose internal code matches; no match, including a null
                // code, leaves nothing selected.
                SelectedItem = ListaVarianti.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == codiceDefaultSelected);

                SetTotaleArticoli();
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Builds one cell and sets the row's IsInserted from the cart codes, so
        /// _articoliInCarrello must already be loaded. Each command closure captures its own cell,
        /// and every action first makes that cell the SelectedItem.
        /// </summary>
        CellVariantiViewModel GetCellVarianti(RigaOrdine rigaOrdine)
        {
            rigaOrdine.IsInserted = _articoliInCarrello.Any(i => rigaOrdine.art.CodiceInterno == i);
            // A row counts as part of the search only if _articoliDaRicerca is non-null and
            // contains its internal code.
            var isInerenteARicerca = _articoliDaRicerca?.Any(i => i.CodiceInterno == rigaOrdine.art.CodiceInterno) == true;
            var isPrezzaturaMancanteRigaOrdine = GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine);
            var descrMarcaArticolo = _marcheCollection?.FirstOrDefault(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;

            CellVariantiViewModel cellVariante = new CellVariantiViewModel(rigaOrdine, descrMarcaArticolo, isPrezzaturaMancanteRigaOrdine, IsActiveUnitaDiPrezzo, isInerenteARicerca, _isOrdineDiReso);
            cellVariante.LoadUltimoOrdinatoArticolo(_ultimoOrdinatoCollection);

            var promozioniDisponibiliCodici = _promozioniDisponibili?.Select(i => i.CodicePromozione).ToList();
            // The && short-circuits, so with promotions disabled or on a return order the
            // eligibility check is skipped and the cell is not promotable.
            cellVariante.IsRigaPromozionabile = _isAbilitataGestionePromozioni && GestioneDocumento.IsRigaOrdinePromozionabileRicerca(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, promozioniDisponibiliCodici, _articoliInPromozioneDisponibili, false);

            cellVariante.ChangeScontiCommand = new Command(() => { ChangeScontiRigaSelezionata(cellVariante); });
            cellVariante.ChangeImballiCommand = new Command(() => { ChangeImballiRigaSelezionata(cellVariante); });
            cellVariante.SetPromoCommand = new Command(() => { SetPromoRigaSelezionata(cellVariante); });
            cellVariante.DiminuzioneQuantitaCommand = new Command(() => { DiminuzioneQuantitaRigaSelezionata(cellVariante); });
            cellVariante.AumentoQuantitaCommand = new Command(() => { AumentoQuantitaRigaSelezionata(cellVariante); });
            cellVariante.ShowArrivoMerceCommand = new Command(() => { ShowArrivoMerce(cellVariante); });
            cellVariante.ShowUltimoOrdinatoCommand = new Command(() => { ShowUltimoOrdinato(cellVariante); });

            return cellVariante;
        }

        /// <summary>
        /// Opens the discounts editor for a cell, and ignores articles whose state code equals the
        /// exception state. A row already in the cart gets the already-inserted prompt first, but
        /// only when the panel came from a search and the local row has no quantity and no price
        /// change. Otherwise the editor opens directly.
        /// </summary>
        void ChangeScontiRigaSelezionata(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
            {
                return;
            }
            else
            {
                // True when the local copy has already been edited here, through a positive
                // quantity or a changed net or gross price; such rows skip the prompt.
                bool isAlreadyInserted = SelectedItem.RigaOrdine.QuantitaImputata > decimal.Zero || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

                if (SelectedItem.RigaOrdine.IsInserted && !_isFromCarrello && !isAlreadyInserted)
                {
                    // Request and reply: the handler is registered first, then the code is sent on
                    // GetListaRigheCarrelloByCodice. The handler unsubscribes itself on its first
                    // reply and shows the existing cart rows in a popup.
                    MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId), (righe) =>
                    {
                        MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId));

                        RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                        PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                        rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();

                            // Choosing to modify an existing row takes the first listed row if
                            // none was picked. It then closes this panel through CloseCommand and
                            // sends that row id on RicercaToCarrello. Otherwise the editor opens
                            // on the local row.
                            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                            {
                                if (rigaOrdineGiaInseritaPopUp.ItemSelezionato == null)
                                {
                                    rigaOrdineGiaInseritaPopUp.ItemSelezionato = rigaOrdineGiaInseritaPopUp.ListaRigheGiaInserite.FirstOrDefault();
                                }

                                CloseCommand?.Execute(null);
                                MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", _functionId));
                            }
                            else
                            {
                                OpenScontiImballiRigaSelezionata(false);
                            }
                        });

                    });

                    MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", _functionId));
                }
                else
                {
                    OpenScontiImballiRigaSelezionata(false);
                }
            }
        }

        /// <summary>
        /// Same flow as ChangeScontiRigaSelezionata, but it requests the packaging tab, which also
        /// enables the keypad routes in OpenScontiImballiRigaSelezionata.
        /// </summary>
        void ChangeImballiRigaSelezionata(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
            {
                return;
            }
            else
            {
                bool isAlreadyInserted = SelectedItem.RigaOrdine.QuantitaImputata > decimal.Zero || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

                if (SelectedItem.RigaOrdine.IsInserted && !_isFromCarrello && !isAlreadyInserted)
                {
                    MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId), (righe) =>
                     {
                         MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId));

                         RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                         PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                         rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                         rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                         {
                             PopUpManager.ClosePopUp();

                             if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                             {
                                 // Modify closes the panel and hands the chosen row id to the cart
                                 // through RicercaToCarrello.
                                 CloseCommand?.Execute(null);
                                 MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", _functionId));
                             }
                             else
                             {
                                 OpenScontiImballiRigaSelezionata(true);
                             }
                         });

                     });

                    MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", _functionId));
                }
                else
                {
                    OpenScontiImballiRigaSelezionata(true);
                }
            }
        }

        /// <summary>
        /// Sends the selected row on OpenPromozioniXVarianti so the owner screen opens promotions,
        /// after the same already-in-cart prompt the other actions use. Rows with additional
        /// descriptions or missing pricing get an alert instead, and both conditions show the same
        /// text.
        /// </summary>
        void SetPromoRigaSelezionata(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            if (!SelectedItem.RigaOrdine.IsRigaConDescrizioniAggiuntive && !SelectedItem.IsPrezzaturaMancante)
            {
                bool isAlreadyInserted = SelectedItem.RigaOrdine.QuantitaImputata > decimal.Zero || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

                if (SelectedItem.RigaOrdine.IsInserted && !_isFromCarrello && !isAlreadyInserted)
                {
                    MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId), (righe) =>
                    {
                        MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId));
                        
                        RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                        PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                        rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();

                            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                            {
                                if (rigaOrdineGiaInseritaPopUp.ItemSelezionato == null)
                                {
                                    rigaOrdineGiaInseritaPopUp.ItemSelezionato = rigaOrdineGiaInseritaPopUp.ListaRigheGiaInserite.FirstOrDefault();
                                }

                                CloseCommand?.Execute(null);
                                MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", _functionId));
                            }
                            else
                            {
                                // The row object itself is the payload, so the promotion screen
                                // works on this cell's row.
                                MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenPromozioniXVarianti_{0}", _functionId));
                            }

                        });
                    });

                    MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", _functionId));
                }
                else
                {
                    MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenPromozioniXVarianti_{0}", _functionId));
                }
            }
            else
            {
                PopUpManager.OpenAlertPopUp("Attenzione", "Promozione non applicabile perchè la riga selezionata ha la prezzatura mancante.", "Ok", 400, 250);
            }
        }

        /// <summary>
        /// Lowers the quantity by one minimum packaging unit, after the already-in-cart prompt when
        /// it applies. No lower bound is applied here: quantity 0 with a packaging of 6 proposes
        /// -6, and ModificaQuantita's check decides whether that is accepted.
        /// </summary>
        void DiminuzioneQuantitaRigaSelezionata(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            bool isAlreadyInserted = SelectedItem.RigaOrdine.QuantitaImputata > decimal.Zero || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

            if (SelectedItem.RigaOrdine.IsInserted && !_isFromCarrello && !isAlreadyInserted)
            {
                MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId), (righe) =>
                {
                    MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId));

                    RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                    PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                    rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                        {
                            CloseCommand?.Execute(null);
                            MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", _functionId));
                        }
                        else
                        {
                            // Read inside the callback, so SelectedItem must still be this cell
                            // when the user confirms.
                            decimal nuovaQuantita = SelectedItem.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                            ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
                        }
                    });

                });

                MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", _functionId));
            }
            else
            {
                decimal nuovaQuantita = SelectedItem.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
            }
        }

        /// <summary>
        /// Raises the quantity by one minimum packaging unit: quantity 0 with a packaging of 6
        /// becomes 6, then 12 on the next press. When the AbilitatoPromo setting is "1" and the
        /// cell is promotable, the promotion request goes out first. The increase is applied right
        /// after, without waiting for that request.
        /// </summary>
        void AumentoQuantitaRigaSelezionata(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            bool isAlreadyInserted = SelectedItem.RigaOrdine.QuantitaImputata > decimal.Zero || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

            if (SelectedItem.RigaOrdine.IsInserted && !_isFromCarrello && !isAlreadyInserted)
            {
                MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId), (righe) =>
                {
                    MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", _functionId));

                    RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                    PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                    rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                        {
                            CloseCommand?.Execute(null);
                            MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", _functionId));
                        }
                        else
                        {
                            // Same promotion-then-increase order as the direct path below.
                            if (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "AbilitatoPromo") == "1"
                                && SelectedItem.IsRigaPromozionabile)
                            {
                                SetPromoRigaSelezionata(SelectedItem);
                            }

                            decimal nuovaQuantita = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                            ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
                        }
                    });
                });
                MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", _functionId));
            }
            else
            {
                // On this path the prompt conditions are false, so SetPromoRigaSelezionata sends
                // its request directly. The exception is a row with additional descriptions or
                // missing pricing: its alert opens and the quantity still increases.
                if (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "AbilitatoPromo") == "1"
                                && SelectedItem.IsRigaPromozionabile)
                {
                    SetPromoRigaSelezionata(SelectedItem);
                }

                decimal nuovaQuantita = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
            }
        }

        /// <summary>
        /// Refreshes availability only for a cell that shows availability. It passes true where
        /// OpenArrivoMerciFigliaVarianti passes the message flag.
        /// </summary>
        void ShowArrivoMerce(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            if (SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, true, cellaGraficaVarianti: SelectedItem);
            }
        }

        /// <summary>
        /// Calls the last-ordered service only when GestioneParametri enables it; otherwise the
        /// press just selects the cell.
        /// </summary>
        void ShowUltimoOrdinato(CellVariantiViewModel cellVariante)
        {
            SelectedItem = cellVariante;

            if (GestioneParametri.IsAbilitatoServiceUltimoOrdinato(Ambiente.ambienteCorrente))
            {
                Utility_view.CallServiceUltimoOrdinato(TestataOrdine, SelectedItem.RigaOrdine);
            }
        }

        /// <summary>
        /// Chooses one of three editors for SelectedItem. A plain numeric keypad opens for rows
        /// accepted by IsRigaOrdineSenzaImballiConQuantitaDecimali, when the packaging tab is
        /// requested and the gift clause holds. Otherwise applicability maps null to None, true to
        /// SoloImballi and false to SoloSconti. The packaging keypad opens if requested, the type
        /// is not SoloSconti and the parameter allows it; failing that, the full discounts and
        /// packaging popup opens.
        /// </summary>
        void OpenScontiImballiRigaSelezionata(bool isApriTabImballi)
        {
            if (GestioneDocumento.IsRigaOrdineSenzaImballiConQuantitaDecimali(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine)
                    && isApriTabImballi
                    && (!SelectedItem.RigaOrdine.IsRigaOmaggio || ( SelectedItem.RigaOrdine.IsRigaOmaggio && Ambiente.ambienteCorrente.ParametriDAL.IsOmaggioLibero) ))
            {
                // The keypad starts from the current quantity, and its result goes through
                // ModificaQuantita like every other edit.
                TastierinoPopUpViewModel tastierinoPopUp = new TastierinoPopUpViewModel(SelectedItem.RigaOrdine.QuantitaImputata, true, 400, 400);
                PopUpManager.OpenPopUp(tastierinoPopUp);

                tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    var inputNumber = tastierinoPopUp.NumberResult;

                    ModificaQuantita(SelectedItem.RigaOrdine, inputNumber);
                });
            }
            else
            {
                bool? isRigaApplicabile = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine);
                ScontiAndImballiViewModel.TypeScontiImballi scontiImballiType = isRigaApplicabile != null ? (isRigaApplicabile == true ? ScontiAndImballiViewModel.TypeScontiImballi.SoloImballi : ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti) : ScontiAndImballiViewModel.TypeScontiImballi.None;

                if (isApriTabImballi && scontiImballiType != ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti && GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente))
                {
                    TastierinoXImballiPopUpViewModel tastierinoXImballiPopUp = new TastierinoXImballiPopUpViewModel(SelectedItem.RigaOrdine, 450, 450);
                    PopUpManager.OpenPopUp(tastierinoXImballiPopUp);

                    tastierinoXImballiPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        var inputNumber = tastierinoXImballiPopUp.InputNumber;

                        ModificaQuantita(SelectedItem.RigaOrdine, inputNumber);
                    });
                }
                else
                {
                    // The popup edits a clone, so closing it leaves the row untouched. On confirm
                    // the pricing is copied back before the quantity check, so it stays even if
                    // ModificaQuantita rejects the quantity.
                    ScontiAndImballiViewModel pop = new ScontiAndImballiViewModel(TestataOrdine, SelectedItem.RigaOrdine.Clone() as RigaOrdine, scontiImballiType, isApriTabImballi, 750, 600);
                    PopUpManager.OpenPopUp(pop);

                    pop.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        SelectedItem.RigaOrdine.PrezzaturaImputata = pop.RigaOrdine.PrezzaturaImputata;
                        ModificaQuantita(SelectedItem.RigaOrdine, pop.RigaOrdine.QuantitaImputata);
                    });
                }
            }
        }

        /// <summary>
        /// Triggered by message. Opens the last-sold popup for the selected child; on confirm the
        /// cell takes the copied row, the parent quantity is summed again over the visible list and
        /// the confirm button is updated.
        /// </summary>
        void OpenUltimoVendutoFigliaVarianti()
        {
            UltimoVendutoPopUpViewModel ultimoVendutoPopUpViewModel = new UltimoVendutoPopUpViewModel(SelectedItem.RigaOrdine, TestataOrdine);
            PopUpManager.OpenPopUp(ultimoVendutoPopUpViewModel);

            ultimoVendutoPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
            ultimoVendutoPopUpViewModel.ConfirmPressed += (s, e) =>
            {
                PopUpManager.ClosePopUp();

                SelectedItem.SetNewRigaOrdine(ultimoVendutoPopUpViewModel.RigaOrdineCopiata);
                RigaPadre.QuantitaImputata = ListaVarianti.Sum(i => i.RigaOrdine.QuantitaImputata);

                ControlloConfermaVisibility();
            };
        }

        /// <summary>
        /// Triggered by message. Opens the gift popup for the selected child. On confirm it writes
        /// the popup's row to the order directly and asks the owner to refresh totals and the cart,
        /// then reloads cart data here with the same child kept selected. The ref result is not
        /// read.
        /// </summary>
        void OpenOmaggioFigliaVarianti()
        {
            var omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, false, 650, 450);
            PopUpManager.OpenPopUp(omaggioArticoloPopUp);

            omaggioArticoloPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            omaggioArticoloPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                int result = default(int);
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, omaggioArticoloPopUp.RigaOrdine, TestataOrdine, ref result, null, true);

                MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", _functionId));
                MessagingCenter.Send(string.Empty, string.Format("AddCarrello_{0}", _functionId));

                ReloadDatiAggiuntaCarrello(SelectedItem.RigaOrdine.art.CodiceInterno);
            });
        }

        /// <summary>
        /// Same flow as OpenOmaggioFigliaVarianti, with the popup's flag set to true.
        /// </summary>
        void OpenDescrizioneAggiuntivaFigliaVarianti()
        {
            var omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, true, 650, 450);
            PopUpManager.OpenPopUp(omaggioArticoloPopUp);

            omaggioArticoloPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            omaggioArticoloPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                int result = default(int);
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, omaggioArticoloPopUp.RigaOrdine, TestataOrdine, ref result, null, true);

                MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", _functionId));
                MessagingCenter.Send(string.Empty, string.Format("AddCarrello_{0}", _functionId));

                ReloadDatiAggiuntaCarrello(SelectedItem.RigaOrdine.art.CodiceInterno);
            });
        }

        /// <summary>
        /// Skips parent-variant articles and cells that hide availability.
        /// </summary>
        void OpenArrivoMerciFigliaVarianti(bool isDefaultTabSaldi)
        {
            if (!SelectedItem.RigaOrdine.art.IsArticoloPadreVarianti() && SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, isDefaultTabSaldi, cellaGraficaVarianti: SelectedItem);
            }
        }

        /// <summary>
        /// Validates a proposed quantity with ControlloQuantitaInserita. Corretta applies it,
        /// recalculates pricing, refreshes SelectedItem's bindings, sums the parent again and
        /// returns with no alert; Disponibilita does the same and then warns. Every other result
        /// leaves the row unchanged and only opens an alert. rigaOrdine must be SelectedItem's row,
        /// since that is the cell refreshed.
        /// </summary>
        void ModificaQuantita(RigaOrdine rigaOrdine, decimal nuovaQuantita)
        {
            var titolo = string.Empty;
            var descrizione = string.Empty;

            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, nuovaQuantita))
            {
                case ControlloQuantitaInseritaReturnValues.Corretta:
                    {
                        rigaOrdine.QuantitaImputata = nuovaQuantita;
                        GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                        // RefreshBinding runs on SelectedItem, not on a cell looked up from
                        // rigaOrdine.
                        SelectedItem.RefreshBinding();
                        // The parent total sums ListaVarianti, the visible subset: visible
                        // children at 6 and 12 give 18.
                        RigaPadre.QuantitaImputata = ListaVarianti.Sum(i => i.RigaOrdine.QuantitaImputata);
                        ControlloConfermaVisibility();
                    }
                    return;

                case ControlloQuantitaInseritaReturnValues.Disponibilita:
                    {
                        rigaOrdine.QuantitaImputata = nuovaQuantita;
                        GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                        SelectedItem.RefreshBinding();

                        RigaPadre.QuantitaImputata = ListaVarianti.Sum(i => i.RigaOrdine.QuantitaImputata);
                        ControlloConfermaVisibility();

                        titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                        descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    }
                    break;

                case ControlloQuantitaInseritaReturnValues.ImballoMinimo:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;

                case ControlloQuantitaInseritaReturnValues.RelazioneRicaricoSconti:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Lapromozionepresentaanomalie");
                    break;

                case ControlloQuantitaInseritaReturnValues.StatoArticoloInEsaurimento:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Articoloinesaurimentoscorta");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.StatoArticoloNuovo:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloNuovo");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.StatoArticoloStagionale:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloStagionale");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.StatoArticoloPrenotazione:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloSuPrenotazione");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.RelazioneMinimoVendibileMassimoVendibile:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    descrizione = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.AliquotaIvaNonCaricata:
                    // These two texts are literal, not translated.
                    titolo = "Attenzione! Impossibile Inserire Nel Carrello";
                    descrizione = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }

            // Reached by every case except Corretta. A result matched by no case leaves both texts
            // empty and still opens the alert.
            PopUpManager.OpenAlertPopUp(titolo, descrizione, TranslateHelper.GetLabel("GrigliaArticoliView.Ok"), width: 400, height: 250);
        }

        /// <summary>
        /// Public so the owner can call it after cart changes. Re-reads the cart codes, reloads
        /// only the cells whose articles are in the cart, and reselects the cell with the given
        /// code, clearing the selection if none matches. Then it updates the cart selector and the
        /// confirm button.
        /// </summary>
        public void ReloadDatiAggiuntaCarrello(string codiceDefaultSelected)
        {
            _articoliInCarrello = GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, TestataOrdine);
            VariantiCompleteCollection.Where(i => _articoliInCarrello.Contains(i.RigaOrdine.art.CodiceInterno)).ForEach(i => i.ReloadDatiRigaOrdine(TestataOrdine));

            SelectedItem = VariantiCompleteCollection.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == codiceDefaultSelected);
            IsVisibleSelettoreInCarrello = VariantiCompleteCollection.Any(i => i.RigaOrdine.IsInserted);
            
            ControlloConfermaVisibility();
        }
        #endregion

        #region <Selettori>

        /// <summary>
        /// Setting true clears the other toggles and reloads the full list. Setting false while no
        /// other toggle is on snaps it back to true, with a second notification so the bound switch
        /// returns on.
        /// </summary>
        public bool IsToggledSelettoreTutti
        {
            get
            {
                return _isToggledSelettoreTutti;
            }
            set
            {
                if (_isToggledSelettoreTutti != value)
                {
                    _isToggledSelettoreTutti = value;
                    RaisePropertyChanged(() => IsToggledSelettoreTutti);

                    if (_isToggledSelettoreTutti == true)
                    {
                        // Each of these either is already false or finds this toggle true, so no
                        // reload or revert happens in those setters.
                        IsToggledSelettoreFiltrati = false;
                        IsToggledSelettorePromozionabili = false;
                        IsToggledSelettoreFiltroManuale = false;
                        IsToggledSelettoreInCarrello = false;

                        LoadListaFiltrataPerSelettori();
                    }
                    else if (IsToggledSelettoreTutti == false 
                             && IsToggledSelettoreFiltrati == false
                             && IsToggledSelettorePromozionabili == false
                             && IsToggledSelettoreFiltroManuale == false
                             && IsToggledSelettoreInCarrello == false)
                    {
                        _isToggledSelettoreTutti = true;
                        RaisePropertyChanged(() => IsToggledSelettoreTutti);
                    }
                }
            }
        }

        /// <summary>
        /// Same radio rule; selects the cells that are part of the calling search.
        /// </summary>
        public bool IsToggledSelettoreFiltrati
        {
            get
            {
                return _isToggledSelettoreFiltrati;
            }
            set
            {
                if (_isToggledSelettoreFiltrati != value)
                {
                    _isToggledSelettoreFiltrati = value;
                    RaisePropertyChanged(() => IsToggledSelettoreFiltrati);

                    if (_isToggledSelettoreFiltrati == true)
                    {
                        IsToggledSelettoreTutti = false;
                        IsToggledSelettorePromozionabili = false;
                        IsToggledSelettoreFiltroManuale = false;
                        IsToggledSelettoreInCarrello = false;

                        LoadListaFiltrataPerSelettori();
                    }
                    else if (IsToggledSelettoreTutti == false
                            && IsToggledSelettoreFiltrati == false
                            && IsToggledSelettorePromozionabili == false
                            && IsToggledSelettoreFiltroManuale == false
                            && IsToggledSelettoreInCarrello == false)
                    {
                        _isToggledSelettoreFiltrati = true;
                        RaisePropertyChanged(() => IsToggledSelettoreFiltrati);
                    }
                }
            }
        }

        /// <summary>
        /// Same radio rule; selects promotable cells.
        /// </summary>
        public bool IsToggledSelettorePromozionabili
        {
            get
            {
                return _isToggledSelettorePromozionabili;
            }
            set
            {
                if (_isToggledSelettorePromozionabili != value)
                {
                    _isToggledSelettorePromozionabili = value;
                    RaisePropertyChanged(() => IsToggledSelettorePromozionabili);

                    if (_isToggledSelettorePromozionabili == true)
                    {
                        IsToggledSelettoreTutti = false;
                        IsToggledSelettoreFiltrati = false;
                        IsToggledSelettoreFiltroManuale = false;
                        IsToggledSelettoreInCarrello = false;

                        LoadListaFiltrataPerSelettori();
                    }
                    else if (IsToggledSelettoreTutti == false
                            && IsToggledSelettoreFiltrati == false
                            && IsToggledSelettorePromozionabili == false
                            && IsToggledSelettoreFiltroManuale == false
                            && IsToggledSelettoreInCarrello == false)
                    {
                        _isToggledSelettorePromozionabili = true;
                        RaisePropertyChanged(() => IsToggledSelettorePromozionabili);
                    }
                }
            }
        }

        /// <summary>
        /// Same radio rule, and it also drives IsVisibleFiltroManuale.
        /// LoadListaFiltrataPerSelettori has no manual branch, so turning this on shows the whole
        /// collection until SearchByFilter narrows it. FocusFiltroManuale is raised after the load
        /// starts.
        /// </summary>
        public bool IsToggledSelettoreFiltroManuale
        {
            get
            {
                return _isToggledSelettoreFiltroManuale;
            }
            set
            {
                if (_isToggledSelettoreFiltroManuale != value)
                {
                    _isToggledSelettoreFiltroManuale = value;
                    RaisePropertyChanged(() => IsToggledSelettoreFiltroManuale);
                    RaisePropertyChanged(() => IsVisibleFiltroManuale);

                    if (_isToggledSelettoreFiltroManuale == true)
                    {
                        IsToggledSelettoreTutti = false;
                        IsToggledSelettoreFiltrati = false;
                        IsToggledSelettorePromozionabili = false;
                        IsToggledSelettoreInCarrello = false;

                        LoadListaFiltrataPerSelettori();
                        FocusFiltroManuale?.Invoke(null, null);
                    }
                    else if (IsToggledSelettoreTutti == false
                            && IsToggledSelettoreFiltrati == false
                            && IsToggledSelettorePromozionabili == false
                            && IsToggledSelettoreFiltroManuale == false
                            && IsToggledSelettoreInCarrello == false)
                    {
                        _isToggledSelettoreFiltroManuale = true;
                        RaisePropertyChanged(() => IsToggledSelettoreFiltroManuale);
                    }
                }
            }
        }

        /// <summary>
        /// Same radio rule; selects the cells whose rows are in the cart.
        /// </summary>
        public bool IsToggledSelettoreInCarrello
        {
            get
            {
                return _isToggledSelettoreInCarrello;
            }
            set
            {
                if (_isToggledSelettoreInCarrello != value)
                {
                    _isToggledSelettoreInCarrello = value;
                    RaisePropertyChanged(() => IsToggledSelettoreInCarrello);

                    if (_isToggledSelettoreInCarrello == true)
                    {
                        IsToggledSelettoreTutti = false;
                        IsToggledSelettoreFiltrati = false;
                        IsToggledSelettorePromozionabili = false;
                        IsToggledSelettoreFiltroManuale = false;

                        LoadListaFiltrataPerSelettori();
                    }
                    else if (IsToggledSelettoreTutti == false
                            && IsToggledSelettoreFiltrati == false
                            && IsToggledSelettorePromozionabili == false
                            && IsToggledSelettoreFiltroManuale == false
                            && IsToggledSelettoreInCarrello == false)
                    {
                        _isToggledSelettoreInCarrello = true;
                        RaisePropertyChanged(() => IsToggledSelettoreInCarrello);
                    }
                }
            }
        }

        public bool IsVisibleSelettoreFiltrati
        {
            get { return _isVisibleSelettoreFiltrati; }
            set { _isVisibleSelettoreFiltrati = value; RaisePropertyChanged(() => IsVisibleSelettoreFiltrati); }
        }

        public bool IsVisibleSelettorePromozionabili
        {
            get { return _isVisibleSelettorePromozionabili; }
            set { _isVisibleSelettorePromozionabili = value; RaisePropertyChanged(() => IsVisibleSelettorePromozionabili); }
        }

        public bool IsVisibleSelettoreInCarrello
        {
            get { return _isVisibleSelettoreInCarrello; }
            set { _isVisibleSelettoreInCarrello = value; RaisePropertyChanged(() => IsVisibleSelettoreInCarrello); }
        }

        /// <summary>
        /// Sets selector visibility from the complete collection, then turns on one selector, which
        /// loads the list. Promo from the parent wins over Filtrati, and Filtrati wins over Tutti.
        /// </summary>
        void InitializeSelettori()
        {
            var countRicerca = _articoliDaRicerca != null ? VariantiCompleteCollection.Count(i => i.IsInerenteARicerca) : 0;

            // Filtrati shows only if the search matches some but not all children: 3 of 10 shows
            // it, while 0 or 10 of 10 hides it.
            IsVisibleSelettoreFiltrati = countRicerca != 0 && countRicerca != VariantiCompleteCollection.Count;
            IsVisibleSelettorePromozionabili = VariantiCompleteCollection.Any(i => i.IsRigaPromozionabile);
            IsVisibleSelettoreInCarrello = VariantiCompleteCollection.Any(i => i.RigaOrdine.IsInserted);

            if (_isFromPromoPadre)
            {
                IsToggledSelettorePromozionabili = true;
            }
            else if (IsVisibleSelettoreFiltrati == true)
            {
                IsToggledSelettoreFiltrati = true;
            }
            else
            {
                IsToggledSelettoreTutti = true;
            }
        }

        /// <summary>
        /// Rebuilds ListaVarianti for the active selector in the current sort order and keeps the
        /// previous selection by internal code. If exactly one cell is visible, it is selected even
        /// when it was not the previous one.
        /// </summary>
        async void LoadListaFiltrataPerSelettori()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);

            // Captured before clearing, since SelectedItem is set to null next.
            string riferimentoSelezionato = SelectedItem?.RigaOrdine.art.CodiceInterno;

            SelectedItem = null;
            ClearListaVarianti();

            IEnumerable<CellVariantiViewModel> lista;
            
            // Checked in this order. When none of these three is on, whether Tutti or the manual
            // filter is active, the whole collection is shown.
            if (IsToggledSelettorePromozionabili)
            {
                lista = VariantiCompleteCollection.Where(i => i.IsRigaPromozionabile);
            }
            else if (IsToggledSelettoreFiltrati)
            {
                lista = VariantiCompleteCollection.Where(i => i.IsInerenteARicerca);
            }
            else if (IsToggledSelettoreInCarrello)
            {
                lista = VariantiCompleteCollection.Where(i => i.RigaOrdine.IsInserted);
            }
            else
            {
                lista = VariantiCompleteCollection;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaVarianti = new ObservableCollection<CellVariantiViewModel>(lista);
            }
            else
            {
                lista.ForEach(i => ListaVarianti.Add(i));
            }

            if (ListaVarianti.Count == 1)
            {
                SelectedItem = ListaVarianti.FirstOrDefault();
            }
            else
            {
                SelectedItem = ListaVarianti.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == riferimentoSelezionato);
            }

            // The list scrolls back to its start and the count label is refreshed before the
            // loading popup closes.
            ScollListToStart?.Invoke(null, null);

            SetTotaleArticoli();
            PopUpManager.ClosePopUpCaricamento();

            // After a barcode search, on the first load only, with minimum packaging addition
            // enabled, one packaging unit is added to the selected variant. The variant is also
            // confirmed into the cart when automatic addition is on.
            if(_isRicercaXBarcode && _isAggiuntaImballoMinimo && SelectedItem != null)
            {
                // ConfirmCommand runs as soon as this command returns, without waiting for any
                // popup or request it started.
                SelectedItem.AumentoQuantitaCommand?.Execute(null);
                
                if (_isAggiuntaAutomatica)
                {
                    ConfirmCommand?.Execute(null);
                }
            }
            // Cleared on every call, so the barcode step applies only to the first load even when
            // nothing was selected.
            _isRicercaXBarcode = false;
        }

        #endregion

        #region <Filtro>

        public Command SearchByFilterCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }

        public string SearchFilter
        {
            get { return _searchFilter; }
            // Setting the text does not run the search; SearchByFilterCommand does.
            set
            {
                _searchFilter = value;
                RaisePropertyChanged(() => SearchFilter);
            }
        }

        /// <summary>
        /// Mirrors the manual toggle, whose setter raises this property's notification.
        /// </summary>
        public bool IsVisibleFiltroManuale { get { return IsToggledSelettoreFiltroManuale; } }

        /// <summary>
        /// Recomputes each cell's IsVisible over the complete collection, ignoring the other
        /// selectors, then shows the visible cells. A cell stays visible only if every token occurs
        /// in its code or description, each upper-cased after the regex removes its matches. Tokens
        /// A and B match a cell whose code contains A and whose description contains B.
        /// </summary>
        async void SearchByFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            
            await Task.Delay(150);

            SelectedItem = null;

            ListaVarianti.Clear();
            // Returns the tokens and, through the out parameter, the Regex applied to both fields
            // before matching.
            string[] standardArray = GestioneUtility.GetSplitFilterStandard(SearchFilter, out Regex rex);

            foreach (var cellVarianti in VariantiCompleteCollection)
            {
                // Visibility starts true and each token ANDs in its result, so an empty token
                // array leaves every cell visible.
                cellVarianti.IsVisible = true;
                standardArray.ForEach((i) =>
                {
                    cellVarianti.IsVisible &= rex.Replace(cellVarianti.RigaOrdine.art.Codice, "").ToUpper().Contains(i)
                                                || rex.Replace(cellVarianti.DescrizioniArticolo, "").ToUpper().Contains(i);
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaVarianti = new ObservableCollection<CellVariantiViewModel>(VariantiCompleteCollection.Where((i) => i.IsVisible));
            }
            else
            {
                VariantiCompleteCollection.Where(i => i.IsVisible).ForEach((i) => ListaVarianti.Add(i));
            }

            ScollListToStart?.Invoke(null, null);
            SetTotaleArticoli();

            PopUpManager.ClosePopUpCaricamento();
        }

        void ClearFilter()
        {
            // Clears the text and reruns the search with it.
            SearchFilter = string.Empty;
            SearchByFilter();
        }

        #endregion

        /// <summary>
        /// Every child cell in the current sort order. The sort methods replace the reference with
        /// a newly sorted list; selectors and filters only read it.
        /// </summary>
        public List<CellVariantiViewModel> VariantiCompleteCollection = new List<CellVariantiViewModel>();
        

        #region <Ordinamento>

        /// <summary>
        /// Negative values mean descending, as in _tipoOrdinamento.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set { _tipoOrdinamento = value; RaisePropertyChanged(() => TipoOrdinamento); }
        }
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set { _isOrdinamentoCrescente = value; RaisePropertyChanged(() => IsOrdinamentoCrescente); }
        }

        public Command OrderByCodiceArticoloCommand { get; private set; }
        public Command OrderByPrezzoLordoCommand { get; private set; }
        public Command OrderByPrezzoScontiCommand { get; private set; }
        public Command OrderByPrezzoNettoCommand { get; private set; }
        public Command OrderByValoreRigaCommand { get; private set; }
        public Command OrderByPromozioneCommand { get; private set; }
        public Command OrderByUnitaMisuraCommand { get; private set; }
        public Command OrderByQuantitaCommand { get; private set; }
        public Command OrderByDescrizioneArticoloCommand { get; private set; }
        public Command OrderByDisponibilitaCommand { get; private set; }
        public Command OrderByUltimoOrdinatoCommand { get; private set; }

        public bool IsVisibleOrderByUltimoOrdinato
        {
            get { return _isVisibleOrderByUltimoOrdinato; }
            set { _isVisibleOrderByUltimoOrdinato = value; RaisePropertyChanged(() => IsVisibleOrderByUltimoOrdinato); }
        }

        /// <summary>
        /// Pressing the active column flips both sign and direction. Pressing a new column keeps
        /// the current direction: after a descending code sort, pressing gross price sets
        /// -PrezzoLordo and stays descending. The complete collection is then sorted again and the
        /// visible list rebuilt.
        /// </summary>
        void OrderByCodiceArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.Codice)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.Codice : -(int)VariantiOrderParameter.Codice;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.art.Codice).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.Codice).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the pricing's PrezzoInValuta, with the same press rules as the code column.
        /// </summary>
        void OrderByPrezzoLordo()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.PrezzoLordo)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.PrezzoLordo : -(int)VariantiOrderParameter.PrezzoLordo;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.PrezzoInValuta).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.PrezzoInValuta).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the pricing's global discount or surcharge.
        /// </summary>
        void OrderByPrezzoSconti()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.PrezzoSconti)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.PrezzoSconti : -(int)VariantiOrderParameter.PrezzoSconti;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on PrezzoNettoXVisualizzazione.
        /// </summary>
        void OrderByPrezzoNetto()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.PrezzoNetto)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.PrezzoNetto : -(int)VariantiOrderParameter.PrezzoNetto;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the cell's ValoreRiga.
        /// </summary>
        void OrderByValoreRiga()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.ValoreRiga)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.ValoreRiga : -(int)VariantiOrderParameter.ValoreRiga;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.ValoreRiga).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.ValoreRiga).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorting a bool puts false first when ascending and true first when descending.
        /// </summary>
        void OrderByPromozione()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.Promozione)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.Promozione : -(int)VariantiOrderParameter.Promozione;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.IsRigaPromozionabile).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.IsRigaPromozionabile).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the article's UM.
        /// </summary>
        void OrderByUnitaMisura()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.UnitaMisura)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.UnitaMisura : -(int)VariantiOrderParameter.UnitaMisura;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.art.UM).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.UM).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the row's current quantity.
        /// </summary>
        void OrderByQuantita()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.Quantita)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.Quantita : -(int)VariantiOrderParameter.Quantita;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.QuantitaImputata).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.QuantitaImputata).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the article description.
        /// </summary>
        void OrderByDescrizioneArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.DescrizioneArticolo)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.DescrizioneArticolo : -(int)VariantiOrderParameter.DescrizioneArticolo;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.art.Descrizione).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.Descrizione).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts on the row's Disponibilita.
        /// </summary>
        void OrderByDisponibilita()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.Disponibilita)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.Disponibilita : -(int)VariantiOrderParameter.Disponibilita;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.RigaOrdine.Disponibilita).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.RigaOrdine.Disponibilita).ToList();

            OrderListaByParametro();
        }
        
        /// <summary>
        /// Sorts on the cell's last-ordered date.
        /// </summary>
        void OrderByUltimoOrdinato()
        {
            if (Math.Abs(TipoOrdinamento) == (int)VariantiOrderParameter.UltimoOrdinato)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)VariantiOrderParameter.UltimoOrdinato : -(int)VariantiOrderParameter.UltimoOrdinato;
            }

            if (IsOrdinamentoCrescente)
                VariantiCompleteCollection = VariantiCompleteCollection.OrderBy(i => i.DataRegistrazioneUltimoOrdinato).ToList();
            else
                VariantiCompleteCollection = VariantiCompleteCollection.OrderByDescending(i => i.DataRegistrazioneUltimoOrdinato).ToList();

            OrderListaByParametro();
        }
        
        /// <summary>
        /// Rebuilds ListaVarianti from the sorted collection for the active selector. Unlike
        /// LoadListaFiltrataPerSelettori, it has a manual filter branch that keeps the cells
        /// SearchByFilter left visible, and it clears the selection without restoring it.
        /// </summary>
        async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);

            SelectedItem = null;

            ClearListaVarianti();
            
            IEnumerable<CellVariantiViewModel> lista;
            
            if (IsToggledSelettorePromozionabili)
            {
                lista = VariantiCompleteCollection.Where(i => i.IsRigaPromozionabile);
            }
            else if (IsToggledSelettoreFiltrati)
            {
                lista = VariantiCompleteCollection.Where(i => i.IsInerenteARicerca);
            }
            else if (IsToggledSelettoreFiltroManuale)
            {
                lista = VariantiCompleteCollection.Where(i => i.IsVisible);
            }
            else if (IsToggledSelettoreInCarrello)
            {
                lista = VariantiCompleteCollection.Where(i => i.RigaOrdine.IsInserted);
            }
            else
            {
                lista = VariantiCompleteCollection;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaVarianti = new ObservableCollection<CellVariantiViewModel>(lista);
            }
            else
            {
                lista.ForEach(i => ListaVarianti.Add(i));
            }
            
            ScollListToStart?.Invoke(null, null);
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        /// <summary>
        /// Set by the owner. CloseCommand also closes the panel when the user chooses to modify an
        /// existing cart row.
        /// </summary>
        public Command CloseCommand { get; set; }
        public Command ConfirmCommand { get; set; }
                
        public string TotaleArticoli
        {
            get { return _totaleArticoli; }
            set { _totaleArticoli = value; RaisePropertyChanged(() => TotaleArticoli); }
        }

        public string LabelConferma { get { return _labelConferma; } set { _labelConferma = value; RaisePropertyChanged(() => LabelConferma); } }
        public bool IsVisibleConferma
        {
            get { return _isVisibleConferma; }
            set { _isVisibleConferma = value; RaisePropertyChanged(() => IsVisibleConferma); }
        }

        /// <summary>
        /// Writes "n / total articoli" for a narrowing selector and "total articoli" for Tutti.
        /// Only the total uses the "#,0" group-separator format, so 3 of 1250 gives "3 / 1,250
        /// articoli" under a culture with a comma separator.
        /// </summary>
        void SetTotaleArticoli()
        {
            if (IsToggledSelettorePromozionabili)
            {
                TotaleArticoli = $"{VariantiCompleteCollection.Count(i => i.IsRigaPromozionabile)} / {VariantiCompleteCollection.Count().ToString("#,0")} articoli";
            }
            else if (IsToggledSelettoreFiltrati)
            {
                TotaleArticoli = $"{VariantiCompleteCollection.Count(i => i.IsInerenteARicerca)} / {VariantiCompleteCollection.Count().ToString("#,0")} articoli";
            }
            else if (IsToggledSelettoreFiltroManuale)
            {
                TotaleArticoli = $"{VariantiCompleteCollection.Count(i => i.IsVisible)} / {VariantiCompleteCollection.Count().ToString("#,0")} articoli";
            }
            else if (IsToggledSelettoreInCarrello)
            {
                TotaleArticoli = $"{VariantiCompleteCollection.Count(i => i.RigaOrdine.IsInserted)} / {VariantiCompleteCollection.Count().ToString("#,0")} articoli";
            }
            else
            {
                TotaleArticoli = $"{VariantiCompleteCollection.Count().ToString("#,0")} articoli";
            }
        }

        /// <summary>
        /// Counts visible cells with a positive quantity: quantities 2, 0 and 5 give 2, so the
        /// label reads the translated add-to-cart text with "(2)" and the button shows. From the
        /// cart, the label is the plain confirm text. With no positive quantity, the button is
        /// hidden.
        /// </summary>
        void ControlloConfermaVisibility()
        {
            int countItemConcordo = ListaVarianti.Count(i => i.RigaOrdine.QuantitaImputata > Decimal.Zero);

            if (_isFromCarrello)
            {
                LabelConferma = TranslateHelper.GetLabel("BottomBarPopUp.Conferma");
            }
            else
            {
                LabelConferma = $"{TranslateHelper.GetLabel("GrigliaArticoliView.AggiungiAlCarrello")} ({countItemConcordo})";
            }

            IsVisibleConferma = countItemConcordo != 0;
        }

        /// <summary>
        /// Zeroes the selected row through the normal quantity check; with no selection it does
        /// nothing.
        /// </summary>
        public void PulisciQuantitaRigaSelezionata()
        {
            if(SelectedItem != null)
            {
                ModificaQuantita(SelectedItem.RigaOrdine, Decimal.Zero);
            }
        }

        #region <Dispose>

        /// <summary>
        /// Unsubscribes the four constructor messages and drops references to commands, data and
        /// collections. Clearing SelectedItem through its setter also resets the last cell's
        /// IsSelected, and setting ListaVarianti to null raises its notification.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<string>(this, string.Format("OpenUltimoVendutoFigliaVarianti_{0}", _functionId));
            MessagingCenter.Unsubscribe<string>(this, string.Format("OpenPopUpOmaggioFigliaVarianti_{0}", _functionId));
            MessagingCenter.Unsubscribe<string>(this, string.Format("OpenPopUpDescrAggiuntiveFigliaVarianti_{0}", _functionId));
            MessagingCenter.Unsubscribe<string>(this, string.Format("OpenPopUpArrivoMerciFigliaVarianti_{0}", _functionId));

            TestataOrdine = null;

            ShowImagePadreCommand = null;
            RigaPadre = null;
            
            ResetSelezioneCommand = null;
            SelectedItem = null;

            SearchByFilterCommand = null;
            ClearFilterCommand = null;
            
            OrderByCodiceArticoloCommand  = null;
            OrderByPrezzoLordoCommand  = null;
            OrderByPrezzoScontiCommand  = null;
            OrderByPrezzoNettoCommand  = null;
            OrderByValoreRigaCommand  = null;
            OrderByPromozioneCommand  = null;
            OrderByUnitaMisuraCommand  = null;
            OrderByQuantitaCommand  = null;
            OrderByDescrizioneArticoloCommand  = null;
            OrderByDisponibilitaCommand  = null;

            CloseCommand = null;
            ConfirmCommand = null;

            if (DescrizioniArticolo != null)
            {
                DescrizioniArticolo.Clear();
                DescrizioniArticolo = null;
            }

            if(VariantiCompleteCollection != null)
            {
                ClearVariantiCompleteCollection();
                VariantiCompleteCollection = null;
            }

            if(ListaVarianti != null)
            {
                ClearListaVarianti();
                ListaVarianti = null;
            }
        }

        /// <summary>
        /// Clears the visible collection in place, so views bound to this instance see the
        /// removals.
        /// </summary>
        void ClearListaVarianti()
        {
            if (ListaVarianti != null)
            {
                ListaVarianti.Clear();
            }
        }

        /// <summary>
        /// Clears the complete list and then leaves the field null.
        /// </summary>
        void ClearVariantiCompleteCollection()
        {
            if (VariantiCompleteCollection != null)
            {
                VariantiCompleteCollection.Clear();
                VariantiCompleteCollection = null;
            }
        }

        #endregion

    }
}
