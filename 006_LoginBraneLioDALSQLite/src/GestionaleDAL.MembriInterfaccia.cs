// Members of the shared DAL interfaces for GestionaleDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class GestionaleDAL
    {
        /// <summary>
        /// These explicit implementations are hidden from GestionaleDAL's own public surface and
        /// can be reached only through an IGestionaleDAL reference. Each throws at once, so no
        /// argument is checked, null arrays included, and no temporary table is read or written.
        /// </summary>
        EsitoInoltro IGestionaleDAL.CreaDocumento(TestataOrdine to, RigaOrdine[] aro, RigaDescrizioneAggiuntiva[] arda, RigaNuovoArticolo[] arna, int IdElaborazioneBMS) => throw new NotSupportedException();
        /// <summary>
        /// The shorter CreaDocumento overload, without new-article rows, throws in the same way, so
        /// neither shape of document creation works through this class.
        /// </summary>
        EsitoInoltro IGestionaleDAL.CreaDocumento(TestataOrdine to, RigaOrdine[] aro, RigaDescrizioneAggiuntiva[] arda, int IdElaborazioneBMS) => throw new NotSupportedException();
        EsitoInoltro IGestionaleDAL.CreaRiferimentoAziendale(RiferimentoAziendale ra, int IdElaborazioneBMS) => throw new NotSupportedException();
        /// <summary>
        /// All four delete members for temporary data throw before deleting anything. A sequence of
        /// cleanup calls therefore stops at the first one unless the caller catches the exception.
        /// </summary>
        void IGestionaleDAL.EliminaDescrizioniAggiuntiveDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, Int32? IdRigaDocumento, Int32? IdRigaDescrizioneAggiuntiva) => throw new NotSupportedException();
        void IGestionaleDAL.EliminaNuovoArticoloDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, Int32? IdRigaDocumento) => throw new NotSupportedException();
        void IGestionaleDAL.EliminaRigheDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, Int32? IdRiga) => throw new NotSupportedException();
        void IGestionaleDAL.EliminaTestataDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        Cliente IGestionaleDAL.GetClienteByIDElaborazioneBMS(int idElaborazioneBMS, int progressivoElaborazioneBMS) => throw new NotSupportedException();
        List<string[]> IGestionaleDAL.GetCodiciClienteEIndirizziFromIDElaborazione(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        /// <summary>
        /// None of the three id generators returns a number. A caller that derives later keys from
        /// these ids gets the exception instead of a value.
        /// </summary>
        int IGestionaleDAL.GetIdElaborazioneBMS() => throw new NotSupportedException();
        int IGestionaleDAL.GetIdElaborazioneTicketBMS() => throw new NotSupportedException();
        int IGestionaleDAL.GetIdUnivocoTicket() => throw new NotSupportedException();
        /// <summary>
        /// The ref arguments keep exactly the values the caller passed, because the exception is
        /// raised before any assignment to them.
        /// </summary>
        void IGestionaleDAL.GetInfoTestatXCalcoloTotali(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, ref GrigliaSconti ScontiTestata, ref Valuta ValutaTestata, ref Decimal SpeseDiTrasporto, ref Decimal PercentualeSpeseDiTrasporto) => throw new NotSupportedException();
        List<EsitoInoltro> IGestionaleDAL.GetListaElaborazioniTerminate() => throw new NotSupportedException();
        List<Tuple<ChiaveDocumento, ChiaveDocumento>> IGestionaleDAL.GetListaPkOrdiniDaPkPreventiviBraneLio() => throw new NotSupportedException();
        RigaDescrizioneAggiuntiva[] IGestionaleDAL.GetListaRigheDescrizioniAggiuntiveDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        RigaNuovoArticolo[] IGestionaleDAL.GetListaRigheNuoviArticoliDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        /// <summary>
        /// Read members that would return arrays or lists give neither an empty collection nor
        /// null. Code that loops over their result must handle the exception instead.
        /// </summary>
        RigaOrdine[] IGestionaleDAL.GetListaRigheOrdineDaTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, Boolean IsPopolaSottoEntita) => throw new NotSupportedException();
        List<TestataOrdine> IGestionaleDAL.GetListaTestateDaTemporanea(String StatoElaborazione, Boolean IsPopolaSottoEntita, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, DateTime? DataInserimentoRecordIniziale, DateTime? DataInserimentoRecordFinale, int? IdElaborazioneBMS, int? ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        EsitoInoltro IGestionaleDAL.GetStatoInoltroInterrotto(int IdElaborazioneBMS) => throw new NotSupportedException();
        InfoInoltroRecord IGestionaleDAL.GetStatoInoltroInterrottoIntervento(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        EsitoInoltro IGestionaleDAL.GetStatoInoltroInterrottoRiferimetoAziendale(int IdElaborazioneBMS) => throw new NotSupportedException();
        InfoInoltroRecord IGestionaleDAL.GetTicketStatoInoltroInterrotto(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        Decimal[] IGestionaleDAL.GetTotaliDocumentoTemporaneo(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        /// <summary>
        /// Both Innesca members throw, so this class never starts the creation of a customer, an
        /// address or an intervention.
        /// </summary>
        InfoInoltroRecord IGestionaleDAL.InnescaCreazioneClienteEIndirizzi(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        InfoInoltroRecord IGestionaleDAL.InnescaCreazioneIntervento(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS) => throw new NotSupportedException();
        void IGestionaleDAL.InsertCliente(Cliente cliente) => throw new NotSupportedException();
        void IGestionaleDAL.InsertIndirizzoCliente(String CodiceInternoCliente, Indirizzo indirizzo) => throw new NotSupportedException();
        EsitoInoltro IGestionaleDAL.PrelevaDocumento(ChiaveDocumento pkDoc) => throw new NotSupportedException();
        /// <summary>
        /// Both SetElaborazioneTestataTemporanea overloads throw, whether given an EsitoInoltro or
        /// a state string, and so does SetStatoElaborazione below. No processing state is recorded
        /// through this class.
        /// </summary>
        void IGestionaleDAL.SetElaborazioneTestataTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, EsitoInoltro ei) => throw new NotSupportedException();
        void IGestionaleDAL.SetElaborazioneTestataTemporanea(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, String StatoElaborazione) => throw new NotSupportedException();
        void IGestionaleDAL.SetStatoElaborazione(int IdElaborazioneBMS, int ProgressivoElaborazioneBMS, string StatoElaborazione) => throw new NotSupportedException();
        /// <summary>
        /// The dbConnection argument is neither used nor closed here. It stays owned by the caller,
        /// who remains responsible for it even when this call throws.
        /// </summary>
        int IGestionaleDAL.UpdateOrdineDaPreventivoInTracking(Tuple<ChiaveDocumento, ChiaveDocumento> coppiaDoc, object dbConnection) => throw new NotSupportedException();
    }
}
