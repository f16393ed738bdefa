/*
 * Reads the rows of one DDT document from SQLite and turns each into a RigaDDT. A single query
 * joins the row table with the article and row-type tables, keyed by the current user's company
 * and the document's definitive key, and can be narrowed to child or parent rows. Each record is
 * mapped field by field. Article, currency and VAT stubs are then replaced by full objects from
 * the article and price-list DAL. For rows whose goods flag is "O", net, VAT and gross values are
 * computed with the header discount and the payment currency's decimals. The list is returned
 * sorted by row id.
 */
using Mono.Data.Sqlite;
using System.Data;
using System.Collections.Generic;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Linq;
using System;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// IsSoloFiglieOSoloMadri selects the rows: null returns every row, true only rows that
        /// point to another row through NRIGA_DDOCU_R, false only rows that point to none.
        /// IdRigaDiRiferimento is used only when the flag is true and the id is non-zero, and then
        /// keeps only the children of that row.
        /// </summary>
        public List<RigaDDT> GetRigheDDT(TestataDocumento tdDDT, bool? IsSoloFiglieOSoloMadri, int IdRigaDiRiferimento)
        {
            var lstRighe = new List<RigaDDT>();
            // The comma joins are inner joins, so a row whose article or row type has no match for
            // the same company is left out, as is any row whose article does not have BDELE = 'S'.
            // The query has no ORDER BY, which is why the list is sorted at the end.
            String sql = @"SELECT
                                              RIG.NRIGA_DDOCU
                                             ,ART.CARTI
                                             ,ART.TARTI
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DMAGA
                                             ,RIG.CUNMI_DDOCU
                                             ,RIG.QMOMA
                                             ,RIG.QMOMA_DDOCU
                                             ,RIG.CVALU
                                             ,RIG.ACAMB
                                             ,RIG.APREZ
                                             ,RIG.APREZ_IVALU
                                             ,RIG.APREZ_IEURO
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.CTIPO_DLIST
                                             ,RIG.CLIST
                                             ,RIG.CAIVA
                                             ,RIG.CIMBA
                                             ,RIG.QCOLL
                                             ,RIG.CTIPO_DLOTT
                                             ,RIG.CLOTT
                                             ,RIG.CTIPO_DRIGD
                                             ,TPR.BTIPO_DRIGD
                                             ,RIG.CSTAT_DRIGD
                                             ,RIG.KRAGG
                                             ,TPR.BTIPO_DMERC
                                             ,RIG.CCOLO
                                             ,RIG.CTAGL
                                             ,RIG.CFOND
                                             ,RIG.CFORM
                                             ,RIG.NRIGA_DDOCU_R
                                          FROM
                                              MYBOCLRI RIG
                                             ,MYARTMAG ART
                                             ,MYTPRIGD TPR
                                          WHERE  
                                              RIG.CSOCI = @csoci
                                          AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                          AND RIG.YCALE = @ycale
                                          AND RIG.NPROT_DDOCU = @nprot_ddocu
                                          AND TPR.CSOCI = RIG.CSOCI
                                          AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                          AND ART.CSOCI = RIG.CSOCI
                                          AND ART.OARTI = RIG.OARTI
                                          AND ART.BDELE = 'S'";
            if (IsSoloFiglieOSoloMadri != null)
            {
                String sqlApp = string.Empty;
                // IFNULL turns a missing reference into 0, so a NULL and a zero reference both
                // count as "no parent row".
                if ((bool)IsSoloFiglieOSoloMadri)
                    sqlApp = @"AND IFNULL(RIG.NRIGA_DDOCU_R,0) <> 0";
                else
                    sqlApp = @"AND IFNULL(RIG.NRIGA_DDOCU_R,0) = 0";
                // The filter is appended to the query text through the ref parameter, after the
                // fixed WHERE clause, so it must start with AND.
                SupportDAL.AccodaSQLStatement(ref sql, sqlApp);
                if ((bool)IsSoloFiglieOSoloMadri && IdRigaDiRiferimento != 0)
                {
                    // IdRigaDiRiferimento is an int, so the appended text is only a number.
                    sqlApp = @"AND RIG.NRIGA_DDOCU_R = " + IdRigaDiRiferimento.ToString();
                    SupportDAL.AccodaSQLStatement(ref sql, sqlApp);
                }
            }

            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Each name matches a @ placeholder in the query. The company code comes from the
                // current user and the other three values come from tdDDT.PkDocDefinitivo.
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "ccaus_sdocu", tdDDT.PkDocDefinitivo.CausaleDocumento);
                SupportDAL.AddParameter(com, "ycale", tdDDT.PkDocDefinitivo.AnnoDocumento);
                SupportDAL.AddParameter(com, "nprot_ddocu", tdDDT.PkDocDefinitivo.NumeroDocumento);
                using (SqliteDataReader r = com.ExecuteReader())
                {
                    // With no rows, the DAL casts and header reads below are skipped and an empty
                    // list is returned.
                    if (r.HasRows)
                    {
                        // These casts to the concrete SQLite classes throw if Ambiente holds
                        // another implementation.
                        var artDAL = (ArticoloDAL)Ambiente.ArticoloDAL;
                        var listDAL = (ListinoDAL)Ambiente.ListinoDAL;

                        // The header discount grid and the payment currency are read once and used
                        // for every row's values.
                        GrigliaSconti scontiTestata = tdDDT.GrigliaScontiTestata;
                        Valuta valutaMdP = tdDDT.PagamentoDoc.ValutaModalitaDiPagamento;
                        Decimal percScontoORicaricaGlobale = Math.Round((scontiTestata.ScontoORicaricaGlobale - 1)*100, 3);
                        
                        while (r.Read())
                        {
                            RigaDDT ddt = new RigaDDT();
                            ddt.IdRiga = Convert.ToInt32(r["NRIGA_DDOCU"]);
                            ddt.art.Codice = Convert.ToString(r["CARTI"]);
                            ddt.art.Descrizione = Convert.ToString(r["TARTI"]);
                            ddt.art.CodiceInterno = Convert.ToString(r["OARTI"]);
                            // A NULL numeric column becomes 0 instead of making Convert.ToDecimal
                            // throw.
                            ddt.QuantitaImputata = r["QMOMA"] == DBNull.Value ? 0 : Convert.ToDecimal(r["QMOMA"]);
                            ddt.PrezzaturaImputata.ValutaListino.Codice = Convert.ToString(r["CVALU"]);
                            ddt.PrezzaturaImputata.Prezzo = r["APREZ"] == DBNull.Value ? 0 : Convert.ToDecimal(r["APREZ"]);
                            ddt.PrezzaturaImputata.PrezzoInValuta = r["APREZ_IVALU"] == DBNull.Value ? 0 : Convert.ToDecimal(r["APREZ_IVALU"]);
                            ddt.PrezzaturaImputata.PrezzoInEuro= r["APREZ_IEURO"] == DBNull.Value ? 0 : Convert.ToDecimal(r["APREZ_IEURO"]);
                            // DBNull.ToString() gives an empty string, so both NULL and empty
                            // discount columns become 0.
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = String.IsNullOrEmpty(r["PSCON_ORICA_1"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_1"]);
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = String.IsNullOrEmpty(r["PSCON_ORICA_2"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_2"]);
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = String.IsNullOrEmpty(r["PSCON_ORICA_3"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_3"]);
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = String.IsNullOrEmpty(r["PSCON_ORICA_4"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_4"]);
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = String.IsNullOrEmpty(r["PSCON_ORICA_5"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_5"]);
                            ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = String.IsNullOrEmpty(r["PSCON_ORICA_6"].ToString()) ? 0 : Convert.ToDecimal(r["PSCON_ORICA_6"]);
                            ddt.PrezzaturaImputata.IVAdiRiga.Codice = Convert.ToString(r["CAIVA"]);
                            ddt.PrezzaturaStandard.ListinoUtilizzato.Tipo = Convert.ToString(r["CTIPO_DLIST"]);
                            ddt.PrezzaturaStandard.ListinoUtilizzato.Codice = Convert.ToString(r["CLIST"]);
                            ddt.CodiceImballo = Convert.ToString(r["CIMBA"]);
                            ddt.QuantitaColli = r["QCOLL"] == DBNull.Value ? 0 : Convert.ToDecimal(r["QCOLL"]);
                            ddt.LottoSelezionato.TipoLotto = Convert.ToString(r["CTIPO_DLOTT"]);
                            ddt.LottoSelezionato.CodiceLotto = Convert.ToString(r["CLOTT"]);
                            ddt.TipoRiga = Convert.ToString(r["CTIPO_DRIGD"]);
                            ddt.FlagTipoRiga = Convert.ToString(r["BTIPO_DRIGD"]);
                            ddt.FlagTipoMerce = Convert.ToString(r["BTIPO_DMERC"]);
                            ddt.StatoRiga= Convert.ToString(r["CSTAT_DRIGD"]);
                            ddt.KodiceDiRaggruppamento = Convert.ToString(r["KRAGG"]);
                            ddt.CodiceColore= Convert.ToString(r["CCOLO"]);
                            ddt.CodiceTaglia = Convert.ToString(r["CTAGL"]);
                            ddt.CodiceFondo = Convert.ToString(r["CFOND"]);
                            ddt.CodiceForma = Convert.ToString(r["CFORM"]);
                            // The parent-row reference stays nullable here, unlike the IFNULL(…,0)
                            // used in the filter.
                            ddt.IdRigaDiRiferimento = SQLUtility.GetIntOrNull(r["NRIGA_DDOCU_R"]);
                            // Convert.ToString(DBNull.Value) gives String.Empty, so a NULL code
                            // counts as absent. The internal code is tried first and then the
                            // public code. If both are empty, the article keeps only the partial
                            // data read above.
                            if (ddt.art.CodiceInterno != String.Empty)
                                ddt.art = artDAL.GetArticoloFromCodiceInterno(ddt.art.CodiceInterno);
                            else if (ddt.art.Codice != String.Empty)
                                ddt.art= artDAL.GetArticoloFromCodice(ddt.art.Codice, null);
                            // The currency and VAT objects read above hold only their codes. Here
                            // they are replaced by full lookups, and the VAT Percentuale is needed
                            // for Valore[1].
                            ddt.PrezzaturaImputata.ValutaListino = listDAL.GetValutaFromCodiceValuta(ddt.PrezzaturaImputata.ValutaListino.Codice);                            
                            ddt.PrezzaturaImputata.IVAdiRiga = listDAL.GetIVAFromCodiceIVA(ddt.PrezzaturaImputata.IVAdiRiga.Codice);

                            // Valore holds net, VAT and gross in that order. When FlagTipoMerce is
                            // not "O", all three stay 0.
                            ddt.Valore = new decimal[3];
                            if (ddt.FlagTipoMerce.Equals("O"))
                            {
                                // Net value: the price is rounded to the price decimals and
                                // multiplied by the quantity and the row's discount factor. That
                                // result is rounded to the value decimals, then multiplied by the
                                // header factor and rounded again. Example with 2 decimals: price
                                // 12.346 → 12.35; × 4 × 0.9 = 44.46; × 0.95 = 42.237 → 42.24.
                                // Math.Round on decimal rounds halves to even.
                                ddt.Valore[0] = Math.Round(
                                                    Math.Round(
                                                            Math.Round(ddt.PrezzaturaImputata.Prezzo, valutaMdP.NumeroDecimaliXPrezzo) 
                                                            * ddt.QuantitaImputata * ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale
                                                       , valutaMdP.NumeroDecimaliXValore) 
                                               * scontiTestata.ScontoORicaricaGlobale
                                   , valutaMdP.NumeroDecimaliXValore);
                                // The net value is recomputed with the same roundings, so VAT is
                                // taken on the rounded net. Continuing the example with 22% VAT:
                                // 42.24 × 22 / 100 = 9.2928 → 9.29.
                                ddt.Valore[1] = Math.Round(
                                                Math.Round(                                                
                                                    Math.Round(Math.Round(ddt.PrezzaturaImputata.Prezzo, valutaMdP.NumeroDecimaliXPrezzo) 
                                                            * ddt.QuantitaImputata * ddt.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale
                                                       , valutaMdP.NumeroDecimaliXValore) 
                                               * scontiTestata.ScontoORicaricaGlobale, valutaMdP.NumeroDecimaliXValore)
                                           * ddt.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, valutaMdP.NumeroDecimaliXValore);
                                // Gross is the sum of the two rounded parts (42.24 + 9.29 = 51.53
                                // in the example), so it never differs from them by a rounding
                                // cent.
                                ddt.Valore[2] = ddt.Valore[0] + ddt.Valore[1];                                
                            }
                            lstRighe.Add(ddt);
                        }
                    }
                }
            }
            // Rows are sorted by IdRiga because the query sets no order. OrderBy is stable, so
            // rows with equal ids keep their read order.
            if (lstRighe != null)
                lstRighe = lstRighe.OrderBy(x => x.IdRiga).ToList();
            return lstRighe;
        }


    }
}
