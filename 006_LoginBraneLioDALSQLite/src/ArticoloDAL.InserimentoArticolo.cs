/*
 * Inserts one Articolo entity as a new row of an SQLite article table, as the insert part of the
 * partial ArticoloDAL class. The entity's IsArticoloDaAnagraficaProvvisori flag picks one of two
 * target tables, and both must share the same column layout. The statement text is assembled in
 * csql through two calls to SupportDAL.AccodaSQLStatement. Values are bound as named parameters,
 * mostly from the entity, partly from the ambient Ambiente state and partly as fixed constants.
 * The command runs once on the connection returned by SQLiteSingleConnection; nothing is returned,
 * and database errors reach the caller as exceptions.
 */
using System;
using System.Data.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Classe per gestire le funzionalità di database della tabella Articolo
    /// </summary>
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// Metodo per creare fisicamente un articolo sulla tabella Articoli
        /// </summary>        
        /// <param name="art">Articolo</param>
        public void InsertArticolo(Login.BraneLio.Entity.Articolo art)
        {
            // TableName first holds the target table name. After the first AccodaSQLStatement call
            // it is reused for the column and VALUES fragment, and nothing reads the table name
            // again. The next statement dereferences art, so a null art throws a
            // NullReferenceException before any SQL is built.
            string TableName = string.Empty;
            // csql starts with only the verb and is passed by ref to AccodaSQLStatement twice, so
            // its final text depends on that helper. The leading spaces in the literal are part of
            // the command text SQLite receives.
            string csql = "  INSERT INTO";

            //Aggiusto il nome del table dove registrare in base al tipo
            if (art.IsArticoloDaAnagraficaProvvisori)
            {
                // Chosen when the article carries the provisional registry flag. Both branches use
                // the same column list below, so A_MYARTMAG and MYARTMAG must each expose every
                // listed column, or the insert fails when it executes.
                TableName = "A_MYARTMAG";
            }
            else
            {
                // Default target when IsArticoloDaAnagraficaProvvisori is false.
                TableName = "MYARTMAG";        
            }
            // First extension of csql, with the table name. It has to come before the column
            // fragment added by the second call, because the statement reads INSERT INTO, then the
            // table, then the columns and VALUES.
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref csql, TableName);

            //Accodo la descrizione dei campi con la clasula sql
            TableName = @"     ( CSOCI
                        ,OARTI
                        ,IARTI
                        ,CARTI
                        ,TARTI
                        ,CPREC_DARTI
                        ,CUNMI_DMAGA
                        ,NDECI_XUNMI
                        ,CCATE_SSCVE
                        ,CAIVA
                        ,BAGEV_SXIVA
                        ,CSTAT_DARTI
                        ,QLOTT_SCOMM
                        ,CARTI_SESTE
                        ,CCATE_SGESA
                        ,CCATE_SCRTA
                        ,QSCOR_SMINX
                        ,BARTI_SEFFE
                        ,BARTI_SPROT
                        ,CTIPO_DARTI
                        ,CCATE_SCPAC
                        ,CNUME_DCOCG_A
                        ,NCOCG_DCNTR_A
                        ,CCATE_SCPVE
                        ,CNUME_DCOCG_V
                        ,NCOCG_DCNTR_V
                        ,CCATE_SPROV
                        ,CCATE_SSCAC
                        ,ODISE
                        ,OARTI_XRFCI
                        ,OARTI_XRFDB
                        ,OARTI_XRFDP
                        ,OARTI_XRIFE
                        ,CTIPO_DCOQU
                        ,CUNMI_SPESO
                        ,QPESO
                        ,CUNMI_SVOLU
                        ,QVOLU
                        ,TMATE
                        ,TTRAT
                        ,TFINI
                        ,QPESO_SSPEC
                        ,QRESA
                        ,CCATE_STOLL
                        ,CCATE_SETIC
                        ,OARTI_XSOST
                        ,DSOST_DARTI
                        ,CCATE_SQLTA
                        ,CCATE_SPCTA
                        ,CCATE_SSTOC
                        ,QPUNT_DRIOR
                        ,QSCOR_SMAXX
                        ,QLOTT_SMINX
                        ,QLOTT_SMAXX
                        ,QLOTT_SSTND
                        ,QLOTT_SECON
                        ,QLOTT_SPROD
                        ,QAPPR_XLOTT
                        ,QGGGG_DLTIM
                        ,QGGGG_DANTI
                        ,QGGGG_DPREA
                        ,QGGGG_DACCU
                        ,CTIPO_DMAGA
                        ,CMAGA
                        ,BMAGA_SOBBL
                        ,DINSE_IANAG
                        ,TNOCO
                        ,NCOEF_SSUPP
                        ,OCESP
                        ,BASSO_ACONA
                        ,CASSO_XCONA
                        ,QPESO_XCONA
                        ,QSUPF_XCONA
                        ,CUNMI_SDIME
                        ,QDIME_SALTZ
                        ,QDIME_SMAXB
                        ,QDIME_SMINB
                        ,CCATE_SVAMA
                        ,CTIPO_DLOTT
                        ,CNUME_DLOTT
                        ,CCATE_SSTAT
                        ,DCAMB_SGESA
                        ,CCATE_SSCAC_R
                        ,CARTI_SLUNG
                        ,TFORM_DLOTT_S
                        ,TFORM_DLOTT_C
                        ,TETIC_DLOTT
                        ,CTIPO_DCDCX
                        ,CCDCX
                        ,BESAU
                        ,BINSE_INOCL
                        ,OARTI_XGRUP
                        ,TPATH_DFOTO
                        ,BUSAT_XCODI
                        ,BNUOV
                        ,BSTAG
                        ,BPREN
                        ,BBLOC_XCATA
                        ,CCATA
                        ,CNUME_DTAGL
                        ,BATTI_STAGL
                        ,BATTI_SCOLO
                        ,BDELE
                       )
                    VALUES
                       ( @csoci
                        ,@oarti
                        ,@iarti
                        ,@carti
                        ,@tarti
                        ,@cprec_darti
                        ,@cunmi_dmaga
                        ,@ndeci_xunmi
                        ,@ccate_sscve
                        ,@caiva
                        ,@bagev_sxiva
                        ,@cstat_darti
                        ,@qlott_scomm
                        ,@carti_seste
                        ,@ccate_sgesa
                        ,@ccate_scrta
                        ,@qscor_sminx
                        ,@barti_seffe
                        ,@barti_sprot
                        ,@ctipo_darti
                        ,@ccate_scpac
                        ,@cnume_dcocg_a
                        ,@ncocg_dcntr_a
                        ,@ccate_scpve
                        ,@cnume_dcocg_v
                        ,@ncocg_dcntr_v
                        ,@ccate_sprov
                        ,@ccate_sscac
                        ,@odise
                        ,@oarti_xrfci
                        ,@oarti_xrfdb
                        ,@oarti_xrfdp
                        ,@oarti_xrife
                        ,@ctipo_dcoqu
                        ,@cunmi_speso
                        ,@qpeso
                        ,@cunmi_svolu
                        ,@qvolu
                        ,@tmate
                        ,@ttrat
                        ,@tfini
                        ,@qpeso_sspec
                        ,@qresa
                        ,@ccate_stoll
                        ,@ccate_setic
                        ,@oarti_xsost
                        ,@dsost_darti
                        ,@ccate_sqlta
                        ,@ccate_spcta
                        ,@ccate_sstoc
                        ,@qpunt_drior
                        ,@qscor_smaxx
                        ,@qlott_sminx
                        ,@qlott_smaxx
                        ,@qlott_sstnd
                        ,@qlott_secon
                        ,@qlott_sprod
                        ,@qappr_xlott
                        ,@qgggg_dltim
                        ,@qgggg_danti
                        ,@qgggg_dprea
                        ,@qgggg_daccu
                        ,@ctipo_dmaga
                        ,@cmaga
                        ,@bmaga_sobbl
                        ,@dinse_ianag
                        ,@tnoco
                        ,@ncoef_ssupp
                        ,@ocesp
                        ,@basso_acona
                        ,@casso_xcona
                        ,@qpeso_xcona
                        ,@qsupf_xcona
                        ,@cunmi_sdime
                        ,@qdime_saltz
                        ,@qdime_smaxb
                        ,@qdime_sminb
                        ,@ccate_svama
                        ,@ctipo_dlott
                        ,@cnume_dlott
                        ,@ccate_sstat
                        ,@dcamb_sgesa
                        ,@ccate_sscac_r
                        ,@carti_slung
                        ,@tform_dlott_s
                        ,@tform_dlott_c
                        ,@tetic_dlott
                        ,@ctipo_dcdcx
                        ,@ccdcx
                        ,@besau
                        ,@binse_inocl
                        ,@oarti_xgrup
                        ,@tpath_dfoto
                        ,@busat_xcodi
                        ,@bnuov
                        ,@bstag
                        ,@bpren
                        ,@bbloc_xcata
                        ,@ccata
                        ,@cnume_dtagl
                        ,@batti_stagl
                        ,@batti_scolo  
                        ,@bdele
                       )";
            // Second extension of csql, with the column list and the VALUES placeholders. Each
            // column pairs with the placeholder at the same position in the other list. Adding,
            // removing or reordering a column means editing both lists and adding a matching
            // AddParameter call below. Otherwise SQLite reports a column/value count mismatch or
            // stores values in the wrong columns.
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref csql, TableName);

            // The command is built on the connection that SQLiteSingleConnection returns for
            // Ambiente.SQLiteConnectionString. The using block disposes the command only, not the
            // connection. Ambiente must already hold a connection string when this method is
            // called.
            using (SqliteCommand cmd = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(csql, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Plain SQL text rather than a procedure name, since SQLite has no stored
                // procedures.
                cmd.CommandType = System.Data.CommandType.Text;
                // csoci comes from the CodiceSocietario of the current user in Ambiente, not from
                // art. If no current user is set, this line throws before anything is executed.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Names are passed without the @ prefix used in the SQL text, so matching them to
                // @oarti and the other placeholders relies on AddParameter.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti", art.CodiceInterno);
                // Parameters are added in a different order from the columns (carti before iarti),
                // so binding depends on the names. A misspelled name here no longer matches its
                // placeholder.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "carti", art.Codice);
                // iarti is the insertion day computed at call time, not an entity value.
                // DateTime.Now.Date keeps the local date and zeroes the time, so a call at 14:37
                // stores that same day at 00:00:00.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "iarti", DateTime.Now.Date);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tarti", art.Descrizione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cprec_darti", art.CodiceMarca);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cunmi_dmaga", art.UM);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ndeci_xunmi", art.NrDecimaliXUM);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sscve", art.CodiceCategoriaScontoVendita);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "caiva", art.CodiceIVA);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bagev_sxiva", art.FlagAgevolazioneIVA);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cstat_darti", art.CodiceStatoArticolo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_scomm", art.QtaLottoCommerciale);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "carti_seste", art.CodiceEsterno);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sgesa", art.CodiceCategoriaGestione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_scrta", art.CodiceCategoriaCriticita);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qscor_sminx", art.QtaScortaMinima);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "barti_seffe", art.FlagArticoloEffettivo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "barti_sprot", art.FlagArticoloPrototipo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ctipo_darti", art.CodiceTipoArticolo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_scpac", art.CodiceCategoriaControPartitaAcquisto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cnume_dcocg_a", art.CodiceNumeratoreContabilitaAcquisto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ncocg_dcntr_a", art.ContoContabilitaAcquisto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_scpve", art.CodiceCategoriaControPartitaVendita);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cnume_dcocg_v", art.CodiceNumeratoreContabilitaVendita);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ncocg_dcntr_v", art.ContoContabilitaVendita);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sprov", art.CodiceCategoriaProvvigionale);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sscac", art.CodiceCategoriaScontoAcquisto);
                // odise and every other column bound to the literal "0" get a fixed string zero on
                // each insert, whatever the entity holds. The same applies to the string.Empty,
                // numeric 0 and false constants further down.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "odise", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xrfci", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xrfdb", art.CodiceArticoloInternoRifDistintaBase);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xrfdp", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xrife", art.CodiceArticoloInternoRiferimento);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ctipo_dcoqu", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cunmi_speso", art.UMPeso);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qpeso", art.QtaPeso);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cunmi_svolu", art.UMVolume);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qvolu", art.QtaVolume);
                // tmate, ttrat and tfini are always written as empty strings rather than taken
                // from art.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tmate", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ttrat", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tfini", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qpeso_sspec", art.QtaPesoSpecifico);
                // qresa gets the integer 0 while several sibling columns get the string "0".
                // SQLite stores whichever type it receives, subject to the column's affinity.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qresa", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_stoll", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_setic", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xsost", art.CodiceArticoloInternoSostitutivo);
                // dsost_darti, like dinse_ianag and dcamb_sgesa below, is copied from art as is,
                // unlike iarti, which is computed when the call runs.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "dsost_darti", art.DataSostituzione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sqlta", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_spcta", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sstoc", art.CodiceCategoriaStoccaggio);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qpunt_drior", art.QtaPuntoDiRiordino);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qscor_smaxx", art.QtaScortaMassima);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_sminx", art.QtaLottoMinimo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_smaxx", art.QtaLottoMassimo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_sstnd", art.QtaLottoStandard);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_secon", art.QtaLottoSecondario);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qlott_sprod", art.QtaLottoProduzione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qappr_xlott", art.QtaApprossimazioneLotto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qgggg_dltim", art.QtaLeadTime);
                // The three day counts after the lead time are fixed at 0; of the qgggg columns,
                // only qgggg_dltim takes a value from art.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qgggg_danti", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qgggg_dprea", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qgggg_daccu", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ctipo_dmaga", art.CodiceTipoMagazzino);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cmaga", art.CodiceMagazzino);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bmaga_sobbl", art.IsPrezzoModificabile);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "dinse_ianag", art.DataCreazione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tnoco", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ncoef_ssupp", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ocesp", string.Empty);
                // basso_acona is fixed to false, and the related casso_xcona, qpeso_xcona and
                // qsupf_xcona get "0", 0 and 0, so none of these columns reflects the entity.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "basso_acona", false);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "casso_xcona", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qpeso_xcona", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qsupf_xcona", 0);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cunmi_sdime", art.UMDimensioni);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qdime_saltz", art.QtaDimensioneAltezza);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qdime_smaxb", art.QtaDimensioneMaxBase);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "qdime_sminb", art.QtaDimensioneMinBase);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_svama", "0");
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ctipo_dlott", art.CodiceTipoLotto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cnume_dlott", art.CodiceNumeratoreLotto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sstat", art.CodiceCategoriaStatistica);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "dcamb_sgesa", art.DataCambioCategoriaGestione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccate_sscac_r", art.CodiceCategoriaScontoAcquistoRiferimento);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "carti_slung", art.CodiceEsteso);
                // The two lot format texts and the lot label text are always stored empty.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tform_dlott_s", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tform_dlott_c", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tetic_dlott", string.Empty);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ctipo_dcdcx", art.CodiceTipoCentroDiCosto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccdcx", art.CodiceCentroDiCosto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "besau", art.IsInEsaurimento);
                // The flag is inverted before it is stored. binse_inocl receives true when
                // IsEsclusoDaRicerca is false, and false when it is true. Reading the column back
                // into IsEsclusoDaRicerca therefore needs the same negation.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "binse_inocl", !art.IsEsclusoDaRicerca);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "oarti_xgrup", art.CodiceInternoArticoloXgruppo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "tpath_dfoto", art.PathFoto);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "busat_xcodi", art.IsUsatoXCodificaNuoviArticoli);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bnuov", art.IsNuovo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bstag", art.IsStagionale);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bpren", art.IsSuPrenotazione);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bbloc_xcata", art.IsBloccatoXUsoCatalogo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "ccata", art.CodiceCatalogo);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "cnume_dtagl", art.CodiceNumeratoreTaglie);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "batti_stagl", art.IsGestitoATaglie);
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "batti_scolo", art.IsGestitoAColori);
                // bdele is the constant "S" on every inserted row, independent of the entity.
                Login.SQLite.Utility.SupportDAL.AddParameter(cmd, "bdele", "S");
                // Runs the single INSERT and discards the affected-row count it returns. There is
                // no catch or transaction here, so any SqliteException, such as a constraint
                // failure on the target table, propagates to the caller. The using block still
                // disposes the command in that case.
                cmd.ExecuteNonQuery();
            }
        }

    }
}
