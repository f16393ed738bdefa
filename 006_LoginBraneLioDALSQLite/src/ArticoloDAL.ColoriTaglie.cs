/*
 * Reads article data from a SQLite database and maps it into entity lists: a count of GEERXCAT
 * rows, reduced articles, accessory and alternative links, colours and sizes, and stock balances
 * per sales point. Every method except the count filters on the current user's CodiceSocietario
 * through an @csoci parameter. Each method builds a command on the connection from
 * SQLiteSingleConnection for this.Ambiente's connection string, reads the rows and builds one
 * entity per row. Where filters are optional, a SQL fragment is added only when its input is
 * given, and any ORDER BY is added after all filters. The two GetListaTaglieXArticolo overloads
 * work as a pair: the filtering one falls back to the plain one.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// Counts GEERXCAT rows by choosing one of six SQL texts from two inputs. An idCatalogo of
        /// 0 counts every catalogue, and any other value adds an IDCAT filter. LinkMancante adds
        /// BTIPO_DERRO = 'L', FotoMancante adds 'F', and any other enum value counts every error
        /// type. For example, idCatalogo 5 with FotoMancante gives "SELECT COUNT(*) FROM GEERXCAT
        /// WHERE IDCAT = 5 AND BTIPO_DERRO = 'F'". Unlike the other queries here, this one has no
        /// company filter.
        /// </summary>
        public int GetNumeroLinkErratiInCatalogo(int idCatalogo, TipoErroreArticoloInCatalogo teac)
        {

            string sql = string.Empty;


            if (teac == TipoErroreArticoloInCatalogo.LinkMancante)
            {
                if (idCatalogo == 0)
                {
                    sql = string.Format(" SELECT COUNT(*) FROM GEERXCAT WHERE BTIPO_DERRO = '{0}'", "L");
                }
                else
                {
                    // idCatalogo is an int formatted straight into the text, so no parameter is
                    // bound on this command.
                    sql = string.Format(" SELECT COUNT(*) FROM GEERXCAT WHERE IDCAT = {0} AND BTIPO_DERRO = '{1}'", idCatalogo, "L");
                }
            }
            else if (teac == TipoErroreArticoloInCatalogo.FotoMancante)
            {
                if (idCatalogo == 0)
                {
                    sql = string.Format(" SELECT COUNT(*) FROM GEERXCAT WHERE BTIPO_DERRO = '{0}'", "F");
                }
                else
                {
                    sql = string.Format(" SELECT COUNT(*) FROM GEERXCAT WHERE IDCAT = {0} AND BTIPO_DERRO = '{1}'", idCatalogo, "F");
                }
            }
            else
            {
                if (idCatalogo == 0)
                {
                    sql = " SELECT COUNT(*) FROM GEERXCAT ";
                }
                else
                {
                    sql = string.Format(" SELECT COUNT(*) FROM GEERXCAT WHERE IDCAT = {0}", idCatalogo);
                }
            }

            // val stays 0 only if the reader has no rows. COUNT(*) without GROUP BY returns one
            // row, so the value read below is the one normally returned.
            int val = 0;

            // Only the command is owned by this using block. The connection returned by
            // GetConnection is not disposed here.
            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                dbCmd.CommandType = CommandType.Text;

                // This using has no braces, so its scope is only the following if. The reader is
                // disposed right after the value is read and before val is returned.
                using (SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd))
                
                if (dr.HasRows)
                {
                    dr.Read();
                    // The count goes through its string form and is parsed back, so a count above
                    // int.MaxValue would make Convert.ToInt32 throw OverflowException.
                    val = Convert.ToInt32(dr[0].ToString());
                }
                return val;
            }
        }

        /// <summary>
        /// Returns the reduced article list for the current company, with rows mapped by
        /// Common.Articolo.GetListaArticoliRidottiFromReader. An article is kept only when it meets
        /// all of these: the article and its MYTPARTI type row both have BDELE 'S'; BINSE_INOCL is
        /// 'S' or NULL, since IFNULL turns NULL into 'S'; and no MYPUSTAR row for the same company
        /// and CSTAT_DARTI has CFUNZ 9101, CRULE 0, CUSER 0 and NRIGA_DSEZI from 0 to 49.
        /// </summary>
        public List<ArticoloRidotto> GetListaArticoliRidotti()
        {
            List<ArticoloRidotto> listaArtRidotti = new List<ArticoloRidotto>();

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(@"SELECT
                                       ANA.OARTI
                                      ,ANA.CARTI
                                      ,ANA.TARTI
                                      ,ANA.CPREC_DARTI
                                      ,ANA.CARTI_SESTE
                                      ,ANA.CSTAT_DARTI
                                      ,ANA.CTIPO_DARTI
                                      ,TPA.CTIPO_DTPAR
                                      ,ANA.CARTI_SLUNG
                                      ,ANA.CCATE_SGESA
                                   FROM 
                                       MYARTMAG ANA 
                                      ,MYTPARTI TPA
                                   WHERE
                                       ANA.CSOCI = @csoci
                                   AND ANA.BDELE = 'S'
                                   AND TPA.CSOCI = @csoci
                                   AND TPA.CTIPO_DARTI = ANA.CTIPO_DARTI
                                   AND TPA.BDELE = 'S'
                                   AND IFNULL(ANA.BINSE_INOCL,'S') = 'S' 
                                   AND NOT EXISTS(SELECT
                                                       1
                                                   FROM
                                                       MYPUSTAR PRU
                                                   WHERE
                                                       PRU.CSOCI = ANA.CSOCI
                                                   AND PRU.CFUNZ = 9101
                                                   AND PRU.CRULE = 0
                                                   AND PRU.CUSER = 0
                                                   AND PRU.NRIGA_DSEZI BETWEEN 0 AND 49
                                                   AND PRU.CSTAT_DARTI = ANA.CSTAT_DARTI
                                                  ) ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // @csoci appears twice in the statement, and in SQLite both uses of the same named
                // parameter take one value, so a single AddParameter covers both.
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The reader goes straight to the mapper. The command is disposed when this return
                // leaves the using block.
                return Common.Articolo.GetListaArticoliRidottiFromReader(SupportDAL.GetDataReader(dbCmd));
            }
        }

        /// <summary>
        /// Lists MYACXART accessory links for the current company. Each code is an optional filter
        /// that is skipped when it equals string.Empty. Two empty strings therefore return every
        /// link of the company, and passing only CodiceInternoArticoloAccessorio finds the articles
        /// that use that accessory. A null argument is not equal to string.Empty, so it still adds
        /// its filter.
        /// </summary>
        public List<ArticoloXAccessoriOAlternativi> GetListaArticoliFromAccessoriXArticolo(string CodiceInternoArticolo, string CodiceInternoArticoloAccessorio)
        {
            List<ArticoloXAccessoriOAlternativi> lista = new List<ArticoloXAccessoriOAlternativi>();
            string sql;

            sql = @"SELECT
                                       ANA.OARTI
                                      ,ANA.OARTI_SACCE
                                      ,ANA.TARTI_XACCE
                                      ,ANA.NLIVE_DCOMP  
                                   FROM
                                       MYACXART ANA
                                   WHERE 
                                       ANA.CSOCI = @csoci ";
            string sqlAccessori = string.Empty;

            // The fragment here and the AddParameter call below use the same condition. If one
            // changes without the other, the statement ends up with a placeholder that has no
            // value, or a value that has no placeholder.
            if (CodiceInternoArticolo != string.Empty)
            {
                sqlAccessori = " AND ANA.OARTI = @oarti";
                SupportDAL.AccodaSQLStatement(ref sql, sqlAccessori);
            }

            // sqlAccessori is reused, so each fragment is added right after it is assigned. The
            // filters end up in order: article code first, then accessory code.
            if (CodiceInternoArticoloAccessorio != string.Empty)
            {
                sqlAccessori = " AND ANA.OARTI_SACCE = @oarti_sacce";
                SupportDAL.AccodaSQLStatement(ref sql, sqlAccessori);
            }

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (CodiceInternoArticolo != string.Empty)
                {
                    SupportDAL.AddParameter(dbCmd, "oarti", CodiceInternoArticolo);
                }

                if (CodiceInternoArticoloAccessorio != string.Empty)
                {
                    SupportDAL.AddParameter(dbCmd, "oarti_sacce", CodiceInternoArticoloAccessorio);
                }

                // Reads rows until Read returns false. Only the command, not this reader, sits in
                // a using block.
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    ArticoloXAccessoriOAlternativi articoli = new ArticoloXAccessoriOAlternativi();
                    // Both sides of the link are new Articolo objects with only CodiceInterno
                    // filled in. Their other fields keep their defaults.
                    articoli.ArtDiRieferimento = new Articolo();
                    articoli.ArtRiferito = new Articolo();
                    // Convert.ToString turns a DBNull column into an empty string rather than
                    // null.
                    articoli.ArtDiRieferimento.CodiceInterno = Convert.ToString(dr["OARTI"]);
                    articoli.ArtRiferito.CodiceInterno = Convert.ToString(dr["OARTI_SACCE"]);
                    articoli.Descrizione = Convert.ToString(dr["TARTI_XACCE"]);
                    // Convert.ToInt32 throws on DBNull, so a NULL NLIVE_DCOMP is checked first and
                    // becomes 9999999.
                    articoli.Livello = dr["NLIVE_DCOMP"] == DBNull.Value ? 9999999 : Convert.ToInt32(dr["NLIVE_DCOMP"]);
                    lista.Add(articoli);
                }
            }
            return lista;
        }

        /// <summary>
        /// Has the same shape as GetListaArticoliFromAccessoriXArticolo but reads MYAAXART, whose
        /// second code column is OARTI_SALTE and whose text column is TARTA_XARTI. Empty strings
        /// skip each filter in the same way, and a NULL NLIVE_DCOMP again becomes 9999999.
        /// </summary>
        public List<ArticoloXAccessoriOAlternativi> GetListArticoliFromAlternativiXArticolo(string CodiceInternoArticolo, string CodiceInternoArticoloAlternativo)
        {
            List<ArticoloXAccessoriOAlternativi> lista = new List<ArticoloXAccessoriOAlternativi>();
            string sql;

            sql = @"SELECT
                                       ANA.OARTI
                                      ,ANA.OARTI_SALTE
                                      ,ANA.TARTA_XARTI
                                      ,ANA.NLIVE_DCOMP  
                                   FROM
                                       MYAAXART ANA
                                   WHERE 
                                       ANA.CSOCI = @csoci ";

            string sqlAccessori = string.Empty;

            if (CodiceInternoArticolo != string.Empty)
            {
                sqlAccessori = " AND ANA.OARTI = @oarti";
                SupportDAL.AccodaSQLStatement(ref sql, sqlAccessori);
            }

            if (CodiceInternoArticoloAlternativo != string.Empty)
            {
                // The @oarti_salte placeholder is bound by the AddParameter call under the
                // matching condition below.
                sqlAccessori = " AND ANA.OARTI_SALTE = @oarti_salte";
                SupportDAL.AccodaSQLStatement(ref sql, sqlAccessori);
            }

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (CodiceInternoArticolo != string.Empty)
                {
                    SupportDAL.AddParameter(dbCmd, "oarti", CodiceInternoArticolo);
                }

                if (CodiceInternoArticoloAlternativo != string.Empty)
                {
                    SupportDAL.AddParameter(dbCmd, "oarti_salte", CodiceInternoArticoloAlternativo);
                }

                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    ArticoloXAccessoriOAlternativi articoli = new ArticoloXAccessoriOAlternativi();
                    articoli.ArtDiRieferimento = new Articolo();
                    articoli.ArtRiferito = new Articolo();
                    articoli.ArtDiRieferimento.CodiceInterno = Convert.ToString(dr["OARTI"]);
                    // OARTI_SALTE goes into ArtRiferito, the same slot the accessory method fills
                    // from OARTI_SACCE, so both lists have the same layout.
                    articoli.ArtRiferito.CodiceInterno = Convert.ToString(dr["OARTI_SALTE"]);
                    articoli.Descrizione = Convert.ToString(dr["TARTA_XARTI"]);
                    articoli.Livello = dr["NLIVE_DCOMP"] == DBNull.Value ? 9999999 : Convert.ToInt32(dr["NLIVE_DCOMP"]);
                    lista.Add(articoli);
                }
            }
            return lista;
        }

        /// <summary>
        /// Returns the colours of one article: MYARXCOL rows for it joined to MYCOLORI for the
        /// description, with BDELE 'S' required on both sides. Rows are ordered by NORDI and then
        /// by colour code, so equal NORDI values still come out in a fixed order. An article with
        /// no matching rows gives an empty list.
        /// </summary>
        public List<ColoreArticolo> GetListaColoriXArticolo(string CodiceInternoArticolo)
        {
            List<ColoreArticolo> listaColori = new List<ColoreArticolo>();

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        AXC.CCOLO
                                       ,COL.TCOLO
                                       ,AXC.NORDI
                                    FROM
                                        MYARXCOL AXC
                                       ,MYCOLORI COL
                                    WHERE
                                        AXC.CSOCI = @csoci
                                    AND AXC.OARTI = @oarti
                                    AND AXC.BDELE = 'S'
                                    AND COL.CSOCI = AXC.CSOCI
                                    AND COL.CCOLO = AXC.CCOLO
                                    AND COL.BDELE = 'S'
                                    ORDER BY
                                        AXC.NORDI
                                       ,AXC.CCOLO", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The article code is bound without any empty-string check, unlike the accessory
                // queries, so an empty code filters on OARTI = ''.
                SupportDAL.AddParameter(dbCmd, "oarti", CodiceInternoArticolo);
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    ColoreArticolo colore = new ColoreArticolo();
                    colore.Codice = Convert.ToString(dr["CCOLO"]);
                    colore.Descrizione = Convert.ToString(dr["TCOLO"]);

                    // Convert.ToInt32 throws on DBNull, so a NULL NORDI becomes 9999999 instead.
                    colore.LivelloDiPreferenza = dr["NORDI"] == DBNull.Value ? 9999999 : Convert.ToInt32(dr["NORDI"]);

                    listaColori.Add(colore);
                }
            }

            return listaColori;
        }

        /// <summary>
        /// With isSoloTaglieNonBloccate false, this returns the one-argument overload's result.
        /// With true, it runs the same size query plus a NOT EXISTS filter that drops sizes blocked
        /// for this article. If anything in that path throws, the catch returns the unfiltered
        /// list, so callers can get blocked sizes back without seeing an error.
        /// </summary>
        public List<TagliaArticolo> GetListaTaglieXArticolo(string CodiceInternoArticolo, bool isSoloTaglieNonBloccate = false)
        {
            if (!isSoloTaglieNonBloccate)
            {
                // A call with one argument binds to the one-parameter overload, not back to this
                // method. C# prefers the candidate that needs no optional parameter filled in, so
                // this is not recursion.
                return GetListaTaglieXArticolo(CodiceInternoArticolo);
            }

            try
            {
                // Sizes come through the article's CNUME_DTAGL: MYARTMAG supplies that value,
                // MYTCNUMR lists the size codes for it with their NORDI, and MYTAGLIE gives each
                // size's TTAGL.
                List<TagliaArticolo> listaTaglie = new List<TagliaArticolo>();

                string sql = @" SELECT
                                        RTA.CTAGL
                                       ,TAG.TTAGL
                                       ,RTA.NORDI
                                    FROM
                                        MYARTMAG ART
                                       ,MYTCNUMR RTA
                                       ,MYTAGLIE TAG
                                    WHERE
                                        ART.CSOCI = @csoci
                                    AND ART.OARTI = @oarti
                                    AND ART.BDELE = 'S'
                                    AND RTA.CSOCI = ART.CSOCI
                                    AND RTA.CNUME_DTAGL = ART.CNUME_DTAGL
                                    AND TAG.CSOCI = RTA.CSOCI
                                    AND TAG.CTAGL = RTA.CTAGL
                                    AND TAG.BDELE = 'S'";

                string statementAggiuntivo = string.Empty;

                // This is always true here, because the false case has already returned.
                if (isSoloTaglieNonBloccate)
                {
                    // Drops a size when MYARXTAG has a row with the same company, OARTI_SMAST
                    // equal to this article, the same CTAGL, and BBLOC_DTAGL 'S'. The \r\n
                    // sequences and runs of spaces in the literal are only whitespace in the SQL
                    // text.
                    statementAggiuntivo = "AND NOT EXISTS (  SELECT\r\n                                                                1\r\n                                                            FROM\r\n                                                                MYARXTAG AXT\r\n                                                            WHERE\r\n                                                            AXT.CSOCI = ART.CSOCI\r\n                                                            AND AXT.OARTI_SMAST = ART.OARTI\r\n                                                            AND AXT.CTAGL = TAG.CTAGL\r\n                                                            AND AXT.BBLOC_DTAGL = 'S'\r\n                                                          )";

                    // This method uses SQLUtility.AccodaSQLStatement, while the rest of the class
                    // uses SupportDAL.AccodaSQLStatement.
                    SQLUtility.AccodaSQLStatement(ref sql, statementAggiuntivo);
                }

                // ORDER BY is added only after the optional NOT EXISTS fragment, because in SQL it
                // must follow the whole WHERE clause.
                statementAggiuntivo = @"ORDER BY
                                           RTA.NORDI
                                          ,RTA.CTAGL";
                SQLUtility.AccodaSQLStatement(ref sql, statementAggiuntivo);


                using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {

                    SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(dbCmd, "oarti", CodiceInternoArticolo);
                    SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                    while (dr.Read())
                    {
                        TagliaArticolo taglia = new TagliaArticolo();
                        taglia.Codice = Convert.ToString(dr["CTAGL"]);
                        taglia.Descrizione = Convert.ToString(dr["TTAGL"]);

                        taglia.LivelloDiPreferenza = dr["NORDI"] == DBNull.Value ? 9999999 : Convert.ToInt32(dr["NORDI"]);

                        listaTaglie.Add(taglia);
                    }
                }

                return listaTaglie;
            }
            catch
            {
                // Any exception from the filtered path lands here. The one-argument overload then
                // runs on a new command, and if that call also fails, its exception reaches the
                // caller.
                return GetListaTaglieXArticolo(CodiceInternoArticolo);
            }

        }

        /// <summary>
        /// Unfiltered size list for one article, with the same joins and ordering as the filtered
        /// overload but no MYARXTAG check. It also serves as that overload's result when it is not
        /// asked to filter or when its query fails.
        /// </summary>
        public List<TagliaArticolo> GetListaTaglieXArticolo(string CodiceInternoArticolo)
        {
            List<TagliaArticolo> listaTaglie = new List<TagliaArticolo>();

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RTA.CTAGL
                                       ,TAG.TTAGL
                                       ,RTA.NORDI
                                    FROM
                                        MYARTMAG ART
                                       ,MYTCNUMR RTA
                                       ,MYTAGLIE TAG
                                    WHERE
                                        ART.CSOCI = @csoci
                                    AND ART.OARTI = @oarti
                                    AND ART.BDELE = 'S'
                                    AND RTA.CSOCI = ART.CSOCI
                                    AND RTA.CNUME_DTAGL = ART.CNUME_DTAGL
                                    AND TAG.CSOCI = RTA.CSOCI
                                    AND TAG.CTAGL = RTA.CTAGL
                                    AND TAG.BDELE = 'S'
                                    ORDER BY
                                        RTA.NORDI
                                       ,RTA.CTAGL", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(dbCmd, "oarti", CodiceInternoArticolo);
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    TagliaArticolo taglia = new TagliaArticolo();
                    taglia.Codice = Convert.ToString(dr["CTAGL"]);
                    taglia.Descrizione = Convert.ToString(dr["TTAGL"]);

                    taglia.LivelloDiPreferenza = dr["NORDI"] == DBNull.Value ? 9999999 : Convert.ToInt32(dr["NORDI"]);

                    listaTaglie.Add(taglia);
                }
            }

            return listaTaglie;
        }

        public List<Saldo> GetSaldi(Articolo pArticolo, Lotto pLotto, string CodiceColore, string CodiceTaglia, string CodiceFondo, string CodiceForma)
        {
            List<Saldo> saldi = new List<Saldo>();

            string sql = @"SELECT
                                         SAL.CPVEN
                                        ,SAL.CTIPO_DLOTT
                                        ,SAL.CLOTT    
                                        ,SAL.OARTI
                                        ,SAL.CUSOX_DMAGA
                                        ,SAL.CPVEN
                                        ,PVE.TPVEN
                                        ,SAL.NVALO_DDISP
                                        ,SAL.NVALO_DSALD
                                        ,SAL.CCOLO
                                        ,SAL.CTAGL
                                        ,SAL.CFOND    
                                        ,SAL.CFORM
                                     FROM
                                         MYSALTRE SAL
                                        ,MYPUNVEN PVE
                                     WHERE
                                         SAL.CSOCI = @csoci
                                     AND SAL.OARTI = @oarti
                                     AND PVE.CSOCI = SAL.CSOCI
                                     AND PVE.CPVEN = SAL.CPVEN";

            string statementAggiuntivo = string.Empty;

            // The lot type and lot code filters are added together, and only when
            // Lotto.IsLottoValorizzato accepts pLotto. A lot it rejects adds neither filter.
            if (Lotto.IsLottoValorizzato(pLotto))
            {
                DALParametro parTipoLotto = new
                     DALParametro("CTIPO_DLOTT",
                                   pLotto.TipoLotto,
                                   TipoRicercaStringa.UgualeA,
                                  "SAL");

                // GetSQLStatement receives this.Ambiente and the DALParametro but never dbCmd, and
                // no AddParameter call follows for these filters.
                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parTipoLotto, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);

                DALParametro parLotto = new
                     DALParametro("CLOTT",
                                   pLotto.CodiceLotto,
                                   TipoRicercaStringa.UgualeA,
                                  "SAL");

                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parLotto, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);
            }

            // IsNullOrEmpty lets both null and "" skip this filter, and the same holds for
            // CodiceTaglia, CodiceFondo and CodiceForma below.
            if (!string.IsNullOrEmpty(CodiceColore))
            {
                DALParametro parColore = new
                     DALParametro("CCOLO",
                                   CodiceColore,
                                   TipoRicercaStringa.UgualeA,
                                  "SAL");

                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parColore, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);

            }

            if (!string.IsNullOrEmpty(CodiceTaglia))
            {
                DALParametro parTaglia = new
                     DALParametro("CTAGL",
                                  CodiceTaglia,
                                  TipoRicercaStringa.UgualeA,
                                  "SAL");

                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parTaglia, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);
            }

            if (!string.IsNullOrEmpty(CodiceFondo))
            {
                DALParametro parFondo = new
                     DALParametro("CFOND",
                                  CodiceFondo,
                                  TipoRicercaStringa.UgualeA,
                                  "SAL");

                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parFondo, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);
            }

            if (!string.IsNullOrEmpty(CodiceForma))
            {
                DALParametro parForma = new
                     DALParametro("CFORM",
                                  CodiceForma,
                                  TipoRicercaStringa.UgualeA,
                                  "SAL");

                statementAggiuntivo = SupportDAL.GetSQLStatement(this.Ambiente, parForma, false);

                SupportDAL.AccodaSQLStatement(ref sql, statementAggiuntivo);
            }

            // This is added after every optional filter so that ORDER BY follows the complete
            // WHERE clause.
            SupportDAL.AccodaSQLStatement(ref sql, @"ORDER BY SAL.CPVEN, SAL.CUSOX_DMAGA");

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Only @csoci and @oarti are bound on the command. The optional filters come only
                // from the text fragments added above.
                SupportDAL.AddParameter(dbCmd, "oarti", pArticolo.CodiceInterno);

                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);

                while (dr.Read())
                {
                    Saldo saldo = new Saldo();
                    saldo.CodiceInternoArticolo = Convert.ToString(dr["OARTI"]);
                    saldo.CodicePuntoVendita = Convert.ToString(dr["CPVEN"]);
                    saldo.DescrizionePuntoVendita = Convert.ToString(dr["TPVEN"]);

                    // Each balance gets its own new Lotto built from the row's CTIPO_DLOTT and
                    // CLOTT, separate from the pLotto passed in.
                    Lotto lottoSaldo = new Lotto();
                    lottoSaldo.TipoLotto = Convert.ToString(dr["CTIPO_DLOTT"]);
                    lottoSaldo.CodiceLotto = Convert.ToString(dr["CLOTT"]);
                    saldo.LottoSaldo = lottoSaldo;

                    saldo.CodiceUsoMagazzino = Convert.ToString(dr["CUSOX_DMAGA"]);
                    // Convert.ToDecimal throws on DBNull, so a NULL NVALO_DDISP or NVALO_DSALD
                    // makes the whole call throw. The text columns instead become empty strings
                    // through Convert.ToString.
                    saldo.ValoreDisponibilita = Convert.ToDecimal(dr["NVALO_DDISP"]);
                    saldo.ValoreGiacenza = Convert.ToDecimal(dr["NVALO_DSALD"]);
                    saldo.CodiceColore = Convert.ToString(dr["CCOLO"]);
                    saldo.CodiceTaglia = Convert.ToString(dr["CTAGL"]);
                    saldo.CodiceFondo = Convert.ToString(dr["CFOND"]);
                    saldo.CodiceForma = Convert.ToString(dr["CFORM"]);

                    saldi.Add(saldo);
                }
               
            }

            return saldi;
        }

        /// <summary>
        /// Returns every colour of the current company with BDELE 'S', ordered by CCOLO.
        /// LivelloDiPreferenza is left unset, unlike in GetListaColoriXArticolo, because this query
        /// reads no NORDI.
        /// </summary>
        public List<ColoreArticolo> GetListaColori()
        {
            List<ColoreArticolo> listaColori = new List<ColoreArticolo>();

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        COL.CCOLO
                                       ,COL.TCOLO
                                    FROM
                                        MYCOLORI COL
                                    WHERE
                                        COL.CSOCI = @csoci
                                    AND COL.BDELE = 'S'
                                    ORDER BY
                                        COL.CCOLO", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    ColoreArticolo colore = new ColoreArticolo();
                    colore.Codice = Convert.ToString(dr["CCOLO"]);
                    colore.Descrizione = Convert.ToString(dr["TCOLO"]);

                    listaColori.Add(colore);
                }
            }

            return listaColori;
        }

        /// <summary>
        /// Returns every size of the current company from MYTAGLIE with BDELE 'S', ordered by
        /// CTAGL. As in GetListaColori, LivelloDiPreferenza is left unset because no NORDI is
        /// selected.
        /// </summary>
        public List<TagliaArticolo> GetListaTaglie()
        {
            List<TagliaArticolo> listaTaglie = new List<TagliaArticolo>();

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        TAG.CTAGL
                                       ,TAG.TTAGL
                                    FROM
                                        MYTAGLIE TAG
                                    WHERE
                                        TAG.CSOCI = @csoci
                                    AND TAG.BDELE = 'S'
                                    ORDER BY
                                        TAG.CTAGL", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    TagliaArticolo taglia = new TagliaArticolo();
                    taglia.Codice = Convert.ToString(dr["CTAGL"]);
                    taglia.Descrizione = Convert.ToString(dr["TTAGL"]);

                    listaTaglie.Add(taglia);
                }
            }

            return listaTaglie;
        }
    }
}
