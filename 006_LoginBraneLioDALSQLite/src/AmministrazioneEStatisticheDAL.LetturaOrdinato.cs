/*
 * Maps each row of an already executed SQLite query to one StatisticaVenduto holding twelve
 * monthly quantity and value figures for the current year (A), the year before (B) and the year
 * before that (C). Column ordinals are resolved by name once, before the loop, under conditions
 * set by TipoEstrazione and three flags, and each read in the loop sits behind the same condition
 * as its ordinal. For each row, descriptive fields come first, then monthly figures, costs, the
 * cumulative final-month override for B and C, and alternative-unit quantities, so later steps
 * overwrite earlier ones. The static Ambiente.isForzaInterruzioneDAL can stop the loop early.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : Login.BraneLio.Interface.IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Fatturato da ordinato, ottiene le info per il fatturato dell'anno corrente, anno precedente e 2 anni precedenti
        /// </summary>
        /// <param name="isDataRegistrazioneODataConsegna">true se il fatturato è calcolato per data registrazione</param>
        /// <param name="TipoEstrazione">0: per cliente, 1: per articolo, MOLTO IMPORTANTE!! l'ordine non deve cambiare altrimenti cambiano gli indici della datareader!</param>
        internal List<StatisticaVenduto> GetStatisticaOrdinatoFromDataReader(SqliteDataReader dr, Boolean isDataRegistrazioneODataConsegna, Int32 TipoEstrazione, Boolean IsRecuperaCostoEMargine, Int32 MeseFinale, Boolean IsMeseFinaleAnniPrecedentiAlMontante, Boolean IsGetInfoXUMAlternativa=false)
        {
            // One object is added per row read, so an empty reader gives an empty list, never
            // null.
            List<StatisticaVenduto> r = new List<StatisticaVenduto>();
            // All ordinals start at 0 and are set only for the columns the flags ask for. An
            // ordinal left at 0 is never read, because each read below sits behind the same flag
            // that set it.
            Int32 iCodiceInternoCliente = 0; Int32 iPersonaFisica = 0; Int32 iCodiceCliente = 0; Int32 iRagioneSociale = 0; Int32 iNome = 0; Int32 iCognome = 0;
            // Article ordinals are resolved only for PerArticolo. In every other mode they stay at
            // 0, and the article fields of StatisticaVenduto are left as the constructor sets
            // them.
            Int32 iCodiceInternoArticolo = 0; Int32 iCodiceArticolo = 0; Int32 iDescrizioneArticolo = 0; Int32 iUMArticolo = 0; Int32 iTipoArticolo = 0;
            // Brand, state, typology, storage category and supplier article code belong to the
            // same PerArticolo group as the line above, and all of them are read back as strings.
            Int32 iMarcaArticolo = 0; Int32 iStatoArticolo = 0; Int32 iTipoTipologiaArticolo = 0; Int32 iCategoriaDiStoccaggio = 0; Int32 iArticoloFornitore = 0;
            // Address ordinals are resolved only for PerCliente. That is the one mode whose rows
            // also carry the customer's address, telephone and registered-office details.
            Int32 iCAP = 0; Int32 iCitta = 0; Int32 iCodiceIndirizzoCliente = 0; Int32 iComune = 0; Int32 iDescrizioneIndirizzo = 0; Int32 iIndirizzoEsteso = 0;
            // Province, region and the registered-office flag complete the PerCliente address
            // group. The registered-office column is later compared with 'S', not converted as a
            // boolean.
            Int32 iNazione = 0; Int32 iNrTelefono = 0; Int32 iProvincia = 0; Int32 iRegione = 0; Int32 iSedeLegale = 0;
            // The agent code, internal code and business name are resolved for PerCliente,
            // PerCliente_XPagina and PerAgente. The agent's natural-person flag, first name and
            // surname are resolved only for PerAgente.
            Int32 iCodiceInternoAgente = 0; Int32 iCodiceAgente = 0; Int32 iPersonaFisicaAgente = 0; Int32 iRagioneSocialeAgente = 0; Int32 iNomeAgente = 0; Int32 iCognomeAgente = 0;

            // Monthly ordinals follow one pattern: two digits give the month, 01 to 12, and a
            // letter gives the year (A current, B previous, C two years back). Month mm is stored
            // at Fatturato index mm - 1, so QMOMA_03A ends up in
            // AnnoCorrente.Fatturato[2].Quantita and QMOMA_12C in
            // Anno2Precedente.Fatturato[11].Quantita.
            Int32 iQta01A = 0; Int32 iQta02A = 0; Int32 iQta03A = 0; Int32 iQta04A = 0; Int32 iQta05A = 0; Int32 iQta06A = 0;
            Int32 iQta07A = 0; Int32 iQta08A = 0; Int32 iQta09A = 0; Int32 iQta10A = 0; Int32 iQta11A = 0; Int32 iQta12A = 0;
            // Current-year value ordinals come from the AVALU columns, with the same month and
            // year suffixes as the quantities, and fill Fatturato[i].Valore.
            Int32 iVal01A = 0; Int32 iVal02A = 0; Int32 iVal03A = 0; Int32 iVal04A = 0; Int32 iVal05A = 0; Int32 iVal06A = 0;
            Int32 iVal07A = 0; Int32 iVal08A = 0; Int32 iVal09A = 0; Int32 iVal10A = 0; Int32 iVal11A = 0; Int32 iVal12A = 0;
            // Previous-year quantity ordinals: the B suffix always maps to AnnoPrecedente.
            Int32 iQta01B = 0; Int32 iQta02B = 0; Int32 iQta03B = 0; Int32 iQta04B = 0; Int32 iQta05B = 0; Int32 iQta06B = 0;
            Int32 iQta07B = 0; Int32 iQta08B = 0; Int32 iQta09B = 0; Int32 iQta10B = 0; Int32 iQta11B = 0; Int32 iQta12B = 0;
            // Previous-year value ordinals, also mapped to AnnoPrecedente by the same
            // month-to-index rule.
            Int32 iVal01B = 0; Int32 iVal02B = 0; Int32 iVal03B = 0; Int32 iVal04B = 0; Int32 iVal05B = 0; Int32 iVal06B = 0;
            Int32 iVal07B = 0; Int32 iVal08B = 0; Int32 iVal09B = 0; Int32 iVal10B = 0; Int32 iVal11B = 0; Int32 iVal12B = 0;
            // Ordinals for two years back: the C suffix always maps to Anno2Precedente.
            Int32 iQta01C = 0; Int32 iQta02C = 0; Int32 iQta03C = 0; Int32 iQta04C = 0; Int32 iQta05C = 0; Int32 iQta06C = 0;
            Int32 iQta07C = 0; Int32 iQta08C = 0; Int32 iQta09C = 0; Int32 iQta10C = 0; Int32 iQta11C = 0; Int32 iQta12C = 0;
            // Value ordinals for two years back, mapped to Anno2Precedente.Fatturato[i].Valore.
            Int32 iVal01C = 0; Int32 iVal02C = 0; Int32 iVal03C = 0; Int32 iVal04C = 0; Int32 iVal05C = 0; Int32 iVal06C = 0;
            Int32 iVal07C = 0; Int32 iVal08C = 0; Int32 iVal09C = 0; Int32 iVal10C = 0; Int32 iVal11C = 0; Int32 iVal12C = 0;

            // Cost ordinals for the ACOST columns are resolved only when IsRecuperaCostoEMargine
            // is true. Their values go to Fatturato[i].ValoreAlCosto, month by month, for all
            // three years.
            Int32 iCosto01A = 0; Int32 iCosto02A = 0; Int32 iCosto03A = 0; Int32 iCosto04A = 0; Int32 iCosto05A = 0; Int32 iCosto06A = 0;
            Int32 iCosto07A = 0; Int32 iCosto08A = 0; Int32 iCosto09A = 0; Int32 iCosto10A = 0; Int32 iCosto11A = 0; Int32 iCosto12A = 0;
            // Previous-year cost ordinals, under the same cost flag.
            Int32 iCosto01B = 0; Int32 iCosto02B = 0; Int32 iCosto03B = 0; Int32 iCosto04B = 0; Int32 iCosto05B = 0; Int32 iCosto06B = 0;
            Int32 iCosto07B = 0; Int32 iCosto08B = 0; Int32 iCosto09B = 0; Int32 iCosto10B = 0; Int32 iCosto11B = 0; Int32 iCosto12B = 0;
            // Cost ordinals for two years back, under the same cost flag.
            Int32 iCosto01C = 0; Int32 iCosto02C = 0; Int32 iCosto03C = 0; Int32 iCosto04C = 0; Int32 iCosto05C = 0; Int32 iCosto06C = 0;
            Int32 iCosto07C = 0; Int32 iCosto08C = 0; Int32 iCosto09C = 0; Int32 iCosto10C = 0; Int32 iCosto11C = 0; Int32 iCosto12C = 0;

            // The 00 columns each hold one cumulative figure for a whole year instead of a single
            // month. They exist only for years B and C, because year A is never overwritten with a
            // total.
            Int32 iQta00B = 0; Int32 iVal00B = 0; Int32 iQta00C = 0; Int32 iVal00C = 0;
            // Cumulative cost ordinals need both the cost flag and the cumulative flag, since a
            // cumulative cost is only meaningful when costs are read at all.
            Int32 iCosto00B = 0; Int32 iCosto00C = 0;
            // Cumulative alternative-unit ordinals need both the alternative-unit flag and the
            // cumulative flag.
            Int32 iQtaUMAlt00B = 0; Int32 iQtaUMAlt00C = 0;
            // The cumulative totals are locals with no initial value. Each one is assigned inside
            // the cumulative branch just before it is stored, so no total carries over from one
            // row to the next.
            Decimal qtaMontanteB;
            Decimal valMontanteB;
            Decimal qtaMontanteC;
            // The totals for year C are handled exactly like those for year B, only from the
            // C-suffixed 00 columns.
            Decimal valMontanteC;
            Decimal costoMontanteB;
            Decimal costoMontanteC;
            Decimal qtaUMAltMontanteB;
            Decimal qtaUMAltMontanteC;
            // LIndice is the zero-based Fatturato slot of MeseFinale and is recomputed for each
            // row inside the cumulative branch. When the cumulative flag is false, MeseFinale is
            // not read anywhere in this method.
            Int32 LIndice;

            // Alternative-unit ordinals are resolved only when IsGetInfoXUMAlternativa is true.
            // They feed QuantitaInUMAlternativa using the same rule of month mm to index mm - 1.
            Int32 iQtaUMAlt01A = 0; Int32 iQtaUMAlt02A = 0; Int32 iQtaUMAlt03A = 0; Int32 iQtaUMAlt04A = 0; Int32 iQtaUMAlt05A = 0; Int32 iQtaUMAlt06A = 0;
            Int32 iQtaUMAlt07A = 0; Int32 iQtaUMAlt08A = 0; Int32 iQtaUMAlt09A = 0; Int32 iQtaUMAlt10A = 0; Int32 iQtaUMAlt11A = 0; Int32 iQtaUMAlt12A = 0;
            Int32 iQtaUMAlt01B = 0; Int32 iQtaUMAlt02B = 0; Int32 iQtaUMAlt03B = 0; Int32 iQtaUMAlt04B = 0; Int32 iQtaUMAlt05B = 0; Int32 iQtaUMAlt06B = 0;
            Int32 iQtaUMAlt07B = 0; Int32 iQtaUMAlt08B = 0; Int32 iQtaUMAlt09B = 0; Int32 iQtaUMAlt10B = 0; Int32 iQtaUMAlt11B = 0; Int32 iQtaUMAlt12B = 0;
            Int32 iQtaUMAlt01C = 0; Int32 iQtaUMAlt02C = 0; Int32 iQtaUMAlt03C = 0; Int32 iQtaUMAlt04C = 0; Int32 iQtaUMAlt05C = 0; Int32 iQtaUMAlt06C = 0;
            Int32 iQtaUMAlt07C = 0; Int32 iQtaUMAlt08C = 0; Int32 iQtaUMAlt09C = 0; Int32 iQtaUMAlt10C = 0; Int32 iQtaUMAlt11C = 0; Int32 iQtaUMAlt12C = 0;

            // Column names are turned into ordinals once, before the loop, so no row repeats the
            // name lookup. GetOrdinal fails when the named column is absent, so the query must
            // return every column that the chosen TipoEstrazione and flags require.
            if ((TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) | (TipoEstrazione==(int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina))
            {
                //cliente
                //agente non è necessario, è la third col!!
                iCodiceInternoCliente = dr.GetOrdinal("CANAG_SCLIE");
                // Only 'S' marks a natural person; any other value, including NULL, reads as a
                // legal person.
                iPersonaFisica = dr.GetOrdinal("BPEFI_OPEGI"); //'S'=persona fisica, 'N'=persona giuridica
                // Code, business name, first name and surname are all resolved together. Which
                // kind of person the row describes does not change what is read.
                iCodiceCliente = dr.GetOrdinal("NCOCG");
                // The business name is stored next to first name and surname; the natural-person
                // flag is kept beside them, not used to choose between them.
                iRagioneSociale = dr.GetOrdinal("TRASO");
                iNome = dr.GetOrdinal("RNOME");
                iCognome = dr.GetOrdinal("RCOGN");

            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
            {
                //articolo
                iCodiceInternoArticolo = dr.GetOrdinal("OARTI");
                // Besides the internal article key, the article code and description are resolved
                // here. All of them are later copied as strings, so a NULL in any of them becomes
                // an empty string.
                iCodiceArticolo = dr.GetOrdinal("CARTI");
                iDescrizioneArticolo = dr.GetOrdinal("TARTI");
                // The unit of measure comes from the CUNMI_DMAGA column and is stored in
                // UMArticolo.
                iUMArticolo = dr.GetOrdinal("CUNMI_DMAGA");
                iTipoArticolo = dr.GetOrdinal("CTIPO_DARTI");
                iMarcaArticolo = dr.GetOrdinal("CPREC_DARTI");
                iStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
                // The typology code is taken from CTIPO_DTPAR, a column separate from the article
                // type CTIPO_DARTI resolved two lines above.
                iTipoTipologiaArticolo = dr.GetOrdinal("CTIPO_DTPAR");
                iCategoriaDiStoccaggio = dr.GetOrdinal("CCATE_SSTOC");
                // The supplier article code ends the PerArticolo group. Every column named in this
                // block must be present in any query used with PerArticolo, or the first
                // GetOrdinal that misses fails before any row is read.
                iArticoloFornitore = dr.GetOrdinal("CARTI_SESTE");
            }

            // Mode 0 also reads the address and agent columns. Mode 3 reads only the agent code
            // columns, and mode 4 reads the agent identity. Any other value reads no descriptive
            // column and fills only the statistics.
            if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
            {
                //cliente
                iCAP = dr.GetOrdinal("CCAPP");
                // City and municipality come from separate columns, RCITT and RCOMU, and fill
                // separate fields.
                iCitta = dr.GetOrdinal("RCITT");
                iCodiceIndirizzoCliente = dr.GetOrdinal("CINDI_DCLIE");
                iComune = dr.GetOrdinal("RCOMU");
                iDescrizioneIndirizzo = dr.GetOrdinal("TINDI");
                // The extended address text comes from RINDI, while TINDI, resolved just above,
                // gives the address description.
                iIndirizzoEsteso = dr.GetOrdinal("RINDI");
                iNazione = dr.GetOrdinal("CNAZI");
                iNrTelefono = dr.GetOrdinal("CNTEL");
                iProvincia = dr.GetOrdinal("CPROV");
                iRegione = dr.GetOrdinal("CREGI");
                // The registered-office column, whose value is compared with 'S' when the row is
                // mapped.
                iSedeLegale = dr.GetOrdinal("BUSAT_XSDLG");
                // For PerCliente the agent is described by code, internal code and business name
                // only. The agent's names and natural-person flag are left unread in this mode.
                iCodiceInternoAgente = dr.GetOrdinal("CANAG_SAGEN");
                iCodiceAgente = dr.GetOrdinal("CAGEN");
                iRagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
            {

                // PerCliente_XPagina resolves only these three agent columns here. Its customer
                // identity columns were already resolved in the shared PerCliente block above.
                iCodiceInternoAgente = dr.GetOrdinal("CANAG_SAGEN");
                iCodiceAgente = dr.GetOrdinal("CAGEN");
                iRagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
            }
            else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
            {
                //agente
                iCodiceInternoAgente = dr.GetOrdinal("CANAG_SAGEN");
                // PerAgente resolves no customer or article column, so rows in this mode carry
                // only agent data and the statistics.
                iCodiceAgente = dr.GetOrdinal("CAGEN");
                // The agent's natural-person flag has its own column, BPEFI_OPEGI_A, distinct from
                // the customer's BPEFI_OPEGI.
                iPersonaFisicaAgente = dr.GetOrdinal("BPEFI_OPEGI_A");
                iRagioneSocialeAgente = dr.GetOrdinal("TRASO_SAGEN");
                // Agent first name and surname come from the _SAGEN columns, the same suffix used
                // by the agent business name.
                iNomeAgente = dr.GetOrdinal("RNOME_SAGEN");
                iCognomeAgente = dr.GetOrdinal("RCOGN_SAGEN");
            }

            // Alternative-unit quantities are read only when asked for. The A and B blocks follow
            // the same month naming as the base quantities.
            if (IsGetInfoXUMAlternativa)
            {
                // Current-year alternative-unit quantities, months 01 to 12, from the
                // QMOMA_mmA_UMALT columns.
                iQtaUMAlt01A = dr.GetOrdinal("QMOMA_01A_UMALT");
                iQtaUMAlt02A = dr.GetOrdinal("QMOMA_02A_UMALT");
                iQtaUMAlt03A = dr.GetOrdinal("QMOMA_03A_UMALT");
                iQtaUMAlt04A = dr.GetOrdinal("QMOMA_04A_UMALT");
                iQtaUMAlt05A = dr.GetOrdinal("QMOMA_05A_UMALT");
                iQtaUMAlt06A = dr.GetOrdinal("QMOMA_06A_UMALT");
                iQtaUMAlt07A = dr.GetOrdinal("QMOMA_07A_UMALT");
                iQtaUMAlt08A = dr.GetOrdinal("QMOMA_08A_UMALT");
                iQtaUMAlt09A = dr.GetOrdinal("QMOMA_09A_UMALT");
                iQtaUMAlt10A = dr.GetOrdinal("QMOMA_10A_UMALT");
                iQtaUMAlt11A = dr.GetOrdinal("QMOMA_11A_UMALT");
                iQtaUMAlt12A = dr.GetOrdinal("QMOMA_12A_UMALT");

                // Previous-year alternative-unit quantities, stored later in AnnoPrecedente.
                iQtaUMAlt01B = dr.GetOrdinal("QMOMA_01B_UMALT");
                iQtaUMAlt02B = dr.GetOrdinal("QMOMA_02B_UMALT");
                iQtaUMAlt03B = dr.GetOrdinal("QMOMA_03B_UMALT");
                iQtaUMAlt04B = dr.GetOrdinal("QMOMA_04B_UMALT");
                iQtaUMAlt05B = dr.GetOrdinal("QMOMA_05B_UMALT");
                iQtaUMAlt06B = dr.GetOrdinal("QMOMA_06B_UMALT");
                iQtaUMAlt07B = dr.GetOrdinal("QMOMA_07B_UMALT");
                iQtaUMAlt08B = dr.GetOrdinal("QMOMA_08B_UMALT");
                iQtaUMAlt09B = dr.GetOrdinal("QMOMA_09B_UMALT");
                iQtaUMAlt10B = dr.GetOrdinal("QMOMA_10B_UMALT");
                iQtaUMAlt11B = dr.GetOrdinal("QMOMA_11B_UMALT");
                iQtaUMAlt12B = dr.GetOrdinal("QMOMA_12B_UMALT");

                // Alternative-unit quantities for two years back, stored later in Anno2Precedente.
                iQtaUMAlt01C = dr.GetOrdinal("QMOMA_01C_UMALT");
                iQtaUMAlt02C = dr.GetOrdinal("QMOMA_02C_UMALT");
                iQtaUMAlt03C = dr.GetOrdinal("QMOMA_03C_UMALT");
                iQtaUMAlt04C = dr.GetOrdinal("QMOMA_04C_UMALT");
                iQtaUMAlt05C = dr.GetOrdinal("QMOMA_05C_UMALT");
                iQtaUMAlt06C = dr.GetOrdinal("QMOMA_06C_UMALT");
                iQtaUMAlt07C = dr.GetOrdinal("QMOMA_07C_UMALT");
                iQtaUMAlt08C = dr.GetOrdinal("QMOMA_08C_UMALT");
                iQtaUMAlt09C = dr.GetOrdinal("QMOMA_09C_UMALT");
                iQtaUMAlt10C = dr.GetOrdinal("QMOMA_10C_UMALT");
                iQtaUMAlt11C = dr.GetOrdinal("QMOMA_11C_UMALT");
                iQtaUMAlt12C = dr.GetOrdinal("QMOMA_12C_UMALT");
            }
            //anno corrente
            //qta
            iQta01A = dr.GetOrdinal("QMOMA_01A");
            // Base quantity and value ordinals for all three years are resolved in every mode and
            // under every flag. Every query passed here must therefore return all 72 QMOMA and
            // AVALU month columns. Because lookup is by name, a column's position in the SELECT
            // list does not matter, only its name.
            iQta02A = dr.GetOrdinal("QMOMA_02A");
            iQta03A = dr.GetOrdinal("QMOMA_03A");
            iQta04A = dr.GetOrdinal("QMOMA_04A");
            iQta05A = dr.GetOrdinal("QMOMA_05A");
            iQta06A = dr.GetOrdinal("QMOMA_06A");
            iQta07A = dr.GetOrdinal("QMOMA_07A");
            iQta08A = dr.GetOrdinal("QMOMA_08A");
            iQta09A = dr.GetOrdinal("QMOMA_09A");
            iQta10A = dr.GetOrdinal("QMOMA_10A");
            iQta11A = dr.GetOrdinal("QMOMA_11A");
            iQta12A = dr.GetOrdinal("QMOMA_12A");

            //valore
            iVal01A = dr.GetOrdinal("AVALU_01A");
            // Current-year values: AVALU_mmA ends up in AnnoCorrente.Fatturato[mm - 1].Valore.
            iVal02A = dr.GetOrdinal("AVALU_02A");
            iVal03A = dr.GetOrdinal("AVALU_03A");
            iVal04A = dr.GetOrdinal("AVALU_04A");
            iVal05A = dr.GetOrdinal("AVALU_05A");
            iVal06A = dr.GetOrdinal("AVALU_06A");
            iVal07A = dr.GetOrdinal("AVALU_07A");
            iVal08A = dr.GetOrdinal("AVALU_08A");
            iVal09A = dr.GetOrdinal("AVALU_09A");
            iVal10A = dr.GetOrdinal("AVALU_10A");
            iVal11A = dr.GetOrdinal("AVALU_11A");
            iVal12A = dr.GetOrdinal("AVALU_12A");
            //(14) anno precedente
            //qta
            iQta01B = dr.GetOrdinal("QMOMA_01B");
            // Previous-year quantities. In cumulative mode one of these twelve slots is later
            // replaced by the QMOMA_00B total.
            iQta02B = dr.GetOrdinal("QMOMA_02B");
            iQta03B = dr.GetOrdinal("QMOMA_03B");
            iQta04B = dr.GetOrdinal("QMOMA_04B");
            iQta05B = dr.GetOrdinal("QMOMA_05B");
            iQta06B = dr.GetOrdinal("QMOMA_06B");
            iQta07B = dr.GetOrdinal("QMOMA_07B");
            iQta08B = dr.GetOrdinal("QMOMA_08B");
            iQta09B = dr.GetOrdinal("QMOMA_09B");
            iQta10B = dr.GetOrdinal("QMOMA_10B");
            iQta11B = dr.GetOrdinal("QMOMA_11B");
            iQta12B = dr.GetOrdinal("QMOMA_12B");
            //valore
            iVal01B = dr.GetOrdinal("AVALU_01B");
            // Previous-year values. In cumulative mode the final-month slot is later replaced by
            // AVALU_00B.
            iVal02B = dr.GetOrdinal("AVALU_02B");
            iVal03B = dr.GetOrdinal("AVALU_03B");
            iVal04B = dr.GetOrdinal("AVALU_04B");
            iVal05B = dr.GetOrdinal("AVALU_05B");
            iVal06B = dr.GetOrdinal("AVALU_06B");
            iVal07B = dr.GetOrdinal("AVALU_07B");
            iVal08B = dr.GetOrdinal("AVALU_08B");
            iVal09B = dr.GetOrdinal("AVALU_09B");
            iVal10B = dr.GetOrdinal("AVALU_10B");
            iVal11B = dr.GetOrdinal("AVALU_11B");
            iVal12B = dr.GetOrdinal("AVALU_12B");
            //(15) anno n-2
            //qta
            iQta01C = dr.GetOrdinal("QMOMA_01C");
            // Quantities for two years back. In cumulative mode the final-month slot is later
            // replaced by QMOMA_00C.
            iQta02C = dr.GetOrdinal("QMOMA_02C");
            iQta03C = dr.GetOrdinal("QMOMA_03C");
            iQta04C = dr.GetOrdinal("QMOMA_04C");
            iQta05C = dr.GetOrdinal("QMOMA_05C");
            iQta06C = dr.GetOrdinal("QMOMA_06C");
            iQta07C = dr.GetOrdinal("QMOMA_07C");
            iQta08C = dr.GetOrdinal("QMOMA_08C");
            iQta09C = dr.GetOrdinal("QMOMA_09C");
            iQta10C = dr.GetOrdinal("QMOMA_10C");
            iQta11C = dr.GetOrdinal("QMOMA_11C");
            iQta12C = dr.GetOrdinal("QMOMA_12C");
            //valore
            iVal01C = dr.GetOrdinal("AVALU_01C");
            // Values for two years back. In cumulative mode the final-month slot is later replaced
            // by AVALU_00C.
            iVal02C = dr.GetOrdinal("AVALU_02C");
            iVal03C = dr.GetOrdinal("AVALU_03C");
            iVal04C = dr.GetOrdinal("AVALU_04C");
            iVal05C = dr.GetOrdinal("AVALU_05C");
            iVal06C = dr.GetOrdinal("AVALU_06C");
            iVal07C = dr.GetOrdinal("AVALU_07C");
            iVal08C = dr.GetOrdinal("AVALU_08C");
            iVal09C = dr.GetOrdinal("AVALU_09C");
            iVal10C = dr.GetOrdinal("AVALU_10C");
            iVal11C = dr.GetOrdinal("AVALU_11C");
            iVal12C = dr.GetOrdinal("AVALU_12C");
            // Cost columns are needed only for margin figures. Without the flag, ValoreAlCosto is
            // left as StatisticaVenduto sets it.
            if (IsRecuperaCostoEMargine)
            {
                // Current-year costs. With the cost flag on, all 36 ACOST month columns must be in
                // the result, or GetOrdinal fails before the first row.
                iCosto01A = dr.GetOrdinal("ACOST_01A");
                iCosto02A = dr.GetOrdinal("ACOST_02A");
                iCosto03A = dr.GetOrdinal("ACOST_03A");
                iCosto04A = dr.GetOrdinal("ACOST_04A");
                iCosto05A = dr.GetOrdinal("ACOST_05A");
                iCosto06A = dr.GetOrdinal("ACOST_06A");
                iCosto07A = dr.GetOrdinal("ACOST_07A");
                iCosto08A = dr.GetOrdinal("ACOST_08A");
                iCosto09A = dr.GetOrdinal("ACOST_09A");
                iCosto10A = dr.GetOrdinal("ACOST_10A");
                iCosto11A = dr.GetOrdinal("ACOST_11A");
                iCosto12A = dr.GetOrdinal("ACOST_12A");

                // Previous-year costs. In cumulative mode the final-month slot is later replaced
                // by ACOST_00B.
                iCosto01B = dr.GetOrdinal("ACOST_01B");
                iCosto02B = dr.GetOrdinal("ACOST_02B");
                iCosto03B = dr.GetOrdinal("ACOST_03B");
                iCosto04B = dr.GetOrdinal("ACOST_04B");
                iCosto05B = dr.GetOrdinal("ACOST_05B");
                iCosto06B = dr.GetOrdinal("ACOST_06B");
                iCosto07B = dr.GetOrdinal("ACOST_07B");
                iCosto08B = dr.GetOrdinal("ACOST_08B");
                iCosto09B = dr.GetOrdinal("ACOST_09B");
                iCosto10B = dr.GetOrdinal("ACOST_10B");
                iCosto11B = dr.GetOrdinal("ACOST_11B");
                iCosto12B = dr.GetOrdinal("ACOST_12B");

                // Costs for two years back. In cumulative mode the final-month slot is later
                // replaced by ACOST_00C.
                iCosto01C = dr.GetOrdinal("ACOST_01C");
                iCosto02C = dr.GetOrdinal("ACOST_02C");
                iCosto03C = dr.GetOrdinal("ACOST_03C");
                iCosto04C = dr.GetOrdinal("ACOST_04C");
                iCosto05C = dr.GetOrdinal("ACOST_05C");
                iCosto06C = dr.GetOrdinal("ACOST_06C");
                iCosto07C = dr.GetOrdinal("ACOST_07C");
                iCosto08C = dr.GetOrdinal("ACOST_08C");
                iCosto09C = dr.GetOrdinal("ACOST_09C");
                iCosto10C = dr.GetOrdinal("ACOST_10C");
                iCosto11C = dr.GetOrdinal("ACOST_11C");
                iCosto12C = dr.GetOrdinal("ACOST_12C");
            }

            // The 00 columns carry the cumulative totals of the two previous years up to the final
            // month. They are used only when those years are shown cumulatively.
            if (IsMeseFinaleAnniPrecedentiAlMontante)
            {
                // Only the quantity and value totals are resolved here. The cost and
                // alternative-unit totals each need a second flag and are resolved in the blocks
                // that follow.
                iQta00B = dr.GetOrdinal("QMOMA_00B");
                iVal00B = dr.GetOrdinal("AVALU_00B");
                iQta00C = dr.GetOrdinal("QMOMA_00C");
                iVal00C = dr.GetOrdinal("AVALU_00C");
            }

            // Cumulative cost columns are needed only when both cost and cumulative mode are on,
            // matching the reads inside the loop.
            if (IsRecuperaCostoEMargine & IsMeseFinaleAnniPrecedentiAlMontante)
            {
                // Cost totals for years B and C. No ACOST_00A is ever read.
                iCosto00B = dr.GetOrdinal("ACOST_00B");
                iCosto00C = dr.GetOrdinal("ACOST_00C");
            }

            // Cumulative alternative-unit columns are needed only when both flags are on.
            if (IsGetInfoXUMAlternativa & IsMeseFinaleAnniPrecedentiAlMontante)
            {
                // Alternative-unit totals for years B and C. These two ordinals are read in two
                // places in each row: once in the cumulative block and again after the monthly
                // alternative-unit reads.
                iQtaUMAlt00B = dr.GetOrdinal("QMOMA_00B_UMALT");
                iQtaUMAlt00C = dr.GetOrdinal("QMOMA_00C_UMALT");
            }



            // Rows are mapped in reader order, and the list keeps that order.
            while (dr.Read())
            {
                // The shared flag is cleared before breaking so that the next read through this
                // layer starts uninterrupted. The rows already mapped are still returned, so a
                // cancelled call yields a partial list rather than an error.
                if (Ambiente.isForzaInterruzioneDAL) { Ambiente.isForzaInterruzioneDAL = false; break; }

                // A fresh object is made for each row. The code relies on it already holding
                // AnnoCorrente, AnnoPrecedente and Anno2Precedente, each with Fatturato entries at
                // indexes 0 to 11, because the reads below index them without creating them.
                StatisticaVenduto fel = new StatisticaVenduto();
                // Modes 0 and 3 both carry the customer identity. Mode 3 then adds only the agent
                // codes further down.
                if ((TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente) | (TipoEstrazione==(int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina))
                {
                    // The internal customer code is read as text through the indexer.
                    // Convert.ToString turns a NULL cell into an empty string, not null.
                    fel.CodiceInternoCliente = Convert.ToString(dr[iCodiceInternoCliente]);
                    // 'S' means natural person. Convert.ToString turns a NULL into an empty
                    // string, so NULL reads as false here.
                    fel.isPersonaFisicaOGiuridica = Convert.ToString(dr[iPersonaFisica]) == "S";
                    // Code, business name and names are copied as they are. A natural person's row
                    // still fills RagioneSociale, and a legal person's row still fills Nome and
                    // Cognome, with whatever the columns hold.
                    fel.CodiceCliente = Convert.ToString(dr[iCodiceCliente]);
                    fel.RagioneSociale = Convert.ToString(dr[iRagioneSociale]);
                    fel.Nome = Convert.ToString(dr[iNome]);
                    fel.Cognome = Convert.ToString(dr[iCognome]);
                }
                else if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerArticolo)
                {

                    // Article fields are read only in PerArticolo, using the ordinals resolved in
                    // the matching block before the loop.
                    fel.CodiceInternoArticolo = Convert.ToString(dr[iCodiceInternoArticolo]);
                    fel.CodiceArticolo = Convert.ToString(dr[iCodiceArticolo]);
                    fel.DescrizioneArticolo = Convert.ToString(dr[iDescrizioneArticolo]);

                    // Unit, type, brand, state and typology codes are copied as strings, so a NULL
                    // code becomes an empty string.
                    fel.UMArticolo = Convert.ToString(dr[iUMArticolo]);
                    fel.CodiceTipoArticolo = Convert.ToString(dr[iTipoArticolo]);
                    fel.CodiceMarcaArticolo = Convert.ToString(dr[iMarcaArticolo]);
                    fel.CodiceStatoArticolo = Convert.ToString(dr[iStatoArticolo]);
                    fel.CodiceTipoTipologiaArticolo = Convert.ToString(dr[iTipoTipologiaArticolo]);

                    // Storage category and supplier article code complete the article description
                    // of the row.
                    fel.CodiceCategoriaDiStoccaggio = Convert.ToString(dr[iCategoriaDiStoccaggio]);
                    fel.CodiceArticoloFornitore = Convert.ToString(dr[iArticoloFornitore]);

                }

                // Address fields and agent codes are filled only for mode 0; mode 3 fills agent
                // codes in its own block.
                if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente)
                {
                    //cliente
                    fel.CAP = Convert.ToString(dr[iCAP]);
                    // Each address field is copied as a string, with an empty string for a NULL
                    // column.
                    fel.Citta = Convert.ToString(dr[iCitta]);
                    fel.CodiceIndirizzoCliente = Convert.ToString(dr[iCodiceIndirizzoCliente]);
                    fel.Comune = Convert.ToString(dr[iComune]);
                    fel.DescrizioneIndirizzo = Convert.ToString(dr[iDescrizioneIndirizzo]);
                    fel.IndirizzoEsteso = Convert.ToString(dr[iIndirizzoEsteso]);
                    fel.Nazione = Convert.ToString(dr[iNazione]);
                    fel.NrTelefono = Convert.ToString(dr[iNrTelefono]);
                    fel.Provincia = Convert.ToString(dr[iProvincia]);
                    fel.Regione = Convert.ToString(dr[iRegione]);
                    // The registered-office flag is true only for 'S'.
                    fel.IsSedeLegale = Convert.ToString(dr[iSedeLegale]) == "S";
                    // The agent fields for PerCliente come from the same three columns that
                    // PerCliente_XPagina reads just below.
                    fel.CodiceInternoAgente = Convert.ToString(dr[iCodiceInternoAgente]);
                    fel.CodiceAgente = Convert.ToString(dr[iCodiceAgente]);
                    fel.RagioneSocialeAgente = Convert.ToString(dr[iRagioneSocialeAgente]);
                }

                // This is a separate if, not an else-if, so the test runs on every row; only
                // PerCliente_XPagina rows enter it.
                if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerCliente_XPagina)
                {
                    //cliente primo step
                    fel.CodiceInternoAgente = Convert.ToString(dr[iCodiceInternoAgente]);
                    // Agent code and business name complete the PerCliente_XPagina row, next to
                    // the customer identity set earlier in the shared block.
                    fel.CodiceAgente = Convert.ToString(dr[iCodiceAgente]);
                    fel.RagioneSocialeAgente = Convert.ToString(dr[iRagioneSocialeAgente]);
                }

                // Mode 4 rows describe an agent, so the natural-person flag and the names come
                // from the agent-specific columns.
                if (TipoEstrazione == (int)TipoEstrazioneVendutoOrdinato.PerAgente)
                {
                    // The agent codes are read first, then the natural-person flag and the three
                    // name fields.
                    fel.CodiceInternoAgente = Convert.ToString(dr[iCodiceInternoAgente]);
                    fel.CodiceAgente = Convert.ToString(dr[iCodiceAgente]);
                    // Same 'S' rule as for customers, read from the agent column.
                    fel.isPersonaFisicaOGiuridicaAgente = Convert.ToString(dr[iPersonaFisicaAgente]) == "S";
                    // Name, surname and business name of the agent are all copied, whatever the
                    // natural-person flag says.
                    fel.NomeAgente = Convert.ToString(dr[iNomeAgente]);
                    fel.CognomeAgente = Convert.ToString(dr[iCognomeAgente]);
                    fel.RagioneSocialeAgente = Convert.ToString(dr[iRagioneSocialeAgente]);
                }

                // The monthly figures for all three years are always read, whatever the mode,
                // because the query always returns them.
                fel.AnnoCorrente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(iQta01A, dr);
                // SQLUtility.GetValue_decimal reads each column of the current row by its ordinal.
                // Month 01 goes to index 0 and month 12 to index 11.
                fel.AnnoCorrente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(iQta02A, dr);
                fel.AnnoCorrente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(iQta03A, dr);
                fel.AnnoCorrente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(iQta04A, dr);
                fel.AnnoCorrente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(iQta05A, dr);
                fel.AnnoCorrente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(iQta06A, dr);
                fel.AnnoCorrente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(iQta07A, dr);
                fel.AnnoCorrente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(iQta08A, dr);
                fel.AnnoCorrente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(iQta09A, dr);
                fel.AnnoCorrente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(iQta10A, dr);
                fel.AnnoCorrente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(iQta11A, dr);
                fel.AnnoCorrente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(iQta12A, dr);

                // Current-year values, with the same index rule as the quantities above.
                fel.AnnoCorrente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(iVal01A, dr);
                fel.AnnoCorrente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(iVal02A, dr);
                fel.AnnoCorrente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(iVal03A, dr);
                fel.AnnoCorrente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(iVal04A, dr);
                fel.AnnoCorrente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(iVal05A, dr);
                fel.AnnoCorrente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(iVal06A, dr);
                fel.AnnoCorrente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(iVal07A, dr);
                fel.AnnoCorrente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(iVal08A, dr);
                fel.AnnoCorrente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(iVal09A, dr);
                fel.AnnoCorrente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(iVal10A, dr);
                fel.AnnoCorrente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(iVal11A, dr);
                fel.AnnoCorrente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(iVal12A, dr);

                // Year B quantities. In cumulative mode the slot MeseFinale - 1 of this array is
                // overwritten further down in the same row.
                fel.AnnoPrecedente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(iQta01B, dr);
                fel.AnnoPrecedente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(iQta02B, dr);
                fel.AnnoPrecedente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(iQta03B, dr);
                fel.AnnoPrecedente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(iQta04B, dr);
                fel.AnnoPrecedente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(iQta05B, dr);
                fel.AnnoPrecedente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(iQta06B, dr);
                fel.AnnoPrecedente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(iQta07B, dr);
                fel.AnnoPrecedente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(iQta08B, dr);
                fel.AnnoPrecedente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(iQta09B, dr);
                fel.AnnoPrecedente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(iQta10B, dr);
                fel.AnnoPrecedente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(iQta11B, dr);
                fel.AnnoPrecedente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(iQta12B, dr);

                // Year B values, with the same later overwrite of the final month in cumulative
                // mode.
                fel.AnnoPrecedente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(iVal01B, dr);
                fel.AnnoPrecedente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(iVal02B, dr);
                fel.AnnoPrecedente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(iVal03B, dr);
                fel.AnnoPrecedente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(iVal04B, dr);
                fel.AnnoPrecedente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(iVal05B, dr);
                fel.AnnoPrecedente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(iVal06B, dr);
                fel.AnnoPrecedente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(iVal07B, dr);
                fel.AnnoPrecedente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(iVal08B, dr);
                fel.AnnoPrecedente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(iVal09B, dr);
                fel.AnnoPrecedente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(iVal10B, dr);
                fel.AnnoPrecedente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(iVal11B, dr);
                fel.AnnoPrecedente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(iVal12B, dr);

                // Year C quantities, written to Anno2Precedente and later overwritten at the final
                // month in cumulative mode.
                fel.Anno2Precedente.Fatturato[0].Quantita = SQLUtility.GetValue_decimal(iQta01C, dr);
                fel.Anno2Precedente.Fatturato[1].Quantita = SQLUtility.GetValue_decimal(iQta02C, dr);
                fel.Anno2Precedente.Fatturato[2].Quantita = SQLUtility.GetValue_decimal(iQta03C, dr);
                fel.Anno2Precedente.Fatturato[3].Quantita = SQLUtility.GetValue_decimal(iQta04C, dr);
                fel.Anno2Precedente.Fatturato[4].Quantita = SQLUtility.GetValue_decimal(iQta05C, dr);
                fel.Anno2Precedente.Fatturato[5].Quantita = SQLUtility.GetValue_decimal(iQta06C, dr);
                fel.Anno2Precedente.Fatturato[6].Quantita = SQLUtility.GetValue_decimal(iQta07C, dr);
                fel.Anno2Precedente.Fatturato[7].Quantita = SQLUtility.GetValue_decimal(iQta08C, dr);
                fel.Anno2Precedente.Fatturato[8].Quantita = SQLUtility.GetValue_decimal(iQta09C, dr);
                fel.Anno2Precedente.Fatturato[9].Quantita = SQLUtility.GetValue_decimal(iQta10C, dr);
                fel.Anno2Precedente.Fatturato[10].Quantita = SQLUtility.GetValue_decimal(iQta11C, dr);
                fel.Anno2Precedente.Fatturato[11].Quantita = SQLUtility.GetValue_decimal(iQta12C, dr);

                // Year C values. This is the last of the base monthly reads that happen in every
                // mode.
                fel.Anno2Precedente.Fatturato[0].Valore = SQLUtility.GetValue_decimal(iVal01C, dr);
                fel.Anno2Precedente.Fatturato[1].Valore = SQLUtility.GetValue_decimal(iVal02C, dr);
                fel.Anno2Precedente.Fatturato[2].Valore = SQLUtility.GetValue_decimal(iVal03C, dr);
                fel.Anno2Precedente.Fatturato[3].Valore = SQLUtility.GetValue_decimal(iVal04C, dr);
                fel.Anno2Precedente.Fatturato[4].Valore = SQLUtility.GetValue_decimal(iVal05C, dr);
                fel.Anno2Precedente.Fatturato[5].Valore = SQLUtility.GetValue_decimal(iVal06C, dr);
                fel.Anno2Precedente.Fatturato[6].Valore = SQLUtility.GetValue_decimal(iVal07C, dr);
                fel.Anno2Precedente.Fatturato[7].Valore = SQLUtility.GetValue_decimal(iVal08C, dr);
                fel.Anno2Precedente.Fatturato[8].Valore = SQLUtility.GetValue_decimal(iVal09C, dr);
                fel.Anno2Precedente.Fatturato[9].Valore = SQLUtility.GetValue_decimal(iVal10C, dr);
                fel.Anno2Precedente.Fatturato[10].Valore = SQLUtility.GetValue_decimal(iVal11C, dr);
                fel.Anno2Precedente.Fatturato[11].Valore = SQLUtility.GetValue_decimal(iVal12C, dr);


                // This block reads the same ordinals that were set under the same flag above.
                if (IsRecuperaCostoEMargine)
                {
                    // ValoreAlCosto is set month by month for all three years from the ACOST
                    // columns. When the cost flag is false, no ValoreAlCosto is written anywhere
                    // in the row.
                    fel.AnnoCorrente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto01A, dr);
                    fel.AnnoCorrente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto02A, dr);
                    fel.AnnoCorrente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto03A, dr);
                    fel.AnnoCorrente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto04A, dr);
                    fel.AnnoCorrente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto05A, dr);
                    fel.AnnoCorrente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto06A, dr);
                    fel.AnnoCorrente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto07A, dr);
                    fel.AnnoCorrente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto08A, dr);
                    fel.AnnoCorrente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto09A, dr);
                    fel.AnnoCorrente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto10A, dr);
                    fel.AnnoCorrente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto11A, dr);
                    fel.AnnoCorrente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto12A, dr);

                    // Year B costs. With both the cost and cumulative flags on, the final-month
                    // slot is replaced by ACOST_00B below.
                    fel.AnnoPrecedente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto01B, dr);
                    fel.AnnoPrecedente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto02B, dr);
                    fel.AnnoPrecedente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto03B, dr);
                    fel.AnnoPrecedente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto04B, dr);
                    fel.AnnoPrecedente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto05B, dr);
                    fel.AnnoPrecedente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto06B, dr);
                    fel.AnnoPrecedente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto07B, dr);
                    fel.AnnoPrecedente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto08B, dr);
                    fel.AnnoPrecedente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto09B, dr);
                    fel.AnnoPrecedente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto10B, dr);
                    fel.AnnoPrecedente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto11B, dr);
                    fel.AnnoPrecedente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto12B, dr);

                    // Year C costs. With both flags on, the final-month slot is replaced by
                    // ACOST_00C below.
                    fel.Anno2Precedente.Fatturato[0].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto01C, dr);
                    fel.Anno2Precedente.Fatturato[1].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto02C, dr);
                    fel.Anno2Precedente.Fatturato[2].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto03C, dr);
                    fel.Anno2Precedente.Fatturato[3].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto04C, dr);
                    fel.Anno2Precedente.Fatturato[4].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto05C, dr);
                    fel.Anno2Precedente.Fatturato[5].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto06C, dr);
                    fel.Anno2Precedente.Fatturato[6].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto07C, dr);
                    fel.Anno2Precedente.Fatturato[7].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto08C, dr);
                    fel.Anno2Precedente.Fatturato[8].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto09C, dr);
                    fel.Anno2Precedente.Fatturato[9].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto10C, dr);
                    fel.Anno2Precedente.Fatturato[10].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto11C, dr);
                    fel.Anno2Precedente.Fatturato[11].ValoreAlCosto = SQLUtility.GetValue_decimal(iCosto12C, dr);
                }



                // In cumulative mode, the month at the final index of the two previous years is
                // overwritten with the cumulative total from the 00 columns. This is why it runs
                // after the monthly reads. For example, with MeseFinale = 5, LIndice is 4, and May
                // of years B and C holds the total from the 00 columns instead of the single
                // month.
                if (IsMeseFinaleAnniPrecedentiAlMontante)
                {
                    //anno prec a montante
                    //qta
                    qtaMontanteB = SQLUtility.GetValue_decimal(iQta00B, dr);
                    // MeseFinale must be between 1 and 12. Any other value makes LIndice fall
                    // outside Fatturato's 0..11 range and the assignment below throws.
                    LIndice = MeseFinale - 1;
                    //valore
                    valMontanteB = SQLUtility.GetValue_decimal(iVal00B, dr);
                    //anno n-2
                    //qta
                    qtaMontanteC = SQLUtility.GetValue_decimal(iQta00C, dr);
                    //valore
                    valMontanteC = SQLUtility.GetValue_decimal(iVal00C, dr);
                    // Only quantity and value are always replaced. Cost and alternative-unit
                    // quantity are replaced only when their own flags are on as well.
                    fel.AnnoPrecedente.Fatturato[LIndice].Quantita = qtaMontanteB;
                    // For example, with MeseFinale = 12, LIndice is 11, so December of years B and
                    // C holds the totals, while months 1 to 11 keep their own monthly figures.
                    // Year A is never touched here.
                    fel.AnnoPrecedente.Fatturato[LIndice].Valore = valMontanteB;
                    fel.Anno2Precedente.Fatturato[LIndice].Quantita = qtaMontanteC;
                    fel.Anno2Precedente.Fatturato[LIndice].Valore = valMontanteC;

                    // When both flags are on, the totals written inside this block are replaced by
                    // the monthly alternative-unit reads further down, then restored by the last
                    // two assignments of that later block.
                    if (IsGetInfoXUMAlternativa)
                    {
                        // These are the ordinals resolved only when both the alternative-unit flag
                        // and the cumulative flag are true, which is exactly when this branch
                        // runs.
                        qtaUMAltMontanteB = SQLUtility.GetValue_decimal(iQtaUMAlt00B, dr);
                        qtaUMAltMontanteC = SQLUtility.GetValue_decimal(iQtaUMAlt00C, dr);
                        fel.AnnoPrecedente.Fatturato[LIndice].QuantitaInUMAlternativa = qtaUMAltMontanteB;
                        fel.Anno2Precedente.Fatturato[LIndice].QuantitaInUMAlternativa = qtaUMAltMontanteC;
                    }




                    // This runs only when the cost ordinals for the 00 columns were resolved,
                    // because both flags are on.
                    if (IsRecuperaCostoEMargine)
                    {
                        // Reads ACOST_00B and ACOST_00C and writes them over the monthly cost
                        // already set in this row at the same LIndice slot.
                        costoMontanteB = SQLUtility.GetValue_decimal(iCosto00B, dr);
                        costoMontanteC = SQLUtility.GetValue_decimal(iCosto00C, dr);
                        fel.AnnoPrecedente.Fatturato[LIndice].ValoreAlCosto = costoMontanteB;
                        fel.Anno2Precedente.Fatturato[LIndice].ValoreAlCosto = costoMontanteC;
                    }
                }

                // The monthly alternative-unit quantities for all three years are written here,
                // after the cumulative block.
                if (IsGetInfoXUMAlternativa)
                {
                    // Current-year alternative-unit quantities. Year A has no cumulative override,
                    // so these values stay as read.
                    fel.AnnoCorrente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt01A, dr);
                    fel.AnnoCorrente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt02A, dr);
                    fel.AnnoCorrente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt03A, dr);
                    fel.AnnoCorrente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt04A, dr);
                    fel.AnnoCorrente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt05A, dr);
                    fel.AnnoCorrente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt06A, dr);
                    fel.AnnoCorrente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt07A, dr);
                    fel.AnnoCorrente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt08A, dr);
                    fel.AnnoCorrente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt09A, dr);
                    fel.AnnoCorrente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt10A, dr);
                    fel.AnnoCorrente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt11A, dr);
                    fel.AnnoCorrente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt12A, dr);

                    // Year B: this writes every slot, including the final-month slot that the
                    // cumulative block filled earlier in this row.
                    fel.AnnoPrecedente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt01B, dr);
                    fel.AnnoPrecedente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt02B, dr);
                    fel.AnnoPrecedente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt03B, dr);
                    fel.AnnoPrecedente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt04B, dr);
                    fel.AnnoPrecedente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt05B, dr);
                    fel.AnnoPrecedente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt06B, dr);
                    fel.AnnoPrecedente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt07B, dr);
                    fel.AnnoPrecedente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt08B, dr);
                    fel.AnnoPrecedente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt09B, dr);
                    fel.AnnoPrecedente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt10B, dr);
                    fel.AnnoPrecedente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt11B, dr);
                    fel.AnnoPrecedente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt12B, dr);

                    // Year C: the same full overwrite of all twelve slots, including the
                    // final-month slot.
                    fel.Anno2Precedente.Fatturato[0].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt01C, dr);
                    fel.Anno2Precedente.Fatturato[1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt02C, dr);
                    fel.Anno2Precedente.Fatturato[2].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt03C, dr);
                    fel.Anno2Precedente.Fatturato[3].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt04C, dr);
                    fel.Anno2Precedente.Fatturato[4].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt05C, dr);
                    fel.Anno2Precedente.Fatturato[5].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt06C, dr);
                    fel.Anno2Precedente.Fatturato[6].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt07C, dr);
                    fel.Anno2Precedente.Fatturato[7].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt08C, dr);
                    fel.Anno2Precedente.Fatturato[8].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt09C, dr);
                    fel.Anno2Precedente.Fatturato[9].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt10C, dr);
                    fel.Anno2Precedente.Fatturato[10].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt11C, dr);
                    fel.Anno2Precedente.Fatturato[11].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt12C, dr);

                    // In cumulative mode the final month of years B and C keeps the cumulative total.
                    if (IsMeseFinaleAnniPrecedentiAlMontante)
                    {
                        // Without these two assignments, the monthly values written just above
                        // would replace the cumulative alternative-unit totals at the final month.
                        // MeseFinale - 1 here is the same slot as LIndice, so the same 1 to 12
                        // range applies.
                        fel.AnnoPrecedente.Fatturato[MeseFinale - 1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt00B, dr);
                        fel.Anno2Precedente.Fatturato[MeseFinale - 1].QuantitaInUMAlternativa = SQLUtility.GetValue_decimal(iQtaUMAlt00C, dr);
                    }


                }

                // The row is added only after all its fields are set. A break from the cancel flag
                // happens before a new object is created, so no half-filled row is added.
                r.Add(fel);
            }

            // The list holds one entry for each row read before the reader ran out or the
            // interruption flag stopped the loop. It is empty when no row was read, and the reader
            // itself is left for the caller to close.
            return r;
        }
    }
}
