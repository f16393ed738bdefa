/*
 * Reads agents, client addresses and a user's production resource from the SQLite store for the
 * SoggettoDAL class. Each query is built the same way. A SELECT text is assembled piece by piece
 * with SupportDAL.AccodaSQLStatement, and optional WHERE clauses are appended only when a filter
 * or the user type calls for them. A command is then created on the connection that
 * SQLiteSingleConnection returns for the environment's connection string, and parameters are bound
 * to match the placeholders that were appended. Rows are mapped into entity lists. The current
 * user's type decides scope: administrators see a company's whole agent table, agent-type users
 * are narrowed through the MYAGXUTE user-agent link, and client users are pinned to their own
 * client code.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Login.SQLite.Utility;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using System.Data.Common;
using Login.BraneLio.DAL.Common;
using MyMB = Login.BraneLio;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        #region Public Methods
		/// <summary>
		/// Returns the agents visible to the user in the given Ambiente, ordered by agent code,
		/// each with the code of its reference agent taken from a self join of MYAGENTI on
		/// CANAG_SAGEN_R. The LEFT OUTER JOIN keeps agents that have no reference row. Any
		/// exception thrown while building or running the query makes the method return
		/// GetListaAgentiPiattaXutenteOld instead, whose query leaves out BBLOC_DMAND.
		/// </summary>
		public List<Agente> GetListaAgentiPiattaXutente(IAmbiente Ambiente)
        {
            try
            {
                List<Agente> theReturn = new List<Agente>();
                string SQLStatement = string.Empty; ;
                string Appo = string.Empty;
                // Only the column list is fixed here. The FROM sources and WHERE filters are
                // appended afterwards, because they differ between administrators and everyone
                // else.
                SQLStatement = @"SELECT
                                AGE.CANAG_SAGEN
                               ,AGE.CAGEN
                               ,AGE.CANAG_SAGEN_R
                               ,AGE.RCOGN
                               ,AGE.RNOME
                               ,AGE.TRASO
                               ,AGE.BPEFI_OPEGI
                               ,AGE.BBLOC_DMAND
                               ,AGR.CAGEN            AS CAGEN_R
                            FROM";
                // Non-administrators reach agents only through MYAGXUTE rows for their company and
                // CUSER, so they get just the agents linked to their own internal code.
                // Administrators get every agent whose CSOCI matches the company.
                if (Ambiente.UtenteCorrente.TipoUtente != TipoUtente.Amministratore)
                {
                    Appo = @"   MYAGXUTE AXU
                                   ,MYAGENTI AGE
                                        LEFT OUTER JOIN
                                    MYAGENTI AGR ON
                                        (    AGR.CSOCI = AGE.CSOCI 
                                         AND AGR.CANAG_SAGEN = AGE.CANAG_SAGEN_R
                                        )
                                WHERE
                                    AXU.CSOCI = @csoci
                                AND AXU.CUSER = @cuser
                                AND AGE.CSOCI = AXU.CSOCI
                                AND AGE.CANAG_SAGEN = AXU.CANAG_SAGEN
                                ORDER BY
                                    AGE.CAGEN";
                }
                else
                {
                    Appo = @"       MYAGENTI AGE
                                            LEFT OUTER JOIN
                                        MYAGENTI AGR ON
                                    (    AGR.CSOCI = AGE.CSOCI 
                                     AND AGR.CANAG_SAGEN = AGE.CANAG_SAGEN_R
                                    )
                                    WHERE
                                        AGE.CSOCI = @csoci
                                ORDER BY
                                    AGE.CAGEN";
                }
                // Joins the column list and the FROM/WHERE tail chosen above into the single
                // statement that the command runs.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
                // The Ambiente parameter is used here and throughout, not this.Ambiente, so the
                // caller's environment supplies both the connection string and the current user.
                using (SqliteCommand SQLiteCommand = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(SQLiteCommand, "@csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                    // @cuser is bound under the same test that put it into the text. Keep the two
                    // tests identical so that the placeholders in the statement and the bound
                    // parameters always match.
                    if (Ambiente.UtenteCorrente.TipoUtente != TipoUtente.Amministratore)
                    {
                        SupportDAL.AddParameter(SQLiteCommand, "@cuser", Ambiente.UtenteCorrente.CodiceInterno);
                    }
                    // Each row read below becomes one Agente. Because of the outer join there is
                    // one row per agent, and the ORDER BY sets the list order.
                    SqliteDataReader SQLiteDataReader = SupportDAL.GetSQLiteDataReader(SQLiteCommand);
                    while (SQLiteDataReader.Read())
                    {
                        Agente theAgente = new Agente();
                        theAgente.CodiceInterno = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN"], false);
                        theAgente.Codice = SQLUtility.GetString(SQLiteDataReader["CAGEN"], false);
                        theAgente.CodiceInternoDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN_R"], false);
                        // Cognome is read with Convert.ToString rather than SQLUtility.GetString.
                        // A database null therefore becomes an empty string, through DBNull's
                        // string form.
                        theAgente.Cognome = Convert.ToString(SQLiteDataReader["RCOGN"]);
                        theAgente.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(SQLiteDataReader["BPEFI_OPEGI"], false, false);
                        theAgente.Nome = SQLUtility.GetString(SQLiteDataReader["RNOME"], false);
                        theAgente.RagioneSociale = SQLUtility.GetString(SQLiteDataReader["TRASO"], false);
                        // CAGEN_R is the reference agent's code from the joined AGR row. It is
                        // null when CANAG_SAGEN_R points to no agent of the same company.
                        theAgente.CodiceDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CAGEN_R"], false);
                        theAgente.IsBloccoMandato = SQLUtility.GetBoolean(SQLiteDataReader["BBLOC_DMAND"], false, false);
                        theReturn.Add(theAgente);
                    }
                    // The reader is disposed explicitly before the using block disposes the
                    // command.
                    SQLiteDataReader.Dispose();
                }
                return theReturn;
            }
            catch (Exception)
            {
                // Because the catch takes every exception, a failure for any reason, not only one
                // tied to BBLOC_DMAND, is retried with the older query. An exception raised by
                // that retry propagates to the caller.
                return GetListaAgentiPiattaXutenteOld(Ambiente);
            }
        }

		/// <summary>
		/// Runs the same agent query as GetListaAgentiPiattaXutente, except that BBLOC_DMAND is
		/// neither selected nor read, so IsBloccoMandato keeps whatever value the Agente
		/// constructor gives it. It has no exception handling of its own, so when it is called as
		/// the fallback, its errors reach the caller of the newer method.
		/// </summary>
		public List<Agente> GetListaAgentiPiattaXutenteOld(IAmbiente Ambiente)
		{
			List<Agente> theReturn = new List<Agente>();
			string SQLStatement = string.Empty;;
			string Appo = string.Empty;
			SQLStatement = @"SELECT
                                AGE.CANAG_SAGEN
                               ,AGE.CAGEN
                               ,AGE.CANAG_SAGEN_R
                               ,AGE.RCOGN
                               ,AGE.RNOME
                               ,AGE.TRASO
                               ,AGE.BPEFI_OPEGI
                               ,AGR.CAGEN            AS CAGEN_R
                            FROM";
			// The scope rule matches the newer method: MYAGXUTE narrows non-administrators to
			// their own agents, and administrators get the whole company.
			if (Ambiente.UtenteCorrente.TipoUtente != TipoUtente.Amministratore)
			{
				Appo = @"   MYAGXUTE AXU
                                   ,MYAGENTI AGE
                                        LEFT OUTER JOIN
                                    MYAGENTI AGR ON
                                        (    AGR.CSOCI = AGE.CSOCI 
                                         AND AGR.CANAG_SAGEN = AGE.CANAG_SAGEN_R
                                        )
                                WHERE
                                    AXU.CSOCI = @csoci
                                AND AXU.CUSER = @cuser
                                AND AGE.CSOCI = AXU.CSOCI
                                AND AGE.CANAG_SAGEN = AXU.CANAG_SAGEN
                                ORDER BY
                                    AGE.CAGEN";
			}
			else
			{
				Appo = @"       MYAGENTI AGE
                                            LEFT OUTER JOIN
                                        MYAGENTI AGR ON
                                    (    AGR.CSOCI = AGE.CSOCI 
                                     AND AGR.CANAG_SAGEN = AGE.CANAG_SAGEN_R
                                    )
                                    WHERE
                                        AGE.CSOCI = @csoci
                                ORDER BY
                                    AGE.CAGEN";
			}
			SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			using (SqliteCommand SQLiteCommand = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(SQLiteCommand, "@csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				if (Ambiente.UtenteCorrente.TipoUtente != TipoUtente.Amministratore)
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cuser", Ambiente.UtenteCorrente.CodiceInterno);
				}
				SqliteDataReader SQLiteDataReader = SupportDAL.GetSQLiteDataReader(SQLiteCommand);
				while (SQLiteDataReader.Read())
				{
					Agente theAgente = new Agente();
					theAgente.CodiceInterno = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN"], false);
					theAgente.Codice = SQLUtility.GetString(SQLiteDataReader["CAGEN"], false);
					theAgente.CodiceInternoDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN_R"], false);
					theAgente.Cognome = Convert.ToString(SQLiteDataReader["RCOGN"]);
					theAgente.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(SQLiteDataReader["BPEFI_OPEGI"], false, false);
					theAgente.Nome = SQLUtility.GetString(SQLiteDataReader["RNOME"], false);
					theAgente.RagioneSociale = SQLUtility.GetString(SQLiteDataReader["TRASO"], false);
					theAgente.CodiceDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CAGEN_R"], false);
					// IsBloccoMandato is not assigned here, in line with the column missing from
					// the SELECT.
					theReturn.Add(theAgente);
				}
				SQLiteDataReader.Dispose();
			}
			return theReturn;
		}

		/// <summary>
		/// Returns the agents attached to client addresses in MYINDCLI for the company, one row per
		/// distinct agent and reference code. Results can be narrowed by client, address, point of
		/// sale, shipping use, nation, region and province. Null or empty string filters are
		/// skipped, so with every filter empty the method lists each agent that appears on any
		/// address passing the fixed flag checks. The environment comes from this.Ambiente rather
		/// than from a parameter.
		/// </summary>
		public List<Agente> GetListaAgentiFromClientiEIndirizzi(string codiceInternoCliente, string codiceIndirizzoCliente, bool IsSoloXInvioMerce, string CodicePuntoVendita, string codiceNazione, string codiceRegione, string codiceProvincia)
		{
			List<Agente> theReturn = new List<Agente>();
			string SQLStatement = string.Empty; ;
			string Appo = string.Empty;
			// The comma join with MYINDCLI yields one row per matching address, so an agent with
			// several addresses appears several times until the GROUP BY collapses them. An
			// address counts only if both BDELE_SCLIE and BDELE_SINDI equal 'S'.
			SQLStatement = @" SELECT
                                        AGE.CANAG_SAGEN
                                       ,AGE.CAGEN
                                       ,AGE.CANAG_SAGEN_R
                                       ,AGE.RCOGN
                                       ,AGE.RNOME
                                       ,AGE.TRASO
                                       ,AGE.BPEFI_OPEGI
                                       ,AGE.BBLOC_DMAND
                                       ,AGR.CAGEN AS CAGEN_R
                                    FROM
                                        MYAGENTI AGE
                                            LEFT OUTER JOIN
                                        MYAGENTI AGR ON
                                            (AGR.CSOCI = AGE.CSOCI
                                            AND AGR.CANAG_SAGEN = AGE.CANAG_SAGEN_R
                                            )
                                        ,MYINDCLI INC
                                    WHERE
                                        AGE.CSOCI = @csoci
                                    AND INC.CSOCI = AGE.CSOCI
                                    AND INC.CANAG_SAGEN = AGE.CANAG_SAGEN
                                    AND INC.BDELE_SCLIE = 'S'
                                    AND INC.BDELE_SINDI = 'S'";

			// Each optional filter is appended here, and its value is bound later under the same
			// IsNullOrEmpty test. Each condition and its parameter must stay paired, or the
			// statement and its parameters drift apart.
			if (!string.IsNullOrEmpty(codiceInternoCliente))
			{
				Appo = " AND INC.CANAG_SCLIE = @canag_sclie";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (!string.IsNullOrEmpty(codiceIndirizzoCliente))
			{
				Appo = " AND INC.CINDI_DCLIE = @cindi_dclie";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (!string.IsNullOrEmpty(CodicePuntoVendita))
			{
				Appo = " AND INC.CPVEN = @cpven";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			// The shipping flag is written into the text as a literal, so it needs no parameter
			// and has no matching AddParameter call below.
			if (IsSoloXInvioMerce)
			{
				Appo = " AND INC.BUSAT_XINME = 'S' ";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (!string.IsNullOrEmpty(codiceNazione))
			{
				Appo = " AND INC.CNAZI = @cnazi";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (!string.IsNullOrEmpty(codiceRegione))
			{
				Appo = " AND INC.CREGI = @cregi";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (!string.IsNullOrEmpty(codiceProvincia))
			{
				Appo = " AND INC.CPROV = @cprov";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			// Agent, area-head and supervisor users see only agents linked to their own CUSER in
			// MYAGXUTE. Client users take the branch below, and any other user type,
			// administrators included, gets no user restriction.
			if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente
			    || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea
			    || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
			{
				// The subquery gives MYAGXUTE the alias AGE. Inside the parentheses this shadows
				// the outer AGE, so AGE.CSOCI and AGE.CUSER there refer to the link table, not to
				// MYAGENTI.
				Appo = @"AND AGE.CANAG_SAGEN IN (SELECT
                                                                     AGE.CANAG_SAGEN
                                                                 FROM
                                                                     MYAGXUTE AGE
                                                                 WHERE
                                                                     AGE.CSOCI = @csoci";
				string CondizioneAppoggio = "AND AGE.CUSER = @cuser";
				SupportDAL.AccodaSQLStatement(ref Appo, CondizioneAppoggio);
				// Closes the IN subquery that Appo opened.
				SupportDAL.AccodaSQLStatement(ref Appo, ")");
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			else if(Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
            {
                //Cliente
				DALParametro DALParametro = new DALParametro("CANAG_SCLIE", Ambiente.UtenteCorrente.Cliente.CodiceInterno, TipoRicercaStringa.Esatta, "INC");
                // Client users are limited to addresses of their own client through an exact match
                // on INC.CANAG_SCLIE, with the clause text produced by SupportDAL.GetSQLStatement.
                // UtenteCorrente.Cliente is read just above, so it must be set for client users.
                Appo = SupportDAL.GetSQLStatement(this.Ambiente, DALParametro, false);
                SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
            }

			// The GROUP BY lists every selected column, so it removes the per-address duplicates
			// the way DISTINCT would. It is appended last because every WHERE condition has to
			// come before it.
			Appo = @"GROUP BY
                                    AGE.CANAG_SAGEN
                                   ,AGE.CAGEN
                                   ,AGE.CANAG_SAGEN_R
                                   ,AGE.RCOGN
                                   ,AGE.RNOME
                                   ,AGE.TRASO
                                   ,AGE.BPEFI_OPEGI
                                   ,AGE.BBLOC_DMAND
                                   ,AGR.CAGEN";
			SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);

			using (SqliteCommand SQLiteCommand = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(SQLiteCommand, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
				if (!string.IsNullOrEmpty(codiceInternoCliente))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@canag_sclie", codiceInternoCliente);
				}
				if (!string.IsNullOrEmpty(codiceIndirizzoCliente))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cindi_dclie", codiceIndirizzoCliente);
				}
				if (!string.IsNullOrEmpty(CodicePuntoVendita))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cpven", CodicePuntoVendita);
				}
				if (!string.IsNullOrEmpty(codiceNazione))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cnazi", codiceNazione);
				}
				if (!string.IsNullOrEmpty(codiceRegione))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cregi", codiceRegione);
				}
				if (!string.IsNullOrEmpty(codiceProvincia))
				{
					SupportDAL.AddParameter(SQLiteCommand, "@cprov", codiceProvincia);
				}
				if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente
				    || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea
				    || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
				{
					// A null user code is bound as an empty string, so @cuser always has a value
					// for the three user types whose subquery uses it.
					SupportDAL.AddParameter(SQLiteCommand, "@cuser", Ambiente.UtenteCorrente.CodiceInterno ?? string.Empty);
				}
				// The mapping repeats the one in GetListaAgentiPiattaXutente, IsBloccoMandato
				// included, since BBLOC_DMAND is selected and grouped here.
				SqliteDataReader SQLiteDataReader = SupportDAL.GetSQLiteDataReader(SQLiteCommand);
				while (SQLiteDataReader.Read())
				{
					Agente theAgente = new Agente();
					theAgente.CodiceInterno = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN"], false);
					theAgente.Codice = SQLUtility.GetString(SQLiteDataReader["CAGEN"], false);
					theAgente.CodiceInternoDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CANAG_SAGEN_R"], false);
					theAgente.Cognome = Convert.ToString(SQLiteDataReader["RCOGN"]);
					theAgente.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(SQLiteDataReader["BPEFI_OPEGI"], false, false);
					theAgente.Nome = SQLUtility.GetString(SQLiteDataReader["RNOME"], false);
					theAgente.RagioneSociale = SQLUtility.GetString(SQLiteDataReader["TRASO"], false);
					theAgente.CodiceDiRiferimento = SQLUtility.GetString(SQLiteDataReader["CAGEN_R"], false);
					theAgente.IsBloccoMandato = SQLUtility.GetBoolean(SQLiteDataReader["BBLOC_DMAND"], false, false);
					theReturn.Add(theAgente);
				}
				SQLiteDataReader.Dispose();
			}
			return theReturn;
		}
		
		/// <summary>
		/// Returns client addresses with their location fields for the company. Addresses must pass
		/// the fixed deletion-flag checks, and the owning client in MYCLIENT must pass its own
		/// flags and have BUSAT_XMODE equal to 'N'. Each ParametroRicercaStringa filter is applied
		/// only when IsValorizzato reports it set, using the search mode it carries. Rows are
		/// turned into entities by Soggetto.GetListaIndirizziXInfoGeograficheFromDataReader in the
		/// common layer.
		/// </summary>
		public List<IndirizzoXInfoGeografiche> GetListaIndirizziXInfoGeografiche(ParametroRicercaStringa codiceInternoCliente, bool IsSoloXInvioMerce, List<Agente> AgentiCoinvolti, ParametroRicercaStringa codiceNazione, ParametroRicercaStringa codiceRegione, ParametroRicercaStringa codiceProvincia, ParametroRicercaStringa codiceCAP, ParametroRicercaStringa CodicePuntoVendita)
		{
			
			List<IndirizzoXInfoGeografiche> theReturn = new List<IndirizzoXInfoGeografiche>();
			string SQLStatement = string.Empty;
			string Appo = string.Empty;

			SQLStatement = @"SELECT
                                 C.NCOCG
                                ,I.CANAG_SCLIE
                                ,I.CINDI_DCLIE
                                ,I.CANAG_SAGEN
                                ,I.BUSAT_XINME
                                ,I.BUSAT_XSDLG
                                ,I.CPROV
                                ,I.CREGI
                                ,I.CNAZI
                                ,I.QCOOX
                                ,I.QCOOY                          
                                ,I.TINDI
                                ,I.RINDI
                                ,I.RCITT
                                ,I.CCAPP
                                ,I.RCOMU
                            FROM
                                MYCLIENT C
                               ,MYINDCLI I
                            WHERE
                                I.CSOCI = @csoci
                            AND I.BDELE_SCLIE = 'S'
                            AND I.BDELE_SINDI = 'S'
                            AND C.CSOCI = I.CSOCI
                            AND C.CANAG_SCLIE = I.CANAG_SCLIE
                            AND C.BDELE_SCLIE = 'S'
                            AND C.BDELE_SANAG = 'S'
                            AND C.BUSAT_XMODE = 'N'";
			// DALParametro carries the column, the value, the search mode and the alias I. The
			// condition that GetSQLStatement generates therefore targets MYINDCLI, and its match
			// type follows codiceInternoCliente.TipoRicerca rather than always being exact.
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
			{
				DALParametro param = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(CodicePuntoVendita))
			{
				DALParametro param = new DALParametro("CPVEN", CodicePuntoVendita.valore, CodicePuntoVendita.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			// As in the agent query, the shipping flag is a fixed literal and adds no parameter.
			if (IsSoloXInvioMerce)
			{
				Appo = " AND I.BUSAT_XINME = 'S' ";
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(codiceNazione))
			{
				DALParametro param = new DALParametro("CNAZI", codiceNazione.valore, codiceNazione.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(codiceRegione))
			{
				DALParametro param = new DALParametro("CREGI", codiceRegione.valore, codiceRegione.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(codiceProvincia))
			{
				DALParametro param = new DALParametro("CPROV", codiceProvincia.valore, codiceProvincia.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			if (MyMB.Entity.ParametroRicercaStringa.IsValorizzato(codiceCAP))
			{
				DALParametro param = new DALParametro("CCAPP", codiceCAP.valore, codiceCAP.TipoRicerca, "I");
				Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			// For agent-type users, an address passes if BUSAT_XSDLG is 'S' or if its agent is
			// linked to the user in MYAGXUTE. The OR is wrapped in parentheses so that it stays
			// inside the AND chain instead of widening the whole WHERE clause.
			if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente
			    || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea
			    || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
			{
				Appo = @"AND (      I.BUSAT_XSDLG = 'S'
                                                OR  ( I.CANAG_SAGEN IN (SELECT
                                                                            AGE.CANAG_SAGEN
                                                                        FROM
                                                                            MYAGXUTE AGE
                                                                        WHERE
                                                                            AGE.CSOCI = @csoci";
                // Unlike the agent-list method, the CUSER condition here is produced by
                // GetSQLStatement with an exact match on the alias AGE, which inside the subquery
                // means the MYAGXUTE link table.
                DALParametro param = new DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.Esatta, "AGE");
                string CondizioneAppoggio = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
                SupportDAL.AccodaSQLStatement(ref Appo, CondizioneAppoggio);
				// The three closing parentheses end, in order, the IN subquery, the group after
				// OR, and the group opened after AND.
				SupportDAL.AccodaSQLStatement(ref Appo, ")))");
				SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
			}
			else if(Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
            {
                //Cliente
                DALParametro param = new DALParametro("CANAG_SCLIE", Ambiente.UtenteCorrente.Cliente.CodiceInterno, TipoRicercaStringa.Esatta, "I");
                // Client users are pinned to their own client code on alias I.
                // UtenteCorrente.Cliente is dereferenced on the line above, so it must be set for
                // client users.
                Appo = SupportDAL.GetSQLStatement(this.Ambiente, param, false);
                SupportDAL.AccodaSQLStatement(ref SQLStatement, Appo);
            }
			
			// A null or empty AgentiCoinvolti adds no agent filter. Otherwise one placeholder is
			// appended per agent, with a comma prefixed from the second one on. For three agents
			// the clause reads AND I.CANAG_SAGEN IN ( @agente0 ,@agente1 ,@agente2 ), spacing
			// aside.
			if (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
			{
				string CondizioneAppoggio = string.Empty;
				string CondizioneEffettiva = string.Empty;
				CondizioneAppoggio = " AND I.CANAG_SAGEN IN ( ";
				int NumeroElementi = 0;
				foreach (Agente TheAgente in AgentiCoinvolti)
				{
					CondizioneEffettiva = "@agente" + NumeroElementi;
					if (NumeroElementi > 0)
					{
						CondizioneEffettiva = "," + CondizioneEffettiva;
					}
					NumeroElementi++;
					SupportDAL.AccodaSQLStatement(ref CondizioneAppoggio, CondizioneEffettiva);
				}
				SupportDAL.AccodaSQLStatement(ref CondizioneAppoggio, ")");
				SupportDAL.AccodaSQLStatement(ref SQLStatement, CondizioneAppoggio);
			}

			using (SqliteCommand SQLiteCommand = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(SQLiteCommand, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
				// The counter restarts at zero and walks the list in the same order as the loop
				// that built the text, so @agenteN is bound to the Nth agent's CodiceInterno. A
				// null code is bound as an empty string.
				if (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
				{
					int NumeroElementi = 0;
					foreach (Agente TheAgente in AgentiCoinvolti)
					{
						SupportDAL.AddParameter(SQLiteCommand, "@agente" + NumeroElementi, TheAgente.CodiceInterno ?? string.Empty);
						NumeroElementi++;
					}
				}
				// This method reads through SupportDAL.GetDataReader and hands the reader to the
				// shared mapper in Login.BraneLio.DAL.Common, instead of mapping the fields
				// inline.
				theReturn = Login.BraneLio.DAL.Common.Soggetto.GetListaIndirizziXInfoGeograficheFromDataReader(SupportDAL.GetDataReader(SQLiteCommand));
			}
			return theReturn;
		}
		#endregion

		#region Public Methods
        /// <summary>
        /// Looks up the production resource linked to a user in MYRPXUTE by company and user code,
        /// both passed in rather than taken from the current user. Only the first matching row is
        /// read, and any further rows are ignored. When nothing matches, the method returns a new
        /// RisorsaProduttiva with its default values, never null.
        /// </summary>
        public RisorsaProduttiva GetRisorsaProduttivaFromCodiceInternoUtente(string codiceSocietario, string codiceInternoUtente)
        {
            // Comando
            RisorsaProduttiva theReturn = new RisorsaProduttiva();
            using (SqliteCommand SQLiteCommand = SQLiteUtility.SQLiteCommand(@"SELECT
                            RXU.*
                        FROM
                            MYRPXUTE RXU
                        WHERE
                            RXU.CSOCI = @csoci
                        AND RXU.CUSER = @cuser", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The parameter names are passed without the leading @ that the statement text
                // uses.
                SupportDAL.AddParameter(SQLiteCommand, "csoci", codiceSocietario);
                SupportDAL.AddParameter(SQLiteCommand, "cuser", codiceInternoUtente);

                // This using has no braces, so it covers only the if statement that follows, and
                // the reader is disposed right after the first row's fields are copied.
                using (SqliteDataReader SqliteDataReader = SupportDAL.GetSQLiteDataReader(SQLiteCommand))
                if (SqliteDataReader.HasRows)
                {
                    // Read is called once, after HasRows has confirmed that at least one row
                    // exists, so the reader is positioned on the first row before the two columns
                    // are read.
                    SqliteDataReader.Read();
                    theReturn.Codice = SQLUtility.GetString(SqliteDataReader["CRISO_SPROD"], false);
                    theReturn.CodiceAnagraficoDelPersonale = SQLUtility.GetString(SqliteDataReader["CPERS"], false);
                }
            }
            return theReturn;
        }
        #endregion
	}
}
