/*
 * Reads catalog links and catalog headers from a SQLite database into entity lists for the
 * ArticoloDAL class. Every method follows the same steps: it builds a SELECT command on the
 * connection that SQLiteSingleConnection.GetConnection returns for
 * this.Ambiente.SQLiteConnectionString, binds named parameters through SupportDAL.AddParameter,
 * reads rows from SupportDAL.GetDataReader, and copies each row column by column into a new entity
 * added to the returned list. Link queries read MYARXCAS by numeric catalog id, or read MYARXCAT
 * by document name, by article code, or with no filter. Their results are sorted by page, then by
 * starting X, then by starting Y. Catalog headers come from ANCATALO, limited to the current
 * user's company code, with optional filters chosen by sentinel argument values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {

        /// <summary>
        /// Ritorna la lista dei link presenti nel catalogo specificato.
        /// </summary>
        /// <param name="IdCatalogo"></param>
        /// <returns></returns>
        public List<LinkArticoloInCatalogo> GetListaLinkInCatalogo(Int32 IdCatalogo)
        {

            // The list starts empty, so a catalog id with no matching rows returns an empty list,
            // never null.
            List<LinkArticoloInCatalogo> Lista = new List<LinkArticoloInCatalogo>();

            // The using block disposes only the command. The connection object from
            // SQLiteSingleConnection.GetConnection is not disposed here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                @"SELECT
                                       IDLIN
                                      ,CARTI
									  ,OARTI
									  ,TARTI
                                      ,IDCAT
                                      ,IDPAG
                                      ,QPOSI_DXXXX_I
                                      ,QPOSI_DYYYY_I
                                      ,QPOSI_DXXXX_F
                                      ,QPOSI_DYYYY_F
                                      ,TLINK
									  ,DAGGI
                                      ,BTIPO_DLINK
                                  FROM
                                      MYARXCAS
                                  WHERE
                                      IDCAT = @idcat
                                   ORDER BY
                                      IDPAG
                                     ,QPOSI_DXXXX_I
                                     ,QPOSI_DYYYY_I"
                        , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // Binds IdCatalogo to the @idcat placeholder in the WHERE clause, so only links of
                // that catalog are read.
                SupportDAL.AddParameter(cmd, "idcat", IdCatalogo);
                SqliteDataReader Dr = SupportDAL.GetDataReader(cmd);
                // Each row becomes exactly one LinkArticoloInCatalogo. The ORDER BY keeps them
                // grouped by page number and, within a page, ordered by starting X and then
                // starting Y.
                while (Dr.Read())
                {

                    LinkArticoloInCatalogo O = new LinkArticoloInCatalogo();
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a NULL id, page or
                    // coordinate aborts the whole call. Convert.ToString turns a NULL text column
                    // into an empty string instead.
                    O.Id = Convert.ToInt32(Dr["IDLIN"]);
                    O.CodiceArticolo = Convert.ToString(Dr["CARTI"]);
                    // Only this overload reads OARTI. The MYARXCAT overloads leave
                    // CodiceInternoArticolo unset.
                    O.CodiceInternoArticolo = Convert.ToString(Dr["OARTI"]);
                    O.DescrizioneArticolo = Convert.ToString(Dr["TARTI"]);
                    // This overload fills IdCatalogo but not NomeCatalogo; the MYARXCAT overloads
                    // do the opposite.
                    O.IdCatalogo = Convert.ToInt32(Dr["IDCAT"]);
                    O.NumeroPagina = Convert.ToInt32(Dr["IDPAG"]);
                    // The four coordinates are copied as decimals into start and end X/Y
                    // properties without any check on their order or range.
                    O.CoordinataXIniziale = Convert.ToDecimal(Dr["QPOSI_DXXXX_I"]);
                    O.CoordinataYIniziale = Convert.ToDecimal(Dr["QPOSI_DYYYY_I"]);
                    O.CoordinataXFinale = Convert.ToDecimal(Dr["QPOSI_DXXXX_F"]);
                    O.CoordinataYFinale = Convert.ToDecimal(Dr["QPOSI_DYYYY_F"]);
                    O.URL = Convert.ToString(Dr["TLINK"]);
                    try
                    {
                        // Any exception while reading DAGGI falls back to null, so one malformed
                        // date does not stop the remaining rows from loading.
                        O.DataUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(Dr["DAGGI"]);
                    }
                    catch
                    {
                        O.DataUltimoAggiornamento = null;
                    }

                    // The single-letter code is matched case-sensitively. For example, "W" gives
                    // Web, while "w", any other letter, or a NULL (whose ToString is empty)
                    // matches no case and leaves TipoLink at the entity's initial value.
                    switch (Dr["BTIPO_DLINK"].ToString())
                    {
                        case "G":
                            O.TipoLink = TipoLinkCatalogoArticolo.Gestionale;
                            break;
                        case "A":
                            O.TipoLink = TipoLinkCatalogoArticolo.Anchor;
                            break;
                        case "W":
                            O.TipoLink = TipoLinkCatalogoArticolo.Web;
                            break;
                    }

                    // The entity is added after all fields are set, so an exception in an earlier
                    // conversion leaves no partial entity in the list.
                    Lista.Add(O);


                }

            }

            // The list follows the database sort order described by the ORDER BY.
            return Lista;
        }

        /// <summary>
        /// Ritorna la lista dei link presenti nel catalogo con il nome specificato.
        /// </summary>
        /// <param name="NomeCatalogo"></param>
        /// <returns></returns>
        public List<LinkArticoloInCatalogo> GetListaLinkInCatalogo(String NomeCatalogo)
        {

            // This overload looks links up by catalog name instead of id, and reads the MYARXCAT
            // table rather than MYARXCAS.
            List<LinkArticoloInCatalogo> Lista = new List<LinkArticoloInCatalogo>();

            // MYARXCAT exposes ID instead of IDLIN and KDOCU instead of IDCAT. It has no OARTI,
            // DAGGI or BTIPO_DLINK, so CodiceInternoArticolo, DataUltimoAggiornamento and TipoLink
            // keep their default values.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                @"SELECT
                                       ID
                                      ,CARTI
                                      ,TARTI
                                      ,KDOCU
                                      ,IDPAG
                                      ,QPOSI_DXXXX_I
                                      ,QPOSI_DYYYY_I
                                      ,QPOSI_DXXXX_F
                                      ,QPOSI_DYYYY_F
                                      ,TLINK
                                  FROM
                                      MYARXCAT
                                  WHERE
                                      KDOCU = @kdocu
                                   ORDER BY
                                      IDPAG
                                     ,QPOSI_DXXXX_I
                                     ,QPOSI_DYYYY_I"
                        , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // KDOCU is compared with NomeCatalogo by plain equality, so only rows whose KDOCU
                // equals the given name are returned.
                SupportDAL.AddParameter(cmd, "kdocu", NomeCatalogo);
                SqliteDataReader Dr = SupportDAL.GetDataReader(cmd);
                while (Dr.Read())
                {

                    LinkArticoloInCatalogo O = new LinkArticoloInCatalogo();
                    O.Id = Convert.ToInt32(Dr["ID"]);
                    O.CodiceArticolo = Convert.ToString(Dr["CARTI"]);
                    O.DescrizioneArticolo = Convert.ToString(Dr["TARTI"]);
                    // KDOCU is stored as NomeCatalogo and IdCatalogo stays unset, the reverse of
                    // the id-based overload.
                    O.NomeCatalogo = Convert.ToString(Dr["KDOCU"]);
                    O.NumeroPagina = Convert.ToInt32(Dr["IDPAG"]);
                    O.CoordinataXIniziale = Convert.ToDecimal(Dr["QPOSI_DXXXX_I"]);
                    O.CoordinataYIniziale = Convert.ToDecimal(Dr["QPOSI_DYYYY_I"]);
                    O.CoordinataXFinale = Convert.ToDecimal(Dr["QPOSI_DXXXX_F"]);
                    O.CoordinataYFinale = Convert.ToDecimal(Dr["QPOSI_DYYYY_F"]);
                    O.URL = Convert.ToString(Dr["TLINK"]);
                    Lista.Add(O);


                }

            }

            return Lista;
        }

        /// <summary>
        /// 2015-02-05: Metodo utilizzato per 
        /// caricare la lista di tutti i link presenti all'interno dei cataloghi.
        /// </summary>
        /// <returns></returns>
        public List<LinkArticoloInCatalogo> GetListaLinkInCataloghi_Vecchio()
        {

            // Loads every link of every catalog in MYARXCAT with no filter, so the result size
            // grows with the whole table.
            List<LinkArticoloInCatalogo> Lista = new List<LinkArticoloInCatalogo>();

            // Sorting by KDOCU first keeps each catalog's links contiguous, and within each
            // catalog they are ordered by page and starting coordinates.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                @"SELECT
                                       ID
                                      ,CARTI
                                      ,TARTI
                                      ,KDOCU
                                      ,IDPAG
                                      ,QPOSI_DXXXX_I
                                      ,QPOSI_DYYYY_I
                                      ,QPOSI_DXXXX_F
                                      ,QPOSI_DYYYY_F
                                      ,TLINK
                                  FROM
                                      MYARXCAT
                                   ORDER BY
                                      KDOCU
                                     ,IDPAG
                                     ,QPOSI_DXXXX_I
                                     ,QPOSI_DYYYY_I", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // No parameter is bound because this query has no placeholders.
                SqliteDataReader Dr = SupportDAL.GetDataReader(cmd);
                while (Dr.Read())
                {

                    LinkArticoloInCatalogo O = new LinkArticoloInCatalogo();
                    // The mapping is identical to the name-based overload, so a NULL in any
                    // integer or decimal column throws here too.
                    O.Id = Convert.ToInt32(Dr["ID"]);
                    O.CodiceArticolo = Convert.ToString(Dr["CARTI"]);
                    O.DescrizioneArticolo = Convert.ToString(Dr["TARTI"]);
                    O.NomeCatalogo = Convert.ToString(Dr["KDOCU"]);
                    O.NumeroPagina = Convert.ToInt32(Dr["IDPAG"]);
                    O.CoordinataXIniziale = Convert.ToDecimal(Dr["QPOSI_DXXXX_I"]);
                    O.CoordinataYIniziale = Convert.ToDecimal(Dr["QPOSI_DYYYY_I"]);
                    O.CoordinataXFinale = Convert.ToDecimal(Dr["QPOSI_DXXXX_F"]);
                    O.CoordinataYFinale = Convert.ToDecimal(Dr["QPOSI_DYYYY_F"]);
                    O.URL = Convert.ToString(Dr["TLINK"]);
                    Lista.Add(O);


                }

            }

            // Returns an empty list when MYARXCAT has no rows.
            return Lista;
        }

        /// <summary>
        /// Ritorna la lista dei link che portano all'articolo specifico.
        /// </summary>
        /// <param name="CodiceArticolo"></param>
        /// <returns></returns>
        public List<LinkArticoloInCatalogo> GetListaLinkArticoloInCataloghi_Vecchio(String CodiceArticolo)
        {

            // Finds every catalog position that links to one article code across all catalogs in
            // MYARXCAT.
            List<LinkArticoloInCatalogo> Lista = new List<LinkArticoloInCatalogo>();

            // Filtering on CARTI and sorting by KDOCU, page and coordinates groups one article's
            // links by the catalog they appear in.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                @"SELECT
                                       ID
                                      ,CARTI
                                      ,TARTI
                                      ,KDOCU
                                      ,IDPAG
                                      ,QPOSI_DXXXX_I
                                      ,QPOSI_DYYYY_I
                                      ,QPOSI_DXXXX_F
                                      ,QPOSI_DYYYY_F
                                      ,TLINK
                                  FROM
                                      MYARXCAT
                                  WHERE
                                      CARTI = @carti
                                   ORDER BY
                                      KDOCU
                                     ,IDPAG
                                     ,QPOSI_DXXXX_I
                                     ,QPOSI_DYYYY_I"
                        , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // CodiceArticolo is bound to @carti, so only rows with exactly that article code
                // are returned.
                SupportDAL.AddParameter(cmd, "carti", CodiceArticolo);
                SqliteDataReader Dr = SupportDAL.GetDataReader(cmd);
                while (Dr.Read())
                {

                    LinkArticoloInCatalogo O = new LinkArticoloInCatalogo();
                    // Same column mapping as the other MYARXCAT readers; the article fields come
                    // back equal to the requested code.
                    O.Id = Convert.ToInt32(Dr["ID"]);
                    O.CodiceArticolo = Convert.ToString(Dr["CARTI"]);
                    O.DescrizioneArticolo = Convert.ToString(Dr["TARTI"]);
                    O.NomeCatalogo = Convert.ToString(Dr["KDOCU"]);
                    O.NumeroPagina = Convert.ToInt32(Dr["IDPAG"]);
                    O.CoordinataXIniziale = Convert.ToDecimal(Dr["QPOSI_DXXXX_I"]);
                    O.CoordinataYIniziale = Convert.ToDecimal(Dr["QPOSI_DYYYY_I"]);
                    O.CoordinataXFinale = Convert.ToDecimal(Dr["QPOSI_DXXXX_F"]);
                    O.CoordinataYFinale = Convert.ToDecimal(Dr["QPOSI_DYYYY_F"]);
                    O.URL = Convert.ToString(Dr["TLINK"]);
                    Lista.Add(O);


                }

            }

            return Lista;
        }



        /// <summary>
        /// Ritorna la lista dei cataloghi della società corrente, eventualmente filtrata per stato di elaborazione e per catalogo.
        /// </summary>
        /// <param name="statoElaborazione">Se diverso da 0 filtra i cataloghi con lo stato di elaborazione indicato</param>
        /// <param name="idcatalogo">Se diverso da -1 filtra il catalogo con l'id indicato</param>
        /// <returns></returns>
        public List<CatalogoArticoli> GetListaCataloghiArticoli(Int32 statoElaborazione = 0, Int32 idcatalogo = -1)
        {
            // One of four query texts is picked from two sentinel values. statoElaborazione 0
            // means no NSTAT_DELAB filter, and idcatalogo -1 means no IDCAT filter.
            string _C = string.Empty;
            if (statoElaborazione == 0)
            {
                // The BATTI = 'S' restriction applies only when no specific catalog is requested.
                // For example, GetListaCataloghiArticoli() returns only active catalogs, while
                // GetListaCataloghiArticoli(0, 5) returns catalog 5 even if BATTI is not 'S'.
                if (idcatalogo == -1)
                {
                    // All four variants also filter on CSOCI and keep only CTIPO_DDOCU values '0'
                    // and '912'.
                    _C = @" SELECT * FROM ANCATALO WHERE CSOCI = @csoci AND BATTI = 'S' AND CTIPO_DDOCU IN ('0', '912') ";
                }
                else
                {
                    _C = @" SELECT * FROM ANCATALO WHERE CSOCI = @csoci AND IDCAT = @idcat AND CTIPO_DDOCU IN ('0', '912') ";
                }
            }
            else
            {
                if (idcatalogo == -1)
                {
                    // With a state filter but no catalog id, only active catalogs in that
                    // processing state are returned.
                    _C = @" SELECT * FROM ANCATALO WHERE CSOCI = @csoci AND BATTI = 'S' AND NSTAT_DELAB = @nstat AND CTIPO_DDOCU IN ('0', '912') ";
                }
                else
                {
                    // With both filters set, catalog activity is not checked, as in the id-only
                    // variant.
                    _C = @" SELECT * FROM ANCATALO WHERE CSOCI = @csoci AND IDCAT = @idcat AND NSTAT_DELAB = @nstat AND CTIPO_DDOCU IN ('0', '912') ";
                }
            }

            List<CatalogoArticoli> Lista = new List<CatalogoArticoli>();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(_C, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // The company code of the current user is bound in every variant, so catalogs of
                // other companies are never returned.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // These two conditions repeat the sentinel tests used to choose the query text.
                // Each parameter is added only when its placeholder is present, so both places
                // must change together.
                if (idcatalogo != -1)
                {
                    SupportDAL.AddParameter(cmd, "idcat", idcatalogo);
                }
                if (statoElaborazione != 0)
                {
                    SupportDAL.AddParameter(cmd, "nstat", statoElaborazione);
                }

                SqliteDataReader Dr = SupportDAL.GetDataReader(cmd);
                while (Dr.Read())
                {

                    // Each ANCATALO row becomes one CatalogoArticoli, read by column name from the
                    // SELECT * result.
                    CatalogoArticoli C = new CatalogoArticoli();

                    C.ID = Convert.ToInt32(Dr["IDCAT"]);
                    C.Codice = Convert.ToString(Dr["KCATA"]);
                    C.Descrizione = Convert.ToString(Dr["TCATA"]);
                    C.NomeFile = Convert.ToString(Dr["TNOME_DFILE"]);


                    // Only the exact text "S" gives true. "s", any other value, or NULL (which
                    // Convert.ToString turns into an empty string) gives false.
                    C.IsAttivo = Convert.ToString(Dr["BATTI"]).Equals("S");

                    // Only the user code is filled in; the rest of the Utente object is left at
                    // its defaults.
                    C.UtenteInserimento = new Utente() { Codice = Convert.ToString(Dr["CUSER_DINSE"]) };

                    // A NULL or empty-text date becomes null. Any other text goes to
                    // Convert.ToDateTime, which throws on unparseable text because there is no
                    // catch here, unlike DPUBB and the link DAGGI.
                    if ((Dr["DINSE"] == DBNull.Value) || (String.IsNullOrEmpty(Dr["DINSE"].ToString())))
                    {
                        C.DataInserimento = null;
                    }
                    else
                    {
                        C.DataInserimento = Convert.ToDateTime(Dr["DINSE"]);
                    }

                    if ((Dr["DINIZ"] == DBNull.Value) || (String.IsNullOrEmpty(Dr["DINIZ"].ToString())))
                    {
                        C.DataInizioValidita = null;
                    }
                    else
                    {
                        C.DataInizioValidita = Convert.ToDateTime(Dr["DINIZ"]);
                    }

                    if ((Dr["DFINE"] == DBNull.Value) || (String.IsNullOrEmpty(Dr["DFINE"].ToString())))
                    {
                        C.DataFineValidita = null;
                    }
                    else
                    {
                        C.DataFineValidita = Convert.ToDateTime(Dr["DFINE"]);
                    }


                    if ((Dr["DRILE"] == DBNull.Value) || (String.IsNullOrEmpty(Dr["DRILE"].ToString())))
                    {
                        C.DataRilascio = null;
                    }
                    else
                    {
                        C.DataRilascio = Convert.ToDateTime(Dr["DRILE"]);
                    }


                    // NPAGI_DINIZ is converted without a NULL check, so a NULL there throws.
                    C.NumeroPaginaInizio = Convert.ToInt32(Dr["NPAGI_DINIZ"]);

                    if ((Dr["DAGGI"] == DBNull.Value) || (String.IsNullOrEmpty(Dr["DAGGI"].ToString())))
                    {
                        C.DataUltimoAggiornamento = null;
                    }
                    else
                    {
                        C.DataUltimoAggiornamento = Convert.ToDateTime(Dr["DAGGI"]);
                    }

                    // IsInErrore follows the same exact-"S" rule as IsAttivo.
                    C.IsInErrore = Convert.ToString(Dr["BERRO"]).Equals("S");

                    //Nuova gestione pubblicazione catalogo
                    try
                    {
                        // Any exception reading DPUBB falls back to null, so a malformed
                        // publication date does not abort the list.
                        C.DataPubblicazione = SQLUtility.GetDateTimeOrNull(Dr["DPUBB"]);
                    }
                    catch
                    {
                        C.DataPubblicazione = null;
                    }
                    C.IsPubblicato = SQLUtility.GetBoolean(Dr["BPUBB"], false);
                    
                    // The integer is cast straight to the enum. C# accepts any integer here, so a
                    // value with no named member is kept as is.
                    C.StatoElaborazione = (StatoProcessoElabCatalogo)Convert.ToInt32(Dr["NSTAT_DELAB"]);

                    // A NULL size or page count becomes 0, so 0 can mean either unknown or empty.
                    if (Dr["NDIME"] == DBNull.Value)
                    {
                        C.DimensioneByte = 0;
                    }
                    else
                    {
                        C.DimensioneByte = Convert.ToInt32(Dr["NDIME"]);
                    }

                    if (Dr["NPAGI"] == DBNull.Value)
                    {
                        C.TotPagine = 0;
                    }
                    else
                    {
                        C.TotPagine = Convert.ToInt32(Dr["NPAGI"]);
                    }

                    // The MD5 signature and the document and path codes below are all read with
                    // SQLUtility.GetString, passing false as the second argument.
                    C.FirmaMD5 = SQLUtility.GetString(Dr["TFIRM_DMD5X"], false);
                    // The three flags map the _I, _F and _C columns to the initial, final and
                    // intermediate page properties, each true only for "S".
                    C.isPaginaInizialeDoppia = Convert.ToString(Dr["BDOPP_OSING_I"]).Equals("S");
                    C.isPaginaFinaleDoppia = Convert.ToString(Dr["BDOPP_OSING_F"]).Equals("S");
                    C.isPagineIntermedieDoppie = Convert.ToString(Dr["BDOPP_OSING_C"]).Equals("S");
                    C.IsSospeso = Convert.ToString(Dr["BSOSP"]).Equals("S");

                    C.CodiceDocumentoGestionale = SQLUtility.GetString(Dr["CDOCM"], false);
                    C.CodiceRevisioneDocumentoGestionale = SQLUtility.GetString(Dr["CREVI_DDOCM"], false);
                    C.PathOriginale = SQLUtility.GetString(Dr["KPATH_SORIG"], false);
                    C.CodiceDocumentoSwDocumentaleEsterno = SQLUtility.GetString(Dr["CDOCM_SESTE"], false);
                    C.CodiceRevisioneDocumentoSwDocumentaleEsterno = SQLUtility.GetString(Dr["CREVI_DDOCM_E"], false);
                    C.FirmaMD5RilevataSuDispositivo = SQLUtility.GetString(Dr["TFIRM_DMD5X_D"], false);
                    C.IsFilePresenteSuDispositivo = SQLUtility.GetBoolean(Dr["BPRES_INDIS"], false);

                    try   //Tipo documento
                    {
                        // Enum.Parse accepts numeric text, so '912' yields the enum value 912 even
                        // if no member is named for it. Text that cannot be parsed, such as an
                        // empty string, throws and falls back to Catalogo.
                        C.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento), Convert.ToString(Dr["CTIPO_DDOCU"]));
                    }
                    catch
                    {
                        C.TipoDoc = TipoDocumento.Catalogo;
                    }
                    
                    try //Codice lingua
                    {
                        // An empty language code, or any exception while reading CLING, is
                        // replaced by "0", so CodiceLingua is never left empty.
                        C.CodiceLingua = SQLUtility.GetString(Dr["CLING"],false);
                        if (C.CodiceLingua == string.Empty) //se per qualche motivo il codice lingua è vuoto lo metto quello di default, ossia '0'
                            C.CodiceLingua = "0";
                    }
                    catch
                    {
                        C.CodiceLingua = "0"; 
                    }

                    // The catalog is added only after every field is set, so a row that throws
                    // earlier is not added.
                    Lista.Add(C);
                }




            }

            // Returns the catalogs in whatever order SQLite produces, since these queries have no
            // ORDER BY.
            return Lista;
        }
    }
    
}
