/*
 * Turns the rows of a sales-statistics query on a SQLite reader into StatisticaVenduto records,
 * each with monthly quantity and value figures for the current year and the two years before it.
 * The single method first resolves every needed column name to an ordinal, picking identity
 * columns by extraction type and optional column groups by three flags. It then walks the rows and
 * copies each figure into month slots 0 to 11. The same type and flag tests guard both the lookup
 * phase and the per-row copy, so the two halves must always be changed together. A stop flag on
 * Ambiente lets other code cut the read short, and when running totals are requested, one month
 * slot in each earlier year is overwritten after the monthly figures are loaded.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;

using Login.SQL.Utility;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Questa classe estende la classe IAmministrazioneEStatisticheDAL di C.A.L. e fornisce la funzionalità di Data Access Layer relativamente a tutte le procedure di analisi statistiche, di implementazione degli algoritmi di elaborazione statistica e della manutenzione del database (amministrazione a livello funzionale).
    /// </summary>
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {

        /// <summary>
        /// Turns every remaining row of the reader into one StatisticaVenduto and returns them in
        /// reader order; a reader with no rows gives an empty list. TipoEstrazione picks the
        /// identity columns: 0 and 3 read customer columns, 1 reads article columns and 4 reads
        /// agent columns. Any other value reads only the figure columns.
        /// </summary>
        internal List<StatisticaVenduto> GetStatisticaVendutoFromDataReader(SqliteDataReader dr, int TipoEstrazione, bool IsRecuperaCostoEMargine, int MeseFinale, bool IsMeseFinaleAnniPrecedentiAlMontante, bool IsGetInfoXUMAlternativa = false)
        {
            // li collects the records in the order the reader returns rows and is the only value
            // returned. The method never closes or disposes the reader, so the caller keeps
            // ownership of it and must release it after the call.
            List<StatisticaVenduto> li = new List<StatisticaVenduto>();

            //Codice comune di estrazione
            int rPKCliente = 0;
            // These ordinals stay 0 for extraction types that do not use them. They are only read
            // under the same TipoEstrazione branch that set them, so the 0 never reaches the
            // reader.
            int COL_PartitaIVA = 0;
            // rCodCliente feeds CodiceCliente, while rPKCliente feeds CodiceInternoCliente. They
            // are two different columns, so swapping the ordinals would swap the two codes on
            // every record.
            int rCodCliente = 0;
            int COL_TipoSoggetto = 0;
            int rNome = 0;
            int rCognome = 0;
            // rPKArticoloTrasportoAListinoFilter points at OARTI and fills CodiceInternoArticolo,
            // while rPKArticolo points at CARTI and fills CodiceArticolo. Follow the assignments
            // in the loop rather than the variable names when changing either one.
            int rPKArticoloTrasportoAListinoFilter = 0;
            int rPKArticolo = 0;
            int COL_DescrizioneArticolo = 0;
            int COL_DescrizioneGruppoArticolo = 0;
            int COL_COcodTipoGruppoArticolo = 0;
            int COL_COcodPureGruppoArticolo = 0;
            int COL_COcodPureStatoArticolo = 0;
            int COL_COcodTipoListino = 0;
            int COL_COcodPureCatStocArticolo = 0;
            int COL_CodexArticolo = 0;


            // Types 0 and 3 share the customer identity columns. Type 0 also adds address and
            // agent columns below, and type 3 adds only agent columns.
            if ((TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) || (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina))
            {
                // Each GetOrdinal call here runs once, before the first Read, so every row is
                // later read by position rather than by name. A column missing from the query
                // therefore fails at this point, before any row is consumed, instead of partway
                // through building the list.
                rPKCliente = dr.GetOrdinal("CANAG_SCLIE");
                COL_PartitaIVA = dr.GetOrdinal("BPEFI_OPEGI");
                rCodCliente = dr.GetOrdinal("NCOCG");
                // The ordinal stored in COL_TipoSoggetto is the TRASO column, and the loop writes
                // it to RagioneSociale. Trace this field by its assignment in the loop.
                COL_TipoSoggetto = dr.GetOrdinal("TRASO");
                rNome = dr.GetOrdinal("RNOME");
                rCognome = dr.GetOrdinal("RCOGN");
            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
            {
                // Type 1 looks up ten article columns and none of the customer, address or agent
                // ones. A type 1 record therefore leaves every customer and agent field as a new
                // StatisticaVenduto holds it.
                rPKArticoloTrasportoAListinoFilter = dr.GetOrdinal("OARTI");
                rPKArticolo = dr.GetOrdinal("CARTI");
                COL_DescrizioneArticolo = dr.GetOrdinal("TARTI");
                // COL_DescrizioneGruppoArticolo holds the CUNMI_DMAGA ordinal, which the loop
                // writes into UMArticolo. The four COcod ordinals after it feed
                // CodiceTipoArticolo, CodiceMarcaArticolo, CodiceStatoArticolo and
                // CodiceTipoTipologiaArticolo, in that order.
                COL_DescrizioneGruppoArticolo = dr.GetOrdinal("CUNMI_DMAGA");
                COL_COcodTipoGruppoArticolo = dr.GetOrdinal("CTIPO_DARTI");
                COL_COcodPureGruppoArticolo = dr.GetOrdinal("CPREC_DARTI");
                COL_COcodPureStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
                COL_COcodTipoListino = dr.GetOrdinal("CTIPO_DTPAR");
                COL_COcodPureCatStocArticolo = dr.GetOrdinal("CCATE_SSTOC");
                COL_CodexArticolo = dr.GetOrdinal("CARTI_SESTE");
            }



            // Address ordinals are set only for type 0, which is also the only branch in the loop
            // that reads them. For every other type they stay 0.
            int COL_CAP = 0;
            int COL_DescrCitta = 0;
            int COL_TipoIndirizzo = 0;
            int COL_Comune = 0;
            int COL_DescriziIndirizzo = 0;
            int COL_Indirizzo = 0;
            int COL_Nazione = 0;
            int COL_Telefono = 0;
            int COL_Provincia = 0;
            int COL_Regione = 0;
            int COL_IsSedeLegale = 0;

            // The agent ordinals are shared by types 0, 3 and 4. COL_Nome and COL_Cognome are set
            // only for type 4 and hold the agent's name columns, not the customer's rNome and
            // rCognome.
            int COL_PKAgenteAssociato = 0;
            int COL_CodAgent = 0;
            int COL_RagioneSocialeAgente = 0;
            int COL_Nome = 0;
            int COL_Cognome = 0;



            // Each type's column lookup here must match its branch in the loop. A type that reads
            // a field here but not there, or the other way round, either throws or picks up column
            // 0.
            if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
            {
                // Type 0 is the widest read. On top of the customer identity columns it needs
                // eleven address columns and three agent columns, so its query must return all of
                // them, or the first missing name stops the call here.
                COL_CAP = dr.GetOrdinal("CCAPP");
                COL_DescrCitta = dr.GetOrdinal("RCITT");
                COL_TipoIndirizzo = dr.GetOrdinal("CINDI_DCLIE");
                COL_Comune = dr.GetOrdinal("RCOMU");
                COL_DescriziIndirizzo = dr.GetOrdinal("TINDI");
                COL_Indirizzo = dr.GetOrdinal("RINDI");
                COL_Nazione = dr.GetOrdinal("CNAZI");
                COL_Telefono = dr.GetOrdinal("CNTEL");
                COL_Provincia = dr.GetOrdinal("CPROV");
                COL_Regione = dr.GetOrdinal("CREGI");
                COL_IsSedeLegale = dr.GetOrdinal("BUSAT_XSDLG");


                // These three agent lookups appear word for word in the type 3 and type 4 branches
                // as well, so a change to an agent column name has to be made in all three places.
                COL_PKAgenteAssociato = dr.GetOrdinal("CANAG_SAGEN");
                COL_CodAgent = dr.GetOrdinal("CAGEN");
                COL_RagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
            {
                // Type 3 takes the customer identity columns from the first block and only these
                // agent columns here. Its records therefore carry no address data.
                COL_PKAgenteAssociato = dr.GetOrdinal("CANAG_SAGEN");
                COL_CodAgent = dr.GetOrdinal("CAGEN");
                COL_RagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
            {
                // Type 4 looks up no customer or article columns at all, so its records identify
                // the agent only, next to the sales figures.
                COL_PKAgenteAssociato = dr.GetOrdinal("CANAG_SAGEN");
                COL_CodAgent = dr.GetOrdinal("CAGEN");
                // For type 4, COL_PartitaIVA is pointed at the agent's BPEFI_OPEGI_A column, not
                // the customer's. The loop then reads it into the agent flag.
                COL_PartitaIVA = dr.GetOrdinal("BPEFI_OPEGI_A");
                COL_RagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
                // RNOME_SAGEN and RCOGN_SAGEN feed NomeAgente and CognomeAgente. Types 0 and 3
                // leave these two ordinals at 0 and never read them.
                COL_Nome = dr.GetOrdinal("RNOME_SAGEN");
                COL_Cognome = dr.GetOrdinal("RCOGN_SAGEN");
            }

            #region AnnoCorrente
            // Figure columns are required for every extraction type. In the names, suffix A is the
            // current year, B is the year before and C is two years before. The digits 01 to 12
            // give the month, stored at index 0 to 11.
            int COL_Quantita1 = dr.GetOrdinal("QMOMA_01A");
            int COL_Quantita2 = dr.GetOrdinal("QMOMA_02A");

            int COL_Quantita3 = dr.GetOrdinal("QMOMA_03A");
            int COL_Quantita4 = dr.GetOrdinal("QMOMA_04A");
            int COL_Quantita5 = dr.GetOrdinal("QMOMA_05A");
            int COL_Quantita6 = dr.GetOrdinal("QMOMA_06A");
            int COL_Quantita7 = dr.GetOrdinal("QMOMA_07A"); 
            int COL_Quantita8 = dr.GetOrdinal("QMOMA_08A");
            int COL_Quantita9 = dr.GetOrdinal("QMOMA_09A");
            int COL_Quantita10 = dr.GetOrdinal("QMOMA_10A");
            int COL_Quantita11 = dr.GetOrdinal("QMOMA_11A");
            int COL_Quantita12 = dr.GetOrdinal("QMOMA_12A");

            // Value columns use the AVALU prefix and match the QMOMA quantity columns month for
            // month. The loop writes AVALU figures to Valore and QMOMA figures to Quantita.
            int COL_Valore1 = dr.GetOrdinal("AVALU_01A");
            int COL_Valore2 = dr.GetOrdinal("AVALU_02A");
            int COL_Valore3 = dr.GetOrdinal("AVALU_03A");
            int COL_Valore4 = dr.GetOrdinal("AVALU_04A");
            int COL_Valore5 = dr.GetOrdinal("AVALU_05A");
            int COL_Valore6 = dr.GetOrdinal("AVALU_06A");
            int COL_Valore7 = dr.GetOrdinal("AVALU_07A");
            int COL_Valore8 = dr.GetOrdinal("AVALU_08A");
            int COL_Valore9 = dr.GetOrdinal("AVALU_09A");
            int COL_Valore10 = dr.GetOrdinal("AVALU_10A");
            int COL_Valore11 = dr.GetOrdinal("AVALU_11A");
            int COL_Valore12 = dr.GetOrdinal("AVALU_12A");
            #endregion

            #region AnnoPrecedente
            // The digits in these variable names read as year then month: COL_Quantita1 to 12 is
            // the current year, COL_Quantita21 to 212 the year before, and COL_Quantita31 to 312
            // two years before. So COL_Quantita210 is month 10 of the year before, not month 210.
            int COL_Quantita21 = dr.GetOrdinal("QMOMA_01B");
            int COL_Quantita22 = dr.GetOrdinal("QMOMA_02B");
            int COL_Quantita23 = dr.GetOrdinal("QMOMA_03B");
            int COL_Quantita24 = dr.GetOrdinal("QMOMA_04B");
            int COL_Quantita25 = dr.GetOrdinal("QMOMA_05B");
            int COL_Quantita26 = dr.GetOrdinal("QMOMA_06B");
            int COL_Quantita27 = dr.GetOrdinal("QMOMA_07B");
            int COL_Quantita28 = dr.GetOrdinal("QMOMA_08B");
            int COL_Quantita29 = dr.GetOrdinal("QMOMA_09B");
            int COL_Quantita210 = dr.GetOrdinal("QMOMA_10B");
            int COL_Quantita211 = dr.GetOrdinal("QMOMA_11B");
            int COL_Quantita212 = dr.GetOrdinal("QMOMA_12B");

            int COL_Valore21 = dr.GetOrdinal("AVALU_01B");
            int COL_Valore22 = dr.GetOrdinal("AVALU_02B");
            int COL_Valore23 = dr.GetOrdinal("AVALU_03B");
            int COL_Valore24 = dr.GetOrdinal("AVALU_04B");
            int COL_Valore25 = dr.GetOrdinal("AVALU_05B");
            int COL_Valore26 = dr.GetOrdinal("AVALU_06B");
            int COL_Valore27 = dr.GetOrdinal("AVALU_07B");
            int COL_Valore28 = dr.GetOrdinal("AVALU_08B");
            int COL_Valore29 = dr.GetOrdinal("AVALU_09B");
            int COL_Valore210 = dr.GetOrdinal("AVALU_10B");
            int COL_Valore211 = dr.GetOrdinal("AVALU_11B");
            int COL_Valore212 = dr.GetOrdinal("AVALU_12B");
            #endregion

            #region Anno2Precedente
            // The C-suffixed columns fill Anno2Precedente. Like the A and B sets, all 24 are
            // looked up whatever the flags, so every query passed to this method must return them.
            int COL_Quantita31 = dr.GetOrdinal("QMOMA_01C");
            int COL_Quantita32 = dr.GetOrdinal("QMOMA_02C");
            int COL_Quantita33 = dr.GetOrdinal("QMOMA_03C");
            int COL_Quantita34 = dr.GetOrdinal("QMOMA_04C");
            int COL_Quantita35 = dr.GetOrdinal("QMOMA_05C");
            int COL_Quantita36 = dr.GetOrdinal("QMOMA_06C");
            int COL_Quantita37 = dr.GetOrdinal("QMOMA_07C");
            int COL_Quantita38 = dr.GetOrdinal("QMOMA_08C");
            int COL_Quantita39 = dr.GetOrdinal("QMOMA_09C");
            int COL_Quantita310 = dr.GetOrdinal("QMOMA_10C");
            int COL_Quantita311 = dr.GetOrdinal("QMOMA_11C");
            int COL_Quantita312 = dr.GetOrdinal("QMOMA_12C");

            int COL_Valore31 = dr.GetOrdinal("AVALU_01C");
            int COL_Valore32 = dr.GetOrdinal("AVALU_02C");
            int COL_Valore33 = dr.GetOrdinal("AVALU_03C");
            int COL_Valore34 = dr.GetOrdinal("AVALU_04C");
            int COL_Valore35 = dr.GetOrdinal("AVALU_05C");
            int COL_Valore36 = dr.GetOrdinal("AVALU_06C");
            int COL_Valore37 = dr.GetOrdinal("AVALU_07C");
            int COL_Valore38 = dr.GetOrdinal("AVALU_08C");
            int COL_Valore39 = dr.GetOrdinal("AVALU_09C");
            int COL_Valore310 = dr.GetOrdinal("AVALU_10C");
            int COL_Valore311 = dr.GetOrdinal("AVALU_11C");
            int COL_Valore312 = dr.GetOrdinal("AVALU_12C");
            #endregion

            #region AnnoCorrente
            //Solo per AnnoCorrente
            int COL_Costo1 = 0;
            // Cost ordinals cover all three years, 36 in total. All of them stay 0 until the cost
            // flag is tested further down.
            int COL_Costo2 = 0;
            int COL_Costo3 = 0;
            int COL_Costo4 = 0;
            int COL_Costo5 = 0;
            int COL_Costo6 = 0;
            int COL_Costo7 = 0;
            int COL_Costo8 = 0;
            int COL_Costo9 = 0;
            int COL_Costo10 = 0;
            int COL_Costo11 = 0;
            int COL_Costo12 = 0;
            #endregion

            #region AnnoPrecedente
            int COL_Costo21 = 0;
            int COL_Costo22 = 0;
            int COL_Costo23 = 0;
            int COL_Costo24 = 0;
            int COL_Costo25 = 0;
            int COL_Costo26 = 0;
            int COL_Costo27 = 0;
            int COL_Costo28 = 0;
            int COL_Costo29 = 0;
            int COL_Costo210 = 0;
            int COL_Costo211 = 0;
            int COL_Costo212 = 0;
            #endregion

            #region Anno2Precedente
            int COL_Costo31 = 0;
            int COL_Costo32 = 0;
            int COL_Costo33 = 0;
            int COL_Costo34 = 0;
            int COL_Costo35 = 0;
            int COL_Costo36 = 0;
            int COL_Costo37 = 0;
            int COL_Costo38 = 0;
            int COL_Costo39 = 0;
            int COL_Costo310 = 0;
            int COL_Costo311 = 0;
            int COL_Costo312 = 0;
            #endregion

            #region UM Alternativa
            // The 36 alternative-unit ordinals use the same year-then-month numbering as the
            // quantity ordinals. Each one pairs with the QMOMA column of the same month followed
            // by _UMALT.
            int COL_Quantita1InUMAlter = 0;
            int COL_Quantita2InUMAlter = 0;
            int COL_Quantita3InUMAlter = 0;
            int COL_Quantita4InUMAlter = 0;
            int COL_Quantita5InUMAlter = 0;
            int COL_Quantita6InUMAlter = 0;
            int COL_Quantita7InUMAlter = 0;
            int COL_Quantita8InUMAlter = 0;
            int COL_Quantita9InUMAlter = 0;
            int COL_Quantita10InUMAlter = 0;
            int COL_Quantita11InUMAlter = 0;
            int COL_Quantita12InUMAlter = 0;
            int COL_Quantita21InUMAlter = 0;
            int COL_Quantita22InUMAlter = 0;
            int COL_Quantita23InUMAlter = 0;
            int COL_Quantita24InUMAlter = 0;
            int COL_Quantita25InUMAlter = 0;
            int COL_Quantita26InUMAlter = 0;
            int COL_Quantita27InUMAlter = 0;
            int COL_Quantita28InUMAlter = 0;
            int COL_Quantita29InUMAlter = 0;
            int COL_Quantita210InUMAlter = 0;
            int COL_Quantita211InUMAlter = 0;
            int COL_Quantita212InUMAlter = 0;
            int COL_Quantita31InUMAlter = 0;
            int COL_Quantita32InUMAlter = 0;
            int COL_Quantita33InUMAlter = 0;
            int COL_Quantita34InUMAlter = 0;
            int COL_Quantita35InUMAlter = 0;
            int COL_Quantita36InUMAlter = 0;
            int COL_Quantita37InUMAlter = 0;
            int COL_Quantita38InUMAlter = 0;
            int COL_Quantita39InUMAlter = 0;
            int COL_Quantita310InUMAlter = 0;
            int COL_Quantita311InUMAlter = 0;
            int COL_Quantita312InUMAlter = 0;
            // Alternative-unit ordinals are only looked up when requested. The default 0 values
            // are never passed to the reader while the flag is false.
            if (IsGetInfoXUMAlternativa)
            {
                // With the flag on, all 36 _UMALT columns must be present. There is no partial
                // mode that fetches only the current year in the alternative unit.
                COL_Quantita1InUMAlter = dr.GetOrdinal("QMOMA_01A_UMALT");
                COL_Quantita2InUMAlter = dr.GetOrdinal("QMOMA_02A_UMALT");
                COL_Quantita3InUMAlter = dr.GetOrdinal("QMOMA_03A_UMALT");
                COL_Quantita4InUMAlter = dr.GetOrdinal("QMOMA_04A_UMALT");
                COL_Quantita5InUMAlter = dr.GetOrdinal("QMOMA_05A_UMALT");
                COL_Quantita6InUMAlter = dr.GetOrdinal("QMOMA_06A_UMALT");
                COL_Quantita7InUMAlter = dr.GetOrdinal("QMOMA_07A_UMALT");
                COL_Quantita8InUMAlter = dr.GetOrdinal("QMOMA_08A_UMALT");
                COL_Quantita9InUMAlter = dr.GetOrdinal("QMOMA_09A_UMALT");
                COL_Quantita10InUMAlter = dr.GetOrdinal("QMOMA_10A_UMALT");
                COL_Quantita11InUMAlter = dr.GetOrdinal("QMOMA_11A_UMALT");
                COL_Quantita12InUMAlter = dr.GetOrdinal("QMOMA_12A_UMALT");


                COL_Quantita21InUMAlter = dr.GetOrdinal("QMOMA_01B_UMALT");
                COL_Quantita22InUMAlter = dr.GetOrdinal("QMOMA_02B_UMALT");
                COL_Quantita23InUMAlter = dr.GetOrdinal("QMOMA_03B_UMALT");
                COL_Quantita24InUMAlter = dr.GetOrdinal("QMOMA_04B_UMALT");
                COL_Quantita25InUMAlter = dr.GetOrdinal("QMOMA_05B_UMALT");
                COL_Quantita26InUMAlter = dr.GetOrdinal("QMOMA_06B_UMALT");
                COL_Quantita27InUMAlter = dr.GetOrdinal("QMOMA_07B_UMALT");
                COL_Quantita28InUMAlter = dr.GetOrdinal("QMOMA_08B_UMALT");
                COL_Quantita29InUMAlter = dr.GetOrdinal("QMOMA_09B_UMALT");
                COL_Quantita210InUMAlter = dr.GetOrdinal("QMOMA_10B_UMALT");
                COL_Quantita211InUMAlter = dr.GetOrdinal("QMOMA_11B_UMALT");
                COL_Quantita212InUMAlter = dr.GetOrdinal("QMOMA_12B_UMALT");

                COL_Quantita31InUMAlter = dr.GetOrdinal("QMOMA_01C_UMALT");
                COL_Quantita32InUMAlter = dr.GetOrdinal("QMOMA_02C_UMALT");
                COL_Quantita33InUMAlter = dr.GetOrdinal("QMOMA_03C_UMALT");
                COL_Quantita34InUMAlter = dr.GetOrdinal("QMOMA_04C_UMALT");
                COL_Quantita35InUMAlter = dr.GetOrdinal("QMOMA_05C_UMALT");
                COL_Quantita36InUMAlter = dr.GetOrdinal("QMOMA_06C_UMALT");
                COL_Quantita37InUMAlter = dr.GetOrdinal("QMOMA_07C_UMALT");
                COL_Quantita38InUMAlter = dr.GetOrdinal("QMOMA_08C_UMALT");
                COL_Quantita39InUMAlter = dr.GetOrdinal("QMOMA_09C_UMALT");
                COL_Quantita310InUMAlter = dr.GetOrdinal("QMOMA_10C_UMALT");
                COL_Quantita311InUMAlter = dr.GetOrdinal("QMOMA_11C_UMALT");
                COL_Quantita312InUMAlter = dr.GetOrdinal("QMOMA_12C_UMALT");
            }
            #endregion

            // Cost columns are only looked up when costs are requested. Otherwise the ordinals
            // stay 0, and the loop's matching check keeps them from being read.
            if (IsRecuperaCostoEMargine)
            {
                // ACOST columns are looked up for all three years together, so requesting cost and
                // margin requires the query to return 36 cost columns as well as the 72 figure
                // columns.
                COL_Costo1 = dr.GetOrdinal("ACOST_01A");
                COL_Costo2 = dr.GetOrdinal("ACOST_02A");
                COL_Costo3 = dr.GetOrdinal("ACOST_03A");
                COL_Costo4 = dr.GetOrdinal("ACOST_04A");
                COL_Costo5 = dr.GetOrdinal("ACOST_05A");
                COL_Costo6 = dr.GetOrdinal("ACOST_06A");
                COL_Costo7 = dr.GetOrdinal("ACOST_07A");
                COL_Costo8 = dr.GetOrdinal("ACOST_08A");
                COL_Costo9 = dr.GetOrdinal("ACOST_09A");
                COL_Costo10 = dr.GetOrdinal("ACOST_10A");
                COL_Costo11 = dr.GetOrdinal("ACOST_11A");
                COL_Costo12 = dr.GetOrdinal("ACOST_12A");

                COL_Costo21 = dr.GetOrdinal("ACOST_01B");
                COL_Costo22 = dr.GetOrdinal("ACOST_02B");
                COL_Costo23 = dr.GetOrdinal("ACOST_03B");
                COL_Costo24 = dr.GetOrdinal("ACOST_04B");
                COL_Costo25 = dr.GetOrdinal("ACOST_05B");
                COL_Costo26 = dr.GetOrdinal("ACOST_06B");
                COL_Costo27 = dr.GetOrdinal("ACOST_07B");
                COL_Costo28 = dr.GetOrdinal("ACOST_08B");
                COL_Costo29 = dr.GetOrdinal("ACOST_09B");
                COL_Costo210 = dr.GetOrdinal("ACOST_10B");
                COL_Costo211 = dr.GetOrdinal("ACOST_11B");
                COL_Costo212 = dr.GetOrdinal("ACOST_12B");

                COL_Costo31 = dr.GetOrdinal("ACOST_01C");
                COL_Costo32 = dr.GetOrdinal("ACOST_02C");
                COL_Costo33 = dr.GetOrdinal("ACOST_03C");
                COL_Costo34 = dr.GetOrdinal("ACOST_04C");
                COL_Costo35 = dr.GetOrdinal("ACOST_05C");
                COL_Costo36 = dr.GetOrdinal("ACOST_06C");
                COL_Costo37 = dr.GetOrdinal("ACOST_07C");
                COL_Costo38 = dr.GetOrdinal("ACOST_08C");
                COL_Costo39 = dr.GetOrdinal("ACOST_09C");
                COL_Costo310 = dr.GetOrdinal("ACOST_10C");
                COL_Costo311 = dr.GetOrdinal("ACOST_11C");
                COL_Costo312 = dr.GetOrdinal("ACOST_12C");
            }

            //Considerazioni: se MeseFinale = Dicembre allora i campi con il Monte dei prodotti dell'Anno Precedente e dell'AnnoPrecedente2 non ci sono e non vanno recuperati, altrimenti devono essere recuperati
            int COL_FatturatoMontanteAnnoPrecedente = 0;
            // These are the four running-total ordinals: quantity and value for each of the two
            // previous years. The current year has no running-total column, so its twelve months
            // are always used exactly as read.
            int COL_FatturatoValoreMontanteAnnoPrecedente = 0;
            int COL_FatturatoMontanteAnno2Precedente = 0;
            int COL_FatturatoValoreMontanteAnno2Precedente = 0;

            // The 00B/00C running-total columns are only looked up when the caller asks for them.
            // When the flag is false, these ordinals stay 0 and are never read, because the loop
            // checks the same flag.
            if (IsMeseFinaleAnniPrecedentiAlMontante)
            {
                // Month 00 marks the running-total columns, in contrast to 01 to 12 for single
                // months. Only the B and C years have them.
                COL_FatturatoMontanteAnnoPrecedente = dr.GetOrdinal("QMOMA_00B");
                COL_FatturatoValoreMontanteAnnoPrecedente = dr.GetOrdinal("AVALU_00B");
                COL_FatturatoMontanteAnno2Precedente = dr.GetOrdinal("QMOMA_00C");
                COL_FatturatoValoreMontanteAnno2Precedente = dr.GetOrdinal("AVALU_00C");
            }

            // The cost running totals are kept apart from the four above because they also depend
            // on the cost flag.
            int COL_CostoMontanteAnnoPrecedente = 0;
            int COL_CostoMontanteAnno2Precedente = 0;
            // Running-total costs need both flags, matching the nested check in the loop. Asking
            // for these columns with either flag off would throw when the query does not supply
            // them.
            if (IsRecuperaCostoEMargine && IsMeseFinaleAnniPrecedentiAlMontante)
            {
                COL_CostoMontanteAnnoPrecedente = dr.GetOrdinal("ACOST_00B");
                COL_CostoMontanteAnno2Precedente = dr.GetOrdinal("ACOST_00C");
            }

            #region UM Alternativa
            // Only the two earlier years have a running total in the alternative unit, and only
            // for quantity. There is no value or cost counterpart in that unit.
            int COL_Quantita21InUMAlterMontante = 0;
            int COL_Quantita31InUMAlterMontante = 0;
            // Running-total quantities in the alternative unit need both flags, and are read only
            // inside the same nested check in the loop.
            if (IsGetInfoXUMAlternativa && IsMeseFinaleAnniPrecedentiAlMontante)
            {
                COL_Quantita21InUMAlterMontante = dr.GetOrdinal("QMOMA_00B_UMALT");
                COL_Quantita31InUMAlterMontante = dr.GetOrdinal("QMOMA_00C_UMALT");
            }
            #endregion

            // Read moves forward one row per pass and returns false after the last row, which ends
            // the loop. Because the reader only moves forward, rows consumed before this call are
            // not included in the list.
            while (dr.Read())
            {
                // The flag is set from outside to stop a long read. It is reset before leaving so
                // the next call is not stopped at once. Rows already read are still returned, so
                // the caller gets a partial list with no error.
                if (this.Ambiente.isForzaInterruzioneDAL)
                {
                    // The check comes right after Read and before any field is copied, so the row
                    // just read is dropped rather than half-filled, and the list ends with the
                    // previous complete row.
                    this.Ambiente.isForzaInterruzioneDAL = false;
                    break;
                }

                // A new record is created for each row. The code indexes Fatturato from 0 to 11
                // and, when running totals are used, at MeseFinale - 1, so each year's array must
                // hold at least 12 entries.
                StatisticaVenduto StatisticaVenduto = new StatisticaVenduto();


                // The identity copy uses the same grouping as the lookup phase: the customer block
                // for types 0 and 3 and the article block for type 1. Every value passes through
                // Convert.ToString, so each identity field ends up as a string whatever the
                // column's stored type.
                if ((TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) || (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina))
                {
                    // Convert.ToString turns a database null into an empty string, so identity
                    // fields on a record are empty rather than null when their column has no
                    // value.
                    StatisticaVenduto.CodiceInternoCliente = Convert.ToString(dr[rPKCliente]);
                    // Only the exact string "S" sets the flag. Any other content, including a
                    // database null, leaves it false.
                    StatisticaVenduto.isPersonaFisicaOGiuridica = Convert.ToString(dr[COL_PartitaIVA]) == "S";
                    StatisticaVenduto.CodiceCliente = Convert.ToString(dr[rCodCliente]);
                    StatisticaVenduto.RagioneSociale = Convert.ToString(dr[COL_TipoSoggetto]);
                    StatisticaVenduto.Nome = Convert.ToString(dr[rNome]);
                    StatisticaVenduto.Cognome = Convert.ToString(dr[rCognome]);
                }
                else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
                {
                    // Type 1 records get article fields only. CodiceCliente, RagioneSociale and
                    // the agent fields keep the values a new StatisticaVenduto starts with.
                    StatisticaVenduto.CodiceInternoArticolo = Convert.ToString(dr[rPKArticoloTrasportoAListinoFilter]);
                    StatisticaVenduto.CodiceArticolo = Convert.ToString(dr[rPKArticolo]);
                    StatisticaVenduto.DescrizioneArticolo = Convert.ToString(dr[COL_DescrizioneArticolo]);
                    StatisticaVenduto.UMArticolo = Convert.ToString(dr[COL_DescrizioneGruppoArticolo]);
                    StatisticaVenduto.CodiceTipoArticolo = Convert.ToString(dr[COL_COcodTipoGruppoArticolo]);
                    StatisticaVenduto.CodiceMarcaArticolo = Convert.ToString(dr[COL_COcodPureGruppoArticolo]);
                    StatisticaVenduto.CodiceStatoArticolo = Convert.ToString(dr[COL_COcodPureStatoArticolo]);
                    StatisticaVenduto.CodiceTipoTipologiaArticolo = Convert.ToString(dr[COL_COcodTipoListino]);
                    StatisticaVenduto.CodiceCategoriaDiStoccaggio = Convert.ToString(dr[COL_COcodPureCatStocArticolo]);
                    StatisticaVenduto.CodiceArticoloFornitore = Convert.ToString(dr[COL_CodexArticolo]);
                }

                // This second chain runs independently of the first. A type 0 or type 3 row passes
                // through both, first for identity and then here for address and agent data, while
                // a type 1 row matches no branch here.
                if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
                {
                    // CAP and NrTelefono go through Convert.ToString like the text fields, so on
                    // the record they are strings, never numbers.
                    StatisticaVenduto.CAP = Convert.ToString(dr[COL_CAP]);
                    StatisticaVenduto.Citta = Convert.ToString(dr[COL_DescrCitta]);
                    StatisticaVenduto.CodiceIndirizzoCliente = Convert.ToString(dr[COL_TipoIndirizzo]);
                    StatisticaVenduto.Comune = Convert.ToString(dr[COL_Comune]);
                    StatisticaVenduto.DescrizioneIndirizzo = Convert.ToString(dr[COL_DescriziIndirizzo]);
                    StatisticaVenduto.IndirizzoEsteso = Convert.ToString(dr[COL_Indirizzo]);
                    StatisticaVenduto.Nazione = Convert.ToString(dr[COL_Nazione]);
                    StatisticaVenduto.NrTelefono = Convert.ToString(dr[COL_Telefono]);
                    StatisticaVenduto.Provincia = Convert.ToString(dr[COL_Provincia]);
                    StatisticaVenduto.Regione = Convert.ToString(dr[COL_Regione]);
                    // The same "S" rule applies: any other value leaves IsSedeLegale false.
                    StatisticaVenduto.IsSedeLegale = Convert.ToString(dr[COL_IsSedeLegale]) == "S";


                    // Type 0 copies the same three agent fields as type 3. It does not copy the
                    // agent's name or flag, which only type 4 fills.
                    StatisticaVenduto.CodiceInternoAgente = Convert.ToString(dr[COL_PKAgenteAssociato]);
                    StatisticaVenduto.CodiceAgente = Convert.ToString(dr[COL_CodAgent]);
                    StatisticaVenduto.RagioneSocialeAgente = Convert.ToString(dr[COL_RagioneSocialeAgente]);
                }
                else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
                {
                    // Type 3 stops at the agent's internal code, code and RagioneSocialeAgente.
                    // Its address fields stay as a new record holds them.
                    StatisticaVenduto.CodiceInternoAgente = Convert.ToString(dr[COL_PKAgenteAssociato]);
                    StatisticaVenduto.CodiceAgente = Convert.ToString(dr[COL_CodAgent]);
                    StatisticaVenduto.RagioneSocialeAgente = Convert.ToString(dr[COL_RagioneSocialeAgente]);
                }
                else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
                {
                    // Type 4 fills only agent fields, including NomeAgente and CognomeAgente from
                    // the _SAGEN name columns. Customer and article fields are left untouched.
                    StatisticaVenduto.CodiceInternoAgente = Convert.ToString(dr[COL_PKAgenteAssociato]);
                    StatisticaVenduto.CodiceAgente = Convert.ToString(dr[COL_CodAgent]);
                    // This reads the column set for type 4 above, so it fills the agent's flag and
                    // not the customer's.
                    StatisticaVenduto.isPersonaFisicaOGiuridicaAgente = Convert.ToString(dr[COL_PartitaIVA]) == "S";
                    StatisticaVenduto.NomeAgente = Convert.ToString(dr[COL_Nome]);
                    StatisticaVenduto.CognomeAgente = Convert.ToString(dr[COL_Cognome]);
                    StatisticaVenduto.RagioneSocialeAgente = Convert.ToString(dr[COL_RagioneSocialeAgente]);
                }

                // Month n of the current year goes to index n - 1. For example, QMOMA_03A goes to
                // Fatturato[2].
                StatisticaVenduto.AnnoCorrente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(COL_Quantita1, dr);
                // The pairing of each ordinal with its month slot is kept only by the order of
                // these lines. Nothing checks it, so an ordinal moved to the wrong line would move
                // a month's figure into another slot without any error.
                StatisticaVenduto.AnnoCorrente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(COL_Quantita2, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(COL_Quantita3, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(COL_Quantita4, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(COL_Quantita5, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(COL_Quantita6, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(COL_Quantita7, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(COL_Quantita8, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(COL_Quantita9, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(COL_Quantita10, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(COL_Quantita11, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(COL_Quantita12, dr);

                // Valore uses the same slot numbering as Quantita, so Fatturato[k] always holds
                // the quantity and value of month k + 1.
                StatisticaVenduto.AnnoCorrente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(COL_Valore1, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(COL_Valore2, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(COL_Valore3, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(COL_Valore4, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(COL_Valore5, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(COL_Valore6, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(COL_Valore7, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(COL_Valore8, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(COL_Valore9, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(COL_Valore10, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(COL_Valore11, dr);
                StatisticaVenduto.AnnoCorrente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(COL_Valore12, dr);

                // The previous year's figures are copied in full here even when running totals are
                // on. Slot MeseFinale - 1 is overwritten later in the same row, so this copy must
                // stay ahead of that block, or the monthly figure would replace the total.
                StatisticaVenduto.AnnoPrecedente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(COL_Quantita21, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(COL_Quantita22, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(COL_Quantita23, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(COL_Quantita24, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(COL_Quantita25, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(COL_Quantita26, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(COL_Quantita27, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(COL_Quantita28, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(COL_Quantita29, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(COL_Quantita210, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(COL_Quantita211, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(COL_Quantita212, dr);

                StatisticaVenduto.AnnoPrecedente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(COL_Valore21, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(COL_Valore22, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(COL_Valore23, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(COL_Valore24, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(COL_Valore25, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(COL_Valore26, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(COL_Valore27, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(COL_Valore28, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(COL_Valore29, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(COL_Valore210, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(COL_Valore211, dr);
                StatisticaVenduto.AnnoPrecedente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(COL_Valore212, dr);

                // Two years back uses the C columns. For example, COL_Quantita35 holds the ordinal
                // of QMOMA_05C and its figure lands in Anno2Precedente.Fatturato[4].
                StatisticaVenduto.Anno2Precedente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(COL_Quantita31, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(COL_Quantita32, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(COL_Quantita33, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(COL_Quantita34, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(COL_Quantita35, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(COL_Quantita36, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(COL_Quantita37, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(COL_Quantita38, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(COL_Quantita39, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(COL_Quantita310, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(COL_Quantita311, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(COL_Quantita312, dr);

                // Anno2Precedente values come from AVALU_01C to AVALU_12C. As with the B year,
                // slot MeseFinale - 1 may be replaced further down by the running total.
                StatisticaVenduto.Anno2Precedente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(COL_Valore31, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(COL_Valore32, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(COL_Valore33, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(COL_Valore34, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(COL_Valore35, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(COL_Valore36, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(COL_Valore37, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(COL_Valore38, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(COL_Valore39, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(COL_Valore310, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(COL_Valore311, dr);
                StatisticaVenduto.Anno2Precedente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(COL_Valore312, dr);

                // Costs are written only under the same flag that looked up their ordinals, so
                // unrequested cost fields keep whatever the new record starts with.
                if (IsRecuperaCostoEMargine)
                {
                    // Costs go to ValoreAlCosto in the same month slots as the figures, so each
                    // month's Valore and ValoreAlCosto sit side by side. For example, ACOST_07A
                    // lands next to AVALU_07A in AnnoCorrente.Fatturato[6].
                    StatisticaVenduto.AnnoCorrente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo1, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo2, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo3, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo4, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo5, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo6, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo7, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo8, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo9, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo10, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo11, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo12, dr);

                    // Previous-year costs are written here for all twelve months. When running
                    // totals are on, the MeseFinale - 1 slot of the B and C years is replaced
                    // later in the row.
                    StatisticaVenduto.AnnoPrecedente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo21, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo22, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo23, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo24, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo25, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo26, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo27, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo28, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo29, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo210, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo211, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo212, dr);

                    StatisticaVenduto.Anno2Precedente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo31, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo32, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo33, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo34, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo35, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo36, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo37, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo38, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo39, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo310, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo311, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(COL_Costo312, dr);
                }


                #region UM Alternativa
                // Alternative-unit quantities are written only when their ordinals were looked up
                // above.
                if (IsGetInfoXUMAlternativa)
                {
                    // Each alternative-unit quantity sits beside the ordinary Quantita of the same
                    // slot, so one month carries both units. For example, QMOMA_01A_UMALT goes to
                    // AnnoCorrente.Fatturato[0].QuantitaInUMAlternativa.
                    StatisticaVenduto.AnnoCorrente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita1InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita2InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita3InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita4InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita5InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita6InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita7InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita8InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita9InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita10InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita11InUMAlter, dr);
                    StatisticaVenduto.AnnoCorrente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita12InUMAlter, dr);

                    StatisticaVenduto.AnnoPrecedente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita21InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita22InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita23InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita24InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita25InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita26InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita27InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita28InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita29InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita210InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita211InUMAlter, dr);
                    StatisticaVenduto.AnnoPrecedente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita212InUMAlter, dr);

                    // Anno2Precedente alternative-unit quantities follow the same rule, and their
                    // MeseFinale - 1 slot can later be replaced by the QMOMA_00C_UMALT total.
                    StatisticaVenduto.Anno2Precedente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita31InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita32InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita33InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita34InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita35InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita36InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita37InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita38InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita39InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita310InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita311InUMAlter, dr);
                    StatisticaVenduto.Anno2Precedente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita312InUMAlter, dr);
                }
                #endregion

                // With this flag on, one month slot in each previous year holds the running total
                // instead of that month's own figure. Code reading these arrays has to allow for
                // that.
                if (IsMeseFinaleAnniPrecedentiAlMontante)
                {
                    // The four totals are read into locals from the current row and then assigned.
                    // The previous-year monthly figures set earlier in this row are the ones being
                    // replaced.
                    decimal FatturatoMontanteAnnoPrecedente = SQLUtility.GetValue_decimal(COL_FatturatoMontanteAnnoPrecedente, dr);
                    decimal FatturatoValoreMontanteAnnoPrecedente = SQLUtility.GetValue_decimal(COL_FatturatoValoreMontanteAnnoPrecedente, dr);
                    decimal FatturatoMontanteAnno2Precedente = SQLUtility.GetValue_decimal(COL_FatturatoMontanteAnno2Precedente, dr);
                    decimal FatturatoValoreMontanteAnno2Precedente = SQLUtility.GetValue_decimal(COL_FatturatoValoreMontanteAnno2Precedente, dr);
                    // MeseFinale must be 1 to 12, because it is used as the zero-based month index
                    // MeseFinale - 1; any other value throws inside the loop. For example,
                    // MeseFinale = 6 puts the previous years' running total into slot 5, the June
                    // slot.
                    StatisticaVenduto.AnnoPrecedente.Fatturato[MeseFinale - 1].Quantita = FatturatoMontanteAnnoPrecedente;
                    // With MeseFinale = 12, slot 11 of AnnoPrecedente first receives QMOMA_12B and
                    // AVALU_12B. Here QMOMA_00B and AVALU_00B replace them, while slots 0 to 10
                    // keep their own monthly figures.
                    StatisticaVenduto.AnnoPrecedente.Fatturato[MeseFinale - 1].Valore = FatturatoValoreMontanteAnnoPrecedente;
                    // AnnoCorrente is never touched in this block, so the current year always
                    // keeps its twelve single-month figures.
                    StatisticaVenduto.Anno2Precedente.Fatturato[MeseFinale - 1].Quantita = FatturatoMontanteAnno2Precedente;
                    StatisticaVenduto.Anno2Precedente.Fatturato[MeseFinale - 1].Valore = FatturatoValoreMontanteAnno2Precedente;

                    #region UM Alternativa
                    // The alternative-unit running total replaces the same MeseFinale - 1 slot,
                    // and only when both flags are on, as in the ordinal lookup above.
                    if (IsGetInfoXUMAlternativa)
                    {
                        // These two reads use the _00B_UMALT and _00C_UMALT ordinals, which were
                        // looked up only when both flags were on. This inner check, together with
                        // the outer one, matches that same condition.
                        decimal FatturatoMontanteAnnoPrecedenteInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita21InUMAlterMontante, dr);
                        decimal FatturatoMontanteAnno2PrecedenteInUMAlternativa = SQLUtility.GetValue_decimal(COL_Quantita31InUMAlterMontante, dr);
                        StatisticaVenduto.AnnoPrecedente.Fatturato[MeseFinale - 1].QuantitaInUMAlternativa = FatturatoMontanteAnnoPrecedenteInUMAlternativa;
                        StatisticaVenduto.Anno2Precedente.Fatturato[MeseFinale - 1].QuantitaInUMAlternativa = FatturatoMontanteAnno2PrecedenteInUMAlternativa;
                    }
                    #endregion

                    // Cost running totals replace the ValoreAlCosto of that same slot. They need
                    // both flags, which match the ordinals looked up earlier.
                    if (IsRecuperaCostoEMargine)
                    {
                        // ValoreAlCosto for this slot was set from the monthly ACOST column in the
                        // cost block above. Here ACOST_00B and ACOST_00C replace it, so with both
                        // flags on, quantity, value and cost in the overwritten slot all refer to
                        // the running total.
                        decimal CostoAnnoPrecedente = SQLUtility.GetValue_decimal(COL_CostoMontanteAnnoPrecedente, dr);
                        decimal CostoAnno2Precedente = SQLUtility.GetValue_decimal(COL_CostoMontanteAnno2Precedente, dr);
                        StatisticaVenduto.AnnoPrecedente.Fatturato[MeseFinale - 1].ValoreAlCosto = CostoAnnoPrecedente;
                        StatisticaVenduto.Anno2Precedente.Fatturato[MeseFinale - 1].ValoreAlCosto = CostoAnno2Precedente;
                    }
                }


                // One record per row is added, with no merging. Duplicate rows in the query
                // therefore give duplicate records.
                li.Add(StatisticaVenduto);
            }

            // The list is never null. With no rows, or with a stop before the first record is
            // added, it is empty.
            return li;
        }

    }
}
