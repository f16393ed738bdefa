/*
 * Reads discount, exchange-rate and pricing data from the local SQLite database, and every query
 * is scoped to the current user's company code. Each public method builds a fixed SQL text and
 * binds named parameters through SupportDAL. It runs the query on the connection
 * SQLiteSingleConnection returns for the environment's connection string and maps the rows into
 * GrigliaSconti, CategoriaSconto or RecordDatiPrezzatura objects. The methods share no state
 * beyond the Ambiente environment and need no call order. When nothing matches, the result depends
 * on the method: null, an empty list, a zero rate or a grid left at its defaults.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using System.Data;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        #region metodi pubblici
        /// <summary>
        /// Consente di caricare la gliglia degli sconti
        /// </summary>
        /// <param name="CodiceInternoUtente"></param>
        /// <param name="CodiceInternoCliente"></param>
        /// <param name="CodiceInternoArticolo"></param>
        /// <param name="IsControlloXGruppoArticolo"></param>
        /// <param name="CodiceTipoArticolo"></param>
        /// <param name="CodiceCategoriaScontoVenditaArticolo"></param>
        /// <param name="CodiceCategoriaProvvigionaleArticolo"></param>
        /// <returns></returns>
        public GrigliaSconti GetScontoMassimo(
            string CodiceInternoUtente,
            string CodiceInternoCliente,
            string CodiceInternoArticolo,
            bool IsControlloXGruppoArticolo,
            string CodiceTipoArticolo,
            string CodiceCategoriaScontoVenditaArticolo,
            string CodiceCategoriaProvvigionaleArticolo
        )
        {
            // Stays null when the query finds no row, so callers get null rather than an all-zero
            // grid when no maximum-discount row matches.
            GrigliaSconti RetValue = null;

            // Every filter is an exact equality, so the bound codes must equal the stored codes.
            // Each slot is wrapped in IFNULL, so a stored NULL comes back as 0. When @bcont_dgrup
            // is 'N' the OR is already true and the EXISTS branch has no effect. When it is 'S'
            // the row passes only if MYARXGRU holds a row for the same company with article
            // @oarti_xgrup and BDELE 'S'.
            string SQL = @" SELECT
                                        IFNULL(TB1.PSCON_ORICA_1, 0) AS PSCON_ORICA_1
                                       ,IFNULL(TB1.PSCON_ORICA_2, 0) AS PSCON_ORICA_2
                                       ,IFNULL(TB1.PSCON_ORICA_3, 0) AS PSCON_ORICA_3
                                       ,IFNULL(TB1.PSCON_ORICA_4, 0) AS PSCON_ORICA_4
                                       ,IFNULL(TB1.PSCON_ORICA_5, 0) AS PSCON_ORICA_5
                                       ,IFNULL(TB1.PSCON_ORICA_6, 0) AS PSCON_ORICA_6
                                    FROM
                                        MYSCOMAX TB1
                                    WHERE
                                        TB1.CSOCI = @csoci
                                    AND TB1.CUSER = @cuser      
                                    AND TB1.CANAG_SCLIE = @canag_sclie
                                    AND TB1.CGRUP_DARTI = @cgrup_darti
                                    AND TB1.CTIPO_DARTI = @ctipo_darti
                                    AND TB1.CCATE_SSCVE = @ccate_sscve
                                    AND TB1.CCATE_SPROV = @ccate_sprov
                                    AND TB1.OARTI = @oarti                                          
                                    AND TB1.BATTI = 'S'    
                                    AND (     @bcont_dgrup = 'N' 
                                         OR EXISTS (SELECT 
                                                        1
                                                    FROM
                                                        MYARXGRU AXU
                                                    WHERE
                                                        AXU.CSOCI = TB1.CSOCI
                                                    AND AXU.OARTI = @oarti_xgrup
                                                    AND AXU.BDELE = 'S'
                                                   )
                                        )
                                    ORDER BY
                                        TB1.CGRUP_DARTI";

            // Empty or null codes become "0", so the equality filters match rows stored with the
            // "0" code for that criterion instead of matching nothing.
            if (string.IsNullOrEmpty(CodiceInternoUtente)) CodiceInternoUtente = "0";
            if (string.IsNullOrEmpty(CodiceInternoCliente)) CodiceInternoCliente = "0";
            if (string.IsNullOrEmpty(CodiceInternoArticolo)) CodiceInternoArticolo = "0";
            // The flag becomes the 'S'/'N' text that the query's @bcont_dgrup test compares
            // against.
            string bcont_dgrup = IsControlloXGruppoArticolo == true ? "S" : "N";
            if (string.IsNullOrEmpty(CodiceTipoArticolo)) CodiceTipoArticolo = "0";
            if (string.IsNullOrEmpty(CodiceCategoriaScontoVenditaArticolo)) CodiceCategoriaScontoVenditaArticolo = "0";
            if (string.IsNullOrEmpty(CodiceCategoriaProvvigionaleArticolo)) CodiceCategoriaProvvigionaleArticolo = "0";

            // With the group check off this stays "0" and has no effect, because the 'N' branch of
            // the OR already holds.
            string oarti_xgrup = "0";
            // With the group check on, the article code moves to the EXISTS lookup and the direct
            // OARTI filter drops to "0". Example: article "A12" with the check on binds oarti "0"
            // and oarti_xgrup "A12". Only the row stored for article "0" can then be read, and
            // only if A12 has a qualifying MYARXGRU entry.
            if (IsControlloXGruppoArticolo == true)
            {
                oarti_xgrup = CodiceInternoArticolo;
                CodiceInternoArticolo = "0";
            }

            // @cgrup_darti is bound to the "0" default, so the CGRUP_DARTI filter matches rows
            // stored with that default code.
            using (SqliteCommand sqlCmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from the current user, not from the arguments.
                SupportDAL.AddParameter(sqlCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(sqlCmd, "cuser", CodiceInternoUtente);
                SupportDAL.AddParameter(sqlCmd, "canag_sclie", CodiceInternoCliente);
                SupportDAL.AddParameter(sqlCmd, "cgrup_darti", "0");
                SupportDAL.AddParameter(sqlCmd, "bcont_dgrup", bcont_dgrup);
                SupportDAL.AddParameter(sqlCmd, "ctipo_darti", CodiceTipoArticolo);
                SupportDAL.AddParameter(sqlCmd, "ccate_sscve", CodiceCategoriaScontoVenditaArticolo);
                SupportDAL.AddParameter(sqlCmd, "ccate_sprov", CodiceCategoriaProvvigionaleArticolo);
                SupportDAL.AddParameter(sqlCmd, "oarti", CodiceInternoArticolo);
                SupportDAL.AddParameter(sqlCmd, "oarti_xgrup", oarti_xgrup);

                // Only the first returned row is read; any further matching rows are ignored.
                using (SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(sqlCmd))
                if (reader.HasRows)
                {
                    reader.Read();

                    RetValue = new GrigliaSconti();
                    RetValue.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_1"]);
                    RetValue.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_2"]);
                    RetValue.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_3"]);
                    RetValue.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_4"]);
                    RetValue.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_5"]);
                    RetValue.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_6"]);
                }
            }

            return RetValue;
        }

        /// <summary>
        /// Consente di ricavare la lista delle categorie di sconto di un indirizzo cliente
        /// </summary>
        /// <param name="CodiceInternoCliente"></param>
        /// <param name="CodiceIndirizzoCliente"></param>
        /// <returns></returns>
        public List<CategoriaSconto> GetListaScontiXCategorieDiScontoXIndirizzoCliente(string CodiceInternoCliente, string CodiceIndirizzoCliente, DateTime pDataPrezzatura)
        {
            // Starts empty and is returned as is when the client address has no discount
            // categories.
            List<CategoriaSconto> RetValue = new List<CategoriaSconto>();

            // The comma join with MYCATSCV on company and category code supplies the category
            // description. As with any inner join, a category with no MYCATSCV row drops out of
            // the result. The six discount slots are IFNULL-guarded, while commission, price list
            // and validity dates come back as stored.
            string SQL = @"  SELECT
                                         L.CCATE_SSCVE
                                        ,T.TCATE_SSCAV
                                        ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                        ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                        ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                        ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                        ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                        ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                        ,L.PPROV_SAGEN
                                        ,L.CTIPO_DLIST
                                        ,L.CLIST
                                        ,L.SUTIL
                                        ,L.FUTIL
                                    FROM
                                        MYSVXINC L
                                       ,MYCATSCV T
                                    WHERE 
                                        L.CSOCI = @csoci
                                    AND L.CANAG_SCLIE = @canag_sclie
                                    AND L.CINDI_DCLIE = @cindi_dclie
                                    AND T.CSOCI = L.CSOCI
                                    AND T.CCATE_SSCVE = L.CCATE_SSCVE";

            // Rows are filtered on company, client and address only; SUTIL and FUTIL are copied
            // into each category but do not restrict the rows.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", CodiceInternoCliente);
                SupportDAL.AddParameter(cmd, "cindi_dclie", CodiceIndirizzoCliente);

                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    // Each row gets its own CategoriaSconto with fresh Listino and GrigliaSconti
                    // objects, so no entity is shared between list entries.
                    CategoriaSconto categoria = new CategoriaSconto();
                    categoria.ListinoCorrente = new Listino();
                    categoria.Sconti = new GrigliaSconti();

                    categoria.Codice = SQLUtility.GetString(reader["CCATE_SSCVE"]);
                    categoria.Descrizione = SQLUtility.GetString(reader["TCATE_SSCAV"]);
                    categoria.Sconti.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_1"]);
                    categoria.Sconti.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_2"]);
                    categoria.Sconti.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_3"]);
                    categoria.Sconti.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_4"]);
                    categoria.Sconti.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_5"]);
                    categoria.Sconti.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_6"]);
                    categoria.ProvvigioneAgente = SQLUtility.GetDecimalWithNulleq0(reader["PPROV_SAGEN"]);
                    categoria.ListinoCorrente.Tipo = SQLUtility.GetString(reader["CTIPO_DLIST"]);
                    categoria.ListinoCorrente.Codice = SQLUtility.GetString(reader["CLIST"]);
                    // These validity dates are read with GetDateTimeOrNull, unlike the pricing
                    // records below, which use separate helpers for start and end.
                    categoria.InizioValidita = SQLUtility.GetDateTimeOrNull(reader["SUTIL"]);
                    categoria.FineValidita = SQLUtility.GetDateTimeOrNull(reader["FUTIL"]);

                    RetValue.Add(categoria);
                }
            }

            return RetValue;
        }

        /// <summary>
        /// Consente di ricavare il cambio di una valuta
        /// </summary>
        /// <param name="CodiceValuta"></param>
        /// <param name="DataCambio"></param>
        /// <returns></returns>
        public decimal GetCambio(string CodiceValuta, DateTime DataCambio)
        {
            // Starts at 0, which is also the result when no usable rate exists.
            decimal RetValue = 0;
            // The inner query keeps rates dated on or before @dcamb that are above zero, sorted
            // newest first, and LIMIT 1 takes the first. The result is the latest rate in force on
            // the requested date. Example: rates dated day 1 (1.08) and day 10 (1.10). A request
            // for day 5 returns 1.08, day 10 or later returns 1.10, and anything before day 1
            // returns no row.
            string SQL = @" SELECT
						        TEM.*	
					        FROM
						        (SELECT
						            ANA.ACAMB
						        FROM
						            MYCAMBIZ ANA
						        WHERE
						            ANA.CSOCI = @csoci
						        AND ANA.CVALU = @cvalu
						        AND ANA.DCAMB <= @dcamb
						        AND IFNULL(ACAMB, 0) > 0
						        ORDER BY
						            ANA.DCAMB DESC
						      ) TEM LIMIT 1";
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cvalu", CodiceValuta);
                SupportDAL.AddParameter(cmd, "dcamb", DataCambio);
                // A scalar query yields the first column of the first row; a null result means no
                // row qualified, and the method returns 0.
                object cambio = SupportDAL.GetSQLiteExecuteScalar(cmd);
                if (cambio != null)
                {
                    RetValue = SQLUtility.GetDecimalWithNulleq0(cambio);
                }
                else
                {
                    RetValue = 0;
                }
            }

            return RetValue;
        }

        public GrigliaSconti GetScontiAggiuntiviXIndirizzoCliente(string codiceInternoCliente, string codiceIndirizzo)
        {
            // Created up front so the method always returns a grid. When no address row matches,
            // the slots keep whatever GrigliaSconti sets by default.
            GrigliaSconti RetValue = new GrigliaSconti();
            // Any exception from building, running or reading the query is caught and discarded,
            // so the caller gets the grid in whatever state it had reached.
            try
            {
                // Only the two extra discount columns A and B are read, and they fill slots 1 and
                // 2; slots 3 to 6 are never set here. Both BDELE flags must be 'S' for the address
                // row to count.
                string SQL = @" SELECT
									    ANA.PSCON_ORICA_A 
                                       ,ANA.PSCON_ORICA_B                                 
									FROM
										MYINDCLI ANA
								    WHERE
								        ANA.CSOCI = @csoci
								    AND ANA.CANAG_SCLIE = @canag_sclie
								    AND ANA.CINDI_DCLIE = @cindi_dclie
                                    AND ANA.BDELE_SCLIE = 'S'
                                    AND ANA.BDELE_SINDI = 'S'";

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {
                    cmd.CommandType = CommandType.Text;

                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                    SupportDAL.AddParameter(cmd, "cindi_dclie", codiceIndirizzo);
                    using (SqliteDataReader reader = SupportDAL.GetDataReader(cmd))
                    if (reader.HasRows)
                    {
                        // Only the first matching address row is read.
                        reader.Read();
                        RetValue.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_A"]);
                        RetValue.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader["PSCON_ORICA_B"]);
                    }
                }
            }
            catch (Exception)
            {
            }

            return RetValue;
        }

        /// <summary>
        /// Consente di caricare la lista record che servono per le prezzature da applicare
        /// </summary>
        /// <param name="tipoRecord"></param>
        /// <param name="codiceInternoCliente"></param>
        /// <param name="categoriaScontoCliente"></param>
        /// <param name="listinoCliente"></param>
        /// <param name="codiceInternoArticolo"></param>
        /// <param name="categoriaDiScontoArticolo"></param>
        /// <param name="dataInizioUtilizzo"></param>
        /// <param name="dataFineUtilizzo"></param>
        /// <returns></returns>
        public List<RecordDatiPrezzatura> GetListaRecordDatiXPrezzatura(int? tipoRecord, string codiceInternoCliente, string categoriaScontoCliente, Listino listinoCliente, string codiceInternoArticolo, string categoriaDiScontoArticolo, DateTime? dataInizioUtilizzo, DateTime? dataFineUtilizzo)
        {
            // Starts empty and stays empty when no pricing record matches.
            List<RecordDatiPrezzatura> RetValue = new List<RecordDatiPrezzatura>();

            // Each record type decides which caller criteria must match. Types 1 to 6 need the
            // client, 7 to 12 the client discount category, and odd types 1 to 15 the client price
            // list type and code. Types 1, 2, 7, 8, 13 and 14 need the article, and 3, 4, 9, 10,
            // 15 and 16 the article discount category. Example: type 1 must match client, price
            // list and article, and type 14 only the article. A type outside every set passes on
            // company and dates alone.
            string SQL = @"  SELECT
									    REC.IDREC
									   ,REC.IDREC_SSECO
									   ,REC.CTIPO_DRECO
									   ,REC.CANAG_SCLIE
									   ,REC.CCATE_SCLIE
									   ,REC.OARTI
									   ,REC.PSCON_ORICA_1
									   ,REC.PSCON_ORICA_2
									   ,REC.PSCON_ORICA_3
									   ,REC.PSCON_ORICA_4
									   ,REC.PSCON_ORICA_5
									   ,REC.PSCON_ORICA_6
									   ,REC.APREZ
									   ,REC.SUTIL
									   ,REC.FUTIL
									   ,REC.QSCAG_SMAXX
									   ,REC.ASCON_ORICA_1
									   ,REC.CCATE_SSCVE
									   ,REC.BAMME_DZERO
									   ,REC.CTIPO_DLIST_C
									   ,REC.CLIST_SCLIE
									   ,REC.CTIPO_DLIST_R
									   ,REC.CLIST_SRIFE
									   ,PRI.NORDI_DRECO
									FROM
									    MYSCXTPR REC
									   ,MYPRXPRZ PRI
									WHERE
									    REC.CSOCI = @csoci
                                    AND REC.QSCAG_SMAXX = 0
									AND PRI.CSOCI = REC.CSOCI
									AND PRI.CTIPO_DRECO = REC.CTIPO_DRECO 
									AND (   REC.CTIPO_DRECO NOT IN (1,2,3,4,5,6)
										 OR REC.CANAG_SCLIE = @canag_sclie
										)
									AND (   REC.CTIPO_DRECO NOT IN (7,8,9,10,11,12)
										 OR REC.CCATE_SCLIE = @ccate_sclie
										)
									AND (   REC.CTIPO_DRECO NOT IN (1,3,5,7,9,11,13,15)
	                                         OR (    REC.CTIPO_DLIST_C = @ctipo_dlist_c
                                                 AND REC.CLIST_SCLIE = @clist_sclie
                                                )
									    )
									AND (   REC.CTIPO_DRECO NOT IN (1,2,7,8,13,14)
										 OR REC.OARTI = @oarti
									    )
									AND (   REC.CTIPO_DRECO NOT IN (3,4,9,10,15,16)
										 OR REC.CCATE_SSCVE = @ccate_sscve
									    ) 
									AND (   @ctipo_dreco IS NULL
									     OR REC.CTIPO_DRECO = @ctipo_dreco
									    )
									AND (    REC.SUTIL IS NULL
										  OR @sutil is null
										  OR REC.SUTIL <= @sutil
										)
									AND (    REC.FUTIL IS NULL
										  OR @futil is null
										  Or REC.FUTIL >= @futil
										)";

            // Only rows with QSCAG_SMAXX 0 are read, and each must join an MYPRXPRZ row of the
            // same type, which supplies NORDI_DRECO. A null tipoRecord lifts the type filter. A
            // null start or end, in the record or the argument, lifts that bound. Otherwise the
            // record must start on or before dataInizioUtilizzo and end on or after
            // dataFineUtilizzo. The query has no ORDER BY, so list order follows the reader.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                SupportDAL.AddParameter(cmd, "ccate_sclie", categoriaScontoCliente);
                // The ?. operator keeps a null listinoCliente from throwing here; null is then
                // passed for both price list parameters.
                SupportDAL.AddParameter(cmd, "ctipo_dlist_c", listinoCliente?.Tipo);
                SupportDAL.AddParameter(cmd, "clist_sclie", listinoCliente?.Codice);
                SupportDAL.AddParameter(cmd, "oarti", codiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "ccate_sscve", categoriaDiScontoArticolo);
                // tipoRecord is nullable so that a null can reach the @ctipo_dreco IS NULL test
                // and select every type.
                SupportDAL.AddParameter(cmd, "ctipo_dreco", tipoRecord);
                SupportDAL.AddParameter(cmd, "sutil", dataInizioUtilizzo);
                SupportDAL.AddParameter(cmd, "futil", dataFineUtilizzo);

                // Column ordinals are looked up once before the loop, so each row is read by index
                // rather than by name.
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                int IDRECColumnIndex = reader.GetOrdinal("IDREC");
                int IDREC_SSECOColumnIndex = reader.GetOrdinal("IDREC_SSECO");
                int CTIPO_DRECOColumnIndex = reader.GetOrdinal("CTIPO_DRECO");
                int CANAG_SCLIEColumnIndex = reader.GetOrdinal("CANAG_SCLIE");
                int CCATE_SCLIEColumnIndex = reader.GetOrdinal("CCATE_SCLIE");
                int OARTIColumnIndex = reader.GetOrdinal("OARTI");
                int PSCON_ORICA_1ColumnIndex = reader.GetOrdinal("PSCON_ORICA_1");
                int PSCON_ORICA_2ColumnIndex = reader.GetOrdinal("PSCON_ORICA_2");
                int PSCON_ORICA_3ColumnIndex = reader.GetOrdinal("PSCON_ORICA_3");
                int PSCON_ORICA_4ColumnIndex = reader.GetOrdinal("PSCON_ORICA_4");
                int PSCON_ORICA_5ColumnIndex = reader.GetOrdinal("PSCON_ORICA_5");
                int PSCON_ORICA_6ColumnIndex = reader.GetOrdinal("PSCON_ORICA_6");
                int APREZColumnIndex = reader.GetOrdinal("APREZ");
                int SUTILColumnIndex = reader.GetOrdinal("SUTIL");
                int FUTILColumnIndex = reader.GetOrdinal("FUTIL");
                int QSCAG_SMAXXColumnIndex = reader.GetOrdinal("QSCAG_SMAXX");
                int ASCON_ORICA_1ColumnIndex = reader.GetOrdinal("ASCON_ORICA_1");
                int CCATE_SSCVEColumnIndex = reader.GetOrdinal("CCATE_SSCVE");
                int BAMME_DZEROColumnIndex = reader.GetOrdinal("BAMME_DZERO");
                int CTIPO_DLIST_CColumnIndex = reader.GetOrdinal("CTIPO_DLIST_C");
                int CLIST_SCLIEColumnIndex = reader.GetOrdinal("CLIST_SCLIE");
                int CTIPO_DLIST_RColumnIndex = reader.GetOrdinal("CTIPO_DLIST_R");
                int CLIST_SRIFEColumnIndex = reader.GetOrdinal("CLIST_SRIFE");
                int NORDI_DRECOColumnIndex = reader.GetOrdinal("NORDI_DRECO");

                while (reader.Read())
                {
                    RecordDatiPrezzatura record = new RecordDatiPrezzatura();
                    record.Id = SQLUtility.GetString(reader[IDRECColumnIndex]);
                    record.IdSecondario = SQLUtility.GetString(reader[IDREC_SSECOColumnIndex]);
                    record.TipoRecord = SQLUtility.GetInt(reader[CTIPO_DRECOColumnIndex]);
                    record.CodiceInternoCliente = SQLUtility.GetString(reader[CANAG_SCLIEColumnIndex]);
                    record.CategoriaScontoCliente = SQLUtility.GetString(reader[CCATE_SCLIEColumnIndex]);
                    record.CodiceInternoArticolo = SQLUtility.GetString(reader[OARTIColumnIndex]);
                    record.Sconti = new GrigliaSconti();
                    // Unlike the other methods here, the six discount columns are not
                    // IFNULL-guarded in the SQL and are read with GetDecimal rather than the
                    // zero-for-null helper.
                    record.Sconti.ScontoORicarica1 = SQLUtility.GetDecimal(reader[PSCON_ORICA_1ColumnIndex]);
                    record.Sconti.ScontoORicarica2 = SQLUtility.GetDecimal(reader[PSCON_ORICA_2ColumnIndex]);
                    record.Sconti.ScontoORicarica3 = SQLUtility.GetDecimal(reader[PSCON_ORICA_3ColumnIndex]);
                    record.Sconti.ScontoORicarica4 = SQLUtility.GetDecimal(reader[PSCON_ORICA_4ColumnIndex]);
                    record.Sconti.ScontoORicarica5 = SQLUtility.GetDecimal(reader[PSCON_ORICA_5ColumnIndex]);
                    record.Sconti.ScontoORicarica6 = SQLUtility.GetDecimal(reader[PSCON_ORICA_6ColumnIndex]);
                    record.Prezzo = SQLUtility.GetDecimalWithNulleq0(reader[APREZColumnIndex]);
                    record.DataInizioUtilizzo = SQLUtility.GetDateTimeWithNulleqMinValue(reader[SUTILColumnIndex]);
                    record.DataFineUtilizzo = SQLUtility.GetDateTimeWithNulleqMaxValue(reader[FUTILColumnIndex]);
                    record.QuantitaScaglioneMax = SQLUtility.GetDecimalWithNulleq0(reader[QSCAG_SMAXXColumnIndex]);
                    record.AmmontareSconto1 = SQLUtility.GetDecimalWithNulleq0(reader[ASCON_ORICA_1ColumnIndex]);
                    record.CategoriaDiScontoArticolo = SQLUtility.GetString(reader[CCATE_SSCVEColumnIndex]);
                    record.IsAmmessoValore0 = SQLUtility.GetBoolean(reader[BAMME_DZEROColumnIndex], false);
                    // Two separate Listino objects are built. One holds the client price list the
                    // record was matched on (columns ending in C); the other holds the price list
                    // columns ending in R.
                    record.ListinoCliente = new Listino();
                    record.ListinoCliente.Tipo = SQLUtility.GetString(reader[CTIPO_DLIST_CColumnIndex]);
                    record.ListinoCliente.Codice = SQLUtility.GetString(reader[CLIST_SCLIEColumnIndex]);
                    record.ListinoXPrezzo = new Listino();
                    record.ListinoXPrezzo.Tipo = SQLUtility.GetString(reader[CTIPO_DLIST_RColumnIndex]);
                    record.ListinoXPrezzo.Codice = SQLUtility.GetString(reader[CLIST_SRIFEColumnIndex]);
                    // NORDI_DRECO comes from the MYPRXPRZ row joined on company and record type,
                    // so it follows the type rather than the individual record.
                    record.IdOrdinamento = SQLUtility.GetInt(reader[NORDI_DRECOColumnIndex]);

                    RetValue.Add(record);
                }
            }

            return RetValue;
        }
        #endregion
    }
}
