/*
 * Reads commission data from SQLite for the current user's company, scoped by the company code
 * taken from Ambiente.UtenteCorrente. GetProvvigioni joins commission movements with client,
 * client address and agent tables and adds only the filters the caller supplies, each bound as a
 * parameter. It then maps every row to a RigaProvvigione, with amounts signed by the row's sign
 * column. GetRigheDDTFromRigaProvvigione takes the invoice key and agent internal code carried by
 * such a row and lists the agent's commissioned document lines behind that invoice, closed by one
 * totals row. Both methods open their command on the connection returned by SQLiteSingleConnection
 * for Ambiente.SQLiteConnectionString.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Every filter argument is optional: a null date, an unset search string, a null or empty
        /// StatoProvvigione, or a null or empty agent list adds no condition. The joins sit in the
        /// WHERE clause, so a movement with no matching client, address or agent row is left out.
        /// Client and address rows must also carry 'S' in their BDELE flags. There is no ORDER BY,
        /// so row order is not fixed. When nothing matches, an empty list is returned.
        /// </summary>
        public List<RigaProvvigione> GetProvvigioni(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, DateTime? DataMaturazioneIniziale, DateTime? DataMaturazioneFinale, DateTime? DataFatturazioneIniziale, DateTime? DataFatturazioneFinale, DateTime? DataLiquidazioneIniziale, DateTime? DataLiquidazioneFinale, DateTime? DataScadenzaIniziale, DateTime? DataScadenzaFinale, string StatoProvvigione, List<Agente> AgentiCoinvolti)
        {
            var lista = new List<RigaProvvigione>();
            // The using disposes the command when the block ends. Parameters are added to this
            // same command while the SQL text is built below.
            using (var cmd = SQLiteUtility.SQLiteCommand(Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                var sql = string.Empty;
                // An empty or null agent list means no agent filter, so all agents are returned,
                // not none.
                bool condizioneAgenti = AgentiCoinvolti != null && AgentiCoinvolti.Count > 0;

                // The base query ends inside its WHERE clause. Each optional filter below begins
                // with AND, so it extends these join conditions.
                sql =
                @"  SELECT
                                    PRO.CANAG_SCLIE
                                   ,PRO.CINDI_DCLIE
                                   ,PRO.CRIVA
                                   ,PRO.YCALE_DRIVA
                                   ,PRO.NPROT_DRIVA
                                   ,PRO.DDOCU
                                   ,PRO.AIMPA
                                   ,PRO.PPROV_SAGEN
                                   ,PRO.APRAG
                                   ,PRO.DSCAD_DMOPA
                                   ,PRO.DMATU_DMOPA
                                   ,PRO.DLIQU_DMOPA
                                   ,PRO.CSEGN_DMOPA
                                   ,PRO.BSTAT_DMOPA
                                   ,CLI.NCOCG
                                   ,CLI.TRASO          AS TRASO_SCLIE
                                   ,CLI.BPEFI_OPEGI    AS BPEFI_OPEGI_C
                                   ,CLI.RNOME          AS RNOME_SCLIE
                                   ,CLI.RCOGN          AS RCOGN_SCLIE
                                   ,INC.BUSAT_XSDLG
                                   ,INC.TINDI
                                   ,INC.RINDI
                                   ,INC.CCAPP
                                   ,INC.RCITT
                                   ,INC.RCOMU
                                   ,INC.CPROV
                                   ,INC.CREGI
                                   ,INC.CNAZI
                                   ,INC.CNTEL
                                   ,PRO.CANAG_SAGEN
                                   ,AGE.CAGEN
                                   ,AGE.TRASO          AS TRASO_SAGEN
                                   ,AGE.BPEFI_OPEGI    AS BPEFI_OPEGI_A
                                   ,AGE.RNOME          AS RNOME_SAGEN
                                   ,AGE.RCOGN          AS RCOGN_SAGEN
                                FROM
                                    MYMOPRAG PRO
                                   ,MYCLIENT CLI
                                   ,MYINDCLI INC
                                   ,MYAGENTI AGE
                                WHERE
                                    PRO.CSOCI = @csoci                    
                                AND CLI.CSOCI = PRO.CSOCI
                                AND CLI.CANAG_SCLIE = PRO.CANAG_SCLIE
                                AND CLI.BDELE_SANAG = 'S'
                                AND CLI.BDELE_SCLIE = 'S'
                                AND INC.CSOCI = PRO.CSOCI
                                AND INC.CANAG_SCLIE = PRO.CANAG_SCLIE
                                AND INC.CINDI_DCLIE = PRO.CINDI_DCLIE
                                AND INC.BDELE_SCLIE = 'S'
                                AND INC.BDELE_SINDI = 'S'
                                AND AGE.CSOCI = PRO.CSOCI
                                AND AGE.CANAG_SAGEN = PRO.CANAG_SAGEN ";

                var condizione = string.Empty;
                // The condition on PRO.CANAG_SCLIE is built by SupportDAL.GetSQLStatement from the
                // value and the caller's TipoRicerca.
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    var param = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca,"PRO");
                    condizione = SupportDAL.GetSQLStatement(Ambiente, param, false);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                // The address code is filtered the same way, on PRO.CINDI_DCLIE.
                if (ParametroRicercaStringa.IsValorizzato(CodiceIndirizzoCliente))
                {
                    var param = new DALParametro("CINDI_DCLIE", CodiceIndirizzoCliente.valore, CodiceIndirizzoCliente.TipoRicerca,"PRO");
                    condizione = SupportDAL.GetSQLStatement(Ambiente, param, false);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                // Each agent gets its own parameter, named by its position in the list. For three
                // agents the IN list names @canag_sagen_0, @canag_sagen_1 and @canag_sagen_2, each
                // bound to that agent's CodiceInterno. The Count > 0 check above means the list is
                // never empty.
                if (condizioneAgenti)
                {
                    condizione = "AND PRO.CANAG_SAGEN IN (";
                    bool primo = true;
                    int indiceAgente = 0;
                    foreach (var agenteCorrente in AgentiCoinvolti)
                    {
                        var nomeParametroAgente = "canag_sagen_" + indiceAgente;
                        SupportDAL.AddParameter(cmd, nomeParametroAgente, agenteCorrente.CodiceInterno);
                        // Only the first name is appended without a leading comma. Every later
                        // name is preceded by one, so the list has no stray separator.
                        if (primo)
                        {
                            SupportDAL.AccodaSQLStatement(ref condizione, " @" + nomeParametroAgente);
                            primo = false;
                        }
                        else
                        {
                            SupportDAL.AccodaSQLStatement(ref condizione, ", @" + nomeParametroAgente);
                        }
                        indiceAgente++;
                    }
                    SupportDAL.AccodaSQLStatement(ref condizione, ")");
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }
                // The company code is bound on every call because the base query always uses
                // @csoci.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                // Each date bound is inclusive and independent of the others. Giving only a start
                // date leaves the range open at the end, and the reverse also holds. The filters
                // cover maturation, invoice (DDOCU), liquidation and due dates in the same way.
                if (DataMaturazioneIniziale.HasValue)
                {
                    condizione = "AND PRO.DMATU_DMOPA >= @dmatu_dmopa_i";
                    SupportDAL.AddParameter(cmd, "dmatu_dmopa_i", DataMaturazioneIniziale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataMaturazioneFinale.HasValue)
                {
                    condizione = "AND PRO.DMATU_DMOPA <= @dmatu_dmopa_f";
                    SupportDAL.AddParameter(cmd, "dmatu_dmopa_f", DataMaturazioneFinale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataFatturazioneIniziale.HasValue)
                {
                    condizione = "AND PRO.DDOCU >= @ddocu_i";
                    SupportDAL.AddParameter(cmd, "ddocu_i", DataFatturazioneIniziale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataFatturazioneFinale.HasValue)
                {
                    condizione = "AND PRO.DDOCU <= @ddocu_f";
                    SupportDAL.AddParameter(cmd, "ddocu_f", DataFatturazioneFinale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataLiquidazioneIniziale.HasValue)
                {
                    condizione = "AND PRO.DLIQU_DMOPA >= @dliqu_dmopa_i";
                    SupportDAL.AddParameter(cmd, "dliqu_dmopa_i", DataLiquidazioneIniziale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataLiquidazioneFinale.HasValue)
                {
                    condizione = "AND PRO.DLIQU_DMOPA <= @dliqu_dmopa_f";
                    SupportDAL.AddParameter(cmd, "dliqu_dmopa_f", DataLiquidazioneFinale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataScadenzaIniziale.HasValue)
                {
                    condizione = "AND PRO.DSCAD_DMOPA >= @dscad_dmopa_i";
                    SupportDAL.AddParameter(cmd, "dscad_dmopa_i", DataScadenzaIniziale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                if (DataScadenzaFinale.HasValue)
                {
                    condizione = "AND PRO.DSCAD_DMOPA <= @dscad_dmopa_f";
                    SupportDAL.AddParameter(cmd, "dscad_dmopa_f", DataScadenzaFinale);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                // The status must match exactly, and an empty value means any status. This
                // condition starts with a space, unlike the others.
                if (!string.IsNullOrEmpty(StatoProvvigione))
                {
                    condizione = " AND PRO.BSTAT_DMOPA = @bstat_dmopa";
                    SupportDAL.AddParameter(cmd, "bstat_dmopa", StatoProvvigione);
                    SupportDAL.AccodaSQLStatement(ref sql, condizione);
                }

                // The SQL text is assigned only here, after every condition has been appended.
                cmd.CommandText = sql;
                // This using has no braces, so the while loop below is its body. The reader is
                // disposed only after the last row is read.
                using (var reader = SupportDAL.GetDataReader(cmd))

                while (reader.Read())
                {
                    RigaProvvigione riga = new RigaProvvigione();

                    riga.CodiceInternoCliente = Convert.ToString(reader["CANAG_SCLIE"]);
                    // Flag columns are true only when they hold "S". Convert.ToString turns DBNull
                    // into an empty string, so a null flag reads as false.
                    riga.isPersonaFisicaOGiuridicaCliente = Convert.ToString(reader["BPEFI_OPEGI_C"]) == "S";

                    riga.CodiceCliente = Convert.ToString(reader["NCOCG"]);
                    riga.RagioneSocialeCliente = Convert.ToString(reader["TRASO_SCLIE"]);
                    riga.NomeCliente = Convert.ToString(reader["RNOME_SCLIE"]);
                    riga.CognomeCliente = Convert.ToString(reader["RCOGN_SCLIE"]);

                    riga.CAP = Convert.ToString(reader["CCAPP"]);
                    riga.Citta = Convert.ToString(reader["RCITT"]);
                    riga.CodiceIndirizzoCliente = Convert.ToString(reader["CINDI_DCLIE"]);
                    riga.Comune = Convert.ToString(reader["RCOMU"]);
                    riga.DescrizioneIndirizzo = Convert.ToString(reader["TINDI"]);
                    riga.IndirizzoEsteso = Convert.ToString(reader["RINDI"]);
                    riga.Nazione = Convert.ToString(reader["CNAZI"]);
                    riga.NrTelefono = Convert.ToString(reader["CNTEL"]);
                    riga.Provincia = Convert.ToString(reader["CPROV"]);
                    riga.Regione = Convert.ToString(reader["CREGI"]);
                    riga.IsSedeLegale = Convert.ToString(reader["BUSAT_XSDLG"]) == "S";

                    riga.CodiceInternoAgente = Convert.ToString(reader["CANAG_SAGEN"]);
                    riga.CodiceAgente = Convert.ToString(reader["CAGEN"]);

                    riga.isPersonaFisicaOGiuridicaAgente = Convert.ToString(reader["BPEFI_OPEGI_A"]) == "S";
                    riga.RagioneSocialeAgente = Convert.ToString(reader["TRASO_SAGEN"]);
                    riga.NomeAgente = Convert.ToString(reader["RNOME_SAGEN"]);
                    riga.CognomeAgente = Convert.ToString(reader["RCOGN_SAGEN"]);

                    // This invoice key, together with CodiceInternoAgente, is the input
                    // GetRigheDDTFromRigaProvvigione expects for the detail of this row.
                    riga.PKFattura = new ChiaveDocumento();
                    riga.PKFattura.CausaleDocumento = SQLUtility.GetString(reader["CRIVA"]);
                    riga.PKFattura.AnnoDocumento = SQLUtility.GetIntWithNulleq0(reader["YCALE_DRIVA"]);
                    riga.PKFattura.NumeroDocumento = SQLUtility.GetIntWithNulleq0(reader["NPROT_DRIVA"]);

                    // Null dates become DateTime.MinValue rather than null. Consumers must test
                    // for MinValue to detect a missing date.
                    riga.DataFattura = reader["DDOCU"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DDOCU"]);

                    // Null amounts and percentage become 0 before the sign is applied below.
                    riga.Imponibile = reader["AIMPA"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["AIMPA"]);
                    riga.Percentuale = reader["PPROV_SAGEN"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["PPROV_SAGEN"]);
                    riga.Provvigione = reader["APRAG"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["APRAG"]);

                    riga.DataScadenza = reader["DSCAD_DMOPA"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DSCAD_DMOPA"]);
                    riga.DataMaturazione = reader["DMATU_DMOPA"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DMATU_DMOPA"]);
                    riga.DataLiquidazione = reader["DLIQU_DMOPA"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["DLIQU_DMOPA"]);

                    // Only "+" counts as positive. Any other value, including a null column, makes
                    // the row negative.
                    riga.IsPositivoONegativo = Convert.ToString(reader["CSEGN_DMOPA"]) == "+";
                    riga.StatoProvvigione = Convert.ToString(reader["BSTAT_DMOPA"]);

                    // A value of 0 marks a detail row. The totals row built in
                    // GetRigheDDTFromRigaProvvigione uses 1.
                    riga.TipoVisualizzazione = 0;

                    // The sign applies only after both amounts are read. For example, AIMPA 200,
                    // APRAG 10 and CSEGN_DMOPA "-" give Imponibile -200 and Provvigione -10.
                    // Percentuale keeps its stored sign.
                    riga.Imponibile = riga.IsPositivoONegativo ? riga.Imponibile : -riga.Imponibile;
                    riga.Provvigione = riga.IsPositivoONegativo ? riga.Provvigione : -riga.Provvigione;

                    lista.Add(riga);
                }
            }

            return lista;
        }


        /// <summary>
        /// PKFattura is dereferenced straight away, so it must not be null. Matching lines are
        /// ordered by document cause, year, number and line number. One totals row is always
        /// appended, so the result holds at least that row even when no line matches.
        /// </summary>
        public List<RigaProvvigioneDDT> GetRigheDDTFromRigaProvvigione(ChiaveDocumento PKFattura, string CodiceInternoAgente)
        {
            var lista = new List<RigaProvvigioneDDT>();
            // The query starts from the invoice identified by the four bound values. It reaches
            // MYBOXFAT through OELEN and NPROG_IELEN, and MYAGBOCR lines for the given agent. It
            // then joins each MYBOCLRI line plus its MYARTMAG article and MYVALUTE currency, both
            // of which need BDELE 'S'. A line whose article or currency record is missing is
            // dropped.
            using (var cmd = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(@"SELECT
                                        BCR.CCAUS_SDOCU
                                       ,BCR.YCALE
                                       ,BCR.NPROT_DDOCU
                                       ,BCR.NRIGA_DDOCU
                                       ,ART.OARTI
                                       ,ART.CARTI
                                       ,ART.TARTI
                                       ,BCR.CUNMI_DDOCU
                                       ,BCR.QMOMA_DDOCU
                                       ,BCR.APREZ_IVALU
                                       ,BCR.PSCON_ORICA_1
                                       ,BCR.PSCON_ORICA_2
                                       ,BCR.PSCON_ORICA_3
                                       ,BCR.PSCON_ORICA_4
                                       ,BCR.PSCON_ORICA_5
                                       ,BCR.PSCON_ORICA_6  
                                       ,AXB.PPROV_SAGEN
                                       ,AXB.AIMPA
                                       ,AXB.APRAG
                                       ,VAL.NDECI
                                       ,VAL.NDECI_XCOST
                                    FROM
                                        MYFATTTE FAT
                                       ,MYBOXFAT FXB
                                       ,MYAGBOCR AXB
                                       ,MYBOCLRI BCR
                                       ,MYARTMAG ART
                                       ,MYVALUTE VAL
                                    WHERE
                                        FAT.CSOCI = @csoci
                                    AND FAT.CRIVA = @criva
                                    AND FAT.YCALE_DRIVA = @ycale_driva
                                    AND FAT.NPROT_DRIVA = @nprot_driva
                                    AND FXB.CSOCI = FAT.CSOCI
                                    AND FXB.OELEN = FAT.OELEN
                                    AND FXB.NPROG_IELEN = FAT.NPROG_IELEN
                                    AND AXB.CSOCI = FXB.CSOCI
                                    AND AXB.CCAUS_SDOCU = FXB.CCAUS_SDOCU
                                    AND AXB.YCALE = FXB.YCALE
                                    AND AXB.NPROT_DDOCU = FXB.NPROT_DDOCU
                                    AND AXB.CANAG_SAGEN = @canag_sagen
                                    AND BCR.CSOCI = AXB.CSOCI
                                    AND BCR.CCAUS_SDOCU = AXB.CCAUS_SDOCU
                                    AND BCR.YCALE = AXB.YCALE
                                    AND BCR.NPROT_DDOCU = AXB.NPROT_DDOCU
                                    AND BCR.NRIGA_DDOCU = AXB.NRIGA_DDOCU
                                    AND ART.CSOCI = BCR.CSOCI
                                    AND ART.OARTI = BCR.OARTI
                                    AND ART.BDELE = 'S'
                                    AND VAL.CSOCI = BCR.CSOCI
                                    AND VAL.CVALU = BCR.CVALU
                                    AND VAL.BDELE = 'S'
                                    ORDER BY
                                        BCR.CCAUS_SDOCU
                                       ,BCR.YCALE
                                       ,BCR.NPROT_DDOCU
                                       ,BCR.NRIGA_DDOCU ", Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // All five parameters are bound before the reader is opened. The invoice key and
                // agent code come straight from the caller.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "criva", PKFattura.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ycale_driva", PKFattura.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "nprot_driva", PKFattura.NumeroDocumento);
                SupportDAL.AddParameter(cmd, "canag_sagen", CodiceInternoAgente);

                // As in GetProvvigioni, this braceless using makes the while loop its body.
                using (var reader = SupportDAL.GetDataReader(cmd))

                while (reader.Read())
                {
                    var riga = new RigaProvvigioneDDT();
                    riga.PKRigaDDT = new ChiaveRigaDocumento();
                    riga.PKRigaDDT.CausaleDocumento = Convert.ToString(reader["CCAUS_SDOCU"]);
                    // The key parts and the quantity have no DBNull check. Convert.ToInt32 and
                    // Convert.ToDecimal throw InvalidCastException on DBNull, so a null in those
                    // columns ends the read with an exception.
                    riga.PKRigaDDT.AnnoDocumento = Convert.ToInt32(reader["YCALE"]);
                    riga.PKRigaDDT.NumeroDocumento = Convert.ToInt32(reader["NPROT_DDOCU"]);
                    riga.PKRigaDDT.NumeroRiga = Convert.ToInt32(reader["NRIGA_DDOCU"]);

                    riga.CodiceArticolo = Convert.ToString(reader["CARTI"]);
                    riga.DescrizioneArticolo = Convert.ToString(reader["TARTI"]);
                    riga.CodiceInternoArticolo = Convert.ToString(reader["OARTI"]);

                    riga.Quantita = Convert.ToDecimal(reader["QMOMA_DDOCU"]);
                    riga.UMArticolo = Convert.ToString(reader["CUNMI_DDOCU"]);

                    // A null price, discount or amount reads as decimal.Zero, so the totals below
                    // never meet a null.
                    riga.PrezzoLordo = reader["APREZ_IVALU"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["APREZ_IVALU"]);

                    riga.Sconti = new GrigliaSconti();
                    riga.Sconti.ScontoORicarica1 = reader["PSCON_ORICA_1"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_1"]);
                    riga.Sconti.ScontoORicarica2 = reader["PSCON_ORICA_2"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_2"]);
                    riga.Sconti.ScontoORicarica3 = reader["PSCON_ORICA_3"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_3"]);
                    riga.Sconti.ScontoORicarica4 = reader["PSCON_ORICA_4"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_4"]);
                    riga.Sconti.ScontoORicarica5 = reader["PSCON_ORICA_5"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_5"]);
                    riga.Sconti.ScontoORicarica6 = reader["PSCON_ORICA_6"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PSCON_ORICA_6"]);
                    riga.ImportoDaProvvigione = reader["AIMPA"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["AIMPA"]);
                    riga.Percentuale = reader["PPROV_SAGEN"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["PPROV_SAGEN"]);
                    riga.Provvigione = reader["APRAG"] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(reader["APRAG"]);
                    // The two decimal counts come from the currency row, and a null count reads as
                    // 0.
                    riga.NumeroDecimaliXPrezzo = reader["NDECI_XCOST"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NDECI_XCOST"]);
                    riga.NumeroDecimaliXValore = reader["NDECI"] == DBNull.Value ? 0 : Convert.ToInt32(reader["NDECI"]);
                    lista.Add(riga);
                }
            }

            // The totals are computed from the detail rows before the totals row itself is added,
            // so it is not counted in its own sums. ImportoNetto sums whatever each line's
            // ImportoNetto returns, since the loop above never assigns it.
            var rigaTOT = new RigaProvvigioneDDT();
            rigaTOT.TipoVisualizzazione = 1;
            rigaTOT.ImportoNetto = lista.Sum(x => x.ImportoNetto);
            rigaTOT.ImportoDaProvvigione = lista.Sum(x => x.ImportoDaProvvigione);
            rigaTOT.Provvigione = lista.Sum(x => x.Provvigione);

            // The total percentage is worked out from the summed amounts rather than averaged from
            // the lines, and rounded to three decimals. For example, commission 10 on 300 gives
            // 1000 / 300 = 3.333. A zero base is tested first because dividing a decimal by zero
            // throws DivideByZeroException.
            if (rigaTOT.ImportoDaProvvigione == 0)
                rigaTOT.Percentuale = 0;
            else
                rigaTOT.Percentuale = Math.Round(rigaTOT.Provvigione * 100 / rigaTOT.ImportoDaProvvigione, 3);

            // The totals row is always the last element, so callers can separate it from the
            // detail lines by position or by TipoVisualizzazione 1.
            lista.Add(rigaTOT);

            return lista;
        }
    }
}
