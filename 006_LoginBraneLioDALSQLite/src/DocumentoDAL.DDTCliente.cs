/*
 * Reads delivery-note (DDT) headers for one customer from SQLite, grouped by document and customer
 * address, with a count of matching rows for each group. The method builds the SQL text step by
 * step. It starts with a fixed SELECT with joins and null-tolerant filters, then adds optional AND
 * clauses for document type, causal, year, number and agent list. Next comes a visibility clause
 * for some user types, and finally GROUP BY and ORDER BY. Each optional placeholder is added to
 * the text and bound as a parameter under the same condition, so the two halves must change
 * together. The command's reader is handed to a Common mapper that produces the returned list.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        #region Other Methods
        #region public

        /// <summary>
        /// Metodo che ritora la lista dei DDT in base all'Indirizzo del cliente
        /// </summary>
        public List<TestataDocumento> GetListaDDTXClienteIndirizzo(TipoDocumento pTipoDocumento, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, List<Agente> la, string CodiceInternoCliente, string CodiceIndirizzoCliente, string causaleDdt, Int32? annoDdt, Int32? numeroDdt)
        { 
            List<TestataDocumento> Lista = new List<TestataDocumento>();
            string sqlSpeciale = String.Empty;

            // costruzione parti generiche della query
            string sql = @" SELECT
                         B.CTIPO_DDOCU
                        ,B.CCAUS_SDOCU
                        ,B.YCALE       
                        ,B.NPROT_DDOCU 
                        ,B.DREGI_DDOCU
                        ,IFNULL(B.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                        ,IFNULL(B.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                        ,IFNULL(B.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                        ,IFNULL(B.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                        ,IFNULL(B.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                        ,IFNULL(B.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                        ,B.CVALU
                        ,IFNULL(V.NDECI,0)           AS NDECI
                        ,IFNULL(V.NDECI_XCOST,0)     AS NDECI_XCOST
                        ,I.CINDI_DCLIE AS CINDI_DCLIE
                        ,I.BUSAT_XSDLG AS BUSAT_XSDLG
                        ,I.RINDI
                        ,I.CCAPP
                        ,I.RCOMU
                        ,I.CPROV
                        ,I.CNAZI
                        ,I.CREGI
                        ,COUNT(*) AS NRRIG
                     FROM
                         MYBOCLTE B INDEXED BY MYBOCLTE_UD03
                        ,MYINDCLI I
                        ,MYVALUTE V
                        ,MYBOCLRI R
                     WHERE
                         B.CSOCI = @csoci
                     AND B.CANAG_SCLIE = @canag_sclie
                     AND (   @cindi_dclie IS NULL
                          OR B.CINDI_DCLIE = @cindi_dclie
                         )
                     AND (   @dregi_ddocu_i IS NULL
                          OR B.DREGI_DDOCU >= @dregi_ddocu_i
                         )
                     AND (   @dregi_ddocu_f IS NULL
                          OR B.DREGI_DDOCU <= @dregi_ddocu_f
                         )
                     AND R.CSOCI = B.CSOCI
                     AND R.CCAUS_SDOCU = B.CCAUS_SDOCU
                     AND R.YCALE = B.YCALE
                     AND R.NPROT_DDOCU = B.NPROT_DDOCU
                     AND I.CSOCI = B.CSOCI
                     AND I.CANAG_SCLIE = B.CANAG_SCLIE
                     AND I.CINDI_DCLIE = B.CINDI_DCLIE
                     AND I.BDELE_SCLIE = 'S'
                     AND I.BDELE_SINDI = 'S'
                     AND V.CSOCI = B.CSOCI
                     AND V.CVALU = B.CVALU
                     AND V.BDELE = 'S'";

            // ___________________________
            // Tipo
            if (pTipoDocumento != TipoDocumento.Vuoto)
            {
                // The enum's numeric value is written into the text as a quoted literal, so a
                // member with value 2 gives "AND B.CTIPO_DDOCU = '2'". TipoDocumento.Vuoto adds no
                // type filter.
                sqlSpeciale = "AND B.CTIPO_DDOCU = '" + ((int )pTipoDocumento).ToString() + "'";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);
            }

           

            // ___________________________
            // Causale, anno e numero DDT
            if (causaleDdt != null)
            {
                // Only null skips this filter; any non-null value, empty included, adds it.
                sqlSpeciale = "AND B.CCAUS_SDOCU = @ccaus_sdocu";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);
            }
            // HasValue is tested rather than a zero check, so a year of 0 is still applied as a
            // filter.
            if (annoDdt.HasValue)
            {
                sqlSpeciale = "AND B.YCALE = @ycale";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);
            }
            if (numeroDdt.HasValue)
            {
                sqlSpeciale = "AND B.NPROT_DDOCU = @nprot_ddocu";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);
            }

            // ___________________________
            // Lista agente
            if (la != null && la.Count > 0)
            {
                // With three agents the placeholders come out as @canag_sagen_0, ,@canag_sagen_1
                // and ,@canag_sagen_2 inside "IN ( ... )". These indices must match the j loop
                // that binds them further down. A null or empty list adds no agent restriction.
                string sqlAgente = @"             AND I.CANAG_SAGEN IN ( ";
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlSpeciale, sqlAgente);
                Int32 i = 0;

                foreach (Agente a in la)
                {
                    sqlAgente = "@canag_sagen_" + i.ToString();
                    // The comma is prefixed only from the second agent on, so the list never
                    // starts with a separator.
                    if (i > 0)
                    { sqlAgente = "," + sqlAgente; }
                    i = i + 1;

                    Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlSpeciale, sqlAgente);
                }
                // Closes the IN list before the whole piece is appended to the main query.
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlSpeciale, ")");
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);
            }

            // ___________________________
            // Controllo filtro su serializzazione
            if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
            {
                // The text opens three parentheses (the outer group, the OR branch and the IN
                // subquery), which the ")))" below closes. A row passes when BUSAT_XSDLG is 'S' or
                // when the address's agent appears in MYAGXUTE for the current user. The subquery
                // reuses @csoci, which is bound once for the whole command.
                string sqlSerializzazione = @"AND (      I.BUSAT_XSDLG = 'S' 
                                                OR  ( I.CANAG_SAGEN IN (SELECT
                                                                            AGE.CANAG_SAGEN
                                                                        FROM
                                                                            MYAGXUTE AGE
                                                                        WHERE
                                                                            AGE.CSOCI = @csoci";

                // GetSQLStatement turns this parameter into the condition appended inside the
                // subquery. The parameter targets column CUSER under alias AGE and carries the
                // current user's CodiceInterno.
                DALParametro par = new DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.UguaglianzaCaseInsensitive, "AGE");
                string ln = Login.SQLite.Utility.SupportDAL.GetSQLStatement(this.Ambiente, par, false);
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlSerializzazione, ln);


                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sqlSerializzazione, ")))");
                Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSerializzazione);
            }

            // GROUP BY repeats every non-aggregate expression of the SELECT, IFNULL included, so
            // any change to a SELECT column must be mirrored here. It is appended last because all
            // WHERE conditions must come before it. Rows come out ordered by registration date,
            // then causal, year and number.
            sqlSpeciale = @"GROUP BY
                         B.CTIPO_DDOCU
                        ,B.CCAUS_SDOCU
                        ,B.YCALE       
                        ,B.NPROT_DDOCU 
                        ,B.DREGI_DDOCU
                        ,IFNULL(B.PSCON_ORICA_1,0)
                        ,IFNULL(B.PSCON_ORICA_2,0)
                        ,IFNULL(B.PSCON_ORICA_3,0)
                        ,IFNULL(B.PSCON_ORICA_4,0)
                        ,IFNULL(B.PSCON_ORICA_5,0)
                        ,IFNULL(B.PSCON_ORICA_6,0)
                        ,B.CVALU
                        ,IFNULL(V.NDECI,0)        
                        ,IFNULL(V.NDECI_XCOST,0)  
                        ,I.CINDI_DCLIE 
                        ,I.BUSAT_XSDLG 
                        ,I.RINDI
                        ,I.CCAPP
                        ,I.RCOMU
                        ,I.CPROV
                        ,I.CNAZI
                        ,I.CREGI
                    ORDER BY
                        B.DREGI_DDOCU
                       ,B.CCAUS_SDOCU
                       ,B.YCALE
                       ,B.NPROT_DDOCU";
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref sql, sqlSpeciale);


            // The command is disposed at the end of the using block. The connection comes from
            // SQLiteSingleConnection.GetConnection for the environment's connection string.
            using (SqliteCommand Query = Login.SQLite.Utility.SQLiteUtility.SQLiteCommand(sql, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // These five are bound unconditionally because the base query always contains
                // @csoci, @canag_sclie, @cindi_dclie and both date placeholders. The address and
                // date placeholders sit inside IS NULL OR tests, which skip their filter when the
                // value is NULL in SQL.
                Login.SQLite.Utility.SupportDAL.AddParameter(Query, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                Login.SQLite.Utility.SupportDAL.AddParameter(Query, "canag_sclie", CodiceInternoCliente);
                Login.SQLite.Utility.SupportDAL.AddParameter(Query, "cindi_dclie", CodiceIndirizzoCliente);

                Login.SQLite.Utility.SupportDAL.AddParameter(Query, "dregi_ddocu_i", DataRegistrazioneIniziale);
                Login.SQLite.Utility.SupportDAL.AddParameter(Query, "dregi_ddocu_f", DataRegistrazioneFinale);

                // These checks repeat the ones used while building the text, so each optional
                // placeholder in the SQL gets exactly one value.
                if (causaleDdt != null)
                { Login.SQLite.Utility.SupportDAL.AddParameter(Query, "ccaus_sdocu", causaleDdt); }

                if (annoDdt.HasValue)
                { Login.SQLite.Utility.SupportDAL.AddParameter(Query, "ycale", annoDdt.Value); }

                if (numeroDdt.HasValue)
                { Login.SQLite.Utility.SupportDAL.AddParameter(Query, "nprot_ddocu", numeroDdt.Value); }

                if (la != null && la.Count > 0)
                {
                    // j walks la in the same order as the building loop, so @canag_sagen_j
                    // receives the CodiceInterno of the j-th agent.
                    for (Int32 j = 0; j < la.Count; j++)
                    { Login.SQLite.Utility.SupportDAL.AddParameter(Query, "canag_sagen_" + j.ToString(), la[j].CodiceInterno); }
                }
                
                // Runs the query through GetDataReader and hands the reader to the Common
                // Documento mapper, whose list replaces the empty one created at the start.
                Lista = Login.BraneLio.DAL.Common.Documento.GetListaDDTXClienteIndirizzo(Login.SQLite.Utility.SupportDAL.GetDataReader(Query));
            }

            return Lista;
        }
        #endregion public
        #endregion Other Methods
    }
}
