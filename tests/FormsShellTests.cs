/*
 * Tests Xamarin.Forms pieces without a device: the popup presenter's stack driven through
 * MessagingCenter messages, the custom check box's tap toggle with its command, and the forwarding
 * popup's two events. The constructor runs before each test, because xUnit builds a new instance
 * per test, so each one gets freshly initialized Forms, a new Application and a Grid style under
 * the key backgroundHeaderAndFooterPopUp.
 */
using BraneLio.Forms.CustomView;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using System.Linq;
using Xunit;

namespace BraneLio.Tests
{
    public class FormsShellTests
    {
        public FormsShellTests()
        {
            Xamarin.Forms.Forms.Init(null, null);
            Application.Current = new Application();
            Application.Current.Resources["backgroundHeaderAndFooterPopUp"] = new Style(typeof(Grid));
        }

        [Fact]
        public void PopUpPresenterRiapreIlPopUpSottostanteEChiudeSoloSeNonRestaNulla()
        {
            var presenter = new PopUpPresenterViewModel();
            var primo = new PopUpBaseViewModel();
            var secondo = new PopUpBaseViewModel();
            // Two popups are stacked and full-screen mode is switched on, so the second is the
            // current one.
            MessagingCenter.Send(new OpenPopUpMessage(primo), "OpenPopUp");
            MessagingCenter.Send(new OpenPopUpMessage(secondo), "OpenPopUp");
            MessagingCenter.Send(string.Empty, "SwitchFullScreenMode");
            Assert.Same(secondo, presenter.CurrentPopUp);

            // Closing the top popup brings the first back and turns full-screen mode off, while
            // the presenter stays open.
            MessagingCenter.Send(string.Empty, "ClosePopUp");
            Assert.Same(primo, presenter.CurrentPopUp);
            Assert.False(presenter.IsFullScreen);
            Assert.True(presenter.IsOpened);

            // After a loading popup opens over the first, a single close leaves no popup current
            // and the presenter closed.
            MessagingCenter.Send(new OpenPopUpMessage(new PopUpBaseViewModel()), "OpenPopUpCaricamento");
            MessagingCenter.Send(string.Empty, "ClosePopUp");
            Assert.Null(presenter.CurrentPopUp);
            Assert.False(presenter.IsOpened);
        }

        [Fact]
        public void CheckBoxCustomAlTapInverteLoStatoEPassaIlNuovoAlComando()
        {
            bool? ricevuto = null;
            var check = new CheckBoxCustom { EnabledColor = Color.Red, DisabledColor = Color.White, ToggledCommand = new Command<bool>(v => ricevuto = v) };
            var cornice = (View)check.Content;

            // The frame's only tap recognizer flips the state from off to on, passes true to the
            // command and paints the inner box with EnabledColor.
            cornice.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(cornice);
            Assert.True(check.IsAbilitato);
            Assert.True(ricevuto);
            Assert.Equal(Color.Red, ((BoxView)((ContentView)cornice).Content).Color);

            // Setting the property in code recolours the box but does not pass false to the
            // command, so ricevuto stays true.
            check.IsAbilitato = false;
            Assert.True(ricevuto);
            Assert.Equal(Color.White, ((BoxView)((ContentView)cornice).Content).Color);
        }

        [Fact]
        public void PopUpInoltroInterventiChiudiEConfermaAlzanoCiascunoIlProprioEvento()
        {
            var popup = new BraneLio.Forms.Garmeza.PopUpInoltroInterventiView();
            var alzati = "";
            popup.Chiudi += (s, e) => alzati += "chiudi ";
            popup.Conferma += (s, e) => alzati += "conferma ";

            // The click handlers get null sender and args; the string's order shows each handler
            // raises only its own event, once.
            popup.eventoChiudiClicked(null, null);
            popup.eventoConfermaClicked(null, null);
            Assert.Equal("chiudi conferma ", alzati);
        }
    }
}
