/*
 * Reads logistics lookup data from a local SQLite database: delivery rounds, transports, carriers,
 * warehouses, sales points, delivery days, units of measure, storage categories, nations, regions,
 * provinces and zones. Each query is limited to the current user's company code (CSOCI). Each
 * method builds a command on the connection that SQLiteSingleConnection returns for the
 * environment's connection string, binds parameters through SupportDAL.AddParameter, and maps each
 * reader row into entity objects. Optional filters take two forms: fixed SQL using "@p IS NULL OR
 * column = @p", or SQL assembled from appended fragments. With the second form, a parameter must
 * be bound exactly when its fragment was appended. The class keeps no state besides the
 * environment.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.Common;
using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Implements ILogisticaDAL. Each method opens its own command and reader, so calls are
    /// independent and may run in any order.
    /// </summary>
    public class LogisticaDAL : ILogisticaDAL
    {
        /// <summary>
        /// Supplies the connection string and the current user's company code that the queries
        /// filter on. The exception is GetGiorniXGiro, which uses the environment passed to it
        /// instead.
        /// </summary>
        private IAmbiente Ambiente;

        /// <summary>
        /// Keeps the environment for later queries and asks for the shared connection once up
        /// front.
        /// </summary>
        public LogisticaDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;

            // The returned connection is not kept. Every method calls GetConnection again with the
            // same connection string when it builds its command.
            SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);
        }

        /// <summary>
        /// Returns delivery rounds as code/description/preference-level triples, ordered by code.
        /// The company filter always applies, and the round code is an optional exact match.
        /// </summary>
        public List<CoppiaValori> GetGiriDiConsegna(string codiceGiroDiConsegna)
        {
            List<CoppiaValori> giriConsegna = new List<CoppiaValori>();

            // IFNULL turns a missing NLIVE_DPREF into 0, so the Convert.ToInt32 below always
            // receives a number and never a database null.
            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CGIRO_DCONS         AS CODICE
                                            ,TB1.TGIRO_DCONS        AS DESCRIZIONE
                                            ,IFNULL(TB1.NLIVE_DPREF,0) AS NLIVE_DPREF
                                        FROM
                                            MYGIRCON TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @cgiro_dcons IS NULL
                                             OR TB1.CGIRO_DCONS = @cgiro_dcons
                                            )
                                        ORDER BY
                                            TB1.CGIRO_DCONS", 
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // If this binds as SQL NULL, the "@cgiro_dcons IS NULL" branch makes the clause
                // true and every round of the company is returned. Otherwise only the round with
                // exactly this code is returned, giving zero or one row per code.
                SupportDAL.AddParameter(comando, "cgiro_dcons", codiceGiroDiConsegna);

                // The using statement wraps only the while loop below, so the reader is disposed
                // before the list is returned. The command stays open until the outer using ends.
                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    giriConsegna.Add(new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                      , Convert.ToString(reader["DESCRIZIONE"])
                                                      , Convert.ToInt32(reader["NLIVE_DPREF"])));
                }

                return giriConsegna;
            }
        }

        /// <summary>
        /// Returns transports as code/description pairs, ordered by CTRAS. It uses the same
        /// optional-code pattern as GetGiriDiConsegna, but there is no preference level.
        /// </summary>
        public List<CoppiaValori> GetTrasporti(string codiceTrasporto)
        {
            List<CoppiaValori> trasporti = new List<CoppiaValori>();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CTRAS AS CODICE
                                           ,TB1.TTRAS AS DESCRIZIONE
                                        FROM
                                            MYTRASPO TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @ctras IS NULL
                                             OR TB1.CTRAS = @ctras
                                            )
                                        ORDER BY
                                            TB1.CTRAS", 
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci",this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Binding a code narrows the result to that transport. Binding SQL NULL keeps
                // every transport of the company.
                SupportDAL.AddParameter(comando, "ctras",codiceTrasporto);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    trasporti.Add(new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                    , Convert.ToString(reader["DESCRIZIONE"])));
                }

                return trasporti;
            }
        }

        /// <summary>
        /// Returns carriers for the company, ordered by carrier code. The optional filter matches
        /// the internal code CANAG, not the carrier code CVETT, so one internal code can return
        /// several carriers.
        /// </summary>
        public List<Vettore> GetVettori(string codiceInternoVettore)
        {

            List<Vettore> vettori = new List<Vettore>();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CVETT
                                           ,TB1.CANAG
                                           ,TB1.BPEFI_OPEGI
                                           ,TB1.TRASO
                                           ,TB1.RNOME
                                           ,TB1.RCOGN
                                           ,TB1.CALLE
                                           ,TB1.CDIVI
                                           ,TB1.DAGGI
                                        FROM
                                            MYVETTOR TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @canag IS NULL
                                             OR TB1.CANAG = @canag
                                            )
                                        ORDER BY
                                            TB1.CVETT",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(comando, "canag", codiceInternoVettore);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    // A fresh Vettore is created per row, so each list entry is a separate object.
                    Vettore vettore = new Vettore();
                    vettore.CodiceInterno = Convert.ToString(reader["CANAG"]);
                    vettore.Codice = Convert.ToString(reader["CVETT"]);
                    vettore.Cognome = Convert.ToString(reader["RCOGN"]);
                    // Only the exact text "S" maps to true. Any other value maps to false, and so
                    // does a database null, because Convert.ToString turns DBNull into an empty
                    // string.
                    vettore.isPersonaFisicaOGiuridica = Convert.ToString(reader["BPEFI_OPEGI"]) == "S" ? true : false;
                    vettore.Nome = Convert.ToString(reader["RNOME"]);
                    vettore.RagioneSociale = Convert.ToString(reader["TRASO"]);

                    vettori.Add(vettore);
                }

                return vettori;
            }
        }

        /// <summary>
        /// Looks up one carrier by carrier code (CVETT) within the company. Unlike GetVettori, it
        /// returns null rather than an empty result when nothing matches.
        /// </summary>
        public Vettore GetVettoreFromCodiceVettore(string codiceVettore)
        {
            Vettore vettori = new Vettore();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CVETT
                                           ,TB1.CANAG
                                           ,TB1.BPEFI_OPEGI
                                           ,TB1.TRASO
                                           ,TB1.RNOME
                                           ,TB1.RCOGN
                                           ,TB1.CALLE
                                           ,TB1.CDIVI
                                           ,TB1.DAGGI
                                        FROM
                                            MYVETTOR TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND TB1.CVETT = @cvett
                                        ORDER BY
                                            TB1.CVETT",
                                       SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(comando, "cvett", codiceVettore);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                if (reader.HasRows)
                {
                    reader.Read();
                    
                    vettori.CodiceInterno = Convert.ToString(reader["CANAG"]);
                    vettori.Codice = Convert.ToString(reader["CVETT"]);
                    vettori.Cognome = Convert.ToString(reader["RCOGN"]);
                    vettori.isPersonaFisicaOGiuridica = Convert.ToString(reader["BPEFI_OPEGI"]) == "S" ? true : false;
                    vettori.Nome = Convert.ToString(reader["RNOME"]);
                    vettori.RagioneSociale = Convert.ToString(reader["TRASO"]);
                }
                else
                {
                    // Discards the empty object created at the top, so a missing carrier comes
                    // back as null.
                    vettori = null;
                }

                return vettori;
            }
        }

        /// <summary>
        /// Returns the company's default picking warehouse. MYSOCIET supplies the warehouse type
        /// and code, and the joined MYMAGAZZ row supplies its use type, sales point and
        /// description.
        /// </summary>
        public Magazzino GetMagazzinoPrelievoDefaultXSocieta()
        {
            Magazzino magazzinoPrelievoDefault = new Magazzino();

            // The implicit join matches the warehouse by company, type and code. If the company
            // row is missing, or it points at a warehouse that does not exist, no row comes back.
            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                             TB1.CTIPO_DMAGA_D
                                            ,TB1.CMAGA_DDEFA
                                            ,MAG.CUSOX_DMAGA
                                            ,MAG.CPVEN 
                                            ,MAG.TMAGA
                                        FROM
                                             MYSOCIET TB1
                                            ,MYMAGAZZ MAG
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND MAG.CSOCI = TB1.CSOCI
                                        AND MAG.CTIPO_DMAGA = TB1.CTIPO_DMAGA_D
                                        AND MAG.CMAGA = TB1.CMAGA_DDEFA",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    magazzinoPrelievoDefault.TipoMagazzino = Convert.ToString(reader["CTIPO_DMAGA_D"]);
                    magazzinoPrelievoDefault.CodiceMagazzino = Convert.ToString(reader["CMAGA_DDEFA"]);
                    magazzinoPrelievoDefault.TipoUsoMagazzino = Convert.ToString(reader["CUSOX_DMAGA"]);
                    magazzinoPrelievoDefault.PuntoVendita = Convert.ToString(reader["CPVEN"]);
                    magazzinoPrelievoDefault.DescrizioneMagazzino = Convert.ToString(reader["TMAGA"]); 
                      
                }

                return magazzinoPrelievoDefault;
            }
        }

        /// <summary>
        /// The sales-point and "used for search" filters are always bound, as SQL NULL when unused.
        /// The value bound decides how each optional clause behaves.
        /// </summary>
        public List<CoppiaValori> GetPuntiVendita(string codicePuntoVendita, Boolean IsSoloUsatiXricerca)
        {
            // Filled with code/description pairs from MYPUNVEN, ordered by CPVEN.
            List<CoppiaValori> pvendita = new List<CoppiaValori>();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CPVEN AS CODICE
                                           ,TB1.TPVEN AS DESCRIZIONE
                                        FROM
                                            MYPUNVEN TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @cpven IS NULL
                                             OR TB1.CPVEN = @cpven
                                            )
                                        AND (    @busat_xrice IS NULL
                                             OR TB1.BUSAT_XRICE = @busat_xrice
                                            )
                                        ORDER BY
                                            TB1.CPVEN",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // AddParameter binds an empty string as SQL NULL, so for a null or empty code
                // the "@cpven IS NULL" branch applies.
                if (string.IsNullOrEmpty(codicePuntoVendita))
                {
                    SupportDAL.AddParameter(comando, "cpven", string.Empty);
                }
                else
                {
                    SupportDAL.AddParameter(comando, "cpven", codicePuntoVendita);
                }
                // When true, only sales points with BUSAT_XRICE equal to "S" are kept. Otherwise
                // SQL NULL is bound, which disables the same clause.
                if (IsSoloUsatiXricerca)
                {
                    SupportDAL.AddParameter(comando, "busat_xrice", "S");
                }
                else
                {
                    SupportDAL.AddParameter(comando, "busat_xrice", string.Empty);
                }

                // The reader is opened only after all three parameters are bound, because the SQL
                // references each of them.
                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    pvendita.Add(new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                , Convert.ToString(reader["DESCRIZIONE"])));
                }

                return pvendita;
            }
        }

        public List<Magazzino> GetMagazzini(string CodicePuntoVendita, string TipoUsoMagazzino)
        {
            Magazzino magazzino = null;
            List<Magazzino> magazzini = new List<Magazzino>();

            using (var comando = SQLiteUtility.SQLiteCommand(@"     SELECT
                                            MAG.CTIPO_DMAGA
                                           ,MAG.CMAGA
                                           ,MAG.CUSOX_DMAGA
                                           ,MAG.CPVEN
                                           ,MAG.TMAGA
                                        FROM
                                            MYMAGAZZ MAG
                                        WHERE
                                            MAG.CSOCI = @csoci
                                        AND (  @cusox_dmaga IS NULL
                                             OR MAG.CUSOX_DMAGA = @cusox_dmaga
                                            )
                                        AND (   @cpven IS NULL
                                             OR MAG.CPVEN = @cpven
                                            )
                                        ORDER BY
                                            MAG.CTIPO_DMAGA
                                           ,MAG.CMAGA",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The two optional filters combine with AND. For example, use type "X" with a null
                // sales point returns every warehouse of use type "X" at any sales point.
                SupportDAL.AddParameter(comando, "cusox_dmaga", TipoUsoMagazzino);
                SupportDAL.AddParameter(comando, "cpven", CodicePuntoVendita);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    // A new Magazzino per row. Reusing one object would leave every list entry
                    // pointing at the last row.
                    magazzino = new Magazzino();
                    magazzino.TipoMagazzino = Convert.ToString(reader["CTIPO_DMAGA"]);
                    magazzino.CodiceMagazzino = Convert.ToString(reader["CMAGA"]);
                    magazzino.TipoUsoMagazzino = Convert.ToString(reader["CUSOX_DMAGA"]);
                    magazzino.PuntoVendita = Convert.ToString(reader["CPVEN"]);
                    magazzino.DescrizioneMagazzino = Convert.ToString(reader["TMAGA"]);

                    magazzini.Add(magazzino);
                }

                return magazzini;
            }
        }

        /// <summary>
        /// Returns the seven delivery-day flags of a round at a sales point. Round and sales point
        /// are required exact matches here, not optional filters.
        /// </summary>
        public GiorniSettimanaAbilitati GetGiorniXGiro(IAmbiente Ambiente, string CodicePuntoVendita, string CodiceGiroDiConsegna)
        {
            // Starts with every flag at its default. Both branches below set all seven flags
            // before the method returns.
            GiorniSettimanaAbilitati retVal = new GiorniSettimanaAbilitati();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                       RIG.BGIOR_DCONS_1
                                      ,RIG.BGIOR_DCONS_2
                                      ,RIG.BGIOR_DCONS_3
                                      ,RIG.BGIOR_DCONS_4
                                      ,RIG.BGIOR_DCONS_5
                                      ,RIG.BGIOR_DCONS_6
                                      ,RIG.BGIOR_DCONS_7
                                  FROM
                                       MYGICXGC RIG
                                  WHERE
                                       RIG.CSOCI = @csoci
                                   AND RIG.CGIRO_DCONS = @cgiro_dcons
                                   AND RIG.cpven = @cpven",
                                      SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Reads the connection string and company code from the Ambiente argument, which
                // hides the field of the same name. Passing a different environment queries a
                // different connection or company.
                SupportDAL.AddParameter(comando, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(comando, "cgiro_dcons", CodiceGiroDiConsegna);
                SupportDAL.AddParameter(comando, "cpven", CodicePuntoVendita);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                if (reader.HasRows)
                {
                    // Only the first matching row is used when more than one exists.
                    reader.Read();

                    // Column BGIOR_DCONS_n feeds IsAbilitaton for n from 1 to 7. Only "S" enables
                    // a day, and a null or any other value disables it.
                    retVal.IsAbilitato1 = Convert.ToString(reader["BGIOR_DCONS_1"]) == "S" ? true : false;
                    retVal.IsAbilitato2 = Convert.ToString(reader["BGIOR_DCONS_2"]) == "S" ? true : false;
                    retVal.IsAbilitato3 = Convert.ToString(reader["BGIOR_DCONS_3"]) == "S" ? true : false;
                    retVal.IsAbilitato4 = Convert.ToString(reader["BGIOR_DCONS_4"]) == "S" ? true : false;
                    retVal.IsAbilitato5 = Convert.ToString(reader["BGIOR_DCONS_5"]) == "S" ? true : false;
                    retVal.IsAbilitato6 = Convert.ToString(reader["BGIOR_DCONS_6"]) == "S" ? true : false;
                    retVal.IsAbilitato7 = Convert.ToString(reader["BGIOR_DCONS_7"]) == "S" ? true : false;
                }
                else
                {
                    // With no configuration row for this round and sales point, all seven days
                    // count as enabled rather than disabled.
                    retVal.IsAbilitato1 = retVal.IsAbilitato2 = retVal.IsAbilitato3 = retVal.IsAbilitato4 = retVal.IsAbilitato5 = retVal.IsAbilitato6 = retVal.IsAbilitato7 = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns units of measure with their number of decimals, ordered by code. A null or empty
        /// code returns every unit of the company.
        /// </summary>
        public List<UnitaDiMisura> GetUnitaDiMisura(string codiceUnitaMisura = null)
        {
            List<UnitaDiMisura> unitamisura = new List<UnitaDiMisura>();
            String comandoSql;


            comandoSql = @"     SELECT
                                            ANA.CUNMI
                                           ,ANA.TUNMI
										   ,ANA.NDECI
                                        FROM
                                            MYUNIMIS ANA
                                        WHERE
                                            ANA.CSOCI = @csoci";
            // The WHERE clause is extended before ORDER BY is appended, because SQL requires the
            // filter to come before the ordering.
            if (!string.IsNullOrEmpty(codiceUnitaMisura))
            {
                SupportDAL.AccodaSQLStatement(ref comandoSql, " AND ANA.CUNMI = @cunmi ");
            }
            // Appended in both cases, so the statement always ends with the ordering.
            SupportDAL.AccodaSQLStatement(ref comandoSql, " ORDER BY ANA.CUNMI");

            using (var comando = SQLiteUtility.SQLiteCommand(comandoSql, 
                                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Uses the same test as the SQL extension above. The @cunmi parameter is bound
                // only when the query text references it.
                if (!string.IsNullOrEmpty(codiceUnitaMisura))
                {
                    SupportDAL.AddParameter(comando, "cunmi", codiceUnitaMisura);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    UnitaDiMisura ums = new UnitaDiMisura()
                    {
                        Codice = Convert.ToString(reader["CUNMI"]),
                        Descrizione = Convert.ToString(reader["TUNMI"]),
                        NrDecimali = Convert.ToInt32(reader["NDECI"])
                    };

                    unitamisura.Add(ums);
                }
            }

            return unitamisura;
        }

        /// <summary>
        /// Returns storage categories ordered by code, each with its preference level. It uses the
        /// same optional-code pattern as the other lookup lists.
        /// </summary>
        public List<CoppiaValori> GetCategorieDiStoccaggio(string codiceCategoriaDiStoccaggio)
        {
            List<CoppiaValori> categorieDiStoccaggio = new List<CoppiaValori>();

            using (var comando = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CCATE_SSTOC AS CODICE
                                           ,TB1.TCATE_SSTOC AS DESCRIZIONE
                                           ,TB1.NLIVE_DPREF AS LIVELLO_PREFERENZA
                                        FROM
                                            MYCATSTO TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @ccate_sstoc IS NULL
                                             OR TB1.CCATE_SSTOC = @ccate_sstoc
                                            )
                                        ORDER BY
                                            TB1.CCATE_SSTOC",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(comando, "ccate_sstoc", codiceCategoriaDiStoccaggio);

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    // Built with the parameterless constructor and filled property by property.
                    // Unlike the delivery-round list, the preference level comes from
                    // SQLUtility.GetIntWithNulleq0 rather than an IFNULL in the SQL.
                    CoppiaValori categoriaSto = new CoppiaValori();

                    categoriaSto.Codice = SQLUtility.GetString(reader["CODICE"],false);
                    categoriaSto.Descrizione = SQLUtility.GetString(reader["DESCRIZIONE"], false);
                    categoriaSto.LivelloDiPreferenza = SQLUtility.GetIntWithNulleq0(reader["LIVELLO_PREFERENZA"], false);

                    categorieDiStoccaggio.Add(categoriaSto);
                }
            }

            return categorieDiStoccaggio;
        }

        /// <summary>
        /// Returns nations ordered by code, with coordinates. The optional filters are the nation
        /// code, a region and a province that must exist under the nation, and an agent list and
        /// client that must have an address in the nation.
        /// </summary>
        public List<CoppiaValori> GetNazioni(string codiceProvincia, string codiceRegione, string codiceNazione, List<Agente> la, string CodiceInternoCliente, string CodiceIndirizzoCliente)
        {
            List<CoppiaValori> nazioni = new List<CoppiaValori>();

            // Only the nation code uses the "@cnazi IS NULL OR" form. The other filters are added
            // below as EXISTS fragments.
            string querySql = @"SELECT
                                            TB1.CNAZI AS CODICE
                                           ,TB1.RNAZI AS DESCRIZIONE
                                           ,TB1.QCOOX AS QCOOX
                                           ,TB1.QCOOY AS QCOOY
                                           ,TB1.QRAGG_DCOOR AS QRAGG_DCOOR
                                        FROM
                                            MYNAZION TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @cnazi IS NULL
                                             OR TB1.CNAZI = @cnazi
                                            )";

            string subQuerySql = String.Empty;

            Boolean Filtra = false;

            // The client-address subquery is built when at least one agent is given or a client
            // code is present. A null list and an empty list both count as no agents.
            if ((la != null && la.Count > 0) || !String.IsNullOrEmpty(CodiceInternoCliente))
            {
                Filtra = true;
            }

            if (Filtra)
            {
                // INDEXED BY makes SQLite use the named index. If that index is missing or cannot
                // serve this query, preparing the statement fails instead of falling back to a
                // scan.
                subQuerySql = @"AND EXISTS ( SELECT
                                                               1
                                                            FROM
                                                                MYINDCLI INC INDEXED BY MYINDCLI_UD05
                                                            WHERE
                                                                INC.CSOCI = TB1.CSOCI
                                                            AND INC.CNAZI = TB1.CNAZI
                                                            AND INC.BDELE_SCLIE = 'S'
                                                            AND INC.BDELE_SINDI = 'S'";

                // Restricts the addresses to those whose agent is in the given list.
                if (la != null && la.Count > 0)
                {
                    String AndCnazi_sagen = string.Empty;
                    AndCnazi_sagen = "AND INC.CANAG_SAGEN IN ";
                    SupportDAL.AccodaSQLStatement(ref subQuerySql,AndCnazi_sagen);

                    // The agent IN-list text comes from SQLUtility.GetFiltroAgenti and is spliced
                    // into the SQL text, not bound as parameters.
                    String ListaAgenti = SQLUtility.GetFiltroAgenti(la);
                    SupportDAL.AccodaSQLStatement(ref subQuerySql, ListaAgenti);
                }

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AccodaSQLStatement(ref subQuerySql, "AND INC.CANAG_SCLIE = @canag_sclie");
                    // The address code narrows the search only together with a client code. An
                    // address code without a client is ignored.
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AccodaSQLStatement(ref subQuerySql, "AND INC.CINDI_DCLIE = @cindi_dclie");
                    }
                }
                // Closes the EXISTS opened above, after all optional conditions have been
                // appended.
                SupportDAL.AccodaSQLStatement(ref subQuerySql, ")");
            }

            // When no filtering applies, subQuerySql is still the empty string and is appended as
            // such.
            SupportDAL.AccodaSQLStatement(ref querySql, subQuerySql);

            // Keeps only nations that contain an active region (BDELE = 'S') with the given code.
            if (!String.IsNullOrEmpty(codiceRegione))
            {
                string AndCregi = string.Empty;

                AndCregi = "AND EXISTS ( SELECT\r\n                                                        1\r\n                                                    FROM\r\n                                                        MYREGION REG\r\n                                                    WHERE\r\n                                                        REG.CSOCI = TB1.CSOCI\r\n                                                    AND REG.CNAZI = TB1.CNAZI\r\n                                                    AND REG.CREGI = @cregi\r\n                                                    AND REG.BDELE = 'S') ";

                SupportDAL.AccodaSQLStatement(ref querySql, AndCregi);
            }

            // Keeps only nations that have an active region containing an active province with the
            // given code. Region and province filters can both apply, and each is checked on its
            // own.
            if (!String.IsNullOrEmpty(codiceProvincia))
            {
                string AndCprov = string.Empty;

                AndCprov = @"AND EXISTS ( SELECT
                                                               1
                                                            FROM
                                                                MYREGION REG
                                                               ,MYPROVIN PRO
                                                            WHERE
                                                                REG.CSOCI = TB1.CSOCI
                                                            AND REG.CNAZI = TB1.CNAZI
                                                            AND REG.BDELE = 'S'
                                                            AND PRO.CSOCI = REG.CSOCI
                                                            AND PRO.CREGI = REG.CREGI
                                                            AND PRO.CPROV = @cprov
                                                            AND PRO.BDELE = 'S') ";

                SupportDAL.AccodaSQLStatement(ref querySql, AndCprov);
            }

            // Appended after every conditional fragment, so the ordering closes the statement
            // whichever filters were added.
            SupportDAL.AccodaSQLStatement(ref querySql, "ORDER BY TB1.CNAZI");

            using (var comando = SQLiteUtility.SQLiteCommand(querySql,
                                                    SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Always bound, because the base query always references @cnazi.
                SupportDAL.AddParameter(comando, "cnazi", codiceNazione);

                // Parameters are bound under the same conditions that appended their fragments.
                // For example, with two agents, client "C1" and no address, only canag_sclie is
                // bound here and cindi_dclie is left out.
                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AddParameter(comando, "canag_sclie", CodiceInternoCliente);
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AddParameter(comando, "cindi_dclie", CodiceIndirizzoCliente);
                    }
                }

                if (!String.IsNullOrEmpty(codiceRegione))
                {
                    SupportDAL.AddParameter(comando, "cregi", codiceRegione);
                }

                if (!String.IsNullOrEmpty(codiceProvincia))
                {
                    SupportDAL.AddParameter(comando, "cprov", codiceProvincia);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    CoppiaValori cp = new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                , Convert.ToString(reader["DESCRIZIONE"]));

                    // Coordinates are read from the same reader row. The query selects QCOOX,
                    // QCOOY and QRAGG_DCOOR under those names, as the regions and provinces
                    // queries do.
                    cp.Coordinate = Common.Logistica.GetDatiGeograficiFromDataReader(reader);

                    nazioni.Add(cp);

                }

                return nazioni;
            }
        }

        /// <summary>
        /// Returns active regions ordered by code, with coordinates. It follows the same scheme as
        /// GetNazioni: optional region and nation codes, a client/agent EXISTS on addresses in the
        /// region, and a province EXISTS.
        /// </summary>
        public List<CoppiaValori> GetRegioni(string codiceProvincia, string codiceRegione, string codiceNazione, List<Agente> la, string CodiceInternoCliente, string CodiceIndirizzoCliente)
        {
            List<CoppiaValori> regioni = new List<CoppiaValori>();

            // Unlike the nations query, regions must be active (BDELE = 'S') to be listed.
            String QuerySql = @"SELECT
                                            TB1.CREGI AS CODICE
                                           ,TB1.RREGI AS DESCRIZIONE
                                           ,TB1.QCOOX AS QCOOX
                                           ,TB1.QCOOY AS QCOOY
                                           ,TB1.QRAGG_DCOOR AS QRAGG_DCOOR
                                        FROM
                                            MYREGION TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND TB1.BDELE = 'S'
                                        AND (    @cregi IS NULL
                                             OR TB1.CREGI = @cregi
                                            )
                                        AND (    @cnazi IS NULL
                                             OR TB1.CNAZI = @cnazi
                                            ) ";

            Boolean Filtra = false;

            String AndCprov = string.Empty;

            if ((la != null && la.Count > 0) || !String.IsNullOrEmpty(CodiceInternoCliente))
            {
                Filtra = true;
            }
            if (Filtra)
            {
                // The address subquery matches on region (INC.CREGI) and forces index
                // MYINDCLI_UD06, where the nations query uses UD05.
                AndCprov = @"AND EXISTS ( SELECT
                                                               1
                                                            FROM
                                                                MYINDCLI INC INDEXED BY MYINDCLI_UD06
                                                            WHERE
                                                                INC.CSOCI = TB1.CSOCI
                                                            AND INC.CREGI = TB1.CREGI
                                                            AND INC.BDELE_SCLIE = 'S'
                                                            AND INC.BDELE_SINDI = 'S'";

                if (la != null && la.Count > 0)
                {
                    String AndCnazi_sagen = string.Empty;

                    AndCnazi_sagen = "AND INC.CANAG_SAGEN IN ";

                    SupportDAL.AccodaSQLStatement(ref AndCprov, AndCnazi_sagen);

                    String ListaAgenti = SQLUtility.GetFiltroAgenti(la);

                    SupportDAL.AccodaSQLStatement(ref AndCprov, ListaAgenti);
                }

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AccodaSQLStatement(ref AndCprov, "AND INC.CANAG_SCLIE = @canag_sclie");
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AccodaSQLStatement(ref AndCprov, "AND INC.CINDI_DCLIE = @cindi_dclie");
                    }
                }
                SupportDAL.AccodaSQLStatement(ref AndCprov, ")");
            }

            // AndCprov is appended here before it is reused for the province fragment below, so
            // overwriting it afterwards does not lose the client filter.
            SupportDAL.AccodaSQLStatement(ref QuerySql, AndCprov);

            if (!String.IsNullOrEmpty(codiceProvincia))
            {
                // Overwrites the variable with the province EXISTS. A region is kept only if it
                // has an active province with the given code.
                AndCprov = @"AND EXISTS (SELECT
                                                      1
                                                  FROM
                                                      MYPROVIN PRO
                                                  WHERE
                                                      PRO.CSOCI = TB1.CSOCI
                                                  AND PRO.CREGI = TB1.CREGI
                                                  AND PRO.CPROV = @cprov
                                                  AND PRO.BDELE = 'S') ";

                SupportDAL.AccodaSQLStatement(ref QuerySql, AndCprov);
            }

            SupportDAL.AccodaSQLStatement(ref QuerySql, "ORDER BY TB1.CREGI");

            using (var comando = SQLiteUtility.SQLiteCommand(QuerySql,
                                                    SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Region and nation codes are always bound, because the base query references both
                // in the "@p IS NULL OR" form.
                SupportDAL.AddParameter(comando, "cregi", codiceRegione);
                SupportDAL.AddParameter(comando, "cnazi", codiceNazione);

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AddParameter(comando, "canag_sclie", CodiceInternoCliente);
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AddParameter(comando, "cindi_dclie", CodiceIndirizzoCliente);
                    }
                }

                if (!String.IsNullOrEmpty(codiceProvincia))
                {
                    SupportDAL.AddParameter(comando, "cprov", codiceProvincia);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    CoppiaValori cp = new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                , Convert.ToString(reader["DESCRIZIONE"]));

                    cp.Coordinate = Common.Logistica.GetDatiGeograficiFromDataReader(reader);

                    regioni.Add(cp);

                }

                return regioni;
            }
        }

        /// <summary>
        /// Returns active provinces ordered by code, with coordinates. The province, region and
        /// nation codes are optional exact-match filters, and the client/agent EXISTS checks for
        /// addresses in the province.
        /// </summary>
        public List<CoppiaValori> GetProvince(string codiceProvincia, string codiceRegione, string codiceNazione, List<Agente> la, string CodiceInternoCliente, string CodiceIndirizzoCliente)
        {
            List<CoppiaValori> province = new List<CoppiaValori>();

            string querySql = String.Empty;

            querySql = @"SELECT
                                            TB1.CPROV AS CODICE
                                           ,TB1.RPROV AS DESCRIZIONE
                                           ,TB1.QCOOX AS QCOOX
                                           ,TB1.QCOOY AS QCOOY
                                           ,TB1.QRAGG_DCOOR AS QRAGG_DCOOR
                                        FROM
                                            MYPROVIN TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND TB1.BDELE = 'S'
                                        AND (    @cprov IS NULL
                                             OR TB1.CPROV = @cprov
                                            )
                                        AND (    @cregi IS NULL
                                             OR TB1.CREGI = @cregi
                                            )
                                        AND (    @cnazi IS NULL
                                             OR TB1.CNAZI = @cnazi
                                            ) ";

            String QuerySqlFiltraCodiceInternoCliente = string.Empty;

            Boolean Filtra = false;

            if ((la != null && la.Count > 0) || !String.IsNullOrEmpty(CodiceInternoCliente))
            {
                Filtra = true;
            }
            if (Filtra)
            {
                // The address subquery matches on province (INC.CPROV) and forces index
                // MYINDCLI_UD07. There is no separate province EXISTS, because the province code
                // filters this table directly.
                QuerySqlFiltraCodiceInternoCliente = @"AND EXISTS (  SELECT
                                                               1
                                                            FROM
                                                                MYINDCLI INC INDEXED BY MYINDCLI_UD07
                                                            WHERE
                                                                INC.CSOCI = TB1.CSOCI
                                                            AND INC.CPROV = TB1.CPROV
                                                            AND INC.BDELE_SCLIE = 'S'
                                                            AND INC.BDELE_SINDI = 'S'";

                if (la != null && la.Count > 0)
                {
                    String AndCnazi_sagen = string.Empty;

                    AndCnazi_sagen = "AND INC.CANAG_SAGEN IN ";
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, AndCnazi_sagen);

                    String ListaAgenti = SQLUtility.GetFiltroAgenti(la);
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, ListaAgenti);

                }

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, "AND INC.CANAG_SCLIE = @canag_sclie");
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, "AND INC.CINDI_DCLIE = @cindi_dclie");
                    }
                }
                SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, ")");
            }

            // Appends an empty string when neither agents nor a client were given.
            SupportDAL.AccodaSQLStatement(ref querySql, QuerySqlFiltraCodiceInternoCliente);
            SupportDAL.AccodaSQLStatement(ref querySql, "ORDER BY TB1.CPROV");

            using (var comando = SQLiteUtility.SQLiteCommand(querySql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // All three location codes are bound unconditionally, matching their references in
                // the base query.
                SupportDAL.AddParameter(comando, "cprov", codiceProvincia);
                SupportDAL.AddParameter(comando, "cregi", codiceRegione);
                SupportDAL.AddParameter(comando, "cnazi", codiceNazione);

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AddParameter(comando, "canag_sclie", CodiceInternoCliente);
                    if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                    {
                        SupportDAL.AddParameter(comando, "cindi_dclie", CodiceIndirizzoCliente);
                    }
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    CoppiaValori cp = new CoppiaValori(Convert.ToString(reader["CODICE"])
                                                , Convert.ToString(reader["DESCRIZIONE"]));

                    cp.Coordinate = Common.Logistica.GetDatiGeograficiFromDataReader(reader);

                    province.Add(cp);

                }

                return province;
            }
        }

        public List<CoppiaValori> GetZone(string codiceZona, List<Agente> agentiCoinvolti, string CodiceInternoCliente, string CodiceIndirizzoCliente)
        {
            List<CoppiaValori> zone = new List<CoppiaValori>();

            string querySql = String.Empty;

            // The base query ends at the company filter, so each later fragment starts with AND.
            querySql = "SELECT\r\n                                        ANA.CZONA,\r\n                                        ANA.TZONA\r\n                                    FROM\r\n                                        MYZONEZZ ANA\r\n                                    WHERE\r\n                                        ANA.CSOCI = @csoci";

            // A null or empty zone code adds no condition and returns every zone of the company.
            if (!String.IsNullOrEmpty(codiceZona))
            {
                SupportDAL.AccodaSQLStatement(ref querySql, " AND ANA.CZONA = @czona ");
            }

            String QuerySqlFiltraCodiceInternoCliente = string.Empty;

            Boolean Filtra = false;

            // Same trigger as the other location lists: a non-empty agent list or a client code.
            if ((agentiCoinvolti != null && agentiCoinvolti.Count > 0) || !String.IsNullOrEmpty(CodiceInternoCliente))
            {
                Filtra = true;
            }
            if (Filtra)
            {
                QuerySqlFiltraCodiceInternoCliente = @"AND EXISTS (  SELECT
                                                               1
                                                            FROM
                                                                MYINDCLI INC INDEXED BY MYINDCLI_UD08
                                                            WHERE
                                                                INC.CSOCI = ANA.CSOCI
                                                            AND INC.CZONA = ANA.CZONA
                                                            AND INC.BDELE_SCLIE = 'S'
                                                            AND INC.BDELE_SINDI = 'S'";

                if (agentiCoinvolti != null && agentiCoinvolti.Count > 0)
                {
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, "AND INC.CANAG_SAGEN IN ");
                    String ListaAgenti = SQLUtility.GetFiltroAgenti(agentiCoinvolti);
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, ListaAgenti);
                }

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, "AND INC.CANAG_SCLIE = @canag_sclie");
                }
                // Unlike the nation, region and province lists, the address code is applied here
                // even without a client code. With agents plus an address, addresses are matched
                // on agent and address code.
                if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
                {
                    SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, "AND INC.CINDI_DCLIE = @cindi_dclie");
                }

                SupportDAL.AccodaSQLStatement(ref QuerySqlFiltraCodiceInternoCliente, ")");
            }

            SupportDAL.AccodaSQLStatement(ref querySql, QuerySqlFiltraCodiceInternoCliente);
            SupportDAL.AccodaSQLStatement(ref querySql, " ORDER BY ANA.CZONA");

            using (var comando = SQLiteUtility.SQLiteCommand(querySql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(comando, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (!String.IsNullOrEmpty(codiceZona))
                {
                    SupportDAL.AddParameter(comando, "czona", codiceZona);
                }

                // The Filtra check mirrors the fragment building. An address code is bound only
                // when the EXISTS fragment, and so its @cindi_dclie reference, was added.
                if (Filtra && !String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AddParameter(comando, "canag_sclie", CodiceInternoCliente);
                }
                if (Filtra && !String.IsNullOrEmpty(CodiceIndirizzoCliente))
                {
                    SupportDAL.AddParameter(comando, "cindi_dclie", CodiceIndirizzoCliente);
                }

                using (SqliteDataReader reader = SupportDAL.GetDataReader(comando))

                while (reader.Read())
                {
                    // Only code and description are set. The zones query selects no coordinate
                    // columns.
                    CoppiaValori cp = new CoppiaValori()
                    {
                        Codice = Convert.ToString(reader["CZONA"]),
                        Descrizione = Convert.ToString(reader["TZONA"])
                    };

                    zone.Add(cp);
                }
            }

            return zone;
        }
    }
}
