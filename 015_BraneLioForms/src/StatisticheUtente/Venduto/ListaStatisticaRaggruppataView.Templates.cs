/*
 * Builds the grouped list's cell templates in code. The constructor loads the XAML component, then
 * gives ListView a group header template and an item template, each built by a factory method that
 * wraps its content in a CustomViewCell. Header labels bind to the group's Descrizione property
 * and take a style looked up by key.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public partial class ListaStatisticaRaggruppataView : ContentView
    {
        public ListaStatisticaRaggruppataView()
        {
            // Templates are assigned only after InitializeComponent has loaded the XAML content.
            InitializeComponent();
            // The DataTemplate calls the factory for each cell it creates, so every cell gets its
            // own Grid and Label.
            ListView.GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderCell);
            ListView.ItemTemplate = new DataTemplate(CreateItemCell);
        }

        private object CreateGroupHeaderCell()
        {
            var grid = new Grid { BackgroundColor = Color.Transparent };
            // Two rows: a 30-unit row for the text and a 1-unit row for the black separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var descrizione = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(descrizione, 0);
            descrizione.SetBinding(Label.TextProperty, "Descrizione");
            descrizione.Style = FindStyle("labelNera14(T)");
            grid.Children.Add(descrizione);

            var separatore = new BoxView { Color = Color.Black };
            Grid.SetRow(separatore, 1);
            grid.Children.Add(separatore);

            return new CustomViewCell { View = grid };
        }

        private object CreateItemCell()
        {
            var cella = new CellStatisticaRaggruppataView { BackgroundColor = Color.Transparent };
            return new CustomViewCell { View = cella };
        }

        private Style FindStyle(string key)
        {
            // The key is looked up in this view's resources first, then in the application's; if
            // the key is missing there, or the value is not a Style, an exception is thrown.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
