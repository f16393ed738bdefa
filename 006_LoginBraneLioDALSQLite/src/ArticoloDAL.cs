/*
 * Reads article data and related lookups from a SQLite database for the current user's company.
 * Every query binds the company code from the injected environment and runs on the connection that
 * SQLiteSingleConnection returns for the environment's connection string. The two single-article
 * lookups take the column list and FROM/WHERE text built by SQLGetElencoCampiArticolo, append
 * their own AND condition, map rows through the shared reader helper and keep the first match. The
 * other lookups return small fixed-size arrays, filled from the first row or from whether any row
 * exists, and keep their defaults when nothing matches.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Articolo = Login.BraneLio.Entity.Articolo;
namespace Login.BraneLio.DAL.SQLite
{
	public partial class ArticoloDAL : IArticoloDAL
	{
		/// <summary>
		/// Supplies the connection string and the current user's company code; every query
		/// dereferences it, so it must be set before any method is called.
		/// </summary>
		IAmbiente Ambiente;

		public ArticoloDAL(IAmbiente ambiente)
		{
			Ambiente = ambiente;
		}

		// ******************************************
		// * GetArticoloFromCodiceInterno
		// ******************************************
		public Articolo GetArticoloFromCodiceInterno(string codiceInterno)
		{
			List<Articolo> ListaArticoli = new List<Articolo>();
			// Returned as is when no row matches, so callers get an empty entity rather than null
			// and must check its fields to detect a miss.
			Articolo articolo = new Articolo();

			// All options are off here: no index hint, main MYARTMAG table, no channel filtering.
			// The text therefore ends with the company and BDELE conditions plus trailing spaces,
			// which is what lets the AND clause below be concatenated without a separator.
			string sql = SQLGetElencoCampiArticolo(null, false, false, null, null);
			string sqlWhere =
			@"AND ANA.OARTI = @oarti";

			using (var cmd = SQLiteUtility.SQLiteCommand($"{sql}{sqlWhere}",SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				// @csoci must be bound because the shared WHERE clause always references it,
				// alongside the @oarti condition added here.
				SupportDAL.AddParameter(cmd, "@csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "@oarti", codiceInterno);
				ListaArticoli = Login.BraneLio.DAL.Common.Articolo.GetListaArticoliFromDataReader(SupportDAL.GetDataReader(cmd), 0, false);
				// Only the first mapped row is used; any further rows with the same internal code
				// are ignored.
				if (ListaArticoli.Count > 0)
					articolo = ListaArticoli[0];
			}
			return articolo;
		}

		// ******************************************
		// * GetArticoloFromCodice
		// ******************************************
		public Articolo GetArticoloFromCodice(string codice, bool? isArticoliInseribiliInOrdine = null)
		{
			List<Articolo> ListaArticoli = new List<Articolo>();
			Articolo articolo = new Articolo();

			string sql = SQLGetElencoCampiArticolo(null, false, false, null, null);
			string sqlWhere;
			// A non-null flag adds a literal BINSE_INOCL comparison, for example true gives "AND
			// ANA.BINSE_INOCL = 'S'" and false gives 'N'; null leaves that column unfiltered.
			if (isArticoliInseribiliInOrdine != null)
				sqlWhere =
				@"AND UPPER(ANA.CARTI) = @carti
                                      AND ANA.BINSE_INOCL = " + ((bool) isArticoliInseribiliInOrdine ? "'S'" : "'N'");
			else
				sqlWhere =
				@"AND UPPER(ANA.CARTI) = @carti";

			using (var cmd = SQLiteUtility.SQLiteCommand($"{sql}{sqlWhere}", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				// Both sides are uppercased, so a lookup for "ab12" matches a stored "AB12"; a
				// null code throws here before any query runs.
				SupportDAL.AddParameter(cmd, "carti", codice.ToUpper());
				ListaArticoli = Login.BraneLio.DAL.Common.Articolo.GetListaArticoliFromDataReader(SupportDAL.GetDataReader(cmd), 0, false);
				if (ListaArticoli.Count > 0)
					articolo = ListaArticoli[0];
			}
			return articolo;
		}

		// ******************************************
		// * GetArticoloDiRiferimentoFromArticolo
		// ******************************************
		public string[] GetArticoloDiRiferimentoFromArticolo(string codiceInternoArticolo)
		{
			// Index 0 receives the requested internal code and index 1 the OARTI_XVARI_R value;
			// both stay empty strings when no row is found.
			string[] arrayResult = new string[2] { string.Empty, string.Empty };
			string sql =
			@" SELECT
                                        
                                        ART.OARTI_XVARI_R
									    
									FROM
									    MYARTMAG ART
									WHERE
									    ART.CSOCI = @csoci";
			// With a null or empty code the OARTI condition is left out, so the query spans every
			// article of the company; @oarti is still added below but nothing references it.
			if (!string.IsNullOrEmpty(codiceInternoArticolo))
				SQLUtility.AccodaSQLStatement(ref sql,
					@"AND ART.OARTI = @oarti");

			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "oarti", codiceInternoArticolo);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
				{
					// Only the first row is read, and without ORDER BY which row comes first is up
					// to SQLite when several match.
					dr.Read();
					// Convert.ToString turns a DBNull column into an empty string, so a NULL
					// reference looks the same as no row in index 1.
					arrayResult[1] = Convert.ToString(dr["OARTI_XVARI_R"]);
					// Set only when a row exists, so an empty index 0 also signals that no article
					// matched.
					arrayResult[0] = codiceInternoArticolo;
				}
			}

			return arrayResult;
		}

		// ******************************************
		// * GetArticoloCliente
		// ******************************************
		public string[] GetArticoloCliente(string codiceInternoArticolo, string codiceInternoCliente)
		{
			// Index 0 gets CARTI_SESTE and index 1 TARTI_SESTE for the article and customer pair;
			// both remain empty when the pair has no row.
			string[] arrayResult = new string[2] { string.Empty, string.Empty };
			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
				@"SELECT
                                         AXC.CARTI_SESTE
                                        ,AXC.TARTI_SESTE
                                     FROM
                                         MYARXINC AXC
                                     WHERE
                                         AXC.CSOCI = @csoci
                                     AND AXC.OARTI = @oarti
                                     AND AXC.CANAG_SCLIE = @canag_sclie",
				SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "oarti", codiceInternoArticolo);
				SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
				{
					// Only the first row is used if the company, article and customer triple
					// matches more than one.
					dr.Read();
					arrayResult[0] = Convert.ToString(dr["CARTI_SESTE"]);
					arrayResult[1] = Convert.ToString(dr["TARTI_SESTE"]);
				}
			}
			return arrayResult;
		}

		// ******************************************
		// * GetKitOSet
		// * [0] Indica se è un KIT
		// * [1] Indica se è un SET
		// ******************************************
		public bool[] GetKitOSet(string codiceInternoArticolo)
		{
			// The two flags start false and are set independently, so an article can come back as
			// both, either or neither.
			bool[] arrayResult = new bool[2] { false, false };

			//******************************************
			// VERIFICACO SE E' UN KIT
			//******************************************
			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
				@"SELECT
                                      1
                                  FROM
                                      MYDISBAS DIS
                                  WHERE
                                      DIS.CSOCI = @csoci
                                  AND DIS.OARTI = @oarti",
				SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "oarti", codiceInternoArticolo);
				// Only row existence counts; the selected constant is never read. An article is a
				// kit when it appears as OARTI in MYDISBAS.
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
					arrayResult[0] = true;
			}

			//******************************************
			// VERIFICACO SE E' UN SET
			//******************************************
			using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
				@"SELECT
                                      1
                                  FROM
                                      MYLEGAMI LEG
                                  WHERE
                                      LEG.CSOCI = @csoci
                                  AND LEG.OARTI_SCOMP = @oarti_scomp",
				SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
			{
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
				SupportDAL.AddParameter(cmd, "oarti_scomp", codiceInternoArticolo);
				// An article is a set when it appears as the OARTI_SCOMP side of a MYLEGAMI row
				// for the company.
				using (SqliteDataReader dr = SupportDAL.GetDataReader(cmd))
				if (dr.HasRows)
					arrayResult[1] = true;
			}
			return arrayResult;
		}


		//******************************************
		// * SQLGetElencoCampiArticolo
		//******************************************
		internal string SQLGetElencoCampiArticolo(string IndexName, bool IsArticoloDaAnagraficaProvvisori, bool IsAttivaGestioneCanale, string ChannelId, bool? IsArticoliInseribiliInOrdine)
		{
			// Base column list shared by both table variants. Numeric columns are wrapped in
			// IFNULL so the reader gets 0 instead of NULL, and OARTI_XGRUP defaults to the string
			// '0'. The list ends without a comma, so the next branch supplies the separator.
			string sql =
			@"SELECT
                                            ANA.OARTI,
                                            ANA.CARTI,
                                            ANA.TARTI,
                                            ANA.CPREC_DARTI,
                                            ANA.CUNMI_DMAGA,
                                            ANA.NDECI_XUNMI,
                                            ANA.CCATE_SSCVE,
                                            ANA.CAIVA,
                                            ANA.BAGEV_SXIVA,
                                            ANA.CSTAT_DARTI,
                                            IFNULL(ANA.QLOTT_SCOMM,0) AS QLOTT_SCOMM,
                                            ANA.CARTI_SESTE,
                                            ANA.CCATE_SGESA,
                                            ANA.CCATE_SCRTA,
                                            IFNULL(ANA.QSCOR_SMINX,0) AS QSCOR_SMINX,
                                            ANA.BARTI_SEFFE,
                                            ANA.BARTI_SPROT,
                                            ANA.CTIPO_DARTI,
                                            ANA.CCATE_SCPAC,
                                            ANA.CNUME_DCOCG_A,
                                            ANA.NCOCG_DCNTR_A,
                                            ANA.CCATE_SCPVE,
                                            ANA.CNUME_DCOCG_V,
                                            ANA.NCOCG_DCNTR_V,
                                            ANA.CCATE_SPROV,
                                            ANA.CCATE_SSCAC,
                                            ANA.ODISE,
                                            ANA.OARTI_XRFCI,
                                            ANA.OARTI_XRFDB,
                                            ANA.OARTI_XRFDP,
                                            ANA.OARTI_XRIFE,
                                            ANA.CTIPO_DCOQU,
                                            ANA.CUNMI_SPESO,
                                            IFNULL(ANA.QPESO,0) AS QPESO,
                                            ANA.CUNMI_SVOLU,
                                            IFNULL(ANA.QVOLU,0) AS QVOLU,
                                            ANA.TMATE,
                                            ANA.TTRAT,
                                            ANA.TFINI,
                                            IFNULL(ANA.QPESO_SSPEC,0) AS QPESO_SSPEC,
                                            IFNULL(ANA.QRESA,0) AS QRESA,
                                            ANA.CCATE_STOLL,
                                            ANA.CCATE_SETIC,
                                            ANA.OARTI_XSOST,
                                            ANA.DSOST_DARTI,
                                            ANA.CCATE_SQLTA,
                                            ANA.CCATE_SPCTA,
                                            ANA.CCATE_SSTOC,
                                            IFNULL(ANA.QPUNT_DRIOR,0) AS QPUNT_DRIOR,
                                            IFNULL(ANA.QSCOR_SMAXX,0) AS QSCOR_SMAXX,
                                            IFNULL(ANA.QLOTT_SMINX,0) AS QLOTT_SMINX,
                                            IFNULL(ANA.QLOTT_SMAXX,0) AS QLOTT_SMAXX,
                                            IFNULL(ANA.QLOTT_SSTND,0) AS QLOTT_SSTND,
                                            IFNULL(ANA.QLOTT_SECON,0) AS QLOTT_SECON,
                                            IFNULL(ANA.QLOTT_SPROD,0) AS QLOTT_SPROD,
                                            IFNULL(ANA.QAPPR_XLOTT,0) AS QAPPR_XLOTT,
                                            IFNULL(ANA.QGGGG_DLTIM,0) AS QGGGG_DLTIM,
                                            IFNULL(ANA.QGGGG_DANTI,0) AS QGGGG_DANTI,
                                            IFNULL(ANA.QGGGG_DPREA,0) AS QGGGG_DPREA,
                                            IFNULL(ANA.QGGGG_DACCU,0) AS QGGGG_DACCU,
                                            ANA.CTIPO_DMAGA,
                                            ANA.CMAGA,
                                            ANA.BMAGA_SOBBL,
                                            ANA.DINSE_IANAG,
                                            ANA.TNOCO,
                                            ANA.NCOEF_SSUPP,
                                            ANA.OCESP,
                                            ANA.BASSO_ACONA,
                                            ANA.CASSO_XCONA,
                                            IFNULL(ANA.QPESO_XCONA,0) AS QPESO_XCONA,
                                            IFNULL(ANA.QSUPF_XCONA,0) AS QSUPF_XCONA,
                                            ANA.CUNMI_SDIME,
                                            IFNULL(ANA.QDIME_SALTZ,0) AS QDIME_SALTZ,
                                            IFNULL(ANA.QDIME_SMAXB,0) AS QDIME_SMAXB,
                                            IFNULL(ANA.QDIME_SMINB,0) AS QDIME_SMINB,
                                            ANA.CCATE_SVAMA,
                                            ANA.CTIPO_DLOTT,
                                            ANA.CNUME_DLOTT,
                                            ANA.CCATE_SSTAT,
                                            ANA.DCAMB_SGESA,
                                            ANA.CCATE_SSCAC_R,
                                            ANA.CARTI_SLUNG,
                                            ANA.TFORM_DLOTT_S,
                                            ANA.TFORM_DLOTT_C,
                                            ANA.TETIC_DLOTT,
                                            ANA.CTIPO_DCDCX,
                                            ANA.CCDCX,
                                            ANA.BESAU,
                                            ANA.BINSE_INOCL,
                                            IFNULL(ANA.OARTI_XGRUP,'0') AS OARTI_XGRUP,
                                            ANA.TPATH_DFOTO,
                                            ANA.BUSAT_XCODI,
                                            ANA.BNUOV,
                                            ANA.BSTAG,
                                            ANA.BPREN,
                                            ANA.BBLOC_XCATA,
                                            ANA.CCATA,
                                            ANA.CNUME_DTAGL,
                                            ANA.BATTI_STAGL,
                                            ANA.BATTI_SCOLO";
			string sqlPart = string.Empty;

			// The A_MYARTMAG variant selects four fewer columns and appends only FROM. The main
			// variant adds a comma and then TARTI_SESTE, BUSAT_XVARI, OARTI_XVARI_R and
			// NRART_SFIGL before FROM, so the reader must cope with either column set.
			if (IsArticoloDaAnagraficaProvvisori)
			{
				sqlPart = "       FROM ";
				sql = string.Format("{0}\r\n{1} ", sql, sqlPart);
			}
			else
			{
				sqlPart =
				@"           ANA.TARTI_SESTE,
                                            ANA.BUSAT_XVARI,
                                            ANA.OARTI_XVARI_R,
                                            ANA.NRART_SFIGL
                                        FROM ";
				sql = string.Format("{0},\r\n{1} ", sql, sqlPart);
			}

			if (!IsArticoloDaAnagraficaProvvisori)
			{
				// A non-empty IndexName adds SQLite's INDEXED BY clause, and SQLite refuses to
				// prepare the statement if that index does not exist on the chosen table.
				if (string.IsNullOrEmpty(IndexName))
					sqlPart = "MYARTMAG ANA ";
				else
					sqlPart = "MYARTMAG ANA " + " INDEXED BY " + IndexName + " ";
			}
			else if (string.IsNullOrEmpty(IndexName))
				sqlPart = "A_MYARTMAG ANA ";
			else
				sqlPart = "A_MYARTMAG ANA " + " INDEXED BY " + IndexName + " ";
			sql = string.Format("{0}\r\n{1} ", sql, sqlPart);

			// CHANNEL_PRODUCT is added as a comma (cross) join. The matching join conditions are
			// added under the identical test at the end, so the two must stay in step or every
			// article row is multiplied by every channel row.
			if (!IsArticoloDaAnagraficaProvvisori && IsAttivaGestioneCanale && IsArticoliInseribiliInOrdine == true)
				sql = string.Format("{0}\r\n{1} ", sql, ",CHANNEL_PRODUCT AXC");

			// Every generated statement filters on @csoci, so each caller has to bind that
			// parameter. Only rows with BDELE = 'S' are returned.
			sqlPart =
			@"           WHERE
                                            ANA.CSOCI = @csoci
                                        AND ANA.BDELE = 'S' ";
			sql = string.Format("{0}\r\n{1} ", sql, sqlPart);

			// The channel id is embedded as a SQL literal, so single quotes are doubled, for
			// example a'b becomes 'a''b'; null becomes an empty string, which matches only an
			// empty CHANNEL_ID.
			string channelId = (ChannelId ?? string.Empty).Replace("'", "''");

			// Only an explicit false excludes articles listed for the channel, through NOT EXISTS,
			// and this applies to both tables. Null skips channel filtering entirely, even when
			// channel management is active.
			if (IsAttivaGestioneCanale && IsArticoliInseribiliInOrdine == false)
			{
				sqlPart =
				@"AND NOT EXISTS (SELECT 
				                                   1 
				                               FROM
							                       CHANNEL_PRODUCT AXC
	                                           WHERE 
                                                  AXC.CHANNEL_ID = ";
				sqlPart = sqlPart + "'" + channelId + "'";
				// Correlates the subquery to the outer article, so an article is excluded only
				// when it has a row for this specific channel.
				SQLUtility.AccodaSQLStatement(ref sqlPart, "AND AXC.PRODUCT_CODE = ANA.OARTI");
				SQLUtility.AccodaSQLStatement(ref sqlPart, ")");
				SQLUtility.AccodaSQLStatement(ref sql, sqlPart);
			}

			// Restricts the joined CHANNEL_PRODUCT rows to the requested channel and the current
			// article, turning the cross join into an inner join that keeps only articles listed
			// for that channel.
			if (!IsArticoloDaAnagraficaProvvisori && IsAttivaGestioneCanale && IsArticoliInseribiliInOrdine == true)
			{
				sqlPart = "        AND AXC.CHANNEL_ID = '" + channelId + "'\r\n        AND AXC.PRODUCT_CODE = ANA.OARTI";
				sql = string.Format("{0}\r\n{1} ", sql, sqlPart);
			}

			// The text ends after the last condition with trailing whitespace, so callers can
			// append further "AND ..." clauses directly.
			return sql;
		}
	}
}
