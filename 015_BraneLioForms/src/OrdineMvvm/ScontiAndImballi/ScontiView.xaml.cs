/*
 * Moves keyboard focus into or out of EditorMotivoOmaggio whenever the bound view model's
 * IsSettingRigaOmaggio flag changes. The view keeps its current view model in a field and moves
 * its PropertyChanged handler to each new binding context. Focus changes run half a second after
 * the flag changes.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.ScontiAndImballi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScontiView : ContentView
    {
        private ScontiAndImballiViewModel _model;

        public ScontiView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Detach from the previous view model first, so a model that is no longer bound cannot
            // keep moving this view's focus.
            if (_model != null)
            {
                _model.PropertyChanged -= ScontiAndImballiModel_PropertyChanged;
            }

            if (BindingContext is ScontiAndImballiViewModel l_model)
            {
                _model = l_model;
                _model.PropertyChanged += ScontiAndImballiModel_PropertyChanged;
            }
            else
            {
                _model = null;
            }
        }

        private async void ScontiAndImballiModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScontiAndImballiViewModel.IsSettingRigaOmaggio))
            {
                // The binding context can change during this wait.
                await Task.Delay(500);

                // Ignores events from a model that is no longer bound; this also guarantees _model
                // is non-null below.
                if (!ReferenceEquals(_model, sender))
                {
                    return;
                }

                if (_model.IsSettingRigaOmaggio)
                {
                    EditorMotivoOmaggio.Focus();
                }
                else
                {
                    EditorMotivoOmaggio.Unfocus();
                }
            }
        }
    }
}
