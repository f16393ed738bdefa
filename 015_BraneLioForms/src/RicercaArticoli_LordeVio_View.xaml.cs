/*
 * Article search page: a search tab fills the central area and a shared panel of link buttons
 * (collArticoli) fills the right side, opening popups, documents and sales statistics for one
 * article. The search tab raises SetCollegamentiVisibili with the article code as sender. That
 * stores CodiceArticoloSelezionato, which every link handler except the column-count one reads at
 * press time. OnParentSet sets up the top bar, fog and bottom panel. Two boolean flags track
 * whether the side panels are closed and must stay in step with the top button labels that the fog
 * and right-button handlers swap.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Utility;
using Login.BraneLio.Share;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using SkiaSharp;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RicercaArticoli_LordeVio_View : BaseLayout, IIdentity
    {
        public string MyMBId => "RicercaArticoli_LordeVio_View";
        private RicercaArticoli_LordeVio_Model model { get; set; }
        PulsantiCollegamenti collArticoli;
        PulsantiCollegamenti collMescole;
        /// <summary>
        /// True means closed; while the right panel is closed its button reads "&lt;Collegamenti",
        /// and "Collegamenti&gt;" while it is open.
        /// </summary>
        bool isRightPanelClosed = true;
        bool isLeftPanelClosed = true;
        TabGestioneRicercaArticoli_Jolly_View tabGestioneRicercaArticoli_Jolly_View;
        RigaOrdineBaseCellModel articolo;
        /// <summary>
        /// Stays null until the search tab reports a code, so a link pressed before any selection
        /// passes null to UtilityCollegamenti.
        /// </summary>
        string CodiceArticoloSelezionato = null;
        public RicercaArticoli_LordeVio_View()
        {
            InitializeComponent();

            //Associa la view col suo model
            model = new RicercaArticoli_LordeVio_Model(this);
            // XAML bindings on this page resolve against the model from here on.
            BindingContext = model;

            tabGestioneRicercaArticoli_Jolly_View = new TabGestioneRicercaArticoli_Jolly_View();

            // This subscription is how the search tab reports the selected code to the page, so it
            // is wired before the tab is shown.
            tabGestioneRicercaArticoli_Jolly_View.SetCollegamentiVisibili += SetCollegamentiVisibili;

            TabRicerca.Content = tabGestioneRicercaArticoli_Jolly_View;

            // One button panel is built here and reused; SetCollegamentiVisibili and
            // ItemSelezionatoLista only reassign it to RightContent.
            collArticoli = new PulsantiCollegamenti(PulsantiCollegamenti.TipoCollegamenti.Articolo, false, PulsantiCollegamenti.TipoCategoria.Documenti);

            collArticoli.NumeroColonneSelezionato += (s, e) =>
            {
                // The sender is unboxed as an int, so this event must be raised with the chosen
                // column count; the right panel width follows it.
                WidthRightPanel = (int)s;
            };

            collArticoli.VendutoPressed += (s, e) =>
            {
                // 0 opens the sold-quantity statistics and 1 the margin statistics (see
                // CollStatisticheXArticolo).
                CollStatisticheXArticolo(s as SuperButton, 0);
            };

            collArticoli.MarginePressed += (s, e) =>
            {
                CollStatisticheXArticolo(s as SuperButton, 1);
            };

            collArticoli.DisponibilitaPressed += (s, e) =>
            {
                // The same goods-arrival popup serves both buttons: true opens it for
                // availability, false for incoming articles.
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpArrivoMerciNew(s as SuperButton, CodiceArticoloSelezionato, true);
            };

            collArticoli.ArticoliInArrivoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpArrivoMerciNew(s as SuperButton, CodiceArticoloSelezionato, false);
            };

            collArticoli.CaratteristicheTecnicheArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpCaratTecnicheNew(s as SuperButton, CodiceArticoloSelezionato);
            };

            collArticoli.ImballiArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpImballoNew(s as SuperButton, CodiceArticoloSelezionato);
            };

            collArticoli.PopUpSchedaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_PopUpSchedaArticolNew(s as SuperButton, CodiceArticoloSelezionato);
            };

            collArticoli.CatalogoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_NewCatalogo(CodiceArticoloSelezionato);
            };           

            collArticoli.Immagine3DPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_Immagine3D(s as SuperButton,CodiceArticoloSelezionato);
            };

            collArticoli.DocumentoTecnicoPressed += (s, e) =>
            {
                // Each document button passes its TipoDocumento plus a string that is the enum
                // name prefixed with "b".
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.DocumentoTecnico,"bDocumentoTecnico");
            };

            collArticoli.ImmagineDocumentoTecnicoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.ImmagineDocumentoTecnico,"bImmagineDocumentoTecnico");
            };

            collArticoli.SchedaTecnicaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.SchedaTecnicaArticolo,"bSchedaTecnicaArticolo");
            };

            collArticoli.DocumentoGenericoArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.DocumentoGenericoArticolo,"bDocumentoGenericoArticolo");
            };

            collArticoli.CertificazioneArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.CertificazioneArticolo,"bCertificazioneArticolo");
            };

            collArticoli.SchedaGraficaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.SchedaGraficaArticolo,"bSchedaGraficaArticolo");
            };

            collArticoli.DichiarazioneConformitaArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.DichiarazioneConformitaArticolo,"bDichiarazioneConformitaArticolo");
            };

            collArticoli.ImmagineDocumentoTecnicoArticoloPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoArticolo_DocumentoTecnico(CodiceArticoloSelezionato, TipoDocumento.ImmagineDocumentoTecnicoArticolo,"bImmagineDocumentoTecnicoArticolo");
            };
        }

        /// <summary>
        /// Runs when the page gets a parent: both top buttons start hidden with translated labels,
        /// and the right button is hooked to the collegamenti toggle.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            this.TopPanel.LabelTitle.Text = TranslateHelper.GetLabel(this, "RicercaMateriali");

            this.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
            this.TopPanel.isVisibleLeftButton = false;

            this.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
            this.TopPanel.isVisibleRightButton = false;

            TopPanel.rightPressed += OpenCollegamentiPanel;

            // Clicks on the fog route to ChiudiContentLaterali; both panels are marked to stay up
            // and their flags reset to closed.
            ShowFog = true;
            FogClicked += ChiudiContentLaterali;
            LateralPanelForeverUP = true;
            isLeftPanelClosed = true;
            RightPanelForeverUP = true;
            isRightPanelClosed = true;

            BottomPanel.LoadData("BottomPanelResiduo");
        }

        /// <summary>
        /// Closes whichever side panels are open, restoring the closed label first and setting each
        /// flag only after the close animation has been awaited.
        /// </summary>
        async void ChiudiContentLaterali(object sender, EventArgs e)
        {
            if (!isRightPanelClosed)
            {
                this.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                await CloseRightPanel();
                isRightPanelClosed = true;
            }

            if (!isLeftPanelClosed)
            {
                this.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }
        }

        /// <summary>
        /// Flips the right panel's flag and label. It closes an open left panel first so that only
        /// one side panel is open at a time.
        /// </summary>
        async void OpenCollegamentiPanel(object sender, EventArgs e)
        {
            //Se il pannello di left è aperto lo chiude
            if (!isLeftPanelClosed)
            {
                this.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }

            if (isRightPanelClosed)
            {
                this.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "Collegamenti>");
                isRightPanelClosed = false;
            }
            else
            {
                this.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                isRightPanelClosed = true;
            }

        }

        /// <summary>
        /// Acts only when the sender is a RigaOrdineBaseCellModel. A non-null e clears the
        /// selection and the panel's code and description. A null e selects the row: the
        /// description comes from the row's articoloRidotto, while the code comes from
        /// CodiceArticoloSelezionato and not from the row.
        /// </summary>
        void ItemSelezionatoLista(object sender, EventArgs e)
        {
            if (sender is RigaOrdineBaseCellModel)
            {
                if (e != null)
                {
                    articolo = null;
                    this.TopPanel.isVisibleRightButton = false;
                    collArticoli.model.Codice_text = string.Empty;
                    collArticoli.model.Descrizione_text = string.Empty;
                }

                else
                {
                    articolo = sender as RigaOrdineBaseCellModel;
                    this.RightContent = collArticoli;
                    this.TopPanel.isVisibleRightButton = false;

                    collArticoli.model.Codice_text = CodiceArticoloSelezionato;
                    collArticoli.model.Descrizione_text = articolo.articoloRidotto.Descrizione.ToString();
                    this.TopPanel.isAlertTextRightButton = false;
                }
            }
            else
            {
                this.TopPanel.isVisibleRightButton = false;
            }
        }

        /// <summary>
        /// The sender is cast to string, so the search tab must raise this with the article code or
        /// null.
        /// </summary>
        public void SetCollegamentiVisibili(object sender, EventArgs e)
        {
            this.CodiceArticoloSelezionato = (string)sender;

            // Both branches do the same thing whether or not the code resolves to an article: hide
            // the right top button and show collArticoli, assigning it only if it isn't already
            // the right content.
            if (Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(CodiceArticoloSelezionato) != null)
            {
                this.TopPanel.isVisibleRightButton = false;
                if (this.RightContent != collArticoli)
                {
                    this.RightContent = collArticoli;
                }
            }

            else
            {
                this.TopPanel.isVisibleRightButton = false;
                if (this.RightContent != collArticoli)
                {
                    this.RightContent = collArticoli;
                }
            }


        }

        /// <summary>
        /// t equal to 0 opens sold statistics for customers; any other value opens margin
        /// statistics. All filters are passed as null, with false and -1 as the trailing arguments.
        /// </summary>
        void CollStatisticheXCliente(SuperButton s, int t)
        {
            if (t == 0)
                UtilityCollegamenti.ApriCollegamentoCliente_Venduto(s, null, null, null, null, null, null, null, null, null, null, null, null, false, -1);
            else
                UtilityCollegamenti.ApriCollegamentoCliente_Margine(s, null, null, null, null, null, null, null, null, null, null, null, null, false, -1);
        }

        /// <summary>
        /// Same choice as CollStatisticheXCliente, but for the selected article: its code goes in
        /// the tenth argument and every other filter is null.
        /// </summary>
        void CollStatisticheXArticolo(SuperButton s, int t)
        {
            if (t == 0)
                UtilityCollegamenti.ApriCollegamentoArticolo_Venduto(s, null, null, null, null, null, null, null, null, CodiceArticoloSelezionato, null, null, null, false);
            else
                UtilityCollegamenti.ApriCollegamentoArticolo_Margine(s, null, null, null, null, null, null, null, null, CodiceArticoloSelezionato, null, null, null, false);
        }
    }
}
