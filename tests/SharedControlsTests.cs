/*
 * In-process xUnit tests of shared controls and helpers. They cover the percentage button's text
 * and colour for out-of-range, negative and null values, label lookup against a swapped static
 * dictionary, the loading pop-up opened through the static PopUpManager and seen by a presenter
 * view model, and which ContentViewStack the master content reports as current. The dictionary and
 * the pop-up are static state shared with other tests, so each test restores it or clears it
 * first.
 */
using System.Collections.Generic;
using BraneLio.Forms;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.BLL;
using Xamarin.Forms;
using Xunit;

namespace BraneLio.Tests
{
    public class SharedControlsTests
    {
        public SharedControlsTests()
        {
            // xUnit builds a new instance for every test, so Forms is initialised before each test
            // creates its views.
            Xamarin.Forms.Forms.Init(null, null);
        }

        [Fact]
        public void PercentualeStatisticaNonCalcolabileNegativaOAssente()
        {
            var vista = new ButtonPercStatisticaView();
            var testo = vista.FindByName<Button>("ButtonPercentuale");
            var box = vista.FindByName<BoxView>("BoxColor");

            // decimal.MaxValue is expected to read "n.c." while the box keeps the green of a
            // non-negative value.
            vista.ValorePercentuale = decimal.MaxValue;
            Assert.Equal("n.c.", testo.Text);
            Assert.Equal(Color.Green, box.Color);

            vista.ValorePercentuale = -3m;
            // The expected text uses the current culture's "#,0.0" format, so -3 gives "-3,0"
            // under an Italian culture and "-3.0" under an English one.
            Assert.Equal((-3m).ToString("#,0.0"), testo.Text);
            Assert.Equal(Color.Red, box.Color);

            // Null clears the text and hides the colour box rather than picking a colour.
            vista.ValorePercentuale = null;
            Assert.Equal(string.Empty, testo.Text);
            Assert.False(box.IsVisible);
        }
    
        [Fact]
        public void TraduzioneDagliUltimiDueSegmentiAltrimentiCodiceMaiuscolo()
        {
            var prima = CacheUtility.LabelDictionary;
            // The key is only the last two dot-separated segments of a code.
            CacheUtility.LabelDictionary = new Dictionary<string, string> { ["Vista.Titolo"] = "Titolo tradotto" };
            try
            {
                // "Padre" is dropped because only "Vista.Titolo" is looked up.
                Assert.Equal("Titolo tradotto", TranslateHelper.GetLabel("Padre.Vista.Titolo"));
                // The two-argument form joins its parts with a dot, so it reaches the same key.
                Assert.Equal("Titolo tradotto", TranslateHelper.GetLabel("Vista", "Titolo"));
                // A code with no entry comes back upper-cased as it was given.
                Assert.Equal("VISTA.MANCANTE", TranslateHelper.GetLabel("Vista.Mancante"));
            }
            finally
            {
                // The dictionary is static, so other tests would otherwise see this one.
                CacheUtility.LabelDictionary = prima;
            }
        }

        [Fact]
        public void CaricamentoNonSiImpilaEUnaChiusuraLoToglie()
        {
            PopUpManager.ClosePopUpCaricamento(); // a loading left open by an earlier test
            // The presenter exists before the opening, so it observes what PopUpManager sets.
            var presenter = new PopUpPresenterViewModel();
            PopUpManager.OpenPopUpCaricamento("primo");
            var primo = presenter.LoadingProgressViewModel;
            PopUpManager.OpenPopUpCaricamento("secondo");
            // A second opening while one is shown keeps the first view model instead of stacking
            // another.
            Assert.Same(primo, presenter.LoadingProgressViewModel);
            Assert.True(presenter.IsOpened);

            // One close is enough even after two openings.
            PopUpManager.ClosePopUpCaricamento();
            Assert.Null(presenter.LoadingProgressViewModel);
            Assert.False(presenter.IsOpened);
        }

        // Of two stacks, the one that pushes a page becomes the current stack, whichever was made last.
        [Fact]
        public void LoStackCorrenteEQuelloCheHaApertoLaPagina()
        {
            var primo = new ContentViewStack();
            var secondo = new ContentViewStack();

            primo.Push(new ContentView());

            Assert.Same(primo, MasterContent.GetMasterContent.CurrentContentViewStack);
            // Keeping the second stack alive shows that the stack which pushed wins, not that the
            // later stack was collected.
            System.GC.KeepAlive(secondo);
        }
    }
}
