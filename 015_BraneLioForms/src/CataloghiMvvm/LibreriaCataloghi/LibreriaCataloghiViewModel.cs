/*
 * Drives a catalog library screen: it loads the catalogs whose file is on the device, shows them
 * as one preview entry per catalog plus detail rows, and narrows both lists by a catalog text
 * filter, an article text filter or a chosen article. The constructor prepares the optional
 * Lucene-based article search, starts the asynchronous catalog load into the shared master list
 * _cataloghi, then builds the link panel and the commands. Every load or filter path follows the
 * same sequence: enter the loading state, clear both collections and the selection, repopulate,
 * recompute the variant flag, raise the computed total labels, pick the loaded or empty state and
 * refresh the commands' CanExecute. The filter paths all read _cataloghi, which stays null until
 * the first load finishes.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi
{
    /// <summary>
    /// Exposes two parallel collections over the same catalogs: PreviewCataloghi has at most one
    /// entry per catalog, while DettaglioCataloghi can hold many rows per catalog, one for each
    /// matching page link or text occurrence.
    /// </summary>
    public class LibreriaCataloghiViewModel : ViewModelBase, IDisposable
    {
        #region cost
        private readonly Guid _functionId;
        private List<CatalogoArticoli> _cataloghi;
        /// <summary>
        /// Starts in the default view mode from the settings; because this is a field initializer,
        /// the persisting setter of IsActiveDettaglio is not run for it.
        /// </summary>
        private bool _isActiveDettaglio = GestioneUtility.IsTipoDettaglioPredefinitaPerCataloghi(Ambiente.ambienteCorrente);
        private readonly bool _isAbilitataRicercaArticoloPerOarti = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti;
        /// <summary>
        /// Each order-setting flag below is read once, when the view model is created, and counts
        /// as on only when its stored code equals "1"; changing a setting later has no effect on
        /// this instance.
        /// </summary>
        private readonly bool _isActiveOrdinamentoPesato = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveOrdinamentoPesato") == "1";
        /// <summary>
        /// Synonym search needs both the order setting and the global synonym parameter.
        /// </summary>
        private readonly bool _isActiveRicercaSinonimi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaSinonimi") == "1" && GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(Ambiente.ambienteCorrente);
        private readonly bool _isActiveRicercaLucentiXTipologia = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTipologia") == "1";
        private readonly bool _isActiveRicercaLucentiXGruppo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXGruppo") == "1";
        private readonly bool _isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCT") == "1";
        private readonly bool _isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCodiceFornitore") == "1";
        private readonly bool _isActiveRicercaLucentiXDescrizione = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizione") == "1";
        /// <summary>
        /// When management of the indexed search fields is disabled, this flag and the six that
        /// follow default to true, so all of those fields are searched.
        /// </summary>
        private readonly bool _isActiveRicercaLucentiXDescrizioniAggiuntive = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizioniAggiuntive") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXTitleFrontend = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTitleFrontend") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXShortDescription = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXShortDescription") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXLongDescription = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXLongDescription") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXSynonymous = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXSynonymous") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXModel = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXModel") == "1" : true;
        private readonly bool _isActiveRicercaLucentiXBrand = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBrand") == "1" : true;
        private readonly bool _isActiveRicercaCodiceXContiene = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaCodiceXContiene") == "1";
        #endregion

        #region costruttore

        /// <summary>
        /// LoadCataloghi is async void and returns at its first await, so the constructor goes on
        /// while the catalogs load in the background. It has already set IsLoading to true by then,
        /// so the commands created below start disabled.
        /// </summary>
        public LibreriaCataloghiViewModel(Guid functionId)
        {
            _functionId = functionId;

            PrepareRicercaIndicizzataVeloce();

            LoadCataloghi();

            // The panel starts with no article; the SelectedCatalogo setter later feeds it the
            // article behind the selected row.
            CollegamentiViewModel = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Allegati, NodoListaFieldGUI.TipoCategoria.Allegati, NodoListaFieldGUI.TipoCategoriaDocumenti.Tutte, false, _functionId);
           
            #region command

            // CanExecute is false while IsLoading is true; Xamarin's Command does not requery on
            // its own, so the load methods call ChangeCanExecute after each state change.
            SearchCommand = new Xamarin.Forms.Command(
                LoadCataloghiByFiltri,
                () => { return !IsLoading; });

            // Clearing one criterion and rerunning the filter can reach the unfiltered branch;
            // clearing both restores the full list.
            ClearCommand_Catalogo = new Xamarin.Forms.Command(
                () => { CatalogoCriteria = string.Empty; LoadCataloghiByFiltri(); },
                () => { return !IsLoading; });

            ClearCommand_Articolo = new Xamarin.Forms.Command(
               () => { ArticoloCriteria = string.Empty; LoadCataloghiByFiltri(); },
               () => { return !IsLoading; });

            #endregion
        }
        #endregion

        #region property

        /// <summary>
        /// True when at least one detail row carries a parent variant code; each load path copies
        /// the value onto every row.
        /// </summary>
        private bool _isGestioneVarianti = false;
        public bool IsGestioneVarianti
        {
            get
            { return _isGestioneVarianti; }
            set
            {
                _isGestioneVarianti = value;
                RaisePropertyChanged(nameof(IsGestioneVarianti));
            }
        }

        /// <summary>
        /// Preview holds one entry per catalog. Detail holds one row per catalog with a null page
        /// when unfiltered, or one row per match when filtered.
        /// </summary>
        public ObservableCollection<PreviewCatalogoCellViewModel> PreviewCataloghi { get; set; } = new ObservableCollection<PreviewCatalogoCellViewModel>();
        public ObservableCollection<DettaglioCatalogoCellViewModel> DettaglioCataloghi { get; set; } = new ObservableCollection<DettaglioCatalogoCellViewModel>();

        private DettaglioCatalogoCellViewModel _selectedCatalogo = null;
        public DettaglioCatalogoCellViewModel SelectedCatalogo
        {
            get
            { return _selectedCatalogo; }
            set
            {
                // The article lookup runs only when the selection really changes, so setting the
                // same row again does not reload it.
                if (_selectedCatalogo != value)
                {
                    _selectedCatalogo = value;
                    RaisePropertyChanged(nameof(SelectedCatalogo));

                    // A row backed by an article link loads that article by its internal code; a
                    // text-only match, an unfiltered row or a null selection clears the panel's
                    // article.
                    if (_selectedCatalogo?.PaginaCatologo?.rifLink != null)
                        CollegamentiViewModel.Articolo = GestioneArticolo.GetArticolo(Ambiente.ambienteCorrente, _selectedCatalogo.PaginaCatologo.rifLink.CodiceInternoArticolo);
                    else
                        CollegamentiViewModel.Articolo = null;
                }
            }
        }

        private PannelloCollegamentiArticoloViewModel _collegamentiViewModel;
        public PannelloCollegamentiArticoloViewModel CollegamentiViewModel
        {
            get { return _collegamentiViewModel; }
            set
            {
                _collegamentiViewModel = value;
                RaisePropertyChanged(nameof(CollegamentiViewModel));
            }
        }

        #endregion

        #region metodi

        /// <summary>
        /// Fills the master list and both collections with no filter applied. The setters and
        /// collection updates after the await run on the context that called the constructor.
        /// </summary>
        private async void LoadCataloghi()
        {
            SetState_IsCaricamentoDati(true);

            // The query runs on a background task. The lambda assigns _cataloghi as a side effect,
            // and that assignment is what the rest of the class reads.
            await Task.Factory.StartNew(() =>
            {
                // Only catalogs whose file is present on the device are kept, ordered by Codice
                // descending.
                return _cataloghi = GestioneArticolo.GetListaCataloghiArticoliDaVisualizzare(Ambiente.ambienteCorrente, 60).Where(i => i.IsFilePresenteSuDispositivo).OrderByDescending(i => i.Codice).ToList();
            });

            _cataloghi.ForEach(i => { PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(i, _functionId)); });

            // Every initial detail row has a null page, so LabelTotaleArticoli and
            // LabelTotaleTesti both report 0 after this load.
            _cataloghi.ForEach(i => { DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(i, null, _functionId)); });

            IsGestioneVarianti = DettaglioCataloghi.Any(i => !string.IsNullOrEmpty(i.CodicePadreVarianti));
            DettaglioCataloghi.ForEach(i => { i.IsGestioneVarianti = IsGestioneVarianti; });

            // The totals are computed getters with no backing field, so bound views only refresh
            // when these notifications are raised by hand.
            RaisePropertyChanged(nameof(LabelTotaleCataloghi));
            RaisePropertyChanged(nameof(LabelTotaleArticoli));
            RaisePropertyChanged(nameof(LabelTotaleTesti));

            // An empty result keeps the panel open with the "no results" label instead of closing
            // it.
            if (PreviewCataloghi.Any())
                SetState_IsCaricamentoDati(false);
            else
                SetState_IsListaVuota();

            // The null-conditional calls allow for commands that are not assigned yet or were set
            // to null by Dispose.
            SearchCommand?.ChangeCanExecute();
            ClearCommand_Catalogo?.ChangeCanExecute();
            ClearCommand_Articolo?.ChangeCanExecute();
        }

        /// <summary>
        /// Runs the search from CatalogoCriteria and ArticoloCriteria. It always switches to the
        /// detail view, which also persists that choice through the IsActiveDettaglio setter.
        /// </summary>
        private async void LoadCataloghiByFiltri()
        {
            IsActiveDettaglio = true;
            SetState_IsCaricamentoDati(true);

            // The await yields control once, so the loading state can be rendered before the
            // synchronous search below runs on the same context.
            await Task.Delay(100);

            ClearPreviewCataloghi();
            ClearDettaglioCataloghi();
            // Clearing the selection also clears the link panel's article through the setter.
            SelectedCatalogo = null;

            // This list stays null unless indexed search is active and article text was entered; a
            // null list makes SearchPatternInText fall back to plain text matching on the links.
            List<Articolo> articoliCoinvolti = null;

            if (IsActiveRicercaIndicizzata && !string.IsNullOrEmpty(ArticoloCriteria))
            {
                articoliCoinvolti = SearchVeloceIndicizzata(ArticoloCriteria);
            }

            // There are four cases. Catalog text only gives each matching catalog with one
            // unfiltered row. Both texts give per-match rows inside the matching catalogs. Article
            // text only gives per-match rows across all catalogs. Neither gives the full list.
            if (!string.IsNullOrEmpty(CatalogoCriteria))
            {
                if (string.IsNullOrEmpty(ArticoloCriteria))
                {
                    foreach (CatalogoArticoli catalogo in GetListraFiltrataCataloghi(CatalogoCriteria))
                    {
                        PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(catalogo, _functionId));
                        DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(catalogo, null, _functionId));
                    }
                }
                else
                {
                    foreach (CatalogoArticoli catalogo in GetListraFiltrataCataloghi(CatalogoCriteria))
                    {
                        foreach (PaginaCatologo p in SearchPatternInText(catalogo.ID, articoliCoinvolti))
                        {
                            // A catalog gets its preview entry only when it has at least one
                            // match, and only once. For example, a catalog with three matching
                            // links gets one preview entry and three detail rows.
                            if (!PreviewCataloghi.Any(i => i.CatalogoArticoli.ID == catalogo.ID))
                                PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(catalogo, _functionId));

                            DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(catalogo, p, _functionId));
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(ArticoloCriteria))
            {
                foreach (CatalogoArticoli catalogo in _cataloghi)
                {
                    foreach (PaginaCatologo p in SearchPatternInText(catalogo.ID, articoliCoinvolti))
                    {
                        if (!PreviewCataloghi.Any(i => i.CatalogoArticoli.ID == catalogo.ID))
                            PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(catalogo, _functionId));

                        DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(catalogo, p, _functionId));
                    }
                }
            }
            else
            {
                _cataloghi.ForEach(i => { PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(i, _functionId)); });
                _cataloghi.ForEach(i => { DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(i, null, _functionId)); });
            }

            IsGestioneVarianti = DettaglioCataloghi.Any(i => !string.IsNullOrEmpty(i.CodicePadreVarianti));
            DettaglioCataloghi.ForEach(i => { i.IsGestioneVarianti = IsGestioneVarianti; });

            RaisePropertyChanged(nameof(LabelTotaleCataloghi));
            RaisePropertyChanged(nameof(LabelTotaleArticoli));
            RaisePropertyChanged(nameof(LabelTotaleTesti));

            if (PreviewCataloghi.Any())
            {
                SetState_IsCaricamentoDati(false);
            }
            else
            {
                SetState_IsListaVuota();

                // The empty state's label is then replaced by a prompt to enter search parameters,
                // and a 400 by 250 alert reports that nothing was found.
                LabelIndicatore = TranslateHelper.GetLabel("LibreriaCataloghi.InserireParametriDiRicerca");
                PopUpManager.OpenAlertPopUp(
                   TranslateHelper.GetLabel("LibreriaCataloghi.Attenzione"),
                   TranslateHelper.GetLabel("LibreriaCataloghi.NessunRisultatoTrovato"),
                   TranslateHelper.GetLabel("LibreriaCataloghi.Ok"),
                   400, 250);
            }

            ClearCommand_Catalogo?.ChangeCanExecute();
            ClearCommand_Articolo?.ChangeCanExecute();
        }

        /// <summary>
        /// Returns the master catalogs that contain every filter token, each token being found
        /// either in the catalog Codice or in its ID after both are passed through the returned
        /// regex and uppercased. The tokens are combined with AND and the two fields with OR: with
        /// tokens A and B, a catalog passes only if A is in its code or ID and B is in its code or
        /// ID. With no tokens, isContained stays true, so every catalog passes.
        /// </summary>
        private List<CatalogoArticoli> GetListraFiltrataCataloghi(string filtroCataloghi)
        {
            Regex rex;

            var arrayFiltro = GestioneUtility.GetSplitFilterStandard(filtroCataloghi, out rex);
            List<CatalogoArticoli> resultSuggestions = new List<CatalogoArticoli>();

            foreach (CatalogoArticoli catalogoArticoli in _cataloghi)
            {
                bool isContained = true;
                arrayFiltro.ForEach(i =>
                {
                    isContained &= (rex.Replace(catalogoArticoli.Codice, "").ToUpper().Contains(i) || rex.Replace(catalogoArticoli.ID.ToString(), "").ToUpper().Contains(i));
                });
                if (isContained)
                {
                    resultSuggestions.Add(catalogoArticoli);
                }
            }

            return resultSuggestions;
        }

        /// <summary>
        /// Collects matches for one catalog from two sources, first the article links on its pages
        /// and then the raw page text, and returns them in that order. Link matches keep rifLink;
        /// text matches leave it null, which is how LabelTotaleArticoli and LabelTotaleTesti tell
        /// them apart.
        /// </summary>
        private List<PaginaCatologo> SearchPatternInText(int IDCatalogo, List<Articolo> articoliCoinvolti)
        {
            List<PaginaCatologo> resultSuggestions = new List<PaginaCatologo>();

            Regex rex;

            var arrayFiltro = GestioneUtility.GetSplitFilterStandard(ArticoloCriteria, out rex);

            List<LinkArticoloInCatalogo> linkInCatalogo = Ambiente.ambienteCorrente.ArticoloDAL.GetListaLinkInCatalogo(IDCatalogo);

            // In indexed mode, a link passes when some indexed article has the link's internal
            // code, or is a variant child whose reference code equals it. The test is the same for
            // every token, so with at least one token it is one check, and with no tokens every
            // link passes.
            if (IsActiveRicercaIndicizzata && articoliCoinvolti != null)
            {
                foreach (var linkArticoli in linkInCatalogo)
                {
                    var isContained = true;
                    arrayFiltro.ForEach(i => { isContained &= articoliCoinvolti.Any(y => y.CodiceInterno == linkArticoli.CodiceInternoArticolo || ((y.IsArticoloFiglioVarianti() && y.CodiceRiferimentoXVarianti == linkArticoli.CodiceInternoArticolo))); });

                    if (isContained)
                    {
                        resultSuggestions.Add(new PaginaCatologo()
                        {
                            ID = IDCatalogo,
                            NumeroPagina = linkArticoli.NumeroPagina,
                            TestoContestuale = linkArticoli.DescrizioneArticolo,
                            rifLink = linkArticoli
                        });
                    }
                }
            }
            else
            {
                foreach (var linkArticoli in linkInCatalogo)
                {
                    var isContained = true;
                    // In text mode, each token must appear in the link's cleaned, uppercased
                    // article code or in its description.
                    arrayFiltro.ForEach(i => { isContained &= ((rex.Replace(linkArticoli.CodiceArticolo, "").ToUpper().Contains(i)) || (rex.Replace(linkArticoli.DescrizioneArticolo, "").ToUpper().Contains(i))); });
                    if (isContained)
                    {
                        resultSuggestions.Add(new PaginaCatologo()
                        {
                            ID = IDCatalogo,
                            NumeroPagina = linkArticoli.NumeroPagina,
                            TestoContestuale = linkArticoli.DescrizioneArticolo,
                            rifLink = linkArticoli
                        });
                    }
                }
            }


            // The full-text pass uses the whole criterion as one string, not the tokens, stripped
            // by the regex and uppercased.
            var filtro = rex.Replace(ArticoloCriteria, "").ToUpper();

            foreach (PaginaCatologo pagina in Ambiente.ambienteCorrente.ArticoloDAL.GetPagineCatalogo(IDCatalogo).Where(x => x.Testo.ToUpper().Contains(filtro.ToUpper())))
            {
                // Each occurrence on a page yields its own row, with a snippet built from the
                // original text at that index. For example, two hits on page 4 give two rows for
                // page 4.
                foreach (int i in StringUtility.FindAllIndexes(pagina.Testo.ToUpper(), filtro.ToUpper()))
                {
                    // Text rows are skipped for a page only when a link result of type
                    // RicercaGenericaOld already exists on that same page; link results of other
                    // types do not suppress them.
                    if (!resultSuggestions.Any(x => x.NumeroPagina == pagina.NumeroPagina && x.rifLink != null && x.rifLink.TipoLink == TipoLinkCatalogoArticolo.RicercaGenericaOld))
                        resultSuggestions.Add(new PaginaCatologo()
                        {
                            ID = IDCatalogo,
                            NumeroPagina = pagina.NumeroPagina,
                            TestoContestuale = StringUtility.BeforeNextPattern(pagina.Testo, i, filtro.Length, 100)
                        });
                }
            }

            return resultSuggestions;
        }

        /// <summary>
        /// Exact article match with no text search: it keeps the links whose internal code equals
        /// the article's, or, for a variant child, the links pointing at its reference code. The
        /// article must not be null.
        /// </summary>
        private List<PaginaCatologo> GetPagineCatalogoFiteredByArticolo(int IDCatalogo, Articolo articolo)
        {
            List<PaginaCatologo> resultSuggestions = new List<PaginaCatologo>();

            List<LinkArticoloInCatalogo> linkInCatalogo = Ambiente.ambienteCorrente.ArticoloDAL.GetListaLinkInCatalogo(IDCatalogo);

            foreach (var linkArticoli in linkInCatalogo.Where(i => i.CodiceInternoArticolo == articolo.CodiceInterno || (articolo.IsArticoloFiglioVarianti() && i.CodiceInternoArticolo == articolo.CodiceRiferimentoXVarianti)))
            {
                resultSuggestions.Add(new PaginaCatologo()
                {
                    ID = IDCatalogo,
                    NumeroPagina = linkArticoli.NumeroPagina,
                    TestoContestuale = linkArticoli.DescrizioneArticolo,
                    rifLink = linkArticoli
                });
            }

            return resultSuggestions;
        }

        #endregion

        #region progress

        /// <summary>
        /// Drives the commands' CanExecute. The setter does not call ChangeCanExecute itself, so
        /// callers refresh the commands after changing it.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }
        private bool _isLoading = false;

        /// <summary>
        /// The panel is open in two states, during loading and when the list is empty; the label
        /// tells them apart.
        /// </summary>
        public bool IsOpenPannelloCaricamento
        {
            get { return _isOpenPannelloCaricamento; }
            set
            {
                _isOpenPannelloCaricamento = value;
                RaisePropertyChanged(nameof(IsOpenPannelloCaricamento));
            }
        }
        private bool _isOpenPannelloCaricamento = false;

        public string LabelIndicatore
        {
            get { return _labelIndicatore; }
            set
            {
                _labelIndicatore = value;
                RaisePropertyChanged(nameof(LabelIndicatore));
            }
        }
        private string _labelIndicatore = string.Empty;

        /// <summary>
        /// True gives the loading state: panel open, commands disabled, loading label. False closes
        /// the panel and clears the label.
        /// </summary>
        private void SetState_IsCaricamentoDati(bool isCaricamento)
        {
            if (isCaricamento)
            {
                IsOpenPannelloCaricamento = true;
                IsLoading = true;
                LabelIndicatore = TranslateHelper.GetLabel("LibreriaCataloghi.CaricamentoInCorso");
            }
            else
            {
                IsOpenPannelloCaricamento = false;
                IsLoading = false;
                LabelIndicatore = string.Empty;
            }
        }
        /// <summary>
        /// Keeps the panel open but stops loading, so the commands can run again while the "no
        /// results" label shows.
        /// </summary>
        private void SetState_IsListaVuota()
        {
            IsOpenPannelloCaricamento = true;
            IsLoading = false;
            LabelIndicatore = TranslateHelper.GetLabel("LibreriaCataloghi.NessunRisultatoTrovato");
        }
        #endregion

        #region filtro

        public Xamarin.Forms.Command SearchCommand { get; set; }

        public Xamarin.Forms.Command ClearCommand_Catalogo { get; set; }

        public Xamarin.Forms.Command ClearCommand_Articolo { get; set; }


        /// <summary>
        /// Becomes true only through the SetFiltroArticoli overload that receives prepared rows;
        /// nothing in this class sets it back to false.
        /// </summary>
        public bool IsVisibleFiltro
        {
            get { return _isVisibleFiltro; }
            set
            {
                _isVisibleFiltro = value;
                RaisePropertyChanged(nameof(IsVisibleFiltro));
            }
        }
        private bool _isVisibleFiltro = false;

        /// <summary>
        /// Setting either criterion raises a notification but does not start a search; only the
        /// commands and the SetFiltroArticoli methods do.
        /// </summary>
        public string CatalogoCriteria
        {
            get { return _catalogoCriteria; }
            set
            {
                _catalogoCriteria = value;
                RaisePropertyChanged(nameof(CatalogoCriteria));
            }
        }
        private string _catalogoCriteria = string.Empty;

        public string ArticoloCriteria
        {
            get { return _articoloCriteria; }
            set
            {
                _articoloCriteria = value;
                RaisePropertyChanged(nameof(ArticoloCriteria));
            }
        }
        private string _articoloCriteria = string.Empty;

        /// <summary>
        /// Searches every catalog for the exact links of the given article, putting its Codice into
        /// ArticoloCriteria and clearing CatalogoCriteria. An empty Codice falls through to the
        /// full list. It returns true in every case.
        /// </summary>
        public async Task<bool> SetFiltroArticoli(Articolo articolo)
        {
            ArticoloCriteria = articolo.Codice;

            IsActiveDettaglio = true;
            SetState_IsCaricamentoDati(true);

            await Task.Delay(100);

            ClearPreviewCataloghi();
            ClearDettaglioCataloghi();
            SelectedCatalogo = null;

            // The catalog criterion is cleared only after the delay, so a bound view still shows
            // the old catalog text while the loading state is displayed.
            CatalogoCriteria = string.Empty;
            if (!string.IsNullOrEmpty(ArticoloCriteria))
            {
                foreach (CatalogoArticoli catalogo in _cataloghi)
                {
                    foreach (PaginaCatologo p in GetPagineCatalogoFiteredByArticolo(catalogo.ID, articolo))
                    {
                        if (!PreviewCataloghi.Any(i => i.CatalogoArticoli.ID == catalogo.ID))
                            PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(catalogo, _functionId));

                        DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(catalogo, p, _functionId));
                    }
                }
            }
            else
            {
                _cataloghi.ForEach(i => { PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(i, _functionId)); });
                _cataloghi.ForEach(i => { DettaglioCataloghi.Add(new DettaglioCatalogoCellViewModel(i, null, _functionId)); });
            }

            IsGestioneVarianti = DettaglioCataloghi.Any(i => !string.IsNullOrEmpty(i.CodicePadreVarianti));
            DettaglioCataloghi.ForEach(i => { i.IsGestioneVarianti = IsGestioneVarianti; });

            RaisePropertyChanged(nameof(LabelTotaleCataloghi));
            RaisePropertyChanged(nameof(LabelTotaleArticoli));
            RaisePropertyChanged(nameof(LabelTotaleTesti));

            if (PreviewCataloghi.Any())
                SetState_IsCaricamentoDati(false);
            else
                SetState_IsListaVuota();

            ClearCommand_Catalogo?.ChangeCanExecute();
            ClearCommand_Articolo?.ChangeCanExecute();

            return true;
        }

        /// <summary>
        /// Shows detail rows that were already computed instead of searching, and does nothing when
        /// filtroArticolo equals the current ArticoloCriteria. The list must not be null.
        /// </summary>
        public async void SetFiltroArticoli(string catalogo, string filtroArticolo, List<DettaglioCatalogoCellViewModel> dettaglioCataloghi)
        {
            if (filtroArticolo != ArticoloCriteria)
            {
                CatalogoCriteria = catalogo;
                ArticoloCriteria = filtroArticolo;

                IsActiveDettaglio = true;
                SetState_IsCaricamentoDati(true);

                await Task.Delay(100);

                ClearPreviewCataloghi();
                ClearDettaglioCataloghi();
                SelectedCatalogo = null;

                if (dettaglioCataloghi.Any())
                {
                    // Only the first row's catalog gets a preview entry, so rows from other
                    // catalogs in the list appear in the detail view without one.
                    PreviewCataloghi.Add(new PreviewCatalogoCellViewModel(dettaglioCataloghi.FirstOrDefault().CatalogoArticoli, _functionId));
                    // The same row instances are added, and the IsGestioneVarianti assignment
                    // below overwrites their flag.
                    dettaglioCataloghi.ForEach(i => { DettaglioCataloghi.Add(i); });
                }

                IsGestioneVarianti = DettaglioCataloghi.Any(i => !string.IsNullOrEmpty(i.CodicePadreVarianti));
                DettaglioCataloghi.ForEach(i => { i.IsGestioneVarianti = IsGestioneVarianti; });

                RaisePropertyChanged(nameof(LabelTotaleCataloghi));
                RaisePropertyChanged(nameof(LabelTotaleArticoli));
                RaisePropertyChanged(nameof(LabelTotaleTesti));

                if (PreviewCataloghi.Any())
                    SetState_IsCaricamentoDati(false);
                else
                    SetState_IsListaVuota();

                ClearCommand_Catalogo?.ChangeCanExecute();
                ClearCommand_Articolo?.ChangeCanExecute();

                IsVisibleFiltro = true;
            }
        }


        public Xamarin.Forms.Command OrderByIdCommand { get; set; }

        public Xamarin.Forms.Command OrderByCatalogoCommand { get; set; }

        public Xamarin.Forms.Command OrderByPaginaCommand { get; set; }

        public Xamarin.Forms.Command OrderByArticoloCommand { get; set; }

        public Xamarin.Forms.Command OrderByDescrizioneCommand { get; set; }

        #endregion

        #region vista

        /// <summary>
        /// The setter raises the dependent labels and persists the mode through
        /// SaveCacheTipoLibreriaCataloghi on every assignment, even when the value has not changed.
        /// </summary>
        public bool IsActiveDettaglio
        {
            get { return _isActiveDettaglio; }
            set
            {
                _isActiveDettaglio = value;
                RaisePropertyChanged(nameof(IsActiveDettaglio));
                RaisePropertyChanged(nameof(LabelTipoVisualizzazione));
                RaisePropertyChanged(nameof(LabelTotaleCataloghi));

                GestioneUtility.SaveCacheTipoLibreriaCataloghi(Ambiente.ambienteCorrente, _isActiveDettaglio);
            }
        }
        
        public string LabelTipoVisualizzazione
        {
            get { return TranslateHelper.GetLabel("LibreriaCataloghi", IsActiveDettaglio ? "Dettaglio" : "Anteprima"); }
        }

        /// <summary>
        /// Detail mode counts the distinct catalogs among the detail rows, while preview mode
        /// counts the preview entries; the total is the size of the master list. For example, five
        /// rows spread over catalogs 3 and 8 give "2/N". Before the load completes, the null count
        /// renders as an empty string, giving "0/".
        /// </summary>
        public string LabelTotaleCataloghi
        {
            get
            {
                if (IsActiveDettaglio)
                    return $"{DettaglioCataloghi.GroupBy(i => i.CatalogoArticoli.ID).Count()}/{_cataloghi?.Count}";
                else
                    return $"{PreviewCataloghi.Count}/{_cataloghi?.Count}";
            }
        }
        /// <summary>
        /// Counts only link-based matches. Unfiltered rows have a null page, so they are counted
        /// neither here nor in LabelTotaleTesti.
        /// </summary>
        public string LabelTotaleArticoli
        {
            get { return DettaglioCataloghi.Count(i => i.PaginaCatologo != null && i.PaginaCatologo.rifLink != null).ToString(); }
        }
        public string LabelTotaleTesti
        {
            get { return DettaglioCataloghi.Count(i => i.PaginaCatologo != null && i.PaginaCatologo.rifLink == null).ToString(); }
        }
        #endregion

        #region gestione ricerca indicizzata


        /// <summary>
        /// Stays null unless PrepareRicercaIndicizzataVeloce finds indexed search enabled.
        /// </summary>
        private Login.BraneLio.Lucene.Client.LuceneArticoliSearcher _luceneArticoliSearcher;

        public bool IsActiveRicercaIndicizzata { get; private set; }

        /// <summary>
        /// Indexed search is active only when the Lucene search parameter and the fast-search
        /// indexes are both enabled. The searcher is created and initialized once here, choosing
        /// hierarchical or type-and-typology mode from the parameters.
        /// </summary>
        private void PrepareRicercaIndicizzataVeloce()
        {
            //verifichiamo se l'indice di ricerca veloce sia attivo nelle librerie cataloghi
            IsActiveRicercaIndicizzata = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && GestioneParametri.IsAbilitatiIndiciLuceneRicercaVeloce(Ambiente.ambienteCorrente);

            if (IsActiveRicercaIndicizzata)
            {
                Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca ricerca = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca.Gerarchica : Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia;

                List<Login.BraneLio.Entity.Property> propertyList = Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList("APP", "product", "RicercaArticoli", null);

                var isPropertiesEsteseAbilitate = GestioneParametri.IsAbilitataGestioneProprietaEsteseInIndicizzazione(Ambiente.ambienteCorrente);
                _luceneArticoliSearcher = new Login.BraneLio.Lucene.Client.LuceneArticoliSearcher(Ambiente.ambienteCorrente, ricerca, propertyList, isPropertiesEsteseAbilitate, false);
                _luceneArticoliSearcher.Initialize();
            }
        }

        /// <summary>
        /// Callers reach this only when IsActiveRicercaIndicizzata is true, so the searcher exists.
        /// It clears the searcher before and after the query so that no criteria remain between
        /// searches, and it returns the articles found from the faceting at level 0.
        /// </summary>
        private List<Articolo> SearchVeloceIndicizzata(string filtro)
        {
            _luceneArticoliSearcher.Clear();

            if (_isActiveOrdinamentoPesato)
            {
                List<Login.BraneLio.Entity.ParametroRicercaLucene> arrAnd = new List<Login.BraneLio.Entity.ParametroRicercaLucene>();
                // A blank filter adds no parameter, so the searcher is queried with an empty AND
                // list.
                if (!string.IsNullOrWhiteSpace(filtro))
                {
                    arrAnd.Add(new Login.BraneLio.Entity.ParametroRicercaLucene(filtro, Login.BraneLio.Entity.TipoRicercaStringa.ClassificazioneMerceologica, false, _isActiveRicercaLucentiXTipologia, _isActiveRicercaLucentiXGruppo, _isActiveRicercaLucentiXCT, _isAbilitataRicercaArticoloPerOarti, _isActiveRicercaLucentiXCodiceFornitore, _isActiveRicercaLucentiXDescrizione, _isActiveRicercaLucentiXDescrizioniAggiuntive, _isActiveRicercaLucentiXTitleFrontend, _isActiveRicercaLucentiXShortDescription, _isActiveRicercaLucentiXLongDescription, _isActiveRicercaLucentiXSynonymous, _isActiveRicercaLucentiXModel, _isActiveRicercaLucentiXBrand, _isActiveRicercaCodiceXContiene));
                }
                bool arrAndToDictionary;
                int valInt;
                // Dictionary expansion is used only for text that does not parse as an int. For
                // example, "1234" gives false, while "vite", or a number too large for int such as
                // "12345678901", gives true when synonyms are active.
                arrAndToDictionary = _isActiveRicercaSinonimi && !int.TryParse(filtro, out valInt);
                _luceneArticoliSearcher.AddRiceraToFacetingV2(arrAnd, null, null, null, null, arrAndToDictionary);
            }
            else
            {
                List<Login.BraneLio.Entity.ParametroRicercaLucene> arrayAnd = new List<Login.BraneLio.Entity.ParametroRicercaLucene>();
                if (!string.IsNullOrWhiteSpace(filtro))
                {
                    arrayAnd.Add(new Login.BraneLio.Entity.ParametroRicercaLucene(filtro, Login.BraneLio.Entity.TipoRicercaStringa.ClassificazioneMerceologica, false, _isActiveRicercaLucentiXTipologia, _isActiveRicercaLucentiXGruppo, _isActiveRicercaLucentiXCT, _isAbilitataRicercaArticoloPerOarti, _isActiveRicercaLucentiXCodiceFornitore, _isActiveRicercaLucentiXDescrizione, _isActiveRicercaLucentiXDescrizioniAggiuntive, _isActiveRicercaLucentiXTitleFrontend, _isActiveRicercaLucentiXShortDescription, _isActiveRicercaLucentiXLongDescription, _isActiveRicercaLucentiXSynonymous, _isActiveRicercaLucentiXModel, _isActiveRicercaLucentiXBrand, _isActiveRicercaCodiceXContiene));
                }
                _luceneArticoliSearcher.AddRiceraToFaceting(arrayAnd, null, null, null, null);
            }

            //Richiamo GetFacetingLivelloOrListCT
            _luceneArticoliSearcher.GetFacetingLivelloOrListCT(0);
            List<Articolo> articoliCoinvolti = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting();

            _luceneArticoliSearcher.Clear();

            return articoliCoinvolti;
        }

        #endregion

        #region dispose / pulizia

        /// <summary>
        /// The selection is cleared while the link panel still exists; reversing these two steps
        /// would let the setter write to a null panel whenever a row was selected. After this call
        /// the collections are null, so the load and filter methods cannot run again on this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            _luceneArticoliSearcher?.Clear();
            _luceneArticoliSearcher = null;

            SelectedCatalogo = null;
            CollegamentiViewModel = null;
            SearchCommand = null;
            ClearCommand_Catalogo = null;
            ClearCommand_Articolo = null;
            OrderByIdCommand = null;
            OrderByCatalogoCommand = null;
            OrderByPaginaCommand = null;
            OrderByArticoloCommand = null;
            OrderByDescrizioneCommand = null;

            // Clear raises a reset to the bound views before the reference is dropped; assigning
            // null to the auto-property raises no notification.
            if (PreviewCataloghi != null)
            {
                ClearPreviewCataloghi();
                PreviewCataloghi = null;
            }

            if (DettaglioCataloghi != null)
            {
                ClearDettaglioCataloghi();
                DettaglioCataloghi = null;
            }
        }

        /// <summary>
        /// The null check covers the collections after Dispose has set them to null.
        /// </summary>
        private void ClearPreviewCataloghi()
        {
            if (PreviewCataloghi != null)
            {
                PreviewCataloghi.Clear();
            }
        }

        private void ClearDettaglioCataloghi()
        {
            if (DettaglioCataloghi != null)
            {
                DettaglioCataloghi.Clear();
            }
        }

        #endregion
    }
}
