/*
 * Passes the measured size of RepeatableWrap to the bound NuovoProspectViewModel whenever it
 * differs from the size the model holds. The view tracks its model through binding-context changes
 * and moves its ReloadingDynamicFields subscription along with it. When fields reload, the stored
 * size is cleared so the next layout reports it again.
 */
using BraneLio.Forms.RicercaProspect.NuovoProspect.CellTypes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.RicercaProspect.NuovoProspect
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NuovoProspectView : ContentView
    {
        /// <summary>
        /// Kept so the handler can be detached when the binding context changes.
        /// </summary>
        NuovoProspectViewModel _model;
        public NuovoProspectView()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Reads the wrap's own measured size, not the width and height passed in.
            var realWidth = RepeatableWrap.Width;
            var realHeight = RepeatableWrap.Height;
            // Zero or less means the wrap is not yet measured.
            if (_model != null && realWidth > 0 && realHeight > 0)
                if (_model.ParentWidth != realWidth || _model.ParentHeight != realHeight)
                {
                    _model.UpdateSizeRequested(realWidth, realHeight);
                }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var newBinding = BindingContext as NuovoProspectViewModel;
            if (newBinding != null)
            {
                // Detach from the previous model so it no longer calls into this view.
                if (_model != null)
                    _model.ReloadingDynamicFields -= _model_ReloadingDynamicFields;
                _model = newBinding;
                _model.ReloadingDynamicFields += _model_ReloadingDynamicFields;
                return;
            }
            // A null or other context detaches and forgets the current model.
            if(_model !=null)
            {
                _model.ReloadingDynamicFields -= _model_ReloadingDynamicFields;
                _model = null;
            }
        }

        private void _model_ReloadingDynamicFields(object sender, EventArgs e)
        {
            // Zeroing the stored size makes any real measured size differ, so the size is sent
            // again after the forced layout.
            _model.ParentWidth= 0;
            _model.ParentHeight = 0;
            this.ForceLayout();
        }
    }
}
