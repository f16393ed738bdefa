using System.Windows.Input;
using Xamarin.Forms;

namespace BraneLio.Forms.UtilityMvvm.Behaviors
{
    public static class MyCommandListViewBehavior
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(MyCommandListViewBehavior), null,
            propertyChanged: (b, o, n) =>
            {
                if (!(b is ListView lista)) return;
                lista.ItemTapped -= Eseguito;
                if (n != null) lista.ItemTapped += Eseguito;
            });

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        static void Eseguito(object sender, ItemTappedEventArgs e)
        {
            var comando = GetCommand((BindableObject)sender);
            if (comando != null && comando.CanExecute(e.Item)) comando.Execute(e.Item);
        }
    }

    public class KeyboardTriggerBehavior : BehaviorBase<ListView>
    {
        public static readonly BindableProperty HideKeyboardCommandProperty = BindableProperty.CreateAttached("HideKeyboardCommand", typeof(ICommand), typeof(KeyboardTriggerBehavior), null);

        public static ICommand GetHideKeyboardCommand(BindableObject view) => (ICommand)view.GetValue(HideKeyboardCommandProperty);
        public static void SetHideKeyboardCommand(BindableObject view, ICommand value) => view.SetValue(HideKeyboardCommandProperty, value);

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ItemTapped += Nascondi;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemTapped -= Nascondi;
            base.OnDetachingFrom(bindable);
        }

        static void Nascondi(object sender, ItemTappedEventArgs e) => ((ListView)sender).Unfocus();
    }
}
