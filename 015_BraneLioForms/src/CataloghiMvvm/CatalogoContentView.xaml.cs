/*
 * Hosts a catalog view whose variants and promotions panels open and close through MessagingCenter
 * messages instead of direct calls. When a CatalogoContentViewModel becomes the binding context,
 * the view subscribes to four messages whose names end in that model's FunctionId, so only senders
 * using the same id reach this instance. Each open handler puts a reused, lazily created panel
 * into its host and binds it to the matching view model from _model. Each close handler empties
 * the host.
 */
using BraneLio.Forms.CataloghiMvvm.Carrello;
using BraneLio.Forms.CataloghiMvvm.Desiderato;
using BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi;
using BraneLio.Forms.CataloghiMvvm.VisualizzatoreCatalogo;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.VariantiPanel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.CataloghiMvvm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogoContentView : ContentView
    {
        public CatalogoContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Model whose FunctionId built the current subscription names, kept so the same names can
        /// be rebuilt when unsubscribing.
        /// </summary>
        CatalogoContentViewModel _model;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var model = BindingContext as CatalogoContentViewModel;
            if (model != null)
            {
                // Removes the previous model's subscriptions first, so the old id's handlers stop
                // firing and are not left registered beside the new ones.
                if (_model != null)
                {
                    MessagingCenter.Unsubscribe<String>(this, $"OpenPanelVariantiView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"OpenPanelPromozioniView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"ClosePanelVariantiView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"ClosePanelPromozioniView_{_model.FunctionId}");
                }
                _model = model;
                MessagingCenter.Subscribe<String>(this, $"OpenPanelVariantiView_{_model.FunctionId}", OpenPanelVariantiView);
                MessagingCenter.Subscribe<String>(this, $"OpenPanelPromozioniView_{_model.FunctionId}", OpenPanelPromozioniView);
                MessagingCenter.Subscribe<String>(this, $"ClosePanelVariantiView_{_model.FunctionId}", ClosePanelVariantiView);
                MessagingCenter.Subscribe<String>(this, $"ClosePanelPromozioniView_{_model.FunctionId}", ClosePanelPromozioniView);
            }
            else
            {
                // A context that is null or of another type drops all four subscriptions.
                if (_model != null)
                {
                    MessagingCenter.Unsubscribe<String>(this, $"OpenPanelVariantiView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"OpenPanelPromozioniView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"ClosePanelVariantiView_{_model.FunctionId}");
                    MessagingCenter.Unsubscribe<String>(this, $"ClosePanelPromozioniView_{_model.FunctionId}");
                }
                _model = null;
            }
        }

        public VariantiPanelView VariantiPanelView 
        {
            get 
            {
                // Created on first use and then kept, so closing and reopening the panel reuses
                // the same instance.
                if (_variantiPanelView == null)
                {
                    _variantiPanelView = new VariantiPanelView();
                }
                return _variantiPanelView;
            }
        }
        VariantiPanelView _variantiPanelView;


        public PannelloMultiPromoView PannelloMultiPromoView
        {
            get
            {
                if (_pannelloMultiPromoView == null)
                {
                    _pannelloMultiPromoView = new PannelloMultiPromoView();
                }
                return _pannelloMultiPromoView;
            }
        }
        PannelloMultiPromoView _pannelloMultiPromoView;


        async void OpenPanelVariantiView(String message)
        {
            if (PanelVariantiView.Content == null)
            {
                PanelVariantiView.Content = VariantiPanelView;
                // A newly inserted panel waits 150 ms before its binding context is set, while a
                // panel already shown is rebound at once.
                await Task.Delay(150);
            }
            // If the binding context was cleared, _model is null and the panel is bound to null.
            VariantiPanelView.BindingContext = _model?.VariantiPanelViewModel;
        }

        void ClosePanelVariantiView(String message)
        {
            // Only detaches the view, and the cached VariantiPanelView stays for the next open.
            PanelVariantiView.Content = null;
        }

        async void OpenPanelPromozioniView(String message)
        {
            if (PanelPromozioniView.Content == null)
            {
                PanelPromozioniView.Content = PannelloMultiPromoView;
                await Task.Delay(150);
            }
            PannelloMultiPromoView.BindingContext = _model?.PromozioniPanelViewModel;
        }

        void ClosePanelPromozioniView(String message)
        {
            // Same as the variants close: the cached PannelloMultiPromoView survives and is
            // reinserted on the next open.
            PanelPromozioniView.Content = null;
        }
    }
}
