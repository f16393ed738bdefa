/*
 * Reads and writes order rows in a local SQLite database. A boolean picks one of two stores. When
 * it is true, the code uses MYORCLRI, keyed by society code plus the document key (causale, anno,
 * numero). When it is false, it uses A_MYRIGDOC, keyed by society code plus elaboration id and
 * progressive. Every method builds its SQL text, creates a command on the connection from
 * SQLiteSingleConnection, binds the current user's society code and the other keys through
 * SupportDAL.AddParameter, then executes it. GetRighe assembles a large SELECT piece by piece and
 * hands the reader to DAL.Common.Documento.GetRigheOrdineFromReader, while IsEsisteRiga and
 * GetIdNewRigaOrdine work on A_MYRIGDOC alone.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Deletes one row or every row of a document. When the flag is true, the rows are taken
        /// from MYORCLRI by PkDoc, so PkDoc must not be null, and IdElaborazione and
        /// ProgressivoElaborazione are ignored. When it is false, the rows are taken from
        /// A_MYRIGDOC by IdElaborazione and ProgressivoElaborazione, and PkDoc is never read. A
        /// NumeroRiga of 0 or less widens the delete to the whole document: with the flag false and
        /// NumeroRiga 0, every A_MYRIGDOC row for that society, OELEN and NPROG_IELEN goes, while
        /// NumeroRiga 3 removes only row 3.
        /// </summary>
        public void DeleteRighe(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int NumeroRiga)
        {
            string sQLStatement = string.Empty;
            if (IsDefinitivoOProvvisorio)
            {
                // The trailing "@nriga_ddocu IS NULL OR ..." clause lets one statement serve both
                // single-row and whole-document deletes. Which one runs depends only on whether
                // the parameter is bound to null.
                sQLStatement = @"DELETE FROM
                                              MYORCLRI
                                          WHERE  
                                              CSOCI = @csoci
                                          AND CCAUS_SDOCU = @ccaus_sdocu
                                          AND YCALE = @ycale
                                          AND NPROT_DDOCU = @nprot_ddocu
                                          AND (   @nriga_ddocu IS NULL
                                               OR NRIGA_DDOCU = @nriga_ddocu
                                              )";
            }
            else
            {
                sQLStatement = @"DELETE FROM
                                              A_MYRIGDOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen
                                          AND (   @nriga_ddocu IS NULL
                                               OR NRIGA_DDOCU = @nriga_ddocu
                                              )";
            }
            // The statement text is fixed before the command is created, so the parameters bound
            // below must match the placeholders of the branch chosen above.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The society code is bound unconditionally because both statements filter on
                // CSOCI, and its value comes from the current user in Ambiente.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // This test must use the same flag as the one that picked the SQL text. The
                // MYORCLRI statement references only the document-key placeholders, and the
                // A_MYRIGDOC statement references only @oelen and @nprog_ielen.
                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                }
                // A row number of zero or below is turned into a typed null. The cast to int?
                // gives the parameter a null value, so the IS NULL test in the statement becomes
                // true.
                if (NumeroRiga <= 0)
                {
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", NumeroRiga);
                }

                // A delete that matches no row is not an error: the call returns normally whatever
                // count ExecuteNonQuery reports.
                int itmp = cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Tells whether a given row exists in A_MYRIGDOC for the elaboration. A row with
        /// CSTAT_DELAB equal to 'D' counts as absent, while a row with a null status counts as
        /// present. For example, row 5 stored with status 'D' returns false, and the same row with
        /// a null status returns true.
        /// </summary>
        public bool IsEsisteRiga(int IdElaborazione, int ProgressivoElaborazione, int NumeroRiga)
        {
            // The explicit IS NULL test is needed because in SQL a NULL compared with <> 'D' is
            // not true. Without it, rows with no status would be reported as missing.
            string sQLStatement = @" SELECT 1 
                                        FROM A_MYRIGDOC 
                                        WHERE (CSTAT_DELAB IS NULL OR CSTAT_DELAB <> 'D')
                                        AND CSOCI = @csoci
                                        AND OELEN = @oelen
                                        AND NPROG_IELEN = @nprog_ielen
                                        AND NRIGA_DDOCU = @nriga_ddocu ";
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                // Unlike DeleteRighe and GetRighe, the row number is bound as given, with no
                // mapping of zero to null. NumeroRiga 0 therefore matches only a row actually
                // stored with NRIGA_DDOCU = 0.
                SupportDAL.AddParameter(cmd, "nriga_ddocu", NumeroRiga);
                // Only the presence of a row matters, which is why the query selects the constant
                // 1 and no columns are read.
                if (cmd.ExecuteReader().HasRows)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads order rows with row, type, currency, VAT and article data plus computed totals,
        /// ordered by row number. NumeroRiga of 0 or less returns every row of the document.
        /// IsSoloFiglieOSoloMadri set to null applies no parent filter. True keeps rows whose
        /// NRIGA_DDOCU_R is non-zero, narrowed to IdRigaDiRiferimento when that is non-zero. False
        /// keeps rows whose NRIGA_DDOCU_R is null or zero. codiciPuntoVendita narrows the two
        /// balance subqueries, and IsEvitaPopolamentoSottoEntita skips the header lookup and is
        /// passed on to the mapper.
        /// </summary>
        public List<RigaOrdine> GetRighe(bool IsDefinitivoOProvvisorio,
                                            int IdElaborazione,
                                            int ProgressivoElaborazione,
                                            ChiaveDocumento PkDoc,
                                            int NumeroRiga,
                                            bool IsEvitaPopolamentoSottoEntita,
                                            List<string> codiciPuntoVendita,
                                            bool? IsSoloFiglieOSoloMadri,
                                            int IdRigaDiRiferimento)
        {
            #region SQLStatement
            // Starts empty, so no rows gives back an empty list rather than null.
            List<RigaOrdine> lista = new List<RigaOrdine>();
            // The catch block rethrows with a bare throw, so any exception from building,
            // executing or mapping reaches the caller unchanged, stack trace included.
            try
            {
                // The shared column list ends with no FROM clause. Later pieces are appended in a
                // fixed order: two balance subqueries, branch columns with FROM, joins and WHERE,
                // optional parent filters, and finally the key filter with ORDER BY. The IFNULL
                // wrappers make numeric article and lookup columns read as 0 instead of null.
                // NR_IMBA counts the MYIMBART entries for the row's article with QARTI_NIMB1
                // greater than 0.
                string sQLStatement = @"                                         SELECT
                                              RIG.CSOCI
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
                                             ,ART.CPREC_DARTI
                                             ,ART.BESAU
                                             ,ART.BNUOV
                                             ,ART.BSTAG
                                             ,ART.BPREN
                                             ,ART.BBLOC_XCATA
                                             ,ART.CCATA
                                             ,ART.CNUME_DTAGL
                                             ,ART.BATTI_STAGL
                                             ,ART.BATTI_SCOLO
                                             ,ART.TARTI_SESTE
				                             ,ART.BUSAT_XVARI
				                             ,ART.OARTI_XVARI_R
                                             ,ART.BUSAT_XCODI
                                             ,(SELECT
                                                    IFNULL(COUNT(*),0)
                                               FROM
                                                   MYIMBART IMB
                                               WHERE
                                                   IMB.CSOCI = RIG.CSOCI
                                               AND IMB.OARTI = RIG.OARTI
                                               AND IFNULL(IMB.QARTI_NIMB1,0) > 0
                                               ) AS NR_IMBA";
                string sWhereStatement = string.Empty;
                // Opens the QACCE subquery, which sums NVALO_DSALD in MYSALTRE for the row's
                // article where CUSOX_DMAGA is 'ACME'. IFNULL turns an empty sum into 0. The
                // parenthesis is left open on purpose, so that the point-of-sale filter can be
                // placed inside the subquery.
                sWhereStatement = @"                  ,( SELECT
                                                    IFNULL(SUM(SAL.NVALO_DSALD),0)
                                                FROM
                                                   MYSALTRE SAL
                                                WHERE
                                                   SAL.CSOCI = RIG.CSOCI
                                               AND SAL.OARTI = RIG.OARTI
                                               AND SAL.CUSOX_DMAGA = 'ACME'";
                // The filter fragment from GetQueryFiltroPuntiVendita goes inside the subquery,
                // and the appended ") AS QACCE" closes it. The subquery only becomes valid SQL
                // once it is finished here and then appended to the main statement.
                SupportDAL.AccodaSQLStatement(ref sWhereStatement, DAL.Common.Documento.GetQueryFiltroPuntiVendita(codiciPuntoVendita) + @") AS QACCE");
                SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatement);

                sWhereStatement = string.Empty;
                // Same pattern for QDISP, summing NVALO_DDISP where CUSOX_DMAGA is 'PRIN'. It uses
                // the same codiciPuntoVendita, so both totals cover the same points of sale.
                sWhereStatement = @"                 ,( SELECT
                                                    IFNULL(SUM(SAL.NVALO_DDISP),0)
                                                FROM
                                                   MYSALTRE SAL
                                                WHERE
                                                   SAL.CSOCI = RIG.CSOCI
                                               AND SAL.OARTI = RIG.OARTI
                                               AND SAL.CUSOX_DMAGA = 'PRIN'";
                SupportDAL.AccodaSQLStatement(ref sWhereStatement, DAL.Common.Documento.GetQueryFiltroPuntiVendita(codiciPuntoVendita) + @") AS QDISP");
                SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatement);

                string sWhereStatementSpecifico = string.Empty;
                // The MYORCLRI branch supplies constants for columns that only A_MYRIGDOC holds: 0
                // for NIMBA_DARTI, QIMBA and QARTI_NIMB1, and 'N' for BFORZ_SNETT and
                // BPREZ_SNETT_L. Those names therefore exist in both result shapes. NR_RIGHE is 1
                // when MYDAORCR has an entry for the same document row and NULL otherwise. The
                // branch ends with the FROM clause and the RIG alias.
                if (IsDefinitivoOProvvisorio)
                {
                    sWhereStatementSpecifico = @"          ,RIG.QSALD
                                             ,RIG.QBOLL
                                             ,RIG.QPREL_NOSPE
                                             ,RIG.QRESI_DAPRE
                                             ,IFNULL(RIG.QASSE,0)           AS QASSE
                                             ,RIG.BCONS_DRIGD 
                                             ,0                             AS NIMBA_DARTI
                                             ,0                             AS QIMBA
                                             ,0                             AS QARTI_NIMB1
                                             ,(SELECT
                                                   1
                                               FROM
                                                   MYDAORCR DEA
                                               WHERE
                                                   DEA.CSOCI = RIG.CSOCI
                                               AND DEA.CCAUS_SDOCU = RIG.CCAUS_SDOCU
                                               AND DEA.YCALE = RIG.YCALE
                                               AND DEA.NPROT_DDOCU = RIG.NPROT_DDOCU
                                               AND DEA.NRIGA_DDOCU = RIG.NRIGA_DDOCU
                                               ) AS NR_RIGHE
                                              ,'N'      AS BFORZ_SNETT
                                              ,'N'      AS BPREZ_SNETT_L
                                          FROM
                                                MYORCLRI RIG ";
                }
                else
                {
                    // The A_MYRIGDOC branch returns its own price, note and packaging columns. It
                    // also returns two markers, each 1 when a matching entry exists and NULL
                    // otherwise. NR_RIGHE checks A_MYDEADOC and NR_NEWART checks A_MYNEWART, both
                    // matched on society, elaboration, progressive and row number.
                    sWhereStatementSpecifico = @"          ,RIG.APREZ_IVALU_L
                                             ,RIG.APREZ_IEURO_L
                                             ,RIG.TRIGA
                                             ,RIG.TNOTA_SLUNG
                                             ,RIG.CSTAT_DELAB
                                             ,RIG.OELEN
                                             ,RIG.NPROG_IELEN
                                             ,RIG.CSTAT_DELAB
                                             ,IFNULL(RIG.PPROV_SAGEN,0) AS PPROV_SAGEN
                                             ,RIG.NIMBA_DARTI
                                             ,RIG.QIMBA
                                             ,RIG.QARTI_NIMB1
                                             ,(SELECT
                                                   1
                                               FROM
                                                   A_MYDEADOC DEA
                                               WHERE
                                                   DEA.CSOCI = RIG.CSOCI
                                               AND DEA.OELEN = RIG.OELEN
                                               AND DEA.NPROG_IELEN = RIG.NPROG_IELEN
                                               AND DEA.NRIGA_DDOCU = RIG.NRIGA_DDOCU
                                               ) AS NR_RIGHE
                                             ,(SELECT
                                                   1
                                               FROM
                                                   A_MYNEWART DEA
                                               WHERE
                                                   DEA.CSOCI = RIG.CSOCI
                                               AND DEA.OELEN = RIG.OELEN
                                               AND DEA.NPROG_IELEN = RIG.NPROG_IELEN
                                               AND DEA.NRIGA_DDOCU = RIG.NRIGA_DDOCU
                                               ) AS NR_NEWART
                                             ,RIG.BFORZ_SNETT
                                             ,RIG.BPREZ_SNETT_L
                                          FROM
                                                A_MYRIGDOC RIG ";
                }
                // Appending here places the branch columns after the balance subqueries and ends
                // the column list with FROM, so the join tables that follow attach to it.
                SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatementSpecifico);

                // The comma-separated tables with equality conditions act as inner joins. A row is
                // dropped from the result if it has no matching row type, no currency with BDELE
                // 'S', no VAT code with BDELE 'S', or no article with BDELE 'S'. Every later
                // fragment starts with AND to extend this WHERE clause.
                sWhereStatementSpecifico = @"            ,MYTPRIGD   TPR
                                               ,MYVALUTE   VAL
                                               ,MYCODIVA   IVA
                                               ,MYARTMAG   ART
                                          WHERE
                                              RIG.CSOCI = @csoci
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
                                          AND ART.BDELE = 'S' ";
                SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatementSpecifico);

                // Worked cases: true with IdRigaDiRiferimento 4 adds "<> 0" and then "= 4", giving
                // only the child rows of row 4. False with IdRigaDiRiferimento 4 adds only "= 0",
                // giving top-level rows, and the id is ignored. Null adds nothing.
                if (IsSoloFiglieOSoloMadri.HasValue)
                {
                    if (IsSoloFiglieOSoloMadri.Value)
                    {
                        sWhereStatementSpecifico = @"AND IFNULL(RIG.NRIGA_DDOCU_R,0) <> 0";
                    }
                    else
                    {
                        sWhereStatementSpecifico = @"AND IFNULL(RIG.NRIGA_DDOCU_R,0) = 0";
                    }
                    SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatementSpecifico);
                    if (IsSoloFiglieOSoloMadri.Value && IdRigaDiRiferimento != 0)
                    {
                        // The reference row number is written into the text as an integer literal
                        // rather than bound as a parameter. It is appended before the key filter,
                        // so it still lands inside the WHERE clause.
                        sWhereStatementSpecifico = @"AND RIG.NRIGA_DDOCU_R = " + IdRigaDiRiferimento.ToString();
                        SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatementSpecifico);
                    }
                }

                // The key filter must be the last piece because it carries ORDER BY
                // RIG.NRIGA_DDOCU. Any condition appended after it would follow the ORDER BY and
                // produce invalid SQL.
                if (IsDefinitivoOProvvisorio)
                {
                    sWhereStatementSpecifico = @"  AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                          AND RIG.YCALE = @ycale
                                          AND RIG.NPROT_DDOCU = @nprot_ddocu
                                          AND (   @nriga_ddocu IS NULL
                                               OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                              )
                                          ORDER BY 
                                              RIG.NRIGA_DDOCU ";
                }
                else
                {
                    sWhereStatementSpecifico = @"  AND RIG.OELEN = @oelen
                                          AND RIG.NPROG_IELEN = @nprog_ielen
                                          AND (   @nriga_ddocu IS NULL
                                               OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                              )
                                          ORDER BY 
                                              RIG.NRIGA_DDOCU ";
                }
                SupportDAL.AccodaSQLStatement(ref sQLStatement, sWhereStatementSpecifico);

                #endregion SQLStatement
                // Parameter binding repeats the rule from DeleteRighe. Only the key parameters of
                // the chosen branch are bound, and a row number of zero or below becomes null so
                // the whole document is returned.
                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                    if (IsDefinitivoOProvvisorio)
                    {
                        SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                        SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                        SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                    }
                    else
                    {
                        SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                        SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                    }
                    if (NumeroRiga <= 0)
                    {
                        SupportDAL.AddParameter(cmd, "nriga_ddocu", (int?)null);
                    }
                    else
                    {
                        SupportDAL.AddParameter(cmd, "nriga_ddocu", NumeroRiga);
                    }
                    // If the query finds nothing, HasRows is false and the method returns the
                    // empty list created at the start.
                    SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                    if (reader.HasRows)
                    {
                        // These default-constructed objects are passed to the mapper unchanged
                        // when the header lookup is skipped.
                        var grigliaScontiRiferimento = new GrigliaSconti();
                        var valutaRiferimento = new Valuta();
                        decimal ValoreMerceTestata = 0;
                        decimal ValoreMerceTestataEuro = 0;
                        #region GestioneRicaricoDaFissare
                        // GetInfoTestatXCalcoloTotali fills the discount grid, the currency and
                        // the two header merchandise totals through ref arguments. Of these, only
                        // the grid and the currency are handed to the row mapper below.
                        if (!IsEvitaPopolamentoSottoEntita)
                        {
                            GetInfoTestatXCalcoloTotali(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc,
                                                        ref grigliaScontiRiferimento, ref valutaRiferimento, ref ValoreMerceTestata, ref ValoreMerceTestataEuro);

                            var percRicaricoApplicato = Math.Round((grigliaScontiRiferimento.ScontoORicaricaGlobale - 1) * 100, 3);
                        }
                        #endregion GestioneRicaricoDaFissare
                        // Reading the rows and building the RigaOrdine objects is delegated to the
                        // mapper. It receives the same flag, so it knows which branch-specific
                        // columns the reader carries.
                        lista = DAL.Common.Documento.GetRigheOrdineFromReader(reader, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione,
                                                                                        IsEvitaPopolamentoSottoEntita, grigliaScontiRiferimento, valutaRiferimento);
                    }
				}
            }
            catch (Exception)
            {
                throw;
            }
			// The result is a new list on every call: empty when no row matches, otherwise filled
			// in NRIGA_DDOCU order.
			return lista;
        }

        /// <summary>
        /// Lists the row types allowed for a document causale, taking each type's description and
        /// flags from MYTPRIGD. A causale with no MYTRXCAD entries yields an empty list. Results
        /// are sorted by BUSAT_XDEFA, then BTIPO_DMERC, then BTIPO_DRIGD.
        /// </summary>
        public List<TipoRiga> GetTipiRigaXCausaleDocumento(string CausaleDocumento, bool IsSoloDefault, string CodiceTipoRiga)
        {
            List<TipoRiga> lista = new List<TipoRiga>();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                            TXC.CTIPO_DRIGD
                                           ,TPR.TTIPO_DRIGD
                                           ,TXC.BUSAT_XDEFA
                                           ,TXC.BSTAM
                                           ,TPR.BTIPO_DRIGD
                                           ,TPR.BTIPO_DMERC
                                        FROM
                                            MYTRXCAD TXC
                                           ,MYTPRIGD TPR
                                        WHERE
                                            TXC.CSOCI = @csoci
                                        AND TXC.CCAUS_SDOCU = @ccaus_sdocu
                                        AND (    @bsolo_xdefa <> 'S'
                                             OR TXC.BUSAT_XDEFA = 'S'
                                            )
                                        AND (    IFNULL(@ctipo_drigd,'0') = '0'
                                             OR TXC.CTIPO_DRIGD = @ctipo_drigd
                                            )
                                        AND TPR.CSOCI = TXC.CSOCI
                                        AND TPR.CTIPO_DRIGD = TXC.CTIPO_DRIGD
                                        ORDER BY
                                            TXC.BUSAT_XDEFA
                                           ,TPR.BTIPO_DMERC
                                           ,TPR.BTIPO_DRIGD", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The restriction to default types applies only when @bsolo_xdefa equals 'S'. How
                // the boolean IsSoloDefault is turned into that text is decided by
                // SupportDAL.AddParameter. A null or "0" CodiceTipoRiga turns off the type filter,
                // through IFNULL(@ctipo_drigd,'0') = '0'.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccaus_sdocu", CausaleDocumento);
                SupportDAL.AddParameter(cmd, "ctipo_drigd", CodiceTipoRiga);
                SupportDAL.AddParameter(cmd, "bsolo_xdefa", IsSoloDefault);
                SqliteDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        TipoRiga tR = new TipoRiga();
                        // Convert.ToString turns a DBNull column into an empty string, so missing
                        // text fields come back as "". The two flags are true only for exactly
                        // "S", so null or any other value reads as false.
                        tR.Codice = Convert.ToString(reader["CTIPO_DRIGD"]);
                        tR.Descrizione = Convert.ToString(reader["TTIPO_DRIGD"]);
                        tR.IsUsatoXdefault = Convert.ToString(reader["BUSAT_XDEFA"]) == "S";
                        tR.IsStampa = Convert.ToString(reader["BSTAM"]) == "S";
                        tR.FlagTipoRiga = Convert.ToString(reader["BTIPO_DRIGD"]);
                        tR.FlagTipoMerce = Convert.ToString(reader["BTIPO_DMERC"]);
                        lista.Add(tR);
                    }
                }
                reader.Dispose();
            }
            return lista;
        }


        /// <summary>
        /// Returns the next row number for an elaboration in A_MYRIGDOC, computed as the highest
        /// NRIGA_DDOCU plus one. For example, rows 1, 2 and 5 give 6, and no rows give 1. Rows with
        /// any CSTAT_DELAB count, unlike in IsEsisteRiga. The number is not reserved, so two calls
        /// before an insert return the same value.
        /// </summary>
        public int GetIdNewRigaOrdine(int IdElaborazione, int ProgressivoElaborazione)
        {
            int nrRiga = 0;
            using (SqliteCommand scmd = SQLiteUtility.SQLiteCommand(@"  SELECT 
                                                IFNULL(MAX(T0.NRIGA_DDOCU),0)
                                            FROM      
                                                A_MYRIGDOC T0
                                            WHERE 
                                                T0.CSOCI = @csoci
                                            AND T0.OELEN = @oelen
                                            AND T0.NPROG_IELEN = @nprog_ielen", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(scmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(scmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(scmd, "nprog_ielen", ProgressivoElaborazione);
                // MAX over no rows yields NULL, and IFNULL turns that into 0, so the scalar is
                // normally a number. The null check covers a missing result, and converting
                // through ToString then ToInt32 handles whatever integer type the provider
                // returns.
                var maxRiga = scmd.ExecuteScalar();
                if (maxRiga != null)
                {
                    nrRiga = Convert.ToInt32(maxRiga.ToString());
                }
                else
                {
                    nrRiga = 0;
                }
            }

            // Adding one to the highest existing number gives the first free number after it. Gaps
            // below the maximum are never reused.
            return nrRiga + 1;
        }
    }
}
