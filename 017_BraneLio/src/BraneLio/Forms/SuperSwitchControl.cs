using System;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public class SuperSwitchControl : Switch
    {
        public event EventHandler Clicked;

        bool daCodice;
        object contesto;
        public bool isOn
        {
            get { return IsToggled; }
            set { daCodice = true; IsToggled = value; daCodice = false; }
        }

        public Color ColorBKOn { get; set; }
        public Color ColorBKOff { get; set; }

        public double SizeWidth
        {
            get { return WidthRequest; }
            set { WidthRequest = value; }
        }

        public SuperSwitchControl()
        {
            // Clicked is the user's toggle: not a value set from code (isOn) nor one the bindings set for a new context
            Toggled += (s, e) => { if (!daCodice && BindingContext == contesto) Clicked?.Invoke(this, EventArgs.Empty); };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            contesto = BindingContext;
        }

        public void Refresh()
        {
            OnColor = ColorBKOn;
        }
    }
}
