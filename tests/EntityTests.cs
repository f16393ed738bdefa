using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.DictionaryParametri;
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
            Assert.Equal("OC/2024/15", a.ToString());
            Assert.False(ChiaveDocumento.IsChiaveDocumentoValorizzata(new ChiaveDocumento()));
            Assert.False(ChiaveDocumento.IsChiaveDocumentoValorizzata(null));
        }

        // The parameter cache keeps the first value written for a key and finds it again
        // through a new key object.
        [Fact]
        public void ParametriDictionary_FirstWriteWins_LookupByNewKey()
        {
            var d = new ParametriDictionary();
            d.SetValore(TipoParametro.Alfanumerico, 7, "primo", true);
            d.SetValore(TipoParametro.Alfanumerico, 7, "secondo", true);
            Assert.True(d.GetValore(TipoParametro.Alfanumerico, 7, out string valore));
            Assert.Equal("primo", valore);
            Assert.False(d.GetValore(TipoParametro.Numerico, 7, out string mancante));
            Assert.Equal(string.Empty, mancante);
        }

        // Residual and fulfillable quantities of an order line feed the order-balance screens
        // and PDFs; size/colour parents are recognised by IdRigaDiRiferimento.
        [Fact]
        public void RigaOrdine_ResidualsAndMotherRows()
        {
            var r = new RigaOrdine { QuantitaImputata = 10, QuantitaBollettata = 4, QuantitaPreparataMaNonSpedita = 2, QuantitaResiduaDaPreparare = 4, QuantitaAssegnata = 1 };
            r.ValoreQuantitaPreparataMaNonSpedita = new decimal[] { 20, 4, 0 };
            r.ValoreQuantitaResiduaDaPreparare = new decimal[] { 40, 8, 0 };
            Assert.Equal(6, r.QuantitaResidua);
            Assert.Equal(3, r.QuantitaEvadibile);
            Assert.Equal(new decimal[] { 60, 12, 0 }, r.ValoreQuantitaResidua);
            var g = new RigaOrdineRaggruppata { Riga = r };
            Assert.True(g.IsRigaDaEstrarre(TipoFiltroXRigheOrdine.SoloConQtaResidua));
            Assert.False(g.IsRigaDaEstrarre(TipoFiltroXRigheOrdine.SoloSenzaQtaResidua));
            Assert.True(r.IsRigaMadre);
            var figlia = new RigaOrdine { IdRigaDiRiferimento = 1, CodiceTaglia = "42" };
            Assert.True(figlia.IsRigaFiglia && figlia.IsRigaConTagliaOColore);
        }

        // A clone is repriced on its own: changing its pricing leaves the original line alone.
        [Fact]
        public void RigaOrdine_CloneHasOwnPricing()
        {
            var r = new RigaOrdine();
            r.PrezzaturaImputata.Prezzo = 10;
            var c = (RigaOrdine)r.Clone();
            c.PrezzaturaImputata.Prezzo = 5;
            c.Valore[0] = 1;
            Assert.Equal(10, r.PrezzaturaImputata.Prezzo);
            Assert.Equal(0, r.Valore[0]);
        }

        // Search criteria are saved by name (ToString of the value) and read back by
        // GestioneUtility.GetTipoRicercaStringaFromString, which knows only the main names:
        // the other spellings with the same value must not take their place.
        [Fact]
        public void TipoRicercaStringa_SavedNamesAreTheMainOnes()
        {
            Assert.Equal(new[] { "Inizia", "Finisce", "Contiene", "Uguale", "Tutto" },
                Enumerable.Range(0, 5).Select(i => ((TipoRicercaStringa)i).ToString()));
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

        // The notice-board cell stores "attachment read" as an event code and looks for the same
        // event among those read back: the code written must read back as that event.
        [Fact]
        public void Evento_NoticeBoardReadEventReadsBack()
        {
            var codice = Evento.GetCodiceFromTipoEvento(TipoEvento.EventoSistemaVisioneAllegatoBacheca);
            Assert.Equal("BAC_LETT", codice);
            Assert.Equal(TipoEvento.EventoSistemaVisioneAllegatoBacheca, Evento.GetTipoEventoFromCodice(codice));
        }
    }
}
