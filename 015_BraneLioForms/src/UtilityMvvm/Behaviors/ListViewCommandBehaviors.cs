using System.Windows.Input;
using Xamarin.Forms;

namespace BraneLio.Forms.UtilityMvvm.Behaviors
{
    public static class MyCommandListViewBehavior
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(MyCommandListViewBehavior), null, propertyChanged: OnCommandChanged);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        static void OnCommandChanged(BindableObject view, object oldValue, object newValue)
        {
            if (view is ListView lista)
            {
                lista.ItemTapped -= OnItemTapped;
                if (newValue != null)
                    lista.ItemTapped += OnItemTapped;
            }
        }

        static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var comando = GetCommand((BindableObject)sender);
            if (comando != null && comando.CanExecute(e.Item))
                comando.Execute(e.Item);
        }
    }

    public class KeyboardTriggerBehavior : Behavior<ListView>
    {
        public static readonly BindableProperty HideKeyboardCommandProperty =
            BindableProperty.CreateAttached("HideKeyboardCommand", typeof(ICommand), typeof(KeyboardTriggerBehavior), null);

        public static ICommand GetHideKeyboardCommand(BindableObject view) => (ICommand)view.GetValue(HideKeyboardCommandProperty);

        public static void SetHideKeyboardCommand(BindableObject view, ICommand value) => view.SetValue(HideKeyboardCommandProperty, value);

        protected override void OnAttachedTo(ListView lista)
        {
            base.OnAttachedTo(lista);
            lista.Scrolled += OnScrolled;
        }

        protected override void OnDetachingFrom(ListView lista)
        {
            lista.Scrolled -= OnScrolled;
            base.OnDetachingFrom(lista);
        }

        static void OnScrolled(object sender, ScrolledEventArgs e)
        {
            GetHideKeyboardCommand((BindableObject)sender)?.Execute(null);
        }
    }
}
