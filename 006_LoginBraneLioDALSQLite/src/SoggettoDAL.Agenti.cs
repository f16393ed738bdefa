/*
 * Reads agents, area heads, customer names and category lookups from a SQLite database, always
 * through the shared connection that SQLiteSingleConnection returns for the environment's
 * connection string. Most methods bind the current user's company code as @csoci, run the query
 * through SupportDAL.GetDataReader and map each row into entity objects field by field.
 * GetListaAgenti picks one of two base queries and, when geographic criteria or a list of agents
 * is given, appends an EXISTS clause built by GetFiltroSuIndirizziXAgenti.
 * GetRiferimentiAziendaliFromIndirizzoCliente filters in memory the result of
 * GetRiferimentiAziendali, so it depends on that method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using Mono.Data.Sqlite;
using System.Data.Common;

using Login.SQLite.Utility;
using Login.SQL.Utility;

using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        /// <summary>
        /// Returns agents with their own address data. An agent-type user who does not ask for all
        /// agents gets only the agents linked to their user code in MYAGXUTE. Any other caller gets
        /// agents of the company that pass the flag test, or whose own or reference code equals
        /// CodiceInternoCapoArea. Geographic parameters and the list la can narrow both queries
        /// further. An empty list comes back when no row matches.
        /// </summary>
        public List<Agente> GetListaAgenti(string CodiceInternoCapoArea, Utente utente, bool IsEstraiTuttGliAgenti, List<Agente> la, ParametroRicercaStringa codiceNazione, ParametroRicercaStringa codiceRegione, ParametroRicercaStringa codiceProvincia)
        {
            List<Agente> lista = new List<Agente>();

            // The filter is needed when any geographic parameter is set or la has items. For
            // example, with no geographic parameters and la holding two agents, this becomes true
            // and whereGeografica stays empty, so the EXISTS clause only restricts the result to
            // those two agent codes.
            bool isFiltraSuGeografica = false;

            if (ParametroRicercaStringa.IsValorizzato(codiceNazione) ||
                ParametroRicercaStringa.IsValorizzato(codiceRegione) ||
                ParametroRicercaStringa.IsValorizzato(codiceProvincia) ||
                (la != null && la.Count > 0))
            {
                isFiltraSuGeografica = true;
            }

            string commandText = string.Empty;

            // The same test is repeated when parameters are bound, so the placeholders in the
            // chosen query (@cuser, or @canag_sagen and @is_estrai_tutti_gli_agenti) always get
            // values. If the two conditions ever differ, the query runs with unbound names.
            if (utente.TipoUtente == TipoUtente.Agente && IsEstraiTuttGliAgenti == false)
            {
                // Joins the user-to-agent link table with MYAGENTI on company and agent code,
                // keyed by the user's internal code. It ends right after a WHERE condition, so the
                // appended filter must begin with AND.
                commandText = @"  SELECT
                                             AGE.CANAG_SAGEN
                                            ,AGE.CAGEN
                                            ,AGE.PPROV_SAGEN
                                            ,AGE.NLIVE_DAGEN
                                            ,AGE.CNUME_DPROV
                                            ,AGE.CANAG_SAGEN_R
                                            ,AGE.RCOGN
                                            ,AGE.RNOME
                                            ,AGE.TRASO
                                            ,AGE.CSESS
                                            ,AGE.CFISC
                                            ,AGE.CPIVA
                                            ,AGE.BPEFI_OPEGI
                                            ,AGE.CPIVA_SCEEX
                                            ,AGE.RINDI
                                            ,AGE.TINDI
                                            ,AGE.CCAPP
                                            ,AGE.RCOMU
                                            ,AGE.RCITT
                                            ,AGE.CPROV
                                            ,AGE.CREGI
                                            ,AGE.CNAZI
                                            ,AGE.CZONA
                                            ,AGE.CNTEL
                                            ,AGE.CNTEL_SAGG1
                                            ,AGE.CNTEL_SFAXX
                                            ,AGE.CNTEL_STELX
                                            ,AGE.TINTE_SEMAI
                                            ,AGE.TINTE_SSITO
                                            ,AGE.CCAPP
                                            ,AGE.CINDI
                                            ,AGE.BBLOC_DMAND
                                        FROM
                                            MYAGXUTE AXU
                                           ,MYAGENTI AGE
                                        WHERE
                                            AXU.CSOCI = @csoci
                                        AND AXU.CUSER = @cuser
                                        AND AGE.CSOCI = AXU.CSOCI
                                        AND AGE.CANAG_SAGEN = AXU.CANAG_SAGEN";

            }
            else
            {
                // The OR group lets one query serve two cases. When the bound flag equals 'S',
                // every agent of the company passes. Otherwise only the area head itself
                // (CANAG_SAGEN) and the agents whose reference code (CANAG_SAGEN_R) points to it
                // pass.
                commandText = @"   SELECT
                                         AGE.CANAG_SAGEN
                                        ,AGE.CAGEN
                                        ,AGE.PPROV_SAGEN
                                        ,AGE.NLIVE_DAGEN
                                        ,AGE.CNUME_DPROV
                                        ,AGE.CANAG_SAGEN_R
                                        ,AGE.RCOGN
                                        ,AGE.RNOME
                                        ,AGE.TRASO
                                        ,AGE.CSESS
                                        ,AGE.CFISC
                                        ,AGE.CPIVA
                                        ,AGE.BPEFI_OPEGI
                                        ,AGE.CPIVA_SCEEX
                                        ,AGE.RINDI
                                        ,AGE.TINDI
                                        ,AGE.CCAPP
                                        ,AGE.RCOMU
                                        ,AGE.RCITT
                                        ,AGE.CPROV
                                        ,AGE.CREGI
                                        ,AGE.CNAZI
                                        ,AGE.CZONA
                                        ,AGE.CNTEL
                                        ,AGE.CNTEL_SAGG1
                                        ,AGE.CNTEL_SFAXX
                                        ,AGE.CNTEL_STELX
                                        ,AGE.TINTE_SEMAI
                                        ,AGE.TINTE_SSITO
                                        ,AGE.CCAPP
                                        ,AGE.CINDI
                                        ,AGE.BBLOC_DMAND
                                    FROM
                                        MYAGENTI AGE
                                    WHERE
                                        AGE.CSOCI = @csoci
                                    AND (   @is_estrai_tutti_gli_agenti = 'S'
                                         OR AGE.CANAG_SAGEN_R = @canag_sagen
                                         OR AGE.CANAG_SAGEN =  @canag_sagen
                                        )";
            }

            if (isFiltraSuGeografica)
            {
                string whereGeografica = string.Empty;

                // Each set parameter adds one condition, in the order nation, region, province.
                // Every DALParametro carries the "INC" alias, so the condition refers to columns
                // of MYINDCLI inside the EXISTS subquery and not to the agent table.
                if (ParametroRicercaStringa.IsValorizzato(codiceNazione) ||
                    ParametroRicercaStringa.IsValorizzato(codiceRegione) ||
                    ParametroRicercaStringa.IsValorizzato(codiceProvincia))
                {
                    if (ParametroRicercaStringa.IsValorizzato(codiceNazione))
                    {
                        DALParametro dalParametroNazione = new DALParametro("CNAZI", codiceNazione.valore, codiceNazione.TipoRicerca, "INC");
                        // SupportDAL.GetSQLStatement turns the column, value and search type into
                        // SQL text. AccodaSQLStatement then appends it to whereGeografica, which
                        // is passed by reference and grows with each criterion.
                        string parGeografici = SupportDAL.GetSQLStatement(Ambiente, dalParametroNazione, false);
                        SupportDAL.AccodaSQLStatement(ref whereGeografica, parGeografici);
                    }

                    if (ParametroRicercaStringa.IsValorizzato(codiceRegione))
                    {
                        DALParametro dalParametroRegione = new DALParametro("CREGI", codiceRegione.valore, codiceRegione.TipoRicerca, "INC");
                        string parGeografici = SupportDAL.GetSQLStatement(Ambiente, dalParametroRegione, false);
                        SupportDAL.AccodaSQLStatement(ref whereGeografica, parGeografici);
                    }

                    if (ParametroRicercaStringa.IsValorizzato(codiceProvincia))
                    {
                        DALParametro dalParametroProvincia = new DALParametro("CPROV", codiceProvincia.valore, codiceProvincia.TipoRicerca, "INC");
                        string parGeografici = SupportDAL.GetSQLStatement(Ambiente, dalParametroProvincia, false);
                        SupportDAL.AccodaSQLStatement(ref whereGeografica, parGeografici);
                    }
                }


                string sWhere = string.Empty;

                // "AGE" must match the alias of MYAGENTI in both base queries, because the
                // subquery correlates on AGE.CANAG_SAGEN.
                sWhere = GetFiltroSuIndirizziXAgenti(Ambiente, la, "AGE", whereGeografica);


                SupportDAL.AccodaSQLStatement(ref commandText, sWhere);
            }




            // The using block disposes only the command. The connection comes from
            // SQLiteSingleConnection and is not closed here.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(commandText,
                                                                      SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                // The company code comes from the environment's current user, not from the utente
                // argument, so both queries are scoped to the logged-in company.
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (utente.TipoUtente == TipoUtente.Agente && IsEstraiTuttGliAgenti == false)
                {
                    SupportDAL.AddParameter(command, "cuser", utente.CodiceInterno);
                }
                else
                {
                    SupportDAL.AddParameter(command, "canag_sagen", CodiceInternoCapoArea);
                    // The SQL compares this value with 'S', so the value SupportDAL.AddParameter
                    // stores for a bool decides whether the "all agents" branch of the OR takes
                    // effect.
                    SupportDAL.AddParameter(command, "is_estrai_tutti_gli_agenti", IsEstraiTuttGliAgenti);
                }

                DbDataReader drc = SupportDAL.GetDataReader(command);

                while (drc.Read())
                {
                    Agente ag = new Agente();
                    ag.CodiceInterno = Convert.ToString(drc["CANAG_SAGEN"]);
                    ag.Codice = Convert.ToString(drc["CAGEN"]);
                    ag.CodiceFiscale = Convert.ToString(drc["CFISC"]);
                    ag.CodiceInternoDiRiferimento = Convert.ToString(drc["CANAG_SAGEN_R"]);
                    ag.Cognome = Convert.ToString(drc["RCOGN"]);
                    // Only the exact text "S" gives true. Any other value, including NULL (which
                    // Convert.ToString turns into an empty string), gives false.
                    ag.isPersonaFisicaOGiuridica = (Convert.ToString(drc["BPEFI_OPEGI"]) == "S" ? true : false);
                    ag.Nome = Convert.ToString(drc["RNOME"]);
                    ag.PartitaIVA = Convert.ToString(drc["CPIVA"]);
                    ag.PartitaIVACee = Convert.ToString(drc["CPIVA_SCEEX"]);
                    ag.RagioneSociale = Convert.ToString(drc["TRASO"]);
                    ag.IsBloccoMandato = SQLUtility.GetBoolean(drc["BBLOC_DMAND"], false, false);

                    // The status is a new, default StatoAnagrafico. None of the selected columns
                    // fill it.
                    ag.StatoSoggetto = new StatoAnagrafico();

                    // The address is built from columns of the same MYAGENTI row. It is marked as
                    // IsSedeLegale and stored as IndirizzoSedeLegale, so each agent carries
                    // exactly one address.
                    Indirizzo indirizzo = new Indirizzo();
                    indirizzo.CAP = Convert.ToString(drc["CCAPP"]);
                    indirizzo.Citta = Convert.ToString(drc["RCITT"]);
                    indirizzo.Codice = Convert.ToString(drc["CINDI"]);
                    indirizzo.Zona = Convert.ToString(drc["CZONA"]);
                    indirizzo.Comune = Convert.ToString(drc["RCOMU"]);
                    indirizzo.Descrizione = Convert.ToString(drc["TINDI"]);
                    indirizzo.EMailAddress = Convert.ToString(drc["TINTE_SEMAI"]);
                    indirizzo.IndirizzoEsteso = Convert.ToString(drc["RINDI"]);
                    indirizzo.IsSedeLegale = true;
                    indirizzo.Nazione = Convert.ToString(drc["CNAZI"]);
                    indirizzo.NrFax = Convert.ToString(drc["CNTEL_SFAXX"]);
                    indirizzo.NrTelAggiuntivo = Convert.ToString(drc["CNTEL_SAGG1"]);
                    indirizzo.NrTelefono = Convert.ToString(drc["CNTEL"]);
                    indirizzo.NrTelex = Convert.ToString(drc["CNTEL_STELX"]);
                    indirizzo.Provincia = Convert.ToString(drc["CPROV"]);
                    indirizzo.Regione = Convert.ToString(drc["CREGI"]);

                    ag.IndirizzoSedeLegale = indirizzo;

                    lista.Add(ag);

                }

            }

            return lista;

        }

        /// <summary>
        /// Builds a clause of the form "AND EXISTS (SELECT 1 FROM MYINDCLI INC WHERE ...)". It
        /// keeps an agent only when at least one MYINDCLI row exists for the same company and agent
        /// code with both BDELE flags 'S'. That row must also match the optional agent list and the
        /// geographic conditions. The caller appends the clause to its own WHERE.
        /// </summary>
        internal string GetFiltroSuIndirizziXAgenti(IAmbiente ambiente, List<Agente> la, string prefisso, string condizioneWhereGeografica)
        {
            string sWhere = string.Empty;
            string sWhereTmp = string.Empty;

            // The company code is written into the SQL as a literal, not as a parameter. A null
            // code becomes an empty string, and single quotes are doubled: O'X becomes 'O''X'.
            sWhere = @"AND EXISTS (SELECT
                                                       1
                                                    FROM
                                                        MYINDCLI INC
                                                    WHERE
                                                        INC.CSOCI = '" + (ambiente.UtenteCorrente.CodiceSocietario ?? string.Empty).Replace("'", "''") + @"'";
            // prefisso correlates the subquery with the outer query's agent alias. With prefisso
            // "AGE" the last line reads INC.CANAG_SAGEN = AGE.CANAG_SAGEN.
            sWhereTmp = @"               AND INC.BDELE_SCLIE = 'S'
                                                    AND INC.BDELE_SINDI = 'S'
                                                    AND INC.CANAG_SAGEN = " + prefisso + ".CANAG_SAGEN";

            SupportDAL.AccodaSQLStatement(ref sWhere, sWhereTmp);


            // Adds an IN list of the given agents' internal codes, each quoted with inner quotes
            // doubled. The counter i puts a comma before every item except the first. For codes A1
            // and B'2 the text becomes IN ( 'A1','B''2' ). A null or empty la adds nothing.
            if (la != null && la.Count > 0)
            {
                sWhereTmp = @"             AND INC.CANAG_SAGEN IN ( ";
                SupportDAL.AccodaSQLStatement(ref sWhere, sWhereTmp);
                int i = 0;

                foreach (Agente ag in la)
                {
                    sWhereTmp = (i > 0 ? "," : "") + "'" + (ag.CodiceInterno ?? string.Empty).Replace("'", "''") + "'";
                    i++;
                    SupportDAL.AccodaSQLStatement(ref sWhere, sWhereTmp);
                }

                SupportDAL.AccodaSQLStatement(ref sWhere, ")");

            }

            // The geographic conditions go inside the subquery, before the closing parenthesis, so
            // that their INC columns resolve against MYINDCLI.
            if (!string.IsNullOrEmpty(condizioneWhereGeografica))
            {
                SupportDAL.AccodaSQLStatement(ref sWhere, condizioneWhereGeografica);
            }

            // Closes the parenthesis opened by EXISTS. It must come after every other appended
            // part.
            SupportDAL.AccodaSQLStatement(ref sWhere, ")");

            return sWhere;
        }


        /// <summary>
        /// Returns the agents that are the reference (CANAG_SAGEN_R) of at least one other agent in
        /// the same company. Rows that reference themselves are ignored. For example, if A refers
        /// to A and B refers to A, A is returned once. If A only refers to itself, A is not
        /// returned. Address fields are not filled.
        /// </summary>
        public List<Agente> GetListaCapiArea()
        {
            List<Agente> res = new List<Agente>();

            string commandText = "";

            commandText += @"   SELECT
                                            AGE.CAGEN
                                           ,AGE.CANAG_SAGEN
                                           ,AGE.TRASO
                                           ,AGE.BPEFI_OPEGI
                                           ,AGE.CPIVA
                                           ,AGE.CFISC
                                           ,AGE.CPIVA_SCEEX
                                           ,AGE.RNOME
                                           ,AGE.RCOGN
                                           ,AGE.CANAG_SAGEN_R
                                           ,AGE.BBLOC_DMAND
                                        FROM
                                            MYAGENTI AGE
                                        WHERE
                                            AGE.CSOCI = @csoci
                                        AND EXISTS (SELECT
                                                        1
                                                    FROM
                                                        MYAGENTI FIG
                                                    WHERE
                                                        FIG.CSOCI = AGE.CSOCI
                                                    AND FIG.CANAG_SAGEN_R = AGE.CANAG_SAGEN
                                                    AND FIG.CANAG_SAGEN <> FIG.CANAG_SAGEN_R
                                                   )";




            // The query has no ORDER BY, so the order of the list is whatever SQLite returns.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                DbDataReader drc = SupportDAL.GetDataReader(command);

                while (drc.Read())
                {
                    Agente ag = new Agente();
                    ag.Codice = Convert.ToString(drc["CAGEN"]);
                    ag.CodiceInterno = Convert.ToString(drc["CANAG_SAGEN"]);
                    ag.RagioneSociale = Convert.ToString(drc["TRASO"]);
                    ag.isPersonaFisicaOGiuridica = (Convert.ToString(drc["BPEFI_OPEGI"]) == "S" ? true : false);
                    ag.PartitaIVA = Convert.ToString(drc["CPIVA"]);
                    ag.CodiceFiscale = Convert.ToString(drc["CFISC"]);
                    ag.PartitaIVACee = Convert.ToString(drc["CPIVA_SCEEX"]);
                    ag.Nome = Convert.ToString(drc["RNOME"]);
                    ag.Cognome = Convert.ToString(drc["RCOGN"]);
                    ag.CodiceInternoDiRiferimento = Convert.ToString(drc["CANAG_SAGEN_R"]);
                    ag.IsBloccoMandato = SQLUtility.GetBoolean(drc["BBLOC_DMAND"], false, false);

                    res.Add(ag);
                }

            }


            return res;
        }

        /// <summary>
        /// Always returns a non-null Agente. When no row matches, the object keeps its default
        /// field values. If several rows matched, each Read overwrites the fields, so the last row
        /// wins.
        /// </summary>
        public Agente GetAgente(string CodiceInternoAgente)
        {
            // CSTAT_DSOGG is selected as a constant NULL and the mapping below never reads it.
            string commandText = @"SELECT
                AGE.CAGEN
               ,AGE.CANAG_SAGEN
               ,AGE.TRASO
               ,AGE.BPEFI_OPEGI
               ,AGE.CPIVA
               ,AGE.CFISC
               ,AGE.CPIVA_SCEEX
               ,AGE.RNOME
               ,AGE.RCOGN
               ,AGE.CANAG_SAGEN_R
               ,NULL            AS CSTAT_DSOGG  
               ,AGE.BBLOC_DMAND
            FROM
                MYAGENTI AGE
            WHERE
                AGE.CSOCI = @csoci
            AND AGE.CANAG_SAGEN = @canag_sagen";

            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(commandText,
                                                                       SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(command, "canag_sagen", CodiceInternoAgente);

                Agente ag = new Agente();

                DbDataReader drc = SupportDAL.GetDataReader(command);


                while (drc.Read())
                {
                    ag.Codice = Convert.ToString(drc["CAGEN"]);
                    ag.CodiceInterno = Convert.ToString(drc["CANAG_SAGEN"]);
                    ag.RagioneSociale = Convert.ToString(drc["TRASO"]);
                    ag.isPersonaFisicaOGiuridica = (Convert.ToString(drc["BPEFI_OPEGI"]) == "S" ? true : false);
                    ag.PartitaIVA = Convert.ToString(drc["CPIVA"]);
                    ag.CodiceFiscale = Convert.ToString(drc["CFISC"]);
                    ag.PartitaIVACee = Convert.ToString(drc["CPIVA_SCEEX"]);
                    ag.Nome = Convert.ToString(drc["RNOME"]);
                    ag.Cognome = Convert.ToString(drc["RCOGN"]);
                    ag.CodiceInternoDiRiferimento = Convert.ToString(drc["CANAG_SAGEN_R"]);
                    ag.IsBloccoMandato = SQLUtility.GetBoolean(drc["BBLOC_DMAND"], false, false);
                }

                return ag;
            }
        }

        /// <summary>
        /// Returns the names (TRASO) of customers whose name starts with prefix, from all of
        /// MYCLIENT with no company filter. It returns null rather than an empty array when nothing
        /// matches, so callers must check for null.
        /// </summary>
        public string[] GetClienti(string prefix)
        {
            List<string> ls = new List<string>();

            // The prefix is bound as a parameter and joined with '%' in SQL. A null prefix becomes
            // an empty string, which matches every row. A % or _ inside the prefix still acts as a
            // LIKE wildcard. SQLite's LIKE ignores case for ASCII letters by default.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand("SELECT TRASO FROM MYCLIENT WHERE TRASO LIKE @prefix || '%'"
                , SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // This method binds the parameter directly with AddWithValue and reads with
                // ExecuteReader, instead of going through SupportDAL like the other methods.
                command.Parameters.AddWithValue("@prefix", prefix ?? string.Empty);

                DbDataReader drc = command.ExecuteReader();

                if (drc.HasRows == true)
                {
                    while (drc.Read())
                    {
                        ls.Add(drc["TRASO"].ToString());
                    }
                }
                else
                {
                    // The reader is disposed on both paths before leaving the using block that
                    // disposes the command.
                    drc.Dispose();
                    return null;
                }

                drc.Dispose();
            }

            return ls.ToArray();
        }

        /// <summary>
        /// Loads references through GetRiferimentiAziendali with the address code and true, then
        /// keeps only the items where customer code, address code and reference code all match by
        /// ordinary string equality. A null argument matches only a null property.
        /// </summary>
        public List<RiferimentoAziendale> GetRiferimentiAziendaliFromIndirizzoCliente(string CodiceInternoCliente, string codiceIndirizzoCliente, string codiceRiferimentoAziendale)
        {
            return GetRiferimentiAziendali(codiceIndirizzoCliente, true).Where(x => x.CodiceInternoCliente == CodiceInternoCliente && x.CodiceIndirizzo == codiceIndirizzoCliente && x.CodiceRiferimentoAziendale == codiceRiferimentoAziendale).ToList();
        }


        /// <summary>
        /// Returns customer categories of the company, ordered by code. When the bound category
        /// code is NULL, the IS NULL branch returns every category. Otherwise only the matching
        /// code is returned, so the list has at most the rows with that code.
        /// </summary>
        public List<CoppiaValori> GetListaCategorieCliente(string CodiceCategoria)
        {
            List<CoppiaValori> res = new List<CoppiaValori>();
            CoppiaValori el = new CoppiaValori();

            using (SqliteCommand c = SQLiteUtility.SQLiteCommand(@"  SELECT
                                                 ANA.CCATE_SCLIE
                                                ,ANA.TCATE_SCLIE
                                            FROM
                                                MYCATCLI ANA
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND (    @ccate IS NULL
                                                 OR ANA.CCATE_SCLIE = @ccate
                                                )
                                            ORDER BY
                                                ANA.CCATE_SCLIE"
                                                                , SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(c, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(c, "ccate", CodiceCategoria);

                DbDataReader drc = SupportDAL.GetDataReader(c);
                while (drc.Read())
                {
                    // A new CoppiaValori is created for each row, so the list never holds the same
                    // instance twice.
                    el = new CoppiaValori();
                    el.Codice = Convert.ToString(drc["CCATE_SCLIE"]);
                    el.Descrizione = Convert.ToString(drc["TCATE_SCLIE"]);

                    res.Add(el);
                }
            }

            return res;
        }

        /// <summary>
        /// Works like GetListaCategorieCliente on MYCATATT. It also copies CCATE_SSTAT into
        /// CodiceDiRiferimento. A NULL category code returns all activity categories ordered by
        /// code.
        /// </summary>
        public List<CoppiaValori> GetListaCategorieAttivita(string CodiceCategoria)
        {
            List<CoppiaValori> res = new List<CoppiaValori>();
            CoppiaValori el = new CoppiaValori();

            using (SqliteCommand c = SQLiteUtility.SQLiteCommand(@"  SELECT
                                                 ANA.CCATE_SATTI
                                                ,ANA.TCATE_DATTI
                                                ,ANA.CCATE_SSTAT
                                            FROM
                                                MYCATATT ANA
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND (    @ccate IS NULL
                                                 OR ANA.CCATE_SATTI = @ccate
                                                )
                                            ORDER BY
                                                ANA.CCATE_SATTI"
                                                                , SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(c, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(c, "ccate", CodiceCategoria);

                // Reads rows in code order. NULL text columns become empty strings through
                // Convert.ToString.
                DbDataReader drc = SupportDAL.GetDataReader(c);
                while (drc.Read())
                {
                    el = new CoppiaValori();
                    el.Codice = Convert.ToString(drc["CCATE_SATTI"]);
                    el.Descrizione = Convert.ToString(drc["TCATE_DATTI"]);
                    el.CodiceDiRiferimento = Convert.ToString(drc["CCATE_SSTAT"]);

                    res.Add(el);
                }
            }

            return res;
        }


    }

}
