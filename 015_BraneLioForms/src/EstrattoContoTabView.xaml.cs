/*
 * Shows a customer account statement page with two tabs: a customer list and a detail view for one
 * customer, both hosted in EstrattoContoPanels. Picking a row stores it in cliente and
 * CodiceClienteSelezionato and fills the right-hand link panel (collClienti), whose buttons act on
 * that stored customer. The detail tab loads rows for the stored code, and the bottom PDF button
 * turns those rows into a file that is opened in the attachment viewer. A search loads the list on
 * a background task behind a loading popup. The left and right side panels are never left open
 * together; the two closed flags record their state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Login.BraneLio;
using Login.BraneLio.Entity;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio.DAL;
using Login.BraneLio.BLL;
using Login.BraneLio.Utility;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstrattoContoTabView : BaseLayout, IIdentity
    {

        /// <summary>
        /// Public so the host can reach the list view; its clienteSelezionato event drives the
        /// selection logic set up in the constructor.
        /// </summary>
        public EstrattoContoClienteView estrattoContoClienteView;
        public DettaglioEstrattoContoClienteView dettaglioEstrattoContoClienteView;
        /// <summary>
        /// Both tab buttons are replaced each time CreaBloccoSuperBottoni runs, so these fields
        /// always refer to the most recently built pair, and only styling applied after a rebuild
        /// reaches the buttons on screen.
        /// </summary>
        SuperButton EstrattoContoClientiTab;
        SuperButton DettaglioEstrattoContoClientiTab;
        /// <summary>
        /// The last selected row. The link-panel handlers, the PDF handler and OpenPdf all
        /// dereference cliente.rigaEstrattoConto.ClienteCorrente, so they assume a row has been
        /// selected.
        /// </summary>
        EstrattoContoClienteCellModel cliente ;
        /// <summary>
        /// Read once in the constructor; OpenLateralPanel uses it to size the left panel.
        /// </summary>
        bool isVerticale;
        PulsantiCollegamenti collClienti;
        public GestioneImpostazioniView parametriRicerca;

        /// <summary>
        /// Search parameters read by LoadDati; set by Cerca_Clicked from its sender or rebuilt by
        /// Pulisci_Clicked.
        /// </summary>
        GestioneImpostazioniModel gestioneImpostazioniModel;
        public int tipoVisualizzazione = 0;
        ContentPopup popUpCaricamento;

        #region Visibil
        /// <summary>
        /// ShowFiltro asks for confirmation before hiding the filter only when this is non-empty.
        /// </summary>
        string filtro = string.Empty;

        /// <summary>
        /// True means closed. Both panels start closed, and each flag changes only after its open
        /// or close animation has been awaited.
        /// </summary>
        private bool isRightPanelClosed = true;
        private bool isLeftPanelClosed = true;

        #endregion

        public EstrattoContoTabView()
        {
            InitializeComponent();

            // The model must exist before BindingContext is set and before CreaBloccoSuperBottoni
            // runs, because the tab buttons bind their texts to model properties.
            model = new EstrattoContoTabModel(MyMBId);

            BindingContext = model;

            isVerticale = DeviceInfo.IsOrientationPortrait();
             
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

            estrattoContoClienteView = new EstrattoContoClienteView();

            // The handler reads dettaglioEstrattoContoClienteView, which is only assigned further
            // down; this works because the event cannot fire until construction has finished.
            estrattoContoClienteView.clienteSelezionato += (sender2, e2) =>
            {
                // The sender is the selected row; a sender of any other type would make the next
                // line throw.
                cliente = sender2 as EstrattoContoClienteCellModel;

                CodiceClienteSelezionato = cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno;
                // A null EventArgs tells ItemSelezionatoLista to select the row and fill the link
                // panel with it.
                ItemSelezionatoLista(cliente, null);

                if (CodiceClienteSelezionato != null)
                { 
                    model.isSearchVisible = true;
                    model.isDettaglioIsVisibile = true;

                    dettaglioEstrattoContoClienteView.model.isSwitchIsOn = false;
                    dettaglioEstrattoContoClienteView.model.isSwitchPartitaIsOn = false;

                    // The tabs are rebuilt before they are recoloured, because the rebuild
                    // replaces the button fields.
                    ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                    DettaglioEstrattoContoClientiTab.isAlert = true;
                    DettaglioEstrattoContoClientiTab.FillColorAlert = Color.FromHex("00A9E4");
                    EstrattoContoClientiTab.FillColor = Color.FromHex("FFFFFF");

                    model.lbEstrattoContoCliente = "Cliente";
                    model.Title = cliente.rigaEstrattoConto.ClienteCorrente.Codice.ToString();
                    model.Subtitle = cliente.rigaEstrattoConto.ClienteCorrente.Descrizione.ToString();

                    // The list stays in view after selection; detail rows load only when the
                    // detail tab is pressed.
                    EstrattoContoPanels.Open(estrattoContoClienteView);
                }
                else
                {

                    model.isSearchVisible = true;

                    EstrattoContoClientiTab.isAlert = true;
                    EstrattoContoClientiTab.FillColorAlert = Color.FromHex("00A9E4");

                    ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                    EstrattoContoPanels.Open(estrattoContoClienteView);
                }
            };

            dettaglioEstrattoContoClienteView = new DettaglioEstrattoContoClienteView();

            EstrattoContoPanels.Add(estrattoContoClienteView);

            EstrattoContoPanels.Add(dettaglioEstrattoContoClienteView);

            // Runs with no customer selected, so the else branch is taken and ItemSelezionatoLista
            // gets a null sender. That path never touches collClienti, which is only created on
            // the next line.
            EstrattoContoClientiTab_Clicked(null, null);

            // Every handler below reads the current cliente, so each link acts on whichever row
            // was selected last.
            collClienti = new PulsantiCollegamenti(PulsantiCollegamenti.TipoCollegamenti.Cliente, false, PulsantiCollegamenti.TipoCategoria.Documenti);

            collClienti.NumeroColonneSelezionato += (s, e) =>
            {
                // The sender carries the chosen width as a boxed int; any other type would make
                // the cast throw.
                WidthRightPanel = (int)s;
            };

            collClienti.CreaDocumentoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_CreaDocumento(s as SuperButton, cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno);
            };

            collClienti.StatoClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpStatoClienteNuovaGestione(s as SuperButton, cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno);
            };

            collClienti.EsposizionePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpEsposizioneNuovaGestione(s as SuperButton, cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno);
            };

            collClienti.VendutoPressed += (s, e) =>
            {
                // 0 selects the sales statistics in CollStatisticheXCliente; any other value
                // selects margin.
                CollStatisticheXCliente(s as SuperButton, 0);
            };

            collClienti.MarginePressed += (s, e) =>
            {
                CollStatisticheXCliente(s as SuperButton, 1);
            };

            collClienti.ScadenzarioClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_ScadenzarioNew(s as SuperButton, cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno);
            };

            collClienti.DestinazioniPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno, false, false, true);
            };

            collClienti.ContattiPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno, false, true, false);
            };

            collClienti.AnagraficaClientiPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno, true, false, false);
            };

            collClienti.ScontoPerClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_ScontoPerCliente(s as SuperButton, cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno);
            };

            // Builds the PDF from the detail model's rows, so the result reflects whatever the
            // detail tab last loaded. The provider returns a name without an extension; ".pdf" is
            // appended and the name is combined with the base directory. Any exception is
            // swallowed, so a failure shows nothing to the user.
            BottomPanel.pdfPressed += (sender, e) =>
                {
                    try
                    {
                        var PdfProvider = Ambiente.ambienteCorrente.Platform.GeneraPDF();
                        var nomeFile = PdfProvider.PDFEstrattoConto(cliente.rigaEstrattoConto.ClienteCorrente, dettaglioEstrattoContoClienteView.model.listaDettaglioCliente, null);

                        var path = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf");

                        OpenPdf(path, null);
                    }
                    catch (Exception)
                    {

                    }
                };
        }

        /// <summary>
        /// Apre il pdf con visualizzatore MyMB
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cvs"></param>
        void OpenPdf(string path, ContentViewStack cvs)
        {
            // Reloads the customer by internal code to get the registered-office e-mail. The
            // null-conditional yields null when there is no address, and the next line turns that
            // into an empty string.
            var EmailDestinazioneDefault = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(cliente.rigaEstrattoConto.ClienteCorrente.CodiceInterno, false).IndirizzoSedeLegale?.EMailAddress;
            string EmailDestinazioneDefaultString = EmailDestinazioneDefault != null ? EmailDestinazioneDefault : String.Empty;

            string oggetto = "Estratto conto";
            var vm = new CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel(oggetto, path);
            vm.SetRiferimentiMail(new string[] { EmailDestinazioneDefaultString }, null, oggetto, string.Empty);
            // The viewer model is delivered through MessagingCenter to whatever subscribed to
            // "openAllegatoBacheca" for this sender type; the cvs parameter plays no part.
            MessagingCenter.Send(vm, "openAllegatoBacheca");
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // OnParentSet also runs when the view is removed, so the loading popup is closed only
            // once the view is attached.
            if (Parent != null)
            {
                BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
            }

            TopPanel.LabelTitle.Text = TranslateHelper.GetLabel(this, "EstrattoConto");

            TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");

            TopPanel.isVisibleLeftButton = true;

            TopPanel.leftPressed += OpenLateralPanel;

            TopPanel.rightButtonText = "< Collegamenti";
            TopPanel.isVisibleRightButton = false;

            TopPanel.rightPressed += OpenCollegamentiPanel;

            ShowFog = true;

            FogClicked += ChiudiContentLaterali;

            LateralPanelForeverUP = true;
            isLeftPanelClosed = true;

            RightPanelForeverUP = true;
            isRightPanelClosed = true;

            // Per il bottom sinistra destra carichiamo i parametri direttamente dal codice
            BottomPanel.LoadData("BottomPanelResiduo");

            // Asks for confirmation first. On confirm it announces the close with "OldClose",
            // clears the hosted content, disposes both child views' binding contexts when they
            // implement IDisposable, and forces a collection.
            BottomPanel.closePressed += (sender, e) =>
            {
                var popup = new AlertPopUpViewModel("MsgChiusura", true, true, 250, 400);

                Forms.UtilityMvvm.PopUp.PopUpManager.OpenPopUp(popup);
 
                popup.CloseCommand = new Command(BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp);


                popup.ConfirmCommand = new Command(() =>
                {
                    BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp();

                    MessagingCenter.Send(new Forms.MenuMvvm.CurrentViewMessage(this), "OldClose");
            
                    BraneLioContent = null;

                    (dettaglioEstrattoContoClienteView?.BindingContext as IDisposable)?.Dispose();
                    (estrattoContoClienteView?.BindingContext as IDisposable)?.Dispose();

                    GC.Collect();
                });
            };
        }

        /// <summary>
        /// Tapping the fog closes whichever side panel is open and restores that panel's button
        /// text.
        /// </summary>
        async void ChiudiContentLaterali(object sender, EventArgs e)
        {
            if (!isRightPanelClosed)
            {
                TopPanel.rightButtonText = "< Collegamenti";
                await CloseRightPanel();
                isRightPanelClosed = true;
            }

            if (!isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>"); 
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }
        }

        /// <summary>
        /// The left panel is closed first, so both panels are never open together; after that only
        /// the button text and isRightPanelClosed are toggled.
        /// </summary>
        async void OpenCollegamentiPanel(object sender, EventArgs e)
        {
            if (!isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }

            if (isRightPanelClosed)
            {
                TopPanel.rightButtonText = "Collegamenti >";

                isRightPanelClosed = false;
            }
            else
            {
                TopPanel.rightButtonText = "< Collegamenti";
                isRightPanelClosed = true;
            }
        }

        public void EstrattoContoClientiTab_Clicked(object sender, EventArgs e)
        {
            // The PDF button is on only while the detail tab is shown;
            // DettaglioEstrattoContoClientiTab_Clicked turns it back on.
            BottomPanel.Pdf.isOn = false;
            if (CodiceClienteSelezionato != null)
            {
                // Refreshes the link panel for the stored row, which is needed when coming back
                // from the detail tab.
                ItemSelezionatoLista(cliente, null);

                dettaglioEstrattoContoClienteView.model.isSwitchIsOn = false;
                dettaglioEstrattoContoClienteView.model.isSwitchPartitaIsOn = false;

                model.isSearchVisible = true;
                model.isDettaglioIsVisibile = true;
                EstrattoContoClientiTab.FillColor = Color.FromHex("00A9E4");

                DettaglioEstrattoContoClientiTab.isAlert = true;
                DettaglioEstrattoContoClientiTab.FillColorAlert = Color.FromHex("00A9E4");

                model.lbDettaglioEstrattoContoCliente =  "Carica Dettaglio" ;

                DettaglioEstrattoContoClientiTab.style1 = StyleHelper.GetStileFromCodice("labelGenericaRossa");

                // Replaces both tab buttons, so colours and styles set above on the old instances
                // are not carried over.
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                EstrattoContoPanels.Open(estrattoContoClienteView);
            }
            else
            {
                // With no selection cliente is null here, so ItemSelezionatoLista only hides the
                // right button.
                ItemSelezionatoLista(cliente, null);

                model.isSearchVisible = true;

                EstrattoContoClientiTab.isAlert = true;
                EstrattoContoClientiTab.FillColorAlert = Color.FromHex("00A9E4");

                model.Title = "Selezionare Cliente";

                EstrattoContoClientiTab.style2 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                model.lbEstrattoContoCliente = string.Empty;

                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                EstrattoContoPanels.Open(estrattoContoClienteView);
            }
        }

        /// <summary>
        /// This tab is bound to isDettaglioIsVisibile, which this class sets true only once a
        /// customer code is stored.
        /// </summary>
        public void DettaglioEstrattoContoClientiTab_Clicked(object sender, EventArgs e)
        {
            TopPanel.isVisibleRightButton = false;

            model.isSearchVisible = false;

            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

            EstrattoContoPanels.Open(dettaglioEstrattoContoClienteView);

            EstrattoContoClientiTab.FillColor = Color.FromHex("FFFFFF");
            DettaglioEstrattoContoClientiTab.FillColor = Color.FromHex("00A9E4");

            // Loads the detail rows for the stored code each time the tab is pressed; the PDF
            // handler later reads these same rows.
            dettaglioEstrattoContoClienteView.model.LoadDataListaDettaglioCliente(CodiceClienteSelezionato);

            model.lbDettaglioEstrattoContoCliente = "Dettaglio";

            BottomPanel.Pdf.isOn = true;
        }

        /// <summary>
        /// Has three outcomes: a row with null EventArgs selects it and fills the link panel; a row
        /// with non-null EventArgs clears the selection; any other sender only hides the right
        /// button. Every call in this class passes null EventArgs.
        /// </summary>
        private void ItemSelezionatoLista(object sender, EventArgs e)
        {
            if (sender is EstrattoContoClienteCellModel)
            {
                if (e == null)
                {
                    cliente = sender as EstrattoContoClienteCellModel;
                    collClienti.model.Codice_text = cliente.CodiceCliente;
                    collClienti.model.Descrizione_text = cliente.DescrizioneCliente;

                    collClienti.model.IndirizzoCliente_text = cliente.rigaEstrattoConto?.ClienteCorrente?.IndirizzoSedeLegale?.IndirizzoCompleto;

                    TopPanel.isVisibleRightButton = true;
                    // Assigns only on change, to avoid resetting the right panel content when it
                    // already shows the links.
                    if (RightContent != collClienti)
                    {
                        RightContent = collClienti;
                    }
                }
                else
                {
                    cliente = null;
                    collClienti.model.Codice_text = string.Empty;
                    collClienti.model.Descrizione_text = string.Empty;
                    collClienti.model.IndirizzoCliente_text = string.Empty;
                    TopPanel.isVisibleRightButton = false;
                }
            }
            else
            {
                TopPanel.isVisibleRightButton = false;
            }
        }


        /// <summary>
        /// Only the button is passed on; every other argument is null, false or -1, so the stored
        /// customer code is not forwarded.
        /// </summary>
        void CollStatisticheXCliente(SuperButton s, int t)
        {
            if (t == 0) // venduto
            {
                UtilityCollegamenti.ApriCollegamentoCliente_Venduto(s, null, null, null, null, null, null, null, null, null, null, null, null, false, -1);
            }
            else        // margine
            {
                UtilityCollegamenti.ApriCollegamentoCliente_Margine(s, null, null, null, null, null, null, null, null, null, null, null, null, false, -1);
            }
        }

        /// <summary>
        /// Toggles the list filter. When the filter is visible and filtro is non-empty, the user
        /// must confirm before the text is cleared and the filter hidden; when filtro is empty it
        /// hides at once. When hidden, it is shown and focused.
        /// </summary>
        public void ShowFiltro(object sender, EventArgs e)
        {
            if (estrattoContoClienteView.model.IsVisualizzaFiltro)
            {
                if (!string.IsNullOrEmpty(filtro))
                {
                    var popup = new AlertPopUpViewModel("MsgPulituraFiltro", true, true, 250, 400);

                    Forms.UtilityMvvm.PopUp.PopUpManager.OpenPopUp(popup);

                    popup.CloseCommand = new Command(BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp);

                    popup.ConfirmCommand = new Command(() =>
                    {
                        BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp();

                        estrattoContoClienteView.model.enFiltro_Text = string.Empty;
                        estrattoContoClienteView.model.IsVisualizzaFiltro = false;
                    });
                }
                else
                    estrattoContoClienteView.model.IsVisualizzaFiltro = false;
                   
            }
            else
            {
                estrattoContoClienteView.model.IsVisualizzaFiltro = true;
                estrattoContoClienteView.SetFocusSulFiltro();
            }
        }

        EstrattoContoTabModel model { get; set; }
        public Login.BraneLio.Entity.Cliente clienteSelezionato { get; set; }

        public string CodiceClienteSelezionato
        {
            get;
            set;
        }

        /// <summary>
        /// A fixed identifier; the constructor also passes it to the model.
        /// </summary>
        public string MyMBId
        {
            get { return "EstrattoContoTabView"; }
        }

        void Pulisci_Clicked(object sender, EventArgs e)
        {
            // Replaces the search parameters with a fresh model built from the base class's
            // Impostazioni.
            gestioneImpostazioniModel = new GestioneImpostazioniModel(Impostazioni);
        }
        public void Cerca_Clicked(object sender, EventArgs e)
        {
            // The sender is expected to be the parameter model; any other sender leaves
            // gestioneImpostazioniModel null, and LoadDati then fails inside its try block.
            gestioneImpostazioniModel = sender as GestioneImpostazioniModel;
            // Marking the left panel as open makes OpenLateralPanel take its closing branch, so
            // the panel closes as the search starts. Because OpenLateralPanel is async void, Cerca
            // does not wait for the animation.
            isLeftPanelClosed = false;
            OpenLateralPanel(null, null);
            Cerca();
        }
        public void Cerca()
        {
            // The popup is opened here on the caller's thread and closed in LoadDati's finally
            // block, so it is dismissed whether or not loading succeeds.
            BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento(string.Empty);
            LoadDati();
        }

        void LoadDati()
        {
            // The load runs on a thread-pool task, so estrattoContoClienteView.model.LoadData runs
            // off the UI thread; exceptions reach only the debug output.
            Task.Factory.StartNew(() =>
            {
                try
                {
                List<Agente> listaAgenti;

                // A non-empty agent list from the parameters wins; otherwise the cached list of
                // selected agents is used.
                if (gestioneImpostazioniModel.listaAgenti != null && gestioneImpostazioniModel.listaAgenti.Count > 0)
                    listaAgenti = gestioneImpostazioniModel.listaAgenti;
                else
                    listaAgenti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

                ParametroRicercaStringa clienteRicerca = null;

                if (gestioneImpostazioniModel.ClienteSel != null)
                {
                    clienteRicerca = new ParametroRicercaStringa(gestioneImpostazioniModel.ClienteSel.CodiceInterno, TipoRicercaStringa.Esatta);
                }

                estrattoContoClienteView.model.LoadData(
                                 null,
                                 gestioneImpostazioniModel.ClienteSel,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 null,
                                 listaAgenti);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
                finally
                {
                // The popup is closed back on the main thread because this code runs on the
                // background task.
                Device.BeginInvokeOnMainThread(() =>
                {
                    BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();

                });
                }

            });
        }

        /// <summary>
        /// The right panel is closed first so only one side panel is open. The left panel then
        /// toggles; while opening it takes the full width in portrait and 65% in landscape, for
        /// example 1000 * 65 / 100 = 650.
        /// </summary>
        async void OpenLateralPanel(object sender, EventArgs e)
        {
            if (!isRightPanelClosed)
            {
                TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                await CloseRightPanel();
                isRightPanelClosed = true;
            }

            if (isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "<Impostazioni");

                if (isVerticale)
                {
                    WidthPanel = Content.Width;
                }
                else
                {
                    WidthPanel = (Content.Width * 65) / 100;
                }
                await ShowLateralPanel();
                isLeftPanelClosed = false;
            }
            else
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }
        }
    
        /// <summary>
        /// Creates a new pair of tab buttons bound to the model's label and subtitle properties,
        /// and binds the detail tab's visibility. Callers put the returned row into
        /// ContentSuperBottoni, and the button fields now point at the new pair.
        /// </summary>
        View CreaBloccoSuperBottoni()
        {
            EstrattoContoClientiTab = BloccoSuperBottoni.Tab(EstrattoContoClientiTab_Clicked, null, "lbEstrattoContoCliente", "Subtitle");
            DettaglioEstrattoContoClientiTab = BloccoSuperBottoni.Tab(DettaglioEstrattoContoClientiTab_Clicked, null, "lbDettaglioEstrattoContoCliente", "DettaglioSubtitle");
            DettaglioEstrattoContoClientiTab.SetBinding(IsVisibleProperty, "isDettaglioIsVisibile");
            return BloccoSuperBottoni.Riga(EstrattoContoClientiTab, DettaglioEstrattoContoClientiTab);
        }
    }
}
