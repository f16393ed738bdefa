using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Xunit;

namespace BraneLio.Tests
{
    public class EntityTests
    {
        // Document keys are compared by value: the forwarded-orders job matches local and server
        // headers by PkDocDefinitivo, and the schedule counts distinct documents.
        [Fact]
        public void ChiaveDocumento_IsAValueKey()
        {
            var a = new ChiaveDocumento("OC", 2024, 15);
            var b = new ChiaveDocumento("OC", 2024, 15);
            Assert.True(a == b);
            Assert.True(a.Equals(b));
            Assert.Single(new[] { a, b, new ChiaveDocumento("OC", 2024, 15) }.Distinct());
            Assert.False(a == new ChiaveDocumento("OC", 2024, 16));
        }

        // A line the agent changed (imputed price or a discount other than the calculated one) counts as
        // already in the cart and styles the changed discount; a discount leaves the gross price as calculated.
        [Fact]
        public void RigaOrdine_ImputedDiscountMarksTheLineChanged()
        {
            var r = new RigaOrdine();
            r.PrezzaturaStandard.PrezzoInValuta = r.PrezzaturaImputata.PrezzoInValuta = 100;
            Assert.False(r.IsCambiatoPrezzoNetto || r.IsCambiatoPrezzoLordo || r.IsCambiatoScontoORicarica1);

            r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = -10;
            Assert.True(r.IsCambiatoPrezzoNetto && r.IsCambiatoScontoORicarica2);
            Assert.False(r.IsCambiatoPrezzoLordo || r.IsCambiatoScontoORicarica1);
        }

        // The flat exchange views of a header carry the delivery address's postal code, province and
        // municipality with the rest of the address.
        [Fact]
        public void LeTestatePiatteRiportanoCapProvinciaEComuneDellIndirizzo()
        {
            var t = new TestataOrdine();
            t.IndirizzoDoc = new Indirizzo { CAP = "24121", Provincia = "BG", Comune = "Bergamo", Citta = "Bergamo" };

            var ddt = new TestataDocumentoDDTFATTConInfo(t);
            var ordine = new TestataConInfoConsegna(t);

            Assert.Equal(new[] { "24121", "BG", "Bergamo" }, new[] { ddt.CAPIndirizzo, ddt.ProvinciaIndirizzo, ddt.ComuneIndirizzo });
            Assert.Equal(new[] { "24121", "BG", "Bergamo" }, new[] { ordine.CAPIndirizzo, ordine.ProvinciaIndirizzo, ordine.ComuneIndirizzo });
        }
    }
}
