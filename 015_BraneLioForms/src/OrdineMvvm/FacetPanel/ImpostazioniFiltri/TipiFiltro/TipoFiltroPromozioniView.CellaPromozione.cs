/*
 * Builds in code the list cell for one promotion: a grid with a checkbox, code and description
 * labels and a thin separator, all bound to the item the cell shows. Tapping anywhere on the row
 * runs the item's command. Converters and styles are fetched by key through TrovaRisorsa, which
 * searches this view and its ancestors first and then the application resources.
 */
using System.Collections.Generic;
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.FacetPanel.ImpostazioniFiltri.TipiFiltro
{
    public partial class TipoFiltroPromozioniView : ContentView
    {
        private ViewCell CreaCellaPromozione ()
        {
          var griglia = new Grid
          {
            Padding = new Thickness (0, 5, 0, 0),
            MinimumHeightRequest = 35
          };
          // The converter is looked up once, when the cell is built, so the key must already be
          // reachable in the tree or application resources at that moment, or a
          // KeyNotFoundException is thrown.
          griglia.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("IsSelected", converter: (IValueConverter)TrovaRisorsa ("BoolToTransparentOrLightGray")));

          var tocco = new TapGestureRecognizer ();
          // The command is taken from the item bound to the cell, so each row toggles its own
          // item.
          tocco.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("ToggledAbilitatoCommand"));
          griglia.GestureRecognizers.Add (tocco);

          // The two fixed columns, 15 and 30 units, sit at the edges. The star weights
          // 15:18:31:18:18 add up to 100 and share the width left over, so with 400 units left
          // column 1 gets 60 and column 3 gets 124.
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (15) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (15, GridUnitType.Star) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (18, GridUnitType.Star) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (31, GridUnitType.Star) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (18, GridUnitType.Star) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (18, GridUnitType.Star) });
          griglia.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (30) });

          // A fixed 20-unit row holds the code, an Auto row holds the description, and a 1-unit
          // row holds the separator.
          griglia.RowDefinitions.Add (new RowDefinition { Height = new GridLength (20) });
          griglia.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
          griglia.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });

          var checkAbilitato = new CheckBoxCustom ();
          Grid.SetRow (checkAbilitato, 0);
          Grid.SetColumn (checkAbilitato, 1);
          // Spanning rows 0 and 1 centres the checkbox beside both labels.
          Grid.SetRowSpan (checkAbilitato, 2);
          checkAbilitato.SetBinding (CheckBoxCustom.IsAbilitatoProperty, new Binding ("IsAbilitatoValue"));
          // The checkbox takes no input, so taps reach the grid's recognizer and its state only
          // follows IsAbilitatoValue.
          checkAbilitato.InputTransparent = true;
          checkAbilitato.VerticalOptions = LayoutOptions.CenterAndExpand;
          checkAbilitato.HorizontalOptions = LayoutOptions.CenterAndExpand;
          checkAbilitato.HeightRequest = 25;
          checkAbilitato.WidthRequest = 25;
          griglia.Children.Add (checkAbilitato);

          var labelCodice = new Label ();
          Grid.SetRow (labelCodice, 0);
          Grid.SetColumn (labelCodice, 2);
          // Columns 2 to 5 hold the labels, which leaves the 30-unit last column empty.
          Grid.SetColumnSpan (labelCodice, 4);
          labelCodice.SetBinding (Label.TextProperty, new Binding ("CoppiaValori.Codice"));
          labelCodice.VerticalTextAlignment = TextAlignment.Center;
          labelCodice.Style = (Style)TrovaRisorsa ("labelNera12B(T)");
          griglia.Children.Add (labelCodice);

          var labelDescrizione = new Label ();
          Grid.SetRow (labelDescrizione, 1);
          Grid.SetColumn (labelDescrizione, 2);
          Grid.SetColumnSpan (labelDescrizione, 4);
          labelDescrizione.SetBinding (Label.TextProperty, new Binding ("CoppiaValori.Descrizione"));
          // The description colour follows IsGruppoNonAssegnato through the converter.
          labelDescrizione.SetBinding (Label.TextColorProperty, new Binding ("IsGruppoNonAssegnato", converter: (IValueConverter)TrovaRisorsa ("BoolToBlackOrRed")));
          labelDescrizione.VerticalTextAlignment = TextAlignment.Center;
          labelDescrizione.FontSize = 12;
          labelDescrizione.FontAttributes = FontAttributes.Bold;
          griglia.Children.Add (labelDescrizione);

          var separatore = new BoxView ();
          Grid.SetRow (separatore, 2);
          Grid.SetColumn (separatore, 0);
          // Spanning all seven columns in the 1-unit row draws a full-width line.
          Grid.SetColumnSpan (separatore, 7);
          separatore.Color = Color.Black;
          griglia.Children.Add (separatore);

          return new ViewCell { View = griglia };
        }

        private object TrovaRisorsa (string chiave)
        {
          Element elemento = this;
          while (elemento != null)
          {
            // Each visual element's own resources are checked, so the nearest ancestor that
            // defines the key wins.
            if (elemento is VisualElement visuale && visuale.Resources != null && visuale.Resources.TryGetValue (chiave, out var valore))
              return valore;
            elemento = elemento.Parent;
          }

          if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (chiave, out var valoreApp))
            return valoreApp;

          // A key found in neither the element tree nor the application resources ends in this
          // exception, not in a null.
          throw new KeyNotFoundException ($"StaticResource not found for key {chiave}");
        }
    }
}
