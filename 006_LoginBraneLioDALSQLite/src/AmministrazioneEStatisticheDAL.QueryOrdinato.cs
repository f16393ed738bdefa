/*
 * Builds, without running it, the text of a SQLite SELECT that totals order statistics from
 * MYSTVCLIEN_ORD or MYSTVCLIEN_ORD_C. Depending on tipoEstrazione, the totals are grouped by
 * customer address, by article, by customer, by agent, or not grouped at all. The method is a
 * member of the partial AmministrazioneEStatisticheDAL class and reads the class's Ambiente when
 * it turns search parameters into SQL. The query is assembled in a fixed order: the select list,
 * the FROM and WHERE heads, the cost-table join conditions, every optional filter, and the GROUP
 * BY clause. Each fragment goes through SupportDAL.AccodaSQLStatement, which takes sql by
 * reference. The text refers to @csoci, which the caller must bind before running it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Implementazione dell'interfaccia IAmministrazioneEStatisticheDAL.
    /// </summary>
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Impacchetta la query parametrizzata per l'esecuzione di un ordinato.
        /// </summary>
        /// <param name="tipoQtaXStatisticaOrdinato">Qtà da leggere ordinati.</param>
        /// <param name="isDataRegistrazioneODataConsegna">Se data registrazione o data consegna.</param>
        /// <param name="codiceInternoCliente">Codice interno cliente.</param>
        /// <param name="codiceIndirizzoCliente">Codice indirizzo cliente.</param>
        /// <param name="codiceArticoloCliente">Codice articolo cliente.</param>
        /// <param name="descrizioneArticoloCliente">Descrizione articolo cliente.</param>
        /// <param name="codice">Codice articolo.</param>
        /// <param name="codiceArticoloFornitore">Codice articolo fornitore.</param>
        /// <param name="barcode">Barcode.</param>
        /// <param name="codiceInterno">Codice interno.</param>
        /// <param name="descrizione">Descrizione.</param>
        /// <param name="codiceStatoArticolo">Codice stato articolo.</param>
        /// <param name="codiceCategoriaGestione">Codice categoria gestione.</param>
        /// <param name="codiceTipoTipologiaArticolo">codice tipo tipologia articolo.</param>
        /// <param name="codiceTipoArticolo">Codice tipo.</param>
        /// <param name="codiceEsteso">Codice esteso.</param>
        /// <param name="codiceGruppo">Codice gruppo.</param>
        /// <param name="codiceMarca">Codice marca.</param>
        /// <param name="tipoEstrazione">Tipo di estrazione ( <see cref="TipoEstrazioneVendutoOrdinato"/> ).</param>
        /// <param name="agentiCoinvolti">Eventuali agenti coinvolti.</param>
        /// <param name="codicePuntoVendita">Punto vendita.</param>
        /// <param name="isRecuperaCostoEMargine">Flag recupero costi e margine.</param>
        /// <param name="isMeseFinaleAnniPrecedentiAlMontante">Flag meseFinaleAnniPrecedentiAlMontante.</param>
        /// <param name="listaCodiciInterniArticolo">lista codici interni articoli da filtrare.</param>
        /// <param name="codiceNazione">Codice nazione geografico.</param>
        /// <param name="codiceRegione">Codice regione geografico.</param>
        /// <param name="codiceProvincia">Codice provincia geografico.</param>
        /// <param name="codiceZona">Codice zona geografico.</param>
        /// <param name="codiceCategoriaStatistica">Codice categoria statistica.</param>
        /// <param name="codiceCategoriaAttivita">Codice categoria attività.</param>
        /// <returns>Una stringa parametrizzata contenente il codice SQL.</returns>
        internal string GetSQLStringPerStatisticaOrdinato(TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato, bool isDataRegistrazioneODataConsegna, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa codiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, int tipoEstrazione, List<Agente> agentiCoinvolti, ParametroRicercaStringa codicePuntoVendita, bool isRecuperaCostoEMargine, bool isMeseFinaleAnniPrecedentiAlMontante, List<string> listaCodiciInterniArticolo, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita)
        {
            // Only the five tipoEstrazione branches below assign a select head. For any other
            // value, sql stays empty here, and the later steps add only filter and grouping
            // fragments to it.
            string sql = string.Empty;
            // The suffix returned for the quantity type is put into every source column name in
            // blocco1 and blocco3, but not into the aliases. The result columns are therefore
            // named QMOMA_01A, AVALU_01A and so on for every quantity type.
            string suffissoQtaDataBase = StatisticaVenduto.GetSuffissoFromtipoQtaXStatisticaOrdinato(tipoQtaXStatisticaOrdinato);
            // The flag chooses the source table. True reads MYSTVCLIEN_ORD and false reads
            // MYSTVCLIEN_ORD_C, and the same value also forms the names of the INDEXED BY hints
            // further down.
            string tipoOperazione = isDataRegistrazioneODataConsegna ? "ORD" : "ORD_C";
            // This block holds the always-present aggregates: 72 SUM columns. There are twelve
            // month columns, 01 to 12, for each of the groups A, B and C, for both QMOMA and
            // AVALU. With suffix S, the first column reads STA.QMOMA_S_01A AS QMOMA_01A. It starts
            // without a comma, so every select head must end in a comma, except the PerTotali
            // head, where blocco1 is the first item.
            string blocco1 = " SUM(STA.QMOMA_" + suffissoQtaDataBase + "_01A) AS QMOMA_01A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_02A) AS QMOMA_02A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_03A) AS QMOMA_03A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_04A) AS QMOMA_04A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_05A) AS QMOMA_05A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_06A) AS QMOMA_06A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_07A) AS QMOMA_07A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_08A) AS QMOMA_08A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_09A) AS QMOMA_09A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_10A) AS QMOMA_10A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_11A) AS QMOMA_11A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_12A) AS QMOMA_12A" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_01B) AS QMOMA_01B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_02B) AS QMOMA_02B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_03B) AS QMOMA_03B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_04B) AS QMOMA_04B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_05B) AS QMOMA_05B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_06B) AS QMOMA_06B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_07B) AS QMOMA_07B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_08B) AS QMOMA_08B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_09B) AS QMOMA_09B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_10B) AS QMOMA_10B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_11B) AS QMOMA_11B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_12B) AS QMOMA_12B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_01A) AS AVALU_01A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_02A) AS AVALU_02A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_03A) AS AVALU_03A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_04A) AS AVALU_04A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_05A) AS AVALU_05A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_06A) AS AVALU_06A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_07A) AS AVALU_07A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_08A) AS AVALU_08A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_09A) AS AVALU_09A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_10A) AS AVALU_10A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_11A) AS AVALU_11A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_12A) AS AVALU_12A" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_01B) AS AVALU_01B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_02B) AS AVALU_02B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_03B) AS AVALU_03B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_04B) AS AVALU_04B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_05B) AS AVALU_05B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_06B) AS AVALU_06B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_07B) AS AVALU_07B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_08B) AS AVALU_08B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_09B) AS AVALU_09B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_10B) AS AVALU_10B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_11B) AS AVALU_11B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_12B) AS AVALU_12B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_01C) AS QMOMA_01C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_02C) AS QMOMA_02C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_03C) AS QMOMA_03C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_04C) AS QMOMA_04C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_05C) AS QMOMA_05C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_06C) AS QMOMA_06C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_07C) AS QMOMA_07C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_08C) AS QMOMA_08C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_09C) AS QMOMA_09C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_10C) AS QMOMA_10C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_11C) AS QMOMA_11C" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_12C) AS QMOMA_12C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_01C) AS AVALU_01C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_02C) AS AVALU_02C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_03C) AS AVALU_03C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_04C) AS AVALU_04C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_05C) AS AVALU_05C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_06C) AS AVALU_06C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_07C) AS AVALU_07C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_08C) AS AVALU_08C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_09C) AS AVALU_09C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_10C) AS AVALU_10C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_11C) AS AVALU_11C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_12C) AS AVALU_12C";

            // These are the 36 cost sums from the COS alias (ACOST, months 01 to 12 for A, B and
            // C). They are only valid when MYSTVCLIEN_9C COS is also added to the FROM list and
            // the join conditions in blocco6 are added. All three steps hang on
            // isRecuperaCostoEMargine.
            string blocco2 = " ,SUM(COS.ACOST_01A) AS ACOST_01A" + @"
                            ,SUM(COS.ACOST_02A) AS ACOST_02A
                            ,SUM(COS.ACOST_03A) AS ACOST_03A
                            ,SUM(COS.ACOST_04A) AS ACOST_04A
                            ,SUM(COS.ACOST_05A) AS ACOST_05A
                            ,SUM(COS.ACOST_06A) AS ACOST_06A
                            ,SUM(COS.ACOST_07A) AS ACOST_07A
                            ,SUM(COS.ACOST_08A) AS ACOST_08A
                            ,SUM(COS.ACOST_09A) AS ACOST_09A
                            ,SUM(COS.ACOST_10A) AS ACOST_10A
                            ,SUM(COS.ACOST_11A) AS ACOST_11A
                            ,SUM(COS.ACOST_12A) AS ACOST_12A
                            ,SUM(COS.ACOST_01B) AS ACOST_01B
                            ,SUM(COS.ACOST_02B) AS ACOST_02B
                            ,SUM(COS.ACOST_03B) AS ACOST_03B
                            ,SUM(COS.ACOST_04B) AS ACOST_04B
                            ,SUM(COS.ACOST_05B) AS ACOST_05B
                            ,SUM(COS.ACOST_06B) AS ACOST_06B
                            ,SUM(COS.ACOST_07B) AS ACOST_07B
                            ,SUM(COS.ACOST_08B) AS ACOST_08B
                            ,SUM(COS.ACOST_09B) AS ACOST_09B
                            ,SUM(COS.ACOST_10B) AS ACOST_10B
                            ,SUM(COS.ACOST_11B) AS ACOST_11B
                            ,SUM(COS.ACOST_12B) AS ACOST_12B
                            ,SUM(COS.ACOST_01C) AS ACOST_01C
                            ,SUM(COS.ACOST_02C) AS ACOST_02C
                            ,SUM(COS.ACOST_03C) AS ACOST_03C
                            ,SUM(COS.ACOST_04C) AS ACOST_04C
                            ,SUM(COS.ACOST_05C) AS ACOST_05C
                            ,SUM(COS.ACOST_06C) AS ACOST_06C
                            ,SUM(COS.ACOST_07C) AS ACOST_07C
                            ,SUM(COS.ACOST_08C) AS ACOST_08C
                            ,SUM(COS.ACOST_09C) AS ACOST_09C
                            ,SUM(COS.ACOST_10C) AS ACOST_10C
                            ,SUM(COS.ACOST_11C) AS ACOST_11C
                            ,SUM(COS.ACOST_12C) AS ACOST_12C ";

            // This block adds the period-00 quantity and value sums for the B and C groups only,
            // four columns in all. Like blocco2 and blocco4, it begins with a comma, so it can
            // follow any earlier select item.
            string blocco3 = ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_00B) AS QMOMA_00B" + Environment.NewLine
                    + ",SUM(STA.QMOMA_" + suffissoQtaDataBase + "_00C) AS QMOMA_00C" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_00B) AS AVALU_00B" + Environment.NewLine
                    + ",SUM(STA.AVALU_" + suffissoQtaDataBase + "_00C) AS AVALU_00C";

            // These are the period-00 cost sums for B and C. They need both the COS table and the
            // period-00 option, so the code adds them only when both flags are true.
            string blocco4 = ",SUM(COS.ACOST_00B) AS ACOST_00B" + @"
                                  ,SUM(COS.ACOST_00C) AS ACOST_00C ";

            // This is reused as a scratch buffer for each FROM and WHERE fragment of the selected
            // branch.
            string blocco5 = string.Empty;

            //Select specifica per ogni tipo di estrazione
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
            {
                // This is the per-customer-address head. It takes customer data from CLI, address
                // data from INC and agent data from AGE. AGE.TRASO is renamed TRASO_SAGEN so that
                // it does not clash with CLI.TRASO in the result. The head ends in a comma because
                // blocco1 has no leading comma.
                sql = @"SELECT
                                     STA.CANAG_SCLIE
                                    ,STA.CINDI_DCLIE
                                    ,CLI.NCOCG
                                    ,CLI.TRASO
                                    ,CLI.BPEFI_OPEGI
                                    ,CLI.RNOME
                                    ,CLI.RCOGN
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
                                    ,STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO          AS TRASO_SAGEN ," + blocco1;
                // The optional column blocks are added in this order: period 00, then costs, then
                // period-00 costs. Each starts with a comma, so any subset yields a valid select
                // list, and the result columns appear in this order.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco3);
                }
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco2);
                }

                // The non-short-circuit & gives the same result here as && would, since both
                // operands are plain booleans. Period-00 costs are selected only when both options
                // are on.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco4);
                }

                // When a customer code is given, an INDEXED BY hint forces SQLite to use the UD01
                // index of the chosen table. SQLite fails the statement at prepare time if that
                // index does not exist or cannot be used.
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    blocco5 = "FROM MYSTVCLIEN_" + tipoOperazione + " STA INDEXED BY MYSTVCLIEN_" + tipoOperazione + "_UD01";
                }
                else
                {
                    blocco5 = "FROM MYSTVCLIEN_" + tipoOperazione + " STA";
                }
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                // The cost table is joined in the comma style, right after STA and before the
                // other tables. Its join conditions are not written here; they are added later
                // through blocco6, once the WHERE clause exists.
                if (isRecuperaCostoEMargine)
                {
                    blocco5 = "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                }

                // This finishes the FROM list and opens the WHERE clause. STA is limited to the
                // @csoci company, and CLI, INC and AGE are joined to STA on the company and their
                // keys. Customer rows are kept only where both BDELE flags equal 'S'. Every later
                // fragment in this method starts with AND, so it depends on this WHERE already
                // being present.
                blocco5 = @"   ,MYCLIENT CLI
                                    ,MYINDCLI INC
                                    ,MYAGENTI AGE
                                WHERE
                                    STA.CSOCI = @csoci
                                AND CLI.CSOCI = STA.CSOCI
                                AND CLI.CANAG_SCLIE = STA.CANAG_SCLIE
                                AND CLI.BDELE_SCLIE = 'S'
                                AND CLI.BDELE_SANAG = 'S' 
                                AND INC.CSOCI = STA.CSOCI
                                AND INC.CANAG_SCLIE = STA.CANAG_SCLIE
                                AND INC.CINDI_DCLIE = STA.CINDI_DCLIE
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";

                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
            {
                // This is the per-article head. It reads article fields straight from STA and adds
                // the photo path and stock category from ANA. The interpolated string puts blocco1
                // directly after the trailing comma.
                sql = $@"SELECT
                                     STA.CARTI
                                    ,STA.TARTI
                                    ,STA.OARTI
                                    ,STA.CUNMI_DMAGA
                                    ,STA.CTIPO_DARTI
                                    ,STA.CPREC_DARTI
                                    ,STA.CSTAT_DARTI
                                    ,STA.CTIPO_DTPAR
                                    ,STA.OARTI
                                    ,STA.CARTI_SESTE
                                    ,ANA.TPATH_DFOTO
                                    ,ANA.CCATE_SSTOC ,{blocco1}";

                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco3);
                }
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco2);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco4);
                }

                // ANA is a LEFT OUTER JOIN on company, article and BDELE = 'S'. An article with no
                // matching ANA row still produces totals, with null photo path and category.
                blocco5 = $@"FROM
                                    MYSTVCLIEN_{tipoOperazione} STA LEFT OUTER JOIN
                                    MYARTMAG ANA ON (ANA.CSOCI = STA.CSOCI AND ANA.OARTI = STA.OARTI AND ANA.BDELE = 'S')";

                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                
                // In this branch the cost table follows the joined STA/ANA pair as a further comma
                // item. Its link to STA comes only from the conditions added later through
                // blocco6.
                if (isRecuperaCostoEMargine)
                {
                    blocco5 = "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                }

                // Apart from ANA's own ON clause, only the company filter is written here, so the
                // per-article query has no extra join conditions in its WHERE clause.
                blocco5 = @"WHERE
                                    STA.CSOCI = @csoci ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);

            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali)
            {
                // With no grouping columns, the head is just SELECT followed by blocco1, which is
                // why blocco1 does not start with a comma. Together with the empty GROUP BY at the
                // end, this returns a single row of totals over every matching STA row.
                sql = "SELECT" + Environment.NewLine + " " + blocco1;
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco3);
                }
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco2);
                }
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco4);
                }

                // The PerTotali branch uses no index hint, even when a customer code is given.
                blocco5 = $@"FROM MYSTVCLIEN_{tipoOperazione} STA";
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);

                if (isRecuperaCostoEMargine)
                {
                    blocco5 = "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                }


                // Only the company filter opens the WHERE clause here, so every later filter
                // applies directly to STA.
                blocco5 = @"WHERE
                                    STA.CSOCI = @csoci ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
            {
                // This per-customer head is the per-address head without the address columns and
                // without STA.CINDI_DCLIE. Several addresses of one customer therefore fold into
                // one row per customer and agent. The head ends in a newline and a comma before
                // blocco1.
                sql = @"SELECT
                                     STA.CANAG_SCLIE
                                    ,CLI.NCOCG
                                    ,CLI.TRASO
                                    ,CLI.BPEFI_OPEGI
                                    ,CLI.RNOME
                                    ,CLI.RCOGN
                                    ,STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO          AS TRASO_SAGEN" + Environment.NewLine + "," + blocco1;
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco3);
                }
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco2);
                }
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco4);
                }

                // The FROM list is built line by line with Environment.NewLine. STA, CLI and AGE
                // are joined in the comma style, and there is no INC table and no index hint in
                // this branch.
                blocco5 = $@"FROM" + Environment.NewLine +
                                $" MYSTVCLIEN_{tipoOperazione} STA" + Environment.NewLine +
                                $",MYCLIENT CLI" + Environment.NewLine +
                                $",MYAGENTI AGE";
                
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);

                if (isRecuperaCostoEMargine)
                {
                    blocco5 = "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                }
                // This WHERE clause joins CLI and AGE to STA, and keeps the same BDELE = 'S'
                // customer checks as the per-address branch, but without the INC conditions.
                blocco5 = @"WHERE
                                    STA.CSOCI = @csoci
                                AND CLI.CSOCI = STA.CSOCI
                                AND CLI.CANAG_SCLIE = STA.CANAG_SCLIE
                                AND CLI.BDELE_SCLIE = 'S'
                                AND CLI.BDELE_SANAG = 'S'
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
            {
                // This is the per-agent head. Name fields are taken from AGE and renamed with a
                // SAGEN or _A suffix, so they keep the names the per-customer heads would give
                // them.
                sql = @"SELECT
                                     STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO          AS TRASO_SAGEN
                                    ,AGE.BPEFI_OPEGI    AS BPEFI_OPEGI_A
                                    ,AGE.RNOME          AS RNOME_SAGEN
                                    ,AGE.RCOGN          AS RCOGN_SAGEN" + Environment.NewLine + "," + blocco1;

                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco3);
                }
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco2);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, blocco4);
                }

                // When a customer code is given, the UD01 index is forced. Otherwise the UD02
                // index is forced. Either way the per-agent query always carries an INDEXED BY
                // hint, so both indexes must exist on the chosen table.
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    blocco5 = $@"FROM MYSTVCLIEN_{tipoOperazione} STA INDEXED BY MYSTVCLIEN_{tipoOperazione}_UD01";
                }
                else
                {
                    blocco5 = $@"FROM MYSTVCLIEN_{tipoOperazione} STA INDEXED BY MYSTVCLIEN_{tipoOperazione}_UD02";
                }
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                if (isRecuperaCostoEMargine)
                {
                    blocco5 = "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco5);
                }

                // This closes the FROM list with AGE and opens the WHERE clause, with the company
                // filter and the agent join only.
                blocco5 = @"  ,MYAGENTI AGE
                                WHERE
                                    STA.CSOCI = @csoci
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco5);
            }

            // From here on, blocco6 is reused as the buffer for every WHERE fragment and, at the
            // end, for the GROUP BY clause.
            string blocco6 = string.Empty;
            if (isRecuperaCostoEMargine)
            {
                // These conditions tie each COS row to its STA row on six key columns: company,
                // article, customer, address, point of sale and agent. Each STA row then matches
                // only the cost row with the same keys. They are added for every branch, after
                // that branch's WHERE clause.
                blocco6 = @"AND COS.CSOCI = STA.CSOCI
                                     AND COS.OARTI = STA.OARTI
                                     AND COS.CANAG_SCLIE = STA.CANAG_SCLIE
                                     AND COS.CINDI_DCLIE = STA.CINDI_DCLIE
                                     AND COS.CPVEN = STA.CPVEN
                                     AND COS.CANAG_SAGEN = STA.CANAG_SAGEN";
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }


            // Each filter below follows the same pattern. It is skipped unless IsValorizzato is
            // true. Otherwise a DALParametro names the column, the value, the search type and the
            // table alias, and SupportDAL.GetSQLStatement turns it into a fragment for the current
            // Ambiente, which is then added to sql. This one limits STA.CANAG_SCLIE.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                DALParametro param = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the customer address code, STA.CINDI_DCLIE, using the same pattern.
            if (ParametroRicercaStringa.IsValorizzato(codiceIndirizzoCliente))
            {
                DALParametro param = new DALParametro("CINDI_DCLIE", codiceIndirizzoCliente.valore, codiceIndirizzoCliente.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            //Filtri geografici

            if (!string.IsNullOrEmpty(codiceNazione) ||
                    !string.IsNullOrEmpty(codiceRegione) ||
                    !string.IsNullOrEmpty(codiceProvincia) ||
                    !string.IsNullOrEmpty(codiceZona))
            {
                // The geographic filter is added once if any of the four codes is non-empty. The
                // four codes are passed on together, with STA as the alias the fragment refers to.
                blocco6 = SQLUtility.GetFiltroClientiGeografico(codiceNazione, codiceRegione, codiceProvincia, codiceZona, "STA");
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            //Filtri categoria statistica e categoria attività
            if (!string.IsNullOrEmpty(codiceCategoriaStatistica) ||
                !string.IsNullOrEmpty(codiceCategoriaAttivita))
            {
                // The statistical-category and activity-category codes are handled in the same
                // way. A single fragment is requested when either code is non-empty.
                blocco6 = SQLUtility.GetFiltroClientiPerCategoriaAttivita(codiceCategoriaStatistica, codiceCategoriaAttivita, "STA");
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }


            // The article filters start here. They apply to columns of STA, so they work for every
            // extraction type, not only the per-article one.
            if (ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                DALParametro param = new DALParametro("OARTI", codiceInterno.valore, codiceInterno.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on STA.CARTI.
            if (ParametroRicercaStringa.IsValorizzato(codice))
            {
                DALParametro param = new DALParametro("CARTI", codice.valore, codice.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // The customer-article code and description are only used when a customer code is also
            // given. Without one, both are ignored, because the subquery below matches MYARXINC
            // rows by that customer.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente) ||
                    ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                {
                    string param_codice_episo = string.Empty;
                    // This opens an EXISTS subquery on MYARXINC, linked to STA by company and
                    // article. The conditions built next are added to blocco6 instead of sql, so
                    // they end up inside the subquery.
                    blocco6 = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXINC AXC
                                                    WHERE
                                                        AXC.CSOCI = STA.CSOCI
                                                    AND AXC.OARTI = STA.OARTI";

                    // Matches MYARXINC.CARTI_SESTE. The same param_codice_episo variable is reused
                    // for each fragment, because each fragment is added to blocco6 before it is
                    // overwritten.
                    if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente))
                    {
                        DALParametro param_esteso_ep = new DALParametro("CARTI_SESTE", codiceArticoloCliente.valore, codiceArticoloCliente.TipoRicerca, "AXC");
                        param_codice_episo = SupportDAL.GetSQLStatement(this.Ambiente, param_esteso_ep);
                        SupportDAL.AccodaSQLStatement(ref blocco6, param_codice_episo);
                    }

                    // Matches MYARXINC.TARTI_SESTE when a description is given. If both the code
                    // and the description are given, both conditions are added.
                    if (ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                    {
                        DALParametro param_desc_episo = new DALParametro("TARTI_SESTE", descrizioneArticoloCliente.valore, descrizioneArticoloCliente.TipoRicerca, "AXC");
                        param_codice_episo = SupportDAL.GetSQLStatement(this.Ambiente, param_desc_episo);
                        SupportDAL.AccodaSQLStatement(ref blocco6, param_codice_episo);
                    }

                    // The customer condition is built against AXC instead of STA, so the subquery
                    // only looks at article codes belonging to the requested customer.
                    DALParametro param_csocl = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "AXC");
                    param_codice_episo = SupportDAL.GetSQLStatement(this.Ambiente, param_csocl);
                    // Adds the customer condition on a new line and closes the EXISTS parenthesis
                    // before the whole subquery is added to sql.
                    blocco6 = $@"{blocco6}
{param_codice_episo}) ";
                    SupportDAL.AccodaSQLStatement(ref sql, blocco6);
                }
            }

            // The barcode filter is an EXISTS on MYBARCOD, linked by company and article. An
            // article passes if at least one of its barcodes matches CBARX.
            if (ParametroRicercaStringa.IsValorizzato(barcode))
            {
                string param_codice_ean = string.Empty;
                blocco6 = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYBARCOD BAR
                                                    WHERE
                                                        BAR.CSOCI = STA.CSOCI
                                                    AND BAR.OARTI = STA.OARTI";
                // Builds the CBARX condition against alias BAR. The interpolated string below adds
                // it and closes the subquery.
                DALParametro param_ean = new DALParametro("CBARX", barcode.valore, barcode.TipoRicerca, "BAR");
                param_codice_ean = SupportDAL.GetSQLStatement(this.Ambiente, param_ean);
                blocco6 = $@"{blocco6}
{param_codice_ean}) ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the article description, STA.TARTI.
            if (ParametroRicercaStringa.IsValorizzato(descrizione))
            {
                DALParametro param = new DALParametro("TARTI", descrizione.valore, descrizione.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the article status, STA.CSTAT_DARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceStatoArticolo))
            {
                DALParametro param = new DALParametro("CSTAT_DARTI", codiceStatoArticolo.valore, codiceStatoArticolo.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the management category, STA.CCATE_SGESA.
            if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestione))
            {
                DALParametro param = new DALParametro("CCATE_SGESA", codiceCategoriaGestione.valore, codiceCategoriaGestione.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // The supplier article code is compared with STA.CARTI_SESTE, the same column name the
            // customer-article filter uses on AXC.
            if (ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitore))
            {
                DALParametro param = new DALParametro("CARTI_SESTE", codiceArticoloFornitore.valore, codiceArticoloFornitore.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the article type, STA.CTIPO_DARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceTipoArticolo))
            {
                DALParametro param = new DALParametro("CTIPO_DARTI", codiceTipoArticolo.valore, codiceTipoArticolo.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }
            
            // Filters on the extended code, STA.CARTI_SLUNG.
            if (ParametroRicercaStringa.IsValorizzato(codiceEsteso))
            {
                DALParametro param = new DALParametro("CARTI_SLUNG", codiceEsteso.valore, codiceEsteso.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // The brand filter on STA.CPREC_DARTI is skipped when the search type is DaASpeciale,
            // even if a value is set. The same exclusion applies to the group and type-category
            // filters below.
            if (ParametroRicercaStringa.IsValorizzato(codiceMarca) && codiceMarca.TipoRicerca != TipoRicercaStringa.DaASpeciale)
            {
                DALParametro param = new DALParametro("CPREC_DARTI", codiceMarca.valore, codiceMarca.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // Filters on the point of sale, STA.CPVEN. This is one of the six keys the cost join
            // also uses.
            if (ParametroRicercaStringa.IsValorizzato(codicePuntoVendita))
            {
                DALParametro param = new DALParametro("CPVEN", codicePuntoVendita.valore, codicePuntoVendita.TipoRicerca, "STA");
                blocco6 = SupportDAL.GetSQLStatement(this.Ambiente, param);
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }


            //Per la categoria merceologica uso una exists poichè vado a cercare se esiste almeno una categoria sul master che corrisponda
            //la testata                 
            if (ParametroRicercaStringa.IsValorizzato(codiceGruppo) && codiceGruppo.TipoRicerca != TipoRicercaStringa.DaASpeciale)
            {
                // The group condition is built against alias GRU, the table inside the EXISTS
                // below. An article passes when any of its non-deleted rows in MYARXGRU matches.
                DALParametro param = new DALParametro("CGRUP_DARTI", codiceGruppo.valore, codiceGruppo.TipoRicerca, "GRU");
                string codice_cgruco = SupportDAL.GetSQLStatement(this.Ambiente, param);

                // Opens the group subquery, linked to STA by company and article and limited to
                // BDELE = 'S'. The next statement adds the CGRUP_DARTI condition and the closing
                // parenthesis.
                blocco6 = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GRU
                                                    WHERE
                                                        GRU.CSOCI = STA.CSOCI
                                                    AND GRU.OARTI = STA.OARTI
                                                    AND GRU.BDELE = 'S'";
                blocco6 = $@"{blocco6}
{codice_cgruco})";
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            // The type-category filter also skips the DaASpeciale search type. It is matched
            // through MYTPARTI instead of the CTIPO_DTPAR column that STA itself has.
            if (ParametroRicercaStringa.IsValorizzato(codiceTipoTipologiaArticolo) && codiceTipoTipologiaArticolo.TipoRicerca != TipoRicercaStringa.DaASpeciale)
            {
                DALParametro param = new DALParametro("CTIPO_DTPAR", codiceTipoTipologiaArticolo.valore, codiceTipoTipologiaArticolo.TipoRicerca, "TPA");
                string codice_tipar = SupportDAL.GetSQLStatement(this.Ambiente, param);

                // Links MYTPARTI to STA by company and article type, so the CTIPO_DTPAR condition
                // on TPA is checked for the row of the STA row's own article type.
                blocco6 = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYTPARTI TPA
                                                    WHERE
                                                        TPA.CSOCI = STA.CSOCI
                                                    AND TPA.CTIPO_DARTI = STA.CTIPO_DARTI
                                                    AND TPA.BDELE = 'S'";
                blocco6 = $@"{blocco6}
{codice_tipar})";
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            //Se è stato inserito almeno un agente devo effettuare il controllo    
            if (agentiCoinvolti != null && agentiCoinvolti.Any())
            {
                // The agent codes are written into an IN list as quoted literals, not parameters.
                // A null or empty list adds no condition.
                blocco6 = "AND STA.CANAG_SAGEN IN (";
                bool isPrimoAgente = true;
                foreach (Agente item in agentiCoinvolti)
                {
                    // Single quotes are doubled before quoting, and a null CodiceInterno becomes
                    // an empty code. For agents A1 and O'B, the fragment becomes AND
                    // STA.CANAG_SAGEN IN ( 'A1' , 'O''B' ), with the spacing depending on how
                    // AccodaSQLStatement joins the pieces.
                    string codiceAgente = (item.CodiceInterno ?? string.Empty).Replace("'", "''");
                    if (isPrimoAgente)
                    {
                        SupportDAL.AccodaSQLStatement(ref blocco6, " '" + codiceAgente + "'");
                        isPrimoAgente = false;
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref blocco6, ", '" + codiceAgente + "'");
                    }
                }

                // The closing parenthesis is added only after the loop. The if condition
                // guarantees at least one item, so the list is never empty.
                SupportDAL.AccodaSQLStatement(ref blocco6, ")");
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }

            //Se sono stati valorizzati mi interessano solo alcuni articoli
            if (listaCodiciInterniArticolo != null && listaCodiciInterniArticolo.Any())
            {

                // Limits STA.OARTI to the given article codes in the same way. A null or empty
                // list adds no condition.
                string codiceArticoloSharpness = string.Empty;
                blocco6 = "AND STA.OARTI IN ( ";
                int contaIn = 0;
                foreach (string codiceArt in listaCodiciInterniArticolo)
                {
                    // Each code is quoted with its single quotes doubled, and null becomes an
                    // empty string. contaIn puts a comma before every code after the first, so
                    // codes X and Y give 'X' then ,'Y'.
                    codiceArticoloSharpness = "'" + (codiceArt ?? string.Empty).Replace("'", "''") + "'";
                    if (contaIn > 0)
                    {
                        codiceArticoloSharpness = "," + codiceArticoloSharpness;
                    }
                    contaIn++;
                    SupportDAL.AccodaSQLStatement(ref blocco6, codiceArticoloSharpness);
                }
                // Adds the closing parenthesis on a new line, then adds the finished IN condition
                // to sql.
                blocco6 = $@"{blocco6}
) ";
                SupportDAL.AccodaSQLStatement(ref sql, blocco6);
            }


            //Raggruppo...
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
            {
                // This GROUP BY lists exactly the plain columns of the per-address select head.
                // AGE.TRASO appears here by its table column name, not its TRASO_SAGEN alias.
                // Adding a plain column to a select head without adding it here changes how SQLite
                // fills that column, since SQLite allows bare columns in aggregate queries.
                blocco6 = @"GROUP BY
                                         STA.CANAG_SCLIE
                                        ,STA.CINDI_DCLIE
                                        ,CLI.NCOCG
                                        ,CLI.TRASO
                                        ,CLI.BPEFI_OPEGI
                                        ,CLI.RNOME
                                        ,CLI.RCOGN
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
                                        ,STA.CANAG_SAGEN
                                        ,AGE.CAGEN
                                        ,AGE.TRASO";
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
            {
                // Groups by the article columns of the per-article head, including the ANA
                // columns, which are null for articles without a registry row.
                blocco6 = @"GROUP BY
                                 STA.CARTI
                                ,STA.TARTI
                                ,STA.OARTI
                                ,STA.CUNMI_DMAGA
                                ,STA.CTIPO_DARTI
                                ,STA.CPREC_DARTI
                                ,STA.CSTAT_DARTI
                                ,STA.CTIPO_DTPAR
                                ,STA.OARTI 
                                ,STA.CARTI_SESTE 
                                ,ANA.TPATH_DFOTO
                                ,ANA.CCATE_SSTOC ";
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali)
            { 
                // Emptying blocco6 means the final add contributes no GROUP BY, so the PerTotali
                // query aggregates every matching row into a single result row.
                blocco6 = string.Empty;
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
            {
                // Groups by customer and agent only, matching the per-customer head, so one
                // customer with several addresses yields a single row per agent.
                blocco6 = @"GROUP BY
                                     STA.CANAG_SCLIE
                                    ,CLI.NCOCG
                                    ,CLI.TRASO
                                    ,CLI.BPEFI_OPEGI
                                    ,CLI.RNOME
                                    ,CLI.RCOGN 
                                    ,STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO";
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
            {
                // Groups by the agent key and the agent's registry fields, matching the per-agent
                // head, so there is one result row per agent.
                blocco6 = @"GROUP BY
                                         STA.CANAG_SAGEN
                                        ,AGE.CAGEN
                                        ,AGE.TRASO
                                        ,AGE.BPEFI_OPEGI
                                        ,AGE.RNOME
                                        ,AGE.RCOGN";
            }
            // The grouping clause has to come last, after every WHERE fragment, because all the
            // filters above are added as AND conditions.
            SupportDAL.AccodaSQLStatement(ref sql, blocco6);


            // Returns the finished text. Nothing is run here. The caller prepares the statement
            // and binds @csoci.
            return sql;
        }
    }
}
