/*
 * Follows a document chain through the tracking table MYTRRIDO, where one row ties an order key
 * (the columns ending in _2) to a delivery-note row key (ending in _4) and to an invoice key
 * (CRIVA, YCALE_DRIVA, NPROT_DRIVA). SetRiferimentiFattura goes from one delivery-note row to its
 * invoice key. GetDDTFromOrdine goes from an order to the delivery-note headers in MYBOCLTE.
 * GetFattureFromOrdine goes from an order to the invoice headers in MYFATTTE. Each query is
 * limited to the company code of the current user in Ambiente, and each opens its connection from
 * Ambiente.SQLiteConnectionString. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Fills RigaBolla.PKTestataFattura with the invoice key found for the delivery-note row in
        /// RigaBolla.PKRigaBolla, and returns nothing. The change is made on the object the caller
        /// passes in by ref.
        /// </summary>
        public void SetRiferimentiFattura(ref TrackingRigaDocumento RigaBolla)
        {
            // The key is replaced before the query runs. If no tracking row matches, the caller
            // gets a fresh ChiaveFattura rather than a key left over from an earlier call.
            RigaBolla.PKTestataFattura = new ChiaveFattura();

            // The filter uses the _4 columns, so it matches on the delivery-note row side of the
            // tracking table. GROUP BY over the five selected columns merges tracking rows that
            // carry the same invoice reference into one result row.
            using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(@" SELECT
                                            TRA.CRIVA
                                           ,TRA.YCALE_DRIVA
                                           ,TRA.NPROT_DRIVA
                                           ,TRA.OELEN_DFATT
                                           ,TRA.NPROG_IELEN_F
                                        FROM    
                                            MYTRRIDO TRA
                                        WHERE
                                            TRA.CSOCI = @csoci
                                        AND TRA.CCAUS_SDOCU_4 = @ccaus_sdocu
                                        AND TRA.YCALE_XXXXX_4 = @ycale
                                        AND TRA.NPROT_DDOCU_4 = @nprot_ddocu
                                        AND TRA.NRIGA_DDOCU_4 = @nriga_ddocu
                                        GROUP BY
                                            TRA.CRIVA
                                           ,TRA.YCALE_DRIVA
                                           ,TRA.NPROT_DRIVA
                                           ,TRA.OELEN_DFATT
                                           ,TRA.NPROG_IELEN_F ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from the logged-in user, so the same row key returns
                // different results for different companies.
                Command.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                Command.AddParameter("ccaus_sdocu", RigaBolla.PKRigaBolla.CausaleDocumento);
                Command.AddParameter("ycale", RigaBolla.PKRigaBolla.AnnoDocumento);
                Command.AddParameter("nprot_ddocu", RigaBolla.PKRigaBolla.NumeroDocumento);
                // NumeroRiga narrows the match to a single line of the delivery note, not the
                // whole document.
                Command.AddParameter("nriga_ddocu", RigaBolla.PKRigaBolla.NumeroRiga);

                // The using has no braces, so it covers only the following if statement, and the
                // reader is disposed as soon as that statement ends.
                using (var DataReader = Command.GetDataReader())
                if (DataReader.HasRows)
                {
                    // Only the first grouped row is read. If the row links to more than one
                    // distinct invoice reference, the rest are ignored, and which one comes first
                    // is not fixed by any ORDER BY.
                    DataReader.Read();
                    // Convert.ToString turns a database null into an empty string, so a row with
                    // no invoice yet gives an empty causale instead of null.
                    RigaBolla.PKTestataFattura.CausaleDocumento = Convert.ToString(DataReader["CRIVA"]);
                    // A database null prints as an empty string, and this check maps it to 0. For
                    // example, a row not yet invoiced gets year 0, and number 0 on the next line.
                    RigaBolla.PKTestataFattura.AnnoDocumento = string.IsNullOrEmpty(DataReader["YCALE_DRIVA"].ToString()) ? 0 : Convert.ToInt32(DataReader["YCALE_DRIVA"]);
                    RigaBolla.PKTestataFattura.NumeroDocumento = string.IsNullOrEmpty(DataReader["NPROT_DRIVA"].ToString()) ? 0 : Convert.ToInt32(DataReader["NPROT_DRIVA"]);
                    RigaBolla.PKTestataFattura.IdElaborazione = string.IsNullOrEmpty(DataReader["OELEN_DFATT"].ToString()) ? 0 : Convert.ToInt32(DataReader["OELEN_DFATT"]);
                    RigaBolla.PKTestataFattura.IdProgressivoElaborazione = string.IsNullOrEmpty(DataReader["NPROG_IELEN_F"].ToString()) ? 0 : Convert.ToInt32(DataReader["NPROG_IELEN_F"]);
                }
            }

        }
        /// <summary>
        /// Returns the delivery-note headers linked to the order PkOrdine, with one entry per
        /// document and oldest registration date first. IsSaldo limits the result to documents
        /// whose causal record in MYCAUDOC has a BUSAT_XSALD value equal to it. An order with no
        /// linked notes gives an empty list, not null.
        /// </summary>
        public List<TestataDocumento> GetDDTFromOrdine(ChiaveDocumento PkOrdine, Boolean IsSaldo)
        {
            List<TestataDocumento> Lista = new List<TestataDocumento>();

            // The filter uses the _2 columns, so it selects tracking rows on the order side. The
            // _4 columns then lead to the delivery-note header. Several order lines can point at
            // the same note, and GROUP BY over every selected column collapses them into one
            // header row. Only currencies with BDELE = 'S' join, so a note whose currency has no
            // such row in MYVALUTE is left out.
            using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(@"SELECT
                                         TES.CTIPO_DDOCU
                                        ,TES.CCAUS_SDOCU
                                        ,TES.YCALE                     AS YCALE
                                        ,TES.NPROT_DDOCU               AS NPROT_DDOCU
                                        ,TES.DREGI_DDOCU
                                        ,IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                        ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                        ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                        ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                        ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                        ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                        ,TES.CVALU
                                        ,IFNULL(VAL.NDECI,0)           AS NDECI
                                        ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                                    FROM
                                         MYTRRIDO TRA
                                        ,MYBOCLTE TES
                                        ,MYCAUDOC CAU
                                        ,MYVALUTE VAL
                                    WHERE
                                        TRA.CSOCI = @csoci
                                    AND TRA.CCAUS_SDOCU_2 = @ccaus_sdocu
                                    AND TRA.YCALE_XXXXX_2 = @ycale
                                    AND TRA.NPROT_DDOCU_2 = @nprot_ddocu
                                    AND TES.CSOCI = TRA.CSOCI
                                    AND TES.CCAUS_SDOCU = TRA.CCAUS_SDOCU_4
                                    AND TES.YCALE = TRA.YCALE_XXXXX_4
                                    AND TES.NPROT_DDOCU = TRA.NPROT_DDOCU_4
                                    AND CAU.CSOCI = TRA.CSOCI
                                    AND CAU.CCAUS_SDOCU = TRA.CCAUS_SDOCU_4
                                    AND CAU.BUSAT_XSALD = @busat_xsald
                                    AND VAL.CSOCI = TES.CSOCI
                                    AND VAL.CVALU = TES.CVALU
                                    AND VAL.BDELE = 'S'
                                    GROUP BY
                                         TES.CTIPO_DDOCU
                                        ,TES.CCAUS_SDOCU
                                        ,TES.YCALE
                                        ,TES.NPROT_DDOCU
                                        ,TES.DREGI_DDOCU
                                        ,IFNULL(TES.PSCON_ORICA_1,0)
                                        ,IFNULL(TES.PSCON_ORICA_2,0)
                                        ,IFNULL(TES.PSCON_ORICA_3,0)
                                        ,IFNULL(TES.PSCON_ORICA_4,0)
                                        ,IFNULL(TES.PSCON_ORICA_5,0)
                                        ,IFNULL(TES.PSCON_ORICA_6,0)               
                                        ,TES.CVALU
                                        ,IFNULL(VAL.NDECI,0)
                                        ,IFNULL(VAL.NDECI_XCOST,0)
                                    ORDER BY
                                         TES.DREGI_DDOCU
                                        ,TES.CCAUS_SDOCU
                                        ,TES.YCALE
                                        ,TES.NPROT_DDOCU", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                Command.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                Command.AddParameter("ccaus_sdocu", PkOrdine.CausaleDocumento);
                Command.AddParameter("ycale", PkOrdine.AnnoDocumento);
                Command.AddParameter("nprot_ddocu", PkOrdine.NumeroDocumento);
                // The boolean is bound as it is and compared with CAU.BUSAT_XSALD in the query.
                Command.AddParameter("busat_xsald", IsSaldo);

                var DataReader = Command.GetDataReader();

                // Rows come back already sorted by registration date, causale, year and number,
                // and the list keeps that order.
                while (DataReader.Read())
                {
                    TestataDocumento Documento = new TestataDocumento();

                    // Nested parts such as PkDocDefinitivo, GrigliaScontiTestata and PagamentoDoc
                    // are written straight after construction, so this code relies on
                    // TestataDocumento creating them.
                    Documento.PkDocDefinitivo.CausaleDocumento = Convert.ToString(DataReader["CCAUS_SDOCU"]);
                    Documento.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(DataReader["YCALE"].ToString()) ? 0 : Convert.ToInt32(DataReader["YCALE"]);
                    Documento.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(DataReader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(DataReader["NPROT_DDOCU"]);

                    // Unlike the other fields, the date has no empty-value guard.
                    // Convert.ToDateTime needs DREGI_DDOCU to hold a value it can convert.
                    Documento.DataRegistrazione = Convert.ToDateTime(DataReader["DREGI_DDOCU"]);

                    // The query already turns a null discount into 0 with IFNULL. The string check
                    // gives the same result, 0M, if that ever fails.
                    Documento.GrigliaScontiTestata.ScontoORicarica1 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_1"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_1"]);
                    Documento.GrigliaScontiTestata.ScontoORicarica2 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_2"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_2"]);
                    Documento.GrigliaScontiTestata.ScontoORicarica3 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_3"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_3"]);
                    Documento.GrigliaScontiTestata.ScontoORicarica4 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_4"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_4"]);
                    Documento.GrigliaScontiTestata.ScontoORicarica5 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_5"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_5"]);
                    Documento.GrigliaScontiTestata.ScontoORicarica6 = string.IsNullOrEmpty(DataReader["PSCON_ORICA_6"].ToString()) ? 0M : Convert.ToDecimal(DataReader["PSCON_ORICA_6"]);

                    Documento.PagamentoDoc.ValutaModalitaDiPagamento.Codice = Convert.ToString(DataReader["CVALU"]);
                    // NDECI_XCOST goes into the price-decimals field and NDECI into the
                    // value-decimals field. IFNULL in the query makes both 0 when the currency row
                    // leaves them null.
                    Documento.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = Convert.ToInt32(DataReader["NDECI_XCOST"]);
                    Documento.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = Convert.ToInt32(DataReader["NDECI"]);

                    Lista.Add(Documento);

                }
            }
            return Lista;
        }
        /// <summary>
        /// Returns the invoice headers linked to the order PkOrdine, oldest registration date
        /// first, with one entry per invoice. Unlike the delivery-note lookup, no causal filter is
        /// applied.
        /// </summary>
        public List<TestataDocumento> GetFattureFromOrdine(ChiaveDocumento PkOrdine)
        {
            var Lista = new List<TestataDocumento>();

            // Tracking rows are chosen by the order key in the _2 columns and joined to MYFATTTE
            // on the invoice key columns. An order line with no invoice reference therefore joins
            // nothing. The three AMOCG amounts are selected beside the discounts and currency, and
            // GROUP BY merges repeated tracking rows for the same invoice.
            using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(@"SELECT
                                         TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA 
                                        ,TES.DREGI_DMOCG
                                        ,IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                        ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                        ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                        ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                        ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                        ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                        ,IFNULL(TES.AMOCG_SIMPO_V,0)   AS AMOCG_SIMPO_V
                                        ,IFNULL(TES.AMOCG_SIVAX_V,0)   AS AMOCG_SIVAX_V
                                        ,IFNULL(TES.AMOCG_SFATT_V,0)   AS AMOCG_SFATT_V                                        
                                        ,TES.CVALU
                                        ,IFNULL(VAL.NDECI,0)           AS NDECI
                                        ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                                    FROM
                                         MYTRRIDO TRA
                                        ,MYFATTTE TES
                                        ,MYVALUTE VAL
                                    WHERE
                                        TRA.CSOCI = @csoci
                                    AND TRA.CCAUS_SDOCU_2 = @ccaus_sdocu
                                    AND TRA.YCALE_XXXXX_2 = @ycale
                                    AND TRA.NPROT_DDOCU_2 = @nprot_ddocu
                                    AND TES.CSOCI = TRA.CSOCI
                                    AND TES.CRIVA = TRA.CRIVA
                                    AND TES.YCALE_DRIVA = TRA.YCALE_DRIVA
                                    AND TES.NPROT_DRIVA = TRA.NPROT_DRIVA
                                    AND VAL.CSOCI = TES.CSOCI
                                    AND VAL.CVALU = TES.CVALU
                                    AND VAL.BDELE = 'S'
                                    GROUP BY
                                         TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA 
                                        ,TES.DREGI_DMOCG
                                        ,IFNULL(TES.PSCON_ORICA_1,0)
                                        ,IFNULL(TES.PSCON_ORICA_2,0)
                                        ,IFNULL(TES.PSCON_ORICA_3,0)
                                        ,IFNULL(TES.PSCON_ORICA_4,0)
                                        ,IFNULL(TES.PSCON_ORICA_5,0)
                                        ,IFNULL(TES.PSCON_ORICA_6,0)                 
                                        ,IFNULL(TES.AMOCG_SIMPO_V,0)
                                        ,IFNULL(TES.AMOCG_SIVAX_V,0)
                                        ,IFNULL(TES.AMOCG_SFATT_V,0)
                                        ,TES.CVALU
                                        ,IFNULL(VAL.NDECI,0)
                                        ,IFNULL(VAL.NDECI_XCOST,0)
                                    ORDER BY 
                                         TES.DREGI_DMOCG
                                        ,TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                Command.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                Command.AddParameter("ccaus_sdocu", PkOrdine.CausaleDocumento);
                Command.AddParameter("ycale", PkOrdine.AnnoDocumento);
                // Unlike GetDDTFromOrdine, the query has no @busat_xsald parameter, so only the
                // company and order key are bound.
                Command.AddParameter("nprot_ddocu", PkOrdine.NumeroDocumento);

                // The rows are not mapped here. The reader goes to the shared helper in
                // Login.BraneLio.DAL.Common, and the empty list created above is replaced by
                // whatever list that helper returns.
                var DataReader = Command.GetDataReader();
                Lista = Login.BraneLio.DAL.Common.Documento.GetFattureFromOrdineFromReader(DataReader);

            }

            return Lista;
        }
    }
}
