/*
 * Reads users, the company, agents and customers from a local SQLite database, using one
 * connection obtained from SQLiteSingleConnection by the environment's connection string. Each
 * method builds a parameterised SELECT, binds values with SupportDAL.AddParameter, reads the
 * matching rows and copies columns into entity objects. The company code comes either from the
 * caller or from Ambiente.UtenteCorrente, so the methods that use the latter need a current user
 * already set. Customer lookups delegate to GetListaClientiSemplificata and GetListaClienti and
 * keep the first result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Login.BraneLio.Entity;
using Login.SQL.Utility;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;

using Mono.Data.Sqlite;


namespace Login.BraneLio.DAL.SQLite
{
	public partial class SoggettoDAL : ISoggettoDAL
	{
		/// <summary>
		/// Environment given at construction; it supplies the connection string for every command
		/// and, for some lookups, the current user's company code.
		/// </summary>
		IAmbiente Ambiente;

		public SoggettoDAL(IAmbiente ambiente)
		{
			this.Ambiente = ambiente;
			// Fetches the connection once here and discards the result; every method fetches it
			// again with the same connection string when building its command.
			SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString);
		}


		/// <summary>
		/// Returns the base data of the logged-in user, or null in two cases: codiceUtente differs
		/// from the user code LoginDAL reports, or no MYUTENTI row matches company, user code and
		/// BDELE = 'S'. Code and password come from LoginDAL; the other fields come from the first
		/// matching row.
		/// </summary>
		public Utente GetDatiDiBase(string codiceSocietario, string codiceUtente)
		{
			Utente utente = new Utente();

			utente.Codice = LoginDAL.GetUtente(Ambiente);
			// String != is ordinal and case-sensitive, so "abc" against "ABC" returns null before
			// any query runs.
			if (utente.Codice != codiceUtente) return null;

			utente.CodiceSocietario = codiceSocietario;
			utente.Password = LoginDAL.GetPassword(Ambiente);

			string commandText = @"   SELECT
                                                UTE.*
                                            FROM
                                                MYUTENTI UTE
                                            WHERE
                                                UTE.CSOCI = @csoci
                                            AND UTE.RUSER = @ruser
                                            AND UTE.BDELE = 'S'";


			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", codiceSocietario);
				SupportDAL.AddParameter(cmd, "ruser", codiceUtente);
				// The body of this using is the whole if/else below, so the reader is disposed
				// both when the user is filled and when null is returned.
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))

				if (dr.HasRows)
				{
					dr.Read();

					utente.CodiceSocietario = codiceSocietario;
					utente.CodiceInterno = Convert.ToString(dr["CUSER"]);
					utente.Descrizione = Convert.ToString(dr["TUSER"]);
					utente.CodicePuntoVendita = Convert.ToString(dr["CPVEN"]);
					utente.IsSuperUser = (Convert.ToString(dr["BSUPE_DUSER"]) == "S");
					utente.IsSupervisore = (Convert.ToString(dr["BSUVI_DUSER"]) == "S");

					// If reading CRULE fails, for instance because the row has no such column, the
					// role falls back to "0" and the login goes on.
					try
					{ utente.Ruolo = Convert.ToString(dr["CRULE"]); }
					catch { utente.Ruolo = "0"; }

					// A GetBoolean failure on BTECN_DUSER leaves the user non-technical instead of
					// propagating.
					try
					{ utente.IsTecnico = SQLUtility.GetBoolean(dr["BTECN_DUSER"], false, false); }
					catch { utente.IsTecnico = false; }


					// The two flags are kept exclusive and superuser wins. With S/S in the two
					// columns, IsSuperUser ends true and IsSupervisore ends false.
					if (utente.IsSuperUser && utente.IsSupervisore) utente.IsSupervisore = false;
				}
				else
					return null;
			}


			return utente;
		}


		/// <summary>
		/// Builds a Societa from MYSOCIET. When rows exist, only the first in CSOCI order is read.
		/// When there are none, the freshly constructed Societa is returned unchanged, never null.
		/// </summary>
		public Societa GetSocieta(string CodiceSocietario)
		{
			Societa societa = new Societa();

			string commandText = @"SELECT
                                        SOC.*
                                    FROM
                                        MYSOCIET SOC
                                    ORDER BY
                                        SOC.CSOCI ";

			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", CodiceSocietario);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
				{
					dr.Read();

					societa.Codice = Convert.ToString(dr["CSOCI"]);

					societa.RagioneSociale = Convert.ToString(dr["TRASO_DSOCI"]);
					societa.DescrizioneIndirizzo = Convert.ToString(dr["TINDI_DSOCI"]);
					societa.CAP = Convert.ToString(dr["CCAPP_DSOCI"]);
					societa.Comune = Convert.ToString(dr["RCOMU"]);

					societa.Provincia = Convert.ToString(dr["CPROV"]);
					societa.Citta = Convert.ToString(dr["RCITT"]);
					societa.Regione = Convert.ToString(dr["CREGI"]);
					societa.Nazione = Convert.ToString(dr["CNAZI"]);
					societa.PartitaIVA = Convert.ToString(dr["CPIVA"]);
					societa.CodiceFiscale = Convert.ToString(dr["CFISC_DSOCI"]);


					societa.NrFax = Convert.ToString(dr["CNTEL_SFAXX"]);
					societa.NrTelAggiuntivo = Convert.ToString(dr["CNTEL_SAGG1"]);
					societa.NrTelefono = Convert.ToString(dr["CNTEL"]);
					societa.NrTelex = Convert.ToString(dr["CNTEL_STELX"]);

					societa.CodiceValuta = Convert.ToString(dr["CVALU"]);
					societa.CodiceLinguaDefault = Convert.ToString(dr["CLING_DDEFA"]);

					// Writes into the MAgazzinoDefault object the new Societa already holds; no
					// instance is created here.
					societa.MAgazzinoDefault.TipoMagazzino = Convert.ToString(dr["CTIPO_DMAGA_D"]);
					societa.MAgazzinoDefault.CodiceMagazzino = Convert.ToString(dr["CMAGA_DDEFA"]);
					// A NULL column maps to 0; any other value goes through Convert.ToInt32, so 3
					// gives 3.
					societa.IdSaldoGiacenzaDefault = (dr["NSALD_DMAGA_D"] == DBNull.Value ? 0 : Convert.ToInt32(dr["NSALD_DMAGA_D"]));

					societa.NrCaratteriXPrecodice = (dr["NCHRT_XPCAR"] == DBNull.Value ? 0 : Convert.ToInt32(dr["NCHRT_XPCAR"]));

					// Web address and e-mail are not read from the row; both are set to empty
					// strings.
					societa.URLWeb = String.Empty;


					societa.EMailAddress = String.Empty;
				}
			}


			return societa;
		}


		/// <summary>
		/// Looks up a user by internal code within the current user's company. Unlike
		/// GetDatiDiBase, a missing row returns an empty Utente rather than null, so callers must
		/// inspect its fields.
		/// </summary>
		public Utente GetUtenteFromCodiceInterno(string codiceInternoUtente)
		{
			Utente utente = new Utente();
			string commandText = @"   SELECT
                                                UTE.*
                                            FROM
                                                MYUTENTI UTE
                                            WHERE
                                                UTE.CSOCI = @csoci
                                            AND UTE.CUSER = @cuser
                                            AND UTE.BDELE = 'S'";


			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				cmd.CommandType = CommandType.Text;
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "cuser", codiceInternoUtente);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
				{
					dr.Read();

					// CodiceInterno and CodiceSocietario come from the inputs and the environment,
					// not the row, and are set only when a row is found.
					utente.CodiceInterno = codiceInternoUtente;
					utente.Codice = Convert.ToString(dr["RUSER"]);
					utente.Descrizione = Convert.ToString(dr["TUSER"]);
					utente.CodiceSocietario = Ambiente.UtenteCorrente.CodiceSocietario;
					utente.IsSuperUser = (Convert.ToString(dr["BSUPE_DUSER"]) == "S");
					utente.IsSupervisore = (Convert.ToString(dr["BSUVI_DUSER"]) == "S");

					utente.CodicePuntoVendita = Convert.ToString(dr["CPVEN"]);


					try
					{ utente.Ruolo = Convert.ToString(dr["CRULE"]); }
					catch { utente.Ruolo = "0"; }


					try
					{ utente.IsTecnico = SQLUtility.GetBoolean(dr["BTECN_DUSER"], false, false); }
					catch { utente.IsTecnico = false; }


					// Same exclusivity rule as GetDatiDiBase: superuser overrides supervisor.
					if (utente.IsSuperUser && utente.IsSupervisore) utente.IsSupervisore = false;

				}
			}
			return utente;
		}


		/// <summary>
		/// Loads an agent of the current user's company by internal code and treats the row's
		/// address as its registered office. No match returns an empty Agente, not null.
		/// </summary>
		public Agente GetAgenteFromCodiceInterno(string codiceInternoAgente)
		{
			Agente agente = new Agente();
			string commandText = @"  SELECT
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
                                    AND AGE.CANAG_SAGEN = @canag_sagen";


			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "canag_sagen", codiceInternoAgente);
				// This method uses GetSQLiteDataReader, as GetClienteFromUtente does, where the
				// other lookups use GetDataReader.
				using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))

				if (dr.HasRows)
				{
					dr.Read();

					agente.Codice = Convert.ToString(dr["CAGEN"]);
					agente.CodiceInterno = codiceInternoAgente;
					agente.CodiceFiscale = Convert.ToString(dr["CFISC"]);
					agente.CodiceInternoDiRiferimento = Convert.ToString(dr["CANAG_SAGEN_R"]);
					agente.Cognome = Convert.ToString(dr["RCOGN"]);
					agente.isPersonaFisicaOGiuridica = (Convert.ToString(dr["BPEFI_OPEGI"]) == "S");
					agente.Nome = Convert.ToString(dr["RNOME"]);
					agente.PartitaIVA = Convert.ToString(dr["CPIVA"]);
					agente.PartitaIVACee = Convert.ToString(dr["CPIVA_SCEEX"]);
					agente.RagioneSociale = Convert.ToString(dr["TRASO"]);
					// This read is not wrapped in try/catch, unlike the one in
					// GetAgenteFromUtente, so a GetBoolean failure on BBLOC_DMAND propagates to
					// the caller.
					agente.IsBloccoMandato = SQLUtility.GetBoolean(dr["BBLOC_DMAND"], false, false);

					// StatoSoggetto gets a new default instance; no state columns are read.
					agente.StatoSoggetto = new StatoAnagrafico();

					Indirizzo ind = new Indirizzo();
					ind.CAP = Convert.ToString(dr["CCAPP"]);
					ind.Citta = Convert.ToString(dr["RCITT"]);
					ind.Codice = Convert.ToString(dr["CINDI"]);
					ind.Zona = Convert.ToString(dr["CZONA"]);
					ind.Comune = Convert.ToString(dr["RCOMU"]);
					ind.Descrizione = Convert.ToString(dr["TINDI"]);
					ind.EMailAddress = Convert.ToString(dr["TINTE_SEMAI"]);
					ind.IndirizzoEsteso = Convert.ToString(dr["RINDI"]);
					// Every address built from MYAGENTI is flagged as registered office.
					ind.IsSedeLegale = true;
					ind.Nazione = Convert.ToString(dr["CNAZI"]);
					ind.NrFax = Convert.ToString(dr["CNTEL_SFAXX"]);
					ind.NrTelAggiuntivo = Convert.ToString(dr["CNTEL_SAGG1"]);
					ind.NrTelefono = Convert.ToString(dr["CNTEL"]);
					ind.NrTelex = Convert.ToString(dr["CNTEL_STELX"]);
					ind.Provincia = Convert.ToString(dr["CPROV"]);
					ind.Regione = Convert.ToString(dr["CREGI"]);

					agente.IndirizzoSedeLegale = ind;
				}
			}
			return agente;
		}


		/// <summary>
		/// Resolves the agent linked to a user in two steps. MYUTXAGE maps company and user
		/// internal code to an agent internal code, then MYAGENTI supplies that agent's details.
		/// </summary>
		public Agente GetAgenteFromUtente(Utente utente)
		{
			Agente agente = new Agente();
			string commandText = @"SELECT UXA.CANAG_SAGEN FROM MYUTXAGE UXA WHERE UXA.CSOCI = @csoci AND UXA.CUSER = @cuser";
			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", utente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "cuser", utente.CodiceInterno);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))

				while (dr.Read())
				{
					agente.CodiceInterno = Convert.ToString(dr["CANAG_SAGEN"]);
				}
			}

			string commandText2 = @"  SELECT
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
                                    AND AGE.CANAG_SAGEN = @canag_sagen";

			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText2, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", utente.CodiceSocietario);
				// Depends on the first query having run, because its result is the key here.
				SupportDAL.AddParameter(cmd, "canag_sagen", agente.CodiceInterno);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))

				while (dr.Read())
				{
					agente.Codice = Convert.ToString(dr["CAGEN"]);
					agente.CodiceFiscale = Convert.ToString(dr["CFISC"]);
					agente.CodiceInternoDiRiferimento = Convert.ToString(dr["CANAG_SAGEN_R"]);
					agente.Cognome = Convert.ToString(dr["RCOGN"]);
					agente.isPersonaFisicaOGiuridica = (Convert.ToString(dr["BPEFI_OPEGI"]) == "S");
					agente.Nome = Convert.ToString(dr["RNOME"]);
					agente.PartitaIVA = Convert.ToString(dr["CPIVA"]);
					agente.PartitaIVACee = Convert.ToString(dr["CPIVA_SCEEX"]);
					agente.RagioneSociale = Convert.ToString(dr["TRASO"]);
					agente.StatoSoggetto = new StatoAnagrafico();

					// A failure here is swallowed, leaving IsBloccoMandato at the value it already
					// had.
					try { agente.IsBloccoMandato = SQLUtility.GetBoolean(dr["BBLOC_DMAND"], false, false); }
					catch { }

					Indirizzo ind = new Indirizzo();
					ind.CAP = Convert.ToString(dr["CCAPP"]);
					ind.Citta = Convert.ToString(dr["RCITT"]);
					ind.Codice = Convert.ToString(dr["CINDI"]);
					ind.Zona = Convert.ToString(dr["CZONA"]);
					ind.Comune = Convert.ToString(dr["RCOMU"]);
					ind.Descrizione = Convert.ToString(dr["TINDI"]);
					ind.EMailAddress = Convert.ToString(dr["TINTE_SEMAI"]);
					ind.IndirizzoEsteso = Convert.ToString(dr["RINDI"]);
					ind.IsSedeLegale = true;
					ind.Nazione = Convert.ToString(dr["CNAZI"]);
					ind.NrFax = Convert.ToString(dr["CNTEL_SFAXX"]);
					ind.NrTelAggiuntivo = Convert.ToString(dr["CNTEL_SAGG1"]);
					ind.NrTelefono = Convert.ToString(dr["CNTEL"]);
					ind.NrTelex = Convert.ToString(dr["CNTEL_STELX"]);
					ind.Provincia = Convert.ToString(dr["CPROV"]);
					ind.Regione = Convert.ToString(dr["CREGI"]);

					agente.IndirizzoSedeLegale = ind;
				}
			}
			return agente;
		}

		/// <summary>
		/// Returns true when at least one agent of the user's company names this agent in
		/// CANAG_SAGEN_R. Only the existence of a row is checked; no columns are read.
		/// </summary>
		public bool IsAgenteCapoArea(Utente utente, Agente agente)
		{
			string commandText = @"SELECT 1 FROM MYAGENTI AGE WHERE AGE.CSOCI = @csoci AND AGE.CANAG_SAGEN_R = @canag_sagen_r ";
			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", utente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "canag_sagen_r", agente.CodiceInterno);

				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				{
				if (!dr.HasRows) return false;
				return true;
				}
			}

		}

		/// <summary>
		/// Finds the customer linked to a user by joining MYUTXCLI to MYCLIENT, requiring
		/// BDELE_SCLIE and BDELE_SANAG both equal to 'S'. It then loads that customer in full by
		/// internal code.
		/// </summary>
		public Cliente GetClienteFromUtente(Utente utente)
		{
			string codiceInternoCliente = String.Empty;
			Cliente ret = new Cliente();

			
			string commandText = @" SELECT
                                        CLI.CANAG_SCLIE
                                    FROM
                                        MYUTXCLI ANA
									   ,MYCLIENT CLI
                                    WHERE
                                        ANA.CSOCI = @csoci
								    AND ANA.CUSER = @cuser
                                    AND CLI.CSOCI = ANA.CSOCI
                                    AND CLI.CANAG_SCLIE = ANA.CANAG_SCLIE
                                    AND CLI.BDELE_SCLIE = 'S'
                                    AND CLI.BDELE_SANAG = 'S'";


			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(commandText, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				cmd.CommandType = CommandType.Text;
				SupportDAL.AddParameter(cmd, "csoci", utente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "cuser", utente.CodiceInterno);
				SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

				if (dr.HasRows)
				{
					dr.Read();

					// If the user is linked to several customers, only the first row read is used.
					codiceInternoCliente = SQLUtility.GetString(dr["CANAG_SCLIE"], false);

				}
				dr.Dispose();
			}

			// With no link, ret stays the default Cliente and is judged by the check below.
			if (!String.IsNullOrEmpty(codiceInternoCliente))
				ret = GetClienteFromCodiceInterno(codiceInternoCliente);

			// A null or empty CodiceInterno counts as not found, so callers get null rather than a
			// blank customer. A null from the full load also comes back as null.
			if (ret != null)
				if ((String.IsNullOrEmpty(ret.CodiceInterno)) == true) ret = null;

			return ret;
		}


		/// <summary>
		/// Exact-match search on internal code through the simplified list query. Returns the first
		/// result, or null for a null or empty list. IsProvvisorioODefinitivo is passed through
		/// unchanged.
		/// </summary>
		public Cliente GetClienteFromCodiceInterno(string codiceInternoCliente, bool IsProvvisorioODefinitivo = false)
		{
			ParametroRicercaStringa PR = new ParametroRicercaStringa(codiceInternoCliente, TipoRicercaStringa.IgualeA);

			List<Cliente> clienti = GetListaClientiSemplificata(PR, false, string.Empty, IsProvvisorioODefinitivo);
			Cliente c;

			if (clienti != null && clienti.Count > 0)
				c = clienti[0];
			else
				c = null;

			return c;
		}

		/// <summary>
		/// Exact-match search on customer code through the full list query, with every other filter
		/// null. IsClienteModello is forwarded as given. Returns the first result, or null when the
		/// list is null or empty.
		/// </summary>
		public Cliente GetClienteFromCodice(string codice, bool? IsClienteModello, bool IsProvvisorioODefinitivo = false)
		{
			ParametroRicercaStringa PR = new ParametroRicercaStringa(codice, TipoRicercaStringa.IgualeA);

			List<Cliente> clienti = GetListaClienti(null, PR, null, null, null, null, null, null, null, null, null, false, IsClienteModello, string.Empty, IsProvvisorioODefinitivo);
			Cliente c;

			if (clienti != null && clienti.Count > 0)
				c = clienti[0];
			else
				c = null;

			return c;
		}

	}
}
