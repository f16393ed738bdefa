/*
 * Reads and writes article data in SQLite: technical characteristics and their values, the photo
 * path, parent/child group links between articles, and links that place an article on catalog
 * pages. Each method builds its SQL text, creates a command on the connection that
 * SQLiteSingleConnection.GetConnection returns for Ambiente.SQLiteConnectionString, binds values
 * with SupportDAL.AddParameter and then reads rows or runs a non-query. Most statements filter on
 * the current user's CodiceSocietario, but the catalog-link methods do not. Catalog links use two
 * tables, chosen by ParametriDAL.IsAbilitataNuovaGestioneCataloghi: MYARXCAT is keyed by catalog
 * name and MYARXCAS by catalog id.
 */
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : Interface.IArticoloDAL
    {


        #region Interface impplements

        /// <summary>
        /// Returns the distinct values that one characteristic (ct.Id) takes across articles of one
        /// type, optionally limited to a list of internal article codes. The GROUP BY on all three
        /// value columns collapses duplicate rows, and rows come back ordered by the text column.
        /// The column read for each value depends on ct.Tipo.
        /// </summary>
        public List<ValoreCaratteristicaTecnica> GetListaValoriXCaratteristicaTecnica(string CodiceTipoArticolo, CaratteristicaTecnica ct, List<string> ListaArtDaFiltrare)
        {
            List<ValoreCaratteristicaTecnica> ListaValoriRitorno = new List<ValoreCaratteristicaTecnica>();

            ValoreCaratteristicaTecnica val;

            string CampoSelect = string.Empty;
            string Condizione = string.Empty;

            // Base query. The optional IN filter and the GROUP BY/ORDER BY tail are joined onto
            // sSQL later through SupportDAL.AccodaSQLStatement, so the WHERE clause must stay last
            // in this literal.
            string sSQL = @" SELECT
                                       CTA.DPARA_SCTEC
                                      ,CTA.QPARA_SCTEC
                                      ,CTA.TPARA_SCTEC
                                    FROM
                                        MYCTARTI CTA
                                    WHERE
                                        CTA.CSOCI = @csoci
                                    AND CTA.CTIPO_DARTI = @ctipo_darti
                                    AND CTA.NPARA_SCTEC = @npara_sctec";

            #region Condizione - Costruisco la condizione solo se ho articoli da filtrare

            // A null or empty list means no filter at all, so every article of the type is
            // included, not none.
            if (ListaArtDaFiltrare != null && (ListaArtDaFiltrare.Count > 0))
            {

                string Articolo = string.Empty;

                Condizione = "AND CTA.OARTI IN ( ";

                int countArt = 0;
                foreach (string art in ListaArtDaFiltrare)
                {
                    // Codes are inlined as SQL literals because the list length varies. Embedded
                    // quotes are doubled and a null code becomes an empty literal, e.g. O'Neil
                    // becomes 'O''Neil'.
                    Articolo = "'" + (art ?? string.Empty).Replace("'", "''") + "'";
                    // Every item except the first gets a leading comma. For [A1, B2] the pieces
                    // are 'A1' and then ,'B2', giving a valid list inside the parentheses.
                    if (countArt > 0)
                    {
                        Articolo = "," + Articolo;
                    }
                    countArt++;

                    SupportDAL.AccodaSQLStatement(ref Condizione, Articolo);
                }

                // Closes the IN list on a new line after the last item.
                Condizione = string.Format("{0}\r\n) ", Condizione);

            }

            // When no list was given, Condizione is still empty, so nothing is added here.
            SupportDAL.AccodaSQLStatement(ref sSQL, Condizione);

            #endregion

            // The grouping must come after the IN condition because it has to follow the complete
            // WHERE clause.
            Condizione = @"GROUP BY
                                       CTA.DPARA_SCTEC
                                      ,CTA.QPARA_SCTEC
                                      ,CTA.TPARA_SCTEC
                                     ORDER BY
                                       CTA.TPARA_SCTEC";

            SupportDAL.AccodaSQLStatement(ref sSQL, Condizione);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_darti", CodiceTipoArticolo);
                // ct must not be null; its Id selects the characteristic and its Tipo picks the
                // column below.
                SupportDAL.AddParameter(cmd, "npara_sctec", ct.Id);

                // IDElemento is a progressive counter (0, 1, 2, …) in ORDER BY order, not the
                // characteristic id as in GetListaCaratteristicheTecnicheXArticolo.
                int Progr = 0;
                SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);
                while (rdr.Read())
                {
                    val = new ValoreCaratteristicaTecnica();
                    val.IDElemento = Progr++;
                    val.Tipo = ct.Tipo;

                    object dtValoreXCaratteristica = null;
                    string strNomeCampo = string.Empty;

                    // Data reads DPARA_SCTEC and Numero reads QPARA_SCTEC. Any other type reads
                    // TPARA_SCTEC, which matches the mapping of BTIPO_DPARA codes in
                    // GetListaCaratteristicheTecnicheXArticolo.
                    if (val.Tipo == TipoCaratteristicaTecnica.Data)
                    {
                        strNomeCampo = "DPARA_SCTEC";
                    }
                    else if (val.Tipo == TipoCaratteristicaTecnica.Numero)
                    {
                        strNomeCampo = "QPARA_SCTEC";
                    }
                    else
                    {
                        strNomeCampo = "TPARA_SCTEC";
                    }

                    // A DBNull column becomes a CLR null before SetValore, so an empty value is
                    // stored as null.
                    dtValoreXCaratteristica = (rdr[strNomeCampo] == DBNull.Value) ? null : rdr[strNomeCampo];
                    val.SetValore((dtValoreXCaratteristica == DBNull.Value) ? null : dtValoreXCaratteristica);

                    ListaValoriRitorno.Add(val);
                }
            }
            return ListaValoriRitorno;
        }


        /// <summary>
        /// Returns every characteristic that has a value for the given article. The query joins the
        /// value rows (MYCTARTI) to the definitions for the article's type (MYCTTPAR) on company,
        /// article type and characteristic number. Each result carries its definition flags and its
        /// value, ordered by display order and then by characteristic number.
        /// </summary>
        public List<CaratteristicaTecnica> GetListaCaratteristicheTecnicheXArticolo(string CodiceInternoArticolo)
        {
            List<CaratteristicaTecnica> ListaCaratteristicheTecniche = new List<CaratteristicaTecnica>();

            CaratteristicaTecnica caratTecnica;
            ValoreCaratteristicaTecnica val;
            string NomeCampo = string.Empty;

            // IFNULL turns a missing display order into 999999999 so the Convert.ToInt32 below
            // never gets DBNull. The ORDER BY names the qualified table column, so it sorts on the
            // stored value, not on this alias.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        ACT.NPARA_SCTEC
                                       ,ACT.TPARA_DTPAR
                                       ,ACT.BTIPO_DPARA
                                       ,ACT.BPRES_SVIDE
                                       ,ACT.BUTIL_XRICE
                                       ,ACT.CDOMI
                                       ,IFNULL(ACT.NORDI_SVIDE, 999999999) AS NORDI_SVIDE
                                       ,CTA.DPARA_SCTEC
                                       ,CTA.QPARA_SCTEC
                                       ,CTA.TPARA_SCTEC
                                    FROM
                                        MYCTARTI CTA
                                       ,MYCTTPAR ACT
                                    WHERE
                                        CTA.CSOCI = @csoci
                                    AND CTA.OARTI = @oarti
                                    AND ACT.CSOCI = CTA.CSOCI
                                    AND ACT.CTIPO_DARTI = CTA.CTIPO_DARTI
                                    AND ACT.NPARA_SCTEC = CTA.NPARA_SCTEC
                                    ORDER BY
                                        ACT.NORDI_SVIDE
                                       ,ACT.NPARA_SCTEC", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {


                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);

                SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);
                while (rdr.Read())
                {
                    caratTecnica = new CaratteristicaTecnica();
                    caratTecnica.Id = Convert.ToInt32(rdr["NPARA_SCTEC"]);
                    caratTecnica.Descrizione = Convert.ToString(rdr["TPARA_DTPAR"]);

                    // Code "D" means a date and "N" a number. Any other code, including a null
                    // column that converts to "", is treated as a string. NomeCampo then names the
                    // value column that matches the type.
                    switch (Convert.ToString(rdr["BTIPO_DPARA"]))
                    {
                        case "D":
                            caratTecnica.Tipo = TipoCaratteristicaTecnica.Data;
                            NomeCampo = "DPARA_SCTEC";
                            break;

                        case "N":
                            caratTecnica.Tipo = TipoCaratteristicaTecnica.Numero;
                            NomeCampo = "QPARA_SCTEC";
                            break;

                        default:
                            caratTecnica.Tipo = TipoCaratteristicaTecnica.Stringa;
                            NomeCampo = "TPARA_SCTEC";
                            break;
                    }

                    // Both flags are true only for exact "S"; any other value, or null, gives
                    // false.
                    caratTecnica.IsPresenteAVideo = Convert.ToString(rdr["BPRES_SVIDE"]) == "S";
                    caratTecnica.IsUsatoXRicerca = Convert.ToString(rdr["BUTIL_XRICE"]) == "S";
                    caratTecnica.CodiceDominio = Convert.ToString(rdr["CDOMI"]);
                    caratTecnica.IdOrdinamento = Convert.ToInt32(rdr["NORDI_SVIDE"]);

                    val = new ValoreCaratteristicaTecnica();
                    // Here IDElemento is the characteristic id, so one value object maps back to
                    // its characteristic.
                    val.IDElemento = caratTecnica.Id;
                    val.Tipo = caratTecnica.Tipo;

                    object dtValoreXCaratteristica = new Object();
                    // DBNull becomes null, the same handling as in
                    // GetListaValoriXCaratteristicaTecnica.
                    dtValoreXCaratteristica = (rdr[NomeCampo] == DBNull.Value) ? null : rdr[NomeCampo];
                    val.SetValore((dtValoreXCaratteristica == DBNull.Value) ? null : dtValoreXCaratteristica);
                    caratTecnica.Valore = val;

                    ListaCaratteristicheTecniche.Add(caratTecnica);
                }
            }
            return ListaCaratteristicheTecniche;
        }

        /// <summary>
        /// Overwrites the photo path of one article within the current company. The row count from
        /// ExecuteNonQuery is not read, so an unknown article changes nothing and raises no error.
        /// Unlike the reads, this statement has no BDELE filter.
        /// </summary>
        public void SetPathFoto(string CodiceInternoArticolo, string PathFoto)
        {

            string SQLString = string.Empty;
            SQLString = @" UPDATE
                                        MYARTMAG 
                                    SET                                                  
                                        TPATH_DFOTO = @tpath_dfoto
                                    WHERE 
                                        CSOCI = @csoci
                                    AND OARTI = @oarti";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLString, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
                SupportDAL.AddParameter(cmd, "tpath_dfoto", PathFoto);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the group parent code (OARTI_XGRUP) of an article, or "" when it has none. Only
        /// rows with BDELE = 'S' for the current company are considered, and the method returns at
        /// the first row that has a parent.
        /// </summary>
        public string GetOartiXGroupPadre(string oarti)
        {
            string sSQL = @"SELECT
                                    A.OARTI
                                   ,A.OARTI_XGRUP
                                FROM
                                    MYARTMAG A
                                WHERE
                                    A.CSOCI = @csoci
                                AND A.OARTI = @oarti
                                AND A.BDELE = 'S'";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sSQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", oarti);

                SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);
                while (rdr.Read())
                {
                    // Reads by position: index 1 is OARTI_XGRUP, the second selected column.
                    string Result = Convert.ToString(rdr[1]);

                    // Both empty and "0" mean no parent. A null column gives "" and is skipped,
                    // "0" is skipped, and a value such as A100 is returned at once.
                    if (!string.IsNullOrEmpty(Result) && !Result.Equals("0"))
                        return Result;
                }
            }

            return "";
        }

        /// <summary>
        /// Returns pairs [article code, group code] from MYARTMAG, with "0" marking a root. With a
        /// list, a three-part UNION collects the listed roots, the parents of listed children, and
        /// the children of listed codes. UNION also removes duplicate pairs. Without a list, every
        /// row of the company with BDELE = 'S' is returned as stored.
        /// </summary>
        public List<string[]> GetListaArticoliXgruppi(List<string> ListaCodiciInterni)
        {
            List<string[]> result = new List<string[]>();

            bool IsListaFiltrataPerArticolo = ListaCodiciInterni != null && ListaCodiciInterni.Count > 0;
            string sSQL = string.Empty;

            string[] artire;

            if (IsListaFiltrataPerArticolo)
            {
                string sAND = string.Empty;
                string sSQLUNION = string.Empty;
                string Articolo = string.Empty;
                string ListaArticoli = string.Empty;

                // The parenthesised list is built with the same quoting and comma rules as in
                // GetListaValoriXCaratteristicaTecnica, and it is reused three times below.
                ListaArticoli = @"(";

                int countArt = 0;
                foreach (string art in ListaCodiciInterni)
                {
                    Articolo = "'" + (art ?? string.Empty).Replace("'", "''") + "'";
                    if (countArt > 0)
                    {
                        Articolo = "," + Articolo;
                    }
                    countArt++;

                    SupportDAL.AccodaSQLStatement(ref ListaArticoli, Articolo);
                }
                ListaArticoli = string.Format("{0}\r\n) ", ListaArticoli);

                // Part one: listed articles that have no group (null or '0'), each returned as a
                // root with '0'.
                sSQL = @"SELECT
                                        F.OARTI  AS OARTI
                                       ,'0'      AS OARTI_XGRUP
                                    FROM
                                        MYARTMAG F
                                    WHERE
                                        F.CSOCI = @csoci
                                    AND F.BDELE = 'S'
                                    AND IFNULL(F.OARTI_XGRUP, '0') = '0'
                                    AND F.OARTI IN ";
                sSQL = string.Format("{0}{1}", sSQL, ListaArticoli);

                // Part two: for a listed article whose parent is not itself listed, the parent row
                // P is returned as a root with '0', so the parent appears even though it was not
                // requested.
                sSQLUNION = @"UNION 
                                        SELECT
                                            P.OARTI
                                           ,'0'
                                        FROM
                                            MYARTMAG P
                                           ,MYARTMAG F
                                        WHERE
                                            F.CSOCI =  @csoci
                                        AND F.BDELE = 'S'
                                        AND F.OARTI IN ";
                sSQLUNION = string.Format("{0}{1}", sSQLUNION, ListaArticoli);
                // The NOT IN uses the same list, so a parent that is already listed is left to
                // part one instead.
                SupportDAL.AccodaSQLStatement(ref sSQLUNION, "AND F.OARTI_XGRUP NOT IN ");
                sSQLUNION = string.Format("{0}{1}", sSQLUNION, ListaArticoli);
                // Requires a real group on F and joins P as the parent row in the same company,
                // also with BDELE = 'S'.
                sAND = @"   AND IFNULL(F.OARTI_XGRUP, '0') <> '0'
                                        AND P.CSOCI = F.CSOCI
                                        AND P.OARTI = F.OARTI_XGRUP
                                        AND P.BDELE = 'S'";

                SupportDAL.AccodaSQLStatement(ref sSQLUNION, sAND);
                SupportDAL.AccodaSQLStatement(ref sSQL, sSQLUNION);

                // Part three: articles whose group is one of the listed codes, returned with their
                // group. Example: for [P1, C2], where C2's parent P9 is not listed and C3 belongs
                // to P1, the rows are [P1,'0'] if P1 has no group, [P9,'0'] and [C3,'P1']; C2
                // itself does not appear.
                sSQLUNION = @"UNION
                                        SELECT
                                            F.OARTI
                                           ,F.OARTI_XGRUP
                                        FROM
                                           MYARTMAG F
                                        WHERE
                                            F.CSOCI = @csoci
                                        AND F.BDELE = 'S'
                                        AND IFNULL(F.OARTI_XGRUP, '0') <> '0'
                                        AND F.OARTI_XGRUP IN ";

                sSQLUNION = string.Format("{0}{1}", sSQLUNION, ListaArticoli);

                SupportDAL.AccodaSQLStatement(ref sSQL, sSQLUNION);

            }
            else
            {
                // With no list, group codes are returned as stored, so a null group reads as ""
                // rather than "0".
                sSQL = @"SELECT
                                    A.OARTI
                                   ,A.OARTI_XGRUP
                                FROM
                                    MYARTMAG A
                                WHERE
                                    A.CSOCI = @csoci
                                AND A.BDELE = 'S'";
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sSQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);
                while (rdr.Read())
                {
                    artire = new string[2];
                    // Convert.ToString turns a DBNull column into "", so neither slot is null.
                    artire[0] = Convert.ToString(rdr[0]);
                    artire[1] = Convert.ToString(rdr[1]);
                    result.Add(artire);
                }
            }

            // Sorts by group code and then by article code using the default string comparison,
            // which places each group's members together.
            return result.OrderBy(x => x[1]).ThenBy(x => x[0]).ToList();
        }

        /// <summary>
        /// Returns the photo path of an article with BDELE = 'S' in the current company. If there
        /// is no row, or the path column is null, the result is "". Only the first row is read.
        /// </summary>
        public string GetTPATH_DFOTO(string CodiceInternoArticolo)
        {
            string Result = string.Empty;
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"         SELECT
                                                TPA.TPATH_DFOTO
                                            FROM
                                                MYARTMAG TPA
                                            WHERE 
                                                TPA.CSOCI = @csoci
                                            AND TPA.OARTI = @oarti
                                            AND TPA.BDELE = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);

                using (SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd))
                if (rdr.HasRows)
                {
                    rdr.Read();
                    Result = Convert.ToString(rdr[0]);
                }
            }
            return Result;
        }

        /// <summary>
        /// Saves an article-to-catalog link. In the old scheme the row goes to MYARXCAT with the
        /// catalog name, SQLite sets DAGGI to local time, and the method returns the row id SQLite
        /// assigned. In the new scheme the row goes to MYARXCAS with the caller's own IDLIN and
        /// DAGGI, and the method returns LinkArticolo.Id unchanged.
        /// </summary>
        public int InsertLinkArticoloInCatologo(LinkArticoloInCatalogo LinkArticolo)
        {
            if (!this.Ambiente.ParametriDAL.IsAbilitataNuovaGestioneCataloghi)
            {
                int Result = 0;
                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                MYARXCAT
                                                ( CARTI
                                                 ,TARTI
                                                 ,KDOCU
                                                 ,IDPAG
                                                 ,QPOSI_DXXXX_I
                                                 ,QPOSI_DYYYY_I
                                                 ,QPOSI_DXXXX_F
                                                 ,QPOSI_DYYYY_F
                                                 ,TLINK
                                                 ,DAGGI
                                                )
                                                VALUES
                                                ( @carti
                                                 ,@tarti
                                                 ,@kdocu
                                                 ,@idpag
                                                 ,@qposi_dxxxx_i
                                                 ,@qposi_dyyyy_i
                                                 ,@qposi_dxxxx_f
                                                 ,@qposi_dyyyy_f
                                                 ,@tlink
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                )    ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {

                    SupportDAL.AddParameter(cmd, "carti", LinkArticolo.CodiceArticolo);
                    SupportDAL.AddParameter(cmd, "tarti", LinkArticolo.DescrizioneArticolo);
                    SupportDAL.AddParameter(cmd, "kdocu", LinkArticolo.NomeCatalogo);
                    SupportDAL.AddParameter(cmd, "idpag", LinkArticolo.NumeroPagina);
                    SupportDAL.AddParameter(cmd, "qposi_dxxxx_i", LinkArticolo.CoordinataXIniziale);
                    SupportDAL.AddParameter(cmd, "qposi_dyyyy_i", LinkArticolo.CoordinataYIniziale);
                    SupportDAL.AddParameter(cmd, "qposi_dxxxx_f", LinkArticolo.CoordinataXFinale);
                    SupportDAL.AddParameter(cmd, "qposi_dyyyy_f", LinkArticolo.CoordinataYFinale);
                    SupportDAL.AddParameter(cmd, "tlink", LinkArticolo.URL);

                    cmd.ExecuteNonQuery();
                    // The row id is read on the same connection straight after the insert, which
                    // is why the command's own Connection is passed.
                    Result = SupportDAL.GetLastInsertRowid(cmd.Connection);
                }

                return Result;
            }
            else
            {
                string SQLCommandText = @" INSERT INTO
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
                                                 ,@daggi
                                                 ,@btipo_dlink
                                                ) ";

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLCommandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {

                    // The caller must supply the link id; this insert does not generate one.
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
                    SupportDAL.AddParameter(cmd, "daggi", LinkArticolo.DataUltimoAggiornamento);

                    // Stores the link type as a one-letter code (G, A, W).
                    // GetListaLinkArticoloInCataloghi decodes these same letters, so both must
                    // change together.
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
        }

        /// <summary>
        /// Deletes every new-scheme link (MYARXCAS) of one catalog id, across all companies.
        /// </summary>
        public void DeleteLinkDiCatalogo(int idCatalogo)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"DELETE FROM MYARXCAS 
                                    WHERE IDCAT = @idcat ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "idcat", idCatalogo);

                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// The old-scheme counterpart: deletes MYARXCAT rows by catalog name.
        /// </summary>
        public void DeleteLinkDiCatalogo(string NomeCatalogo)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"DELETE FROM MYARXCAT WHERE KDOCU = @kdocu", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "kdocu", NomeCatalogo);

                cmd.ExecuteNonQuery();
            }

        }


        /// <summary>
        /// Returns the new-scheme links of one article, matched on the article code CARTI rather
        /// than the internal code. The query joins ANCATALO for the file name and validity dates,
        /// keeps only catalogs with BSOSP = 'N', and orders by catalog, page and then start X and
        /// Y. Rows outside the catalog's validity period are dropped in C# afterwards.
        /// </summary>
        public List<LinkArticoloInCatalogo> GetListaLinkArticoloInCataloghi(string CodiceArticolo)
        {
            List<LinkArticoloInCatalogo> ListaCataloghi = new List<LinkArticoloInCatalogo>();
            LinkArticoloInCatalogo CatalogoCorrente;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"SELECT
                                       M.IDLIN
                                      ,M.CARTI
					                  ,M.OARTI
					                  ,M.TARTI
                                      ,M.IDCAT
                                      ,M.IDPAG
                                      ,M.QPOSI_DXXXX_I
                                      ,M.QPOSI_DYYYY_I
                                      ,M.QPOSI_DXXXX_F
                                      ,M.QPOSI_DYYYY_F
                                      ,M.TLINK
					                  ,M.DAGGI
                                      ,M.BTIPO_DLINK
					                  ,A.TNOME_DFILE
                                        ,A.DINIZ
                                        ,A.DFINE
                                  FROM
                                       MYARXCAS AS M
					                  ,ANCATALO AS A
                                  WHERE
                                      M.CARTI = @carti
					               AND M.IDCAT = A.IDCAT
                                    AND A.BSOSP = 'N'
                                   ORDER BY
                                      M.IDCAT
                                     ,M.IDPAG
                                     ,M.QPOSI_DXXXX_I
                                     ,M.QPOSI_DYYYY_I", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "carti", CodiceArticolo);

                SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);
                while (rdr.Read())
                {
                    // The dates are read first so that rows outside the validity period are
                    // skipped before any other field is converted.
                    DateTime? DataInizio = SQLUtility.GetDateTimeOrNull(rdr["DINIZ"]);
                    DateTime? DataFine = SQLUtility.GetDateTimeOrNull(rdr["DFINE"]);

                    // A row is kept only when both dates exist and start <= now <= end, with both
                    // bounds inclusive. Compare(start, now) != 1 means the start is not after now,
                    // and Compare(end, now) != -1 means the end is not before now. A missing date
                    // drops the row.
                    if (DataInizio.HasValue && DataFine.HasValue && DateTime.Compare(DataInizio.Value, DateTime.Now) != 1 && DateTime.Compare(DataFine.Value, DateTime.Now) != -1)
                    {
                        CatalogoCorrente = new LinkArticoloInCatalogo();

                        CatalogoCorrente.Id = Convert.ToInt32(rdr["IDLIN"]);
                        CatalogoCorrente.CodiceArticolo = Convert.ToString(rdr["CARTI"]);
                        CatalogoCorrente.CodiceInternoArticolo = Convert.ToString(rdr["OARTI"]);
                        CatalogoCorrente.DescrizioneArticolo = Convert.ToString(rdr["TARTI"]);
                        CatalogoCorrente.IdCatalogo = Convert.ToInt32(rdr["IDCAT"]);
                        CatalogoCorrente.NumeroPagina = Convert.ToInt32(rdr["IDPAG"]);
                        CatalogoCorrente.CoordinataXIniziale = Convert.ToDecimal(rdr["QPOSI_DXXXX_I"]);
                        CatalogoCorrente.CoordinataYIniziale = Convert.ToDecimal(rdr["QPOSI_DYYYY_I"]);
                        CatalogoCorrente.CoordinataXFinale = Convert.ToDecimal(rdr["QPOSI_DXXXX_F"]);
                        CatalogoCorrente.CoordinataYFinale = Convert.ToDecimal(rdr["QPOSI_DYYYY_F"]);
                        CatalogoCorrente.URL = Convert.ToString(rdr["TLINK"]);
                        // NomeCatalogo comes from the catalog's file name in ANCATALO, not from
                        // KDOCU as in the old scheme.
                        CatalogoCorrente.NomeCatalogo = Convert.ToString(rdr["TNOME_DFILE"]);

                        // A DAGGI value that fails to convert leaves the date null instead of
                        // stopping the whole read.
                        try
                        {
                            CatalogoCorrente.DataUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(rdr["DAGGI"]);
                        }
                        catch
                        {
                            CatalogoCorrente.DataUltimoAggiornamento = null;
                        }

                        // Decodes the letters written by InsertLinkArticoloInCatologo. An unknown
                        // code leaves TipoLink at the default value of a new
                        // LinkArticoloInCatalogo.
                        switch (rdr["BTIPO_DLINK"].ToString())
                        {
                            case "G":
                                CatalogoCorrente.TipoLink = TipoLinkCatalogoArticolo.Gestionale;
                                break;
                            case "A":
                                CatalogoCorrente.TipoLink = TipoLinkCatalogoArticolo.Anchor;
                                break;
                            case "W":
                                CatalogoCorrente.TipoLink = TipoLinkCatalogoArticolo.Web;
                                break;
                        }

                        ListaCataloghi.Add(CatalogoCorrente);
                    }


                }

            }

            return ListaCataloghi;
        }


        #endregion

    }
}
