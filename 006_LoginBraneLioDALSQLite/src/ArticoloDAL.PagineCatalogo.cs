/*
 * Reads and writes catalogue rows in the SQLite table ANCATALO and their page rows in MYPGXCAT.
 * Reads turn each row into a CatalogoArticoli, PaginaCatologo or PaginaVirtualeCatalogo object;
 * inserts copy those objects back into columns. Every command runs on the connection returned by
 * SQLiteSingleConnection.GetConnection for Ambiente.SQLiteConnectionString. Catalogue queries are
 * limited to the company code of Ambiente.UtenteCorrente, while page queries are keyed only by
 * IDCAT. Removing a catalogue and removing its pages are separate calls, so a caller that wants
 * both must call EliminaCatalogo and DeletePagineXCatalogo itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;
using System.Data.Common;
using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {

        /// <summary>
        /// Returns catalogues of type '9907' for the current company, choosing one of four queries.
        /// A statoElaborazione of 0 means "no state filter" and an idcatalogo of -1 means "no id
        /// filter". The active flag BATTI = 'S' is applied only when no id is given. For example,
        /// (0, -1) gives all active rows, (3, -1) gives active rows with NSTAT_DELAB = 3, and (0,
        /// 12) gives row 12 even if it is inactive.
        /// </summary>
        public List<CatalogoArticoli> GetListaVideoCataloghi(int statoElaborazione = 0, int idcatalogo = -1)
        {
            #region QUERY
            string query = String.Empty;
            // Because 0 and -1 are sentinels, this method cannot filter for a processing state of
            // 0 or a catalogue id of -1.
            if (statoElaborazione == 0 && idcatalogo == -1)
            {
                // string.Format gets no arguments here, so the literal text is used as the query
                // unchanged.
                query = string.Format
                        (
                        @" SELECT 
                                 *
                            FROM
                                 ANCATALO 
                            WHERE 
                                 CSOCI = @csoci
                            AND  BATTI = 'S'
                            AND  CTIPO_DDOCU = '9907' ");
            }
            else if (statoElaborazione == 0 && idcatalogo != -1)
            {
                query = string.Format
                (
                        @" SELECT 
                                 *
                            FROM
                                 ANCATALO 
                            WHERE 
                                 CSOCI = @csoci
                            AND  IDCAT = @idcat
                            AND  CTIPO_DDOCU = '9907' ");
            }
            else if (statoElaborazione != 0 && idcatalogo == -1)
            {
                query = string.Format
                        (
                        @" SELECT 
                                 *
                            FROM
                                 ANCATALO 
                            WHERE 
                                 CSOCI = @csoci
                            AND  BATTI = 'S'
                            AND  NSTAT_DELAB = @nstat_delab
                            AND  CTIPO_DDOCU = '9907' ");
            }
            else
            {
                query = string.Format
                        (
                        @" SELECT 
                                 *
                            FROM
                                 ANCATALO 
                            WHERE 
                                 CSOCI = @csoci
                            AND  IDCAT = @idcat
                            AND  NSTAT_DELAB = @nstat_delab
                            AND  CTIPO_DDOCU = '9907' ");
            }
            #endregion

            List<CatalogoArticoli> listHtmlCat = new List<CatalogoArticoli>();
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Each optional parameter is added under the same sentinel test that picked the
                // query, so it is bound only when the chosen SQL contains its placeholder.
                if (idcatalogo != -1) cmd.AddParameter("idcat", idcatalogo);
                if (statoElaborazione != 0) cmd.AddParameter("nstat_delab", statoElaborazione);

                SqliteDataReader dr = cmd.GetDataReader();

                while (dr.Read())
                {
                    CatalogoArticoli cat = new CatalogoArticoli();
                    // Each column is read by name. This works with SELECT * as long as ANCATALO
                    // keeps these column names.
                    cat.ID = Convert.ToInt32(dr["IDCAT"]);
                    cat.Codice = Convert.ToString(dr["KCATA"]);
                    cat.Descrizione = Convert.ToString(dr["TCATA"]);
                    cat.NomeFile = Convert.ToString(dr["TNOME_DFILE"]);
                    // Flags are stored as 'S'/'N' text. Anything other than exactly "S", including
                    // NULL (which Convert.ToString turns into an empty string), reads as false.
                    cat.IsAttivo = Convert.ToString(dr["BATTI"]).Equals("S");
                    cat.UtenteInserimento = new Utente() { Codice = Convert.ToString(dr["CUSER_DINSE"]) };


                    // A NULL or empty date becomes null. Any other value goes through
                    // Convert.ToDateTime, which throws if the text cannot be parsed as a date.
                    if (dr["DINSE"] == DBNull.Value || string.IsNullOrEmpty(dr["DINSE"].ToString())) cat.DataInserimento = null;
                    else cat.DataInserimento = Convert.ToDateTime(dr["DINSE"]);

                    if (dr["DINIZ"] == DBNull.Value || string.IsNullOrEmpty(dr["DINIZ"].ToString())) cat.DataInizioValidita = null;
                    else cat.DataInizioValidita = Convert.ToDateTime(dr["DINIZ"]);

                    if (dr["DFINE"] == DBNull.Value || string.IsNullOrEmpty(dr["DFINE"].ToString())) cat.DataFineValidita = null;
                    else cat.DataFineValidita = Convert.ToDateTime(dr["DFINE"]);

                    if (dr["DRILE"] == DBNull.Value || string.IsNullOrEmpty(dr["DRILE"].ToString())) cat.DataRilascio = null;
                    else cat.DataRilascio = Convert.ToDateTime(dr["DRILE"]);

                    // There is no NULL check here, so this column must hold a number for the row
                    // to be read.
                    cat.NumeroPaginaInizio = Convert.ToInt32(dr["NPAGI_DINIZ"]);

                    if (dr["DAGGI"] == DBNull.Value || string.IsNullOrEmpty(dr["DAGGI"].ToString())) cat.DataUltimoAggiornamento = null;
                    else cat.DataUltimoAggiornamento = Convert.ToDateTime(dr["DAGGI"]);

                    cat.IsInErrore = Convert.ToString(dr["BERRO"]).Equals("S");

                    // Any exception while reading the publication date is swallowed and the date
                    // becomes null, so one bad value does not stop the whole list.
                    try
                    {
                        cat.DataPubblicazione = SQLUtility.GetDateTimeOrNull(dr["DPUBB"]);
                    }
                    catch
                    {
                        cat.DataPubblicazione = null;
                    }

                    cat.IsPubblicato = SQLUtility.GetBoolean(dr["BPUBB"], false);


                    // The integer is cast straight to the enum. C# accepts any integer in such a
                    // cast, even one with no named member.
                    cat.StatoElaborazione = (StatoProcessoElabCatalogo)Convert.ToInt32(dr["NSTAT_DELAB"]);

                    // A NULL size or page count reads as 0 rather than throwing.
                    if (dr["NDIME"] == DBNull.Value) cat.DimensioneByte = 0;
                    else cat.DimensioneByte = Convert.ToInt32(dr["NDIME"]);

                    if (dr["NPAGI"] == DBNull.Value) cat.TotPagine = 0;
                    else cat.TotPagine = Convert.ToInt32(dr["NPAGI"]);

                    cat.FirmaMD5 = SQLUtility.GetString(dr["TFIRM_DMD5X"], false);

                    // The three page-layout flags and the suspended flag use the same exact-"S"
                    // rule as BATTI.
                    cat.isPaginaInizialeDoppia = Convert.ToString(dr["BDOPP_OSING_I"]).Equals("S");
                    cat.isPaginaFinaleDoppia = Convert.ToString(dr["BDOPP_OSING_F"]).Equals("S");
                    cat.isPagineIntermedieDoppie = Convert.ToString(dr["BDOPP_OSING_C"]).Equals("S");
                    cat.IsSospeso = Convert.ToString(dr["BSOSP"]).Equals("S");




                    #region SW DOCUMENTALE ESTERNO
                    // These fields link the catalogue to an external document system and to the
                    // copy found on the device. Each is read through the SQLUtility helpers.
                    cat.CodiceDocumentoGestionale = SQLUtility.GetString(dr["CDOCM"], false);
                    cat.CodiceRevisioneDocumentoGestionale = SQLUtility.GetString(dr["CREVI_DDOCM"], false);
                    cat.PathOriginale = SQLUtility.GetString(dr["KPATH_SORIG"], false);

                    cat.CodiceDocumentoSwDocumentaleEsterno = SQLUtility.GetString(dr["CDOCM_SESTE"], false);
                    cat.CodiceRevisioneDocumentoSwDocumentaleEsterno = SQLUtility.GetString(dr["CREVI_DDOCM_E"], false);
                    cat.FirmaMD5RilevataSuDispositivo = SQLUtility.GetString(dr["TFIRM_DMD5X_D"], false);
                    cat.IsFilePresenteSuDispositivo = SQLUtility.GetBoolean(dr["BPRES_INDIS"], false);

                    #endregion



                    // CTIPO_DDOCU is stored as numeric text, written by InsertCatalogoArticoli as
                    // ((int)TipoDoc).ToString(). Enum.Parse accepts such numeric strings. If
                    // parsing throws, the type falls back to Documento_Digitale_Locale_9911.
                    try
                    {
                        cat.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento)
                                                        , Convert.ToString(dr["CTIPO_DDOCU"]));
                    }
                    catch
                    {
                        cat.TipoDoc = TipoDocumento.Documento_Digitale_Locale_9911;
                    }


                    #region INFO EXTRA
                    // The language code is never left empty. An empty value or any read error
                    // (such as a missing CLING column) yields "0", matching the "0" that
                    // InsertCatalogoArticoli writes for an empty code.
                    try
                    {
                        cat.CodiceLingua = SQLUtility.GetString(dr["CLING"], false);
                        if (cat.CodiceLingua == string.Empty)
                            cat.CodiceLingua = "0";
                    }
                    catch
                    {
                        cat.CodiceLingua = "0";
                    }

                    #endregion

                    listHtmlCat.Add(cat);

                }
                // If no row matches, the list comes back empty, never null.
                return listHtmlCat;
            }
        }

        /// <summary>
        /// Inserts one ANCATALO row for the current company. The caller supplies IDCAT in cat.ID;
        /// it is not generated here, and the same value is returned. DINSE and DAGGI are filled by
        /// SQLite's DATETIME('NOW', 'LOCALTIME'), so the object's DataInserimento and
        /// DataUltimoAggiornamento are not written.
        /// </summary>
        public int InsertCatalogoArticoli(CatalogoArticoli cat)
        {
            #region QUERY
            string query =
    @" INSERT INTO 
                                                ANCATALO
                                                ( IDCAT
                                                 ,CSOCI
                                                 ,KCATA
                                                 ,TCATA
                                                 ,TNOME_DFILE
                                                 ,BATTI
                                                 ,CUSER_DINSE
                                                 ,DINSE
                                                 ,DINIZ
                                                 ,DFINE
                                                 ,DRILE
                                                 ,NPAGI_DINIZ
                                                 ,CUSER
                                                 ,DAGGI
                                                 ,BERRO
                                                 ,DPUBB
                                                 ,BPUBB
                                                 ,NSTAT_DELAB
                                                 ,BDOPP_OSING_I
                                                 ,BDOPP_OSING_F
                                                 ,BDOPP_OSING_C
                                                 ,BSOSP
                                                 ,CTIPO_DDOCU
                                                 ,NDIME
                                                 ,NPAGI
                                                 ,CDOCM
                                                 ,CREVI_DDOCM
                                                 ,KPATH_SORIG
                                                 ,TFIRM_DMD5X
                                                 ,CDOCM_SESTE
                                                 ,CREVI_DDOCM_E
                                                 ,TFIRM_DMD5X_D
						 ,BPRES_INDIS
                                                 ,CLING
                                                )
                                                VALUES
                                                ( @idcat
                                                 ,@csoci
                                                 ,@kcata
                                                 ,@tcata
                                                 ,@tnome_dfile
                                                 ,@batti
                                                 ,@cuser_dinse
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@diniz
                                                 ,@dfine
                                                 ,@drile
                                                 ,@npagi_diniz
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@berro
                                                 ,@dpubb
                                                 ,@bpubb
                                                 ,@nstat_delab
                                                 ,@bdopp_osing_i
                                                 ,@bdopp_osing_f
                                                 ,@bdopp_osing_c
                                                 ,@bsosp
                                                 ,@ctipo_ddocu
                                                 ,@ndime
                                                 ,@npagi
                                                 ,@cdocm
                                                 ,@crevi_ddocm
                                                 ,@kpath_sorig
                                                 ,@tfirm_dmd5x
                                                 ,@cdocm_seste
                                                 ,@crevi_ddocm_e
                                                 ,@tfirm_dmd5x_d
				 ,@bpres_indis
                                                 ,@cling
                                                ) ";
            #endregion
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The CSOCI value comes from the current user, not from the object. A catalogue is
                // always stored under the company that is logged in.
                cmd.AddParameter("idcat", cat.ID);
                cmd.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                cmd.AddParameter("kcata", cat.Codice);
                cmd.AddParameter("tcata", cat.Descrizione);
                cmd.AddParameter("tnome_dfile", cat.NomeFile);
                // BATTI, BERRO and BSOSP are written as 'S'/'N', matching the exact-"S" test used
                // when reading.
                cmd.AddParameter("batti", cat.IsAttivo ? ("S") : ("N"));
                // A missing inserting user is stored as "0". Note that the stored value is
                // CodiceInterno, while GetListaVideoCataloghi puts CUSER_DINSE back into the
                // Utente's Codice property.
                cmd.AddParameter("cuser_dinse", cat.UtenteInserimento == null ? "0" : cat.UtenteInserimento.CodiceInterno);
                cmd.AddParameter("diniz", cat.DataInizioValidita);
                cmd.AddParameter("dfine", cat.DataFineValidita);
                cmd.AddParameter("drile", cat.DataRilascio);
                cmd.AddParameter("npagi_diniz", cat.NumeroPaginaInizio);
                // CUSER receives the same value as CUSER_DINSE, so on insert the last updater is
                // the inserting user.
                cmd.AddParameter("cuser", cat.UtenteInserimento == null ? "0" : cat.UtenteInserimento.CodiceInterno);
                cmd.AddParameter("berro", cat.IsInErrore ? ("S") : ("N"));
                cmd.AddParameter("dpubb", cat.DataPubblicazione);
                // BPUBB, the three BDOPP_OSING flags and BPRES_INDIS are passed as bool? values
                // rather than as 'S'/'N' strings.
                cmd.AddParameter("bpubb", (bool?)cat.IsPubblicato);
                cmd.AddParameter("nstat_delab", (int)cat.StatoElaborazione);
                cmd.AddParameter("bdopp_osing_i", (bool?)cat.isPaginaInizialeDoppia);
                cmd.AddParameter("bdopp_osing_f", (bool?)cat.isPaginaFinaleDoppia);
                cmd.AddParameter("bdopp_osing_c", (bool?)cat.isPagineIntermedieDoppie);
                cmd.AddParameter("bsosp", cat.IsSospeso ? ("S") : ("N"));
                // The document type is written as its numeric value in text form. This is the form
                // that the '9907' filter and Enum.Parse on read both use.
                cmd.AddParameter("ctipo_ddocu", ((int)cat.TipoDoc).ToString());
                cmd.AddParameter("ndime", cat.DimensioneByte);
                cmd.AddParameter("npagi", cat.TotPagine);
                cmd.AddParameter("tfirm_dmd5x", cat.FirmaMD5);

                cmd.AddParameter("cdocm", cat.CodiceDocumentoGestionale);
                cmd.AddParameter("crevi_ddocm", cat.CodiceRevisioneDocumentoGestionale);
                cmd.AddParameter("kpath_sorig", cat.PathOriginale);
                cmd.AddParameter("cdocm_seste", cat.CodiceDocumentoSwDocumentaleEsterno);
                cmd.AddParameter("crevi_ddocm_e", cat.CodiceRevisioneDocumentoSwDocumentaleEsterno);
                cmd.AddParameter("tfirm_dmd5x_d", cat.FirmaMD5RilevataSuDispositivo);
                cmd.AddParameter("bpres_indis", (bool?)cat.IsFilePresenteSuDispositivo);

                // Only an empty language code is mapped to "0". A null CodiceLingua is passed on
                // as null.
                cmd.AddParameter("cling", cat.CodiceLingua == string.Empty ? "0" : cat.CodiceLingua);

                cmd.ExecuteNonQuery();
            }
            // This is the ID that was passed in, so it says nothing about how many rows were
            // written.
            return cat.ID;

        }
        /// <summary>
        /// This is a soft delete. It sets BATTI = 'N' and stamps CUSER and DAGGI on every row of
        /// the current company with this file name, which may be none or several rows. It returns
        /// true whenever the command does not throw. Such rows disappear from
        /// GetListaVideoCataloghi calls without an id but are still returned when asked for by
        /// IDCAT.
        /// </summary>
        public bool EliminaCatalogo(string nomefile)
        {
            #region QUERY
            string query =
     @"     UPDATE 
                                            ANCATALO
                                        SET
                                            BATTI = @batti  
                                           ,CUSER = @cuser 
                                           ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                        WHERE 
                                            CSOCI = @csoci
                                        AND TNOME_DFILE = @tnome_dfile
                                        ";
            #endregion
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                cmd.AddParameter("tnome_dfile", nomefile);
                // Here CUSER takes the current user's Codice, whereas InsertCatalogoArticoli
                // writes CodiceInterno into the same column.
                cmd.AddParameter("cuser", Ambiente.UtenteCorrente.Codice);
                cmd.AddParameter("batti", "N");
                cmd.ExecuteNonQuery();
                return true;
            }
        }

        /// <summary>
        /// This is a hard delete of one catalogue row by IDCAT within the current company. Its
        /// pages in MYPGXCAT are untouched and need DeletePagineXCatalogo. It returns true even
        /// when no row matched.
        /// </summary>
        public bool EliminaCatalogo(int idcatalogo)
        {
            #region QUERY
            string query =
    @"    DELETE FROM
                                            ANCATALO
                                        WHERE 
                                            CSOCI = @csoci
                                        AND IDCAT = @idcat
                                        ";
            #endregion
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                cmd.AddParameter("idcat", idcatalogo);
                cmd.ExecuteNonQuery();
                return true;
            }
        }

        /// <summary>
        /// Inserts one page row. pag.ID holds the catalogue id (IDCAT) and NumeroPagina holds the
        /// physical page number. NPROG_DPAGI_V is not in the column list, so it takes the column's
        /// default. GetPagineVirtualiXCatalogo reads a NULL there as -1.
        /// </summary>
        public void InsertPaginaCatalogo(PaginaCatologo pag)
        {
            #region QUERY
            string query =
                    @" INSERT INTO 
                                                MYPGXCAT
                                                ( IDCAT
                                                 ,IDPAG
                                                 ,TTEST
                                                 ,DAGGI
                                                 ,IDPAG_SVIRT
                                                 ,BDOPP_OSING
                                                 ,QDIME_SORIZ
                                                 ,QDIME_SVERT
                                                 ,QMARG_SORIZ
                                                 ,QMARG_SVERT
                                                 ,QGRAD_DROTA
                                                )
                                                VALUES
                                                ( @idcat
                                                 ,@idpag
                                                 ,@ttest
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@idpag_svirt
                                                 ,@bdopp_osing
                                                 ,@qdime_soriz
                                                 ,@qdime_svert
                                                 ,@qmarg_soriz
                                                 ,@qmarg_svert  
                                                 ,@qgrad_drota
                                                ) ";
            #endregion
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("idcat", pag.ID);
                cmd.AddParameter("idpag", pag.NumeroPagina);
                cmd.AddParameter("ttest", pag.Testo);
                cmd.AddParameter("idpag_svirt", pag.NumeroPaginaVirtuale);
                // The single/double page flag uses 'S'/'N' text, which both page readers compare
                // against "S".
                cmd.AddParameter("bdopp_osing", pag.IsDoppiaOSingola ? ("S") : ("N"));
                // Size, margins and rotation are passed as they are; GetPagineCatalogo reads the
                // first four back as decimal and the rotation as int.
                cmd.AddParameter("qdime_soriz", pag.Width);
                cmd.AddParameter("qdime_svert", pag.Height);
                cmd.AddParameter("qmarg_soriz", pag.MarginX);
                cmd.AddParameter("qmarg_svert", pag.MarginY);
                cmd.AddParameter("qgrad_drota", pag.Rotazione);
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Removes every page of one catalogue. There is no company filter because MYPGXCAT is
        /// keyed only by IDCAT in these queries. It is meant to be paired with
        /// EliminaCatalogo(int), since that method leaves the pages in place.
        /// </summary>
        public void DeletePagineXCatalogo(int idCatalogo)
        {
            #region QUERY
            string query =
@"DELETE FROM MYPGXCAT
                                    WHERE IDCAT = @idcat ";
            #endregion
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("idcat", idCatalogo);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns all pages of a catalogue, ordered by physical page number IDPAG. If there are
        /// none, the list is empty.
        /// </summary>
        public List<PaginaCatologo> GetPagineCatalogo(int IdCatalogo)
        {
            List<PaginaCatologo> listpag = new List<PaginaCatologo>();
            PaginaCatologo pag;

            #region QUERY
            string query =
@"SELECT
                                       IDCAT
                                      ,IDPAG
                                      ,TTEST
                                      ,IDPAG_SVIRT
                                      ,BDOPP_OSING
                                      ,QDIME_SORIZ
                                      ,QDIME_SVERT
                                      ,QMARG_SORIZ
                                      ,QMARG_SVERT
                                      ,QGRAD_DROTA
                                  FROM
                                      MYPGXCAT
                                  WHERE
                                      IDCAT = @idcat
                                   ORDER BY
                                      IDPAG";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("idcat", IdCatalogo);
                SqliteDataReader dr = cmd.GetDataReader();

                while (dr.Read())
                {
                    pag = new PaginaCatologo();

                    // None of these columns is checked for NULL, so every numeric page column must
                    // hold a value. Convert.ToInt32 or Convert.ToDecimal throws on DBNull.
                    pag.ID = Convert.ToInt32(dr["IDCAT"]);
                    pag.NumeroPagina = Convert.ToInt32(dr["IDPAG"]);
                    pag.Testo = Convert.ToString(dr["TTEST"]);
                    pag.NumeroPaginaVirtuale = Convert.ToInt32(dr["IDPAG_SVIRT"]);
                    // Only an exact "S" marks the page as double.
                    pag.IsDoppiaOSingola = Convert.ToString(dr["BDOPP_OSING"]) == "S";
                    pag.Width = Convert.ToDecimal(dr["QDIME_SORIZ"]);
                    pag.Height = Convert.ToDecimal(dr["QDIME_SVERT"]);
                    pag.MarginX = Convert.ToDecimal(dr["QMARG_SORIZ"]);
                    pag.MarginY = Convert.ToDecimal(dr["QMARG_SVERT"]);
                    pag.Rotazione = Convert.ToInt32(dr["QGRAD_DROTA"]);

                    listpag.Add(pag);
                }
            }
            return listpag;

        }

        /// <summary>
        /// Returns the mapping from physical to virtual page numbers for a catalogue, ordered by
        /// physical page. It carries fewer columns than GetPagineCatalogo and also reads the
        /// progressive number NPROG_DPAGI_V.
        /// </summary>
        public List<PaginaVirtualeCatalogo> GetPagineVirtualiXCatalogo(int IdCatalogo)
        {
            List<PaginaVirtualeCatalogo> listvpag = new List<PaginaVirtualeCatalogo>();

            #region QUERY
            string query =
@"SELECT
                                       IDCAT
                                      ,IDPAG
                                      ,IDPAG_SVIRT
                                      ,NPROG_DPAGI_V
                                      ,BDOPP_OSING
                                  FROM
                                      MYPGXCAT
                                  WHERE
                                      IDCAT = @idcat
                                   ORDER BY
                                      IDPAG";
            #endregion

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                cmd.AddParameter("idcat", IdCatalogo);
                SqliteDataReader dr = cmd.GetDataReader();

                while (dr.Read())
                {
                    PaginaVirtualeCatalogo pvc = new PaginaVirtualeCatalogo();

                    pvc.IDCatalogo = Convert.ToInt32(dr["IDCAT"]);
                    pvc.NumeroPaginaFisica = Convert.ToInt32(dr["IDPAG"]);
                    pvc.NumeroPaginaVirtuale = Convert.ToInt32(dr["IDPAG_SVIRT"]);
                    pvc.IsPaginaDoppia = Convert.ToString(dr["BDOPP_OSING"]) == "S";
                    // A NULL or empty progressive becomes -1. For example, a page written by
                    // InsertPaginaCatalogo, which does not set this column, yields
                    // ProgressivoDiPagina = -1 unless the column has a default. A stored 4 yields
                    // 4.
                    if (dr["NPROG_DPAGI_V"] == DBNull.Value || string.IsNullOrEmpty(dr["NPROG_DPAGI_V"].ToString()))
                        pvc.ProgressivoDiPagina = -1;
                    else
                        pvc.ProgressivoDiPagina = Convert.ToInt32(dr["NPROG_DPAGI_V"]);

                    listvpag.Add(pvc);
                }
                // If the catalogue has no pages, the list comes back empty.
                return listvpag;
            }


        }

    }
}
