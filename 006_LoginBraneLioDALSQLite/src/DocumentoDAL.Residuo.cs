/*
 * Reads order data from a local SQLite database for the current company, whose code comes from
 * Ambiente.UtenteCorrente.CodiceSocietario and is bound as @csoci in every query here. Each method
 * builds a base SQL text and appends optional filter fragments through
 * SupportDAL.AccodaSQLStatement. Any ORDER BY or GROUP BY tail goes on last. It then creates a
 * command on the connection from SQLiteSingleConnection.GetConnection, binds the named parameters
 * and maps the reader rows into entities. One method returns a summed quantity instead of rows,
 * and one returns a single document key. Each method relies only on this.Ambiente, shared through
 * the partial class, so the calls can come in any order.
 */
namespace Login.BraneLio.DAL.SQLite
{
    using Login.BraneLio.Entity;
    using System;
    using System.Collections.Generic;

    public partial class DocumentoDAL : Login.BraneLio.Interface.IDocumentoDAL
    {
        /// <summary>
        /// Estrae i documenti non piu' esistenti in MYORCLTE, la cui data di fine elaborazione
        /// e' anteriore di almeno NrGiorni giorni alla data corrente
        /// </summary>
        public List<TestataOrdine> GetDocumentiNonPiuEsistentiInMYORCLTEDaNGiorni(int NrGiorni)
        {
            // Starts empty and is returned unchanged when no header matches, so callers get an
            // empty list rather than null.
            var documentiNonPiuEsistentiInTE = new List<TestataOrdine>();
            // Selects A_MYTESDOC headers of the current company that have no MYORCLTE header with
            // the same CCAUS_SDOCU, YCALE and NPROT_DDOCU and whose DFINE_DINOL is set and earlier
            // than the cutoff. The IS NOT NULL checks on the three key columns matter: a NULL
            // never compares equal, so without them a header with an incomplete key would always
            // pass the NOT EXISTS test and be returned. Only OELEN and NPROG_IELEN are read back.
            using (var command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(string.Concat(@" SELECT
                                         TES.OELEN
                                        ,TES.NPROG_IELEN
                                    FROM
                                         A_MYTESDOC TES
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CCAUS_SDOCU IS NOT NULL
                                    AND TES.YCALE IS NOT NULL
                                    AND TES.NPROT_DDOCU IS NOT NULL
                                    AND NOT EXISTS (SELECT
                                                        1
                                                    FROM
                                                        MYORCLTE DEF
                                                    WHERE
                                                        DEF.CSOCI = TES.CSOCI
                                                    AND DEF.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                                    AND DEF.YCALE = TES.YCALE
                                                    AND DEF.NPROT_DDOCU = TES.NPROT_DDOCU
                                                  )
                                    AND TES.DFINE_DINOL IS NOT NULL
                                    AND TES.DFINE_DINOL <  @dfine_dinol"), Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The company code filters the outer header, and the subquery inherits it through
                // DEF.CSOCI = TES.CSOCI, so headers of other companies are never compared.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The cutoff is now minus NrGiorni days. For example, with NrGiorni = 30 and a
                // call on day D at 15:00, it becomes day D-30 at 15:00 before the time is dropped
                // below. NrGiorni = 0 gives today. A negative value moves the cutoff into the
                // future, so more headers qualify.
                var dataCancellazioneDoc = DateTime.Now;
                dataCancellazioneDoc = dataCancellazioneDoc.AddDays(-NrGiorni);
                // Passing .Date makes the bound value midnight of the cutoff day, so the strict <
                // in the query keeps only headers finished before that day began. With the example
                // above, a header finished on day D-30 itself is not returned, while one finished
                // on day D-31 is.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "dfine_dinol", dataCancellazioneDoc.Date);

                // The reader is consumed row by row inside the command's using block, so the list
                // is fully filled before the command is disposed.
                var reader = Login.SQLite.Utility.SupportDAL.GetDataReader(command);
                while (reader.Read())
                {
                    // Each result row becomes a fresh TestataOrdine that carries only the
                    // elaboration identifiers; all its other properties keep their defaults.
                    var docTemp = new TestataOrdine();
                    // Every entry returned by this method has IsDefinitivoOProvvisorio set to
                    // false.
                    docTemp.IsDefinitivoOProvvisorio = false;
                    // Convert.ToInt32 throws on DBNull, so OELEN and NPROG_IELEN must be non-null
                    // numbers in every matching row for the loop to finish.
                    docTemp.IDElaborazione = Convert.ToInt32(reader["OELEN"]);
                    docTemp.ProgressivoElaborazione = Convert.ToInt32(reader["NPROG_IELEN"]);
                    documentiNonPiuEsistentiInTE.Add(docTemp);
                }
            }
            return documentiNonPiuEsistentiInTE;

        }
        /// <summary>
        /// Metodo che restituisce la quantità degli ordini del cliente aperti ancora da saldare
        /// </summary>
        /// <param name="ArticoloCorrente">
        /// Articolo di riferimento
        /// </param>
        /// <param name="CodiceColore">
        /// Colore dell'articolo di riferimento
        /// </param>
        /// <param name="CodiceTaglia">
        /// Taglia dell'articolo di riferimento
        /// </param>
        public List<RigaOrdineRaggruppata> GetRigheOrdineConResiduo(Cliente ClienteCorrente, Articolo ArticoloCorrente,
            DateTime DataDocumentoIniziale, DateTime DataDocumentoFinale, string CodiceColore, string CodiceTaglia)
        {
            // Scratch variable reused for each optional filter fragment before it is appended to
            // SQLStatementFiltri.
            string SQLStatement = String.Empty;
            // Base query for open order rows of one article. It joins rows to their MYORCLTE
            // header on company, CCAUS_SDOCU, YCALE and NPROT_DDOCU, and to MYTPRIGD, MYVALUTE and
            // MYCODIVA. It keeps only headers with CTIPO_DDOCU '103' registered between the two
            // dates, inclusive as BETWEEN is in SQLite. It also keeps only rows where QPREL_NOSPE
            // plus QRESI_DAPRE, with NULLs counted as 0, is above zero. These are inner joins, so
            // a row whose currency, VAT code or row type has no match with BDELE 'S' is dropped.
            // IFNULL turns missing amounts and percentages into 0 for the mapper. INDEXED BY makes
            // SQLite fail to prepare the statement if the named index is missing.
            string SQLStatementFiltri = "   SELECT\r\n" +
                                          "                                            TES.DREGI_DDOCU               AS DREGI_DDOCU\r\n" +
                                          "                                           ,TES.CCAUS_SDOCU               AS CCAUS_SDOCU\r\n" +
                                          "                                           ,TES.YCALE                     AS YCALE\r\n" +
                                          "                                           ,TES.NPROT_DDOCU               AS NPROT_DDOCU\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1_T\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2_T\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3_T\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4_T\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5_T\r\n" +
                                          "                                           ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6_T\r\n" +
                                          "                                           ,RIG.NRIGA_DDOCU               AS NRIGA_DDOCU\r\n" +
                                          "                                           ,IFNULL(RIG.APREZ,0)           AS APREZ\r\n" +
                                          "                                           ,IFNULL(RIG.APREZ_IVALU,0)     AS APREZ_IVALU\r\n" +
                                          "                                           ,IFNULL(RIG.APREZ_IEURO,0)     AS APREZ_IEURO\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_1,0)   AS PSCON_ORICA_1\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_2,0)   AS PSCON_ORICA_2\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_3,0)   AS PSCON_ORICA_3\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_4,0)   AS PSCON_ORICA_4\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_5,0)   AS PSCON_ORICA_5\r\n" +
                                          "                                           ,IFNULL(RIG.PSCON_ORICA_6,0)   AS PSCON_ORICA_6\r\n" +
                                          "                                           ,IFNULL(RIG.QMOMA_DDOCU,0)     AS QMOMA\r\n" +
                                          "                                           ,IFNULL(RIG.QSALD,0)           AS QSALD\r\n" +
                                          "                                           ,IFNULL(RIG.QBOLL,0)           AS QBOLL\r\n" +
                                          "                                           ,IFNULL(RIG.QPREL_NOSPE,0)     AS QPREL_NOSPE\r\n" +
                                          "                                           ,IFNULL(RIG.QRESI_DAPRE,0)     AS QRESI_DAPRE\r\n" +
                                          "                                           ,IFNULL(RIG.QASSE,0)           AS QASSE\r\n" +
                                          "                                           ,RIG.CVALU                     AS CVALU\r\n" +
                                          "                                           ,VAL.TVALU                     AS TVALU\r\n" +
                                          "                                           ,IFNULL(VAL.NDECI,0)           AS NDECI\r\n" +
                                          "                                           ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST\r\n" +
                                          "                                           ,RIG.CTIPO_DLIST               AS CTIPO_DLIST\r\n" +
                                          "                                           ,RIG.CLIST                     AS CLIST\r\n" +
                                          "                                           ,RIG.BCONS_DRIGD               AS BCONS_DRIGD\r\n" +
                                          "                                           ,TPR.BTIPO_DRIGD               AS BTIPO_DRIGD\r\n" +
                                          "                                           ,TPR.BTIPO_DMERC               AS BTIPO_DMERC\r\n" +
                                          "                                           ,RIG.CAIVA                     AS CAIVA\r\n" +
                                          "                                           ,IFNULL(IVA.PAIVA,0)           AS PAIVA\r\n" +
                                          "                                           ,RIG.DSCAD_DRIGD               AS DSCAD_DRIGD  \r\n" +
                                          "                                           ,RIG.DSCAD_DRIGD_C             AS DSCAD_DRIGD_C\r\n" +
                                          "                                           ,RIG.CPROM                     AS CPROM\r\n" +
                                          "                                           ,RIG.NRIGA_DPROM               AS NRIGA_DPROM\r\n" +
                                          "                                           ,RIG.CCOLO                     AS CCOLO\r\n" +
                                          "                                           ,RIG.CTAGL                     AS CTAGL\r\n" +
                                          "                                           ,RIG.CFOND                     AS CFOND\r\n" +
                                          "                                           ,RIG.CFORM                     AS CFORM\r\n" +
                                          "\t\t\t\t\t\t\t\t\t\t   ,RIG.NRIGA_DDOCU_R             AS NRIGA_DDOCU_R\r\n" +
                                          "                                        FROM\r\n" +
                                          "                                            MYORCLRI RIG INDEXED BY MYORCLRI_UD01\r\n" +
                                          "                                           ,MYTPRIGD TPR\r\n" +
                                          "                                           ,MYORCLTE TES INDEXED BY MYORCLTE_UD01\r\n" +
                                          "                                           ,MYVALUTE VAL\r\n" +
                                          "                                           ,MYCODIVA IVA\r\n" +
                                          "                                        WHERE\r\n" +
                                          "                                            RIG.CSOCI = @csoci\r\n" +
                                          "                                        AND RIG.OARTI = @oarti\r\n" +
                                          "                                        AND IFNULL(RIG.QPREL_NOSPE,0) + IFNULL(RIG.QRESI_DAPRE,0) > 0\r\n" +
                                          "                                        AND TES.CSOCI = @csoci\r\n" +
                                          "                                        AND TES.CTIPO_DDOCU = '103'\r\n" +
                                          "                                        AND RIG.CSOCI = TES.CSOCI\r\n" +
                                          "                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU\r\n" +
                                          "                                        AND RIG.YCALE = TES.YCALE\r\n" +
                                          "                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU\r\n" +
                                          "                                        AND TPR.CSOCI = RIG.CSOCI\r\n" +
                                          "                                        AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD\r\n" +
                                          "                                        AND TES.DREGI_DDOCU BETWEEN @dregi_ddocu_i\r\n" +
                                          "                                                            AND     @dregi_ddocu_f                                        \r\n" +
                                          "                                        AND VAL.CSOCI = TES.CSOCI\r\n" +
                                          "                                        AND VAL.CVALU = TES.CVALU\r\n" +
                                          "                                        AND VAL.BDELE = 'S'\r\n" +
                                          "                                        AND IVA.CSOCI = RIG.CSOCI\r\n" +
                                          "                                        AND IVA.CAIVA = RIG.CAIVA\r\n" +
                                          "                                        AND IVA.BDELE = 'S' ";

            // The customer filter is optional. With a null customer or an empty CodiceInterno, the
            // query covers the article's open rows for every customer of the company.
            if (ClienteCorrente != null && !string.IsNullOrEmpty(ClienteCorrente.CodiceInterno))
            {
                // Adds a placeholder that is bound further down under the same condition. The two
                // checks must stay identical so the placeholder and its value always appear
                // together.
                var accoda = "AND TES.CANAG_SCLIE = @canag_sclie ";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatementFiltri, accoda);
            }
            // The colour filter is added only for a non-empty code; null and empty both mean no
            // filter.
            if (!string.IsNullOrEmpty(CodiceColore))
            {
                // Describes a condition on RIG.CCOLO with search mode Contiene; GetSQLStatement
                // turns it into the SQL fragment that is then appended.
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CCOLO", CodiceColore,
                    TipoRicercaStringa.Contiene, "RIG");
                SQLStatement = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false); ;
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatementFiltri, SQLStatement);
            }
            // The size filter on RIG.CTAGL follows the same pattern as the colour filter and is
            // independent of it, so both can apply at once.
            if (!string.IsNullOrEmpty(CodiceTaglia))
            {
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CTAGL", CodiceTaglia,
                    TipoRicercaStringa.Contiene, "RIG");
                SQLStatement = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false); ;
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatementFiltri, SQLStatement);
            }

            // Newest registration dates come first. Within one document, rows follow NRIGA_DDOCU,
            // so the rows of a document stay together in line order.
            string SQLStatementOrdinamento =
                "       ORDER BY\r\n" +
                "                                            TES.DREGI_DDOCU DESC\r\n" +
                "                                           ,TES.CCAUS_SDOCU\r\n" +
                "                                           ,TES.YCALE      \r\n" +
                "                                           ,TES.NPROT_DDOCU\r\n" +
                "                                           ,RIG.NRIGA_DDOCU";

            // Appended only after every WHERE fragment, because SQL does not accept filter
            // conditions after ORDER BY.
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatementFiltri, SQLStatementOrdinamento);
            using (var command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(SQLStatementFiltri, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The @csoci placeholder appears twice in the text, for RIG and TES; a single
                // named parameter serves both occurrences.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // ArticoloCorrente is dereferenced without a check, so callers must pass an
                // article.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "oarti", ArticoloCorrente.CodiceInterno);
                if (ClienteCorrente != null && !string.IsNullOrEmpty(ClienteCorrente.CodiceInterno))
                {
                    Login.SQLite.Utility.SupportDAL.AddParameter(command, "canag_sclie", ClienteCorrente.CodiceInterno);
                }
                // Both ends of the registration date range are bound as DateTime values and
                // compared by BETWEEN, so a document registered exactly on either bound is
                // included.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "dregi_ddocu_i", DataDocumentoIniziale);
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "dregi_ddocu_f", DataDocumentoFinale);

                // Mapping of the row columns, including the header and row discount percentages
                // and the currency decimals, into RigaOrdineRaggruppata happens in
                // Documento.GetRigheOrdineConResiduoFromReader. That helper also receives the
                // customer and the article so it can attach them to the results. The column
                // aliases in the SELECT above are the names it reads.
                return Login.BraneLio.DAL.Common.Documento.GetRigheOrdineConResiduoFromReader(Login.SQLite.Utility.SupportDAL.GetDataReader(command),
                                                                                  ClienteCorrente, ArticoloCorrente);
            }
        }
        /// <summary>
        /// Metodo che restituisce la quantità residua per l'articolo
        /// </summary>
        public decimal GetQtaResiduaRigheOrdineConResiduo(Cliente ClienteCorrente, Articolo ArticoloCorrente,
            DateTime DataDocumentoIniziale, DateTime DataDocumentoFinale, string CodiceColore, string CodiceTaglia)
        {
            // Stays 0 unless the query returns a non-null sum.
            decimal retVal;
            retVal = 0m;
            var SQLWhereCondition = string.Empty;
            // Sums QPREL_NOSPE plus QRESI_DAPRE, NULLs as 0, over the article's rows on '103'
            // headers of one customer in the date range. For example, rows with 2 + NULL and 0 + 3
            // give 5, while a row with 0 + 0 is excluded by the > 0 filter. Unlike the row list
            // above, this query has no joins to currency, VAT or row type tables and always
            // filters by customer.
            string SQLStatement = "   SELECT\r\n" +
                                  "                                          SUM(IFNULL(RIG.QPREL_NOSPE,0) + IFNULL(RIG.QRESI_DAPRE,0))  AS QRESI                                         \r\n" +
                                  "                                        FROM\r\n" +
                                  "                                            MYORCLRI RIG INDEXED BY MYORCLRI_UD01\r\n" +
                                  "                                           ,MYORCLTE TES INDEXED BY MYORCLTE_UD01\r\n" +
                                  "                                        WHERE\r\n" +
                                  "                                            RIG.CSOCI = @csoci\r\n" +
                                  "                                        AND RIG.OARTI = @oarti\r\n" +
                                  "                                        AND IFNULL(RIG.QPREL_NOSPE,0) + IFNULL(RIG.QRESI_DAPRE,0) > 0\r\n" +
                                  "                                        AND TES.CSOCI = @csoci\r\n" +
                                  "                                        AND TES.CTIPO_DDOCU = '103'\r\n" +
                                  "                                        AND RIG.CSOCI = TES.CSOCI\r\n" +
                                  "                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU\r\n" +
                                  "                                        AND RIG.YCALE = TES.YCALE\r\n" +
                                  "                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU\r\n" +
                                  "                                        AND TES.DREGI_DDOCU BETWEEN @dregi_ddocu_i\r\n" +
                                  "                                                            AND     @dregi_ddocu_f\r\n" +
                                  "                                        AND TES.CANAG_SCLIE = @canag_sclie";

            // The colour and size filters mirror those of GetRigheOrdineConResiduo, so the sum
            // covers the same RIG.CCOLO and RIG.CTAGL selection as that list.
            if (!string.IsNullOrEmpty(CodiceColore))
            {
                DALParametro dalParametro = null;
                dalParametro = new DALParametro("CCOLO", CodiceColore, TipoRicercaStringa.Contiene, "RIG");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dalParametro, false); ;
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }
            if (!string.IsNullOrEmpty(CodiceTaglia))
            {
                DALParametro dalParametro = null;
                dalParametro = new DALParametro("CTAGL", CodiceTaglia, TipoRicercaStringa.Contiene, "RIG");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dalParametro, false); ;
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }
            // No ORDER BY is appended here: the aggregate returns a single row, so the filters are
            // the last fragments of the statement.
            using (var command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(SQLStatement, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "oarti", ArticoloCorrente.CodiceInterno);
                // ClienteCorrente and its CodiceInterno are read unconditionally, because the
                // statement always contains @canag_sclie.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "canag_sclie", ClienteCorrente.CodiceInterno);
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "dregi_ddocu_i", DataDocumentoIniziale);
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "dregi_ddocu_f", DataDocumentoFinale);

                // The reader is executed directly on the command and disposed by the using, which
                // also covers the if statement that follows.
                using (var reader = command.ExecuteReader())
                if (reader.Read())
                {
                    // SUM over zero rows yields NULL in SQLite, which arrives as DBNull and is
                    // mapped to 0. Any other value is converted to decimal.
                    retVal = reader[0] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader[0]);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Recupero il venduto dell'articolo raggruppato per cliente, secondo i criteri di ricerca inseriti dall'utente
        /// </summary>

        public List<RigaOrdineRaggruppata> GetRigheVenduto(Cliente ClienteCorrente, 
            Indirizzo IndirizzoClienteCorrente, TipoDocumento pTipoDocumento,
            DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale,
            DateTime? DataConsegnaIniziale, DateTime? DataConsegnaFinale, string CodicePuntoVendita,
            ChiaveDocumento pkDoc, bool isRicercaXSaldato = false)
        {
            // Filled with one entry per agent and article pair; empty if nothing matches.
            var retVal = new List<RigaOrdineRaggruppata>();
            string SQLWhereCondition = string.Empty;
            // Base query joining MYORCLRI rows to their MYORCLTE header on the four key columns
            // and to MYARTMAG on the article, keeping only articles with BDELE 'S'. It is
            // restricted to one customer of the current company and selects only the agent code
            // and the article code.
            var SQLStatement = "   SELECT\r\n" +
                                "                                            TES.CANAG_SAGEN               AS CANAG_SAGEN\r\n" +
                                "                                           ,ANA.OARTI                     AS OARTI\r\n" +
                                "                                        FROM\r\n" +
                                "                                            MYORCLRI RIG\r\n" +
                                "                                           ,MYORCLTE TES\r\n" +
                                "                                           ,MYARTMAG ANA\r\n" +
                                "                                        WHERE\r\n" +
                                "                                            TES.CSOCI = @csoci\r\n" +
                                "                                        AND TES.CANAG_SCLIE = @canag_sclie\r\n" +
                                "                                        AND RIG.CSOCI = TES.CSOCI\r\n" +
                                "                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU\r\n" +
                                "                                        AND RIG.YCALE = TES.YCALE\r\n" +
                                "                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU\r\n" +
                                "                                        AND ANA.CSOCI = RIG.CSOCI\r\n" +
                                "                                        AND ANA.OARTI = RIG.OARTI\r\n" +
                                "                                        AND ANA.BDELE = 'S' ";
            // A document key takes priority: when pkDoc is given, only the key filters are added,
            // and the type, address, date and punto vendita arguments are ignored.
            // isRicercaXSaldato still applies in both branches.
            if (pkDoc != null)
            {
                // The key's causale, year and number each become a separate condition on the TES
                // alias, built by GetSQLStatement from a DALParametro.
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CCAUS_SDOCU", pkDoc.CausaleDocumento,
                                                                    TipoRicercaStringa.Contiene, "TES");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);

                // Year and number are numbers in ChiaveDocumento, so they are passed as strings
                // through ToString, with an extra true argument that the causale condition does
                // not use.
                dAlParametro = new Login.BraneLio.Entity.DALParametro("YCALE", pkDoc.AnnoDocumento.ToString(),
                                                                    TipoRicercaStringa.Contiene, "TES", true);
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);

                dAlParametro = new Login.BraneLio.Entity.DALParametro("NPROT_DDOCU", pkDoc.NumeroDocumento.ToString(),
                                                                    TipoRicercaStringa.Contiene, "TES", true);
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }
            else
            {

                // TipoDocumento.Default means no type filter. Any other value is cast to its int
                // value and compared to CTIPO_DDOCU as a string.
                if (pTipoDocumento != TipoDocumento.Default)
                {
                    var dAlParametro = new Login.BraneLio.Entity.DALParametro("CTIPO_DDOCU", ((int)pTipoDocumento).ToString(),
                                                                         TipoRicercaStringa.Contiene, "TES");
                    SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
                }
                // The address filter uses IndirizzoClienteCorrente.Codice; a null address adds no
                // condition.
                if (IndirizzoClienteCorrente != null)
                {
                    var dAlParametro = new Login.BraneLio.Entity.DALParametro("CINDI_DCLIE", IndirizzoClienteCorrente.Codice,
                                                                         TipoRicercaStringa.Contiene, "TES");
                    SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
                }
                // Each date bound is optional and independent, so a range may be open on either
                // side.
                if (DataRegistrazioneIniziale.HasValue)
                {
                    // The lower bound is written into the SQL as a DATETIME literal at 00:00:00 of
                    // the given day; any time of day in the argument is dropped by the yyyy-MM-dd
                    // format.
                    var aggiungi = string.Format("AND TES.DREGI_DDOCU >= DATETIME('{0} 00:00:00')", DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd"));
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, aggiungi);
                }
                if (DataRegistrazioneFinale.HasValue)
                {
                    // The upper bound uses 23:59:59 of the given day, so the whole final day is
                    // included. For example, initial and final on the same day D select every
                    // header registered on day D.
                    var aggiungi = string.Format("AND TES.DREGI_DDOCU <= DATETIME('{0} 23:59:59')", DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd"));
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, aggiungi);
                }
                // The delivery dates follow the same whole-day pattern, applied to
                // TES.DSCAD_DRIGD.
                if (DataConsegnaIniziale.HasValue)
                {
                    var aggiungi = string.Format("AND TES.DSCAD_DRIGD >= DATETIME('{0} 00:00:00')", DataConsegnaIniziale.Value.ToString("yyyy-MM-dd"));
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, aggiungi);
                }
                if (DataConsegnaFinale.HasValue)
                {
                    var aggiungi = string.Format("AND TES.DSCAD_DRIGD <= DATETIME('{0} 23:59:59')", DataConsegnaFinale.Value.ToString("yyyy-MM-dd"));
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, aggiungi);
                }

                // An empty or null punto vendita code adds no condition.
                if (!string.IsNullOrEmpty(CodicePuntoVendita))
                {
                    var dAlParametro = new Login.BraneLio.Entity.DALParametro("CPVEN", CodicePuntoVendita,
                                                                         TipoRicercaStringa.Contiene, "TES");
                    SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
                }
            }

            // When set, only rows with QSALD above zero are kept; this applies in both branches
            // above.
            if (isRicercaXSaldato)
            {
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND RIG.QSALD > 0");
            }

            // Must be the last fragment, after every WHERE condition. Grouping on agent and
            // article collapses all matching rows into one result per distinct pair, ordered by
            // article code.
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, @"GROUP BY
                      TES.CANAG_SAGEN
                     ,ANA.OARTI 
                  ORDER BY
                      ANA.OARTI");
            using (var command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(SQLStatement, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // ClienteCorrente.CodiceInterno is always bound, because the base statement always
                // filters by customer, so a customer must be passed.
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "canag_sclie", ClienteCorrente.CodiceInterno);
                // GetDataReader from SupportDAL supplies the reader that the ordinals and the loop
                // below read.
                var reader = Login.SQLite.Utility.SupportDAL.GetDataReader(command);

                // Column ordinals are looked up once before the loop, so each row is read by
                // position rather than by name.
                var indexArticolo = reader.GetOrdinal("OARTI");
                var indexCodAgente = reader.GetOrdinal("CANAG_SAGEN");

                while (reader.Read())
                {
                    var righeDocumento = new RigaOrdineRaggruppata();

                    // Convert.ToString turns a DBNull agent code into an empty string rather than
                    // failing.
                    righeDocumento.Testata.CodiceInternoAgente = Convert.ToString(reader[indexCodAgente]);

                    // Only the article code is filled on the row; no other article data is read
                    // here.
                    righeDocumento.Riga.art.CodiceInterno = Convert.ToString(reader[indexArticolo]);

                    retVal.Add(righeDocumento);
                }
                // Returned from inside the using, so the command is disposed after the list is
                // complete.
                return retVal;
            }
        }

        /// <summary>
        /// Metodo che recupera il numero dell'ultimo ordine effettuato dal cliente
        /// </summary>
        public ChiaveDocumento GetUltimoOrdine(Cliente ClienteCorrente, Indirizzo IndirizzoClienteCorrente,
                                               TipoDocumento pTipoDocumento, string CodicePuntoVendita)
        {
            // A new key is created up front, so the method never returns null. With no matching
            // order, the caller gets a ChiaveDocumento with its default values.
            var retVal = new ChiaveDocumento();
            var SQLWhereCondition = String.Empty;
            // Selects the three key columns of the customer's MYORCLTE headers within the current
            // company; optional filters narrow them before the sort picks the most recent.
            string SQLStatement = "   SELECT\r\n" +
                                    "                                            TES.CCAUS_SDOCU               AS CCAUS_SDOCU\r\n" +
                                    "                                           ,TES.YCALE                     AS YCALE\r\n" +
                                    "                                           ,TES.NPROT_DDOCU               AS NPROT_DDOCU\r\n" +
                                    "                                        FROM\r\n" +
                                    "                                            MYORCLTE TES\r\n" +
                                    "                                        WHERE\r\n" +
                                    "                                            TES.CSOCI = @csoci\r\n" +
                                    "                                        AND TES.CANAG_SCLIE = @canag_sclie ";

            // Same type, address and punto vendita filters as the non-key branch of
            // GetRigheVenduto, built in the same way, so both methods select documents by the same
            // rules.
            if (pTipoDocumento != TipoDocumento.Default)
            {
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CTIPO_DDOCU", ((int)pTipoDocumento).ToString(),
                                                                     TipoRicercaStringa.Contiene, "TES");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }
            if (IndirizzoClienteCorrente != null)
            {
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CINDI_DCLIE", IndirizzoClienteCorrente.Codice,
                                                                     TipoRicercaStringa.Contiene, "TES");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }
            if (!string.IsNullOrEmpty(CodicePuntoVendita))
            {
                var dAlParametro = new Login.BraneLio.Entity.DALParametro("CPVEN", CodicePuntoVendita,
                                                                     TipoRicercaStringa.Contiene, "TES");
                SQLWhereCondition = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, dAlParametro, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);
            }

            // Sorting newest first by registration date, then year, number and DAGGI puts the
            // latest order on the first row. DAGGI only breaks ties between headers equal on the
            // other three columns.
            SQLWhereCondition = @" ORDER BY
                                      TES.DREGI_DDOCU DESC
                                     ,TES.YCALE DESC
                                     ,TES.NPROT_DDOCU DESC
                                     ,TES.DAGGI DESC ";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhereCondition);

            // ClienteCorrente.CodiceInterno is bound below without a check, so a customer is
            // required.
            using (var command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(SQLStatement, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                Login.SQLite.Utility.SupportDAL.AddParameter(command, "canag_sclie", ClienteCorrente.CodiceInterno);
                var reader = Login.SQLite.Utility.SupportDAL.GetDataReader(command);

                // HasRows guards the single Read, so an empty result leaves the default key
                // untouched.
                if (reader.HasRows)
                {
                    // Only the first row is read, which after the descending sort is the most
                    // recent order; the other rows are ignored.
                    reader.Read();
                    retVal.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
                    // A NULL YCALE arrives as DBNull, whose ToString is an empty string, so it
                    // maps to 0 instead of making Convert.ToInt32 throw. NPROT_DDOCU is handled
                    // the same way.
                    retVal.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE"]);
                    retVal.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DDOCU"]);
                }
            }
            // Holds the key of the latest matching order, or the default values when no header
            // matched.
            return retVal;
        }
    }
}
