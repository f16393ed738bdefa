/*
 * A Xamarin.Forms page for building recipes and their mixtures in three steps: a filterable,
 * sortable list of Articolo recipes, then the DistintaBase mixtures of the chosen recipe, then a
 * horizontal row of per-layer ConfiguratoreMescoleTabView editors for the chosen mixture. Each
 * step is one panel of gdPanels, reached through a tab row that is rebuilt whenever the selection
 * changes. Selecting a recipe loads its mixtures through LoadData_Mescole. Selecting a mixture
 * runs DataBindStrati and then CreaScrollViewMiscele, which builds one layer view per entry of
 * model.listaStrati and subscribes to its component events. Those events recompute cost and total
 * percentage through AggiornaDatiMescola and SetColorePercentualeGeneraleMescola, while filter
 * text is debounced through tasks in listaTaskRicerca before DBLoadRicetteData or
 * DBLoadMescoleData reload, filter and sort.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System.Linq;
using BraneLio.Forms.PopUpMvvm;
using System.Globalization;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MescoleView : BaseLayout, IIdentity
    {
        /// <summary>
        /// Right-panel link sets: collArticoli acts on the component picked inside a layer view,
        /// collMescole on the mixture as a whole; RightContent is switched between them by the
        /// component event handlers.
        /// </summary>
        PulsantiCollegamenti collArticoli;
        PulsantiCollegamenti collMescole;

        /// <summary>
        /// Tab buttons of the header row; BloccoGestioneTab replaces all three with new instances
        /// on every call, so any colour or alert set on them must be set again after each rebuild.
        /// </summary>
        SuperButton buttonRicette;
        SuperButton buttonMescole;
        SuperButton buttonMiscele;

        /// <summary>
        /// The three panels registered with gdPanels: recipe list, mixture list and layer editors;
        /// only one is shown at a time through gdPanels.Open.
        /// </summary>
        ContentView ElencoRicette;
        ContentView ElencoMescole;
        ContentView ScrollViewMiscele;

        /// <summary>
        /// Header tab showing the total percentage; it is recreated by every CreaScrollViewMiscele
        /// call, and SetColorePercentualeGeneraleMescola always acts on the latest instance.
        /// </summary>
        SuperButton percentualeGenerale;

        Xamarin.Forms.ListView ContentListaRicette;
        Xamarin.Forms.ListView ContentListaMescole;

        /// <summary>
        /// Pending filter searches of both lists; a search runs only if its task is still the last
        /// one added here, which is how typing is debounced.
        /// </summary>
        private List<Task> listaTaskRicerca = new List<Task>();

        #region Properties

        public string MyMBId
        {
            get { return "MescoleView"; }
        }
        public MescoleViewModel model
        {
            get;
            set;
        }

        #endregion Properties

        public MescoleView()
        {
            InitializeComponent();
            // The tab row is built before model exists; BloccoGestioneTab only uses binding paths,
            // and with isButtonMescole and isButtonMiscele both false the second and third tabs
            // start disabled.
            TabContent.Content = BloccoGestioneTab();

            // rendo visibile la foga della base layout 
            this.ShowFog = true;

            model = new MescoleViewModel(this);

            // The tab texts start as translated captions and are later replaced by the selected
            // recipe and mixture through the same bound properties.
            model.RicettaSelezionato_Codice = TranslateHelper.GetLabel(this, "lbRicetta");
            model.MescolaSelezionato_Codice = TranslateHelper.GetLabel(this, "lbMescola");
            model.Titolo_Miscele = TranslateHelper.GetLabel(this, "lbStrati");

            model.TotaleRicette_Value = "";
            //inizializzo i primi 3 contenuti delle sezioni
            model.TotaleMescole_Value = "";

            // The Crea*View calls must run before the Griglia* assignments below, because they are
            // what create the GrigliaOrdinamenti*, GrigliaTotali* and GrigliaBottoni* containers;
            // reversing the order would hit null fields.
            ElencoRicette = new ContentView();
            ElencoMescole = new ContentView();
            ScrollViewMiscele = new ContentView();

            ElencoRicette.Content = CreaElencoRicetteView();
            ElencoMescole.Content = CreaElencoMescoleView();
            // With a null mixture the layers panel gets only the header row and an empty scroll
            // view, and listaMescoleView stays unset until a mixture is chosen.
            ScrollViewMiscele.Content = CreaScrollViewMiscele(null);

            GrigliaOrdinamentiRicette.Content = NewBloccoOrdinamentoRicette();
            GrigliaOrdinamentiMescole.Content = NewBloccoOrdinamentoMescole();

            GrigliaTotaliRicette.Content = NewBloccoTotaliRicette();
            // The footer builders write the initial *_isEnabled flags into model, so they need
            // model to exist already.
            GrigliaBottoniRicetteArticoli.Content = CreaArticoliFootersBotton();
            GrigliaBottoniRicetteMescole.Content = CreaMescoleFootersBotton();
            GrigliaTotaliMescole.Content = NewBloccoTotaliMescole();

            gdPanels.Add(ElencoRicette);
            gdPanels.Add(ElencoMescole);
            gdPanels.Add(ScrollViewMiscele);

            // IsVisibileMescole tells ShowFiltroGenerico which list's filter to toggle; false
            // routes it to the recipes.
            model.IsVisibileMescole = false;


            // LoadData_Ricette awaits a 200 ms delay before loading, so the constructor continues,
            // sets BindingContext and opens the recipe panel before ListaRicette is assigned;
            // TipoOrdinamentoRicette is 0 here, so the list keeps the order returned by
            // GestioneArticolo.
            LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);

            BindingContext = model;

            gdPanels.Open(ElencoRicette);
            // Highlights the recipe tab on the buttonRicette instance created at the start of the
            // constructor.
            buttonRicette.FillColor = Color.FromHex("00A9E4");
            #region Panel

            //Colonna destra
            collArticoli = new PulsantiCollegamenti(PulsantiCollegamenti.TipoCollegamenti.Articolo, false);
            // The sender carries the chosen column count and is unboxed to int; a non-int sender
            // would throw InvalidCastException.
            collArticoli.NumeroColonneSelezionato += (s, e) =>
            {
                var column = (int)s;
                WidthRightPanel = column;
            };

            //Statistiche
            collArticoli.VendutoPressed += (s, e) =>
            {
                // The second argument picks the statistic in CollStatisticheXArticolo: 0 for sold,
                // 1 for margin, both for the selected component's child article.
                CollStatisticheXArticolo(s as SuperButton, 0);
            };
            collArticoli.MarginePressed += (s, e) =>
            {
                CollStatisticheXArticolo(s as SuperButton, 1);
            };
            //Cosa possiamo fare
            collArticoli.DisponibilitaPressed += (s, e) =>
            {
                // The same popup serves availability (true) and goods in arrival (false) for
                // codiceArticoloSelezionato, which ComponenteSelezionatoEvent sets.
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpArrivoMerciNew(s as SuperButton, codiceArticoloSelezionato, true);
            };
            collArticoli.ArticoliInArrivoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpArrivoMerciNew(s as SuperButton, codiceArticoloSelezionato, false);
            };

            collArticoli.CaratteristicheTecnicheArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpCaratTecnicheNew(s as SuperButton, codiceArticoloSelezionato);
            };
            collArticoli.ImballiArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpImballoNew(s as SuperButton, codiceArticoloSelezionato);
            };

            collArticoli.PopUpSchedaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpSchedaArticolNew(s as SuperButton, codiceArticoloSelezionato);
            };

            collArticoli.CatalogoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_NewCatalogo(codiceArticoloSelezionato);
            };
            collArticoli.Immagine3DPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_Immagine3D(s as SuperButton, codiceArticoloSelezionato);
            };
            collArticoli.CopiaStratoPressed += (s, e) =>
            {
                // After the copy popup call, the mixture list is reloaded without filter sorted by
                // code ascending (1), and edit, delete and copy are hidden until another mixture
                // is tapped.
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpCopiaStrato(s as SuperButton, this, model.MescolaSelezionata);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bModificaMescola_isEnabled = false;
                model.bEliminaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            };

            collArticoli.InserimentoCostoAlternativoStratoPressed += (s, e) =>
            {
                // Passes both the selected mixture and componenteSelezionato; like the layer copy,
                // it then reloads the mixtures and hides the mixture edit buttons.
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpInserimentoCostoAlternativo(s as SuperButton, this, model.MescolaSelezionata, componenteSelezionato);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bModificaMescola_isEnabled = false;
                model.bEliminaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            };

            collArticoli.DocumentoTecnicoPressed += (s, e) =>
            {
                // Each document button calls the same helper, differing only in the TipoDocumento
                // value and the label key passed with it.
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.DocumentoTecnico, "bDocumentoTecnico");
            };
            collArticoli.ImmagineDocumentoTecnicoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.ImmagineDocumentoTecnico, "bImmagineDocumentoTecnico");
            };

            collArticoli.SchedaTecnicaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.SchedaTecnica, "bSchedaTecnicaArticolo");
            };

            collArticoli.DocumentoGenericoArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.DocumentoGenerico, "bDocumentoGenericoArticolo");
            };
            collArticoli.CertificazioneArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.Certificazione, "bCertificazioneArticolo");
            };
            collArticoli.SchedaGraficaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.SchedaGrafica, "bSchedaGraficaArticolo");
            };

            collArticoli.DichiarazioneConformitaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.DichiarazioneConformita, "bDichiarazioneConformitaArticolo");
            };

            collArticoli.ImmagineDocumentoTecnicoArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(codiceArticoloSelezionato, TipoDocumento.ImmagineDocumentoTecnicoArticolo, "bImmagineDocumentoTecnicoArticolo");
            };

            // collMescole offers only column width and layer copy; unlike the collArticoli copy
            // handler, this one does not reload the mixture list or reset the buttons.
            collMescole = new PulsantiCollegamenti(PulsantiCollegamenti.TipoCollegamenti.Mescole, false);
            collMescole.NumeroColonneSelezionato += (s, e) =>
            {
                var column = (int)s;
                WidthRightPanel = column;
            };
            collMescole.CopiaStratoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpCopiaStrato(s as SuperButton, this, model.MescolaSelezionata);
            };
            #endregion Panel
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Both top buttons start hidden; the right one is prepared with its closed-state
            // caption and is shown only once a layer component is selected.
            TopPanel.isVisibleLeftButton = false;
            TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
            TopPanel.isVisibleRightButton = false;

            //eventi
            TopPanel.rightPressed += OpenCollegamentiPanel;

            ShowFog = true;
            // Tapping the fog closes any open side panel through ChiudiContentLaterali.
            FogClicked += ChiudiContentLaterali;
            LateralPanelForeverUP = true;
            isLeftPanelClosed = true;
            RightPanelForeverUP = true;
            isRightPanelClosed = true;

            TopPanel.LabelTitle.Text = TranslateHelper.GetLabel(this, "lbConfiguratoreMescole");

            LateralPanelForeverUP = true;
            RightPanelForeverUP = true;

            BottomPanel.IsVisible = true;
            // The PDF is produced for whatever mixture is selected when the button is pressed; the
            // toggle is turned on in SelezioneMescola.
            BottomPanel.pdfPressed += (sender1, e1) =>
            {
                var mescola = model.MescolaSelezionata;
                var filename = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFMescolaJolly(mescola);
                // GeneraPDF returns a name without extension, so ".pdf" is appended and the file
                // is looked up under the environment's base directory.
                var path = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, filename + ".pdf");
                OpenPdf(path);
            };
        }
        private void OpenPdf(string path)
        {
            // The local model here is the attachment viewer's, not the page's MescoleViewModel.
            var model = new CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel("Mescola", path);
            model.SetRiferimentiMail(new string[0], null, "Mescola", string.Empty);
            // Hands the viewer model to whichever subscriber listens for "openAllegatoBacheca";
            // with no subscriber, MessagingCenter delivers nothing.
            MessagingCenter.Send(model, "openAllegatoBacheca");
        }
        /// <summary>
        /// Closes the right panel and then the left one, each only if open, restoring its button
        /// caption and setting the closed flag after the close awaits; called with nulls from
        /// AggiornaSingoloStrati as well as from the fog.
        /// </summary>
        public async void ChiudiContentLaterali(object sender, EventArgs e)
        {
            #region ChiudiContentLaterali

            if (!isRightPanelClosed)
            {
                TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                await CloseRightPanel();
                isRightPanelClosed = true;
            }
            if (!isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }

            #endregion ChiudiContentLaterali
        }
        /// <summary>
        /// Gates for the mixture and layer tabs, read only when BloccoGestioneTab rebuilds the row;
        /// SelezioneRicetta sets the first, SelezioneMescola the second.
        /// </summary>
        private bool isButtonMescole;
        private bool isButtonMiscele;
        public ConfiguratoreMescoleTabView stratoViewSelezionato;
        /// <summary>
        /// The component picked in a layer view; the statistics links and the alternative cost
        /// popup read it, and the add, modify and delete events clear it.
        /// </summary>
        private LegameFiglioPadreInDistintaBase componenteSelezionato;
        /// <summary>
        /// One view per layer of the selected mixture, rebuilt by CreaListaStrati and read by
        /// CreaStratiView, AggiornaSingoloStrati and ComponenteSelezionatoEvent.
        /// </summary>
        List<ConfiguratoreMescoleTabView> listaMescoleView;

        ContentView GrigliaOrdinamentiRicette;
        ContentView GrigliaTotaliRicette;

        ContentView GrigliaBottoniRicetteArticoli;
        ContentView GrigliaBottoniRicetteMescole;

        /// <summary>
        /// Sort direction starts false, so the first click on a sort button sorts descending; the
        /// type starts at 0, which no switch case matches, leaving the loaded order.
        /// </summary>
        bool isOrdineCrescenteRicette;
        int TipoOrdinamentoRicette;

        ContentView GrigliaOrdinamentiMescole;
        ContentView GrigliaTotaliMescole;

        bool isOrdineCrescenteMescole;
        int TipoOrdinamentoMescole;

        #region panelContents

        private bool isRightPanelClosed;
        private bool isLeftPanelClosed;
        /// <summary>
        /// Child article code of the selected component, passed to every link opened from
        /// collArticoli.
        /// </summary>
        private string codiceArticoloSelezionato;
        private Articolo nuovoArticolo;
        private DistintaBase nuovaDBase;
        private bool isArticoloDaAnagraficaProvvisori;
        private bool isDistintaDaAnagraficaProvvisori;
        private int i;
        #endregion panelContents

        #region getters e setters
        /// <summary>
        /// Closes the left panel if it is open, then flips the right-panel flag and the caption
        /// between "Collegamenti&gt;" and "&lt;Collegamenti"; only the flag and caption change
        /// here, while ChiudiContentLaterali is where CloseRightPanel is awaited.
        /// </summary>
        private async void OpenCollegamentiPanel(object sender, EventArgs e)
        {
            //chiudi il pannello di sinistra
            if (!isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }
            //apri o chiudi il pannello di destra
            if (isRightPanelClosed)
            {
                TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "Collegamenti>");

                isRightPanelClosed = false;
            }
            else
            {
                TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");

                isRightPanelClosed = true;
            }
        }

        /// <summary>
        /// Applies a changed layer value to every view whose layer key matches, reloads and
        /// recolours it, enables save, new and delete, recomputes totals and closes the side
        /// panels. A mixture must be selected first, since listaMescoleView only exists after
        /// CreaListaStrati.
        /// </summary>
        public void AggiornaSingoloStrati(KeyValuePair<string, decimal> strato)
        {
            foreach (ConfiguratoreMescoleTabView mescolaView in listaMescoleView)
            {
                if (mescolaView.strato.Key == strato.Key)
                {
                    // The KeyValuePair is replaced whole because its Value cannot be set on its
                    // own.
                    mescolaView.strato = strato;
                    mescolaView.LoadData();
                    mescolaView.SetColorePercentualeStratoeMescola();
                }
            }
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
            ChiudiContentLaterali(null, null);
        }

        #endregion getters e setters

        /// <summary>
        /// A detached placeholder button, so the first sort click always differs from it and takes
        /// the highlight path.
        /// </summary>
        ButtonExt bPrevTipoOrdineSelectedRicette = new ButtonExt();
        string filtroRicette = string.Empty;
        ButtonExt bPrevTipoOrdineSelectedMescole = new ButtonExt();
        string filtroMescole = string.Empty;
        List<DistintaBase> listaMescole = new List<DistintaBase>();
        DistintaBase dbase = new DistintaBase();

        /// <summary>
        /// Tap handler of the recipe list; it reads SelectedItem rather than the tapped item, and
        /// unlocks the mixture tab while relocking the layer tab.
        /// </summary>
        private void SelezioneRicetta(object sender, EventArgs e)
        {
            var listview = sender as Xamarin.Forms.ListView;
            var articoloRicetta = listview.SelectedItem as Articolo;
            TopPanel.isVisibleRightButton = false;
            model.RicettaSelezionata = articoloRicetta;
            isButtonMescole = true;
            isButtonMiscele = false;

            // Rebuilding is needed for the new isButtonMescole value to reach IsEnabled, and the
            // fill colours and alert are reapplied because the rebuild creates new buttons.
            TabContent.Content = BloccoGestioneTab();
            buttonRicette.FillColor = Color.FromHex("00A9E4");
            buttonMescole.FillColor = Color.White;
            buttonMiscele.FillColor = Color.White;
            buttonMescole.isAlert = true;

            model.RicettaSelezionato_Descrizione = articoloRicetta.Descrizione;

            model.MescolaSelezionato_Descrizione = string.Empty;

            // Only a provisional recipe may be edited or deleted; the mixture buttons are hidden
            // in both cases until a mixture is tapped.
            if (articoloRicetta.IsArticoloDaAnagraficaProvvisori)
            {
                model.bEliminaArticolo_isEnabled = true;
                model.bModificaArticolo_isEnabled = true;
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            }
            else
            {
                model.bEliminaArticolo_isEnabled = false;
                model.bModificaArticolo_isEnabled = false;
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            }

            // Mixtures are loaded with the current mixture filter and sort, so a filter typed for
            // one recipe also applies to the next.
            LoadData_Mescole(articoloRicetta, filtroMescole, TipoOrdinamentoMescole);
            LoadDati_DettaglioRicetta();
        }

        /// <summary>
        /// Loads the layers of the mixture into model.listaStrati and settles NrRevisione2, the
        /// layer count later shown as NumeroStrati. It reads model.RicettaSelezionata and
        /// model.MescolaSelezionata, so SelezioneMescola sets the selection first.
        /// </summary>
        private void DataBindStrati(DistintaBase mescola)
        {
            int? numeroStrati = 0;            
            model.listaStrati = GestioneArticolo.GetListaStratiFromCodiceInternoPadre(Ambiente.ambienteCorrente, mescola.CodiceInternoArticoloPadre, mescola.Ndiba, mescola.IsArticoloDaAnagraficaProvvisori, mescola.IsDaAnagraficaProvvisori);
            if (model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori && model.MescolaSelezionata.IsDaAnagraficaProvvisori)
            {
                numeroStrati = model.MescolaSelezionata.NrRevisione2;
            }
            else if (!model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori && model.MescolaSelezionata.IsDaAnagraficaProvvisori)
            {
                numeroStrati = model.MescolaSelezionata.NrRevisione2;
            }
            else if(!model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori && !model.MescolaSelezionata.IsDaAnagraficaProvvisori)
            {
                numeroStrati = model.listaStrati.Count;
                model.MescolaSelezionata.NrRevisione2 = numeroStrati;
            }
        }

        #region ricette

        /// <summary>
        /// Shows the loading popup, yields for 200 ms, then loads, filters and sorts into
        /// model.ListaRicette; any exception is caught and dropped, so the popup always closes and
        /// the previous list stays.
        /// </summary>
        public async void LoadData_Ricette(string filtro, int TipoOrdinamento)
        {
            PopUpManager.OpenPopUpCaricamento("Caricamento");

            await Task.Delay(200);
            try
            {
                var ListaRicette = DBLoadRicetteData(filtro, TipoOrdinamento);
                model.ListaRicette = ListaRicette;
                // Keeps the base layout's panel width in step with the page content after each
                // load.
                this.WidthPanel = Content.Width;
            }
            catch (Exception asd) { }
            PopUpManager.ClosePopUpCaricamento();
        }

        public List<Login.BraneLio.Entity.Articolo> DBLoadRicetteData(string filtro, int TipoOrdinamento)
        {

            List<Login.BraneLio.Entity.Articolo> listaRicette = GestioneArticolo.GetListaArticoliRicetta(Ambiente.ambienteCorrente);

            // The unfiltered count is stored before filtering, and the filtered count goes to
            // TotaleRicetteFiltro_Value at the end.
            model.TotaleRicette_Value = listaRicette.Count.ToString();

            #region filtri

            string[] filtri = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                var RicetteFiltrate = new List<Login.BraneLio.Entity.Articolo>();
                // A regex matching any character other than *, # or a word character, handed to
                // Utility.IsStringRegEx with every field tested.
                var r = new Regex("[^*#\\w]");

                // The filter is trimmed and upper-cased, then split on commas; the parts
                // themselves are not trimmed, so "A, B" yields "A" and " B".
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    filtri = filtro.Split(',');
                }
                else
                {
                    filtri = new string[1];
                    filtri[0] = filtro;
                }

                // Each part filters the result of the previous part, so parts narrow the list:
                // "AB,XY" keeps only recipes matching AB in some field and XY in some field; with
                // no comma there is a single pass.
                foreach (string filtriInOR in filtri)
                {
                    RicetteFiltrate = new List<Articolo>();
                    foreach (var articoloRicetta in listaRicette)
                    {
                        if (Utility.IsStringRegEx(articoloRicetta.Codice, filtriInOR, r)
                            || Utility.IsStringRegEx(articoloRicetta.Descrizione, filtriInOR, r)
                            || Utility.IsStringRegEx(articoloRicetta.DataCreazione.Value.ToString("dd/MM/yy", System.Globalization.CultureInfo.InvariantCulture), filtriInOR, r)
                            )
                        {
                            RicetteFiltrate.Add(articoloRicetta);
                        }
                    }
                    listaRicette = RicetteFiltrate;
                }
            }

            #endregion filtri

            #region Ordinamento

            // Positive codes sort ascending, negatives descending: 1 code, 2 description, 3
            // creation date, 4 provisional flag; any other value keeps the filtered order.
            switch (TipoOrdinamento)
            {
                case 1:
                    listaRicette = listaRicette.OrderBy(x => x.Codice).ToList();
                    break;
                case 2:
                    listaRicette = listaRicette.OrderBy(x => x.Descrizione).ToList();
                    break;
                case 3:
                    listaRicette = listaRicette.OrderBy(x => x.DataCreazione.Value).ToList();
                    break;
                case 4:
                    // Booleans sort false first, so 4 lists confirmed recipes before provisional
                    // ones and -4 the provisional ones first.
                    listaRicette = listaRicette.OrderBy(x => x.IsArticoloDaAnagraficaProvvisori).ToList();
                    break;
                case -1:
                    listaRicette = listaRicette.OrderByDescending(x => x.Codice).ToList();
                    break;
                case -2:
                    listaRicette = listaRicette.OrderByDescending(x => x.Descrizione).ToList();
                    break;
                case -3:
                    listaRicette = listaRicette.OrderByDescending(x => x.DataCreazione.Value).ToList();
                    break;
                case -4:
                    listaRicette = listaRicette.OrderByDescending(x => x.IsArticoloDaAnagraficaProvvisori).ToList();
                    break;
            }

            #endregion Ordinamento

            model.TotaleRicetteFiltro_Value = listaRicette.Count.ToString();
            // The entry bound to TotaleRicette is blanked here; the counts live in the *_Value
            // properties.
            model.TotaleRicette = "";

            return listaRicette;
        }



        public void LoadDati_DettaglioRicetta()
        {

        }
        #endregion ricette

        /// <summary>
        /// Creates three new tab buttons bound to the selection captions and returns them as one
        /// row; each call replaces the button fields, so callers reapply colours and alerts
        /// afterwards.
        /// </summary>
        View BloccoGestioneTab()
        {
            buttonRicette = BloccoSuperBottoni.Tab(TabButtonElenco_Clicked, null, "RicettaSelezionato_Codice", "RicettaSelezionato_Descrizione");
            buttonMescole = BloccoSuperBottoni.Tab(TabButtonMescole_Clicked, null, "MescolaSelezionato_Codice", "MescolaSelezionato_Descrizione");
            buttonMescole.IsEnabled = isButtonMescole;
            buttonMiscele = BloccoSuperBottoni.Tab(TabButtonMiscele_Clicked, null, "Titolo_Miscele");
            buttonMiscele.IsEnabled = isButtonMiscele;
            return BloccoSuperBottoni.Riga(buttonRicette, buttonMescole, buttonMiscele);
        }

        /// <summary>
        /// Builds the layer panel: a header row of percentage, total cost and layer count bound to
        /// the model, over the horizontal row of layer views from CreaStratiView.
        /// </summary>
        View CreaScrollViewMiscele(DistintaBase mescola)
        {
            percentualeGenerale = BloccoSuperBottoni.Tab(null, TranslateHelper.GetLabel(this, "PercentualeGenerale"), "PercentualeGenerale");
            // The percentage text colour follows ColorePercentualeGenerale, which
            // SetColorePercentualeGeneraleMescola sets to green or red.
            percentualeGenerale.label2.SetBinding(Label.TextColorProperty, "ColorePercentualeGenerale");
            var totali = BloccoSuperBottoni.Tab(null, TranslateHelper.GetLabel(this, "TotaleCostoMescola"), "TotaleCostoMescola");
            var strati = BloccoSuperBottoni.Tab(null, TranslateHelper.GetLabel(this, "NumeroStrati"), "NumeroStrati");
            var stack = new StackLayout { Spacing = 10, VerticalOptions = LayoutOptions.FillAndExpand };
            stack.Children.Add(BloccoSuperBottoni.Riga(percentualeGenerale, totali, strati));
            stack.Children.Add(CreaStratiView(mescola));
            return stack;
        }

        /// <summary>
        /// Rebuilds the tab row so the fresh buttons reflect the current tab gates; the tab
        /// handlers then colour the new buttons.
        /// </summary>
        private void ResetGestioneTabs()
        {
            buttonMescole.isAlert = false;
            TabContent.Content = BloccoGestioneTab();
        }
        private void TabButtonElenco_Clicked(object sender, EventArgs e)
        {
            //Resetto Visibilità
            buttonRicette.FillColor = Color.FromHex("00A9E4");
            buttonMescole.FillColor = Color.White;
            buttonMiscele.FillColor = Color.White;

            // Leaving the mixtures makes the generic filter button act on the recipe filter again.
            model.IsVisibileMescole = false;

            TopPanel.isVisibleRightButton = false;

            gdPanels.Open(ElencoRicette);
        }

        private void TabButtonMescole_Clicked(object sender, EventArgs e)
        {
            ResetGestioneTabs();
            //Resetto Visibilità
            buttonRicette.FillColor = Color.White;
            buttonMescole.FillColor = Color.FromHex("00A9E4");
            buttonMiscele.FillColor = Color.White;
            // From here the generic filter button toggles the mixture filter.
            model.IsVisibileMescole = true;

            TopPanel.isVisibleRightButton = false;

            gdPanels.Open(ElencoMescole);
        }

        private void TabButtonMiscele_Clicked(object sender, EventArgs e)
        {
            ResetGestioneTabs();
            //Resetto Visibilità
            buttonRicette.FillColor = Color.White;
            buttonMescole.FillColor = Color.White;
            buttonMiscele.FillColor = Color.FromHex("00A9E4");

            gdPanels.Open(ScrollViewMiscele);
            // The right links button is offered on the layer tab only while a component is
            // selected.
            if (componenteSelezionato != null)
                TopPanel.isVisibleRightButton = true;
            else
                TopPanel.isVisibleRightButton = false;
        }
        #region Elenco Ricette

        /// <summary>
        /// Builds the recipe panel top to bottom: filter row, sort row container, a 1-unit black
        /// line, the recipe ListView and a footer with totals and buttons. The sort, totals and
        /// button containers are created empty here and filled by the constructor.
        /// </summary>
        private StackLayout CreaElencoRicetteView()
        {
            var stackElenco = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            #region filtro

            var gdFiltro = new Grid
            {
                ColumnSpacing = 5,
                Padding = 10,
                BackgroundColor = Color.FromHex("F0F0F0"),
                VerticalOptions = LayoutOptions.Start
            };
            // The filter row is shown or hidden through IsVisualizzaFiltroRicette, which
            // ShowFiltroRicette toggles.
            gdFiltro.SetBinding(IsVisibleProperty, "IsVisualizzaFiltroRicette");

            // Star widths 20/45/20/10: the entry sits in column 1 and the clear button in column
            // 2, while columns 0 and 3 stay empty as margins.
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

            gdFiltro.RowDefinitions.Add(new RowDefinition { Height = 30 });

            //String Filtro
            var enFiltro = new MyEntry();
            enFiltro.SetBinding(Entry.PlaceholderProperty, "enFiltro_Placeholder");
            // Entry.Text binds two-way by default, so setting enFiltroRicette_Text from code
            // changes the entry and can raise TextChanged.
            enFiltro.SetBinding(Entry.TextProperty, "enFiltroRicette_Text");
            enFiltro.TextChanged += FiltroRicette_TextChanged;

            //Pulisci Filtro
            var btFiltroPulisci = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "PulisciFiltro"),
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };

            btFiltroPulisci.Clicked += (object sender, EventArgs e) =>
            {
                // Clears the bound text and the stored filter, then queues a search; if the entry
                // text changed, its TextChanged handler queues one as well, and only the newest
                // queued task reloads.
                model.enFiltroRicette_Text = "";
                filtroRicette = "";
                ContentListaRicette.SelectedItem = null;
                SetFiltroRicette();
            };

            gdFiltro.Children.Add(enFiltro, 1, 0);
            gdFiltro.Children.Add(btFiltroPulisci, 2, 0);

            stackElenco.Children.Add(gdFiltro);

            #endregion filtro

            #region Ordinamenti

            GrigliaOrdinamentiRicette = new ContentView();
            stackElenco.Children.Add(GrigliaOrdinamentiRicette);

            #endregion Ordinamenti

            Grid gdLinea1 = new Grid();

            gdLinea1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
            gdLinea1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

            BoxView bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            gdLinea1.Children.Add(bxLinea1, 0, 0);

            stackElenco.Children.Add(gdLinea1);

            #region elenco

            ContentListaRicette = new Xamarin.Forms.ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ContentListaRicette.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, "ListaRicette");
            DataTemplate dt = new DataTemplate(() =>
            {
                return new CellRicetteView();
            });
            ContentListaRicette.ItemTemplate = dt;
            // Tapping a recipe drives the whole chain into the mixture step through
            // SelezioneRicetta.
            ContentListaRicette.ItemTapped += SelezioneRicetta;
            stackElenco.Children.Add(ContentListaRicette);

            #endregion elenco

            #region totali e bottoni

            var stkFooter = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            GrigliaTotaliRicette = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkFooter.Children.Add(GrigliaTotaliRicette);
            GrigliaBottoniRicetteArticoli = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkFooter.Children.Add(GrigliaBottoniRicetteArticoli);

            stackElenco.Children.Add(stkFooter);

            #endregion totali e bottoni

            return stackElenco;
        }

        /// <summary>
        /// Same structure as the recipe panel, bound to the mixture properties; its filter row uses
        /// widths 10/60/20/10 with the entry in column 1 and the button in column 2.
        /// </summary>
        private StackLayout CreaElencoMescoleView()
        {
            var stackElenco = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            #region filtro

            var gdFiltro = new Grid
            {
                ColumnSpacing = 5,
                Padding = 10,
                BackgroundColor = Color.FromHex("F0F0F0"),
                VerticalOptions = LayoutOptions.Start
            };
            gdFiltro.SetBinding(IsVisibleProperty, "IsVisualizzaFiltroMescole");

            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gdFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

            gdFiltro.RowDefinitions.Add(new RowDefinition { Height = 30 });

            //String Filtro
            var enFiltro = new MyEntry();
            enFiltro.SetBinding(Entry.PlaceholderProperty, "enFiltro_Placeholder");
            enFiltro.SetBinding(Entry.TextProperty, "enFiltroMescole_Text");
            enFiltro.TextChanged += FiltroMescole_TextChanged;

            //Pulisci Filtro
            var btFiltroPulisci = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "PulisciFiltro"),
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };

            btFiltroPulisci.Clicked += (object sender, EventArgs e) =>
            {
                // Same clearing sequence as the recipe filter, applied to the mixture filter and
                // list.
                model.enFiltroMescole_Text = "";
                filtroMescole = "";
                ContentListaMescole.SelectedItem = null;
                SetFiltroMescole();
            };

            gdFiltro.Children.Add(enFiltro, 1, 0);
            gdFiltro.Children.Add(btFiltroPulisci, 2, 0);

            stackElenco.Children.Add(gdFiltro);

            #endregion filtro

            #region Ordinamenti

            GrigliaOrdinamentiMescole = new ContentView();
            stackElenco.Children.Add(GrigliaOrdinamentiMescole);

            #endregion Ordinamenti

            var gdLinea1 = new Grid();

            gdLinea1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
            gdLinea1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

            var bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            gdLinea1.Children.Add(bxLinea1, 0, 0);

            stackElenco.Children.Add(gdLinea1);

            #region elenco

            ContentListaMescole = new Xamarin.Forms.ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ContentListaMescole.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, "ListaMescole");
            DataTemplate dt = new DataTemplate(() =>
            {
                return new CellMescoleView();
            });
            ContentListaMescole.ItemTemplate = dt;
            // Tapping a mixture opens the layer step through SelezioneMescola.
            ContentListaMescole.ItemTapped += SelezioneMescola;
            stackElenco.Children.Add(ContentListaMescole);

            #endregion elenco

            #region totali

            var stkFooter = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            GrigliaTotaliMescole = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkFooter.Children.Add(GrigliaTotaliMescole);
            GrigliaBottoniRicetteMescole = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkFooter.Children.Add(GrigliaBottoniRicetteMescole);

            stackElenco.Children.Add(stkFooter);

            #endregion totali

            return stackElenco;
        }

        /// <summary>
        /// Tap handler of the mixture list. It must store MescolaSelezionata before DataBindStrati,
        /// which reads it, and then unlocks the layer tab and rebuilds the layer panel for the new
        /// mixture.
        /// </summary>
        private void SelezioneMescola(object sender, EventArgs e)
        {
            var listview = sender as Xamarin.Forms.ListView;
            var distintaBaseMescola = listview.SelectedItem as DistintaBase;
            model.MescolaSelezionata = distintaBaseMescola;
            TopPanel.isVisibleRightButton = false;
            isButtonMiscele = true;

            // The rebuild brings in the new isButtonMiscele gate; the mixture tab stays
            // highlighted and the layer tab gets the alert mark.
            TabContent.Content = BloccoGestioneTab();
            buttonRicette.FillColor = Color.White;
            buttonMescole.FillColor = Color.FromHex("00A9E4");
            buttonMiscele.FillColor = Color.White;
            buttonMiscele.isAlert = true;

            model.MescolaSelezionato_Descrizione = distintaBaseMescola.DescrizioneDistintaBase;

            // Copy stays available for any mixture, while edit and delete are shown only for
            // provisional ones.
            if (model.MescolaSelezionata.IsDaAnagraficaProvvisori)
            {
                model.bEliminaMescola_isEnabled = true;
                model.bModificaMescola_isEnabled = true;
                model.bCopiaMescola_isEnabled = true;
            }
            else
            {
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = true;
            }

            // DataBindStrati must come before CreaScrollViewMiscele, since CreaListaStrati appends
            // to model.listaStrati and builds one view per entry of it.
            DataBindStrati(distintaBaseMescola);

            ScrollViewMiscele.Content = CreaScrollViewMiscele(distintaBaseMescola);
            // Totals and colour are computed only once the layer views exist and the mixture is
            // set.
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
            BottomPanel.Pdf.isOn = true;
        }

        /// <summary>
        /// Loads, filters and sorts the mixtures of a recipe into model.ListaMescole, without the
        /// delay used for recipes. Any exception is caught and dropped, so a null recipe (e.g.
        /// sorting before a recipe was tapped) leaves the list unchanged and still closes the
        /// popup.
        /// </summary>
        public void LoadData_Mescole(Login.BraneLio.Entity.Articolo ricetta, string filtro, int TipoOrdinamento)
        {
            PopUpManager.OpenPopUpCaricamento("Caricamento");

            try
            {
                var ListaMescole = DBLoadMescoleData(ricetta, filtro, TipoOrdinamento);
                model.ListaMescole = ListaMescole;
                this.WidthPanel = Content.Width;
            }
            catch (Exception asd) { }
            PopUpManager.ClosePopUpCaricamento();
        }

        public List<Login.BraneLio.Entity.DistintaBase> DBLoadMescoleData(Login.BraneLio.Entity.Articolo ricetta, string filtro, int TipoOrdinamento)
        {

            List<Login.BraneLio.Entity.DistintaBase> listaMescole = GestioneArticolo.GetListaDistinteBaseFromCodiceInternoPadre(Ambiente.ambienteCorrente, ricetta.CodiceInterno, ricetta.IsArticoloDaAnagraficaProvvisori, null);
            // The count before filtering; the filtered count is stored at the end as
            // TotaleMescoleFiltro_Value.
            model.TotaleMescole_Value = listaMescole.Count.ToString();

            #region filtri

            string[] filtri = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                var MescoliFiltrati = new List<Login.BraneLio.Entity.DistintaBase>();
                var r = new Regex("[^*#\\w]");

                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    filtri = filtro.Split(',');
                }
                else
                {
                    filtri = new string[1];
                    filtri[0] = filtro;
                }

                // As for recipes, each comma part filters the result of the previous one, so all
                // parts must match.
                foreach (string filtriInOR in filtri)
                {
                    MescoliFiltrati = new List<Login.BraneLio.Entity.DistintaBase>();
                    foreach (var mescola in listaMescole)
                    {
                        if (Utility.IsStringRegEx(mescola.NdibaTxt, filtriInOR, r)
                            || Utility.IsStringRegEx(mescola.DescrizioneDistintaBase, filtriInOR, r)
                            || Utility.IsStringRegEx(mescola.CostoUnitario.ToString("N3", System.Globalization.CultureInfo.CurrentCulture), filtriInOR, r)
                            )
                        {
                            MescoliFiltrati.Add(mescola);
                        }
                    }
                    listaMescole = MescoliFiltrati;
                }
            }

            #endregion filtri

            #region Ordinamento

            // Codes mirror the recipe sort: 1 type code, 2 description, 3 unit cost, negatives
            // descending, anything else keeps the filtered order.
            switch (TipoOrdinamento)
            {
                case 1:
                    listaMescole = listaMescole.OrderBy(x => x.CodiceTipoDistintaBase).ToList();
                    break;
                case 2:
                    listaMescole = listaMescole.OrderBy(x => x.DescrizioneDistintaBase).ToList();
                    break;
                case 3:
                    listaMescole = listaMescole.OrderBy(x => x.CostoUnitario).ToList();
                    break;
                case -1:
                    listaMescole = listaMescole.OrderByDescending(x => x.CodiceTipoDistintaBase).ToList();
                    break;
                case -2:
                    listaMescole = listaMescole.OrderByDescending(x => x.DescrizioneDistintaBase).ToList();
                    break;
                case -3:
                    listaMescole = listaMescole.OrderByDescending(x => x.CostoUnitario).ToList();
                    break;
            }

            #endregion Ordinamento

            model.TotaleMescoleFiltro_Value = listaMescole.Count.ToString();
            model.TotaleMescole = "";

            return listaMescole;
        }

        #endregion Elenco Ricette

        #region Footers e bottoni footers

        /// <summary>
        /// Builds the recipe footer with create, edit and delete buttons whose IsVisible follows
        /// the model flags, so disallowed actions are hidden rather than greyed; initially only
        /// create is shown.
        /// </summary>
        public Xamarin.Forms.Grid CreaArticoliFootersBotton()
        {
            //Set iniziale enabled
            model.bCreaNuovoArticolo_isEnabled = true;
            model.bModificaArticolo_isEnabled = false;
            model.bEliminaArticolo_isEnabled = false;

            //Linea separazione in alto
            var bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            //Bottoni
            var btCreaArticolo = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbCreaNuovo")
            };
            btCreaArticolo.SetBinding(IsVisibleProperty, "bCreaNuovoArticolo_isEnabled");
            btCreaArticolo.Clicked += BCreaArticolo_Clicked;
            var btModificaArticolo = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbModifica")
            };
            btModificaArticolo.SetBinding(IsVisibleProperty, "bModificaArticolo_isEnabled");
            btModificaArticolo.Clicked += BModificaArticolo_Clicked;
            var btEliminaArticolo = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "Elimina")
            };
            btEliminaArticolo.SetBinding(IsVisibleProperty, "bEliminaArticolo_isEnabled");
            btEliminaArticolo.Clicked += BEliminaArticolo_Clicked;

            var gdBottoni = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = new Thickness(0, 30, 10, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            // Rows of 1, 3 and 30 units: separator line, gap, then the buttons in three equal
            // columns, with the line spanning all three.
            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 1 });
            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 3 });
            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33, GridUnitType.Star) });
            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33, GridUnitType.Star) });
            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33, GridUnitType.Star) });

            gdBottoni.Children.Add(bxLinea1, 0, 0);
            Grid.SetColumnSpan(bxLinea1, 3);

            gdBottoni.Children.Add(btCreaArticolo, 0, 2);
            gdBottoni.Children.Add(btModificaArticolo, 1, 2);
            gdBottoni.Children.Add(btEliminaArticolo, 2, 2);

            return gdBottoni;
        }
        /// <summary>
        /// Builds the mixture footer: create, copy, edit and delete in four equal columns in that
        /// visual order, visibility bound to the model flags; initially only create is flagged
        /// visible.
        /// </summary>
        public Xamarin.Forms.Grid CreaMescoleFootersBotton()
        {
            //Set iniziale enabled
            model.bCreaNuovaMescola_isEnabled = true;
            model.bModificaMescola_isEnabled = false;
            model.bEliminaMescola_isEnabled = false;
            model.bCopiaMescola_isEnabled = false;

            //Linea separazione in alto
            var bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            //Bottoni
            var btCreaMescola = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbCreaNuovo")
            };
            btCreaMescola.SetBinding(IsVisibleProperty, "bCreaNuovoMescola_isEnabled");
            btCreaMescola.Clicked += BCreaMescola_Clicked;
            var btModificaMescola = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbModifica")
            };
            btModificaMescola.SetBinding(IsVisibleProperty, "bModificaMescola_isEnabled");
            btModificaMescola.Clicked += BModificaMescola_Clicked;
            var btEliminaMescola = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbElimina")
            };
            btEliminaMescola.SetBinding(IsVisibleProperty, "bEliminaMescola_isEnabled");
            btEliminaMescola.Clicked += BEliminaMescola_Clicked;
            var btCopiaMescola = new ButtonExt
            {
                BorderWidth = 1,
                BorderColor = Color.Black,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Text = TranslateHelper.GetLabel(this, "lbCopiaMescola")
            };
            btCopiaMescola.SetBinding(IsVisibleProperty, "bCopiaMescola_isEnabled");
            btCopiaMescola.Clicked += BCopiaMescola_Clicked;

            var gdBottoni = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = new Thickness(0, 30, 10, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 1 });
            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 3 });
            gdBottoni.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            gdBottoni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });

            gdBottoni.Children.Add(bxLinea1, 0, 0);
            Grid.SetColumnSpan(bxLinea1, 4);

            gdBottoni.Children.Add(btCreaMescola, 0, 2);
            gdBottoni.Children.Add(btModificaMescola, 2, 2);
            gdBottoni.Children.Add(btEliminaMescola, 3, 2);
            gdBottoni.Children.Add(btCopiaMescola, 1, 2);

            return gdBottoni;
        }

        /// <summary>
        /// Wraps the layer views in a horizontal ScrollView; with a null mixture it returns the
        /// scroll view empty.
        /// </summary>
        public ScrollView CreaStratiView(DistintaBase mescola)
        {
            var stackple = new ScrollView { Orientation = ScrollOrientation.Horizontal, VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            if (mescola != null)
            {
                CreaListaStrati(mescola);

                Grid grid = new Grid
                {
                    ColumnSpacing = 5,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The grid always declares 9 columns of 280 units, i.e. 2520 units of content
                // width; each layer view goes in the next column of row 0, and with fewer layers
                // the remaining columns stay empty.
                int numeroColonne = 9;
                for (int i = 0; i < numeroColonne; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(280, GridUnitType.Absolute) });
                }
                var righe = 1;
                for (int i = 0; i < righe; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });
                }
                int j = 0, k = 0;

                foreach (var strati in listaMescoleView)
                {
                    grid.Children.Add(strati, j, k);
                    j++;
                }
                stackple.Content = grid;
            }

            return stackple;
        }
        /// <summary>
        /// Recreates listaMescoleView for the mixture: layers from GetListaStratiDaInserire are
        /// appended to model.listaStrati, then one view is built per entry, e.g. 3 loaded plus 1 to
        /// insert gives 4 views. Each view is subscribed to the page's component and percentage
        /// handlers.
        /// </summary>
        public void CreaListaStrati(DistintaBase mescola)
        {
            listaMescoleView = new List<ConfiguratoreMescoleTabView>();
            var listaStrati = new List<KeyValuePair<string, decimal>>();
            listaStrati = GestioneArticolo.GetListaStratiDaInserire(Ambiente.ambienteCorrente, mescola);
            foreach (var strato in listaStrati)
            {
                model.listaStrati.Add(strato);
            }

            foreach (var strato in model.listaStrati)
            {
                ConfiguratoreMescoleTabView stratoView = new ConfiguratoreMescoleTabView(this, mescola, strato) { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                stratoView.componenteSelezionato += ComponenteSelezionatoEvent;
                stratoView.componenteModificato += ComponenteModificatoEvent;
                stratoView.componenteEliminato += ComponenteEliminatoEvent;
                stratoView.componenteAggiunto += ComponenteAggiunto;
                stratoView.percentualeStratoModificata += percentualeStratoModificata;
                listaMescoleView.Add(stratoView);
            }
        }

        /// <summary>
        /// Any percentage change in a layer recomputes the mixture totals and the colour of the
        /// total.
        /// </summary>
        public void percentualeStratoModificata(object sender, EventArgs e)
        {
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
        }

        /// <summary>
        /// Asks GestioneArticolo for cost and total percentage, both starting from 0, and publishes
        /// them; cost is formatted with three decimals in the current culture, e.g. 12.3456 shows
        /// as "12.346" under en-US. Needs MescolaSelezionata to be set.
        /// </summary>
        public void AggiornaDatiMescola()
        {
            decimal costoTotale = 0;
            decimal percentualeGenerale = 0;
            GestioneArticolo.CalcolaTotaliMescola(Ambiente.ambienteCorrente, model.MescolaSelezionata, ref costoTotale, ref percentualeGenerale);
            model.PercentualeGenerale = percentualeGenerale;
            model.TotaleCostoMescola = costoTotale.ToString("N3", System.Globalization.CultureInfo.CurrentCulture);
            // The layer count shown is NrRevisione2 as settled by DataBindStrati or saved from the
            // mixture popups.
            model.NumeroStrati = model.MescolaSelezionata.NrRevisione2;
        }

        /// <summary>
        /// Shared ending of a component change: enables save, new and delete, recomputes totals,
        /// recolours the layer and the total, drops the component selection and returns the right
        /// panel to the mixture links.
        /// </summary>
        public void ComponenteAggiunto(object sender, EventArgs e)
        {
            ConfiguratoreMescoleTabView mescolaView = sender as ConfiguratoreMescoleTabView;
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
            mescolaView.SetColorePercentualeStratoeMescola();
            mescolaView.model.ComponenteSelezionato = null;
            componenteSelezionato = null;
            TopPanel.isVisibleRightButton = false;
            RightContent = collMescole;
        }

        public void ComponenteModificatoEvent(object sender, EventArgs e)
        {
            ConfiguratoreMescoleTabView mescolaView = sender as ConfiguratoreMescoleTabView;
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
            mescolaView.SetColorePercentualeStratoeMescola();
            mescolaView.model.ComponenteSelezionato = null;
            componenteSelezionato = null;
            TopPanel.isVisibleRightButton = false;
            RightContent = collMescole;
        }

        public void ComponenteEliminatoEvent(object sender, EventArgs e)
        {
            ConfiguratoreMescoleTabView mescolaView = sender as ConfiguratoreMescoleTabView;
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
            AggiornaDatiMescola();
            SetColorePercentualeGeneraleMescola();
            mescolaView.SetColorePercentualeStratoeMescola();
            mescolaView.model.ComponenteSelezionato = null;
            componenteSelezionato = null;
            TopPanel.isVisibleRightButton = false;
            RightContent = collMescole;
        }

        /// <summary>
        /// Records the component picked in a layer view and prepares the article links for it, then
        /// deselects the other layer views. The args decide the branch: with null args the sender
        /// keeps its selection and collArticoli gets its code; otherwise mescolaView is set to
        /// null, so every view deselects, the sender included, and the link texts are blanked.
        /// </summary>
        public void ComponenteSelezionatoEvent(object sender, EventArgs e)
        {
            ConfiguratoreMescoleTabView mescolaView = sender as ConfiguratoreMescoleTabView;
            stratoViewSelezionato = mescolaView;
            componenteSelezionato = mescolaView.model.ComponenteSelezionato.componente;
            TopPanel.isVisibleRightButton = true;
            if (mescolaView.model.ComponenteSelezionato != null)
            {
                TopPanel.isVisibleRightButton = true;
            }

            // This child article code is what every collArticoli link opens.
            codiceArticoloSelezionato = mescolaView.model.ComponenteSelezionato.componente.CodiceInternoArticoloFiglio;
            if (e == null)
            {
                mescolaView = sender as ConfiguratoreMescoleTabView;
                RightContent = collArticoli;
                TopPanel.isVisibleRightButton = true;
                collArticoli.model.Codice_text = mescolaView.model.ComponenteSelezionato.componente.CodiceInternoArticoloFiglio;
                TopPanel.isAlertTextRightButton = false;
            }
            else
            {
                mescolaView = null;
                TopPanel.isVisibleRightButton = true;
                collArticoli.model.Codice_text = string.Empty;
                collArticoli.model.Descrizione_text = string.Empty;
            }
            // Skips only the view kept in mescolaView, so at most one layer view keeps a
            // selection.
            foreach (var strati in listaMescoleView)
            {
                if (strati != mescolaView)
                    strati.model.DeselezionaTutti();
            }
        }

        /// <summary>
        /// Entry point for the filter toggle: it acts on the mixture filter after the mixture tab
        /// was clicked, otherwise on the recipe filter.
        /// </summary>
        public void ShowFiltroGenerico(object sender, EventArgs e)
        {
            if (model.IsVisibileMescole)
                ShowFiltroMescole(sender, e);
            else
                ShowFiltroRicette(sender, e);
        }

        #region Filtro ricette

        private void FiltroRicette_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is stored in the field and read when the debounced search runs, so the
            // search always uses the latest text.
            filtroRicette = e.NewTextValue;
            ContentListaRicette.SelectedItem = null;

            SetFiltroRicette();
        }

        /// <summary>
        /// Debounces the recipe search by queuing a thread-pool task that waits 500 ms, or 1000 ms
        /// when other tasks are already listed, and reloads on the main thread only if no newer
        /// task was added meanwhile. Typing "A" then "B" within that wait queues T1 and T2; T1 sees
        /// T2 last and does nothing, T2 loads "AB".
        /// </summary>
        public void SetFiltroRicette()
        {

            Task taskricerca = null;
            taskricerca = new Task<bool>(() =>
            {
                //questi delay ritardano la ricerca facendo capire che l'utente ha finito di scrivere
                if (listaTaskRicerca.Count != 1)
                {
                    Task.Delay(500).Wait();
                }
                Task.Delay(500).Wait();

                if (listaTaskRicerca.Last() == taskricerca)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);

                        // Only the task that reloads removes itself; superseded tasks remain in
                        // the list, so after one burst of typing the count stays above 1 and later
                        // waits are 1000 ms. The list is shared with SetFiltroMescole, so a newer
                        // search in either list supersedes a pending one in the other.
                        listaTaskRicerca.Remove(taskricerca);
                    });
                }
                return true;
            });
            this.listaTaskRicerca.Add(taskricerca);
            taskricerca.Start();
        }

        /// <summary>
        /// Builds the read-only totals entry bound to TotaleRicette under a separator line, using
        /// the same 1/3/30 rows as the button footer so both halves of the footer align.
        /// </summary>
        private Xamarin.Forms.Grid NewBloccoTotaliRicette()
        {
            //Linea separazione in alto
            var bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            //Totali

            var enTotaleRicette = new MyEntry
            {
                IsEnabled = false,
                FontSize = 11,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            enTotaleRicette.SetBinding(Entry.TextProperty, "TotaleRicette");

            var gdTotali = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 0, 10),
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 1 });
            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 3 });
            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdTotali.Children.Add(bxLinea1, 0, 0);

            gdTotali.Children.Add(enTotaleRicette, 0, 2);

            return gdTotali;
        }

        /// <summary>
        /// Builds the recipe sort row; the buttons are placed code, description, date, status in
        /// columns weighted 25/45/20/10.
        /// </summary>
        private Xamarin.Forms.Grid NewBloccoOrdinamentoRicette()
        {
            #region Bottoni

            ButtonExt btOrdinaCodiceRicetta = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "lbCodice"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaCodiceRicetta.Clicked += Ordinamento_CodiceRicetta;

            ButtonExt btOrdinaDescrizioneRicetta = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "Descrizione"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaDescrizioneRicetta.Clicked += Ordinamento_DescrizioneRicetta;

            ButtonExt btOrdinaStatusRicetta = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "Stato"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaStatusRicetta.Clicked += Ordinamento_IsProvvisorio;

            ButtonExt btOrdinaData = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "Data"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaData.Clicked += Ordinamento_DataCreazione;
            #endregion Bottoni

            var gdOrdinamenti = new Grid
            {
                ColumnSpacing = 5,
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.FromHex("F0F0F0"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) });
            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

            gdOrdinamenti.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdOrdinamenti.Children.Add(btOrdinaCodiceRicetta, 0, 0);
            gdOrdinamenti.Children.Add(btOrdinaDescrizioneRicetta, 1, 0);
            gdOrdinamenti.Children.Add(btOrdinaData, 2, 0);
            gdOrdinamenti.Children.Add(btOrdinaStatusRicetta, 3, 0);
            return gdOrdinamenti;
        }

        /// <summary>
        /// A click on a different sort button moves the grey highlight to it and keeps the current
        /// direction; a second click on the same button flips it. From the start (descending),
        /// Codice gives -1, Codice again gives 1, then Descrizione gives 2.
        /// </summary>
        private void Ordinamento_CodiceRicetta(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedRicette != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedRicette.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedRicette = (sender as ButtonExt);
            }
            else
            {
                // The flag is shared by all recipe sort buttons, so the direction carries over
                // when switching field.
                isOrdineCrescenteRicette = (isOrdineCrescenteRicette == true ? false : true);
            }
            TipoOrdinamentoRicette = isOrdineCrescenteRicette == true ? 1 : -1;

            LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);
        }

        /// <summary>
        /// Same toggle as the code sort, producing ±2 for description.
        /// </summary>
        private void Ordinamento_DescrizioneRicetta(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedRicette != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedRicette.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedRicette = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteRicette = (isOrdineCrescenteRicette == true ? false : true);
            }
            TipoOrdinamentoRicette = isOrdineCrescenteRicette == true ? 2 : -2;

            LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);
        }

        /// <summary>
        /// Same toggle, producing ±4, which sorts on the provisional flag.
        /// </summary>
        private void Ordinamento_IsProvvisorio(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedRicette != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedRicette.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedRicette = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteRicette = (isOrdineCrescenteRicette == true ? false : true);
            }
            TipoOrdinamentoRicette = isOrdineCrescenteRicette == true ? 4 : -4;

            LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);
        }

        /// <summary>
        /// Same toggle, applied to the creation date.
        /// </summary>
        private void Ordinamento_DataCreazione(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedRicette != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedRicette.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedRicette = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteRicette = (isOrdineCrescenteRicette == true ? false : true);
            }
            // Sends code ±3, which DBLoadRicetteData sorts by creation date.
            TipoOrdinamentoRicette = isOrdineCrescenteRicette == true ? 3 : -3;

            LoadData_Ricette(filtroRicette, TipoOrdinamentoRicette);
        }

        /// <summary>
        /// Shows a hidden recipe filter at once. Hiding it with text in the filter first asks for
        /// confirmation, and the confirm command clears the bound text, which through TextChanged
        /// reloads without filter, then hides the row; hiding an empty filter needs no popup.
        /// </summary>
        public void ShowFiltroRicette(object sender, EventArgs e)
        {
            if (model.IsVisualizzaFiltroRicette)
            {
                if (!string.IsNullOrEmpty(filtroRicette))
                {
                    // The local model is the alert's, so the page model is reached through
                    // this.model below.
                    var model = new AlertPopUpViewModel("MsgPulituraFiltro",true,true,250,400);

                    PopUpManager.OpenPopUp(model);

                    model.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    model.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        this.model.enFiltroRicette_Text = string.Empty;
                        this.model.IsVisualizzaFiltroRicette = false;
                    });
                }
                else
                {
                    this.model.IsVisualizzaFiltroRicette = false;
                }
            }
            else
            {
                this.model.IsVisualizzaFiltroRicette = true;
            }
        }

        #endregion Filtro ricette
        #region Filtro mescole

        /// <summary>
        /// Mixture counterpart of FiltroRicette_TextChanged; the text is read when the debounced
        /// search runs.
        /// </summary>
        private void FiltroMescole_TextChanged(object sender, TextChangedEventArgs e)
        {
            filtroMescole = e.NewTextValue;
            ContentListaMescole.SelectedItem = null;

            SetFiltroMescole();
        }

        /// <summary>
        /// Same debounce as SetFiltroRicette, on the same task list, reloading the mixtures of the
        /// selected recipe with the latest filter and mixture sort.
        /// </summary>
        public void SetFiltroMescole()
        {

            Task taskricerca = null;
            taskricerca = new Task<bool>(() =>
            {
                //questi delay ritardano la ricerca facendo capire che l'utente ha finito di scrivere
                if (listaTaskRicerca.Count != 1)
                {
                    Task.Delay(500).Wait();
                }
                Task.Delay(500).Wait();

                if (listaTaskRicerca.Last() == taskricerca)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LoadData_Mescole(model.RicettaSelezionata, filtroMescole, TipoOrdinamentoMescole);

                        listaTaskRicerca.Remove(taskricerca);
                    });
                }
                return true;
            });
            this.listaTaskRicerca.Add(taskricerca);
            taskricerca.Start();
        }

        /// <summary>
        /// Read-only totals entry bound to TotaleMescole, in the same 1/3/30 row layout as the
        /// mixture buttons.
        /// </summary>
        private Xamarin.Forms.Grid NewBloccoTotaliMescole()
        {
            //Linea separazione in alto
            var bxLinea1 = new BoxView
            {
                Color = Color.Black,
            };

            //Totali

            var enTotaleMescole = new MyEntry
            {
                IsEnabled = false,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            enTotaleMescole.SetBinding(Entry.TextProperty, "TotaleMescole");

            var gdTotali = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 0, 10),
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("F0F0F0")
            };

            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 1 });
            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 3 });
            gdTotali.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdTotali.Children.Add(bxLinea1, 0, 0);
            gdTotali.Children.Add(enTotaleMescole, 0, 2);

            return gdTotali;
        }

        /// <summary>
        /// Mixture sort row with code, description and cost buttons in columns weighted 30/50/20.
        /// </summary>
        private Xamarin.Forms.Grid NewBloccoOrdinamentoMescole()
        {
            #region Bottoni

            ButtonExt btOrdinaCodiceMescola = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "lbCodice"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaCodiceMescola.Clicked += Ordinamento_CodiceMescola;

            ButtonExt btOrdinaDescrizioneMescola = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "Descrizione"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaDescrizioneMescola.Clicked += Ordinamento_DescrizioneMescola;

            ButtonExt btOrdinaCostoMescola = new ButtonExt
            {
                Text = TranslateHelper.GetLabel(this, "Costo"),
                Style = StyleHelper.GetStileFromCodice("buttonBorder12Grass")
            };
            btOrdinaCostoMescola.Clicked += Ordinamento_CostoMescola;

            #endregion Bottoni

            var gdOrdinamenti = new Grid
            {
                ColumnSpacing = 5,
                Padding = new Thickness(10, 10, 10, 10),
                BackgroundColor = Color.FromHex("F0F0F0"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            gdOrdinamenti.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

            gdOrdinamenti.RowDefinitions.Add(new RowDefinition { Height = 30 });

            gdOrdinamenti.Children.Add(btOrdinaCodiceMescola, 0, 0);
            gdOrdinamenti.Children.Add(btOrdinaDescrizioneMescola, 1, 0);
            gdOrdinamenti.Children.Add(btOrdinaCostoMescola, 2, 0);

            return gdOrdinamenti;
        }
        /// <summary>
        /// Same highlight and direction toggle as the recipe sort, with its own previous button and
        /// direction flag; ±1 sorts by type code.
        /// </summary>
        private void Ordinamento_CodiceMescola(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedMescole != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedMescole.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedMescole = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteMescole = (isOrdineCrescenteMescole == true ? false : true);
            }
            TipoOrdinamentoMescole = isOrdineCrescenteMescole == true ? 1 : -1;

            LoadData_Mescole(model.RicettaSelezionata, filtroMescole, TipoOrdinamentoMescole);
        }

        /// <summary>
        /// Same toggle, producing ±2 for description.
        /// </summary>
        private void Ordinamento_DescrizioneMescola(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedMescole != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedMescole.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedMescole = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteMescole = (isOrdineCrescenteMescole == true ? false : true);
            }
            TipoOrdinamentoMescole = isOrdineCrescenteMescole == true ? 2 : -2;

            LoadData_Mescole(model.RicettaSelezionata, filtroMescole, TipoOrdinamentoMescole);
        }

        /// <summary>
        /// Same toggle for the cost sort.
        /// </summary>
        private void Ordinamento_CostoMescola(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelectedMescole != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelectedMescole.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelectedMescole = (sender as ButtonExt);
            }
            else
            {
                isOrdineCrescenteMescole = (isOrdineCrescenteMescole == true ? false : true);
            }
            // Code ±3 sorts by the cost.
            TipoOrdinamentoMescole = isOrdineCrescenteMescole == true ? 3 : -3;

            LoadData_Mescole(model.RicettaSelezionata, filtroMescole, TipoOrdinamentoMescole);
        }

        /// <summary>
        /// Mixture counterpart of ShowFiltroRicette: toggles the filter row, asking confirmation
        /// before clearing a non-empty filter.
        /// </summary>
        public void ShowFiltroMescole(object sender, EventArgs e)
        {
            if (model.IsVisualizzaFiltroMescole)
            {
                if (!string.IsNullOrEmpty(filtroMescole))
                {
                    var model = new AlertPopUpViewModel("MsgPulituraFiltro", true, true, 250, 400);

                    PopUpManager.OpenPopUp(model);

                    model.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    model.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        this.model.enFiltroMescole_Text = string.Empty;
                        this.model.IsVisualizzaFiltroMescole = false;
                    });
                }
                else
                {
                    this.model.IsVisualizzaFiltroMescole = false;
                }
            }
            else
            {
                this.model.IsVisualizzaFiltroMescole = true;
            }
        }

        #endregion Filtro mescole
        #endregion Footers e bottoni footers

        #region BottoniPagina

        #region bottoniArticoli
        /// <summary>
        /// Opens the new-recipe popup; on confirm the recipe is created from
        /// GetNuovoArticoloXNuovaRicetta as provisional with the typed code and description and
        /// saved, and the list is reloaded.
        /// </summary>
        private void BCreaArticolo_Clicked(object sender, EventArgs e)
        {
            var titolo = "Nuova ricetta";
            var take = new PopUpMescoleNuovoArticoloView(titolo, null, null, true, false, false);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);

            take.eventoConferma += (senderP, eP) =>
            {
                var p = senderP as PopUpMescoleNuovoArticoloModel;
                take.SetConfermaVisibile();
                pop.Close();
                nuovoArticolo = GestioneArticolo.GetNuovoArticoloXNuovaRicetta(Ambiente.ambienteCorrente);
                nuovoArticolo.IsArticoloDaAnagraficaProvvisori = true;
                nuovoArticolo.Codice = p.Codice;
                nuovoArticolo.Descrizione = p.Descrizione;
                GestioneArticolo.InsertOrUpdateArticolo(Ambiente.ambienteCorrente, nuovoArticolo);
                // Sort -4 puts provisional recipes first so the new one is near the top;
                // TipoOrdinamentoRicette is not changed, so later filter reloads use the previous
                // sort.
                LoadData_Ricette(filtroRicette, -4);
                model.bModificaArticolo_isEnabled = false;
                model.bEliminaArticolo_isEnabled = false;
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        private void BModificaArticolo_Clicked(object sender, EventArgs e)
        {
            // Edits the selected recipe. The code and description are written to
            // model.RicettaSelezionata, and that object is the one sent to UpdateArticolo.
            var take = new PopUpMescoleNuovoArticoloView("Modifica ricetta", model.RicettaSelezionata.Codice, model.RicettaSelezionata.Descrizione, false, true, false);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);
            take.eventoConferma += (senderP, eP) =>
            {
                var  p = senderP as PopUpMescoleNuovoArticoloModel;
                pop.Close();
                nuovoArticolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(model.RicettaSelezionata.CodiceInterno);
                model.RicettaSelezionata.Codice = p.Codice;
                model.RicettaSelezionata.Descrizione = p.Descrizione;
                nuovoArticolo.IsArticoloDaAnagraficaProvvisori = true;
                GestioneArticolo.UpdateArticolo(Ambiente.ambienteCorrente, model.RicettaSelezionata);
                // Clearing the bound filter text and reloading with a null filter shows the edited
                // recipe even if it no longer matches the old filter.
                this.model.enFiltroRicette_Text = "";
                LoadData_Ricette(null, -4);
                model.bModificaArticolo_isEnabled = false;
                model.bEliminaArticolo_isEnabled = false;

            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        /// <summary>
        /// Deletes the selected recipe by internal code after confirmation in the popup, then
        /// clears the filter and reloads with the current sort; edit and delete are hidden until
        /// another provisional recipe is tapped.
        /// </summary>
        private void BEliminaArticolo_Clicked(object sender, EventArgs e)
        {
            var take = new PopUpMescoleNuovoArticoloView("Elimina ricetta", model.RicettaSelezionata.Codice, model.RicettaSelezionata.Descrizione, false, false, true);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);
            take.eventoConferma += (senderP, eP) =>
            {
                pop.Close();                
                GestioneArticolo.DeleteArticoloRicetta(Ambiente.ambienteCorrente, model.RicettaSelezionata.CodiceInterno, true);
                this.model.enFiltroRicette_Text = "";
                LoadData_Ricette(null, TipoOrdinamentoRicette);
                model.bModificaArticolo_isEnabled = false;
                model.bEliminaArticolo_isEnabled = false;
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        #endregion bottoniArticoli

        #region bottoniMescole
        /// <summary>
        /// Copies the selected mixture. The popup shows its layer count, and the typed description
        /// and code are written to the selected mixture object before CopiaMescola receives them
        /// with prefixes.
        /// </summary>
        private void BCopiaMescola_Clicked(object sender, EventArgs e)
        {
            var titolo = "Copia e crea nuova mescola";
            var take = new PopUpMescoleNuovaMescolaView(titolo, null, null, null, false, false, false, true);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);
            take.SetFocusSuDescrizione();
            take.model.NumeroDiStrati = model.MescolaSelezionata.NrRevisione2.ToString();
            take.eventoOk += (senderP, eP) =>
            {
                var p = senderP as PopUpMescoleNuovaMescolaModel;
               model.MescolaSelezionata.DescrizioneDistintaBase = p.Descrizione;
                model.MescolaSelezionata.CodiceDistintaBase = p.Codice;
                // The copy gets prefixed names: description "Base" and code "M1" become
                // "Copia_Base" and "c_M1".
                GestioneArticolo.CopiaMescola(Ambiente.ambienteCorrente, model.MescolaSelezionata, "Copia_" + model.MescolaSelezionata.DescrizioneDistintaBase, "c_" + model.MescolaSelezionata.CodiceDistintaBase);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
                pop.Close();
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// dbase is a field shared with modify and delete, so a new mixture starts from a new
        /// object. A new mixture is provisional, starts with Ndiba 0 and defaults to one layer.
        /// </summary>
        private void BCreaMescola_Clicked(object sender, EventArgs e)
        {
            var titolo = "Crea nuova mescola";
            var take = new PopUpMescoleNuovaMescolaView(titolo, null, null, null, true, false, false, false);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);
            take.model.NumeroDiStrati = "1";
            take.SetFocusSuDescrizione();
            take.eventoOk += (senderP, eP) =>
            {
                var p = senderP as PopUpMescoleNuovaMescolaModel;
                pop.Close();
                dbase = new DistintaBase();
                dbase.CodiceArticoloPadre = model.RicettaSelezionata.Codice;
                dbase.CodiceInternoArticoloPadre = model.RicettaSelezionata.CodiceInterno;
                dbase.IsArticoloDaAnagraficaProvvisori = model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori;                
                dbase.IsDaAnagraficaProvvisori = true;
                dbase.DescrizioneDistintaBase = p.Descrizione;
                // int.Parse throws FormatException for a non-numeric layer count, and nothing here
                // catches it.
                dbase.NrRevisione2 = int.Parse(p.NumeroDiStrati);
                dbase.Ndiba = 0;
                GestioneArticolo.InsertOrUpdateDistintaBase(Ambiente.ambienteCorrente, dbase);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        /// <summary>
        /// Fetches the stored row of the selected mixture into dbase, opens the edit popup with its
        /// code, description and layer count, and on OK saves the new values and reloads the list
        /// sorted by code.
        /// </summary>
        private void BModificaMescola_Clicked(object sender, EventArgs e)
        {
            var title = "Modifica mescola";

            int? nstrati = 0;
            dbase = Ambiente.ambienteCorrente.ArticoloDAL.GetListaDistinteBaseXCodiceInternoArticoloPadre(model.RicettaSelezionata.CodiceInterno, model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori, model.MescolaSelezionata.IsDaAnagraficaProvvisori, model.MescolaSelezionata.Ndiba).FirstOrDefault();
            if (model.MescolaSelezionata.IsArticoloDaAnagraficaProvvisori)
            {
                Ambiente.ambienteCorrente.ArticoloDAL.GetListaStratiFromCodiceInternoPadre(model.RicettaSelezionata.CodiceInterno, model.MescolaSelezionata.Ndiba, model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori, true);
                // Both branches end with the count of model.listaStrati, the list built for the
                // selected mixture by DataBindStrati and CreaListaStrati, e.g. 3 loaded plus 1
                // appended shows "4".
                nstrati = model.listaStrati.Count;
            }
            else
            {
                Ambiente.ambienteCorrente.ArticoloDAL.GetListaStratiFromCodiceInternoPadre(model.RicettaSelezionata.CodiceInterno, model.MescolaSelezionata.Ndiba, false, false);
                nstrati = model.listaStrati.Count;
            }            

            var take = new PopUpMescoleNuovaMescolaView(title, model.MescolaSelezionata.NdibaTxt, model.MescolaSelezionata.DescrizioneDistintaBase, nstrati.ToString(), false, true, false, false);
            take.SetFocusSuDescrizione();
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);

            take.eventoOk += (senderP, eP) =>
            {
                var p = senderP as PopUpMescoleNuovaMescolaModel;
                pop.Close();
                // The changes go to the freshly fetched dbase, not to model.MescolaSelezionata,
                // and InsertOrUpdateDistintaBase stores them.
                dbase.NdibaTxt = p.Codice;
                dbase.DescrizioneDistintaBase = p.Descrizione;
                dbase.NrRevisione2 = int.Parse(p.NumeroDiStrati);
                GestioneArticolo.InsertOrUpdateDistintaBase(Ambiente.ambienteCorrente, dbase);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bEliminaMescola_isEnabled = false;
                model.bModificaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        /// <summary>
        /// Shows the stored layer count of the selected mixture in the delete popup and, on OK,
        /// deletes it by parent code, provisional flag and Ndiba, then reloads sorted by code.
        /// </summary>
        private void BEliminaMescola_Clicked(object sender, EventArgs e)
        {
            var title = "Elimina mescola";

            dbase = Ambiente.ambienteCorrente.ArticoloDAL.GetListaDistinteBaseXCodiceInternoArticoloPadre(model.RicettaSelezionata.CodiceInterno, model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori, model.MescolaSelezionata.IsDaAnagraficaProvvisori, model.MescolaSelezionata.Ndiba).FirstOrDefault();
            var nstrati = dbase.NrRevisione2;

            var take = new PopUpMescoleNuovaMescolaView(title, model.MescolaSelezionata.NdibaTxt, model.MescolaSelezionata.DescrizioneDistintaBase, nstrati.ToString(), false, false, true, false);
            var pop = FindBaseLayout(this).OpenPopup(take, 450, 300);

            take.eventoOk += (senderP, eP) =>
            {
                pop.Close();
                GestioneArticolo.DeleteDistintaBase(Ambiente.ambienteCorrente, model.MescolaSelezionata.CodiceInternoArticoloPadre, model.RicettaSelezionata.IsArticoloDaAnagraficaProvvisori, model.MescolaSelezionata.Ndiba, true);
                LoadData_Mescole(model.RicettaSelezionata, null, 1);
                model.bModificaMescola_isEnabled = false;
                model.bEliminaMescola_isEnabled = false;
                model.bCopiaMescola_isEnabled = false;
            };
            take.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        #endregion bottoniMescole
        #endregion BottoniPagina

        /// <summary>
        /// Only enables save, new and delete for the mixture; it does not recompute totals.
        /// </summary>
        public void ArticoloModificatoEvent(object sender, EventArgs e)
        {
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
        }
        public void ArticoloEliminatoEvent(object sender, EventArgs e)
        {
            model.bSalvaMescola_isEnabled = true;
            model.bCreaNuovaMescola_isEnabled = true;
            model.bEliminaMescola_isEnabled = true;
        }

        // Statistiche 
        private void CollStatisticheXArticolo(SuperButton s, int t)
        {
            if (t == 0)
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_Venduto(s, null, null, null, null, null, null,null, null, componenteSelezionato.CodiceInternoArticoloFiglio, null, null, null, false);
            }
            else
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_Margine(s, null, null, null, null, null, null, null, null, componenteSelezionato.CodiceInternoArticoloFiglio, null, null, null, false);
            }
        }

        /// <summary>
        /// The total is valid only at exactly 100: green without alert, otherwise red text with the
        /// alert mark. Decimal equality ignores scale, so 100.00 counts as 100, while 99.99 or
        /// 100.5 turn red.
        /// </summary>
        public void SetColorePercentualeGeneraleMescola()
        {
            if (model.PercentualeGenerale == new decimal(100))
            {
                model.ColorePercentualeGenerale = Color.Green;
                percentualeGenerale.isAlertText = false;

            }
            else
            {
                model.ColorePercentualeGenerale = Color.Red;
                percentualeGenerale.isAlertText = true;
                percentualeGenerale.TextColorAlert = Color.Black;
            }
        }
    }
}
