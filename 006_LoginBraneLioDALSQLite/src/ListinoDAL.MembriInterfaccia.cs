// Members of the shared DAL interfaces for ListinoDAL: those the device DAL lacks throw NotSupportedException.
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
    public partial class ListinoDAL
    {
        /// <summary>
        /// Record types of MYPRXPRZ in priority order: Codice is CTIPO_DRECO, Descrizione NORDI_DRECO.
        /// </summary>
        public List<CoppiaValori> GetListaPrioritaXTipoRecord()
        {
            // The list starts empty and is returned empty when the company has no MYPRXPRZ rows,
            // so callers get an empty list and never null.
            List<CoppiaValori> lista = new List<CoppiaValori>();
            // The query is limited to the current user's company through @csoci. The command runs
            // on the connection held by SQLiteSingleConnection, and only the command and the
            // reader are disposed by these using blocks.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                            PRI.CTIPO_DRECO
                                           ,PRI.NORDI_DRECO
                                        FROM
                                            MYPRXPRZ PRI
                                        WHERE
                                            PRI.CSOCI = @csoci
                                        ORDER BY
                                            PRI.NORDI_DRECO", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
                {
                    // Rows are added in NORDI_DRECO order, and both columns are read through
                    // SQLUtility.GetString, so the priority value reaches callers as the
                    // Descrizione string of each pair.
                    while (dr.Read())
                        lista.Add(new CoppiaValori(SQLUtility.GetString(dr["CTIPO_DRECO"], false), SQLUtility.GetString(dr["NORDI_DRECO"], false)));
                }
            }
            return lista;
        }

        /// <summary>
        /// Passes every argument unchanged to GetListaRecordDatiXPrezzatura, so this interface name
        /// and that method return the same records for the same inputs.
        /// </summary>
        public List<RecordDatiPrezzatura> GetListaRecordDatiXPrezzaturaXTipoRecord(int tipoRecord, string codiceInternoCliente, string categoriaScontoCliente, Listino listinoCliente, string codiceInternoArticolo, string categoriaDiScontoArticolo, DateTime dataInizioUtilizzo, DateTime dataFineUtilizzo)
        {
            return GetListaRecordDatiXPrezzatura(tipoRecord, codiceInternoCliente, categoriaScontoCliente, listinoCliente, codiceInternoArticolo, categoriaDiScontoArticolo, dataInizioUtilizzo, dataFineUtilizzo);
        }

        /// <summary>
        /// Runs the full header lookup of GetTestatePromozione and keeps only each header's Codice,
        /// in the CPROM order that query returns. With no matching header the list is empty.
        /// </summary>
        List<string> GetCodiciPromozione(TestataOrdine to, bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            return GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali).Select(x => x.Codice).ToList();
        }

        public bool IsPadrePromozionabile(TestataOrdine to, Articolo art)
        {
            // Channel filtering is switched off here by passing false and null, so every promotion
            // that otherwise fits the order is tested for the article, whatever its channel.
            return IsPadrePromozionabile(GetCodiciPromozione(to, false, null), art);
        }

        /// <summary>
        /// Number of the given promotions that have a row for the article.
        /// </summary>
        public int GetNrPromozioniAttivabili(List<string> listaPromozioni, Articolo art)
        {
            // Each code is tested alone by wrapping it in a one-element list, so the result counts
            // promotions and not rows. For example, with codes A, B and C where only A and C pass
            // IsPromozionabile, the result is 2. A null list gives 0, an empty list also gives 0,
            // and a code listed twice is counted twice.
            return listaPromozioni == null ? 0 : listaPromozioni.Count(p => IsPromozionabile(new List<string> { p }, art));
        }

        public int GetNrPromozioniAttivabiliXPadre(List<string> listaPromozioni, Articolo art)
        {
            // Counts in the same way, one code at a time, but tests each code with the parent
            // check IsPadrePromozionabile.
            return listaPromozioni == null ? 0 : listaPromozioni.Count(p => IsPadrePromozionabile(new List<string> { p }, art));
        }

        /// <summary>
        /// Loads the order's promotion codes with the given channel settings, then counts those
        /// active for the article; when no header matches, the count is 0.
        /// </summary>
        public int GetNrPromozioniAttivabili(TestataOrdine to, Articolo art, bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            return GetNrPromozioniAttivabili(GetCodiciPromozione(to, isAbilitatePromozioniXCanale, listaCanali), art);
        }

        /// <summary>
        /// Same as the overload above, but each code is tested with the parent check.
        /// </summary>
        public int GetNrPromozioniAttivabiliXPadre(TestataOrdine to, Articolo art, bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            return GetNrPromozioniAttivabiliXPadre(GetCodiciPromozione(to, isAbilitatePromozioniXCanale, listaCanali), art);
        }

        /// <summary>
        /// These members are implemented explicitly, so they can be reached only through an
        /// IListinoDAL reference, and there they always throw NotSupportedException.
        /// </summary>
        void IListinoDAL.DelRighePromozione(string codicePromozione, Boolean isRigaEstensione) => throw new NotSupportedException();
        void IListinoDAL.DelTestataPromozione(string codicePromozione) => throw new NotSupportedException();
        List<string> IListinoDAL.GetListaCodiciInterniArticoloXClienteDaScontiVenditaXIndirizzo(string codiceInternoCliente, string codiceIndirizzo) => throw new NotSupportedException();
        List<RigaListinoXCalcolo> IListinoDAL.GetListaRigheListinoXCalcoloListiniVarianti() => throw new NotSupportedException();
        List<RigaPromozione> IListinoDAL.GetListaRighePromozioneDaCreareXScaglioni(TestataPromozioneXCreazionePromozioni testataPromozione) => throw new NotSupportedException();
        List<string> IListinoDAL.GetListaTestatePromozione() => throw new NotSupportedException();
        List<TestataPromozioneXCreazionePromozioni> IListinoDAL.GetListaTestatePromozioneDaCreareXScaglioni(int tipoRecord, int nrGiorni) => throw new NotSupportedException();
        decimal IListinoDAL.GetPercentualeDiScontoPerModalitaPagamento(string pCodice) => throw new NotSupportedException();
        void IListinoDAL.InsertRigaPromozione(RigaPromozione rigaPromozione) => throw new NotSupportedException();
        void IListinoDAL.InsertRigheListinoPadri(List<RigaListinoXCalcolo> listaRigheListinoToInsert) => throw new NotSupportedException();
        void IListinoDAL.InsertTestataPromozione(TestataPromozione testataPromozione) => throw new NotSupportedException();
    }
}
