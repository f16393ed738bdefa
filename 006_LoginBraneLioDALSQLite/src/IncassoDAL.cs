/*
 * Reads and writes collection records (incassi), the rows linking each collection to due dates,
 * payment batches (distinte) and collection types in a SQLite database, using a connection fetched
 * by connection string. Each entity has two table families, chosen by its IsDefinitivoOProvvisorio
 * flag: true selects the MY* tables, and false selects the A_MY* tables, which also carry BSPED,
 * OELEN_DBMSX and the *_DINOL forwarding columns. Every statement is restricted by CSOCI to the
 * current user's CodiceSocietario, and insert and update statements stamp CUSER and DAGGI. List
 * methods return on an empty list and throw on a list that mixes both kinds. They pick the table
 * from the first element and re-execute one prepared command per element. For both kinds the
 * OINCA/ODIST key is derived the same way on insert, update and delete, so these methods can find
 * a stored row again.
 */
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.Common;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class IncassoDAL : IIncassoDAL
    {
        /// <summary>
        /// Supplies the SQLite connection string and the current user. Every statement takes its
        /// CSOCI value from UtenteCorrente.CodiceSocietario. Most writes take CUSER from
        /// UtenteCorrente.CodiceInterno; InsertDistinta is the exception and uses the batch's own
        /// user code.
        /// </summary>
        private IAmbiente Ambiente;

        /// <summary>
        /// Keeps the environment for later calls and asks for the connection once at construction.
        /// </summary>
        public IncassoDAL(IAmbiente ambiente)
        {
            Ambiente = ambiente;
            // The returned connection is discarded. Every method below calls GetConnection again
            // with the same string instead of keeping a field, so any sharing of the connection
            // happens inside SQLiteSingleConnection.
            SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString);
        }

        public List<Incasso> GetIncassi(bool isDefinitivoOProvvisorio, int? idIncasso, int? idDistinta, bool? isSpedito, int? idElaborazioneBMS, DateTime? dataOraRegistrazioneIniziale, DateTime? dataOraRegistrazioneFinale)
        {
            List<Incasso> incassi = new List<Incasso>();

            string sqlStatementFrom = string.Empty;
            // Column list shared by both tables. It is deliberately left without a FROM so that
            // the provisional branch can add BSPED before closing the projection.
            string sqlStatementSelect = @"SELECT
                                            INC.OINCA
                                           ,INC.CANAG_SCLIE
                                           ,INC.DINSE_DINCA
                                           ,INC.CTIPO_DINCA
                                           ,INC.TNOTA_DINCA
                                           ,INC.CMPAG
                                           ,INC.ODIST
                                           ,INC.CALLE
                                           ,INC.CUSER
                                           ,INC.DAGGI
                                           ,INC.NBUST";

            // The flag decides both the table and the shape of the result; the same flag is passed
            // to the row mapper at the end so it reads the matching columns.
            if (isDefinitivoOProvvisorio) 
            {
                sqlStatementFrom = @"       FROM 
                                            MYINCASS INC";
            }
            else
            {
                // Starts with a comma because it continues the SELECT list. BSPED is projected
                // only from A_MYINCASS, so the definitive result has one column fewer.
                sqlStatementFrom = @"          ,INC.BSPED
                                        FROM 
                                            A_MYINCASS INC";
            }

            // AccodaSQLStatement appends to sqlStatementSelect in place through ref. After this
            // call sqlStatementFrom is only reused to hold the WHERE text.
            SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, sqlStatementFrom);

            sqlStatementFrom = @"           WHERE
                                            INC.CSOCI = @csoci";

            SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, sqlStatementFrom);

            // Integer ids are formatted straight into the SQL text. Booleans and dates below go
            // through named parameters, which are bound further down under the same conditions.
            if (idIncasso.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, string.Format("AND INC.OINCA = {0}", idIncasso.Value));            

            if (idDistinta.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, string.Format("AND INC.ODIST = {0}", idDistinta.Value));

            // The BSPED and OELEN_DBMSX filters apply only to provisional rows. With the flag
            // true, isSpedito and idElaborazioneBMS are ignored even when they have a value.
            if (!isDefinitivoOProvvisorio && isSpedito.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, "AND INC.BSPED = @bsped");

            if (!isDefinitivoOProvvisorio && idElaborazioneBMS.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, string.Format("AND INC.OELEN_DBMSX = {0}", idElaborazioneBMS.Value));

            // Both bounds are inclusive, and either can be given alone for an open-ended range.
            // Example: only the start date of a given day returns rows with DINSE_DINCA on or
            // after that instant.
            if (dataOraRegistrazioneIniziale.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, "AND INC.DINSE_DINCA >= @dinse_dinca_i");

            if (dataOraRegistrazioneFinale.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatementSelect, "AND INC.DINSE_DINCA <= @dinse_dinca_f");
            
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatementSelect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Each parameter here must mirror a clause appended above. A clause added without
                // its parameter, or the reverse, would leave the statement text and its bindings
                // out of step.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (!isDefinitivoOProvvisorio && isSpedito.HasValue)
                    SupportDAL.AddParameter(cmd, "bsped", isSpedito.Value);

                if (dataOraRegistrazioneIniziale.HasValue)
                    SupportDAL.AddParameter(cmd, "dinse_dinca_i", dataOraRegistrazioneIniziale.Value);

                if (dataOraRegistrazioneFinale.HasValue)
                    SupportDAL.AddParameter(cmd, "dinse_dinca_f", dataOraRegistrazioneFinale.Value); 

                // Row mapping is delegated to Common.Incasso. The flag tells it whether the BSPED
                // column is present in this reader.
                return Common.Incasso.GetIncassiFromReader(SupportDAL.GetSQLiteDataReader(cmd), isDefinitivoOProvvisorio);
            }
        }

		/// <summary>
		/// Writes each collection as one row in MYINCASS or A_MYINCASS. An empty list returns at
		/// once, and a list mixing both kinds throws before any SQL is built. One command is
		/// prepared and then re-executed for each element with freshly bound values. The method
		/// opens no transaction of its own, so if an element throws, the elements before it have
		/// already been executed.
		/// </summary>
		public void InsertIncassi(List<Incasso> incassi)
		{
            if (!incassi.Any())
                return;

            // Distinct over the flag yields 1 for a uniform list and 2 for a mixed one. The table
            // is picked from the first element only, so this check is what keeps every element in
            // the table of its own kind.
            if (incassi.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile inserire incassi provvisori e definitivi contemporaneamente");
            }

			string sqlStatement = string.Empty;

            if (incassi.First().IsDefinitivoOProvvisorio)
            {
                sqlStatement = @"INSERT INTO MYINCASS
                                   (CSOCI
                                   ,OINCA
                                   ,CANAG_SCLIE
                                   ,DINSE_DINCA
                                   ,TNOTA_DINCA
                                   ,CMPAG
                                   ,ODIST
                                   ,CALLE
                                   ,CUSER
                                   ,CTIPO_DINCA
                                   ,DAGGI
                                   ,NBUST)
                                    VALUES
                                   (@csoci
                                   ,@oinca
                                   ,@canag_sclie
                                   ,@dinse_dinca
                                   ,@tnota_dinca
                                   ,@cmpag
                                   ,@odist
                                   ,@calle
                                   ,@cuser
                                   ,@ctipo_dinca
                                   ,@daggi
                                   ,@nbust)";
            }
            else 
            {
                // The provisional table adds OELEN_DBMSX, BSPED, the *_DINOL forwarding columns
                // and OINCA_SDEFI, which is filled from PKRecord.Numero when PKRecord exists.
                sqlStatement = @"INSERT INTO A_MYINCASS
                                   (CSOCI
                                   ,OELEN_DBMSX
                                   ,OINCA
                                   ,CANAG_SCLIE
                                   ,DINSE_DINCA
                                   ,TNOTA_DINCA
                                   ,CMPAG
                                   ,ODIST
                                   ,CALLE
                                   ,CUSER
                                   ,CTIPO_DINCA
                                   ,DAGGI
                                   ,BSPED
                                   ,NSTAT_DINOL
                                   ,DINIZ_DINOL
                                   ,DFINE_DINOL
                                   ,BANNU_DINOL
                                   ,BERRO_DINOL
                                   ,TERRO_DINOL
                                   ,OINCA_SDEFI
                                   ,NBUST)
                                    VALUES
                                   (@csoci
                                   ,@oelen_dbmsx
                                   ,@oinca
                                   ,@canag_sclie
                                   ,@dinse_dinca
                                   ,@tnota_dinca
                                   ,@cmpag
                                   ,@odist
                                   ,@calle
                                   ,@cuser
                                   ,@ctipo_dinca
                                   ,@daggi
                                   ,@bsped
                                   ,@nstat_dinol
                                   ,@diniz_dinol
                                   ,@dfine_dinol
                                   ,@bannu_dinol
                                   ,@berro_dinol
                                   ,@terro_dinol
                                   ,@oinca_sdefi
                                   ,@nbust)";
            }

			// One command serves the whole list. Its text never changes inside the loop, only its
			// parameter values.
			SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
			cmd.CommandType = CommandType.Text;
			bool prepared = false;
			foreach (Incasso incasso in incassi)
			{
				// Prepare runs only on the first pass. The list is known to be non-empty here, so
				// it always runs exactly once per call.
				if (!prepared)
				{
					cmd.Prepare();
					prepared = true;
				}

				// The parameter collection is rebuilt from scratch for each element, so no value
				// from the previous element can carry over into the next execution.
				cmd.Parameters.Clear();
				SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // OINCA is PKRecord.Numero for definitive rows and IdElaborazione for provisional
                // ones. UpdateIncassi and DeleteIncassi derive it the same way, which is how they
                // find the row again. A definitive element therefore needs a non-null PKRecord.
                SupportDAL.AddParameter(cmd, "oinca", incasso.IsDefinitivoOProvvisorio ? incasso.PKRecord.Numero : incasso.IdElaborazione);
				SupportDAL.AddParameter(cmd, "canag_sclie", incasso.CodiceInternoCliente);
				SupportDAL.AddParameter(cmd, "dinse_dinca", incasso.DataInserimento);
				SupportDAL.AddParameter(cmd, "tnota_dinca", incasso.Nota);
				SupportDAL.AddParameter(cmd, "cmpag", incasso.CodiceModalitaPagamento);
				SupportDAL.AddParameter(cmd, "odist", incasso.IdDistinta);
				SupportDAL.AddParameter(cmd, "calle", incasso.CodiceAllegato);
				// CUSER is the current user from Ambiente, not a value carried by the collection.
				SupportDAL.AddParameter(cmd, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
				SupportDAL.AddParameter(cmd, "ctipo_dinca", incasso.CodiceTipoIncasso);
                SupportDAL.AddParameter(cmd, "bsped", incasso.IsSpedito);
                // With no InfoIntoltro the forwarding columns get neutral values: status 0, null
                // start and end dates, false flags and an empty message. UpdateIncassi writes NULL
                // in the same case, so a row inserted without forwarding info and then updated
                // goes from 0/false/empty to NULL.
                SupportDAL.AddParameter(cmd, "nstat_dinol", incasso.InfoIntoltro == null ? 0 : incasso.InfoIntoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", incasso.InfoIntoltro == null ? (DateTime?)null : incasso.InfoIntoltro.Inizio);
				// DAGGI is read from the client clock at bind time, so the rows of one call can
				// carry slightly different timestamps.
				SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                SupportDAL.AddParameter(cmd, "dfine_dinol", incasso.InfoIntoltro == null ? (DateTime?)null : incasso.InfoIntoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", incasso.InfoIntoltro == null ? false : incasso.InfoIntoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", incasso.InfoIntoltro == null ? false : incasso.InfoIntoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", incasso.InfoIntoltro == null ? string.Empty : incasso.InfoIntoltro.MessaggioErrore);
                // OINCA_SDEFI is NULL when PKRecord is absent. When PKRecord is set on a
                // provisional element, it keeps PKRecord.Numero alongside the IdElaborazione used
                // as OINCA.
                SupportDAL.AddParameter(cmd, "oinca_sdefi", incasso.PKRecord == null ? (int?)null : incasso.PKRecord.Numero);
                // OELEN_DBMSX comes from the forwarding info and stays NULL without it. No later
                // method in this class changes it for collections.
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", incasso.InfoIntoltro == null ? (int?)null : incasso.InfoIntoltro.IdElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "nbust", incasso.IdBusta);
				cmd.ExecuteNonQuery();
			}
		}

        /// <summary>
        /// Rewrites every data column of each collection, matching rows on CSOCI and OINCA. It uses
        /// the same kind check and prepare-once loop as InsertIncassi. OELEN_DBMSX is absent from
        /// both SET lists, so the processing id given at insert stays as it was. An element whose
        /// key matches no row changes nothing and raises no error.
        /// </summary>
        public void UpdateIncassi(List<Incasso> incassi)
        {
            // An empty list returns before any statement is built.
            if (!incassi.Any())
                return;

            if (incassi.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile aggiornare incassi provvisori e definitivi contemporaneamente");
            }

            string sqlStatement = string.Empty;

            // The list is known to be non-empty, so this is simply its first element, and the
            // table is chosen from it.
            if (incassi.FirstOrDefault().IsDefinitivoOProvvisorio)
            {
                sqlStatement = @"UPDATE MYINCASS
                                SET
                                    CANAG_SCLIE = @canag_sclie
                                   ,DINSE_DINCA = @dinse_dinca
                                   ,TNOTA_DINCA = @tnota_dinca
                                   ,CMPAG = @cmpag
                                   ,ODIST = @odist
                                   ,CALLE = @calle
                                   ,CUSER = @cuser
                                   ,CTIPO_DINCA = @ctipo_dinca
                                   ,DAGGI = @daggi
                                   ,NBUST = @nbust
                                WHERE
                                    CSOCI = @csoci
                                AND OINCA = @oinca";
            }
            else
            {
                sqlStatement = @"UPDATE A_MYINCASS
                                SET
                                    CANAG_SCLIE = @canag_sclie
                                   ,DINSE_DINCA = @dinse_dinca
                                   ,TNOTA_DINCA = @tnota_dinca
                                   ,CMPAG = @cmpag
                                   ,ODIST = @odist
                                   ,CALLE = @calle
                                   ,CUSER = @cuser
                                   ,CTIPO_DINCA = @ctipo_dinca
                                   ,DAGGI = @daggi
                                   ,BSPED = @bsped
                                   ,NSTAT_DINOL = @nstat_dinol
                                   ,DINIZ_DINOL = @diniz_dinol
                                   ,DFINE_DINOL = @dfine_dinol
                                   ,BANNU_DINOL = @bannu_dinol
                                   ,BERRO_DINOL = @berro_dinol
                                   ,TERRO_DINOL = @terro_dinol
                                   ,OINCA_SDEFI = @oinca_sdefi
                                   ,NBUST = @nbust
                                WHERE
                                    CSOCI = @csoci
                                AND OINCA = @oinca";
            }

            // A single command is reused for every element, as in InsertIncassi.
            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool prepared = false;
            foreach (Incasso incasso in incassi)
            {
                if (!prepared)
                {
                    cmd.Prepare();
                    prepared = true;
                }

                cmd.Parameters.Clear();
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Same OINCA derivation as InsertIncassi. Changing it in one place without the
                // other would make updates miss the rows that were inserted.
                SupportDAL.AddParameter(cmd, "oinca", incasso.IsDefinitivoOProvvisorio ? incasso.PKRecord.Numero : incasso.IdElaborazione);
                SupportDAL.AddParameter(cmd, "canag_sclie", incasso.CodiceInternoCliente);
                SupportDAL.AddParameter(cmd, "dinse_dinca", incasso.DataInserimento);
                SupportDAL.AddParameter(cmd, "tnota_dinca", incasso.Nota);
                SupportDAL.AddParameter(cmd, "cmpag", incasso.CodiceModalitaPagamento);
                SupportDAL.AddParameter(cmd, "odist", incasso.IdDistinta);
                SupportDAL.AddParameter(cmd, "calle", incasso.CodiceAllegato);
                SupportDAL.AddParameter(cmd, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "ctipo_dinca", incasso.CodiceTipoIncasso);
                SupportDAL.AddParameter(cmd, "bsped", incasso.IsSpedito);
                // With no InfoIntoltro the forwarding columns are set to NULL, unlike
                // InsertIncassi, which writes 0, false and an empty string there.
                SupportDAL.AddParameter(cmd, "nstat_dinol", incasso.InfoIntoltro == null ? (int?)null : incasso.InfoIntoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", incasso.InfoIntoltro == null ? (DateTime?)null : incasso.InfoIntoltro.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", incasso.InfoIntoltro == null ? (DateTime?)null : incasso.InfoIntoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", incasso.InfoIntoltro == null ? (bool?)null : incasso.InfoIntoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", incasso.InfoIntoltro == null ? (bool?)null : incasso.InfoIntoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", incasso.InfoIntoltro == null ? null : incasso.InfoIntoltro.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "oinca_sdefi", incasso.PKRecord == null ? (int?)null : incasso.PKRecord.Numero);
                SupportDAL.AddParameter(cmd, "nbust", incasso.IdBusta);
                // DAGGI is refreshed from the client clock on every update.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes each listed collection by CSOCI and OINCA from the table of the list's common
        /// kind. A null or empty list is accepted and does nothing. Only collection rows are
        /// removed: this method issues no statement against MYSCXINC or A_MYSCXINC, whose rows for
        /// the same OINCA are removed through DeleteScadenzeXIncasso.
        /// </summary>
        public void DeleteIncassi(List<Incasso> incassi)
        {
            if (incassi == null || !incassi.Any())
                return;

            if (incassi.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile eliminare incassi provvisori e definitivi contemporaneamente");
            }

            string sqlStatement = string.Empty;

            // The table comes from the first element, which the kind check above makes
            // representative of the whole list.
            if (incassi.First().IsDefinitivoOProvvisorio)
            {
                sqlStatement = @"DELETE FROM MYINCASS
                                WHERE
                                    CSOCI = @csoci
                                AND OINCA = @oinca";
            }
            else
            {
                sqlStatement = @"DELETE FROM A_MYINCASS
                                WHERE
                                    CSOCI = @csoci
                                AND OINCA = @oinca";
            }

            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;

            bool prepared = false;
            foreach (Incasso incasso in incassi)
            {
                if (!prepared)
                {
                    cmd.Prepare();
                    prepared = true;
                }

                cmd.Parameters.Clear();
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The key derivation must match InsertIncassi. A definitive element therefore
                // needs PKRecord set, and a provisional one is found by IdElaborazione.
                SupportDAL.AddParameter(cmd, "oinca", incasso.IsDefinitivoOProvvisorio ? incasso.PKRecord.Numero : incasso.IdElaborazione);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts the rows linking a collection to its due dates into MYSCXINC or A_MYSCXINC. Both
        /// tables have the same columns, so the two branches differ only in the table name. Null or
        /// empty input does nothing, mixed kinds throw, and the rows are written one at a time
        /// through a single prepared command.
        /// </summary>
        public void InsertScadenzeXIncasso(List<ScadenzaXIncasso> scadenzeXIncasso)
        {
            if (scadenzeXIncasso == null || !scadenzeXIncasso.Any())
                return;

            if (scadenzeXIncasso.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile inserire scadenze per incasso provvisorie e definitive contemporaneamente");
            }

            string sqlStatement;

            if (scadenzeXIncasso.First().IsDefinitivoOProvvisorio)
            {
                sqlStatement = @"INSERT INTO MYSCXINC
                                   (CSOCI
                                   ,OINCA
                                   ,NPROG_DINCA
                                   ,OSCAD
                                   ,YPART_DCOCG
                                   ,NPART_DCOCG
                                   ,NPART_SSUFF
                                   ,DSCAD_ISCAD
                                   ,DREGI_DSCXI
                                   ,AMOCG
                                   ,CUSER
                                   ,DAGGI                                   
                                   ,YPART_DRIFE
                                   ,NPART_DRIFE
                                   ,NPROG_DCOCG                                  
                                   ,BACCO                                  
                                  )
                                   VALUES
                                  (@csoci
                                  ,@oinca
                                  ,@nprog_dinca
                                  ,@oscad
                                  ,@ypart_dcocg
                                  ,@npart_dcocg
                                  ,@npart_ssuff
                                  ,@dscad_iscad
                                  ,@dregi_dscxi
                                  ,@amocg
                                  ,@cuser
                                  ,@daggi
                                  ,@ypart_drife
                                  ,@npart_drife
                                  ,@nprog_dcocg
                                  ,@bacco )";
            }
            else 
            {
                sqlStatement = @"INSERT INTO A_MYSCXINC
                                   (CSOCI
                                   ,OINCA
                                   ,NPROG_DINCA
                                   ,OSCAD
                                   ,YPART_DCOCG
                                   ,NPART_DCOCG
                                   ,NPART_SSUFF
                                   ,DSCAD_ISCAD
                                   ,DREGI_DSCXI
                                   ,AMOCG
                                   ,CUSER
                                   ,DAGGI                               
                                   ,YPART_DRIFE
                                   ,NPART_DRIFE
                                   ,NPROG_DCOCG   
                                   ,BACCO
                                  )
                                   VALUES
                                  (@csoci
                                  ,@oinca
                                  ,@nprog_dinca
                                  ,@oscad
                                  ,@ypart_dcocg
                                  ,@npart_dcocg
                                  ,@npart_ssuff
                                  ,@dscad_iscad
                                  ,@dregi_dscxi
                                  ,@amocg
                                  ,@cuser
                                  ,@daggi
                                  ,@ypart_drife
                                  ,@npart_drife
                                  ,@nprog_dcocg
                                  ,@bacco )";
            }

            // The command is built once and re-executed for every row.
            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;

            bool prepared = false;

            foreach (ScadenzaXIncasso sxi in scadenzeXIncasso)
            {
                if (!prepared)
                {
                    cmd.Prepare();
                    prepared = true;
                }

                cmd.Parameters.Clear();

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // OINCA is taken as given from IdIncasso. It has to equal the OINCA its collection
                // was stored under (PKRecord.Numero or IdElaborazione); otherwise
                // GetScadenzeXincasso and the delete overload will not find these rows by
                // collection id.
                SupportDAL.AddParameter(cmd, "oinca", sxi.IdIncasso);
                // Together with CSOCI and OINCA, this progressive identifies the row.
                // UpdateScadenzeXIncasso and DeleteScadenzeXIncasso match on the same three
                // values, so it must be distinct within one collection.
                SupportDAL.AddParameter(cmd, "nprog_dinca", sxi.ProgressivoXIncasso);
                SupportDAL.AddParameter(cmd, "oscad", sxi.IdScadenza);
                // PkPartita is dereferenced for three columns, so every element needs it set.
                SupportDAL.AddParameter(cmd, "ypart_dcocg", sxi.PkPartita.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "npart_dcocg", sxi.PkPartita.NumeroDocumento);
                SupportDAL.AddParameter(cmd, "npart_ssuff", sxi.PkPartita.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "dscad_iscad", sxi.DataScadenza);
                SupportDAL.AddParameter(cmd, "dregi_dscxi", sxi.DataRegistrazione);
                SupportDAL.AddParameter(cmd, "amocg", sxi.Importo);
                SupportDAL.AddParameter(cmd, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                // Here DAGGI comes from the client clock. UpdateScadenzeXIncasso instead lets
                // SQLite fill it with DATETIME('NOW', 'LOCALTIME'), so no daggi parameter is bound
                // there.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                SupportDAL.AddParameter(cmd, "ypart_drife", sxi.AnnoPartitaRiferimento);
                SupportDAL.AddParameter(cmd, "npart_drife", sxi.NumeroPartitaRiferimento);
                SupportDAL.AddParameter(cmd, "nprog_dcocg", sxi.ProgressivoInPartita);
                SupportDAL.AddParameter(cmd, "bacco", sxi.IsAcconto); 
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rows are matched by collection id and progressive number, the key of both tables, as
        /// InsertScadenzeXIncasso writes them.
        /// </summary>
        public void UpdateScadenzeXIncasso(List<ScadenzaXIncasso> scadenzeXIncasso)
        {
            // A null or empty list returns before any statement is built.
            if (scadenzeXIncasso == null || !scadenzeXIncasso.Any())
                return;

            if (scadenzeXIncasso.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile aggiornare scadenze per incasso provvisori e definitivi contemporaneamente");
            }

            string sqlStatement = string.Empty;

            // The table follows the first element once the mixed-kind check has passed.
            if (scadenzeXIncasso.First().IsDefinitivoOProvvisorio)
            {
                // OINCA and NPROG_DINCA appear only in WHERE. This statement therefore cannot move
                // a row to another collection or progressive; that takes a delete followed by a
                // new insert.
                sqlStatement = @"UPDATE MYSCXINC
                                    SET
                                        OSCAD = @oscad
                                       ,YPART_DCOCG = @ypart_dcocg
                                       ,NPART_DCOCG = @npart_dcocg
                                       ,NPART_SSUFF = @npart_ssuff
                                       ,DSCAD_ISCAD = @dscad_iscad
                                       ,DREGI_DSCXI = @dregi_dscxi
                                       ,AMOCG = @amocg
                                       ,CUSER = @cuser
                                       ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                       ,YPART_DRIFE = @ypart_drife
                                       ,NPART_DRIFE = @npart_drife
                                       ,NPROG_DCOCG = @nprog_dcocg
                                       ,BACCO = @bacco
                                    WHERE
                                        CSOCI = @csoci
                                       AND OINCA = @oinca
                                       AND NPROG_DINCA = @nprog_dinca";
            }
            else
            {
                sqlStatement = @"UPDATE A_MYSCXINC
                                    SET
                                        OSCAD = @oscad
                                       ,YPART_DCOCG = @ypart_dcocg
                                       ,NPART_DCOCG = @npart_dcocg
                                       ,NPART_SSUFF = @npart_ssuff
                                       ,DSCAD_ISCAD = @dscad_iscad
                                       ,DREGI_DSCXI = @dregi_dscxi
                                       ,AMOCG = @amocg
                                       ,CUSER = @cuser
                                       ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                       ,YPART_DRIFE = @ypart_drife
                                       ,NPART_DRIFE = @npart_drife
                                       ,NPROG_DCOCG = @nprog_dcocg
                                       ,BACCO = @bacco
                                    WHERE
                                        CSOCI = @csoci
                                       AND OINCA = @oinca
                                       AND NPROG_DINCA = @nprog_dinca";
            }

            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;

            bool prepared = false;

            foreach (ScadenzaXIncasso sxi in scadenzeXIncasso)
            {
                if (!prepared)
                {
                    cmd.Prepare();
                    prepared = true;
                }

                cmd.Parameters.Clear();
                // Only the parameters the statement names are bound. DAGGI needs none because
                // SQLite computes it.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oinca", sxi.IdIncasso);
                SupportDAL.AddParameter(cmd, "nprog_dinca", sxi.ProgressivoXIncasso);
                SupportDAL.AddParameter(cmd, "oscad", sxi.IdScadenza);
                SupportDAL.AddParameter(cmd, "ypart_dcocg", sxi.PkPartita.AnnoDocumento);
                SupportDAL.AddParameter(cmd, "npart_dcocg", sxi.PkPartita.NumeroDocumento);
                SupportDAL.AddParameter(cmd, "npart_ssuff", sxi.PkPartita.CausaleDocumento);
                SupportDAL.AddParameter(cmd, "dscad_iscad", sxi.DataScadenza);
                SupportDAL.AddParameter(cmd, "dregi_dscxi", sxi.DataRegistrazione);
                SupportDAL.AddParameter(cmd, "amocg", sxi.Importo);
                SupportDAL.AddParameter(cmd, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "ypart_drife", sxi.AnnoPartitaRiferimento);
                SupportDAL.AddParameter(cmd, "npart_drife", sxi.NumeroPartitaRiferimento);
                SupportDAL.AddParameter(cmd, "nprog_dcocg", sxi.ProgressivoInPartita);
                SupportDAL.AddParameter(cmd, "bacco", sxi.IsAcconto); 
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes due-date rows one at a time by CSOCI, OINCA and NPROG_DINCA. The overload taking
        /// a collection id and an optional progressive removes rows in a single statement and
        /// returns how many were deleted.
        /// </summary>
        public void DeleteScadenzeXIncasso(List<ScadenzaXIncasso> scadenzeXIncasso)
        {
            if (scadenzeXIncasso == null || !scadenzeXIncasso.Any())
                return;

            if (scadenzeXIncasso.Select(x => x.IsDefinitivoOProvvisorio).Distinct().Count() > 1)
            {
                throw new Exception("Impossibile aggiornare scadenze per incasso provvisori e definitivi contemporaneamente");
            }

            string sqlStatement = string.Empty;

            if (scadenzeXIncasso.First().IsDefinitivoOProvvisorio)
            {
                sqlStatement = @"DELETE FROM MYSCXINC
                                    WHERE
                                        CSOCI = @csoci
                                    AND OINCA = @oinca
                                    AND NPROG_DINCA = @nprog_dinca";
            }
            else
            {
                sqlStatement = @"DELETE FROM A_MYSCXINC
                                    WHERE
                                        CSOCI = @csoci
                                    AND OINCA = @oinca
                                    AND NPROG_DINCA = @nprog_dinca";
            }

            // One command serves every row, as in the other list methods.
            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;

            bool prepared = false;
            foreach (ScadenzaXIncasso sxi in scadenzeXIncasso)
            {
                if (!prepared)
                {
                    cmd.Prepare();
                    prepared = true;
                }

                cmd.Parameters.Clear();
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // These key values must match what InsertScadenzeXIncasso wrote for the rows to be
                // found.
                SupportDAL.AddParameter(cmd, "oinca", sxi.IdIncasso);
                SupportDAL.AddParameter(cmd, "nprog_dinca", sxi.ProgressivoXIncasso);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one batch into MYDISTIN or A_MYDISTIN according to its flag, and SQLite fills
        /// DAGGI. A definitive batch takes ODIST from PKRecord.Id parsed as an integer, so PKRecord
        /// must be set and Id must be numeric. A provisional batch uses IdElaborazione and must
        /// carry InfoIntoltro, which is read without a null check.
        /// </summary>
        public void InsertDistinta(Distinta distinta)
        {
            string sqlStatement;

            if (distinta.IsDefinitivoOProvvisorio)
            {
                sqlStatement = @" INSERT INTO MYDISTIN
                                                (CSOCI
                                                ,ODIST
                                                ,DINSE_DDIST
                                                ,TNOTA_DDIST
                                                ,CUSER
                                                ,DAGGI
                                                ,CANAG_SCLIE
                                                )
                                                VALUES
                                                ( @csoci
                                                 ,@odist
                                                 ,@dinse_ddist
                                                 ,@tnota_ddist
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@canag_sclie
                                                )";
            }
            else
            {
                sqlStatement = @" INSERT INTO A_MYDISTIN
                                                (CSOCI
                                                ,OELEN_DBMSX
                                                ,ODIST
                                                ,DINSE_DDIST
                                                ,TNOTA_DDIST
                                                ,CUSER
                                                ,DAGGI
                                                ,BSPED
                                                ,NSTAT_DINOL
                                                ,DINIZ_DINOL
                                                ,DFINE_DINOL
                                                ,BANNU_DINOL
                                                ,BERRO_DINOL
                                                ,TERRO_DINOL
                                                ,ODIST_SDEFI
                                                ,CANAG_SCLIE
                                                )
                                                VALUES
                                                ( @csoci
                                                 ,@oelen_dbmsx
                                                 ,@odist
                                                 ,@dinse_ddist
                                                 ,@tnota_ddist
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                 ,@bsped
                                                 ,@nstat_dinol
                                                 ,@diniz_dinol
                                                 ,@dfine_dinol
                                                 ,@bannu_dinol
                                                 ,@berro_dinol
                                                 ,@terro_dinol
                                                 ,@odist_sdefi
                                                 ,@canag_sclie
                                                )";
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Example: PKRecord.Id "42" gives ODIST 42, while an Id of "A42" makes int.Parse
                // throw FormatException before anything is executed.
                SupportDAL.AddParameter(cmd, "odist", distinta.IsDefinitivoOProvvisorio ? int.Parse(distinta.PKRecord.Id) : distinta.IdElaborazione);
                SupportDAL.AddParameter(cmd, "dinse_ddist", distinta.DataInserimento);
                SupportDAL.AddParameter(cmd, "tnota_ddist", distinta.Nota);
                // CUSER comes from the batch's own CodiceInternoUtente, whereas UpdateDistinta
                // writes the current user taken from Ambiente.
                SupportDAL.AddParameter(cmd, "cuser", distinta.CodiceInternoUtente);
                SupportDAL.AddParameter(cmd, "bsped", distinta.IsSpedito);
                SupportDAL.AddParameter(cmd, "canag_sclie", distinta.CodiceInternoCliente);
               
                // The forwarding columns exist only in A_MYDISTIN, so they are bound only for
                // provisional batches.
                if (!distinta.IsDefinitivoOProvvisorio)
                {
                    // OELEN_DBMSX is filled from the processing id in the forwarding info.
                    SupportDAL.AddParameter(cmd, "oelen_dbmsx", distinta.InfoIntoltro.IdElaborazioneBMS);
                    SupportDAL.AddParameter(cmd, "nstat_dinol", distinta.InfoIntoltro.Stato);
                    SupportDAL.AddParameter(cmd, "diniz_dinol", distinta.InfoIntoltro.Inizio);
                    SupportDAL.AddParameter(cmd, "dfine_dinol", distinta.InfoIntoltro.Fine);
                    SupportDAL.AddParameter(cmd, "bannu_dinol", distinta.InfoIntoltro.IsAnnullato);
                    SupportDAL.AddParameter(cmd, "berro_dinol", distinta.InfoIntoltro.IsErrore);
                    SupportDAL.AddParameter(cmd, "terro_dinol", distinta.InfoIntoltro.MessaggioErrore);
                    // Without PKRecord, ODIST_SDEFI is stored as 0 rather than NULL, which differs
                    // from OINCA_SDEFI for collections. GetDistinte reads the value back into a
                    // new PKRecord.Numero.
                    SupportDAL.AddParameter(cmd, "odist_sdefi", distinta.PKRecord == null ? 0 : distinta.PKRecord.Numero);
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rewrites the descriptive columns of one batch. For a definitive batch, ODIST is
        /// PKRecord.Id when PKRecord exists and otherwise IdElaborazione, which GetDistinte fills
        /// from ODIST, so a batch read there can be passed straight back. A provisional batch is
        /// matched on CSOCI, OELEN_DBMSX and ODIST. Because OELEN_DBMSX appears only in WHERE, the
        /// processing id is changed through SetStatoInoltroDistinta.
        /// </summary>
        public void UpdateDistinta(Distinta distinta)
        {
            string sqlStatement;

            if (distinta.IsDefinitivoOProvvisorio)
            {
                sqlStatement = @" UPDATE MYDISTIN
                                            SET  DINSE_DDIST = @dinse_ddist
                                                ,TNOTA_DDIST = @tnota_ddist
                                                ,CUSER = @cuser
                                                ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                                ,CANAG_SCLIE = @canag_sclie
                                            WHERE
                                                 CSOCI = @csoci
                                                AND ODIST = @odist";
            }
            else
            {
                sqlStatement = @" UPDATE A_MYDISTIN
                                           SET   DINSE_DDIST = @dinse_ddist
                                                ,TNOTA_DDIST = @tnota_ddist
                                                ,CUSER = @cuser
                                                ,DAGGI = DATETIME('NOW', 'LOCALTIME')
                                                ,BSPED = @bsped
                                                ,NSTAT_DINOL = @nstat_dinol
                                                ,DINIZ_DINOL = @diniz_dinol
                                                ,DFINE_DINOL = @dfine_dinol
                                                ,BANNU_DINOL = @bannu_dinol
                                                ,BERRO_DINOL = @berro_dinol
                                                ,TERRO_DINOL = @terro_dinol
                                                ,ODIST_SDEFI = @odist_sdefi
                                                ,CANAG_SCLIE = @canag_sclie
                                        WHERE
                                                CSOCI = @csoci
                                                AND OELEN_DBMSX = @oelen_dbmsx
                                                AND ODIST = @odist";
            }
            
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // Example: a definitive batch with PKRecord null and IdElaborazione 9 updates
                // ODIST 9. With PKRecord.Id "15" it updates ODIST 15, whatever IdElaborazione
                // holds.
                SupportDAL.AddParameter(cmd, "odist", distinta.IsDefinitivoOProvvisorio && distinta.PKRecord != null ? int.Parse(distinta.PKRecord.Id) : distinta.IdElaborazione);
                SupportDAL.AddParameter(cmd, "dinse_ddist", distinta.DataInserimento);
                SupportDAL.AddParameter(cmd, "tnota_ddist", distinta.Nota);
                // Unlike InsertDistinta, the user recorded here is whoever is current, not the
                // batch's own user code.
                SupportDAL.AddParameter(cmd, "cuser", Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "bsped", distinta.IsSpedito);
                SupportDAL.AddParameter(cmd, "canag_sclie", distinta.CodiceInternoCliente);
                
                if (!distinta.IsDefinitivoOProvvisorio)
                {
                    // This value also feeds the WHERE clause. If it differs from the stored
                    // OELEN_DBMSX, the update matches nothing and no error is raised.
                    SupportDAL.AddParameter(cmd, "oelen_dbmsx", distinta.InfoIntoltro.IdElaborazioneBMS);
                    SupportDAL.AddParameter(cmd, "nstat_dinol", distinta.InfoIntoltro.Stato);
                    SupportDAL.AddParameter(cmd, "diniz_dinol", distinta.InfoIntoltro.Inizio);
                    SupportDAL.AddParameter(cmd, "dfine_dinol", distinta.InfoIntoltro.Fine);
                    SupportDAL.AddParameter(cmd, "bannu_dinol", distinta.InfoIntoltro.IsAnnullato);
                    SupportDAL.AddParameter(cmd, "berro_dinol", distinta.InfoIntoltro.IsErrore);
                    SupportDAL.AddParameter(cmd, "terro_dinol", distinta.InfoIntoltro.MessaggioErrore);
                    SupportDAL.AddParameter(cmd, "odist_sdefi", distinta.PKRecord == null ? 0 : distinta.PKRecord.Numero);
                }
                
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes one batch. A provisional batch is also matched on OELEN_DBMSX, which is bound
        /// from the forwarding processing id, so InfoIntoltro must be set.
        /// </summary>
        public void DeleteDistinta(Distinta distinta)
        {
            string sqlStatement;

            if (distinta.IsDefinitivoOProvvisorio)
            {
                sqlStatement = @" DELETE FROM MYDISTIN
                                            WHERE
                                                 CSOCI = @csoci
                                                AND ODIST = @odist";
            }
            else
            {
                sqlStatement = @" DELETE FROM A_MYDISTIN
                                        WHERE
                                                CSOCI = @csoci
                                                AND OELEN_DBMSX = @oelen_dbmsx
                                                AND ODIST = @odist";
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The key derivation is the same as in UpdateDistinta, including the fallback to
                // IdElaborazione for a definitive batch without PKRecord.
                SupportDAL.AddParameter(cmd, "odist", distinta.IsDefinitivoOProvvisorio && distinta.PKRecord != null ? int.Parse(distinta.PKRecord.Id) : distinta.IdElaborazione);
                
                if( !distinta.IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "oelen_dbmsx", distinta.InfoIntoltro.IdElaborazioneBMS);
                }
                
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the forwarding state of a provisional batch in A_MYDISTIN only, matching on
        /// CSOCI and ODIST alone. OELEN_DBMSX sits in the SET list rather than the WHERE, so this
        /// is the method that can give a batch a new processing id; UpdateDistinta and
        /// DeleteDistinta then need that new value to find the row. idDistinta is the stored ODIST,
        /// which for provisional batches is the IdElaborazione given at insert, and infoInoltro
        /// must be non-null.
        /// </summary>
        public void SetStatoInoltroDistinta(int idDistinta, bool isSpedito, InfoInoltroRecord infoInoltro)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" UPDATE
                                        A_MYDISTIN
                                    SET
                                        BSPED  = @bsped,
                                        NSTAT_DINOL  = @nstat_dinol,
                                        DINIZ_DINOL  = @diniz_dinol,
                                        DFINE_DINOL  = @dfine_dinol,
                                        BANNU_DINOL  = @bannu_dinol,
                                        BERRO_DINOL  = @berro_dinol,
                                        TERRO_DINOL  = @terro_dinol,
                                        OELEN_DBMSX  = @oelen_dbmsx
                                    WHERE
                                        CSOCI = @csoci AND
                                        ODIST = @odist", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "odist", idDistinta);
                SupportDAL.AddParameter(cmd, "bsped", isSpedito);
                SupportDAL.AddParameter(cmd, "nstat_dinol", infoInoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", infoInoltro.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", infoInoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", infoInoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", infoInoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", infoInoltro.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", infoInoltro.IdElaborazioneBMS);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the collection types of the current company from MYTPINCA. A null or empty codice
        /// returns all of them; otherwise only the type whose CTIPO_DINCA equals codice is
        /// returned. Unlike the other entities here, types have a single table with no provisional
        /// variant.
        /// </summary>
        public List<TipoIncasso> GetTipiIncasso(string codice)
        {
            List<TipoIncasso> tpi = new List<TipoIncasso>();

            string sqlStatement = @"SELECT CSOCI
                                          ,CTIPO_DINCA
                                          ,TTIPO_DINCA
                                          ,BUSAT_XDEFA
                                          ,BATTI
                                          ,BRICH_DALLE
                                        FROM
                                            MYTPINCA
                                        WHERE
                                            CSOCI = @csoci";

            // This append goes through SupportDAL rather than SQLUtility, and the ctipo_dinca
            // parameter below is added under the same condition.
            if (!string.IsNullOrEmpty(codice))
                SupportDAL.AccodaSQLStatement(ref sqlStatement, " AND CTIPO_DINCA = @ctipo_dinca");

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (!string.IsNullOrEmpty(codice))
                    SupportDAL.AddParameter(cmd, "ctipo_dinca", codice);

                // Each row becomes one TipoIncasso. A NULL flag column reads as false through the
                // default passed to GetBoolean.
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    TipoIncasso tipoIncasso = new TipoIncasso();
                    tipoIncasso.Codice = SQLUtility.GetString(reader["CTIPO_DINCA"]);
                    tipoIncasso.Descrizione = SQLUtility.GetString(reader["TTIPO_DINCA"]);
                    tipoIncasso.IsDefault = SQLUtility.GetBoolean(reader["BUSAT_XDEFA"],false);
                    tipoIncasso.IsAttivo = SQLUtility.GetBoolean(reader["BATTI"], false);
                    tipoIncasso.IsRichiestiAllegati = SQLUtility.GetBoolean(reader["BRICH_DALLE"], false);
                    tpi.Add(tipoIncasso);
                }
            }
            return tpi;
        }

        public List<Distinta> GetDistinte(bool isDefinitivoOProvvisorio, bool? isSpedita, int? idDistinta)
        {
            List<Distinta> distinte = new List<Distinta>();
            string sqlStatement = string.Empty;
            
            if (isDefinitivoOProvvisorio)
            {
                sqlStatement = @"SELECT
                                     DIS.ODIST
                                    ,DIS.DINSE_DDIST
                                    ,DIS.TNOTA_DDIST
                                    ,DIS.CUSER
                                    ,DIS.DAGGI
                                FROM
                                    MYDISTIN DIS
                                WHERE
                                    DIS.CSOCI = @csoci";
            }
            else
            {
                // The provisional projection adds BSPED, the *_DINOL columns, ODIST_SDEFI,
                // CANAG_SCLIE and OELEN_DBMSX. The definitive one selects no CANAG_SCLIE, so
                // definitive batches come back without a client code.
                sqlStatement = @"SELECT
                                     DIS.ODIST
                                    ,DIS.DINSE_DDIST
                                    ,DIS.TNOTA_DDIST
                                    ,DIS.CUSER
                                    ,DIS.DAGGI
                                    ,DIS.BSPED
                                    ,DIS.NSTAT_DINOL
                                    ,DIS.DINIZ_DINOL
                                    ,DIS.DFINE_DINOL
                                    ,DIS.BANNU_DINOL
                                    ,DIS.BERRO_DINOL
                                    ,DIS.TERRO_DINOL
                                    ,DIS.ODIST_SDEFI
                                    ,DIS.CANAG_SCLIE
                                    ,DIS.OELEN_DBMSX
                                FROM
                                    A_MYDISTIN DIS
                                WHERE
                                    DIS.CSOCI = @csoci";
            }

            if (!isDefinitivoOProvvisorio && isSpedita.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND DIS.BSPED = @bsped");

            // The integer id is formatted into the text, as in GetIncassi.
            if (idDistinta.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, string.Format("AND DIS.ODIST = {0}", idDistinta.Value));        

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // bsped is bound with the nullable value as passed, whether or not the BSPED
                // clause was appended.
                SupportDAL.AddParameter(cmd, "bsped", isSpedita);

                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(cmd);

                int iODIST = reader.GetOrdinal("ODIST");
                int iDINSE_DDIST = reader.GetOrdinal("DINSE_DDIST");
                int iTNOTA_DDIST = reader.GetOrdinal("TNOTA_DDIST");
                int iCUSER = reader.GetOrdinal("CUSER");
                int iDAGGI = reader.GetOrdinal("DAGGI");

                // Provisional-only ordinals default to 0 and are resolved only for the A_MYDISTIN
                // query. Calling GetOrdinal for a column absent from the definitive result would
                // throw, and these ordinals are never read for definitive rows.
                int iBSPED = 0;
                int iNSTAT_DINOL = 0;
                int iDINIZ_DINOL = 0;
                int iDFINE_DINOL = 0;
                int iBANNU_DINOL = 0;
                int iBERRO_DINOL = 0;
                int iTERRO_DINOL = 0;
                int iODIST_SDEFI = 0;
                int iCANAG_SCLIE = 0;
                int iOELEN_DBMSX = 0;

                if (!isDefinitivoOProvvisorio)
                {
                    iBSPED = reader.GetOrdinal("BSPED");
                    iNSTAT_DINOL = reader.GetOrdinal("NSTAT_DINOL");
                    iDINIZ_DINOL = reader.GetOrdinal("DINIZ_DINOL");
                    iDFINE_DINOL = reader.GetOrdinal("DFINE_DINOL");
                    iBANNU_DINOL = reader.GetOrdinal("BANNU_DINOL");
                    iBERRO_DINOL = reader.GetOrdinal("BERRO_DINOL");
                    iTERRO_DINOL = reader.GetOrdinal("TERRO_DINOL");
                    iODIST_SDEFI = reader.GetOrdinal("ODIST_SDEFI");
                    iCANAG_SCLIE = reader.GetOrdinal("CANAG_SCLIE");
                    iOELEN_DBMSX = reader.GetOrdinal("OELEN_DBMSX");
                }

                while (reader.Read())
                {
                    Distinta _distinta = new Distinta();
                    _distinta.IsDefinitivoOProvvisorio = isDefinitivoOProvvisorio;
                    // ODIST goes into IdElaborazione for both kinds. That is the value
                    // UpdateDistinta and DeleteDistinta fall back to for a definitive batch
                    // without PKRecord, so a fetched batch can be passed back to them.
                    _distinta.IdElaborazione = SQLUtility.GetIntWithNulleq0(reader[iODIST]);
                    _distinta.DataInserimento = SQLUtility.GetDateTimeWithNulleqMinValue(reader[iDINSE_DDIST]);
                    _distinta.Nota = SQLUtility.GetString(reader[iTNOTA_DDIST]);
                    _distinta.CodiceInternoUtente = SQLUtility.GetString(reader[iCUSER]);
                    _distinta.DataOraUltimoAggiornamento = SQLUtility.GetDateTimeWithNulleqMinValue(reader[iDAGGI]);

                    if (!isDefinitivoOProvvisorio)
                    {
                        _distinta.IsSpedito = SQLUtility.GetBoolean(reader[iBSPED], false);
                        _distinta.CodiceInternoCliente = SQLUtility.GetString(reader[iCANAG_SCLIE]);
                        // PKRecord and InfoIntoltro are built only for provisional rows:
                        // PKRecord.Numero comes from ODIST_SDEFI, and
                        // InfoIntoltro.IdElaborazioneBMS comes from OELEN_DBMSX, the value
                        // UpdateDistinta and DeleteDistinta bind in their WHERE.
                        _distinta.PKRecord = new PKEntity();
                        _distinta.PKRecord.Numero = SQLUtility.GetIntWithNulleq0(reader[iODIST_SDEFI]);
                        _distinta.InfoIntoltro = new InfoInoltroRecord();
                        _distinta.InfoIntoltro.Stato = SQLUtility.GetIntWithNulleq0(reader[iNSTAT_DINOL]);
                        _distinta.InfoIntoltro.Inizio = SQLUtility.GetDateTimeWithNulleqMinValue(reader[iDINIZ_DINOL]);
                        _distinta.InfoIntoltro.Fine = SQLUtility.GetDateTimeWithNulleqMinValue(reader[iDFINE_DINOL]);
                        _distinta.InfoIntoltro.IsAnnullato = SQLUtility.GetBoolean(reader[iBANNU_DINOL], false);
                        _distinta.InfoIntoltro.IsErrore = SQLUtility.GetBoolean(reader[iBERRO_DINOL], false);
                        _distinta.InfoIntoltro.MessaggioErrore = SQLUtility.GetString(reader[iTERRO_DINOL]);
                        _distinta.InfoIntoltro.IdElaborazioneBMS = SQLUtility.GetIntWithNulleq0(reader[iOELEN_DBMSX]);
                    }

                    distinte.Add(_distinta);
                }
            }

            return distinte;
        }

        public int DeleteScadenzeXIncasso(bool isDefinitivoOProvvisorio, int idIncasso, int? progressivoScadenza)
        {
            // The table name is concatenated into the SQL text, but it can only be one of these
            // two literals.
            string table = isDefinitivoOProvvisorio ? "MYSCXINC" : "A_MYSCXINC";

            string sqlStatement = @"DELETE FROM 
                                        " + table + @"
                                    WHERE
                                        CSOCI = @csoci
                                    AND OINCA = @oinca";
            if (progressivoScadenza.HasValue)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, string.Format("AND NPROG_DINCA = {0}", progressivoScadenza.Value));
            
            SqliteCommand cmd = new SqliteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
            SupportDAL.AddParameter(cmd, "oinca", idIncasso);
            // ExecuteNonQuery returns the affected row count, which is passed straight back to the
            // caller.
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns the due-date rows of one collection, matching OINCA against idIncasso in the
        /// table chosen by the flag. Building the objects is left to Common.Incasso, which receives
        /// the flag as well.
        /// </summary>
        public List<ScadenzaXIncasso> GetScadenzeXincasso(bool isDefinitivoOProvvisorio, int idIncasso)
        {
            List<ScadenzaXIncasso> scadenzeXIncasso = new List<ScadenzaXIncasso>();

            string table = isDefinitivoOProvvisorio ? "MYSCXINC" : "A_MYSCXINC";
            
            // Both tables share the same column set, so one SELECT text serves either once the
            // table name is inserted.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"SELECT
											SXI.OINCA
                                           ,SXI.NPROG_DINCA
                                           ,SXI.OSCAD
                                           ,SXI.YPART_DCOCG
                                           ,SXI.NPART_DCOCG
                                           ,SXI.NPART_SSUFF
                                           ,SXI.DSCAD_ISCAD
                                           ,SXI.DREGI_DSCXI
                                           ,SXI.AMOCG
                                           ,SXI.CUSER
                                           ,SXI.DAGGI
                                           ,SXI.YPART_DRIFE
                                           ,SXI.NPART_DRIFE
                                           ,SXI.NPROG_DCOCG
                                           ,SXI.BACCO
                                        FROM
                                            " + table + @" SXI
                                        WHERE
                                            SXI.CSOCI = @csoci
                                        AND SXI.OINCA = @oinca", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oinca", idIncasso);
                scadenzeXIncasso = Common.Incasso.GetScadenzeXincassoFromReader(SupportDAL.GetSQLiteDataReader(cmd), isDefinitivoOProvvisorio);
            }

            return scadenzeXIncasso;
        }

        /// <summary>
        /// Returns an NBUST value from the A_MYINCASS rows of the current company that are not in a
        /// batch marked as sent. A row qualifies when it has no batch (ODIST NULL or 0) or when its
        /// A_MYDISTIN batch has BSPED = 'N'. The loop overwrites result on every row, so the NBUST
        /// of the last row read is returned, or 0 when no row qualifies. The query has no ORDER BY,
        /// so with several rows the order is whatever SQLite yields.
        /// </summary>
        public int GetIdBustaAperta()
        {
            int result = 0;

            string sqlStatement = string.Empty;

            // Worked cases: ODIST NULL or 0 turns into 'N', so the row counts. ODIST 5 with
            // DIS.BSPED 'N' counts as well. ODIST 5 with no matching A_MYDISTIN row leaves
            // DIS.BSPED NULL through the outer join, NULL = 'N' is not true, and the row is
            // excluded.
            sqlStatement = @"SELECT
                                    INC.NBUST
                                FROM
                                    A_MYINCASS INC
                                        LEFT OUTER JOIN A_MYDISTIN DIS ON (   DIS.CSOCI = INC.CSOCI
                                                                                    AND DIS.ODIST = INC.ODIST ) 
                                WHERE
                                    INC.CSOCI = @csoci
                                AND (CASE WHEN IFNULL(INC.ODIST, 0) = 0
                                          THEN 'N'
                                          ELSE DIS.BSPED
                                     END) = 'N'";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(cmd);
                while (reader.Read())
                {
                    // Each iteration replaces the previous value instead of collecting it, so only
                    // the final row read determines the result.
                    result = SQLUtility.GetIntWithNulleq0(reader["NBUST"]);
                }
            }
            return result;
        }
    }
}
