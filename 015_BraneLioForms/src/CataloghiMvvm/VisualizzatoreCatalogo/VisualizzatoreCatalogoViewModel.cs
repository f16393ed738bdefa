/*
 * View model for a paged catalogue viewer. It turns a selected catalogue into page view models
 * with their links, keeps Position (zero-based index into Items) and CurrentPage (the printed page
 * number) in step, and runs text searches whose hits fill ItemsFiltro. A caller first stores a
 * target with SetCatalogoSelected and then calls LoadDatiFromCatalogo. Picking a search hit, a
 * goto link or a typed page number moves Position, and the Position setter recomputes CurrentPage.
 * Link taps arrive through MessagingCenter under a message name that includes FunctionId.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.IO;

namespace BraneLio.Forms.CataloghiMvvm.VisualizzatoreCatalogo
{
    public class VisualizzatoreCatalogoViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Forms part of the MessagingCenter message name and is passed to every child view model,
        /// so only messages sent with the same id reach this instance.
        /// </summary>
        public readonly Guid FunctionId;
        /// <summary>
        /// Assigned from outside. OpenLink runs it with the linked article list, and the
        /// null-conditional call skips it when unset.
        /// </summary>
        public Command LinkArticoliCommand { get; set; }

        /// <summary>
        /// Raised with null sender and args once Items has been rebuilt for a new catalogue.
        /// </summary>
        public event EventHandler<EventArgs> ReloadCatalogoGrafico;

        public VisualizzatoreCatalogoViewModel(Guid functionId)
        {
            FunctionId = functionId;
            // The panel starts with no articles. The SelectedLink setter later feeds it the
            // selected link's article list.
            CollegamentiViewModel = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Catalogo, NodoListaFieldGUI.TipoCategoria.Articoli, NodoListaFieldGUI.TipoCategoriaDocumenti.Nessuna, false, FunctionId);

            // With single-tap opening enabled, any tap selects and opens the link. Otherwise the
            // first tap on a link only selects it and a second tap on the same link opens it. The
            // old link is deselected by hand because the SelectedLink setter only marks the new
            // one.
            MessagingCenter.Subscribe<LinkCatalogoViewModel>(this, $"SelectedLink_{FunctionId}", linkCatalogoViewModel =>
            {
                if (ambienteCorrente.ParametriDAL.IsAbilitatoApertutaLinkSingoloTap)
                {
                    if (SelectedLink != null)
                        SelectedLink.IsSelected = false;
                    SelectedLink = linkCatalogoViewModel;
                    OpenLink();
                    return;
                }
                if (SelectedLink != linkCatalogoViewModel)
                {
                    if (SelectedLink != null)
                        SelectedLink.IsSelected = false;
                    SelectedLink = linkCatalogoViewModel;
                    return;
                }
                OpenLink();
            }, null);

            // Shows the loading state, clears the previous hits and selection, runs
            // SearchPatternInText on a worker task, then wraps each hit for the list. The
            // can-execute check reads IsLoading.
            SearchCommand = new Command(async () =>
            {
                SetState_IsCaricamentoDati(true);
                SelectedItem = null;
                ClearItemsFiltro();
                List<PaginaCatologo> tempPagine = null;
                // tempPagine is written inside the task, and the await makes sure it is set before
                // the null check reads it.
                await Task.Factory.StartNew(() => tempPagine = SearchPatternInText());
                if (tempPagine != null)
                {
                    tempPagine.ForEach(i =>
                    {
                        ItemsFiltro.Add(new DettaglioCatalogoCellViewModel(Catalogo, i, FunctionId));
                    });
                }
                RaisePropertyChanged("ItemsCount");
                // An empty result keeps the panel open with the no-results label instead of hiding
                // it.
                if (ItemsFiltro.Any())
                    SetState_IsCaricamentoDati(false);
                else
                    SetState_IsListaVuota();
            }, () => !IsLoading);

            // Resets the search text, hits, selection and loading panel without moving the viewer.
            ClearCommand = new Command(() =>
            {
                SetState_IsCaricamentoDati(false);
                SearchCriteria = string.Empty;
                SelectedItem = null;
                ClearItemsFiltro();
                RaisePropertyChanged("ItemsCount");
            });

            CloseFiltroCommand = new Command(() =>
            {
                IsVisibleFiltro = false;
            });

            // Converts the typed CurrentPage into a physical Position. The two bounds map straight
            // to the first and last index, values between them are scaled, and anything outside
            // gets an alert.
            GoToPageCommand = new Command(() =>
            {
                if (CurrentPage == PaginaInizialeVirtuale)
                {
                    Position = 0;
                    CloseFiltroCommand?.Execute(null);
                }
                else if (CurrentPage == PaginaFinaleVirtuale)
                {
                    Position = Catalogo.TotPagine - 1;
                    CloseFiltroCommand?.Execute(null);
                }
                else if (CurrentPage > PaginaInizialeVirtuale && CurrentPage < PaginaFinaleVirtuale)
                {
                    // Example with start page 1 and double intermediate pages: typed page 4 gives
                    // (4-1)/2 = 1.5, which rounds away from zero to Position 2. SetCurrentPage
                    // then shows 2*2+1 = 5.
                    Position = (int)Math.Round((decimal)(CurrentPage - PaginaInizialeVirtuale) / (Catalogo.isPagineIntermedieDoppie ? 2 : 1), MidpointRounding.AwayFromZero);
                    CloseFiltroCommand?.Execute(null);
                }
                else
                {
                    string messaggio = $"{TranslateHelper.GetLabel("VisualizzatoreCatalogo.ErroreSelezionePagina")} {PaginaInizialeVirtuale} {TranslateHelper.GetLabel("VisualizzatoreCatalogo.APagina")} {PaginaFinaleVirtuale}";
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("VisualizzatoreCatalogo.Attenzione"), messaggio, TranslateHelper.GetLabel("VisualizzatoreCatalogo.Ok"), 400, 250);
                    // Replaces the out-of-range number with the one derived from the current
                    // Position.
                    SetCurrentPage();
                }
            });
        }

        /// <summary>
        /// Pending catalogue stored by SetCatalogoSelected. LoadDatiFromCatalogo compares its ID
        /// with Catalogo's to decide whether to rebuild.
        /// </summary>
        public CatalogoArticoli NuovoCatalogoSelected = null;
        CatalogoArticoli _catalogo;
        /// <summary>
        /// The setter also raises the page bounds and label, since all three are computed from the
        /// catalogue.
        /// </summary>
        public CatalogoArticoli Catalogo
        {
            get { return _catalogo; }
            set
            {
                _catalogo = value;
                RaisePropertyChanged(() => Catalogo);
                RaisePropertyChanged(() => PaginaInizialeVirtuale);
                RaisePropertyChanged(() => PaginaFinaleVirtuale);
                RaisePropertyChanged(() => LabelPagineCatalogo);
            }
        }

        /// <summary>
        /// Rebuilds the pages only when no catalogue is loaded or the pending one has a different
        /// ID. Otherwise it just moves to the pending page if that page differs by reference. When
        /// Catalogo is set, NuovoCatalogoSelected must be non-null, because its ID is read.
        /// </summary>
        public async void LoadDatiFromCatalogo()
        {
            if (Catalogo == null || NuovoCatalogoSelected.ID != Catalogo.ID)
            {
                Catalogo = NuovoCatalogoSelected;
                PopUpManager.OpenPopUpCaricamento("");

                // The delay yields control after the loading popup is requested and before the
                // synchronous load runs.
                await Task.Delay(250);

                ClearItems();
                SelectedLink = null;

                List<Link> links = new List<Link>();
                List<LinkArticoloInCatalogo> articoli = new List<LinkArticoloInCatalogo>();
                // Both lists are filled through ref. Only the links are used here.
                GestioneArticolo.GetIndiciXCatalogo(ambienteCorrente, Catalogo.ID, ref articoli, ref links);

                // Pages are numbered 1 to TotPagine. For catalogue ID 7, page 3 the image is
                // "7-3-H.jpg" in the catalogue directory, and the page receives only the links
                // whose nPage is 3.
                for (int idx = 1; idx <= Catalogo.TotPagine; idx++)
                {
                    string immagineUrl = Path.Combine(Catalogo.PathDirectory, $"{Catalogo.ID}-{idx}-H.jpg");
                    PaginaCatalogoViewModel pagina = new PaginaCatalogoViewModel(idx, immagineUrl, links.Where(i => i.nPage == idx).ToList(), FunctionId);
                    Items.Add(pagina);
                }
                ReloadCatalogoGrafico?.Invoke(null, null);

                await Task.Delay(250);
                // Runs after Items is filled, so the page's links can be looked up when the
                // pending page is applied.
                SetPaginaCatalogoCaricamento();
                PopUpManager.ClosePopUpCaricamento();

            }
            else
            {
                if (NuovaPaginaCatologo != PaginaCatologo)
                    SetPaginaCatalogoCaricamento();
            }
        }

        /// <summary>
        /// Target page not yet shown, set by SetCatalogoSelected or by picking a search hit, and
        /// applied by SetPaginaCatalogoCaricamento.
        /// </summary>
        PaginaCatologo NuovaPaginaCatologo;
        PaginaCatologo _paginaCatologo;
        public PaginaCatologo PaginaCatologo
        {
            get { return _paginaCatologo; }
            set
            {
                _paginaCatologo = value;
                RaisePropertyChanged(() => PaginaCatologo);
            }
        }

        int _position;
        /// <summary>
        /// The setter acts only on a real change. It then raises Current and recomputes
        /// CurrentPage, so assigning the same index leaves CurrentPage untouched.
        /// </summary>
        public int Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    RaisePropertyChanged(() => Position);
                    RaisePropertyChanged(() => Current);
                    SetCurrentPage();
                }
            }
        }

        bool _isVisibleFiltro;
        public bool IsVisibleFiltro
        {
            get { return _isVisibleFiltro; }
            set
            {
                _isVisibleFiltro = value;
                RaisePropertyChanged(() => IsVisibleFiltro);
            }
        }

        public ObservableCollection<PaginaCatalogoViewModel> Items { get; set; } = new ObservableCollection<PaginaCatalogoViewModel>();
        public ObservableCollection<DettaglioCatalogoCellViewModel> ItemsFiltro { get; set; } = new ObservableCollection<DettaglioCatalogoCellViewModel>();

        /// <summary>
        /// Null when Position falls outside Items, for example while Items is empty.
        /// </summary>
        public PaginaCatalogoViewModel Current
        {
            get { return Items.ElementAtOrDefault(Position); }
        }

        /// <summary>
        /// Only stores the targets. Nothing changes on screen until LoadDatiFromCatalogo runs.
        /// </summary>
        public void SetCatalogoSelected(CatalogoArticoli catalogoArticoli, PaginaCatologo paginaCatologo)
        {
            NuovoCatalogoSelected = catalogoArticoli;
            NuovaPaginaCatologo = paginaCatologo;
        }

        LinkCatalogoViewModel _selectedLink;
        /// <summary>
        /// Pushes the link's articles to the panel, or null when cleared, and marks the new link
        /// selected. Unmarking the previous link is left to the callers.
        /// </summary>
        public LinkCatalogoViewModel SelectedLink
        {
            get { return _selectedLink; }
            set
            {
                _selectedLink = value;
                RaisePropertyChanged(() => SelectedLink);
                CollegamentiViewModel.SetListaArticoli(_selectedLink?.Link.riferimentoArticoli);
                if (_selectedLink != null)
                {
                    _selectedLink.IsSelected = true;
                }
            }
        }


        /// <summary>
        /// Needs a non-null SelectedLink. Acts on the link type: article links run
        /// LinkArticoliCommand, page links jump, web links open a URL, and anything else shows an
        /// alert.
        /// </summary>
        void OpenLink()
        {
            switch (SelectedLink.Link.TipoLink)
            {
                case TipoLinkCatalogoArticolo.Articolo:
                    if (SelectedLink.Link.riferimentoArticoli != null && SelectedLink.Link.riferimentoArticoli.Any())
                        LinkArticoliCommand?.Execute(SelectedLink.Link.riferimentoArticoli);
                    else
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("VisualizzatoreCatalogo.Attenzione"), TranslateHelper.GetLabel("VisualizzatoreCatalogo.NessunArticoloAssociatoLinkSelezionato"), TranslateHelper.GetLabel("VisualizzatoreCatalogo.Ok"), 400, 250);
                    break;
                case TipoLinkCatalogoArticolo.Pagina:
                    if (SelectedLink.Link.url.StartsWith("goto"))
                    {
                        var numPaginaFisica = Convert.ToInt32(SelectedLink.Link.url.Split(new[] { "://" }, StringSplitOptions.None)[1]);
                        Position = Catalogo.GetNumPaginaFisica(numPaginaFisica);
                    }
                    else
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("VisualizzatoreCatalogo.Attenzione"), TranslateHelper.GetLabel("VisualizzatoreCatalogo.DefinizioneLinkAnchorErrata") + " " + SelectedLink.Link.url, TranslateHelper.GetLabel("VisualizzatoreCatalogo.Ok"), 400, 250);
                    break;
                case TipoLinkCatalogoArticolo.SitoWeb:
                    // A non-blank URL is handed to the platform to open. A blank one shows an
                    // alert that ends with the URL.
                    if (!string.IsNullOrWhiteSpace(SelectedLink.Link.url))
                        ambienteCorrente.Platform.OpenURL(SelectedLink.Link.url);
                    else
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("VisualizzatoreCatalogo.Attenzione"), TranslateHelper.GetLabel("VisualizzatoreCatalogo.DefinizioneLinkWebErrata") + " " + SelectedLink.Link.url, TranslateHelper.GetLabel("VisualizzatoreCatalogo.Ok"), 400, 250);
                    break;
                // Any other link type produces an alert naming that type.
                default:
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("VisualizzatoreCatalogo.Attenzione"), $"{TranslateHelper.GetLabel("VisualizzatoreCatalogo.ImplementazioneMancantePerTipoLink")}: {SelectedLink.Link.TipoLink}", TranslateHelper.GetLabel("VisualizzatoreCatalogo.Ok"), 400, 250);
                    break;
            }
        }


        public Command GoToPageCommand { get; set; }
        int _currentPage;
        /// <summary>
        /// Printed page number shown in the label and edited by the user before GoToPageCommand. A
        /// change also refreshes the label.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (_currentPage != value)
                {
                    _currentPage = value;
                    RaisePropertyChanged(() => CurrentPage);
                    RaisePropertyChanged(() => LabelPagineCatalogo);
                }
            }
        }
        /// <summary>
        /// Zero with no catalogue, otherwise the catalogue's start number.
        /// </summary>
        public int PaginaInizialeVirtuale
        {
            get { return Catalogo == null ? 0 : Catalogo.NumeroPaginaInizio; }
        }
        public int PaginaFinaleVirtuale
        {
            // The first and last physical pages are left out of the count, intermediate pages
            // count 1 or 2 each, and the final page adds 1 or 2. Example: 5 pages, start 1, double
            // intermediates, single final page gives 3*2+1+1 = 8.
            get { return Catalogo == null ? 0 : ((Catalogo.TotPagine - 2) * (Catalogo.isPagineIntermedieDoppie ? 2 : 1) + Catalogo.NumeroPaginaInizio + (Catalogo.isPaginaFinaleDoppia ? 2 : 1)); }
        }

        public FormattedString LabelPagineCatalogo
        {
            get { return GetFormattedStringPagineCatalogo(); }
        }

        /// <summary>
        /// Index 0 maps to the first printed page and the last index to the final one, while others
        /// use Position * step + start. With start 1 and double intermediates, Position 2 gives 5.
        /// With no catalogue the result is 0.
        /// </summary>
        void SetCurrentPage()
        {
            if (Catalogo != null)
            {
                if (Position == 0)
                    CurrentPage = PaginaInizialeVirtuale;
                else if (Position == Catalogo.TotPagine - 1)
                    CurrentPage = PaginaFinaleVirtuale;
                else
                    CurrentPage = (Position * (Catalogo.isPagineIntermedieDoppie ? 2 : 1)) + PaginaInizialeVirtuale;
            }
            else
            {
                CurrentPage = 0;
            }
        }
        /// <summary>
        /// Builds "Pagina N di M" style text with the current number bolder and larger than the
        /// rest.
        /// </summary>
        FormattedString GetFormattedStringPagineCatalogo()
        {
            return new FormattedString
            {
                Spans =
                {
                    new Span{ Text = TranslateHelper.GetLabel("VisualizzatoreCatalogo.Pagina") + " ", ForegroundColor = Color.Black, FontSize = 12},
                    new Span{ Text = CurrentPage.ToString(), ForegroundColor = Color.Black, FontSize = 13, FontAttributes = FontAttributes.Bold},
                    new Span{ Text = $" {TranslateHelper.GetLabel("VisualizzatoreCatalogo.di")} {PaginaFinaleVirtuale}", ForegroundColor = Color.Black, FontSize = 12 },
                }
            };
        }

        public Command SearchCommand { get; set; }
        public Command ClearCommand { get; set; }
        public Command CloseFiltroCommand { get; set; }

        string _searchCriteria;
        public string SearchCriteria
        {
            get { return _searchCriteria; }
            set
            {
                _searchCriteria = value;
                RaisePropertyChanged("SearchCriteria");
            }
        }

        DettaglioCatalogoCellViewModel _selectedItem;
        /// <summary>
        /// Choosing a hit makes its page the pending one and moves the viewer there at once.
        /// Setting null only clears the selection, and an unchanged value does nothing.
        /// </summary>
        public DettaglioCatalogoCellViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);

                    if (value != null)
                    {
                        this.NuovaPaginaCatologo = value.PaginaCatologo;
                        this.SetPaginaCatalogoCaricamento();
                    }
                }
            }
        }


        /// <summary>
        /// Drives the visible status panel. IsLoading is kept separately because the empty-result
        /// state shows the panel while not loading.
        /// </summary>
        bool _isOpenPannelloCaricamento;
        /// <summary>
        /// Read by SearchCommand's can-execute check.
        /// </summary>
        bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public bool IsOpenPannelloCaricamento
        {
            get { return _isOpenPannelloCaricamento; }
            set
            {
                _isOpenPannelloCaricamento = value;
                RaisePropertyChanged(() => IsOpenPannelloCaricamento);
            }
        }

        string _labelIndicatore;
        public string LabelIndicatore
        {
            get { return _labelIndicatore; }
            set
            {
                _labelIndicatore = value;
                RaisePropertyChanged(() => LabelIndicatore);
            }
        }

        /// <summary>
        /// Computed from ItemsFiltro, so callers raise it by name after each change to that list.
        /// </summary>
        public string ItemsCount
        {
            get { return $"{ItemsFiltro.Count()} {TranslateHelper.GetLabel("VisualizzatoreCatalogo.Risultati")}"; }
        }

        /// <summary>
        /// Fills the hits from a list built elsewhere, but only when the filter text changed.
        /// Entries are kept only when their page ID matches the loaded catalogue's ID, and a blank
        /// filter leaves the list empty. A non-blank filter needs Catalogo set.
        /// </summary>
        public void SetFiltroArticoli(string filtroArticolo, List<DettaglioCatalogoCellViewModel> dettaglioCataloghi)
        {
            if (filtroArticolo != SearchCriteria)
            {
                SearchCriteria = filtroArticolo;
                ClearItemsFiltro();
                SelectedItem = null;

                if (!string.IsNullOrWhiteSpace(SearchCriteria))
                {
                    dettaglioCataloghi.Where(i => i.PaginaCatologo != null && i.PaginaCatologo.ID == Catalogo.ID).ForEach(i =>
                    {
                        ItemsFiltro.Add(i);
                    });
                }

                RaisePropertyChanged("ItemsCount");
            }
        }

        /// <summary>
        /// Runs on a worker task and reads SearchCriteria and Catalogo. The first pass keeps
        /// article links whose code or description contains every filter term. The second pass adds
        /// one hit per occurrence of the whole filter in page text, skipping pages that already
        /// have an article hit.
        /// </summary>
        List<PaginaCatologo> SearchPatternInText()
        {
            List<PaginaCatologo> result = new List<PaginaCatologo>();

            Regex rex;
            string[] arrFilters = GestioneUtility.GetSplitFilterStandard(SearchCriteria, out rex);

            var pagineCatalogo = ambienteCorrente.ArticoloDAL.GetListaLinkInCatalogo(this.Catalogo.ID);
            List<LinkArticoloInCatalogo> pagineCatalogoFiltered = new List<LinkArticoloInCatalogo>();
            foreach (var linkArticoli in pagineCatalogo)
            {
                bool isContained = true;
                // isContained starts true and is ANDed with each term, so a link must match all
                // terms. An empty term array lets every link through.
                arrFilters.ForEach(i => isContained =
                    isContained &&
                    (rex.Replace(linkArticoli.CodiceArticolo, "").ToUpper().Contains(i) ||
                    rex.Replace(linkArticoli.DescrizioneArticolo, "").ToUpper().Contains(i)));
                if (isContained)
                {
                    pagineCatalogoFiltered.Add(linkArticoli);
                }
            }
            foreach (var pagina in pagineCatalogoFiltered)
            {
                result.Add(new PaginaCatologo() { ID = this.Catalogo.ID, NumeroPagina = pagina.NumeroPagina, TestoContestuale = pagina.DescrizioneArticolo, rifLink = pagina });
            }

            // Matches are removed from the whole filter and the result is uppercased, and page
            // text is compared uppercased too, so the text pass ignores case.
            var filtro = rex.Replace(SearchCriteria, "").ToUpper();
            var pagine = ambienteCorrente.ArticoloDAL.GetPagineCatalogo(this.Catalogo.ID).Where(x => x.Testo.ToUpper().Contains(filtro.ToUpper()));
            foreach (PaginaCatologo pagina in pagine)
            {
                List<int> positions = StringUtility.FindAllIndexes(pagina.Testo.ToUpper(), filtro.ToUpper());
                foreach (int idx in positions)
                {
                    // The check runs for each occurrence, so a page with three occurrences and no
                    // article hit adds three entries, each with its own context snippet.
                    if (!result.Any(x => x.NumeroPagina == pagina.NumeroPagina && x.rifLink != null && x.rifLink.TipoLink == TipoLinkCatalogoArticolo.Articolo))
                    {
                        result.Add(new PaginaCatologo() { ID = this.Catalogo.ID, NumeroPagina = pagina.NumeroPagina, TestoContestuale = StringUtility.BeforeNextPattern(pagina.Testo, idx, filtro.Length, 100) });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// true shows the panel with the loading label and blocks searching. false hides the panel
        /// and clears the label.
        /// </summary>
        void SetState_IsCaricamentoDati(bool isCaricamento)
        {
            if (isCaricamento)
            {
                IsOpenPannelloCaricamento = true;
                IsLoading = true;
                LabelIndicatore = TranslateHelper.GetLabel("VisualizzatoreCatalogo.CaricamentoInCorso");
            }
            else
            {
                IsOpenPannelloCaricamento = false;
                IsLoading = false;
                LabelIndicatore = string.Empty;
            }
            
        }
        /// <summary>
        /// Leaves the panel open with the no-results label while allowing a new search.
        /// </summary>
        void SetState_IsListaVuota()
        {
            IsOpenPannelloCaricamento = true;
            IsLoading = false;
            LabelIndicatore = TranslateHelper.GetLabel("VisualizzatoreCatalogo.NessunRisultatoTrovato");
        }

        PannelloCollegamentiArticoloViewModel _collegamentiViewModel;
        public PannelloCollegamentiArticoloViewModel CollegamentiViewModel
        {
            get { return _collegamentiViewModel; }
            set
            {
                _collegamentiViewModel = value;
                RaisePropertyChanged(() => CollegamentiViewModel);
            }
        }

        /// <summary>
        /// Applies the pending page. Page number 1 becomes Position 0, and a null page goes back to
        /// index 0. When the page came from an article link, it selects the first link on that page
        /// whose articles include the same internal code. It also closes the filter.
        /// </summary>
        void SetPaginaCatalogoCaricamento()
        {
            PaginaCatologo = NuovaPaginaCatologo;
            if (SelectedLink != null)
                SelectedLink.IsSelected = false;
            if (PaginaCatologo != null)
            {
                Position = PaginaCatologo.NumeroPagina - 1;
                if (PaginaCatologo.rifLink != null)
                {
                    // Items are matched on PageId, which holds the 1-based page number given in
                    // LoadDatiFromCatalogo.
                    var pagina = Items.FirstOrDefault(i => i.PageId == PaginaCatologo.NumeroPagina);
                    SelectedLink = pagina?.Links.FirstOrDefault(i => i.Link.riferimentoArticoli != null && i.Link.riferimentoArticoli.Any(y => y.CodiceInterno == PaginaCatologo.rifLink.CodiceInternoArticolo));
                }

            }
            else
            {
                Position = 0;
            }
            // A position left as it was (the first page of a newly loaded catalogue) still gives the page shown.
            SetCurrentPage();

            IsVisibleFiltro = false;
        }

        /// <summary>
        /// SelectedLink is cleared before CollegamentiViewModel because its setter calls into the
        /// panel. In the reverse order the panel would already be null. Clearing Catalogo also
        /// raises the bound page properties.
        /// </summary>
        public void Dispose()
        {
            NuovoCatalogoSelected = null;
            NuovaPaginaCatologo = null;
            LinkArticoliCommand = null;
            Catalogo = null;
            PaginaCatologo = null;
            SelectedLink = null;
            GoToPageCommand = null;
            SearchCommand = null;
            ClearCommand = null;
            CloseFiltroCommand = null;
            SelectedItem = null;
            CollegamentiViewModel = null;

            if (Items != null)
            {
                ClearItems();
                Items = null;
            }
            if(ItemsFiltro != null)
            {
                ClearItemsFiltro();
                ItemsFiltro = null;
            }
        }

        /// <summary>
        /// Guarded because Dispose sets Items to null.
        /// </summary>
        void ClearItems()
        {
            if (Items != null)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Guarded because Dispose sets ItemsFiltro to null.
        /// </summary>
        void ClearItemsFiltro()
        {
            if (ItemsFiltro != null)
            {
                ItemsFiltro.Clear();
            }
        }
    }

}
