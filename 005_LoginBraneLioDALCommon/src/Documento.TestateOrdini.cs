/*
 * Turns the rows of an order-header query into a list of TestataOrdine objects, reading each
 * column by an ordinal that is looked up once before the read loop. Two counting flags pick the
 * mode: client-only fills the customer group, agent-only fills the agent group, and with neither
 * set both groups plus the full header block are filled. The same conditions control both the
 * ordinal lookup and the per-row reads, so the two must stay in step. Optional columns are probed
 * with try/catch; a missing one leaves its ordinal at 0, and later reads check for a value greater
 * than zero. Finished rows can then be filtered on their evaded flag before being added.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Login.BraneLio.Entity;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.Common
{
    public static partial class Documento
    {
        #region Data Reader

        /// <summary>
        /// Returns one TestataOrdine per row the reader yields, or an empty list if there are none.
        /// When IsDefinitivoOProvvisorio is false, extra columns are required and read, and the
        /// IsOrdiniEvasi filter is skipped. With both counting flags true, the client and agent
        /// groups are both filled and the full block is skipped. A required column missing from the
        /// result set makes GetOrdinal throw before any row is read.
        /// </summary>
        public static List<TestataOrdine> GetListaTestateOrdiniFromReader(DbDataReader dr, bool IsDefinitivoOProvvisorio, Nullable<bool> IsOrdiniEvasi, bool IsSoloXConteggioXAgenti, bool IsSoloXConteggioXClienti)
        {
            #region Campi Comuni

            List<TestataOrdine> listaTestateOrdini = new List<TestataOrdine>();
            TestataOrdine testataOrdine;

            // Every ordinal starts at 0 because only the groups for the chosen mode are looked up.
            // Unresolved ones are never used, since the loop checks the same flags before indexing
            // with them.
            int fldCCliente = 0;
            int fldIndirizzoCliente = 0;
            int fldRIndirizzo = 0;
            int fldBPersona = 0;
            int fldRCompleta = 0;
            int fldRNome = 0;
            int fldRCompleta3 = 0;
            int fldRIndirizzo_2 = 0;
            int fldTIndirizzo = 0;
            int fldRDescri = 0;
            int fldRComune = 0;
            int fldCNazione = 0;
            int fldCReg = 0;
            int fldCProv = 0;
            int fldCCap = 0;
            int fldBBloccoOrdiniClienteSl = 0;
            int fldBBloccoFiCliente = 0;

            int fldCAgente = 0;
            int fldCagenteT = 0;
            int fldCAgente_2 = 0;
            int fldRCompleta2 = 0;
            int fldRNome_2 = 0;
            int fldRIndirizzo2 = 0;
            int fldbpersonaFisicaGiuridica = 0;
            int fldAgenteRiferimnento = 0;

            int fldIBLOC_DMAND = 0;

            int fldCStatoTestata = 0;
            int fldDataRegi = 0;
            int fldNota = 0;
            int fldCPveb = 0;
            int fldTMaga = 0;
            int fldCMaga = 0;
            int fldDScad = 0;
            int fldBTipo = 0;
            int fldIBLOC_DPREL = 0;
            int fldIDINIZ_DINOL = 0;
            int fldIDFINE_DINOL = 0;
            int fldIBANNU_DINOL = 0;
            int fldITERRO_DINOL = 0;
            int fldIOELEN_DBMSX = 0;
            int fldNDOCU = 0;
            int fldNDOCU_SUFF = 0;
            int fldCRIAZ_PINDI = 0;
            int fldCUSER = 0;
            int CPORT = 0;
            int fldNOTABREVE = 0;
            int fldBSOSP = 0;
            int fldUSATO_XMODE = 0;
            int fldKTITO_DMODE = 0;
            int IDOCU_CANOM_DDOCU = 0;
            int IDOCU_TANOM_DDOCU = 0;
            int fldDATAGGIORNAMENTO = 0;
            int fldNOTA_PAGAM = 0;
            int fldCMPAG = 0;
            int fldCVALU = 0;
            int fldTVALU = 0;
            int fldNDECI_XCOST = 0;
            int fldNDECI = 0;
            int fldPSCON_ORICA_1 = 0;
            int fldPSCON_ORICA_2 = 0;
            int fldPSCON_ORICA_3 = 0;
            int fldPSCON_ORICA_4 = 0;
            int fldPSCON_ORICA_5 = 0;
            int fldPSCON_ORICA_6 = 0;
            int fldCCONT_SCOMM = 0;
            int fldASPES_XTRAS = 0;
            int fldCCANA_DPROV = 0;

            // These ten columns are needed in every mode and feed the common header fields read
            // for each row.
            int fldOELEN = dr.GetOrdinal("OELEN");
            int fldNPROG_IELEN = dr.GetOrdinal("NPROG_IELEN");
            int fldCCAUS_SDOCU = dr.GetOrdinal("CCAUS_SDOCU");
            int fldYCALE = dr.GetOrdinal("YCALE");
            int fldNPROT_DDOCU = dr.GetOrdinal("NPROT_DDOCU");
            int fldCTIPO_DDOCU = dr.GetOrdinal("CTIPO_DDOCU");
            int fldBERRO_DINOL = dr.GetOrdinal("BERRO_DINOL");
            int fldBCONS_DTESD = dr.GetOrdinal("BCONS_DTESD");
            int fldBCHIU_DTESD = dr.GetOrdinal("BCHIU_DTESD");
            int fldNSTAT_DINOL = dr.GetOrdinal("NSTAT_DINOL");

            // Client group: looked up in client-only mode and in full mode (neither counting flag
            // set).
            if (IsSoloXConteggioXClienti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
            {
                fldCCliente = dr.GetOrdinal("CANAG_SCLIE");
                fldIndirizzoCliente = dr.GetOrdinal("CINDI_DCLIE");
                fldRIndirizzo = dr.GetOrdinal("TRASO");
                fldBPersona = dr.GetOrdinal("BPEFI_OPEGI");
                fldRCompleta = dr.GetOrdinal("RCOGN");
                fldRNome = dr.GetOrdinal("RNOME");
                fldRCompleta3 = dr.GetOrdinal("NCOCG");
                fldRIndirizzo_2 = dr.GetOrdinal("RINDI");
                fldTIndirizzo = dr.GetOrdinal("TINDI");
                fldRDescri = dr.GetOrdinal("RCITT");
                fldRComune = dr.GetOrdinal("RCOMU");
                fldCNazione = dr.GetOrdinal("CNAZI");
                fldCReg = dr.GetOrdinal("CREGI");
                fldCProv = dr.GetOrdinal("CPROV");
                fldCCap = dr.GetOrdinal("CCAPP");
                fldBBloccoOrdiniClienteSl = dr.GetOrdinal("BBLOC_DORCL_SL");
                fldBBloccoFiCliente = dr.GetOrdinal("BBLOC_DFICL_SL");
            }

            // Agent group: looked up in agent-only mode and in full mode.
            if (IsSoloXConteggioXAgenti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
            {
                fldCAgente = dr.GetOrdinal("CANAG_SAGEN");
                fldCagenteT = dr.GetOrdinal("CANAG_SAGEN_I");
                fldCAgente_2 = dr.GetOrdinal("CAGEN");
                fldRCompleta2 = dr.GetOrdinal("RCOGN_SAGEN");
                fldRNome_2 = dr.GetOrdinal("RNOME_SAGEN");
                fldRIndirizzo2 = dr.GetOrdinal("TRASO_SAGEN");
                fldbpersonaFisicaGiuridica = dr.GetOrdinal("BPEFI_OPEGI_A");
                fldAgenteRiferimnento = dr.GetOrdinal("CANAG_SAGEN_R");

                // BBLOC_DMAND is optional. If the lookup throws, the ordinal stays 0 and the
                // mandate-block flag is not set for any row.
                try
                {
                    fldIBLOC_DMAND = dr.GetOrdinal("BBLOC_DMAND");
                }
                catch (Exception) { }
            }

            // Full mode only: the columns below are needed just when the complete header is built.
            if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
            {
                #region Complete

                fldCStatoTestata = dr.GetOrdinal("CSTAT_DTESD");
                fldDataRegi = dr.GetOrdinal("DREGI_DDOCU");
                fldNota = dr.GetOrdinal("TNOTA_DDOCU");
                fldCPveb = dr.GetOrdinal("CPVEN");
                fldTMaga = dr.GetOrdinal("CTIPO_DMAGA");
                fldCMaga = dr.GetOrdinal("CMAGA");
                fldDScad = dr.GetOrdinal("DSCAD_DRIGD");
                fldBTipo = dr.GetOrdinal("BTIPO_DSAOR");
                fldIBLOC_DPREL = dr.GetOrdinal("BBLOC_DPREL");
                fldIDINIZ_DINOL = dr.GetOrdinal("DINIZ_DINOL");
                fldIDFINE_DINOL = dr.GetOrdinal("DFINE_DINOL");
                fldIBANNU_DINOL = dr.GetOrdinal("BANNU_DINOL");
                fldITERRO_DINOL = dr.GetOrdinal("TERRO_DINOL");
                fldIOELEN_DBMSX = dr.GetOrdinal("OELEN_DBMSX");
                fldNDOCU = dr.GetOrdinal("NDOCU");
                fldNDOCU_SUFF = dr.GetOrdinal("NDOCU_SSUFF");
                fldCCap = dr.GetOrdinal("CCAPP");
                fldCRIAZ_PINDI = dr.GetOrdinal("CRIAZ_PINDI");
                fldCUSER = dr.GetOrdinal("CUSER");
                CPORT = dr.GetOrdinal("CPORT");

                fldNOTABREVE = dr.GetOrdinal("TNOTA_SLUNG");

                // These columns are looked up only when IsDefinitivoOProvvisorio is false, so a
                // result set for the true case does not need to contain them.
                if (!IsDefinitivoOProvvisorio)
                {
                    fldBSOSP = dr.GetOrdinal("BSOSP");
                    fldUSATO_XMODE = dr.GetOrdinal("BUSAT_XMODE");
                    fldKTITO_DMODE = dr.GetOrdinal("KTITO_DMODE");
                    IDOCU_CANOM_DDOCU = dr.GetOrdinal("CANOM_DDOCU");
                    IDOCU_TANOM_DDOCU = dr.GetOrdinal("TANOM_DDOCU");
                    fldDATAGGIORNAMENTO = dr.GetOrdinal("DAGGI");
                    fldNOTA_PAGAM = dr.GetOrdinal("TNOTA_DPAGA");
                }

                fldCMPAG = dr.GetOrdinal("CMPAG");
                fldCVALU = dr.GetOrdinal("CVALU");
                fldTVALU = dr.GetOrdinal("TVALU");
                fldNDECI_XCOST = dr.GetOrdinal("NDECI_XCOST");
                fldNDECI = dr.GetOrdinal("NDECI");
                fldPSCON_ORICA_1 = dr.GetOrdinal("PSCON_ORICA_1");
                fldPSCON_ORICA_2 = dr.GetOrdinal("PSCON_ORICA_2");
                fldPSCON_ORICA_3 = dr.GetOrdinal("PSCON_ORICA_3");
                fldPSCON_ORICA_4 = dr.GetOrdinal("PSCON_ORICA_4");
                fldPSCON_ORICA_5 = dr.GetOrdinal("PSCON_ORICA_5");
                fldPSCON_ORICA_6 = dr.GetOrdinal("PSCON_ORICA_6");
                fldCCONT_SCOMM = dr.GetOrdinal("CCONT_SCOMM");

                // Optional column. If it is absent the ordinal is 0, and the transport cost is
                // left unset for each row.
                try { fldASPES_XTRAS = dr.GetOrdinal("ASPES_XTRAS"); }
                catch
                {
                    fldASPES_XTRAS = 0;
                }

                // Also optional, handled the same way as ASPES_XTRAS.
                try { fldCCANA_DPROV = dr.GetOrdinal("CCANA_DPROV"); } //Canale di provenienza
                catch { fldCCANA_DPROV = 0; }

                #endregion
            }

            // KDOCU_SESTE is probed in every mode, and an absent column leaves the index at 0. The
            // loop below reads it by name, not by this index.
            int indiceKDOCU_SESTE = 0;
            try { indiceKDOCU_SESTE = dr.GetOrdinal("KDOCU_SESTE"); }
            catch { }

            #endregion

            // Each Read moves to the next row. When it returns false the list is complete.
            while (dr.Read())
            {

                // A new header object is made for each row, and the mode flag is copied onto it.
                testataOrdine = new TestataOrdine();
                testataOrdine.IsDefinitivoOProvvisorio = IsDefinitivoOProvvisorio;

                #region Campi comuni testata

                testataOrdine.IDElaborazione = SQLUtility.GetIntWithNulleq0(dr[fldOELEN]);
                testataOrdine.ProgressivoElaborazione = SQLUtility.GetIntWithNulleq0(dr[fldNPROG_IELEN]);
                testataOrdine.PkDocDefinitivo.CausaleDocumento = SQLUtility.GetString(dr[fldCCAUS_SDOCU]);
                testataOrdine.PkDocDefinitivo.AnnoDocumento = SQLUtility.GetIntWithNulleq0(dr[fldYCALE]);
                testataOrdine.PkDocDefinitivo.NumeroDocumento = SQLUtility.GetIntWithNulleq0(dr[fldNPROT_DDOCU]);
                // The CTIPO_DDOCU text must be a member name or number of TipoDocumento. Any other
                // value makes Enum.Parse throw, and that aborts the whole method, not just this
                // row.
                testataOrdine.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(dr[fldCTIPO_DDOCU]));
                testataOrdine.IsErroreInoltro = SQLUtility.GetBoolean(dr[fldBERRO_DINOL]);
                testataOrdine.IsOrdineEvaso = SQLUtility.GetBoolean(dr[fldBCONS_DTESD]);
                testataOrdine.IsOrdineChiuso = SQLUtility.GetBoolean(dr[fldBCHIU_DTESD]);
                testataOrdine.StatoFaseInoltro = SQLUtility.GetInt(dr[fldNSTAT_DINOL]);
                #endregion

                try
                {
                    // The value is read by column name. Any exception here is swallowed, so
                    // DocumentoEsterno just keeps its default for that row.
                    if (indiceKDOCU_SESTE != 0)
                    {
                        testataOrdine.DocumentoEsterno = SQLUtility.GetString(dr["KDOCU_SESTE"]);
                    }
                }
                catch { }

                #region Completezza

                // Same condition as the client ordinal lookup, so every ordinal used here has been
                // resolved.
                if (IsSoloXConteggioXClienti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
                {
                    #region Intestatario Ordine

                    testataOrdine.ClienteDoc.CodiceInterno = SQLUtility.GetString(dr[fldCCliente]);
                    testataOrdine.IndirizzoDoc.Codice = SQLUtility.GetString(dr[fldIndirizzoCliente]);
                    testataOrdine.ClienteDoc.RagioneSociale = SQLUtility.GetString(dr[fldRIndirizzo]);
                    testataOrdine.ClienteDoc.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[fldBPersona]);
                    testataOrdine.ClienteDoc.Cognome = SQLUtility.GetString(dr[fldRCompleta]);
                    testataOrdine.ClienteDoc.Nome = SQLUtility.GetString(dr[fldRNome]);
                    testataOrdine.ClienteDoc.Codice = SQLUtility.GetString(dr[fldRCompleta3]);
                    testataOrdine.IndirizzoDoc.IndirizzoEsteso = SQLUtility.GetString(dr[fldRIndirizzo_2]);
                    testataOrdine.IndirizzoDoc.Descrizione = SQLUtility.GetString(dr[fldTIndirizzo]);
                    testataOrdine.IndirizzoDoc.Citta = SQLUtility.GetString(dr[fldRDescri]);
                    testataOrdine.IndirizzoDoc.Comune = SQLUtility.GetString(dr[fldRComune]);
                    testataOrdine.IndirizzoDoc.Nazione = SQLUtility.GetString(dr[fldCNazione]);
                    testataOrdine.IndirizzoDoc.Regione = SQLUtility.GetString(dr[fldCReg]);
                    testataOrdine.IndirizzoDoc.Provincia = SQLUtility.GetString(dr[fldCProv]);
                    testataOrdine.IndirizzoDoc.CAP = SQLUtility.GetString(dr[fldCCap]);
                    // The customer counts as blocked when either of the two block flags is true.
                    testataOrdine.ClienteDoc.IsBloccato = SQLUtility.GetBoolean(dr[fldBBloccoFiCliente]) || SQLUtility.GetBoolean(dr[fldBBloccoOrdiniClienteSl]);


                    #endregion
                }

                if (IsSoloXConteggioXAgenti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
                {
                    #region Agente Ordine

                    testataOrdine.CodiceInternoAgente = SQLUtility.GetString(dr[fldCAgente]);
                    // The same internal agent code is stored both on the header and on its
                    // AgenteDoc.
                    testataOrdine.AgenteDoc.CodiceInterno = testataOrdine.CodiceInternoAgente;
                    testataOrdine.IndirizzoDoc.CodiceInternoAgente = SQLUtility.GetString(dr[fldCagenteT]);
                    testataOrdine.AgenteDoc.Codice = SQLUtility.GetString(dr[fldCAgente_2]);
                    testataOrdine.AgenteDoc.Cognome = SQLUtility.GetString(dr[fldRCompleta2]);
                    testataOrdine.AgenteDoc.Nome = SQLUtility.GetString(dr[fldRNome_2]);
                    testataOrdine.AgenteDoc.RagioneSociale = SQLUtility.GetString(dr[fldRIndirizzo2]);
                    testataOrdine.AgenteDoc.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[fldbpersonaFisicaGiuridica]);
                    testataOrdine.AgenteDoc.CodiceInternoDiRiferimento = SQLUtility.GetString(dr[fldAgenteRiferimnento]);
                    // Read only when BBLOC_DMAND was found, that is, when its ordinal is above
                    // zero.
                    if (fldIBLOC_DMAND > 0)
                    {
                        testataOrdine.AgenteDoc.IsBloccoMandato = SQLUtility.GetBoolean(dr[fldIBLOC_DMAND]);
                    }

                    #endregion
                }

                if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                {
                    #region Campi non comuni

                    #region Testata

                    // Payment and payment-method objects are created only in full mode. In the
                    // counting modes PagamentoDoc is never assigned in this method.
                    testataOrdine.PagamentoDoc = new InfoPagamento();
                    testataOrdine.PagamentoDoc.InfoModalitaPagamento = new ModalitaPagamento();
                    testataOrdine.StatoDiTestata = SQLUtility.GetString(dr[fldCStatoTestata]);
                    // Convert.ToDateTime throws InvalidCastException on DBNull, so DREGI_DDOCU
                    // must have a value on every row. DSCAD_DRIGD, by contrast, goes through a
                    // helper.
                    testataOrdine.DataRegistrazione = Convert.ToDateTime(dr[fldDataRegi]);
                    testataOrdine.NotaDoc = SQLUtility.GetString(dr[fldNota]);
                    testataOrdine.CodicPuntoVendita = SQLUtility.GetString(dr[fldCPveb]);
                    testataOrdine.MagazzinoDoc.TipoMagazzino = SQLUtility.GetString(dr[fldTMaga]);
                    testataOrdine.MagazzinoDoc.CodiceMagazzino = SQLUtility.GetString(dr[fldCMaga]);
                    testataOrdine.DataConsegna = SQLUtility.GetDateTimeWithNulleqMinValue(dr[fldDScad]);
                    testataOrdine.TipoSaldoOrdine = SQLUtility.GetString(dr[fldBTipo]);
                    testataOrdine.IndirizzoDoc.CAP = SQLUtility.GetString(dr[fldCCap]);
                    testataOrdine.IsBloccoPrelievo = SQLUtility.GetBoolean(dr[fldIBLOC_DPREL]);
                    testataOrdine.InizioInoltro = SQLUtility.GetDateTimeOrNull(dr[fldIDINIZ_DINOL]);
                    testataOrdine.FineInoltro = SQLUtility.GetDateTimeOrNull(dr[fldIDFINE_DINOL]);
                    testataOrdine.IsAnnullatoInoltro = SQLUtility.GetBoolean(dr[fldIBANNU_DINOL]);
                    testataOrdine.DescrizioneErroreInoltro = SQLUtility.GetString(dr[fldITERRO_DINOL]);
                    testataOrdine.IDElaborazioneBMS = SQLUtility.GetIntWithNulleq0(dr[fldIOELEN_DBMSX]);
                    // Convert.ToString turns DBNull into an empty string, so a null TNOTA_SLUNG
                    // gives "" rather than failing.
                    testataOrdine.NotaEstesa = Convert.ToString(dr[fldNOTABREVE]);
                    // Any failure converting NDOCU is caught, and the client order id falls back
                    // to 0.
                    try
                    { testataOrdine.IdOrdineXCliente = SQLUtility.GetLongWithNulleq0(dr[fldNDOCU]); }
                    catch { testataOrdine.IdOrdineXCliente = 0; }
                    testataOrdine.SuffissoOrdineXcliente = SQLUtility.GetString(dr[fldNDOCU_SUFF]);
                    testataOrdine.RiferimentoAziendaleDoc.CodiceRiferimentoAziendale = SQLUtility.GetString(dr[fldCRIAZ_PINDI]);
                    testataOrdine.CodiceInternoUtente = SQLUtility.GetString(dr[fldCUSER]);
                    testataOrdine.CodicePorto = SQLUtility.GetString(dr[CPORT]);
                    // Suspension, template, anomaly, last-update and payment-note fields exist
                    // only in the result set used when IsDefinitivoOProvvisorio is false.
                    if (!IsDefinitivoOProvvisorio)
                    {
                        testataOrdine.IsOrdineSospeso = SQLUtility.GetBoolean(dr[fldBSOSP]);
                        testataOrdine.IsOrdineTemplate = SQLUtility.GetBoolean(dr[fldUSATO_XMODE]);
                        testataOrdine.TitoloTemplate = SQLUtility.GetString(dr[fldKTITO_DMODE]);
                        testataOrdine.CodiceAnomaliaDocumento = SQLUtility.GetString(dr[IDOCU_CANOM_DDOCU]);
                        testataOrdine.DescrizioneAnomaliaDocumento = SQLUtility.GetString(dr[IDOCU_TANOM_DDOCU]);
                        testataOrdine.DataOraUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(dr[fldDATAGGIORNAMENTO]);
                        testataOrdine.NotaDiPagamento = SQLUtility.GetString(dr[fldNOTA_PAGAM]);
                    }
                    else
                    {
                        // In the other case only the suspension and template fields are given
                        // explicit defaults. The anomaly fields, update date and payment note keep
                        // whatever TestataOrdine starts with.
                        testataOrdine.IsOrdineSospeso = false;
                        testataOrdine.IsOrdineTemplate = false;
                        testataOrdine.TitoloTemplate = string.Empty;
                    }

                    testataOrdine.PagamentoDoc.InfoModalitaPagamento.Codice = SQLUtility.GetString(dr[fldCMPAG]);

                    // A new Valuta holds the currency code, its description and the decimal places
                    // for prices and for amounts.
                    testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento = new Valuta();
                    testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.Codice = SQLUtility.GetString(dr[fldCVALU]);
                    testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.Descrizione = SQLUtility.GetString(dr[fldTVALU]);
                    testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = SQLUtility.GetInt(dr[fldNDECI_XCOST]);
                    testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = SQLUtility.GetInt(dr[fldNDECI]);

                    // The header discount grid takes six percentages, one from each of
                    // PSCON_ORICA_1 to PSCON_ORICA_6.
                    testataOrdine.GrigliaScontiTestata = new GrigliaSconti();
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_1]);
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_2]);
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_3]);
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_4]);
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_5]);
                    testataOrdine.GrigliaScontiTestata.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(dr[fldPSCON_ORICA_6]);
                    testataOrdine.ContrattoApplicato = SQLUtility.GetString(dr[fldCCONT_SCOMM]);

                    // Set only when ASPES_XTRAS was found. Otherwise AmmontareSpeseDiTrasporto
                    // keeps its default.
                    if (fldASPES_XTRAS > 0)
                    {
                        testataOrdine.AmmontareSpeseDiTrasporto = SQLUtility.GetDecimalWithNulleq0(dr[fldASPES_XTRAS]);
                    }

                    // Set only when CCANA_DPROV was found. Otherwise CanaleDiProvenienza keeps its
                    // default.
                    if (fldCCANA_DPROV > 0)
                    {
                        testataOrdine.CanaleDiProvenienza = SQLUtility.GetString(dr[fldCCANA_DPROV]);
                    }

                    #endregion

                    #endregion
                }

                // A row is kept when IsDefinitivoOProvvisorio is false, when IsOrdiniEvasi is
                // null, or when IsOrdiniEvasi equals the row's evaded flag. For example, with
                // IsDefinitivoOProvvisorio true and IsOrdiniEvasi false, a row whose BCONS_DTESD
                // is true is dropped. With IsOrdiniEvasi true, only rows with that flag true are
                // kept.
                if ((!IsDefinitivoOProvvisorio) || (!IsOrdiniEvasi.HasValue) || IsOrdiniEvasi == testataOrdine.IsOrdineEvaso)
                {
                    listaTestateOrdini.Add(testataOrdine);
                }

                #endregion
            }

            // The list is in reader order and holds only the rows that passed the filter above.
            return listaTestateOrdini;
        }
        #endregion
    }
}
