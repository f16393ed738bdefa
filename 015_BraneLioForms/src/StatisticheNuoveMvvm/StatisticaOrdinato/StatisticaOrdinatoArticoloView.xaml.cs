/*
 * Scrolls the list back to its first row whenever the bound view model raises ScollListToStart,
 * subscribing when the binding context becomes that view model and unsubscribing once it changes
 * to anything else.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
    public partial class ListaStatisticaOrdinatoArticoloFullScreenView : ContentView
    {
        private ListaStatisticaOrdinatoArticoloViewModel _model;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (this.BindingContext is ListaStatisticaOrdinatoArticoloViewModel model)
            {
                _model = model;
                _model.ScollListToStart += _model_ScollListToStart;
            }
            else
            {
                // Only a view model stored here earlier can be unsubscribed, so a null context
                // just clears the subscription.
                if (_model != null)
                {
                    _model.ScollListToStart -= _model_ScollListToStart;
                    _model = null;
                }
            }

        }

        private void _model_ScollListToStart(object sender, EventArgs e)
        {
            var first = _model.ListaStatistichePerArticolo.FirstOrDefault();
            // An empty list gives null and no scroll, since ScrollTo needs an existing item.
            if (first != null)
            {
                ListView.ScrollTo(first, ScrollToPosition.Start, false);
            }
        }
    }
}
