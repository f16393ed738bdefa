/*
 * Reads a customer's sales data from a local SQLite database. It returns grouped agent and article
 * pairs taken from invoices or delivery notes, the key of the customer's latest invoice or
 * delivery note, and the commission bracket that applies to an agent. The list and last-document
 * methods start from a base SELECT and append filter fragments with SupportDAL, grouping or
 * ordering clauses last. They then bind the current user's company code and the customer's
 * internal code as named parameters on a connection obtained from Ambiente's connection string.
 * The ChiaveDocumento returned by the last-document methods has the same fields (causale, year,
 * number) that the row methods accept as pkDoc.
 */
namespace Login.BraneLio.DAL.SQLite {
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using Login.SQLite.Utility;
    using Mono.Data.Sqlite;    
    using System;
    using System.Collections.Generic;

    public partial class DocumentoDAL : IDocumentoDAL {
        #region IDocumentoDAL Membri di

        /// <summary>
        /// Returns one entry per distinct pair of agent code and article code found in the
        /// customer's invoice rows, ordered by article code. Each entry carries only those two
        /// codes. When pkDoc is given, only that invoice is searched and the date range is ignored.
        /// Otherwise the optional dates bound the registration date. With no matching rows the list
        /// comes back empty.
        /// </summary>
        public List<RigaOrdineRaggruppata> GetRigheVendutoDaFatture(Cliente ClienteCorrente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, ChiaveDocumento pkDoc) {
            List<RigaOrdineRaggruppata> Lista = new List<RigaOrdineRaggruppata>();

            string SQLStatement = string.Empty;

            // Invoice headers (TES) are joined to their rows (FRI) through OELEN and NPROG_IELEN,
            // to the customer address table (INC) through company and customer, and to the article
            // table (ART) through article code. Rows count only where INC has 'S' in both flags
            // and ART has 'S' in BDELE.
            string SQL = @" SELECT
                                        INC.CANAG_SAGEN
                                       ,ART.OARTI
                                    FROM
                                        MYFATTTE TES
                                       ,MYFATTRI FRI
                                       ,MYINDCLI INC
                                       ,MYARTMAG ART
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CANAG_SCLIE = @canag_sclie
                                    AND INC.CSOCI = TES.CSOCI
                                    AND INC.CANAG_SCLIE = TES.CANAG_SCLIE
                                    AND INC.BDELE_SCLIE = 'S'
                                    AND INC.BDELE_SINDI = 'S'
                                    AND FRI.CSOCI = TES.CSOCI
                                    AND FRI.OELEN = TES.OELEN
                                    AND FRI.NPROG_IELEN = TES.NPROG_IELEN
                                    AND ART.CSOCI = FRI.CSOCI
                                    AND ART.OARTI = FRI.OARTI
                                    AND ART.BDELE = 'S'";


            // A document key takes precedence over the dates: the two branches are exclusive, so
            // passing both pkDoc and dates filters by document alone.
            if (pkDoc != null) {

                DALParametro par = null;

                // Invoice headers keep the causale, year and number in CRIVA, YCALE_DRIVA and
                // NPROT_DRIVA. These are different column names from the delivery-note header,
                // even though the ChiaveDocumento fields are the same.
                par = new DALParametro("CRIVA", pkDoc.CausaleDocumento, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);


                // Year and number are passed as strings from their integer values. Unlike the
                // causale, they carry an extra true argument.
                par = new DALParametro("YCALE_DRIVA", pkDoc.AnnoDocumento.ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES", true);
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);

                par = new DALParametro("NPROT_DRIVA", pkDoc.NumeroDocumento.ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES", true);
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
            } else {

                if (DataRegistrazioneIniziale.HasValue) {

                    // The date is written into the SQL as text in yyyy-MM-dd form, followed by
                    // midnight. A start day D therefore includes every registration from D at
                    // 00:00:00 onward. The time part of the DateTime argument is discarded.
                    string pattern = string.Format("AND TES.DREGI_DMOCG >= DATETIME('{0} 00:00:00')", DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd")); ;

                    SupportDAL.AccodaSQLStatement(ref SQL, pattern);
                }

                if (DataRegistrazioneFinale.HasValue) {

                    // The end day is closed at 23:59:59, so registrations made at any time on that
                    // day up to that second are included.
                    string pattern = string.Format("AND TES.DREGI_DMOCG <= DATETIME('{0} 23:59:59')", DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd"));

                    SupportDAL.AccodaSQLStatement(ref SQL, pattern);
                }

            }

            // This clause is appended after every filter because GROUP BY and ORDER BY must follow
            // the WHERE conditions. The grouping collapses repeated agent and article pairs from
            // many invoice rows into a single result.
            SupportDAL.AccodaSQLStatement(ref SQL, @"GROUP BY
                      INC.CANAG_SAGEN
                     ,ART.OARTI 
                  ORDER BY
                      ART.OARTI");

            // Only the command is scoped by using. The connection comes from
            // SQLiteSingleConnection.GetConnection for the environment's connection string.
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(SQL, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString) )) 
            {
                // These names match @csoci and @canag_sclie in the base query and must be bound
                // before the reader runs. The company code comes from the current user, not from
                // the customer object.
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "canag_sclie", ClienteCorrente.CodiceInterno);

                SqliteDataReader dr = SupportDAL.GetDataReader(com);

                // Column ordinals are resolved once before the loop so each row is read by index.
                int ARTI_ord = dr.GetOrdinal("OARTI");
                int CAGEN_ord = dr.GetOrdinal("CANAG_SAGEN");

                while (dr.Read()) {

                    RigaOrdineRaggruppata Riga = new RigaOrdineRaggruppata();
                    // Convert.ToString turns a NULL column (DBNull) into an empty string, so a
                    // missing agent code yields "" rather than null.
                    Riga.Testata.CodiceInternoAgente = Convert.ToString(dr[CAGEN_ord]);
                    Riga.Riga.art.CodiceInterno = Convert.ToString(dr[ARTI_ord]);
                    Lista.Add(Riga);
                }

                return Lista;



            }
        }

        /// <summary>
        /// Returns the key of the customer's most recent invoice: its causale, year and number.
        /// Only the first row of a descending sort is read. With no invoice, the returned
        /// ChiaveDocumento is a freshly constructed one with no fields set here.
        /// </summary>
        public ChiaveDocumento GetUltimaFattura(Cliente ClienteCorrente) {

            ChiaveDocumento doc = new ChiaveDocumento();

            string SQLStatement = string.Empty;

            // The aliases give the invoice columns the same names as the delivery-note query, so
            // the reading code below uses CCAUS_SDOCU, YCALE and NPROT_DDOCU in both methods.
            string SQL = @"SELECT
                                       TES.CRIVA                     AS CCAUS_SDOCU
                                      ,TES.YCALE_DRIVA               AS YCALE
                                      ,TES.NPROT_DRIVA               AS NPROT_DDOCU
                                   FROM
                                       MYFATTTE TES
                                      ,MYINDCLI INC
                                   WHERE
                                       TES.CSOCI = @csoci
                                   AND TES.CANAG_SCLIE = @canag_sclie 
                                   AND INC.CSOCI = TES.CSOCI
                                   AND INC.CANAG_SCLIE = TES.CANAG_SCLIE
                                   AND INC.BDELE_SCLIE = 'S'
                                   AND INC.BDELE_SINDI = 'S'";

            // The latest registration date comes first. Ties are broken by year, then number, then
            // the OELEN and NPROG_IELEN header keys, all descending.
            SQLStatement = @" ORDER BY
                                      TES.DREGI_DMOCG DESC
                                     ,TES.YCALE_DRIVA DESC
                                     ,TES.NPROT_DRIVA DESC
                                     ,TES.OELEN DESC 
                                     ,TES.NPROG_IELEN DESC";
            //
            // accodiamo l'ordinamento per prendere l'ultima fattura
            //
            SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);

            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))) {
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "canag_sclie", ClienteCorrente.CodiceInterno);

                using (SqliteDataReader dr = SupportDAL.GetDataReader(com))

                if (dr.HasRows) {
                    // The reader has rows, so this first Read positions it on the top row of the
                    // descending sort.
                    dr.Read();
                    doc.CausaleDocumento = Convert.ToString(dr["CCAUS_SDOCU"]);
                    // A NULL year gives an empty string through ToString and becomes 0, as does an
                    // empty value; any other value must convert to an int.
                    doc.AnnoDocumento = string.IsNullOrEmpty(dr["YCALE"].ToString()) ? 0 : Convert.ToInt32(dr["YCALE"]);
                    doc.NumeroDocumento = string.IsNullOrEmpty(dr["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(dr["NPROT_DDOCU"]);

                }
            }
            return doc;
        }

        /// <summary>
        /// Works like the invoice version but over delivery-note headers (MYBOCLTE) and rows
        /// (MYBOCLRI), joined on company, causale, year and number. It returns distinct agent and
        /// article pairs ordered by article. Without pkDoc, the filters are document type, delivery
        /// address, registration dates and point of sale, each applied only when supplied.
        /// </summary>
        public List<RigaOrdineRaggruppata> GetRigheVendutoDDT(Cliente ClienteCorrente, Indirizzo IndirizzoClienteCorrente, TipoDocumento pTipoDocumento, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, string CodicePuntoVendita, ChiaveDocumento pkDoc) 
        {
            List<RigaOrdineRaggruppata> Lista = new List<RigaOrdineRaggruppata>();

            string SQLStatement = string.Empty;

            string SQL = @"   SELECT
                                            INC.CANAG_SAGEN               AS CANAG_SAGEN
                                           ,ANA.OARTI                     AS OARTI
                                        FROM
                                            MYBOCLRI RIG
                                           ,MYBOCLTE TES
                                           ,MYINDCLI INC
                                           ,MYARTMAG ANA
                                        WHERE
                                            TES.CSOCI = @csoci
                                        AND TES.CANAG_SCLIE = @canag_sclie
                                        AND INC.CSOCI = TES.CSOCI
                                        AND INC.CANAG_SCLIE = TES.CANAG_SCLIE
                                        AND INC.BDELE_SCLIE = 'S'
                                        AND INC.BDELE_SINDI = 'S'
                                        AND RIG.CSOCI = TES.CSOCI
                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                        AND RIG.YCALE = TES.YCALE
                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU
                                        AND ANA.CSOCI = RIG.CSOCI
                                        AND ANA.OARTI = RIG.OARTI
                                        AND ANA.BDELE = 'S' ";

            // As with invoices, a document key replaces every other filter. Type, address, dates
            // and point of sale are ignored when pkDoc is not null.
            if (pkDoc != null) {

                DALParametro par = null;

                par = new DALParametro("CCAUS_SDOCU", pkDoc.CausaleDocumento, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);


                par = new DALParametro("YCALE", pkDoc.AnnoDocumento.ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES", true);
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);

                par = new DALParametro("NPROT_DDOCU", pkDoc.NumeroDocumento.ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES", true);
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
            } else {

                // TipoDocumento.tuttiDocumenti means no type restriction. Any other value is
                // compared against CTIPO_DDOCU using the enum's integer value written as a string.
                if (pTipoDocumento != TipoDocumento.tuttiDocumenti) {

                    DALParametro par = new DALParametro("CTIPO_DDOCU", ((int)pTipoDocumento).ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                    SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                    SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
                }

                // A null address leaves all of the customer's delivery addresses in scope.
                // Otherwise only headers with that address code match.
                if (IndirizzoClienteCorrente != null) {
                    DALParametro par = new DALParametro("CINDI_DCLIE", IndirizzoClienteCorrente.Codice, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                    SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                    SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
                }

                if (DataRegistrazioneIniziale.HasValue) {

                    // Same day-boundary rule as for invoices, applied to the delivery-note
                    // registration column DREGI_DDOCU.
                    string pattern = string.Format("AND TES.DREGI_DDOCU >= DATETIME('{0} 00:00:00')", DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd")); ;

                    SupportDAL.AccodaSQLStatement(ref SQL, pattern);
                }

                if (DataRegistrazioneFinale.HasValue) {

                    string pattern = string.Format("AND TES.DREGI_DDOCU <= DATETIME('{0} 23:59:59')", DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd"));

                    SupportDAL.AccodaSQLStatement(ref SQL, pattern);
                }

                // Null or empty point-of-sale codes add no condition.
                if (!string.IsNullOrEmpty(CodicePuntoVendita)) {
                    DALParametro par = new DALParametro("CPVEN", CodicePuntoVendita, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                    SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                    SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
                }
            }
            // Appended after every optional filter so the grouping and ordering close the
            // statement.
            SupportDAL.AccodaSQLStatement(ref SQL, @"GROUP BY
                      INC.CANAG_SAGEN
                     ,ANA.OARTI 
                  ORDER BY
                      ANA.OARTI");

            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))) {
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "canag_sclie", ClienteCorrente.CodiceInterno);

                // The reader is used straight away and read forward only. Ordinals are taken from
                // the aliased column names.
                SqliteDataReader dr = SupportDAL.GetDataReader(com);

                int ARTI_ord = dr.GetOrdinal("OARTI");
                int CAGEN_ord = dr.GetOrdinal("CANAG_SAGEN");

                while (dr.Read()) {

                    RigaOrdineRaggruppata Riga = new RigaOrdineRaggruppata();
                    Riga.Testata.CodiceInternoAgente = Convert.ToString(dr[CAGEN_ord]);
                    Riga.Riga.art.CodiceInterno = Convert.ToString(dr[ARTI_ord]);
                    Lista.Add(Riga);
                }

                // Returns the list built in the loop, which is empty when nothing matches.
                return Lista;



            }
        }

        /// <summary>
        /// Returns the key of the customer's most recent delivery note, optionally narrowed by
        /// type, delivery address and point of sale. Unlike GetUltimaFattura, this query does not
        /// join the address table, so the 'S' flags there are not checked. The sort has no
        /// tie-breaker beyond year and number.
        /// </summary>
        public ChiaveDocumento GetUltimoDDT(Cliente ClienteCorrente, Indirizzo IndirizzoClienteCorrente, TipoDocumento pTipoDocumento, string CodicePuntoVendita) 
        {
            ChiaveDocumento doc = new ChiaveDocumento();

            string SQLStatement = string.Empty;

            string SQL = @"   SELECT
                                            TES.CCAUS_SDOCU               AS CCAUS_SDOCU
                                           ,TES.YCALE                     AS YCALE
                                           ,TES.NPROT_DDOCU               AS NPROT_DDOCU
                                        FROM
                                            MYBOCLTE TES
                                        WHERE
                                            TES.CSOCI = @csoci
                                        AND TES.CANAG_SCLIE = @canag_sclie ";


            // Same type rule as the row query: tuttiDocumenti skips the condition.
            if (pTipoDocumento != TipoDocumento.tuttiDocumenti) {

                DALParametro par = new DALParametro("CTIPO_DDOCU", ((int)pTipoDocumento).ToString(), TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
            }

            if (IndirizzoClienteCorrente != null) {
                DALParametro par = new DALParametro("CINDI_DCLIE", IndirizzoClienteCorrente.Codice, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
            }

            if (!string.IsNullOrEmpty(CodicePuntoVendita)) {
                DALParametro par = new DALParametro("CPVEN", CodicePuntoVendita, TipoRicercaStringa.UguaglianzaRigorosa, "TES");
                SQLStatement = SupportDAL.GetSQLStatement(Ambiente, par, false);
                SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);
            }

            //
            // accodiamo la dormula di ordinamento per prendere l'ulimo ddt utilizzato
            //
            SQLStatement = @" ORDER BY
                                      TES.DREGI_DDOCU DESC
                                     ,TES.YCALE DESC
                                     ,TES.NPROT_DDOCU DESC";
            SupportDAL.AccodaSQLStatement(ref SQL, SQLStatement);

            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))) {
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "canag_sclie", ClienteCorrente.CodiceInterno);

                using (SqliteDataReader dr = SupportDAL.GetDataReader(com))

                if (dr.HasRows) {
                    // Only the top row is read; it is the latest by registration date, then year,
                    // then number.
                    dr.Read();

                    doc.CausaleDocumento = Convert.ToString(dr["CCAUS_SDOCU"]);
                    // NULL or empty year and number become 0, as in the invoice method.
                    doc.AnnoDocumento = string.IsNullOrEmpty(dr["YCALE"].ToString()) ? 0 : Convert.ToInt32(dr["YCALE"]);
                    doc.NumeroDocumento = string.IsNullOrEmpty(dr["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(dr["NPROT_DDOCU"]);

                }
            }
            return doc;
        }


        /// <summary>
        /// Looks up the commission percentage for an agent, an article commission category and a
        /// date, given the discount applied. The header (PRT) must be valid on the date and match
        /// the category. From its bracket rows (PRR), the query keeps the one with the highest
        /// threshold not above the discount.
        /// </summary>
        public RigaProvvigioneXRigaOrdine GetRigaProvvigione(string CodiceInternoAgente, string CodiceCategoriaProvvigionaleArticolo, DateTime DataPrezzatura, decimal? QuantitaImputata, decimal? ScontoGlobaleApplicato) 
        {
            RigaProvvigioneXRigaOrdine RigaProvvigione = new RigaProvvigioneXRigaOrdine();

            //
            // se non c'è lo sconto globale, lo valorizzo a zero
            //
            if (ScontoGlobaleApplicato == null) {
                // With no discount given, only brackets whose threshold is 0 or less can match.
                ScontoGlobaleApplicato = 0;
            }
            // The NOT EXISTS removes any bracket that has a higher threshold still within the
            // discount. For thresholds 0, 5 and 10 and a discount of 7, brackets 0 and 5 pass the
            // first test, and 0 is then dropped because 5 is above it and not above 7, leaving 5.
            // When several headers are valid, the ORDER BY puts the one with the latest SUTIL
            // first.
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PRR.ORIGA_DPROV
                                       ,PRR.NRIGA_DSCAG
                                       ,PRR.QSCAG_SMAXS
                                       ,PRR.PPROV_SAGEN
                                    FROM
	                                    MYPROAGE PRT
                                       ,MYPRQAGE PRR
                                    WHERE
                                        PRT.CSOCI = @csoci
                                    AND PRT.CANAG_SAGEN = @pc_canag_sagen
                                    AND @dprzc_ddocu BETWEEN PRT.SUTIL
                                                     AND     PRT.FUTIL
                                    AND PRT.CCATE_SPROV = @pc_cate_sprov
                                    AND PRR.CSOCI = PRT.CSOCI
                                    AND PRR.ORIGA_DPROV = PRT.ORIGA_DPROV
                                    AND PRR.CANAG_SAGEN = PRT.CANAG_SAGEN
                                    AND PRR.QSCAG_SMAXS <= @qscag_smaxs
                                    AND NOT EXISTS (SELECT
					                                    1
		                                        FROM
                                                        MYPRQAGE PR1
					                                WHERE
                                                        PR1.CSOCI = PRR.CSOCI
					                                AND PR1.ORIGA_DPROV = PRR.ORIGA_DPROV
					                                AND PR1.CANAG_SAGEN = PRR.CANAG_SAGEN
                                                    AND PR1.QSCAG_SMAXS > PRR.QSCAG_SMAXS
                                                    AND PR1.QSCAG_SMAXS <= @qscag_smaxs
					                                )
                                    ORDER BY
                                        PRT.SUTIL DESC
                                       ,PRT.ORIGA_DPROV DESC
                                       ,PRR.NRIGA_DSCAG DESC", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))) {

                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "pc_canag_sagen", CodiceInternoAgente);
                // Date strips the time of day, so a pricing timestamp is compared as its calendar
                // day against SUTIL and FUTIL.
                SupportDAL.AddParameter(com, "dprzc_ddocu", DataPrezzatura.Date);
                SupportDAL.AddParameter(com, "pc_cate_sprov", CodiceCategoriaProvvigionaleArticolo);
                // The discount has been defaulted to 0 above, so Value cannot throw here.
                SupportDAL.AddParameter(com, "qscag_smaxs", ScontoGlobaleApplicato.Value);

                using (SqliteDataReader dr = SupportDAL.GetDataReader(com))

                if (dr.HasRows) {
                    // Only the first row is read: the most recent valid header, then the highest
                    // header and bracket numbers.
                    dr.Read();
                    RigaProvvigione.IdTestata = Convert.ToInt32(dr["ORIGA_DPROV"]);
                    RigaProvvigione.IdRiga = Convert.ToInt32(dr["NRIGA_DSCAG"]);
                    // NULL percentages become 0. The two identifiers are converted directly.
                    RigaProvvigione.PercentualeScontoMaxScaglione = dr["QSCAG_SMAXS"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["QSCAG_SMAXS"]);
                    RigaProvvigione.PercentualeProvvigioneAgente = dr["PPROV_SAGEN"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["PPROV_SAGEN"]);
                } else {
                    // When no bracket matches, every field is set to 0, so callers always receive
                    // an object with zero commission rather than null.
                    RigaProvvigione.IdTestata = 0;
                    RigaProvvigione.IdRiga = 0;
                    RigaProvvigione.PercentualeScontoMaxScaglione = 0;
                    RigaProvvigione.PercentualeProvvigioneAgente = 0;
                }
            }
            return RigaProvvigione;
        }

        #endregion
    }
}
