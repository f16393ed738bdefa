/*
 * Hosts an order function's view and a panel that shows a new-customer sheet for the current
 * order. The order view model is captured from the first matching binding context, and a message
 * keyed by its function id then builds the sheet and makes the panel visible. Each time the view
 * is attached to a parent it may send a message asking this function's article search filter to
 * take focus. On its first attach, if the binding context is an article-list model and the
 * parameter allows it, the view asks for the document reason to use instead. Confirming the sheet
 * can save the order header, and it then closes the document's first level.
 */
using System;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.NuovoCliente.NuovoClienteTest;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionOrdineView : ContentView
    {
        /// <summary>
        /// Assigned once, from the first binding context that is a GestioneOrdineMvvmViewModel; the
        /// command lambdas and message handlers all read it.
        /// </summary>
        private GestioneOrdineMvvmViewModel _functionModel;
        private FunctionNuovoClienteViewModel _nuovoClienteModel;
        private NuovoClienteContentView1 _nuovoClienteView;
        /// <summary>
        /// On the first attach the focus request can come only from the else branch below; later
        /// attaches use the first check.
        /// </summary>
        private bool _isFirstTime = true;

        public FunctionOrdineView()
        {
            InitializeComponent();

            _nuovoClienteModel = new FunctionNuovoClienteViewModel()
            {
                CloseContentCommand = new Command(() =>
                {
                    _functionModel.IsVisibleContentXSchedaCliente = false;
                    // The toggle is recomputed from the order header, so it matches the stored
                    // state after the panel closes.
                    _functionModel.IsNuovoClienteToggled = GestioneDocumento.IsToggledNuovoCliente(Ambiente.ambienteCorrente, _functionModel.TestataOrdine);
                }),
                PDFCommand = new Command(async () =>
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    // The await yields to the UI so the loading popup can show before PDF
                    // generation runs on this thread.
                    await Task.Delay(200);
                    // Reads the sheet built by OpenSchedaNuovoCliente.
                    var pathAbsolute = Ambiente.ambienteCorrente.Platform.GeneraPDF().PdfSchedaNuovoCliente(_nuovoClienteView.l, null);
                    // The returned name gets the base directory in front and ".pdf" added, e.g.
                    // "scheda" becomes baseDirectory/scheda.pdf.
                    pathAbsolute = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pathAbsolute + ".pdf");
                    _functionModel.AperturaPdfDocumento(pathAbsolute, false);
                    PopUpManager.ClosePopUpCaricamento();
                }),
            };

            FunctionNuovoCliente.BindingContext = _nuovoClienteModel;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent != null)
            {
                // Focus is requested only for an idle search: blank criteria, default tab, and
                // neither advanced nor last-orders mode.
                if (!_isFirstTime && _functionModel != null && string.IsNullOrWhiteSpace(_functionModel.RicercaModel.SearchCriteria) && _functionModel.RicercaModel.IsDefaultTab && !_functionModel.RicercaModel.IsRicercaAvanzata && !_functionModel.RicercaModel.IsRicercaXUltimiOrdini)
                {
                    // The message name carries the FunctionId, so only this function's filter
                    // reacts.
                    MessagingCenter.Send<string>(string.Empty, $"FocusFiltroRicercaArticolo{_functionModel.FunctionId}");
                }

                if (_isFirstTime)
                {
                    _isFirstTime = false;
                    var bindingContext = BindingContext as AnagraficaArticoliViewModel;

                    if (bindingContext != null && GestioneParametri.IsAbilitataSceltaCausaleLancioRicercaArticolo(Ambiente.ambienteCorrente))
                    {
                        // In this branch no focus message is sent.
                        bindingContext.GetCausaleDocumentoDaUtilizzare(bindingContext.TestataOrdine.ClienteDoc, bindingContext.TestataOrdine.IndirizzoDoc.Codice);
                    }
                    else
                    {
                        if (_functionModel != null && string.IsNullOrWhiteSpace(_functionModel.RicercaModel.SearchCriteria) && _functionModel.RicercaModel.IsDefaultTab && !_functionModel.RicercaModel.IsRicercaAvanzata && !_functionModel.RicercaModel.IsRicercaXUltimiOrdini)
                        {
                            MessagingCenter.Send<string>(string.Empty, $"FocusFiltroRicercaArticolo{_functionModel.FunctionId}");
                        }
                    }
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // This guard limits the subscription to a single one, even if the binding context
            // changes again.
            if (_functionModel == null)
            {
                var model = BindingContext as GestioneOrdineMvvmViewModel;

                if (model != null)
                {
                    _functionModel = model;

                    MessagingCenter.Subscribe<OpenSchedaNuovoCLienteMessage>(this, $"OpenSchedaNuovoCliente_{_functionModel.FunctionId}", OpenSchedaNuovoCliente);
                }
            }
        }

        private async void OpenSchedaNuovoCliente(OpenSchedaNuovoCLienteMessage message)
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(200);
            // Each message builds a new sheet view, and fresh handlers are attached to it.
            _nuovoClienteView = new NuovoClienteContentView1(_functionModel.TestataOrdine, message.CampiNuovoCliente, message.IdElaborazioneNuovoCliente);
            _nuovoClienteView.eventoConferma += eventoConferma;
            _nuovoClienteView.eventoChiudi += (sender, e) => _functionModel.IsVisibleContentXSchedaCliente = false;
            FunctionNuovoCliente.SetContent(_nuovoClienteView);
            _functionModel.IsVisibleContentXSchedaCliente = true;
            PopUpManager.ClosePopUpCaricamento();
        }

        private void eventoConferma(object sender, EventArgs e)
        {
            _functionModel.IsVisibleContentXSchedaCliente = false;

            // Users without an agent record skip the header save; the others (agents, area
            // managers) get the current user's agent code stamped on the order before it is saved.
            if (Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente != TipoUtente.Cliente && Ambiente.ambienteCorrente.UtenteCorrente.Agente != null)
            {
                _functionModel.TestataOrdine.CodiceInternoAgente = Ambiente.ambienteCorrente.UtenteCorrente.Agente.CodiceInterno;

                // The id returned through ref is not read afterwards.
                int idLiquidazioneGenerata = 0;

                GestioneDocumento.InsertOrUpdateTestataOrdine(Ambiente.ambienteCorrente, _functionModel.TestataOrdine, ref idLiquidazioneGenerata);
            }

            // This runs whether or not the header was saved.
            _functionModel.IsNuovoClienteToggled = GestioneDocumento.IsToggledNuovoCliente(Ambiente.ambienteCorrente, _functionModel.TestataOrdine);
            _functionModel.ChiusuraDocumento_PrimoLivello();
        }
    }
}
