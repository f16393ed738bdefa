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

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            CreaContenuto();
        }

        private void CreaContenuto()
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(BindingContext, this) : ItemTemplate;
            Content = template?.CreateContent() as View;
        }
    }
}
