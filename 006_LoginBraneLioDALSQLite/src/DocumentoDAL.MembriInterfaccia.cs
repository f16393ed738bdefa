// Members of the shared DAL interfaces for DocumentoDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL
    {
        /// <summary>
        /// The customer's last-ordered lines of one article, newest first.
        /// </summary>
        public List<RigaOrdineUltimoOrdinato> GetUltimoOrdinatoClienteXArticolo(string codiceInternoCliente, string codiceInternoArticolo)
        {
            // Reuses GetListaRigheUltimoOrdinato with only the customer set and the other three
            // filters passed as null. It then keeps, in memory, the lines whose art_CodiceInterno
            // equals the requested code, and sorts them by DataRegistrazione, newest first. The ==
            // comparison is ordinal, so a code that differs only in case or padding matches
            // nothing. An unknown article gives an empty list, not an error.
            return GetListaRigheUltimoOrdinato(codiceInternoCliente, null, null, null)
                .Where(r => r.art_CodiceInterno == codiceInternoArticolo)
                .OrderByDescending(r => r.DataRegistrazione).ToList();
        }

        /// <summary>
        /// Every line type of the company, ordered as GetTipiRigaXCausaleDocumento orders them.
        /// </summary>
        public List<TipoRiga> GetTipiRiga()
        {
            // Rows are read straight into this new list, so a company with no line types gets an
            // empty list, never null.
            List<TipoRiga> lista = new List<TipoRiga>();
            // Only the command and the reader are disposed by this method. The connection returned
            // by SQLiteSingleConnection.GetConnection is not wrapped in a using here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                            TPR.CTIPO_DRIGD
                                           ,TPR.TTIPO_DRIGD
                                           ,TPR.BTIPO_DRIGD
                                           ,TPR.BTIPO_DMERC
                                        FROM
                                            MYTPRIGD TPR
                                        WHERE
                                            TPR.CSOCI = @csoci
                                        ORDER BY
                                            TPR.BTIPO_DMERC
                                           ,TPR.BTIPO_DRIGD", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from the current user, so Ambiente.UtenteCorrente must be
                // set before this call. Without this binding the @csoci placeholder in the WHERE
                // clause would have no value.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                using (SqliteDataReader reader = SupportDAL.GetDataReader(cmd))
                {
                    while (reader.Read())
                    {
                        TipoRiga tR = new TipoRiga();
                        // Convert.ToString turns a DBNull column into an empty string, so a NULL
                        // code, description or flag reaches TipoRiga as empty text rather than
                        // null.
                        tR.Codice = Convert.ToString(reader["CTIPO_DRIGD"]);
                        tR.Descrizione = Convert.ToString(reader["TTIPO_DRIGD"]);
                        tR.FlagTipoRiga = Convert.ToString(reader["BTIPO_DRIGD"]);
                        tR.FlagTipoMerce = Convert.ToString(reader["BTIPO_DMERC"]);
                        lista.Add(tR);
                    }
                }
            }
            return lista;
        }

        /// <summary>
        /// These are explicit interface implementations, so they do not appear on a reference typed
        /// as DocumentoDAL and can only be reached through IDocumentoDAL. There every call compiles
        /// but throws NotSupportedException at run time, before any database work. Code that holds
        /// this class as an IDocumentoDAL must not route these operations to it, and giving one
        /// real behaviour means replacing its throw in place.
        /// </summary>
        List<InfoRiassuntiveDoc> IDocumentoDAL.GetInfoRiassuntiveDdt(string codiceInternoCliente, string codiceIndirizzoCliente, DateTime? dataDocumentoInizio, DateTime? dataDocumentoFine, TipoDocumento tipoDocumento) => throw new NotSupportedException();
        List<RigaDDT> IDocumentoDAL.GetListaRigheDDTClienteIndirizzoXArticolo(string codiceInternoCliente, string codiceIndirizzo, DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale, string codiceInternoArticolo) => throw new NotSupportedException();
        List<RigaDocumentoCRM> IDocumentoDAL.GetListaRigheDDTClienteXArticolo(string codiceInternoCliente, string codiceIndirizzo, DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale, string codiceInternoArticolo) => throw new NotSupportedException();
        List<RigaOrdineConInfo> IDocumentoDAL.GetListaRigheOrdineClienteIndirizzoXArticolo(string codiceInternoCliente, string codiceIndirizzo, DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale, string codiceInternoArticolo) => throw new NotSupportedException();
        List<RigaOrdineFornitoreXarticolo> IDocumentoDAL.GetListaRigheOrdiniFornitoreArrivate(DateTime daData, List<string> ListaArtDaFiltrare) => throw new NotSupportedException();
        List<DettaglioRaggruppamento> IDocumentoDAL.GetListaRigheReclamiDaRigheDdt(List<ChiaveRigaDocumento> listaPkRigheDdtCompatibili, string causaleReclamo, string statoReclamo) => throw new NotSupportedException();
        List<ChiaveDocumento> IDocumentoDAL.GetPackingListsFromPkFattura(ChiaveDocumento pkFattura) => throw new NotSupportedException();
        List<Tuple<ChiaveRigaDocumento, string>> IDocumentoDAL.GetPkRigheDdt(DateTime dataInizio) => throw new NotSupportedException();
        List<Tuple<ChiaveRigaFatturaTracking, string>> IDocumentoDAL.GetPkRigheFatture(DateTime dataInizio) => throw new NotSupportedException();
        List<Tuple<ChiaveRigaDocumento, string>> IDocumentoDAL.GetPkRigheOrdini(DateTime dataInizio) => throw new NotSupportedException();
        List<Tuple<ChiaveRigaDocumento, string>> IDocumentoDAL.GetPkRighePreventivi(DateTime dataInizio) => throw new NotSupportedException();
        List<Tuple<ChiaveRigaDocumento, decimal>> IDocumentoDAL.GetQtaUtilizzateXReclami(string causaleReclamo, List<ChiaveRigaDocumento> le) => throw new NotSupportedException();
        TestataDocumento IDocumentoDAL.GetTestataDdt(ChiaveDocumento pkDoc) => throw new NotSupportedException();
        TestataDocumento IDocumentoDAL.GetTestataFatturaFromDDT(ChiaveDocumento testataDdtPkDocDefinitivo) => throw new NotSupportedException();
        /// <summary>
        /// The per-article variant above is answered from local data, but this parent-article
        /// variant is not served by this class.
        /// </summary>
        List<RigaOrdineUltimoOrdinato> IDocumentoDAL.GetUltimoOrdinatoClienteXArticoloPadre(string codiceInternoCliente, string codiceInternoArticolo) => throw new NotSupportedException();
        void IDocumentoDAL.InsertTrackingRigaDocumento(List<TrackingRigaDocumento> listTrackingRigaDocumento) => throw new NotSupportedException();
        void IDocumentoDAL.UpdateClienteEIndirizzoInOrdineProvvisorio(int IdElaborazione, int ProgressivoElaborazione, string CodiceInternoCliente, string CodiceIndirizzo) => throw new NotSupportedException();
        void IDocumentoDAL.UpdateCodiceModalitaPagamentoEsternTestata(int IdElaborazione, int ProgressivoElaborazione, string CodiceModalitaPagamentoEsterno) => throw new NotSupportedException();
        void IDocumentoDAL.UpdateDatiTransazionePagamentoTestata(int IdElaborazione, int ProgressivoElaborazione, string CodiceTransazionePagamento, bool IsTransazionePagamentoAvvenuta) => throw new NotSupportedException();
        void IDocumentoDAL.UpdateRiferimentoOrdineCliente(int IdElaborazione, int ProgressivoElaborazione, string Suffisso, int NumeroDocumento) => throw new NotSupportedException();
    }
}
