/*
 * Writes changes to article records and bill-of-material headers in a SQLite database, and reads
 * single provisional articles back. Each write method picks one of two tables from a flag on its
 * input, builds the SQL text in pieces through SupportDAL.AccodaSQLStatement, binds values with
 * SupportDAL.AddParameter and runs the command once on the connection returned by
 * SQLiteSingleConnection.GetConnection. Every statement binds the company code of
 * Ambiente.UtenteCorrente, so that value must be set before any call. The two lookup methods start
 * from the query text returned by SQLGetElencoCampiArticolo, add one filter and map rows through
 * Common.Articolo.GetListaArticoliFromDataReader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.SQLite.Utility;
using System.Data;
using System.Data.SqlTypes;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : Interface.IArticoloDAL
    {
        //UPDATE
        public void UpdateArticolo(Login.BraneLio.Entity.Articolo art)
        {
            // tabella1 is reused: first it holds the table name, then the SET and WHERE text, and
            // each value is passed to AccodaSQLStatement in turn.
            string tabella1 = string.Empty;
            string SQLStatement = "  UPDATE";

            // The same Articolo can be stored in either table. If IsArticoloDaAnagraficaProvvisori
            // is true, the update goes to A_MYARTMAG; otherwise it goes to MYARTMAG. A row in the
            // other table is never touched.
            if (art.IsArticoloDaAnagraficaProvvisori)
            {
                // Update A_MYARTMAG
                tabella1 = "A_MYARTMAG";
            }
            else
            {
                // Update MYARTMAG
                tabella1 = "MYARTMAG";
            }

            // The table name must be added before the SET text, because the SET text is added to
            // the end of the statement by the call further down.
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);

            // Every listed column is overwritten on each call, including ones the caller may not
            // have changed. A property left at its default on art therefore replaces whatever was
            // stored in that column.
            tabella1 = @"  SET                                                                          
                         CARTI         = @carti
                        ,TARTI         = @tarti
                        ,IARTI         = @iarti
                        ,CPREC_DARTI   = @cprec_darti
                        ,CUNMI_DMAGA   = @cunmi_dmaga
                        ,NDECI_XUNMI   = @ndeci_xunmi
                        ,CCATE_SSCVE   = @ccate_sscve
                        ,CAIVA         = @caiva
                        ,BAGEV_SXIVA   = @bagev_sxiva
                        ,CSTAT_DARTI   = @cstat_darti
                        ,QLOTT_SCOMM   = @qlott_scomm
                        ,CARTI_SESTE   = @carti_seste
                        ,CCATE_SGESA   = @ccate_sgesa
                        ,CCATE_SCRTA   = @ccate_scrta
                        ,QSCOR_SMINX   = @qscor_sminx
                        ,BARTI_SEFFE   = @barti_seffe
                        ,BARTI_SPROT   = @barti_sprot
                        ,CTIPO_DARTI   = @ctipo_darti
                        ,CCATE_SCPAC   = @ccate_scpac
                        ,CNUME_DCOCG_A = @cnume_dcocg_a
                        ,NCOCG_DCNTR_A = @ncocg_dcntr_a
                        ,CCATE_SCPVE   = @ccate_scpve
                        ,CNUME_DCOCG_V = @cnume_dcocg_v
                        ,NCOCG_DCNTR_V = @ncocg_dcntr_v
                        ,CCATE_SPROV   = @ccate_sprov
                        ,CCATE_SSCAC   = @ccate_sscac
                        ,ODISE         = @odise
                        ,OARTI_XRFCI   = @oarti_xrfci
                        ,OARTI_XRFDB   = @oarti_xrfdb
                        ,OARTI_XRFDP   = @oarti_xrfdp
                        ,OARTI_XRIFE   = @oarti_xrife
                        ,CTIPO_DCOQU   = @ctipo_dcoqu
                        ,CUNMI_SPESO   = @cunmi_speso
                        ,QPESO         = @qpeso
                        ,CUNMI_SVOLU   = @cunmi_svolu
                        ,QVOLU         = @qvolu
                        ,TMATE         = @tmate
                        ,TTRAT         = @ttrat
                        ,TFINI         = @tfini
                        ,QPESO_SSPEC   = @qpeso_sspec
                        ,QRESA         = @qresa
                        ,CCATE_STOLL   = @ccate_stoll
                        ,CCATE_SETIC   = @ccate_setic
                        ,OARTI_XSOST   = @oarti_xsost
                        ,DSOST_DARTI   = @dsost_darti
                        ,CCATE_SQLTA   = @ccate_sqlta
                        ,CCATE_SPCTA   = @ccate_spcta
                        ,CCATE_SSTOC   = @ccate_sstoc
                        ,QPUNT_DRIOR   = @qpunt_drior
                        ,QSCOR_SMAXX   = @qscor_smaxx
                        ,QLOTT_SMINX   = @qlott_sminx
                        ,QLOTT_SMAXX   = @qlott_smaxx 
                        ,QLOTT_SSTND   = @qlott_sstnd
                        ,QLOTT_SECON   = @qlott_secon
                        ,QLOTT_SPROD   = @qlott_sprod
                        ,QAPPR_XLOTT   = @qappr_xlott
                        ,QGGGG_DLTIM   = @qgggg_dltim
                        ,QGGGG_DANTI   = @qgggg_danti
                        ,QGGGG_DPREA   = @qgggg_dprea
                        ,QGGGG_DACCU   = @qgggg_daccu
                        ,CTIPO_DMAGA   = @ctipo_dmaga
                        ,CMAGA         = @cmaga
                        ,BMAGA_SOBBL   = @bmaga_sobbl
                        ,DINSE_IANAG   = @dinse_ianag
                        ,TNOCO         = @tnoco
                        ,NCOEF_SSUPP   = @ncoef_ssupp
                        ,OCESP         = @ocesp
                        ,BASSO_ACONA   = @basso_acona
                        ,CASSO_XCONA   = @casso_xcona
                        ,QPESO_XCONA   = @qpeso_xcona
                        ,QSUPF_XCONA   = @qsupf_xcona
                        ,CUNMI_SDIME   = @cunmi_sdime
                        ,QDIME_SALTZ   = @qdime_saltz
                        ,QDIME_SMAXB   = @qdime_smaxb
                        ,QDIME_SMINB   = @qdime_sminb
                        ,CCATE_SVAMA   = @ccate_svama
                        ,CTIPO_DLOTT   = @ctipo_dlott
                        ,CNUME_DLOTT   = @cnume_dlott
                        ,CCATE_SSTAT   = @ccate_sstat
                        ,DCAMB_SGESA   = @dcamb_sgesa
                        ,CCATE_SSCAC_R = @ccate_sscac_r
                        ,CARTI_SLUNG   = @carti_slung
                        ,TFORM_DLOTT_S = @tform_dlott_s
                        ,TFORM_DLOTT_C = @tform_dlott_c
                        ,TETIC_DLOTT   = @tetic_dlott
                        ,CTIPO_DCDCX   = @ctipo_dcdcx
                        ,CCDCX         = @ccdcx
                        ,BESAU         = @besau
                        ,BINSE_INOCL   = @binse_inocl
                        ,OARTI_XGRUP   = @oarti_xgrup
                        ,TPATH_DFOTO   = @tpath_dfoto
                        ,BUSAT_XCODI   = @busat_xcodi
                        ,BNUOV         = @bnuov
                        ,BSTAG         = @bstag
                        ,BPREN         = @bpren
                        ,BBLOC_XCATA   = @bbloc_xcata
                        ,CCATA         = @ccata
                        ,CNUME_DTAGL   = @cnume_dtagl
                        ,BATTI_STAGL   = @batti_stagl
                        ,BATTI_SCOLO   = @batti_scolo
                        ,BDELE         = @bdele
                    WHERE
                        CSOCI = @csoci 
                    AND OARTI = @oarti";

            // After this call SQLStatement holds the complete UPDATE text, and every @name in it
            // must get a matching parameter below.
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);
           
            // The using block disposes only the command. The connection returned by GetConnection
            // is not disposed here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // csoci and oarti feed only the WHERE clause. Together they select the row, so an
                // article with the same internal code under another company code is not updated.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", art.CodiceInterno);

                // carti is in the SET list, so the article's external code can change while its
                // internal code oarti stays the key.
                SupportDAL.AddParameter(cmd, "carti", art.Codice);
                // iarti does not come from art. It is set to today's date with the time part
                // removed, so each update stamps the row with the current day.
                SupportDAL.AddParameter(cmd, "iarti", DateTime.Now.Date);
                SupportDAL.AddParameter(cmd, "tarti", art.Descrizione);
                SupportDAL.AddParameter(cmd, "cprec_darti", art.CodiceMarca);
                SupportDAL.AddParameter(cmd, "cunmi_dmaga", art.UM);
                SupportDAL.AddParameter(cmd, "ndeci_xunmi", art.NrDecimaliXUM);
                SupportDAL.AddParameter(cmd, "ccate_sscve", art.CodiceCategoriaScontoVendita);
                SupportDAL.AddParameter(cmd, "caiva", art.CodiceIVA);
                SupportDAL.AddParameter(cmd, "bagev_sxiva", art.FlagAgevolazioneIVA);
                SupportDAL.AddParameter(cmd, "cstat_darti", art.CodiceStatoArticolo);
                SupportDAL.AddParameter(cmd, "qlott_scomm", art.QtaLottoCommerciale);
                SupportDAL.AddParameter(cmd, "carti_seste", art.CodiceEsterno);
                SupportDAL.AddParameter(cmd, "ccate_sgesa", art.CodiceCategoriaGestione);
                SupportDAL.AddParameter(cmd, "ccate_scrta", art.CodiceCategoriaCriticita);
                SupportDAL.AddParameter(cmd, "qscor_sminx", art.QtaScortaMinima);
                SupportDAL.AddParameter(cmd, "barti_seffe", art.FlagArticoloEffettivo);
                SupportDAL.AddParameter(cmd, "barti_sprot", art.FlagArticoloPrototipo);
                SupportDAL.AddParameter(cmd, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(cmd, "ccate_scpac", art.CodiceCategoriaControPartitaAcquisto);
                SupportDAL.AddParameter(cmd, "cnume_dcocg_a", art.CodiceNumeratoreContabilitaAcquisto);
                SupportDAL.AddParameter(cmd, "ncocg_dcntr_a", art.ContoContabilitaAcquisto);
                SupportDAL.AddParameter(cmd, "ccate_scpve", art.CodiceCategoriaControPartitaVendita);
                SupportDAL.AddParameter(cmd, "cnume_dcocg_v", art.CodiceNumeratoreContabilitaVendita);
                SupportDAL.AddParameter(cmd, "ncocg_dcntr_v", art.ContoContabilitaVendita);
                SupportDAL.AddParameter(cmd, "ccate_sprov", art.CodiceCategoriaProvvigionale);
                SupportDAL.AddParameter(cmd, "ccate_sscac", art.CodiceCategoriaScontoAcquisto);
                // The parameters from here down that are given literals ("0", 0, string.Empty,
                // false) write those fixed values whatever art contains. Any value already stored
                // in those columns is replaced.
                SupportDAL.AddParameter(cmd, "odise", "0");
                SupportDAL.AddParameter(cmd, "oarti_xrfci", "0");
                SupportDAL.AddParameter(cmd, "oarti_xrfdb", art.CodiceArticoloInternoRifDistintaBase);
                SupportDAL.AddParameter(cmd, "oarti_xrfdp", "0");
                SupportDAL.AddParameter(cmd, "oarti_xrife", art.CodiceArticoloInternoRiferimento);
                SupportDAL.AddParameter(cmd, "ctipo_dcoqu", "0");
                SupportDAL.AddParameter(cmd, "cunmi_speso", art.UMPeso);
                SupportDAL.AddParameter(cmd, "qpeso", art.QtaPeso);
                SupportDAL.AddParameter(cmd, "cunmi_svolu", art.UMVolume);
                SupportDAL.AddParameter(cmd, "qvolu", art.QtaVolume);
                SupportDAL.AddParameter(cmd, "tmate", string.Empty);
                SupportDAL.AddParameter(cmd, "ttrat", string.Empty);
                SupportDAL.AddParameter(cmd, "tfini", string.Empty);
                SupportDAL.AddParameter(cmd, "qpeso_sspec", art.QtaPesoSpecifico);
                SupportDAL.AddParameter(cmd, "qresa", 0);
                SupportDAL.AddParameter(cmd, "ccate_stoll", "0");
                SupportDAL.AddParameter(cmd, "ccate_setic", "0");
                SupportDAL.AddParameter(cmd, "oarti_xsost", art.CodiceArticoloInternoSostitutivo);
                SupportDAL.AddParameter(cmd, "dsost_darti", art.DataSostituzione);
                SupportDAL.AddParameter(cmd, "ccate_sqlta", "0");
                SupportDAL.AddParameter(cmd, "ccate_spcta", "0");
                SupportDAL.AddParameter(cmd, "ccate_sstoc", art.CodiceCategoriaStoccaggio);
                SupportDAL.AddParameter(cmd, "qpunt_drior", art.QtaPuntoDiRiordino);
                SupportDAL.AddParameter(cmd, "qscor_smaxx", art.QtaScortaMassima);
                SupportDAL.AddParameter(cmd, "qlott_sminx", art.QtaLottoMinimo);
                SupportDAL.AddParameter(cmd, "qlott_smaxx", art.QtaLottoMassimo);
                SupportDAL.AddParameter(cmd, "qlott_sstnd", art.QtaLottoStandard);
                SupportDAL.AddParameter(cmd, "qlott_secon", art.QtaLottoSecondario);
                SupportDAL.AddParameter(cmd, "qlott_sprod", art.QtaLottoProduzione);
                SupportDAL.AddParameter(cmd, "qappr_xlott", art.QtaApprossimazioneLotto);
                SupportDAL.AddParameter(cmd, "qgggg_dltim", art.QtaLeadTime);
                SupportDAL.AddParameter(cmd, "qgggg_danti", 0);
                SupportDAL.AddParameter(cmd, "qgggg_dprea", 0);
                SupportDAL.AddParameter(cmd, "qgggg_daccu", 0);
                SupportDAL.AddParameter(cmd, "ctipo_dmaga", art.CodiceTipoMagazzino);
                SupportDAL.AddParameter(cmd, "cmaga", art.CodiceMagazzino);
                // bmaga_sobbl is bound from IsPrezzoModificabile, so that property's boolean is
                // what ends up in this column.
                SupportDAL.AddParameter(cmd, "bmaga_sobbl", art.IsPrezzoModificabile);
                SupportDAL.AddParameter(cmd, "dinse_ianag", art.DataCreazione);
                SupportDAL.AddParameter(cmd, "tnoco", string.Empty);
                SupportDAL.AddParameter(cmd, "ncoef_ssupp", 0);
                SupportDAL.AddParameter(cmd, "ocesp", string.Empty);
                SupportDAL.AddParameter(cmd, "basso_acona", false);
                SupportDAL.AddParameter(cmd, "casso_xcona", "0");
                SupportDAL.AddParameter(cmd, "qpeso_xcona", 0);
                SupportDAL.AddParameter(cmd, "qsupf_xcona", 0);
                SupportDAL.AddParameter(cmd, "cunmi_sdime", art.UMDimensioni);
                SupportDAL.AddParameter(cmd, "qdime_saltz", art.QtaDimensioneAltezza);
                SupportDAL.AddParameter(cmd, "qdime_smaxb", art.QtaDimensioneMaxBase);
                SupportDAL.AddParameter(cmd, "qdime_sminb", art.QtaDimensioneMinBase);
                SupportDAL.AddParameter(cmd, "ccate_svama", "0");
                SupportDAL.AddParameter(cmd, "ctipo_dlott", art.CodiceTipoLotto);
                SupportDAL.AddParameter(cmd, "cnume_dlott", art.CodiceNumeratoreLotto);
                SupportDAL.AddParameter(cmd, "ccate_sstat", art.CodiceCategoriaStatistica);
                SupportDAL.AddParameter(cmd, "dcamb_sgesa", art.DataCambioCategoriaGestione);
                SupportDAL.AddParameter(cmd, "ccate_sscac_r", art.CodiceCategoriaScontoAcquistoRiferimento);
                SupportDAL.AddParameter(cmd, "carti_slung", art.CodiceEsteso);
                SupportDAL.AddParameter(cmd, "tform_dlott_s", string.Empty);
                SupportDAL.AddParameter(cmd, "tform_dlott_c", string.Empty);
                SupportDAL.AddParameter(cmd, "tetic_dlott", string.Empty);
                SupportDAL.AddParameter(cmd, "ctipo_dcdcx", art.CodiceTipoCentroDiCosto);
                SupportDAL.AddParameter(cmd, "ccdcx", art.CodiceCentroDiCosto);
                SupportDAL.AddParameter(cmd, "besau", art.IsInEsaurimento);
                // The value is inverted before storage. An article with IsEsclusoDaRicerca = true
                // writes false to binse_inocl, and one with false writes true.
                SupportDAL.AddParameter(cmd, "binse_inocl", !art.IsEsclusoDaRicerca);
                SupportDAL.AddParameter(cmd, "oarti_xgrup", art.CodiceInternoArticoloXgruppo);
                SupportDAL.AddParameter(cmd, "tpath_dfoto", art.PathFoto);
                SupportDAL.AddParameter(cmd, "busat_xcodi", art.IsUsatoXCodificaNuoviArticoli);
                SupportDAL.AddParameter(cmd, "bnuov", art.IsNuovo);
                SupportDAL.AddParameter(cmd, "bstag", art.IsStagionale);
                SupportDAL.AddParameter(cmd, "bpren", art.IsSuPrenotazione);
                SupportDAL.AddParameter(cmd, "bbloc_xcata", art.IsBloccatoXUsoCatalogo);
                SupportDAL.AddParameter(cmd, "ccata", art.CodiceCatalogo);
                SupportDAL.AddParameter(cmd, "cnume_dtagl", art.CodiceNumeratoreTaglie);
                SupportDAL.AddParameter(cmd, "batti_stagl", art.IsGestitoATaglie);
                SupportDAL.AddParameter(cmd, "batti_scolo", art.IsGestitoAColori);
                // bdele is always written as the string "S" on update, whatever the entity holds.
                SupportDAL.AddParameter(cmd, "bdele", "S");
                // The number of affected rows is not checked. If no row matches csoci and oarti,
                // the call finishes without an error and nothing changes.
                cmd.ExecuteNonQuery();

            }
        }


        //DELETE
        public void DeleteArticolo(string CodiceInternoArticolo, bool IsArticoloDaAnagraficaProvvisori)
        {
            // The DELETE text is built like the UPDATE: a prefix, the table chosen by the flag,
            // then the WHERE text.
            string tabella1 = string.Empty;
            string SQLStatement = "DELETE FROM ";

            // The caller's flag alone picks the table. Passing the wrong flag deletes nothing, or
            // deletes a row with the same key in the other table.
            if (IsArticoloDaAnagraficaProvvisori)
            {
                // Delete from A_MYARTMAG
                tabella1 = "A_MYARTMAG";
            }
            else
            {
                // Delete from MYARTMAG
                tabella1 = "MYARTMAG";
            }
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);
            // Both conditions are needed. Without CSOCI, a delete would remove the article from
            // every company that uses the same internal code.
            tabella1 = @" WHERE OARTI = @oarti
                                AND CSOCI = @csoci";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // Parameter values are bound by name, so these two values are not placed into the
                // SQL text.
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                // The row count is discarded. An unknown code deletes zero rows and gives no error
                // from this method.
                cmd.ExecuteNonQuery();

            }
        }


        /// <summary>
        /// Looks up one article by its internal code. It never returns null: if no row matches, it
        /// returns a freshly built Articolo. If several rows match, only the first one the reader
        /// returns is kept.
        /// </summary>
        public Entity.Articolo GetArticoloProvvisorioFromCodiceInterno(string codiceInterno)
        {
            List<Entity.Articolo> listaArticoli = new List<Entity.Articolo>();

            // This default object is the result when the query finds nothing. A caller has to
            // check its fields to tell "not found" apart from a real article.
            Entity.Articolo art = new Entity.Articolo();

            // The arguments to SQLGetElencoCampiArticolo are fixed here and match those in
            // GetArticoloProvvisorioFromCodice, so both lookups start from the same base query.
            String strSQLStatement = SQLGetElencoCampiArticolo(null, true, false, null, null);

            // The filter starts with AND, so it only works when appended after the conditions that
            // already end the base query. string.Format joins the two with no separator, so the
            // leading text of this string matters.
            string clausolaCaller = @"AND ANA.OARTI = @oarti";


            // The final SQL is the base query text followed directly by the filter. For example, a
            // base ending in "...WHERE ANA.CSOCI = @csoci " becomes "...WHERE ANA.CSOCI = @csoci
            // AND ANA.OARTI = @oarti".
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(string.Format("{0}{1}", strSQLStatement, clausolaCaller), SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SupportDAL.AddParameter(cmd, "@oarti", codiceInterno);

                // The reader from SupportDAL.GetDataReader is consumed at once by the mapper, with
                // 0 and true as its extra arguments. The whole result is turned into a list before
                // the first item is taken.
                listaArticoli = Common.Articolo.GetListaArticoliFromDataReader(SupportDAL.GetDataReader(cmd), 0, true);

                // Only the first element is used. Any further matches are read and mapped but then
                // dropped.
                if (listaArticoli.Count > 0)
                    art = listaArticoli[0];

            }

            // At this point art is either the first match or the empty Articolo created above.
            return art;
        }


        /// <summary>
        /// Same flow as the lookup by internal code, but it filters on the article code CARTI. It
        /// likewise returns an empty Articolo, never null, when there is no match.
        /// </summary>
        public Entity.Articolo GetArticoloProvvisorioFromCodice(string codice)
        {
            List<Entity.Articolo> listaArticoli = new List<Entity.Articolo>();

            Entity.Articolo art = new Entity.Articolo();

            String strSQLStatement = SQLGetElencoCampiArticolo(null, true, false, null, null);

            // This filter is also joined with no separator and needs the base query to accept a
            // trailing AND condition.
            string clausolaCaller = @"AND ANA.CARTI = @carti";


            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(string.Format("{0}{1}", strSQLStatement, clausolaCaller), SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SupportDAL.AddParameter(cmd, "carti", codice);

                // Unlike the lookup by internal code, this call passes false as the last argument
                // to the mapper. The two lookups can therefore map rows differently.
                listaArticoli = Common.Articolo.GetListaArticoliFromDataReader(SupportDAL.GetDataReader(cmd), 0, false);

                // If more than one article shares the code, the first row in reader order wins.
                // The query sets no ordering here.
                if (listaArticoli.Count > 0)
                    art = listaArticoli[0];

            }

            return art;
        }



        /// <summary>
        /// Inserts one bill-of-material header row for the current company. The target table is
        /// chosen by the entity's IsDaAnagraficaProvvisori flag.
        /// </summary>
        public void InsertDistintaBase(DistintaBase pDistintaBase)
        {
            string tabella1 = string.Empty;
            string SQLStatement = " INSERT INTO";

            // Two different flags are used in this method. IsDaAnagraficaProvvisori picks the
            // table here, while IsArticoloDaAnagraficaProvvisori is stored in BPROV_ODEFI_A below.
            // The two can differ.
            if (pDistintaBase.IsDaAnagraficaProvvisori)
            {
                // Insert into A_MYDISBAS
                tabella1 = "A_MYDISBAS";
            }
            else
            {
                // Insert into MYDISBAS
                tabella1 = "MYDISBAS";
            }
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);
            // The column list and the VALUES list must stay in the same order and have the same
            // length. Adding a column means adding its @name in the same position and a matching
            // AddParameter call.
            tabella1 = @"       ( CSOCI
                        ,OARTI
                        ,BPROV_ODEFI_A
                        ,CTIPO_DDIBA
                        ,TDIBA
                        ,NDIBA
                        ,BUSAT_XDEFA
                        ,BUSAT_XVARI    
                        ,CALLE
                        ,CUSER
                        ,NDIBA_DRIFE
                        ,CDIBA
                        ,NREVI_DDIBA_1
                        ,NREVI_DDIBA_2
                        ,CTIPO_DLEGA
                        ,DAGGI
                       )
               VALUES
                       ( @csoci
                        ,@oarti
                        ,@bprov_odefi_a
                        ,@ctipo_ddiba
                        ,@tdiba
                        ,@ndiba
                        ,@busat_xdefa
                        ,@busat_xvari
                        ,@calle
                        ,@cuser
                        ,@ndiba_drife
                        ,@cdiba
                        ,@nrevi_ddiba_1
                        ,@nrevi_ddiba_2
                        ,@ctipo_dlega
                        ,@daggi
                        )";
            // After this call SQLStatement is a complete INSERT, with 16 placeholders matching the
            // 16 parameters bound below.
            SupportDAL.AccodaSQLStatement(ref SQLStatement, tabella1);              // Accodo SQL INSERT su variabile SQL
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", pDistintaBase.CodiceInternoArticoloPadre);
                // BPROV_ODEFI_A records whether the parent article is provisional, taken from
                // IsArticoloDaAnagraficaProvvisori rather than from the flag that chose the table.
                SupportDAL.AddParameter(cmd, "bprov_odefi_a", pDistintaBase.IsArticoloDaAnagraficaProvvisori);
                SupportDAL.AddParameter(cmd, "ctipo_ddiba", pDistintaBase.CodiceTipoDistintaBase);
                SupportDAL.AddParameter(cmd, "tdiba", pDistintaBase.DescrizioneDistintaBase);
                SupportDAL.AddParameter(cmd, "ndiba", pDistintaBase.Ndiba);
                SupportDAL.AddParameter(cmd, "busat_xdefa", pDistintaBase.IsUsataXdefault);
                SupportDAL.AddParameter(cmd, "busat_xvari", pDistintaBase.IsUsataXVario);
                SupportDAL.AddParameter(cmd, "calle", pDistintaBase.IdAllegato);
                SupportDAL.AddParameter(cmd, "cuser", pDistintaBase.CodiceUtenteUltimaModifica);
                SupportDAL.AddParameter(cmd, "ndiba_drife", pDistintaBase.NDibaDiRiferimento);                
                SupportDAL.AddParameter(cmd, "cdiba",  pDistintaBase.CodiceDistintaBase);
                SupportDAL.AddParameter(cmd, "nrevi_ddiba_1", pDistintaBase.NrRevisione1);
                SupportDAL.AddParameter(cmd, "nrevi_ddiba_2", pDistintaBase.NrRevisione2);
                SupportDAL.AddParameter(cmd, "ctipo_dlega", pDistintaBase.CodiceTipoLegame);
                // DAGGI gets the full current date and time, unlike the UPDATE above, which stores
                // only the date in IARTI.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                
                // No duplicate check is made before the insert. If the table enforces a key on
                // these columns, a repeated insert makes ExecuteNonQuery throw, and the exception
                // reaches the caller unhandled.
                cmd.ExecuteNonQuery();
            }
        }
    }
}
