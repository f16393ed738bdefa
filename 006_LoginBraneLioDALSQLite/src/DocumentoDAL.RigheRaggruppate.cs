/*
 * Reads and deletes order rows in SQLite, for orders in either of two states selected by a boolean
 * flag: definitive ones, keyed by causale, year and protocol number in MYNEWART and MYORCLRI, and
 * provisional ones, keyed by elaboration id and progressive in the A_ tables. Every statement
 * filters on the company code of the current user, taken from Ambiente. GetListaRigheDoc loads
 * rows for a set of headers by staging their keys in the scratch table M_MYTESDOC. It clears the
 * table, fills it through InsertTestateInTemporanea, joins against it, then clears it again
 * through PulisciTemporanea. The other methods delete new-article rows, test a single row for a
 * new article, and list provisional headers whose document already exists among definitive ones.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System.Data;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Cancella le righe dalla MYNEWART (nuovo articolo da defininire e riordino), a secondo 
        /// dello stato del documento se ordine definitivo o provvisorio
        /// </summary>
        public void DeleteRigheNuovoArticolo(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga)
        {
            // The flag picks both the table and its key: true targets MYNEWART by document key
            // (causale, year, protocol), false targets A_MYNEWART by elaboration id and
            // progressive, so only the arguments of the chosen branch are used and the others are
            // ignored.
            string _sql = string.Empty;
            // Both statements end with the same optional row filter, so one method deletes either
            // a single row or every row of the document or elaboration, depending on the row
            // parameter bound below.
            if (IsDefinitivoOProvvisorio)
                _sql = @"DELETE FROM
                                       MYNEWART
                                   WHERE
                                       CSOCI = @csoci
                                   AND CCAUS_SDOCU = @ccaus_sdocu
                                   AND YCALE = @ycale
                                   AND NPROT_DDOCU = @nprot_ddocu
                                   AND (   @nriga_ddocu IS NULL
                                        OR NRIGA_DDOCU = @nriga_ddocu
                                       )";
            else
                _sql = @"DELETE FROM
                                       A_MYNEWART
                                  WHERE
                                       CSOCI = @csoci
                                   AND OELEN = @oelen
                                   AND NPROG_IELEN = @nprog_ielen
                                   AND (   @nriga_ddocu IS NULL
                                        OR NRIGA_DDOCU = @nriga_ddocu
                                       )";
            // Parameters are bound after the SQL is chosen, and each branch binds only the names
            // its own statement contains, so the branch test must match the one used to build the
            // SQL.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(_sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code narrows the delete to the current user's company in both
                // tables, so rows of other companies with the same keys are never touched.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Definitive branch: the document key comes entirely from PkDoc, and
                // IdElaborazione and ProgressivoElaborazione are not read.
                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    // Provisional branch: PkDoc is not read, so it may carry any value here.
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                }
                // Zero or a negative row id binds NULL, which makes the "@nriga_ddocu IS NULL"
                // test true for every row. For example, IdElaborazione 12, ProgressivoElaborazione
                // 3 and IdRiga 0 delete every A_MYNEWART row of that elaboration, while IdRiga 5
                // deletes only row 5.
                if (IdRiga <= 0)
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", (int?)null);
                else
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", IdRiga);
                // The affected-row count is discarded, so deleting rows that do not exist finishes
                // silently without an error.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restituisce TRUE se la riga indicata è presente anche sulla MYNEWART 
        /// della MyMB, cioè è di un articolo nuovo
        /// </summary>
        public bool IsRigaConNuovoArticolo(int IdElaborazione, int ProgressivoElaborazione, int IdRiga)
        {
            // Only the elaboration id, progressive and row number are passed on, so the check
            // always concerns a provisional row. The result is whatever IsEsisteRigaNuovoArticolo
            // reports for that key.
            RigaNuovoArticolo Riga = new RigaNuovoArticolo(IdElaborazione, ProgressivoElaborazione, IdRiga);
            return IsEsisteRigaNuovoArticolo(Riga);
        }

        /// <summary>
        /// Restituisci la lista delle righe doc compilandone il relativo oggetto da DataReader
        /// </summary>
        public List<RigaOrdineRaggruppata> GetListaRigheDoc(List<TestataOrdine> ListaTestateOrdini, bool IsDefinitiviOProvvisori)
        {
            // This list is returned only when there are no headers or when the query fails. On
            // success the list built by Common.Documento.GetListaRigheDoc is returned instead.
            List<RigaOrdineRaggruppata> ListaRigheOrdini = new List<RigaOrdineRaggruppata>();
            // A null or empty header list returns an empty list at once, without touching the
            // scratch table or running any query.
            if (ListaTestateOrdini != null && ListaTestateOrdini.Count > 0)
            {
                // The scratch table holds only the three document-key columns of the requested
                // headers. Both SELECTs join it as TES, which limits the result to those
                // documents.
                string NomeTemporanea = "M_MYTESDOC";
                // Clearing first removes keys left over from an earlier call, which would
                // otherwise widen the join to documents the caller did not ask for.
                PulisciTemporanea(NomeTemporanea);
                // These two calls sit outside the try, so an exception raised while clearing or
                // filling the scratch table propagates to the caller, and neither the catch nor
                // the finally below runs for it.
                InsertTestateInTemporanea(ListaTestateOrdini, NomeTemporanea);
                // Any exception from here on, whether from building the query, executing it or
                // mapping the reader, is caught and turned into an empty list.
                try
                {
                    string _sql = string.Empty;
                    // Both branches select the same column names in the same order, so the shared
                    // mapper receives an identical shape whatever the document state.
                    if (IsDefinitiviOProvvisori)
                    {
                        // Definitive rows read their document key and all quantity columns
                        // straight from MYORCLRI. Lookup values that may be NULL are wrapped in
                        // IFNULL with 0, or '0' for OARTI_XGRUP, so the mapper receives a value
                        // instead of NULL.
                        _sql = @"  SELECT
                                              RIG.CSOCI
                                             ,RIG.CCAUS_SDOCU
                                             ,RIG.YCALE
                                             ,RIG.NPROT_DDOCU
                                             ,RIG.NRIGA_DDOCU
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DMAGA
                                             ,RIG.CUNMI_DDOCU
                                             ,RIG.QMOMA
                                             ,RIG.QMOMA_DDOCU
                                             ,RIG.CVALU
                                             ,RIG.ACAMB
                                             ,RIG.APREZ
                                             ,RIG.APREZ_IVALU
                                             ,RIG.APREZ_IEURO
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.CTIPO_DLIST
                                             ,RIG.CLIST
                                             ,RIG.APREZ_SLIST
                                             ,RIG.PSCON_SLIST_1
                                             ,RIG.PSCON_SLIST_2
                                             ,RIG.PSCON_SLIST_3
                                             ,RIG.PSCON_SLIST_4
                                             ,RIG.PSCON_SLIST_5
                                             ,RIG.PSCON_SLIST_6
                                             ,RIG.DSCAD_DRIGD
                                             ,RIG.DSCAD_DRIGD_C
                                             ,RIG.CAIVA
                                             ,RIG.CIMBA
                                             ,RIG.QCOLL
                                             ,RIG.CTIPO_DLOTT
                                             ,RIG.CLOTT
                                             ,RIG.CTIPO_DRIGD
                                             ,TPR.BTIPO_DRIGD
                                             ,RIG.CSTAT_DRIGD
                                             ,RIG.KRAGG
                                             ,RIG.CALLE
                                             ,RIG.CDIVI
                                             ,RIG.CUSER
                                             ,RIG.DAGGI
                                             ,RIG.BSTRN_DIMPE
                                             ,TPR.BTIPO_DMERC
                                             ,RIG.OARTI_XRIFE
                                             ,RIG.CPROM
                                             ,RIG.NRIGA_DPROM
                                             ,RIG.CCOLO
                                             ,RIG.CTAGL
                                             ,RIG.CFOND
                                             ,RIG.CFORM
                                             ,RIG.NRIGA_DDOCU_R
                                             ,VAL.TVALU
                                             ,IFNULL(VAL.NDECI,0)       AS NDECI
                                             ,IFNULL(VAL.NDECI_XCOST,0) AS NDECI_XCOST
                                             ,IVA.TAIVA
                                             ,IFNULL(IVA.PAIVA,0) AS PAIVA
                                             ,ART.CARTI
                                             ,ART.TARTI
                                             ,ART.CUNMI_DMAGA           AS CUNMI_DMAGA_A
                                             ,ART.NDECI_XUNMI
                                             ,ART.CCATE_SSCVE
                                             ,ART.CAIVA                 AS CAIVA_A
                                             ,ART.BAGEV_SXIVA
                                             ,ART.CSTAT_DARTI
                                             ,IFNULL(ART.QLOTT_SCOMM,0) AS QLOTT_SCOMM
                                             ,ART.CARTI_SESTE
                                             ,ART.CCATE_SGESA
                                             ,ART.CCATE_SCRTA
                                             ,IFNULL(ART.QSCOR_SMINX,0) AS QSCOR_SMINX
                                             ,ART.BARTI_SEFFE
                                             ,ART.BARTI_SPROT
                                             ,ART.CTIPO_DARTI
                                             ,ART.CCATE_SCPAC
                                             ,ART.CNUME_DCOCG_A
                                             ,ART.NCOCG_DCNTR_A
                                             ,ART.CCATE_SCPVE
                                             ,ART.CNUME_DCOCG_V
                                             ,ART.NCOCG_DCNTR_V
                                             ,ART.CCATE_SPROV
                                             ,ART.CCATE_SSCAC
                                             ,ART.ODISE
                                             ,ART.OARTI_XRFCI
                                             ,ART.OARTI_XRFDB
                                             ,ART.OARTI_XRFDP
                                             ,ART.OARTI_XRIFE     AS OARTI_XRIFE_A
                                             ,ART.CTIPO_DCOQU
                                             ,ART.CUNMI_SPESO
                                             ,IFNULL(ART.QPESO,0) AS QPESO
                                             ,ART.CUNMI_SVOLU
                                             ,IFNULL(ART.QVOLU,0) AS QVOLU
                                             ,ART.TMATE
                                             ,ART.TTRAT
                                             ,ART.TFINI
                                             ,IFNULL(ART.QPESO_SSPEC,0) AS QPESO_SSPEC
                                             ,IFNULL(ART.QRESA,0) AS QRESA
                                             ,ART.CCATE_STOLL
                                             ,ART.CCATE_SETIC
                                             ,ART.OARTI_XSOST
                                             ,ART.DSOST_DARTI
                                             ,ART.CCATE_SQLTA
                                             ,ART.CCATE_SPCTA
                                             ,ART.CCATE_SSTOC
                                             ,IFNULL(ART.QPUNT_DRIOR,0) AS QPUNT_DRIOR
                                             ,IFNULL(ART.QSCOR_SMAXX,0) AS QSCOR_SMAXX
                                             ,IFNULL(ART.QLOTT_SMINX,0) AS QLOTT_SMINX
                                             ,IFNULL(ART.QLOTT_SMAXX,0) AS QLOTT_SMAXX
                                             ,IFNULL(ART.QLOTT_SSTND,0) AS QLOTT_SSTND
                                             ,IFNULL(ART.QLOTT_SECON,0) AS QLOTT_SECON
                                             ,IFNULL(ART.QLOTT_SPROD,0) AS QLOTT_SPROD
                                             ,IFNULL(ART.QAPPR_XLOTT,0) AS QAPPR_XLOTT
                                             ,IFNULL(ART.QGGGG_DLTIM,0) AS QGGGG_DLTIM
                                             ,IFNULL(ART.QGGGG_DANTI,0) AS QGGGG_DANTI
                                             ,IFNULL(ART.QGGGG_DPREA,0) AS QGGGG_DPREA
                                             ,IFNULL(ART.QGGGG_DACCU,0) AS QGGGG_DACCU
                                             ,ART.CTIPO_DMAGA
                                             ,ART.CMAGA
                                             ,ART.BMAGA_SOBBL
                                             ,ART.DINSE_IANAG
                                             ,ART.TNOCO
                                             ,ART.NCOEF_SSUPP
                                             ,ART.OCESP
                                             ,ART.BASSO_ACONA
                                             ,ART.CASSO_XCONA
                                             ,IFNULL(ART.QPESO_XCONA,0) AS QPESO_XCONA
                                             ,IFNULL(ART.QSUPF_XCONA,0) AS QSUPF_XCONA
                                             ,ART.CUNMI_SDIME
                                             ,IFNULL(ART.QDIME_SALTZ,0) AS QDIME_SALTZ
                                             ,IFNULL(ART.QDIME_SMAXB,0) AS QDIME_SMAXB
                                             ,IFNULL(ART.QDIME_SMINB,0) AS QDIME_SMINB
                                             ,ART.CCATE_SVAMA
                                             ,ART.CTIPO_DLOTT           AS CTIPO_DLOTT_A
                                             ,ART.CNUME_DLOTT
                                             ,ART.CCATE_SSTAT
                                             ,ART.DCAMB_SGESA
                                             ,ART.CCATE_SSCAC_R
                                             ,ART.CARTI_SLUNG
                                             ,ART.TFORM_DLOTT_S
                                             ,ART.TFORM_DLOTT_C
                                             ,ART.TETIC_DLOTT
                                             ,ART.CTIPO_DCDCX
                                             ,ART.CCDCX
                                             ,IFNULL(ART.OARTI_XGRUP,'0') AS OARTI_XGRUP
                                             ,ART.TPATH_DFOTO
                                             ,RIG.QSALD
                                             ,RIG.QBOLL
                                             ,RIG.QPREL_NOSPE
                                             ,RIG.QRESI_DAPRE
                                             ,IFNULL(RIG.QASSE,0)           AS QASSE
                                             ,RIG.BCONS_DRIGD 
                                             ,ART.CPREC_DARTI
                                             ,ART.BATTI_STAGL
                                             ,ART.BATTI_SCOLO
                                          FROM ";
                        // Only the scratch-table name is concatenated into the SQL. The company
                        // code stays a bound parameter.
                        _sql = _sql + NomeTemporanea + " TES";
                        // These are inner joins: a row is returned only if its row type exists in
                        // MYTPRIGD and its currency, VAT code and article each have a match with
                        // BDELE = 'S'. Rows lacking any of these are dropped from the result
                        // rather than returned with empty fields.
                        _sql = _sql + @"
                                               ,MYORCLRI   RIG
                                               ,MYTPRIGD   TPR
                                               ,MYVALUTE   VAL
                                               ,MYCODIVA   IVA
                                               ,MYARTMAG   ART
                                          WHERE
                                              RIG.CSOCI = @csoci
                                          AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                          AND RIG.YCALE = TES.YCALE
                                          AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU
                                          AND TPR.CSOCI = RIG.CSOCI
                                          AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                          AND VAL.CSOCI = RIG.CSOCI
                                          AND VAL.CVALU = RIG.CVALU
                                          AND VAL.BDELE = 'S'
                                          AND IVA.CSOCI = RIG.CSOCI
                                          AND IVA.CAIVA = RIG.CAIVA
                                          AND IVA.BDELE = 'S'
                                          AND ART.CSOCI = RIG.CSOCI
                                          AND ART.OARTI = RIG.OARTI
                                          AND ART.BDELE = 'S' 
                                          ORDER BY 
                                              RIG.CCAUS_SDOCU
                                             ,RIG.YCALE
                                             ,RIG.NPROT_DDOCU
                                             ,RIG.NRIGA_DDOCU ";
                    }
                    else
                    {
                        // Provisional rows take their document key from TES, not RIG, because RIG
                        // is reached through the elaboration columns. The quantity and consumption
                        // columns are fixed constants (0 and 'N'), so the mapper receives defined
                        // values for rows that carry no such quantities.
                        _sql = @"  SELECT
                                              RIG.CSOCI
                                             ,TES.CCAUS_SDOCU
                                             ,TES.YCALE
                                             ,TES.NPROT_DDOCU
                                             ,RIG.NRIGA_DDOCU
                                             ,RIG.OARTI
                                             ,RIG.CUNMI_DMAGA
                                             ,RIG.CUNMI_DDOCU
                                             ,RIG.QMOMA
                                             ,RIG.QMOMA_DDOCU
                                             ,RIG.CVALU
                                             ,RIG.ACAMB
                                             ,RIG.APREZ
                                             ,RIG.APREZ_IVALU
                                             ,RIG.APREZ_IEURO
                                             ,RIG.PSCON_ORICA_1
                                             ,RIG.PSCON_ORICA_2
                                             ,RIG.PSCON_ORICA_3
                                             ,RIG.PSCON_ORICA_4
                                             ,RIG.PSCON_ORICA_5
                                             ,RIG.PSCON_ORICA_6
                                             ,RIG.CTIPO_DLIST
                                             ,RIG.CLIST
                                             ,RIG.APREZ_SLIST
                                             ,RIG.PSCON_SLIST_1
                                             ,RIG.PSCON_SLIST_2
                                             ,RIG.PSCON_SLIST_3
                                             ,RIG.PSCON_SLIST_4
                                             ,RIG.PSCON_SLIST_5
                                             ,RIG.PSCON_SLIST_6
                                             ,RIG.DSCAD_DRIGD
                                             ,RIG.DSCAD_DRIGD_C
                                             ,RIG.CAIVA
                                             ,RIG.CIMBA
                                             ,RIG.QCOLL
                                             ,RIG.CTIPO_DLOTT
                                             ,RIG.CLOTT
                                             ,RIG.CTIPO_DRIGD
                                             ,TPR.BTIPO_DRIGD
                                             ,RIG.CSTAT_DRIGD
                                             ,RIG.KRAGG
                                             ,RIG.CALLE
                                             ,RIG.CDIVI
                                             ,RIG.CUSER
                                             ,RIG.DAGGI
                                             ,RIG.BSTRN_DIMPE
                                             ,TPR.BTIPO_DMERC
                                             ,RIG.OARTI_XRIFE
                                             ,RIG.CPROM
                                             ,RIG.NRIGA_DPROM
                                             ,RIG.CCOLO
                                             ,RIG.CTAGL
                                             ,RIG.CFOND
                                             ,RIG.CFORM
                                             ,RIG.NRIGA_DDOCU_R
                                             ,VAL.TVALU
                                             ,IFNULL(VAL.NDECI,0)       AS NDECI
                                             ,IFNULL(VAL.NDECI_XCOST,0) AS NDECI_XCOST
                                             ,IVA.TAIVA
                                             ,IFNULL(IVA.PAIVA,0) AS PAIVA
                                             ,ART.CARTI
                                             ,ART.TARTI
                                             ,ART.CUNMI_DMAGA           AS CUNMI_DMAGA_A
                                             ,ART.NDECI_XUNMI
                                             ,ART.CCATE_SSCVE
                                             ,ART.CAIVA                 AS CAIVA_A
                                             ,ART.BAGEV_SXIVA
                                             ,ART.CSTAT_DARTI
                                             ,IFNULL(ART.QLOTT_SCOMM,0) AS QLOTT_SCOMM
                                             ,ART.CARTI_SESTE
                                             ,ART.CCATE_SGESA
                                             ,ART.CCATE_SCRTA
                                             ,IFNULL(ART.QSCOR_SMINX,0) AS QSCOR_SMINX
                                             ,ART.BARTI_SEFFE
                                             ,ART.BARTI_SPROT
                                             ,ART.CTIPO_DARTI
                                             ,ART.CCATE_SCPAC
                                             ,ART.CNUME_DCOCG_A
                                             ,ART.NCOCG_DCNTR_A
                                             ,ART.CCATE_SCPVE
                                             ,ART.CNUME_DCOCG_V
                                             ,ART.NCOCG_DCNTR_V
                                             ,ART.CCATE_SPROV
                                             ,ART.CCATE_SSCAC
                                             ,ART.ODISE
                                             ,ART.OARTI_XRFCI
                                             ,ART.OARTI_XRFDB
                                             ,ART.OARTI_XRFDP
                                             ,ART.OARTI_XRIFE     AS OARTI_XRIFE_A
                                             ,ART.CTIPO_DCOQU
                                             ,ART.CUNMI_SPESO
                                             ,IFNULL(ART.QPESO,0) AS QPESO
                                             ,ART.CUNMI_SVOLU
                                             ,IFNULL(ART.QVOLU,0) AS QVOLU
                                             ,ART.TMATE
                                             ,ART.TTRAT
                                             ,ART.TFINI
                                             ,IFNULL(ART.QPESO_SSPEC,0) AS QPESO_SSPEC
                                             ,IFNULL(ART.QRESA,0) AS QRESA
                                             ,ART.CCATE_STOLL
                                             ,ART.CCATE_SETIC
                                             ,ART.OARTI_XSOST
                                             ,ART.DSOST_DARTI
                                             ,ART.CCATE_SQLTA
                                             ,ART.CCATE_SPCTA
                                             ,ART.CCATE_SSTOC
                                             ,IFNULL(ART.QPUNT_DRIOR,0) AS QPUNT_DRIOR
                                             ,IFNULL(ART.QSCOR_SMAXX,0) AS QSCOR_SMAXX
                                             ,IFNULL(ART.QLOTT_SMINX,0) AS QLOTT_SMINX
                                             ,IFNULL(ART.QLOTT_SMAXX,0) AS QLOTT_SMAXX
                                             ,IFNULL(ART.QLOTT_SSTND,0) AS QLOTT_SSTND
                                             ,IFNULL(ART.QLOTT_SECON,0) AS QLOTT_SECON
                                             ,IFNULL(ART.QLOTT_SPROD,0) AS QLOTT_SPROD
                                             ,IFNULL(ART.QAPPR_XLOTT,0) AS QAPPR_XLOTT
                                             ,IFNULL(ART.QGGGG_DLTIM,0) AS QGGGG_DLTIM
                                             ,IFNULL(ART.QGGGG_DANTI,0) AS QGGGG_DANTI
                                             ,IFNULL(ART.QGGGG_DPREA,0) AS QGGGG_DPREA
                                             ,IFNULL(ART.QGGGG_DACCU,0) AS QGGGG_DACCU
                                             ,ART.CTIPO_DMAGA
                                             ,ART.CMAGA
                                             ,ART.BMAGA_SOBBL
                                             ,ART.DINSE_IANAG
                                             ,ART.TNOCO
                                             ,ART.NCOEF_SSUPP
                                             ,ART.OCESP
                                             ,ART.BASSO_ACONA
                                             ,ART.CASSO_XCONA
                                             ,IFNULL(ART.QPESO_XCONA,0) AS QPESO_XCONA
                                             ,IFNULL(ART.QSUPF_XCONA,0) AS QSUPF_XCONA
                                             ,ART.CUNMI_SDIME
                                             ,IFNULL(ART.QDIME_SALTZ,0) AS QDIME_SALTZ
                                             ,IFNULL(ART.QDIME_SMAXB,0) AS QDIME_SMAXB
                                             ,IFNULL(ART.QDIME_SMINB,0) AS QDIME_SMINB
                                             ,ART.CCATE_SVAMA
                                             ,ART.CTIPO_DLOTT           AS CTIPO_DLOTT_A
                                             ,ART.CNUME_DLOTT
                                             ,ART.CCATE_SSTAT
                                             ,ART.DCAMB_SGESA
                                             ,ART.CCATE_SSCAC_R
                                             ,ART.CARTI_SLUNG
                                             ,ART.TFORM_DLOTT_S
                                             ,ART.TFORM_DLOTT_C
                                             ,ART.TETIC_DLOTT
                                             ,ART.CTIPO_DCDCX
                                             ,ART.CCDCX
                                             ,IFNULL(ART.OARTI_XGRUP,'0') AS OARTI_XGRUP
                                             ,ART.TPATH_DFOTO
                                             ,0                  AS QSALD
                                             ,0                  AS QBOLL
                                             ,0                  AS QPREL_NOSPE
                                             ,0                  AS QRESI_DAPRE
                                             ,'N'                AS BCONS_DRIGD 
                                             ,0                  AS QASSE
                                             ,ART.CPREC_DARTI
                                             ,ART.BATTI_STAGL
                                             ,ART.BATTI_SCOLO
                                          FROM ";
                        // TES again supplies the requested document keys. The joins below match
                        // them to A_MYTESDOC first and reach RIG only through that table.
                        _sql = _sql + NomeTemporanea + " TES";
                        // TTE restricts the result to headers whose document key exists in
                        // A_MYTESDOC for the current company. RIG is then matched to TTE through
                        // the company and elaboration columns.
                        _sql = _sql + @"
                                               ,A_MYTESDOC TTE
                                               ,A_MYRIGDOC RIG 
                                               ,MYTPRIGD   TPR
                                               ,MYVALUTE   VAL
                                               ,MYCODIVA   IVA
                                               ,MYARTMAG   ART
                                          WHERE
                                              TTE.CSOCI = @csoci
                                          AND TTE.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                          AND TTE.YCALE = TES.YCALE
                                          AND TTE.NPROT_DDOCU = TES.NPROT_DDOCU
                                          AND RIG.CSOCI = TTE.CSOCI
                                          AND RIG.OELEN = TTE.OELEN
                                          AND RIG.NPROG_IELEN = TTE.NPROG_IELEN
                                          AND TPR.CSOCI = RIG.CSOCI
                                          AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                          AND VAL.CSOCI = RIG.CSOCI
                                          AND VAL.CVALU = RIG.CVALU
                                          AND VAL.BDELE = 'S'
                                          AND IVA.CSOCI = RIG.CSOCI
                                          AND IVA.CAIVA = RIG.CAIVA
                                          AND IVA.BDELE = 'S'
                                          AND ART.CSOCI = RIG.CSOCI
                                          AND ART.OARTI = RIG.OARTI
                                          AND ART.BDELE = 'S' 
                                          ORDER BY 
                                              TES.CCAUS_SDOCU
                                             ,TES.YCALE
                                             ,TES.NPROT_DDOCU
                                             ,RIG.NRIGA_DDOCU ";
                    }
                    // The query runs on the connection returned by SQLiteSingleConnection for the
                    // configured connection string, the same call used to fill and clear the
                    // scratch table.
                    using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(_sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                    {
                        // @csoci is the only bound parameter. The headers reach the query solely
                        // through the scratch table filled above.
                        SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                        // The reader, together with the original header list and the flag, goes to
                        // the common mapper, whose list becomes the result. Because the return
                        // happens inside try, the finally block clears the scratch table only
                        // after this call has returned.
                        return Common.Documento.GetListaRigheDoc(SupportDAL.GetDataReader(cmd), ListaTestateOrdini, IsDefinitiviOProvvisori);
                    }
                }
                catch (Exception)
                {
                    // The exception is discarded, so a failed query looks the same to the caller
                    // as headers that have no rows.
                    return ListaRigheOrdini;
                }
                finally
                {
                    // Runs after both the successful return and the caught failure, so the staged
                    // keys do not remain in the table for the next caller.
                    PulisciTemporanea(NomeTemporanea);
                }
            }
            else
                return ListaRigheOrdini;
        }

        /// <summary>
        /// Stages one scratch-table row per header. The key is always taken from PkDocDefinitivo,
        /// whatever state the header is in, because both SELECTs match TES on causale, year and
        /// protocol number.
        /// </summary>
        internal void InsertTestateInTemporanea(List<TestataOrdine> ListaTestateOrdini, string NomeTemporanea)
        {
            // One command object is reused for every insert in the loop and disposed once at the
            // end.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // An empty header list skips the loop and inserts nothing.
                cmd.CommandType = CommandType.Text;
                foreach (TestataOrdine testata in ListaTestateOrdini)
                {
                    // Parameters are cleared on each pass because AddParameter adds them to the
                    // collection, so without this the second insert would carry a second set of
                    // parameters with the same names.
                    cmd.Parameters.Clear();
                    // The table name is concatenated into the text while the key values are bound.
                    // If the scratch table has no unique key, a header listed twice is inserted
                    // twice and its rows then come back twice from the join.
                    cmd.CommandText = "INSERT INTO " + NomeTemporanea + @" 
                                            ( CCAUS_SDOCU, YCALE, NPROT_DDOCU)
                                        VALUES ( @ccaus_sdocu, @ycale, @nprot_ddocu);";
                    // The three values fill the key columns that the SELECTs join to TES. The
                    // current company code is not stored here, because the queries filter on it
                    // through RIG or TTE.
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", testata.PkDocDefinitivo.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", testata.PkDocDefinitivo.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", testata.PkDocDefinitivo.NumeroDocumento);
                    // Each header is a separate statement execution, so a failure partway through
                    // leaves the earlier keys in the table until the next PulisciTemporanea.
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Empties the named table completely. It is used both before staging, to discard
        /// leftovers, and after the query, to discard the keys just used.
        /// </summary>
        internal void PulisciTemporanea(string NomeTemporanea)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                // The DELETE has no WHERE clause and no company filter, so it removes the staged
                // keys of every company from the table.
                cmd.CommandText = "DELETE FROM " + NomeTemporanea;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restituisce la lista delle testate che sono anche presenti nella MYORCLTE come definite
        /// </summary>
        public List<TestataOrdine> GetDocumentiGiaInMYORCLTE()
        {
            // Stays empty when no provisional header of the current company has a matching
            // definitive document.
            List<TestataOrdine> Lista = new List<TestataOrdine>();
            // A provisional header in A_MYTESDOC is returned when MYORCLTE holds a row with the
            // same company, causale, year and protocol number. The EXISTS subquery yields each
            // such header once, even if several MYORCLTE rows match.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                         TES.OELEN
                                        ,TES.NPROG_IELEN
                                    FROM
                                         A_MYTESDOC TES
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND EXISTS (SELECT
                                                    1
                                                FROM
                                                    MYORCLTE DEF
                                                WHERE
                                                    DEF.CSOCI = TES.CSOCI
                                                AND DEF.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                                AND DEF.YCALE = TES.YCALE
                                                AND DEF.NPROT_DDOCU = TES.NPROT_DDOCU
                                               )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company filter applies to the outer query, and the subquery correlates on
                // DEF.CSOCI = TES.CSOCI, so matches are only ever looked for within the same
                // company.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The reader is consumed row by row in the loop below. The braces that follow form
                // only a plain block around that loop.
                SqliteDataReader dR = SupportDAL.GetDataReader(cmd);
                {
                    // Each row read produces one new header object. No deduplication is done,
                    // because A_MYTESDOC supplies each header row just once.
                    while (dR.Read())
                    {
                        TestataOrdine Ordine = new TestataOrdine();
                        // Marking the header as provisional (false) matches the flag's meaning
                        // elsewhere in this class, where false selects the A_ tables keyed by
                        // elaboration.
                        Ordine.IsDefinitivoOProvvisorio = false;
                        // Only the elaboration id and progressive are filled. The document key
                        // that made the header match is not copied into the object. A NULL in
                        // either column makes Convert.ToInt32 throw, and that exception leaves the
                        // method.
                        Ordine.IDElaborazione = Convert.ToInt32(dR["OELEN"]);
                        Ordine.ProgressivoElaborazione = Convert.ToInt32(dR["NPROG_IELEN"]);
                        Lista.Add(Ordine);
                    }
                }
            }
            // The returned headers carry just the elaboration keys, which are enough for the
            // provisional branches of the delete and row-check methods above.
            return Lista;
        }
    }
}
