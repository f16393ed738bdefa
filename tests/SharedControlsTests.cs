using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xunit;

namespace BraneLio.Tests
{
    public class SharedControlsTests
    {
        public SharedControlsTests()
        {
            Xamarin.Forms.Forms.Init(null, null);
        }

        [Fact]
        public void PercentualeStatisticaNonCalcolabileNegativaOAssente()
        {
            var vista = new ButtonPercStatisticaView();
            var testo = vista.FindByName<Button>("ButtonPercentuale");
            var box = vista.FindByName<BoxView>("BoxColor");

            vista.ValorePercentuale = decimal.MaxValue;
            Assert.Equal("n.c.", testo.Text);
            Assert.Equal(Color.Green, box.Color);

            vista.ValorePercentuale = -3m;
            Assert.Equal((-3m).ToString("#,0.0"), testo.Text);
            Assert.Equal(Color.Red, box.Color);

            vista.ValorePercentuale = null;
            Assert.Equal(string.Empty, testo.Text);
            Assert.False(box.IsVisible);
        }
    }
}
