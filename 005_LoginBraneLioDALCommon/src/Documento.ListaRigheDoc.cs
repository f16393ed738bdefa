/*
 * Turns a result set of document lines into a list of grouped order rows, each paired with the
 * order header it belongs to. Column positions are resolved once by name before the loop. Each row
 * is then read into a fresh RigaOrdine and matched to a header from the caller's list by cause,
 * year and number. The header's discount grid and payment currency are cached across consecutive
 * rows of the same document. For rows whose goods flag is "O", six pairs of net and VAT amounts
 * are computed with staged rounding; all other rows keep zeroed value arrays.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Login.BraneLio.Entity;
using Login.SQL.Utility;


namespace Login.BraneLio.DAL.Common
{
    public static partial class Documento
    {
        /// <summary>
        /// Reads dr forward to its end and does not close or dispose it, so the caller keeps
        /// ownership of the reader. ListaTestateOrdini must hold a header for every document key
        /// that appears in the rows, or the lookup below throws. IsDefinitiviOProvvisori plays no
        /// part in how the result is built. Returns one grouped row per record, in reader order; an
        /// empty reader gives an empty list.
        /// </summary>
        public static List<RigaOrdineRaggruppata> GetListaRigheDoc(DbDataReader dr, List<TestataOrdine> ListaTestateOrdini, bool IsDefinitiviOProvvisori)
        {

            // Result list. It gets exactly one entry per record read, with no merging or
            // filtering, so its count always equals the number of rows in the result set.
            List<RigaOrdineRaggruppata> ListaRigheOrdineRaggruppate = new List<RigaOrdineRaggruppata>();
            
            
            //CAMPI RECORD RIGHE DOC
            int dr_CSOCI_DDOCU = dr.GetOrdinal("CSOCI");
            // Ordinals are looked up once here rather than by name inside the loop, so each field
            // read per row is a positional index. Every name listed must exist in the query's
            // column list, because GetOrdinal fails for an unknown name before any row is
            // processed. Renaming a column in the query therefore means renaming it here too.
            int dr_CCAUS_SDOCU = dr.GetOrdinal("CCAUS_SDOCU");
            int dr_YCALE_DDOCU = dr.GetOrdinal("YCALE");
            int dr_NPROT_DDOCU = dr.GetOrdinal("NPROT_DDOCU");
            int dr_NRIGA_DDOCU = dr.GetOrdinal("NRIGA_DDOCU");
            int dr_OARTI_DDOCU = dr.GetOrdinal("OARTI");
            int dr_CUNMI_DMAGA = dr.GetOrdinal("CUNMI_DMAGA");
            int dr_CUNMI_DDOCU = dr.GetOrdinal("CUNMI_DDOCU");
            int dr_QMOMA_DDOCU = dr.GetOrdinal("QMOMA");
            int dr_QMOMA_DDOCU_C = dr.GetOrdinal("QMOMA_DDOCU");
            int dr_CVALU_DDOCU = dr.GetOrdinal("CVALU");
            int dr_ACAMB_DDOCU = dr.GetOrdinal("ACAMB");
            int dr_APREZ_DDOCU = dr.GetOrdinal("APREZ");
            int dr_APREZ_IVALU_DDOCU = dr.GetOrdinal("APREZ_IVALU");
            int dr_APREZ_IEURO_DDOCU = dr.GetOrdinal("APREZ_IEURO");
            int dr_PSCON_ORICA_1_DDOCU = dr.GetOrdinal("PSCON_ORICA_1");
            int dr_PSCON_ORICA_2_DDOCU = dr.GetOrdinal("PSCON_ORICA_2");
            int dr_PSCON_ORICA_3_DDOCU = dr.GetOrdinal("PSCON_ORICA_3");
            int dr_PSCON_ORICA_4_DDOCU = dr.GetOrdinal("PSCON_ORICA_4");
            int dr_PSCON_ORICA_5_DDOCU = dr.GetOrdinal("PSCON_ORICA_5");
            int dr_PSCON_ORICA_6_DDOCU = dr.GetOrdinal("PSCON_ORICA_6");
            int dr_CTIPO_DLIST_DDOCU = dr.GetOrdinal("CTIPO_DLIST");
            int dr_CLIST_DDOCU = dr.GetOrdinal("CLIST");
            int dr_APREZ_SLIST_DDOCU = dr.GetOrdinal("APREZ_SLIST");
            int dr_PSCON_SLIST_1_DDOCU = dr.GetOrdinal("PSCON_SLIST_1");
            int dr_PSCON_SLIST_2_DDOCU = dr.GetOrdinal("PSCON_SLIST_2");
            int dr_PSCON_SLIST_3_DDOCU = dr.GetOrdinal("PSCON_SLIST_3");
            int dr_PSCON_SLIST_4_DDOCU = dr.GetOrdinal("PSCON_SLIST_4");
            int dr_PSCON_SLIST_5_DDOCU = dr.GetOrdinal("PSCON_SLIST_5");
            int dr_PSCON_SLIST_6_DDOCU = dr.GetOrdinal("PSCON_SLIST_6");
            int dr_DSCAD_DDOCU = dr.GetOrdinal("DSCAD_DRIGD");
            int dr_DSCAD_DDOCU_C = dr.GetOrdinal("DSCAD_DRIGD_C");
            int dr_CAIVA_DDOCU = dr.GetOrdinal("CAIVA");
            int dr_CIMBA_DDOCU = dr.GetOrdinal("CIMBA");
            int dr_QCOLL_DDOCU = dr.GetOrdinal("QCOLL");
            int dr_CTIPO_DLOTT_DDOCU = dr.GetOrdinal("CTIPO_DLOTT");
            int dr_CLOTT_DDOCU = dr.GetOrdinal("CLOTT");
            int dr_CTIPO_DRIGD_DDOCU = dr.GetOrdinal("CTIPO_DRIGD");
            int dr_BTIPO_DRIGD_DDOCU = dr.GetOrdinal("BTIPO_DRIGD");
            int dr_CSTAT_DRIGD_DDOCU = dr.GetOrdinal("CSTAT_DRIGD");
            int dr_KRAGG_DDOCU = dr.GetOrdinal("KRAGG");
            int dr_CALLE_DDOCU = dr.GetOrdinal("CALLE");
            int dr_CDIVI_DDOCU = dr.GetOrdinal("CDIVI");
            int dr_CUSER_DDOCU = dr.GetOrdinal("CUSER");
            int dr_DAGGI_DDOCU = dr.GetOrdinal("DAGGI");
            int dr_BSTRN_DIMPE_DDOCU = dr.GetOrdinal("BSTRN_DIMPE");
            int dr_BTIPO_DMERC_DDOCU = dr.GetOrdinal("BTIPO_DMERC");
            int dr_OARTI_XRIFE_DDOCU = dr.GetOrdinal("OARTI_XRIFE");
            int dr_TVALU_DDOCU = dr.GetOrdinal("TVALU");
            int dr_NDECI_DDOCU = dr.GetOrdinal("NDECI");
            int dr_NDECI_XCOST_DDOCU = dr.GetOrdinal("NDECI_XCOST");
            int dr_TAIVA_DDOCU = dr.GetOrdinal("TAIVA");
            int dr_PAIVA_DDOCU = dr.GetOrdinal("PAIVA");
            int dr_CARTI_DDOCU = dr.GetOrdinal("CARTI");
            int dr_TARTI_DDOCU = dr.GetOrdinal("TARTI");
            int dr_CUNMI_DMAGA_A_DDOCU = dr.GetOrdinal("CUNMI_DMAGA_A");
            int dr_NDECI_XUNMI_DDOCU = dr.GetOrdinal("NDECI_XUNMI");
            int dr_CCATE_SSCVE_DDOCU = dr.GetOrdinal("CCATE_SSCVE");
            int dr_CAIVA_A_DDOCU = dr.GetOrdinal("CAIVA_A");
            int dr_BAGEV_SXIVA_DDOCU = dr.GetOrdinal("BAGEV_SXIVA");
            int dr_CSTAT_DARTI_DDOCU = dr.GetOrdinal("CSTAT_DARTI");
            int dr_QLOTT_SCOMM_DDOCU = dr.GetOrdinal("QLOTT_SCOMM");
            int dr_CARTI_SESTE_DDOCU = dr.GetOrdinal("CARTI_SESTE");
            int dr_CCATE_SGESA_DDOCU = dr.GetOrdinal("CCATE_SGESA");
            int dr_CCATE_SCRTA_DDOCU = dr.GetOrdinal("CCATE_SCRTA");
            int dr_QSCOR_SMINX_DDOCU = dr.GetOrdinal("QSCOR_SMINX");
            int dr_BARTI_SEFFE_DDOCU = dr.GetOrdinal("BARTI_SEFFE");
            int dr_BARTI_SPROT_DDOCU = dr.GetOrdinal("BARTI_SPROT");
            int dr_CTIPO_DARTI_DDOCU = dr.GetOrdinal("CTIPO_DARTI");
            int dr_CCATE_SCPAC_DDOCU = dr.GetOrdinal("CCATE_SCPAC");
            int dr_CNUME_DCOCG_A_DDOCU = dr.GetOrdinal("CNUME_DCOCG_A");
            int dr_NCOCG_DCNTR_A_DDOCU = dr.GetOrdinal("NCOCG_DCNTR_A");
            int dr_CCATE_SCPVE_DDOCU = dr.GetOrdinal("CCATE_SCPVE");
            int dr_CNUME_DCOCG_V_DDOCU = dr.GetOrdinal("CNUME_DCOCG_V");
            int dr_NCOCG_DCNTR_V_DDOCU = dr.GetOrdinal("NCOCG_DCNTR_V");
            int dr_CCATE_SPROV_DDOCU = dr.GetOrdinal("CCATE_SPROV");
            int dr_CCATE_SSCAC_DDOCU = dr.GetOrdinal("CCATE_SSCAC");
            int dr_ODISE_DDOCU = dr.GetOrdinal("ODISE");
            int dr_OARTI_XRFCI_DDOCU = dr.GetOrdinal("OARTI_XRFCI");
            int dr_OARTI_XRFDB_DDOCU = dr.GetOrdinal("OARTI_XRFDB");
            int dr_OARTI_XRFDP_DDOCU = dr.GetOrdinal("OARTI_XRFDP");
            int dr_OARTI_XRIFE_A_DDOCU = dr.GetOrdinal("OARTI_XRIFE_A");
            int dr_CTIPO_DCOQU_DDOCU = dr.GetOrdinal("CTIPO_DCOQU");
            int dr_CUNMI_SPESO_DDOCU = dr.GetOrdinal("CUNMI_SPESO");
            int dr_QPESO_DDOCU = dr.GetOrdinal("QPESO");
            int dr_CUNMI_SVOLU_DDOCU = dr.GetOrdinal("CUNMI_SVOLU");
            int dr_QVOLU_DDOCU = dr.GetOrdinal("QVOLU");
            int dr_TMATE_DDOCU = dr.GetOrdinal("TMATE");
            int dr_TTRAT_DDOCU = dr.GetOrdinal("TTRAT");
            int dr_TFINI_DDOCU = dr.GetOrdinal("TFINI");
            int dr_QPESO_SSPEC_DDOCU = dr.GetOrdinal("QPESO_SSPEC");
            int dr_QRESA_DDOCU = dr.GetOrdinal("QRESA");
            int dr_CCATE_STOLL_DDOCU = dr.GetOrdinal("CCATE_STOLL");
            int dr_CCATE_SETIC_DDOCU = dr.GetOrdinal("CCATE_SETIC");
            int dr_OARTI_XSOST_DDOCU = dr.GetOrdinal("OARTI_XSOST");
            int dr_DSOST_DARTI_DDOCU = dr.GetOrdinal("DSOST_DARTI");
            int dr_CCATE_SQLTA_DDOCU = dr.GetOrdinal("CCATE_SQLTA");
            int dr_CCATE_SPCTA_DDOCU = dr.GetOrdinal("CCATE_SPCTA");
            int dr_CCATE_SSTOC_DDOCU = dr.GetOrdinal("CCATE_SSTOC");
            int dr_QPUNT_DRIOR_DDOCU = dr.GetOrdinal("QPUNT_DRIOR");
            int dr_QSCOR_SMAXX_DDOCU = dr.GetOrdinal("QSCOR_SMAXX");
            int dr_QLOTT_SMINX_DDOCU = dr.GetOrdinal("QLOTT_SMINX");
            int dr_QLOTT_SMAXX_DDOCU = dr.GetOrdinal("QLOTT_SMAXX");
            int dr_QLOTT_SSTND_DDOCU = dr.GetOrdinal("QLOTT_SSTND");
            int dr_QLOTT_SECON_DDOCU = dr.GetOrdinal("QLOTT_SECON");
            int dr_QLOTT_SPROD_DDOCU = dr.GetOrdinal("QLOTT_SPROD");
            int dr_QAPPR_XLOTT_DDOCU = dr.GetOrdinal("QAPPR_XLOTT");
            int dr_QGGGG_DLTIM_DDOCU = dr.GetOrdinal("QGGGG_DLTIM");
            int dr_QGGGG_DANTI_DDOCU = dr.GetOrdinal("QGGGG_DANTI");
            int dr_QGGGG_DPREA_DDOCU = dr.GetOrdinal("QGGGG_DPREA");
            int dr_QGGGG_DACCU_DDOCU = dr.GetOrdinal("QGGGG_DACCU");
            int dr_CTIPO_DMAGA_DDOCU = dr.GetOrdinal("CTIPO_DMAGA");
            int dr_CMAGA_DDOCU = dr.GetOrdinal("CMAGA");
            int dr_BMAGA_SOBBL_DDOCU = dr.GetOrdinal("BMAGA_SOBBL");
            int dr_DINSE_IANAG_DDOCU = dr.GetOrdinal("DINSE_IANAG");
            int dr_TNOCO_DDOCU = dr.GetOrdinal("TNOCO");
            int dr_NCOEF_SSUPP_DDOCU = dr.GetOrdinal("NCOEF_SSUPP");
            int dr_OCESP_DDOCU = dr.GetOrdinal("OCESP");
            int dr_BASSO_ACONA_DDOCU = dr.GetOrdinal("BASSO_ACONA");
            int dr_CASSO_XCONA_DDOCU = dr.GetOrdinal("CASSO_XCONA");
            int dr_QPESO_XCONA_DDOCU = dr.GetOrdinal("QPESO_XCONA");
            int dr_QSUPF_XCONA_DDOCU = dr.GetOrdinal("QSUPF_XCONA");
            int dr_CUNMI_SDIME_DDOCU = dr.GetOrdinal("CUNMI_SDIME");
            int dr_QDIME_SALTZ_DDOCU = dr.GetOrdinal("QDIME_SALTZ");
            int dr_QDIME_SMAXB_DDOCU = dr.GetOrdinal("QDIME_SMAXB");
            int dr_QDIME_SMINB_DDOCU = dr.GetOrdinal("QDIME_SMINB");
            int dr_CCATE_SVAMA_DDOCU = dr.GetOrdinal("CCATE_SVAMA");
            int dr_CTIPO_DLOTT_A_DDOCU = dr.GetOrdinal("CTIPO_DLOTT_A");
            int dr_CNUME_DLOTT_DDOCU = dr.GetOrdinal("CNUME_DLOTT");
            int dr_CCATE_SSTAT_DDOCU = dr.GetOrdinal("CCATE_SSTAT");
            int dr_DCAMB_SGESA_DDOCU = dr.GetOrdinal("DCAMB_SGESA");
            int dr_CCATE_SSCAC_R_DDOCU = dr.GetOrdinal("CCATE_SSCAC_R");
            int dr_CARTI_SLUNG_DDOCU = dr.GetOrdinal("CARTI_SLUNG");
            int dr_TFORM_DLOTT_S_DDOCU = dr.GetOrdinal("TFORM_DLOTT_S");
            int dr_TFORM_DLOTT_C_DDOCU = dr.GetOrdinal("TFORM_DLOTT_C");
            int dr_TETIC_DLOTT_DDOCU = dr.GetOrdinal("TETIC_DLOTT");
            int dr_CTIPO_DCDCX_DDOCU = dr.GetOrdinal("CTIPO_DCDCX");
            int dr_CCDCX_DDOCU = dr.GetOrdinal("CCDCX");
            int dr_OARTI_XGRUP_DDOCU = dr.GetOrdinal("OARTI_XGRUP");
            int dr_TPATH_DFOTO_DDOCU = dr.GetOrdinal("TPATH_DFOTO");
            int dr_QSALD_DDOCU = dr.GetOrdinal("QSALD");
            int dr_QBOLL_DDOCU = dr.GetOrdinal("QBOLL");
            int dr_QPREL_NOSPE_DDOCU = dr.GetOrdinal("QPREL_NOSPE");
            int dr_QRESI_DAPRE_DDOCU = dr.GetOrdinal("QRESI_DAPRE");
            int dr_BCONS_DRIGD_DDOCU = dr.GetOrdinal("BCONS_DRIGD");
            int dr_QASSE_DDOCU = dr.GetOrdinal("QASSE");
            int dr_CPREC_DARTI_DDOCU = dr.GetOrdinal("CPREC_DARTI");
            int dr_CPROM_DDOCU = dr.GetOrdinal("CPROM");
            int dr_NRIGA_DPROM_DDOCU = dr.GetOrdinal("NRIGA_DPROM");
            int dr_CCOLO_DDOCU = dr.GetOrdinal("CCOLO");
            int dr_CTAGL_DDOCU = dr.GetOrdinal("CTAGL");
            int dr_CFOND_DDOCU = dr.GetOrdinal("CFOND");
            int dr_CFORM_DDOCU = dr.GetOrdinal("CFORM");
            int dr_NRIGA_RIF_DDOCU = dr.GetOrdinal("NRIGA_DDOCU_R");
            int dr_BATTI_STAGL_DDOCU = dr.GetOrdinal("BATTI_STAGL");
            int dr_BATTI_SCOLO_DDOCU = dr.GetOrdinal("BATTI_SCOLO");
            //FINE CAMPI RECORD RIGHE DOC


            GrigliaSconti GrigliaScontiTestata = null;

            // The discount grid and payment currency are cached from the current header. Both stay
            // null until the first row triggers a header lookup, and they change only when the
            // document key changes.
            Valuta ValutaModalitaPagamento = null;

            // Header of the document currently being read. It starts as a placeholder so the first
            // row's key comparison has something to compare against.
            TestataOrdine TestataOrdineAttuale = new TestataOrdine();

            // Placeholder key whose year and number are -1, values a real document key does not
            // carry. The first row's key therefore does not match it, and the real header is
            // fetched before it is used.
            TestataOrdineAttuale.PkDocDefinitivo = new ChiaveDocumento("___", -1, -1);

            // Reads the result set one row at a time. Rows of the same document that arrive next
            // to each other share one header lookup. If rows of one document are scattered, the
            // lookup simply repeats each time the key changes, and the result is unchanged.
            while (dr.Read())
            {
                
                // A fresh grouped row and order line are built for every record, so no row's data
                // leaks into the next one. Only the header is shared between rows.
                RigaOrdineRaggruppata RigaOrdineRaggruppata = new RigaOrdineRaggruppata();

                RigaOrdine RigaOrdine = new RigaOrdine();

                // Builds this row's document key from cause, year and number. These three columns
                // must not be null, because Convert.ToInt32 on DBNull throws.
                ChiaveDocumento PkDocDefinitivo = new ChiaveDocumento();
                PkDocDefinitivo.CausaleDocumento = Convert.ToString(dr[dr_CCAUS_SDOCU]);
                PkDocDefinitivo.AnnoDocumento = Convert.ToInt32(dr[dr_YCALE_DDOCU]);
                PkDocDefinitivo.NumeroDocumento = Convert.ToInt32(dr[dr_NPROT_DDOCU]);

                // The lookup runs only when this row's key differs from the current header's key,
                // as judged by ChiaveDocumento's != operator. Consecutive rows of the same
                // document reuse the cached header, grid and currency.
                if (PkDocDefinitivo != TestataOrdineAttuale.PkDocDefinitivo)
                {
                    // All three key parts are compared field by field. First() throws
                    // InvalidOperationException if no header in the list matches, so a line whose
                    // header is missing from the list stops the whole read. If several headers
                    // match, the earliest one in the list wins.
                    TestataOrdineAttuale = ListaTestateOrdini.Where(x => x.PkDocDefinitivo.CausaleDocumento == PkDocDefinitivo.CausaleDocumento && x.PkDocDefinitivo.AnnoDocumento == PkDocDefinitivo.AnnoDocumento && x.PkDocDefinitivo.NumeroDocumento == PkDocDefinitivo.NumeroDocumento).First();

                    // Cached for the value calculation below. For "O" rows the header's grid must
                    // not be null, because its global factor multiplies every amount.
                    GrigliaScontiTestata = TestataOrdineAttuale.GrigliaScontiTestata;
                    // The payment method's currency supplies the decimal places for all rounding
                    // below. It is taken from the header, not from the row's list currency, so
                    // every row of one document rounds the same way.
                    ValutaModalitaPagamento = TestataOrdineAttuale.PagamentoDoc.ValutaModalitaDiPagamento;

                }

                //FINE RECUPERO TESTATA
                RigaOrdineRaggruppata.Testata = TestataOrdineAttuale;

                // Line number inside the document. It is read with Convert.ToInt32, so a null
                // value throws rather than defaulting.
                RigaOrdine.IdRiga = Convert.ToInt32(dr[dr_NRIGA_DDOCU]);


                // The article code and internal code are set here and set again from the same
                // columns in the article block further down. Either assignment alone gives the
                // same result.
                RigaOrdine.art.Codice = Convert.ToString(dr[dr_CARTI_DDOCU]);
                RigaOrdine.art.CodiceInterno = Convert.ToString(dr[dr_OARTI_DDOCU]);

                // Quantity that drives Valore. A null quantity becomes 0, which makes both the net
                // and VAT amounts 0 for "O" rows.
                RigaOrdine.QuantitaImputata = (dr[dr_QMOMA_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_QMOMA_DDOCU]);
                // Convert.ToString turns a DBNull code into an empty string, so text codes in this
                // method come out empty rather than null when the column is null.
                RigaOrdine.PrezzaturaImputata.ValutaListino.Codice = Convert.ToString(dr[dr_CVALU_DDOCU]);
                RigaOrdine.PrezzaturaImputata.Prezzo = (dr[dr_APREZ_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_APREZ_DDOCU]);
                RigaOrdine.PrezzaturaImputata.PrezzoInValuta = (dr[dr_APREZ_IVALU_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_APREZ_IVALU_DDOCU]);
                RigaOrdine.PrezzaturaImputata.PrezzoInEuro = (dr[dr_APREZ_IEURO_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_APREZ_IEURO_DDOCU]);
                // Tipo and Codice of the list used are written from the same columns for both
                // imputed and standard pricing, so the two always name the same price list.
                RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.Tipo = Convert.ToString(dr[dr_CTIPO_DLIST_DDOCU]);
                RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.Codice = Convert.ToString(dr[dr_CLIST_DDOCU]);



                // DBNull.ToString() gives an empty string, so a null discount column and an empty
                // one both become 0 here. Any other text must parse as a decimal, or
                // Convert.ToDecimal throws.
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_1_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_1_DDOCU]));
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_2_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_2_DDOCU]));
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_3_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_3_DDOCU]));
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_4_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_4_DDOCU]));
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_5_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_5_DDOCU]));
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = (string.IsNullOrEmpty(dr[dr_PSCON_ORICA_6_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_ORICA_6_DDOCU]));
                RigaOrdine.PrezzaturaImputata.IVAdiRiga.Codice = Convert.ToString(dr[dr_CAIVA_DDOCU]);

                // Standard pricing reuses the list identity from the imputed pricing. Its own
                // price and discounts come from the separate SLIST columns.
                RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.Tipo = Convert.ToString(dr[dr_CTIPO_DLIST_DDOCU]);
                RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.Codice = Convert.ToString(dr[dr_CLIST_DDOCU]);
                // The standard list price is read for the row but never enters the value
                // calculation. Only the imputed price is used there.
                RigaOrdine.PrezzaturaStandard.Prezzo = (dr[dr_APREZ_SLIST_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_APREZ_SLIST_DDOCU]);
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_1_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_1_DDOCU]));
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_2_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_2_DDOCU]));
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_3_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_3_DDOCU]));
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_4_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_4_DDOCU]));
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_5_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_5_DDOCU]));
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 = (string.IsNullOrEmpty(dr[dr_PSCON_SLIST_6_DDOCU].ToString()) ? 0 : Convert.ToDecimal(dr[dr_PSCON_SLIST_6_DDOCU]));
                // Delivery date is read with Convert.ToDateTime, so a null in this column throws
                // InvalidCastException and the read stops at this row.
                RigaOrdine.DataConsegna = Convert.ToDateTime(dr[dr_DSCAD_DDOCU]);
                RigaOrdine.CodiceImballo = Convert.ToString(dr[dr_CIMBA_DDOCU]);
                // Number of packages. A null becomes 0, in the same way as the other quantities
                // that carry an explicit DBNull check.
                RigaOrdine.QuantitaColli = (dr[dr_QCOLL_DDOCU] == DBNull.Value) ? 0 : Convert.ToDecimal(dr[dr_QCOLL_DDOCU]);
                RigaOrdine.LottoSelezionato.TipoLotto = Convert.ToString(dr[dr_CTIPO_DLOTT_DDOCU]);
                RigaOrdine.LottoSelezionato.CodiceLotto = Convert.ToString(dr[dr_CLOTT_DDOCU]);

                // FlagTipoMerce, read here, later decides whether any values are computed. A null
                // column gives an empty string, which never equals "O", so such rows keep zero
                // values.
                RigaOrdine.TipoRiga = Convert.ToString(dr[dr_CTIPO_DRIGD_DDOCU]);
                RigaOrdine.FlagTipoRiga = Convert.ToString(dr[dr_BTIPO_DRIGD_DDOCU]);
                RigaOrdine.FlagTipoMerce = Convert.ToString(dr[dr_BTIPO_DMERC_DDOCU]);
                RigaOrdine.StatoRiga = Convert.ToString(dr[dr_CSTAT_DRIGD_DDOCU]);
                RigaOrdine.KodiceDiRaggruppamento = Convert.ToString(dr[dr_KRAGG_DDOCU]);

                // Only an exact "S" sets the flag. Lowercase "s", a null, or any other text all
                // give false.
                RigaOrdine.IsNonImpegnaDisponibilita = (Convert.ToString(dr[dr_BSTRN_DIMPE_DDOCU]) == "S") ? true : false;
                RigaOrdine.CodiceInternoArticoloDiRiferimento = Convert.ToString(dr[dr_OARTI_XRIFE_DDOCU]);


                RigaOrdine.CodicePromozione = Convert.ToString(dr[dr_CPROM_DDOCU]);
                // Promotion and reference line numbers stay null when the column is null, unlike
                // the quantities, which fall back to 0. Callers can therefore tell a missing
                // reference from line zero.
                RigaOrdine.IdRigaPromozione = (dr[dr_NRIGA_DPROM_DDOCU] != DBNull.Value) ? Convert.ToInt32(dr[dr_NRIGA_DPROM_DDOCU]) : (int?)null;
                RigaOrdine.CodiceColore = Convert.ToString(dr[dr_CCOLO_DDOCU]);
                RigaOrdine.CodiceTaglia = Convert.ToString(dr[dr_CTAGL_DDOCU]);
                RigaOrdine.CodiceFondo = Convert.ToString(dr[dr_CFOND_DDOCU]);
                RigaOrdine.CodiceForma = Convert.ToString(dr[dr_CFORM_DDOCU]);
                RigaOrdine.IdRigaDiRiferimento = (dr[dr_NRIGA_RIF_DDOCU] != DBNull.Value) ? Convert.ToInt32(dr[dr_NRIGA_RIF_DDOCU]) : (int?)null;

                // These quantities carry no DBNull check, so the query must return a non-null
                // number for each. A null throws InvalidCastException. Each one feeds its own pair
                // of value amounts below.
                RigaOrdine.QuantitaSaldata = Convert.ToDecimal(dr[dr_QSALD_DDOCU]);
                RigaOrdine.QuantitaBollettata = Convert.ToDecimal(dr[dr_QBOLL_DDOCU]);
                RigaOrdine.QuantitaPreparataMaNonSpedita = Convert.ToDecimal(dr[dr_QPREL_NOSPE_DDOCU]);
                RigaOrdine.QuantitaResiduaDaPreparare = Convert.ToDecimal(dr[dr_QRESI_DAPRE_DDOCU]);
                // Line-fulfilled flag. As with the other S flags, only an exact "S" gives true.
                RigaOrdine.IsRigaOrdineEvasa = (Convert.ToString(dr[dr_BCONS_DRIGD_DDOCU]) == "S") ? true : false;
                RigaOrdine.QuantitaAssegnata = Convert.ToDecimal(dr[dr_QASSE_DDOCU]);




                // Article block. It repeats the code and internal code set above, then fills the
                // article's master data from the joined article columns.
                RigaOrdine.art.CodiceInterno = Convert.ToString(dr[dr_OARTI_DDOCU]);
                RigaOrdine.art.Codice = Convert.ToString(dr[dr_CARTI_DDOCU]);
                RigaOrdine.art.Descrizione = Convert.ToString(dr[dr_TARTI_DDOCU]);
                RigaOrdine.art.UM = Convert.ToString(dr[dr_CUNMI_DMAGA_A_DDOCU]);
                // Decimal places for the unit of measure. A null becomes 0 instead of throwing.
                RigaOrdine.art.NrDecimaliXUM = (dr[dr_NDECI_XUNMI_DDOCU] == DBNull.Value) ? 0 : Convert.ToInt32(dr[dr_NDECI_XUNMI_DDOCU]);
                RigaOrdine.art.CodiceCategoriaScontoVendita = Convert.ToString(dr[dr_CCATE_SSCVE_DDOCU]);
                RigaOrdine.art.CodiceIVA = Convert.ToString(dr[dr_CAIVA_A_DDOCU]);
                RigaOrdine.art.FlagAgevolazioneIVA = Convert.ToString(dr[dr_BAGEV_SXIVA_DDOCU]);
                RigaOrdine.art.CodiceStatoArticolo = Convert.ToString(dr[dr_CSTAT_DARTI_DDOCU]);
                // From here on the numeric article fields have no null fallback. Any of them being
                // null throws, so the query must supply defaults for these columns.
                RigaOrdine.art.QtaLottoCommerciale = Convert.ToDecimal(dr[dr_QLOTT_SCOMM_DDOCU]);
                RigaOrdine.art.CodiceEsterno = Convert.ToString(dr[dr_CARTI_SESTE_DDOCU]);
                RigaOrdine.art.CodiceCategoriaGestione = Convert.ToString(dr[dr_CCATE_SGESA_DDOCU]);
                RigaOrdine.art.CodiceCategoriaCriticita = Convert.ToString(dr[dr_CCATE_SCRTA_DDOCU]);
                RigaOrdine.art.QtaScortaMinima = Convert.ToDecimal(dr[dr_QSCOR_SMINX_DDOCU]);
                RigaOrdine.art.FlagArticoloEffettivo = Convert.ToString(dr[dr_BARTI_SEFFE_DDOCU]);
                RigaOrdine.art.FlagArticoloPrototipo = Convert.ToString(dr[dr_BARTI_SPROT_DDOCU]);
                RigaOrdine.art.CodiceTipoArticolo = Convert.ToString(dr[dr_CTIPO_DARTI_DDOCU]);
                RigaOrdine.art.CodiceCategoriaControPartitaAcquisto = Convert.ToString(dr[dr_CCATE_SCPAC_DDOCU]);
                RigaOrdine.art.CodiceNumeratoreContabilitaAcquisto = Convert.ToString(dr[dr_CNUME_DCOCG_A_DDOCU]);
                RigaOrdine.art.ContoContabilitaAcquisto = Convert.ToString(dr[dr_NCOCG_DCNTR_A_DDOCU]);
                RigaOrdine.art.CodiceCategoriaControPartitaVendita = Convert.ToString(dr[dr_CCATE_SCPVE_DDOCU]);
                RigaOrdine.art.CodiceNumeratoreContabilitaVendita = Convert.ToString(dr[dr_CNUME_DCOCG_V_DDOCU]);
                RigaOrdine.art.ContoContabilitaVendita = Convert.ToString(dr[dr_NCOCG_DCNTR_V_DDOCU]);
                RigaOrdine.art.CodiceCategoriaProvvigionale = Convert.ToString(dr[dr_CCATE_SPROV_DDOCU]);
                RigaOrdine.art.CodiceCategoriaScontoAcquisto = Convert.ToString(dr[dr_CCATE_SSCAC_DDOCU]);
                RigaOrdine.art.CodiceArticoloInternoRifDistintaBase = Convert.ToString(dr[dr_OARTI_XRFDB_DDOCU]);
                RigaOrdine.art.CodiceArticoloInternoRiferimento = Convert.ToString(dr[dr_OARTI_XRIFE_A_DDOCU]);
                RigaOrdine.art.UMPeso = Convert.ToString(dr[dr_CUNMI_SPESO_DDOCU]);
                RigaOrdine.art.QtaPeso = Convert.ToDecimal(dr[dr_QPESO_DDOCU]);
                RigaOrdine.art.UMVolume = Convert.ToString(dr[dr_CUNMI_SVOLU_DDOCU]);
                RigaOrdine.art.QtaVolume = Convert.ToDecimal(dr[dr_QVOLU_DDOCU]);                
                RigaOrdine.art.QtaPesoSpecifico = Convert.ToDecimal(dr[dr_QPESO_SSPEC_DDOCU]);
                RigaOrdine.art.CodiceArticoloInternoSostitutivo = Convert.ToString(dr[dr_OARTI_XSOST_DDOCU]);
                // The as DateTime? cast yields null for DBNull, or for any value that is not a
                // DateTime, instead of throwing. The other article dates below follow the same
                // pattern.
                RigaOrdine.art.DataSostituzione = dr[dr_DSOST_DARTI_DDOCU] as DateTime?; 
               RigaOrdine.art.QtaPuntoDiRiordino = Convert.ToDecimal(dr[dr_QPUNT_DRIOR_DDOCU]);
                RigaOrdine.art.QtaScortaMassima = Convert.ToDecimal(dr[dr_QSCOR_SMAXX_DDOCU]);
                RigaOrdine.art.QtaLottoMinimo = Convert.ToDecimal(dr[dr_QLOTT_SMINX_DDOCU]);
                RigaOrdine.art.QtaLottoMassimo = Convert.ToDecimal(dr[dr_QLOTT_SMAXX_DDOCU]);
                RigaOrdine.art.QtaLottoStandard = Convert.ToDecimal(dr[dr_QLOTT_SSTND_DDOCU]);
                RigaOrdine.art.QtaLottoSecondario = Convert.ToDecimal(dr[dr_QLOTT_SECON_DDOCU]);
                RigaOrdine.art.QtaLottoProduzione = Convert.ToDecimal(dr[dr_QLOTT_SPROD_DDOCU]);
                RigaOrdine.art.QtaApprossimazioneLotto = Convert.ToDecimal(dr[dr_QAPPR_XLOTT_DDOCU]);
                RigaOrdine.art.QtaLeadTime = Convert.ToDecimal(dr[dr_QGGGG_DLTIM_DDOCU]);
                RigaOrdine.art.CodiceTipoMagazzino = Convert.ToString(dr[dr_CTIPO_DMAGA_DDOCU]);
                RigaOrdine.art.CodiceMagazzino = Convert.ToString(dr[dr_CMAGA_DDOCU]);
                RigaOrdine.art.DataCreazione = dr[dr_DINSE_IANAG_DDOCU] as DateTime?;
                RigaOrdine.art.UMDimensioni = Convert.ToString(dr[dr_CUNMI_SDIME_DDOCU]);
                // The three dimension columns go through SQLUtility.GetDecimalWithNulleq0 rather
                // than Convert.ToDecimal, unlike the neighbouring numeric fields.
                RigaOrdine.art.QtaDimensioneAltezza = SQLUtility.GetDecimalWithNulleq0(dr[dr_QDIME_SALTZ_DDOCU]);
                RigaOrdine.art.QtaDimensioneMaxBase = SQLUtility.GetDecimalWithNulleq0(dr[dr_QDIME_SMAXB_DDOCU]);
                RigaOrdine.art.QtaDimensioneMinBase = SQLUtility.GetDecimalWithNulleq0(dr[dr_QDIME_SMINB_DDOCU]);
                RigaOrdine.art.CodiceTipoLotto = Convert.ToString(dr[dr_CTIPO_DLOTT_A_DDOCU]);
                RigaOrdine.art.CodiceNumeratoreLotto = Convert.ToString(dr[dr_CNUME_DLOTT_DDOCU]);
                RigaOrdine.art.CodiceCategoriaStatistica = Convert.ToString(dr[dr_CCATE_SSTAT_DDOCU]);
                RigaOrdine.art.DataCambioCategoriaGestione = dr[dr_DCAMB_SGESA_DDOCU] as DateTime?;
                RigaOrdine.art.CodiceCategoriaScontoAcquistoRiferimento = Convert.ToString(dr[dr_CCATE_SSCAC_R_DDOCU]);
                RigaOrdine.art.CodiceEsteso = Convert.ToString(dr[dr_CARTI_SLUNG_DDOCU]);
                RigaOrdine.art.CodiceTipoCentroDiCosto = Convert.ToString(dr[dr_CTIPO_DCDCX_DDOCU]);
                RigaOrdine.art.CodiceCentroDiCosto = Convert.ToString(dr[dr_CCDCX_DDOCU]);
                // The price-editable flag is true only when the BMAGA_SOBBL column equals "S".
                RigaOrdine.art.IsPrezzoModificabile = (Convert.ToString(dr[dr_BMAGA_SOBBL_DDOCU]) == "S") ? true : false;
                RigaOrdine.art.CodiceInternoArticoloXgruppo = Convert.ToString(dr[dr_OARTI_XGRUP_DDOCU]);
                RigaOrdine.art.PathFoto = Convert.ToString(dr[dr_TPATH_DFOTO_DDOCU]);
                RigaOrdine.art.CodiceMarca = Convert.ToString(dr[dr_CPREC_DARTI_DDOCU]);
                // Colour and size handling flags are read through SQLUtility.GetBoolean with two
                // false arguments, rather than the "S" comparison used for the other flags.
                RigaOrdine.art.IsGestitoAColori = SQLUtility.GetBoolean(dr[dr_BATTI_SCOLO_DDOCU], false, false);
                RigaOrdine.art.IsGestitoATaglie = SQLUtility.GetBoolean(dr[dr_BATTI_STAGL_DDOCU], false, false);



                // Completes the imputed list currency: description plus decimals for values and
                // prices. A null decimals column becomes 0.
                RigaOrdine.PrezzaturaImputata.ValutaListino.Codice = Convert.ToString(dr[dr_CVALU_DDOCU]);
                RigaOrdine.PrezzaturaImputata.ValutaListino.Descrizione = Convert.ToString(dr[dr_TVALU_DDOCU]);
                RigaOrdine.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore = (dr[dr_NDECI_DDOCU] == DBNull.Value) ? 0 : Convert.ToInt32(dr[dr_NDECI_DDOCU]);
                RigaOrdine.PrezzaturaImputata.ValutaListino.NumeroDecimaliXPrezzo = (dr[dr_NDECI_XCOST_DDOCU] == DBNull.Value) ? 0 : Convert.ToInt32(dr[dr_NDECI_XCOST_DDOCU]);


                // The standard pricing currency is taken from Clone() of the imputed currency. It
                // must come after the four assignments above so the clone carries the filled-in
                // code, description and decimals.
                RigaOrdine.PrezzaturaStandard.ValutaListino = (Valuta)RigaOrdine.PrezzaturaImputata.ValutaListino.Clone();

// The VAT code is written again together with its description and rate, so the whole VAT object is
// filled before it is cloned below.
RigaOrdine.PrezzaturaImputata.IVAdiRiga.Codice = Convert.ToString(dr[dr_CAIVA_DDOCU]);
                RigaOrdine.PrezzaturaImputata.IVAdiRiga.Descrizione = Convert.ToString(dr[dr_TAIVA_DDOCU]);
                // The VAT rate is read without a null check, so a null rate throws. The rate is a
                // percentage, such as 22, and is divided by 100 in the VAT amounts below.
                RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale = Convert.ToDecimal(dr[dr_PAIVA_DDOCU]);

                // Standard pricing gets its VAT from Clone() of the fully filled imputed VAT.
                // Moving this line above the three VAT assignments would clone an incomplete
                // object.
                RigaOrdine.PrezzaturaStandard.IVAdiRiga = (IVA)RigaOrdine.PrezzaturaImputata.IVAdiRiga.Clone();

                // Each value array has three slots. Index 0 gets the net amount and index 1 the
                // VAT amount; index 2 is never written here. Every row gets new arrays, so non-"O"
                // rows end up with all zeros.
                RigaOrdine.Valore = new decimal[3];
                RigaOrdine.ValoreQuantitaSaldata = new decimal[3];
                RigaOrdine.ValoreQuantitaBollettata = new decimal[3];
                RigaOrdine.ValoreQuantitaPreparataMaNonSpedita = new decimal[3];
                RigaOrdine.ValoreQuantitaResiduaDaPreparare = new decimal[3];
                RigaOrdine.ValoreQuantitaAssegnata = new decimal[3];

                // Only rows whose goods flag is exactly "O" (an ordinal, case-sensitive match) are
                // valued. For them, the header's discount grid and payment currency must be
                // non-null, because both are used in every formula.
                if (RigaOrdine.FlagTipoMerce.Equals("O"))
                {
                    // The net amount is built in stages. The price is rounded to the currency's
                    // price decimals, multiplied by quantity and the row's global factor, rounded
                    // to value decimals, multiplied by the header grid's global factor, then
                    // rounded again. Example with 2 price and 2 value decimals: 10.12345 becomes
                    // 10.12; ×3 ×0.9 gives 27.324, rounded to 27.32; ×0.95 gives 25.954, rounded
                    // to 25.95. Math.Round on decimals uses banker's rounding, so 2.125 rounds to
                    // 2.12.
                    RigaOrdine.Valore[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    // The VAT amount repeats the full net calculation, then multiplies by rate/100
                    // and rounds to value decimals. Continuing the example: 25.95 × 22 / 100 =
                    // 5.709, which rounds to 5.71. Because VAT is taken from the already-rounded
                    // net, it can differ by a cent from the VAT of an unrounded net.
                    RigaOrdine.Valore[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);

                    // The same two formulas applied to the settled quantity. A settled quantity of
                    // 0 gives net and VAT amounts of 0.
                    RigaOrdine.ValoreQuantitaSaldata[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaSaldata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    RigaOrdine.ValoreQuantitaSaldata[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaSaldata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);

                    // Net and VAT amounts for the billed quantity. The rounding stages and
                    // decimals are the same as for Valore.
                    RigaOrdine.ValoreQuantitaBollettata[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaBollettata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    RigaOrdine.ValoreQuantitaBollettata[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaBollettata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);

                    // Net and VAT amounts for the quantity prepared but not yet shipped, computed
                    // with the same staged rounding.
                    RigaOrdine.ValoreQuantitaPreparataMaNonSpedita[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaPreparataMaNonSpedita * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    RigaOrdine.ValoreQuantitaPreparataMaNonSpedita[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaPreparataMaNonSpedita * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);

                    // Net and VAT amounts for the residual quantity still to prepare, using the
                    // same formula.
                    RigaOrdine.ValoreQuantitaResiduaDaPreparare[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaResiduaDaPreparare * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    RigaOrdine.ValoreQuantitaResiduaDaPreparare[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaResiduaDaPreparare * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);


                    // Net and VAT amounts for the assigned quantity. These are the last of the six
                    // value pairs, and each pair uses its own quantity with the same price,
                    // discounts, grid and VAT.
                    RigaOrdine.ValoreQuantitaAssegnata[0] = Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaAssegnata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore);
                    RigaOrdine.ValoreQuantitaAssegnata[1] = Math.Round(Math.Round(Math.Round(Math.Round(RigaOrdine.PrezzaturaImputata.Prezzo, ValutaModalitaPagamento.NumeroDecimaliXPrezzo) * RigaOrdine.QuantitaAssegnata * RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * GrigliaScontiTestata.ScontoORicaricaGlobale, ValutaModalitaPagamento.NumeroDecimaliXValore) * RigaOrdine.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, ValutaModalitaPagamento.NumeroDecimaliXValore);
                }

                // The completed line is attached only after all fields and values are set. Its
                // Testata is the same object taken from ListaTestateOrdini, so every row of one
                // document shares that header instance.
                RigaOrdineRaggruppata.Riga = RigaOrdine;
                ListaRigheOrdineRaggruppate.Add(RigaOrdineRaggruppata);
            }

            // The list holds rows in the order the reader returned them, each already linked to
            // its header and, for "O" rows, carrying computed values.
            return ListaRigheOrdineRaggruppate;

        }
    }
}
