/*
 * Reads discount grids, payment modes, ports and price-list types from the local SQLite database
 * for the ListinoDAL class. Each query method builds a parameterized SqliteCommand on the
 * connection that SQLiteSingleConnection.GetConnection returns for
 * this.Ambiente.SQLiteConnectionString. It binds the current user's company code as csoci, so rows
 * of other companies never come back, and reads the results through SupportDAL.GetDataReader. Two
 * of the discount lookups fill caller-supplied ref objects and return whether a row was found. The
 * third always returns a new GrigliaSconti, zeroed when nothing matches. The list methods build
 * one new entity per row, in the query's order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Login.SQLite.Utility;
using Login.BraneLio.Entity;
using System.Data.SqlClient;
using Login.SQL.Utility;
using Login.BraneLio.Interface;
using System.Linq.Expressions;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL 
    {
        /// <summary>
        /// Looks up the customer's discount row for an article discount category in MYSVXINC,
        /// limited to entries whose ISCVE_XCLIE is not after pDataPrezzatura. When a row is found
        /// it overwrites pGs, pPag and pLis and returns true. Otherwise it returns false and leaves
        /// all three ref arguments exactly as the caller passed them. pCliente must be non-null.
        /// pGs and pLis must be non-null whenever a row can match, because their members are
        /// assigned directly.
        /// </summary>
        public bool GetScontiCliente(string pCategoriaDiScontoArticolo, Cliente pCliente, Indirizzo pIndirizzoSoggetto, DateTime pDataPrezzatura, ref GrigliaSconti pGs, ref decimal pPag, ref Listino pLis)
        {
            bool retVal = false;

            string sql = "0";

            // With an address, the query also filters on CINDI_DCLIE, so only entries for that
            // delivery address qualify. Without one, entries for every address of the customer
            // compete and the latest by ISCVE_XCLIE is read.
            if (pIndirizzoSoggetto != null)
            {
                // The inner query sorts candidates by ISCVE_XCLIE descending and the method reads
                // only the first row returned. For example, entries dated January, March and June
                // with a pricing date in April leave January and March, and the March row is read.
                // IFNULL turns missing percentages into 0 in SQL.
                sql = @"   SELECT 
                                                TEM.CTIPO_DLIST     AS CTIPO_DLIST
                                               ,TEM.CLIST           AS CLIST
                                               ,TEM.PSCON_ORICA_1   AS PSCON_ORICA_1
                                               ,TEM.PSCON_ORICA_2   AS PSCON_ORICA_2
                                               ,TEM.PSCON_ORICA_3   AS PSCON_ORICA_3
                                               ,TEM.PSCON_ORICA_4   AS PSCON_ORICA_4
                                               ,TEM.PSCON_ORICA_5   AS PSCON_ORICA_5
                                               ,TEM.PSCON_ORICA_6   AS PSCON_ORICA_6
                                               ,TEM.PPROV_SAGEN     AS PPROV_SAGEN
                                            FROM
                                               (SELECT
                                                    L.CTIPO_DLIST               AS CTIPO_DLIST
                                                   ,L.CLIST                     AS CLIST
                                                   ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                                   ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                                   ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                                   ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                                   ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                                   ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                                   ,IFNULL(L.PPROV_SAGEN,0)     AS PPROV_SAGEN
                                                FROM
                                                    MYSVXINC L
                                                WHERE 
                                                    L.CSOCI = @csoci
                                                AND L.CCATE_SSCVE = @ccate_sscve
                                                AND L.CANAG_SCLIE = @canag_sclie
                                                AND L.CINDI_DCLIE = @cindi_dclie
                                                AND L.ISCVE_XCLIE <= @dregi_ddocu
                                                ORDER BY
                                                    L.ISCVE_XCLIE DESC
                                               ) TEM "; 
            }
            else
            {
                // Same query as the address branch, minus the CINDI_DCLIE condition. Any change to
                // the selected columns must be made in both strings, because the reader code below
                // is shared.
                sql = @"   SELECT 
                                                TEM.CTIPO_DLIST     AS CTIPO_DLIST
                                               ,TEM.CLIST           AS CLIST
                                               ,TEM.PSCON_ORICA_1   AS PSCON_ORICA_1
                                               ,TEM.PSCON_ORICA_2   AS PSCON_ORICA_2
                                               ,TEM.PSCON_ORICA_3   AS PSCON_ORICA_3
                                               ,TEM.PSCON_ORICA_4   AS PSCON_ORICA_4
                                               ,TEM.PSCON_ORICA_5   AS PSCON_ORICA_5
                                               ,TEM.PSCON_ORICA_6   AS PSCON_ORICA_6
                                               ,TEM.PPROV_SAGEN     AS PPROV_SAGEN
                                            FROM
                                               (SELECT
                                                    L.CTIPO_DLIST               AS CTIPO_DLIST
                                                   ,L.CLIST                     AS CLIST
                                                   ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                                   ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                                   ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                                   ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                                   ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                                   ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                                   ,IFNULL(L.PPROV_SAGEN,0)     AS PPROV_SAGEN
                                                FROM
                                                    MYSVXINC L
                                                WHERE 
                                                    L.CSOCI = @csoci
                                                AND L.CCATE_SSCVE = @ccate_sscve
                                                AND L.CANAG_SCLIE = @canag_sclie
                                                AND L.ISCVE_XCLIE <= @dregi_ddocu
                                                ORDER BY
                                                    L.ISCVE_XCLIE DESC
                                               ) TEM ";
            }
            // The connection comes from SQLiteSingleConnection and is not wrapped in a using here.
            // Only the command is disposed at the end of this block.
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "ccate_sscve", pCategoriaDiScontoArticolo);
                SupportDAL.AddParameter(Comando, "canag_sclie", pCliente.CodiceInterno);
                // cindi_dclie is bound only when the address branch was chosen, because only that
                // SQL text contains the placeholder.
                if (pIndirizzoSoggetto != null)
                {
                    SupportDAL.AddParameter(Comando, "cindi_dclie", pIndirizzoSoggetto.Codice);
                }
                SupportDAL.AddParameter(Comando, "dregi_ddocu", pDataPrezzatura);

                // The braceless using applies to the whole if statement, so the reader is disposed
                // right after the values are copied out.
                using (SqliteDataReader Reader = SupportDAL.GetDataReader(Comando))
                if (Reader.HasRows)
                {
                    // Only the first row is consumed. Any further rows with older ISCVE_XCLIE
                    // values are ignored.
                    retVal = true;
                    Reader.Read();
                    pGs.ScontoORicarica1 = Reader["PSCON_ORICA_1"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_1"]);
                    pGs.ScontoORicarica2 = Reader["PSCON_ORICA_2"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_2"]);
                    pGs.ScontoORicarica3 = Reader["PSCON_ORICA_3"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_3"]);
                    pGs.ScontoORicarica4 = Reader["PSCON_ORICA_4"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_4"]);
                    pGs.ScontoORicarica5 = Reader["PSCON_ORICA_5"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_5"]);
                    pGs.ScontoORicarica6 = Reader["PSCON_ORICA_6"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_6"]);
                    // PPROV_SAGEN goes to the pPag ref argument, separate from the six grid
                    // percentages.
                    pPag = Reader["PPROV_SAGEN"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PPROV_SAGEN"]);
                    // The price-list type and code from the same row are copied into pLis, so the
                    // caller receives the grid and the list it belongs to together.
                    pLis.Tipo = Convert.ToString(Reader["CTIPO_DLIST"]);
                    pLis.Codice = Convert.ToString(Reader["CLIST"]);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the CCATE_SSCVE_P value that MYCATSCV records for the given sales discount
        /// category, restricted to rows with BDELE = 'S'. If no row matches, the result is
        /// string.Empty. If several match, the loop overwrites retVal each time, so the last row
        /// read wins.
        /// </summary>
        public string GetCategoriaScontoVenditaDiRiferimento(string pCategoriaScontoVendita)
        {
            string retVal = string.Empty;

            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"      SELECT 
                                                    L.CCATE_SSCVE_P
                                                FROM
                                                    MYCATSCV L
                                                WHERE 
                                                    L.CSOCI = @csoci
                                                AND L.CCATE_SSCVE = @ccate_sscve
                                                AND L.BDELE = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "ccate_sscve", pCategoriaScontoVendita);

                SqliteDataReader Reader = SupportDAL.GetDataReader(Comando);
                while (Reader.Read())
                {
                    retVal = Convert.ToString(Reader["CCATE_SSCVE_P"]);
                }
            }
            return retVal;

        }

        /// <summary>
        /// Looks up the discount grid in MYSCXSCV for the pair of customer discount category and
        /// article discount category, with no date condition. On a match it fills pGs, pPag and
        /// pLis from the first row and returns true. Otherwise it returns false and leaves the ref
        /// arguments untouched, the same contract as GetScontiCliente.
        /// </summary>
        public bool GetScontiClienteArticolo(string pCategoriaDiScontoArticolo, string pCategoriaScontoCliente, ref GrigliaSconti pGs, ref decimal pPag, ref Listino pLis)
        {
            bool retVal = false;
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"   SELECT
                                                L.CTIPO_DLIST               AS CTIPO_DLIST
                                               ,L.CLIST                     AS CLIST
                                               ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                               ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                               ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                               ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                               ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                               ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                               ,IFNULL(L.PPROV_SAGEN,0)     AS PPROV_SAGEN
                                            FROM
                                                MYSCXSCV L
                                            WHERE 
                                                L.CSOCI = @csoci
                                            AND L.CCATE_SSCCL = @ccate_ssccl                                                
                                            AND L.CCATE_SSCVE = @ccate_sscve
                                            AND L.BDELE = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Parameter names must match the placeholders in the SQL text. Note that
                // ccate_ssccl carries the customer category and ccate_sscve carries the article
                // category, which is the reverse of the order of the method's arguments.
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "ccate_ssccl", pCategoriaScontoCliente);
                SupportDAL.AddParameter(Comando, "ccate_sscve", pCategoriaDiScontoArticolo);

                // As in GetScontiCliente, the using covers only the following if statement. With
                // no ORDER BY in this query, the row read first when several match is whatever
                // SQLite returns first.
                using (SqliteDataReader Reader = SupportDAL.GetDataReader(Comando))
                if (Reader.HasRows)
                {
                    retVal = true;
                    Reader.Read();
                    pGs.ScontoORicarica1 = Reader["PSCON_ORICA_1"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_1"]);
                    pGs.ScontoORicarica2 = Reader["PSCON_ORICA_2"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_2"]);
                    pGs.ScontoORicarica3 = Reader["PSCON_ORICA_3"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_3"]);
                    pGs.ScontoORicarica4 = Reader["PSCON_ORICA_4"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_4"]);
                    pGs.ScontoORicarica5 = Reader["PSCON_ORICA_5"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_5"]);
                    pGs.ScontoORicarica6 = Reader["PSCON_ORICA_6"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_6"]);
                    pPag = Reader["PPROV_SAGEN"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PPROV_SAGEN"]);
                    pLis.Tipo = Convert.ToString(Reader["CTIPO_DLIST"]);
                    pLis.Codice = Convert.ToString(Reader["CLIST"]);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Finds the six discount percentages in MYLIXSCV for a customer address, a specific price
        /// list and an article discount category, valid on the pricing date. Unlike
        /// GetScontiCliente, pIndirizzoSoggetto, pCliente and pListino are all dereferenced
        /// unconditionally, so none may be null. pArticolo is not read.
        /// </summary>
        public GrigliaSconti GetGrigliaSconti_CatVendArt_CatScoClie_Listini(Articolo pArticolo, Cliente pCliente, Indirizzo pIndirizzoSoggetto, Listino pListino, string pCategoriaScontoArticolo, DateTime pDataPrezzatura)
        {
            GrigliaSconti retVal = new GrigliaSconti();
            // BETWEEN is inclusive, so a row whose SUTIL or FUTIL equals the pricing date
            // qualifies. The ordering puts the validity window with the latest start first, with
            // ISCVE_XLICL descending breaking ties, and LIMIT 1 keeps a single row. For example,
            // windows 1 Jan to 31 Dec and 1 Mar to 31 Mar with a pricing date of 15 Mar both
            // match, and the 1 Mar window is chosen.
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"   SELECT
                                                TEM.PSCON_ORICA_1 AS PSCON_ORICA_1
                                               ,TEM.PSCON_ORICA_2 AS PSCON_ORICA_2
                                               ,TEM.PSCON_ORICA_3 AS PSCON_ORICA_3
                                               ,TEM.PSCON_ORICA_4 AS PSCON_ORICA_4
                                               ,TEM.PSCON_ORICA_5 AS PSCON_ORICA_5
                                               ,TEM.PSCON_ORICA_6 AS PSCON_ORICA_6
                                            FROM
                                               (SELECT
                                                    IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                                   ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                                   ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                                   ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                                   ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                                   ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                                FROM
                                                    MYLIXSCV L
                                                WHERE 
                                                    L.CSOCI = @csoci
                                                AND L.CANAG_SCLIE = @canag_sclie
                                                AND L.CINDI_DCLIE = @cindi_dclie
                                                AND L.CTIPO_DLIST = @ctipo_dlist
                                                AND L.CLIST       = @clist
                                                AND L.CCATE_SSCVE = @ccate_sscve
                                                AND @pd_dprez_ddocu BETWEEN L.SUTIL
                                                                 AND     L.FUTIL
                                                ORDER BY
                                                    L.SUTIL DESC
                                                   ,L.ISCVE_XLICL DESC 
                                               ) TEM
                                               LIMIT 1", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "canag_sclie", pCliente.CodiceInterno);
                SupportDAL.AddParameter(Comando, "cindi_dclie", pIndirizzoSoggetto.Codice);
                SupportDAL.AddParameter(Comando, "ctipo_dlist", pListino.Tipo);
                SupportDAL.AddParameter(Comando, "clist", pListino.Codice);
                SupportDAL.AddParameter(Comando, "ccate_sscve", pCategoriaScontoArticolo);
                // The pricing date is bound under the name pd_dprez_ddocu, which is the left
                // operand of the BETWEEN in the SQL.
                SupportDAL.AddParameter(Comando, "pd_dprez_ddocu", pDataPrezzatura);

                using (SqliteDataReader Reader = SupportDAL.GetDataReader(Comando))
                if (Reader.HasRows)
                {
                    Reader.Read();
                    retVal.ScontoORicarica1 = Reader["PSCON_ORICA_1"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_1"]);
                    retVal.ScontoORicarica2 = Reader["PSCON_ORICA_2"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_2"]);
                    retVal.ScontoORicarica3 = Reader["PSCON_ORICA_3"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_3"]);
                    retVal.ScontoORicarica4 = Reader["PSCON_ORICA_4"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_4"]);
                    retVal.ScontoORicarica5 = Reader["PSCON_ORICA_5"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_5"]);
                    retVal.ScontoORicarica6 = Reader["PSCON_ORICA_6"] == null ? Decimal.Zero : Convert.ToDecimal(Reader["PSCON_ORICA_6"]);
                }
                else
                {
                    // No matching window yields an explicit all-zero grid. Callers therefore
                    // always get a usable GrigliaSconti and cannot tell a missing row apart from a
                    // stored row of zeros.
                    retVal.ScontoORicarica1 = Decimal.Zero;
                    retVal.ScontoORicarica2 = Decimal.Zero;
                    retVal.ScontoORicarica3 = Decimal.Zero;
                    retVal.ScontoORicarica4 = Decimal.Zero;
                    retVal.ScontoORicarica5 = Decimal.Zero;
                    retVal.ScontoORicarica6 = Decimal.Zero;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Always returns a ModalitaPagamento built from pCodice. When MYMODPAG has matching rows
        /// with BDELE = 'S', Descrizione is taken from TMPAG, and with several rows the last one
        /// read wins. For an unknown code, Descrizione keeps whatever the constructor gave it.
        /// </summary>
        public ModalitaPagamento GetModalitaPagamentoFromCodice(string pCodice)
        {
            ModalitaPagamento Ret = new ModalitaPagamento(pCodice);
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"   SELECT
                                                 ANA.CMPAG
                                                ,ANA.TMPAG
                                            FROM
                                                MYMODPAG ANA    
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND ANA.CMPAG = @cmpag
                                            AND ANA.BDELE = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "cmpag", pCodice);

                SqliteDataReader Reader = SupportDAL.GetDataReader(Comando);
                while (Reader.Read())
                {
                    Ret.Descrizione = Convert.ToString(Reader["TMPAG"]);
                }
            }
            return Ret;
        }

        /// <summary>
        /// Returns every payment mode of the company with BDELE = 'S', sorted by CMPAG. An empty
        /// table gives an empty list, never null.
        /// </summary>
        public List<ModalitaPagamento> GetListaModalitaPagamento()
        {
            List<ModalitaPagamento> Lis = new List<ModalitaPagamento>();
            ModalitaPagamento modPag = new ModalitaPagamento();
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"   SELECT
                                                 ANA.CMPAG
                                                ,ANA.TMPAG
                                            FROM
                                                MYMODPAG ANA    
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND ANA.BDELE = 'S'
                                            ORDER BY
                                                ANA.CMPAG", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader Reader = SupportDAL.GetDataReader(Comando);
                while (Reader.Read())
                {
                    // A fresh instance per row is required. Reusing one object would make every
                    // list entry point to the same instance holding the last row's values.
                    modPag = new ModalitaPagamento();
                    modPag.Codice = Convert.ToString(Reader["CMPAG"]);
                    modPag.Descrizione = Convert.ToString(Reader["TMPAG"]);
                    Lis.Add(modPag);
                }
            }
            return Lis;
        }

        /// <summary>
        /// Returns all ports of the company from MYPORTIZ, sorted by CPORT. Unlike the payment-mode
        /// and price-list queries there is no BDELE filter, so every row of the company is
        /// included.
        /// </summary>
        public List<Porto> GetListaPorti()
        {
            List<Porto> Lis = new List<Porto>();
            Porto porto = new Porto();
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"   SELECT
                                                 ANA.CPORT
                                                ,ANA.TPORT
                                                ,ANA.BPORT_SFRAN
                                                ,ANA.ASPES_XTRAS
                                                ,ANA.CAIVA
                                            FROM
                                                MYPORTIZ ANA    
                                            WHERE
                                                ANA.CSOCI = :csoci
                                            ORDER BY
                                                ANA.CPORT", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader Reader = SupportDAL.GetDataReader(Comando);
                while (Reader.Read())
                {
                    porto = new Porto();
                    porto.Codice = Convert.ToString(Reader["CPORT"]);
                    porto.Descrizione = Convert.ToString(Reader["TPORT"]);
                    // Only the exact string "S" marks a free port. Any other value, including an
                    // empty or null column, gives false.
                    porto.IsPortoFranco = Convert.ToString(Reader["BPORT_SFRAN"]) == "S" ? true : false;
                    // The numeric and string conversions go through SQLUtility helpers, while the
                    // code and description use Convert.ToString directly.
                    porto.AmmontareSpeseDiTrasporto = SQLUtility.GetDecimalWithNulleq0(Reader["ASPES_XTRAS"]);
                    porto.CodiceIVA = SQLUtility.GetString(Reader["CAIVA"], false);
                    Lis.Add(porto);
                }
            }
            return Lis;
        }

        public Prezzatura GetPrezzaturaDiretta(string pCodiceInternoArticolo, string pCodiceValuta
                                                , string pCodiceInternoCliente, string pCodiceIndirizzoCliente, DateTime pDataPrezzatura
                                                , decimal pQuantita, string pUnitaDiMisura
                                                , string pTipoListinoPromozionale, string pCodiceListinoPromozionale
                                                , string pTipoListinoPersonalizzato, string pCodiceListinoPersonalizzato
                                                , string pTipoListinoBase, string pCodiceListinoBase
                                                , string pCategoriaScontoClienti)
        {
            Prezzatura prezzatura = new Prezzatura();
            throw new Exception("Mth non implementato in SQLite");
        }
        /// <summary>
        /// Lists the price-list types that MYPUALFA grants to a role, user and function within a
        /// range of section rows. Each grant row's CALFA is joined to MYTPLIST.CTIPO_DLIST of the
        /// same company, keeping types with BDELE = 'S'.
        /// </summary>
        public List<CoppiaValori> GetListaTipiListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int RigaIniziale, int RigaFinale)
        {
            List<CoppiaValori> Lis = new List<CoppiaValori>();
            CoppiaValori tipoListino = null;
            // The row range is inclusive on both ends, and a start greater than the end matches
            // nothing, giving an empty list. If several grant rows in the range point to the same
            // type, that type appears once per grant row, because the join has no DISTINCT.
            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(@"     SELECT
                                             TPL.CTIPO_DLIST
                                            ,TPL.TTIPO_DLIST
                                        FROM
                                            MYPUALFA PRU
                                           ,MYTPLIST TPL
                                        WHERE
                                            PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI BETWEEN @nriga_dsezi_i
                                                            AND     @nriga_dsezi_f
                                        AND TPL.CSOCI = PRU.CSOCI
                                        AND TPL.CTIPO_DLIST = PRU.CALFA
                                        AND TPL.BDELE = 'S'
                                        ORDER BY
                                            TPL.CTIPO_DLIST", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "crule", CodiceRuolo);
                SupportDAL.AddParameter(Comando, "cuser", CodiceUtente);
                // CodiceFunzione is an int and is bound as a number, while role and user are bound
                // as strings.
                SupportDAL.AddParameter(Comando, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(Comando, "nriga_dsezi_i", RigaIniziale);
                SupportDAL.AddParameter(Comando, "nriga_dsezi_f", RigaFinale);

                SqliteDataReader Reader = SupportDAL.GetDataReader(Comando);
                while (Reader.Read())
                {
                    tipoListino = new CoppiaValori();
                    tipoListino.Codice = Convert.ToString(Reader["CTIPO_DLIST"]);
                    tipoListino.Descrizione = Convert.ToString(Reader["TTIPO_DLIST"]);
                    Lis.Add(tipoListino);
                }
            }
            return Lis;
        }

        /// <summary>
        /// Returns true when MYPULIST contains at least one entry for the list's type and code
        /// under the current company and function, within section rows 10 to 49. A null list
        /// returns false without touching the database.
        /// </summary>
        public bool IsListinoPromozionale(Listino l)
        {
            if(l == null)
            {
                return false;
            }
            // The section-row range 10 to 49 is fixed in the SQL text rather than passed as
            // parameters, unlike GetListaTipiListino.
            string sql = @" SELECT
                                              1
                                        FROM
                                              MYPULIST PRU
                                        WHERE
                                            PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI between 10 AND 49
                                        AND PRU.CTIPO_DLIST = @ctipo_dlist
                                        AND PRU.CLIST = @clist";
            int CodiceRuolo = 0; //sostituito db locale in quanto non vi sono corrispondenze
            int CodiceUtente = 0; //sostituito db locale in quanto non vi sono corrispondenze

            using (SqliteCommand Comando = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Comando, "cfunz", this.Ambiente.CodiceFunzione);
                // Role and user are bound as the integer 0, so only MYPULIST rows stored with
                // those values can match.
                SupportDAL.AddParameter(Comando, "crule", CodiceRuolo);
                SupportDAL.AddParameter(Comando, "cuser", CodiceUtente);
                SupportDAL.AddParameter(Comando, "ctipo_dlist", l.Tipo);
                SupportDAL.AddParameter(Comando, "clist", l.Codice);

                // Only the presence of a row matters, since the query selects the constant 1. The
                // return statements inside the using blocks still dispose the reader and the
                // command on the way out.
                using (SqliteDataReader Reader = SupportDAL.GetDataReader(Comando))
                if (Reader.HasRows)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
