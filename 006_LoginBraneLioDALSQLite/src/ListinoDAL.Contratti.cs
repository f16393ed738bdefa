/*
 * Reads contract pricing data from the local SQLite database: contract headers for a client, rows
 * of one contract, and rows from the article table MYCONTR2. Each method builds a SQL string and
 * may append a date-validity condition. It then appends the ORDER BY through
 * SupportDAL.AccodaSQLStatement, binds parameters on a command over the connection returned by
 * SQLiteSingleConnection, and maps each reader row into a new entity added to a list. Every query
 * filters on the company code of Ambiente.UtenteCorrente, which is read on each call. Row types
 * travel between the TipoRigaContratto enum and the codes "0" to "4" stored in CAMBI_DSCON. The
 * enum-to-code direction is in GetRigheContratto and the reverse is in GetListaRigheContratto, so
 * both tables must change together.
 */
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        /// <summary>
        /// Returns the rows of one contract that have the requested row type and are valid on the
        /// pricing date. Results are ordered by start date descending and then by row number, so
        /// rows with the most recent start come first. The list is always new and is empty, never
        /// null, when nothing matches.
        /// </summary>
        public List<RigaContratto> GetRigheContratto(string pIdContratto, DateTime pDataPrezzatura, TipoRigaContratto pTipoRigaContratto, string pCodiceAmbitoConttratto)
        {
            List<RigaContratto> Risultato = new List<RigaContratto>();
            RigaContratto riga = null;
            string strSQL = string.Empty;

            #region Comando SQL

            // The IFNULL tests drop rows whose start or end is null or zero, so only fully dated
            // rows reach the BETWEEN. The BETWEEN includes both ends, so a row ending on the
            // pricing day still matches.
            strSQL = @" SELECT
                                        ANA.NRIGA
                                       ,ANA.TRIGA
                                       ,ANA.CTIPO_DSCON
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CPERC_OVALO
                                       ,ANA.CAMBI_DSCON
                                       ,ANA.CRIFE_DAMBI
                                    FROM
                                        MYCONTR1 ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm
                                    AND ANA.CAMBI_DSCON = @cambi_dscon
                                    AND NOT IFNULL(ANA.SUTIL,0) == 0
                                    AND NOT IFNULL(ANA.FUTIL,0) == 0
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL";

            // Only specific types narrow by scope code. With Tutto, every row whose CAMBI_DSCON is
            // "0" is returned, whatever its CRIFE_DAMBI.
            if (pTipoRigaContratto != TipoRigaContratto.Tutto)
            {
                string strCondition = "AND ANA.CRIFE_DAMBI = @crife_dambi";
                
                // AccodaSQLStatement changes strSQL in place through ref. This condition has to be
                // appended before the ORDER BY below, because an AND placed after ORDER BY would
                // make the statement invalid.
                SupportDAL.AccodaSQLStatement(ref strSQL, strCondition);
            }

            string strOrderBy = @"       ORDER BY
                                        ANA.SUTIL DESC
                                       ,ANA.NRIGA";

            SupportDAL.AccodaSQLStatement(ref strSQL, strOrderBy);

            #endregion

            // Only the command sits in the using block. The connection comes from
            // SQLiteSingleConnection for the configured connection string and is not disposed
            // here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);

                // The parameter is added under the same test as the SQL fragment, so the
                // @crife_dambi placeholder and its value always appear together. A null scope code
                // is bound as an empty string, which matches only rows whose CRIFE_DAMBI is
                // exactly empty, not NULL ones.
                if (pTipoRigaContratto != TipoRigaContratto.Tutto)
                {
                    SupportDAL.AddParameter(cmd, "crife_dambi", pCodiceAmbitoConttratto ?? string.Empty);
                }

                string cambi_dscon = string.Empty;

                // Translates the enum into the stored code. For example, Marchio gives "2", so the
                // query keeps rows with CAMBI_DSCON = '2'. Any enum value outside these five cases
                // throws before the query runs.
                switch (pTipoRigaContratto)
                {
                    case TipoRigaContratto.Articolo:
                        cambi_dscon = "1";
                        break;
                    case TipoRigaContratto.Marchio:
                        cambi_dscon = "2";
                        break;
                    case TipoRigaContratto.Tutto:
                        cambi_dscon = "0";
                        break;
                    case TipoRigaContratto.Gruppo:
                        cambi_dscon = "3";
                        break;
                    case TipoRigaContratto.SottoGruppo:
                        cambi_dscon = "4";
                        break;
                    default:
                        throw new Exception("Tipo Riga Contratto " + pTipoRigaContratto.ToString() + " non prevista.");
                }

                SupportDAL.AddParameter(cmd, "cambi_dscon", cambi_dscon);
                // Only the date part is bound. A pricing moment of 15:30 is therefore compared as
                // midnight of that day.
                SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Date);

                using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
                {
                    while (dr.Read())
                    {
                        riga = new RigaContratto();

                        // Id and TipoRiga are copied from the arguments rather than read from the
                        // row, and IsValoreOPercentuale is fixed at false.
                        riga.Id = pIdContratto;
                        // Convert.ToInt32 throws if NRIGA is NULL, while Convert.ToString turns a
                        // NULL TRIGA or CTIPO_DSCON into an empty string.
                        riga.IdRiga = Convert.ToInt32(dr["NRIGA"]);
                        riga.Descrizione = Convert.ToString(dr["TRIGA"]);
                        riga.CodiceTipoSconto = Convert.ToString(dr["CTIPO_DSCON"]);
                        riga.DataInizioValidita = dr["SUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["SUTIL"]);
                        riga.DataFineValidita = dr["FUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["FUTIL"]);
                        // A NULL surcharge or discount becomes 0 rather than leaving the row out.
                        riga.RicaricaOSconto = dr["PRICA_OSCON_1"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PRICA_OSCON_1"]);
                        riga.IsValoreOPercentuale = false;
                        riga.TipoRiga = pTipoRigaContratto;
                        riga.CodiceAmbito = Convert.ToString(dr["CRIFE_DAMBI"]);

                        Risultato.Add(riga);
                    }
                }
            }

            return Risultato;
        }

        /// <summary>
        /// Restituisce la lista dei testate sconto/magg per il cliente indicato.
        /// </summary>
        /// <param name="pCliente">L'oggetto cliente richiesto. La ricerca viene fatta tramite il campo CodiceInterno del campo in questione.</param>
        /// <param name="pDataPrezzatura">Se formalizzato, viene fatto il controllo sulla data dei contratti, 
        /// altrimenti viene restituito l'elenco completo dei contratti associati al cliente.</param>
        /// <returns>La lista dei contratti.</returns>
        public List<TestataContratto> GetListaTestateContrattoXCliente(Cliente pCliente, DateTime? pDataPrezzatura)
        {
            // Reads the contract headers in MYCONTTE that belong to the client's CodiceInterno,
            // within the current user's company.
            List<TestataContratto> Risultato = new List<TestataContratto>();
            TestataContratto testata = null;
            string strSQL = @" SELECT
                                        ANA.CCONT_SCOMM
                                       ,ANA.TCONT_SCOMM
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CTIPO_DCONT
                                       ,ANA.CCODI_DAGEN
                                    FROM
                                        MYCONTTE ANA
                                    WHERE
                                        ANA.CSOCI = @csoci
                                    AND ANA.CANAG_SCLIE = @canag_sclie";


            // With a date, a header must have both validity dates and must contain that day, both
            // ends included. Without a date, every header of the client is returned, including
            // undated ones. Unlike GetRigheContratto, this test checks only for NULL and does not
            // exclude zero dates.
            if (pDataPrezzatura.HasValue)
            {
                string strCondition = @" AND ANA.SUTIL IS NOT NULL
                                    AND ANA.FUTIL IS NOT NULL
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL";

                SupportDAL.AccodaSQLStatement(ref strSQL, strCondition);
            }

            // Sorted ascending by start and then end. SQLite sorts NULLs first in ascending order,
            // so when no date is given, undated headers lead the list.
            string strOrderBy = @" ORDER BY
                                        ANA.SUTIL
                                       ,ANA.FUTIL";

            SupportDAL.AccodaSQLStatement(ref strSQL, strOrderBy);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // pCliente is dereferenced here, so a null client throws before the query runs.
                SupportDAL.AddParameter(cmd, "canag_sclie", pCliente.CodiceInterno);
                // Bound only when the date condition, and with it the @dprzc_ddocu placeholder,
                // has been appended.
                if (pDataPrezzatura.HasValue)
                {
                    SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Value.Date);
                }

                using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
                {
                    while (dr.Read())
                    {
                        testata = new TestataContratto();
                        // The client code comes from the argument. CCODI_DAGEN fills CodiceZona
                        // and CTIPO_DCONT fills IdContrattoSpeciali.
                        testata.CodiceClienteInterno = pCliente.CodiceInterno;
                        testata.CodiceZona = Convert.ToString(dr["CCODI_DAGEN"]);
                        testata.DataInizioValidita = dr["SUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["SUTIL"]);
                        testata.DataFineValidita = dr["FUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["FUTIL"]);
                        testata.Descrizione = Convert.ToString(dr["TCONT_SCOMM"]);
                        testata.Id = Convert.ToString(dr["CCONT_SCOMM"]);
                        testata.IdContrattoSpeciali = Convert.ToString(dr["CTIPO_DCONT"]);
                        testata.RicaricaOSconto = dr["PRICA_OSCON_1"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PRICA_OSCON_1"]);

                        Risultato.Add(testata);
                    }
                }
            }
            return Risultato;
        }

        /// <summary>
        /// Restituisce la lista delle righe del contratto indicato.
        /// </summary>
        /// <param name="pIdContratto">Identificativo del contratto da ricercare.</param>
        /// <param name="pDataPrezzatura">Se formalizzato, viene fatto il controllo sulla data del contratto, 
        /// altrimenti viene restituito l'elenco completo dei contratti.</param>
        /// <returns>La lista delle righe contratto.</returns>
        public List<RigaContratto> GetListaRigheContratto(string pIdContratto, DateTime? pDataPrezzatura)
        {
            // Returns the rows of one contract in MYCONTR1 for every row type, optionally limited
            // to those valid on a date. Each row's type is derived from its stored code rather
            // than taken from an argument.
            List<RigaContratto> Risultato = new List<RigaContratto>();
            RigaContratto riga = null;
            string strSQL = string.Empty;

            #region Comando SQL

            strSQL = @" SELECT
                                        ANA.NRIGA
                                       ,ANA.TRIGA
                                       ,ANA.CTIPO_DSCON
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CPERC_OVALO
                                       ,ANA.CAMBI_DSCON
                                       ,ANA.CRIFE_DAMBI
                                    FROM
                                        MYCONTR1 ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm";

            // Same validity test as for headers: both dates must be non-NULL and must contain the
            // pricing day. With no date, undated rows are returned too.
            if (pDataPrezzatura.HasValue)
            {
                string strCondition = @" AND ANA.SUTIL IS NOT NULL
                                    AND ANA.FUTIL IS NOT NULL
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL";

                SupportDAL.AccodaSQLStatement(ref strSQL, strCondition);
            }

            // Ordered by row number only, so rows of different types are interleaved by NRIGA.
            string strOrderBy = @" ORDER BY
                                        ANA.NRIGA";

            SupportDAL.AccodaSQLStatement(ref strSQL, strOrderBy);

            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);
                if (pDataPrezzatura.HasValue)
                {
                    SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Value.Date);
                }

                using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
                {
                    while (dr.Read())
                    {
                        riga = new RigaContratto();

                        riga.Id = pIdContratto;
                        riga.IdRiga = Convert.ToInt32(dr["NRIGA"]);
                        riga.Descrizione = Convert.ToString(dr["TRIGA"]);
                        riga.CodiceTipoSconto = Convert.ToString(dr["CTIPO_DSCON"]);
                        riga.DataInizioValidita = dr["SUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["SUTIL"]);
                        riga.DataFineValidita = dr["FUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["FUTIL"]);
                        riga.RicaricaOSconto = dr["PRICA_OSCON_1"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PRICA_OSCON_1"]);
                        riga.IsValoreOPercentuale = false;
                        riga.CodiceAmbito = Convert.ToString(dr["CRIFE_DAMBI"]);

                        // Reverses the code table in GetRigheContratto. For example, "3" becomes
                        // Gruppo. Any other value throws, including NULL, which Convert.ToString
                        // turns into an empty string. The exception ends the read, and the rows
                        // already collected are not returned.
                        string cambi_dscon = Convert.ToString(dr["CAMBI_DSCON"]);
                        switch (cambi_dscon)
                        {
                            case "0":
                                riga.TipoRiga = TipoRigaContratto.Tutto;
                                break;
                            case "1":
                                riga.TipoRiga = TipoRigaContratto.Articolo;
                                break;
                            case "2":
                                riga.TipoRiga = TipoRigaContratto.Marchio;
                                break;
                            case "3":
                                riga.TipoRiga = TipoRigaContratto.Gruppo;
                                break;
                            case "4":
                                riga.TipoRiga = TipoRigaContratto.SottoGruppo;
                                break;
                            default:
                                throw new Exception("Tipo Riga Contratto " + cambi_dscon + " non prevista.");
                        }

                        Risultato.Add(riga);
                    }
                }
            }
            return Risultato;
        }

        /// <summary>
        /// Restituisce la lista delle righe del contratto indicato.
        /// </summary>
        /// <param name="pIdContratto">Identificativo del contratto da ricercare.</param>
        /// <param name="pDataPrezzatura">Se formalizzato, viene fatto il controllo sulla data del contratto, 
        /// altrimenti viene restituito l'elenco completo dei contratti.</param>
        /// <returns>La lista delle righe contratto.</returns>
        public List<RigaContrattoArticolo> GetListaRigheContrattoArticoli(string pIdContratto, DateTime? pDataPrezzatura)
        {
            // Mirrors GetListaRigheContratto, but reads the table MYCONTR2 and builds
            // RigaContrattoArticolo objects. The date filter and ordering by row number work the
            // same way.
            List<RigaContrattoArticolo> Risultato = new List<RigaContrattoArticolo>();
            RigaContrattoArticolo riga = null;
            string strSQL = string.Empty;

            #region Comando SQL

            strSQL = @" SELECT
                                        ANA.NRIGA
                                       ,ANA.TRIGA
                                       ,ANA.CTIPO_DSCON
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CPERC_OVALO
                                       ,ANA.CAMBI_DSCON
                                       ,ANA.CRIFE_DAMBI
                                    FROM
                                        MYCONTR2 ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm";

            if (pDataPrezzatura.HasValue)
            {
                string strCondition = @" AND ANA.SUTIL IS NOT NULL
                                    AND ANA.FUTIL IS NOT NULL
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL";

                SupportDAL.AccodaSQLStatement(ref strSQL, strCondition);
            }

            string strOrderBy = @" ORDER BY
                                        ANA.NRIGA";

            SupportDAL.AccodaSQLStatement(ref strSQL, strOrderBy);

            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);
                if (pDataPrezzatura.HasValue)
                {
                    SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Value.Date);
                }

                using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
                {
                    while (dr.Read())
                    {
                        riga = new RigaContrattoArticolo();

                        riga.Id = pIdContratto;
                        riga.IdRiga = Convert.ToInt32(dr["NRIGA"]);
                        riga.Descrizione = Convert.ToString(dr["TRIGA"]);
                        riga.CodiceTipoSconto = Convert.ToString(dr["CTIPO_DSCON"]);
                        riga.DataInizioValidita = dr["SUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["SUTIL"]);
                        riga.DataFineValidita = dr["FUTIL"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(dr["FUTIL"]);
                        riga.RicaricaOSconto = dr["PRICA_OSCON_1"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PRICA_OSCON_1"]);
                        riga.IsValoreOPercentuale = false;
                        // CAMBI_DSCON is selected, but TipoRiga is not set here, so each article
                        // row keeps the default value set by its constructor.
                        riga.CodiceAmbito = Convert.ToString(dr["CRIFE_DAMBI"]);

                        Risultato.Add(riga);
                    }
                }
            }
            // Returns an empty list when the contract has no matching rows in MYCONTR2.
            return Risultato;
        }

    }
}
