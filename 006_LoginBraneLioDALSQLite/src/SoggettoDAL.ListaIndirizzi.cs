/*
 * Reads the delivery addresses of one client, within the current user's company, from the SQLite
 * tables MYINDCLI and MYAGENTI, joining each address to its agent. The method builds its SQL text
 * in steps: a fixed base query, then optional filter fragments from SupportDAL.GetSQLStatement,
 * then visibility rules based on the current user's type, and finally an ORDER BY. Named
 * parameters are bound only after the text is complete, so every placeholder written into the text
 * must have a matching AddParameter call. Each result row becomes an Indirizzo carrying its
 * agent's data. Two overloads for a reduced client list simply forward to
 * GetListaRidottaClientiGenerica.
 */
using Login.SQLite.Utility;
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {        

        #region GetDati     

        #region Indirizzi

        /// <summary>
        /// Returns addresses in address-code order; an empty list means no row matched.
        /// IsClienteModello controls whether the user-type and agent-list restrictions apply: they
        /// are added only when it has a value and that value is false, so null or true skips both.
        /// </summary>
        public List<Indirizzo> GetListaIndirizziClienteSemplice(String codiceInternoCliente, ParametroRicercaStringa codiceIndirizzoCliente, Boolean IsSoloXInvioMerce, List<Agente> AgentiCoinvolti,
                                                ParametroRicercaStringa CodicePuntoVendita,
                                                Boolean? IsClienteModello,
                                                ParametroRicercaStringa codiceNazione, ParametroRicercaStringa codiceRegione, ParametroRicercaStringa codiceProvincia)
        {
            List<Indirizzo> elenco = new List<Indirizzo>();
            // Agent codes collected while writing the IN placeholders, kept in the same order so
            // the k-th code is bound to the k-th placeholder.
            List<String> codiciAgentiCoinvolti = new List<String>();
            // Base query: rows of MYINDCLI (alias C) for the company in @csoci and the client in
            // @canag_sclie, with both BDELE flags equal to 'S', joined to MYAGENTI (alias A) on
            // company and agent code. Every filter below is appended after this WHERE, and the
            // ORDER BY has to come last.
            String strSQL = "SELECT " +
                                        "C.CINDI_DCLIE," +
                                        "C.TINDI," +
                                        "C.RINDI," +
                                        "C.CCAPP," +
                                        "C.RCOMU," +
                                        "C.CPROV," +
                                        "C.RCITT," +
                                        "C.CNAZI," +
                                        "C.BBLOC_DORCL," +
                                        "C.CANAG_SAGEN," +
                                        "C.PPERC_DTRAS," +
                                        "C.AMINX_STRAS," +
                                        "C.PPROV_SAGEN," +
                                        "A.CAGEN," + /*ID*/
                                        "A.TRASO        AS TRASO_SAGEN," +
                                        "A.RNOME        AS RNOME_SAGEN," +
                                        "A.RCOGN        AS RCOGN_SAGEN," +
                                        "A.BPEFI_OPEGI  AS BPEFI_OPEGI_A " +
                                  "FROM " +
                                        "MYINDCLI C," +
                                        "MYAGENTI A " +
                                  "WHERE " +
                                        "C.CSOCI = @csoci " +
                                        "AND C.CANAG_SCLIE = @canag_sclie " +
                                        "AND C.BDELE_SCLIE = 'S' " +
                                        "AND C.BDELE_SINDI = 'S' " +
                                        "AND A.CSOCI = C.CSOCI " +
                                        "AND A.CANAG_SAGEN = C.CANAG_SAGEN";

            String strSQLWhere = String.Empty;
            SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);

            #region ParametriRicerca
            // Each optional search parameter adds a condition only when IsValorizzato accepts it;
            // column, value, search type and table alias C are passed to GetSQLStatement, which
            // returns the fragment to append.
            if (ParametroRicercaStringa.IsValorizzato(codiceIndirizzoCliente))
            {
                DALParametro parametroAziendeCNO = new DALParametro("CINDI_DCLIE", codiceIndirizzoCliente.valore, codiceIndirizzoCliente.TipoRicerca, "C");
                strSQLWhere = SupportDAL.GetSQLStatement(Ambiente, parametroAziendeCNO);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            #endregion

            #region PuntoVendita
            if (ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita))
            {
                // CPVEN is filtered on but not selected, so the point-of-sale code is not mapped
                // into the result.
                DALParametro parametroPuntoVendita = new DALParametro("CPVEN", CodicePuntoVendita.valore, CodicePuntoVendita.TipoRicerca, "C");
                strSQLWhere = SupportDAL.GetSQLStatement(Ambiente, parametroPuntoVendita);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            #endregion

            #region InvioMerce
            // Fixed literal condition with no parameter; it keeps only addresses flagged 'S' in
            // BUSAT_XINME.
            if (IsSoloXInvioMerce)
            {
                strSQLWhere = " AND C.BUSAT_XINME = 'S' ";
                SupportDAL.AccodaSQLStatement( ref strSQL , strSQLWhere );
            }
            #endregion

            #region Nazione
            if (ParametroRicercaStringa.IsValorizzato(codiceNazione))
            {
                DALParametro parametroCodiceNazione = new DALParametro("CNAZI", codiceNazione.valore, codiceNazione.TipoRicerca, "C");
                strSQLWhere = SupportDAL.GetSQLStatement(Ambiente, parametroCodiceNazione);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            #endregion

            #region Regione
            if (ParametroRicercaStringa.IsValorizzato(codiceRegione))
            {
                DALParametro parametroCodiceRegione = new DALParametro("CREGI", codiceRegione.valore, codiceRegione.TipoRicerca, "C");
                strSQLWhere = SupportDAL.GetSQLStatement(Ambiente, parametroCodiceRegione);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            #endregion

            #region Provincia
            if (ParametroRicercaStringa.IsValorizzato(codiceProvincia))
            {
                DALParametro parametroCodiceProvincia = new DALParametro("CPROV", codiceProvincia.valore, codiceProvincia.TipoRicerca, "C");
                strSQLWhere = SupportDAL.GetSQLStatement(Ambiente, parametroCodiceProvincia);
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhere);
            }
            #endregion

            // Aggiungo la condizione per selezionare solo gli indirizzi relativi al cliente            
            if (IsClienteModello.HasValue && !IsClienteModello.Value)
            {
                // Agents, area managers and supervisors see only addresses whose agent appears in
                // MYAGXUTE for their own user code. The subquery reuses @csoci, which is bound
                // once for the whole command.
                if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
                {
                    // Agents, area managers and supervisors see only addresses whose agent is linked to
                    // their own user in MYAGXUTE; the subquery reuses @csoci, which is bound once
                    // for the whole command.
                    String strSQLWhereAgenti = "AND C.CANAG_SAGEN IN (SELECT " +
                                                        "AGE.CANAG_SAGEN " +
                                                     "FROM " +
                                                         "MYAGXUTE AGE " +
                                                     "WHERE " +
                                                         "AGE.CSOCI = @csoci";
                    // The user-code condition uses alias AGE so it applies inside the subquery,
                    // and it must be appended before the closing parenthesis added next.
                    DALParametro parametro = new DALParametro("CUSER", Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.UgualeA, "AGE");
                    String filtroUtente = SupportDAL.GetSQLStatement(Ambiente, parametro);
                    SupportDAL.AccodaSQLStatement(ref strSQLWhereAgenti, filtroUtente);

                    SupportDAL.AccodaSQLStatement(ref strSQLWhereAgenti, ")");
                    SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhereAgenti);
                }
                else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
                {
                    // A client user gets an extra equality condition on CANAG_SCLIE with the
                    // logged-in client's own code, ANDed with @canag_sclie. If
                    // codiceInternoCliente names another client, the two conditions cannot both
                    // hold and no row is returned.
                    DALParametro parametro = new DALParametro( "CANAG_SCLIE" , Ambiente.UtenteCorrente.Cliente.CodiceInterno , TipoRicercaStringa.UgualeA , "C" );
                    strSQLWhere = SupportDAL.GetSQLStatement( Ambiente , parametro );
                    SupportDAL.AccodaSQLStatement( ref strSQL , strSQLWhere );
                }
            }
            
            // Aggiungo la condizione per selezionare solo gli indirizzi relativi agli agenti coinvolti
            if (IsClienteModello.HasValue && !IsClienteModello.Value && AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
            {
                // Builds an IN list with one numbered placeholder per agent. With three agents the
                // text is " AND C.CANAG_SAGEN IN ( " followed by "@canag_sagen0",
                // ",@canag_sagen1", ",@canag_sagen2" and ")". For an agent-type user this is ANDed
                // with the MYAGXUTE subquery above, so both restrictions must hold.
                String strSQLWhereAgenti = String.Empty;
                String strValconsQuery = String.Empty;
                strValconsQuery = " AND C.CANAG_SAGEN IN ( ";
                SupportDAL.AccodaSQLStatement(ref strSQLWhereAgenti, strValconsQuery);
                Int32 i = 0;
                foreach (Agente a in AgentiCoinvolti)
                {
                    strValconsQuery = "@canag_sagen" + i;
                    codiciAgentiCoinvolti.Add(a.CodiceInterno);
                    // Only placeholders after the first get a leading comma, which avoids an empty
                    // slot at the start of the list.
                    if (i > 0)
                    {
                        strValconsQuery = "," + strValconsQuery;
                    }
                    i++;
                    SupportDAL.AccodaSQLStatement( ref strSQLWhereAgenti , strValconsQuery );
                }                
                SupportDAL.AccodaSQLStatement(ref strSQLWhereAgenti, ")");
                SupportDAL.AccodaSQLStatement(ref strSQL, strSQLWhereAgenti);
            }          

            // Appended after every optional filter so that the text stays valid SQL whichever
            // conditions were added.
            SupportDAL.AccodaSQLStatement(ref strSQL, "ORDER BY C.CINDI_DCLIE");

            // The command runs on the connection returned by SQLiteSingleConnection for the
            // environment's connection string; only the command is disposed by the using block.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // These two bindings cover the @csoci and @canag_sclie placeholders written in the
                // base query and the agent subquery.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                // Binds canag_sagen0, canag_sagen1 and so on from the collected codes; the list
                // stays empty unless the IN clause was built, so the counts match.
                for (Int32 k = 0; k < codiciAgentiCoinvolti.Count; k++)
                {
                    SupportDAL.AddParameter(cmd, "canag_sagen" + k, codiciAgentiCoinvolti[k]);
                }

                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    // Column values are read by name, so the aliases given in the SELECT
                    // (TRASO_SAGEN, RNOME_SAGEN, RCOGN_SAGEN, BPEFI_OPEGI_A) must keep matching
                    // these keys.
                    Indirizzo indirizzo = new Indirizzo()
                    {
                        Codice = SQLUtility.GetString(reader["CINDI_DCLIE"], false),
                        Descrizione = SQLUtility.GetString(reader["TINDI"], false),
                        IndirizzoEsteso = SQLUtility.GetString(reader["RINDI"], false),
                        CAP = SQLUtility.GetString(reader["CCAPP"], false),
                        Comune = SQLUtility.GetString(reader["RCOMU"], false),
                        Provincia = SQLUtility.GetString(reader["CPROV"], false),
                        Citta = SQLUtility.GetString(reader["RCITT"], false),
                        Nazione = SQLUtility.GetString(reader["CNAZI"], false),
                        IsBloccoOrdini= SQLUtility.GetBoolean(reader["BBLOC_DORCL"],false,false),
                        CodiceInternoAgente= SQLUtility.GetString(reader["CANAG_SAGEN"],false)
                    };
                    // The agent code is read a second time and stored on the nested agent object
                    // as well as in CodiceInternoAgente. These assignments rely on
                    // AgenteXIndirizzo already being set once the Indirizzo is constructed.
                    indirizzo.AgenteXIndirizzo.CodiceInterno = SQLUtility.GetString(reader["CANAG_SAGEN"], false);
                    indirizzo.AgenteXIndirizzo.RagioneSociale = SQLUtility.GetString(reader["TRASO_SAGEN"], false);
                    indirizzo.AgenteXIndirizzo.Cognome = SQLUtility.GetString(reader["RCOGN_SAGEN"], false);
                    indirizzo.AgenteXIndirizzo.Nome = SQLUtility.GetString(reader["RNOME_SAGEN"], false);
                    indirizzo.AgenteXIndirizzo.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(reader["BPEFI_OPEGI_A"], false, false);
                    indirizzo.AgenteXIndirizzo.Codice = SQLUtility.GetString(reader["CAGEN"], false);

                    // Transport percentage, minimum taxable transport value and agent commission
                    // percentage are read with GetDecimalWithNulleq0, not with the string and
                    // boolean helpers used above.
                    indirizzo.PercentualeTrasporto = SQLUtility.GetDecimalWithNulleq0(reader["PPERC_DTRAS"]);
                    indirizzo.ValoreMinimoTassabileTrasporto = SQLUtility.GetDecimalWithNulleq0(reader["AMINX_STRAS"]);
                    indirizzo.PercentualeProvvigioneAgente = SQLUtility.GetDecimalWithNulleq0(reader["PPROV_SAGEN"]);

                    elenco.Add(indirizzo);
                }
                // The reader is disposed explicitly once every row has been read, before the
                // command's using block ends.
                reader.Dispose();
            }

            return elenco;
        }

        #endregion //Indirizzi



        public List<Cliente> GetListaRidottaClienti(ParametroRicercaStringa StringaRicerca, Boolean? IsClienteModello)
        {
            // Passes the same search value to all eleven slots of the second parameter group and
            // null to the first group of eleven and to the two slots after it. One string is
            // therefore matched against several fields in a single call.
            return GetListaRidottaClientiGenerica(null, null, null, null, null, null, null, null, null, null, null,
                                                  StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca, StringaRicerca,
                                                  null, null, IsClienteModello);
        }

        public List<Cliente> GetListaRidottaClienti(ParametroRicercaStringa codiceInterno, ParametroRicercaStringa codice, ParametroRicercaStringa ragioneSociale, ParametroRicercaStringa nome, ParametroRicercaStringa cognome, ParametroRicercaStringa codiceEsterno, ParametroRicercaStringa codiceFiscale, ParametroRicercaStringa partitaIva, ParametroRicercaStringa partitaIvaCee, ParametroRicercaStringa citta, ParametroRicercaStringa indirizzo, Boolean? IsClienteModello)
        {
            // Fills the first group of eleven parameters from the individual field criteria and
            // passes null to the second group and to the next two slots, which is the reverse of
            // the single-string overload.
            return GetListaRidottaClientiGenerica(codiceInterno, codice, ragioneSociale, nome, cognome, codiceEsterno, codiceFiscale, partitaIva, partitaIvaCee, citta, indirizzo,
                                                  null, null, null, null, null, null, null, null, null, null, null,
                                                  null, null, IsClienteModello);
        }
        #endregion //GetDati
    }
}
