/*
 * Builds a panel of link buttons for an agent, customer, article, document or compound context, in
 * one of two layouts. The main constructor picks a field-set key from the link type, loads its
 * configured fields, appends extra fields gated by feature flags and reorders them by a cached
 * order. It then stacks a title band, a scrollable grid of grouped buttons and a footer with
 * favourites and column controls. The column count lives in a cache: the Plus/Minus handlers save
 * a new count, rebuild only the grid and raise NumeroColonneSelezionato. The boolean constructor
 * instead lists the cached favourite buttons vertically. Both layouts bind to a
 * PulsantiCollegamentiModel instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;

namespace BraneLio.Forms
{
    public partial class PulsantiCollegamenti : ContentView, IIdentity
    {
        #region Foot
        /// <summary>
        /// Set from isPreferitiAttivo only when the link type is Cliente. Together with prefArt it
        /// is passed to GestioneUtility.GetListaPreferitiCache to choose which cached favourites
        /// mark buttons in the grid.
        /// </summary>
        private bool prefCli = false;
        /// <summary>
        /// Set from isPreferitiAttivo only when the link type is Articolo. Otherwise it stays
        /// false, so article favourites are not requested from GetListaPreferitiCache.
        /// </summary>
        private bool prefArt = false;
        /// <summary>
        /// Read back from the cache on every CreaBottoniCollegamenti call, so it always reflects
        /// the last saved count. It is 0 until the first grid build. The column handlers add or
        /// subtract from it, and the NumeroColonneSelezionato payload is derived from it.
        /// </summary>
        public int numeroColonne;
        /// <summary>
        /// Binding source for the title labels, the favourites label and the column label. Its
        /// Plus_IsVisible and Minus_IsVisible flags are written by each grid rebuild and act as
        /// guards in AggiungiColonna and TogliColonna.
        /// </summary>
        public PulsantiCollegamentiModel model;
        /// <summary>
        /// Title band built by the main constructor. The boolean and parameterless constructors
        /// leave it null.
        /// </summary>
        public StackLayout FasciaTop;
        /// <summary>
        /// Footer built by CreaFasciaBottom in the main constructor. The other constructors leave
        /// it null.
        /// </summary>
        public Grid FasciaBottom;
        /// <summary>
        /// Middle slot of the main layout. Its Content is replaced with a freshly built grid
        /// whenever the column count changes, so the title band and footer are not rebuilt.
        /// </summary>
        private ContentView listaPulsanti;
        /// <summary>
        /// Created in CreaFasciaBottom, so it exists only after the main constructor has run.
        /// SetMinusImageEnabled forwards to it.
        /// </summary>
        private ContentImageExt Minus;
        private ContentImageExt Plus;
        /// <summary>
        /// Replaced on each rebuild. SetStellaOnSuperButton searches only the grid that is current
        /// at the time of the call.
        /// </summary>
        private Grid gridButtonCollegamenti;
        /// <summary>
        /// Read by FiltroListaXCategoriaCollegamenti to drop the links that belong to the current
        /// screen. Together with the link type, it also decides whether the favourites selector in
        /// the footer is visible.
        /// </summary>
        public enum TipoCategoria
        {
            Tutti,
            RicercaCliente,
            Catalogo,
            NuovoDocumento,
            Documenti,
            StatVenduto,
            StatMargine,
            StatoCliente,
            Scadenziario,
            RicercaArticolo,
            Carrello
        }
        /// <summary>
        /// Chooses the translated title and the field-set key used both for
        /// GestioneUtility.GetFieldsOfGUI and for the cached link order.
        /// </summary>
        public enum TipoCollegamenti
        {
            Agente,
            Cliente,
            Articolo,
            Documento,
            DocumentoNonInoltrato,
            Mescole
        }
        /// <summary>
        /// Kept after construction because every grid rebuild triggered by the column controls
        /// filters again by this category.
        /// </summary>
        public TipoCategoria tipoCategoria;
        /// <summary>
        /// Constant identity string returned by this instance.
        /// </summary>
        public string MyMBId
        {
            get { return "PulsantiCollegamenti"; }
        }
        public string IDForm { get; set; }
        /// <summary>
        /// Ordered fields that every grid rebuild starts from. It is filled once in the main
        /// constructor, either from the cached order or directly from the loaded field list.
        /// </summary>
        private List<FieldGUI> ListaCollegamentiDinamici = new List<FieldGUI>();
        /// <summary>
        /// Builds nothing: Content, the model and every layout field stay unset.
        /// </summary>
        public PulsantiCollegamenti()
        {

        }
        #endregion

        #region Eventi
        public event EventHandler CreaDocumentoPressed;
        public event EventHandler DocumentiClientePressed;
        public event EventHandler ModificaDocumentoPressed;
        public event EventHandler EliminaDocumentoPressed;
        public event EventHandler MarginePressed;
        public event EventHandler VendutoPressed;
        public event EventHandler StatoClientePressed;
        public event EventHandler EsposizionePressed;
        public event EventHandler ClientiBloccatiPressed;
        public event EventHandler ScadenzarioClientePressed;
        public event EventHandler ConsegnatoPressed;
        public event EventHandler ResiduoPressed;
        public event EventHandler AnagraficaClientiPressed;
        public event EventHandler EstrattoContoPressed;
        public event EventHandler ScontoPerClientePressed;
        public event EventHandler DisponibilitaPressed;
        public event EventHandler ImballiArticoloPressed;
        public event EventHandler CaratteristicheTecnicheArticoloPressed;
        public event EventHandler ArticoliInArrivoPressed;
        public event EventHandler PopUpDettaglioArticolo;
        public event EventHandler CatalogoPressed;
        public event EventHandler Immagine3DPressed;
        public event EventHandler DocumentoTecnicoPressed;
        public event EventHandler ImmagineDocumentoTecnicoPressed;
        public event EventHandler SchedaTecnicaArticoloPressed;
        public event EventHandler DocumentoGenericoArticoloPressed;
        public event EventHandler CertificazioneArticoloPressed;
        public event EventHandler SchedaGraficaArticoloPressed;
        public event EventHandler DichiarazioneConformitaArticoloPressed;
        public event EventHandler ImmagineDocumentoTecnicoArticoloPressed;
        public event EventHandler OmaggioPressed;
        public event EventHandler DescrizioneAggiuntivaPressed;
        public event EventHandler AnagraficaPressed;
        public event EventHandler ContattiPressed;
        public event EventHandler DestinazioniPressed;
        public event EventHandler PopUpUtimoVendutoPressed;
        public event EventHandler PopUpSchedaArticoloPressed;
        public event EventHandler AccessoriArticoloPressed;
        public event EventHandler AlternativiArticoloPressed;
        public event EventHandler KitPressed;
        public event EventHandler ConsigliatiPressed;
        public event EventHandler AttrezzaturePressed;
        public event EventHandler CopiaStratoPressed;
        public event EventHandler InserimentoCostoAlternativoStratoPressed;
        public event EventHandler TestataOrdinePressed;
        public event EventHandler ArticoliDiCuiAccessoriPressed;
        /// <summary>
        /// Raised with a boxed int equal to 160 times numeroColonne as the sender, and null event
        /// args. For example, 3 columns give 480. It fires after each column change and whenever
        /// the parent is set.
        /// </summary>
        public event System.EventHandler NumeroColonneSelezionato;
        public event System.EventHandler BottomSelettore_Toggled;
        /// <summary>
        /// Raised with null sender and null args when the Preferiti label in the footer is tapped.
        /// </summary>
        public event EventHandler PopUpPreferitiPressed;
        public event EventHandler PrezzaturaArticoloPressed;
        public event EventHandler TrackingRigaOrdinePressed;
        public event EventHandler RicaricaPreferitiDopoModifica_Event;
        public event EventHandler PDFListinoPressed;
        #endregion
        #region Acquisizione Collegamenti
        /// <summary>
        /// .Tutti - default
        /// .RicercaCliente - ricerca cliente in Home
        /// .Catalogo - usato dai codcllegamenti di Catalogo
        /// .NuovoDocumento - usato dai codcllegamenti di Crea Documento
        /// .Documenti - usato dai codcllegamenti di Documenti
        /// .StatVenduto - usato dai codcllegamenti di StatisticheVenduto
        /// .StatMargine - usato dai codcllegamenti di Statistiche Margine
        /// .StatoCliente - usato dai codcllegamenti di Stato Cliente
        /// .Scadenziario - usato dai codcllegamenti di Scadenziario
        /// .RicercaArticolo - usato dai codcllegamenti di Ricerca Articolo
        /// .Carrello - usato dai codcllegamenti di Carrello
        /// </summary>
        public PulsantiCollegamenti(TipoCollegamenti tipoCollegamenti, bool isPreferitiAttivo, TipoCategoria tipoCategoria = TipoCategoria.Tutti)
        {
            // Stored before anything else because the switch below and the CreaBottoniCollegamenti
            // call later in this constructor both read the field.
            this.tipoCategoria = tipoCategoria;
            BackgroundColor = Color.FromHex("E1E1E1");

            // The model must exist before the switch sets isVisibileSelettorePreferiti and before
            // CreaBottoniCollegamenti writes the Plus/Minus visibility flags.
            model = new PulsantiCollegamentiModel(this, false, false);

            var titolo = string.Empty;
            // This is a local variable that hides the IDForm property. It feeds GetFieldsOfGUI and
            // the ordering cache, and the property itself is not assigned by this constructor.
            var IDForm = string.Empty;
            switch (tipoCollegamenti)
            {
                case TipoCollegamenti.Agente:
                    titolo = TranslateHelper.GetLabel(this, "Agente");
                    IDForm = "Collegamenti_Agt";
                    break;
                case TipoCollegamenti.Cliente:
                    titolo = TranslateHelper.GetLabel(this, "Cliente");
                    IDForm = "Collegamenti_Cli";
                    // Customer favourites only take effect for the Cliente type. The selector is
                    // shown only on the customer-search screen.
                    prefCli = isPreferitiAttivo;
                    if (tipoCategoria == TipoCategoria.RicercaCliente)
                    {
                        // The footer's Preferiti label binds its IsVisible to this flag. Every
                        // other category leaves it at whatever the model starts with.
                        model.isVisibileSelettorePreferiti = true;
                    }
                    break;
                case TipoCollegamenti.Articolo:
                    titolo = TranslateHelper.GetLabel(this, "Articolo");
                    IDForm = "Collegamenti_Art";
                    // Article favourites apply to the Articolo type. The selector is shown only on
                    // the article-search and cart screens.
                    prefArt = isPreferitiAttivo;
                    if (tipoCategoria == TipoCategoria.RicercaArticolo || tipoCategoria == TipoCategoria.Carrello)
                    {
                        model.isVisibileSelettorePreferiti = true;
                    }
                    break;
                case TipoCollegamenti.Documento:
                    titolo = TranslateHelper.GetLabel(this, "Documento");
                    IDForm = "Collegamenti_Doc";
                    break;
                case TipoCollegamenti.Mescole:
                    titolo = TranslateHelper.GetLabel(this, "Mescole");
                    IDForm = "Collegamenti_Mesc";
                    break;
            }

            // Loaded list for the chosen key. The blocks below append field definitions built in
            // code to this same list, before the cached order is applied.
            var collegamenti = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, IDForm);
            // Adds a 3D-image button to the article set when the 3D flag is on. Every synthetic
            // field here is an active, visible, non-editable Button.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitato3DArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bImmagine3D";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 20;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "Collegamenti";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            // This block and the seven that follow share the technical-documents flag. Each adds
            // one article button with IdRiga 32 through 39 and RiferimentoCampo
            // "DocumentiTecnici".
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bDocumentoTecnico";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 32;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bImmagineDocumentoTecnico";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 33;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bSchedaTecnicaArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 34;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bDocumentoGenericoArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 35;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bCertificazioneArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 36;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bSchedaGraficaArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 37;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bDichiarazioneConformitaArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 38;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo && tipoCollegamenti == TipoCollegamenti.Articolo)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bImmagineDocumentoTecnicoArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 39;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "DocumentiTecnici";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }

            // On the Documenti category, article links gain a pricing button and an order-line
            // tracking button. Neither depends on a feature flag, and both carry IdRiga 32 under
            // RiferimentoCampo "Collegamenti".
            if (tipoCollegamenti == TipoCollegamenti.Articolo && tipoCategoria == TipoCategoria.Documenti)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bPrezzaturaArticolo";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 32;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "Collegamenti";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            if (tipoCollegamenti == TipoCollegamenti.Articolo && tipoCategoria == TipoCategoria.Documenti)
            {
                FieldGUI f = new FieldGUI();
                f.IdField = "bTrackingRigaOrdine";
                f.IdForm = "Collegamenti_Art";
                f.IdRiga = 32;
                f.IsAttivo = true;
                f.IsBold = false;
                f.IsCorsivo = false;
                f.IsModificabile = false;
                f.IsNascosto = false;
                f.IsNonUtilizzabile = false;
                f.IsObbligatorio = false;
                f.IsWritable = false;
                f.RiferimentoCampo = "Collegamenti";
                f.Tipo = TipoCampoGui.Button;
                collegamenti.Add(f);
            }
            // When a cached order exists, it replaces the list from GetFieldsOfGUI entirely.
            // Fields missing from the cache are dropped, and cached keys with no matching field
            // are skipped.
            var ordinamentoCollegamenti = GestioneUtility.GetListaCacheOrdinamentoCollegamenti(Ambiente.ambienteCorrente, IDForm);

            if (ordinamentoCollegamenti != null)
            {
                // Walks the cached entries in ascending value order. For example, a cache
                // {bCatalogo: 2, bKit: 1} places bKit first and bCatalogo second.
                foreach (var item in ordinamentoCollegamenti.OrderBy(x => x.Value))
                {
                    // When the loaded list holds several fields with the same IdField, only the
                    // first is taken, so each cached key contributes at most one button.
                    var campo = collegamenti.Where(x => x.IdField == item.Key).FirstOrDefault();
                    if (campo != null)
                        ListaCollegamentiDinamici.Add(campo);
                }

            }
            else
            {
                // Uses the loaded list itself, including the synthetic fields, in the order
                // GetFieldsOfGUI returned plus the appended ones.
                ListaCollegamentiDinamici = collegamenti;
            }
            // Built after ListaCollegamentiDinamici is final, because CreaBottoniCollegamenti
            // reads it. The grid also stores numeroColonne and the Plus/Minus flags that the
            // footer's column controls depend on.
            FasciaTop = CreaFasciaTitolo(titolo, tipoCollegamenti);
            FasciaBottom = CreaFasciaBottom();
            listaPulsanti = new ContentView()
            {
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = CreaBottoniCollegamenti()
            };
            // Vertical stack with no spacing: the title band at the top, the expanding scrollable
            // button area in the middle, and the footer at the bottom.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                Children =
                {
                    FasciaTop,
                    listaPulsanti,
                    FasciaBottom
                }
            };
            // Setting the context last resolves every binding declared on the title and footer
            // labels at once, and the child views inherit it.
            this.BindingContext = model;
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Builds a grey band of fixed height 50. The first line shows the translated title
        /// followed by " -", next to the model's Codice_text. A second line shows Descrizione_text,
        /// and customer links get a third line bound to IndirizzoCliente_text.
        /// </summary>
        private StackLayout CreaFasciaTitolo(string titolo, TipoCollegamenti tipoCollegamenti)
        {
            StackLayout fasciaTitoloContent = new StackLayout()
            {
                BackgroundColor = Color.FromHex("C0C0C0"),
                Spacing = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 50
            };
            var fasciaTitolo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Padding = 0
            };

            var labelTitolo = new LabelExt
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Right-aligned, so that together with the left-aligned label beside it, the title and
            // its bound text meet in the middle of the row.
            labelTitolo.Text = titolo + " -";

            var labelDescrizione = new LabelExt
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Despite the variable name, this label shows the model's Codice_text.
            labelDescrizione.SetBinding(Label.TextProperty, "Codice_text");
            fasciaTitolo.Children.Add(labelTitolo);
            fasciaTitolo.Children.Add(labelDescrizione);


            var labelCodice = new LabelExt
            {
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Despite the variable name, this label shows the model's Descrizione_text.
            labelCodice.SetBinding(Label.TextProperty, "Descrizione_text");
            fasciaTitoloContent.Children.Add(fasciaTitolo);
            fasciaTitoloContent.Children.Add(labelCodice);

            // Only customer links get the address line, which makes this band three lines tall
            // instead of two.
            if (tipoCollegamenti == TipoCollegamenti.Cliente)
            {
                var labelIndirizzoCliente = new LabelExt
                {
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                labelIndirizzoCliente.SetBinding(Label.TextProperty, "IndirizzoCliente_text");

                fasciaTitoloContent.Children.Add(labelIndirizzoCliente);
            }

            return fasciaTitoloContent;
        }
        /// <summary>
        /// Rebuilds the whole button grid from ListaCollegamentiDinamici. It filters by category,
        /// groups the fields into nodes and reads the column count from the cache. Each non-empty
        /// group becomes a header row spanning all columns, followed by rows of buttons that wrap
        /// every numeroColonne entries. It also updates the model's column flags and label, so it
        /// must run on every column change.
        /// </summary>
        private ScrollView CreaBottoniCollegamenti()
        {
            // Cached favourites, keyed by field id. The presence of a button's IdField here is
            // passed to its factory as the favourite flag.
            var dizCacheButtonPref = GestioneUtility.GetListaPreferitiCache(Ambiente.ambienteCorrente, prefCli, prefArt);

            var tmpCollegamenti = FiltroListaXCategoriaCollegamenti();

            // Leggo le colonne da usare per la griglia:
            numeroColonne = GestioneUtility.GetNumeroColonneCollegamentiCache(Ambiente.ambienteCorrente);
            // Plus is hidden at exactly 4 columns and Minus at exactly 2. The column handlers
            // return early when their button is hidden, so stepping stays within 2..4 when the
            // cached count starts in that range.
            this.model.Plus_IsVisible = numeroColonne == 4 ? false : true;
            this.model.Minus_IsVisible = numeroColonne == 2 ? false : true;
            this.model.labelColonne = TranslateHelper.GetLabel(this, "Colonne");

            // Index of the last column. With 3 columns it is 2, so columns 0..2 are used. With no
            // groups it becomes 0, giving a single column.
            int customColumnsLength = tmpCollegamenti.Count == 0 ? 0 : numeroColonne - 1;

            var ListaCollegamenti = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            gridButtonCollegamenti = new Grid
            {
                Padding = new Thickness(15, 5, 15, 10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The inclusive bound adds customColumnsLength + 1 equal-width columns, which is
            // numeroColonne when groups exist.
            for (int i = 0; i <= customColumnsLength; i++)
            {
                gridButtonCollegamenti.ColumnDefinitions.Add(new ColumnDefinition());
            }
            // Row cursor shared by every group. It only grows, so each group starts on the row
            // after the previous group's last button.
            int j = 0; //Riga

            foreach (var nodo in tmpCollegamenti)
            {
                FieldGUI fieldGuiPadre = nodo.ParentField;
                // Only nodes that have both a parent and at least one child produce output. Other
                // nodes are skipped without taking up a row.
                if (fieldGuiPadre != null && nodo.ChildFields.Count() != 0)
                {
                    var labelKit = new Label
                    {
                        HeightRequest = 28,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand
                    };
                    // Each header text is the translation of the parent's IdField. The four named
                    // cases pass the same key the default branch would.
                    switch (fieldGuiPadre.IdField)
                    {
                        case "SchedaCliente":
                            labelKit.Text = TranslateHelper.GetLabel(this, "SchedaCliente");
                            break;
                        case "InfoDoc":
                            labelKit.Text = TranslateHelper.GetLabel(this, "InfoDoc");
                            break;
                        case "CollegamentiCliente":
                            labelKit.Text = TranslateHelper.GetLabel(this, "CollegamentiCliente");
                            break;
                        case "StatisticheCliente":
                            labelKit.Text = TranslateHelper.GetLabel(this, "StatisticheCliente");
                            break;
                        default:
                            labelKit.Text = TranslateHelper.GetLabel(this, fieldGuiPadre.IdField);
                            break;
                    }
                    labelKit.Style = StyleHelper.GetStileFromCodice("labelCollegamenti");
                    var ListaSB = new List<SuperButton>();

                    foreach (FieldGUI el in nodo.ChildFields)
                    {
                        // True when the cached favourites contain this button's id. The factories
                        // receive it as their favourite argument.
                        var controllo = dizCacheButtonPref.ContainsKey(el.IdField);

                        switch (el.IdField)
                        {
                            case "bCreaDocumento":
                                // On the customer-search screen, the create-document button is
                                // never marked as a favourite, whatever the cache holds.
                                if (tipoCategoria == TipoCategoria.RicercaCliente)
                                {
                                    ListaSB.Add(CreaDocumento(el.IdField, false, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                else
                                {
                                    ListaSB.Add(CreaDocumento(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bDocumenti":
                                ListaSB.Add(CreaDocumentiCliente(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bEliminaDoc":
                                ListaSB.Add(CreaEliminaDoc(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bStatoCliente":
                                ListaSB.Add(CreaStatoCliente(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bEstrattoConto":
                                // Feature-gated buttons are skipped entirely when their flag is
                                // off, so they take no grid cell.
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoEstrattoConto)
                                {
                                    ListaSB.Add(CreaEstrattoConto(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bScontoPerCliente":
                                ListaSB.Add(CreaScontoPerCliente(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bClientiBlocco":
                                ListaSB.Add(CreaClientiBloccati(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bEsposizione":
                                ListaSB.Add(CreaEsposizione(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bStatVenduto":
                                ListaSB.Add(CreaVenduto(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bStatMargine":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoMargine)
                                {
                                    ListaSB.Add(CreaMargine(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bAnagrafica":
                                ListaSB.Add(CreaAnagrafica(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bContatti":
                                ListaSB.Add(CreaContatti(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bDestinazioni":
                                ListaSB.Add(CreaDestinazioni(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bDisponibilitaArticoli":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePuntiVendita)
                                {
                                    ListaSB.Add(CreaDisponibilita(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bArticoliInArrivo":
                                // Arrivals and last-sold buttons are passed true for both alert
                                // arguments instead of the field's own alert flags.
                                ListaSB.Add(CreaArticoliInArrivo(el.IdField, controllo, true, true));
                                break;
                            case "bCaratteristicheTecniche":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataCaratteristicheTecniche)
                                {
                                    ListaSB.Add(CreaCaratteristicheTecnicheArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bImballiArticolo":
                                ListaSB.Add(CreaImballi(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bUltimoVenduto":
                                ListaSB.Add(CreaUltimoVenduto(el.IdField, controllo, true, true));
                                break;
                            case "bSchedaArticolo":
                                ListaSB.Add(CreaSchedaArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bScadenzarioCliente":
                                ListaSB.Add(CreaScadenzarioCliente(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bCatalogo":
                                ListaSB.Add(CreaCatalogo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bResiduo":
                                ListaSB.Add(CreaResiduo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bAnagraficaCliente":
                                ListaSB.Add(CreaAnagraficaCliente(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bImmagine3D":
                                // The 3D button appears when the 3D flag is on, or when the
                                // environment's company code equals a fixed value.
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitato3DArticolo || Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
                                {
                                    ListaSB.Add(CreaImmagine3D(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bOmaggio":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoOmaggio)
                                {
                                    ListaSB.Add(CreaOmaggio(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bDescrizioneAggiuntiva":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoDescrizioneAggiuntiva)
                                {
                                    ListaSB.Add(CreaDescrizioneAggiuntiva(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bDocumentoTecnico":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaDocumentoTecnico(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bImmagineDocumentoTecnico":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaImmagineDocumentoTecnico(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bSchedaTecnicaArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaSchedaTecnicaArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bDocumentoGenericoArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaDocumentoGenericoArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bCertificazioneArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaCertificazioneArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bSchedaGraficaArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaSchedaGraficaArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bDichiarazioneConformitaArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaDichiarazioneConformitaArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bImmagineDocumentoTecnicoArticolo":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                                {
                                    ListaSB.Add(CreaImmagineDocumentoTecnicoArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bAlternativi":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaAlternativi(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bAccessori":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaAccessori(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bArticoliDiCuiAccessori":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaArticoliDiCuiAccessori(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bKit":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaKit(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bAttrezzature":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaAttrezzature(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bConsigliati":
                                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                                {
                                    ListaSB.Add(CreaConsigliati(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bTestataOrdine":
                                ListaSB.Add(CreaTestataOrdine(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bPDFListino":
                                ListaSB.Add(CreaPDFListino(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bCopiaStrato":
                                // The copy-layer and alternative-cost buttons are built only when
                                // the current user's company code equals a fixed value.
                                if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario == "TALNORIX")
                                {
                                    ListaSB.Add(CreaCopiaStrato(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bCosto":
                                if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario == "TALNORIX")
                                {
                                    ListaSB.Add(CreaInserimentoCostoAlternativo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                }
                                break;
                            case "bPrezzaturaArticolo":
                                ListaSB.Add(CreaPrezzaturaArticolo(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                            case "bTrackingRigaOrdine":
                                ListaSB.Add(CreaTrackingRigaOrdine(el.IdField, controllo, el.IsSegnalaAlert, el.IsControlloAlert));
                                break;
                        }

                    }
                    // Groups whose children were all filtered or gated out add no header and no
                    // rows.
                    if (ListaSB.Any())
                    {
                        gridButtonCollegamenti.RowDefinitions.Add(new RowDefinition
                        {
                            Height = 50
                        });
                        // The header takes column 0 of its own row and spans every column. The row
                        // cursor then moves to the first button row, whose definition is added
                        // right away.
                        gridButtonCollegamenti.Children.Add(labelKit, 0, j);
                        Grid.SetColumnSpan(labelKit, customColumnsLength + 1);
                        j++;
                        gridButtonCollegamenti.RowDefinitions.Add(new RowDefinition
                        {
                            Height = 50
                        });
                        // Column cursor i and placed-button counter k. Trace with 3 columns and 5
                        // buttons and children: cells (0,j),(1,j),(2,j); at k=3 the row wraps and,
                        // since 3≠5, a new row is added; then (0,j+1),(1,j+1).
                        int i = 0; //Colonna
                        int k = 0;
                        int lenList = nodo.ChildFields.Count();
                        foreach (var x in ListaSB)
                        {
                            gridButtonCollegamenti.Children.Add(x, i, j);
                            k++;
                            // When the last column has been filled, the cursor wraps to column 0
                            // of the next row.
                            if (i == customColumnsLength)
                            {
                                i = 0;
                                j++;
                                // A new row definition is added after a wrap only when k differs
                                // from the node's child-field count. A full last row therefore
                                // adds no empty row when the two counts match.
                                if (k != lenList)
                                {
                                    gridButtonCollegamenti.RowDefinitions.Add(new RowDefinition
                                    {
                                        Height = 50
                                    });
                                }
                            }
                            else
                            {
                                i++;
                            }
                        }
                        // A partly filled last row still occupies j. Advancing past it makes the
                        // next group's header start on a fresh row, as with the trailing
                        // (0,j+1),(1,j+1) in the trace above.
                        if (i > 0) j++;
                    }
                }
            }
            ListaCollegamenti.Content = gridButtonCollegamenti;
            return ListaCollegamenti;
        }
        /// <summary>
        /// Builds a one-row grey footer of height 50 on three proportional columns. Column 1 holds
        /// the tappable Preferiti label and column 2 holds the minus / column-count / plus controls
        /// aligned to the right.
        /// </summary>
        private Grid CreaFasciaBottom()
        {
            var labelPreferiti = new LabelExt
            {
                TextColor = Color.FromHex("093D6B"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            labelPreferiti.Text = TranslateHelper.GetLabel(this, "Preferiti");
            // Visibility follows the model flag that the main constructor sets only for the
            // customer-search, article-search and cart screens.
            labelPreferiti.SetBinding(IsVisibleProperty, "isVisibileSelettorePreferiti");
            var labelColonne = new LabelExt
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            labelColonne.SetBinding(Label.TextProperty, "labelColonne");
            // Hooked to TogliColonna. The field is kept so SetMinusImageEnabled can toggle its
            // image later.
            Minus = new ContentImageExt(10, 10, false, "minus_black_128.png", "minus_gray_128.png");
            Minus.Clicked += TogliColonna;
            Plus = new ContentImageExt(10, 10, false, "plus_black_128.png", "plus_gray_128.png");
            Plus.Clicked += AggiungiColonna;

            var activityColonne = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.End
            };
            activityColonne.Children.Add(Minus);
            activityColonne.Children.Add(labelColonne);
            activityColonne.Children.Add(Plus);

            var footGrid = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.FromHex("C0C0C0"),
                VerticalOptions = LayoutOptions.End
            };

            // Star widths 10, 30 and 60 split the footer width proportionally. On a 500-wide view
            // they give 50, 150 and 300. Column 0 stays empty as a left margin.
            footGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(10, GridUnitType.Star)
            });
            footGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(30, GridUnitType.Star)
            });
            footGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(60, GridUnitType.Star)
            });
            footGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = 50
            });
            footGrid.Children.Add(labelPreferiti, 1, 0);
            footGrid.Children.Add(activityColonne, 2, 0);
            // The tap is attached to the label rather than to the grid, so only the Preferiti text
            // opens the favourites popup.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += ApriPopUpPreferiti;
            labelPreferiti.GestureRecognizers.Add(tapGestureRecognizer);
            return footGrid;
        }
        /// <summary>
        /// Works only on an instance built by the main constructor, because Minus is created in
        /// CreaFasciaBottom.
        /// </summary>
        public void SetMinusImageEnabled(bool t)
        {
            Minus.SetImageEnabled(t);
        }
        public void SetPlusImageEnabled(bool t)
        {
            Plus.SetImageEnabled(t);
        }
        /// <summary>
        /// Returns grouped nodes for the grid. It first drops a fixed set of link ids for every
        /// category, then drops the links tied to the current category. The result is passed to
        /// GestioneUtility.OrganizzaFieldOfGui, whose ParentField/ChildFields nodes
        /// CreaBottoniCollegamenti lays out.
        /// </summary>
        private List<NodoListaFieldGUI> FiltroListaXCategoriaCollegamenti()
        {
            // bConsegnato is removed only for fields whose IdForm is Collegamenti_Cli. In other
            // field sets it passes this filter.
            var _collegamentiFiltrati = ListaCollegamentiDinamici.Where(x => x.IdField != "bGiroVisite" &&
                                                                             x.IdField != "bGeolocalizzazione" &&
                                                                              (x.IdForm != "Collegamenti_Cli" ||
                                                                              (x.IdForm == "Collegamenti_Cli" && x.IdField != "bConsegnato")) &&
                                                                              x.IdField != "bAnagrafica" &&
                                                                              x.IdField != "bStat8020" &&
                                                                              x.IdField != "bNuovoCliente" &&
                                                                              x.IdField != "bNonConformita" &&
                                                                              x.IdField != "bRichiestaReso" &&
                                                                              x.IdField != "bIncassi" &&
                                                                              x.IdField != "bRichiestaCliente" &&
                                                                              x.IdField != "bConcorrenza" &&
                                                                              x.IdField != "bKitSet" &&
                                                                              x.IdField != "bMancataVendita" &&
                                                                              x.IdField != "bEliminaDoc").ToList();
            // Most categories also drop the link matching their own screen, plus the gift and
            // extra-description buttons. Carrello and the two search categories only drop
            // create-document, and Tutti keeps everything that passed the first filter.
            switch (tipoCategoria)
            {
                case TipoCategoria.NuovoDocumento:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bCreaDocumento" &&
                                                                              x.IdField != "bOmaggio" &&
                                                                              x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.Catalogo:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bCatalogo" &&
                                                                             x.IdField != "bCreaDocumento" &&
                                                                             x.IdField != "bUltimoVenduto" &&
                                                                             x.IdField != "bOmaggio" &&
                                                                             x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.StatVenduto:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bStatVenduto" &&
                                                                              x.IdField != "bOmaggio" &&
                                                                              x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.StatMargine:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bStatMargine" &&
                                                                              x.IdField != "bOmaggio" &&
                                                                              x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.Documenti:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bDocumenti" &&
                                                                               x.IdField != "bOmaggio" &&
                                                                               x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.StatoCliente:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bStatoCliente" &&
                                                                               x.IdField != "bEsposizione" &&
                                                                               x.IdField != "bScadenzarioCliente" &&
                                                                               x.IdField != "bResiduo" &&
                                                                               x.IdField != "bOmaggio" &&
                                                                               x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.Scadenziario:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bScadenzarioCliente" &&
                                                                               x.IdField != "bOmaggio" &&
                                                                               x.IdField != "bDescrizioneAggiuntiva").ToList();
                    break;
                case TipoCategoria.Carrello:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bCreaDocumento").ToList();
                    break;
                case TipoCategoria.RicercaArticolo:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bCreaDocumento").ToList();
                    break;
                case TipoCategoria.RicercaCliente:
                    _collegamentiFiltrati = _collegamentiFiltrati.Where(x => x.IdField != "bCreaDocumento").ToList();
                    break;
                default:
                    break;
            }
            return GestioneUtility.OrganizzaFieldOfGui(_collegamentiFiltrati);
        }
        /// <summary>
        /// Adds one column when Plus is visible, which means the count is below 4. Example: 3
        /// columns saves 4; the rebuild reads 4 back and hides Plus, and the event sender becomes
        /// 640.
        /// </summary>
        private void AggiungiColonna(object sender, EventArgs e)
        {
            if (!this.model.Plus_IsVisible)
                return;
            // Saving comes before rebuilding because CreaBottoniCollegamenti rereads the count
            // from the cache rather than from the field.
            GestioneUtility.SaveNumeroColonneCollegamentiCache(Ambiente.ambienteCorrente, numeroColonne + 1);
            listaPulsanti.Content = CreaBottoniCollegamenti();
            // Raised after the rebuild, so numeroColonne already holds the new count.
            NumeroColonneSelezionato?.Invoke(160 * numeroColonne, null);
        }
        /// <summary>
        /// Removes one column when Minus is visible, which means the count is not 2. Example: 3
        /// columns saves 2; the rebuild hides Minus, and the event sender becomes 320.
        /// </summary>
        private void TogliColonna(object sender, EventArgs e)
        {
            if (!this.model.Minus_IsVisible)
                return;
            GestioneUtility.SaveNumeroColonneCollegamentiCache(Ambiente.ambienteCorrente, numeroColonne - 1);
            listaPulsanti.Content = CreaBottoniCollegamenti();
            NumeroColonneSelezionato?.Invoke(160 * numeroColonne, null);
        }
        /// <summary>
        /// Opens a popup offering 2, 3 or 4 columns, with the current count preselected. On confirm
        /// it saves the choice, rebuilds the grid, raises NumeroColonneSelezionato and closes.
        /// Cancel only closes the popup.
        /// </summary>
        void CambioColonneCollegamenti(object sender, EventArgs e)
        {
            var lst = new List<CoppiaValori>
            {
                new CoppiaValori("2","2"),
                new CoppiaValori("3","3"),
                new CoppiaValori("4","4")
            };
            // When the cached count is not 2, 3 or 4, nothing is preselected and val is null.
            var val = lst.Where(x => x.Codice == numeroColonne.ToString()).FirstOrDefault();
            PopUpGenericoView popUp = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), val, lst);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 450);
            // The popup passes the chosen CoppiaValori as the sender of eventoOk. Its Codice is
            // parsed back to an int before saving.
            popUp.eventoOk += (senderP, eP) =>
            {
                var selectVal = senderP as CoppiaValori;
                GestioneUtility.SaveNumeroColonneCollegamentiCache(Ambiente.ambienteCorrente, int.Parse(selectVal.Codice));

                listaPulsanti.Content = CreaBottoniCollegamenti();
                NumeroColonneSelezionato?.Invoke(160 * numeroColonne, null);
                pop.Close();
            };
            popUp.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        /// <summary>
        /// Only forwards the tap, with null sender and null args. Opening the popup is left to the
        /// subscribers of PopUpPreferitiPressed.
        /// </summary>
        private void ApriPopUpPreferiti(object sender, EventArgs e)
        {
            PopUpPreferitiPressed?.Invoke(null, null);
        }
        /// <summary>
        /// Shows or hides the star on the first SuperButton in the current grid whose Tag equals
        /// tagRiferimento. It does nothing when there is no such button.
        /// </summary>
        public void SetStellaOnSuperButton(string tagRiferimento, bool isVisibileStella)
        {
            var superButton = gridButtonCollegamenti.Children.FirstOrDefault(x => x is SuperButton && (x as SuperButton).Tag == tagRiferimento) as SuperButton;
            if (superButton != null)
            {
                superButton.imgStella.IsVisible = isVisibileStella;
            }
        }

        /// <summary>
        /// Builds the favourites-only layout: a padded vertical scroll list filled by
        /// LoadButtonPreferitiInStack. The title band, footer and button grid are not built.
        /// </summary>
        public PulsantiCollegamenti(bool isPreferitiCliente)
        {
            // Fixes which favourites cache and field set every later reload uses: customer when
            // true, article when false.
            this.isPreferitiCliente = isPreferitiCliente;

            // The model here is built with the cached show-only-active setting, unlike the main
            // constructor, which passes false for both flags.
            this.model = new PulsantiCollegamentiModel(this, GestioneUtility.isVisualizzaCollegamentiSoloAttivi(Ambiente.ambienteCorrente), true);
            this.BindingContext = model;
            var stackPrincipale = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = new Thickness(35, 0, 35, 0),
            };
            // stackpref must exist before LoadButtonPreferitiInStack runs, because that method
            // clears it first.
            stackpref = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 10
            };
            LoadButtonPreferitiInStack();
            stackPrincipale.Content = stackpref;
            Content = stackPrincipale;
        }
        StackLayout stackpref;

        bool isPreferitiCliente;

        /// <summary>
        /// Incremented once for each button added to stackpref.
        /// </summary>
        int nRiga;
        /// <summary>
        /// Reloads the favourites list. It clears the stack, reads the cached favourite keys with
        /// their positions, sorts them by position and adds one button per key through
        /// CreaSuperButton. It can be called again to refresh the list.
        /// </summary>
        public void LoadButtonPreferitiInStack()
        {
            stackpref.Children.Clear();
            // Loaded only to look up each favourite's IsControlloAlert flag. It does not filter
            // which favourites appear.
            var listaCollegamenti = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, isPreferitiCliente ? "Collegamenti_Cli" : "Collegamenti_Art");
            var dizCacheButtonPref = new Dictionary<string, string>();
            if (isPreferitiCliente)
            {
                // Positions are stored as strings. A value that does not parse as an int counts as
                // 0. Example: "2", "x", "1" become 2, 0, 1, so the "x" entry sorts first.
                var dizCacheButtonPreferiti = GestioneUtility.GetListaPreferitiClienteCache(Ambiente.ambienteCorrente).ToDictionary(item => item.Key, item =>
                {
                    int result;
                    return Convert.ToInt32(int.TryParse(item.Value, out result) ? item.Value : "0");
                });

                // Rebuilt in ascending position order, with the values converted back to strings.
                // The loop below walks this dictionary to add buttons in that sequence.
                dizCacheButtonPref = dizCacheButtonPreferiti.OrderBy(x => x.Value).ToDictionary(item => item.Key, item => item.Value.ToString());
            }
            else
            {
                var dizCacheButtonPreferiti = GestioneUtility.GetListaPreferitiArticoloCache(Ambiente.ambienteCorrente).ToDictionary(item => item.Key, item =>
                {
                    int result; return Convert.ToInt32(int.TryParse(item.Value, out result) ? item.Value : "0");
                });

                dizCacheButtonPref = dizCacheButtonPreferiti.OrderBy(x => x.Value).ToDictionary(item => item.Key, item => item.Value.ToString());
            }
            foreach (var item in dizCacheButtonPref)
            {
                // A favourite key with no matching field gets false for its alert-check argument.
                var fieldGui = listaCollegamenti.FirstOrDefault(x => x.IdField == item.Key);
                var controllo = fieldGui != null ? fieldGui.IsControlloAlert : false;

                var button = CreaSuperButton(item.Key, controllo);
                // Only keys that CreaSuperButton does not recognise return null and are skipped.
                if (button != null)
                {
                    this.stackpref.Children.Add(button);
                    nRiga++;
                }
            }
        }
        /// <summary>
        /// Maps a link id to its factory, passing false for the favourite and alert flags and
        /// controllo as the last argument. Unknown ids return null. Gated ids whose feature check
        /// fails leave the switch and get the plain SuperButton returned at the end.
        /// </summary>
        public SuperButton CreaSuperButton(string k, bool controllo)
        {
            switch (k)
            {
                case "bCreaDocumento":
                    return CreaDocumento(k, false, false, controllo);
                case "bDocumenti":
                    return CreaDocumentiCliente(k, false, false, controllo);
                case "bEliminaDoc":
                    return CreaEliminaDoc(k, false, false, controllo);
                case "bStatoCliente":
                    return CreaStatoCliente(k, false, false, controllo);
                case "bEstrattoConto":
                    return CreaEstrattoConto(k, false, false, controllo);
                case "bScontoPerCliente":
                    return CreaScontoPerCliente(k, false, false, controllo);
                case "bClientiBlocco":
                    return CreaClientiBloccati(k, false, false, controllo);
                case "bEsposizione":
                    return CreaEsposizione(k, false, false, controllo);
                case "bStatVenduto":
                    return CreaVenduto(k, false, false, controllo);
                case "bStatMargine":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoMargine)
                    {
                        return CreaMargine(k, false, false, controllo);
                    }
                    break;
                case "bAnagrafica":
                    return CreaAnagrafica(k, false, false, controllo);
                case "bContatti":
                    return CreaContatti(k, false, false, controllo);
                case "bDestinazioni":
                    return CreaDestinazioni(k, false, false, controllo);
                case "bDisponibilita":
                    return CreaDisponibilita(k, false, false, controllo);
                case "bArticoliInArrivo":
                    return CreaArticoliInArrivo(k, false, false, controllo);
                case "bCaratteristicheTecniche":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataCaratteristicheTecniche)
                    {
                        return CreaCaratteristicheTecnicheArticolo(k, false, false, controllo);
                    }
                    break;
                case "bImballiArticolo":
                    return CreaImballi(k, false, false, controllo);
                case "bUltimoVenduto":
                    return CreaUltimoVenduto(k, false, false, controllo);
                case "bSchedaArticolo":
                    return CreaSchedaArticolo(k, false, false, controllo);
                case "bScadenzarioCliente":
                    return CreaScadenzarioCliente(k, false, false, controllo);
                case "bCatalogo":
                    return CreaCatalogo(k, false, false, controllo);
                case "bResiduo":
                    // The residue button always receives true as its last argument, ignoring
                    // controllo.
                    return CreaResiduo(k, false, false, true);
                case "bConsegnato":
                    return CreaConsegnato(k, false, false, controllo);
                case "bImmagine3D":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitato3DArticolo || Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
                    {
                        return CreaImmagine3D(k, false, false, controllo);
                    }
                    break;
                case "bAnagraficaCliente":
                    return CreaAnagraficaCliente(k, false, false, controllo);
                case "bOmaggio":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoOmaggio)
                    {
                        return CreaOmaggio(k, false, false, controllo);
                    }
                    break;
                case "bDescrizioneAggiuntiva":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoDescrizioneAggiuntiva)
                    {
                        return CreaDescrizioneAggiuntiva(k, false, false, controllo);
                    }
                    break;
                case "bDocumentoTecnico":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo || Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
                    {
                        return CreaDocumentoTecnico(k, false, false, controllo);
                    }
                    break;
                case "bImmagineDocumentoTecnico":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaImmagineDocumentoTecnico(k, false, false, controllo);
                    }
                    break;
                case "bSchedaTecnicaArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaSchedaTecnicaArticolo(k, false, false, controllo);
                    }
                    break;
                case "bDocumentoGenericoArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaDocumentoGenericoArticolo(k, false, false, controllo);
                    }
                    break;
                case "bCertificazioneArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaCertificazioneArticolo(k, false, false, controllo);
                    }
                    break;
                case "bSchedaGraficaArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaSchedaGraficaArticolo(k, false, false, controllo);
                    }
                    break;
                case "bDichiarazioneConformitaArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaDichiarazioneConformitaArticolo(k, false, false, controllo);
                    }
                    break;
                case "bImmagineDocumentoTecnicoArticolo":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                    {
                        return CreaImmagineDocumentoTecnicoArticolo(k, false, false, controllo);
                    }
                    break;
                case "bAlternativi":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaAlternativi(k, false, false, controllo);
                    }
                    break;
                case "bAccessori":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaAccessori(k, false, false, controllo);
                    }
                    break;
                case "bArticoliDiCuiAccessori":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaArticoliDiCuiAccessori(k, false, false, controllo);
                    }
                    break;
                case "bKit":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaKit(k, false, false, controllo);
                    }
                    break;
                case "bConsigliati":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaConsigliati(k, false, false, controllo);
                    }
                    break;
                case "bAttrezzature":
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori)
                    {
                        return CreaAttrezzature(k, false, false, controllo);
                    }
                    break;
                case "bTestataOrdine":
                    return CreaTestataOrdine(k, false, false, controllo);
                case "bCopiaStrato":
                    return CreaCopiaStrato(k, false, false, controllo);
                case "bCosto":
                    return CreaInserimentoCostoAlternativo(k, false, false, controllo);
                default:
                    return null;
            }
            // Reached only through the break of a gated case whose check failed. The caller then
            // adds this bare button to the favourites stack.
            return new SuperButton();
        }
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Reports the current width figure, 160 times the column count, as soon as the view is
            // attached to a parent. Subscribers therefore get it without waiting for a column
            // change.
            NumeroColonneSelezionato?.Invoke(160 * numeroColonne, null);
        }
        /// <summary>
        /// Flips the model's display mode, saves the new value to the cache and then asks the model
        /// to recompute which buttons are visible.
        /// </summary>
        void swTipoVisual_Clicked(object sender, EventArgs e)
        {
            this.model.isTipoVisualON = !this.model.isTipoVisualON;
            GestioneUtility.SaveTipoVisualizzazioneCollegamenti(Ambiente.ambienteCorrente, this.model.isTipoVisualON);
            this.model.SetPulsantiVisibili();
        }
        #endregion
    }
}
