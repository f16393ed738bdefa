using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm
{
    /// <summary>
    /// Pannello principale de l'ordine.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdineMainContentView : ContentView
    {

        /// <summary>
        /// Holds the view model whose FunctionId built the topic names, so the same names can be
        /// rebuilt to unsubscribe once the binding context goes away.
        /// </summary>
        GestioneOrdineMvvmViewModel _model;
        #region Content
        /// <summary>
        /// The panels are created on first access through the properties below. Closing a panel
        /// only detaches it from its host, so the same instance and its state are reused the next
        /// time it opens.
        /// </summary>
        SelezioneTipoRicerca.RicercaCatalogo.RicercaCatalogoView _contentRicercaCatalogoView;
        VariantiPanel.VariantiPanelView _variantiPanelView;
        Promozioni.PannelloMultiPromoView _pannelloMultiPromoView;
        AlternativiAccessori.PannelloAlternativiAccessoriView _pannelloAlternativiAccessoriView;
        /// <summary>
        /// Ricerca and Carrello share one type but use separate instances, so each keeps its own
        /// bindings and state.
        /// </summary>
        TagliaColore.GestionePannelloTagliaColoreEPromoView _pannelloTagliaColoreRicerca, _pannelloTagliaColoreCarrello;
        #endregion

        /// <summary>
        /// Pannello principale dell'ordine.
        /// </summary>
        public OrdineMainContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes when a GestioneOrdineMvvmViewModel is bound and unsubscribes when any other
        /// context, including null, replaces it.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // _model still points to the previous view model here. Unsubscribing must use its
            // FunctionId before the field is replaced or cleared, or the topic names would not
            // match the ones subscribed.
            if (_model != null)
            {
                // Unsubscribe<string> has to use the same sender type as Subscribe<string>, or
                // the subscription stays registered.
                MessagingCenter.Unsubscribe<string>(this, $"OpenRicercaCatalogoView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"OpenPanelVariantiView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"OpenPanelPromozioniView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"OpenPanelAlternativiAccessoriView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"OpenPanelTagliaColoreRicercaView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"OpenPanelTagliaColoreCarrelloView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"ClosePanelVariantiView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"ClosePanelPromozioniView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"ClosePanelAlternativiAccessoriView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"ClosePanelTagliaColoreRicercaView_{_model.FunctionId}");
                MessagingCenter.Unsubscribe<string>(this, $"ClosePanelTagliaColoreCarrelloView_{_model.FunctionId}");
            }

            //Imposto le variabili utilizzate nella view
            if (BindingContext is GestioneOrdineMvvmViewModel item)
            {
                this._model = item;

                // The topic carries FunctionId so that each order only receives its own open and
                // close requests. Subscribe<string> means the callback gets the sender, which must
                // be a string, and the sender must use the same topic text for the message to
                // arrive.
                MessagingCenter.Subscribe<string>(this, $"OpenRicercaCatalogoView_{_model.FunctionId}", OpenRicercaCatalogoView);
                MessagingCenter.Subscribe<string>(this, $"OpenPanelVariantiView_{_model.FunctionId}", OpenPanelVariantiView);
                MessagingCenter.Subscribe<string>(this, $"OpenPanelPromozioniView_{_model.FunctionId}", OpenPanelPromozioniView);
                MessagingCenter.Subscribe<string>(this, $"OpenPanelAlternativiAccessoriView_{_model.FunctionId}", OpenPanelAlternativiAccessoriView);
                MessagingCenter.Subscribe<string>(this, $"OpenPanelTagliaColoreRicercaView_{_model.FunctionId}", OpenPanelTagliaColoreRicercaView);
                MessagingCenter.Subscribe<string>(this, $"OpenPanelTagliaColoreCarrelloView_{_model.FunctionId}", OpenPanelTagliaColoreCarrelloView);
                MessagingCenter.Subscribe<string>(this, $"ClosePanelVariantiView_{_model.FunctionId}", ClosePanelVariantiView);
                MessagingCenter.Subscribe<string>(this, $"ClosePanelPromozioniView_{_model.FunctionId}", ClosePanelPromozioniView);
                MessagingCenter.Subscribe<string>(this, $"ClosePanelAlternativiAccessoriView_{_model.FunctionId}", ClosePanelAlternativiAccessoriView);
                MessagingCenter.Subscribe<string>(this, $"ClosePanelTagliaColoreRicercaView_{_model.FunctionId}", ClosePanelTagliaColoreRicercaView);
                MessagingCenter.Subscribe<string>(this, $"ClosePanelTagliaColoreCarrelloView_{_model.FunctionId}", ClosePanelTagliaColoreCarrelloView);
            }
            else
            {
                // Cleared only after unsubscribing, because the topic names above depend on it.
                this._model = null;
            }
        }

        #region Properties

        /// <summary>
        /// Gets the ricerca catalogo view.
        /// </summary>
        /// <value>The ricerca catalogo view.</value>
        public SelezioneTipoRicerca.RicercaCatalogo.RicercaCatalogoView ContentRicercaCatalogoView
        {
            get
            {
                if (_contentRicercaCatalogoView == null)
                {
                    _contentRicercaCatalogoView = new SelezioneTipoRicerca.RicercaCatalogo.RicercaCatalogoView();
                }
                return _contentRicercaCatalogoView;
            }
        }

        /// <summary>
        /// Gets the variants panel view.
        /// </summary>
        /// <value>The variants panel view.</value>
        public VariantiPanel.VariantiPanelView VariantiPanelView
        {
            get
            {
                if (_variantiPanelView == null)
                {
                    _variantiPanelView = new VariantiPanel.VariantiPanelView();
                }
                return _variantiPanelView;
            }
        }

        /// <summary>
        /// Gets the pannello multi promo view.
        /// </summary>
        /// <value>The pannello multi promo view.</value>
        public Promozioni.PannelloMultiPromoView PannelloMultiPromoView
        {
            get
            {
                if (_pannelloMultiPromoView == null)
                {
                    _pannelloMultiPromoView = new Promozioni.PannelloMultiPromoView();
                }
                return _pannelloMultiPromoView;
            }
        }

        /// <summary>
        /// Gets the pannello alternativi accessori view.
        /// </summary>
        /// <value>The pannello alternativi accessori view.</value>
        public AlternativiAccessori.PannelloAlternativiAccessoriView PannelloAlternativiAccessoriView
        {
            get
            {
                if (_pannelloAlternativiAccessoriView == null)
                {
                    _pannelloAlternativiAccessoriView = new AlternativiAccessori.PannelloAlternativiAccessoriView();
                }
                return _pannelloAlternativiAccessoriView;
            }
        }

        /// <summary>
        /// Gets the pannello taglia colore ricerca.
        /// </summary>
        /// <value>The pannello taglia colore ricerca.</value>
        public TagliaColore.GestionePannelloTagliaColoreEPromoView PannelloTagliaColoreRicerca
        {
            get
            {
                if (_pannelloTagliaColoreRicerca == null)
                {
                    _pannelloTagliaColoreRicerca = new TagliaColore.GestionePannelloTagliaColoreEPromoView();
                }
                return _pannelloTagliaColoreRicerca;
            }
        }

        /// <summary>
        /// Gets the pannello taglia colore carrello.
        /// </summary>
        /// <value>The pannello taglia colore carrello.</value>
        public TagliaColore.GestionePannelloTagliaColoreEPromoView PannelloTagliaColoreCarrello
        {
            get
            {
                if (_pannelloTagliaColoreCarrello == null)
                {
                    _pannelloTagliaColoreCarrello = new TagliaColore.GestionePannelloTagliaColoreEPromoView();
                }
                return _pannelloTagliaColoreCarrello;
            }
        }
        #endregion

        /// <summary>
        /// Open the pannel with Ricerca catalogo.
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenRicercaCatalogoView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (RicercaCatalogoView.Content == null)
            {
                // The delay only happens when the host is empty: opening a panel that is already
                // shown just rebinds it with no wait.
                await Task.Delay(150);
                RicercaCatalogoView.Content = ContentRicercaCatalogoView;
            }
            // Set on every open message, even when the panel is already attached, so it always
            // shows the view model's current RicercaCatalogoViewModel.
            ContentRicercaCatalogoView.BindingContext = _model?.RicercaCatalogoViewModel;
        }

        /// <summary>
        /// Open the pannel with variants (COLORS AND SIZES).
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenPanelVariantiView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (PanelVariantiView.Content == null)
            {
                await Task.Delay(150);
                PanelVariantiView.Content = VariantiPanelView;
            }
            // Rebound on each open so the panel follows whatever VariantiPanelViewModel the order
            // holds now.
            VariantiPanelView.BindingContext = _model?.VariantiPanelViewModel;
        }

        /// <summary>
        /// Close the pannel to manage variants.
        /// </summary>
        /// <param name="message"> the message. </param>
        private void ClosePanelVariantiView(string message)
        {
            // Only the host's content is cleared. The panel instance is kept, and the next open
            // waits again before reattaching it.
            PanelVariantiView.Content = null;
        }

        /// <summary>
        /// Open the pannel with promo's selection.
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenPanelPromozioniView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (PanelPromozioniView.Content == null)
            {
                await Task.Delay(150);
                PanelPromozioniView.Content = PannelloMultiPromoView;
            }
            // Rebound on each open to the current PromozioniPanelViewModel.
            PannelloMultiPromoView.BindingContext = _model?.PromozioniPanelViewModel;
        }

        /// <summary>
        /// Close the pannel with promo's selection.
        /// </summary>
        /// <param name="message"> the message. </param>
        private void ClosePanelPromozioniView(string message)
        {
            // Detaches the panel but keeps the instance for the next open.
            PanelPromozioniView.Content = null;
        }

        /// <summary>
        /// Open the pannel with alternative accessories of article.
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenPanelAlternativiAccessoriView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (PanelAlternativiAccessoriView.Content == null)
            {
                await Task.Delay(150);
                PanelAlternativiAccessoriView.Content = PannelloAlternativiAccessoriView;
            }
            // Rebound on each open to the current AlternativiAccessoriModel.
            PannelloAlternativiAccessoriView.BindingContext = _model?.AlternativiAccessoriModel;
        }

        /// <summary>
        /// Close the pannel with alternative accessories of article.
        /// </summary>
        /// <param name="message"> the message. </param>
        private void ClosePanelAlternativiAccessoriView(string message)
        {
            // Detaches the panel but keeps the instance for the next open.
            PanelAlternativiAccessoriView.Content = null;
        }

        /// <summary>
        /// Open the pannel to manage size color and promos.
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenPanelTagliaColoreRicercaView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (PanelTagliaColoreRicercaView.Content == null)
            {
                await Task.Delay(150);
                PanelTagliaColoreRicercaView.Content = PannelloTagliaColoreRicerca;
            }
            // Bound to OldPanelTCePromoRicerca, which keeps this instance separate from the
            // Carrello one.
            PannelloTagliaColoreRicerca.BindingContext = _model?.OldPanelTCePromoRicerca;
        }

        /// <summary>
        /// Close the pannel to manage size color and promos.
        /// </summary>
        /// <param name="message"> the message. </param>
        private void ClosePanelTagliaColoreRicercaView(string message)
        {
            // Detaches only the Ricerca panel. The Carrello panel, though of the same type, is
            // left untouched.
            PanelTagliaColoreRicercaView.Content = null;
        }

        /// <summary>
        /// Open the pannel to manage size color and promos.
        /// </summary>
        /// <param name="message"> the message. </param>
        private async void OpenPanelTagliaColoreCarrelloView(string message)
        {
            //Serve qui per far andare in sequenza il cambio di panel della tipologia di ricerca
            //Senza questo non si nota il cambio, come se succedessero insieme le cose
            if (PanelTagliaColoreCarrelloView.Content == null)
            {
                await Task.Delay(150);
                PanelTagliaColoreCarrelloView.Content = PannelloTagliaColoreCarrello;
            }
            // Bound to OldPanelTCePromoCarrello on each open.
            PannelloTagliaColoreCarrello.BindingContext = _model?.OldPanelTCePromoCarrello;
        }

        /// <summary>
        /// Close the pannel to manage size color and promos.
        /// </summary>
        /// <param name="message"> the message. </param>
        private void ClosePanelTagliaColoreCarrelloView(string message)
        {
            // Detaches only the Carrello panel and keeps its instance for reuse.
            PanelTagliaColoreCarrelloView.Content = null;
        }
    }
}
