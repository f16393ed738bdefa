/*
 * Drives a promotion pop-up that lists the articles of a quantity-and-assortment discount promo,
 * pages them into the UI, filters them through a Lucene search and lets the user raise or lower
 * each article's quantity. LoadAssortimento must run first: it binds the promo cell, seeds the
 * working list of involved order rows and loads page one, and every later step reads that state.
 * Each quantity change passes through ModificaQuantita and is merged into the working list. The
 * promo's applicability is then rechecked, prices or the applied promo are updated, the cell is
 * refreshed and RigheCoinvolteModificate is raised. On iOS the bound collection is replaced as a
 * whole, while other platforms append to it item by item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using BraneLio.Forms.OrdineMvvm.Promozioni.CellMultiPromo;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.Promozioni.PromoAssortimento
{
    /// <summary>
    /// View model for the assortment pop-up, with paging, filtering, quantity steps and disposal of
    /// the rows it shows.
    /// </summary>
    public class AssortimentoViewModel : ViewModelBase, IDisposable
    {
        #region FIELDS
        /// <summary>
        /// Rows added per page, both on the first load and for each further page that NextPage
        /// requests.
        /// </summary>
        private readonly int _pageSize = 30;
        /// <summary>
        /// Order header, passed to every pricing, quantity-check and promo call on the document.
        /// </summary>
        private readonly TestataOrdine _testataOrdine;
        private readonly bool _isFromCarrello;
        /// <summary>
        /// Brand list, loaded only when brand labels per article are enabled and null otherwise, so
        /// the brand lookup on each row yields null.
        /// </summary>
        private readonly List<MarcaArticolo> _marcheCollection;
        /// <summary>
        /// Order row of the article named in the promo itself, set in LoadAssortimento and passed
        /// on its own to AggiornaDatiPromozione.
        /// </summary>
        private RigaOrdine _rigaOrdineDaAnagraficaPromo;
        /// <summary>
        /// Working list of involved order rows with nonzero quantity, at most one entry per article
        /// code. It is kept up to date by ModificaQuantita and is what the applicability checks
        /// read.
        /// </summary>
        private List<RigaOrdine> _listaRigheCoinvolteModificate;
        private readonly LuceneArticoliSearcher _luceneArticoliSearcher;
        private CellScontoQtaAssortimentoViewModel _cellAssortimentoSelezionata;
        /// <summary>
        /// Rows currently bound to the view, always a page-aligned prefix of the visible articles.
        /// </summary>
        private ObservableCollection<RigaOrdineAssortimentoViewModel> _listaRigheAssortimento = new ObservableCollection<RigaOrdineAssortimentoViewModel>();
        /// <summary>
        /// Zero-based index of the last page loaded. LoadAssortimento, SearchFilter and ClearFilter
        /// reset it to 0.
        /// </summary>
        private int _page;
        /// <summary>
        /// Every article of the assortment, with an IsVisible flag set by the filter. Rows for the
        /// view are built from it one page at a time.
        /// </summary>
        private List<ArticoloSupporto> _articoliAssortimentoCollection;
        private RigaOrdineAssortimentoViewModel _rigaAssortimentoSelezionata;
        /// <summary>
        /// Whether a search filter is active; it only changes the format of the totals text.
        /// </summary>
        private bool _isFilterApplied;
        private bool _isVisibleFiltro;
        private string _textFilter;
        private Command _deleteAssortimentoCommand;
        private Command _confirmAssortimentoCommand;
        private string _totaleRigheAssortimento;
        private bool _isVisibleConferma;
        #endregion

        #region EVENTS
        /// <summary>
        /// Raised with null sender and null args after every quantity increase or decrease, once
        /// the promo cell has been updated.
        /// </summary>
        public event EventHandler<EventArgs> RigheCoinvolteModificate;
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// AssortimentoViewModel
        /// </summary>
        /// <param name="testataOrdine"></param>
        /// <param name="isFromCarrello"></param>
        public AssortimentoViewModel(TestataOrdine testataOrdine, bool isFromCarrello, bool isGestioneSoloAssortimento, Guid functionID)
        {
            _testataOrdine = testataOrdine;
            _isFromCarrello = isFromCarrello;
            // IsVisibleConferma goes through the property, so a property change is raised.
            IsVisibleConferma = isGestioneSoloAssortimento;
            _marcheCollection = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo
                ? Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo()
                : null;

            var typeRicerca = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? BraneLioLuceneDefaults.TipoRicerca.Gerarchica : BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia;
            var searchInProp = Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList("APP", "product", "RicercaArticoli");
            bool isEsteso = GestioneParametri.IsAbilitataGestioneProprietaEsteseInIndicizzazione(Ambiente.ambienteCorrente);
            _luceneArticoliSearcher = new LuceneArticoliSearcher(Ambiente.ambienteCorrente, typeRicerca, searchInProp, isEsteso, false);
            // The searcher is initialized once here and reused by every search, which clears it
            // after use.
            _luceneArticoliSearcher.Initialize();
        }

        /// <summary>
        /// Promo cell being edited. Rows, quantity steps and searches all read its RigaPromo and
        /// RigaOrdine, so it must be set by LoadAssortimento before any of them.
        /// </summary>
        public CellScontoQtaAssortimentoViewModel CellAssortimentoSelezionata
        {
            get { return _cellAssortimentoSelezionata; }
            set { Set(ref _cellAssortimentoSelezionata, value); }
        }

        /// <summary>
        /// A new command is built on each read. The view calls it for each appearing row so
        /// NextPage can decide whether to load more.
        /// </summary>
        public Command<RigaOrdineAssortimentoViewModel> NextPageCommand => new Command<RigaOrdineAssortimentoViewModel>(NextPage);

        public ObservableCollection<RigaOrdineAssortimentoViewModel> ListaRigheAssortimento
        {
            get { return _listaRigheAssortimento; }
            set { Set(ref _listaRigheAssortimento, value); }
        }

        /// <summary>
        /// Keeps the IsSelected flag on a single row: the old row is deselected before the new one
        /// is selected, and assigning the same instance again does nothing.
        /// </summary>
        public RigaOrdineAssortimentoViewModel RigaAssortimentoSelezionata
        {
            get { return _rigaAssortimentoSelezionata; }
            set
            {
                if (!ReferenceEquals(_rigaAssortimentoSelezionata, value))
                {
                    if (_rigaAssortimentoSelezionata != null)
                        _rigaAssortimentoSelezionata.IsSelected = false;

                    _rigaAssortimentoSelezionata = value;
                    RaisePropertyChanged();

                    if (_rigaAssortimentoSelezionata != null)
                        _rigaAssortimentoSelezionata.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Binds the promo cell, resets paging and filter, loads all assortment articles, shows the
        /// first page and selects the promo's own article. If that article has zero quantity, it is
        /// raised by one minimum pack at once.
        /// </summary>
        public void LoadAssortimento(CellScontoQtaAssortimentoViewModel cellAssortimento)
        {
            CellAssortimentoSelezionata = cellAssortimento;
            // Uses the cell's involved-rows list itself when it exists, so additions and removals
            // made here also show in the cell's list.
            _listaRigheCoinvolteModificate = CellAssortimentoSelezionata.RigheCoinvolteXAssortimento ?? new List<RigaOrdine>();
            // The cell's own row joins the working list only with a nonzero quantity, which keeps
            // the list holding ordered rows only.
            if (CellAssortimentoSelezionata.RigaOrdine.QuantitaImputata != decimal.Zero)
                _listaRigheCoinvolteModificate.Add(CellAssortimentoSelezionata.RigaOrdine);
            // reset del numero di pagina
            _page = 0;

            // reset del filtro
            TextFilter = string.Empty;

            // pulisco la collection
            ListaRigheAssortimento.Clear();

            // carico gli articoli appartenenti all'assortimento
            var listaArticoli = GestioneDocumento.GetArticoliXPromoRigaQuantitaAssortimentoSconto(Ambiente.ambienteCorrente, _testataOrdine, CellAssortimentoSelezionata.RigaPromo);
            // Sorting on a boolean in descending order puts the promo's own article first. That
            // places it in the first page, where the default selection below looks for it.
            _articoliAssortimentoCollection = listaArticoli.OrderByDescending(i => i.CodiceInterno == CellAssortimentoSelezionata.RigaPromo.riga.CodiceInternoArticolo)
                                                            .Select(i => new ArticoloSupporto(i)).ToList();

            // ottengo le prime n righe dell'assortimento
            var lstSupp = _articoliAssortimentoCollection.Take(_pageSize).Select(i => GetRigaOrdineAssortimento(i));

            // On iOS a new collection is assigned, raising one property change instead of one Add
            // notification per row.
            if (Device.RuntimePlatform == "iOS")
            {
                ListaRigheAssortimento = new ObservableCollection<RigaOrdineAssortimentoViewModel>(lstSupp);
            }
            else
            {
                lstSupp.ForEach(i => ListaRigheAssortimento.Add(i));
            }

            // imposto il default per il totale
            SetTotale();

            // carico la riga da visualizzare di default
            RigaAssortimentoSelezionata = ListaRigheAssortimento.FirstOrDefault(i => i.IsRigaDaAnagraficaPromo);

            // aggiorno la riga ordine
            _rigaOrdineDaAnagraficaPromo = RigaAssortimentoSelezionata.RigaOrdine;

            // A zero quantity on the promo article starts it at one minimum pack, which also
            // rechecks the promo and raises RigheCoinvolteModificate.
            if (RigaAssortimentoSelezionata.RigaOrdine.QuantitaImputata == decimal.Zero)
            {
                AumentoQuantita(RigaAssortimentoSelezionata);
            }
        }

        /// <summary>
        /// Paginazione Automatica
        /// </summary>
        private async void NextPage(RigaOrdineAssortimentoViewModel cellLista)
        {
            if (ListaRigheAssortimento.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                _page = _page + 1;
                // A short delay before building the next page; the load still only happens once
                // per threshold, since _page has already moved on.
                await Task.Delay(150);

                // Skips over visible articles only, so paging also follows an active filter.
                var lstSupp = _articoliAssortimentoCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).Select(i => GetRigaOrdineAssortimento(i));
                if (Device.RuntimePlatform == "iOS")
                {
                    // The iOS branch rebuilds the whole collection from the loaded rows plus the
                    // new page, instead of appending.
                    var lstCarr = ListaRigheAssortimento.Concat(lstSupp).ToList();
                    ListaRigheAssortimento = new ObservableCollection<RigaOrdineAssortimentoViewModel>(lstCarr);
                }
                else
                {
                    lstSupp.ForEach(i => ListaRigheAssortimento.Add(i));
                }
            }
        }

        /// <summary>
        /// Builds a priced order row for one article, with quantity one, and wraps it for the view.
        /// The quantity, price and row id are then overwritten from known rows, in rising priority:
        /// the promo cell's own row, then involved rows of an existing promo, then rows modified in
        /// this pop-up. The last match found wins.
        /// </summary>
        private RigaOrdineAssortimentoViewModel GetRigaOrdineAssortimento(ArticoloSupporto articoloSupporto)
        {
            var rigaOrdine = new RigaOrdine();

            // popolo la riga ordine con i dati presenti per l'articolo
            GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaOrdine, articoloSupporto.Articolo, decimal.One, _testataOrdine);
            // Copies the elaboration id and progressive number from the header onto the new row.
            rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
            rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

            // chiamo il metodo che mi restituisce il prezzo scontato
            GestioneDocumento.GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaAssortimentoSconto(Ambiente.ambienteCorrente, _testataOrdine, rigaOrdine, CellAssortimentoSelezionata.RigaPromo);

            // True only for the article named in the promo row; it is passed to the view model as
            // its promo-article flag.
            var isArticoloDaRigaPromo = CellAssortimentoSelezionata.RigaPromo.riga.CodiceInternoArticolo == rigaOrdine.art.CodiceInterno;

            // verifico se la riga in oggetto, è proprio quella inserita a mano dall'utente ed è da anagrafica promo (non dalle righe coinvolte dell'eventuale promo esistente)
            if (isArticoloDaRigaPromo)
            {
                rigaOrdine.QuantitaImputata = CellAssortimentoSelezionata.RigaOrdine.QuantitaImputata;
                rigaOrdine.PrezzaturaImputata = CellAssortimentoSelezionata.RigaOrdine.PrezzaturaImputata;
                rigaOrdine.IdRiga = CellAssortimentoSelezionata.RigaOrdine.IdRiga;
            }

            // recupero l'eventuale riga dalle righe coinvolte in una promo esistente
            var rigaDaRigheCoinvolte = CellAssortimentoSelezionata.RigheCoinvolteXAssortimento?.FirstOrDefault(i => i.art.CodiceInterno == rigaOrdine.art.CodiceInterno);
            // Rows already involved in an applied promo override the values of the promo's own
            // row.
            if (rigaDaRigheCoinvolte != null)
            {
                rigaOrdine.QuantitaImputata = rigaDaRigheCoinvolte.QuantitaImputata;
                rigaOrdine.PrezzaturaImputata = rigaDaRigheCoinvolte.PrezzaturaImputata;
                rigaOrdine.IdRiga = rigaDaRigheCoinvolte.IdRiga;
            }

            // recupero l'eventuale riga dalle righe coinvolte appena modificate durante l'operazione di modifica del pop-up assortimento
            var rigaDaRigheCoinvolteModificate = _listaRigheCoinvolteModificate.FirstOrDefault(i => i.art.CodiceInterno == rigaOrdine.art.CodiceInterno);
            // Edits made in this pop-up win over everything else, so rows reloaded by paging or
            // filtering show current quantities.
            if (rigaDaRigheCoinvolteModificate != null)
            {
                rigaOrdine.QuantitaImputata = rigaDaRigheCoinvolteModificate.QuantitaImputata;
                rigaOrdine.PrezzaturaImputata = rigaDaRigheCoinvolteModificate.PrezzaturaImputata;
                rigaOrdine.IdRiga = rigaDaRigheCoinvolteModificate.IdRiga;
            }

            // se sto effettuando modifica da carrello, aggiorno codice promozione
            if (_isFromCarrello && rigaOrdine.QuantitaImputata > decimal.Zero)
            {
                rigaOrdine.CodicePromozione = CellAssortimentoSelezionata.RigaPromo.riga.Codice;
                rigaOrdine.IdRigaPromozione = CellAssortimentoSelezionata.RigaPromo.riga.IdRiga;
            }

            // The brand description is null when brands are disabled or the code is not found.
            var marca = _marcheCollection?.Find(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;
            // Flag IsPrezzaturaMancante impostato qui per riuso della logica in GestioneDocumento
            var isPrezzaturaMancante = GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, _testataOrdine);

            // compongo la riga da passare alla view
            var rigaXAssortimento = new RigaOrdineAssortimentoViewModel(rigaOrdine, marca, isPrezzaturaMancante, isArticoloDaRigaPromo);
            // Each command captures its own row, so a tap acts on that row and also selects it.
            rigaXAssortimento.ShowImgArticoloCommand = new Command(() => ShowImageArticolo(rigaXAssortimento));
            rigaXAssortimento.ShowArrivoMerceCommand = new Command(() => ShowArrivoMerce(rigaXAssortimento));
            rigaXAssortimento.DiminuzioneQuantitaCommand = new Command(() => DiminuzioneQuantita(rigaXAssortimento));
            rigaXAssortimento.AumentoQuantitaCommand = new Command(() => AumentoQuantita(rigaXAssortimento));

            return rigaXAssortimento;
        }

        private void ShowImageArticolo(RigaOrdineAssortimentoViewModel rigaXAssortimento)
        {
            RigaAssortimentoSelezionata = rigaXAssortimento;
            // Opens the article's media pop-up at 700 by 500.
            PopUpManager.OpenFileMultimedialePopUp(rigaXAssortimento.RigaOrdine.art, 700, 500);
        }

        private void ShowArrivoMerce(RigaOrdineAssortimentoViewModel rigaXAssortimento)
        {
            RigaAssortimentoSelezionata = rigaXAssortimento;
            // The availability service is called only when the row shows availability.
            if (RigaAssortimentoSelezionata.IsDisponibilitaVisible)
                Utility_view.CallServiceAggiornamentoDisponibilita(RigaAssortimentoSelezionata.RigaOrdine, true);
        }

        /// <summary>
        /// Lowers the quantity by one minimum pack and then rechecks the promo. For example,
        /// quantity 6 with a pack of 6 gives 0. If the promo was applied, it is first removed for
        /// this row, and it is removed for all modified rows when the promo no longer applies.
        /// </summary>
        private void DiminuzioneQuantita(RigaOrdineAssortimentoViewModel rigaXAssortimento)
        {
            RigaAssortimentoSelezionata = rigaXAssortimento;

            var nuovaQuantita = rigaXAssortimento.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, rigaXAssortimento.RigaOrdine);
            if (CellAssortimentoSelezionata.IsApplicata && nuovaQuantita == decimal.Zero)
            {
                // elimino la promo multipla se era applicata, la ritengo a questo punto non più valida
                GestioneDocumento.EliminaPromozioneRigaQuantitaAssortimentoSconto(Ambiente.ambienteCorrente, _testataOrdine, null, CellAssortimentoSelezionata.RigaPromo, new List<RigaOrdine> { rigaXAssortimento.RigaOrdine });
            }
            // The quantity check receives the other involved rows, leaving out this article, so
            // its own old quantity is not counted twice.
            var righeCoinvolte = _listaRigheCoinvolteModificate.Where(i => i.art.CodiceInterno != rigaXAssortimento.RigaOrdine.art.CodiceInterno).ToList();
            ModificaQuantita(rigaXAssortimento, righeCoinvolte, nuovaQuantita);

            // First check, on the working list after the change; its result decides whether an
            // applied promo must be removed.
            var result = GestioneDocumento.IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(Ambiente.ambienteCorrente, _testataOrdine, CellAssortimentoSelezionata.RigaPromo, null, _listaRigheCoinvolteModificate,
                                                                                                    out var totArticoliAssortiti, out var totRipetizioniXPromo, out decimal qtaUsataPerValore);

            if (!result && CellAssortimentoSelezionata.IsApplicata)
            {
                // elimino la promo multipla se era applicata, la ritengo a questo punto non più valida
                GestioneDocumento.EliminaPromozioneRigaQuantitaAssortimentoSconto(Ambiente.ambienteCorrente, _testataOrdine, null, CellAssortimentoSelezionata.RigaPromo, _listaRigheCoinvolteModificate);
                // After removing the promo, every loaded row is refreshed, since prices of other
                // articles may have changed.
                foreach (var itm in ListaRigheAssortimento)
                    itm.RefreshDatiRigaOrdine();
            }
            
            // Second check, after any removal, to get the totals passed to the cell; the flag
            // passed on is still the result of the first check.
            GestioneDocumento.IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(Ambiente.ambienteCorrente, _testataOrdine, CellAssortimentoSelezionata.RigaPromo, null, _listaRigheCoinvolteModificate,
                                                                                        out totArticoliAssortiti, out totRipetizioniXPromo, out qtaUsataPerValore);
            // The promo article is excluded here because it goes to AggiornaDatiPromozione on its
            // own as _rigaOrdineDaAnagraficaPromo.
            var righeCoinvolteModificate = _listaRigheCoinvolteModificate.Where(i => i.art.CodiceInterno != CellAssortimentoSelezionata.RigaPromo.riga.CodiceInternoArticolo).ToList();
            CellAssortimentoSelezionata.AggiornaDatiPromozione(_rigaOrdineDaAnagraficaPromo, righeCoinvolteModificate, result, totArticoliAssortiti, totRipetizioniXPromo, qtaUsataPerValore);
            RigheCoinvolteModificate?.Invoke(null, null);
        }

        /// <summary>
        /// Raises the quantity by one minimum pack and rechecks the promo; when it applies, rows
        /// not yet tied to a promo are repriced with the discount.
        /// </summary>
        private void AumentoQuantita(RigaOrdineAssortimentoViewModel rigaXAssortimento)
        {
            RigaAssortimentoSelezionata = rigaXAssortimento;

            var nuovaQuantita = rigaXAssortimento.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, rigaXAssortimento.RigaOrdine);
            var righeCoinvolte = _listaRigheCoinvolteModificate.Where(i => i.art.CodiceInterno != rigaXAssortimento.RigaOrdine.art.CodiceInterno).ToList();
            ModificaQuantita(rigaXAssortimento, righeCoinvolte, nuovaQuantita);

            // Checks applicability on the working list, which ModificaQuantita has just updated.
            var result = GestioneDocumento.IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(Ambiente.ambienteCorrente, _testataOrdine, CellAssortimentoSelezionata.RigaPromo, null, _listaRigheCoinvolteModificate,
                                                                                                    out var totArticoliAssortiti, out var totRipetizioniXPromo, out decimal qtaUsataPerValore);

            // Only rows with an empty promo code are repriced, so rows already under a promo keep
            // their pricing.
            if (result)
            {
                // ricalcolo la prezzatura per tutte le righe che hanno superato il check della quantità
                foreach (var rg in _listaRigheCoinvolteModificate.Where(i => string.IsNullOrEmpty(i.CodicePromozione)))
                    GestioneDocumento.GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaAssortimentoSconto(Ambiente.ambienteCorrente, _testataOrdine, rg, CellAssortimentoSelezionata.RigaPromo, true);
                foreach (var itm in ListaRigheAssortimento)
                    itm.RefreshDatiRigaOrdine();
            }

            // Recomputes the totals for the cell after the repricing; the flag passed on is still
            // the result above.
            GestioneDocumento.IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(Ambiente.ambienteCorrente, _testataOrdine, CellAssortimentoSelezionata.RigaPromo, null, _listaRigheCoinvolteModificate,
                                                                                        out totArticoliAssortiti, out totRipetizioniXPromo, out qtaUsataPerValore);
            var righeCoinvolteModificate = _listaRigheCoinvolteModificate.Where(i => i.art.CodiceInterno != CellAssortimentoSelezionata.RigaPromo.riga.CodiceInternoArticolo).ToList();
            CellAssortimentoSelezionata.AggiornaDatiPromozione(_rigaOrdineDaAnagraficaPromo, righeCoinvolteModificate, result, totArticoliAssortiti, totRipetizioniXPromo, qtaUsataPerValore);
            RigheCoinvolteModificate?.Invoke(null, null);
        }

        /// <summary>
        /// Applies a new quantity after GestioneDocumento's quantity check. Ok and
        /// ScortaNonMinimaKit set the quantity, reprice and sync the working list. Every other
        /// result leaves the row unchanged. An alert opens for every outcome but Ok; a result not
        /// listed here leaves both texts empty and the alert still opens.
        /// </summary>
        private void ModificaQuantita(RigaOrdineAssortimentoViewModel rigaXAssortimento, List<RigaOrdine> righeCoinvolte, decimal nuovaQuantita)
        {
            var titolo = string.Empty;
            var description = string.Empty;

            // aggiorno la quantita dell'articolo
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, _testataOrdine, rigaXAssortimento.RigaOrdine, nuovaQuantita, righeCoinvolte))
            {
                case ControlloQuantitaInseritaReturnValues.Ok:
                    // Only here and in ScortaNonMinimaKit is the new quantity written to the row.
                    rigaXAssortimento.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    // verifico se l'articolo sta già nelle righe coinvolte altrimenti lo aggiungo
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, rigaXAssortimento.RigaOrdine);
                    // A nonzero quantity adds or updates the article in the working list by
                    // article code. Zero removes it, so the list never holds empty rows.
                    if (rigaXAssortimento.RigaOrdine.QuantitaImputata != decimal.Zero)
                    {
                        var item = _listaRigheCoinvolteModificate.FirstOrDefault(i => i.art.CodiceInterno == rigaXAssortimento.RigaOrdine.art.CodiceInterno);
                        if (item != null)
                        {
                            // The list entry can be a different object from the row being shown,
                            // such as one taken from the existing involved rows, so quantity and
                            // price are copied onto it.
                            item.QuantitaImputata = rigaXAssortimento.RigaOrdine.QuantitaImputata;
                            item.PrezzaturaImputata = rigaXAssortimento.RigaOrdine.PrezzaturaImputata;
                        }
                        else
                        {
                            _listaRigheCoinvolteModificate.Add(rigaXAssortimento.RigaOrdine);
                        }
                    }
                    else
                    {
                        _listaRigheCoinvolteModificate.RemoveAll(i => i.art.CodiceInterno == rigaXAssortimento.RigaOrdine.art.CodiceInterno);
                    }
                    
                    rigaXAssortimento.RefreshDatiRigaOrdine();
                    // Returns early, so an accepted change opens no alert.
                    return;
                // Accepted like Ok, but also warns that the quantity is above availability.
                case ControlloQuantitaInseritaReturnValues.ScortaNonMinimaKit:
                    rigaXAssortimento.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    // verifico se l'articolo sta già nelle righe coinvolte altrimenti lo aggiungo
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, rigaXAssortimento.RigaOrdine);
                    if (rigaXAssortimento.RigaOrdine.QuantitaImputata != decimal.Zero)
                    {
                        var item = _listaRigheCoinvolteModificate.FirstOrDefault(i => i.art.CodiceInterno == rigaXAssortimento.RigaOrdine.art.CodiceInterno);
                        if (item != null)
                        {
                            item.QuantitaImputata = rigaXAssortimento.RigaOrdine.QuantitaImputata;
                            item.PrezzaturaImputata = rigaXAssortimento.RigaOrdine.PrezzaturaImputata;
                        }
                        else
                        {
                            _listaRigheCoinvolteModificate.Add(rigaXAssortimento.RigaOrdine);
                        }
                    }
                    else
                    {
                        _listaRigheCoinvolteModificate.RemoveAll(i => i.art.CodiceInterno == rigaXAssortimento.RigaOrdine.art.CodiceInterno);
                    }
                    
                    rigaXAssortimento.RefreshDatiRigaOrdine();
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                // The rejected cases below leave the quantity and the working list untouched and
                // only set the alert texts.
                case ControlloQuantitaInseritaReturnValues.NonIncrementata:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromozionePresentaAnomalie:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Lapromozionepresentaanomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimentoScorta:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Articoloinesaurimentoscorta");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloNuovo:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloNuovo");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloStagionale");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazione:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloSuPrenotazione");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.MultipliMinoreOrdinabile:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    description = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                // These two texts are fixed strings, not labels looked up by key.
                case ControlloQuantitaInseritaReturnValues.VariabileConQtaNullaNonEditabile:
                    titolo = "Attenzione! Impossibile Inserire Nel Carrello";
                    description = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }

            // Opens a 400 by 250 alert with the texts chosen above.
            PopUpManager.OpenAlertPopUp(titolo, description, TranslateHelper.GetLabel("GrigliaArticoliView.Ok"), 400, 250);
        }
        #endregion

        #region COMMAND
        /// <summary>
        /// Ricerca Assortimento
        /// </summary>
        public Command SearchCommand => new Command(SearchFilter);

        /// <summary>
        /// Annulla Ricerca Assortimento
        /// </summary>
        public Command ClearCommand => new Command(ClearFilter);

        /// <summary>
        /// Whether the filter box is shown; the setter always raises a change, even for the same
        /// value.
        /// </summary>
        public bool IsVisibleFiltro
        {
            get { return _isVisibleFiltro; }
            set
            {
                _isVisibleFiltro = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Search text read by SearchFilter. LoadAssortimento and ClearFilter set it to empty.
        /// </summary>
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Applica il filtro
        /// </summary>
        private void SearchFilter()
        {
            // reset del numero di pagina e abilitazione filtro
            _page = 0;
            // Marks the filter as active, so the totals show a visible/total count.
            _isFilterApplied = true;

            // pulisco la collection
            ListaRigheAssortimento.Clear();

            var lsinput = new List<ParametroRicercaLucene>();
            if (!string.IsNullOrWhiteSpace(TextFilter))
            {
                // Hierarchical and non-hierarchical flags are passed as opposites, taken from the
                // same setting used when the searcher was built.
                var input = new ParametroRicercaLucene(TextFilter,
                                                       TipoRicercaStringa.QueryParserWithBoosting, false,
                                                       !Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica,
                                                       Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica,
                                                       true, false, true, true, true,
                                                       true, true, true, false, true, true, true);
                lsinput.Add(input);
            }

            _luceneArticoliSearcher.AddRiceraToFaceting(lsinput);
            // Narrows faceting to the promo header's code at level 0.
            _luceneArticoliSearcher.GetFacetingLivelloOrListCT(0, null, new List<string> { CellAssortimentoSelezionata.RigaPromo.testata.Codice });
            var lsupp = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting();
            // Clears the searcher so the next search starts without this one's inputs.
            _luceneArticoliSearcher.Clear();

            // Matching is by internal article code. Articles the search did not return are hidden,
            // and later paging skips them.
            _articoliAssortimentoCollection.ForEach(i => i.IsVisible = lsupp.Any(y => y.CodiceInterno == i.Articolo.CodiceInterno));

            // ottengo le prime n righe dell'assortimento
            var lstSupp = _articoliAssortimentoCollection.Where(i => i.IsVisible).Take(_pageSize).Select(i => GetRigaOrdineAssortimento(i));
            if (Device.RuntimePlatform == "iOS")
            {
                ListaRigheAssortimento = new ObservableCollection<RigaOrdineAssortimentoViewModel>(lstSupp);
            }
            else
            {
                lstSupp.ForEach(i => ListaRigheAssortimento.Add(i));
            }

            // imposto il totale
            SetTotale();
        }

        /// <summary>
        /// Rimuove il filtro
        /// </summary>
        private void ClearFilter()
        {
            // resetto l'indicatore della pagina
            _page = 0;

            // disabilito il filtro
            _isFilterApplied = false;

            // resetto la stringa di ricerca
            TextFilter = string.Empty;

            // pulisco la collection
            ListaRigheAssortimento.Clear();

            // ripristino il filtro per tutti gli item
            _articoliAssortimentoCollection.ForEach(i => i.IsVisible = true);

            // ottengo le prime n righe dell'assortimento
            var lstSupp = _articoliAssortimentoCollection.Take(_pageSize).Select(i => GetRigaOrdineAssortimento(i));
            if (Device.RuntimePlatform == "iOS")
            {
                ListaRigheAssortimento = new ObservableCollection<RigaOrdineAssortimentoViewModel>(lstSupp);
            }
            else
            {
                lstSupp.ForEach(i => ListaRigheAssortimento.Add(i));
            }

            // imposto il totale
            SetTotale();
        }

        /// <summary>
        /// Azioni su Assortimento Promozioni
        /// </summary>
        public Command CloseAssortimentoCommand { get; set; }

        /// <summary>
        /// Azioni su Assortimento Promozioni
        /// </summary>
        public Command ClearAssortimentoCommand { get; set; }

        /// <summary>
        /// Azioni su Assortimento Promozioni
        /// </summary>
        public Command DeleteAssortimentoCommand
        {
            get { return _deleteAssortimentoCommand; }
            set { Set(ref _deleteAssortimentoCommand, value); }
        }

        /// <summary>
        /// Azioni su Assortimento Promozioni
        /// </summary>
        public Command ConfirmAssortimentoCommand
        {
            get { return _confirmAssortimentoCommand; }
            set { Set(ref _confirmAssortimentoCommand, value); }
        }

        public string TotaleRigheAssortimento
        {
            get { return _totaleRigheAssortimento; }
            set { Set(ref _totaleRigheAssortimento, value); }
        }

        public bool IsVisibleConferma
        {
            get { return _isVisibleConferma; }
            set { Set(ref _isVisibleConferma, value); }
        }

        /// <summary>
        /// Sets the totals text. With a filter it shows visible/total, for example 3 of 1250 as
        /// "3/1,250 righe", with the group separator of the current culture. Without one it shows
        /// "1 riga" for exactly one article and otherwise the count with "righe", including "0
        /// righe".
        /// </summary>
        private void SetTotale()
        {
            var countExisting = _articoliAssortimentoCollection.Count(i => i.IsVisible);
            var countTotal = _articoliAssortimentoCollection.Count();
            TotaleRigheAssortimento = _isFilterApplied ? $"{countExisting:#,0}/{countTotal:#,0} righe" : countTotal == 1 ? "1 riga" : $"{countTotal:#,0} righe";
        }
        #endregion

        #region DISPOSE
        /// <summary>
        /// Disposes the promo cell and the selected row, releases the commands and empties both row
        /// collections. Anything that reads the cell or the lists afterwards finds null.
        /// </summary>
        public void Dispose()
        {
            // dispose classi padre
            CellAssortimentoSelezionata?.Dispose();
            CellAssortimentoSelezionata = null;
            // Setting the selection to null goes through the setter, which clears IsSelected on
            // the disposed row.
            RigaAssortimentoSelezionata?.Dispose();
            RigaAssortimentoSelezionata = null;

            // dispose command
            CloseAssortimentoCommand = null;
            ClearAssortimentoCommand = null;
            DeleteAssortimentoCommand = null;
            ConfirmAssortimentoCommand = null;

            // dispose observable collection
            if (_articoliAssortimentoCollection != null)
            {
                _articoliAssortimentoCollection.Clear();
                _articoliAssortimentoCollection = null;
            }

            if (ListaRigheAssortimento != null)
            {
                ListaRigheAssortimento.Clear();
                ListaRigheAssortimento = null;
            }
        }
        #endregion

        /// <summary>
        /// Appends a row for an order row given from outside, with no brand, the promo-article flag
        /// off and none of the commands that GetRigaOrdineAssortimento wires up.
        /// </summary>
        public void AddRigaOrdine(RigaOrdine rigaOrdine) => ListaRigheAssortimento.Add(new RigaOrdineAssortimentoViewModel(rigaOrdine, null, GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, _testataOrdine), false));
    }
}
