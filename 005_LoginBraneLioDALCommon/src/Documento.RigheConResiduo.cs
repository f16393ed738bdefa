/*
 * Turns each row of an open DbDataReader into a RigaOrdineRaggruppata that pairs document header
 * data (Testata) with line data (Riga), and returns them all in reader order. The caller's
 * customer and article objects are attached to every row unchanged. For rows whose goods flag is
 * "O", net and VAT amounts are worked out for six quantities with a fixed chain of roundings. The
 * reader is read to its end and then disposed by this method.
 */
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Login.BraneLio.DAL.Common
{
    public static partial class Documento
    {
        /// <summary>
        /// Reads every remaining row. The same ClienteCorrente and ArticoloCorrente instances go on
        /// every result, whatever the row holds, so the rows are not checked against them.
        /// </summary>
        public static List<RigaOrdineRaggruppata> GetRigheOrdineConResiduoFromReader(DbDataReader reader, Cliente ClienteCorrente, Entity.Articolo ArticoloCorrente)
        {
            // With no rows left in the reader the loop never runs, and an empty list comes back,
            // not null.
            List<RigaOrdineRaggruppata> rlist = new List<RigaOrdineRaggruppata>();
            while (reader.Read())
            {
                RigaOrdineRaggruppata riga = new RigaOrdineRaggruppata();

                riga.Testata.ClienteDoc = ClienteCorrente;
                // Convert.ToString turns DBNull into an empty string, so text columns read this
                // way never yield null.
                riga.Testata.PkDocDefinitivo.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
                // DBNull.ToString() is empty, so a null year becomes 0. A non-numeric string would
                // still throw in Convert.ToInt32.
                riga.Testata.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(reader["YCALE"].ToString()) ? 0 : Convert.ToInt32(reader["YCALE"]);
                riga.Testata.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(reader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NPROT_DDOCU"]);
                // Unlike the numeric fields, this one has no null default: Convert.ToDateTime
                // throws on DBNull, so every row must carry a registration date.
                riga.Testata.DataRegistrazione = Convert.ToDateTime(reader["DREGI_DDOCU"]);
                // The currency's decimal counts read on the next lines drive every rounding in the
                // "O" block below. When they are null they become 0, which rounds prices and
                // values to whole units.
                riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.Codice = Convert.ToString(reader["CVALU"]);
                riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.Descrizione = Convert.ToString(reader["TVALU"]);
                riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = reader["NDECI"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NDECI"]);
                riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = reader["NDECI_XCOST"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NDECI_XCOST"]);

                // The six header discount or surcharge fields default to 0 when null. They feed
                // GrigliaScontiTestata.ScontoORicaricaGlobale, which is applied after the
                // line-level discounts.
                riga.Testata.GrigliaScontiTestata.ScontoORicarica1 = string.IsNullOrEmpty(reader["PSCON_ORICA_1_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_1_T"]);
                riga.Testata.GrigliaScontiTestata.ScontoORicarica2 = string.IsNullOrEmpty(reader["PSCON_ORICA_2_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_2_T"]);
                riga.Testata.GrigliaScontiTestata.ScontoORicarica3 = string.IsNullOrEmpty(reader["PSCON_ORICA_3_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_3_T"]);
                riga.Testata.GrigliaScontiTestata.ScontoORicarica4 = string.IsNullOrEmpty(reader["PSCON_ORICA_4_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_4_T"]);
                riga.Testata.GrigliaScontiTestata.ScontoORicarica5 = string.IsNullOrEmpty(reader["PSCON_ORICA_5_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_5_T"]);
                riga.Testata.GrigliaScontiTestata.ScontoORicarica6 = string.IsNullOrEmpty(reader["PSCON_ORICA_6_T"].ToString()) ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_6_T"]);

                // This uses the IsNullOrEmpty-on-ToString test, while the discount and price
                // fields use a direct DBNull comparison. Both give 0 for DBNull.
                riga.Riga.IdRiga = string.IsNullOrEmpty(reader["NRIGA_DDOCU"].ToString()) ? 0 : Convert.ToInt32(reader["NRIGA_DDOCU"]);
                riga.Riga.PrezzaturaImputata.ListinoUtilizzato.Tipo = Convert.ToString(reader["CTIPO_DLIST"]);
                riga.Riga.PrezzaturaImputata.ListinoUtilizzato.Codice = Convert.ToString(reader["CLIST"]);
                riga.Riga.PrezzaturaImputata.ValutaListino = riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento;
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = reader["PSCON_ORICA_1"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = reader["PSCON_ORICA_2"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = reader["PSCON_ORICA_3"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = reader["PSCON_ORICA_4"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = reader["PSCON_ORICA_5"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = reader["PSCON_ORICA_6"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PSCON_ORICA_6"]);
                // Only Prezzo enters the value calculations. PrezzoInValuta and PrezzoInEuro are
                // stored as read.
                riga.Riga.PrezzaturaImputata.Prezzo = reader["APREZ"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["APREZ"]);
                riga.Riga.PrezzaturaImputata.PrezzoInValuta = reader["APREZ_IVALU"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["APREZ_IVALU"]);
                riga.Riga.PrezzaturaImputata.PrezzoInEuro = reader["APREZ_IEURO"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["APREZ_IEURO"]);
                riga.Riga.PrezzaturaImputata.IVAdiRiga.Codice = Convert.ToString(reader["CAIVA"]);
                // The VAT percentage is a whole percent: it is divided by 100 in the VAT formulas
                // below, so 22 means 22%.
                riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale = string.IsNullOrEmpty(reader["PAIVA"].ToString()) ? 0 : Convert.ToDecimal(reader["PAIVA"]);

                // ArticoloCorrente is placed on the line, not read from the row.
                riga.Riga.art = ArticoloCorrente;
                riga.Riga.FlagTipoRiga = Convert.ToString(reader["BTIPO_DRIGD"]);
                // FlagTipoMerce is tested with Equals("O") below. Because Convert.ToString never
                // returns null here, that test cannot throw, but it is exact and case-sensitive.
                riga.Riga.FlagTipoMerce = Convert.ToString(reader["BTIPO_DMERC"]);
                // Six quantities are read, each 0 when null. Each has a matching pair of value
                // fields computed in the "O" block.
                riga.Riga.QuantitaImputata = string.IsNullOrEmpty(reader["QMOMA"].ToString()) ? 0 : Convert.ToDecimal(reader["QMOMA"]);
                riga.Riga.QuantitaSaldata = string.IsNullOrEmpty(reader["QSALD"].ToString()) ? 0 : Convert.ToDecimal(reader["QSALD"]);
                riga.Riga.QuantitaBollettata = string.IsNullOrEmpty(reader["QBOLL"].ToString()) ? 0 : Convert.ToDecimal(reader["QBOLL"]);
                riga.Riga.QuantitaPreparataMaNonSpedita = string.IsNullOrEmpty(reader["QPREL_NOSPE"].ToString()) ? 0 : Convert.ToDecimal(reader["QPREL_NOSPE"]);
                riga.Riga.QuantitaResiduaDaPreparare = string.IsNullOrEmpty(reader["QRESI_DAPRE"].ToString()) ? 0 : Convert.ToDecimal(reader["QRESI_DAPRE"]);
                riga.Riga.QuantitaAssegnata = string.IsNullOrEmpty(reader["QASSE"].ToString()) ? 0 : Convert.ToDecimal(reader["QASSE"]);

                // Only an exact "S" marks the line as evaded. Null, empty or any other text gives
                // false.
                riga.Riga.IsRigaOrdineEvasa = Convert.ToString(reader["BCONS_DRIGD"]) == "S" ? true : false;
                // A null delivery date becomes DateTime.MinValue rather than null, so callers must
                // test for that value to detect a missing date.
                riga.Riga.DataConsegna = reader["DSCAD_DRIGD_C"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DSCAD_DRIGD_C"]);

                riga.Riga.CodicePromozione = Convert.ToString(reader["CPROM"]);
                // A missing promotion line id stays null instead of becoming 0, keeping "no
                // promotion line" apart from id 0.
                riga.Riga.IdRigaPromozione = reader["NRIGA_DPROM"] != DBNull.Value ? Convert.ToInt32(reader["NRIGA_DPROM"]) : (int?)null;
                riga.Riga.CodiceColore = Convert.ToString(reader["CCOLO"]);
                riga.Riga.CodiceTaglia = Convert.ToString(reader["CTAGL"]);
                riga.Riga.CodiceFondo = Convert.ToString(reader["CFOND"]);
                riga.Riga.CodiceForma = Convert.ToString(reader["CFORM"]);

                // The reference line id is converted by SQLUtility.GetIntOrNull, not inline like
                // the id above.
                riga.Riga.IdRigaDiRiferimento = SQLUtility.GetIntOrNull(reader["NRIGA_DDOCU_R"]);

                // Rows with any other flag skip this block and keep whatever Valore arrays the new
                // RigaOrdineRaggruppata starts with.
                if (riga.Riga.FlagTipoMerce.Equals("O"))//valorizzazioni "O"rdine
                {
                    // Index 0 is the net value, rounded three times. The price is rounded to
                    // NumeroDecimaliXPrezzo. It is then times quantity times the line discount
                    // factor, rounded to NumeroDecimaliXValore, then times the header factor,
                    // rounded again. Math.Round on decimal defaults to banker's rounding: a price
                    // of 10.005 at 2 decimals gives 10.00. With quantity 3 and factors of 0.9 and
                    // 0.95, this gives 27.00 and then 25.65.
                    riga.Riga.Valore[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaImputata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    // Index 1 is the VAT. It rebuilds the same rounded net as index 0 and rounds
                    // net × percent / 100 to NumeroDecimaliXValore. In the example above, 25.65 at
                    // 22% gives 5.643, which rounds to 5.64. Any change to the net formula must be
                    // made in both indexes and in all six pairs.
                    riga.Riga.Valore[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaImputata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

                    // Same pair of formulas, applied to the settled quantity.
                    riga.Riga.ValoreQuantitaSaldata[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaSaldata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    riga.Riga.ValoreQuantitaSaldata[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaSaldata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

                    // Same pair, applied to the delivery-note quantity.
                    riga.Riga.ValoreQuantitaBollettata[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaBollettata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    riga.Riga.ValoreQuantitaBollettata[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaBollettata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

                    // Same pair, applied to the quantity prepared but not yet shipped.
                    riga.Riga.ValoreQuantitaPreparataMaNonSpedita[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaPreparataMaNonSpedita * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    riga.Riga.ValoreQuantitaPreparataMaNonSpedita[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaPreparataMaNonSpedita * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

                    // Same pair, applied to the remaining quantity still to prepare.
                    riga.Riga.ValoreQuantitaResiduaDaPreparare[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaResiduaDaPreparare * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    riga.Riga.ValoreQuantitaResiduaDaPreparare[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaResiduaDaPreparare * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

                    // Same pair, applied to the assigned quantity.
                    riga.Riga.ValoreQuantitaAssegnata[0] = Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaAssegnata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    riga.Riga.ValoreQuantitaAssegnata[1] = Math.Round(Math.Round(Math.Round(Math.Round(riga.Riga.PrezzaturaImputata.Prezzo, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.Riga.QuantitaAssegnata * riga.Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Testata.GrigliaScontiTestata.ScontoORicaricaGlobale, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * riga.Riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100, riga.Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                }
                // Every row is added, whether or not its values were computed.
                rlist.Add(riga);
            }
            // The method disposes the reader once the loop ends, so the caller must not read from
            // it after this call returns.
            reader.Dispose();
            return rlist;
        }
    }
}
