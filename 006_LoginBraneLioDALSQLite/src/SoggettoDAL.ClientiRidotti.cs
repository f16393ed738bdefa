/*
 * Searches reduced customer records in SQLite by building one SQL string and returning the rows
 * sorted by code. The method picks the base select from daUtilizzarePuntoTestata, then grows SQL
 * in place through AccodaSQLStatement: first an optional parenthesised group of the OR criteria,
 * then one AND condition per set plain criterion, then a category subquery, the user-type
 * restrictions and the agent list filter. Each condition's text comes from a DALParametro turned
 * into SQL by the helpers reached through the LoginSQLite alias. Two pieces of state must match
 * the text: flagCategoriaStatistica decides whether @ccatesstat is bound, and
 * daUtilizzarePuntoTestata goes to both the base select and the reader mapping. After @csoci is
 * bound and the command runs, GetListaClientiRidottiFromDataReader maps the rows before an
 * in-memory sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Login.BraneLio.Entity;
using Mono.Data.Sqlite;
using Login.SQLite.Utility;
using Login.BraneLio.DAL.Common;
using LoginSQLite = Login.SQLite.Utility.SupportDAL;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : Login.BraneLio.Interface.ISoggettoDAL
    {
        /// <summary>
        /// Each string criterion carries a value and a search type, and it adds a condition only
        /// when IsValorizzato reports it set. The plain criteria are combined with AND. The
        /// criteria ending in OR are gathered into one parenthesised group. la restricts by agent,
        /// and IsClienteModello enables the per-user restrictions and the agent filter only when it
        /// is explicitly false.
        /// </summary>
        public List<Login.BraneLio.Entity.ClienteRidotto> GetAnagraficaClientiRidotti(Login.BraneLio.Entity.ParametroRicercaStringa codiceInterno, Login.BraneLio.Entity.ParametroRicercaStringa codice, Login.BraneLio.Entity.ParametroRicercaStringa ragioneSociale, Login.BraneLio.Entity.ParametroRicercaStringa nome, Login.BraneLio.Entity.ParametroRicercaStringa cognome, Login.BraneLio.Entity.ParametroRicercaStringa codiceEsterno, Login.BraneLio.Entity.ParametroRicercaStringa codiceFiscale, Login.BraneLio.Entity.ParametroRicercaStringa partitaIva, Login.BraneLio.Entity.ParametroRicercaStringa partitaIvaCee, Login.BraneLio.Entity.ParametroRicercaStringa citta, Login.BraneLio.Entity.ParametroRicercaStringa indirizzo, Login.BraneLio.Entity.ParametroRicercaStringa codiceInternoOR, Login.BraneLio.Entity.ParametroRicercaStringa codiceOR, Login.BraneLio.Entity.ParametroRicercaStringa ragioneSocialeOR, Login.BraneLio.Entity.ParametroRicercaStringa nomeOR, Login.BraneLio.Entity.ParametroRicercaStringa cognomeOR, Login.BraneLio.Entity.ParametroRicercaStringa codiceEsternoOR, Login.BraneLio.Entity.ParametroRicercaStringa codiceFiscaleOR, Login.BraneLio.Entity.ParametroRicercaStringa partitaIvaOR, Login.BraneLio.Entity.ParametroRicercaStringa partitaIvaCeeOR, Login.BraneLio.Entity.ParametroRicercaStringa cittaOR, Login.BraneLio.Entity.ParametroRicercaStringa indirizzoOR, List<Login.BraneLio.Entity.Agente> la, Login.BraneLio.Entity.ParametroRicercaStringa CodicePuntoVendita, bool? IsClienteModello, Login.BraneLio.Entity.ParametroRicercaStringa codiceNazione, Login.BraneLio.Entity.ParametroRicercaStringa codiceRegione, Login.BraneLio.Entity.ParametroRicercaStringa codiceProvincia, Login.BraneLio.Entity.ParametroRicercaStringa codiceZona, Login.BraneLio.Entity.ParametroRicercaStringa codiceCategoriaStatistica, Login.BraneLio.Entity.ParametroRicercaStringa codiceCategoriaAttivita, Login.BraneLio.Entity.ParametroRicercaStringa CAP,Login.BraneLio.Entity.ParametroRicercaStringa CAPOR)
        {
            #region Compilazione

            // Becomes true once the OR group has written its opening "AND (" and its first member.
            // From then on, the remaining members take the two-argument form of GetSQLStatement.
            bool flagCondizioneOR = false;
            // True when at least one OR criterion is set. It alone decides whether the group is
            // written at all, so the closing parenthesis is never appended without its opening
            // one.
            bool flagCondizioneConnettoreOR = false;
            // Set only when the statistical-category subquery is appended, and read only when
            // binding @ccatesstat on the command.
            bool flagCategoriaStatistica = false;

            //gestione campi aggiuntivi , che fanno balzare l'utilizzo della tabella indirizzi 
            //se uno di questi campi è impostato trasformo la select su clienti ridotti con indirizzi
            bool daUtilizzarePuntoTestata = false;
            // Any of these filters reads address-level columns (the ones given table code "I"
            // below, plus point of sale, geography and category), so one of them being set
            // switches the base select to the customer-plus-address form.
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(citta) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(indirizzo) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceNazione) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceRegione) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceProvincia) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceZona) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceCategoriaStatistica) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceCategoriaAttivita) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CAP) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cittaOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CAPOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(indirizzoOR))
                daUtilizzarePuntoTestata = true;


            // The flag decides which column list and join the base query has, and the reader call
            // at the end passes the same flag to the reader. The two must agree, or the reader
            // expects columns the select does not return.
            String SQL = SQLGetElencoCampiClientiRidottiIndirizzi(daUtilizzarePuntoTestata);

            // Scratch text reused by every block below. Each block overwrites it before appending
            // it to SQL, so no condition carries over into the next.
            String statment = String.Empty;
            LoginSQLite.AccodaSQLStatement(ref SQL, statment);

            //sezione condizione OR
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceInternoOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(ragioneSocialeOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(nomeOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cognomeOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceEsternoOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceFiscaleOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIvaOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIvaCeeOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cittaOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(indirizzoOR) || Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CAPOR))
                flagCondizioneConnettoreOR = true;

            // The OR group comes straight after the base select and before every AND filter.
            // Example: with codiceOR and cittaOR set, SQL gains "AND (", then the NCOCG condition
            // without a connector, then the RCITT condition from the two-argument GetSQLStatement,
            // then the closing parenthesis.
            if (flagCondizioneConnettoreOR)
            {
                // Every member below repeats one pattern. The first set member opens the group and
                // uses the form without a connector, so the group does not begin with one. Any
                // later member uses the two-argument GetSQLStatement. The order of these blocks
                // fixes the order of the members in the text.
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceInternoOR))
                {
                    // The last argument is the table alias the column is qualified with. C is the
                    // same alias the category subquery further down writes as C.CCATE_SATTI.
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CANAG_SCLIE", codiceInternoOR.valore, codiceInternoOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        // Opened once only, before the first set member. Setting flagCondizioneOR
                        // in this branch is what keeps later members from opening a second
                        // parenthesis.
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }

                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("NCOCG", codiceOR.valore, codiceOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(ragioneSocialeOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("TRASO", ragioneSocialeOR.valore, ragioneSocialeOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(nomeOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RNOME", nomeOR.valore, nomeOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cognomeOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RCOGN", cognomeOR.valore, cognomeOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceEsternoOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("NCOCG_XMIGR", codiceEsternoOR.valore, codiceEsternoOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }

                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceFiscaleOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CFISC", codiceFiscaleOR.valore, codiceFiscaleOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIvaOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPIVA", partitaIvaOR.valore, partitaIvaOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIvaCeeOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPIVA_SCEEX", partitaIvaCeeOR.valore, partitaIvaCeeOR.TipoRicerca, "C");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cittaOR))
                {
                    // Address columns use alias I. cittaOR, CAPOR and indirizzoOR are among the
                    // criteria that set daUtilizzarePuntoTestata, so whenever one of these members
                    // is written, the base select is the variant chosen by that flag.
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RCITT", cittaOR.valore, cittaOR.TipoRicerca, "I");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }

                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CAPOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CCAPP", CAPOR.valore, CAPOR.TipoRicerca, "I");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }

                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(indirizzoOR))
                {
                    Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RINDI", indirizzoOR.valore, indirizzoOR.TipoRicerca, "I");
                    if (flagCondizioneConnettoreOR == true && flagCondizioneOR == false)
                    {
                        LoginSQLite.AccodaSQLStatement(ref SQL, "AND (");
                        statment = LoginSQLite.GetSQLStatementSenzaTipoCondizione(this.Ambiente, parametro);
                        flagCondizioneOR = true;
                    }
                    else
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro);

                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
                // Closes the group. This is reached only when flagCondizioneConnettoreOR is true,
                // and that flag needs one of the twelve OR criteria, each of which has a block
                // above. So "AND (" has always been written before this point.
                LoginSQLite.AccodaSQLStatement(ref SQL, "     )");
            }

            // From here on, each set criterion adds one AND condition. These calls pass false as
            // the third argument, unlike the later OR members above, which use the two-argument
            // form.
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                // This is the same column as codiceInternoOR. When both are set, a row must
                // satisfy this plain condition and also the OR group as a whole.
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CANAG_SCLIE", codiceInterno.valore, codiceInterno.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codice))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("NCOCG", codice.valore, codice.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(ragioneSociale))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("TRASO", ragioneSociale.valore, ragioneSociale.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(nome))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RNOME", nome.valore, nome.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(cognome))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RCOGN", cognome.valore, cognome.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceEsterno))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("NCOCG_XMIGR", codiceEsterno.valore, codiceEsterno.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceFiscale))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CFISC", codiceFiscale.valore, codiceFiscale.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIva))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPIVA", partitaIva.valore, partitaIva.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(partitaIvaCee))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPIVA_SCEEX", partitaIvaCee.valore, partitaIvaCee.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }
            // City, postcode and address filter on alias I. Each of them also sets
            // daUtilizzarePuntoTestata at the top, which is what selects the base select variant
            // these columns are read against.
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(citta))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RCITT", citta.valore, citta.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CAP))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CCAPP", CAP.valore, CAP.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(indirizzo))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("RINDI", indirizzo.valore, indirizzo.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }


            // Point of sale and the geographic codes also read alias I, and they are in the same
            // list that switches the base select.
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPVEN", CodicePuntoVendita.valore, CodicePuntoVendita.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceNazione))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CNAZI", codiceNazione.valore, codiceNazione.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceRegione))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CREGI", codiceRegione.valore, codiceRegione.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceProvincia))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CPROV", codiceProvincia.valore, codiceProvincia.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }

            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceZona))
            {
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CZONA", codiceZona.valore, codiceZona.TipoRicerca, "I");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }



            // The activity category takes precedence over the statistical one. When both are set,
            // only CCATE_SATTI is filtered, codiceCategoriaStatistica is ignored, and
            // flagCategoriaStatistica stays false, so @ccatesstat is not bound.
            if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceCategoriaAttivita))
            {
                // This filter uses alias C, even though this criterion also switches the base
                // select at the top.
                Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CCATE_SATTI", codiceCategoriaAttivita.valore, codiceCategoriaAttivita.TipoRicerca, "C");
                statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                LoginSQLite.AccodaSQLStatement(ref SQL, statment);
            }
            else
            {
                // Reached only when no activity category is given. Example: with
                // codiceCategoriaStatistica set and codiceCategoriaAttivita unset, the subquery is
                // appended here and its value is bound to @ccatesstat when the command is built.
                if (Login.BraneLio.Entity.ParametroRicercaStringa.IsValorizzato(codiceCategoriaStatistica))
                {

                    // This matches customers whose activity category belongs to the requested
                    // statistical category in MYCATATT, for the current company. It uses the
                    // @csoci and @ccatesstat placeholders, which are bound when the command is
                    // built below.
                    statment = "AND C.CCATE_SATTI IN (\r\n                                            SELECT \r\n                                                CAI.CCATE_SATTI\r\n                                            FROM \r\n                                                MYCATATT CAI\r\n                                            WHERE \r\n                                                CAI.CSOCI=@csoci\r\n                                                AND CAI.CCATE_SSTAT=@ccatesstat)";
                    // This flag is the only thing that makes the command bind @ccatesstat. If the
                    // subquery is appended without setting it, the command runs with an unbound
                    // parameter.
                    flagCategoriaStatistica = true;

                    // The subquery text begins with AND, so it joins the filters above in the same
                    // way as the other conditions.
                    LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                }
            }

            // User restrictions apply only when IsClienteModello is explicitly false. Null or true
            // skips this block and also the agent list filter below.
            if (IsClienteModello != null)
                if (IsClienteModello == false)
                {
                    // Agents, area-head agents and supervisors share one restriction. Cliente has
                    // its own branch below, and any other user type adds nothing here.
                    if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.AgenteCapoArea || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
                    {
                        if (daUtilizzarePuntoTestata)
                        { 
                            // Keeps rows whose I.BUSAT_XSDLG is 'S', or whose I.CANAG_SAGEN is
                            // among the agents linked in MYAGXUTE to the current company and user.
                            // The text leaves three parentheses open: the AND group, the OR group
                            // and the IN subquery.
                            statment = "AND (      I.BUSAT_XSDLG = 'S' \n                                                OR  ( I.CANAG_SAGEN IN (SELECT\n                                                                            AGE.CANAG_SAGEN\n                                                                        FROM\n                                                                            MYAGXUTE AGE\n                                                                        WHERE\n                                                                            AGE.CSOCI = @csoci";

                            // Compares CUSER on alias AGE with the current user's internal code,
                            // using the Uguale search type. This completes the subquery's WHERE
                            // clause.
                            Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.Uguale, "AGE");

                            string st = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                            // The condition is built into statment rather than SQL, so the
                            // subquery, its user condition and its closing go into SQL together as
                            // one piece.
                            LoginSQLite.AccodaSQLStatement(ref statment, st);

                            // Closes the subquery, the inner OR group and the outer AND group, in
                            // that order.
                            LoginSQLite.AccodaSQLStatement(ref statment, ")))");

                            LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                        }
                    }
                    else if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
                    {
                        // A customer user only ever sees its own record.
                        Login.BraneLio.Entity.DALParametro parametro = new Login.BraneLio.Entity.DALParametro("CANAG_SCLIE", this.Ambiente.UtenteCorrente.Cliente.CodiceInterno, TipoRicercaStringa.Uguale, "C");
                        // The condition matches CANAG_SCLIE on alias C against the internal code
                        // of the current user's Cliente, using equality.
                        statment = LoginSQLite.GetSQLStatement(this.Ambiente, parametro, false);
                        LoginSQLite.AccodaSQLStatement(ref SQL, statment);
                    }
                }

            // Same gate as the user restrictions, plus a non-null, non-empty la. An empty list
            // adds no agent filter at all, rather than one that matches nothing.
            if (IsClienteModello != null)
                if (IsClienteModello == false)
                    if (la != null)
                        if (la.Count > 0)
                        {
                            string filtroAgenti = string.Empty;

                            // GetFiltroAgenti receives alias C and null as its last argument, and
                            // its result is appended to SQL exactly as returned.
                            filtroAgenti = GetFiltroAgenti(this.Ambiente, la, "C", null);

                            LoginSQLite.AccodaSQLStatement(ref SQL, filtroAgenti);
                        }

            // The command is built over the finished SQL text, so all appending must be complete
            // by this point. The using block disposes the command, while the connection comes from
            // SQLiteSingleConnection.GetConnection for the current connection string.
            using (SqliteCommand Command = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(SQL, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // @csoci is bound on every call, whether or not any appended condition refers to
                // it. The statistical-category and agent subqueries both use it.
                LoginSQLite.AddParameter(Command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // @ccatesstat is bound only together with the subquery that names it, and the flag
                // guarantees that codiceCategoriaStatistica was set when its value is read.
                if (flagCategoriaStatistica)
                    LoginSQLite.AddParameter(Command, "ccatesstat", codiceCategoriaStatistica.valore);

                // The reader comes from the fully bound command and is handed to the mapping
                // together with the same flag that chose the base select.
                SqliteDataReader Reader = LoginSQLite.GetSQLiteDataReader(Command);
                

                // Sorting by Codice happens in memory after reading, and LINQ's stable ordering
                // keeps reader order among equal codes. ToList completes the read and the sort
                // before the using block disposes the command.
                return (from x in GetListaClientiRidottiFromDataReader(Reader, daUtilizzarePuntoTestata) orderby x.Codice ascending select x).ToList();
            }
            #endregion
        }
    }
}
