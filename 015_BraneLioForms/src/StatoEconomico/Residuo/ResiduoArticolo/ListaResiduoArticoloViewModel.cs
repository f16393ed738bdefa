/*
 * Drives a list screen of order rows still to be fulfilled, grouped under one header cell per
 * article, plus a document-detail tab and two link panels that follow the current selection.
 * LoadResiduoArticoli filters the order headers it receives by document and customer, fetches
 * grouped rows, rearranges them into header-then-rows blocks and wraps each row in a cell view
 * model held in ResiduoArticoloCompleteCollection. ListaResiduoArticoli is the displayed subset:
 * on iOS every visible cell at once, on other platforms pages of 30 appended by NextPage as the
 * user scrolls. The sort commands, the documents toggle and the load all rebuild the displayed
 * list from the complete collection, reset _page and clear the selection. Totals are computed once
 * per load over the complete collection.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Ambiente = Login.BraneLio.Ambiente;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    /// <summary>
    /// Bindable view model built on the MvvmLight base, which supplies RaisePropertyChanged. Every
    /// property raises its change with a literal string, so renaming a property also means updating
    /// that string, or bindings stop refreshing.
    /// </summary>
    public class ListaResiduoArticoloViewModel : ViewModelBase
    {
        /// <summary>
        /// Identifier handed unchanged to both link panels and to every cell created in
        /// GetCellaResiduoArticolo.
        /// </summary>
        private readonly Guid _functionId;
        /// <summary>
        /// Public flag set to true just before a programmatic reselection after a sort, so code
        /// reading it can tell that selection apart from a user tap.
        /// </summary>
        public bool IsRefreshing;
        private bool _isSaldatoVisibile;
        private bool _isActiveListaArticoli;
        private bool _isActiveDettaglioDocumento;
        private string _tabListaArticoli_Text2;
        private string _tabDettaglio_Text2;
        private string _tabDettaglio_Style2;
        private CellResiduoArticoliViewModel _itemSelezionato;
        /// <summary>
        /// Zero-based index of the last 30-cell page appended to ListaResiduoArticoli on platforms
        /// other than iOS; every rebuild of the list sets it back to 0.
        /// </summary>
        private int _page;
        /// <summary>
        /// Document key and all-documents flag of the last load, stored by LoadResiduoArticoli; the
        /// key is null when the load was not limited to one document.
        /// </summary>
        public ChiaveDocumento RiferimentoChiaveDocumento;
        public bool RiferimentoIsSelectedAllDocumenti;
        private StatePanel _statoPannello;
        private bool _isVisibleInfoCliente;
        private Cliente _cliente;
        private string _indirizzo;
        private string _agente;
        /// <summary>
        /// Sort state: the absolute value picks the column (1 description, 4 ordered, 5 settled, 6
        /// delivered, 7 residual, 8 fulfillable) and the sign the direction, negative for
        /// descending. A load sets it to -7.
        /// </summary>
        private int _tipoOrdinamento;
        private bool _isOrdinamentoCrescente;
        private string _totaleDocumenti;
        private string _totaleArticoli;
        private string _totaleOrdinato;
        private string _totaleSaldato;
        private string _totaleConsegnato;
        private string _totaleResiduo;
        private string _totaleEvadibile;
        private bool _isVisibleCollegamentiArticolo;
        private bool _isVisibleCollegamentiDocumento;
        private bool _isSaldatoInvisibile;
        private bool _isEvadibileInvisibile;
        /// <summary>
        /// Every cell in display order, hidden ones included; sorting, paging and the visibility
        /// toggle all work from this list.
        /// </summary>
        public List<CellResiduoArticoliViewModel> ResiduoArticoloCompleteCollection { get; set; } = new List<CellResiduoArticoliViewModel>();
        /// <summary>
        /// Cells actually bound to the list view: all visible cells on iOS, otherwise only the
        /// pages loaded so far.
        /// </summary>
        private ObservableCollection<CellResiduoArticoliViewModel> _listaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>();
        /// <summary>
        /// Cells per page. NextPage triggers five cells before the end of the loaded pages, so with
        /// 30 the first trigger is at index 25.
        /// </summary>
        private readonly int _pageSize = 30;
        /// <summary>
        /// Starts true, so document rows are shown under their article header until the user
        /// switches them off.
        /// </summary>
        private bool _isEnabledVisualizzaDocumenti = true;

        /// <summary>
        /// Reads display parameters, wires the detail view model and link panels, and creates the
        /// commands. Nothing is loaded here; LoadResiduoArticoli fills the list.
        /// </summary>
        public ListaResiduoArticoloViewModel(Guid functionId)
        {
            _functionId = functionId;
            // When the fulfillable column is hidden, both settled flags end up false. Otherwise,
            // with the parameter true, IsSaldatoVisibile is true and IsSaldatoInvisibile false,
            // and with it false the reverse.
            IsEvadibileInvisibile = Ambiente.ambienteCorrente.ParametriDAL.IsEvadibileInvisibile;
            IsSaldatoVisibile = ((true == Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato) && !IsEvadibileInvisibile);
            IsSaldatoInvisibile = ((false == Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato) && !IsEvadibileInvisibile);
            if (IsEvadibileInvisibile)
            {
                IsSaldatoVisibile = false;
                IsSaldatoInvisibile = false;
            }

            DettaglioDocumento = new DettaglioDocumentoViewModel();
            // Lets the link panels follow the row picked inside the detail tab; see
            // DettaglioDocumento_PropertyChanged.
            DettaglioDocumento.PropertyChanged += DettaglioDocumento_PropertyChanged;

            // Both panels start with no data; ShowArticoli, ShowDettaglio, the ItemSelezionato
            // setter and SetRiferimentoDettaglioArticoloSelezionato later set their Articolo and
            // Documento.
            PannelloCollegamentiDocumento = new PannelloCollegamentiDocumentoViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Documento, NodoListaFieldGUI.TipoCategoria.RiferimentoDati, NodoListaFieldGUI.TipoCategoriaDocumenti.RigheOrdine, false, functionId);
            PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Articolo, NodoListaFieldGUI.TipoCategoria.RiferimentoDati, default(NodoListaFieldGUI.TipoCategoriaDocumenti), false, functionId);

            ShowArticoliCommand = new Command(ShowArticoli);
            ShowDettaglioCommand = new Command(ShowDettaglio);

            OrdinamentoDescrizioneArticolo = new Command(OrderByDescrizioneArticolo);
            OrdinamentoOrdinato = new Command(OrderByOrdinato);
            OrdinamentoSaldato = new Command(OrderBySaldato);
            OrdinamentoConsegnato = new Command(OrderByConsegnato);
            OrdinamentoResiduo = new Command(OrderByResiduo);
            OrdinamentoEvadibile = new Command(OrderByEvadibile);

            // On iOS the whole visible list is bound at once, so no paging command is created and
            // NextPageCommand stays null there.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellResiduoArticoliViewModel>(NextPage);
            }
        }

        public Command ShowArticoliCommand { get; private set; }
        public Command ShowDettaglioCommand { get; private set; }

        /// <summary>
        /// This flag and IsActiveDettaglioDocumento are switched together by ShowArticoli and
        /// ShowDettaglio, so at most one tab is active after either call. Both raise only when the
        /// value changes.
        /// </summary>
        public bool IsActiveListaArticoli
        {
            get { return _isActiveListaArticoli; }
            set
            {
                if (_isActiveListaArticoli != value)
                {
                    _isActiveListaArticoli = value;
                    RaisePropertyChanged("IsActiveListaArticoli");
                }
            }
        }

        public bool IsActiveDettaglioDocumento
        {
            get { return _isActiveDettaglioDocumento; }
            set
            {
                if (_isActiveDettaglioDocumento != value)
                {
                    _isActiveDettaglioDocumento = value;
                    RaisePropertyChanged("IsActiveDettaglioDocumento");
                }
            }
        }

        /// <summary>
        /// The second line of each tab header; SetTipologiaDatiSelezionati fills these from the
        /// quantity type of the selected row.
        /// </summary>
        public string TabListaArticoli_Text2
        {
            get { return _tabListaArticoli_Text2; }
            set
            {
                _tabListaArticoli_Text2 = value;
                RaisePropertyChanged("TabListaArticoli_Text2");
            }
        }

        public string TabDettaglio_Text2
        {
            get { return _tabDettaglio_Text2; }
            set
            {
                _tabDettaglio_Text2 = value;
                RaisePropertyChanged("TabDettaglio_Text2");
            }
        }

        public string TabDettaglio_Style2
        {
            get { return _tabDettaglio_Style2; }
            set
            {
                _tabDettaglio_Style2 = value;
                RaisePropertyChanged("TabDettaglio_Style2");
            }
        }

        /// <summary>
        /// Tabs are offered only while a document row is selected. It has no field, so the
        /// ItemSelezionato setter raises its change by hand.
        /// </summary>
        public bool IsVisibleTabs
        {
            get { return ItemSelezionato != null && ItemSelezionato.IsGestioneDocumento; }
        }

        /// <summary>
        /// Switches to the article list tab and points the link panels at the current selection. It
        /// does nothing if the list tab is already active, so the panels are not refreshed in that
        /// case.
        /// </summary>
        private void ShowArticoli()
        {
            if (IsActiveListaArticoli == false)
            {
                IsActiveListaArticoli = true;
                IsActiveDettaglioDocumento = false;
                // With no selection both panels are hidden and their data set to null.
                IsVisibleCollegamentiArticolo = ItemSelezionato?.IsGestioneArticolo ?? false;
                IsVisibleCollegamentiDocumento = ItemSelezionato?.IsGestioneDocumento ?? false;
                PannelloCollegamentiArticolo.Articolo = ItemSelezionato?.RigaOrdine.art;
                PannelloCollegamentiDocumento.Documento = ItemSelezionato?.TestataOrdine;
            }
        }

        /// <summary>
        /// Opens the document detail tab for the selected row. A row with no detail available sends
        /// the user back to the list tab instead. With no selection the tab still opens, but
        /// nothing is loaded into it.
        /// </summary>
        private void ShowDettaglio()
        {
            if (ItemSelezionato != null && ItemSelezionato.IsDisponibileDettaglioDocumento() == false)
            {
                ShowArticoli();
            }
            else if (IsActiveDettaglioDocumento == false)
            {
                IsActiveListaArticoli = false;
                IsActiveDettaglioDocumento = true;
                // On the detail tab the article panel follows the detail's own selected row, and
                // the document panel is hidden.
                IsVisibleCollegamentiArticolo = DettaglioDocumento.ItemSelezionato != null;
                IsVisibleCollegamentiDocumento = false;
                PannelloCollegamentiArticolo.Articolo = DettaglioDocumento.ItemSelezionato?.RigaOrdine.art;
                PannelloCollegamentiDocumento.Documento = null;

                if (ItemSelezionato != null && ItemSelezionato.IsDisponibileDettaglioDocumento())
                {
                    var chiaveDocumento = ItemSelezionato?.RigaOrdineRaggruppata.Testata.PkDocDefinitivo;
                    var filtroArticolo = ItemSelezionato?.TipoArticoloSelezionatoDaBottone ?? 0;

                    // Header rows of an article group never reload the detail. Other rows reload
                    // only when the document key or the quantity filter differs from what the
                    // detail already shows; otherwise the existing rows are kept and only
                    // scrolled.
                    if (ItemSelezionato.RigaOrdineRaggruppata.TipoRecord != (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato && (DettaglioDocumento.RiferimentoChiaveDocumento != chiaveDocumento || DettaglioDocumento.RiferimentoTipoFiltroValore != filtroArticolo))
                    {
                        // A missing row id is passed as -1. After reloading, the link panels are
                        // reset to the detail's selection.
                        DettaglioDocumento.LoadRigheDocumento(chiaveDocumento, filtroArticolo, ItemSelezionato?.RigaOrdineRaggruppata.Riga.IdRiga ?? -1);
                        SetRiferimentoDettaglioArticoloSelezionato();
                    }
                    else
                    {
                        // Same document and filter: scrolling alone is enough to bring the chosen
                        // row into view.
                        DettaglioDocumento.ScrollToItemSelected(ItemSelezionato?.RigaOrdineRaggruppata.Riga.IdRiga ?? -1);
                    }
                }
            }
        }

        /// <summary>
        /// Replaced wholesale on iOS, which raises the change, and filled with Add elsewhere, where
        /// the same instance is kept.
        /// </summary>
        public ObservableCollection<CellResiduoArticoliViewModel> ListaResiduoArticoli
        {
            get { return _listaResiduoArticoli; }
            set
            {
                _listaResiduoArticoli = value;
                RaisePropertyChanged("ListaResiduoArticoli");
            }
        }

        /// <summary>
        /// Selecting a cell clears the old cell's highlight, highlights the new one, refreshes the
        /// tab header texts and points both link panels at the new row. Assigning the cell that is
        /// already selected does nothing.
        /// </summary>
        public CellResiduoArticoliViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                if (_itemSelezionato != value)
                {
                    // The highlight is removed before the field changes, because afterwards the
                    // old cell would no longer be reachable.
                    _itemSelezionato?.ResetSelezione();

                    _itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                    RaisePropertyChanged("IsVisibleTabs");

                    _itemSelezionato?.SetSelezione();
                    // Runs after the field is set, because it reads ItemSelezionato to build the
                    // tab labels.
                    SetTipologiaDatiSelezionati();

                    IsVisibleCollegamentiArticolo = ItemSelezionato?.IsGestioneArticolo ?? false;
                    IsVisibleCollegamentiDocumento = ItemSelezionato?.IsGestioneDocumento ?? false;
                    PannelloCollegamentiArticolo.Articolo = ItemSelezionato?.RigaOrdine.art;
                    PannelloCollegamentiDocumento.Documento = ItemSelezionato?.TestataOrdine;
                }
            }
        }

        /// <summary>
        /// Bound to each cell as it appears; the cell is passed so NextPage can find its position.
        /// </summary>
        public Command<CellResiduoArticoliViewModel> NextPageCommand { get; private set; }

        /// <summary>
        /// Drives the loading, empty or content panel; set to loading at the start of a load and to
        /// content or empty at the end.
        /// </summary>
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        #region Load Residuo Articoli

        /// <summary>
        /// Rebuilds the whole list from order headers. The order is: reset the selection and
        /// paging, filter the headers, fetch grouped rows, rearrange them into article blocks, wrap
        /// them in cells, show the first page, then compute totals. Being async void, callers
        /// cannot await it and exceptions are not returned to them.
        /// </summary>
        public async void LoadResiduoArticoli(List<TestataOrdine> testateOrdiniGrezzeCollection, ChiaveDocumento chiaveDocumentoSelezionato, bool isSelectedAllDocumenti, string codiceInternoAgente, string codiceInternoCliente, Articolo articoloSelezionato)
        {
            // The loading popup opened here is closed near the end of the method.
            PopUpManager.OpenPopUpCaricamento("");

            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;

            // Runs after the selection is cleared, so the link panels receive null.
            ShowArticoli();

            ResiduoArticoloCompleteCollection.Clear();
            ListaResiduoArticoli.Clear();

            // Awaiting the delay hands control back to the UI loop, so the popup and the emptied
            // list can render before the heavy work below.
            await System.Threading.Tasks.Task.Delay(150);

            RiferimentoChiaveDocumento = chiaveDocumentoSelezionato;
            RiferimentoIsSelectedAllDocumenti = isSelectedAllDocumenti;

            List<TestataOrdine> testateOrdiniCollection;
            // Headers are kept only when their PkDocDefinitivo equals the chosen key; a null key
            // keeps them all.
            if (chiaveDocumentoSelezionato != null)
                testateOrdiniCollection = testateOrdiniGrezzeCollection.Where(i => i.PkDocDefinitivo == chiaveDocumentoSelezionato).ToList();
            else
                testateOrdiniCollection = testateOrdiniGrezzeCollection.ToList();

            List<Agente> listaAgentiSelezionati;
            if (!string.IsNullOrWhiteSpace(codiceInternoAgente))
            {
                listaAgentiSelezionati = new List<Agente>();
                listaAgentiSelezionati.Add(Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(codiceInternoAgente));
            }
            else
            {
                listaAgentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            }

            Cliente clienteFiltrato = null;
            // With a customer code, the header list is narrowed to that customer, and the customer
            // entity is looked up for the article-based query below.
            if (string.IsNullOrEmpty(codiceInternoCliente) == false)
            {
                clienteFiltrato = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, codiceInternoCliente, false);
                testateOrdiniCollection = testateOrdiniCollection.Where(x => x.ClienteDoc.CodiceInterno == codiceInternoCliente).ToList();
            }

            List<RigaOrdineRaggruppata> righeOrdineCollection = null;
            // With an article chosen, rows come from a query by customer and article over a date
            // span from 1900 to 3999, and the document and customer filters applied to the headers
            // above are not used. Without one, rows are grouped from the filtered headers, keeping
            // only rows not yet fulfilled.
            if (articoloSelezionato != null)
                righeOrdineCollection = GestioneDocumento.GetRigheOrdineConResiduo(clienteFiltrato, articoloSelezionato, new DateTime(1900, 1, 1), new DateTime(3999, 12, 31), null, null);
            else
                righeOrdineCollection = GestioneDocumento.GetRigheOrdineRaggruppateXArticolo(Ambiente.ambienteCorrente, testateOrdiniCollection, false, TipoFiltroXRigheOrdine.NonEvaso);

            var righeOrdineOrdinateCollection = new List<RigaOrdineRaggruppata>();
            // Builds header-then-rows blocks: article headers by descending first residual
            // quantity, each followed by its rows for the same article code by delivery date. Rows
            // whose article has no header are not carried over.
            foreach (var rigaRaggruppata in righeOrdineCollection.Where(i => i.TipoRecord == (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato).OrderByDescending(i => i.Riga.ValoreQuantitaResidua[0]))
            {
                righeOrdineOrdinateCollection.Add(rigaRaggruppata);
                var righeCollection = righeOrdineCollection.Where(i => i.TipoRecord != (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato && i.Riga.art.CodiceInterno == rigaRaggruppata.Riga.art.CodiceInterno).OrderBy(i => i.Riga.DataConsegna);
                // Marks the last row of each block with type 3, which GetCellaResiduoArticolo and
                // SetTipoVisualizzazione read as the row that shows the separator. This changes
                // the source objects, and Last expects every header to have at least one row of
                // its own.
                righeCollection.Last().TipoRecord = 3;
                righeOrdineOrdinateCollection.AddRange(righeCollection);
            }
            righeOrdineCollection = righeOrdineOrdinateCollection;

            // Matches the order just built, which is residual descending, so a first tap on the
            // residual column switches to ascending.
            TipoOrdinamento = -7;
            IsOrdinamentoCrescente = false;

            righeOrdineCollection.ForEach(i => ResiduoArticoloCompleteCollection.Add(GetCellaResiduoArticolo(i)));

            // iOS gets every visible cell at once; other platforms get the first 30 and load more
            // through NextPage.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>(ResiduoArticoloCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ResiduoArticoloCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaResiduoArticoli.Add(i));
            }

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            // The empty state here depends on all cells, visible or not, while the other rebuilds
            // count only visible cells.
            StatoPannello = ResiduoArticoloCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Wraps one grouped row in a cell and wires its callbacks back to this view model. Each
        /// lambda captures the cell, so a tap always refers to its own row.
        /// </summary>
        private CellResiduoArticoliViewModel GetCellaResiduoArticolo(RigaOrdineRaggruppata rigaOridineRaggruppata)
        {
            // The flag passed here follows the same rule SetTipoVisualizzazione uses for the
            // separator: shown for every cell when documents are hidden, otherwise only on rows of
            // type 3.
            var cellResiduoArticoliViewModel = new CellResiduoArticoliViewModel(rigaOridineRaggruppata, !IsEnabledVisualizzaDocumenti || rigaOridineRaggruppata.TipoRecord == 3, _functionId);
            // Article headers are always visible, document rows only while documents are enabled,
            // and a cell that is neither stays hidden.
            cellResiduoArticoliViewModel.IsVisible = cellResiduoArticoliViewModel.IsGestioneArticolo || (IsEnabledVisualizzaDocumenti && cellResiduoArticoliViewModel.IsGestioneDocumento);
            // Selects the cell before opening the media popup (700 by 500) for its article, so the
            // link panels already show that article.
            cellResiduoArticoliViewModel.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cellResiduoArticoliViewModel;
                PopUpManager.OpenFileMultimedialePopUp(cellResiduoArticoliViewModel.RigaOrdine.art, 700, 500);
            });

            // A button inside the cell changed its quantity type. If the cell is already selected,
            // the setter would ignore the assignment, so the tab labels are refreshed directly.
            cellResiduoArticoliViewModel.ItemSelezionatoDaBottone += (s, e) =>
            {
                if (ItemSelezionato != cellResiduoArticoliViewModel)
                    ItemSelezionato = cellResiduoArticoliViewModel;
                else
                    SetTipologiaDatiSelezionati();
            };

            return cellResiduoArticoliViewModel;
        }

        /// <summary>
        /// Appends the next page when the cell appearing on screen is five before the end of the
        /// loaded pages. Example: with _page 0 the cell at index 25 triggers it, _page becomes 1,
        /// and visible cells 30 to 59 are added; the next trigger is at index 55.
        /// </summary>
        private async void NextPage(CellResiduoArticoliViewModel cellProvvigioniArticoli)
        {
            // The test is an equality, so each threshold fires once. Positions are taken in the
            // displayed list and the Skip below counts only visible cells, so both use the same
            // numbering.
            if (ListaResiduoArticoli.IndexOf(cellProvvigioniArticoli) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await System.Threading.Tasks.Task.Delay(150);
                ResiduoArticoloCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaResiduoArticoli.Add(i));
            }
        }

        #endregion

        #region Info Cliente

        public bool IsVisibleInfoCliente
        {
            get { return _isVisibleInfoCliente; }
            set
            {
                _isVisibleInfoCliente = value;
                RaisePropertyChanged("IsVisibleInfoCliente");
            }
        }

        public Cliente Cliente
        {
            get { return _cliente; }
            set
            {
                _cliente = value;
                RaisePropertyChanged("Cliente");
            }
        }

        public string Indirizzo
        {
            get { return _indirizzo; }
            set
            {
                _indirizzo = value;
                RaisePropertyChanged("Indirizzo");
            }
        }

        public string Agente
        {
            get { return _agente; }
            set
            {
                _agente = value;
                RaisePropertyChanged("Agente");
            }
        }

        /// <summary>
        /// Fills the customer info block: visibility, customer entity, address text and an agent
        /// label of the form "Ag. " followed by the agent code. An empty customer code hides the
        /// block and clears address and agent.
        /// </summary>
        private void SetRiferimentiCliente(string codiceInternoCliente, string codiceIndirizzo)
        {
            if (!string.IsNullOrEmpty(codiceInternoCliente))
            {
                IsVisibleInfoCliente = true;
                Cliente = GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente, codiceInternoCliente, false);
                // The address list is queried with the cached selected agents, so it holds only
                // the addresses this list can return.
                var listaIndirizzi = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(codiceInternoCliente, null, true, GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente), null, false, null, null, null);
                if (!string.IsNullOrWhiteSpace(codiceIndirizzo))
                {
                    // With an address code, both the address text and the agent come from the
                    // matching address; when no address matches, Indirizzo becomes null and
                    // GetAgente receives null.
                    Indirizzo = listaIndirizzi.FirstOrDefault(i => i.Codice == codiceIndirizzo)?.IndirizzoCompleto;
                    var agente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgente(listaIndirizzi.FirstOrDefault(i => i.Codice == codiceIndirizzo)?.CodiceInternoAgente);
                    Agente = "Ag. " + agente.Codice;
                }
                else
                {
                    // Without an address code, the registered office address is shown, and the
                    // agent depends on how many addresses there are.
                    Indirizzo = Cliente.IndirizzoSedeLegale.IndirizzoCompleto;
                    if (listaIndirizzi.Count() > 1)
                    {
                        // Several addresses split among different agents give the placeholder
                        // label; if all share one agent, the first address's agent is used.
                        if (listaIndirizzi.GroupBy(x => x.CodiceInternoAgente).Count() > 1)
                            Agente = "Ag. ....";
                        else
                        {
                            var agente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgente(listaIndirizzi.FirstOrDefault().CodiceInternoAgente);
                            Agente = "Ag. " + agente.Codice;
                        }
                    }
                    else
                    {
                        // With one address or none, the agent comes from the registered office
                        // address.
                        var agente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgente(Cliente.IndirizzoSedeLegale.CodiceInternoAgente);
                        Agente = "Ag. " + agente.Codice;
                    }
                }
            }
            else
            {
                IsVisibleInfoCliente = false;
                Indirizzo = string.Empty;
                Agente = string.Empty;
            }
        }

        #endregion

        #region Tipo Visualizzazione

        /// <summary>
        /// Changing the value rebuilds the list through SetTipoVisualizzazione; assigning the
        /// current value does nothing.
        /// </summary>
        public bool IsEnabledVisualizzaDocumenti
        {
            get { return _isEnabledVisualizzaDocumenti; }
            set
            {
                if (_isEnabledVisualizzaDocumenti != value)
                {
                    _isEnabledVisualizzaDocumenti = value;
                    RaisePropertyChanged("IsEnabledVisualizzaDocumenti");
                    SetTipoVisualizzazione();
                }
            }
        }

        /// <summary>
        /// Reapplies the documents toggle to every cell and reloads the first page. The current
        /// order is kept, but the separators set by a sort are replaced by the type-3 rule.
        /// Example: with documents off, only headers are visible and each shows a separator.
        /// </summary>
        public async void SetTipoVisualizzazione()
        {
            PopUpManager.OpenPopUpCaricamento("");

            _page = 0;
            ItemSelezionato = null;
            ListaResiduoArticoli.Clear();

            await System.Threading.Tasks.Task.Delay(150);

            // Every cell is updated, loaded or not, so pages appended later by NextPage already
            // have the new visibility.
            foreach (var item in ResiduoArticoloCompleteCollection)
            {
                item.IsVisible = item.IsGestioneArticolo || (IsEnabledVisualizzaDocumenti && item.IsGestioneDocumento);
                item.IsVisibileRigaSeparazione = !IsEnabledVisualizzaDocumenti || item.RigaOrdineRaggruppata.TipoRecord == 3;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>(ResiduoArticoloCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ResiduoArticoloCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaResiduoArticoli.Add(i));
            }

            PopUpManager.ClosePopUpCaricamento();
            // The state is taken from visible cells, so turning documents off with only document
            // rows left shows the empty panel.
            StatoPannello = ResiduoArticoloCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #region Ordinamenti

        /// <summary>
        /// Read by the sort methods to decide whether a tap repeats the current column; see the
        /// field for the encoding.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }

        public Command OrdinamentoDescrizioneArticolo { get; private set; }
        public Command OrdinamentoOrdinato { get; private set; }
        public Command OrdinamentoSaldato { get; private set; }
        public Command OrdinamentoConsegnato { get; private set; }
        public Command OrdinamentoResiduo { get; private set; }
        public Command OrdinamentoEvadibile { get; private set; }

        /// <summary>
        /// Sorts article blocks by article description. A tap on the active column flips sign and
        /// direction; a tap on another column keeps the current direction and only changes the
        /// column. Rows inside each block keep their existing order. Example: from -7, descending,
        /// this gives -1, still descending; a second tap gives 1, ascending.
        /// </summary>
        private void OrderByDescrizioneArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;
            }

            // Holds the same cell objects in the new order; it is a separate list, so
            // OrderListaByParametro can clear the complete collection and refill it from this one.
            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                // Headers are picked by IsGestioneArticolo and rows are attached by matching
                // article code, so visibility plays no part in the order.
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.RigaOrdine.art.Descrizione))
                {
                    orderedCollection.Add(cellResiduo);
                    // The query is lazy and runs again for ForEach, Last and AddRange. The
                    // separator flag it changes is not part of the filter, so every pass returns
                    // the same rows.
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    // Only the last row of each block shows the separator, replacing whatever
                    // SetTipoVisualizzazione had set. Last expects at least one document row per
                    // header.
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.RigaOrdine.art.Descrizione))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Same pattern as the description sort with column 4, ordered value. Both headers and the
        /// rows within each block are sorted by it in the chosen direction. Example: from 4,
        /// ascending, another tap gives -4, descending.
        /// </summary>
        private void OrderByOrdinato()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;
            }

            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.ValoreOrdinato))
                {
                    orderedCollection.Add(cellResiduo);
                    // Rows within the block follow the same direction as the headers.
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderBy(i => i.ValoreOrdinato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.ValoreOrdinato))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderByDescending(i => i.ValoreOrdinato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Same pattern with column 5, settled value; headers and rows within each block are sorted
        /// by it in the chosen direction.
        /// </summary>
        private void OrderBySaldato()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;
            }

            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.ValoreSaldato))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderBy(i => i.ValoreSaldato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.ValoreSaldato))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderByDescending(i => i.ValoreSaldato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Same pattern with column 6, delivered value; headers and rows within each block are
        /// sorted by it.
        /// </summary>
        private void OrderByConsegnato()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;
            }

            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.ValoreConsegnato))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderBy(i => i.ValoreConsegnato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.ValoreConsegnato))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderByDescending(i => i.ValoreConsegnato);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Same pattern with column 7, residual value. After a load the state is -7, so a first tap
        /// here switches to 7 and ascending.
        /// </summary>
        private void OrderByResiduo()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;
            }

            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.ValoreResiduo))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderBy(i => i.ValoreResiduo);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.ValoreResiduo))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderByDescending(i => i.ValoreResiduo);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Same pattern with column 8, fulfillable value; headers and rows within each block are
        /// sorted by it.
        /// </summary>
        private void OrderByEvadibile()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;
            }

            var orderedCollection = new List<CellResiduoArticoliViewModel>();

            if (IsOrdinamentoCrescente)
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderBy(i => i.ValoreEvadibile))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderBy(i => i.ValoreEvadibile);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }
            else
            {
                foreach (var cellResiduo in ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).OrderByDescending(i => i.ValoreEvadibile))
                {
                    orderedCollection.Add(cellResiduo);
                    var righeCollection = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento && i.RigaOrdine.art.CodiceInterno == cellResiduo.RigaOrdine.art.CodiceInterno).OrderByDescending(i => i.ValoreEvadibile);
                    righeCollection.ForEach(i => i.IsVisibileRigaSeparazione = false);
                    righeCollection.Last().IsVisibileRigaSeparazione = true;
                    orderedCollection.AddRange(righeCollection);
                }
            }

            OrderListaByParametro(orderedCollection);
        }

        /// <summary>
        /// Applies a sorted list: keeps the selected cell's code, empties both collections, refills
        /// the complete one in the new order, shows it, and selects the same row again by code.
        /// Async void, so the sort methods return before the list is refilled.
        /// </summary>
        private async void OrderListaByParametro(List<CellResiduoArticoliViewModel> orderedCollection)
        {
            // The code is saved before the selection is cleared; cells are matched again by this
            // code, not by reference.
            string codiceSelezionato = ItemSelezionato?.CodiceRiferimento;

            PopUpManager.OpenPopUpCaricamento("");
            _page = 0;
            ItemSelezionato = null;
            ListaResiduoArticoli.Clear();
            // Safe to clear here, because the sort methods have already copied the cells into
            // orderedCollection through AddRange.
            ResiduoArticoloCompleteCollection.Clear();

            // Yields to the UI loop so the popup and the empty list render; this pause is longer
            // than the 150 used elsewhere.
            await System.Threading.Tasks.Task.Delay(250);

            orderedCollection.ForEach(i => ResiduoArticoloCompleteCollection.Add(i));

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoArticoli = new ObservableCollection<CellResiduoArticoliViewModel>(ResiduoArticoloCompleteCollection.Where(i => i.IsVisible));
                // On iOS every visible cell is bound, so the saved row can be reselected directly;
                // a code that matches no cell gives a null selection.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoArticoli.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato);
                }
            }
            else if (!string.IsNullOrEmpty(codiceSelezionato))
            {
                // FirstOrDefault yields null when no cell has that code. IndexOf then returns -1,
                // and -1 / 30 gives page 0, so one page is loaded.
                int index = ResiduoArticoloCompleteCollection.IndexOf(ResiduoArticoloCompleteCollection.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato));
                // The page index is chosen so that the page holding the re-selected row is loaded.
                // Index 45 gives _page 45 / 30 = 1, so the first 60 visible cells are added.
                // The index is taken in the full collection, including hidden cells, so it can be
                // larger than the cell's position among the visible ones.
                _page = index / _pageSize;
                ResiduoArticoloCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaResiduoArticoli.Add(i));
                IsRefreshing = true;
                // Reselects among the loaded cells; a row that is hidden, or that lies beyond the
                // pages added above, is not found and the selection stays null.
                ItemSelezionato = ListaResiduoArticoli.FirstOrDefault(i => i.CodiceRiferimento == codiceSelezionato);
            }
            else
            {
                // No previous selection: only the first page is shown.
                ResiduoArticoloCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaResiduoArticoli.Add(i));
            }

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ResiduoArticoloCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion

        #region Totali

        public string TotaleDocumenti
        {
            get { return _totaleDocumenti; }
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged("TotaleDocumenti");
            }
        }

        public string TotaleArticoli
        {
            get { return _totaleArticoli; }
            set
            {
                _totaleArticoli = value;
                RaisePropertyChanged("TotaleArticoli");
            }
        }

        public string TotaleOrdinato
        {
            get { return _totaleOrdinato; }
            set
            {
                _totaleOrdinato = value;
                RaisePropertyChanged("TotaleOrdinato");
            }
        }

        public string TotaleSaldato
        {
            get { return _totaleSaldato; }
            set
            {
                _totaleSaldato = value;
                RaisePropertyChanged("TotaleSaldato");
            }
        }

        public string TotaleConsegnato
        {
            get { return _totaleConsegnato; }
            set
            {
                _totaleConsegnato = value;
                RaisePropertyChanged("TotaleConsegnato");
            }
        }

        public string TotaleResiduo
        {
            get { return _totaleResiduo; }
            set
            {
                _totaleResiduo = value;
                RaisePropertyChanged("TotaleResiduo");
            }
        }

        public string TotaleEvadibile
        {
            get { return _totaleEvadibile; }
            set
            {
                _totaleEvadibile = value;
                RaisePropertyChanged("TotaleEvadibile");
            }
        }

        /// <summary>
        /// Builds the footer texts. Counts use "##,0", so 1234 shows with the culture's group
        /// separator (1,234 in English), and quantities use "##,0.00", so 12.5 shows as 12.50. All
        /// cells count, visible or not, and nothing here is redone after a sort or toggle.
        /// </summary>
        private void SetTotali()
        {
            // Distinct document keys among document rows; exactly 1 takes the singular label, and
            // 0 or more than 1 the plural.
            var totaleDocumenti = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneDocumento).GroupBy(i => i.ChiaveDocumento).Count();
            if (totaleDocumenti == 1)
                TotaleDocumenti = totaleDocumenti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticolo.documento");
            else
                TotaleDocumenti = totaleDocumenti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticolo.documenti");

            // Distinct article codes among header cells, with the same singular and plural rule.
            var totaleArticoli = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).GroupBy(i => i.RigaOrdine.art.CodiceInterno).Count();
            if (totaleArticoli == 1)
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticolo.articolo");
            else
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaResiduoArticolo.articoli");

            // Quantities are summed over header cells only, so document rows add nothing to these
            // totals. Example: headers with 10.5 and 2 give "12.50".
            TotaleOrdinato = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).Sum(i => i.ValoreOrdinato).ToString("##,0.00");
            TotaleSaldato = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).Sum(i => i.ValoreSaldato).ToString("##,0.00");
            TotaleConsegnato = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).Sum(i => i.ValoreConsegnato).ToString("##,0.00");
            TotaleResiduo = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).Sum(i => i.ValoreResiduo).ToString("##,0.00");
            TotaleEvadibile = ResiduoArticoloCompleteCollection.Where(i => i.IsGestioneArticolo).Sum(i => i.ValoreEvadibile).ToString("##,0.00");
        }

        #endregion

        #region Dettaglio Documento

        /// <summary>
        /// Created once in the constructor; its selection changes are observed by the handler
        /// below.
        /// </summary>
        public DettaglioDocumentoViewModel DettaglioDocumento { get; private set; }
        /// <summary>
        /// Only a change of the detail's selected row matters; other property changes of the detail
        /// are ignored.
        /// </summary>
        private void DettaglioDocumento_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
                SetRiferimentoDettaglioArticoloSelezionato();
        }
        /// <summary>
        /// Points the article panel at the row selected in the detail and hides the document panel;
        /// with nothing selected there, the article panel is hidden and given null.
        /// </summary>
        private void SetRiferimentoDettaglioArticoloSelezionato()
        {
            IsVisibleCollegamentiArticolo = DettaglioDocumento.ItemSelezionato != null;
            IsVisibleCollegamentiDocumento = false;
            PannelloCollegamentiArticolo.Articolo = DettaglioDocumento.ItemSelezionato?.RigaOrdine.art;
            PannelloCollegamentiDocumento.Documento = null;
        }
        #endregion

        /// <summary>
        /// Fills the tab header texts for the selected row. Only document rows get labels: the list
        /// tab names the quantity type chosen with the cell's buttons, and the detail tab shows the
        /// document number when that quantity is nonzero, or a "no article" label with a red style
        /// when it is zero.
        /// </summary>
        private void SetTipologiaDatiSelezionati()
        {
            if (ItemSelezionato != null && ItemSelezionato.IsGestioneDocumento)
            {
                string documento;
                // A parameter chooses between the external document number and the internal key as
                // text.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno)
                    documento = ItemSelezionato.RigaOrdineRaggruppata.Testata.DocumentoEsterno;
                else
                    documento = ItemSelezionato.RigaOrdineRaggruppata.Testata.PkDocDefinitivo.ToString();

                // Values 0 to 4 select ordered, settled, delivered, residual and fulfillable, each
                // tested against its own quantity on the row.
                switch (ItemSelezionato.TipoArticoloSelezionatoDaBottone)
                {
                    case 0://Ordinato
                        TabListaArticoli_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.Ordinato");
                        if (ItemSelezionato.RigaOrdineRaggruppata.Riga.QuantitaImputata != 0)
                        {
                            TabDettaglio_Text2 = documento;
                            TabDettaglio_Style2 = "labelNera12(T)";
                        }
                        else
                        {
                            TabDettaglio_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.NessunArticolo");
                            TabDettaglio_Style2 = "labelRossaPiccola";
                        }
                        break;
                    case 1://Saldato
                        TabListaArticoli_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.Saldato");
                        if (ItemSelezionato.RigaOrdineRaggruppata.Riga.QuantitaSaldata != 0)
                        {
                            TabDettaglio_Text2 = documento;
                            TabDettaglio_Style2 = "labelNera12(T)";
                        }
                        else
                        {
                            TabDettaglio_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.NessunArticolo");
                            TabDettaglio_Style2 = "labelRossaPiccola";
                        }
                        break;
                    case 2://Consegnato
                        TabListaArticoli_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.Consegnato");
                        if (ItemSelezionato.RigaOrdineRaggruppata.Riga.QuantitaBollettata != 0)
                        {
                            TabDettaglio_Text2 = documento;
                            TabDettaglio_Style2 = "labelNera12(T)";
                        }
                        else
                        {
                            TabDettaglio_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.NessunArticolo");
                            TabDettaglio_Style2 = "labelRossaPiccola";
                        }
                        break;
                    case 3://"Residuo"
                        TabListaArticoli_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.Residuo");
                        if (ItemSelezionato.RigaOrdineRaggruppata.Riga.QuantitaResidua != 0)
                        {
                            TabDettaglio_Text2 = documento;
                            TabDettaglio_Style2 = "labelNera12(T)";
                        }
                        else
                        {
                            TabDettaglio_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.NessunArticolo");
                            TabDettaglio_Style2 = "labelRossaPiccola";
                        }
                        break;
                    case 4://"Evadibile"
                        TabListaArticoli_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.Evadibile");
                        if (ItemSelezionato.RigaOrdineRaggruppata.Riga.QuantitaEvadibile != 0)
                        {
                            TabDettaglio_Text2 = documento;
                            TabDettaglio_Style2 = "labelNera12(T)";
                        }
                        else
                        {
                            TabDettaglio_Text2 = TranslateHelper.GetLabel("ListaResiduoArticolo.NessunArticolo");
                            TabDettaglio_Style2 = "labelRossaPiccola";
                        }
                        break;
                    // Any other type clears both texts but leaves the previous style in place.
                    default:
                        TabListaArticoli_Text2 = string.Empty;
                        TabDettaglio_Text2 = string.Empty;
                        break;
                }
            }
            else
            {
                // No selection, or an article header: both texts are cleared and the style is left
                // unchanged.
                TabListaArticoli_Text2 = string.Empty;
                TabDettaglio_Text2 = string.Empty;
            }
        }

        #region Gestione Collegamenti

        /// <summary>
        /// Both panels are assigned once in the constructor; only their Articolo and Documento
        /// change afterwards.
        /// </summary>
        public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get; private set; }

        public PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento { get; private set; }

        /// <summary>
        /// Both visibility setters raise on every assignment, including an unchanged value.
        /// </summary>
        public bool IsVisibleCollegamentiArticolo
        {
            get { return _isVisibleCollegamentiArticolo; }
            set
            {
                _isVisibleCollegamentiArticolo = value;
                RaisePropertyChanged("IsVisibleCollegamentiArticolo");
            }
        }

        public bool IsVisibleCollegamentiDocumento
        {
            get { return _isVisibleCollegamentiDocumento; }
            set
            {
                _isVisibleCollegamentiDocumento = value;
                RaisePropertyChanged("IsVisibleCollegamentiDocumento");
            }
        }


        #endregion

        /// <summary>
        /// Set only in the constructor from the display parameters; see the rule described there.
        /// </summary>
        public bool IsSaldatoVisibile
        {
            get { return _isSaldatoVisibile; }
            set
            {
                _isSaldatoVisibile = value;
                RaisePropertyChanged("IsSaldatoVisibile");
            }
        }

        public bool IsSaldatoInvisibile
        {
            get { return _isSaldatoInvisibile; }
            set
            {
                _isSaldatoInvisibile = value;
                RaisePropertyChanged("IsSaldatoInvisibile");
            }
        }

        /// <summary>
        /// When true, the constructor also forces both settled flags to false.
        /// </summary>
        public bool IsEvadibileInvisibile
        {
            get { return _isEvadibileInvisibile; }
            set
            {
                _isEvadibileInvisibile = value;
                RaisePropertyChanged("IsEvadibileInvisibile");
            }
        }
    }
}
