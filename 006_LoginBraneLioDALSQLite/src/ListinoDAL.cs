/*
 * Reads price-list data for the current user's company from SQLite and maps it onto the IVA,
 * Valuta and InfoListino entities. Every query uses a connection from
 * SQLiteSingleConnection.GetConnection, called with the Ambiente connection string, and filters on
 * CSOCI using the current user's CodiceSocietario. Pricing needs two calls in order:
 * GetRigaListinoCorrente finds the ORIGA_DLIST of the row valid on a date, then GetInfoRigaListino
 * loads that row and may apply a quantity tier. The VAT table is loaded once and cached on the
 * instance. Lookups that find nothing return default objects or 0 instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using System.Data;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        #region Dichiarazione variabili
        private IAmbiente Ambiente;
        /// <summary>
        /// Per-instance cache filled by the first GetListaIVA call. It stays null until then, and
        /// after that it is never reloaded, even if the user or company in Ambiente changes.
        /// </summary>
        private Dictionary<string, IVA> _ivaDictionary;
        #endregion

        #region Costruttori
        public ListinoDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;
            // The connection returned here is discarded. Every method calls GetConnection again
            // with the same string before each query.
            SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);
        }
        #endregion

        #region Metodi pubblici e privati

        /// <summary>
        /// Fixed label for this implementation. No database access.
        /// </summary>
        public string GetDescrizione()
        {
            return "Listino da SQLite";
        }

        #region GetIVAFromCodiceIVA
        /// <summary>
        /// Metodo che restituisce l'oggetto IVA corrispondente al codice IVA indicato
        /// </summary>
        /// <param name="pCodiceIVA">Codice IVA di cui occorre trovare l'aliquota e la descrizione corrispondente</param>
        public IVA GetIVAFromCodiceIVA(string pCodiceIVA)
        {
            IVA lIVA;

            // A null or empty code skips the lookup and gives a new IVA with only Codice set. The
            // cache is not loaded on this path.
            if (String.IsNullOrEmpty(pCodiceIVA))
            {
                lIVA = new IVA();
                lIVA.Codice = pCodiceIVA;
                return lIVA;
            }

            // The first call triggers the one-time load of the VAT table through GetListaIVA. An
            // unknown code gives the same kind of placeholder as an empty one, with Codice set to
            // the requested value and the other fields left at their defaults.
            if (!this.GetListaIVA().TryGetValue(pCodiceIVA, out lIVA))
            {
                lIVA = new IVA();
                lIVA.Codice = pCodiceIVA;
            }

            return lIVA;
        }

        #endregion

        #region GetListaIVA
        public Dictionary<string, IVA> GetListaIVA()
        {
            // Cache hit: the same dictionary instance is returned, so changes a caller makes to it
            // are visible to later callers and to GetIVAFromCodiceIVA.
            if (_ivaDictionary != null)
                return _ivaDictionary;

            List<IVA> lLista = new List<IVA>();

            // Only rows with BDELE = 'S' for the current company are read. A null PAIVA becomes 0,
            // so Percentuale is always a number.
            string lSQL = "   SELECT\r\n" +
                         "                                                 ANA.CAIVA\r\n" +
                         "                                                ,ANA.TAIVA\r\n" +
                         "                                                ,IFNULL(ANA.PAIVA,0) AS PAIVA\r\n" +
                         "                                            FROM\r\n" +
                         "                                                MYCODIVA ANA    \r\n" +
                         "                                            WHERE\r\n" +
                         "                                                ANA.CSOCI = @csoci\r\n" +
                         "                                            AND ANA.BDELE = 'S'";
            using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code is bound only for this first load. Later calls reuse the cached
                // result whatever the current user is.
                SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader lDR = SupportDAL.GetDataReader(lCmd);
                while (lDR.Read())
                {
                    IVA lIVA = new IVA();
                    lIVA.Codice = Convert.ToString(lDR["CAIVA"]);
                    lIVA.Descrizione = Convert.ToString(lDR["TAIVA"]);
                    lIVA.Percentuale = Convert.ToDecimal(lDR["PAIVA"]);
                    lLista.Add(lIVA);
                }

            }

            // If the table holds several rows with the same CAIVA, grouping keeps the first one in
            // reader order. This avoids the duplicate-key exception a plain ToDictionary would
            // throw. With no rows, an empty dictionary is cached and no later call queries again.
            _ivaDictionary = lLista.GroupBy(i => i.Codice).ToDictionary(i => i.Key, i => i.First());
            return _ivaDictionary;
        }
        #endregion

        #region GetRigaListinoCorrente
        /// <summary>
        /// Dato un listino un artciolo e il valore di databse, deve trovare
        /// la riga del listino valida alla data di databse
        /// </summary>
        public int GetRigaListinoCorrente(Articolo pArticolo, Listino pListino, DateTime pDataPrezzatura)
        {
            // 0 is the "no valid row" result that callers get when nothing matches.
            int lIdRigaListino = 0;
            // A row qualifies only if both SUTIL and FUTIL are non-null and non-zero and the
            // pricing date falls within them, bounds included. Ordering by SUTIL descending, then
            // ORIGA_DLIST descending, with LIMIT 1 picks the most recently started range. For
            // example, row 3 covers a whole year and row 5 starts later within it: a date inside
            // both gives 5. If two rows share the same SUTIL, the higher ORIGA_DLIST wins.
            string lSQL = "   SELECT\r\n" +
                     "                                                T1.ORIGA_DLIST\r\n" +
                     "                                            FROM\r\n" +
                     "                                               (SELECT \r\n" +
                     "                                                    T0.ORIGA_DLIST AS ORIGA_DLIST\r\n" +
                     "                                                FROM      \r\n" +
                     "                                                    MYLISRIG T0\r\n" +
                     "                                                WHERE \r\n" +
                     "                                                    T0.CSOCI = @csoci\r\n" +
                     "                                                AND T0.CTIPO_DLIST = @ctipo_dlist\r\n" +
                     "                                                AND T0.CLIST = @clist\r\n" +
                     "                                                AND T0.OARTI = @oarti\r\n" +
                     "                                                AND NOT IFNULL(T0.SUTIL,0) == 0\r\n" +
                     "                                                AND NOT IFNULL(T0.FUTIL,0) == 0\r\n" +
                     "                                                AND @dprzc_ddocu BETWEEN T0.SUTIL\r\n" +
                     "                                                                 AND     T0.FUTIL\r\n" +
                     "                                                ORDER BY\r\n" +
                     "                                                    T0.SUTIL DESC\r\n" +
                     "                                                   ,T0.ORIGA_DLIST DESC\r\n" +
                     "                                               ) T1 LIMIT 1";
            // The list is identified by Tipo and Codice, and the article by CodiceInterno, not by
            // its public code.
            using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(lCmd, "ctipo_dlist", pListino.Tipo);
                SupportDAL.AddParameter(lCmd, "clist", pListino.Codice);
                SupportDAL.AddParameter(lCmd, "oarti", pArticolo.CodiceInterno);
                SupportDAL.AddParameter(lCmd, "dprzc_ddocu", pDataPrezzatura);

                // ExecuteScalar gives the first column of the single row, so the result is an
                // ORIGA_DLIST value or null when no row qualified.
                object lObj = SupportDAL.GetSQLiteExecuteScalar(lCmd);
                if (lObj != null)
                {
                    // The scalar is converted through its string form, so any integer storage type
                    // SQLite returns ends up as an int.
                    lIdRigaListino = Convert.ToInt32(lObj.ToString());
                }
                else
                {
                    lIdRigaListino = 0;
                }
            }


            return lIdRigaListino;
        }
        #endregion

        #region GetInfoRigaListino
        /// <summary>
        /// Dato un id listino riga, restituisce le info necessarie
        /// </summary>
        public InfoListino GetInfoRigaListino(Listino pListino, int pIdRigaListino, decimal pQuantita)
        {
            // These start empty. If the row is not found, the caller gets this InfoListino with
            // IsTrovato never set true and no price, currency or discount data.
            InfoListino lInfoListino = new InfoListino();
            GrigliaSconti lGrigliaSconti = new GrigliaSconti();
            Valuta lValuta = new Valuta();

            // Inner join of the list row, the list header and its currency. A missing or non-BDELE
            // = 'S' currency therefore yields no row, and the list row counts as not found.
            // Numeric row fields are IFNULLed to 0, while the multiplier, net-price,
            // blocked-discount and maximum-discount columns can still arrive as null.
            string lSQL = "   SELECT \r\n" +
                                "                                                IFNULL(L.OARTI_XRFLI,0)     AS OARTI_XRFLI\r\n" +
                                "                                               ,IFNULL(L.APREZ,0)           AS APREZ\r\n" +
                                "                                               ,IFNULL(L.APREZ_IVALU,0)     AS APREZ_IVALU\r\n" +
                                "                                               ,IFNULL(L.APREZ_IEURO,0)     AS APREZ_IEURO\r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1\r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2\r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3\r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4\r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 \r\n" +
                                "                                               ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6\r\n" +
                                "                                               ,IFNULL(L.PPROV_SAGEN,0)     AS PPROV_SAGEN\r\n" +
                                "                                               ,T.CVALU                     AS CVALU\r\n" +
                                "                                               ,V.TVALU                     AS TVALU\r\n" +
                                "                                               ,IFNULL(V.NDECI,0)           AS NDECI\r\n" +
                                "                                               ,IFNULL(V.NDECI_XCOST,0)     AS NDECI_XCOST\r\n" +
                                "                                               ,L.KMOLT_XPREZ               AS KMOLT_XPREZ\r\n" +
                                "                                               ,L.NMOLT_XPREZ               AS NMOLT_XPREZ\r\n" +
                                "                                               ,L.APREZ_XMOLT               AS APREZ_XMOLT\r\n" +
                                "                                               ,L.BPREZ_SNETT               AS BPREZ_SNETT\r\n" +
                                "                                               ,T.BBLOC_DSCON               AS BBLOC_DSCON\r\n" +
                                "                                               ,T.PSCON_SMAXX               AS PSCON_SMAXX\r\n" +
                                "                                            FROM\r\n" +
                                "                                                MYLISRIG L\r\n" +
                                "                                               ,MYLISTIN T\r\n" +
                                "                                               ,MYVALUTE V\r\n" +
                                "                                            WHERE \r\n" +
                                "                                                T.CSOCI = @csoci\r\n" +
                                "                                            AND T.CTIPO_DLIST = @ctipo_dlist\r\n" +
                                "                                            AND T.CLIST = @clist\r\n" +
                                "                                            AND L.CSOCI = @csoci\r\n" +
                                "                                            AND L.CTIPO_DLIST = @ctipo_dlist\r\n" +
                                "                                            AND L.CLIST = @clist\r\n" +
                                "                                            AND L.ORIGA_DLIST = @origa_dlist\r\n" +
                                "                                            AND V.CSOCI = T.CSOCI\r\n" +
                                "                                            AND V.CVALU = T.CVALU\r\n" +
                                "                                            AND V.BDELE = 'S'";

            using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(lCmd, "ctipo_dlist", pListino.Tipo);
                SupportDAL.AddParameter(lCmd, "clist", pListino.Codice);
                SupportDAL.AddParameter(lCmd, "origa_dlist", pIdRigaListino);

                // Only the first row is read. The list key and ORIGA_DLIST are expected to
                // identify one row.
                using (SqliteDataReader lDR = SupportDAL.GetDataReader(lCmd))
                if (lDR.HasRows)
                {
                    lDR.Read();

                    // Set before any column is read, so a conversion failure after this point
                    // leaves no partly filled object to the caller. The exception propagates
                    // instead.
                    lInfoListino.IsTrovato = true;

                    lGrigliaSconti.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_1"]);
                    lGrigliaSconti.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_2"]);
                    lGrigliaSconti.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_3"]);
                    lGrigliaSconti.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_4"]);
                    lGrigliaSconti.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_5"]);
                    lGrigliaSconti.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_6"]);
                    lInfoListino.ScontiORicariche = lGrigliaSconti;

                    lInfoListino.CodiceArticoloXRiferimentoListino = SQLUtility.GetString(lDR["OARTI_XRFLI"]);
                    lInfoListino.Prezzo = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ"]);
                    lInfoListino.PrezzoInValuta = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ_IVALU"]);
                    lInfoListino.PrezzoInEuro = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ_IEURO"]);
                    lInfoListino.PercentualeProvvigioneAgente = SQLUtility.GetDecimalWithNulleq0(lDR["PPROV_SAGEN"]);

                    lInfoListino.CodiceMoltiplicatorePrezzo = SQLUtility.GetString(lDR["KMOLT_XPREZ"]);
                    lInfoListino.QtaMoltiplicatorePrezzo = SQLUtility.GetIntWithNulleq0(lDR["NMOLT_XPREZ"]);
                    lInfoListino.PrezzoXQtaMoltiplicata = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ_XMOLT"]);
                    lInfoListino.IsPrezzoNetto = SQLUtility.GetBoolean(lDR["BPREZ_SNETT"]);

                    // Any exception while reading BBLOC_DSCON or PSCON_SMAXX is swallowed.
                    // IsScontiBloccati and ScontoMassimoListino then keep their defaults, and
                    // loading continues with the currency fields.
                    try
                    {
                        lInfoListino.IsScontiBloccati = SQLUtility.GetBoolean(lDR["BBLOC_DSCON"]);
                        lInfoListino.ScontoMassimoListino = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_SMAXX"]);
                    }
                    catch
                    { }

                    // The currency comes from the list header through the join, not from the list
                    // row, so all rows of one list share it.
                    lValuta.Codice = SQLUtility.GetString(lDR["CVALU"]);
                    lValuta.Descrizione = SQLUtility.GetString(lDR["TVALU"]);
                    lValuta.NumeroDecimaliXValore = SQLUtility.GetIntWithNulleq0(lDR["NDECI"]);
                    lValuta.NumeroDecimaliXPrezzo = SQLUtility.GetIntWithNulleq0(lDR["NDECI_XCOST"]);

                    lInfoListino.ValutaListino = lValuta;

                    // Records which list and row produced these values so later steps can tell
                    // where the price came from.
                    lInfoListino.ListinoUtilizzato = pListino;
                    lInfoListino.IdRigaListino = pIdRigaListino;
                }
            }

            //se è stata indicata la quantità, deve andare 
            //a vedere se ci sono i codici dei prezzi
            if (lInfoListino.IsTrovato == true && pQuantita > 0)
            {
                // Quantity tiers are looked up only for a found row and a positive quantity. The
                // tier chosen is the one with the smallest QSCAG_SMAXX that is still at least the
                // quantity. With tiers at 10, 50 and 100, a quantity of 30 picks 50, and 100 picks
                // 100. A quantity of 150 matches no tier, and the base row values stay.
                lSQL = "  SELECT \r\n" +
                    "                                             IFNULL(T.APREZ,0)           AS APREZ\r\n" +
                    "                                            ,IFNULL(T.APREZ_IVALU,0)     AS APREZ_IVALU\r\n" +
                    "                                            ,IFNULL(T.APREZ_IEURO,0)     AS APREZ_IEURO\r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_1,0)   AS PSCON_ORICA_1\r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_2,0)   AS PSCON_ORICA_2\r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_3,0)   AS PSCON_ORICA_3\r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_4,0)   AS PSCON_ORICA_4\r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 \r\n" +
                    "                                            ,IFNULL(T.PSCON_ORICA_6,0)   AS PSCON_ORICA_6\r\n" +
                    "                                        FROM\r\n" +
                    "                                            (SELECT\r\n" +
                    "                                                L.*\r\n" +
                    "                                            FROM\r\n" +
                    "                                                MYLISRIQ L\r\n" +
                    "                                            WHERE \r\n" +
                    "                                                L.CSOCI = @csoci\r\n" +
                    "                                            AND L.CTIPO_DLIST = @ctipo_dlist\r\n" +
                    "                                            AND L.CLIST = :clist\r\n" +
                    "                                            AND L.ORIGA_DLIST = @origa_dlist\r\n" +
                    "                                            AND L.QSCAG_SMAXX >= @qmoma\r\n" +
                    "                                            ORDER BY\r\n" +
                    "                                                L.QSCAG_SMAXX\r\n" +
                    "                                            ) T LIMIT 1";

                // A new command is built from the same connection source for the second query. The
                // first reader has already been disposed at this point.
                using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(lCmd, "ctipo_dlist", pListino.Tipo);
                    SupportDAL.AddParameter(lCmd, "clist", pListino.Codice);
                    SupportDAL.AddParameter(lCmd, "origa_dlist", pIdRigaListino);
                    // The quantity is bound as a decimal, so fractional quantities are compared
                    // against the tier limits directly.
                    SupportDAL.AddParameter(lCmd, "qmoma", pQuantita);

                    // If no tier matches, nothing below runs and the base-row discounts and prices
                    // are returned unchanged.
                    using (SqliteDataReader lDR = SupportDAL.GetDataReader(lCmd))
                    if (lDR.HasRows)
                    {
                        lDR.Read();

                        // A fresh grid is used so the tier's six values are judged on their own,
                        // not mixed with the base row's values.
                        lGrigliaSconti = new GrigliaSconti();

                        lGrigliaSconti.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_1"]);
                        lGrigliaSconti.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_2"]);
                        lGrigliaSconti.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_3"]);
                        lGrigliaSconti.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_4"]);
                        lGrigliaSconti.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_5"]);
                        lGrigliaSconti.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(lDR["PSCON_ORICA_6"]);

                        // The tier's discounts replace the base row's only when its
                        // ScontoORicaricaGlobale is non-zero. A tier whose overall value is zero
                        // leaves the base discounts in place.
                        if (lGrigliaSconti.ScontoORicaricaGlobale != 0)
                        {
                            lInfoListino.ScontiORicariche = lGrigliaSconti;
                        }

                        //se il prezzo dell'articolo non è zero
                        //allora lo aggiorno perchè vuol dire
                        //che ci sono i codici prezzo
                        Decimal lPrezzoInValuta = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ_IVALU"]);
                        // The value in the list currency decides whether the tier carries a price.
                        // When it is non-zero, all three prices are replaced together, even if
                        // APREZ or APREZ_IEURO in the tier is zero. When it is zero, all three
                        // base prices stay.
                        if (lPrezzoInValuta != 0)
                        {
                            lInfoListino.Prezzo = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ"]);
                            lInfoListino.PrezzoInValuta = lPrezzoInValuta;
                            lInfoListino.PrezzoInEuro = SQLUtility.GetDecimalWithNulleq0(lDR["APREZ_IEURO"]);
                        }
                    }
                }
            }



            // The result holds the base row values, partly or fully overridden by the matching
            // tier, or it is the empty object when the row was not found.
            return lInfoListino;
        }

        #endregion

        #region GetValutaFromCodiceValuta
        public Valuta GetValutaFromCodiceValuta(string pCodiceValuta)
        {
            // Returned as it is when the code is unknown, so callers get a Valuta with default
            // fields rather than null. In that case Codice is not set either.
            Valuta lValuta = new Valuta();
            
            // Unlike GetListaValute, this query also reads ACAMB_STEOR, so CambioTeorico is filled
            // only through this method.
            string lSQL = "  SELECT \r\n" +
                "                                                V.CVALU\r\n" +
                "                                               ,V.TVALU\r\n" +
                "                                               ,IFNULL(V.NDECI,0)       AS NDECI\r\n" +
                "                                               ,IFNULL(V.NDECI_XCOST,0) AS NDECI_XCOST\r\n" +
                "                                               ,IFNULL(V.ACAMB_STEOR,0) AS ACAMB_STEOR\r\n" +
                "                                            FROM\r\n" +
                "                                                MYVALUTE V\r\n" +
                "                                            WHERE \r\n" +
                "                                                V.CSOCI = @csoci\r\n" +
                "                                            AND V.CVALU = @cvalu\r\n" +
                "                                            AND V.BDELE = 'S'";

            using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(lCmd, "cvalu", pCodiceValuta);

                SqliteDataReader lDR = SupportDAL.GetDataReader(lCmd);
                // The loop overwrites the same object on each row. If several rows match, the
                // values of the last one read are kept.
                while (lDR.Read())
                {
                    // Codice is copied from the argument, not from CVALU, so it keeps the caller's
                    // spelling of the code.
                    lValuta.Codice = pCodiceValuta;
                    lValuta.Descrizione = Convert.ToString(lDR["TVALU"]);
                    lValuta.NumeroDecimaliXValore = lDR["NDECI"] == null ? 0 : Convert.ToInt32(lDR["NDECI"]);
                    lValuta.NumeroDecimaliXPrezzo = lDR["NDECI_XCOST"] == null ? 0 : Convert.ToInt32(lDR["NDECI_XCOST"]);
                    lValuta.CambioTeorico = SQLUtility.GetDecimalWithNulleq0(lDR["ACAMB_STEOR"]);
                }
            }

            // CambioTeorico falls back to 0 when ACAMB_STEOR is null, through the IFNULL in the
            // query.
            return lValuta;
        }
        #endregion

        #region GetListaValute
        /// <summary>
        /// Runs the query on every call, with no caching, unlike GetListaIVA.
        /// </summary>
        public List<Valuta> GetListaValute()
        {
            // Stays empty when the company has no currency rows with BDELE = 'S'. It is never
            // null.
            List<Valuta> lLista = new List<Valuta>();

            // There is no ORDER BY, so the list comes back in whatever order SQLite returns the
            // rows. Callers needing a fixed order must sort it themselves.
            string lSQL = "  SELECT \r\n" +
                "                                                V.CVALU\r\n" +
                "                                               ,V.TVALU\r\n" +
                "                                               ,IFNULL(V.NDECI,0)       AS NDECI\r\n" +
                "                                               ,IFNULL(V.NDECI_XCOST,0) AS NDECI_XCOST\r\n" +
                "                                            FROM\r\n" +
                "                                                MYVALUTE V\r\n" +
                "                                            WHERE \r\n" +
                "                                                V.CSOCI = @csoci\r\n" +
                "                                            AND V.BDELE = 'S'";

            using (SqliteCommand lCmd = SQLiteUtility.SQLiteCommand(lSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(lCmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                // One new Valuta is built per row. CambioTeorico is not selected, so it keeps its
                // default in every list element.
                SqliteDataReader lDR = SupportDAL.GetDataReader(lCmd);
                while (lDR.Read())
                {
                    Valuta lValuta = new Valuta();
                    lValuta.Codice = Convert.ToString(lDR["CVALU"]);
                    lValuta.Descrizione = Convert.ToString(lDR["TVALU"]);
                    lValuta.NumeroDecimaliXValore = (lDR["NDECI"] == null ? 0 : Convert.ToInt32(lDR["NDECI"]));
                    lValuta.NumeroDecimaliXPrezzo = (lDR["NDECI_XCOST"] == null ? 0 : Convert.ToInt32(lDR["NDECI_XCOST"]));
                    lLista.Add(lValuta);
                }
            }

            // The list can contain duplicate codes if the table does, because nothing here groups
            // by CVALU.
            return lLista;
        }

        #endregion

        #endregion
    }
}
