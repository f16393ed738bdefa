/*
 * Builds the SQLite text of a sales-statistics query over MYSTVCLIEN_9 (alias STA) that sums the
 * monthly columns of blocks A, B and C, and returns it without running it. The integer
 * tipoEstrazione picks one of five shapes: per customer address, per article, grand total, per
 * customer, or per agent. Each shape writes its own SELECT list, FROM list and opening WHERE
 * clause, and later its own GROUP BY. Between those two points, every optional filter is appended
 * in a fixed order to the same sql buffer through SupportDAL.AccodaSQLStatement. The returned text
 * still holds the @csoci placeholder, which the caller must bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    //NUOVA STATISTICA
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Every ParametroRicercaStringa argument is optional: its filter is added only when
        /// IsValorizzato accepts it. The geographic and category String codes count as absent when
        /// null or empty, and so do agentiCoinvolti and listaCodiciInterniArticolo.
        /// isRecuperaCostoEMargine brings in the COS table, its key condition and the cost sums.
        /// isMeseFinaleAnniPrecedentiAlMontante adds the B and C totals. Article attributes are
        /// tested on STA columns directly, while barcode, group, type and customer-article codes
        /// are tested through correlated EXISTS subqueries.
        /// </summary>
        internal string GetSQLStringPerStatisticaVenditaSenzaInfoXUMAlternativa(
            ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa codiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa codiceEsteso, ParametroRicercaStringa codiceGruppo,
            ParametroRicercaStringa codiceMarca, int tipoEstrazione, List<Agente> agentiCoinvolti, ParametroRicercaStringa codicePuntoVendita,
            bool isRecuperaCostoEMargine, bool isMeseFinaleAnniPrecedentiAlMontante, List<String> listaCodiciInterniArticolo, String codiceNazione, String codiceRegione, String codiceProvincia, String codiceZona,
            String codiceCategoriaStatistica, String codiceCategoriaAttivita)
        {
            // sql is the one buffer that every step appends to by ref. Each extraction branch
            // assigns it first, so the SELECT head always starts the statement.
            String sql = String.Empty;
            // These are the monthly cost sums for the three yearly blocks A, B and C, which give
            // 36 columns. They are appended only when isRecuperaCostoEMargine is true, which is
            // also the only case in which the COS alias is joined.
            String sqlDatiMesiPrecMontante =
            @" ,SUM(COS.ACOST_01A) AS ACOST_01A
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

            // These are the prior-year quantity and value totals for blocks B and C, read from
            // STA. They do not need the COS join.
            String sqlDatiMesiPrecMontanteSenzaCosto =
            @",SUM(STA.QMOMA_00B) AS QMOMA_00B
                                            ,SUM(STA.QMOMA_00C) AS QMOMA_00C
                                            ,SUM(STA.AVALU_00B) AS AVALU_00B
                                            ,SUM(STA.AVALU_00C) AS AVALU_00C ";

            // These are the cost totals for blocks B and C, and they need the COS join. They are
            // emitted only when both flags are set.
            String sqlRecuperaCostoEMargineTotale =
             @",SUM(COS.ACOST_00B) AS ACOST_00B
                                                  ,SUM(COS.ACOST_00C) AS ACOST_00C ";
            // join is a scratch string for the FROM and WHERE fragments. It is overwritten before
            // each append, so only the value it holds at the moment of each append matters.
            String join = String.Empty;

            #region Select
            // tipoEstrazione is compared with the integer values of TipoEstrazioneVendutoOrdinato.
            // The GROUP BY block near the end tests the same values again, so a new extraction
            // kind needs a branch in both places, with matching column lists.
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
            {
                // The per-address head takes the customer and address keys from STA, the customer
                // names from CLI, the address fields from INC, and the agent code and name from
                // AGE. The agent name is renamed TRASO_SAGEN so it does not clash with CLI.TRASO.
                // The 72 SUM columns are twelve months times two measures (QMOMA, AVALU) times
                // three blocks (A, B, C).
                sql =
                @"SELECT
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
                                    ,AGE.TRASO          AS TRASO_SAGEN
                                    ,SUM(STA.QMOMA_01A) AS QMOMA_01A
                                    ,SUM(STA.QMOMA_02A) AS QMOMA_02A
                                    ,SUM(STA.QMOMA_03A) AS QMOMA_03A
                                    ,SUM(STA.QMOMA_04A) AS QMOMA_04A
                                    ,SUM(STA.QMOMA_05A) AS QMOMA_05A
                                    ,SUM(STA.QMOMA_06A) AS QMOMA_06A
                                    ,SUM(STA.QMOMA_07A) AS QMOMA_07A
                                    ,SUM(STA.QMOMA_08A) AS QMOMA_08A
                                    ,SUM(STA.QMOMA_09A) AS QMOMA_09A
                                    ,SUM(STA.QMOMA_10A) AS QMOMA_10A
                                    ,SUM(STA.QMOMA_11A) AS QMOMA_11A
                                    ,SUM(STA.QMOMA_12A) AS QMOMA_12A
                                    ,SUM(STA.QMOMA_01B) AS QMOMA_01B
                                    ,SUM(STA.QMOMA_02B) AS QMOMA_02B
                                    ,SUM(STA.QMOMA_03B) AS QMOMA_03B
                                    ,SUM(STA.QMOMA_04B) AS QMOMA_04B
                                    ,SUM(STA.QMOMA_05B) AS QMOMA_05B
                                    ,SUM(STA.QMOMA_06B) AS QMOMA_06B
                                    ,SUM(STA.QMOMA_07B) AS QMOMA_07B
                                    ,SUM(STA.QMOMA_08B) AS QMOMA_08B
                                    ,SUM(STA.QMOMA_09B) AS QMOMA_09B
                                    ,SUM(STA.QMOMA_10B) AS QMOMA_10B
                                    ,SUM(STA.QMOMA_11B) AS QMOMA_11B
                                    ,SUM(STA.QMOMA_12B) AS QMOMA_12B
                                    ,SUM(STA.AVALU_01A) AS AVALU_01A
                                    ,SUM(STA.AVALU_02A) AS AVALU_02A
                                    ,SUM(STA.AVALU_03A) AS AVALU_03A
                                    ,SUM(STA.AVALU_04A) AS AVALU_04A
                                    ,SUM(STA.AVALU_05A) AS AVALU_05A
                                    ,SUM(STA.AVALU_06A) AS AVALU_06A
                                    ,SUM(STA.AVALU_07A) AS AVALU_07A
                                    ,SUM(STA.AVALU_08A) AS AVALU_08A
                                    ,SUM(STA.AVALU_09A) AS AVALU_09A
                                    ,SUM(STA.AVALU_10A) AS AVALU_10A
                                    ,SUM(STA.AVALU_11A) AS AVALU_11A
                                    ,SUM(STA.AVALU_12A) AS AVALU_12A
                                    ,SUM(STA.AVALU_01B) AS AVALU_01B
                                    ,SUM(STA.AVALU_02B) AS AVALU_02B
                                    ,SUM(STA.AVALU_03B) AS AVALU_03B
                                    ,SUM(STA.AVALU_04B) AS AVALU_04B
                                    ,SUM(STA.AVALU_05B) AS AVALU_05B
                                    ,SUM(STA.AVALU_06B) AS AVALU_06B
                                    ,SUM(STA.AVALU_07B) AS AVALU_07B
                                    ,SUM(STA.AVALU_08B) AS AVALU_08B
                                    ,SUM(STA.AVALU_09B) AS AVALU_09B
                                    ,SUM(STA.AVALU_10B) AS AVALU_10B
                                    ,SUM(STA.AVALU_11B) AS AVALU_11B
                                    ,SUM(STA.AVALU_12B) AS AVALU_12B
                                    ,SUM(STA.QMOMA_01C) AS QMOMA_01C
                                    ,SUM(STA.QMOMA_02C) AS QMOMA_02C
                                    ,SUM(STA.QMOMA_03C) AS QMOMA_03C
                                    ,SUM(STA.QMOMA_04C) AS QMOMA_04C
                                    ,SUM(STA.QMOMA_05C) AS QMOMA_05C
                                    ,SUM(STA.QMOMA_06C) AS QMOMA_06C
                                    ,SUM(STA.QMOMA_07C) AS QMOMA_07C
                                    ,SUM(STA.QMOMA_08C) AS QMOMA_08C
                                    ,SUM(STA.QMOMA_09C) AS QMOMA_09C
                                    ,SUM(STA.QMOMA_10C) AS QMOMA_10C
                                    ,SUM(STA.QMOMA_11C) AS QMOMA_11C
                                    ,SUM(STA.QMOMA_12C) AS QMOMA_12C
                                    ,SUM(STA.AVALU_01C) AS AVALU_01C
                                    ,SUM(STA.AVALU_02C) AS AVALU_02C
                                    ,SUM(STA.AVALU_03C) AS AVALU_03C
                                    ,SUM(STA.AVALU_04C) AS AVALU_04C
                                    ,SUM(STA.AVALU_05C) AS AVALU_05C
                                    ,SUM(STA.AVALU_06C) AS AVALU_06C
                                    ,SUM(STA.AVALU_07C) AS AVALU_07C
                                    ,SUM(STA.AVALU_08C) AS AVALU_08C
                                    ,SUM(STA.AVALU_09C) AS AVALU_09C
                                    ,SUM(STA.AVALU_10C) AS AVALU_10C
                                    ,SUM(STA.AVALU_11C) AS AVALU_11C
                                    ,SUM(STA.AVALU_12C) AS AVALU_12C ";


                // The optional column blocks are appended in a fixed order: prior-year totals,
                // then monthly costs, then total costs. The reader of the result may rely on these
                // aliases. Total costs are only added when both flags are set.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontanteSenzaCosto);
                }

                // When both flags are set, the 36 monthly cost sums come after the four prior-year
                // totals. Their ordinal positions therefore move by four depending on
                // isMeseFinaleAnniPrecedentiAlMontante, although their aliases stay the same.
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontante);
                }

                // A non-short-circuit & on two bools gives the same result as &&. Total cost
                // columns appear only when costs and prior-year totals are both requested.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    // Worked count for this branch with both flags set: 20 grouping columns plus
                    // 72 base sums, plus 4 prior-year totals, plus 36 monthly costs, plus 2 cost
                    // totals, gives 134 columns. With neither flag set it gives 92.
                    SupportDAL.AccodaSQLStatement(ref sql, sqlRecuperaCostoEMargineTotale);
                }

                // A forced index applies only when a customer filter is present. The INDEXED BY
                // clause makes SQLite fail the query if MYSTVCLIEN_9_UD01 does not exist, instead
                // of falling back to another plan.
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    //da datas 03/09/2012 per motivi prestazionali facciamo forzatura alla primary key
                    //per estrarre dati del cliente
                    join =
                    @"FROM
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD01";
                }
                else
                {
                    // With no customer filter, no index hint is written, and SQLite picks its own
                    // plan for STA.
                    join =
                     @"FROM 
                                         MYSTVCLIEN_9 STA";
                }

                // The FROM fragment is appended only after every optional aggregate block, because
                // the column list must be complete before FROM.
                SupportDAL.AccodaSQLStatement(ref sql, join);

                if (isRecuperaCostoEMargine)
                {
                    // COS is only comma-joined here. It is tied to STA by the six-column key
                    // condition appended after the branch. Because that condition sits in WHERE, a
                    // STA row with no COS row on the same key drops out of every total whenever
                    // costs are requested.
                    join =
                        "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, join);
                }

                // Customers, addresses and agents are inner-joined through the WHERE clause. A
                // statistics row with no matching CLI, INC or AGE row, or with a customer whose
                // BDELE flags are not 'S', is dropped from the totals.
                join =
                @"   ,MYCLIENT CLI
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
                // After this fragment the WHERE clause is open. The fragments written out in this
                // method all begin with AND and depend on that.
                SupportDAL.AccodaSQLStatement(ref sql, join);
            }   //end indirizzo Cliente
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
            {
                // The per-article head reads the article descriptors from the STA rows themselves,
                // and only the photo path and stock category from ANA. No customer or agent table
                // is joined, so each article's figures are summed across all customers, addresses
                // and agents.
                sql =
                @"SELECT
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
                                    ,ANA.CCATE_SSTOC
                                    ,SUM(STA.QMOMA_01A) AS QMOMA_01A
                                    ,SUM(STA.QMOMA_02A) AS QMOMA_02A
                                    ,SUM(STA.QMOMA_03A) AS QMOMA_03A
                                    ,SUM(STA.QMOMA_04A) AS QMOMA_04A
                                    ,SUM(STA.QMOMA_05A) AS QMOMA_05A
                                    ,SUM(STA.QMOMA_06A) AS QMOMA_06A
                                    ,SUM(STA.QMOMA_07A) AS QMOMA_07A
                                    ,SUM(STA.QMOMA_08A) AS QMOMA_08A
                                    ,SUM(STA.QMOMA_09A) AS QMOMA_09A
                                    ,SUM(STA.QMOMA_10A) AS QMOMA_10A
                                    ,SUM(STA.QMOMA_11A) AS QMOMA_11A
                                    ,SUM(STA.QMOMA_12A) AS QMOMA_12A
                                    ,SUM(STA.QMOMA_01B) AS QMOMA_01B
                                    ,SUM(STA.QMOMA_02B) AS QMOMA_02B
                                    ,SUM(STA.QMOMA_03B) AS QMOMA_03B
                                    ,SUM(STA.QMOMA_04B) AS QMOMA_04B
                                    ,SUM(STA.QMOMA_05B) AS QMOMA_05B
                                    ,SUM(STA.QMOMA_06B) AS QMOMA_06B
                                    ,SUM(STA.QMOMA_07B) AS QMOMA_07B
                                    ,SUM(STA.QMOMA_08B) AS QMOMA_08B
                                    ,SUM(STA.QMOMA_09B) AS QMOMA_09B
                                    ,SUM(STA.QMOMA_10B) AS QMOMA_10B
                                    ,SUM(STA.QMOMA_11B) AS QMOMA_11B
                                    ,SUM(STA.QMOMA_12B) AS QMOMA_12B
                                    ,SUM(STA.AVALU_01A) AS AVALU_01A
                                    ,SUM(STA.AVALU_02A) AS AVALU_02A
                                    ,SUM(STA.AVALU_03A) AS AVALU_03A
                                    ,SUM(STA.AVALU_04A) AS AVALU_04A
                                    ,SUM(STA.AVALU_05A) AS AVALU_05A
                                    ,SUM(STA.AVALU_06A) AS AVALU_06A
                                    ,SUM(STA.AVALU_07A) AS AVALU_07A
                                    ,SUM(STA.AVALU_08A) AS AVALU_08A
                                    ,SUM(STA.AVALU_09A) AS AVALU_09A
                                    ,SUM(STA.AVALU_10A) AS AVALU_10A
                                    ,SUM(STA.AVALU_11A) AS AVALU_11A
                                    ,SUM(STA.AVALU_12A) AS AVALU_12A
                                    ,SUM(STA.AVALU_01B) AS AVALU_01B
                                    ,SUM(STA.AVALU_02B) AS AVALU_02B
                                    ,SUM(STA.AVALU_03B) AS AVALU_03B
                                    ,SUM(STA.AVALU_04B) AS AVALU_04B
                                    ,SUM(STA.AVALU_05B) AS AVALU_05B
                                    ,SUM(STA.AVALU_06B) AS AVALU_06B
                                    ,SUM(STA.AVALU_07B) AS AVALU_07B
                                    ,SUM(STA.AVALU_08B) AS AVALU_08B
                                    ,SUM(STA.AVALU_09B) AS AVALU_09B
                                    ,SUM(STA.AVALU_10B) AS AVALU_10B
                                    ,SUM(STA.AVALU_11B) AS AVALU_11B
                                    ,SUM(STA.AVALU_12B) AS AVALU_12B
                                    ,SUM(STA.QMOMA_01C) AS QMOMA_01C
                                    ,SUM(STA.QMOMA_02C) AS QMOMA_02C
                                    ,SUM(STA.QMOMA_03C) AS QMOMA_03C
                                    ,SUM(STA.QMOMA_04C) AS QMOMA_04C
                                    ,SUM(STA.QMOMA_05C) AS QMOMA_05C
                                    ,SUM(STA.QMOMA_06C) AS QMOMA_06C
                                    ,SUM(STA.QMOMA_07C) AS QMOMA_07C
                                    ,SUM(STA.QMOMA_08C) AS QMOMA_08C
                                    ,SUM(STA.QMOMA_09C) AS QMOMA_09C
                                    ,SUM(STA.QMOMA_10C) AS QMOMA_10C
                                    ,SUM(STA.QMOMA_11C) AS QMOMA_11C
                                    ,SUM(STA.QMOMA_12C) AS QMOMA_12C
                                    ,SUM(STA.AVALU_01C) AS AVALU_01C
                                    ,SUM(STA.AVALU_02C) AS AVALU_02C
                                    ,SUM(STA.AVALU_03C) AS AVALU_03C
                                    ,SUM(STA.AVALU_04C) AS AVALU_04C
                                    ,SUM(STA.AVALU_05C) AS AVALU_05C
                                    ,SUM(STA.AVALU_06C) AS AVALU_06C
                                    ,SUM(STA.AVALU_07C) AS AVALU_07C
                                    ,SUM(STA.AVALU_08C) AS AVALU_08C
                                    ,SUM(STA.AVALU_09C) AS AVALU_09C
                                    ,SUM(STA.AVALU_10C) AS AVALU_10C
                                    ,SUM(STA.AVALU_11C) AS AVALU_11C
                                    ,SUM(STA.AVALU_12C) AS AVALU_12C ";

                // The optional aggregate blocks follow the same order as in the per-address
                // branch, so their aliases appear in the same sequence whatever the grouping.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontanteSenzaCosto);
                }

                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontante);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlRecuperaCostoEMargineTotale);
                }

                // The article master is a LEFT OUTER JOIN, so statistics rows for articles with no
                // live MYARTMAG row are kept. For those rows TPATH_DFOTO and CCATE_SSTOC come back
                // null. The optional ", COS" table is appended after this ON clause and joined
                // with a comma.
                join =
                @"FROM
                                     MYSTVCLIEN_9 STA LEFT OUTER JOIN
                                     MYARTMAG ANA ON (ANA.CSOCI = STA.CSOCI AND ANA.OARTI = STA.OARTI AND ANA.BDELE = 'S')";

                // The BDELE = 'S' test sits inside ON rather than in WHERE. A failed match
                // therefore only nulls the ANA columns and keeps the STA row; in WHERE it would
                // remove the row from the totals.
                SupportDAL.AccodaSQLStatement(ref sql, join);

                if (isRecuperaCostoEMargine)
                {
                    join =
                        "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, join);
                }

                // Unlike the customer branches, no CLI, INC or AGE condition applies here.
                // Statistics rows count toward article totals even when their customer's BDELE
                // flags are not 'S'.
                join =
                @"WHERE
                                    STA.CSOCI = @csoci ";
                SupportDAL.AccodaSQLStatement(ref sql, join);

            }// estrazione x articolo
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali)
            {
                // The grand total has no grouping columns. SQLite therefore returns exactly one
                // row, with null sums when no row matches.
                sql =
                @"SELECT
                                     SUM(STA.QMOMA_01A) AS QMOMA_01A
                                    ,SUM(STA.QMOMA_02A) AS QMOMA_02A
                                    ,SUM(STA.QMOMA_03A) AS QMOMA_03A
                                    ,SUM(STA.QMOMA_04A) AS QMOMA_04A
                                    ,SUM(STA.QMOMA_05A) AS QMOMA_05A
                                    ,SUM(STA.QMOMA_06A) AS QMOMA_06A
                                    ,SUM(STA.QMOMA_07A) AS QMOMA_07A
                                    ,SUM(STA.QMOMA_08A) AS QMOMA_08A
                                    ,SUM(STA.QMOMA_09A) AS QMOMA_09A
                                    ,SUM(STA.QMOMA_10A) AS QMOMA_10A
                                    ,SUM(STA.QMOMA_11A) AS QMOMA_11A
                                    ,SUM(STA.QMOMA_12A) AS QMOMA_12A
                                    ,SUM(STA.QMOMA_01B) AS QMOMA_01B
                                    ,SUM(STA.QMOMA_02B) AS QMOMA_02B
                                    ,SUM(STA.QMOMA_03B) AS QMOMA_03B
                                    ,SUM(STA.QMOMA_04B) AS QMOMA_04B
                                    ,SUM(STA.QMOMA_05B) AS QMOMA_05B
                                    ,SUM(STA.QMOMA_06B) AS QMOMA_06B
                                    ,SUM(STA.QMOMA_07B) AS QMOMA_07B
                                    ,SUM(STA.QMOMA_08B) AS QMOMA_08B
                                    ,SUM(STA.QMOMA_09B) AS QMOMA_09B
                                    ,SUM(STA.QMOMA_10B) AS QMOMA_10B
                                    ,SUM(STA.QMOMA_11B) AS QMOMA_11B
                                    ,SUM(STA.QMOMA_12B) AS QMOMA_12B
                                    ,SUM(STA.AVALU_01A) AS AVALU_01A
                                    ,SUM(STA.AVALU_02A) AS AVALU_02A
                                    ,SUM(STA.AVALU_03A) AS AVALU_03A
                                    ,SUM(STA.AVALU_04A) AS AVALU_04A
                                    ,SUM(STA.AVALU_05A) AS AVALU_05A
                                    ,SUM(STA.AVALU_06A) AS AVALU_06A
                                    ,SUM(STA.AVALU_07A) AS AVALU_07A
                                    ,SUM(STA.AVALU_08A) AS AVALU_08A
                                    ,SUM(STA.AVALU_09A) AS AVALU_09A
                                    ,SUM(STA.AVALU_10A) AS AVALU_10A
                                    ,SUM(STA.AVALU_11A) AS AVALU_11A
                                    ,SUM(STA.AVALU_12A) AS AVALU_12A
                                    ,SUM(STA.AVALU_01B) AS AVALU_01B
                                    ,SUM(STA.AVALU_02B) AS AVALU_02B
                                    ,SUM(STA.AVALU_03B) AS AVALU_03B
                                    ,SUM(STA.AVALU_04B) AS AVALU_04B
                                    ,SUM(STA.AVALU_05B) AS AVALU_05B
                                    ,SUM(STA.AVALU_06B) AS AVALU_06B
                                    ,SUM(STA.AVALU_07B) AS AVALU_07B
                                    ,SUM(STA.AVALU_08B) AS AVALU_08B
                                    ,SUM(STA.AVALU_09B) AS AVALU_09B
                                    ,SUM(STA.AVALU_10B) AS AVALU_10B
                                    ,SUM(STA.AVALU_11B) AS AVALU_11B
                                    ,SUM(STA.AVALU_12B) AS AVALU_12B
                                    ,SUM(STA.QMOMA_01C) AS QMOMA_01C
                                    ,SUM(STA.QMOMA_02C) AS QMOMA_02C
                                    ,SUM(STA.QMOMA_03C) AS QMOMA_03C
                                    ,SUM(STA.QMOMA_04C) AS QMOMA_04C
                                    ,SUM(STA.QMOMA_05C) AS QMOMA_05C
                                    ,SUM(STA.QMOMA_06C) AS QMOMA_06C
                                    ,SUM(STA.QMOMA_07C) AS QMOMA_07C
                                    ,SUM(STA.QMOMA_08C) AS QMOMA_08C
                                    ,SUM(STA.QMOMA_09C) AS QMOMA_09C
                                    ,SUM(STA.QMOMA_10C) AS QMOMA_10C
                                    ,SUM(STA.QMOMA_11C) AS QMOMA_11C
                                    ,SUM(STA.QMOMA_12C) AS QMOMA_12C
                                    ,SUM(STA.AVALU_01C) AS AVALU_01C
                                    ,SUM(STA.AVALU_02C) AS AVALU_02C
                                    ,SUM(STA.AVALU_03C) AS AVALU_03C
                                    ,SUM(STA.AVALU_04C) AS AVALU_04C
                                    ,SUM(STA.AVALU_05C) AS AVALU_05C
                                    ,SUM(STA.AVALU_06C) AS AVALU_06C
                                    ,SUM(STA.AVALU_07C) AS AVALU_07C
                                    ,SUM(STA.AVALU_08C) AS AVALU_08C
                                    ,SUM(STA.AVALU_09C) AS AVALU_09C
                                    ,SUM(STA.AVALU_10C) AS AVALU_10C
                                    ,SUM(STA.AVALU_11C) AS AVALU_11C
                                    ,SUM(STA.AVALU_12C) AS AVALU_12C ";
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontanteSenzaCosto);
                }

                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontante);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlRecuperaCostoEMargineTotale);
                }

                // The grand total reads STA alone. It uses no index hint even when a customer
                // filter follows, and joins no master table, so it sums every STA row for @csoci
                // that passes the filters.
                join =
                @"FROM
                                     MYSTVCLIEN_9 STA";
                SupportDAL.AccodaSQLStatement(ref sql, join);

                if (isRecuperaCostoEMargine)
                {
                    join =
                        "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, join);
                }

                join =
                @"WHERE
                                    STA.CSOCI = @csoci ";
                // WHERE opens on STA.CSOCI alone. Every later condition narrows this single
                // aggregate row.
                SupportDAL.AccodaSQLStatement(ref sql, join);
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
            {
                // The head carries the same customer and agent columns as the per-address shape,
                // but without STA.CINDI_DCLIE and the INC fields, so all addresses of a customer
                // fold together. For example, a customer with two addresses served by one agent
                // gives two rows under PerCliente and one row here.
                sql =
                @"SELECT
                                     STA.CANAG_SCLIE
                                    ,CLI.NCOCG
                                    ,CLI.TRASO
                                    ,CLI.BPEFI_OPEGI
                                    ,CLI.RNOME
                                    ,CLI.RCOGN
                                    ,STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO          AS TRASO_SAGEN
                                    ,SUM(STA.QMOMA_01A) AS QMOMA_01A
                                    ,SUM(STA.QMOMA_02A) AS QMOMA_02A
                                    ,SUM(STA.QMOMA_03A) AS QMOMA_03A
                                    ,SUM(STA.QMOMA_04A) AS QMOMA_04A
                                    ,SUM(STA.QMOMA_05A) AS QMOMA_05A
                                    ,SUM(STA.QMOMA_06A) AS QMOMA_06A
                                    ,SUM(STA.QMOMA_07A) AS QMOMA_07A
                                    ,SUM(STA.QMOMA_08A) AS QMOMA_08A
                                    ,SUM(STA.QMOMA_09A) AS QMOMA_09A
                                    ,SUM(STA.QMOMA_10A) AS QMOMA_10A
                                    ,SUM(STA.QMOMA_11A) AS QMOMA_11A
                                    ,SUM(STA.QMOMA_12A) AS QMOMA_12A
                                    ,SUM(STA.QMOMA_01B) AS QMOMA_01B
                                    ,SUM(STA.QMOMA_02B) AS QMOMA_02B
                                    ,SUM(STA.QMOMA_03B) AS QMOMA_03B
                                    ,SUM(STA.QMOMA_04B) AS QMOMA_04B
                                    ,SUM(STA.QMOMA_05B) AS QMOMA_05B
                                    ,SUM(STA.QMOMA_06B) AS QMOMA_06B
                                    ,SUM(STA.QMOMA_07B) AS QMOMA_07B
                                    ,SUM(STA.QMOMA_08B) AS QMOMA_08B
                                    ,SUM(STA.QMOMA_09B) AS QMOMA_09B
                                    ,SUM(STA.QMOMA_10B) AS QMOMA_10B
                                    ,SUM(STA.QMOMA_11B) AS QMOMA_11B
                                    ,SUM(STA.QMOMA_12B) AS QMOMA_12B
                                    ,SUM(STA.AVALU_01A) AS AVALU_01A
                                    ,SUM(STA.AVALU_02A) AS AVALU_02A
                                    ,SUM(STA.AVALU_03A) AS AVALU_03A
                                    ,SUM(STA.AVALU_04A) AS AVALU_04A
                                    ,SUM(STA.AVALU_05A) AS AVALU_05A
                                    ,SUM(STA.AVALU_06A) AS AVALU_06A
                                    ,SUM(STA.AVALU_07A) AS AVALU_07A
                                    ,SUM(STA.AVALU_08A) AS AVALU_08A
                                    ,SUM(STA.AVALU_09A) AS AVALU_09A
                                    ,SUM(STA.AVALU_10A) AS AVALU_10A
                                    ,SUM(STA.AVALU_11A) AS AVALU_11A
                                    ,SUM(STA.AVALU_12A) AS AVALU_12A
                                    ,SUM(STA.AVALU_01B) AS AVALU_01B
                                    ,SUM(STA.AVALU_02B) AS AVALU_02B
                                    ,SUM(STA.AVALU_03B) AS AVALU_03B
                                    ,SUM(STA.AVALU_04B) AS AVALU_04B
                                    ,SUM(STA.AVALU_05B) AS AVALU_05B
                                    ,SUM(STA.AVALU_06B) AS AVALU_06B
                                    ,SUM(STA.AVALU_07B) AS AVALU_07B
                                    ,SUM(STA.AVALU_08B) AS AVALU_08B
                                    ,SUM(STA.AVALU_09B) AS AVALU_09B
                                    ,SUM(STA.AVALU_10B) AS AVALU_10B
                                    ,SUM(STA.AVALU_11B) AS AVALU_11B
                                    ,SUM(STA.AVALU_12B) AS AVALU_12B
                                    ,SUM(STA.QMOMA_01C) AS QMOMA_01C
                                    ,SUM(STA.QMOMA_02C) AS QMOMA_02C
                                    ,SUM(STA.QMOMA_03C) AS QMOMA_03C
                                    ,SUM(STA.QMOMA_04C) AS QMOMA_04C
                                    ,SUM(STA.QMOMA_05C) AS QMOMA_05C
                                    ,SUM(STA.QMOMA_06C) AS QMOMA_06C
                                    ,SUM(STA.QMOMA_07C) AS QMOMA_07C
                                    ,SUM(STA.QMOMA_08C) AS QMOMA_08C
                                    ,SUM(STA.QMOMA_09C) AS QMOMA_09C
                                    ,SUM(STA.QMOMA_10C) AS QMOMA_10C
                                    ,SUM(STA.QMOMA_11C) AS QMOMA_11C
                                    ,SUM(STA.QMOMA_12C) AS QMOMA_12C
                                    ,SUM(STA.AVALU_01C) AS AVALU_01C
                                    ,SUM(STA.AVALU_02C) AS AVALU_02C
                                    ,SUM(STA.AVALU_03C) AS AVALU_03C
                                    ,SUM(STA.AVALU_04C) AS AVALU_04C
                                    ,SUM(STA.AVALU_05C) AS AVALU_05C
                                    ,SUM(STA.AVALU_06C) AS AVALU_06C
                                    ,SUM(STA.AVALU_07C) AS AVALU_07C
                                    ,SUM(STA.AVALU_08C) AS AVALU_08C
                                    ,SUM(STA.AVALU_09C) AS AVALU_09C
                                    ,SUM(STA.AVALU_10C) AS AVALU_10C
                                    ,SUM(STA.AVALU_11C) AS AVALU_11C
                                    ,SUM(STA.AVALU_12C) AS AVALU_12C ";
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontanteSenzaCosto);
                }

                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontante);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlRecuperaCostoEMargineTotale);
                }

                // CLI and AGE are already in the FROM list, and COS, when requested, is appended
                // after them. No INDEXED BY hint is written in this shape, even with a customer
                // filter.
                join =
                @"FROM
                                     MYSTVCLIEN_9 STA
                                    ,MYCLIENT CLI
                                    ,MYAGENTI AGE";

                SupportDAL.AccodaSQLStatement(ref sql, join);

                if (isRecuperaCostoEMargine)
                {
                    join =
                        "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, join);
                }

                // The customer grouping inner-joins customers and agents. Rows without a matching
                // customer, or whose customer flags are not 'S', are excluded.
                join =
                @"WHERE
                                    STA.CSOCI = @csoci
                                AND CLI.CSOCI = STA.CSOCI
                                AND CLI.CANAG_SCLIE = STA.CANAG_SCLIE
                                AND CLI.BDELE_SCLIE = 'S'
                                AND CLI.BDELE_SANAG = 'S'
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";

                // Unlike the per-address shape, no INC condition applies here. A statistics row
                // whose address has no MYINDCLI row is still counted.
                SupportDAL.AccodaSQLStatement(ref sql, join);
            }        //strumento Cliente
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
            {
                // The agent name fields are aliased BPEFI_OPEGI_A, RNOME_SAGEN and RCOGN_SAGEN, so
                // their names differ from the customer columns used by the other shapes. This
                // shape returns one row per agent, summed over all customers and articles.
                sql =
                @"SELECT
                                     STA.CANAG_SAGEN
                                    ,AGE.CAGEN
                                    ,AGE.TRASO          AS TRASO_SAGEN
                                    ,AGE.BPEFI_OPEGI    AS BPEFI_OPEGI_A
                                    ,AGE.RNOME          AS RNOME_SAGEN
                                    ,AGE.RCOGN          AS RCOGN_SAGEN
                                    ,SUM(STA.QMOMA_01A) AS QMOMA_01A
                                    ,SUM(STA.QMOMA_02A) AS QMOMA_02A
                                    ,SUM(STA.QMOMA_03A) AS QMOMA_03A
                                    ,SUM(STA.QMOMA_04A) AS QMOMA_04A
                                    ,SUM(STA.QMOMA_05A) AS QMOMA_05A
                                    ,SUM(STA.QMOMA_06A) AS QMOMA_06A
                                    ,SUM(STA.QMOMA_07A) AS QMOMA_07A
                                    ,SUM(STA.QMOMA_08A) AS QMOMA_08A
                                    ,SUM(STA.QMOMA_09A) AS QMOMA_09A
                                    ,SUM(STA.QMOMA_10A) AS QMOMA_10A
                                    ,SUM(STA.QMOMA_11A) AS QMOMA_11A
                                    ,SUM(STA.QMOMA_12A) AS QMOMA_12A
                                    ,SUM(STA.QMOMA_01B) AS QMOMA_01B
                                    ,SUM(STA.QMOMA_02B) AS QMOMA_02B
                                    ,SUM(STA.QMOMA_03B) AS QMOMA_03B
                                    ,SUM(STA.QMOMA_04B) AS QMOMA_04B
                                    ,SUM(STA.QMOMA_05B) AS QMOMA_05B
                                    ,SUM(STA.QMOMA_06B) AS QMOMA_06B
                                    ,SUM(STA.QMOMA_07B) AS QMOMA_07B
                                    ,SUM(STA.QMOMA_08B) AS QMOMA_08B
                                    ,SUM(STA.QMOMA_09B) AS QMOMA_09B
                                    ,SUM(STA.QMOMA_10B) AS QMOMA_10B
                                    ,SUM(STA.QMOMA_11B) AS QMOMA_11B
                                    ,SUM(STA.QMOMA_12B) AS QMOMA_12B
                                    ,SUM(STA.AVALU_01A) AS AVALU_01A
                                    ,SUM(STA.AVALU_02A) AS AVALU_02A
                                    ,SUM(STA.AVALU_03A) AS AVALU_03A
                                    ,SUM(STA.AVALU_04A) AS AVALU_04A
                                    ,SUM(STA.AVALU_05A) AS AVALU_05A
                                    ,SUM(STA.AVALU_06A) AS AVALU_06A
                                    ,SUM(STA.AVALU_07A) AS AVALU_07A
                                    ,SUM(STA.AVALU_08A) AS AVALU_08A
                                    ,SUM(STA.AVALU_09A) AS AVALU_09A
                                    ,SUM(STA.AVALU_10A) AS AVALU_10A
                                    ,SUM(STA.AVALU_11A) AS AVALU_11A
                                    ,SUM(STA.AVALU_12A) AS AVALU_12A
                                    ,SUM(STA.AVALU_01B) AS AVALU_01B
                                    ,SUM(STA.AVALU_02B) AS AVALU_02B
                                    ,SUM(STA.AVALU_03B) AS AVALU_03B
                                    ,SUM(STA.AVALU_04B) AS AVALU_04B
                                    ,SUM(STA.AVALU_05B) AS AVALU_05B
                                    ,SUM(STA.AVALU_06B) AS AVALU_06B
                                    ,SUM(STA.AVALU_07B) AS AVALU_07B
                                    ,SUM(STA.AVALU_08B) AS AVALU_08B
                                    ,SUM(STA.AVALU_09B) AS AVALU_09B
                                    ,SUM(STA.AVALU_10B) AS AVALU_10B
                                    ,SUM(STA.AVALU_11B) AS AVALU_11B
                                    ,SUM(STA.AVALU_12B) AS AVALU_12B
                                    ,SUM(STA.QMOMA_01C) AS QMOMA_01C
                                    ,SUM(STA.QMOMA_02C) AS QMOMA_02C
                                    ,SUM(STA.QMOMA_03C) AS QMOMA_03C
                                    ,SUM(STA.QMOMA_04C) AS QMOMA_04C
                                    ,SUM(STA.QMOMA_05C) AS QMOMA_05C
                                    ,SUM(STA.QMOMA_06C) AS QMOMA_06C
                                    ,SUM(STA.QMOMA_07C) AS QMOMA_07C
                                    ,SUM(STA.QMOMA_08C) AS QMOMA_08C
                                    ,SUM(STA.QMOMA_09C) AS QMOMA_09C
                                    ,SUM(STA.QMOMA_10C) AS QMOMA_10C
                                    ,SUM(STA.QMOMA_11C) AS QMOMA_11C
                                    ,SUM(STA.QMOMA_12C) AS QMOMA_12C
                                    ,SUM(STA.AVALU_01C) AS AVALU_01C
                                    ,SUM(STA.AVALU_02C) AS AVALU_02C
                                    ,SUM(STA.AVALU_03C) AS AVALU_03C
                                    ,SUM(STA.AVALU_04C) AS AVALU_04C
                                    ,SUM(STA.AVALU_05C) AS AVALU_05C
                                    ,SUM(STA.AVALU_06C) AS AVALU_06C
                                    ,SUM(STA.AVALU_07C) AS AVALU_07C
                                    ,SUM(STA.AVALU_08C) AS AVALU_08C
                                    ,SUM(STA.AVALU_09C) AS AVALU_09C
                                    ,SUM(STA.AVALU_10C) AS AVALU_10C
                                    ,SUM(STA.AVALU_11C) AS AVALU_11C
                                    ,SUM(STA.AVALU_12C) AS AVALU_12C";

                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontanteSenzaCosto);
                }

                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlDatiMesiPrecMontante);
                }

                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref sql, sqlRecuperaCostoEMargineTotale);
                }

                //da datas 03/09/2012 per motivi prestazionali facciamo forzatura alla primary key
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    //da datas 03/09/2012 per motivi prestazionali facciamo forzatura alla primary key
                    //per estrarre dati del cliente
                    join =
                    @"FROM
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD01";
                }
                else if (listaCodiciInterniArticolo != null && listaCodiciInterniArticolo.Any())
                {
                    // An article-code list selects index MYSTVCLIEN_9_UD02, but only when no
                    // customer filter is set; when both are given, the customer hint wins. As with
                    // UD01, SQLite rejects the query if the named index does not exist.
                    join =
                    @"FROM 
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD02";
                }
                else
                {
                    // Only the per-agent shape lets the article list choose an index. The other
                    // shapes ignore it when building FROM.
                    join =
                     @"FROM 
                                         MYSTVCLIEN_9 STA";
                }


                SupportDAL.AccodaSQLStatement(ref sql, join);

                if (isRecuperaCostoEMargine)
                {
                    join =
                        "   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref sql, join);
                }

                // The agent grouping inner-joins only the agents table. Rows whose agent is
                // missing from MYAGENTI are dropped.
                join =
                @"  ,MYAGENTI AGE
                                WHERE
                                    STA.CSOCI = @csoci
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";
                // After this fragment WHERE is open on STA.CSOCI and the agent key, ready for the
                // AND filters that follow.
                SupportDAL.AccodaSQLStatement(ref sql, join);
            }  //end Agente

            #endregion

            //Controlli condizione Join
            String filtro = String.Empty;
            // This condition ties every cost row to its statistics row on the whole six-column
            // key. COS sits in the comma-joined FROM list, so without this clause each STA row
            // would pair with every COS row and multiply the sums. It is appended before any other
            // AND filter because every branch has already opened WHERE with STA.CSOCI.
            if (isRecuperaCostoEMargine)
            {
                filtro =
                @"AND COS.CSOCI = STA.CSOCI
                                     AND COS.OARTI = STA.OARTI
                                     AND COS.CANAG_SCLIE = STA.CANAG_SCLIE
                                     AND COS.CINDI_DCLIE = STA.CINDI_DCLIE
                                     AND COS.CPVEN = STA.CPVEN
                                     AND COS.CANAG_SAGEN = STA.CANAG_SAGEN";

                // This is appended whenever the flag is set, in every branch, because every branch
                // adds COS under the same flag. The flag guarding the COS table and the flag
                // guarding this condition must stay the same, or COS is either unknown to the
                // query or left unpaired.
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                // The customer filter is applied to STA.CANAG_SCLIE with the caller's search type;
                // SupportDAL.GetSQLStatement builds the condition text for the STA alias. The same
                // IsValorizzato test chose the UD01 index hint in the per-address and per-agent
                // shapes, so whenever that hint is present this filter follows it.
                DALParametro dalParam = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceIndirizzoCliente))
            {
                // The address filter on STA.CINDI_DCLIE is independent of the customer filter and
                // still applies when no customer is given.
                DALParametro dalParam = new DALParametro("CINDI_DCLIE", codiceIndirizzoCliente.valore, codiceIndirizzoCliente.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The geographic filter is added when at least one of nation, region, province or zone
            // is non-empty. It is built against the STA alias.
            if (!String.IsNullOrEmpty(codiceNazione) || !String.IsNullOrEmpty(codiceRegione) || !String.IsNullOrEmpty(codiceProvincia) || !String.IsNullOrEmpty(codiceZona))
            {
                // The four codes are passed through as given, including null or empty ones, so the
                // helper decides which of them become conditions.
                filtro = SQLUtility.GetFiltroClientiGeografico(codiceNazione, codiceRegione, codiceProvincia, codiceZona, "STA");
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The category filter is added when either the statistical or the activity category is
            // non-empty.
            if (!String.IsNullOrEmpty(codiceCategoriaStatistica) || !String.IsNullOrEmpty(codiceCategoriaAttivita))
            {
                // Both category codes are passed as given, with the STA alias, in the same way as
                // the geographic filter.
                filtro = SQLUtility.GetFiltroClientiPerCategoriaAttivita(codiceCategoriaStatistica, codiceCategoriaAttivita, "STA");
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }


            if (ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                // The internal article code is tested on STA.OARTI. This is separate from
                // listaCodiciInterniArticolo, and when both are given both conditions must hold.
                DALParametro dalParam = new DALParametro("OARTI", codiceInterno.valore, codiceInterno.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codice))
            {
                // The article code is tested on STA.CARTI, the code stored on each statistics row.
                DALParametro dalParam = new DALParametro("CARTI", codice.valore, codice.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The customer article filter only runs when a customer is also given. A customer
            // article code or description on its own is ignored. The EXISTS subquery is closed
            // here, after the customer condition on AXC, so the closing parenthesis depends on
            // this being the last condition appended.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente) || ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                {
                    // t holds each generated condition until it is merged into the subquery text
                    // held in filtro.
                    String t = String.Empty;
                    // The EXISTS head ties MYARXINC to the current STA row on CSOCI and OARTI. Its
                    // WHERE is left open so the code, description and customer conditions can be
                    // appended inside it.
                    filtro =
                    @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXINC AXC
                                                    WHERE
                                                        AXC.CSOCI = STA.CSOCI
                                                    AND AXC.OARTI = STA.OARTI";

                    if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente))
                    {
                        // The customer article code is matched on AXC.CARTI_SESTE, on the
                        // customer-article row rather than on STA.
                        DALParametro dalParam = new DALParametro("CARTI_SESTE", codiceArticoloCliente.valore, codiceArticoloCliente.TipoRicerca, "AXC");
                        t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                        SupportDAL.AccodaSQLStatement(ref filtro, t);
                    }

                    if (ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                    {
                        // When both code and description are given, both conditions must hold on
                        // the same AXC row for the EXISTS to succeed.
                        DALParametro dalParam = new DALParametro("TARTI_SESTE", descrizioneArticoloCliente.valore, descrizioneArticoloCliente.TipoRicerca, "AXC");
                        t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                        SupportDAL.AccodaSQLStatement(ref filtro, t);
                    }

                    // The customer condition on AXC reuses the value and search type of the STA
                    // customer filter. The customer-article row that matches therefore belongs to
                    // the customer being reported.
                    DALParametro dalParam1 = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "AXC");
                    t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam1, false);
                    // String.Format puts the customer condition on its own line and then closes
                    // the subquery with ')' and a trailing space.
                    filtro = String.Format(
                    @"{0}
{1}) ", filtro, t);

                    SupportDAL.AccodaSQLStatement(ref sql, filtro);
                }
            }

            // The barcode filter uses EXISTS, so an article with several matching barcodes does
            // not duplicate the statistics rows.
            if (ParametroRicercaStringa.IsValorizzato(barcode))
            {
                String t = String.Empty;
                // The subquery ties MYBARCOD to the STA row on CSOCI and OARTI, so only barcodes
                // of that article can satisfy the barcode condition.
                filtro =
                @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYBARCOD BAR
                                                    WHERE
                                                        BAR.CSOCI = STA.CSOCI
                                                    AND BAR.OARTI = STA.OARTI";

                // The CBARX condition is built on the BAR alias so it applies inside the subquery,
                // and the subquery is then closed in the same way as the customer-article one.
                DALParametro dalParam = new DALParametro("CBARX", barcode.valore, barcode.TipoRicerca, "BAR");
                t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                filtro = String.Format(
                @"{0}
{1}) ", filtro, t);

                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(descrizione))
            {
                // The description filter is tested on STA.TARTI, the description stored on the
                // statistics row, not on the article master.
                DALParametro dalParam = new DALParametro("TARTI", descrizione.valore, descrizione.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceStatoArticolo))
            {
                // The article status filter is tested on STA.CSTAT_DARTI.
                DALParametro dalParam = new DALParametro("CSTAT_DARTI", codiceStatoArticolo.valore, codiceStatoArticolo.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestione))
            {
                // The management category filter is tested on STA.CCATE_SGESA, a column that no
                // SELECT head returns.
                DALParametro dalParam = new DALParametro("CCATE_SGESA", codiceCategoriaGestione.valore, codiceCategoriaGestione.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitore))
            {
                // codiceArticoloFornitore is tested on STA.CARTI_SESTE, a column of the statistics
                // row. This filter needs no customer and runs whether or not the customer-article
                // subquery is added.
                DALParametro dalParam = new DALParametro("CARTI_SESTE", codiceArticoloFornitore.valore, codiceArticoloFornitore.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceTipoArticolo))
            {
                // The article type is tested on STA.CTIPO_DARTI with no subquery; the next EXISTS
                // also uses that column, as its correlation key into MYTPARTI.
                DALParametro dalParam = new DALParametro("CTIPO_DARTI", codiceTipoArticolo.valore, codiceTipoArticolo.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceEsteso))
            {
                // The extended code filter is tested on STA.CARTI_SLUNG.
                DALParametro dalParam = new DALParametro("CARTI_SLUNG", codiceEsteso.valore, codiceEsteso.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // A search of type Null is skipped here even when a value is set. The same rule
            // applies to the group and article type filters below.
            if (ParametroRicercaStringa.IsValorizzato(codiceMarca) && codiceMarca.TipoRicerca != TipoRicercaStringa.Null)
            {
                // The brand is tested on STA.CPREC_DARTI, a column the per-article shape also
                // returns and groups by.
                DALParametro dalParam = new DALParametro("CPREC_DARTI", codiceMarca.valore, codiceMarca.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            if (ParametroRicercaStringa.IsValorizzato(codicePuntoVendita))
            {
                // The point-of-sale filter is tested on STA.CPVEN. CPVEN is also one of the six
                // key columns that pair COS rows with STA, so cost rows follow the same point of
                // sale.
                DALParametro dalParam = new DALParametro("CPVEN", codicePuntoVendita.valore, codicePuntoVendita.TipoRicerca, "STA");
                filtro = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The group filter uses an EXISTS subquery on MYARXGRU, so an article in several
            // groups is still counted only once.
            if (ParametroRicercaStringa.IsValorizzato(codiceGruppo) && codiceGruppo.TipoRicerca != TipoRicercaStringa.Null)
            {
                // The group condition is built on the GRU alias so that it is evaluated inside the
                // subquery.
                DALParametro dalParam = new DALParametro("CGRUP_DARTI", codiceGruppo.valore, codiceGruppo.TipoRicerca, "GRU");
                String t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                // Only MYARXGRU rows with BDELE = 'S' can satisfy the subquery, so an article
                // whose group links all carry another flag never matches.
                filtro =
                @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GRU
                                                    WHERE
                                                        GRU.CSOCI = STA.CSOCI
                                                    AND GRU.OARTI = STA.OARTI
                                                    AND GRU.BDELE = 'S'";
                filtro = String.Format(
                 @"{0}
{1})", filtro, t);

                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The type filter matches through MYTPARTI on STA.CTIPO_DARTI, and the condition is
            // evaluated on the TPA alias.
            if (ParametroRicercaStringa.IsValorizzato(codiceTipoTipologiaArticolo) && codiceTipoTipologiaArticolo.TipoRicerca != TipoRicercaStringa.Null)
            {
                // The condition on CTIPO_DTPAR is built for the TPA alias, so it is tested on
                // MYTPARTI rather than on the STA column of the same name.
                DALParametro dalParam = new DALParametro("CTIPO_DTPAR", codiceTipoTipologiaArticolo.valore, codiceTipoTipologiaArticolo.TipoRicerca, "TPA");
                String t = SupportDAL.GetSQLStatement(this.Ambiente, dalParam, false);
                // The subquery correlates on CSOCI and CTIPO_DARTI and requires TPA.BDELE = 'S'. A
                // STA row passes when any live MYTPARTI row for its article type meets the
                // condition.
                filtro =
                @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYTPARTI TPA
                                                    WHERE
                                                        TPA.CSOCI = STA.CSOCI
                                                    AND TPA.CTIPO_DARTI = STA.CTIPO_DARTI
                                                    AND TPA.BDELE = 'S'";
                filtro = String.Format(
                 @"{0}
{1})", filtro, t);

                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The agent codes are written into the SQL as literals rather than parameters.
            // Doubling each single quote keeps a code that contains an apostrophe inside its
            // literal. A null CodiceInterno becomes an empty literal, which matches no agent. With
            // two agents, the result is AND STA.CANAG_SAGEN IN ( 'A1', 'A2').
            if (agentiCoinvolti != null && agentiCoinvolti.Any())
            {
                // Filtro su key = STA.CANAG
                filtro =
                    @"AND STA.CANAG_SAGEN IN (";

                // p is true only for the first agent, which gets no leading comma; every later
                // agent is prefixed with ', '.
                Boolean p = true;
                foreach (Agente a in agentiCoinvolti)
                {
                    String codiceAgente = (a.CodiceInterno ?? String.Empty).Replace("'", "''");
                    if (p)
                    {
                        SupportDAL.AccodaSQLStatement(ref filtro, " '" + codiceAgente + "'");
                        p = false;
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref filtro, ", '" + codiceAgente + "'");
                    }
                }

                // The closing parenthesis is added after the loop. The list is known to be
                // non-empty here, so the IN list always holds at least one literal.
                SupportDAL.AccodaSQLStatement(ref filtro, ")");
                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            // The article codes are inlined as quoted literals, with single quotes doubled. An
            // empty or null list adds no filter at all, so it never produces an empty IN (). For
            // three codes, the result is IN ( 'X','Y','Z' ). Duplicate codes are kept as given and
            // have no effect on the match.
            if (listaCodiciInterniArticolo != null && listaCodiciInterniArticolo.Any())
            {
                // Filtro su key = STA.OARTI
                String t = String.Empty;
                // This opens the IN list on STA.OARTI, the same column the codiceInterno filter
                // tests. When both are given, both conditions apply together.
                filtro =
                    @"AND STA.OARTI IN ( ";
                // idx counts the codes written so far, and only the first code, at index 0, gets
                // no leading comma. For the list X, Y the loop appends 'X' and then ,'Y'.
                int idx = 0;
                foreach (String k in listaCodiciInterniArticolo)
                {
                    // A null entry becomes the empty literal '' and is neither skipped nor
                    // rejected.
                    t = "'" + (k ?? String.Empty).Replace("'", "''") + "'";
                    if (idx > 0)
                    {
                        t = "," + t;
                    }
                    idx++;
                    SupportDAL.AccodaSQLStatement(ref filtro, t);
                }

                // The closing parenthesis goes on a new line, followed by a space, before the
                // whole IN clause is appended to sql.
                filtro = String.Format(
                @"{0}
) ", filtro);

                SupportDAL.AccodaSQLStatement(ref sql, filtro);
            }

            //Altri filtri e agreggati finali
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)  //indirizzo cliente
            {
                // This lists the same 20 non-aggregated columns as the per-address SELECT. The
                // result has one row per customer, address and agent combination found in STA.
                filtro =
                @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)  //articolo
            {
                // The grouping uses the descriptors stored on each STA row. Two STA rows for one
                // article with different TARTI values therefore come out as two separate rows.
                filtro =
                @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali)  //totale
            {
                // The grand total appends an empty string, so the query ends after the filters.
                filtro = String.Empty;
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)  //strumento cliente
            {
                // The grouping keeps the customer and agent keys but not the address, which is
                // what merges all addresses of a customer into one row per agent.
                filtro =
                @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)  //agente
            {
                // This groups by the agent key plus the five AGE columns in its SELECT, giving one
                // row per agent.
                filtro =
                @"GROUP BY
                                         STA.CANAG_SAGEN
                                        ,AGE.CAGEN
                                        ,AGE.TRASO
                                        ,AGE.BPEFI_OPEGI
                                        ,AGE.RNOME
                                        ,AGE.RCOGN";

            }

            // This GROUP BY must list every non-aggregated column of the matching SELECT. A column
            // added to one SELECT branch must also be added here.
            SupportDAL.AccodaSQLStatement(ref sql, filtro);
            // Only the statement text is returned; binding @csoci and executing the query are left
            // to the caller. No ORDER BY is ever added, so row order is whatever SQLite produces.
            return sql;
        }
    }
}
