/*
 * Builds a page titled "CONFIGURATORE MESCOLE" with a horizontally scrolling grid of tab views in
 * the main area and a right-side panel of client link buttons. InitView loads the XAML, fills
 * MainContent from CreaStratiView and then calls SetCollegamentiPanel. CreaStratiView adds one
 * grid column per entry of listaStatriView, which CreaListaStarti recreates empty, so as shown the
 * grid has no columns or children. The right panel opens and closes from the top-bar button or the
 * fog, with the shared apertoCollegamento flag tracking whether it is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguratoreMescoleView : BaseLayout, IIdentity
    {
        #region IIdentity
        /// <summary>
        /// Fixed identity string for the IIdentity interface; it is the same for every instance.
        /// </summary>
        public string MyMBId { get { return "ConfiguratoreMescoleView"; } }
        #endregion


        /// <summary>
        /// Only read in Dispose; nothing shown assigns it.
        /// </summary>
        public ConfiguratoreMescoleTabView goTabView;
        public ConfiguratoreMescoleModel model;
        PulsantiCollegamenti collegamentiCliente;
        ClienteRidotto clienteSelezionato;
        /// <summary>
        /// One tab view per grid column; CreaListaStarti replaces it with a new empty list each
        /// time CreaStratiView runs.
        /// </summary>
        List<ConfiguratoreMescoleTabView> listaStatriView;

        public ConfiguratoreMescoleView()
        {
            InitView();
        }

        void InitView()
        {
            // Must run first, because MainContent and TopPanel, used below, are set up by the
            // XAML.
            InitializeComponent();

            //aggiunta layout a stratigrafie
            MainContent.Content = CreaStratiView();

            //forma iniziale view
            LateralPanelForeverUP = false;
            RightPanelForeverUP = false;
            HideRightPanel = true;


            // These final true values overwrite the false assignments above, so only
            // HideRightPanel from that block remains, until SetCollegamentiPanel sets it back to
            // false.
            LateralPanelForeverUP = true;
            RightPanelForeverUP = true;

            //titolo
            TopPanel.LabelTitle.Text = "CONFIGURATORE MESCOLE";

            //inizializzo collegamenti
            SetCollegamentiPanel();
        }

        /// <summary>
        /// crea la skrollview con i vari startigrafie
        /// </summary>
        public ScrollView CreaStratiView()
        {
            // Must run before the list is counted and iterated below.
            CreaListaStarti();

            ScrollView view = new ScrollView() { Orientation = ScrollOrientation.Horizontal };

            Grid grid = new Grid();

            // Every column gets the same star weight (20), so they share the width equally: with 3
            // views, each takes a third.
            int NumeroStrati = listaStatriView.Count();
            for (int i = 0; i < NumeroStrati; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

            // A single row with a star height fills the grid vertically.
            int NumeroRige = 1;
            for (int i = 0; i < NumeroRige; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });

            int x = 0;
            int y = 0;
            foreach (var striView in listaStatriView)
            {
                // Places the view at column x, row y; y stays 0, so views go left to right in the
                // one row.
                grid.Children.Add(striView, x, y);

                x++;
            }

            view.Content = grid;

            return view;
        }

        public void CreaListaStarti()
        {
            listaStatriView = new List<ConfiguratoreMescoleTabView>();
        }

        /// <summary>
        /// Passes the disposing flag on to goTabView, only when it has been set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (goTabView != null)
                goTabView.Dispose(disposing);
        }

        #region Collegamenti

        void SetCollegamentiPanel()
        {
            // Starting closed means the first press of the top-bar button opens the panel.
            apertoCollegamento = false;
            collegamentiCliente = new PulsantiCollegamenti(PulsantiCollegamenti.TipoCollegamenti.Cliente, true, PulsantiCollegamenti.TipoCategoria.RicercaCliente);
            collegamentiCliente.NumeroColonneSelezionato += (s, e) =>
            {
                // The sender carries the selected column count, and it is cast to int to set the
                // right panel width.
                WidthRightPanel = (int)s;
            };
            collegamentiCliente.CreaDocumentoPressed += (s, e) =>
            {
                // Each handler passes the pressed button (null if the sender is not a SuperButton)
                // and clienteSelezionato.CodiceInterno to the matching UtilityCollegamenti call.
                UtilityCollegamenti.ApriCollegamentoCliente_CreaDocumento(s as SuperButton, clienteSelezionato.CodiceInterno);
            };
            collegamentiCliente.VendutoPressed += (s, e) =>
            {
                // Venduto, Margine and DocumentiCliente mark the panel as open, so the next
                // top-bar press takes the close branch of SwitchCollegamentiPanel.
                apertoCollegamento = true;
                UtilityCollegamenti.ApriCollegamentoCliente_Venduto(s as SuperButton, null, clienteSelezionato.CodiceInterno, null, null, null, null, null, null, null, null, null, null, false, -1);
            };
            collegamentiCliente.MarginePressed += (s, e) =>
            {
                apertoCollegamento = true;
                UtilityCollegamenti.ApriCollegamentoCliente_Margine(s as SuperButton, null, clienteSelezionato.CodiceInterno, null, null, null, null, null, null, null, null, null, null, false, -1);
            };
            collegamentiCliente.StatoClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpStatoClienteNuovaGestione(s as SuperButton, clienteSelezionato.CodiceInterno);
            };
            collegamentiCliente.EsposizionePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpEsposizioneNuovaGestione(s as SuperButton, clienteSelezionato.CodiceInterno);
            };
            collegamentiCliente.DocumentiClientePressed += (s, e) =>
            {
                apertoCollegamento = true;
                UtilityCollegamenti.ApriCollegamentoCliente_GestDocumenti(s as SuperButton, null, clienteSelezionato.CodiceInterno, null, null, null, null, null, null, null, null);
            };
            collegamentiCliente.ScadenzarioClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_ScadenzarioNew(s as SuperButton, clienteSelezionato.CodiceInterno);
            };
            collegamentiCliente.ResiduoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_ResiduoNew(s as SuperButton, clienteSelezionato.CodiceInterno, null);
            };
            collegamentiCliente.DestinazioniPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato.CodiceInterno, false, false, true);
            };
            collegamentiCliente.AnagraficaClientiPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato.CodiceInterno, true, false, false);
            };
            collegamentiCliente.ContattiPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato.CodiceInterno, false, true, false);
            };
            collegamentiCliente.EstrattoContoPressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_PopUpEstrattoConto(s as SuperButton, clienteSelezionato.CodiceInterno);
            };
            collegamentiCliente.ScontoPerClientePressed += (s, e) =>
            {
                UtilityCollegamenti.ApriCollegamentoCliente_ScontoPerCliente(s as SuperButton, clienteSelezionato.CodiceInterno);
            };

            // Reassigns only when a different view is currently in the right panel.
            if (RightContent != collegamentiCliente)
                RightContent = collegamentiCliente;

            TopPanel.rightButtonText = "< Collegamenti";
            TopPanel.isVisibleRightButton = true;
            RightPanelForeverUP = true;
            // Adds a new subscription each time this method runs; InitView calls it once.
            TopPanel.rightPressed += SwitchCollegamentiPanel;
            ShowFog = true;
            HideRightPanel = false;
            // Clicking the fog closes the panel and clears the flag, so the next top-bar press
            // opens it again.
            FogClicked += (object sender, EventArgs e) =>
            {
                apertoCollegamento = false;
                CloseCollegamentiPanel();
            };
        }

        void DataBindPulsanteCollegamenti(Login.BraneLio.Entity.Cliente c)
        {
        }




        bool apertoCollegamento;
        /// <summary>
        /// Chooses open or close from the current flag, then flips the flag; it awaits nothing.
        /// </summary>
        async void SwitchCollegamentiPanel(object sender, EventArgs e)
        {
            if (!apertoCollegamento)
                OpenCollegamentiPanel();
            else
                CloseCollegamentiPanel();

            apertoCollegamento = !apertoCollegamento;
        }
        void OpenCollegamentiPanel()
        {
            // The arrow points the way the panel will move on the next press: "Collegamenti >"
            // while open, "< Collegamenti" while closed.
            TopPanel.rightButtonText = "Collegamenti >";
            ShowRightPanel();
        }
        void CloseCollegamentiPanel()
        {
            TopPanel.rightButtonText = "< Collegamenti";
            CloseRightPanel();
        }
        #endregion
    }
}
