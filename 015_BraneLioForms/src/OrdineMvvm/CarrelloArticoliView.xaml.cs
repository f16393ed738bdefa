/*
 * Scrolls an embedded collection view to the view model's selected item whenever a message arrives
 * under a key built from that model's conversation id, re-subscribing each time the binding
 * context changes.
 */
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrelloArticoliView : ContentView
    {
        /// <summary>
        /// Current bound view model, or null when the context is another type; GoToRiga reads its
        /// SelectedItem.
        /// </summary>
        CarrelloArticoliViewModel _model;
        public CarrelloArticoliView ()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Needs the old model's id, so unsubscribe before replacing or clearing _model.
            if (_model != null)
                MessagingCenter.Unsubscribe<string>(this, $"GoToRiga_{_model.ConversationId}");
            if(BindingContext is CarrelloArticoliViewModel tipoArticoliCommand)
            {
                _model = tipoArticoliCommand;
                // The per-conversation key limits this view to messages for its own model; the
                // string payload is ignored.
                MessagingCenter.Subscribe<string>(this, $"GoToRiga_{_model.ConversationId}", (s) => GoToRiga(s));
            }
            else
            {
                _model = null;
            }
        }

        void GoToRiga(string msg)
        {
            // Null group and no animation: the item is only brought into view, not positioned.
            CollectionView.ScrollTo(_model.SelectedItem, null, ScrollToPosition.MakeVisible, false);
        }
    }
}
