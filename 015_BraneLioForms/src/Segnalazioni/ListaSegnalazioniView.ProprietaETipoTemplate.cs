/*
 * Feeds a list of report cell view models and a selected item into the list view held by this
 * view, and builds the cell template for a report type. Both bindable properties push each new
 * value onto RefillableSegnalazioniListView in their change callbacks, while their getters read
 * the bindable store. The template looks up a converter first in the view's own resources and then
 * in the application's, and binds the frame background, the tap command and two labels to
 * properties of each item.
 */
using System;
using System.Collections.Generic;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.Segnalazioni
{
    public partial class ListaSegnalazioniView : ContentView
    {
        /// <summary>
        /// Each new value replaces the list's ItemsSource directly; a value that is not an
        /// IEnumerable&lt;CellSegnalazioneViewModel&gt; reaches the list as null.
        /// </summary>
        public static readonly BindableProperty SegnalazioniProperty = BindableProperty.Create("Segnalazioni", typeof(IEnumerable<CellSegnalazioneViewModel>), typeof(ListaSegnalazioniView), null,propertyChanged:(bindable, value, newValue) => 
        {
            ((ListaSegnalazioniView)bindable).RefillableSegnalazioniListView.ItemsSource = newValue as IEnumerable<CellSegnalazioneViewModel>;
        });
        public IEnumerable<CellSegnalazioneViewModel> Segnalazioni
        {
            get => (IEnumerable<CellSegnalazioneViewModel>)GetValue(SegnalazioniProperty);
            set => SetValue(SegnalazioniProperty, value);
        }

        /// <summary>
        /// Defaults to two-way binding; the change callback copies the new value into the list's
        /// SelectedItem, and a value of any other type reaches the list as null.
        /// </summary>
        public static readonly BindableProperty SegnalazioneSelectedItemProperty = BindableProperty.Create("SegnalazioneSelectedItem", typeof(CellSegnalazioneViewModel), typeof(ListaSegnalazioniView), null, propertyChanged: (bindable, value, newValue) => 
        {
            ((ListaSegnalazioniView)bindable).RefillableSegnalazioniListView.SelectedItem = newValue as CellSegnalazioneViewModel;
        },defaultBindingMode:BindingMode.TwoWay);
        public CellSegnalazioneViewModel SegnalazioneSelectedItem
        {
            get => (CellSegnalazioneViewModel)GetValue(SegnalazioneSelectedItemProperty);
            set => SetValue(SegnalazioneSelectedItemProperty, value);
        }

        /// <summary>
        /// Local resources win over application ones for the same key; the method returns null when
        /// neither dictionary has the key or Application.Current is null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var local))
                return local;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var global))
                return global;
            return null;
        }

        private DataTemplate CreateTipoSegnalazioneTemplate()
        {
            // The factory runs once per created cell, so each cell gets its own frame, gesture
            // recognizer and labels, and repeats the converter lookup.
            return new DataTemplate(() =>
            {
                var frame = new FrameExtended
                {
                    BorderColor = Color.Black,
                    Padding = new Thickness(5),
                    HeightRequest = 40
                };
                // If the key is not found, the binding gets a null converter and IsSelected is
                // applied to the color without conversion.
                frame.SetBinding(FrameExtended.RealBackgroundColorProperty, new Binding("IsSelected", converter: FindResource("BoolToWhiteOrC0C0C0") as IValueConverter));

                var tap = new TapGestureRecognizer();
                // The path resolves against the cell's binding context, so each item supplies its
                // own command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowTipoSegnalazioneCommand");
                frame.GestureRecognizers.Add(tap);

                var grid = new Grid();
                // Star widths 80 and 20 split the row 4:1; for example, 300 units inside the
                // 5-unit padding give the description 240 and the count 60.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

                var descrizione = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(descrizione, 0);
                descrizione.SetBinding(Label.TextProperty, "LabelDescrizione");
                grid.Children.Add(descrizione);

                var numero = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(numero, 1);
                numero.SetBinding(Label.TextProperty, "NumeroSegnalazioni");
                grid.Children.Add(numero);

                frame.Content = grid;
                return frame;
            });
        }
    }
}
