/*
 * Reads invoice and delivery-note data from the local SQLite database into entity objects for the
 * DocumentoDAL partial class. GetRigheFattura maps each article line of a definitive invoice to a
 * RigaDDT, resolves its currency and VAT through ListinoDAL, and recomputes tax and total per
 * line. GetListaRigheDDTXCalcoloTotali hands a delivery note's merchandise lines to a shared
 * mapper for totals, and SetRiferimentiOrdineInRigaDDT fills a line's link back to its source
 * order. GetListaTestateDocTempSenzaRighe lists temporary headers that have no lines. Every method
 * runs its command on the connection from SQLiteSingleConnection for
 * Ambiente.SQLiteConnectionString; the first three bind the current user's company code as csoci,
 * while the last scans all companies.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using MyMB = Login.BraneLio;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        #region propietà


        #endregion

        /// <summary>
        /// Returns one RigaDDT per article line of the invoice whose definitive key is in
        /// tdFattura.PkDocDefinitivo, ordered by line then position. It returns an empty list when
        /// nothing matches. tdFattura must carry a header discount grid and a payment currency,
        /// because both are read as soon as the query returns rows.
        /// </summary>
        public List<RigaDDT> GetRigheFattura(TestataDocumento tdFattura)
        {
            var righeDDT = new List<RigaDDT>();

            var SQLText = string.Empty;

            // The parameter only chooses where KDOCU_SESTE comes from. When it is on, the value
            // comes from the delivery-note headers linked to each invoice line. When it is off,
            // the value comes from the invoice header itself. Both queries return the same column
            // names, so the mapping loop below serves both.
            if (Ambiente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno)
            {
                // The left joins through MYTRRIDO can match several delivery-note headers for one
                // invoice line. GROUP BY on the invoice-line columns collapses them to one row per
                // line, and MAX picks a single KDOCU_SESTE when the linked headers carry different
                // values.
                SQLText = @"SELECT
                                              RIG.NRIGA
                                             ,RIG.NPOSI
                                             ,RIG.CARTI
                                             ,RIG.TARTI
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DDOCU
                                             ,IFNULL(RIG.QMOMA_DDOCU, 0)   AS QMOMA_DDOCU
                                             ,IFNULL(RIG.APREZ_IVALU_D, 0) AS APREZ_IVALU_D
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.AVALO_IVALU_D
                                             ,RIG.CAIVA
                                             ,TES.CVALU
                                             ,RIG.CCAUS_SDOCU_B
                                             ,RIG.YCALE_SDOCU_B
                                             ,RIG.NPROT_DDOCU_B
                                             ,RIG.NRIGA_DDOCU_B
                                             ,MAX(BCT.KDOCU_SESTE) AS KDOCU_SESTE
                                          FROM
                                              MYFATTTE TES
                                             ,MYFATTRI RIG
                                          LEFT OUTER JOIN
                                              MYTRRIDO TRI ON (TRI.CSOCI = RIG.CSOCI
                                                                AND TRI.OELEN_DFATT = RIG.OELEN
                                                                AND TRI.NPROG_IELEN_F = RIG.NPROG_IELEN
                                                                AND TRI.NRIGA_DFATT = RIG.NRIGA
                                                                AND TRI.NPOSI_DFATT = RIG.NPOSI)
                                          LEFT OUTER JOIN
                                              MYBOCLTE BCT ON (BCT.CSOCI = TRI.CSOCI
                                                                AND BCT.CCAUS_SDOCU = TRI.CCAUS_SDOCU_4
                                                                AND BCT.YCALE = TRI.YCALE_XXXXX_4
                                                                AND BCT.NPROT_DDOCU = TRI.NPROT_DDOCU_4)
                                          WHERE  
                                              TES.CSOCI = @csoci
                                            AND TES.CRIVA = @criva
                                            AND TES.YCALE_DRIVA = @ycale_driva    
                                            AND TES.NPROT_DRIVA = @nprot_driva
                                            AND RIG.CSOCI = TES.CSOCI
                                            AND RIG.OELEN = TES.OELEN
                                            AND RIG.NPROG_IELEN = TES.NPROG_IELEN
                                            AND RIG.OARTI <> '0'
                                          GROUP BY
                                              RIG.NRIGA
                                             ,RIG.NPOSI
                                             ,RIG.CARTI
                                             ,RIG.TARTI
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DDOCU
                                             ,IFNULL(RIG.QMOMA_DDOCU, 0)
                                             ,IFNULL(RIG.APREZ_IVALU_D, 0)
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.AVALO_IVALU_D
                                             ,RIG.CAIVA
                                             ,TES.CVALU
                                             ,RIG.CCAUS_SDOCU_B
                                             ,RIG.YCALE_SDOCU_B
                                             ,RIG.NPROT_DDOCU_B
                                             ,RIG.NRIGA_DDOCU_B
                                          ORDER BY 
                                              RIG.NRIGA
                                             ,RIG.NPOSI";
            }
            else
            {
                // Without the join through MYTRRIDO, each invoice line yields exactly one row, so
                // no GROUP BY is needed. Every line then gets the same external document number,
                // the one stored on the invoice header.
                SQLText = @"SELECT
                                              RIG.NRIGA
                                             ,RIG.NPOSI
                                             ,RIG.CARTI
                                             ,RIG.TARTI
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DDOCU
                                             ,IFNULL(RIG.QMOMA_DDOCU, 0)   AS QMOMA_DDOCU
                                             ,IFNULL(RIG.APREZ_IVALU_D, 0) AS APREZ_IVALU_D
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.AVALO_IVALU_D
                                             ,RIG.CAIVA
                                             ,TES.CVALU
                                             ,RIG.CCAUS_SDOCU_B
                                             ,RIG.YCALE_SDOCU_B
                                             ,RIG.NPROT_DDOCU_B
                                             ,RIG.NRIGA_DDOCU_B
                                             ,TES.KDOCU_SESTE
                                          FROM
                                              MYFATTTE TES
                                             ,MYFATTRI RIG
                                          WHERE  
                                              TES.CSOCI = @csoci
                                          AND TES.CRIVA = @criva
                                          AND TES.YCALE_DRIVA = @ycale_driva
                                          AND TES.NPROT_DRIVA = @nprot_driva
                                          AND RIG.CSOCI = TES.CSOCI
                                          AND RIG.OELEN = TES.OELEN
                                          AND RIG.NPROG_IELEN = TES.NPROG_IELEN
                                          AND RIG.OARTI <> '0'
                                          ORDER BY 
                                              RIG.NRIGA
                                             ,RIG.NPOSI";
            }

            // Both query texts use the same four parameter names, so the bindings below fit
            // whichever text was chosen.
            using (var cmd = SQLiteUtility.SQLiteCommand(SQLText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The document key is matched against the header's CRIVA, YCALE_DRIVA and
                // NPROT_DRIVA columns, together with the current user's company.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "criva", tdFattura.PkDocDefinitivo.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale_driva", tdFattura.PkDocDefinitivo.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_driva", tdFattura.PkDocDefinitivo.NumeroDocumento);

                // Rows are read forward only. Each row's fields are consumed before the next Read
                // call.
                var reader = cmd.ExecuteReader();

                // If no rows match, the ListinoDAL cast and the discount-grid and currency reads
                // are skipped, and the empty list is returned.
                if (reader.HasRows)
                {
                    // The cast requires Ambiente.ListinoDAL to be a ListinoDAL instance. Any other
                    // IListino implementation makes it throw InvalidCastException.
                    var listinoDAL = (ListinoDAL)Ambiente.ListinoDAL;

                    // The header discount grid and the payment currency's decimal counts apply to
                    // every line. So the rounding of Valore[1] follows the payment currency, not
                    // the line's own CVALU.
                    var gs = tdFattura.GrigliaScontiTestata;
                    var val = tdFattura.PagamentoDoc.ValutaModalitaDiPagamento;

                    while (reader.Read())
                    {
                        // Line number and position come straight from NRIGA and NPOSI.
                        // Convert.ToInt32 throws if either is NULL.
                        var riga = new RigaDDT();
                        riga.IdRiga = Convert.ToInt32(reader["NRIGA"]);
                        riga.IdPosizione = Convert.ToInt32(reader["NPOSI"]);
                        riga.art.Codice = Convert.ToString(reader["CARTI"]);
                        riga.art.Descrizione = Convert.ToString(reader["TARTI"]);
                        riga.art.CodiceInterno = Convert.ToString(reader["OARTI"]);
                        riga.art.UM = Convert.ToString(reader["CUNMI_DDOCU"]);

                        if (riga.art.CodiceInterno == "0")
                        {
                            riga.art.CodiceInterno = string.Empty;
                            riga.art.Codice = string.Empty;
                            riga.art.UM = string.Empty;
                        }
                        // IFNULL in both queries turns a missing quantity or price into 0, so
                        // Convert.ToDecimal never receives DBNull here.
                        riga.QuantitaImputata = Convert.ToDecimal(reader["QMOMA_DDOCU"]);

                        // Only the currency code is stored at this point. The full currency object
                        // replaces it after the row is mapped.
                        riga.PrezzaturaImputata.ValutaListino.Codice = Convert.ToString(reader["CVALU"]);
                        riga.PrezzaturaImputata.Prezzo = Convert.ToDecimal(reader["APREZ_IVALU_D"]);
                        // The foreign-currency price is set equal to the price read from
                        // APREZ_IVALU_D. No exchange conversion is applied.
                        riga.PrezzaturaImputata.PrezzoInValuta = riga.PrezzaturaImputata.Prezzo;

                        // A NULL discount column gives DBNull, whose ToString is empty, so it
                        // becomes 0. For example, PSCON_ORICA_3 NULL yields ScontoORicarica3 = 0,
                        // while a stored 10 yields 10.
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = string.IsNullOrEmpty(reader["PSCON_ORICA_1"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = string.IsNullOrEmpty(reader["PSCON_ORICA_2"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = string.IsNullOrEmpty(reader["PSCON_ORICA_3"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = string.IsNullOrEmpty(reader["PSCON_ORICA_4"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = string.IsNullOrEmpty(reader["PSCON_ORICA_5"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                        riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = string.IsNullOrEmpty(reader["PSCON_ORICA_6"].ToString()) ? 0M : Convert.ToDecimal(reader["PSCON_ORICA_6"]);

                        riga.PrezzaturaImputata.IVAdiRiga.Codice = Convert.ToString(reader["CAIVA"]);
                        // A fresh key replaces any existing one. Its causale uses
                        // Convert.ToString, which gives an empty string for DBNull, while year,
                        // number and line fall back to 0.
                        riga.PkRigaOrdineProvenienza = new ChiaveRigaDocumento();
                        riga.PkRigaOrdineProvenienza.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU_B"]);
                        riga.PkRigaOrdineProvenienza.AnnoDocumento = reader["YCALE_SDOCU_B"] == DBNull.Value ? 0 : Convert.ToInt32(reader["YCALE_SDOCU_B"]);
                        riga.PkRigaOrdineProvenienza.NumeroDocumento = reader["NPROT_DDOCU_B"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NPROT_DDOCU_B"]);
                        riga.PkRigaOrdineProvenienza.NumeroRiga = reader["NRIGA_DDOCU_B"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NRIGA_DDOCU_B"]);
                        // Any exception while reading the external number is swallowed.
                        // DocumentoEsterno then keeps the value it had on the new RigaDDT.
                        try
                        {
                            riga.DocumentoEsterno = Convert.ToString(reader["KDOCU_SESTE"]);
                        }
                        catch { }

                        // The code-only currency and VAT objects are swapped for the objects
                        // returned by ListinoDAL. The VAT percentage used in Valore[1] comes from
                        // this lookup, so this step must stay ahead of the calculation.
                        riga.PrezzaturaImputata.ValutaListino = listinoDAL.GetValutaFromCodiceValuta(riga.PrezzaturaImputata.ValutaListino.Codice);
                        riga.PrezzaturaImputata.IVAdiRiga = listinoDAL.GetIVAFromCodiceIVA(riga.PrezzaturaImputata.IVAdiRiga.Codice);

                        // Slot 0 holds the stored line value. Slot 1 holds the VAT recomputed with
                        // Math.Round, which rounds decimal midpoints to even by default. Slot 2
                        // holds their sum. Example with 2 price and 2 value decimals, price 12.50,
                        // quantity 3 and both global factors at 1: 12.50 × 3 = 37.50, then × 1 =
                        // 37.50, then × 22 / 100 = 8.25. Slot 2 adds 8.25 to the stored
                        // AVALO_IVALU_D, not to the recomputed 37.50.
                        riga.Valore = new decimal[3];

                        // VALORE DA DCLC
                        riga.Valore[0] = Convert.ToDecimal(reader["AVALO_IVALU_D"]);

                        // PREZZO * Q.TA * SCONTI IMPUTATI SU RIGA
                        // * SCONTI IMPUTATI SU TESTATA
                        // * (IVA DI RIGA / 100)
                        riga.Valore[1] = System.Math.Round(((System.Math.Round(System.Math.Round(System.Math.Round(riga.PrezzaturaImputata.Prezzo, val.NumeroDecimaliXPrezzo) * riga.QuantitaImputata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, val.NumeroDecimaliXValore) * gs.ScontoORicaricaGlobale, val.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale) / 100), val.NumeroDecimaliXValore);

                        // VALORE TOTALE = ((PREZZO * Q.TA) + IMPOSTA)
                        riga.Valore[2] = riga.Valore[0] + riga.Valore[1];

                        righeDDT.Add(riga);
                    }
                }
            }

            // A list without rows is returned as empty, never null.
            return righeDDT;
        }

        /// <summary>
        /// Loads the merchandise lines of a delivery note, identified by tes.PkDocDefinitivo, in
        /// the form needed for the totals calculation. Row mapping is delegated to the shared
        /// Common.Documento routine.
        /// </summary>
        public List<RigaAppoggio> GetListaRigheDDTXCalcoloTotali(TestataDocumento tes)
        {
            var listaRigheDDT = new List<RigaAppoggio>();

            // Inner joins to the row-type and VAT tables drop any line whose row type is not
            // merchandise ('M' with goods type O, S or C), and any line whose VAT code has no row
            // with BDELE = 'S'. IFNULL turns missing quantity, price, discounts and VAT percentage
            // into 0 before mapping. The placeholders use the colon form, which SQLite accepts as
            // named parameters.
            var SQLText = @"SELECT
                                           RIG.OARTI
                                           ,IFNULL(RIG.QMOMA_DDOCU,0)     AS QMOMA
                                           ,IFNULL(RIG.APREZ,0)           AS APREZ
                                           ,IFNULL(RIG.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                           ,IFNULL(RIG.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                           ,IFNULL(RIG.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                           ,IFNULL(RIG.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                           ,IFNULL(RIG.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                           ,IFNULL(RIG.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                                           ,RIG.CAIVA
                                           ,IFNULL(IVA.PAIVA,0)           AS PAIVA
                                           ,TPR.CTIPO_DRIGD
                                           ,TPR.BTIPO_DMERC
                                           ,TPR.BTIPO_DRIGD
 						                   ,RIG.NRIGA_DDOCU
						                   ,RIG.NRIGA_DDOCU_R
						                   ,RIG.CCOLO
                                           ,RIG.CTAGL
                                    FROM
                                         MYBOCLRI   RIG
                                        ,MYTPRIGD   TPR
                                        ,MYCODIVA   IVA
                                    WHERE
                                        RIG.CSOCI = :csoci
                                    AND RIG.CCAUS_SDOCU = :ccaus_sdocu
                                    AND RIG.YCALE = :ycale
                                    AND RIG.NPROT_DDOCU = :nprot_ddocu
                                    AND TPR.CSOCI = RIG.CSOCI
                                    AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                    AND TPR.BTIPO_DMERC IN ('O','S','C') 
                                    AND TPR.BTIPO_DRIGD = 'M'
                                    AND IVA.CSOCI = RIG.CSOCI
                                    AND IVA.CAIVA = RIG.CAIVA
                                    AND IVA.BDELE = 'S'";

            using (var cmd = SQLiteUtility.SQLiteCommand(SQLText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The key parts bind against the delivery-note line columns CCAUS_SDOCU, YCALE and
                // NPROT_DDOCU, together with the current user's company.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccaus_sdocu", tes.PkDocDefinitivo.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale", tes.PkDocDefinitivo.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_ddocu", tes.PkDocDefinitivo.NumeroDocumento);

                // The reader goes straight into the shared mapper, and the list it returns
                // replaces the empty one created above.
                listaRigheDDT = MyMB.DAL.Common.Documento.GetListaRigheDDTXCalcoloTotali(SupportDAL.GetDataReader(cmd));
            }

            return listaRigheDDT;
        }

        #region riferimenti ordine

        /// <summary>
        /// Fills Riga.PkRigaOrdineProvenienza and, when found, Riga.DocumentoEsterno with the order
        /// line that the delivery-note line at PkDTT came from. If no link row matches, the key is
        /// left empty and DocumentoEsterno keeps its prior value.
        /// </summary>
        public void SetRiferimentiOrdineInRigaDDT(ChiaveDocumento PkDTT, bool IsRaggruppamentoRigheDocTagliaEColoreNoBMS, ref RigaDDT Riga)
        {
            // The key is reset before the query, so a stale link never survives a lookup that
            // finds nothing.
            Riga.PkRigaOrdineProvenienza = new ChiaveRigaDocumento();

            string SQLText = string.Empty;


            // The colour and size query is used only when grouping by size and colour is off and
            // the line has a colour or a size. Every other case falls through to the plain link
            // query below.
            if (!IsRaggruppamentoRigheDocTagliaEColoreNoBMS)
            {
                if (Utility.IsCodiceValorizzato(Riga.CodiceColore) || Utility.IsCodiceValorizzato(Riga.CodiceTaglia))
                {
                    // The link table is matched on the reference line, and order lines are then
                    // matched by their reference line number plus colour and size. The returned
                    // order line number is the order line's own NRIGA_DDOCU, not the link table's
                    // NRIGA_DDOCU_2. These inner joins return nothing when no order line has that
                    // colour and size.
                    SQLText = @" SELECT
                                     TRA.CCAUS_SDOCU_2
                                    ,TRA.YCALE_XXXXX_2
                                    ,TRA.NPROT_DDOCU_2
                                    ,ROC.NRIGA_DDOCU AS NRIGA_DDOCU_2
                                    ,OCT.KDOCU_SESTE
                                FROM
                                     MYTRRIDO TRA
                                    ,MYORCLRI ROC
                                    ,MYORCLTE OCT
                                WHERE
                                    TRA.CSOCI = @csoci
                                AND TRA.CCAUS_SDOCU_4 = @ccaus_sdocu
                                AND TRA.YCALE_XXXXX_4 = @ycale
                                AND TRA.NPROT_DDOCU_4 = @nprot_ddocu
                                AND TRA.NRIGA_DDOCU_4 = @nriga_ddocu 
                                AND ROC.CSOCI = TRA.CSOCI
                                AND ROC.CCAUS_SDOCU = TRA.CCAUS_SDOCU_2
                                AND ROC.YCALE = TRA.YCALE_XXXXX_2
                                AND ROC.NPROT_DDOCU = TRA.NPROT_DDOCU_2
                                AND ROC.NRIGA_DDOCU_R = TRA.NRIGA_DDOCU_2
                                AND ROC.CCOLO = @ccolo
                                AND ROC.CTAGL = @ctagl
                                AND OCT.CSOCI = TRA.CSOCI
                                AND OCT.CCAUS_SDOCU = TRA.CCAUS_SDOCU_2
                                AND OCT.YCALE = TRA.YCALE_XXXXX_2
                                AND OCT.NPROT_DDOCU = TRA.NPROT_DDOCU_2";
                }
            }

            // An empty text means the colour and size query was not chosen.
            if (string.IsNullOrEmpty(SQLText))
            {
                // The left join keeps the link row even when the order header is missing. In that
                // case KDOCU_SESTE comes back NULL and DocumentoEsterno becomes an empty string.
                SQLText = @" SELECT
                                     TRA.CCAUS_SDOCU_2
                                    ,TRA.YCALE_XXXXX_2
                                    ,TRA.NPROT_DDOCU_2
                                    ,TRA.NRIGA_DDOCU_2
                                    ,OCT.KDOCU_SESTE
                                FROM
                                        MYTRRIDO TRA
                                    LEFT OUTER JOIN
                                        MYORCLTE OCT ON (     OCT.CSOCI = TRA.CSOCI
                                                         AND OCT.CCAUS_SDOCU = TRA.CCAUS_SDOCU_2
                                                         AND OCT.YCALE = TRA.YCALE_XXXXX_2
                                                         AND OCT.NPROT_DDOCU = TRA.NPROT_DDOCU_2
                                                        )
                                WHERE
                                    TRA.CSOCI = @csoci
                                AND TRA.CCAUS_SDOCU_4 = @ccaus_sdocu
                                AND TRA.YCALE_XXXXX_4 = @ycale
                                AND TRA.NPROT_DDOCU_4 = @nprot_ddocu
                                AND TRA.NRIGA_DDOCU_4 = @nriga_ddocu ";
            }

            // The four key parameters are common to both queries. The line-specific ones below
            // follow the same conditions that chose the SQL, and the two must stay in step, or
            // @ccolo and @ctagl would be missing for the colour and size query.
            using (var cmd = SQLiteUtility.SQLiteCommand(SQLText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDTT.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale", PkDTT.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDTT.NumeroDocumento);

                // Colour and size lines bind the reference line number together with colour and
                // size, while every other line binds its own line number.
                if (!IsRaggruppamentoRigheDocTagliaEColoreNoBMS)
                {
                    if (Utility.IsCodiceValorizzato(Riga.CodiceColore) || Utility.IsCodiceValorizzato(Riga.CodiceTaglia))
                    {
                        SupportDAL.AddParameter(cmd, "nriga_ddocu", Riga.IdRigaDiRiferimento);
                        SupportDAL.AddParameter(cmd, "ccolo", Riga.CodiceColore);
                        SupportDAL.AddParameter(cmd, "ctagl", Riga.CodiceTaglia);
                    }
                    else
                    {
                        SupportDAL.AddParameter(cmd, "nriga_ddocu", Riga.IdRiga);
                    }
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", Riga.IdRiga);
                }

                // This using statement has no braces, so it covers only the if statement that
                // follows, and the reader is disposed when that statement ends.
                using (var reader = SupportDAL.GetDataReader(cmd))

                if (reader.HasRows)
                {
                    // Only the first matching row is used. Any further link rows for the same line
                    // are ignored.
                    reader.Read();
                    Riga.PkRigaOrdineProvenienza.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU_2"]);
                    // NULL columns turn into empty strings through ToString and become 0. For
                    // example, a NULL NRIGA_DDOCU_2 gives NumeroRiga 0.
                    Riga.PkRigaOrdineProvenienza.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE_XXXXX_2"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE_XXXXX_2"]);
                    Riga.PkRigaOrdineProvenienza.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DDOCU_2"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DDOCU_2"]);
                    Riga.PkRigaOrdineProvenienza.NumeroRiga = string.IsNullOrEmpty(reader["NRIGA_DDOCU_2"].ToString()) ? 0 : Convert.ToInt32(reader["NRIGA_DDOCU_2"]);

                    // A failure while reading the external number is swallowed, so the order key
                    // set above is kept either way.
                    try
                    {
                        Riga.DocumentoEsterno = Convert.ToString(reader["KDOCU_SESTE"]);
                    }
                    catch { }
                }
            }
        }

        #endregion

        #region Ricerche e cancellazioni

        /// <summary>
        /// Lists the keys of temporary document headers that have no line in A_MYRIGDOC, across all
        /// companies. It returns an empty list when every header has at least one line.
        /// </summary>
        public List<PkTestataDocTemporaneo> GetListaTestateDocTempSenzaRighe()
        {
            List<PkTestataDocTemporaneo> lista = new List<PkTestataDocTemporaneo>();

            // NOT EXISTS matches lines on company, processing id and progressive. A header is
            // returned only when no line shares all three values.
            using (var cmd = SQLiteUtility.SQLiteCommand(@"  SELECT
                                            TES.CSOCI
                                           ,TES.OELEN
                                           ,TES.NPROG_IELEN
                                        FROM
                                            A_MYTESDOC TES
                                        WHERE NOT EXISTS (SELECT
                                                              1
                                                           FROM
                                                               A_MYRIGDOC RIG
                                                           WHERE
                                                               RIG.CSOCI = TES.CSOCI
                                                           AND RIG.OELEN = TES.OELEN
                                                           AND RIG.NPROG_IELEN = TES.NPROG_IELEN
                                                          )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                var reader = SupportDAL.GetDataReader(cmd);

                // Each row becomes one key. Convert.ToInt32 throws if OELEN or NPROG_IELEN is
                // NULL.
                while (reader.Read())
                {
                    var idDocDaCancellare = new PkTestataDocTemporaneo();

                    // The company code is kept as text, while processing id and progressive are
                    // converted to integers.
                    idDocDaCancellare.CodiceSocietario = reader["CSOCI"].ToString();
                    idDocDaCancellare.IdElaborazione = Convert.ToInt32(reader["OELEN"]);
                    idDocDaCancellare.ProgressivoElaborazione = Convert.ToInt32(reader["NPROG_IELEN"]);

                    lista.Add(idDocDaCancellare);
                }
            }

            return lista;
        }

        #endregion

    }
}
