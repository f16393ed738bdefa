/*
 * Static helpers turn database reader rows into the tracking entities for a document: causals,
 * delivery-note or balance rows of an order row, invoice and DDT headers, DDT rows used for
 * totals, supplier order rows per article and new-article rows. They also build an SQL IN filter
 * on sales-point codes. The list readers call Read until the rows run out and then dispose the
 * reader themselves, so the caller must not use it afterwards. GetCausaleDocumentoFromReader and
 * GetDDTeFattureFromOrdineFromReader read only the current row and neither advance nor dispose the
 * reader, so the caller must already have called Read. Nullable numeric columns mostly become zero
 * and missing dates become fixed bounds, but some columns are converted with no null check.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using Login.BraneLio.Entity;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.Common
{
    public static partial class Documento
    {
        /// <summary>
        /// Returns an SQL fragment to append to a query whose sales table is aliased SAL. A null or
        /// empty list gives an empty string, so the caller can append the result without checking.
        /// Each code becomes a quoted literal on its own line, and every code after the first gets
        /// a leading comma. For example, ["A", "B'C"] gives "AND SAL.CPVEN IN(", then "'A'", then
        /// ",'B''C'", then ")" on separate lines. Duplicates are kept and a null item becomes ''.
        /// </summary>
        public static string GetQueryFiltroPuntiVendita(List<String> codiciPuntoVendita)
        {
            if (codiciPuntoVendita == null || !codiciPuntoVendita.Any()) return string.Empty;
            string sQueryCondition = "AND SAL.CPVEN IN(";
            string sCodiciPuntoVendita = string.Empty;
            int iCnt = 0;
            foreach (String item in codiciPuntoVendita)
            {
                // Doubling each single quote keeps a code such as O'B as one SQL literal, 'O''B'.
                sCodiciPuntoVendita = "\'" + (item ?? string.Empty).Replace("\'", "\'\'") + "\'";
                if (iCnt > 0)
                {
                    sCodiciPuntoVendita = "," + sCodiciPuntoVendita;
                }
                iCnt = iCnt + 1;

                if (sCodiciPuntoVendita != string.Empty)
                {
                    sQueryCondition = string.Format("{0}\r\n{1}", sQueryCondition, sCodiciPuntoVendita);
                }
            }
            // The closing parenthesis goes on its own line after the last code. It is added only
            // when the list was non-empty, because the empty case has already returned.
            sQueryCondition = string.Format("{0}\r\n{1}", sQueryCondition, ")");
            return sQueryCondition;

        }

        /// <summary>
        /// Maps the current row to a causal. Enum.Parse throws when CTIPO_DDOCU matches neither a
        /// TipoDocumento name nor a numeric value.
        /// </summary>
        public static CausaleDocumento GetCausaleDocumentoFromReader(DbDataReader reader)
        {
            var causale = new CausaleDocumento();
            causale.Codice = Convert.ToString(reader["CCAUS_SDOCU"]);
            causale.TipoSaldoOrdine = Convert.ToString(reader["BTIPO_DSAOR"]);
            causale.Descrizione = Convert.ToString(reader["TCAUS_SDOCU"]);
            causale.TipoDoc = (TipoDocumento)System.Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(reader["CTIPO_DDOCU"], false));
            // A null start date becomes DateTime.MinValue and a null end date becomes
            // DateTime.MaxValue, so a missing bound leaves that side of the validity range open in
            // date comparisons.
            if (reader["DREGI_SINIZ"] == DBNull.Value) causale.InizioUtilizzo = DateTime.MinValue;
            else causale.InizioUtilizzo = Convert.ToDateTime(reader["DREGI_SINIZ"]);
            if (reader["DREGI_SFINE"] == DBNull.Value) causale.FineUtilizzo = DateTime.MaxValue;
            else causale.FineUtilizzo = Convert.ToDateTime(reader["DREGI_SFINE"]);
            // BOBBL_DDEFA is optional. If the column is absent or cannot be read, the exception is
            // swallowed and IsUsataXDefault keeps the value of the new object. Only "S" gives
            // true.
            try
            {
                causale.IsUsataXDefault = Convert.ToString(reader["BOBBL_DDEFA"]) == "S" ? true : false;
            }
            catch { };
            return causale;
        }

        /// <summary>
        /// Reads every row as a delivery-note row (IsSaldo false) or a balance row (IsSaldo true)
        /// that belongs to order row PkRigaOrdine. The header discounts and currency are supplied
        /// by the caller and used only to compute ValoreDaEsporre.
        /// </summary>
        public static List<TrackingRigaDocumento> GetRigheBollaFromRigaOrdineFromReader(DbDataReader reader, GrigliaSconti ScontiTestata, Valuta ValutaTestata, ChiaveRigaDocumento PkRigaOrdine, bool IsSaldo)
        {
            var ret = new List<TrackingRigaDocumento>();
            while (reader.Read())
            {
                var trd = new TrackingRigaDocumento();
                trd.TipoVisualizzazione = (int)TipoVisualizzazioneTrackingRigaDocumento.RigaDIOrdine;
                trd.PKRigaOrdine = PkRigaOrdine;
                // One key object is filled from the row and then stored in either the Saldo fields
                // or the Bolla fields. A null or empty year, number or row number becomes 0.
                var PKRigaBollaSaldo = new ChiaveRigaDocumento();
                PKRigaBollaSaldo.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
                PKRigaBollaSaldo.AnnoDocumento = String.IsNullOrEmpty(reader["YCALE"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE"]);
                PKRigaBollaSaldo.NumeroDocumento = String.IsNullOrEmpty(reader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DDOCU"]);
                PKRigaBollaSaldo.NumeroRiga = String.IsNullOrEmpty(reader["NRIGA_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NRIGA_DDOCU"]);
                // Unlike the key parts, the date and quantity have no null check, so a DBNull in
                // DREGI_DDOCU or QMOMA makes Convert throw.
                var dataRegistrazioneBollaSaldo = Convert.ToDateTime(reader["DREGI_DDOCU"]);
                var qtaRigaBollaSaldo = Convert.ToDecimal(reader["QMOMA"]);
                trd.UM = Convert.ToString(reader["CUNMI_DMAGA"]);
                // IsSaldo decides which set of key, date and quantity fields on the tracking row
                // gets the values. The other set keeps the defaults of the new object.
                if (IsSaldo)
                {
                    trd.PKRigaSaldo = PKRigaBollaSaldo;
                    trd.DataRegistrazioneSaldo = dataRegistrazioneBollaSaldo;
                    trd.QtaRigaSaldo = qtaRigaBollaSaldo;
                }
                else
                {
                    trd.PKRigaBolla = PKRigaBollaSaldo;
                    trd.DataRegistrazioneBolla = dataRegistrazioneBollaSaldo;
                    trd.QtaRigaBolla = qtaRigaBollaSaldo;
                }

                var PrezzaturaBolla = new Prezzatura();
                PrezzaturaBolla.Prezzo = Convert.ToDecimal(reader["APREZ"]);
                // Each of the six row discount or surcharge slots becomes zero when the column is
                // null or empty.
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica1 = String.IsNullOrEmpty(reader["PSCON_ORICA_1"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica2 = String.IsNullOrEmpty(reader["PSCON_ORICA_2"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica3 = String.IsNullOrEmpty(reader["PSCON_ORICA_3"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica4 = String.IsNullOrEmpty(reader["PSCON_ORICA_4"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica5 = String.IsNullOrEmpty(reader["PSCON_ORICA_5"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                PrezzaturaBolla.ScontiORicariche.ScontoORicarica6 = String.IsNullOrEmpty(reader["PSCON_ORICA_6"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6"]);
                PrezzaturaBolla.IVAdiRiga.Codice = Convert.ToString(reader["CAIVA"]);
                PrezzaturaBolla.IVAdiRiga.Percentuale = String.IsNullOrEmpty(reader["PAIVA"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PAIVA"]);

                trd.PrezzaturaBolla = PrezzaturaBolla;
                trd.TipoRigaBolla = Convert.ToString(reader["CTIPO_DRIGD"]);
                trd.FlagTipoRigaBolla = Convert.ToString(reader["BTIPO_DRIGD"]);
                trd.FlagTipoMerceBolla = Convert.ToString(reader["BTIPO_DMERC"]);
                // A value is computed only when the goods flag is "O". Any other flag, including
                // an empty string from a null column, gives zero.
                if (trd.FlagTipoMerceBolla.Equals("O"))
                {
                    // The price is rounded to the price decimals, multiplied by the quantity and
                    // the row's global discount factor and rounded to the value decimals. That
                    // result is multiplied by the header factor and rounded again. Example: price
                    // 12.3456 with 2 price decimals gives 12.35, times quantity 3 gives 37.05,
                    // times 0.8 gives 29.64, and times 0.95 gives 28.158, which rounds to 28.16.
                    // Decimal Math.Round sends midpoints to the even digit.
                    trd.ValoreDaEsporre = Math.Round(Math.Round(Math.Round(trd.PrezzaturaBolla.Prezzo, ValutaTestata.NumeroDecimaliXPrezzo) * qtaRigaBollaSaldo * trd.PrezzaturaBolla.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore);
                }
                else
                {
                    trd.ValoreDaEsporre = decimal.Zero;
                }




                ret.Add(trd);
            }
            // The reader is disposed here, so the caller gets the list but cannot read further
            // result sets.
            reader.Dispose();
            return ret;
        }


        /// <summary>
        /// Reads every row as an invoice header linked to an order. Its key is built from the
        /// CRIVA, YCALE_DRIVA and NPROT_DRIVA columns, where null or empty year and number become
        /// 0.
        /// </summary>
        public static List<TestataDocumento> GetFattureFromOrdineFromReader(DbDataReader reader)
        {
            var ret = new List<TestataDocumento>();
            while (reader.Read())
            {
                var testataFattura = new TestataDocumento();
                testataFattura.PkDocDefinitivo.CausaleDocumento = Convert.ToString(reader["CRIVA"]);
                testataFattura.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE_DRIVA"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE_DRIVA"]);
                testataFattura.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DRIVA"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DRIVA"]);
                // DREGI_DMOCG, NDECI_XCOST and NDECI are converted with no null check and throw on
                // DBNull.
                testataFattura.DataRegistrazione = Convert.ToDateTime(reader["DREGI_DMOCG"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica1 = String.IsNullOrEmpty(reader["PSCON_ORICA_1"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica2 = String.IsNullOrEmpty(reader["PSCON_ORICA_2"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica3 = String.IsNullOrEmpty(reader["PSCON_ORICA_3"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica4 = String.IsNullOrEmpty(reader["PSCON_ORICA_4"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica5 = String.IsNullOrEmpty(reader["PSCON_ORICA_5"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                testataFattura.GrigliaScontiTestata.ScontoORicarica6 = String.IsNullOrEmpty(reader["PSCON_ORICA_6"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6"]);
                testataFattura.PagamentoDoc.ValutaModalitaDiPagamento.Codice = Convert.ToString(reader["CVALU"]);
                testataFattura.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = Convert.ToInt32(reader["NDECI_XCOST"]);
                testataFattura.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = Convert.ToInt32(reader["NDECI"]);
                // Consumers read TotaliDocumento by position: the amounts from AMOCG_SIMPO_V,
                // AMOCG_SIVAX_V and AMOCG_SFATT_V, each 0 when null, then the header global factor
                // as a percentage rounded to the currency's value decimals. A factor of 0.9 gives
                // (0.9 - 1) * 100 = -10.
                decimal[] TotaliDocumento = { reader["AMOCG_SIMPO_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SIMPO_V"]), reader["AMOCG_SIVAX_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SIVAX_V"]), reader["AMOCG_SFATT_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SFATT_V"]), Math.Round(((testataFattura.GrigliaScontiTestata.ScontoORicaricaGlobale - Decimal.One) * 100), testataFattura.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) };
                testataFattura.TotaliDocumento = TotaliDocumento;
                ret.Add(testataFattura);
            }
            reader.Dispose();
            return ret;
        }

        /// <summary>
        /// Reads every row of a DDT into a helper row for computing totals. Quantity and the six
        /// discount slots become zero when null or empty. IdRigaDiRiferimento carries the number of
        /// the row that this row refers to.
        /// </summary>
        public static List<RigaAppoggio> GetListaRigheDDTXCalcoloTotali(DbDataReader reader)
        {
            var ret = new List<RigaAppoggio>();
            while (reader.Read())
            {
                var rigaDDT = new RigaAppoggio();
                rigaDDT.CodiceInternoArticolo = Convert.ToString(reader["OARTI"]);
                rigaDDT.Quantita = String.IsNullOrEmpty(reader["QMOMA"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["QMOMA"]);
                rigaDDT.Prezzo = SQLUtility.GetDecimalWithNulleq0(reader["APREZ"]);
                rigaDDT.Sconti.ScontoORicarica1 = String.IsNullOrEmpty(reader["PSCON_ORICA_1"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                rigaDDT.Sconti.ScontoORicarica2 = String.IsNullOrEmpty(reader["PSCON_ORICA_2"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                rigaDDT.Sconti.ScontoORicarica3 = String.IsNullOrEmpty(reader["PSCON_ORICA_3"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                rigaDDT.Sconti.ScontoORicarica4 = String.IsNullOrEmpty(reader["PSCON_ORICA_4"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                rigaDDT.Sconti.ScontoORicarica5 = String.IsNullOrEmpty(reader["PSCON_ORICA_5"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                rigaDDT.Sconti.ScontoORicarica6 = String.IsNullOrEmpty(reader["PSCON_ORICA_6"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6"]);
                rigaDDT.IvaRiga.Codice = Convert.ToString(reader["CAIVA"]);
                rigaDDT.IvaRiga.Percentuale = String.IsNullOrEmpty(reader["PAIVA"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PAIVA"]);
                rigaDDT.TipoDiRiga.Codice = Convert.ToString(reader["CTIPO_DRIGD"]);
                rigaDDT.TipoDiRiga.FlagTipoRiga = Convert.ToString(reader["BTIPO_DRIGD"]);
                rigaDDT.TipoDiRiga.FlagTipoMerce = Convert.ToString(reader["BTIPO_DMERC"]);
                // Row numbers go through SQLUtility helpers, while article, size and colour codes
                // are read with Convert.ToString, which turns DBNull into an empty string.
                rigaDDT.IdRiga = SQLUtility.GetIntWithNulleq0(reader["NRIGA_DDOCU"], false);
                rigaDDT.IdRigaDiRiferimento = SQLUtility.GetIntWithNulleq0(reader["NRIGA_DDOCU_R"], false);
                rigaDDT.CodiceTaglia = Convert.ToString(reader["CTAGL"]);
                rigaDDT.CodiceColore = Convert.ToString(reader["CCOLO"]);

                ret.Add(rigaDDT);
            }
            reader.Dispose();
            return ret;
        }

        /// <summary>
        /// Fills two headers from the current row of an order-tracking query. Columns ending in _F
        /// belong to the invoice and columns ending in _B to the DDT. Both objects must be non-null
        /// on entry because fields are written into them. ref lets the method replace tdf with
        /// null.
        /// </summary>
        public static void GetDDTeFattureFromOrdineFromReader(DbDataReader reader, ref TestataDocumento tdf, ref TestataDocumento tdDDT)
        {
            // A null invoice number means the row has no invoice, so tdf becomes null and the
            // caller has to check it. The DDT part below is filled in either case.
            if (reader["NPROT_DRIVA"] == DBNull.Value)
                tdf = null;
            else
            {
                tdf.PkDocDefinitivo.CausaleDocumento = Convert.ToString(reader["CRIVA"]);
                tdf.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE_DRIVA"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE_DRIVA"]);
                tdf.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DRIVA"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DRIVA"]);
                tdf.DataRegistrazione = Convert.ToDateTime(reader["DREGI_DMOCG"]);
                tdf.GrigliaScontiTestata.ScontoORicarica1 = String.IsNullOrEmpty(reader["PSCON_ORICA_1_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1_F"]);
                tdf.GrigliaScontiTestata.ScontoORicarica2 = String.IsNullOrEmpty(reader["PSCON_ORICA_2_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2_F"]);
                tdf.GrigliaScontiTestata.ScontoORicarica3 = String.IsNullOrEmpty(reader["PSCON_ORICA_3_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3_F"]);
                tdf.GrigliaScontiTestata.ScontoORicarica4 = String.IsNullOrEmpty(reader["PSCON_ORICA_4_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4_F"]);
                tdf.GrigliaScontiTestata.ScontoORicarica5 = String.IsNullOrEmpty(reader["PSCON_ORICA_5_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5_F"]);
                tdf.GrigliaScontiTestata.ScontoORicarica6 = String.IsNullOrEmpty(reader["PSCON_ORICA_6_F"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6_F"]);
                tdf.PagamentoDoc.ValutaModalitaDiPagamento.Codice = Convert.ToString(reader["CVALU_DFATT"]);
                tdf.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = Convert.ToInt32(reader["NDECI_XCOST_F"]);
                tdf.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = Convert.ToInt32(reader["NDECI_DFATT"]);
                // Same layout as in GetFattureFromOrdineFromReader, but the percentage in the
                // fourth element is always rounded to 3 decimals instead of the currency's value
                // decimals.
                decimal[] TotaliDocumento = { reader["AMOCG_SIMPO_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SIMPO_V"]), reader["AMOCG_SIVAX_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SIVAX_V"]), reader["AMOCG_SFATT_V"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["AMOCG_SFATT_V"]), Math.Round(((tdf.GrigliaScontiTestata.ScontoORicaricaGlobale - Decimal.One) * 100), 3) };
                tdf.TotaliDocumento = TotaliDocumento;
            }
            // The DDT header is always filled. Its date and decimal-count columns are converted
            // with no null check.
            tdDDT.PkDocDefinitivo.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
            tdDDT.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE"]);
            tdDDT.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DDOCU"]);
            tdDDT.DataRegistrazione = Convert.ToDateTime(reader["DREGI_DDOCU"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica1 = String.IsNullOrEmpty(reader["PSCON_ORICA_1_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1_B"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica2 = String.IsNullOrEmpty(reader["PSCON_ORICA_2_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2_B"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica3 = String.IsNullOrEmpty(reader["PSCON_ORICA_3_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3_B"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica4 = String.IsNullOrEmpty(reader["PSCON_ORICA_4_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4_B"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica5 = String.IsNullOrEmpty(reader["PSCON_ORICA_5_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5_B"]);
            tdDDT.GrigliaScontiTestata.ScontoORicarica6 = String.IsNullOrEmpty(reader["PSCON_ORICA_6_B"].ToString()) ? Decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6_B"]);
            tdDDT.PagamentoDoc.ValutaModalitaDiPagamento.Codice = Convert.ToString(reader["CVALU_DBOLL"]);
            tdDDT.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = Convert.ToInt32(reader["NDECI_XCOST_B"]);
            tdDDT.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = Convert.ToInt32(reader["NDECI_DBOLL"]);
        }

        /// <summary>
        /// Reads every row as a supplier order row for an article. The key parts, registration date
        /// and supplier name must be present, because the four key columns are converted without a
        /// null check. Missing delivery and confirmed delivery dates become DateTime.MinValue.
        /// </summary>
        public static List<RigaOrdineFornitoreXarticolo> GetRigheOrdiniFornitoreXArticoloFromReader(DbDataReader reader)
        {
            var ret = new List<RigaOrdineFornitoreXarticolo>();
            while (reader.Read())
            {
                var rof = new RigaOrdineFornitoreXarticolo();
                rof.PkRiga.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
                rof.PkRiga.AnnoDocumento = Convert.ToInt32(reader["YCALE"]);
                rof.PkRiga.NumeroDocumento = Convert.ToInt32(reader["NPROT_DDOCU"]);
                rof.PkRiga.NumeroRiga = Convert.ToInt32(reader["NRIGA_DDOCU"]);
                rof.DataRegistrazione = Convert.ToDateTime(reader["DREGI_DDOCU"]);
                rof.DataConsegna = reader["DSCAD_DRIGD"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DSCAD_DRIGD"]);
                rof.DataConsegnaConfermata = reader["DSCAD_DRIGD_C"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DSCAD_DRIGD_C"]);
                rof.RagioneSocialeFornitore = Convert.ToString(reader["TRASO"]);
                rof.Quantita = reader["QMOMA"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["QMOMA"]);
                rof.UM = Convert.ToString(reader["CUNMI_DMAGA"]);
                // KDOCU_SESTE is optional. A missing or unreadable column is ignored and
                // DocumentoEsterno keeps the value of the new object.
                try
                {
                    rof.DocumentoEsterno = Convert.ToString(reader["KDOCU_SESTE"]);
                }
                catch { }
                // QARRI and BCHIU_DRIGD share one try. If QARRI fails, the flag is not set either.
                // If only BCHIU_DRIGD fails, the quantity is kept but the flag is not. The flag is
                // true only for "S".
                try
                {
                    rof.QuantitaArrivata = reader["QARRI"] == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(reader["QARRI"]);
                    rof.IsArrivoDisponibile = Convert.ToString(reader["BCHIU_DRIGD"]).Equals("S");

                }
                catch { };
                ret.Add(rof);
            }
            reader.Dispose();
            return ret;
        }

        /// <summary>
        /// Reads every row of a new-article processing. IsDefinitivoOProvvisorio decides whether
        /// the brand column is read at all.
        /// </summary>
        public static List<RigaNuovoArticolo> GetRigheNuovoArticoloFromReader(DbDataReader reader, bool IsDefinitivoOProvvisorio)
        {
            var ret = new List<RigaNuovoArticolo>();
            while (reader.Read())
            {
                var RigaNuovoArticolo = new RigaNuovoArticolo();
                RigaNuovoArticolo.IdElaborazione = Convert.ToInt32(reader["OELEN"]);
                RigaNuovoArticolo.ProgressivoElaborazione = Convert.ToInt32(reader["NPROG_IELEN"]);
                RigaNuovoArticolo.IdRiga = Convert.ToInt32(reader["NRIGA_DDOCU"]);
                RigaNuovoArticolo.CodiceArticoloEsterno = Convert.ToString(reader["CARTI_SESTE_A"]);
                RigaNuovoArticolo.CodiceCategoriaScontoAcquisto = Convert.ToString(reader["CCATE_SSCAC_A"]);
                RigaNuovoArticolo.CodiceInternoFornitore = Convert.ToString(reader["CANAG_SFORN_A"]);
                // CPREC_DARTI_A is read only when the flag is false, so the query used for the
                // true case does not need that column. CodiceMarca then keeps the value of the new
                // object.
                if (!IsDefinitivoOProvvisorio)
                {
                    RigaNuovoArticolo.CodiceMarca = Convert.ToString(reader["CPREC_DARTI_A"]);
                }
                RigaNuovoArticolo.DescrizioneArticoloEsterna = Convert.ToString(reader["TARTI_SESTE_A"]);
                RigaNuovoArticolo.DescrizioneFornitore = Convert.ToString(reader["TRASO_SFORN_A"]);
                // Null purchase and sale prices become zero. The key columns OELEN, NPROG_IELEN
                // and NRIGA_DDOCU have no null check.
                RigaNuovoArticolo.PrezzoAcquisto = reader["APREZ_SACQU_A"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["APREZ_SACQU_A"]);
                RigaNuovoArticolo.PrezzoVendita = reader["APREZ_SVEND_A"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["APREZ_SVEND_A"]);
                RigaNuovoArticolo.UM = Convert.ToString(reader["CUNMI_DMAGA_A"]);
                ret.Add(RigaNuovoArticolo);
            }
            // The reader is disposed after the last row, like in the other list readers here.
            reader.Dispose();
            return ret;
        }

    }
}
