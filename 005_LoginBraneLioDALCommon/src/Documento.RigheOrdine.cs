/*
 * Maps each row of an order-line query into a RigaOrdine, filling line, pricing, article, currency
 * and VAT data and computing rounded net and VAT amounts. Column ordinals are resolved once by
 * name, then the rows are read by position. IsDefinitivoOProvvisorio chooses between the
 * shipment-quantity columns and the elaboration columns. IsEvitaPopolamentoSottoEntita skips the
 * article, currency, VAT and amount work. Optional columns are looked up inside empty catch blocks
 * and marked absent with ordinal 0, which later checks test before reading. The caller's header
 * discounts and header currency drive the rounding of every amount, and the reader is disposed
 * once the row loop has started.
 */
using Login.BraneLio.Entity;
using Login.SQL.Utility;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Login.BraneLio.DAL.Common
{
    /// <summary>
    /// Static helper with no state; each call depends only on its arguments and the reader.
    /// </summary>
    public static partial class Documento
    {

        /// <summary>
        /// Builds one RigaOrdine per row of the reader and returns them in reader order; an empty
        /// result set gives an empty list. The reader is always disposed before returning or
        /// throwing, so the caller must not use it afterwards. IsDefinitivoOProvvisorio picks which
        /// quantity or elaboration columns must exist. IsEvitaPopolamentoSottoEntita skips the
        /// article, currency and VAT columns and every amount calculation.
        /// </summary>
        public static List<RigaOrdine> GetRigheOrdineFromReader(DbDataReader reader, bool IsDefinitivoOProvvisorio, Int32 IdElaborazione, Int32 ProgressivoElaborazione, bool IsEvitaPopolamentoSottoEntita, GrigliaSconti ScontiTestata, Valuta ValutaTestata)
        {
            // The list is filled in reader order and returned only when every row has been read
            // without error. An exception while reading discards it, so callers never receive a
            // partial set.
            var Righe = new List<RigaOrdine>();

            // Ordinals are looked up once by column name before the loop, and each row is then
            // read by position. These lookups run before the try block. If a required column is
            // missing from the query, GetOrdinal throws straight to the caller, without the
            // wrapping below and without the finally that disposes the reader.
            Int32 ORDINALE_NRIGA = reader.GetOrdinal("NRIGA_DDOCU");
            Int32 ORDINALE_ARTICOLO = reader.GetOrdinal("CARTI");
            Int32 ORDINALE_ARTICOLO_INTERNO = reader.GetOrdinal("OARTI");
            // QMOMA feeds QuantitaImputata, the base quantity for Valore and for QtaTotale.
            Int32 ORDINALE_QTAIMPUTATA = reader.GetOrdinal("QMOMA");
            Int32 ORDINALE_VALUTALISTINO = reader.GetOrdinal("CVALU");
            // Three imputed price columns are read. Only APREZ_IVALU, through PrezzoInValuta,
            // takes part in the amount calculations further down; APREZ and APREZ_IEURO are stored
            // as read.
            Int32 ORDINALE_PREZZOIMPUTATO = reader.GetOrdinal("APREZ");
            Int32 ORDINALE_PREZZOIMPUTATO_VALUTA = reader.GetOrdinal("APREZ_IVALU");
            Int32 ORDINALE_PREZZOIMPUTATO_EURO = reader.GetOrdinal("APREZ_IEURO");
            // The loop writes the list type and list code columns into both the imputed pricing
            // and the standard pricing.
            Int32 ORDINALE_TIPOLISTINOIMPUTATO = reader.GetOrdinal("CTIPO_DLIST");
            Int32 ORDINALE_CODICELISTINOIMPUTATO = reader.GetOrdinal("CLIST");
            // The six imputed columns map in order to ScontoORicarica1 through ScontoORicarica6.
            // The amount formulas read only the combined ScontoORicaricaGlobale of that same
            // object and multiply by it.
            Int32 ORDINALE_SCONTO1IMPUTATO = reader.GetOrdinal("PSCON_ORICA_1");
            Int32 ORDINALE_SCONTO2IMPUTATO = reader.GetOrdinal("PSCON_ORICA_2");
            Int32 ORDINALE_SCONTO3IMPUTATO = reader.GetOrdinal("PSCON_ORICA_3");
            Int32 ORDINALE_SCONTO4IMPUTATO = reader.GetOrdinal("PSCON_ORICA_4");
            Int32 ORDINALE_SCONTO5IMPUTATO = reader.GetOrdinal("PSCON_ORICA_5");
            Int32 ORDINALE_SCONTO6IMPUTATO = reader.GetOrdinal("PSCON_ORICA_6");
            Int32 ORDINALE_CODICEIVAIMPUTATO = reader.GetOrdinal("CAIVA");
            // APREZ_SLIST and the six PSCON_SLIST columns fill PrezzaturaStandard only. No amount
            // in this method is computed from the standard pricing.
            Int32 ORDINALE_PREZZOSTANDARD = reader.GetOrdinal("APREZ_SLIST");
            Int32 ORDINALE_SCONTO1STANDARD = reader.GetOrdinal("PSCON_SLIST_1");
            Int32 ORDINALE_SCONTO2STANDARD = reader.GetOrdinal("PSCON_SLIST_2");
            Int32 ORDINALE_SCONTO3STANDARD = reader.GetOrdinal("PSCON_SLIST_3");
            Int32 ORDINALE_SCONTO4STANDARD = reader.GetOrdinal("PSCON_SLIST_4");
            Int32 ORDINALE_SCONTO5STANDARD = reader.GetOrdinal("PSCON_SLIST_5");
            Int32 ORDINALE_SCONTO6STANDARD = reader.GetOrdinal("PSCON_SLIST_6");
            Int32 ORDINALE_DATACONSEGNA = reader.GetOrdinal("DSCAD_DRIGD");
            Int32 ORDINALE_CODIICEIMBALLO = reader.GetOrdinal("CIMBA");
            Int32 ORDINALE_QTACOLLI = reader.GetOrdinal("QCOLL");
            Int32 ORDINALE_TIPOLOTTO = reader.GetOrdinal("CTIPO_DLOTT");
            Int32 ORDINALE_CODICELOTTO = reader.GetOrdinal("CLOTT");
            // These type and state codes are stored as strings. FlagTipoMerce, read from
            // BTIPO_DMERC, later decides whether the row gets any amounts.
            Int32 ORDINALE_TIPORIGA = reader.GetOrdinal("CTIPO_DRIGD");
            Int32 ORDINALE_FLAGTIPORIGA = reader.GetOrdinal("BTIPO_DRIGD");
            Int32 ORDINALE_FLAGTIPOMERCE = reader.GetOrdinal("BTIPO_DMERC");
            Int32 ORDINALE_STATORIGA = reader.GetOrdinal("CSTAT_DRIGD");
            Int32 ORDINALE_CODICERAGGRUPPAMENTO = reader.GetOrdinal("KRAGG");
            // BSTRN_DIMPE becomes the boolean IsNonImpegnaDisponibilita through
            // SQLUtility.GetBoolean with both extra arguments false, the same call used for every
            // other flag column.
            Int32 ORDINALE_FLAGNONIMPEGNADISPONIBILITA = reader.GetOrdinal("BSTRN_DIMPE");
            Int32 ORDINALE_CODICEARTICOLODIRIFERIMENTO = reader.GetOrdinal("OARTI_XRIFE");
            Int32 ORDINALE_CODICEPROMOZIONE = reader.GetOrdinal("CPROM");
            Int32 ORDINALE_NRIGAPROMOZIONE = reader.GetOrdinal("NRIGA_DPROM");
            Int32 ORDINALE_CODICECOLORE = reader.GetOrdinal("CCOLO");
            Int32 ORDINALE_CODICETAGLIA = reader.GetOrdinal("CTAGL");
            Int32 ORDINALE_CODICEFONDO = reader.GetOrdinal("CFOND");
            Int32 ORDINALE_CODICEFORMA = reader.GetOrdinal("CFORM");
            // NRIGA_DDOCU_R feeds IdRigaDiRiferimento through GetIntOrNull. The separate
            // source-document reference, RigaDiProvenienza, is built only in the elaboration
            // branch from the columns ending in _O.
            Int32 ORDINALE_NRIGA_RIFERIMENTO = reader.GetOrdinal("NRIGA_DDOCU_R");
            // These three packaging columns feed IdImballo, NrImballi and QtaXImballo in every
            // mode. NR_IMBA, looked up after the mode branches, is a separate column for
            // NrImballiVendibili.
            Int32 ORDINALE_NIMBA_DARTI = reader.GetOrdinal("NIMBA_DARTI");
            Int32 ORDINALE_QIMBA = reader.GetOrdinal("QIMBA");
            Int32 ORDINALE_QARTI_NIMB1 = reader.GetOrdinal("QARTI_NIMB1");

            // These ordinals are filled only in the IsDefinitivoOProvvisorio branch and read only
            // under the same flag inside the loop.
            Int32 ORDINALE_QTASALDATA = 0;
            Int32 ORDINALE_QTABOLLETTATA = 0;
            Int32 ORDINALE_QTAPREPARATANONSPEDITA = 0;
            Int32 ORDINALE_QTARESIDUADAPREPARARE = 0;
            Int32 ORDINALE_QTAASSEGNATA = 0;
            Int32 ORDINALE_FLAGCONSEGNATO = 0;

            // These ordinals are filled and read only when IsDefinitivoOProvvisorio is false.
            Int32 ORDINALE_STATOELABORAZIONERIGA = 0;
            Int32 ORDINALE_PREZZOSTANDARD_VALUTA = 0;
            Int32 ORDINALE_PREZZOSTANDARD_EURO = 0;
            Int32 ORDINALE_NOTABREVERIGA = 0;
            Int32 ORDINALE_NOTALUNGARIGA = 0;
            Int32 ORDINALE_NRNUOVOARTICOLO = 0;
            Int32 ORDINALE_CODICEPROVVIGIONE = 0;
            Int32 ORDINALE_CAUSALEDOCUMENTORIFERIMENTO = 0;
            Int32 ORDINALE_ANNODOCUMENTORIFERIMENTO = 0;
            Int32 ORDINALE_NUMERODOCUMENTORIFERIMENTO = 0;
            Int32 ORDINALE_NRIGADOCUMENTORIFERIMENTO = 0;

            // The flag fixes which column set must be present. A missing column of the chosen set
            // makes GetOrdinal throw here. Columns of the other set are never looked up, so they
            // may be absent from the query.
            if (IsDefinitivoOProvvisorio)
            {
                // Five quantity states are read in this mode. Each later gets its own value array,
                // computed with the same formula as Valore but with that quantity in place of
                // QuantitaImputata.
                ORDINALE_QTASALDATA = reader.GetOrdinal("QSALD");
                ORDINALE_QTABOLLETTATA = reader.GetOrdinal("QBOLL");
                ORDINALE_QTAPREPARATANONSPEDITA = reader.GetOrdinal("QPREL_NOSPE");
                ORDINALE_QTARESIDUADAPREPARARE = reader.GetOrdinal("QRESI_DAPRE");
                ORDINALE_QTAASSEGNATA = reader.GetOrdinal("QASSE");
                // BCONS_DRIGD becomes IsRigaOrdineEvasa, the only flag read in this mode.
                ORDINALE_FLAGCONSEGNATO = reader.GetOrdinal("BCONS_DRIGD");
            }
            else
            {
                // The seven lookups before the try block are required in this mode. Only the four
                // reference-document lookups inside it may fail without stopping the method.
                ORDINALE_STATOELABORAZIONERIGA = reader.GetOrdinal("CSTAT_DELAB");
                // APREZ_IVALU_L and APREZ_IEURO_L fill the currency and euro prices of the
                // standard pricing. These stay unset in the other mode.
                ORDINALE_PREZZOSTANDARD_VALUTA = reader.GetOrdinal("APREZ_IVALU_L");
                ORDINALE_PREZZOSTANDARD_EURO = reader.GetOrdinal("APREZ_IEURO_L");
                // TRIGA and TNOTA_SLUNG fill Nota and NotaLunga, so notes are loaded only in this
                // mode.
                ORDINALE_NOTABREVERIGA = reader.GetOrdinal("TRIGA");
                ORDINALE_NOTALUNGARIGA = reader.GetOrdinal("TNOTA_SLUNG");
                ORDINALE_NRNUOVOARTICOLO = reader.GetOrdinal("NR_NEWART");
                // PPROV_SAGEN is read as a decimal into Provvigione.PercentualeProvvigioneAgente.
                // That is why the loop creates Provvigione for every row.
                ORDINALE_CODICEPROVVIGIONE = reader.GetOrdinal("PPROV_SAGEN");
                // The reference-document columns are optional. If a lookup throws, that ordinal
                // and the ones after it stay 0, and line 413 then skips building
                // RigaDiProvenienza.
                try
                {
                    //CARICO DATI DOCUMENTO DI RIFERIMENTO EVENTUALE
                    ORDINALE_CAUSALEDOCUMENTORIFERIMENTO = reader.GetOrdinal("CCAUS_SDOCU_O");
                    // The lookups run in order, so a failure part-way leaves the earlier ordinals
                    // set and the later ones at 0. Only the first one, CCAUS_SDOCU_O, is tested
                    // before RigaDiProvenienza is built.
                    ORDINALE_ANNODOCUMENTORIFERIMENTO = reader.GetOrdinal("YCALE_DORDI");
                    ORDINALE_NUMERODOCUMENTORIFERIMENTO = reader.GetOrdinal("NPROT_DDOCU_O");
                    ORDINALE_NRIGADOCUMENTORIFERIMENTO = reader.GetOrdinal("NRIGA_DDOCU_O");
                }
                catch (Exception) { }
            }

            // These four columns are looked up after both mode branches, so a query for either
            // mode must include them.
            Int32 ORDINALE_NRRIGHE = reader.GetOrdinal("NR_RIGHE");
            Int32 ORDINALE_NRIMBA = reader.GetOrdinal("NR_IMBA");
            Int32 ORDINALE_QTAACCE = reader.GetOrdinal("QACCE");
            // QACCE and QDISP fill QuantitaInArrivo and Disponibilita on every row, whatever the
            // two flags are.
            Int32 ORDINALE_QTADISPONIBILE = reader.GetOrdinal("QDISP");
            //CARICO DATI RIGA PRODOTTO
            Int32 ORDINALE_DESCRIZIONEARTICOLO = 0;
            // All article, currency and VAT ordinals start at 0 and get real positions only when
            // sub-entities are populated. When IsEvitaPopolamentoSottoEntita is true they stay 0
            // and are never used, because the loop reads them only under the same flag.
            Int32 ORDINALE_UDMARTICOLO = 0;
            Int32 ORDINALE_NRDECIMALIXUDM = 0;
            Int32 ORDINALE_TIPOCATEGORIASCONTOVENDITA = 0;
            Int32 ORDINALE_CODICEIVA = 0;
            Int32 ORDINALE_FLAGAGEVOLAZIONEIVA = 0;
            Int32 ORDINALE_STATOARTICOLO = 0;
            Int32 ORDINALE_QTALOTTOCOMMERCIALE = 0;
            Int32 ORDINALE_CODICEESTERNOARTICOLO = 0;
            Int32 ORDINALE_DESCRIZIONEESTERNAARTICOLO = 0;
            Int32 ORDINALE_FLAGARTICOLO_VARIANTI = 0;
            Int32 ORDINALE_CODRIF_VARIANTI = 0;
            Int32 ORDINALE_USOCODICEAUTOMATICO = 0;
            Int32 ORDINALE_CATEGORIAGESTIONEMERCE = 0;
            Int32 ORDINALE_CATEGORIACRITICITA = 0;
            Int32 ORDINALE_QTASCORTAMINIMA = 0;
            Int32 ORDINALE_FLAGARTICOLOEFFETTIVO = 0;
            Int32 ORDINALE_FLAGPROTOTIPO = 0;
            Int32 ORDINALE_TIPOARTICOLO = 0;
            Int32 ORDINALE_CODICECATEGORIACPAC = 0;
            Int32 ORDINALE_NUMERATORECONTABILITAPARTITA = 0;
            Int32 ORDINALE_CONTOPARTITA = 0;
            Int32 ORDINALE_CATEGORIACPACV = 0;
            Int32 ORDINALE_NUMERATORECONTABILITAPARTITAV = 0;
            Int32 ORDINALE_CONTOPARTITAV = 0;
            Int32 ORDINALE_CODICECATEGORIAPROVVIGIONE = 0;
            Int32 ORDINALE_CODICECATEGORIASCONTOACQUISTO = 0;
            Int32 ORDINALE_ARTICOLORIFERIMENTODISTINTA = 0;
            Int32 ORDINALE_ARTICOLORIFERIMENTO = 0;
            Int32 ORDINALE_UDMARTICOLOPESO = 0;
            Int32 ORDINALE_QTAPESO = 0;
            Int32 ORDINALE_UDMARTICOLOVOLUME = 0;
            Int32 ORDINALE_QTAVOLUME = 0;
            Int32 ORDINALE_QTAPESOSPECIFICO = 0;
            Int32 ORDINALE_ARTICOLOSOSTITUTIVO = 0;
            Int32 ORDINALE_DATASOSTITUZIONE = 0;
            Int32 ORDINALE_QTAPUNTORIORDINO = 0;
            Int32 ORDINALE_QTASCORTAMASSIMA = 0;
            Int32 ORDINALE_QTALOTTOMINIMO = 0;
            Int32 ORDINALE_QTALOTTOMASSIMO = 0;
            Int32 ORDINALE_QTALOTTOSTANDARD = 0;
            Int32 ORDINALE_QTALOTTOSECONDARIO = 0;
            Int32 ORDINALE_QTALOTTOPRODUZIONE = 0;
            Int32 ORDINALE_QTAAPPROSSIMAZIONELOTTO = 0;
            Int32 ORDINALE_QTALEADTIME = 0;
            Int32 ORDINALE_CODICETIPODEPOSITO = 0;
            Int32 ORDINALE_CODICEDEPOSITO = 0;
            Int32 ORDINALE_DATAARTICOLO = 0;
            Int32 ORDINALE_UDMDIMENSIONI = 0;
            Int32 ORDINALE_DIMENSIONEALTEZZA = 0;
            Int32 ORDINALE_DIMENSIONEMAXBASE = 0;
            Int32 ORDINALE_DIMENSIONEMINBASE = 0;
            Int32 ORDINALE_TIPOASSEGNAZIONELOTTO = 0;
            Int32 ORDINALE_CONTATORELOTTO = 0;
            Int32 ORDINALE_CATEGORIASTATISTICA = 0;
            Int32 ORDINALE_DATAMODIFICACATEGORIA = 0;
            Int32 ORDINALE_CATEGORIASCONTOACQUISTORIFERIMENTO = 0;
            Int32 ORDINALE_CODICEESTESO = 0;
            Int32 ORDINALE_TIPOCATEGORIACENTRODICOSTO = 0;
            Int32 ORDINALE_CENTRODICOSTOASSOCIATO = 0;
            Int32 ORDINALE_FLAGARTICOLOPREZZOMODIFICABILE = 0;
            Int32 ORDINALE_CODICEINTERNOXGRUPPO = 0;
            Int32 ORDINALE_PATHPRFOTO = 0;
            Int32 ORDINALE_MARCAARTICOLO = 0;
            Int32 ORDINALE_FLAGARTICOLOESAURIMENTO = 0;
            Int32 ORDINALE_FLAGARTICOLONUOVO = 0;
            Int32 ORDINALE_FLAGARTICOLOSTAGIONALE = 0;
            Int32 ORDINALE_FLAGARTICOLOPRENOTAZIONE = 0;
            Int32 ORDINALE_FLAGARTICOLOSOLOCATALOGO = 0;
            Int32 ORDINALE_CODICECATALOGOARTICOLO = 0;
            Int32 ORDINALE_TIPOASSEGNAZIONETAGLIE = 0;
            Int32 ORDINALE_USATAGLIE = 0;
            Int32 ORDINALE_USACOLORI = 0;
            // These three ordinals give the description and the two decimal counts that the loop
            // stores in PrezzaturaImputata.ValutaListino.
            Int32 PREZZOLISTINO_IMPUTATO_VALUTA_ORDINALE = 0;
            Int32 VALUTALISTINO_NRDECIMALIXVALORE_ORDINALE = 0;
            Int32 VALUTALISTINO_NRDECIMALIXPREZZO_ORDINALE = 0;
            // These are the VAT description and percentage ordinals. The percentage is the value
            // that drives every VAT amount.
            Int32 IVARIGA_DESCRIZIONE_ORDINALE = 0;
            Int32 IVARIGA_PERCENTUALE_ORDINALE = 0;

            // The article, currency and VAT columns must be present in this mode. GetOrdinal
            // throws for a missing name, except in the try block below.
            if (!IsEvitaPopolamentoSottoEntita)
            {
                // Lookups in this block run in sequence. The first required column that is missing
                // stops the method with the GetOrdinal exception, before any row is read.
                ORDINALE_DESCRIZIONEARTICOLO = reader.GetOrdinal("TARTI");
                ORDINALE_UDMARTICOLO = reader.GetOrdinal("CUNMI_DMAGA_A");
                ORDINALE_NRDECIMALIXUDM = reader.GetOrdinal("NDECI_XUNMI");
                ORDINALE_TIPOCATEGORIASCONTOVENDITA = reader.GetOrdinal("CCATE_SSCVE");
                // CAIVA_A fills the article's own VAT code. The VAT code of the line, which the
                // amounts use, comes from CAIVA instead, and the two may differ.
                ORDINALE_CODICEIVA = reader.GetOrdinal("CAIVA_A");
                ORDINALE_FLAGAGEVOLAZIONEIVA = reader.GetOrdinal("BAGEV_SXIVA");
                ORDINALE_STATOARTICOLO = reader.GetOrdinal("CSTAT_DARTI");
                ORDINALE_QTALOTTOCOMMERCIALE = reader.GetOrdinal("QLOTT_SCOMM");
                ORDINALE_CODICEESTERNOARTICOLO = reader.GetOrdinal("CARTI_SESTE");
                // These article columns may be absent from the query. Missing ones keep ordinal 0,
                // and the > 0 checks at lines 443 to 451 leave the matching properties unset.
                try
                {
                    ORDINALE_DESCRIZIONEESTERNAARTICOLO = reader.GetOrdinal("TARTI_SESTE");
                    ORDINALE_FLAGARTICOLO_VARIANTI = reader.GetOrdinal("BUSAT_XVARI");
                    ORDINALE_CODRIF_VARIANTI = reader.GetOrdinal("OARTI_XVARI_R");
                }
                catch { }
                // From here to the end of the block every lookup is required again; only the three
                // lookups just above may be missing.
                ORDINALE_USOCODICEAUTOMATICO = reader.GetOrdinal("BUSAT_XCODI");
                ORDINALE_CATEGORIAGESTIONEMERCE = reader.GetOrdinal("CCATE_SGESA");
                ORDINALE_CATEGORIACRITICITA = reader.GetOrdinal("CCATE_SCRTA");
                ORDINALE_QTASCORTAMINIMA = reader.GetOrdinal("QSCOR_SMINX");
                ORDINALE_FLAGARTICOLOEFFETTIVO = reader.GetOrdinal("BARTI_SEFFE");
                ORDINALE_FLAGPROTOTIPO = reader.GetOrdinal("BARTI_SPROT");
                ORDINALE_TIPOARTICOLO = reader.GetOrdinal("CTIPO_DARTI");
                ORDINALE_CODICECATEGORIACPAC = reader.GetOrdinal("CCATE_SCPAC");
                // The accounting columns come in pairs: those ending in _A feed the purchase
                // fields of the article, and those ending in _V feed the sales fields.
                ORDINALE_NUMERATORECONTABILITAPARTITA = reader.GetOrdinal("CNUME_DCOCG_A");
                ORDINALE_CONTOPARTITA = reader.GetOrdinal("NCOCG_DCNTR_A");
                ORDINALE_CATEGORIACPACV = reader.GetOrdinal("CCATE_SCPVE");
                ORDINALE_NUMERATORECONTABILITAPARTITAV = reader.GetOrdinal("CNUME_DCOCG_V");
                ORDINALE_CONTOPARTITAV = reader.GetOrdinal("NCOCG_DCNTR_V");
                ORDINALE_CODICECATEGORIAPROVVIGIONE = reader.GetOrdinal("CCATE_SPROV");
                ORDINALE_CODICECATEGORIASCONTOACQUISTO = reader.GetOrdinal("CCATE_SSCAC");
                ORDINALE_ARTICOLORIFERIMENTODISTINTA = reader.GetOrdinal("OARTI_XRFDB");
                ORDINALE_ARTICOLORIFERIMENTO = reader.GetOrdinal("OARTI_XRIFE_A");
                ORDINALE_UDMARTICOLOPESO = reader.GetOrdinal("CUNMI_SPESO");
                ORDINALE_QTAPESO = reader.GetOrdinal("QPESO");
                ORDINALE_UDMARTICOLOVOLUME = reader.GetOrdinal("CUNMI_SVOLU");
                ORDINALE_QTAVOLUME = reader.GetOrdinal("QVOLU");
                ORDINALE_QTAPESOSPECIFICO = reader.GetOrdinal("QPESO_SSPEC");
                ORDINALE_ARTICOLOSOSTITUTIVO = reader.GetOrdinal("OARTI_XSOST");
                ORDINALE_DATASOSTITUZIONE = reader.GetOrdinal("DSOST_DARTI");
                ORDINALE_QTAPUNTORIORDINO = reader.GetOrdinal("QPUNT_DRIOR");
                ORDINALE_QTASCORTAMASSIMA = reader.GetOrdinal("QSCOR_SMAXX");
                ORDINALE_QTALOTTOMINIMO = reader.GetOrdinal("QLOTT_SMINX");
                ORDINALE_QTALOTTOMASSIMO = reader.GetOrdinal("QLOTT_SMAXX");
                ORDINALE_QTALOTTOSTANDARD = reader.GetOrdinal("QLOTT_SSTND");
                ORDINALE_QTALOTTOSECONDARIO = reader.GetOrdinal("QLOTT_SECON");
                ORDINALE_QTALOTTOPRODUZIONE = reader.GetOrdinal("QLOTT_SPROD");
                ORDINALE_QTAAPPROSSIMAZIONELOTTO = reader.GetOrdinal("QAPPR_XLOTT");
                ORDINALE_QTALEADTIME = reader.GetOrdinal("QGGGG_DLTIM");
                ORDINALE_CODICETIPODEPOSITO = reader.GetOrdinal("CTIPO_DMAGA");
                ORDINALE_CODICEDEPOSITO = reader.GetOrdinal("CMAGA");
                ORDINALE_DATAARTICOLO = reader.GetOrdinal("DINSE_IANAG");
                ORDINALE_UDMDIMENSIONI = reader.GetOrdinal("CUNMI_SDIME");
                ORDINALE_DIMENSIONEALTEZZA = reader.GetOrdinal("QDIME_SALTZ");
                ORDINALE_DIMENSIONEMAXBASE = reader.GetOrdinal("QDIME_SMAXB");
                ORDINALE_DIMENSIONEMINBASE = reader.GetOrdinal("QDIME_SMINB");
                ORDINALE_TIPOASSEGNAZIONELOTTO = reader.GetOrdinal("CTIPO_DLOTT_A");
                ORDINALE_CONTATORELOTTO = reader.GetOrdinal("CNUME_DLOTT");
                ORDINALE_CATEGORIASTATISTICA = reader.GetOrdinal("CCATE_SSTAT");
                ORDINALE_DATAMODIFICACATEGORIA = reader.GetOrdinal("DCAMB_SGESA");
                ORDINALE_CATEGORIASCONTOACQUISTORIFERIMENTO = reader.GetOrdinal("CCATE_SSCAC_R");
                ORDINALE_CODICEESTESO = reader.GetOrdinal("CARTI_SLUNG");
                ORDINALE_TIPOCATEGORIACENTRODICOSTO = reader.GetOrdinal("CTIPO_DCDCX");
                ORDINALE_CENTRODICOSTOASSOCIATO = reader.GetOrdinal("CCDCX");
                ORDINALE_FLAGARTICOLOPREZZOMODIFICABILE = reader.GetOrdinal("BMAGA_SOBBL");
                ORDINALE_CODICEINTERNOXGRUPPO = reader.GetOrdinal("OARTI_XGRUP");
                ORDINALE_PATHPRFOTO = reader.GetOrdinal("TPATH_DFOTO");
                ORDINALE_MARCAARTICOLO = reader.GetOrdinal("CPREC_DARTI");
                ORDINALE_FLAGARTICOLOESAURIMENTO = reader.GetOrdinal("BESAU");
                ORDINALE_FLAGARTICOLONUOVO = reader.GetOrdinal("BNUOV");
                ORDINALE_FLAGARTICOLOSTAGIONALE = reader.GetOrdinal("BSTAG");
                ORDINALE_FLAGARTICOLOPRENOTAZIONE = reader.GetOrdinal("BPREN");
                ORDINALE_FLAGARTICOLOSOLOCATALOGO = reader.GetOrdinal("BBLOC_XCATA");
                ORDINALE_CODICECATALOGOARTICOLO = reader.GetOrdinal("CCATA");
                ORDINALE_TIPOASSEGNAZIONETAGLIE = reader.GetOrdinal("CNUME_DTAGL");
                ORDINALE_USATAGLIE = reader.GetOrdinal("BATTI_STAGL");
                ORDINALE_USACOLORI = reader.GetOrdinal("BATTI_SCOLO");

                // These three columns describe the list currency of the line. The amounts do not
                // use them; they round with the decimals of the ValutaTestata argument instead.
                PREZZOLISTINO_IMPUTATO_VALUTA_ORDINALE = reader.GetOrdinal("TVALU");
                VALUTALISTINO_NRDECIMALIXVALORE_ORDINALE = reader.GetOrdinal("NDECI");
                VALUTALISTINO_NRDECIMALIXPREZZO_ORDINALE = reader.GetOrdinal("NDECI_XCOST");

                // TAIVA and PAIVA describe the line VAT code read from CAIVA. PAIVA is the
                // percentage applied in every VAT amount below.
                IVARIGA_DESCRIZIONE_ORDINALE = reader.GetOrdinal("TAIVA");
                IVARIGA_PERCENTUALE_ORDINALE = reader.GetOrdinal("PAIVA");

            }
            // This flag column is optional. When it is absent the ordinal stays 0 and line 337
            // skips it.
            Int32 ORDINALE_BFORZ_SNETT = 0;
            // The two optional flags are looked up after the required ones. A missing name leaves
            // 0, and the loop tests for 0 before reading. Because 0 is the absent marker, these
            // columns must not be the first column of the result set, or they are never read.
            try
            {
                ORDINALE_BFORZ_SNETT = reader.GetOrdinal("BFORZ_SNETT");
            }
            catch { }

            // This column is optional and its ordinal stays 0 when it is absent.
            Int32 ORDINALE_BPREZ_SNETT_L = 0;
            // BPREZ_SNETT_L, when present, sets IsPrezzoNetto on both the imputed and the standard
            // pricing from the same column.
            try
            {
                ORDINALE_BPREZ_SNETT_L = reader.GetOrdinal("BPREZ_SNETT_L");
            }
            catch { }

            // Only the row loop is inside this try. Its catch and finally do not cover the ordinal
            // lookups above.
            try
            {
                // Each Read advances one row, and the loop ends when Read returns false. A result
                // set with no rows leaves the list empty.
                while (reader.Read())
                {
                    // A new RigaOrdine is built for each row. The code assigns into art,
                    // PrezzaturaImputata, PrezzaturaStandard and LottoSelezionato without creating
                    // them, so it relies on the new instance already holding those objects.
                    RigaOrdine riga = new RigaOrdine();

                    // Provvigione is created on every row in both modes, although only the
                    // elaboration branch writes a value into it.
                    riga.Provvigione = new RigaProvvigioneXRigaOrdine();

                    // NRIGA_DDOCU becomes IdRiga through GetInt, the same helper used for NR_IMBA,
                    // rather than the Nulleq0 variants used elsewhere.
                    riga.IdRiga = SQLUtility.GetInt(reader[ORDINALE_NRIGA]);

                    // Article code and internal code are set for every row. They remain available
                    // even when IsEvitaPopolamentoSottoEntita skips the rest of the article.
                    riga.art.Codice = SQLUtility.GetString(reader[ORDINALE_ARTICOLO], false);
                    riga.art.CodiceInterno = SQLUtility.GetString(reader[ORDINALE_ARTICOLO_INTERNO], false);
                    // QuantitaImputata is read before any calculation. QtaTotale and Valore both
                    // use it later in the same iteration.
                    riga.QuantitaImputata = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAIMPUTATA]);
                    // Only the code of the list currency is set here. Its description and decimal
                    // counts are added later, and only when sub-entities are populated.
                    riga.PrezzaturaImputata.ValutaListino.Codice = SQLUtility.GetString(reader[ORDINALE_VALUTALISTINO], false);
                    riga.PrezzaturaImputata.Prezzo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOIMPUTATO]);
                    riga.PrezzaturaImputata.PrezzoInValuta = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOIMPUTATO_VALUTA]);
                    riga.PrezzaturaImputata.PrezzoInEuro = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOIMPUTATO_EURO]);
                    // The same column later sets IsPrezzoNetto on the standard pricing. When the
                    // column is absent, both flags keep their defaults.
                    if (ORDINALE_BPREZ_SNETT_L != 0) riga.PrezzaturaImputata.IsPrezzoNetto = SQLUtility.GetBoolean(reader[ORDINALE_BPREZ_SNETT_L], false, false);

                    riga.PrezzaturaImputata.ListinoUtilizzato.Tipo = SQLUtility.GetString(reader[ORDINALE_TIPOLISTINOIMPUTATO], false);
                    riga.PrezzaturaImputata.ListinoUtilizzato.Codice = SQLUtility.GetString(reader[ORDINALE_CODICELISTINOIMPUTATO], false);

                    // The row factor used by the amounts, ScontoORicaricaGlobale, is read from
                    // this ScontiORicariche object after all six values have been set.
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO1IMPUTATO]);
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO2IMPUTATO]);
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO3IMPUTATO]);
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO4IMPUTATO]);
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO5IMPUTATO]);
                    riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO6IMPUTATO]);

                    // The line VAT code is set on every row. Its description and percentage are
                    // filled only when sub-entities are populated, and only then are any VAT
                    // amounts computed.
                    riga.PrezzaturaImputata.IVAdiRiga.Codice = SQLUtility.GetString(reader[ORDINALE_CODICEIVAIMPUTATO], false);

                    // A failure while reading this one flag is contained here and does not abort
                    // the row. Failures anywhere else in the loop abort the whole read.
                    try
                    {
                        // 0 marks an absent column. The surrounding catch also swallows a read or
                        // conversion failure, leaving IsPrezzoNettoForzato at its default.
                        if (ORDINALE_BFORZ_SNETT != 0)
                        {
                            riga.PrezzaturaImputata.IsPrezzoNettoForzato = SQLUtility.GetBoolean(reader[ORDINALE_BFORZ_SNETT], false, false);
                        }
                    }
                    catch { }

                    // The standard pricing deliberately takes the list type and code from the
                    // imputed columns; there are no separate standard-list columns.
                    riga.PrezzaturaStandard.ListinoUtilizzato.Tipo = SQLUtility.GetString(reader[ORDINALE_TIPOLISTINOIMPUTATO], false);
                    riga.PrezzaturaStandard.ListinoUtilizzato.Codice = SQLUtility.GetString(reader[ORDINALE_CODICELISTINOIMPUTATO], false);
                    // The standard price is stored as read. None of the amount formulas below read
                    // PrezzaturaStandard.
                    riga.PrezzaturaStandard.Prezzo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOSTANDARD]);
                    if (ORDINALE_BPREZ_SNETT_L != 0) riga.PrezzaturaStandard.IsPrezzoNetto = SQLUtility.GetBoolean(reader[ORDINALE_BPREZ_SNETT_L], false, false);

                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO1STANDARD]);
                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO2STANDARD]);
                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO3STANDARD]);
                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO4STANDARD]);
                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO5STANDARD]);
                    riga.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_SCONTO6STANDARD]);

                    // A DBNull delivery date makes Convert.ToDateTime throw. The whole read then
                    // fails through the outer catch, and no partial list is returned.
                    riga.DataConsegna = Convert.ToDateTime(reader[ORDINALE_DATACONSEGNA]);

                    // The packaging code and package count are plain reads that do not depend on
                    // either flag.
                    riga.CodiceImballo = SQLUtility.GetString(reader[ORDINALE_CODIICEIMBALLO], false);
                    riga.QuantitaColli = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTACOLLI]);

                    // The selected lot is written into LottoSelezionato, which the loop, as with
                    // the other nested objects, never creates.
                    riga.LottoSelezionato.TipoLotto = SQLUtility.GetString(reader[ORDINALE_TIPOLOTTO], false);
                    riga.LottoSelezionato.CodiceLotto = SQLUtility.GetString(reader[ORDINALE_CODICELOTTO], false);

                    riga.TipoRiga = SQLUtility.GetString(reader[ORDINALE_TIPORIGA], false);
                    riga.FlagTipoRiga = SQLUtility.GetString(reader[ORDINALE_FLAGTIPORIGA], false);
                    // FlagTipoMerce is later compared with "O" to decide whether amounts are
                    // calculated for this row.
                    riga.FlagTipoMerce = SQLUtility.GetString(reader[ORDINALE_FLAGTIPOMERCE], false);
                    riga.StatoRiga = SQLUtility.GetString(reader[ORDINALE_STATORIGA], false);
                    riga.KodiceDiRaggruppamento = SQLUtility.GetString(reader[ORDINALE_CODICERAGGRUPPAMENTO], false);

                    riga.IsNonImpegnaDisponibilita = SQLUtility.GetBoolean(reader[ORDINALE_FLAGNONIMPEGNADISPONIBILITA], false, false);
                    riga.CodiceInternoArticoloDiRiferimento = SQLUtility.GetString(reader[ORDINALE_CODICEARTICOLODIRIFERIMENTO], false);
                    riga.CodicePromozione = SQLUtility.GetString(reader[ORDINALE_CODICEPROMOZIONE], false);
                    // The promotion row number goes through GetIntWithNulleq0, the same helper
                    // used for the reference-document numbers in the elaboration branch.
                    riga.IdRigaPromozione = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_NRIGAPROMOZIONE], false);
                    riga.CodiceColore = SQLUtility.GetString(reader[ORDINALE_CODICECOLORE], false);
                    riga.CodiceTaglia = SQLUtility.GetString(reader[ORDINALE_CODICETAGLIA], false);
                    riga.CodiceFondo = SQLUtility.GetString(reader[ORDINALE_CODICEFONDO], false);
                    riga.CodiceForma = SQLUtility.GetString(reader[ORDINALE_CODICEFORMA], false);
                    riga.IdRigaDiRiferimento = SQLUtility.GetIntOrNull(reader[ORDINALE_NRIGA_RIFERIMENTO]);
                    riga.IdImballo = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_NIMBA_DARTI], false);
                    riga.NrImballi = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QIMBA]);
                    riga.QtaXImballo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QARTI_NIMB1]);


                    // This branch and the elaboration branch are exclusive. Each reads only the
                    // ordinals filled in the matching branch before the loop, so the 0
                    // placeholders of the other set are never read.
                    if (IsDefinitivoOProvvisorio)
                    {
                        // These quantities are stored here and reused below to compute
                        // ValoreQuantitaSaldata and the other per-state arrays when the goods flag
                        // is "O".
                        riga.QuantitaSaldata = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTASALDATA]);
                        riga.QuantitaBollettata = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTABOLLETTATA]);
                        riga.QuantitaPreparataMaNonSpedita = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAPREPARATANONSPEDITA]);
                        riga.QuantitaResiduaDaPreparare = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTARESIDUADAPREPARARE]);
                        riga.QuantitaAssegnata = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAASSEGNATA]);
                        // IsRigaOrdineEvasa is set only in this mode. In the elaboration mode it
                        // keeps the value of a new RigaOrdine.
                        riga.IsRigaOrdineEvasa = SQLUtility.GetBoolean(reader[ORDINALE_FLAGCONSEGNATO], false, false);
                    }
                    else
                    {
                        // IdElaborazione and ProgressivoElaborazione come from the caller, not
                        // from the row, so every line in this call gets the same values.
                        riga.IDElaborazione = IdElaborazione;
                        riga.ProgressivoElaborazione = ProgressivoElaborazione;

                        // StatoElaborazione, the standard currency and euro prices and the two
                        // notes are filled only in this mode.
                        riga.StatoElaborazione = SQLUtility.GetString(reader[ORDINALE_STATOELABORAZIONERIGA], false);
                        riga.PrezzaturaStandard.PrezzoInValuta = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOSTANDARD_VALUTA]);
                        riga.PrezzaturaStandard.PrezzoInEuro = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_PREZZOSTANDARD_EURO]);


                        riga.Nota = SQLUtility.GetString(reader[ORDINALE_NOTABREVERIGA], false);
                        riga.NotaLunga = SQLUtility.GetString(reader[ORDINALE_NOTALUNGARIGA], false);


                        // QtaTotale holds quantity times the display net price, an amount rather
                        // than a quantity. It is computed only outside definitivo or provvisorio
                        // mode.
                        riga.QtaTotale = riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione;

                        // Only the presence of a value matters here; any non-null NR_NEWART marks
                        // the line as carrying a new article.
                        riga.IsRigaConNuovoArticolo = (reader[ORDINALE_NRNUOVOARTICOLO] == DBNull.Value ? false : true);

                        // PPROV_SAGEN goes into the Provvigione object created at the start of the
                        // row.
                        riga.Provvigione.PercentualeProvvigioneAgente = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_CODICEPROVVIGIONE]);

                        // A 0 ordinal means the columns were not found. Column 0 is
                        // NRIGA_DDOCU-like data in practice, so 0 is used as the "absent" marker
                        // rather than a real position.
                        if (ORDINALE_CAUSALEDOCUMENTORIFERIMENTO > 0)
                        {
                            // RigaDiProvenienza is created only when the first reference column
                            // was found. Otherwise it keeps whatever the new RigaOrdine holds.
                            riga.RigaDiProvenienza = new ChiaveRigaDocumento();
                            riga.RigaDiProvenienza.CausaleDocumento = SQLUtility.GetString(reader[ORDINALE_CAUSALEDOCUMENTORIFERIMENTO], false);
                            riga.RigaDiProvenienza.AnnoDocumento = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_ANNODOCUMENTORIFERIMENTO], false);
                            riga.RigaDiProvenienza.NumeroDocumento = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_NUMERODOCUMENTORIFERIMENTO], false);
                            riga.RigaDiProvenienza.NumeroRiga = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_NRIGADOCUMENTORIFERIMENTO], false);
                        }
                    }

                    // Any non-null NR_RIGHE marks the line as having extra descriptions; its
                    // numeric value is not used.
                    riga.IsRigaConDescrizioniAggiuntive = (reader[ORDINALE_NRRIGHE] == DBNull.Value ? false : true);

                    // NR_IMBA is required in every mode and feeds NrImballiVendibili through
                    // GetInt.
                    riga.NrImballiVendibili = SQLUtility.GetInt(reader[ORDINALE_NRIMBA]);

                    riga.QuantitaInArrivo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAACCE]);
                    riga.Disponibilita = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTADISPONIBILE]);

                    // Everything from here to the end of the row runs only with sub-entities
                    // populated: article details, currency and VAT details, the cloned copies for
                    // the standard pricing and all the amount arrays.
                    if (!IsEvitaPopolamentoSottoEntita)
                    {
                        // Article code and internal code are read again here with the same columns
                        // as lines 314 and 315, so the result is the same.
                        riga.art.CodiceInterno = SQLUtility.GetString(reader[ORDINALE_ARTICOLO_INTERNO], false);
                        riga.art.Codice = SQLUtility.GetString(reader[ORDINALE_ARTICOLO], false);
                        // Description, unit of measure and the remaining article fields come from
                        // the ordinals resolved in the matching block before the loop.
                        riga.art.Descrizione = SQLUtility.GetString(reader[ORDINALE_DESCRIZIONEARTICOLO], false);
                        riga.art.UM = SQLUtility.GetString(reader[ORDINALE_UDMARTICOLO], false);
                        // NrDecimaliXUM is stored as read. It plays no part in the rounding of the
                        // amounts, which uses ValutaTestata.
                        riga.art.NrDecimaliXUM = SQLUtility.GetIntWithNulleq0(reader[ORDINALE_NRDECIMALIXUDM], false);
                        riga.art.CodiceCategoriaScontoVendita = SQLUtility.GetString(reader[ORDINALE_TIPOCATEGORIASCONTOVENDITA], false);
                        riga.art.CodiceIVA = SQLUtility.GetString(reader[ORDINALE_CODICEIVA], false);
                        riga.art.FlagAgevolazioneIVA = SQLUtility.GetString(reader[ORDINALE_FLAGAGEVOLAZIONEIVA], false);
                        riga.art.CodiceStatoArticolo = SQLUtility.GetString(reader[ORDINALE_STATOARTICOLO], false);
                        riga.art.QtaLottoCommerciale = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOCOMMERCIALE]);
                        riga.art.CodiceEsterno = SQLUtility.GetString(reader[ORDINALE_CODICEESTERNOARTICOLO], false);
                        if (ORDINALE_DESCRIZIONEESTERNAARTICOLO > 0)
                        {
                            riga.art.DescrizioneEsterna = SQLUtility.GetString(reader[ORDINALE_DESCRIZIONEESTERNAARTICOLO], false);
                        }
                        if (ORDINALE_FLAGARTICOLO_VARIANTI > 0)
                        {
                            // Only "S" counts as true; any other value, including null mapped to
                            // an empty string, counts as false.
                            riga.art.IsArticoloGestitoAVarianti = (SQLUtility.GetString(reader[ORDINALE_FLAGARTICOLO_VARIANTI], false) == "S" ? true : false);
                        }
                        if (ORDINALE_CODRIF_VARIANTI > 0)
                        {
                            riga.art.CodiceRiferimentoXVarianti = SQLUtility.GetString(reader[ORDINALE_CODRIF_VARIANTI], false);

                        }
                        // From here on the article fields come from required columns again, read
                        // without any > 0 guard.
                        riga.art.IsUsatoXCodificaNuoviArticoli = SQLUtility.GetBoolean(reader[ORDINALE_USOCODICEAUTOMATICO], false, false);
                        riga.art.CodiceCategoriaGestione = SQLUtility.GetString(reader[ORDINALE_CATEGORIAGESTIONEMERCE], false);
                        riga.art.CodiceCategoriaCriticita = SQLUtility.GetString(reader[ORDINALE_CATEGORIACRITICITA], false);
                        riga.art.QtaScortaMinima = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTASCORTAMINIMA]);
                        riga.art.FlagArticoloEffettivo = SQLUtility.GetString(reader[ORDINALE_FLAGARTICOLOEFFETTIVO], false);
                        riga.art.FlagArticoloPrototipo = SQLUtility.GetString(reader[ORDINALE_FLAGPROTOTIPO], false);
                        riga.art.CodiceTipoArticolo = SQLUtility.GetString(reader[ORDINALE_TIPOARTICOLO], false);
                        riga.art.CodiceCategoriaControPartitaAcquisto = SQLUtility.GetString(reader[ORDINALE_CODICECATEGORIACPAC], false);
                        riga.art.CodiceNumeratoreContabilitaAcquisto = SQLUtility.GetString(reader[ORDINALE_NUMERATORECONTABILITAPARTITA], false);
                        riga.art.ContoContabilitaAcquisto = SQLUtility.GetString(reader[ORDINALE_CONTOPARTITA], false);
                        riga.art.CodiceCategoriaControPartitaVendita = SQLUtility.GetString(reader[ORDINALE_CATEGORIACPACV], false);
                        riga.art.CodiceNumeratoreContabilitaVendita = SQLUtility.GetString(reader[ORDINALE_NUMERATORECONTABILITAPARTITAV], false);
                        riga.art.ContoContabilitaVendita = SQLUtility.GetString(reader[ORDINALE_CONTOPARTITAV], false);
                        riga.art.CodiceCategoriaProvvigionale = SQLUtility.GetString(reader[ORDINALE_CODICECATEGORIAPROVVIGIONE], false);
                        riga.art.CodiceCategoriaScontoAcquisto = SQLUtility.GetString(reader[ORDINALE_CODICECATEGORIASCONTOACQUISTO], false);
                        riga.art.CodiceArticoloInternoRifDistintaBase = SQLUtility.GetString(reader[ORDINALE_ARTICOLORIFERIMENTODISTINTA], false);
                        riga.art.CodiceArticoloInternoRiferimento = SQLUtility.GetString(reader[ORDINALE_ARTICOLORIFERIMENTO], false);
                        riga.art.UMPeso = SQLUtility.GetString(reader[ORDINALE_UDMARTICOLOPESO], false);
                        riga.art.QtaPeso = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAPESO]);
                        riga.art.UMVolume = SQLUtility.GetString(reader[ORDINALE_UDMARTICOLOVOLUME], false);
                        riga.art.QtaVolume = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAVOLUME]);
                        riga.art.QtaPesoSpecifico = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAPESOSPECIFICO]);
                        riga.art.CodiceArticoloInternoSostitutivo = SQLUtility.GetString(reader[ORDINALE_ARTICOLOSOSTITUTIVO], false);
                        // Article dates go through GetDateTimeOrNull, while DataConsegna of the
                        // line goes through Convert.ToDateTime.
                        riga.art.DataSostituzione = SQLUtility.GetDateTimeOrNull(reader[ORDINALE_DATASOSTITUZIONE]);
                        riga.art.QtaPuntoDiRiordino = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAPUNTORIORDINO]);
                        riga.art.QtaScortaMassima = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTASCORTAMASSIMA]);
                        riga.art.QtaLottoMinimo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOMINIMO]);
                        riga.art.QtaLottoMassimo = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOMASSIMO]);
                        riga.art.QtaLottoStandard = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOSTANDARD]);
                        riga.art.QtaLottoSecondario = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOSECONDARIO]);
                        riga.art.QtaLottoProduzione = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALOTTOPRODUZIONE]);
                        riga.art.QtaApprossimazioneLotto = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTAAPPROSSIMAZIONELOTTO]);
                        riga.art.QtaLeadTime = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_QTALEADTIME]);
                        riga.art.CodiceTipoMagazzino = SQLUtility.GetString(reader[ORDINALE_CODICETIPODEPOSITO], false);
                        riga.art.CodiceMagazzino = SQLUtility.GetString(reader[ORDINALE_CODICEDEPOSITO], false);
                        riga.art.DataCreazione = SQLUtility.GetDateTimeOrNull(reader[ORDINALE_DATAARTICOLO]);
                        riga.art.UMDimensioni = SQLUtility.GetString(reader[ORDINALE_UDMDIMENSIONI], false);
                        riga.art.QtaDimensioneAltezza = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_DIMENSIONEALTEZZA]);
                        riga.art.QtaDimensioneMaxBase = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_DIMENSIONEMAXBASE]);
                        riga.art.QtaDimensioneMinBase = SQLUtility.GetDecimalWithNulleq0(reader[ORDINALE_DIMENSIONEMINBASE]);
                        riga.art.CodiceTipoLotto = SQLUtility.GetString(reader[ORDINALE_TIPOASSEGNAZIONELOTTO], false);
                        riga.art.CodiceNumeratoreLotto = SQLUtility.GetString(reader[ORDINALE_CONTATORELOTTO], false);
                        riga.art.CodiceCategoriaStatistica = SQLUtility.GetString(reader[ORDINALE_CATEGORIASTATISTICA], false);
                        riga.art.DataCambioCategoriaGestione = SQLUtility.GetDateTimeOrNull(reader[ORDINALE_DATAMODIFICACATEGORIA]);
                        riga.art.CodiceCategoriaScontoAcquistoRiferimento = SQLUtility.GetString(reader[ORDINALE_CATEGORIASCONTOACQUISTORIFERIMENTO], false);
                        riga.art.CodiceEsteso = SQLUtility.GetString(reader[ORDINALE_CODICEESTESO], false);
                        riga.art.CodiceTipoCentroDiCosto = SQLUtility.GetString(reader[ORDINALE_TIPOCATEGORIACENTRODICOSTO], false);
                        riga.art.CodiceCentroDiCosto = SQLUtility.GetString(reader[ORDINALE_CENTRODICOSTOASSOCIATO], false);
                        riga.art.IsPrezzoModificabile = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLOPREZZOMODIFICABILE], false, false);
                        riga.art.CodiceInternoArticoloXgruppo = SQLUtility.GetString(reader[ORDINALE_CODICEINTERNOXGRUPPO], false);
                        riga.art.PathFoto = SQLUtility.GetString(reader[ORDINALE_PATHPRFOTO], false);
                        riga.art.CodiceMarca = SQLUtility.GetString(reader[ORDINALE_MARCAARTICOLO], false);
                        riga.art.IsInEsaurimento = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLOESAURIMENTO], false, false);
                        riga.art.IsNuovo = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLONUOVO], false, false);
                        riga.art.IsStagionale = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLOSTAGIONALE], false, false);
                        riga.art.IsSuPrenotazione = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLOPRENOTAZIONE], false, false);
                        riga.art.IsBloccatoXUsoCatalogo = SQLUtility.GetBoolean(reader[ORDINALE_FLAGARTICOLOSOLOCATALOGO], false, false);
                        riga.art.CodiceCatalogo = SQLUtility.GetString(reader[ORDINALE_CODICECATALOGOARTICOLO], false);
                        riga.art.CodiceNumeratoreTaglie = SQLUtility.GetString(reader[ORDINALE_TIPOASSEGNAZIONETAGLIE], false);
                        riga.art.IsGestitoATaglie = SQLUtility.GetBoolean(reader[ORDINALE_USATAGLIE], false, false);
                        riga.art.IsGestitoAColori = SQLUtility.GetBoolean(reader[ORDINALE_USACOLORI], false, false);

                        // The currency code is read again alongside its description and decimal
                        // counts. The decimals here belong to the list currency, while the amounts
                        // below round with ValutaTestata.
                        riga.PrezzaturaImputata.ValutaListino.Codice = SQLUtility.GetString(reader[ORDINALE_VALUTALISTINO], false);
                        // TVALU is stored as the description of the list currency, next to the
                        // code read from CVALU.
                        riga.PrezzaturaImputata.ValutaListino.Descrizione = SQLUtility.GetString(reader[PREZZOLISTINO_IMPUTATO_VALUTA_ORDINALE], false);
                        // Both decimal counts describe the list currency, but the amounts ignore
                        // them. A line listed in another currency is still rounded with
                        // ValutaTestata.NumeroDecimaliXPrezzo and NumeroDecimaliXValore.
                        riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore = SQLUtility.GetIntWithNulleq0(reader[VALUTALISTINO_NRDECIMALIXVALORE_ORDINALE], false);
                        riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXPrezzo = SQLUtility.GetIntWithNulleq0(reader[VALUTALISTINO_NRDECIMALIXPREZZO_ORDINALE], false);

                        // The copy keeps the standard and imputed pricing from sharing one Valuta
                        // instance, so later edits to one leave the other unchanged.
                        riga.PrezzaturaStandard.ValutaListino = (Valuta)riga.PrezzaturaImputata.ValutaListino.Clone();

                        // The line VAT code is written again from CAIVA before the description and
                        // percentage are filled, so the IVA object is complete when it is cloned.
                        riga.PrezzaturaImputata.IVAdiRiga.Codice = SQLUtility.GetString(reader[ORDINALE_CODICEIVAIMPUTATO], false);
                        riga.PrezzaturaImputata.IVAdiRiga.Descrizione = SQLUtility.GetString(reader[IVARIGA_DESCRIZIONE_ORDINALE], false);
                        // Percentuale is the only VAT value the amount formulas read. It is
                        // divided by 100, so a value of 22 means 22 percent.
                        riga.PrezzaturaImputata.IVAdiRiga.Percentuale = SQLUtility.GetDecimalWithNulleq0(reader[IVARIGA_PERCENTUALE_ORDINALE]);

                        // The same copy is made for VAT, so the standard pricing gets its own IVA
                        // instance.
                        riga.PrezzaturaStandard.IVAdiRiga = (IVA)riga.PrezzaturaImputata.IVAdiRiga.Clone();

                        // Each array has three slots, but only [0] (net) and [1] (VAT) are filled
                        // below, so [2] is always 0. The arrays are created only when sub-entities
                        // are populated; otherwise they stay whatever RigaOrdine starts with.
                        riga.Valore = new decimal[3];
                        // The five per-state arrays are created in both modes. Outside definitivo
                        // or provvisorio reading they exist but hold only zeros.
                        riga.ValoreQuantitaSaldata = new decimal[3];
                        riga.ValoreQuantitaBollettata = new decimal[3];
                        riga.ValoreQuantitaPreparataMaNonSpedita = new decimal[3];
                        riga.ValoreQuantitaResiduaDaPreparare = new decimal[3];
                        // ValutaTestata and ScontiTestata are first used in the amount formulas
                        // below. They may be null only when sub-entities are skipped or the goods
                        // flag is not "O"; otherwise the resulting exception aborts the whole
                        // read.
                        riga.ValoreQuantitaAssegnata = new decimal[3];
                        // Only lines whose goods flag is "O" get amounts. For every other line the
                        // six arrays stay all zeros. An exact, case-sensitive comparison is used,
                        // and a null flag would throw here.
                        if (riga.FlagTipoMerce.Equals("O"))
                        {
                            //NETTO
                            riga.Valore[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaImputata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                            // Rounding happens after the row factor and again after the header
                            // factor. Removing either step can move the total by a cent against
                            // documents rounded the same way. Math.Round on decimal rounds
                            // midpoints to even by default.
                            riga.Valore[0] = Math.Round(riga.Valore[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                            // Worked example with 2 price digits and 2 value digits:
                            // PrezzoInValuta 10.456 rounds to 10.46, times quantity 3 gives 31.38,
                            // times a row factor of 0.9 gives 28.242. That rounds to 28.24, times
                            // a header factor of 0.95 gives 26.828, and this line rounds it to
                            // 26.83.
                            riga.Valore[0] = Math.Round(riga.Valore[0], ValutaTestata.NumeroDecimaliXValore);

                            //IVATO
                            riga.Valore[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaImputata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                            // The percentage is applied after rounding the net, and the result is
                            // rounded again at line 549. A zero or null percentage gives a VAT
                            // amount of 0.
                            riga.Valore[1] = Math.Round(riga.Valore[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                            // Continuing the example: the first VAT step recomputes the same net,
                            // 26.828, the next step rounds it to 26.83 and applies 22 percent to
                            // get 5.9026, and this line gives 5.90. Valore[1] holds the VAT amount
                            // alone. Its chain repeats the net formula instead of reading
                            // Valore[0], so both must change together.
                            riga.Valore[1] = Math.Round(riga.Valore[1], ValutaTestata.NumeroDecimaliXValore);


                            // Per-state amounts need the quantity columns, which are read only for
                            // definitivo or provvisorio documents. In the other mode these arrays
                            // stay zero. Each block below uses the same formula as Valore with a
                            // different quantity.
                            if (IsDefinitivoOProvvisorio)
                            {
                                //SALDATA

                                //####################NETTO
                                riga.ValoreQuantitaSaldata[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaSaldata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                                // This is the same net chain as Valore[0] with QuantitaSaldata in
                                // place of QuantitaImputata. A zero quantity gives 0 whatever the
                                // price and factors are.
                                riga.ValoreQuantitaSaldata[0] = Math.Round(riga.ValoreQuantitaSaldata[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                                riga.ValoreQuantitaSaldata[0] = Math.Round(riga.ValoreQuantitaSaldata[0], ValutaTestata.NumeroDecimaliXValore);

                                //#################IVATO
                                riga.ValoreQuantitaSaldata[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaSaldata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                                // The VAT step again takes the header-adjusted net rounded to
                                // value digits, multiplies it by Percentuale and divides by 100,
                                // and the next line rounds the result.
                                riga.ValoreQuantitaSaldata[1] = Math.Round(riga.ValoreQuantitaSaldata[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                                riga.ValoreQuantitaSaldata[1] = Math.Round(riga.ValoreQuantitaSaldata[1], ValutaTestata.NumeroDecimaliXValore);

                                //BOLLETTATA
                                //#################NETTO
                                riga.ValoreQuantitaBollettata[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaBollettata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                                // Bollettata uses QuantitaBollettata with the same staged
                                // rounding: price digits first, then value digits after the row
                                // factor and again after the header factor.
                                riga.ValoreQuantitaBollettata[0] = Math.Round(riga.ValoreQuantitaBollettata[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                                riga.ValoreQuantitaBollettata[0] = Math.Round(riga.ValoreQuantitaBollettata[0], ValutaTestata.NumeroDecimaliXValore);

                                //#################IVATO
                                riga.ValoreQuantitaBollettata[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaBollettata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                                riga.ValoreQuantitaBollettata[1] = Math.Round(riga.ValoreQuantitaBollettata[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                                riga.ValoreQuantitaBollettata[1] = Math.Round(riga.ValoreQuantitaBollettata[1], ValutaTestata.NumeroDecimaliXValore);


                                //PREPARATA MA NON SPEDITA
                                //####################NETTO

                                riga.ValoreQuantitaPreparataMaNonSpedita[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaPreparataMaNonSpedita * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                                // With the figures from the Valore example and a quantity of 1,
                                // the previous line gives 9.414. This step rounds it to 9.41 and
                                // applies 0.95 to get 8.9395, and the next line rounds that to
                                // 8.94.
                                riga.ValoreQuantitaPreparataMaNonSpedita[0] = Math.Round(riga.ValoreQuantitaPreparataMaNonSpedita[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                                riga.ValoreQuantitaPreparataMaNonSpedita[0] = Math.Round(riga.ValoreQuantitaPreparataMaNonSpedita[0], ValutaTestata.NumeroDecimaliXValore);

                                //####################IVATO
                                riga.ValoreQuantitaPreparataMaNonSpedita[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaPreparataMaNonSpedita * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                                // VAT for the same example: 8.9395 rounds to 8.94, times 22 over
                                // 100 gives 1.9668, and the next line rounds that to 1.97.
                                riga.ValoreQuantitaPreparataMaNonSpedita[1] = Math.Round(riga.ValoreQuantitaPreparataMaNonSpedita[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                                riga.ValoreQuantitaPreparataMaNonSpedita[1] = Math.Round(riga.ValoreQuantitaPreparataMaNonSpedita[1], ValutaTestata.NumeroDecimaliXValore);


                                //RESIDUA DA PREPARARE
                                //########################NETTO
                                riga.ValoreQuantitaResiduaDaPreparare[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaResiduaDaPreparare * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                                // The residual quantity to prepare uses the identical chain. Signs
                                // pass through unchanged, because nothing in the chain limits the
                                // quantity or the factors.
                                riga.ValoreQuantitaResiduaDaPreparare[0] = Math.Round(riga.ValoreQuantitaResiduaDaPreparare[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                                riga.ValoreQuantitaResiduaDaPreparare[0] = Math.Round(riga.ValoreQuantitaResiduaDaPreparare[0], ValutaTestata.NumeroDecimaliXValore);

                                //#######################IVATO
                                riga.ValoreQuantitaResiduaDaPreparare[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaResiduaDaPreparare * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                                riga.ValoreQuantitaResiduaDaPreparare[1] = Math.Round(riga.ValoreQuantitaResiduaDaPreparare[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                                riga.ValoreQuantitaResiduaDaPreparare[1] = Math.Round(riga.ValoreQuantitaResiduaDaPreparare[1], ValutaTestata.NumeroDecimaliXValore);

                                //ASSEGNATA
                                //#########################NETTO
                                riga.ValoreQuantitaAssegnata[0] = Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaAssegnata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;

                                // The assigned quantity completes the per-state values. All five
                                // arrays share prices, factors and rounding with Valore and differ
                                // only in the quantity used.
                                riga.ValoreQuantitaAssegnata[0] = Math.Round(riga.ValoreQuantitaAssegnata[0], ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;
                                riga.ValoreQuantitaAssegnata[0] = Math.Round(riga.ValoreQuantitaAssegnata[0], ValutaTestata.NumeroDecimaliXValore);

                                //###########################IVATO
                                riga.ValoreQuantitaAssegnata[1] = Math.Round(Math.Round(riga.PrezzaturaImputata.PrezzoInValuta, ValutaTestata.NumeroDecimaliXPrezzo) * riga.QuantitaAssegnata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale;

                                riga.ValoreQuantitaAssegnata[1] = Math.Round(riga.ValoreQuantitaAssegnata[1], ValutaTestata.NumeroDecimaliXValore) * riga.PrezzaturaImputata.IVAdiRiga.Percentuale / 100;
                                riga.ValoreQuantitaAssegnata[1] = Math.Round(riga.ValoreQuantitaAssegnata[1], ValutaTestata.NumeroDecimaliXValore);
                            }

                        }
                    }

                    // A row is added only after all of its fields and amounts are set. An
                    // exception on any row abandons the whole list.
                    Righe.Add(riga);
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message. Its type, stack trace
                // and inner exception are not kept, so callers see a plain Exception for any
                // failure inside the loop.
                throw new Exception(ex.Message);
            }
            finally
            {
                // The reader is disposed here even on success, ending its use for the caller.
                reader.Dispose();
            }
            // This is reached only when the loop has finished. By then the finally block has
            // disposed the reader, and the returned objects hold only values read out of it.
            return Righe;
        }
    }
}
