/*
 * Turns the rows of an open DbDataReader into lists of article entities, in three shapes: a full
 * article, a reduced article and a B2C article. Each method first resolves the column names it
 * reads to ordinals with GetOrdinal, so a missing required column fails before any row is read. It
 * then loops over Read, copies each field into a new entity and appends that entity to the list.
 * The methods share no state: each works only on the reader it is given, moves it forward to its
 * end (or until the row limit in the full mapping trips) and does not close it, so disposing the
 * reader stays with the caller. The full and reduced mappings convert values with Convert, while
 * the B2C mapping goes through the SQLUtility helpers.
 */
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
 
namespace Login.BraneLio.DAL.Common
{
    /// <summary>
    /// Static mappers with no fields. Inside this class the simple name Articolo binds to the class
    /// itself, so the entity type of the same name has to be written with its full namespace.
    /// </summary>
    public static class Articolo
    {
        /// <summary>
        /// Maps each row to a full Login.BraneLio.Entity.Articolo. NrMaxElementi of zero or less
        /// turns the row limit off. When IsArticoloDaAnagraficaProvvisori is true, the reader need
        /// not carry TARTI_SESTE or the three variant columns, and the flag is copied onto every
        /// entity built.
        /// </summary>
        public static List<Login.BraneLio.Entity.Articolo> GetListaArticoliFromDataReader(DbDataReader dr, Int32 NrMaxElementi, bool IsArticoloDaAnagraficaProvvisori)
        {
            List<Login.BraneLio.Entity.Articolo> ListaArticoli = new List<Login.BraneLio.Entity.Articolo>();
            Login.BraneLio.Entity.Articolo Articolo;

            // Ordinals are looked up once, outside the loop, so the loop only indexes by position.
            // GetOrdinal throws when a name is absent, so every column resolved here
            // unconditionally must be in the select list in both modes. A query change that drops
            // one breaks the method before the first row.
            Int32 nCodiceInterno = dr.GetOrdinal("OARTI");
            Int32 nCodiceReale = dr.GetOrdinal("CARTI");
            Int32 nDescrizione = dr.GetOrdinal("TARTI");
            Int32 nCodiceMarca = dr.GetOrdinal("CPREC_DARTI");
            Int32 nUM = dr.GetOrdinal("CUNMI_DMAGA");
            Int32 nNrDecimaliXUM = dr.GetOrdinal("NDECI_XUNMI");
            Int32 nCCATE_SSCVE = dr.GetOrdinal("CCATE_SSCVE");
            Int32 nCAIVA = dr.GetOrdinal("CAIVA");
            Int32 nAgevolazio = dr.GetOrdinal("BAGEV_SXIVA");
            Int32 nCodiceStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
            Int32 nQtaLottoCommerciale = dr.GetOrdinal("QLOTT_SCOMM");
            Int32 nCodiceEsterno = dr.GetOrdinal("CARTI_SESTE");
            // Provisional readers have no TARTI_SESTE column, so 0 stands in as the ordinal. It is
            // never read, because DescrizioneEsterna is set to an empty string in that mode.
            Int32 nDescrizioneEsterna = (IsArticoloDaAnagraficaProvvisori == true)
                ? 0
                : dr.GetOrdinal("TARTI_SESTE");
            Int32 nCodiceCategoriaGestione = dr.GetOrdinal("CCATE_SGESA");
            Int32 nCodiceCategoriaCriticita = dr.GetOrdinal("CCATE_SCRTA");
            Int32 nQtaScortaMinima = dr.GetOrdinal("QSCOR_SMINX");
            Int32 nFlagArticoloEffettivo = dr.GetOrdinal("BARTI_SEFFE");
            Int32 nFlagArticoloPrototipo = dr.GetOrdinal("BARTI_SPROT");
            Int32 nCodiceTipoArticolo = dr.GetOrdinal("CTIPO_DARTI");
            Int32 nCCATE_SCPAC = dr.GetOrdinal("CCATE_SCPAC");
            Int32 nCNUME_DCOCG_A = dr.GetOrdinal("CNUME_DCOCG_A");
            Int32 nNCOCG_DCNTR_A = dr.GetOrdinal("NCOCG_DCNTR_A");
            Int32 nCCATE_SCPVE = dr.GetOrdinal("CCATE_SCPVE");
            Int32 nCNUME_DCOCG_V = dr.GetOrdinal("CNUME_DCOCG_V");
            Int32 nNCOCG_DCNTR_V = dr.GetOrdinal("NCOCG_DCNTR_V");
            Int32 nCCATE_SPROV = dr.GetOrdinal("CCATE_SPROV");
            Int32 nCCATE_SSCAC = dr.GetOrdinal("CCATE_SSCAC");
            Int32 nOARTI_XRFDB = dr.GetOrdinal("OARTI_XRFDB");
            Int32 nOARTI_XRIFE = dr.GetOrdinal("OARTI_XRIFE");
            Int32 nCUNMI_SPESO = dr.GetOrdinal("CUNMI_SPESO");
            Int32 nQPESO = dr.GetOrdinal("QPESO");
            Int32 nCUNMI_SVOLU = dr.GetOrdinal("CUNMI_SVOLU");
            Int32 nQVOLU = dr.GetOrdinal("QVOLU");
            Int32 nQPESO_SSPEC = dr.GetOrdinal("QPESO_SSPEC");
            Int32 nOARTI_XSOST = dr.GetOrdinal("OARTI_XSOST");
            Int32 nDSOST_DARTI = dr.GetOrdinal("DSOST_DARTI");
            Int32 nQPUNT_DRIOR = dr.GetOrdinal("QPUNT_DRIOR");
            Int32 nQSCOR_SMAXX = dr.GetOrdinal("QSCOR_SMAXX");
            Int32 nQLOTT_SMINX = dr.GetOrdinal("QLOTT_SMINX");
            Int32 nQLOTT_SMAXX = dr.GetOrdinal("QLOTT_SMAXX");
            Int32 nQLOTT_SSTND = dr.GetOrdinal("QLOTT_SSTND");
            Int32 nQLOTT_SECON = dr.GetOrdinal("QLOTT_SECON");
            Int32 nQLOTT_SPROD = dr.GetOrdinal("QLOTT_SPROD");
            Int32 nQAPPR_XLOTT = dr.GetOrdinal("QAPPR_XLOTT");
            Int32 nQGGGG_DLTIM = dr.GetOrdinal("QGGGG_DLTIM");
            Int32 nCodiceTipoMagazzino = dr.GetOrdinal("CTIPO_DMAGA");
            Int32 nCodiceMagazzino = dr.GetOrdinal("CMAGA");
            Int32 nDINSE_IANAG = dr.GetOrdinal("DINSE_IANAG");
            Int32 nCUNMI_SDIME = dr.GetOrdinal("CUNMI_SDIME");
            Int32 nQDIME_SALTZ = dr.GetOrdinal("QDIME_SALTZ");
            Int32 nQDIME_SMAXB = dr.GetOrdinal("QDIME_SMAXB");
            Int32 nQDIME_SMINB = dr.GetOrdinal("QDIME_SMINB");
            Int32 nCTIPO_DLOTT = dr.GetOrdinal("CTIPO_DLOTT");
            Int32 nCNUME_DLOTT = dr.GetOrdinal("CNUME_DLOTT");
            Int32 nCCATE_SSTAT = dr.GetOrdinal("CCATE_SSTAT");
            Int32 nDCAMB_SGESA = dr.GetOrdinal("DCAMB_SGESA");
            Int32 nCCATE_SSCAC_R = dr.GetOrdinal("CCATE_SSCAC_R");
            Int32 nCARTI_SLUNG = dr.GetOrdinal("CARTI_SLUNG");
            Int32 nCodiceTipoCentroDiCosto = dr.GetOrdinal("CTIPO_DCDCX");
            Int32 nCodiceCentroDiCosto = dr.GetOrdinal("CCDCX");
            Int32 nBMAGA_SOBBL = dr.GetOrdinal("BMAGA_SOBBL");
            Int32 nBESAU = dr.GetOrdinal("BESAU");
            Int32 nBINSE_INOCL = dr.GetOrdinal("BINSE_INOCL");
            Int32 nOARTI_XGRUP = dr.GetOrdinal("OARTI_XGRUP");
            Int32 nTPATH_DFOTO = dr.GetOrdinal("TPATH_DFOTO");
            Int32 nBUSAT_XCODI = dr.GetOrdinal("BUSAT_XCODI");
            Int32 nBNUOV = dr.GetOrdinal("BNUOV");
            Int32 nBSTAG = dr.GetOrdinal("BSTAG");
            Int32 nBPREN = dr.GetOrdinal("BPREN");
            Int32 nBBLOC_XCATA = dr.GetOrdinal("BBLOC_XCATA");
            Int32 nCCATA = dr.GetOrdinal("CCATA");
            Int32 nCNUME_DTAGL = dr.GetOrdinal("CNUME_DTAGL");
            Int32 nBATTI_STAGL = dr.GetOrdinal("BATTI_STAGL");
            Int32 nBATTI_SCOLO = dr.GetOrdinal("BATTI_SCOLO");


            Int32 nCCATE_SSTOC = dr.GetOrdinal("CCATE_SSTOC");

            // 0 marks an optional column as not resolved. The loop tests each of these with > 0
            // before reading it.
            Int32 nBUSAT_XVARI = 0;
            Int32 nOARTI_XVARI_R = 0;
            Int32 nNRART_SFIGL = 0;
            if (IsArticoloDaAnagraficaProvvisori == false)
            {
                // These three columns may be absent even in normal mode, and the empty catch
                // swallows the lookup failure. The lookups run in order, so a failure stops the
                // rest: if BUSAT_XVARI is missing, OARTI_XVARI_R and NRART_SFIGL also stay at 0
                // and are not read, even when they are present.
                try
                {
                    nBUSAT_XVARI = dr.GetOrdinal("BUSAT_XVARI");
                    nOARTI_XVARI_R = dr.GetOrdinal("OARTI_XVARI_R");
                    nNRART_SFIGL = dr.GetOrdinal("NRART_SFIGL");
                }
                catch { }
            }

            while (dr.Read())
            {
                // The test runs after Read and before the add, against the rows already kept. With
                // NrMaxElementi = 10, rows 1 to 11 are added and Count reaches 11. On the 12th
                // row, 11 > 10 and the exception is thrown, so the partial list never reaches the
                // caller. With 0 or a negative limit the test is always false and every row is
                // kept.
                if ((ListaArticoli.Count > NrMaxElementi) && (NrMaxElementi > 0))
                {
                    throw new Login.BraneLio.Entity.MyMbTooManyRowsException(NrMaxElementi);
                }

                Articolo = new Login.BraneLio.Entity.Articolo();

                Articolo.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                // Convert.ToString turns a DBNull into an empty string, so the text properties
                // filled this way are never null.
                Articolo.CodiceInterno = Convert.ToString(dr[nCodiceInterno]);
                Articolo.Codice = Convert.ToString(dr[nCodiceReale]);
                Articolo.Descrizione = Convert.ToString(dr[nDescrizione]);
                Articolo.CodiceMarca = Convert.ToString(dr[nCodiceMarca]);
                Articolo.UM = Convert.ToString(dr[nUM]);
                // Convert.ToInt32 throws on DBNull, so a NULL decimal count is tested first and
                // becomes 0.
                Articolo.NrDecimaliXUM = (dr[nNrDecimaliXUM] == DBNull.Value)
                  ? 0
                  : Convert.ToInt32(dr[nNrDecimaliXUM]);
                Articolo.CodiceCategoriaScontoVendita = Convert.ToString(dr[nCCATE_SSCVE]);
                Articolo.CodiceIVA = Convert.ToString(dr[nCAIVA]);
                Articolo.FlagAgevolazioneIVA = Convert.ToString(dr[nAgevolazio]);
                Articolo.CodiceStatoArticolo = Convert.ToString(dr[nCodiceStatoArticolo]);
                // This and the other Convert.ToDecimal quantities below have no NULL test. A NULL
                // in any of them throws InvalidCastException and aborts the whole mapping, not
                // just the row.
                Articolo.QtaLottoCommerciale = Convert.ToDecimal(dr[nQtaLottoCommerciale]);
                Articolo.CodiceEsterno = Convert.ToString(dr[nCodiceEsterno]);
                // In provisional mode the placeholder ordinal is never indexed, and the external
                // description is an empty string.
                Articolo.DescrizioneEsterna = (IsArticoloDaAnagraficaProvvisori == true)
                  ? string.Empty
                  : Convert.ToString(dr[nDescrizioneEsterna]);
                Articolo.CodiceCategoriaGestione = Convert.ToString(dr[nCodiceCategoriaGestione]);
                Articolo.CodiceCategoriaCriticita = Convert.ToString(dr[nCodiceCategoriaCriticita]);
                Articolo.QtaScortaMinima = Convert.ToDecimal(dr[nQtaScortaMinima]);
                Articolo.FlagArticoloEffettivo = Convert.ToString(dr[nFlagArticoloEffettivo]);
                Articolo.FlagArticoloPrototipo = Convert.ToString(dr[nFlagArticoloPrototipo]);
                Articolo.CodiceTipoArticolo = Convert.ToString(dr[nCodiceTipoArticolo]);
                Articolo.CodiceCategoriaControPartitaAcquisto = Convert.ToString(dr[nCCATE_SCPAC]);
                Articolo.CodiceNumeratoreContabilitaAcquisto = Convert.ToString(dr[nCNUME_DCOCG_A]);
                Articolo.ContoContabilitaAcquisto = Convert.ToString(dr[nNCOCG_DCNTR_A]);
                Articolo.CodiceCategoriaControPartitaVendita = Convert.ToString(dr[nCCATE_SCPVE]);
                Articolo.CodiceNumeratoreContabilitaVendita = Convert.ToString(dr[nCNUME_DCOCG_V]);
                Articolo.ContoContabilitaVendita = Convert.ToString(dr[nNCOCG_DCNTR_V]);
                Articolo.CodiceCategoriaProvvigionale = Convert.ToString(dr[nCCATE_SPROV]);
                Articolo.CodiceCategoriaScontoAcquisto = Convert.ToString(dr[nCCATE_SSCAC]);
                Articolo.CodiceArticoloInternoRifDistintaBase = Convert.ToString(dr[nOARTI_XRFDB]);
                Articolo.CodiceArticoloInternoRiferimento = Convert.ToString(dr[nOARTI_XRIFE]);
                Articolo.UMPeso = Convert.ToString(dr[nCUNMI_SPESO]);
                Articolo.QtaPeso = Convert.ToDecimal(dr[nQPESO]);
                Articolo.UMVolume = Convert.ToString(dr[nCUNMI_SVOLU]);
                Articolo.QtaVolume = Convert.ToDecimal(dr[nQVOLU]);
                Articolo.QtaPesoSpecifico = Convert.ToDecimal(dr[nQPESO_SSPEC]);
                Articolo.CodiceArticoloInternoSostitutivo = Convert.ToString(dr[nOARTI_XSOST]);

                // The as cast gives null for DBNull, and also for any value that is not a
                // DateTime, so a missing date yields null instead of throwing.
                Articolo.DataSostituzione = dr[nDSOST_DARTI] as DateTime?;

                Articolo.QtaPuntoDiRiordino = Convert.ToDecimal(dr[nQPUNT_DRIOR]);
                Articolo.QtaScortaMassima = Convert.ToDecimal(dr[nQSCOR_SMAXX]);
                Articolo.QtaLottoMinimo = Convert.ToDecimal(dr[nQLOTT_SMINX]);
                Articolo.QtaLottoMassimo = Convert.ToDecimal(dr[nQLOTT_SMAXX]);
                Articolo.QtaLottoStandard = Convert.ToDecimal(dr[nQLOTT_SSTND]);
                Articolo.QtaLottoSecondario = Convert.ToDecimal(dr[nQLOTT_SECON]);
                Articolo.QtaLottoProduzione = Convert.ToDecimal(dr[nQLOTT_SPROD]);
                Articolo.QtaApprossimazioneLotto = Convert.ToDecimal(dr[nQAPPR_XLOTT]);
                Articolo.QtaLeadTime = Convert.ToDecimal(dr[nQGGGG_DLTIM]);

                Articolo.CodiceTipoMagazzino = Convert.ToString(dr[nCodiceTipoMagazzino]);
                Articolo.CodiceMagazzino = Convert.ToString(dr[nCodiceMagazzino]);

                // Same nullable cast as DataSostituzione, so a NULL creation date stays null.
                Articolo.DataCreazione = dr[nDINSE_IANAG] as DateTime?;

                Articolo.UMDimensioni = Convert.ToString(dr[nCUNMI_SDIME]);
                Articolo.QtaDimensioneAltezza = Convert.ToDecimal(dr[nQDIME_SALTZ]);
                Articolo.QtaDimensioneMaxBase = Convert.ToDecimal(dr[nQDIME_SMAXB]);
                Articolo.QtaDimensioneMinBase = Convert.ToDecimal(dr[nQDIME_SMINB]);
                Articolo.CodiceTipoLotto = Convert.ToString(dr[nCTIPO_DLOTT]);
                Articolo.CodiceNumeratoreLotto = Convert.ToString(dr[nCNUME_DLOTT]);
                Articolo.CodiceCategoriaStatistica = Convert.ToString(dr[nCCATE_SSTAT]);

                Articolo.DataCambioCategoriaGestione = dr[nDCAMB_SGESA] as DateTime?;

                Articolo.CodiceCategoriaScontoAcquistoRiferimento = Convert.ToString(dr[nCCATE_SSCAC_R]);
                Articolo.CodiceEsteso = Convert.ToString(dr[nCARTI_SLUNG]);

                Articolo.CodiceTipoCentroDiCosto = Convert.ToString(dr[nCodiceTipoCentroDiCosto]);
                Articolo.CodiceCentroDiCosto = Convert.ToString(dr[nCodiceCentroDiCosto]);
                // Yes/no columns hold text. Only an exact, case-sensitive "S" gives true; any
                // other value, including the empty string a NULL turns into, gives false.
                Articolo.IsPrezzoModificabile = (Convert.ToString(dr[nBMAGA_SOBBL]) == "S");
                // A NULL is tested before the text comparison and gives false.
                if (dr[nBESAU] == DBNull.Value)
                {
                    Articolo.IsInEsaurimento = false;
                }
                else
                {
                    Articolo.IsInEsaurimento = (Convert.ToString(dr[nBESAU]) == "S");
                }
                // Here the sense is inverted: only an exact "N" marks the item as excluded, and
                // "S", NULL or any other value give false.
                if (dr[nBINSE_INOCL] == DBNull.Value)
                {
                    Articolo.IsEsclusoDaRicerca = false;
                }
                else
                {
                    Articolo.IsEsclusoDaRicerca = (Convert.ToString(dr[nBINSE_INOCL]) == "N");
                }
                Articolo.CodiceInternoArticoloXgruppo = Convert.ToString(dr[nOARTI_XGRUP]);
                Articolo.PathFoto = Convert.ToString(dr[nTPATH_DFOTO]);
                Articolo.IsUsatoXCodificaNuoviArticoli = (Convert.ToString(dr[nBUSAT_XCODI]) == "S");
                Articolo.IsNuovo = (Convert.ToString(dr[nBNUOV]) == "S");
                Articolo.IsStagionale = (Convert.ToString(dr[nBSTAG]) == "S");
                Articolo.IsSuPrenotazione = (Convert.ToString(dr[nBPREN]) == "S");
                Articolo.IsBloccatoXUsoCatalogo = (Convert.ToString(dr[nBBLOC_XCATA]) == "S");
                Articolo.CodiceCatalogo = Convert.ToString(dr[nCCATA]);
                Articolo.CodiceNumeratoreTaglie = Convert.ToString(dr[nCNUME_DTAGL]);
                Articolo.IsGestitoATaglie = (Convert.ToString(dr[nBATTI_STAGL]) == "S");
                Articolo.IsGestitoAColori = (Convert.ToString(dr[nBATTI_SCOLO]) == "S");
                Articolo.CodiceCategoriaStoccaggio = Convert.ToString(dr[nCCATE_SSTOC]);

                // When the column was not resolved, the property keeps whatever value the entity
                // starts with.
                if (nBUSAT_XVARI > 0)
                {
                    Articolo.IsArticoloGestitoAVarianti = (Convert.ToString(dr[nBUSAT_XVARI]) == "S");
                }

                if (nOARTI_XVARI_R > 0)
                {
                    // Provisional mode never resolves this ordinal, so the block is skipped there
                    // and the property keeps its starting value.
                    Articolo.CodiceRiferimentoXVarianti = (IsArticoloDaAnagraficaProvvisori == true)
                    ? string.Empty
                    : Convert.ToString(dr[nOARTI_XVARI_R]);
                }

                if (nNRART_SFIGL > 0)
                {
                    // Unlike the other numbers in this loop, this count goes through
                    // SQLUtility.GetIntWithNulleq0 rather than Convert.
                    Articolo.NumeroArticoliFigli = SQLUtility.GetIntWithNulleq0(dr[nNRART_SFIGL], false);
                }

                ListaArticoli.Add(Articolo);
            }

            // A reader with no rows gives an empty list, never null.
            return ListaArticoli;
        }

        /// <summary>
        /// Lighter mapping with ten text columns and no row limit: every remaining row is read. All
        /// values go through Convert.ToString, so NULLs become empty strings rather than errors.
        /// </summary>
        public static List<ArticoloRidotto> GetListaArticoliRidottiFromReader(DbDataReader dr)
        {
            List<ArticoloRidotto> ListaArticoli = new List<ArticoloRidotto>();
            ArticoloRidotto Articolo;

            Int32 nCodiceInterno = dr.GetOrdinal("OARTI");
            Int32 nCodiceReale = dr.GetOrdinal("CARTI");
            Int32 nDescrizione = dr.GetOrdinal("TARTI");
            Int32 nCodiceMarca = dr.GetOrdinal("CPREC_DARTI");
            // CARTI_SESTE fills CodiceArticoloFornitore here, while the full mapping puts the same
            // column in CodiceEsterno.
            Int32 nCodiceArticoloFornitore = dr.GetOrdinal("CARTI_SESTE");
            Int32 nCodiceStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
            // CTIPO_DTPAR is read only by this mapping, so the query behind it must select it.
            Int32 nCodiceTipoTipologia = dr.GetOrdinal("CTIPO_DTPAR");
            Int32 nCodiceTipoArticolo = dr.GetOrdinal("CTIPO_DARTI");
            Int32 nCodiceEsteso = dr.GetOrdinal("CARTI_SLUNG");
            Int32 nCodiceCategoriaGestione = dr.GetOrdinal("CCATE_SGESA");

            while (dr.Read())
            {
                Articolo = new ArticoloRidotto();
                Articolo.CodiceInterno = Convert.ToString(dr[nCodiceInterno]);
                Articolo.Codice = Convert.ToString(dr[nCodiceReale]);
                Articolo.Descrizione = Convert.ToString(dr[nDescrizione]);
                Articolo.CodiceMarca = Convert.ToString(dr[nCodiceMarca]);
                Articolo.CodiceArticoloFornitore = Convert.ToString(dr[nCodiceArticoloFornitore]);
                Articolo.CodiceStatoArticolo = Convert.ToString(dr[nCodiceStatoArticolo]);
                Articolo.CodiceTipoTipologia = Convert.ToString(dr[nCodiceTipoTipologia]);
                Articolo.CodiceTipoArticolo = Convert.ToString(dr[nCodiceTipoArticolo]);
                Articolo.CodiceEsteso = Convert.ToString(dr[nCodiceEsteso]);
                Articolo.CodiceCategoriaGestione = Convert.ToString(dr[nCodiceCategoriaGestione]);

                ListaArticoli.Add(Articolo);
            }

            // An empty reader gives an empty list.
            return ListaArticoli;
        }

        /// <summary>
        /// B2C mapping, also with no row limit. Every value goes through a SQLUtility helper
        /// (GetString, GetIntWithNulleq0, GetDecimalWithNulleq0, GetDateTimeWithNulleqMinValue or
        /// GetBoolean) instead of Convert, so how NULLs and flag text are read is decided in
        /// SQLUtility, not here. It also needs CSOCI, TLINK, BPROM_STEOR, BARTI_SRICH, the _SWEBX
        /// columns and the ten TNOTA_SALFA columns, which the other mappings do not read.
        /// </summary>
        public static List<Login.BraneLio.Entity.ArticoloB2C> GetListaArticoliB2CFromReader(DbDataReader dr)
        {
            Int32 nCodiceSocietario = dr.GetOrdinal("CSOCI");
            Int32 nCodiceInterno = dr.GetOrdinal("OARTI");
            Int32 nCodiceReale = dr.GetOrdinal("CARTI");
            Int32 nDescrizione = dr.GetOrdinal("TARTI");
            Int32 nUM = dr.GetOrdinal("CUNMI_DMAGA");
            Int32 nNrDecimaliXUM = dr.GetOrdinal("NDECI_XUNMI");
            Int32 nCAIVA = dr.GetOrdinal("CAIVA");
            Int32 nAgevolazio = dr.GetOrdinal("BAGEV_SXIVA");
            Int32 nCodiceStatoArticolo = dr.GetOrdinal("CSTAT_DARTI");
            Int32 nQtaLottoCommerciale = dr.GetOrdinal("QLOTT_SCOMM");
            Int32 nCodiceEsterno = dr.GetOrdinal("CARTI_SESTE");
            Int32 nCodiceTipoArticolo = dr.GetOrdinal("CTIPO_DARTI");
            Int32 nCUNMI_SPESO = dr.GetOrdinal("CUNMI_SPESO");
            Int32 nQPESO = dr.GetOrdinal("QPESO");
            Int32 nCUNMI_SVOLU = dr.GetOrdinal("CUNMI_SVOLU");
            Int32 nQVOLU = dr.GetOrdinal("QVOLU");
            Int32 nQPESO_SSPEC = dr.GetOrdinal("QPESO_SSPEC");
            Int32 nOARTI_XSOST = dr.GetOrdinal("OARTI_XSOST");
            Int32 nDINSE_IANAG = dr.GetOrdinal("DINSE_IANAG");
            Int32 nCUNMI_SDIME = dr.GetOrdinal("CUNMI_SDIME");
            Int32 nQDIME_SALTZ = dr.GetOrdinal("QDIME_SALTZ");
            Int32 nQDIME_SMAXB = dr.GetOrdinal("QDIME_SMAXB");
            Int32 nQDIME_SMINB = dr.GetOrdinal("QDIME_SMINB");
            Int32 nCARTI_SLUNG = dr.GetOrdinal("CARTI_SLUNG");
            // TLINK and CSOCI exist only in this mapping's column set; a query for the other
            // mappings does not need them.
            Int32 nTLINK = dr.GetOrdinal("TLINK");
            Int32 nCPREC_DARTI = dr.GetOrdinal("CPREC_DARTI");
            Int32 nBINSE_INOCL = dr.GetOrdinal("BINSE_INOCL");
            Int32 nBESAU = dr.GetOrdinal("BESAU");
            Int32 nOARTI_XGRUP = dr.GetOrdinal("OARTI_XGRUP");
            Int32 nTPATH_DFOTO = dr.GetOrdinal("TPATH_DFOTO");
            Int32 nBNUOV = dr.GetOrdinal("BNUOV");
            Int32 nBSTAG = dr.GetOrdinal("BSTAG");
            Int32 nBPREN = dr.GetOrdinal("BPREN");
            Int32 nBBLOC_XCATA = dr.GetOrdinal("BBLOC_XCATA");
            Int32 nBATTI_STAGL = dr.GetOrdinal("BATTI_STAGL");
            Int32 nBATTI_SCOLO = dr.GetOrdinal("BATTI_SCOLO");
            Int32 nBPROM_STEOR = dr.GetOrdinal("BPROM_STEOR");
            Int32 nBARTI_SRICH = dr.GetOrdinal("BARTI_SRICH");
            Int32 nCARTI_SWEBX = dr.GetOrdinal("CARTI_SWEBX");
            Int32 nTARTI_SWEBX = dr.GetOrdinal("TARTI_SWEBX");
            Int32 nCTITO_SWEBX = dr.GetOrdinal("CTITO_SWEBX");
            Int32 nCDESC_SWEBX = dr.GetOrdinal("CDESC_SWEBX");
            Int32 nCNOTE_SWEBX = dr.GetOrdinal("CNOTE_SWEBX");
            Int32 nCCONF_SWEBX = dr.GetOrdinal("CCONF_SWEBX");
            Int32 nCUNIV_SWEBX = dr.GetOrdinal("CUNIV_SWEBX");
            Int32 nTNOTA_SALFA_1 = dr.GetOrdinal("TNOTA_SALFA_1");
            Int32 nTNOTA_SALFA_2 = dr.GetOrdinal("TNOTA_SALFA_2");
            Int32 nTNOTA_SALFA_3 = dr.GetOrdinal("TNOTA_SALFA_3");
            Int32 nTNOTA_SALFA_4 = dr.GetOrdinal("TNOTA_SALFA_4");
            Int32 nTNOTA_SALFA_5 = dr.GetOrdinal("TNOTA_SALFA_5");
            Int32 nTNOTA_SALFA_6 = dr.GetOrdinal("TNOTA_SALFA_6");
            Int32 nTNOTA_SALFA_7 = dr.GetOrdinal("TNOTA_SALFA_7");
            Int32 nTNOTA_SALFA_8 = dr.GetOrdinal("TNOTA_SALFA_8");
            Int32 nTNOTA_SALFA_9 = dr.GetOrdinal("TNOTA_SALFA_9");
            Int32 nTNOTA_SALFA_0 = dr.GetOrdinal("TNOTA_SALFA_0");


            // The list is created only after every ordinal has resolved, so a missing column
            // throws before anything is allocated or read.
            List<Login.BraneLio.Entity.ArticoloB2C> ListaArticoli = new List<Login.BraneLio.Entity.ArticoloB2C>();

            while (dr.Read())
            {
                Login.BraneLio.Entity.ArticoloB2C Articolo = new Login.BraneLio.Entity.ArticoloB2C();
                // Each entity is new per row and is filled only from this row's values, so nothing
                // carries over between rows.
                Articolo.CodiceSocietario = SQLUtility.GetString(dr[nCodiceSocietario], false);
                Articolo.CodiceInterno = SQLUtility.GetString(dr[nCodiceInterno], false);
                Articolo.Codice = SQLUtility.GetString(dr[nCodiceReale], false);
                Articolo.Descrizione = SQLUtility.GetString(dr[nDescrizione], false);
                Articolo.UM = SQLUtility.GetString(dr[nUM], false);
                Articolo.NrDecimaliXUM = SQLUtility.GetIntWithNulleq0(dr[nNrDecimaliXUM], false);
                Articolo.CodiceIVA = SQLUtility.GetString(dr[nCAIVA], false);
                Articolo.FlagAgevolazioneIVA = SQLUtility.GetString(dr[nAgevolazio], false);
                Articolo.CodiceStatoArticolo = SQLUtility.GetString(dr[nCodiceStatoArticolo], false);
                // The full mapping throws on a NULL quantity through Convert.ToDecimal; here the
                // same columns go through GetDecimalWithNulleq0 instead.
                Articolo.QtaLottoCommerciale = SQLUtility.GetDecimalWithNulleq0(dr[nQtaLottoCommerciale]);
                Articolo.CodiceEsterno = SQLUtility.GetString(dr[nCodiceEsterno], false);
                Articolo.CodiceTipoArticolo = SQLUtility.GetString(dr[nCodiceTipoArticolo], false);
                Articolo.UMPeso = SQLUtility.GetString(dr[nCUNMI_SPESO], false);
                Articolo.QtaPeso = SQLUtility.GetDecimalWithNulleq0(dr[nQPESO]);
                Articolo.UMVolume = SQLUtility.GetString(dr[nCUNMI_SVOLU], false);
                Articolo.QtaVolume = SQLUtility.GetDecimalWithNulleq0(dr[nQVOLU]);
                Articolo.QtaPesoSpecifico = SQLUtility.GetDecimalWithNulleq0(dr[nQPESO_SSPEC]);
                Articolo.CodiceArticoloInternoSostitutivo = SQLUtility.GetString(dr[nOARTI_XSOST], false);
                // The full mapping keeps a NULL creation date as a null DateTime?; here the value
                // comes from GetDateTimeWithNulleqMinValue, so a non-nullable date is what the
                // entity receives.
                Articolo.DataCreazione = SQLUtility.GetDateTimeWithNulleqMinValue(dr[nDINSE_IANAG]);
                Articolo.UMDimensioni = SQLUtility.GetString(dr[nCUNMI_SDIME], false);
                Articolo.QtaDimensioneAltezza = SQLUtility.GetDecimalWithNulleq0(dr[nQDIME_SALTZ]);
                Articolo.QtaDimensioneMaxBase = SQLUtility.GetDecimalWithNulleq0(dr[nQDIME_SMAXB]);
                Articolo.QtaDimensioneMinBase = SQLUtility.GetDecimalWithNulleq0(dr[nQDIME_SMINB]);
                Articolo.CodiceEsteso = SQLUtility.GetString(dr[nCARTI_SLUNG], false);
                Articolo.Link = SQLUtility.GetString(dr[nTLINK], false);
                // CPREC_DARTI is the same column that feeds CodiceMarca in the other two mappings.
                Articolo.CodiceMarca = SQLUtility.GetString(dr[nCPREC_DARTI], false);
                // Same inverted meaning as in the full mapping: the stored flag marks inclusion,
                // and the entity property marks exclusion. A NULL is checked first and gives not
                // excluded.
                Articolo.IsEsclusoDaRicerca = (dr[nBINSE_INOCL] != DBNull.Value) && !SQLUtility.GetBoolean(dr[nBINSE_INOCL], false, false);
                // Unlike IsEsclusoDaRicerca just above, this flag and the ones below keep their
                // stored sense: the GetBoolean result is assigned as is.
                Articolo.IsInEsaurimento = SQLUtility.GetBoolean(dr[nBESAU], false, false);
                Articolo.CodiceInternoArticoloXgruppo = SQLUtility.GetString(dr[nOARTI_XGRUP], false);
                Articolo.PathFoto = SQLUtility.GetString(dr[nTPATH_DFOTO], false);
                Articolo.IsNuovo = SQLUtility.GetBoolean(dr[nBNUOV], false, false);
                Articolo.IsStagionale = SQLUtility.GetBoolean(dr[nBSTAG], false, false);
                Articolo.IsSuPrenotazione = SQLUtility.GetBoolean(dr[nBPREN], false, false);
                Articolo.IsBloccatoXUsoCatalogo = SQLUtility.GetBoolean(dr[nBBLOC_XCATA], false, false);
                Articolo.IsGestitoATaglie = SQLUtility.GetBoolean(dr[nBATTI_STAGL], false, false);
                Articolo.IsGestitoAColori = SQLUtility.GetBoolean(dr[nBATTI_SCOLO], false, false);
                Articolo.IsPotenzialmenteInPromozione = SQLUtility.GetBoolean(dr[nBPROM_STEOR], false, false);
                Articolo.IsArichiesta = SQLUtility.GetBoolean(dr[nBARTI_SRICH], false, false);
                // The _SWEBX text columns are copied one to one into the WEB properties with the
                // same GetString call as the other texts.
                Articolo.CodiceArticoloWEB = SQLUtility.GetString(dr[nCARTI_SWEBX], false);
                Articolo.DescrizioneArticoloWEBdaTarti = SQLUtility.GetString(dr[nTARTI_SWEBX], false);
                Articolo.TitoloWEB = SQLUtility.GetString(dr[nCTITO_SWEBX], false);
                Articolo.DescrizioneArticoloWEB = SQLUtility.GetString(dr[nCDESC_SWEBX], false);
                Articolo.NoteWEB = SQLUtility.GetString(dr[nCNOTE_SWEBX], false);
                Articolo.CodiceConfezioneWEB = SQLUtility.GetString(dr[nCCONF_SWEBX], false);
                Articolo.UnitaVenditaWEBString = SQLUtility.GetString(dr[nCUNIV_SWEBX], false);

                // Each TNOTA_SALFA_n column goes to index n, with suffix 0 going to index 0 and
                // written last. This relies on the entity having created NotaAlfanumerica with
                // room for indexes 0 to 9 before the mapping runs.
                Articolo.NotaAlfanumerica[1] = SQLUtility.GetString(dr[nTNOTA_SALFA_1], false);
                Articolo.NotaAlfanumerica[2] = SQLUtility.GetString(dr[nTNOTA_SALFA_2], false);
                Articolo.NotaAlfanumerica[3] = SQLUtility.GetString(dr[nTNOTA_SALFA_3], false);
                Articolo.NotaAlfanumerica[4] = SQLUtility.GetString(dr[nTNOTA_SALFA_4], false);
                Articolo.NotaAlfanumerica[5] = SQLUtility.GetString(dr[nTNOTA_SALFA_5], false);
                Articolo.NotaAlfanumerica[6] = SQLUtility.GetString(dr[nTNOTA_SALFA_6], false);
                Articolo.NotaAlfanumerica[7] = SQLUtility.GetString(dr[nTNOTA_SALFA_7], false);
                Articolo.NotaAlfanumerica[8] = SQLUtility.GetString(dr[nTNOTA_SALFA_8], false);
                Articolo.NotaAlfanumerica[9] = SQLUtility.GetString(dr[nTNOTA_SALFA_9], false);
                Articolo.NotaAlfanumerica[0] = SQLUtility.GetString(dr[nTNOTA_SALFA_0], false);

                ListaArticoli.Add(Articolo);
            }

            // Holds one entity per row read. An empty reader gives an empty list.
            return ListaArticoli;
        }

    }
}
