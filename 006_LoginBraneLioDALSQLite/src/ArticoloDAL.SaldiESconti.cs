/*
 * Replaces stored stock balances for a set of articles and runs read-only lookups about articles:
 * membership in a discount-reset group, the three category code/description lists, a single
 * barcode, bill-of-materials parent/component links, and one standard cost row. Every statement
 * binds the current user's company code from Ambiente.UtenteCorrente and runs on the connection
 * returned by SQLiteSingleConnection.GetConnection for Ambiente.SQLiteConnectionString. SQL text
 * that varies is assembled piece by piece with SupportDAL.AccodaSQLStatement. Values are bound
 * with SupportDAL.AddParameter, readers come from SupportDAL.GetDataReader, and column values are
 * converted to entity fields through SQLUtility helpers. The methods share no state apart from
 * that connection and the Ambiente values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using System.Data;

using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : Login.BraneLio.Interface.IArticoloDAL
    {
        /// <summary>
        /// Works in two separate statements: it first deletes every MYSALTRE row of the company
        /// whose OARTI is in listaCodiciInterniArticoli, then inserts one row per element of
        /// listaSaldi. The deleted set comes only from the code list, so a Saldo whose article code
        /// is not in that list is added beside any rows it already has instead of replacing them.
        /// </summary>
        public void UpdateSaldiArticolo(List<string> listaCodiciInterniArticoli, List<Login.BraneLio.Entity.Saldo> listaSaldi)
        {
            try
            {
                // The statement ends with an open "IN (" list. The loop below fills it with one
                // numbered placeholder per code and closes the parenthesis.
                string sqlparz = @" DELETE FROM 
                                                MYSALTRE
                                        WHERE
                                                CSOCI = @csoci
                                            AND OARTI IN (";
                // index numbers the placeholders. With three codes the fragment becomes
                // "@oarti0,@oarti1,@oarti2" followed by ")". Every placeholder except the first is
                // preceded by a comma.
                int index = 0;
                string inString = string.Empty;
                foreach (string currCodiceInternoArticolo in listaCodiciInterniArticoli)
                {
                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref inString, index != 0 ? ",@oarti" + index : "@oarti" + index);
                    index++;

                }
                inString = inString + ")";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlparz, inString);

                // Runs the delete before any insert, so the new balances are not removed by it.
                using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(sqlparz, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    Login.SQLite.Utility.SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                    // Binds codes in list order under the same numbered names used in the
                    // placeholders. The counting must match the loop above, or the IN list refers
                    // to parameters that are never bound.
                    for (int indexCodice = 0; indexCodice < listaCodiciInterniArticoli.Count; indexCodice++)
                    {
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "oarti" + indexCodice, listaCodiciInterniArticoli[indexCodice]);
                    }
                    Command.ExecuteNonQuery();
                }
                // The single INSERT text is reused for every Saldo. Only the bound values change
                // between executions.
                using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                MYSALTRE
                                        (
                                            CSOCI
                                           ,CPVEN
                                           ,CTIPO_DLOTT
                                           ,CLOTT
                                           ,OARTI
                                           ,CUSOX_DMAGA
                                           ,NVALO_DDISP
                                           ,NVALO_DSALD
                                           ,CCOLO
                                           ,CTAGL
                                           ,CFOND
                                           ,CFORM
                                        )
                                        VALUES
                                        (
                                           @csoci
                                          ,@cpven
                                          ,@ctipo_dlott
                                          ,@clott
                                          ,@oarti
                                          ,@cusox_dmaga
                                          ,@nvalo_ddisp
                                          ,@nvalo_dsald
                                          ,@ccolo
                                          ,@ctagl
                                          ,@cfond
                                          ,@cform
                                        )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    Command.CommandType = CommandType.Text;
                    // Prepare is called once, just before the first execution, and only if
                    // listaSaldi has at least one element.
                    bool isPrepared = false;

                    foreach (Saldo currSaldo in listaSaldi)
                    {
                        if (isPrepared == false)
                        {
                            Command.Prepare();
                            isPrepared = true;
                        }
                        // The parameter set is rebuilt for each Saldo, so each execution carries
                        // only the current row's twelve values.
                        Command.Parameters.Clear();

                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "cpven", currSaldo.CodicePuntoVendita);
                        // Reads TipoLotto and CodiceLotto through LottoSaldo, so each Saldo is
                        // expected to carry a non-null LottoSaldo.
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "ctipo_dlott", currSaldo.LottoSaldo.TipoLotto);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "clott", currSaldo.LottoSaldo.CodiceLotto);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "oarti", currSaldo.CodiceInternoArticolo);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "cusox_dmaga", currSaldo.CodiceUsoMagazzino);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "nvalo_ddisp", currSaldo.ValoreDisponibilita);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "nvalo_dsald", currSaldo.ValoreGiacenza);
                        // Null or empty colour, size, fondo and form codes are stored as the
                        // string "0" instead of NULL or empty text. For example, a Saldo with
                        // CodiceColore null and CodiceTaglia "42" is written with CCOLO "0" and
                        // CTAGL "42".
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "ccolo", string.IsNullOrEmpty(currSaldo.CodiceColore) ? "0" : currSaldo.CodiceColore);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "ctagl", string.IsNullOrEmpty(currSaldo.CodiceTaglia) ? "0" : currSaldo.CodiceTaglia);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "cfond", string.IsNullOrEmpty(currSaldo.CodiceFondo) ? "0" : currSaldo.CodiceFondo);
                        Login.SQLite.Utility.SupportDAL.AddParameter(Command, "cform", string.IsNullOrEmpty(currSaldo.CodiceForma) ? "0" : currSaldo.CodiceForma);

                        Command.ExecuteNonQuery();
                    }


                }

            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns true when at least one row matches. A match needs an MYARXGRU row for the
        /// article with BDELE 'S' whose CGRUP_DARTI also appears in MYPUGRAR for the same company,
        /// with CFUNZ 9101, CRULE '0', CUSER '0' and NRIGA_DSEZI from 10001 to 10100 inclusive.
        /// </summary>
        public bool IsArticoloInGruppiXAzzeramentoSconti(string CodiceInternoArticolo)
        {
            bool isArticoloInGruppo = false;
            using (var Command = SQLiteUtility.SQLiteCommand(@" SELECT
                                        1
                                    FROM
                                        MYARXGRU AXU
                                       ,MYPUGRAR PGA
                                    WHERE
                                        AXU.CSOCI = @csoci
                                    AND AXU.OARTI = @oarti
                                    AND AXU.CGRUP_DARTI = PGA.CGRUP_DARTI
                                    AND AXU.BDELE = 'S'
                                    AND PGA.CSOCI = @csoci
                                    AND PGA.CFUNZ = 9101
                                    AND PGA.CRULE = '0'
                                    AND PGA.CUSER = '0'
                                    AND PGA.NRIGA_DSEZI >= 10001
                                    AND PGA.NRIGA_DSEZI <= 10100", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Both the MYARXGRU and MYPUGRAR company filters reuse the same @csoci value.
                Login.SQLite.Utility.SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                Login.SQLite.Utility.SupportDAL.AddParameter(Command, "oarti", CodiceInternoArticolo);
                // Only the presence of rows is checked and no row is read. Any number of matching
                // group rows gives the same result.
                if (Login.SQLite.Utility.SupportDAL.GetDataReader(Command).HasRows == true)
                {
                    isArticoloInGruppo = true;
                }
            }
            return isArticoloInGruppo;
        }

        public List<CoppiaValori> GetCategorieDiScontoVendita(string codiceCategoria)
        {
            List<CoppiaValori> listaCoppie = new List<CoppiaValori>();

            using (var Command = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CCATE_SSCVE AS CODICE
                                           ,TB1.TCATE_SSCAV AS DESCRIZIONE
                                        FROM
                                            MYCATSCV TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @ccate IS NULL
                                             OR TB1.CCATE_SSCVE = @ccate
                                            )
                                        ORDER BY
                                            TB1.CCATE_SSCVE", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "ccate", codiceCategoria);

                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    while (objDataReader.Read())
                    {
                        CoppiaValori currCoppia = new CoppiaValori();
                        // Both columns are aliased as CODICE and DESCRIZIONE, so the mapping is
                        // identical in all three category readers.
                        currCoppia.Codice = SQLUtility.GetString(objDataReader["CODICE"], false);
                        currCoppia.Descrizione = SQLUtility.GetString(objDataReader["DESCRIZIONE"], false);
                        listaCoppie.Add(currCoppia);
                    }
                }
            }
            return listaCoppie;
        }

        /// <summary>
        /// Reads purchase discount categories from MYCATSCA in the same way as the sales variant. A
        /// NULL code returns every category of the company, and any other value filters on
        /// CCATE_SSCAC.
        /// </summary>
        public List<CoppiaValori> GetCategorieDiScontoAcquisto(string codiceCategoria)
        {
            List<CoppiaValori> listaCoppie = new List<CoppiaValori>();

            using (var Command = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CCATE_SSCAC AS CODICE
                                           ,TB1.TCATE_SSCAC AS DESCRIZIONE
                                        FROM
                                            MYCATSCA TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @ccate IS NULL
                                             OR TB1.CCATE_SSCAC = @ccate
                                            )
                                        ORDER BY
                                            TB1.CCATE_SSCAC", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "ccate", codiceCategoria);

                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    while (objDataReader.Read())
                    {
                        CoppiaValori currCoppia = new CoppiaValori();
                        currCoppia.Codice = SQLUtility.GetString(objDataReader["CODICE"], false);
                        currCoppia.Descrizione = SQLUtility.GetString(objDataReader["DESCRIZIONE"], false);
                        listaCoppie.Add(currCoppia);
                    }
                }
            }
            return listaCoppie;
        }

        /// <summary>
        /// Reads commission categories from MYCATPRO. The NULL-means-all rule and the ordering by
        /// code are the same as in the discount category readers.
        /// </summary>
        public List<CoppiaValori> GetCategorieProvvigionali(string codiceCategoria)
        {
            List<CoppiaValori> listaCoppie = new List<CoppiaValori>();

            using (var Command = SQLiteUtility.SQLiteCommand(@"SELECT
                                            TB1.CCATE_SPROV AS CODICE
                                           ,TB1.TCATE_SPROV AS DESCRIZIONE
                                        FROM
                                            MYCATPRO TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @ccate IS NULL
                                             OR TB1.CCATE_SPROV = @ccate
                                            )
                                        ORDER BY
                                            TB1.CCATE_SPROV", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "ccate", codiceCategoria);

                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    while (objDataReader.Read())
                    {
                        CoppiaValori currCoppia = new CoppiaValori();
                        currCoppia.Codice = SQLUtility.GetString(objDataReader["CODICE"], false);
                        currCoppia.Descrizione = SQLUtility.GetString(objDataReader["DESCRIZIONE"], false);
                        listaCoppie.Add(currCoppia);
                    }
                }
            }
            return listaCoppie;
        }

        /// <summary>
        /// Returns one barcode of the article, or an empty string when no row matches.
        /// isBarcodeAziendale null applies no BBARX_SAZIE filter. true keeps rows with BBARX_SAZIE
        /// 'S'. false keeps rows where BBARX_SAZIE is not 'S', which in SQL also excludes rows
        /// where it is NULL.
        /// </summary>
        public string GetBarcode(string codiceInternoArticolo, bool? isBarcodeAziendale)
        {
            string barcode = string.Empty;
            string sqlParz = string.Empty;
            string sql = @"     SELECT
                                            ANA.CBARX
                                        FROM
                                            MYBARCOD ANA
                                        WHERE
                                            ANA.CSOCI = @csoci
                                        AND ANA.OARTI = @oarti";
            if (isBarcodeAziendale != null)
            {
                if (isBarcodeAziendale.Value)
                {
                    sqlParz = "AND ANA.BBARX_SAZIE = 'S'";
                }
                else
                {
                    sqlParz = "AND ANA.BBARX_SAZIE != 'S'";
                }
                // The optional filter is appended after the OARTI condition and before ORDER BY,
                // keeping the clauses in valid SQL order.
                SupportDAL.AccodaSQLStatement(ref sql, sqlParz);
            }
            // Rows are sorted by BBARX_SAZIE and then CBARX, both descending. Only the first row
            // is read, so this ordering decides which barcode wins when several match.
            sqlParz = @"ORDER BY
                                ANA.BBARX_SAZIE DESC
                               ,ANA.CBARX DESC";
            SupportDAL.AccodaSQLStatement(ref sql, sqlParz);

            using (var Command = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "oarti", codiceInternoArticolo);

                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    if (objDataReader.HasRows)
                    {
                        // A single Read takes the top row of the sorted result. Any other rows are
                        // ignored.
                        objDataReader.Read();
                        barcode = SQLUtility.GetString(objDataReader["CBARX"], false);
                    }
                }

            }
            return barcode;
        }

        /// <summary>
        /// Lists parent/component links for articles of type CodiceTipoArticolo. The two flags
        /// choose the source tables: both false reads MYARTMAG, MYDISBAS and MYLEGAMI. Only the
        /// distinta flag true swaps in A_MYDISBAS and A_MYLEGAMI. Both true also reads the parent
        /// from A_MYARTMAG. A provisional article with a non-provisional distinta is rejected with
        /// an exception.
        /// </summary>
        public List<LegameFiglioPadreInDistintaBase> GetListaStruttureRentadorDistinteBaseELegami(string CodiceTipoArticolo, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            List<LegameFiglioPadreInDistintaBase> listaLegami = new List<LegameFiglioPadreInDistintaBase>();

            string sqlParz = string.Empty;
            if (IsArticoloDaAnagraficaProvvisori == false && IsDistintaDaAnagraficaProvvisori == false)
            {
                sqlParz = @"      MYARTMAG A                
                                      ,MYDISBAS D
                                      ,MYLEGAMI T";
            }
            else if (IsArticoloDaAnagraficaProvvisori == false && IsDistintaDaAnagraficaProvvisori == true)
            {
                sqlParz = @"      MYARTMAG A                
                                      ,A_MYDISBAS D
                                      ,A_MYLEGAMI T";
            }
            else if (IsArticoloDaAnagraficaProvvisori == true && IsDistintaDaAnagraficaProvvisori == true)
            {
                sqlParz = @"      A_MYARTMAG A                
                                      ,A_MYDISBAS D
                                      ,A_MYLEGAMI T";
            }
            else
            {
                throw new Exception("Combinazione impossibile");
            }

            // The FROM list is completed from sqlParz, so aliases A, D and T refer to whichever
            // tables were chosen above.
            string sql = @"SELECT 
                                       A.CARTI
                                      ,A.TARTI
                                      ,A.OARTI
                                      ,D.TDIBA
                                      ,D.CTIPO_DDIBA
                                      ,T.TNOTA_DLEGA_1
                                      ,T.NNOTA_DLEGA_1 
                                      ,B.CARTI           AS CARTI_SCOMP
                                      ,B.TARTI           AS TARTI_SCOMP
                                      ,B.OARTI           AS OARTI_SCOMP
                                      ,T.NNOTA_DLEGA_2
                                      ,D.NDIBA
                                      ,T.NPOSI_DLEGA
                                   FROM ";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlParz);
            // The component article B is always read from MYARTMAG, whatever the flags. A link is
            // kept only when its row is valid on the bound date (SUTIL on or before it, FUTIL on
            // or after it) and both parent and component have BDELE 'S'.
            sqlParz = @"         ,MYARTMAG B
                                   WHERE
                                       A.CSOCI = @csoci
                                   AND A.CTIPO_DARTI = @ctipo_darti
                                   AND A.BDELE = 'S'
                                   AND D.CSOCI = A.CSOCI
                                   AND D.OARTI = A.OARTI
                                   AND T.CSOCI = D.CSOCI
                                   AND T.OARTI = D.OARTI
                                   AND T.NDIBA = D.NDIBA
                                   AND T.SUTIL <= @dregi_ddocu
                                   AND T.FUTIL >= @dregi_ddocu
                                   AND B.CSOCI = T.CSOCI
                                   AND B.BDELE = 'S'
                                   AND B.OARTI = T.OARTI_SCOMP";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlParz);
            // With provisional distinte, D and T rows are further restricted by BPROV_ODEFI_A. It
            // must be 'S' when the article is also provisional and 'N' otherwise. For example,
            // flags (false, true) add "= 'N'" to both tables.
            if (IsDistintaDaAnagraficaProvvisori == true)
            {
                // The literal 'S' or 'N' is written into the SQL text, not bound as a parameter.
                // Only these two fixed values can appear.
                sqlParz = @"  AND D.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori == true ? "S" : "N") + "'";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlParz);
                sqlParz = @"  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori == true ? "S" : "N") + "'";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlParz);
            }
            // Results come back in link position order, which is the order of the returned list.
            sqlParz = @"  ORDER BY
                                   T.NPOSI_DLEGA";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlParz);

            using (var Command = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The validity date is today's date with no time part, taken when the method runs.
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario); SupportDAL.AddParameter(Command, "dregi_ddocu", DateTime.Now.Date);
                SupportDAL.AddParameter(Command, "ctipo_darti", CodiceTipoArticolo);
                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    while (objDataReader.Read())
                    {
                        LegameFiglioPadreInDistintaBase currLegame = new LegameFiglioPadreInDistintaBase();
                        // Each link records the two flags it was read with, so callers can tell
                        // which tables it came from.
                        currLegame.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                        currLegame.IsDistintaDaAnagraficaProvvisori = IsDistintaDaAnagraficaProvvisori;
                        currLegame.CodiceArticoloPadre = SQLUtility.GetString(objDataReader["CARTI"], false);
                        currLegame.CodiceInternoArticoloPadre = SQLUtility.GetString(objDataReader["OARTI"], false);
                        currLegame.DescrizioneArticoloPadre = SQLUtility.GetString(objDataReader["TARTI"], false);
                        currLegame.DescrizioneDistintaBase = SQLUtility.GetString(objDataReader["TDIBA"], false);
                        currLegame.CodiceTipoDistintaBase = SQLUtility.GetString(objDataReader["CTIPO_DDIBA"], false);
                        currLegame.TNotaLegame1 = SQLUtility.GetString(objDataReader["TNOTA_DLEGA_1"], false);
                        // Numeric notes, NDIBA and NPOSI_DLEGA are read with the Nulleq0 helpers,
                        // so a NULL column becomes zero on the entity.
                        currLegame.NNotaLegame1 = SQLUtility.GetDecimalWithNulleq0(objDataReader["NNOTA_DLEGA_1"]);
                        currLegame.CodiceArticoloFiglio = SQLUtility.GetString(objDataReader["CARTI_SCOMP"], false);
                        currLegame.CodiceInternoArticoloFiglio = SQLUtility.GetString(objDataReader["OARTI_SCOMP"], false);
                        currLegame.DescrizioneArticoloFiglio = SQLUtility.GetString(objDataReader["TARTI_SCOMP"], false);
                        currLegame.NNotaLegame2 = SQLUtility.GetDecimalWithNulleq0(objDataReader["NNOTA_DLEGA_2"]);
                        currLegame.Ndiba = SQLUtility.GetIntWithNulleq0(objDataReader["NDIBA"], false);
                        currLegame.IdPosizioneLegame = SQLUtility.GetIntWithNulleq0(objDataReader["NPOSI_DLEGA"], false);

                        listaLegami.Add(currLegame);
                    }
                }
            }
            return listaLegami;
        }

        /// <summary>
        /// Reads the MYCOSSTD row matching the article, cost type, year (bound to CESCO) and
        /// period. It returns the first row read, or a new Costo with default values when none
        /// match, so the caller never receives null from it.
        /// </summary>
        public Costo GetCostoArticolo(string CodiceArticoliInterno, string CodiceTipoCosto, string Anno, string Periodo)
        {
            List<Costo> listaCosti = new List<Costo>();
            Costo CostoRiferimento = new Costo();

            // The query has no ORDER BY, so when several rows match, which one comes first depends
            // on SQLite's row order.
            using (var Command = SQLiteUtility.SQLiteCommand(@"SELECT 
										C.CTIPO_DCOSD,
										C.CPERI_DESCO,
										C.OARTI,
                                       	C.ACOST_DMATE_C,
										C.ACOST_DLAVI_C,
										C.ACOST_DLAVE_C,
										C.ACOST_DMATE_P,
										C.ACOST_DLAVI_P,
										C.ACOST_DLAVE_P,
										C.ACOST_DRIFE
                                   FROM MYCOSSTD C
								   WHERE
 										C.CSOCI = @csoci
									    AND C.CTIPO_DCOSD = @ctipo_dcosd
									    AND C.OARTI = @oarti
                                        AND C.CESCO = @cesco
										AND C.CPERI_DESCO = @cperi_desco;", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(Command, "ctipo_dcosd", CodiceTipoCosto);
                SupportDAL.AddParameter(Command, "oarti", CodiceArticoliInterno);
                SupportDAL.AddParameter(Command, "cesco", Anno);
                SupportDAL.AddParameter(Command, "cperi_desco", Periodo);

                using (SqliteDataReader objDataReader = SupportDAL.GetDataReader(Command))
                {
                    while (objDataReader.Read())
                    {
                        Costo currCosto = new Costo();
                        currCosto.CodiceArticoloInterno = SQLUtility.GetString(objDataReader["OARTI"], false);
                        currCosto.CodiceTipoCosto = SQLUtility.GetString(objDataReader["CTIPO_DCOSD"], false);
                        currCosto.Periodo = SQLUtility.GetString(objDataReader["CPERI_DESCO"], false);
                        // Every amount column goes through GetDecimalWithNulleq0, so a NULL cost
                        // becomes 0 instead of failing.
                        currCosto.CostoMaterialeComulato = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DMATE_C"]);
                        currCosto.CostoLavorazioniInterneComulato = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DLAVI_C"]);
                        currCosto.CostoLavorazioniEsterneComulato = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DLAVE_C"]);
                        currCosto.CostoMaterialeProprio = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DMATE_P"]);
                        currCosto.CostoLavorazioniInterneProprio = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DLAVI_P"]);
                        currCosto.CostoLavorazioniEsterneProprio = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DLAVE_P"]);
                        currCosto.CostoDiRiferimento = SQLUtility.GetDecimalWithNulleq0(objDataReader["ACOST_DRIFE"]);
                        listaCosti.Add(currCosto);
                    }
                }
            }

            // Only when at least one row was read is the default Costo replaced by the first one.
            if (listaCosti.Count() > 0)
            {
                CostoRiferimento = listaCosti.FirstOrDefault();
            }

            return CostoRiferimento;

        }
    }
}
