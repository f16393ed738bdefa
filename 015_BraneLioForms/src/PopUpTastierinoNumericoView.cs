/*
 * Builds a numeric keypad view for entering a number of up to six characters, optionally signed
 * and with a decimal comma, and reports the typed text when OK is pressed. The constructor stores
 * the two feature flags and the starting sign, then stacks a display row, a keypad grid and an OK
 * button. The number lives only in the Text of the lNumero button, which every click handler reads
 * and rewrites, while isNegativo tracks whether that text carries a leading minus. Each key turns
 * blue when pressed and is set to white 50 ms later on the main thread. Pressing OK raises
 * Conferma with the raw text as the sender.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    /// <summary>
    /// Content view that callers build with a starting text and two flags, place on a page, and
    /// watch through Conferma to receive the entered text.
    /// </summary>
    public class PopUpTastierinoNumericoView : ContentView, IIdentity
    {
        /// <summary>
        /// Display of the current value; its Text is the only copy of the number, written by the
        /// row buttons and the keypad and read when OK is pressed. It is created in
        /// CreaContentVisNumero, so that method must run before any click can happen.
        /// </summary>
        private ButtonExt lNumero;
        /// <summary>
        /// Read once while building, to show or hide the comma key; no handler reads it afterwards.
        /// </summary>
        private bool isAbilitaVirgola = false;
        /// <summary>
        /// Read once while building to set the visibility of the ± key, and again on each AC press
        /// to choose between "-0" and "0".
        /// </summary>
        private bool isAbilitatoSegno = false;
        /// <summary>
        /// Kept in step with a leading "-" in lNumero.Text: C strips and re-adds the sign based on
        /// it, and minus, plus, AC and ± update it.
        /// </summary>
        private bool isNegativo;

        /// <summary>
        /// Fixed identifier, the same for every instance, exposed through IIdentity.
        /// </summary>
        public string MyMBId => "PopUpTastierinoNumericoView";

        /// <summary>
        /// Raised with the display text as sender and null event args, so handlers cast sender to
        /// string.
        /// </summary>
        public event EventHandler Conferma;

        public PopUpTastierinoNumericoView(string numeroDiPartenza,bool isAbilitaVirgola , bool isAbilitatoSegno)
        {
            // The flags must be stored before the builders run, because the keypad reads them to
            // set the visibility of the ± and comma keys.
            this.isAbilitaVirgola = isAbilitaVirgola;
            this.isAbilitatoSegno = isAbilitatoSegno;
            // The sign is taken from a "-" anywhere in the start text, e.g. "-15" starts negative,
            // while null or "" starts positive.
            isNegativo = !string.IsNullOrEmpty(numeroDiPartenza) && numeroDiPartenza.Contains("-");

            var container = new StackLayout() { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 10, 0, 10), Spacing = 25 };

            #region Caption/TastierinoCustomPicker

            // Display row first, then keypad, then OK, top to bottom with 25 units between them;
            // the display row is also where lNumero is created.
            container.Children.Add(CreaContentVisNumero(numeroDiPartenza));
            container.Children.Add(CreaContentTastierino());

            var confermaButtomContainer = new Grid() { VerticalOptions = LayoutOptions.Start, Padding = new Thickness(0, 0, 10, 0) };
            // A 20/60/20 star split centres the OK button in the middle column at 60% of the
            // width.
            confermaButtomContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            confermaButtomContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            confermaButtomContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            confermaButtomContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });

            var bConferma = new ButtonExt { BorderRadius = 0, VerticalOptions = LayoutOptions.End };
            bConferma.Text = TranslateHelper.GetLabel(this, "OK");
            bConferma.TextColor = Color.White;
            bConferma.FontSize = 30;
            bConferma.FontAttributes = FontAttributes.Bold;
            bConferma.BackgroundColor = Color.FromHex("00A9E4");
            bConferma.Clicked += BConferma_Clicked;
            confermaButtomContainer.Children.Add(bConferma, 1, 0);

            container.Children.Add(confermaButtomContainer);

            Content = container;

            #endregion

        }

        private Grid CreaContentVisNumero(string numeroDiPartenza)
        {
            var frameVisNumerici = new Grid() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Five columns at 16/18/32/18/16 stars hold AC, minus, display, plus and C from left
            // to right, giving the display almost a third of the row.
            frameVisNumerici.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16, GridUnitType.Star) });
            frameVisNumerici.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            frameVisNumerici.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(32, GridUnitType.Star) });
            frameVisNumerici.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            frameVisNumerici.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16, GridUnitType.Star) });
            frameVisNumerici.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });

            var lClear = new ButtonExt { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent };
            lClear.Text = TranslateHelper.GetLabel(this, "AC");
            lClear.TextColor = Color.FromHex("00A9E4");
            lClear.FontSize = 30;
            lClear.FontAttributes = FontAttributes.Bold;

            var bMinusNumeri = new ButtonExt { Text = "-", HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent };
            bMinusNumeri.TextColor = Color.FromHex("00A9E4");
            bMinusNumeri.FontSize = 30;
            bMinusNumeri.FontAttributes = FontAttributes.Bold;

            lNumero = new ButtonExt { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BorderWidth = 1, BackgroundColor = Color.Transparent, BorderColor = Color.FromHex("C0C0C0") };
            // A null or empty start shows "0", so plus and minus always have a number to parse.
            lNumero.Text = string.IsNullOrEmpty(numeroDiPartenza) ? "0" : numeroDiPartenza;
            lNumero.TextColor = Color.FromHex("00A9E4");

            var bPlusNumeri = new ButtonExt { Text = "+", HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent };
            bPlusNumeri.TextColor = Color.FromHex("00A9E4");
            bPlusNumeri.FontSize = 30;
            bPlusNumeri.FontAttributes = FontAttributes.Bold;

            var bCancNumeri = new ButtonExt { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent };
            bCancNumeri.Text = TranslateHelper.GetLabel(this, "C");
            bCancNumeri.TextColor = Color.FromHex("00A9E4");
            bCancNumeri.FontSize = 30;
            bCancNumeri.FontAttributes = FontAttributes.Bold;

            bMinusNumeri.Clicked += (s, e) =>
            {
                // The value is parsed with its sign; parsing uses the current culture, so a comma
                // entry like "12,5" depends on the device's decimal separator.
                var val = decimal.Parse(lNumero.Text) - 1;
                // A positive value at 1 or below lands on "0"; a negative one goes further below
                // zero, e.g. "-3" becomes "-4".
                if (val <= 0 && !isNegativo)
                {
                    lNumero.Text = "0";
                    isNegativo = false;
                }
                else
                    lNumero.Text = val.ToString();
                // Clears any red highlight left by plus going over 999999 or by a digit pressed on
                // a full display.
                lNumero.BackgroundColor = Color.White;
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                // Press feedback: the key goes blue, then a background task waits 50 ms and sets
                // it white on the main thread, where UI properties are changed; the key stays
                // white afterwards.
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            bPlusNumeri.Clicked += (s, e) =>
            {
                var val = decimal.Parse(lNumero.Text) + 1;
                // Going past 999999 leaves the text unchanged and only highlights it; no check is
                // made against the six-character digit cap, so plus can reach a value of that many
                // digits while typing cannot exceed six characters. A negative value moves towards
                // zero and takes the sign off when it passes it.
                if (val > 999999)
                    lNumero.BackgroundColor = Color.FromHex("99FF0000");
                else
                {
                    lNumero.Text = val.ToString();
                    // The flag is recomputed from the result, so "-1" plus one gives "0" with
                    // isNegativo false.
                    isNegativo = val < 0;
                }
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            bCancNumeri.Clicked += (s, e) =>
            {
                // Negative values are edited without their sign: "-123" becomes "123", loses its
                // last character to give "12", and gets the sign back as "-12".
                if (isNegativo)
                {
                    lNumero.Text = lNumero.Text.Remove(0, 1);
                    if (lNumero.Text.Length > 1)
                        lNumero.Text = "-" + lNumero.Text.Substring(0, lNumero.Text.Length - 1);
                    else
                    {
                        // A single character left after the sign, as in "-5", gives "-0", the
                        // negative blank state, and the value stays negative.
                        lNumero.Text = "-0";
                        isNegativo = true;
                    }                        
                }                    
                else
                {
                    // Positive values drop their last character, "123" to "12", and a single
                    // character falls back to "0" so the display is never empty.
                    if (lNumero.Text.Length > 1)
                        lNumero.Text = lNumero.Text.Substring(0, lNumero.Text.Length - 1);
                    else
                        lNumero.Text = "0";
                }
                // Clears any red highlight left by plus going over 999999 or by a digit pressed on
                // a full display.
                lNumero.BackgroundColor = Color.White;
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            lClear.Clicked += (s, e) =>
            {
                // With signs enabled AC resets to "-0", a negative blank that the next digit
                // fills; otherwise it resets to a plain "0".
                if (isAbilitatoSegno)
                {
                    isNegativo = true;
                    lNumero.Text = "-0";
                }
                else
                {
                    isNegativo = false;
                    lNumero.Text = "0";
                }
                lNumero.BackgroundColor = Color.White;
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            frameVisNumerici.Children.Add(lClear, 0, 0);
            frameVisNumerici.Children.Add(bMinusNumeri, 1, 0);
            frameVisNumerici.Children.Add(lNumero, 2, 0);
            frameVisNumerici.Children.Add(bPlusNumeri, 3, 0);
            frameVisNumerici.Children.Add(bCancNumeri, 4, 0);

            return frameVisNumerici;
        }

        private Grid CreaContentTastierino()
        {
            var tastierino = new Grid() { Padding = new Thickness(10,0,10,0), VerticalOptions = LayoutOptions.CenterAndExpand, ColumnSpacing = 20, RowSpacing = 20 };
            tastierino.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.3, GridUnitType.Star) });
            tastierino.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.3, GridUnitType.Star) });
            tastierino.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(33.3, GridUnitType.Star) });
            tastierino.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });
            tastierino.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });
            tastierino.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });
            tastierino.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });

            // Builds keys 1 to 9; i % 3 and i / 3 place them in rows of three, e.g. i = 4 shows
            // "5" at column 1, row 1.
            for (int i = 0; i < 9; i++)
            {
                var b = new ButtonExt { BorderWidth = 1, BackgroundColor = Color.Transparent };
                b.BorderColor = Color.FromHex("00A9E4");
                b.TextColor = Color.FromHex("00A9E4");
                b.FontAttributes = FontAttributes.Bold;
                b.Text = (i + 1).ToString();
                // The digit is read from the sender's Text, so the handler does not depend on the
                // loop variable.
                b.Clicked += (s, e) =>
                {
                    // The six-character cap counts a minus sign and a comma too, so "-12345" is
                    // already full and turns red; "0" and "-0" are blanks the digit replaces, e.g.
                    // "-0" and 7 give "-7", and any other text gets the digit appended.
                    if (lNumero.Text.Length == 6)
                        lNumero.BackgroundColor = Color.FromHex("99FF0000");
                    else if(lNumero.Text == "0")
                        lNumero.Text = (s as ButtonExt).Text;
                    else if(lNumero.Text == "-0")
                        lNumero.Text = "-" + (s as ButtonExt).Text;
                    else
                        lNumero.Text += (s as ButtonExt).Text;
                    (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                    Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
                };

                tastierino.Children.Add(b, i % 3, i / 3);
            }

            var bMeno = new ButtonExt { Text = "±", TextColor = Color.FromHex("00A9E4"), FontSize = 30, FontAttributes = FontAttributes.Bold, BorderWidth = 0, BackgroundColor = Color.Transparent };
            // Hidden unless signs are enabled; the flag is read only here, at build time.
            bMeno.IsVisible = isAbilitatoSegno;
            bMeno.Clicked += (s, e) =>
            {
                // Flips the flag and the text together: "0" becomes "-0", and "-12" becomes "12"
                // by turning the minus into a space and trimming it.
                isNegativo = !isNegativo;
                if (isNegativo)
                    lNumero.Text = "-" + lNumero.Text;
                else
                    lNumero.Text = lNumero.Text.Replace('-', ' ').Trim();
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            var bVirgola = new ButtonExt { Text = ",", TextColor = Color.FromHex("00A9E4"), FontSize = 30, FontAttributes = FontAttributes.Bold, BorderWidth = 0, BackgroundColor = Color.Transparent };
            // Hidden unless decimals are enabled; the flag is read only here, at build time.
            bVirgola.IsVisible = isAbilitaVirgola;
            bVirgola.Clicked += (s, e) =>
            {
                // Adds at most one comma, also after a blank, so "0" becomes "0,".
                if (!lNumero.Text.Contains(","))
                    lNumero.Text += (s as ButtonExt).Text;
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            var bZero = new ButtonExt { Text = "0", BorderWidth = 1, BackgroundColor = Color.Transparent };
            bZero.BorderColor = Color.FromHex("00A9E4");
            bZero.TextColor = Color.FromHex("00A9E4");
            bZero.Clicked += (s, e) =>
            {
                // Same six-character cap as the other digits; a "0" display stays "0", so no
                // leading zeros build up.
                if (lNumero.Text.Length == 6)
                    lNumero.BackgroundColor = Color.FromHex("99FF0000");
                else if (lNumero.Text == "0")
                    lNumero.Text = (s as ButtonExt).Text;
                else
                    lNumero.Text += (s as ButtonExt).Text;
                (s as ButtonExt).BackgroundColor = Color.FromHex("00A9E4");
                Task.Factory.StartNew(() => { Task.Delay(50).Wait(); Device.BeginInvokeOnMainThread(() => { (s as ButtonExt).BackgroundColor = Color.White; }); });
            };

            // The bottom row holds ± at column 0, zero in the middle and the comma at column 2; a
            // hidden key leaves its cell empty.
            tastierino.Children.Add(bZero, 1, 3);
            tastierino.Children.Add(bMeno, 0, 3);
            tastierino.Children.Add(bVirgola, 2, 3);

            return tastierino;
        }

        /// <summary>
        /// The display text is passed as it stands, not parsed, so a handler may receive text such
        /// as "-0" or "12,".
        /// </summary>
        private void BConferma_Clicked(object sender, EventArgs e) => Conferma?.Invoke(lNumero.Text, null);
    }
}
