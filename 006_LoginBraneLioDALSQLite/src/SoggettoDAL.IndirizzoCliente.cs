/*
 * Loads one address record and all of its commercial, banking, delivery, pricing and opening-hour
 * settings from the local SQLite store into a single Indirizzo object. GetIndirizzoCliente chooses
 * one of two tables depending on its flag, builds a single SELECT, and binds three values: the
 * current user's company code and the two codes passed in. It then copies each column into the
 * matching property. Most nullable numeric columns are wrapped in IFNULL, so the mapping sees 0
 * instead of NULL. Text columns pass through Convert.ToString, and 'S' flags become booleans. With
 * the flag set, the method also reads six forwarding-status columns into an InfoInoltroRecord.
 */
using System;
using System.Data;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Listino = Login.BraneLio.Entity.Listino;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        /// <summary>
        /// The method looks up the address with codiceInternoCliente in CANAG_SCLIE and
        /// codiceIndirizzoCliente in CINDI_DCLIE, within the current user's company. With the
        /// default of false it reads MYINDCLI. Passing true switches to A_MYINDCLI, appends the
        /// extra columns to the SELECT and fills InfoInoltro. The caller always gets an Indirizzo
        /// back. The only sign of "not found" is that properties set inside the read loop, such as
        /// Codice, are left as constructed.
        /// </summary>
        public Indirizzo GetIndirizzoCliente(string codiceInternoCliente, string codiceIndirizzoCliente, Boolean IsProvvisorioODefinitivo = false)
        {
            // The alias C is part of this string so the column list and the WHERE clause can both
            // write C. whichever table is chosen. Both table literals must therefore keep the same
            // alias.
            var tabella = "MYINDCLI C";
            if (IsProvvisorioODefinitivo)
            {
                // The table name is spliced into the SQL text instead of being bound, because
                // identifiers cannot be parameters. It only ever comes from these two literals,
                // never from the caller's arguments.
                tabella = "A_MYINDCLI C";
            }

            // This starts empty, so the MYINDCLI query selects no extra columns. When it is
            // filled, its leading comma appends the six columns right after PPROV_SAGEN, the last
            // fixed column. The same flag guards the reads of these columns further down, so the
            // two conditions must stay in step. Reading one of these names from a reader that did
            // not select it throws at the name indexer.
            var campoExtraIndirizzoDefinitivo = "";
            if (IsProvvisorioODefinitivo) {
                // Aggiunta dei campi di storicizzazione inoltro offline
                campoExtraIndirizzoDefinitivo = ", C.DINIZ_DELAB, C.DFINE_DELAB, " +
                                                "C.BERRO, C.TERRO, C.OELEN_DBMSX, C.NPROG_IELEN_B";
            }

            // The object is created before the query so the method never returns null. If no row
            // matches, the caller gets an Indirizzo untouched by this method. If several rows
            // match, each row overwrites the same object, so the last row read wins.
            var ret = new Indirizzo();

            // The statement is assembled from the fixed column list, the optional extra columns
            // and the table name, followed by the WHERE clause. The literal after the extras
            // starts with a space before FROM, so the text stays valid whether or not extras were
            // added. Columns wrapped in IFNULL keep their original name through AS, so the lookups
            // by name below work unchanged. The command is disposed when the using block ends. The
            // connection comes from SQLiteSingleConnection.GetConnection with
            // Ambiente.SQLiteConnectionString.
            using (var tmpCommand = SQLiteUtility.SQLiteCommand(
                @"   SELECT
                                                C.BUSAT_XSDLG,
                                                C.BUSAT_XNASC,
                                                C.TINDI,
                                                C.RINDI,
                                                C.CCAPP,
                                                C.RCITT,
                                                C.RCOMU,
                                                C.CPROV,
                                                C.CREGI,
                                                C.CNAZI,
                                                C.CZONA,
                                                C.CNTEL,
                                                C.CNTEL_SAGG1,
                                                C.CNTEL_SFAXX,
                                                C.CNTEL_STELX,
                                                C.TINTE_SEMAI,
                                                C.TINTE_SSITO,
                                                C.CZONA_DSTRA,
                                                C.CVIAA_DSTRA,
                                                C.RVIAA_DSTRA,
                                                C.CNCIV_DSTRA,
                                                C.CNINT_DSTRA,
                                                C.QCOOX,
                                                C.QCOOY,
                                                C.BTIPO_DINVI_P,
                                                C.CZONA_DSPED,
                                                C.BUSAT_XFATT,
                                                C.BUSAT_XPAGA,
                                                C.BUSAT_XINME,
                                                C.BUSAT_XVARI,
                                                C.CNUME_DCOCG_C,
                                                C.NCOCG_DCNTR,
                                                C.CANAG_SSPED,
                                                C.CANAG_SVETT,
                                                C.CANAG_SVETT_2,
                                                C.CPORT,
                                                C.CTRAS,
                                                C.CLING,
                                                C.CVALU,
                                                IFNULL(C.MINIZ_DFERI_1,0) AS MINIZ_DFERI_1,
                                                IFNULL(C.GINIZ_DFERI_1,0) AS GINIZ_DFERI_1,
                                                IFNULL(C.MFINE_DFERI_1,0) AS MFINE_DFERI_1,
                                                IFNULL(C.GFINE_DFERI_1,0) AS GFINE_DFERI_1,
                                                IFNULL(C.MINIZ_DFERI_2,0) AS MINIZ_DFERI_2,
                                                IFNULL(C.GINIZ_DFERI_2,0) AS GINIZ_DFERI_2,
                                                IFNULL(C.MFINE_DFERI_2,0) AS MFINE_DFERI_2,
                                                IFNULL(C.GFINE_DFERI_2,0) AS GFINE_DFERI_2,
                                                IFNULL(C.NCOPY_DFATT,0) AS NCOPY_DFATT,
                                                IFNULL(C.NCOPY_DPKLI,0) AS NCOPY_DPKLI,
                                                C.BTIPO_DDOAC,
                                                C.BEMIS_DPKLI,
                                                C.CGIRO_DCONS,
                                                IFNULL(C.NCONS_PGIRO,0) AS NCONS_PGIRO,
                                                C.BGIOR_DCONS_1,
                                                C.BGIOR_DCONS_2,
                                                C.BGIOR_DCONS_3,
                                                C.BGIOR_DCONS_4,
                                                C.BGIOR_DCONS_5,
                                                C.BGIOR_DCONS_6,
                                                C.BGIOR_DCONS_7,
                                                C.HAPER_SMATT,
                                                C.HCHIU_SMATT,
                                                C.HAPER_SPOME,
                                                C.HCHIU_SPOME,
                                                C.TNOTA_XVETT,
                                                IFNULL(C.GPREF_XSCAD,0) AS GPREF_XSCAD,
                                                IFNULL(C.MESCL_DSCAD_1,0) AS MESCL_DSCAD_1,
                                                IFNULL(C.MSOST_DSCAD_1,0) AS MSOST_DSCAD_1,
                                                IFNULL(C.GSOST_DSCAD_1,0) AS GSOST_DSCAD_1,
                                                IFNULL(C.MESCL_DSCAD_2,0) AS MESCL_DSCAD_2,
                                                IFNULL(C.MSOST_DSCAD_2,0) AS MSOST_DSCAD_2,
                                                IFNULL(C.GSOST_DSCAD_2,0) AS GSOST_DSCAD_2,
                                                C.CANAG_SBANC,
                                                C.CINDI_DBANC,
                                                C.TBANC_SNCOD,
                                                C.CABIX,
                                                C.CCABX,
                                                C.CANAG_SBANC_C,
                                                C.CINDI_DBANC_C,
                                                C.CABIX_DCLIE,
                                                C.CCABX_DCLIE,
                                                C.TBANC_SNCOD_C,
                                                C.CAIVA,
                                                C.CMPAG,
                                                IFNULL(C.ASOGL_XMPAG,0) AS ASOGL_XMPAG,
                                                C.CMPAG_SALTE,
                                                C.BADDE_DSPIN,
                                                C.BADDE_DINTE,
                                                C.BADDE_DSPSP,
                                                C.BADDE_DSPIM,
                                                C.BBOAC_IFATC,
                                                C.BORCL_IBOAC,
                                                C.BBLOC_DORCL,
                                                C.BBLOC_DBOAC,
                                                C.BBLOC_DFICL,
                                                IFNULL(C.AFIDO_DCLIE,0) AS AFIDO_DCLIE,
                                                IFNULL(C.AFIDO_DCLRI,0) AS AFIDO_DCLRI,
                                                C.DAPER_DFICL,
                                                C.DRINN_DFICL,
                                                C.DAGGI_DFICL,
                                                C.CBLOC_DPAGA,
                                                C.CANAG_SCLIE_A,
                                                C.TSOLL,
                                                C.CCATE_SSOLL,
                                                C.CCATE_SCPCL,
                                                C.CCATE_SFATT,
                                                C.CCATE_SSCCL,
                                                C.CCATE_SCLIE_I,
                                                IFNULL(C.PSCON_ORICA_1,0) AS PSCON_ORICA_1,
                                                IFNULL(C.PSCON_ORICA_2,0) AS PSCON_ORICA_2,
                                                IFNULL(C.PSCON_ORICA_3,0) AS PSCON_ORICA_3,
                                                IFNULL(C.PSCON_ORICA_4,0) AS PSCON_ORICA_4,
                                                IFNULL(C.PSCON_ORICA_5,0) AS PSCON_ORICA_5,
                                                IFNULL(C.PSCON_ORICA_6,0) AS PSCON_ORICA_6,
                                                C.CTIPO_DLIST,
                                                C.CLIST CLIST,
                                                C.CTIPO_DLIST_P,
                                                C.CLIST_SPERS,
                                                C.CTIPO_DLIST_Z,
                                                C.CLIST_SPROM,
                                                C.BTIPO_DPRZC,
                                                C.BTIPO_DSAOR,
                                                C.CCAUS_SDOCU,
                                                C.BPRZX_IBOAC,
                                                C.BPRNT_IBOAC,
                                                C.BSCON_IBOAC,
                                                C.BPRNT_IFATT,
                                                C.CCALF,
                                                C.BCALC_DPROV,
                                                C.TCCOR,
                                                C.TSWIFT,
                                                IFNULL(C.PVALO_SSTAT,0) AS PVALO_SSTAT,
                                                IFNULL(C.AVALO_SSTAT,0) AS AVALO_SSTAT,
                                                IFNULL(C.QGGGG_DFOBX,0) AS QGGGG_DFOBX,
                                                C.BPESO_IBOAC,
                                                C.BPESO_IFATT,
                                                C.BRSOC_IBOAC,
                                                IFNULL(C.QPEZZ_XPREZ,0) AS QPEZZ_XPREZ,
                                                IFNULL(C.PADDE_SVARI,0) AS PADDE_SVARI,
                                                C.CRAGG_DINDC,
                                                C.BINVI_STELE,
                                                IFNULL(C.NBOAC_IFATC,0) AS NBOAC_IFATC,
                                                C.BREFE_SPREV,
                                                C.BREFE_SORDI,
                                                C.BREFE_SDDTX,
                                                C.BREFE_SFATT,
                                                C.BREFE_SPLIST,
                                                C.BRIFO_SDDTX,
                                                C.BRIFO_SFATT,
                                                C.BRIFO_SPLIST,
                                                C.CTIPO_DLIST_R,
                                                C.CLIST_SRIFE,
                                                C.CPVEN,
                                                C.CANAG_SCLIE_F,
                                                C.CINDI_DCLIE_F,
                                                C.DAIVA,
                                                IFNULL(C.AFIDO_SEXTR,0) AS AFIDO_SEXTR,
                                                C.DSCAD_SEXTR,
                                                C.CPVEN_SGEST,
                                                C.BTOTA_IBOAC,
                                                C.TALIA,
                                                C.TIDEN,
                                                C.BORCL_ICOLL,
                                                C.CPREC_DIBAN,
                                                C.CCINX,
                                                C.HAPER_SMATT_1,
                                                C.HAPER_SMATT_2,
                                                C.HAPER_SMATT_3,
                                                C.HAPER_SMATT_4,
                                                C.HAPER_SMATT_5,
                                                C.HAPER_SMATT_6,
                                                C.HAPER_SMATT_7,
                                                C.HCHIU_SMATT_1,
                                                C.HCHIU_SMATT_2,
                                                C.HCHIU_SMATT_3,
                                                C.HCHIU_SMATT_4,
                                                C.HCHIU_SMATT_5,
                                                C.HCHIU_SMATT_6,
                                                C.HCHIU_SMATT_7,
                                                C.HAPER_SPOME_1,
                                                C.HAPER_SPOME_2,
                                                C.HAPER_SPOME_3,
                                                C.HAPER_SPOME_4,
                                                C.HAPER_SPOME_5,
                                                C.HAPER_SPOME_6,
                                                C.HAPER_SPOME_7,
                                                C.HCHIU_SPOME_1,
                                                C.HCHIU_SPOME_2,
                                                C.HCHIU_SPOME_3,
                                                C.HCHIU_SPOME_4,
                                                C.HCHIU_SPOME_5,
                                                C.HCHIU_SPOME_6,
                                                C.HCHIU_SPOME_7,
                                                C.CCARA_SBASE,
                                                C.BTIPO_DPERI,
                                                C.BCARA_SBASE,
                                                C.DREVO_DFICL,
                                                IFNULL(C.NGGGG_SCONS_M,0) AS NGGGG_SCONS_M,
                                                IFNULL(C.PPERC_SDIMI_A,0) AS PPERC_SDIMI_A,
                                                IFNULL(C.PPERC_SMAGG_A,0) AS PPERC_SMAGG_A,
                                                C.CANAG_SAGEN,
                                                C.CCONT_SCOMM,
                                                C.PPERC_DTRAS,
                                                C.AMINX_STRAS,
                                                C.PPROV_SAGEN" + campoExtraIndirizzoDefinitivo +

                                              @" FROM " + tabella + @" WHERE 
                                                C.CSOCI = @csoci
                                            AND C.CANAG_SCLIE = @canag_sclie
                                            AND C.CINDI_DCLIE = @cindi_dclie
                                            AND C.BDELE_SCLIE = 'S'
                                            AND C.BDELE_SINDI = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from Ambiente.UtenteCorrente and scopes the lookup, so
                // matching customer and address codes under another company are not returned. The
                // parameter names must match the @csoci, @canag_sclie and @cindi_dclie
                // placeholders in the WHERE clause. Renaming either side breaks the binding.
                SupportDAL.AddParameter(tmpCommand, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The customer code is bound as a parameter, not concatenated into the text, so
                // its content cannot change the shape of the SQL.
                SupportDAL.AddParameter(tmpCommand, "canag_sclie", codiceInternoCliente);
                // The address code completes the three-part key. The two fixed filters on
                // BDELE_SCLIE and BDELE_SINDI accept only the exact text 'S'. A row with any other
                // value, or NULL, in either column is not found, and the empty Indirizzo is
                // returned.
                SupportDAL.AddParameter(tmpCommand, "cindi_dclie", codiceIndirizzoCliente);

                // The reader comes from SupportDAL.GetDataReader and is read row by row. Every
                // lookup below is by column name, so each name must match the SELECT list or its
                // AS alias exactly, including the case used there.
                var tmpReader = SupportDAL.GetDataReader(tmpCommand);
                // This is a loop rather than a single Read. With zero rows nothing is assigned;
                // with several rows every property below is reassigned for each row.
                while (tmpReader.Read())
                {
                    // Text columns go through Convert.ToString, which turns DBNull into an empty
                    // string. These properties therefore receive "" rather than null when the
                    // stored column is NULL.
                    ret.CAP = Convert.ToString(tmpReader["CCAPP"]);
                    ret.Citta = Convert.ToString(tmpReader["RCITT"]);
                    // Codice is taken from the caller's argument, not from a column. It is only
                    // assigned when at least one row is read.
                    ret.Codice = codiceIndirizzoCliente;
                    ret.Zona = Convert.ToString(tmpReader["CZONA"]);
                    ret.Comune = Convert.ToString(tmpReader["RCOMU"]);
                    ret.Descrizione = Convert.ToString(tmpReader["TINDI"]);
                    ret.EMailAddress = Convert.ToString(tmpReader["TINTE_SEMAI"]);
                    ret.IndirizzoEsteso = Convert.ToString(tmpReader["RINDI"]);
                    ret.Nazione = Convert.ToString(tmpReader["CNAZI"]);
                    ret.NrFax = Convert.ToString(tmpReader["CNTEL_SFAXX"]);
                    ret.NrTelAggiuntivo = Convert.ToString(tmpReader["CNTEL_SAGG1"]);
                    ret.NrTelefono = Convert.ToString(tmpReader["CNTEL"]);
                    ret.NrTelex = Convert.ToString(tmpReader["CNTEL_STELX"]);
                    ret.Provincia = Convert.ToString(tmpReader["CPROV"]);
                    ret.Regione = Convert.ToString(tmpReader["CREGI"]);
                    ret.ABIBancaCliente = Convert.ToString(tmpReader["CABIX_DCLIE"]);
                    ret.Alias = Convert.ToString(tmpReader["TALIA"]);
                    // For the credit amount, the query's IFNULL already maps NULL to 0, and the
                    // empty-string test maps blank text to 0 as well. Anything else goes through
                    // Convert.ToDecimal. A NULL column arrives as 0, becomes "0", then 0m; a
                    // stored 2500.75 becomes 2500.75m. Because of the new Decimal? wrapper the
                    // property always has a value, unlike the as-casts next to it.
                    ret.AmmontareFidoCliente = new Decimal?(String.IsNullOrEmpty(Convert.ToString(tmpReader["AFIDO_DCLIE"])) == true ? 0 : Convert.ToDecimal(tmpReader["AFIDO_DCLIE"]));
                    // An as-cast never throws. It yields the value only when the reader returned a
                    // boxed Decimal, and null for DBNull or any other runtime type. The result
                    // here therefore depends on the type the provider returns for the column, not
                    // just on the IFNULL in the query.
                    ret.AmmontareSogliaXPagamento = tmpReader["ASOGL_XMPAG"] as Decimal?;
                    ret.AmmontareValoreStatistico = tmpReader["AVALO_SSTAT"] as Decimal?;
                    ret.BaseDiCalcolo = Convert.ToString(tmpReader["CCARA_SBASE"]);
                    ret.CABBancaCliente = Convert.ToString(tmpReader["CCABX_DCLIE"]);
                    ret.CategoriaControPartitaCliente = Convert.ToString(tmpReader["CCATE_SCPCL"]);
                    ret.CategoriaFatturato = Convert.ToString(tmpReader["CCATE_SFATT"]);
                    ret.CategoriaISOClienteIndirizzo = Convert.ToString(tmpReader["CCATE_SCLIE_I"]);
                    ret.CategoriaScontoCliente = Convert.ToString(tmpReader["CCATE_SSCCL"]);
                    ret.CategoriaSollecito = Convert.ToString(tmpReader["CCATE_SSOLL"]);
                    ret.CausaleDocumento = Convert.ToString(tmpReader["CCAUS_SDOCU"]);
                    ret.CIN = Convert.ToString(tmpReader["CCINX"]);
                    ret.CodiceBloccoPagamento = Convert.ToString(tmpReader["CBLOC_DPAGA"]);
                    ret.CodiceIndirizzoBancaCliente = Convert.ToString(tmpReader["CINDI_DBANC_C"]);
                    ret.CodiceInternoBancaCliente = Convert.ToString(tmpReader["CANAG_SBANC_C"]);
                    ret.CodiceInternoClienteXAffidamento = Convert.ToString(tmpReader["CANAG_SCLIE_A"]);
                    ret.CodiceInternoSpedizioniere = Convert.ToString(tmpReader["CANAG_SSPED"]);
                    ret.CodiceInternoVettore = Convert.ToString(tmpReader["CANAG_SVETT"]);
                    ret.CodiceInternoVettore2 = Convert.ToString(tmpReader["CANAG_SVETT_2"]);
                    ret.CodiceIVA = Convert.ToString(tmpReader["CAIVA"]);
                    ret.CodiceRaggruppamentoIndirizziCliente = Convert.ToString(tmpReader["CRAGG_DINDC"]);
                    ret.ContoControPartita = Convert.ToString(tmpReader["NCOCG_DCNTR"]);
                    // The coordinates have no IFNULL in the query, so their NULL handling is left
                    // entirely to SQLUtility.GetDecimalOrNull.
                    ret.CoordinataX = SQLUtility.GetDecimalOrNull(tmpReader["QCOOX"]);
                    ret.CoordinataY = SQLUtility.GetDecimalOrNull(tmpReader["QCOOY"]);
                    // Date columns are read with as DateTime?, so a NULL date becomes null instead
                    // of raising an exception. So does a value the provider hands back as another
                    // type, such as text.
                    ret.DataAggiornamentoFido = tmpReader["DAGGI_DFICL"] as DateTime?;
                    ret.DataAperturaFido = tmpReader["DAPER_DFICL"] as DateTime?;
                    ret.DataIVA = tmpReader["DAIVA"] as DateTime?;
                    ret.DataRevocaFido = tmpReader["DREVO_DFICL"] as DateTime?;
                    ret.DataRinnovoFido = tmpReader["DRINN_DFICL"] as DateTime?;
                    ret.DataScadenzaFidoExtra = tmpReader["DSCAD_SEXTR"] as DateTime?;
                    ret.DescrizioneBancaCliente = Convert.ToString(tmpReader["TBANC_SNCOD_C"]);
                    ret.DescrizioneSollecito = Convert.ToString(tmpReader["TSOLL"]);
                    ret.DescrizioneViaStradario = Convert.ToString(tmpReader["RVIAA_DSTRA"]);
                    ret.FlagAddebitoInteresso = Convert.ToString(tmpReader["BADDE_DINTE"]);
                    ret.FlagAddebitoSpeseImballo = Convert.ToString(tmpReader["BADDE_DSPIM"]);
                    ret.FlagAddebitoSpeseInc = Convert.ToString(tmpReader["BADDE_DSPIN"]);
                    ret.FlagAddebitoSpeseSpedizione = Convert.ToString(tmpReader["BADDE_DSPSP"]);
                    ret.FlagBaseDiCalcolo = Convert.ToString(tmpReader["BCARA_SBASE"]);
                    // The blocking and pricing columns are read twice: here as the raw string
                    // flag, and further down as a boolean that is true only for "S". Both reads of
                    // each pair use the same column name, so renaming a column means changing both
                    // lines.
                    ret.FlagBloccoBolle = Convert.ToString(tmpReader["BBLOC_DBOAC"]);
                    ret.FlagBloccoFidoCliente = Convert.ToString(tmpReader["BBLOC_DFICL"]);
                    ret.FlagBloccoOrdini = Convert.ToString(tmpReader["BBLOC_DORCL"]);
                    ret.FlagBolleInFattura = Convert.ToString(tmpReader["BBOAC_IFATC"]);
                    ret.FlagCalcoloProvvigioni = Convert.ToString(tmpReader["BCALC_DPROV"]);
                    ret.FlagInvioTelematico = Convert.ToString(tmpReader["BINVI_STELE"]);
                    ret.FlagPesoInBolla = Convert.ToString(tmpReader["BPESO_IBOAC"]);
                    ret.FlagPesoInFattura = Convert.ToString(tmpReader["BPESO_IFATT"]);
                    ret.FlagPrezziInBolla = Convert.ToString(tmpReader["BPRZX_IBOAC"]);
                    ret.FlagPrezziNettiInBolla = Convert.ToString(tmpReader["BPRNT_IBOAC"]);
                    ret.FlagPrezziNettiInFattura = Convert.ToString(tmpReader["BPRNT_IFATT"]);
                    ret.FlagPScontiInBolla = Convert.ToString(tmpReader["BSCON_IBOAC"]);
                    ret.FlagRaggruppamentoOrdiniInBolla = Convert.ToString(tmpReader["BORCL_IBOAC"]);
                    ret.FlagReferenzaBolla = Convert.ToString(tmpReader["BREFE_SDDTX"]);
                    ret.FlagReferenzaFattura = Convert.ToString(tmpReader["BREFE_SFATT"]);
                    ret.FlagReferenzaOrdine = Convert.ToString(tmpReader["BREFE_SORDI"]);
                    ret.FlagReferenzaPackingList = Convert.ToString(tmpReader["BREFE_SPLIST"]);
                    ret.FlagRiferimentoOrdineInBolla = Convert.ToString(tmpReader["BRIFO_SDDTX"]);
                    ret.FlagRiferimentoOrdineInFattura = Convert.ToString(tmpReader["BRIFO_SFATT"]);
                    ret.FlagRiferimentoOrdineInPackingList = Convert.ToString(tmpReader["BRIFO_SPLIST"]);
                    ret.FlagTipoPeriodo = Convert.ToString(tmpReader["BTIPO_DPERI"]);
                    ret.FlagTipoPrezzatura = Convert.ToString(tmpReader["BTIPO_DPRZC"]);
                    ret.FlagTipoSaldoOrdini = Convert.ToString(tmpReader["BTIPO_DSAOR"]);
                    // Integer settings use as Int32?. The holiday, due-date, copy-count,
                    // delivery-round and FOB-day columns are IFNULL-ed to 0 in the query, so a
                    // NULL becomes 0 before the cast. The cast still yields null for any value
                    // that is not a boxed Int32.
                    ret.GiorniFOB = tmpReader["QGGGG_DFOBX"] as Int32?;
                    ret.GiornoFineFerie1 = tmpReader["GFINE_DFERI_1"] as Int32?;
                    ret.GiornoFineFerie2 = tmpReader["GFINE_DFERI_2"] as Int32?;
                    ret.GiornoInizioFerie1 = tmpReader["GINIZ_DFERI_1"] as Int32?;
                    ret.GiornoInizioFerie2 = tmpReader["GINIZ_DFERI_2"] as Int32?;
                    ret.GiornoPreferitoXScadenzaPagamenti = tmpReader["GPREF_XSCAD"] as Int32?;
                    ret.GiornoSostituzioneScadenza1 = tmpReader["GSOST_DSCAD_1"] as Int32?;
                    ret.GiornoSostituzioneScadenza2 = tmpReader["GSOST_DSCAD_2"] as Int32?;
                    ret.GiroDiConsegna = Convert.ToString(tmpReader["CGIRO_DCONS"]);
                    ret.Identificativo = Convert.ToString(tmpReader["TIDEN"]);
                    ret.IndirizzoEsteso = Convert.ToString(tmpReader["RINDI"]);
                    // Boolean flags compare the text with "S" using ordinal, case-sensitive
                    // Equals. A NULL column becomes "" through Convert.ToString and reads as
                    // false, and so do "N" and a lowercase "s".
                    ret.IsBloccoFido = Convert.ToString(tmpReader["BBLOC_DFICL"]).Equals("S");
                    ret.IsBloccoOrdini = Convert.ToString(tmpReader["BBLOC_DORCL"]).Equals("S");
                    ret.IsBloccoSpedizione = Convert.ToString(tmpReader["BBLOC_DBOAC"]).Equals("S");
                    // There are seven delivery-day flags, BGIOR_DCONS_1 to BGIOR_DCONS_7, each
                    // mapped to its own numbered property by the same "S" test. A missing or NULL
                    // day simply reads as not deliverable.
                    ret.IsConsegnabileGiorno1 = Convert.ToString(tmpReader["BGIOR_DCONS_1"]).Equals("S");
                    ret.IsConsegnabileGiorno2 = Convert.ToString(tmpReader["BGIOR_DCONS_2"]).Equals("S");
                    ret.IsConsegnabileGiorno3 = Convert.ToString(tmpReader["BGIOR_DCONS_3"]).Equals("S");
                    ret.IsConsegnabileGiorno4 = Convert.ToString(tmpReader["BGIOR_DCONS_4"]).Equals("S");
                    ret.IsConsegnabileGiorno5 = Convert.ToString(tmpReader["BGIOR_DCONS_5"]).Equals("S");
                    ret.IsConsegnabileGiorno6 = Convert.ToString(tmpReader["BGIOR_DCONS_6"]).Equals("S");
                    ret.IsConsegnabileGiorno7 = Convert.ToString(tmpReader["BGIOR_DCONS_7"]).Equals("S");
                    ret.isEmessoPackingList = Convert.ToString(tmpReader["BEMIS_DPKLI"]).Equals("S");
                    ret.IsPrezziInBolla = Convert.ToString(tmpReader["BPRZX_IBOAC"]).Equals("S");
                    ret.IsSedeLegale = Convert.ToString(tmpReader["BUSAT_XSDLG"]).Equals("S");
                    ret.IsUsatoXDatiDiNascita = Convert.ToString(tmpReader["BUSAT_XNASC"]).Equals("S");
                    ret.IsUsatoXFatture = Convert.ToString(tmpReader["BUSAT_XFATT"]).Equals("S");
                    ret.IsUsatoXIngressoMerce = Convert.ToString(tmpReader["BUSAT_XINME"]).Equals("S");
                    ret.IsUsatoXPagamenti = Convert.ToString(tmpReader["BUSAT_XPAGA"]).Equals("S");
                    ret.IsUsatoXVari = Convert.ToString(tmpReader["BUSAT_XVARI"]).Equals("S");
                    ret.Lingua = Convert.ToString(tmpReader["CLING"]);
                    // Each price list gets a fresh Listino, resolved to the entity type through
                    // the file's using alias, filled from a type column and a code column. The
                    // four pairs are base (CTIPO_DLIST/CLIST), personal
                    // (CTIPO_DLIST_P/CLIST_SPERS), promotional (CTIPO_DLIST_Z/CLIST_SPROM) and
                    // reference (CTIPO_DLIST_R/CLIST_SRIFE). Empty columns give a Listino holding
                    // empty strings rather than a null list.
                    ret.ListinoBase = new Listino();
                    ret.ListinoBase.Tipo = Convert.ToString(tmpReader["CTIPO_DLIST"]);
                    ret.ListinoBase.Codice = Convert.ToString(tmpReader["CLIST"]);
                    ret.ListinoPersonalizzato = new Listino();
                    ret.ListinoPersonalizzato.Tipo = Convert.ToString(tmpReader["CTIPO_DLIST_P"]);
                    ret.ListinoPersonalizzato.Codice = Convert.ToString(tmpReader["CLIST_SPERS"]);
                    ret.ListinoPromozionale = new Listino();
                    ret.ListinoPromozionale.Tipo = Convert.ToString(tmpReader["CTIPO_DLIST_Z"]);
                    ret.ListinoPromozionale.Codice = Convert.ToString(tmpReader["CLIST_SPROM"]);
                    ret.ListinoRiferimento = new Listino();
                    ret.ListinoRiferimento.Tipo = Convert.ToString(tmpReader["CTIPO_DLIST_R"]);
                    ret.ListinoRiferimento.Codice = Convert.ToString(tmpReader["CLIST_SRIFE"]);
                    // The two exclusion-month and substitution-month slots go with the
                    // substitution days read above. All of them are IFNULL-ed to 0 in the query,
                    // so an unused slot reads as 0 whenever the provider returns an Int32.
                    ret.MeseEsclusioneScadenza1 = tmpReader["MESCL_DSCAD_1"] as Int32?;
                    ret.MeseEsclusioneScadenza2 = tmpReader["MESCL_DSCAD_2"] as Int32?;
                    ret.MeseFineFerie1 = tmpReader["MFINE_DFERI_1"] as Int32?;
                    ret.MeseFineFerie2 = tmpReader["MFINE_DFERI_2"] as Int32?;
                    ret.MeseInizioFerie1 = tmpReader["MINIZ_DFERI_1"] as Int32?;
                    ret.MeseInizioFerie2 = tmpReader["MINIZ_DFERI_2"] as Int32?;
                    ret.MeseSostituzioneScadenza1 = tmpReader["MSOST_DSCAD_1"] as Int32?;
                    ret.MeseSostituzioneScadenza2 = tmpReader["MSOST_DSCAD_2"] as Int32?;
                    ret.ModalitaDIPagamento = Convert.ToString(tmpReader["CMPAG"]);
                    ret.ModalitaDIPagamentoAlternativo = Convert.ToString(tmpReader["CMPAG_SALTE"]);
                    ret.Nazione = Convert.ToString(tmpReader["CNAZI"]);
                    ret.NotaXVettore = Convert.ToString(tmpReader["TNOTA_XVETT"]);
                    ret.NumeratoreControPartita = Convert.ToString(tmpReader["CNUME_DCOCG_C"]);
                    ret.NumeroConsegnaNelGiro = tmpReader["NCONS_PGIRO"] as Int32?;
                    ret.NumeroCopieFattura = tmpReader["NCOPY_DFATT"] as Int32?;
                    ret.NumeroCopiePackingList = tmpReader["NCOPY_DPKLI"] as Int32?;
                    ret.NumeroGiorniDiConsegnaMassimi = tmpReader["NGGGG_SCONS_M"] as Int32?;
                    ret.NumeroInternoStradario = Convert.ToString(tmpReader["CNINT_DSTRA"]);
                    ret.NumeroMaxBolleInFattura = tmpReader["NBOAC_IFATC"] as Int32?;
                    ret.NumeroPezziXEsposizionePrezzi = tmpReader["QPEZZ_XPREZ"] as Int32?;
                    // The single morning and afternoon opening and closing times are cast to
                    // Decimal?. The numbered per-day variants, suffixes 1 to 7, are cast to
                    // DateTime?. Each cast returns null when the stored value is NULL or of
                    // another type, so the two families are filled independently of each other.
                    ret.OraAperturaMattina = tmpReader["HAPER_SMATT"] as Decimal?;
                    ret.OraAperturaMattina1 = tmpReader["HAPER_SMATT_1"] as DateTime?;
                    ret.OraAperturaMattina2 = tmpReader["HAPER_SMATT_2"] as DateTime?;
                    ret.OraAperturaMattina3 = tmpReader["HAPER_SMATT_3"] as DateTime?;
                    ret.OraAperturaMattina4 = tmpReader["HAPER_SMATT_4"] as DateTime?;
                    ret.OraAperturaMattina5 = tmpReader["HAPER_SMATT_5"] as DateTime?;
                    ret.OraAperturaMattina6 = tmpReader["HAPER_SMATT_6"] as DateTime?;
                    ret.OraAperturaMattina7 = tmpReader["HAPER_SMATT_7"] as DateTime?;
                    ret.OraAperturaPomeriggio = tmpReader["HAPER_SPOME"] as Decimal?;
                    ret.OraAperturaPomeriggio1 = tmpReader["HAPER_SPOME_1"] as DateTime?;
                    ret.OraAperturaPomeriggio2 = tmpReader["HAPER_SPOME_2"] as DateTime?;
                    ret.OraAperturaPomeriggio3 = tmpReader["HAPER_SPOME_3"] as DateTime?;
                    ret.OraAperturaPomeriggio4 = tmpReader["HAPER_SPOME_4"] as DateTime?;
                    ret.OraAperturaPomeriggio5 = tmpReader["HAPER_SPOME_5"] as DateTime?;
                    ret.OraAperturaPomeriggio6 = tmpReader["HAPER_SPOME_6"] as DateTime?;
                    ret.OraAperturaPomeriggio7 = tmpReader["HAPER_SPOME_7"] as DateTime?;
                    ret.OraChiusuraMattina = tmpReader["HCHIU_SMATT"] as Decimal?;
                    ret.OraChiusuraMattina1 = tmpReader["HCHIU_SMATT_1"] as DateTime?;
                    ret.OraChiusuraMattina2 = tmpReader["HCHIU_SMATT_2"] as DateTime?;
                    ret.OraChiusuraMattina3 = tmpReader["HCHIU_SMATT_3"] as DateTime?;
                    ret.OraChiusuraMattina4 = tmpReader["HCHIU_SMATT_4"] as DateTime?;
                    ret.OraChiusuraMattina5 = tmpReader["HCHIU_SMATT_5"] as DateTime?;
                    ret.OraChiusuraMattina6 = tmpReader["HCHIU_SMATT_6"] as DateTime?;
                    ret.OraChiusuraMattina7 = tmpReader["HCHIU_SMATT_7"] as DateTime?;
                    ret.OraChiusuraPomeriggio = tmpReader["HCHIU_SPOME"] as Decimal?;
                    ret.OraChiusuraPomeriggio1 = tmpReader["HCHIU_SPOME_1"] as DateTime?;
                    ret.OraChiusuraPomeriggio2 = tmpReader["HCHIU_SPOME_2"] as DateTime?;
                    ret.OraChiusuraPomeriggio3 = tmpReader["HCHIU_SPOME_3"] as DateTime?;
                    ret.OraChiusuraPomeriggio4 = tmpReader["HCHIU_SPOME_4"] as DateTime?;
                    ret.OraChiusuraPomeriggio5 = tmpReader["HCHIU_SPOME_5"] as DateTime?;
                    ret.OraChiusuraPomeriggio6 = tmpReader["HCHIU_SPOME_6"] as DateTime?;
                    ret.OraChiusuraPomeriggio7 = tmpReader["HCHIU_SPOME_7"] as DateTime?;
                    // The tolerance percentages below and above, and the statistical percentage,
                    // are IFNULL-ed to 0 in the query. They are still subject to the Decimal?
                    // cast, which gives null for a non-decimal runtime value.
                    ret.PercentualeInMeno = tmpReader["PPERC_SDIMI_A"] as Decimal?;
                    ret.PercentualeInPiu = tmpReader["PPERC_SMAGG_A"] as Decimal?;
                    ret.PercentualeValoreStatistico = tmpReader["PVALO_SSTAT"] as Decimal?;
                    ret.Porto = Convert.ToString(tmpReader["CPORT"]);
                    ret.PercentualeAddebitoVarie = tmpReader["PADDE_SVARI"] as Decimal?;
                    ret.PRecodiceIBAN = Convert.ToString(tmpReader["CPREC_DIBAN"]);
                    ret.PuntoVendita = Convert.ToString(tmpReader["CPVEN"]);
                    ret.PuntoVenditaDiGestione = Convert.ToString(tmpReader["CPVEN_SGEST"]);
                    // The six discount-or-markup percentages follow the credit-amount pattern.
                    // IFNULL gives 0 for NULL, the empty-string test gives 0 for blank text, and
                    // otherwise Convert.ToDecimal converts the value. The new Decimal? wrapper
                    // means the property always has a value. A stored -5 becomes -5m and a NULL
                    // becomes 0m.
                    ret.ScontoORicarica1 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_1"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_1"]));

                    ret.ScontoORicarica2 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_2"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_2"]));
                    ret.ScontoORicarica3 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_3"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_3"]));
                    ret.ScontoORicarica4 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_4"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_4"]));
                    ret.ScontoORicarica5 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_5"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_5"]));
                    ret.ScontoORicarica6 = new Decimal?(String.IsNullOrEmpty(tmpReader["PSCON_ORICA_6"].ToString()) == true ? 0 : Convert.ToDecimal(tmpReader["PSCON_ORICA_6"]));


                    // The remaining text fields follow the same Convert.ToString rule: NULL
                    // columns arrive as empty strings.
                    ret.Swift = Convert.ToString(tmpReader["TSWIFT"]);
                    ret.TipoDocumento = Convert.ToString(tmpReader["BTIPO_DDOAC"]);
                    ret.TipoInvio = Convert.ToString(tmpReader["BTIPO_DINVI_P"]);
                    ret.Trasporto = Convert.ToString(tmpReader["CTRAS"]);
                    ret.URLWeb = Convert.ToString(tmpReader["TINTE_SSITO"]);
                    ret.CodiceValuta = Convert.ToString(tmpReader["CVALU"]);
                    ret.ViaStradario = Convert.ToString(tmpReader["CVIAA_DSTRA"]);
                    ret.Zona = Convert.ToString(tmpReader["CZONA"]);
                    ret.ZonaSpedizione = Convert.ToString(tmpReader["CZONA_DSPED"]);
                    ret.ZonaStradario = Convert.ToString(tmpReader["CZONA_DSTRA"]);
                    ret.CodiceInternoAgente = Convert.ToString(tmpReader["CANAG_SAGEN"]);
                    ret.CodiceContratto = Convert.ToString(tmpReader["CCONT_SCOMM"]);
                    // These three columns have no IFNULL in the query, so any NULL handling comes
                    // from SQLUtility.GetDecimalWithNulleq0. The first two results are wrapped in
                    // new Decimal? and so always carry a value. The agent percentage is assigned
                    // straight from the helper's result.
                    ret.PercentualeTrasporto = new Decimal?(SQLUtility.GetDecimalWithNulleq0(tmpReader["PPERC_DTRAS"]));
                    ret.ValoreMinimoTassabileTrasporto = new Decimal?(SQLUtility.GetDecimalWithNulleq0(tmpReader["AMINX_STRAS"]));
                    ret.PercentualeProvvigioneAgente = SQLUtility.GetDecimalWithNulleq0(tmpReader["PPROV_SAGEN"]);
                    // The six forwarding columns are read only under the same flag that added them
                    // to the SELECT and switched to A_MYINDCLI. For MYINDCLI, InfoInoltro is not
                    // assigned by this method.
                    if (IsProvvisorioODefinitivo) {
                        ret.InfoInoltro = new InfoInoltroRecord();
                        // The start and end times go through
                        // SQLUtility.GetDateTimeWithNulleqMinValue and are then wrapped in new
                        // DateTime?, so both always hold a value. A caller testing them for null
                        // cannot tell a missing time apart, whatever the helper returns for NULL.
                        ret.InfoInoltro.Inizio = new DateTime?(SQLUtility.GetDateTimeWithNulleqMinValue(tmpReader["DINIZ_DELAB"]));
                        ret.InfoInoltro.Fine = new DateTime?(SQLUtility.GetDateTimeWithNulleqMinValue(tmpReader["DFINE_DELAB"]));
                        // The error flag, the message and the two numeric processing identifiers
                        // go through SQLUtility helpers with the literal extra arguments shown.
                        // How each one treats NULL is decided inside those helpers.
                        ret.InfoInoltro.IsErrore = SQLUtility.GetBoolean(tmpReader["BERRO"], false, false);
                        ret.InfoInoltro.MessaggioErrore = SQLUtility.GetString(tmpReader["TERRO"], false);
                        ret.InfoInoltro.IdElaborazioneBMS = SQLUtility.GetIntWithNulleq0(tmpReader["OELEN_DBMSX"], false);
                        ret.InfoInoltro.ProgressivoElaborazioneBMS = SQLUtility.GetIntWithNulleq0(tmpReader["NPROG_IELEN_B"], false);
                    }
                }
            }
            // The method returns the object created before the query. It holds the values of the
            // last row read, or stays as constructed when no row matched the company, customer,
            // address and flag filters.
            return ret;
        }
    }
}
