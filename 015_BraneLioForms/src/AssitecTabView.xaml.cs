/*
 * Hosts a two-tab screen for calls and their interventions: a calls list and an interventions list
 * share one panel container, and a row of two tab buttons switches between them. Picking a call
 * goes through ItemSelezionatoLista, which resets the chosen intervention, relabels both tabs and
 * marks interventions as still to load; opening the interventions tab then loads them for that
 * call once. Picking an intervention goes through the same method and shows the links button while
 * hiding the settings button. Top bar buttons and the fog toggle a settings panel and a links
 * panel, tracked by two closed flags, and a settings search reloads the calls list with filters.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraneLio.Forms;

using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssitecTabView : BaseLayout, IIdentity
    {
        /// <summary>
        /// Fixed identifier returned for IIdentity, the same for every instance.
        /// </summary>
        public string MyMBId { get => "AssitecTabView"; }
        /// <summary>
        /// Passed to both list views at construction; changing it later does not reach them.
        /// </summary>
        public Guid ConversationId;
        private AssitecTabModel model { get; set; }
        /// <summary>
        /// Replaced by every call to CreaBloccoSuperBottoni, so styles set on these buttons are
        /// lost when the row is rebuilt.
        /// </summary>
        public SuperButton chiamateTab, interventiTab;

        private ContentPopup popUpCaricamento; 
     
        public ChiamataAssiTecModel chiamataSelezionata;
        public InterventoAssiTecCellModel interventoSelezionato;        
        /// <summary>
        /// True while the selected call's interventions are not yet loaded into interventiView; set
        /// on each new call selection and cleared by interventiTab_Clicked after loading.
        /// </summary>
        public Boolean IsSelezionatoNuovaChiamata = true;

        /// <summary>
        /// Both flags start as true in OnParentSet; the panel handlers read and update these flags
        /// after awaiting each close or show.
        /// </summary>
        private bool isRightPanelClosed;
        private bool isLeftPanelClosed;

        public ListaChiamateAssiTecView chiamateView;
        public ListaInterventiAssiTecView interventiView;

        /// <summary>
        /// Last filter values read from the settings panel, kept between searches and passed to the
        /// calls list load.
        /// </summary>
        private DateTime inizio;        
        private DateTime fine;        
        private String codiceInternoClienteSelezionato;              
        private string statoChiamata;        
        private string matricolaMacchina;        
        private string idMacchina;        

        public AssitecTabView(Guid conversationId)
        {
            InitializeComponent();

            // The model gets this view so it can be bound here and shared with functions through
            // HaveFunction.
            model = new AssitecTabModel(this);
            BindingContext = model;

            ConversationId = conversationId;

            // Builds the tab buttons before the list views exist; their bindings resolve against
            // the model set just above.
            ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

            // Creazione Contenuto
            chiamateView = new ListaChiamateAssiTecView(ConversationId);
            // Selection events carry the chosen item as sender, not in the event args.
            chiamateView.chiamataSelezionataEvent += (sender, e) =>
            {
                ChiamataAssiTecModel chiamataSelezionataModel = sender as ChiamataAssiTecModel;

                // Tapping the call that is already selected leaves both tabs and
                // IsSelezionatoNuovaChiamata as they are, so interventions still to load for it
                // load when its tab opens.
                if (chiamataSelezionata != null && chiamataSelezionata.IdChiamata == chiamataSelezionataModel.IdChiamata)
                {
                    return;
                }
                else if (chiamataSelezionata == null)
                {                    
                    IsSelezionatoNuovaChiamata = true;
                }                
                else
                {                    
                    IsSelezionatoNuovaChiamata = true;
                }

                // A different call, or the first one, is stored and handed to
                // ItemSelezionatoLista, which also clears the selected intervention.
                chiamataSelezionata = chiamataSelezionataModel;
                ItemSelezionatoLista(chiamataSelezionata, null);
            };


            interventiView = new ListaInterventiAssiTecView(ConversationId);
            // Intervention picks are forwarded without a same-item check, so tapping one again
            // reapplies its tab labels.
            interventiView.interventoSelezionatoEvent += (sender, e) =>
            {
                interventoSelezionato = sender as InterventoAssiTecCellModel;
                ItemSelezionatoLista(interventoSelezionato, null);
            };

            // Both lists live in one container; the tab handlers choose which one shows through
            // Open and LastOpen.
            AssitecPanels.Add(interventiView);
            AssitecPanels.Add(chiamateView);

            // When the calls list is not already open and no call is selected, this takes the
            // empty branch: calls tab in alert, interventions tab hidden through
            // IsInterventiTabVisibile, calls list opened.
            chiamateTab_Clicked(null, null);

            // Ricezione messaggio di ricarica lista interventi.
            MessagingCenter.Subscribe<string>(this, "ReloadListaInterventi", (msg) => AggiornaListe());
        }

        /// <summary>
        /// Reloads both lists from their own models without changing the selections held here.
        /// </summary>
        public void AggiornaListe()
        {
            interventiView.model.ReloadData();
            chiamateView.model.ReloadData();
        }

        #region Function

        /// <summary>
        /// Gives the function access to this screen's model; skipped when either is null.
        /// </summary>
        public override void HaveFunction(Function f)
        {
            base.HaveFunction(f);

            if (f != null && model != null)
                f.ModelReference = model;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            //Titolo TopBar
            this.TopPanel.LabelTitle.Text = Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario.ToString();
            this.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
            this.TopPanel.isVisibleRightButton = false;

            // Collegamento bottone topBar.
            TopPanel.rightPressed += OpenCollegamentiPanel;

            this.TopPanel.isVisibleLeftButton = true;
            this.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
            this.TopPanel.leftPressed += OpenLateralPanel;

            // Fog clicks close whichever side panels are open.
            this.WidthPanel = 600;
            this.ShowFog = true;
            FogClicked += ChiudiContentLaterali;

            // Both side panels start marked closed; the panel handlers rely on these flags rather
            // than querying the panels.
            this.LateralPanelForeverUP = true;
            isLeftPanelClosed = true;

            this.RightPanelForeverUP = true;
            isRightPanelClosed = true;

            // BottomPanel
            BottomPanel.isChiudiFunzioneVisibile = true;
            BottomPanel.icClose.isOn = true;
            BottomPanel.icClose.IsVisible = true;
            BottomPanel.LoadData("BottomPanelCruscotto");
        }

        /// <summary>
        /// Keeps one side panel at a time: the settings panel closes first if open, then the links
        /// state toggles. The arrow in the label key shows state, "Collegamenti&gt;" while open and
        /// "&lt;Collegamenti" while closed.
        /// </summary>
        private async void OpenCollegamentiPanel(object sender, EventArgs e)
        {
            if (!isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                await CloseLateralPanel();
                isLeftPanelClosed = true;
            }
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
        /// Closes the right panel, then the left one, each only if its flag says open, awaiting
        /// each close before marking it closed.
        /// </summary>
        private async void ChiudiContentLaterali(object sender, EventArgs e)
        {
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
        }

        /// <summary>
        /// Mirror of OpenCollegamentiPanel for the settings panel: links close first, then settings
        /// toggle, with "&lt;Impostazioni" while open and "Impostazioni&gt;" while closed.
        /// </summary>
        private async void OpenLateralPanel(object sender, EventArgs e)
        {
            if (!isRightPanelClosed)
            {
                await CloseRightPanel();
                isRightPanelClosed = true;
            }

            if (isLeftPanelClosed)
            {
                TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "<Impostazioni");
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
        #endregion

        #region Contentuali
        // Attivazione pannello 
        public void interventiTab_Clicked(object sender, EventArgs e)
        {            
            // Loads interventions once per new call. Example: pick call A (flag true), open this
            // tab (load, flag false), go back and reopen (no reload), pick call B (flag true, next
            // open loads B).
            if (IsSelezionatoNuovaChiamata)
            {
                interventiView.model.LoadData(chiamataSelezionata.chiamata);
                IsSelezionatoNuovaChiamata = false;
            }

            // Nothing happens when the interventions list is already open.
            if (AssitecPanels.LastOpen != interventiView)
            {
                if (interventoSelezionato != null)
                {
                    // Reapplies the chosen intervention's labels and styles before switching; blue
                    // 00A9E4 marks the active tab, white FFFFFF the other.
                    ItemSelezionatoLista(interventoSelezionato, null);

                    chiamateTab.FillColor = Color.FromHex("FFFFFF");
                    interventiTab.FillColor = Color.FromHex("00A9E4");

                    AssitecPanels.Open(interventiView);
                }
                else
                {


                    // With no intervention chosen, the tab row is rebuilt before styling, since
                    // rebuilding replaces both buttons and would drop styles set earlier.
                    model.IsInterventiTabVisibile = true;
                    ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                    chiamateTab.FillColor = Color.FromHex("FFFFFF");
                    interventiTab.FillColor = Color.FromHex("00A9E4");

                    model.InterventoTab_TitleText = String.Empty;
                    model.InterventoTab_SubTitleText = TranslateHelper.GetLabel(this, "SelezionareUnIntervento");

                    model.lbIntervento = TranslateHelper.GetLabel(this, "Interventi");
                    interventiTab.style3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    interventiTab.isAlert = true;
                    interventiTab.FillColorAlert = Color.FromHex("FFFFFF");

                    AssitecPanels.Open(interventiView);
                }
            }
        }

        // Attivazione pannello
        public void chiamateTab_Clicked(object sender, EventArgs e)
        {
            // Same pattern as the interventions tab: no action if the calls list is already open;
            // with a call selected only the colors switch.
            if (AssitecPanels.LastOpen != chiamateView)
            {
                if (chiamataSelezionata != null)
                {
                    chiamateTab.FillColor = Color.FromHex("00A9E4");
                    interventiTab.FillColor = Color.FromHex("FFFFFF");

                    AssitecPanels.Open(chiamateView);
                }
                else
                {
                    // Hides the interventions tab through its binding, then rebuilds the row and
                    // puts the calls tab in alert with a prompt to pick a call.
                    model.IsInterventiTabVisibile = false;
                    ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                    interventiTab.FillColor = Color.FromHex("FFFFFF");
                    interventiTab.isAlert = false;

                    model.ChiamataTab_TitleText = String.Empty;
                    model.ChiamataTab_SubTitleText = TranslateHelper.GetLabel(this, "SelezionareUnaChiamata");
                    model.lbChiamata = TranslateHelper.GetLabel(this, "Chiamate");

                    chiamateTab.style3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    chiamateTab.isAlert = true;
                    chiamateTab.FillColorAlert = Color.FromHex("00A9E4");

                    AssitecPanels.Open(chiamateView);
                }
            }
        }

        // Cambio contesto di visualizzazione bottoni
        private void ItemSelezionatoLista(object sender, EventArgs e)
        {
            // Dispatches on the runtime type of sender; any other type changes nothing.
            if (sender is ChiamataAssiTecModel)
            {
                chiamataSelezionata = sender as ChiamataAssiTecModel;
                // A new call drops the earlier intervention, so interventiTab_Clicked takes its
                // prompt branch until one is picked.
                interventoSelezionato = null;
                model.IsChiamateTabVisibile = true;
                model.IsInterventiTabVisibile = true;
                // The rebuild comes before the style changes below so they land on the new
                // buttons.
                ContentSuperBottoni.Content = CreaBloccoSuperBottoni();

                model.lbChiamata = TranslateHelper.GetLabel(this, "Chiamata");
                model.ChiamataTab_TitleText = chiamataSelezionata.IdChiamata;
                model.ChiamataTab_SubTitleText = chiamataSelezionata.Cliente;
                chiamateTab.style2 = StyleHelper.GetStileFromCodice("labelStatistica10NB");
                chiamateTab.style3 = StyleHelper.GetStileFromCodice("labelStatistica10NB");
                model.InterventoTab_TitleText = String.Empty;
                model.InterventoTab_SubTitleText = String.Empty;
                chiamateTab.isAlert = false;
                chiamateTab.FillColor = Color.FromHex("00A9E4");

                // The interventions tab shows an alert with a load prompt and grey C0C0C0 fill
                // until it is opened.
                model.lbIntervento = TranslateHelper.GetLabel(this, "CaricaInterventi");
                interventiTab.style1 = StyleHelper.GetStileFromCodice("labelGenericaRossa");
                interventiTab.isAlert = true;
                interventiTab.FillColorAlert = Color.FromHex("C0C0C0");
                TopPanel.isAlertTextRightButton = false;
                // Settings button shows while a call is the latest pick and is hidden below once
                // an intervention is.
                TopPanel.isVisibleLeftButton = true;
            }
            else if (sender is InterventoAssiTecCellModel)
            {
                interventoSelezionato = sender as InterventoAssiTecCellModel;

                model.InterventoTab_TitleText = interventoSelezionato.IdIntervento;
                model.InterventoTab_SubTitleText = interventoSelezionato.Categoria;

                // The links button becomes visible only once an intervention is chosen.
                TopPanel.isVisibleRightButton = true;
                model.IsChiamateTabVisibile = true;
                model.IsInterventiTabVisibile = true;

                model.lbIntervento = TranslateHelper.GetLabel(this, "Intervento");
                model.InterventoTab_TitleText = interventoSelezionato.IdIntervento;
                model.InterventoTab_SubTitleText = interventoSelezionato.Categoria;
                interventiTab.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
                interventiTab.style2 = StyleHelper.GetStileFromCodice("labelStatistica10NB");
                interventiTab.style3 = StyleHelper.GetStileFromCodice("labelStatistica10NB");
                interventiTab.isAlert = false;
                interventiTab.FillColor = Color.FromHex("00A9E4");
                TopPanel.isAlertTextRightButton = false;
                TopPanel.isVisibleLeftButton = false;
            }
        }
        #endregion

        #region Impostazioni
        /// <summary>
        /// Expects the settings panel as sender and copies its date range, customer, machine and
        /// status filters into the fields.
        /// </summary>
        private async void RicercaChiamateDaImpostazioni(object sender, EventArgs e)
        {
            PannelloImpostazioniAssiTecView impostazioniView;

            impostazioniView = sender as PannelloImpostazioniAssiTecView;

            inizio = impostazioniView.model.DaDataSelected;
            fine = impostazioniView.model.ADataSelected;            

            // With no customer selected, null goes to the load as the customer code.
            if (impostazioniView.model.ClienteSel == null)
            {
                codiceInternoClienteSelezionato = null;
            }
            else
            {
                codiceInternoClienteSelezionato = impostazioniView.model.ClienteSel.CodiceInterno;
            }
            
            matricolaMacchina = impostazioniView.model.MatricolaMacchina;
            idMacchina = impostazioniView.model.IdMacchina;
            matricolaMacchina = impostazioniView.model.MatricolaMacchina;
            statoChiamata = impostazioniView.model.CodiceFiltroSelezionato;

            // The loading popup wraps the calls reload; the 200 ms delay yields to the UI before
            // the load call, which is not awaited, runs.
            PopUpManager.OpenPopUpCaricamento("");

            await Task.Delay(200);

            chiamateView.model.LoadDataDaImpostazioni(inizio, fine, codiceInternoClienteSelezionato, idMacchina, matricolaMacchina, statoChiamata, null, null);

            PopUpManager.ClosePopUpCaricamento();

            // Closes any open side panels after the search.
            ChiudiContentLaterali(null, null);
            
        }
        #endregion

    
        /// <summary>
        /// Creates fresh tab buttons on each call and reassigns both fields; only the interventions
        /// tab binds its visibility, to IsInterventiTabVisibile.
        /// </summary>
        View CreaBloccoSuperBottoni()
        {
            chiamateTab = BloccoSuperBottoni.Tab(chiamateTab_Clicked, null, "ChiamataTab_TitleText", "ChiamataTab_SubTitleText", "lbChiamata");
            interventiTab = BloccoSuperBottoni.Tab(interventiTab_Clicked, null, "InterventoTab_TitleText", "InterventoTab_SubTitleText", "lbIntervento");
            interventiTab.SetBinding(VisualElement.IsVisibleProperty, "IsInterventiTabVisibile");
            return BloccoSuperBottoni.Riga(chiamateTab, interventiTab);
        }
    }
}
