/*
 * Searches the SQLite store for customers and returns the matches as a list. It builds the SQL
 * text piece by piece and runs it once. The starting field list depends on whether any
 * address-side filter is in use. After it, the code appends, in order: an optional parenthesised
 * group of alternative conditions, the individual filters, a visibility restriction tied to the
 * current user, an optional agent filter and the sort. SupportDAL renders each condition from a
 * DALParametro holding a column, a value, a match type and a table alias, "C" or "I". Ambiente
 * supplies the current user, the company code bound to @csoci and the connection string.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        /// <summary>
        /// Takes eleven plain search values, eleven OR-suffixed counterparts on the same columns,
        /// an agent list, a point-of-sale code and a flag that enables the visibility filters only
        /// when it is false. A value for which ParametroRicercaStringa.IsValorizzato returns false
        /// adds nothing. So with every filter empty and IsClienteModello null or true, the query is
        /// just the starting field list followed by the ORDER BY clause.
        /// </summary>
        public List<Cliente> GetAnagraficaRidottaClienti(
                                                        ParametroRicercaStringa codiceInterno,
                                                        ParametroRicercaStringa codice,
                                                        ParametroRicercaStringa ragioneSociale,
                                                        ParametroRicercaStringa nome,
                                                        ParametroRicercaStringa cognome,
                                                        ParametroRicercaStringa codiceEsterno,
                                                        ParametroRicercaStringa codiceFiscale,
                                                        ParametroRicercaStringa partitaIva,
                                                        ParametroRicercaStringa partitaIvaCee,
                                                        ParametroRicercaStringa citta,
                                                        ParametroRicercaStringa indirizzo,
                                                        ParametroRicercaStringa codiceInternoOR,
                                                        ParametroRicercaStringa codiceOR,
                                                        ParametroRicercaStringa ragioneSocialeOR,
                                                        ParametroRicercaStringa nomeOR,
                                                        ParametroRicercaStringa cognomeOR,
                                                        ParametroRicercaStringa codiceEsternoOR,
                                                        ParametroRicercaStringa codiceFiscaleOR,
                                                        ParametroRicercaStringa partitaIvaOR,
                                                        ParametroRicercaStringa partitaIvaCeeOR,
                                                        ParametroRicercaStringa cittaOR,
                                                        ParametroRicercaStringa indirizzoOR,
                                                        List<Agente> la,
                                                        ParametroRicercaStringa CodicePuntoVendita,
                                                        bool? IsClienteModello)
        {
            // Set when at least one OR-side value is given; it decides whether the parenthesised
            // group is written at all.
            bool ConOR = false;
            // Records whether the group's opening "AND (" has been written. The first filled OR
            // value flips it, so later values never open a second parenthesis.
            bool IsFirst = false;
            bool IsConIndirizzi = false; ;
            // Only citta, indirizzo and CodicePuntoVendita set this flag. cittaOR and indirizzoOR
            // also target the "I" alias but leave it false.
            if (ParametroRicercaStringa.IsValorizzato(citta) || ParametroRicercaStringa.IsValorizzato(indirizzo) || ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita))
                IsConIndirizzi = true;


            List<Cliente> lc = new List<Cliente>();
            // The starting SELECT text comes from SQLGetElencoCampiClienteIndirizziRidotta and
            // varies with IsConIndirizzi. Every later fragment is appended after it, so it has to
            // be built first.
            string query = SQLGetElencoCampiClienteIndirizziRidotta(IsConIndirizzi);
            string sqlStatement = string.Empty;
            SupportDAL.AccodaSQLStatement(ref query, sqlStatement);

            // Each of these eleven values is tested again one by one below. This combined check
            // only gates the whole group, so nothing is written when none of them is set.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoOR) ||
                ParametroRicercaStringa.IsValorizzato(codiceOR) ||
                ParametroRicercaStringa.IsValorizzato(ragioneSocialeOR) ||
                ParametroRicercaStringa.IsValorizzato(nomeOR) ||
                ParametroRicercaStringa.IsValorizzato(cognomeOR) ||
                ParametroRicercaStringa.IsValorizzato(codiceEsternoOR) ||
                ParametroRicercaStringa.IsValorizzato(codiceFiscaleOR) ||
                ParametroRicercaStringa.IsValorizzato(partitaIvaOR) ||
                ParametroRicercaStringa.IsValorizzato(partitaIvaCeeOR) ||
                ParametroRicercaStringa.IsValorizzato(cittaOR) ||
                ParametroRicercaStringa.IsValorizzato(indirizzoOR))
            {
                ConOR = true;
            }
            if (ConOR)
            {
                if (ParametroRicercaStringa.IsValorizzato(codiceInternoOR))
                {
                    // All eleven blocks in this group share one shape: build the condition, then
                    // either open the group or join onto it. The columns and aliases mirror the
                    // plain filters further down.
                    var p = new DALParametro("CANAG_SCLIE", codiceInternoOR.valore, codiceInternoOR.TipoRicerca, "C");
                    // ConOR is always true inside this block, so IsFirst alone picks the branch.
                    // For the first filled value, "AND (" is appended and the condition is
                    // rendered by GetSQLStatementSenzaTipoCondizione rather than GetSQLStatement.
                    // That way the first condition inside the parenthesis carries no
                    // condition-type prefix.
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        // Later values in the group go through GetSQLStatement with true, a flag
                        // the plain filters below never pass. For example, with only codiceOR and
                        // nomeOR filled, the NCOCG condition opens the group and the RNOME
                        // condition joins it through this branch.
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    // Runs in both branches, once the branch has decided how the condition starts.
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceOR))
                {
                    var p = new DALParametro("NCOCG", codiceOR.valore, codiceOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(ragioneSocialeOR))
                {
                    var p = new DALParametro("TRASO", ragioneSocialeOR.valore, ragioneSocialeOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(nomeOR))
                {
                    var p = new DALParametro("RNOME", nomeOR.valore, nomeOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(cognomeOR))
                {
                    var p = new DALParametro("RCOGN", cognomeOR.valore, cognomeOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceEsternoOR))
                {
                    var p = new DALParametro("NCOCG_XMIGR", codiceEsternoOR.valore, codiceEsternoOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceFiscaleOR))
                {
                    var p = new DALParametro("CFISC", codiceFiscaleOR.valore, codiceFiscaleOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(partitaIvaOR))
                {
                    var p = new DALParametro("CPIVA", partitaIvaOR.valore, partitaIvaOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(partitaIvaCeeOR))
                {
                    var p = new DALParametro("CPIVA_SCEEX", partitaIvaCeeOR.valore, partitaIvaCeeOR.TipoRicerca, "C");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(cittaOR))
                {
                    // City and address conditions use the "I" alias: every address when
                    // IsConIndirizzi is true, otherwise the legal seat only.
                    var p = new DALParametro("RCITT", cittaOR.valore, cittaOR.TipoRicerca, "I");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }

                if (ParametroRicercaStringa.IsValorizzato(indirizzoOR))
                {
                    var p = new DALParametro("RINDI", indirizzoOR.valore, indirizzoOR.TipoRicerca, "I");
                    if ((ConOR) && !IsFirst)
                    {
                        SupportDAL.AccodaSQLStatement(ref query, "AND (");
                        sqlStatement = SupportDAL.GetSQLStatementSenzaTipoCondizione(Ambiente, p);
                        IsFirst = true;
                    }
                    else
                    {
                        sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }
                // Closes the parenthesis opened by the first filled OR value. This line runs only
                // inside the ConOR block, where at least one value has already taken the IsFirst
                // branch, so the opening and closing parentheses always pair up.
                SupportDAL.AccodaSQLStatement(ref query, "     )");
            }

            // The plain filters follow the group. Each filled one adds its own condition through
            // GetSQLStatement with false, separately from the group above.
            if (ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                var p = new DALParametro("CANAG_SCLIE", codiceInterno.valore, codiceInterno.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(codice))
            {
                var p = new DALParametro("NCOCG", codice.valore, codice.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(ragioneSociale))
            {
                var p = new DALParametro("TRASO", ragioneSociale.valore, ragioneSociale.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(nome))
            {
                var p = new DALParametro("RNOME", nome.valore, nome.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(cognome))
            {
                var p = new DALParametro("RCOGN", cognome.valore, cognome.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceEsterno))
            {
                var p = new DALParametro("NCOCG_XMIGR", codiceEsterno.valore, codiceEsterno.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceFiscale))
            {
                var p = new DALParametro("CFISC", codiceFiscale.valore, codiceFiscale.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(partitaIva))
            {
                var p = new DALParametro("CPIVA", partitaIva.valore, partitaIva.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(partitaIvaCee))
            {
                var p = new DALParametro("CPIVA_SCEEX", partitaIvaCee.valore, partitaIvaCee.TipoRicerca, "C");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            // City, address and point-of-sale conditions target the "I" alias. Any of these three
            // being filled is what set IsConIndirizzi at the top.
            if (ParametroRicercaStringa.IsValorizzato(citta))
            {
                var p = new DALParametro("RCITT", citta.valore, citta.TipoRicerca, "I");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            if (ParametroRicercaStringa.IsValorizzato(indirizzo))
            {
                var p = new DALParametro("RINDI", indirizzo.valore, indirizzo.TipoRicerca, "I");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }
            if (ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita))
            {
                var p = new DALParametro("CPVEN", CodicePuntoVendita.valore, CodicePuntoVendita.TipoRicerca, "I");
                sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
            }

            // The visibility filters apply only when IsClienteModello is explicitly false; null
            // and true both skip them. User types other than the four checked here get no
            // restriction from this block.
            if (IsClienteModello != null && !IsClienteModello.Value)
            {
                if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
                {
                    // For agent-side users, a row passes if its BUSAT_XSDLG column on the "I"
                    // alias equals 'S'. It also passes if its CANAG_SAGEN is among the agent codes
                    // that MYAGXUTE links to the company given by @csoci and, after the next
                    // append, to the current user. The literal leaves three parentheses open: the
                    // outer group, the OR branch and the subquery.
                    string agenti = "AND (      I.BUSAT_XSDLG = 'S' \n" +
                                    "                                                OR  ( I.CANAG_SAGEN IN (SELECT\n" +
                                    "                                                                            AGE.CANAG_SAGEN\n" +
                                    "                                                                        FROM\n" +
                                    "                                                                            MYAGXUTE AGE\n" +
                                    "                                                                        WHERE\n" +
                                    "                                                                            AGE.CSOCI = @csoci";
                    // The user code comes from Ambiente.UtenteCorrente.CodiceInterno and is
                    // matched with UGUALE against CUSER on the subquery's AGE alias.
                    var p = new DALParametro("CUSER", Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.UGUALE, "AGE");
                    string sqlStatementAgenti = SupportDAL.GetSQLStatement(Ambiente, p, false);
                    // Appended while the subquery is still open, so this condition restricts the
                    // subquery's agent codes, not the outer rows.
                    SupportDAL.AccodaSQLStatement(ref agenti, sqlStatementAgenti);
                    // Closes the subquery, the OR branch and the outer group together. Adding or
                    // removing a parenthesis in the literal above needs a matching change here.
                    SupportDAL.AccodaSQLStatement(ref agenti, ")))");

                    // The agent block is assembled in its own string and only then appended, so
                    // the query receives it as one unit after the plain filters.
                    SupportDAL.AccodaSQLStatement(ref query, agenti);
                }
                else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
                {
                    // A customer user sees only their own record.
                    var p = new DALParametro("CANAG_SCLIE", Ambiente.UtenteCorrente.Cliente.CodiceInterno, TipoRicercaStringa.UGUALE, "C");
                    sqlStatement = SupportDAL.GetSQLStatement(Ambiente, p, false);
                    SupportDAL.AccodaSQLStatement(ref query, sqlStatement);
                }
            }
            // Independent of the user-type branch above. With IsClienteModello false and a
            // non-empty agent list, both the visibility filter and this list filter are added. A
            // null or empty list adds nothing.
            if (IsClienteModello != null && !IsClienteModello.Value && la != null && la.Count > 0)
            {

                string sqlStatementAgenti = string.Empty;
                // GetFiltroAgenti receives the "C" alias, the same one the customer-column
                // conditions use above.
                sqlStatementAgenti = GetFiltroAgenti(Ambiente, la, "C", null);
                SupportDAL.AccodaSQLStatement(ref query, sqlStatementAgenti);
            }

            // The sort is appended last because every condition has to come before ORDER BY.
            // Anything appended after this line would land after the sort clause.
            SupportDAL.AccodaSQLStatement(ref query, "ORDER BY C.NCOCG");
            // The command is built from the finished text on the connection obtained for
            // Ambiente's connection string. The using block disposes only the command.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // @csoci is bound on every call with the current company code, even when the agent
                // block that refers to it was not added.
                SupportDAL.AddParameter(command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader sqlite_datareader = SupportDAL.GetSQLiteDataReader(command);
                // The mapper gets the same IsConIndirizzi that chose the starting field list, so
                // reading and selecting follow the same choice about address columns.
                return GetListaClientiRidottaFromDataReader(sqlite_datareader, IsConIndirizzi);
            }
        }
    }
}
