/*
 * Builds, without running it, the text of a SQLite SELECT that sums monthly sales statistics from
 * MYSTVCLIEN_9. The rows are grouped per client address, per article, per client and agent, per
 * agent, or collapsed into one total row, as tipoEstrazione selects. The method first writes a
 * branch-specific SELECT list of quantity and value sums. It can widen that list with cost sums
 * from MYSTVCLIEN_9C and with quantities converted through each row's NMOLT_XCONV factor. It then
 * adds FROM, the join conditions and a WHERE opened on @csoci, followed by one AND condition for
 * each search parameter that is set, and finally the GROUP BY. Every piece goes into strSQL
 * through SupportDAL.AccodaSQLStatement in that order, and no parameter is bound here, so whoever
 * executes the text must supply @csoci.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        #region Ricerca con statistiche

        /// <summary>
        /// Returns the assembled SQL text. tipoEstrazione is compared with the int values of
        /// TipoEstrazioneVendutoOrdinato, so the caller passes the enum cast to int. Each
        /// ParametroRicercaStringa adds a condition only when ParametroRicercaStringa.IsValorizzato
        /// accepts it. The plain string geography and category arguments count only when not null
        /// or empty. The two lists are ignored when null or empty. The two booleans decide which
        /// optional column blocks appear in the SELECT list and whether MYSTVCLIEN_9C is joined.
        /// Those decisions must stay consistent, because a COS column without the COS table leaves
        /// SQLite an unknown alias.
        /// </summary>
        internal string GetSQLStringPerStatisticaVenditaConInfoXUMAlternativa(
            ParametroRicercaStringa codiceInternoCliente,
            ParametroRicercaStringa codiceIndirizzoCliente,
            ParametroRicercaStringa codiceArticoloCliente,
            ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore,
            ParametroRicercaStringa barcode,
            ParametroRicercaStringa codiceInterno,
            ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione,
            ParametroRicercaStringa codiceTipoTipologiaArticolo,
            ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa codiceEsteso,
            ParametroRicercaStringa codiceGruppo,
            ParametroRicercaStringa codiceMarca,
            int tipoEstrazione,
            List<Agente> agentiCoinvolti,
            ParametroRicercaStringa codicePuntoVendita,
            bool isRecuperaCostoEMargine,
            bool isMeseFinaleAnniPrecedentiAlMontante,
            List<string> listaCodiciInterniArticolo,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita
            )
        {
            // Starts empty. Each extraction branch below replaces it with its own SELECT head, and
            // every later step only appends to it.
            string strSQL = string.Empty;

            #region Stringhe riutilizzabili

            #region Costo e margine

            // Thirty-six cost sums, twelve month slots for each of the A, B and C sets. The block
            // begins with a comma so it can follow the last SUM of any SELECT head. It reads the
            // COS alias, which exists only when the branch has also put MYSTVCLIEN_9C COS into
            // FROM, so it is appended only under isRecuperaCostoEMargine.
            string strStatCampiCostoEMargineComplessiva = @" ,SUM(COS.ACOST_01A) AS ACOST_01A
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

            #endregion

            #region Stats per ultimi mesi e fasce anni prec

            // The extra 00 slot of the B and C sets, covering both quantity and value. It is
            // appended only when isMeseFinaleAnniPrecedentiAlMontante is true. It reads only STA,
            // so it needs no extra table.
            string strStatCampiUltimiMesiEFascieAnniPrec = @",SUM(STA.QMOMA_00B) AS QMOMA_00B
                                            ,SUM(STA.QMOMA_00C) AS QMOMA_00C
                                            ,SUM(STA.AVALU_00B) AS AVALU_00B
                                            ,SUM(STA.AVALU_00C) AS AVALU_00C ";

            #endregion

            #region Costo e margine B e C

            // Cost counterpart of the 00B and 00C slots. It needs both the COS table
            // (isRecuperaCostoEMargine) and the 00 columns to be wanted
            // (isMeseFinaleAnniPrecedentiAlMontante), so it is appended only when both flags are
            // true.
            string strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec = @",SUM(COS.ACOST_00B) AS ACOST_00B
                                                  ,SUM(COS.ACOST_00C) AS ACOST_00C ";

            #endregion

            #region Campi calcolati UM alternativa

            // Converts each row's 00B and 00C quantity before summing. The rule is ROUND(quantity
            // × NMOLT_XCONV, NDECI), with every NULL read as 0. Example: a quantity of 7 with
            // factor 0.25 and NDECI 1 gives ROUND(1.75, 1) = 1.8. If NMOLT_XCONV is NULL, the row
            // contributes 0. If NDECI is NULL, the row is rounded to a whole number. Rounding
            // happens per row, so the sum can differ from rounding the total.
            string strCampiCalcolati = @",SUM(ROUND(IFNULL(STA.QMOMA_00B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_00B_UMALT
                                                          ,SUM(ROUND(IFNULL(STA.QMOMA_00C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_00C_UMALT ";

            #endregion

            #region Calcolo ultimi mesi e fascie anni prec

            // The same per-row conversion applied to all thirty-six monthly quantity slots (01A
            // through 12C), each aliased with the _UMALT suffix. It reads only STA, so it can be
            // appended whatever the flags are. Among the branches below, the totals branch is the
            // only one that does not append it.
            string strCalcoloUltimiMesiEFascieAnniPrec = @",SUM(ROUND(IFNULL(STA.QMOMA_01A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_01A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_02A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_02A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_03A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_03A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_04A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_04A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_05A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_05A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_06A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_06A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_07A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_07A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_08A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_08A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_09A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_09A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_10A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_10A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_11A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_11A_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_12A,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_12A_UMALT
                                                 
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_01B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_01B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_02B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_02B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_03B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_03B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_04B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_04B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_05B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_05B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_06B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_06B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_07B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_07B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_08B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_08B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_09B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_09B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_10B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_10B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_11B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_11B_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_12B,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_12B_UMALT
                                                 
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_01C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_01C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_02C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_02C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_03C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_03C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_04C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_04C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_05C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_05C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_06C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_06C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_07C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_07C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_08C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_08C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_09C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_09C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_10C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_10C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_11C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_11C_UMALT
                                                 ,SUM(ROUND(IFNULL(STA.QMOMA_12C,0) * IFNULL(STA.NMOLT_XCONV ,0),IFNULL(STA.NDECI ,0))) AS QMOMA_12C_UMALT";

            #endregion

            #endregion

            #region Dettaglio SQL in Base al tipo

            // Scratch holder for each FROM or WHERE fragment before it is appended. It is
            // reassigned before every use, so no fragment carries over into the next step.
            string strSQLSegmento = string.Empty;
            // The branches are tested in order, and at most one of the five matches. Each matching
            // branch must leave strSQL ending with an open WHERE clause. The join and filter steps
            // below only append lines that begin with AND.
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) //CLIENTE
            {
                #region Cliente

                // Per client-address extraction. The non-aggregated columns listed here are
                // repeated in the GROUP BY for this type further down. SQLite accepts a bare
                // column missing from GROUP BY and fills it from an arbitrary row of the group, so
                // a column added to only one of the two lists still runs but gives unreliable
                // values.
                strSQL = @"SELECT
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

                // Optional blocks are appended after the fixed SUM list. Each block opens with a
                // comma, so their relative order here only changes the column order of the result.
                // Readers that take columns by alias are not affected.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    // Adds the raw 00B and 00C sums.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiUltimiMesiEFascieAnniPrec);
                    // Adds the converted 00B and 00C sums that go with the raw ones.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strCampiCalcolati);
                }
                // Adds the COS columns. The same flag is checked again further down to add
                // MYSTVCLIEN_9C to FROM, so both checks must change together.
                if (isRecuperaCostoEMargine)
                {
                    // Adds the thirty-six monthly cost sums.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineComplessiva);
                }
                // The single & on two bools evaluates both operands and gives the same result as
                // &&. The 00 cost block is added only when both options are on.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    // Adds the 00B and 00C cost sums.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec);
                }
                // The converted monthly quantities are always part of the client result, whatever
                // the flags are.
                SupportDAL.AccodaSQLStatement(ref strSQL, strCalcoloUltimiMesiEFascieAnniPrec);

                //INIZIO DALLA TABELLA MADRE DELLE STATISTICHE
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    //L'INDICE AIUTA SE ARRIVASSIMO AD UTILIZZARE IL CODICE ESATTO
                    strSQLSegmento = @"FROM
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD01";
                }
                else
                {
                    // Used when no client code is searched. The other branch forces index
                    // MYSTVCLIEN_9_UD01 with INDEXED BY. SQLite fails to prepare a statement whose
                    // INDEXED BY names an index that does not exist, so that hint relies on the
                    // index being present in the database.
                    strSQLSegmento = @"FROM 
                                         MYSTVCLIEN_9 STA";
                }
                // FROM must come before the optional COS entry and the comma-separated client,
                // address and agent tables that follow.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                //IL COSTO E RICHIESTO IN TUTTI I TIPI DI ESTRAZIONE NELLA VARIANTE CON URGENZA 9
                if (isRecuperaCostoEMargine)
                {
                    // COS joins with a comma, which on its own is a cross product with STA. The
                    // rows are narrowed only by the six COS conditions appended after the WHERE,
                    // under the same flag. Without those conditions every statistics row would
                    // pair with every cost row.
                    strSQLSegmento = @"   ,MYSTVCLIEN_9C COS";
                    // Appended directly after the STA entry, so the leading comma continues the
                    // FROM list.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                }
                // Client, address and agent are plain comma joins matched in WHERE, so they act as
                // inner joins. A statistics row whose client, address or agent has no match, or
                // whose client flags are not both 'S', disappears from the result. This fragment
                // also opens the WHERE that all later AND conditions extend.
                strSQLSegmento = @"   ,MYCLIENT CLI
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
                // After this step the query is valid on its own. Everything appended later starts
                // with AND or is the GROUP BY.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                /*non c√® nessun bisogno di fare left join sulle tab. clienti, in quanto si prende il cliente nella statistica, che essendo valorizzato,
                 * fa si' che l'anagrafica Cliente sia presente(IN GIRO PER I MONDI HO VISTO STATISTICHE PRESENTI CON ANAGRAFICHE NELLA TAB CLIENTI NON PRESENTI) 
                 * come anche la possibilita' di agganciare l'indirizzo; c'e' invece la possibilita' di avere l'agente non valorizzato e quindi il join esterno
                 * Attenzione che il costo in tabella di costo nella URGENZA 9 non ha nessun codice indirizzo
                 */
                #endregion
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo) //ARTICOLO
            {
                #region Articolo

                // Per-article extraction. STA supplies the article attributes, and only the image
                // path and CCATE_SSTOC come from MYARTMAG. Because of the left join below, those
                // two columns are NULL when no matching article row with BDELE = 'S' exists, and
                // such rows group together under NULL.
                strSQL = @"SELECT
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
                // Same optional SELECT blocks as the client branch, under the same flags and with
                // the same reliance on COS being added to FROM.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    // Raw 00B and 00C sums.
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiUltimiMesiEFascieAnniPrec);
                    SupportDAL.AccodaSQLStatement(ref strSQL, strCampiCalcolati);
                }
                // Monthly cost columns. This needs the COS entry added after the FROM below.
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineComplessiva);
                }
                // 00B and 00C cost columns, only when both flags are true.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec);
                }
                // Converted monthly quantities, appended unconditionally in this branch.
                SupportDAL.AccodaSQLStatement(ref strSQL, strCalcoloUltimiMesiEFascieAnniPrec);
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strCampiCalcolati);
                }

                // The LEFT OUTER JOIN keeps every statistics row even without a matching MYARTMAG
                // row. Putting BDELE = 'S' inside the ON clause, rather than in WHERE, is what
                // keeps it an outer join. In WHERE, that test would drop the unmatched rows.
                strSQLSegmento = @"FROM
                                     MYSTVCLIEN_9 STA LEFT OUTER JOIN
                                     MYARTMAG ANA ON (ANA.CSOCI = STA.CSOCI AND ANA.OARTI = STA.OARTI AND ANA.BDELE = 'S')";
                // No index hint is used for article extraction, whatever filters are set.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                //IL COSTO E RICHIESTO IN TUTTI I TIPI DI ESTRAZIONE NELLA VARIANTE CON URGENZA 9
                if (isRecuperaCostoEMargine)
                {
                    // A comma entry written after the LEFT OUTER JOIN. It joins COS to the whole
                    // joined set and is restricted later by the COS conditions on STA columns.
                    strSQLSegmento = @"   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                }
                // Only the company filter is needed here, because ANA is matched in its ON clause.
                // The WHERE opened here lets the AND filters follow.
                strSQLSegmento = @"WHERE
                                    STA.CSOCI = @csoci ";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                #endregion
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali) //TOTALE
            {
                #region Totale

                // Grand-total extraction. The SELECT list has no grouping columns, so the query
                // yields one row.
                strSQL = @"SELECT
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
                // This branch adds the raw 00 sums when isMeseFinaleAnniPrecedentiAlMontante is
                // set. It never appends the converted _UMALT blocks, so a reader of total rows
                // finds no _UMALT columns.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiUltimiMesiEFascieAnniPrec);
                }
                // Monthly cost sums, requiring the COS entry added after FROM below.
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineComplessiva);
                }
                // 00B and 00C cost sums, only when both flags are true.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec);
                }

                // No index hint and no other tables are used, because totals need nothing beyond
                // STA and, optionally, COS.
                strSQLSegmento = @"FROM
                                     MYSTVCLIEN_9 STA";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                //IL COSTO E RICHIESTO IN TUTTI I TIPI DI ESTRAZIONE NELLA VARIANTE CON URGENZA 9
                if (isRecuperaCostoEMargine)
                {
                    // COS joins with a comma, relying on the COS join conditions appended after
                    // the WHERE.
                    strSQLSegmento = @"   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                }
                // Opens the WHERE that the join and filter lines extend.
                strSQLSegmento = @"WHERE
                                    STA.CSOCI = @csoci ";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                #endregion
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina) //CLIENTI E AGENTI
            {
                #region Cliente e Agente

                // Per client and agent extraction. It selects no address columns, so all addresses
                // of one client handled by one agent fold into a single row. The non-aggregated
                // columns here match the GROUP BY for this type.
                strSQL = @"SELECT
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
                // Same raw 00 sums as in the other branches, when the month option is on.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiUltimiMesiEFascieAnniPrec);
                }
                // Monthly cost sums, which need COS in FROM.
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineComplessiva);
                }
                // 00B and 00C cost sums, only when both flags are true.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec);
                }
                // Converted monthly quantities, always included for this type.
                SupportDAL.AccodaSQLStatement(ref strSQL, strCalcoloUltimiMesiEFascieAnniPrec);
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strCampiCalcolati);
                }

                // Client and agent are listed as comma tables, and MYINDCLI is not joined. The
                // comma before COS below continues this list.
                strSQLSegmento = @"FROM
                                     MYSTVCLIEN_9 STA
                                    ,MYCLIENT CLI
                                    ,MYAGENTI AGE";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                //IL COSTO E RICHIESTO IN TUTTI I TIPI DI ESTRAZIONE NELLA VARIANTE CON URGENZA 9
                if (isRecuperaCostoEMargine)
                {
                    // COS is appended after AGE, and its join conditions come later.
                    strSQLSegmento = @"   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                }
                // Inner matches on client and agent. Statistics rows without a client whose flags
                // are both 'S', or without a matching agent, are dropped. This also opens the
                // WHERE for the later AND lines.
                strSQLSegmento = @"WHERE
                                    STA.CSOCI = @csoci
                                AND CLI.CSOCI = STA.CSOCI
                                AND CLI.CANAG_SCLIE = STA.CANAG_SCLIE
                                AND CLI.BDELE_SCLIE = 'S'
                                AND CLI.BDELE_SANAG = 'S'
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";
                // From here on, the text ends in a WHERE clause, ready for the shared join and
                // filter steps.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                #endregion
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente) //SOLO AGENTI
            {
                #region Agente

                // Per-agent extraction. The agent name columns get aliases ending in _SAGEN or _A,
                // so the result names differ from the client-based types. The non-aggregated
                // columns match the agent GROUP BY further down.
                strSQL = @"SELECT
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
                // Raw 00B and 00C sums, when the month option is on.
                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiUltimiMesiEFascieAnniPrec);
                }
                // Monthly cost sums, which need COS in FROM.
                if (isRecuperaCostoEMargine)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineComplessiva);
                }
                // 00B and 00C cost sums, only when both flags are true.
                if (isRecuperaCostoEMargine & isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strStatCampiCostoEMargineApplicataUltimiMesiEFascieAnniPrec);
                }
                // Converted monthly quantities, always included for this type.
                SupportDAL.AccodaSQLStatement(ref strSQL, strCalcoloUltimiMesiEFascieAnniPrec);

                if (isMeseFinaleAnniPrecedentiAlMontante)
                {
                    SupportDAL.AccodaSQLStatement(ref strSQL, strCampiCalcolati);
                }

                //INIZIO DALLA TABELLA MADRE DELLE STATISTICHE
                //IN ORDINE DI VELOCIT
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                {
                    //L'INDICE AIUTA SE ARRIVASSIMO AD UTILIZZARE IL CODICE ESATTO
                    strSQLSegmento = @"FROM
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD01";
                }
                else if (listaCodiciInterniArticolo != null && listaCodiciInterniArticolo.Any())
                {
                    //L'INDICE AIUTA SE ARRIVASSIMO AD UTILIZZARE IL CODICE ESATTO
                    strSQLSegmento = @"FROM 
                                         MYSTVCLIEN_9 STA INDEXED BY MYSTVCLIEN_9_UD02";
                }
                else
                {
                    // Reached when no client code is searched and the article list is null or
                    // empty, so no index hint is given. When a client code is set,
                    // MYSTVCLIEN_9_UD01 is forced, even if an article list is also given.
                    // Otherwise, a non-empty article list forces MYSTVCLIEN_9_UD02. SQLite refuses
                    // to prepare the statement if a forced index is missing.
                    strSQLSegmento = @"FROM 
                                         MYSTVCLIEN_9 STA";
                }
                // This FROM is followed by the optional COS entry and then the AGE entry, whose
                // fragment begins with a comma.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                //IL COSTO E RICHIESTO IN TUTTI I TIPI DI ESTRAZIONE NELLA VARIANTE CON URGENZA 9
                if (isRecuperaCostoEMargine)
                {
                    // COS joins with a comma and is restricted later by the shared COS conditions.
                    strSQLSegmento = @"   ,MYSTVCLIEN_9C COS";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                }
                // Adds the agent table and opens WHERE. Statistics rows whose agent code has no
                // MYAGENTI row in the same company are dropped.
                strSQLSegmento = @"  ,MYAGENTI AGE
                                WHERE
                                    STA.CSOCI = @csoci
                                AND AGE.CSOCI = STA.CSOCI
                                AND AGE.CANAG_SAGEN = STA.CANAG_SAGEN ";
                // Every branch has now appended a WHERE, so the following lines, which start with
                // AND, extend it.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLSegmento);
                #endregion
            }
            #endregion

            #region Filtri di Join Rentador
            // Join conditions for the cost table, shared by all extraction types. They are
            // appended after the branch's WHERE so they can start with AND.
            string strSQLWhere = string.Empty;
            //JOIN TABELLE COSTI E MARGINE ******************************************
            if (isRecuperaCostoEMargine)
            {
                // A cost row must match the statistics row on company, article, client, address,
                // point of sale and agent. Because COS is a comma join, a statistics row with no
                // such cost row is excluded once costs are requested. Each match can also repeat a
                // statistics row as many times as there are matching cost rows, so the sums depend
                // on that match being unique.
                strSQLWhere = @"AND COS.CSOCI = STA.CSOCI
                                     AND COS.OARTI = STA.OARTI
                                     AND COS.CANAG_SCLIE = STA.CANAG_SCLIE
                                     AND COS.CINDI_DCLIE = STA.CINDI_DCLIE
                                     AND COS.CPVEN = STA.CPVEN
                                     AND COS.CANAG_SAGEN = STA.CANAG_SAGEN";
                // Appended only under the same flag that added COS to FROM and the COS columns to
                // SELECT.
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            //**********************S/O URGENZA9 COST*************************************  
            #endregion

            #region Filtri di Ricerca
            #region Criteri di Statistiche

            //I CRITERI STATS DI RICERCA PER APPLICARE I FILTRI POSSONO ESSERE APPLICATI SOLO LORDI E SENZA EMBALLO
            //SE RICHIESTI CON LA SINTAX ANCHE IN ALTRI SEGMENTI E VALORIZZATI NON E' UN PROBLEMA COMUNQUE
            string strSQLCondizioneWhere;
            // Each simple filter follows the same pattern. A DALParametro carries the column, the
            // search value, the search kind and the table alias. SupportDAL.GetSQLStatement turns
            // it, together with Ambiente, into condition text, which is appended to strSQL. Here
            // the filter is the client code on STA.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                DALParametro dalParam = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Client address code filter on STA.CINDI_DCLIE. It can be used without a client code,
            // and then it matches that address code for any client.
            if (ParametroRicercaStringa.IsValorizzato(codiceIndirizzoCliente))
            {
                DALParametro dalParam = new DALParametro("CINDI_DCLIE", codiceIndirizzoCliente.valore, codiceIndirizzoCliente.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // The geographic filter is built once when any of the four codes is non-empty. The
            // empty ones are passed along as they are, and SQLUtility receives the STA alias to
            // qualify its columns.
            if (!string.IsNullOrEmpty(codiceNazione) || !string.IsNullOrEmpty(codiceRegione) || !string.IsNullOrEmpty(codiceProvincia) || !string.IsNullOrEmpty(codiceZona))
            {
                strSQLCondizioneWhere = SQLUtility.GetFiltroClientiGeografico(codiceNazione, codiceRegione, codiceProvincia, codiceZona, "STA");
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }

            // The category filter is added when at least one of the two codes is set, again with
            // the STA alias.
            if (!string.IsNullOrEmpty(codiceCategoriaStatistica) || !string.IsNullOrEmpty(codiceCategoriaAttivita))
            {
                strSQLCondizioneWhere = SQLUtility.GetFiltroClientiPerCategoriaAttivita(codiceCategoriaStatistica, codiceCategoriaAttivita, "STA");
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }

            // Internal article code filter on STA.OARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                DALParametro dalParam = new DALParametro("OARTI", codiceInterno.valore, codiceInterno.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Article code filter on STA.CARTI.
            if (ParametroRicercaStringa.IsValorizzato(codice))
            {
                DALParametro dalParam = new DALParametro("CARTI", codice.valore, codice.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // The customer article code and description filters are honoured only when a client
            // code is also given. If only codiceArticoloCliente is set, this block is skipped
            // entirely and no condition on it is added.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                string txtArrayParametro = string.Empty;
                // No EXISTS is written unless at least one of the two customer article fields is
                // set, so an empty subquery never appears.
                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente) || ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                {
                    // Opens an EXISTS whose parenthesis stays open. The conditions added below go
                    // inside the subquery, and the closing parenthesis is added only after the
                    // client condition.
                    strSQLCondizioneWhere = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXINC AXC
                                                    WHERE
                                                        AXC.CSOCI = STA.CSOCI
                                                    AND AXC.OARTI = STA.OARTI";
                    // Customer article code condition on AXC.CARTI_SESTE, placed inside the
                    // subquery.
                    if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente))
                    {
                        DALParametro dalParam = new DALParametro("CARTI_SESTE", codiceArticoloCliente.valore, codiceArticoloCliente.TipoRicerca, "AXC");
                        txtArrayParametro = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                        SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, txtArrayParametro);
                    }
                    // Customer article description condition on AXC.TARTI_SESTE, also inside the
                    // subquery.
                    if (ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                    {
                        DALParametro dalParam = new DALParametro("TARTI_SESTE", descrizioneArticoloCliente.valore, descrizioneArticoloCliente.TipoRicerca, "AXC");
                        txtArrayParametro = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                        SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, txtArrayParametro);
                    }
                    // The cross-reference row must also belong to the searched client, using the
                    // same value and search kind as the STA client filter but on alias AXC.
                    DALParametro dalParamCliente = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "AXC");
                    txtArrayParametro = SupportDAL.GetSQLStatement(Ambiente, dalParamCliente, false);
                    // Adds the client condition after a line break and closes the EXISTS
                    // parenthesis before the whole block joins strSQL.
                    strSQLCondizioneWhere = $"{strSQLCondizioneWhere}\r\n{txtArrayParametro}) ";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
                }
            }
            // Barcode filter, written as an EXISTS over MYBARCOD. A statistics row qualifies when
            // any barcode of its article matches, and rows are not multiplied when an article has
            // several barcodes.
            if (ParametroRicercaStringa.IsValorizzato(barcode))
            {
                string txtArrayParametro = string.Empty;
                strSQLCondizioneWhere = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYBARCOD BAR
                                                    WHERE
                                                        BAR.CSOCI = STA.CSOCI
                                                    AND BAR.OARTI = STA.OARTI";
                // The barcode condition is written against the subquery alias BAR.
                DALParametro dalParam = new DALParametro("CBARX", barcode.valore, barcode.TipoRicerca, "BAR");
                txtArrayParametro = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                // Closes the EXISTS parenthesis opened in the fragment above.
                strSQLCondizioneWhere = $"{strSQLCondizioneWhere}\r\n{txtArrayParametro}) ";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Description filter on STA.TARTI.
            if (ParametroRicercaStringa.IsValorizzato(descrizione))
            {
                DALParametro dalParam = new DALParametro("TARTI", descrizione.valore, descrizione.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Article state filter on STA.CSTAT_DARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceStatoArticolo))
            {
                DALParametro dalParam = new DALParametro("CSTAT_DARTI", codiceStatoArticolo.valore, codiceStatoArticolo.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // The management category parameter filters STA.CCATE_SGESA.
            if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestione))
            {
                DALParametro dalParam = new DALParametro("CCATE_SGESA", codiceCategoriaGestione.valore, codiceCategoriaGestione.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // The supplier article code parameter filters STA.CARTI_SESTE, which is the same
            // column name the customer article code uses on AXC.
            if (ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitore))
            {
                DALParametro dalParam = new DALParametro("CARTI_SESTE", codiceArticoloFornitore.valore, codiceArticoloFornitore.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Article type filter on STA.CTIPO_DARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceTipoArticolo))
            {
                DALParametro dalParam = new DALParametro("CTIPO_DARTI", codiceTipoArticolo.valore, codiceTipoArticolo.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Extended code parameter on STA.CARTI_SLUNG.
            if (ParametroRicercaStringa.IsValorizzato(codiceEsteso))
            {
                DALParametro dalParam = new DALParametro("CARTI_SLUNG", codiceEsteso.valore, codiceEsteso.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // For the brand parameter, an EQUALEINLIST search kind adds no condition at all here.
            // Any other kind filters STA.CPREC_DARTI.
            if (ParametroRicercaStringa.IsValorizzato(codiceMarca))
            {
                if (codiceMarca.TipoRicerca != TipoRicercaStringa.EQUALEINLIST)
                {
                    DALParametro dalParam = new DALParametro("CPREC_DARTI", codiceMarca.valore, codiceMarca.TipoRicerca, "STA");
                    strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
                }
            }
            // Point-of-sale filter on STA.CPVEN.
            if (ParametroRicercaStringa.IsValorizzato(codicePuntoVendita))
            {
                DALParametro dalParam = new DALParametro("CPVEN", codicePuntoVendita.valore, codicePuntoVendita.TipoRicerca, "STA");
                strSQLCondizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Group filter through an EXISTS over MYARXGRU. With EQUALEINLIST, this method adds
            // nothing for the group.
            if (ParametroRicercaStringa.IsValorizzato(codiceGruppo))
            {
                if (codiceGruppo.TipoRicerca != TipoRicercaStringa.EQUALEINLIST)
                {
                    // The condition is built against alias GRU before the subquery text exists,
                    // and the two are joined just below.
                    DALParametro dalParam = new DALParametro("CGRUP_DARTI", codiceGruppo.valore, codiceGruppo.TipoRicerca, "GRU");
                    string strSQLCondizioneWhereQuery = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                    strSQLCondizioneWhere = @"
                                                AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GRU
                                                    WHERE
                                                        GRU.CSOCI = STA.CSOCI
                                                    AND GRU.OARTI = STA.OARTI
                                                    AND GRU.BDELE = 'S'";
                    // Adds the group condition on a new line and closes the EXISTS parenthesis.
                    strSQLCondizioneWhere = $"{strSQLCondizioneWhere}\r\n{strSQLCondizioneWhereQuery})";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
                }
            }
            // Typology filter. With EQUALEINLIST, nothing is added.
            if (ParametroRicercaStringa.IsValorizzato(codiceTipoTipologiaArticolo))
            {
                if (codiceTipoTipologiaArticolo.TipoRicerca != TipoRicercaStringa.EQUALEINLIST)
                {
                    DALParametro dalParam = new DALParametro("CTIPO_DTPAR", codiceTipoTipologiaArticolo.valore, codiceTipoTipologiaArticolo.TipoRicerca, "TPA");
                    string strSQLCondizioneWhereQuery = SupportDAL.GetSQLStatement(Ambiente, dalParam, false);
                    // The subquery matches MYTPARTI rows by the statistics row's article type, and
                    // the typology condition is then tested on TPA.CTIPO_DTPAR rather than on
                    // STA.CTIPO_DTPAR.
                    strSQLCondizioneWhere = @"
                                                AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYTPARTI TPA
                                                    WHERE
                                                        TPA.CSOCI = STA.CSOCI
                                                    AND TPA.CTIPO_DARTI = STA.CTIPO_DARTI
                                                    AND TPA.BDELE = 'S'";
                    // Adds the typology condition and closes the EXISTS parenthesis.
                    strSQLCondizioneWhere = $"{strSQLCondizioneWhere}\r\n{strSQLCondizioneWhereQuery})";
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
                }
            }
            // Restricts rows to the given agents with an IN list. Each code is quoted, and any
            // apostrophe is doubled. Example: codes A1 and O'B give the items 'A1' and , 'O''B'. A
            // null CodiceInterno becomes null through ?. and is interpolated as an empty string,
            // giving ''.
            if (agentiCoinvolti != null && agentiCoinvolti.Any())
            {
                strSQLCondizioneWhere = @"AND STA.CANAG_SAGEN IN (";
                // Marks the first item so that only the later items get a leading comma.
                bool isPrimo = true;
                foreach (var item in agentiCoinvolti)
                {
                    if (isPrimo)
                    {
                        SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, $" '{item.CodiceInterno?.Replace("'", "''")}'");
                        isPrimo = false;
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, $", '{item.CodiceInterno?.Replace("'", "''")}'");
                    }
                }
                // Closes the IN list. This point is reached only when the list had at least one
                // agent, so an empty IN () is never produced.
                SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, ")");
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            // Internal article code IN list, with the same quote doubling as the agent list.
            // Example: X1 and X2 give 'X1' and then ,'X2'. A null entry becomes ''. A non-empty
            // list here also selects the UD02 index hint in the per-agent extraction when no
            // client code is given.
            if (listaCodiciInterniArticolo != null && listaCodiciInterniArticolo.Any())
            {
                string strCodiciInterni = string.Empty;
                strSQLCondizioneWhere = @"AND STA.OARTI IN ( ";
                // Counts items already written. Only the first item, when the count is 0, goes
                // without a separating comma.
                int nteracodicinterni = 0;
                foreach (string codiceinterno in listaCodiciInterniArticolo)
                {
                    strCodiciInterni = $"'{codiceinterno?.Replace("'", "''")}'";
                    if (nteracodicinterni > 0)
                    {
                        //non è un refuso il separatore qui non ci va lo spazio, è corretto
                        strCodiciInterni = $",{strCodiciInterni}";
                    }
                    nteracodicinterni++;
                    SupportDAL.AccodaSQLStatement(ref strSQLCondizioneWhere, strCodiciInterni);
                }
                // The closing parenthesis goes on its own line after the last code.
                strSQLCondizioneWhere = $"{strSQLCondizioneWhere}\r\n{") "}";
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLCondizioneWhere);
            }
            #endregion
            #endregion

            #region Group By
            // The GROUP BY is chosen again from tipoEstrazione. Its column list must agree with
            // the non-aggregated columns of the SELECT written by the matching branch above.
            string strSQLGroupBy = string.Empty;
            if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) //CLIENTE
            {
                // Client grouping. One row for each client, address and agent combination.
                strSQLGroupBy = @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo) //ARTICOLO
            {
                // Article grouping. One row per article, including the two MYARTMAG columns that
                // may be NULL.
                strSQLGroupBy = @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerTotali) //TOTALE
            {
                // Totals have no GROUP BY, so the aggregate returns exactly one row. If no
                // statistics row passes the filters, SQLite still returns that one row, with every
                // SUM NULL.
                strSQLGroupBy = @"";
            }
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina) //CLIENTE E AGENTE
            {
                // Client and agent grouping, without the address.
                strSQLGroupBy = @"GROUP BY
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
            else if (tipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente) //SOLO AGENTE
            {
                // Agent grouping. One row per agent.
                strSQLGroupBy = @"GROUP BY
                                         STA.CANAG_SAGEN
                                        ,AGE.CAGEN
                                        ,AGE.TRASO
                                        ,AGE.BPEFI_OPEGI
                                        ,AGE.RNOME
                                        ,AGE.RCOGN";
            }
            // The GROUP BY is the last thing appended. The returned text ends here, with no ORDER
            // BY or LIMIT.
            SupportDAL.AccodaSQLStatement(ref strSQL, strSQLGroupBy);
            #endregion
            // The caller receives the SQL text only, with @csoci still unbound.
            return strSQL;
        }

        #endregion
    }
}
