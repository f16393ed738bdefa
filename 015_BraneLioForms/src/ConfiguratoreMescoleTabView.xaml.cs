/*
 * Shows and edits the components of one layer of a bill of materials. The constructor stores the
 * layer, builds the model and the layer-percentage button, then loads the rows and totals. Add,
 * edit, delete and layer-percentage actions each open a popup. On confirm they write through
 * GestioneArticolo, call LoadData again to rebuild rows and totals from the stored data, and then
 * raise the matching event. The layer's components are cached in componenti by the last LoadData
 * and reused when the layer percentage is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguratoreMescoleTabView : ContentView, IIdentity
    {
        public BaseLayout FirstBaseLayout;
        public ConfiguratoreMescoleModel model;
        public string MyMBId => "ConfiguratoreMescoleTabView";

        /// <summary>
        /// The bill header being edited; its provisional-registry flags choose which data LoadData
        /// and the insert read and write.
        /// </summary>
        DistintaBase distinta;
        /// <summary>
        /// Layer code and its percentage; TapPercentual replaces the pair when the percentage
        /// changes, because KeyValuePair cannot be changed in place.
        /// </summary>
        public KeyValuePair<string, decimal> strato;

        SuperButton percentualeStrato;

        /// <summary>
        /// Filled by LoadData and passed to GestioneArticolo.UpdatePercentualeStrato, so it holds
        /// the components as they were at the last reload.
        /// </summary>
        List<LegameFiglioPadreInDistintaBase> componenti;

        public event EventHandler componenteSelezionato;
        public event EventHandler componenteEliminato;
        public event EventHandler componenteModificato;
        public event EventHandler componenteAggiunto;
        public event EventHandler percentualeStratoModificata;
        public event EventHandler Apricollegamenti;

        /// <summary>
        /// The order of steps matters: the model exists before it becomes the BindingContext, and
        /// percentualeStrato is created before SetColorePercentualeStratoeMescola dereferences it.
        /// LoadData runs before the colour is chosen because it sets the material total that the
        /// colour depends on.
        /// </summary>
        public ConfiguratoreMescoleTabView(BaseLayout firstBaseLayout, DistintaBase distinta, KeyValuePair<string, decimal> strato)
        {
            InitializeComponent();
            FirstBaseLayout = firstBaseLayout;
            this.distinta = distinta;
            this.strato = strato;
            model = new ConfiguratoreMescoleModel(this);
            BindingContext = model;
            percentualeStrato = BloccoSuperBottoni.Tab(TapPercentualColor, null, "percentualeMaterialiTxt");
            bottonePerc.Content = percentualeStrato;
            LoadData();
            SetAggiungiVisibile();
            SetColorePercentualeStratoeMescola();
        }

        public virtual void Dispose(bool disposing)
        {
        }

        #region Eventi

        void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped row becomes the selection that ModificaRiga and EliminaRiga act on.
            model.ComponenteSelezionato = e.Item as CellElencoMescoleModel;
            // prendo il componente in alla riga toccata
            if (model.ComponenteSelezionato.componente.IsDistintaDaAnagraficaProvvisori == true)
            {
                // The flag is set true when the tapped component comes from the provisional
                // registry and false when it does not.
                model.isComponenteSelezionato = true;
            }
            if (model.ComponenteSelezionato.componente.IsDistintaDaAnagraficaProvvisori == false)
            {
                model.isComponenteSelezionato = false;
            }

            // Listeners are notified after the selection and flag are updated.
            if (componenteSelezionato != null)
                componenteSelezionato(this, null);
        }

        async void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        #endregion

        public void SetAggiungiVisibile()
        {
            // Adding is offered only when the bill itself comes from the provisional registry.
            model.isAggiungiVisibile = distinta.IsDaAnagraficaProvvisori;
        }


        public void LoadData()
        {
            model.Titolo = "Strato : " + strato.Key;
            model.PercentualeStarto = strato.Value.ToString();


            model.CellType = typeof(ElencoMescoleViewCell);

            // Reads the layer's components from the current environment, keyed by parent article,
            // bill number and layer code.
            componenti = GestioneArticolo.GetListaComponentiFromStrato(Ambiente.ambienteCorrente,
                distinta.CodiceInternoArticoloPadre, distinta.Ndiba,
                strato.Key,distinta.IsArticoloDaAnagraficaProvvisori,distinta.IsDaAnagraficaProvvisori);

            // The accumulators start at zero and GetTotaliStrato fills them through ref
            // parameters.
            decimal percentualeMateriali = 0;
            decimal costoMateriali = 0;
            int numeroMateriali = 0;

            decimal CostoStrato = 0;
            decimal pesoSpecifico = 0;

            GestioneArticolo.GetTotaliStrato(componenti, ref percentualeMateriali, ref costoMateriali, ref numeroMateriali,
                ref pesoSpecifico, ref CostoStrato);

            // invoco BLL GetTotaliStrato

            model.percentualeMaterialiTxt = percentualeMateriali;
            model.numeroMateriali = numeroMateriali.ToString();
            // N3 with the current culture gives three decimals, e.g. 1234.5 shows as "1,234.500"
            // under en-US.
            model.costoMateriali = costoMateriali.ToString("N3", CultureInfo.CurrentCulture);
            model.costoStrato = CostoStrato.ToString("N3", CultureInfo.CurrentCulture);
            #region Componenti
            model.ListViewItems = new List<CellElencoMescoleModel>();
            model.ListViewItems.Clear();
            // Builds one row per component. The percentage is shown with N2, e.g. 12.5 becomes
            // "12.50", and ModificaRiga later parses this text back.
            for (int i = 0; i < componenti.Count; i++)
            {
                CellElencoMescoleModel elenco = new CellElencoMescoleModel();
                elenco.componente = componenti[i];
                elenco.materiale = componenti[i].CodiceArticoloFiglio;
                elenco.percentuale = componenti[i].NNotaLegame2.ToString("N2");
                elenco.PesoSpecifico = componenti[i].PesoSpecifico.ToString("N2");
                elenco.prezzo = componenti[i].CostoUnitario.ToString("N3", CultureInfo.CurrentCulture);
                elenco.SetStileCOstoUnitario();
                model.ListViewItems.Add(elenco);
            }

            // The filtered list starts out as the full row list.
            model.ListViewItemsFilter = model.ListViewItems;

            #endregion

        }


        async void Aggiungi(object sender, EventArgs e)
        {
            // Clears any selection before the search popup opens.
            model.DeselezionaTutti();

            PopUpRicercaArticoli_LordeVio_View ricerca = new PopUpRicercaArticoli_LordeVio_View();
            var pop = FirstBaseLayout.OpenPopup(ricerca, 650, 600);



            // The search popup passes the chosen article code as the sender. The new component is
            // inserted into this layer with the layer's current percentage.
            ricerca.eventoOk += (sender1, e1) =>
            {
                string articoloRicerca = sender1 as string;


                DateTime inizioDate = new DateTime(1999, 1, 1);
                DateTime fineData = new DateTime(2999, 1, 1);

                GestioneArticolo.InsertComponenteInDistintaBase(Ambiente.ambienteCorrente, distinta.CodiceInternoArticoloPadre, distinta.IsArticoloDaAnagraficaProvvisori, distinta.Ndiba, strato.Key, strato.Value, articoloRicerca, 0, inizioDate, fineData);

                pop.Close();
                // The reload happens after the popup closes, so the new row and updated totals
                // appear before componenteAggiunto fires.
                LoadData();

                 if (componenteAggiunto != null)
                     componenteAggiunto(this, null);
            };
            // Cancelling only closes the popup and inserts nothing.
            ricerca.eventoChiudi += (sender1, e1) =>
            {
                pop.Close();
            };
        }

        async void Modifica(object sender, EventArgs e)
        {
            ModificaRiga();
        }


        async void Elimina(object sender, EventArgs e)
        {
            EliminaRiga();
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it asks for confirmation, and deletion
        /// happens only in ConfirmCommand.
        /// </summary>
        public void EliminaRiga()
        {
            if (model.ComponenteSelezionato == null)
                return;

            var Alert = new AlertPopUpViewModel("Attenzione",
                "Il Componente " + model.ComponenteSelezionato.materiale + "\n verrà eliminato dallo strato " +
                strato.Key, "Annulla", "Ok", 250, 400);
            PopUpManager.OpenPopUp(Alert);
            Alert.CloseCommand = new Command(PopUpManager.ClosePopUp);
            Alert.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // The selected component is removed, then the rows and totals are rebuilt before
                // componenteEliminato fires.
                model.EliminaComponenteSelezionato();
                LoadData();
                if (componenteEliminato != null)
                    componenteEliminato(this, null);
            });
        }

        public void ModificaRiga()
        {
            if (model.ComponenteSelezionato == null)
                return;


            decimal numero;
            // The keypad opens only when the shown percentage text parses as a decimal in the
            // current culture. If it does not parse, nothing happens.
            if (decimal.TryParse(model.ComponenteSelezionato.percentuale, out numero))
            {
                var tastierinoPopUp = new TastierinoPopUpViewModel(numero, true, 400, 400);
                PopUpManager.OpenPopUp(tastierinoPopUp);

                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    decimal perc = tastierinoPopUp.NumberResult;

                    // The row text is updated, and the new value is then saved through the model
                    // before the full reload.
                    model.ComponenteSelezionato.percentuale = perc.ToString();
                    model.ModificaComponenteSelezionato(perc);
                    LoadData();
                    if (componenteModificato != null)
                        componenteModificato(this, null);
                });
            }
        }

        async void TapPercentual(object sender, EventArgs e)
        {
            var tastierinoPopUp = new TastierinoPopUpViewModel(strato.Value, true, 400, 400);
            PopUpManager.OpenPopUp(tastierinoPopUp);

            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                decimal perc = tastierinoPopUp.NumberResult;
                // strato is replaced before UpdatePercentualeStrato runs, because that method
                // builds the shown text from strato.Value and not from its argument.
                strato = new KeyValuePair<string, decimal>(strato.Key, perc);
                UpdatePercentualeStrato(perc);
                if (percentualeStratoModificata != null)
                    percentualeStratoModificata(this, null);
            });
        }

        /// <summary>
        /// Writes the new layer percentage for the components cached in componenti. Callers must
        /// update strato first or the shown value will be the old one.
        /// </summary>
        public void UpdatePercentualeStrato(decimal PercentualeStrato)
        {
            model.PercentualeStarto = strato.Value.ToString();
            GestioneArticolo.UpdatePercentualeStrato(Ambiente.ambienteCorrente
                , PercentualeStrato, componenti);
        }

        async void TapPercentualColor(object sender, EventArgs e)
        {
        }

        #region Public methods

        public void EliminaRiga(object s, EventArgs e)
        {

        }


        #endregion


        /// <summary>
        /// Green is used only when the material total is exactly 100; for example, 99.5 or 100.5
        /// turns the button red with alert text in black.
        /// </summary>
        public void SetColorePercentualeStratoeMescola()
        {
            if (model.percentualeMaterialiTxt == 100)
            {
                model.ColorePercentualeStrato = Color.Green;
                percentualeStrato.isAlertText = false;
            }
            else
            {
                model.ColorePercentualeStrato = Color.Red;
                percentualeStrato.isAlertText = true;
                percentualeStrato.TextColorAlert = Color.Black;

            }
        }
    }
}
