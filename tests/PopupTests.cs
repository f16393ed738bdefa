using System;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.RicercaProspect;
using BraneLio.Forms.UtilityMvvm;
using GalaSoft.MvvmLight.Ioc;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Xunit;

namespace BraneLio.Tests
{
    public class PopupTests
    {
        [Fact]
        public async Task ProspectSalvatoCompareNellElencoDellaFunzioneProspect()
        {
            var a = DocsTests.Workspace(DocsTests.Clienti);
            var ticket = new TestataTicket { CodiceSocietario = "01", AreaCompetenza = AreaTicket.Cliente, DataOraApertura = DateTime.Now, DataOraUltimaModifica = DateTime.Now, ProgressivoElaborazione = 1 };
            ticket.IdElaborazione = a.TicketDAL.GetNewId(false);
            ticket.PKRecord.Causale = "TICK"; ticket.PKRecord.Anno = DateTime.Now.Year; ticket.PkDocDefinitivo.CausaleDocumento = "";
            ticket.StatoTicket.Codice = "0"; ticket.TipoTicket.Codice = "0";
            new[] { "Bar Centrale", "01122334455", "BRCNTR", "Via Dante 3", "Como", "CO", "22100" }.CopyTo(ticket.NoteAlfaNumeriche, 0);
            GestioneTicket.InsertOrUpdateTicket(a, ticket);

            if (!SimpleIoc.Default.IsRegistered<FunctionRicercaProspectViewModel>()) new MyMbServiceLocator();
            var prospect = (FunctionRicercaProspectViewModel)SimpleIoc.Default.GetInstanceWithoutCaching(typeof(FunctionRicercaProspectViewModel));
            for (int i = 0; prospect.ListaProspect.TotaleProspect == null && i < 100; i++) await Task.Delay(20);
            var riga = prospect.ListaProspect.ProspectCollection.Single();
            Assert.Equal("Bar Centrale", riga.Descrizione);
            Assert.Equal("Via Dante 3 22100 Como (CO)", riga.IndirizzoCompleto);
        }
    }
}
