using Xamarin.Forms;

namespace BraneLio.Forms.PopUpMvvm
{
    /// <summary>
    /// Shows its binding context (a pop-up view model) through the view that ItemTemplate selects for it.
    /// </summary>
    public class PopUpContentPresenter : ContentView
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(PopUpContentPresenter),
            propertyChanged: (bindable, oldValue, newValue) => ((PopUpContentPresenter)bindable).CreaContenuto());

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        // The new popup's content is made before the context is handed on: the old content, handed the new popup's
        // view model, failed on its own bindings as it was removed (a keypad opened over the discounts popup).
        protected override void OnBindingContextChanged()
        {
            CreaContenuto();
            base.OnBindingContextChanged();
        }

        private void CreaContenuto()
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(BindingContext, this) : ItemTemplate;
            Content = template?.CreateContent() as View;
        }
    }
}
