/*
 * Reads and writes SQLite tables that describe technical documents: a catalogue of documents
 * (ANCATALO), generic structures made of a header (MYSTRGET) and node rows (MYSTRGER), links from
 * structures to clients or articles (MYSGXTAB), and article links placed on catalogue pages
 * (MYARXCAS). Each method builds one SQL statement, binds parameters through SupportDAL, runs it
 * on the connection returned by SQLiteSingleConnection for the connection string in Ambiente, and
 * maps reader rows into entity objects. The company code (CSOCI) always comes from
 * Ambiente.UtenteCorrente, while the Utente passed in decides only whether a client filter is
 * added. Read methods resolve column ordinals once before the read loop and then read by index.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System.Data;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoTecnicoDAL : IDocumentoTecnicoDAL
    {
        private IAmbiente Ambiente;
        public DocumentoTecnicoDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;
        }
        #region IDocumentoTecnicoDAL Members

        /// <summary>
        /// Returns one pair per matching catalogue entry: Valore1 is IDCAT as text, for example 42
        /// becomes "42", and Valore2 is TFIRM_DMD5X_D. IsPresentiSuClient null means no filter on
        /// BPRES_INDIS. The result can be empty but is never null.
        /// </summary>
        public List<CoppiaStringhe> GetListaDocumentiTecnici(Utente ute, bool? IsPresentiSuClient)
        {
            List<CoppiaStringhe> rc = new List<CoppiaStringhe>();
            string SQLStatement = String.Empty;
            // ute is dereferenced here without a null check, so callers must pass a user. This
            // check and the one before the canag binding must stay in step, because only the
            // client query contains @canag.
            if (ute.TipoUtente == TipoUtente.Cliente)
            {
                // For a client user the join runs from the client link (MYSGXTAB with CTABE_DRIFE
                // 'MYCLIENT' and CANAG of this client) to the structure header, then to its rows,
                // then to active and published catalogue entries. There is no grouping, so a
                // document reached through several rows or structures is returned once for each
                // path.
                SQLStatement = @"SELECT
                        CAT.IDCAT
		               ,CAT.TFIRM_DMD5X_D
				    FROM
                        MYSGXTAB SXT
                       ,MYSTRGET STE
                       ,MYSTRGER STR
                       ,ANCATALO CAT
                    WHERE
                        SXT.CSOCI = @csoci
                    AND SXT.CTABE_DRIFE = 'MYCLIENT'
                    AND SXT.CANAG = @canag
                    AND STE.CSOCI = SXT.CSOCI
                    AND STE.IDSTR = SXT.IDSTR
                    AND STR.CSOCI = SXT.CSOCI
                    AND STR.IDSTR = SXT.IDSTR
                    AND CAT.IDCAT = STR.IDCAT
                    AND CAT.BATTI = 'S'
                    AND CAT.BPUBB = 'S'  
                    AND (   @bpres_indis IS NULL
                         OR CAT.BPRES_INDIS = @bpres_indis
                        )";
            }
            else
            {
                // For any other user type the query returns active, published entries of the
                // company that no row of any structure linked to a 'MYCLIENT' record points at.
                // The NOT EXISTS looks at every client link of the company, not at one client.
                SQLStatement = @"SELECT
						CAT.IDCAT
					   ,CAT.TFIRM_DMD5X_D
					FROM
                        ANCATALO CAT
					WHERE
                        CAT.CSOCI = @csoci
					AND CAT.BATTI = 'S'
					AND CAT.BPUBB = 'S'  
                    AND (   @bpres_indis IS NULL
                         OR CAT.BPRES_INDIS = @bpres_indis
                        )                           
                    AND NOT EXISTS (SELECT
										1
									FROM
                                        MYSGXTAB SXT
									   ,MYSTRGET STE
									   ,MYSTRGER STR
									WHERE
										SXT.CSOCI = @csoci
									AND SXT.CTABE_DRIFE = 'MYCLIENT'
									AND STE.CSOCI = SXT.CSOCI
									AND STE.IDSTR = SXT.IDSTR
									AND STR.CSOCI = SXT.CSOCI
									AND STR.IDSTR = SXT.IDSTR
                                    AND STR.IDCAT = CAT.IDCAT
								   )";
            }

            // Only the command is wrapped in using. The connection from SQLiteSingleConnection is
            // not disposed here, so every method in this class reuses it.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = System.Data.CommandType.Text;

                // csoci comes from the logged-in user in Ambiente, not from the ute argument, so
                // the company scope stays the same whoever ute is.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Binds canag only when the client query was chosen above; the non-client text has
                // no @canag placeholder.
                if (ute.TipoUtente == TipoUtente.Cliente)
                {
                    SupportDAL.AddParameter(cmd, "canag", ute.Cliente.CodiceInterno);
                }
                // When IsPresentiSuClient is null, the "@bpres_indis IS NULL OR ..." clause is
                // true for every row, so the filter drops out; true or false compares with
                // BPRES_INDIS.
                SupportDAL.AddParameter(cmd, "bpres_indis", IsPresentiSuClient);

                // The reader is disposed explicitly after the loop, inside the using, before the
                // command itself is disposed.
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDCAT = dr.GetOrdinal("IDCAT");
                int TFIRM_DMD5X_D = dr.GetOrdinal("TFIRM_DMD5X_D");

                while (dr.Read())
                {
                    CoppiaStringhe cs = new CoppiaStringhe();
                    cs.Valore1 = SQLUtility.GetInt(dr[IDCAT]).ToString();
                    cs.Valore2 = (SQLUtility.GetString(dr[TFIRM_DMD5X_D], false)).ToString();
                    rc.Add(cs);
                }
                dr.Dispose();
            }

            return rc;
        }

        /// <summary>
        /// Returns full catalogue records. With a client user they are limited to documents reached
        /// from that client's structures through rows with BTIPO_DNODO 'D'; otherwise the only
        /// filter is the optional IdCatalogo. Passing a null ute is allowed here and takes the
        /// non-client path.
        /// </summary>
        public List<CatalogoArticoli> GetListaDettagliataDocumentiTecnici(Utente ute, int? IdCatalogo)
        {
            List<CatalogoArticoli> lst = new List<CatalogoArticoli>();
            string SQLString = string.Empty;
            string SQLStatement = @"SELECT
                        CAT.IDCAT
                       ,CAT.KCATA
                       ,CAT.TCATA
                       ,CAT.TNOME_DFILE
                       ,CAT.CUSER_DINSE
                       ,CAT.DINSE
                       ,CAT.DINIZ
                       ,CAT.DFINE
                       ,CAT.DRILE
                       ,CAT.DAGGI
                       ,CAT.NPAGI_DINIZ
                       ,CAT.BERRO
                       ,CAT.NSTAT_DELAB
                       ,CAT.NDIME
                       ,CAT.NPAGI
                       ,CAT.NPAGI
                       ,CAT.BSOSP
                       ,CAT.KPATH_SORIG
                       ,CAT.CDOCM
                       ,CAT.CREVI_DDOCM
                       ,CAT.CDOCM_SESTE
                       ,CAT.CREVI_DDOCM_E
                       ,CAT.TFIRM_DMD5X
                       ,CAT.TFIRM_DMD5X_D
                       ,CAT.CTIPO_DDOCU
					   ,CAT.BATTI
					   ,CAT.BPRES_INDIS
					   ,CAT.BPUBB
                       ,CAT.DPUBB
                       ,CAT.CLING
                    FROM
                        ANCATALO CAT";
            // The base statement ends at "FROM ANCATALO CAT" with no WHERE, so each branch below
            // supplies its own WHERE, or none at all.
            if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
            {
                // This fragment starts with a comma because it continues the FROM list of the base
                // statement before opening the WHERE clause, so it only makes sense appended right
                // after "ANCATALO CAT".
                SQLString = @"   ,MYSGXTAB SXT
                       ,MYSTRGET STE
                       ,MYSTRGER STR
                    WHERE
                        SXT.CSOCI = @csoci
                    AND SXT.CTABE_DRIFE = 'MYCLIENT'
                    AND SXT.CANAG = @canag
AND STE.CSOCI = SXT.CSOCI
                    AND STE.IDSTR = SXT.IDSTR
                    AND STR.CSOCI = SXT.CSOCI
                    AND STR.IDSTR = SXT.IDSTR
                    AND STR.BTIPO_DNODO = 'D'
                    AND CAT.IDCAT = STR.IDCAT";
                // IdCatalogo is an int, so its text is placed straight into the statement instead
                // of being bound; for 7 the clause reads " AND CAT.IDCAT = 7".
                if (IdCatalogo != null)
                {
                    SQLString += @" AND CAT.IDCAT = " + IdCatalogo.Value.ToString();
                }
            }
            else
            {
                // Without a client user and without IdCatalogo, SQLString stays empty and the
                // statement returns every ANCATALO row with no company condition; the csoci
                // parameter bound below is then not referenced by the text.
                if (IdCatalogo != null)
                {
                    SQLString = @"WHERE
                        CAT.IDCAT = " + IdCatalogo.Value.ToString();
                }
            }

            // The optional fragment is joined to the base statement before the command is created,
            // so the command text is final by the time parameters are bound.
            SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = System.Data.CommandType.Text;

                // Bound on every path, even when the assembled text holds no @csoci.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
                {
                    SupportDAL.AddParameter(cmd, "canag", ute.Cliente.CodiceInterno);
                }

                // Ordinals are read once, before the loop, so each row is read by index rather
                // than by column name.
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDCAT = dr.GetOrdinal("IDCAT");
                int KCATA = dr.GetOrdinal("KCATA");
                int TCATA = dr.GetOrdinal("TCATA");
                int TNOME_DFILE = dr.GetOrdinal("TNOME_DFILE");
                int CUSER_DINSE = dr.GetOrdinal("CUSER_DINSE");
                int DINSE = dr.GetOrdinal("DINSE");
                int DINIZ = dr.GetOrdinal("DINIZ");
                int DFINE = dr.GetOrdinal("DFINE");
                int DRILE = dr.GetOrdinal("DRILE");
                int DAGGI = dr.GetOrdinal("DAGGI");
                int NPAGI_DINIZ = dr.GetOrdinal("NPAGI_DINIZ");
                int BERRO = dr.GetOrdinal("BERRO");
                int NSTAT_DELAB = dr.GetOrdinal("NSTAT_DELAB");
                int NDIME = dr.GetOrdinal("NDIME");
                int NPAGI = dr.GetOrdinal("NPAGI");
                int BSOSP = dr.GetOrdinal("BSOSP");
                int KPATH_SORIG = dr.GetOrdinal("KPATH_SORIG");
                // GetOrdinal throws if the column is missing from the select list. That keeps
                // the select list and this mapping in step.
                int CDOCM = dr.GetOrdinal("CDOCM");
                int CREVI_DDOCM = dr.GetOrdinal("CREVI_DDOCM");
                int CDOCM_SESTE = dr.GetOrdinal("CDOCM_SESTE");
                int CREVI_DDOCM_E = dr.GetOrdinal("CREVI_DDOCM_E");
                int TFIRM_DMD5X = dr.GetOrdinal("TFIRM_DMD5X");
                int TFIRM_DMD5X_D = dr.GetOrdinal("TFIRM_DMD5X_D");
                int CTIPO_DDOCU = dr.GetOrdinal("CTIPO_DDOCU");
                int BATTI = dr.GetOrdinal("BATTI");
                int BPRES_INDIS = dr.GetOrdinal("BPRES_INDIS");
                int BPUBB = dr.GetOrdinal("BPUBB");
                int DPUBB = dr.GetOrdinal("DPUBB");
                int CLING = dr.GetOrdinal("CLING");

                while (dr.Read())
                {
                    CatalogoArticoli c = new CatalogoArticoli();
                    c.ID = SQLUtility.GetInt(dr[IDCAT]);
                    c.Codice = SQLUtility.GetString(dr[KCATA], false);
                    c.Descrizione = SQLUtility.GetString(dr[TCATA], false);
                    c.NomeFile = SQLUtility.GetString(dr[TNOME_DFILE], false);
                    // Only the inserting user's code is known from this table, so a bare Utente is
                    // created with just CodiceInterno set.
                    c.UtenteInserimento = new Utente() { CodiceInterno = SQLUtility.GetString(dr[CUSER_DINSE], false) };
                    // Any exception while converting DINSE is swallowed and the date becomes null,
                    // so one unreadable insertion date does not stop the whole list. DAGGI below
                    // is handled the same way; DINIZ, DFINE, DRILE and DPUBB are not protected and
                    // would end the read.
                    try
                    {
                        c.DataInserimento = SQLUtility.GetDateTimeOrNull(dr[DINSE]);
                    }
                    catch
                    {
                        c.DataInserimento = null;
                    }
                    c.DataInizioValidita = SQLUtility.GetDateTimeOrNull(dr[DINIZ]);
                    c.DataFineValidita = SQLUtility.GetDateTimeOrNull(dr[DFINE]);
                    c.DataRilascio = SQLUtility.GetDateTimeOrNull(dr[DRILE]);
                    try
                    {
                        c.DataUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(dr[DAGGI]);
                    }
                    catch
                    {
                        c.DataUltimoAggiornamento = null;
                    }
                    c.DataPubblicazione = SQLUtility.GetDateTimeOrNull(dr[DPUBB]);
                    // Page, state, size and page-count columns go through GetIntWithNulleq0. The
                    // integer read from NSTAT_DELAB is cast straight to StatoProcessoElabCatalogo,
                    // so a number with no enum member still produces that raw value.
                    c.NumeroPaginaInizio = SQLUtility.GetIntWithNulleq0(dr[NPAGI_DINIZ], false);
                    c.IsInErrore = SQLUtility.GetBoolean(dr[BERRO], false, false);
                    c.StatoElaborazione = (StatoProcessoElabCatalogo)SQLUtility.GetIntWithNulleq0(dr[NSTAT_DELAB], false);
                    c.DimensioneByte = SQLUtility.GetIntWithNulleq0(dr[NDIME], false);
                    c.TotPagine = SQLUtility.GetIntWithNulleq0(dr[NPAGI], false);
                    c.IsSospeso = SQLUtility.GetBoolean(dr[BSOSP], false, false);
                    c.PathOriginale = SQLUtility.GetString(dr[KPATH_SORIG], false);
                    c.CodiceDocumentoGestionale = SQLUtility.GetString(dr[CDOCM], false);
                    c.CodiceRevisioneDocumentoGestionale = SQLUtility.GetString(dr[CREVI_DDOCM], false);
                    c.CodiceDocumentoSwDocumentaleEsterno = SQLUtility.GetString(dr[CDOCM_SESTE], false);
                    c.CodiceRevisioneDocumentoSwDocumentaleEsterno = SQLUtility.GetString(dr[CREVI_DDOCM_E], false);
                    c.FirmaMD5 = SQLUtility.GetString(dr[TFIRM_DMD5X], false);
                    c.FirmaMD5RilevataSuDispositivo = SQLUtility.GetString(dr[TFIRM_DMD5X_D], false);
                    c.IsAttivo = SQLUtility.GetBoolean(dr[BATTI], false, false);
                    c.IsFilePresenteSuDispositivo = SQLUtility.GetBoolean(dr[BPRES_INDIS], false, false);
                    c.IsPubblicato = SQLUtility.GetBoolean(dr[BPUBB], false, false);
                    // Enum.Parse needs a member name or a number; an empty or unknown name throws
                    // and the catch turns it into TipoDocumento.NonValorizzato. A numeric string
                    // such as "5" parses even if no member has value 5.
                    try
                    {
                        c.TipoDoc = (TipoDocumento)System.Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(dr[CTIPO_DDOCU], false));
                    }
                    catch
                    {
                        c.TipoDoc = TipoDocumento.NonValorizzato;
                    }
                    // Both an empty language string and a read failure fall back to "0", so
                    // CodiceLingua is never empty in this list. The rows method further down keeps
                    // the stored value as it is.
                    try
                    {
                        c.CodiceLingua = SQLUtility.GetString(dr[CLING], false);
                        if (c.CodiceLingua == String.Empty)
                        {
                            c.CodiceLingua = "0";
                        }
                    }
                    catch
                    {
                        c.CodiceLingua = "0";
                    }
                    lst.Add(c);
                }//end while
                dr.Dispose();
                return lst;
            }//end using
        }

        /// <summary>
        /// Returns structure headers of the company, optionally narrowed to one IdStruttura, to
        /// structures linked to an active record of the client, and to structures whose rows point
        /// at IdCatalogo. Each filter is independent, so any combination of them can apply.
        /// </summary>
        public List<TestataStrutturaGenerica> GetListaTestateStruttureGeneriche(int? IdStruttura, Utente ute, int? IdCatalogo)
        {
            List<TestataStrutturaGenerica> rc = new List<TestataStrutturaGenerica>();
            string SQLStatement = @"SELECT
                        ANA.IDSTR
		               ,ANA.DAGGI
		               ,ANA.CUSER
				    FROM
                        MYSTRGET ANA
                    WHERE
                        ANA.CSOCI = @csoci
                    AND (   @idstr IS NULL
                         OR ANA.IDSTR = @idstr
                        )";
            // A client user sees only headers with an active (BATTI 'S') 'MYCLIENT' link to its
            // CANAG. The fragment starts with AND because the base statement already has a WHERE.
            if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
            {
                string SQLString = @"AND EXISTS (SELECT 
                                    1
                                FROM
                                    MYSGXTAB TES
                                WHERE
                                    TES.CSOCI = ANA.CSOCI
                                AND TES.IDSTR = ANA.IDSTR
                                AND TES.BATTI = 'S'
                                AND TES.CTABE_DRIFE = 'MYCLIENT'
                                AND TES.CANAG = @canag            )";

                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }

            // Keeps only headers that have at least one row pointing at the given catalogue entry;
            // the id is written into the text as a number, for example "RIG.IDCAT = 12".
            if (IdCatalogo != null)
            {
                string SQLString = @"AND EXISTS (SELECT 
                                    1
                                FROM
                                    MYSTRGER RIG
                                WHERE
                                    RIG.CSOCI = ANA.CSOCI
                                AND RIG.IDSTR = ANA.IDSTR
                                AND RIG.IDCAT = " + IdCatalogo.Value.ToString() + @"
            )";

                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = System.Data.CommandType.Text;
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Null IdStruttura makes the "@idstr IS NULL" branch true, so every structure of
                // the company is returned.
                SupportDAL.AddParameter(cmd, "idstr", IdStruttura);
                if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
                {
                    SupportDAL.AddParameter(cmd, "canag", ute.Cliente.CodiceInterno);
                }

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDSTR = dr.GetOrdinal("IDSTR");
                int CUSER = dr.GetOrdinal("CUSER");
                int DAGGI = dr.GetOrdinal("DAGGI");

                while (dr.Read())
                {
                    TestataStrutturaGenerica tsg = new TestataStrutturaGenerica();
                    tsg.IdStruttura = SQLUtility.GetInt(dr[IDSTR]);
                    tsg.CodiceUtente = SQLUtility.GetString(dr[CUSER], false);
                    tsg.DataUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(dr[DAGGI]);
                    rc.Add(tsg);
                }
                dr.Dispose();
            }
            return rc;
        }

        /// <summary>
        /// Returns structure rows together with data of the catalogue entry they point at. Every
        /// argument except ute is optional; a null one removes its filter through the "IS NULL OR"
        /// pattern. A client user is limited to structures with an active link to that client.
        /// </summary>
        public List<RigaStrutturaGenerica> GetListaRigheStruttureGeneriche(int? IdStruttura, int? IdNodo, int? IdNodoDiRiferimento, Utente ute, int? IdCatalogo)
        {
            List<RigaStrutturaGenerica> rc = new List<RigaStrutturaGenerica>();
            // BATTI 'S' sits in the ON clause of the LEFT OUTER JOIN, not in WHERE. Rows with no
            // IDCAT, or whose entry is inactive, are still returned with the CAT columns null;
            // moved to WHERE, that condition would drop those rows.
            string SQLStatement = @"SELECT
                        ANA.IDSTR        
                       ,ANA.IDNOD_XSTRU  
                       ,ANA.BTIPO_DNODO  
                       ,ANA.KNODO        
                       ,ANA.TNODO        
                       ,ANA.IDNOD_XSTRU_R
                       ,ANA.NORDI        
                       ,ANA.IDCAT 
                       ,CAT.KCATA 
                       ,CAT.TCATA
                       ,CAT.BPRES_INDIS
                       ,CAT.TFIRM_DMD5X
                       ,CAT.TFIRM_DMD5X_D
                       ,CAT.TNOME_DFILE
                       ,CAT.CTIPO_DDOCU
                       ,CAT.CLING
                    FROM
                        MYSTRGER ANA LEFT OUTER JOIN
                        ANCATALO CAT ON (CAT.IDCAT = ANA.IDCAT AND CAT.BATTI = 'S')
                    WHERE
                        ANA.CSOCI = @csoci
                    AND (   @idstr IS NULL
                         OR ANA.IDSTR = @idstr
                        )
                    AND (   @idnod_xstru IS NULL
                         OR ANA.IDNOD_XSTRU = @idnod_xstru
                        )
                    AND (   @idnod_xstru_r IS NULL
                         OR ANA.IDNOD_XSTRU_R = @idnod_xstru_r
                        )
                    AND (   @idcat IS NULL
                         OR ANA.IDCAT = @idcat
                        )";
            // Same client restriction as in GetListaTestateStruttureGeneriche, applied to the
            // row's structure through ANA.IDSTR.
            if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
            {
                string SQLString = @"AND EXISTS (SELECT 
                                    1
                                FROM
                                    MYSGXTAB TES
                                WHERE
                                    TES.CSOCI = ANA.CSOCI
                                AND TES.IDSTR = ANA.IDSTR
                                AND TES.BATTI = 'S'
                                AND TES.CTABE_DRIFE = 'MYCLIENT'
                                AND TES.CANAG = @canag
            )";

                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }


            // All five filter parameters are bound every time, null or not, because the statement
            // always references them.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr", IdStruttura);
                SupportDAL.AddParameter(cmd, "idnod_xstru", IdNodo);
                SupportDAL.AddParameter(cmd, "idnod_xstru_r", IdNodoDiRiferimento);
                SupportDAL.AddParameter(cmd, "idcat", IdCatalogo);
                if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
                {
                    SupportDAL.AddParameter(cmd, "canag", ute.Cliente.CodiceInterno);
                }

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDSTR = dr.GetOrdinal("IDSTR");
                int IDNOD_XSTRU = dr.GetOrdinal("IDNOD_XSTRU");
                int BTIPO_DNODO = dr.GetOrdinal("BTIPO_DNODO");
                int KNODO = dr.GetOrdinal("KNODO");
                int TNODO = dr.GetOrdinal("TNODO");
                int IDNOD_XSTRU_R = dr.GetOrdinal("IDNOD_XSTRU_R");
                int NORDI = dr.GetOrdinal("NORDI");
                int IDCAT = dr.GetOrdinal("IDCAT");
                int KCATA = dr.GetOrdinal("KCATA");
                int TCATA = dr.GetOrdinal("TCATA");
                int BPRES_INDIS = dr.GetOrdinal("BPRES_INDIS");
                int TFIRM_DMD5X = dr.GetOrdinal("TFIRM_DMD5X");
                int TFIRM_DMD5X_D = dr.GetOrdinal("TFIRM_DMD5X_D");
                int TNOME_DFILE = dr.GetOrdinal("TNOME_DFILE");
                int CTIPO_DDOCU = dr.GetOrdinal("CTIPO_DDOCU");
                int CLING = dr.GetOrdinal("CLING");

                while (dr.Read())
                {
                    RigaStrutturaGenerica rsg = new RigaStrutturaGenerica();
                    rsg.IdStruttura = SQLUtility.GetInt(dr[IDSTR]);
                    rsg.IdNodo = SQLUtility.GetInt(dr[IDNOD_XSTRU]);
                    // BTIPO_DNODO is stored as text and turned into the node type by
                    // RigaStrutturaGenerica; InsertRigaStrutturaGenerica writes it back with the
                    // matching GetStringFromTipoNodo.
                    rsg.Tipo = RigaStrutturaGenerica.GetTipoNodoFromString(SQLUtility.GetString(dr[BTIPO_DNODO], false));
                    rsg.Titolo = SQLUtility.GetString(dr[KNODO], false);
                    rsg.Descrizione = SQLUtility.GetString(dr[TNODO], false);
                    // The parent node and IDCAT are read as nullable ints; IDCAT can be null on a
                    // row, and the CAT columns are null whenever the outer join found no active
                    // entry.
                    rsg.IdNodoRiferimento = SQLUtility.GetIntOrNull(dr[IDNOD_XSTRU_R]);
                    rsg.NrXOrdinamento = SQLUtility.GetInt(dr[NORDI]);
                    rsg.IdCatalogo = SQLUtility.GetIntOrNull(dr[IDCAT]);
                    rsg.TitoloDocumento = SQLUtility.GetString(dr[KCATA], false);
                    rsg.DescrizioneDocumento = SQLUtility.GetString(dr[TCATA], false);
                    rsg.FirmaMD5 = SQLUtility.GetString(dr[TFIRM_DMD5X], false);
                    rsg.FirmaMD5RilevataSuDispositivo = SQLUtility.GetString(dr[TFIRM_DMD5X_D], false);
                    rsg.IsFilePresenteSuDispositivo = SQLUtility.GetBoolean(dr[BPRES_INDIS], false, false);
                    rsg.NomeFile = SQLUtility.GetString(dr[TNOME_DFILE], false);
                    // Unlike the detailed catalogue list, an empty language code is kept as it is
                    // here, with no "0" default.
                    rsg.CodiceLingua = SQLUtility.GetString(dr[CLING], false);
                    try
                    {
                        // As in the catalogue list, a missing or unknown document type ends up as
                        // TipoDocumento.NonValorizzato instead of ending the read.
                        rsg.TipoDoc = (TipoDocumento)System.Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(dr[CTIPO_DDOCU], false));
                    }
                    catch
                    {
                        rsg.TipoDoc = TipoDocumento.NonValorizzato;
                    }
                    rc.Add(rsg);
                }
                dr.Dispose();
            }
            return rc;
        }


        /// <summary>
        /// Returns links between structures and external records, filtered by any mix of the
        /// optional arguments. A client user is always limited to 'MYCLIENT' links of its own code,
        /// PkRecord pins one ticket key, and IdCatalogo keeps links whose structure contains that
        /// catalogue entry.
        /// </summary>
        public List<StrutturaGenericaXTabella> GetListaStruttureGenericheXTabelle(int? IdStrutturaXtabella, string TabellaDiRiferimento, string CodiceInternoAnagrafico, string CodiceInternoArticolo, string CodiceTipoArticolo, bool? IsAttivo, int? IdStruttura, Utente ute, int? IdCatalogo, PKEntity PkRecord)
        {
            List<StrutturaGenericaXTabella> rc = new List<StrutturaGenericaXTabella>();
            string SQLStatement = @"SELECT
                        ANA.IDSTR_XTABE
                       ,ANA.CTABE_DRIFE
                       ,ANA.CANAG
                       ,ANA.OARTI
                       ,ANA.CTIPO_DARTI
                       ,ANA.DINSE
                       ,ANA.CUSER_DINSE
                       ,ANA.BATTI
                       ,ANA.CUSER
                       ,ANA.DAGGI
                       ,ANA.IDSTR
                       ,ANA.CCAUS_STICK
                       ,ANA.YCALE
                       ,ANA.NPROT_DTICK
                       ,ANA.NPROG_DTICK
                    FROM
                        MYSGXTAB ANA
                    WHERE
                        ANA.CSOCI = @csoci
                    AND (   @idstr_xtabe IS NULL
                         OR ANA.IDSTR_XTABE = @idstr_xtabe
                        )
                    AND (   @ctabe_drife IS NULL
                         OR ANA.CTABE_DRIFE = @ctabe_drife
                        )
                    AND (   @canag IS NULL
                         OR ANA.CANAG = @canag
                        )
                    AND (   @oarti IS NULL
                         OR ANA.OARTI = @oarti
                        )
                    AND (   @ctipo_darti IS NULL
                         OR ANA.CTIPO_DARTI = @ctipo_darti
                        )
                    AND (   @batti IS NULL
                         OR ANA.BATTI = @batti
                        )
                    AND (   @idstr IS NULL
                         OR ANA.IDSTR = @idstr
                        )";

            // This uses a separate @canag_cliente so that it works together with the optional
            // @canag filter: both must hold. A client passing another CodiceInternoAnagrafico
            // therefore gets an empty list, not someone else's links.
            if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
            {
                string SQLString = @"AND ANA.CTABE_DRIFE = 'MYCLIENT'
                    AND ANA.CANAG = @canag_cliente";
                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }

            // Same catalogue-membership test as in GetListaTestateStruttureGeneriche, applied to
            // the linked structure.
            if (IdCatalogo != null)
            {
                string SQLString = @"AND EXISTS (SELECT 
                                    1
                                FROM
                                    MYSTRGER RIG
                                WHERE
                                    RIG.CSOCI = ANA.CSOCI
                                AND RIG.IDSTR = ANA.IDSTR
                                AND RIG.IDCAT = " + IdCatalogo.Value.ToString() + @"
            )";
                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }

            // The four ticket columns are unqualified; only ANA is in the outer FROM, so they
            // refer to MYSGXTAB. All four must match, with equality, so a stored NULL part never
            // matches.
            if (PkRecord != null)
            {
                string SQLString = @" AND CCAUS_STICK = @ccaus_stick 
                                             AND YCALE = @ycale
                                             AND NPROT_DTICK = @nprot_dtick
                                             AND NPROG_DTICK = @nprog_dtick";

                SQLUtility.AccodaSQLStatement(ref SQLStatement, SQLString);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr_xtabe", IdStrutturaXtabella);
                SupportDAL.AddParameter(cmd, "ctabe_drife", TabellaDiRiferimento);
                // CodiceInternoAnagrafico null disables the optional canag filter; it does not
                // touch the client restriction bound below.
                SupportDAL.AddParameter(cmd, "canag", CodiceInternoAnagrafico);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "ctipo_darti", CodiceTipoArticolo);
                SupportDAL.AddParameter(cmd, "batti", IsAttivo);
                SupportDAL.AddParameter(cmd, "idstr", IdStruttura);
                if (ute != null && ute.TipoUtente == TipoUtente.Cliente)
                {
                    SupportDAL.AddParameter(cmd, "canag_cliente", ute.Cliente.CodiceInterno);
                }
                if (PkRecord != null)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", PkRecord.Causale);
                    SupportDAL.AddParameter(cmd, "ycale", PkRecord.Anno);
                    SupportDAL.AddParameter(cmd, "nprot_dtick", PkRecord.Numero);
                    SupportDAL.AddParameter(cmd, "nprog_dtick", PkRecord.Progressivo);
                }

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDSTR_XTABE = dr.GetOrdinal("IDSTR_XTABE");
                int CTABE_DRIFE = dr.GetOrdinal("CTABE_DRIFE");
                int CANAG = dr.GetOrdinal("CANAG");
                int OARTI = dr.GetOrdinal("OARTI");
                int CTIPO_DARTI = dr.GetOrdinal("CTIPO_DARTI");
                int DINSE = dr.GetOrdinal("DINSE");
                int CUSER_DINSE = dr.GetOrdinal("CUSER_DINSE");
                int BATTI = dr.GetOrdinal("BATTI");
                int CUSER = dr.GetOrdinal("CUSER");
                int DAGGI = dr.GetOrdinal("DAGGI");
                int IDSTR = dr.GetOrdinal("IDSTR");
                int CCAUS_STICK = dr.GetOrdinal("CCAUS_STICK");
                int YCALE = dr.GetOrdinal("YCALE");
                int NPROT_DTICK = dr.GetOrdinal("NPROT_DTICK");
                int NPROG_DTICK = dr.GetOrdinal("NPROG_DTICK");

                // The ticket columns are selected and their ordinals read, but this loop fills
                // only the fields set below.
                while (dr.Read())
                {
                    StrutturaGenericaXTabella sgt = new StrutturaGenericaXTabella();
                    sgt.IdStrutturaXTabella = SQLUtility.GetInt(dr[IDSTR_XTABE]);
                    sgt.TabellaDiRiferimento = SQLUtility.GetString(dr[CTABE_DRIFE], false);
                    sgt.CodiceInternoAnagrafico = SQLUtility.GetString(dr[CANAG], false);
                    sgt.CodiceInternoArticolo = SQLUtility.GetString(dr[OARTI], false);
                    sgt.CodiceTipoArticolo = SQLUtility.GetString(dr[CTIPO_DARTI], false);
                    try
                    {
                        sgt.DataInserimento = SQLUtility.GetDateTimeOrNull(dr[DINSE]);
                    }
                    catch
                    {
                        sgt.DataInserimento = null;
                    }
                    sgt.CodiceUtenteInserimento = SQLUtility.GetString(dr[CUSER_DINSE], false);
                    sgt.IsAttivo = SQLUtility.GetBoolean(dr[BATTI], false, false);
                    sgt.CodiceUtenteUltimaModifica = SQLUtility.GetString(dr[CUSER], false);
                    try
                    {
                        sgt.DataUltimaModifica = SQLUtility.GetDateTimeOrNull(dr[DAGGI]);
                    }
                    catch
                    {
                        sgt.DataUltimaModifica = null;
                    }
                    // IdStruttura goes through GetInt, not GetIntOrNull, so the link is read as
                    // always belonging to a structure.
                    sgt.IdStruttura = SQLUtility.GetInt(dr[IDSTR]);

                    rc.Add(sgt);
                }
                dr.Dispose();
            }//using

            return rc;
        }


        /// <summary>
        /// Deletes one structure header of the current company. This statement names only MYSTRGET;
        /// rows of the same IdStruttura are removed by DeleteRigheStrutturaGenerica.
        /// </summary>
        public void DeleteTestataStrutturaGenerica(int IdStruttura)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"  DELETE FROM
                                            MYSTRGET
                                         WHERE
                                             CSOCI = @csoci
                                         AND IDSTR = @idstr", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr", IdStruttura);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// With IdNodo null the "IS NULL OR" clause matches every node, so all rows of structure
        /// IdStruttura are deleted; with IdNodo 3 only node 3 is deleted.
        /// </summary>
        public void DeleteRigheStrutturaGenerica(int IdStruttura, int? IdNodo)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"  DELETE FROM
                                            MYSTRGER
                                         WHERE
                                             CSOCI = @csoci
                                         AND IDSTR = @idstr
                                         AND (   @idnod_xstru IS NULL
                                              OR IDNOD_XSTRU = @idnod_xstru
                                             )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr", IdStruttura);
                SupportDAL.AddParameter(cmd, "idnod_xstru", IdNodo);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one structure link by its id, within the current company.
        /// </summary>
        public void DeleteStrutturaGenericaXTabella(int IdStrutturaXtabella)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"  DELETE FROM
                                            MYSGXTAB
                                         WHERE
                                             CSOCI = @csoci
                                         AND IDSTR_XTABE = @idstr_xtabe", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr_xtabe", IdStrutturaXtabella);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The header id is taken from tsg, not generated, so the caller must supply a free
        /// IdStruttura. DAGGI is set by SQLite to the current local time.
        /// </summary>
        public void InsertTestataStrutturaGenerica(TestataStrutturaGenerica tsg)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO 
                    MYSTRGET
                    (
                      CSOCI
                     ,IDSTR
                     ,DAGGI
                     ,CUSER
                    )
                    VALUES
                    (
                      @csoci
                     ,@idstr
                     ,DATETIME('NOW', 'LOCALTIME')
                     ,@cuser
                    )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr", tsg.IdStruttura);
                // CUSER records the logged-in user from Ambiente; tsg.CodiceUtente is not written.
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one node row with ids supplied by the caller. DAGGI is set by SQLite and CUSER
        /// by the current user, as in the header insert.
        /// </summary>
        public void InsertRigaStrutturaGenerica(RigaStrutturaGenerica rsg)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                    MYSTRGER
                    (
                      CSOCI
                     ,IDSTR
                     ,IDNOD_XSTRU  
                     ,BTIPO_DNODO  
                     ,KNODO        
                     ,TNODO        
                     ,IDNOD_XSTRU_R
                     ,NORDI        
                     ,IDCAT        
                     ,DAGGI
                     ,CUSER
                     ,KPATH_SORIG
                    )
                    VALUES
                    (
                      @csoci
                     ,@idstr
                     ,@idnod_xstru  
                     ,@btipo_dnodo  
                     ,@knodo        
                     ,@tnodo        
                     ,@idnod_xstru_r
                     ,@nordi        
                     ,@idcat    
                     ,DATETIME('NOW', 'LOCALTIME')
                     ,@cuser
                     ,@kpath_sorig
                    )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr", rsg.IdStruttura);
                SupportDAL.AddParameter(cmd, "idnod_xstru", rsg.IdNodo);
                SupportDAL.AddParameter(cmd, "btipo_dnodo", RigaStrutturaGenerica.GetStringFromTipoNodo(rsg.Tipo));
                SupportDAL.AddParameter(cmd, "knodo", rsg.Titolo);
                SupportDAL.AddParameter(cmd, "tnodo", rsg.Descrizione);
                SupportDAL.AddParameter(cmd, "idnod_xstru_r", rsg.IdNodoRiferimento);
                SupportDAL.AddParameter(cmd, "nordi", rsg.NrXOrdinamento);
                SupportDAL.AddParameter(cmd, "idcat", rsg.IdCatalogo);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                // The original path is stored only for TipoNodo.Documento rows; every other node
                // type gets an empty string.
                SupportDAL.AddParameter(cmd, "kpath_sorig", rsg.Tipo == TipoNodo.Documento ? rsg.PathOriginale : String.Empty);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts a structure link with the id supplied by the caller. DINSE and CUSER_DINSE come
        /// from the entity, while DAGGI and CUSER are set at insert time from SQLite's clock and
        /// the current user.
        /// </summary>
        public void InsertStrutturaGenericaXTabella(StrutturaGenericaXTabella sgxt)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                    MYSGXTAB
                    ( 
                      CSOCI
                     ,IDSTR_XTABE
                     ,CTABE_DRIFE
                     ,CANAG
                     ,OARTI
                     ,CTIPO_DARTI
                     ,DINSE
                     ,CUSER_DINSE
                     ,BATTI
                     ,CUSER
                     ,DAGGI
                     ,IDSTR
                     ,CCAUS_STICK
                     ,YCALE
                     ,NPROT_DTICK
                     ,NPROG_DTICK
                    )
                    VALUES
                    (
                      @csoci
                     ,@idstr_xtabe
                     ,@ctabe_drife
                     ,@canag
                     ,@oarti
                     ,@ctipo_darti
                     ,@dinse
                     ,@cuser_dinse
                     ,@batti
                     ,@cuser
                     ,DATETIME('NOW', 'LOCALTIME')
                     ,@idstr         
                     ,@ccaus_stick
                     ,@ycale
                     ,@nprot_dtick
                     ,@nprog_dtick
                    )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "idstr_xtabe", sgxt.IdStrutturaXTabella);
                SupportDAL.AddParameter(cmd, "ctabe_drife", sgxt.TabellaDiRiferimento);
                SupportDAL.AddParameter(cmd, "canag", sgxt.CodiceInternoAnagrafico);
                SupportDAL.AddParameter(cmd, "oarti", sgxt.CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "ctipo_darti", sgxt.CodiceTipoArticolo);
                SupportDAL.AddParameter(cmd, "dinse", sgxt.DataInserimento);
                SupportDAL.AddParameter(cmd, "cuser_dinse", sgxt.CodiceUtenteInserimento);
                SupportDAL.AddParameter(cmd, "batti", sgxt.IsAttivo);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "idstr", sgxt.IdStruttura);
                // Without a ticket key the causale is stored as an empty string and the three
                // numeric parts as null, so all four columns are always bound.
                if (sgxt.PkRecord == null)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", String.Empty);
                    SupportDAL.AddParameter(cmd, "ycale", (int?)null);
                    SupportDAL.AddParameter(cmd, "nprot_dtick", (int?)null);
                    SupportDAL.AddParameter(cmd, "nprog_dtick", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", sgxt.PkRecord.Causale);
                    SupportDAL.AddParameter(cmd, "ycale", sgxt.PkRecord.Anno);
                    SupportDAL.AddParameter(cmd, "nprot_dtick", sgxt.PkRecord.Numero);
                    SupportDAL.AddParameter(cmd, "nprog_dtick", sgxt.PkRecord.Progressivo);
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts a link of an article on a catalogue page, with the id chosen by the caller, and
        /// returns that same id. DAGGI is set by SQLite to local time.
        /// </summary>
        public int InsertLinkArticoloInCatologo(LinkArticoloInCatalogo LinkArticolo)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                MYARXCAS
                                                ( IDLIN
                                                 ,IDCAT
                                                 ,CARTI
                                                 ,OARTI
                                                 ,TARTI
                                                 ,IDPAG
                                                 ,QPOSI_DXXXX_I
                                                 ,QPOSI_DYYYY_I
                                                 ,QPOSI_DXXXX_F
                                                 ,QPOSI_DYYYY_F
                                                 ,TLINK
                                                 ,DAGGI
                                                 ,BTIPO_DLINK
                                                )
                                                VALUES
                                                ( @idlin
                                                 ,@idcat
                                                 ,@carti
                                                 ,@oarti
                                                 ,@tarti
                                                 ,@idpag
                                                 ,@qposi_dxxxx_i
                                                 ,@qposi_dyyyy_i
                                                 ,@qposi_dxxxx_f
                                                 ,@qposi_dyyyy_f
                                                 ,@tlink
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@btipo_dlink
                                                ) ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idlin", LinkArticolo.Id);
                SupportDAL.AddParameter(cmd, "idcat", LinkArticolo.IdCatalogo);
                SupportDAL.AddParameter(cmd, "carti", LinkArticolo.CodiceArticolo);
                SupportDAL.AddParameter(cmd, "oarti", LinkArticolo.CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "tarti", LinkArticolo.DescrizioneArticolo);
                SupportDAL.AddParameter(cmd, "idpag", LinkArticolo.NumeroPagina);
                SupportDAL.AddParameter(cmd, "qposi_dxxxx_i", LinkArticolo.CoordinataXIniziale);
                SupportDAL.AddParameter(cmd, "qposi_dyyyy_i", LinkArticolo.CoordinataYIniziale);
                SupportDAL.AddParameter(cmd, "qposi_dxxxx_f", LinkArticolo.CoordinataXFinale);
                SupportDAL.AddParameter(cmd, "qposi_dyyyy_f", LinkArticolo.CoordinataYFinale);
                SupportDAL.AddParameter(cmd, "tlink", LinkArticolo.URL);
                // Only these three enum values are mapped to the stored letters G, A and W.
                switch (LinkArticolo.TipoLink)
                {
                    case TipoLinkCatalogoArticolo.Gestionale:
                        SupportDAL.AddParameter(cmd, "btipo_dlink", "G");
                        break;
                    case TipoLinkCatalogoArticolo.Anchor:
                        SupportDAL.AddParameter(cmd, "btipo_dlink", "A");
                        break;
                    case TipoLinkCatalogoArticolo.Web:
                        SupportDAL.AddParameter(cmd, "btipo_dlink", "W");
                        break;
                }

                cmd.ExecuteNonQuery();
            }
            return LinkArticolo.Id;
        }

        /// <summary>
        /// Delegates to ArticoloDAL, built on the same Ambiente so it uses the same connection
        /// string and user.
        /// </summary>
        public void DeleteLinkDiCatalogo(int idCatalogo)
        {
            ArticoloDAL dal = new ArticoloDAL(Ambiente);
            dal.DeleteLinkDiCatalogo(idCatalogo);
        }

        /// <summary>
        /// Lists the catalogue entries linked to articles through active 'MYARTMAG' links.
        /// CodiceInternoArticolo, CodiceLingua and IsPresentiSuClient each drop their filter when
        /// null. Rows are sorted by article, then by catalogue id.
        /// </summary>
        public List<InfoRidotteDocumentoTecnicoArticolo> GetListaDocumentiTecniciXArticoli(string CodiceInternoArticolo, string CodiceLingua, bool? IsPresentiSuClient)
        {
            List<InfoRidotteDocumentoTecnicoArticolo> lst = new List<InfoRidotteDocumentoTecnicoArticolo>();
            string sqlStatement = String.Empty;

            // The chain runs from article link to structure header, to structure rows, to active
            // catalogue entries of the same company. GROUP BY on the four selected columns
            // collapses duplicates: if article A reaches entry 7 through structures 1 and 2, one
            // row (7, A) is returned.
            sqlStatement = @"SELECT
                            CAT.IDCAT
                           ,CAT.CLING
                           ,CAT.TFIRM_DMD5X_D
                           ,SXT.OARTI
                        FROM 
                            MYSGXTAB SXT
                           ,MYSTRGET STT    
                           ,MYSTRGER STR   
                           ,ANCATALO CAT
                        WHERE
                            SXT.CSOCI = @csoci
                        AND SXT.CTABE_DRIFE = 'MYARTMAG'
                        AND ( @oarti IS NULL  
                             OR SXT.OARTI = @oarti
                            )
                        AND SXT.BATTI = 'S'
                        AND STT.CSOCI = SXT.CSOCI
                        AND STT.IDSTR = SXT.IDSTR
                        AND STR.CSOCI = STT.CSOCI
                        AND STR.IDSTR = STT.IDSTR
                        AND CAT.CSOCI = STR.CSOCI
                        AND CAT.IDCAT = STR.IDCAT
                        AND CAT.BATTI = 'S'
                        AND (   @cling IS NULL
                             OR CAT.CLING = @cling
                            )
                        AND (   @bpres_indis IS NULL
                                OR CAT.BPRES_INDIS = @bpres_indis
                            )
                        GROUP BY
                            CAT.IDCAT
                           ,CAT.CLING
                           ,CAT.TFIRM_DMD5X_D
                           ,SXT.OARTI
                        ORDER BY
                            SXT.OARTI
                           ,CAT.IDCAT";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // CodiceInternoArticolo null returns entries for every linked article of the
                // company, still ordered by article.
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "cling", CodiceLingua);
                SupportDAL.AddParameter(cmd, "bpres_indis", IsPresentiSuClient);

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                int IDCAT = dr.GetOrdinal("IDCAT");
                int CLING = dr.GetOrdinal("CLING");
                int TFIRM_DMD5X_D = dr.GetOrdinal("TFIRM_DMD5X_D");
                int OARTI = dr.GetOrdinal("OARTI");

                while (dr.Read())
                {
                    InfoRidotteDocumentoTecnicoArticolo info = new InfoRidotteDocumentoTecnicoArticolo();
                    info.IdCatalogo = SQLUtility.GetInt(dr[IDCAT]);
                    info.CodiceLingua = SQLUtility.GetString(dr[CLING], false);
                    // FirmaMD5 is filled from TFIRM_DMD5X_D, the same column
                    // GetListaDocumentiTecnici returns as Valore2.
                    info.FirmaMD5 = SQLUtility.GetString(dr[TFIRM_DMD5X_D], false);
                    info.CodiceInternoArticolo = SQLUtility.GetString(dr[OARTI], false);
                    lst.Add(info);
                }
                dr.Dispose();
            }

            return lst;
        }

        #endregion
    }
}
