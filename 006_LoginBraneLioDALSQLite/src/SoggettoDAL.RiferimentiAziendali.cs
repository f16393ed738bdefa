/*
 * Reads, checks, deletes and updates company-reference rows in two SQLite tables: MYRIFEAZ, chosen
 * when the isDefinitivoOProvvisorio flag is true, and A_MYRIFEAZ, chosen when it is false. Each
 * query builds its command through SQLiteUtility on the connection returned by
 * SQLiteSingleConnection and binds values through SupportDAL. Every filter starts from the current
 * user's company code (CSOCI). Deletes and forwarding-status updates touch only A_MYRIFEAZ rows,
 * keyed by company, client (CANAG), address (CINDI) and CRIAZ_PINDI_P. The status columns read in
 * GetRiferimentiAziendali are the ones SetStatoInoltroRifAziendale writes.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        /// <summary>
        /// Returns true when at least one row matches company, client, address and reference code.
        /// A true flag checks MYRIFEAZ against CodiceRiferimentoAziendale. A false flag checks
        /// A_MYRIFEAZ against CodiceRiferimentoAziendaleProvvisorio.
        /// </summary>
        public bool IsEsisteRiferimentoAziendale(RiferimentoAziendale rna, bool isDefinitivoOProvvisorio)
        {
            // Only the table name and the key column are concatenated into the SQL text. Every
            // value is bound as a parameter. The using block disposes the command, not the shared
            // connection.
            using (SqliteCommand command =
                    SQLiteUtility.SQLiteCommand(
                                    @"     SELECT 
                                            1 
                                        FROM
                                            " + (isDefinitivoOProvvisorio ? "MYRIFEAZ" : "A_MYRIFEAZ") + @"
                                        WHERE 
                                            CSOCI = @csoci
                                        AND CANAG = @canag
                                        AND CINDI = @cindi
                                        " + (isDefinitivoOProvvisorio ? "AND CRIAZ_PINDI = @criaz_pindi" : "AND CRIAZ_PINDI_P = @criaz_pindi_p"),
                                    SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from the current user, not from the entity, so rows of
                // another company can never match.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(command, "canag", rna.CodiceInternoCliente);
                SupportDAL.AddParameter(command, "cindi", rna.CodiceIndirizzo);
                // Binds only the parameter that the chosen WHERE variant names. With true that is
                // criaz_pindi, with false criaz_pindi_p.
                if (isDefinitivoOProvvisorio)
                    SupportDAL.AddParameter(command, "criaz_pindi", rna.CodiceRiferimentoAziendale);
                if (!isDefinitivoOProvvisorio) {
                    SupportDAL.AddParameter(command, "criaz_pindi_p", rna.CodiceRiferimentoAziendaleProvvisorio);
                }

                // The SELECT returns only the constant 1, so HasRows alone gives the answer and no
                // column is read.
                return SupportDAL.GetSQLiteDataReader(command).HasRows;
            }
        }

        /// <summary>
        /// Lists a company's references, either for one client or for all clients. A null flag
        /// returns both tables' rows in one list.
        /// </summary>
        public List<RiferimentoAziendale> GetRiferimentiAziendali(string codiceCliente, Boolean? isDefinitivoOProvvisorio)
        {
            // The null case makes two recursive calls, true first and then false. MYRIFEAZ rows
            // come first and A_MYRIFEAZ rows follow. Rows present in both tables appear twice.
            if (isDefinitivoOProvvisorio == null)
            {
                var lstDef = GetRiferimentiAziendali(codiceCliente, true);
                var lstProv = GetRiferimentiAziendali(codiceCliente, false);

                List<RiferimentoAziendale> lst = new List<RiferimentoAziendale>();
                lst.AddRange(lstDef);
                lst.AddRange(lstProv);
                return lst;
            }

            List<RiferimentoAziendale> lstRif = new List<RiferimentoAziendale>();
            RiferimentoAziendale rif;

            // With a false flag the column list gains CRIAZ_PINDI_P, OELEN_DBMSX, NPROG_IELEN_B
            // and the three *_DINOL columns. Each conditional read below must use the same
            // condition, or the reader is asked for a column the SELECT did not return.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(
                  @"SELECT
                    		 CSOCI
							,CANAG
							,CINDI
							,CRIAZ_PINDI
                                    " + (isDefinitivoOProvvisorio.Value ? "" : ",CRIAZ_PINDI_P") + @"
                                    " + (!isDefinitivoOProvvisorio.Value ? ",OELEN_DBMSX" : "") + @"
                                    " + (!isDefinitivoOProvvisorio.Value ? ",NPROG_IELEN_B" : "") + @"
							,CFUNZ_NAZIE
							,CTITO_DSOGG
							,RNOME
							,RCOGN
							,TNOTA_SRIAZ
							,CFISC
							,CPIVA
							,CSESS
							,DINSE_IANAG
							,DNASC_DPEFI
							,CCAPP
							,CNAZI
							,CNTEL
							,CNTEL_SAGG1
							,CNTEL_SFAXX
							,CPROV
							,CREGI
							,RCITT
							,RCOMU
							,TINDI
							,TINTE_SEMAI
							,CALLE
							,CDIVI
							,CUSER
							,DAGGI
                                    " + (!isDefinitivoOProvvisorio.Value ? ",NSTAT_DINOL" : "") + @"
                                    " + (!isDefinitivoOProvvisorio.Value ? ",BERRO_DINOL" : "") + @"
                                    " + (!isDefinitivoOProvvisorio.Value ? ",TERRO_DINOL" : "") + @"
							,TFUNZ_NAZIE
                                FROM
                                     " + (isDefinitivoOProvvisorio.Value ? "MYRIFEAZ" : "A_MYRIFEAZ") + @"
                                WHERE 
	                                CSOCI = @csoci
                                    AND ( @canag IS NULL OR CANAG = @canag )
                                ORDER BY
                                    CRIAZ_PINDI", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The WHERE clause is written so that a NULL value bound to @canag drops the
                // client filter and lists every client of the company.
                SupportDAL.AddParameter(command, "canag", codiceCliente);

                // Rows arrive ordered by CRIAZ_PINDI within each table. Each row becomes a new
                // RiferimentoAziendale appended to lstRif.
                var reader = SupportDAL.GetDataReader(command);
                while (reader.Read())
                {
                    rif = new RiferimentoAziendale();
                    // Convert.ToString turns a DBNull column into an empty string, so text
                    // properties are never null after this mapping.
                    rif.CodiceInternoCliente = Convert.ToString(reader["CANAG"]);
                    rif.CodiceIndirizzo = Convert.ToString(reader["CINDI"]);
                    rif.CodiceRiferimentoAziendale = Convert.ToString(reader["CRIAZ_PINDI"]);
                    if (!(isDefinitivoOProvvisorio.Value))
                        rif.CodiceRiferimentoAziendaleProvvisorio = Convert.ToString(reader["CRIAZ_PINDI_P"]);
                    if (!isDefinitivoOProvvisorio.Value)
                        rif.IDElaborazioneBMS = Convert.ToInt32(reader["OELEN_DBMSX"]);
                    if (!isDefinitivoOProvvisorio.Value)
                        rif.ProgressivoElaborazioneBMS = Convert.ToInt32(reader["NPROG_IELEN_B"]);
                    rif.CodiceFunzioneAziendale = Convert.ToString(reader["CFUNZ_NAZIE"]);
                    rif.Titolo = Convert.ToString(reader["CTITO_DSOGG"]);
                    rif.Nome = Convert.ToString(reader["RNOME"]);
                    rif.Cognome = Convert.ToString(reader["RCOGN"]);
                    rif.Nota = Convert.ToString(reader["TNOTA_SRIAZ"]);
                    rif.CodiceFiscale = Convert.ToString(reader["CFISC"]);
                    rif.PartitaIVA = Convert.ToString(reader["CPIVA"]);
                    rif.Sesso = Convert.ToString(reader["CSESS"]);
                    // The as DateTime? cast yields null for DBNull or for any value the provider
                    // did not return as a DateTime.
                    rif.DataInserimento = reader["DINSE_IANAG"] as DateTime?;
                    rif.DataNascita = reader["DNASC_DPEFI"] as DateTime?;
                    rif.CAP = Convert.ToString(reader["CCAPP"]);
                    rif.Nazione = Convert.ToString(reader["CNAZI"]);
                    rif.NrTelefono = Convert.ToString(reader["CNTEL"]);
                    rif.NrTelAggiuntivo = Convert.ToString(reader["CNTEL_SAGG1"]);
                    rif.NrFax = Convert.ToString(reader["CNTEL_SFAXX"]);
                    rif.Provincia = Convert.ToString(reader["CPROV"]);
                    rif.Regione = Convert.ToString(reader["CREGI"]);
                    rif.Citta = Convert.ToString(reader["RCITT"]);
                    rif.Comune = Convert.ToString(reader["RCOMU"]);
                    rif.DescrizioneIndirizzo = Convert.ToString(reader["TINDI"]);
                    rif.EMailAddress = Convert.ToString(reader["TINTE_SEMAI"]);
                    rif.DataAggiornamento = reader["DAGGI"] as DateTime?;
                    if (!isDefinitivoOProvvisorio.Value)
                        rif.StatoFaseInoltro = Convert.ToInt32(reader["NSTAT_DINOL"]);
                    if (!isDefinitivoOProvvisorio.Value)
                        rif.isErroreInoltro = (Convert.ToString(reader["BERRO_DINOL"]).Equals("S"));
                    if (!isDefinitivoOProvvisorio.Value)
                        rif.ErroreInoltroDescrizione = Convert.ToString(reader["TERRO_DINOL"]);
                    rif.DescrizioneFunzioneAziendale = Convert.ToString(reader["TFUNZ_NAZIE"]);
                    // Stamps each element with its source table, so the merged list from the null
                    // case can be told apart again.
                    rif.isDefinitivoOProvvisorio = isDefinitivoOProvvisorio.Value;
                    lstRif.Add(rif);
                }
            }
            return lstRif;
        }

        /// <summary>
        /// Only a false flag deletes anything. It removes the A_MYRIFEAZ rows matching company,
        /// client, address and provisional code. A true flag leaves both tables untouched.
        /// </summary>
        public void DeleteRiferimentoAziendale(RiferimentoAziendale rna, Boolean isDefinitivoOProvvisorio) {
           
            if (!isDefinitivoOProvvisorio)
            {
                using (
                    SqliteCommand command = SQLiteUtility.SQLiteCommand(
                                    @"DELETE 
                                        FROM A_MYRIFEAZ
                                	WHERE 
	                                    CSOCI = @csoci
	                                 AND CANAG = @canag
	                                 AND CINDI = @cindi
	                                 AND CRIAZ_PINDI_p = @criaz_pindi_p",
                                    SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))
                    )
                {
                    SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(command, "canag", rna.CodiceInternoCliente);
                    SupportDAL.AddParameter(command, "cindi", rna.CodiceIndirizzo);
                    SupportDAL.AddParameter(command, "criaz_pindi_p", rna.CodiceRiferimentoAziendaleProvvisorio);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Rewrites the forwarding status of the A_MYRIFEAZ rows keyed like
        /// DeleteRiferimentoAziendale. It always sets the status, the S/N error flag, the message,
        /// the current user and DAGGI to local time. The BMS identifiers and the start or end
        /// timestamps depend on Stato.
        /// </summary>
        public void SetStatoInoltroRifAziendale(RiferimentoAziendale ra, int Stato,
             Boolean IsAnnullato, Boolean IsErrore, string MessaggioErrore,
             int IdElaborazioneBMS, int ProgressivoElaborazioneBMS)
        {
            string strAccoda = String.Empty;

            string strSQL = @" UPDATE
                                        A_MYRIFEAZ 
                                    SET
                                        NSTAT_DINOL = @nstat_dinol
                                    ,BERRO_DINOL = @berro_dinol
                                    ,TERRO_DINOL = @terro_dinol
                                    ,CUSER = @cuser
                                    ,DAGGI = DATETIME('NOW', 'LOCALTIME')";

            // Stato 0 resets the row: both BMS identifiers and both the DINIZ_DINOL and
            // DFINE_DINOL timestamps become NULL.
            if (Stato == 0)
            {
                SupportDAL.AccodaSQLStatement(ref strSQL, @",OELEN_DBMSX = NULL");
                SupportDAL.AccodaSQLStatement(ref strSQL, @",NPROG_IELEN_B = NULL");
                SupportDAL.AccodaSQLStatement(ref strSQL, @",DINIZ_DINOL = NULL");
                SupportDAL.AccodaSQLStatement(ref strSQL, @",DFINE_DINOL = NULL");
            }
            else
            {
                // For any other state, the BMS identifiers are written into the SQL text only when
                // IdElaborazioneBMS is above zero. For example, 42 and 3 append ",OELEN_DBMSX =
                // 42" and ",NPROG_IELEN_B = 3". With 0, the stored values are left as they are.
                if (IdElaborazioneBMS > 0)
                {
                    strAccoda = String.Format(",OELEN_DBMSX = {0}", IdElaborazioneBMS.ToString());
                    SupportDAL.AccodaSQLStatement(ref strSQL, strAccoda);

                    strAccoda = String.Format(",NPROG_IELEN_B = {0}", ProgressivoElaborazioneBMS.ToString());
                    SupportDAL.AccodaSQLStatement(ref strSQL, strAccoda);
                }

                // RichiestoInoltroABMS stamps the start time (DINIZ_DINOL) and DaAcquisireDaBMS
                // stamps the end time (DFINE_DINOL). Every other non-zero state leaves both
                // timestamps unchanged.
                if (Stato == (int)Login.BraneLio.Entity.Stato.RichiestoInoltroABMS)
                    SupportDAL.AccodaSQLStatement(ref strSQL, ",DINIZ_DINOL = DATETIME('NOW', 'LOCALTIME')");
                else if (Stato == (int)Login.BraneLio.Entity.Stato.DaAcquisireDaBMS)
                    SupportDAL.AccodaSQLStatement(ref strSQL, ",DFINE_DINOL = DATETIME('NOW', 'LOCALTIME')");
            }

            // The WHERE clause is added after every SET fragment collected in strSQL, so any new
            // column assignment must be appended before this point.
            string strWhere = @" WHERE 
                                            CSOCI = @csoci
                                        AND CANAG = @canag
                                        AND CINDI = @cindi
                                        AND CRIAZ_PINDI_P = @criaz_pindi_p ";
            SupportDAL.AccodaSQLStatement(ref strSQL, strWhere);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQL,
                SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag", ra.CodiceInternoCliente);
                SupportDAL.AddParameter(cmd, "cindi", ra.CodiceIndirizzo);
                SupportDAL.AddParameter(cmd, "criaz_pindi_p", ra.CodiceRiferimentoAziendaleProvvisorio);

                SupportDAL.AddParameter(cmd, "nstat_dinol", Stato);
                // The error flag is stored as "S" or "N", the same encoding that
                // GetRiferimentiAziendali reads back.
                SupportDAL.AddParameter(cmd, "berro_dinol", (IsErrore ? "S" : "N"));
                SupportDAL.AddParameter(cmd, "terro_dinol", MessaggioErrore);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", IdElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "nprog_ielen_b", ProgressivoElaborazioneBMS);

                cmd.ExecuteNonQuery();
            }
        }

        public int GetNrRifAziendaliConInoltroInterrotto()
        {
            int result = 0;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
            @"SELECT
                                           COUNT(*)
                                       FROM
                                           A_MYRIFEAZ
                                       WHERE
                                           CSOCI = @CSOCI
                                       AND NSTAT_DINOL = 10 ",
                SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                return result;
            }
        }

    }
}
