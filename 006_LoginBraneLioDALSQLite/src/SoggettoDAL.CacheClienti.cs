/*
 * Builds and reads the reduced client lists of a SQLite-backed data layer. One SQL builder returns
 * clients joined to their legal-address rows, and can join them a second time to every address
 * row. A matching reader turns each row into one ClienteRidotto with one selected Indirizzo. A
 * second reader groups consecutive rows that share a client internal code into one client with a
 * list of IndirizzoRidotto, and depends on the ORDER BY that GetAnagraficaClientiRidottiXCache
 * appends. Every query filters on the current user's company code from Ambiente and runs on the
 * connection from SQLiteSingleConnection; a last method counts agent rows linked to a user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class SoggettoDAL : ISoggettoDAL
    {
        #region Istanze a partire da un DataReader
        internal static string SQLGetElencoCampiClientiRidottiIndirizzi(bool IsRicercaSuTuttiIndirizzi)
        {
            string sqlstr = string.Empty;
            // Inner join of client C to address S restricted to BUSAT_XSDLG = 'S'. A client with
            // no such address row is left out, and a client with two such rows comes back twice.
            if(!IsRicercaSuTuttiIndirizzi)
            { 
                sqlstr = @"  SELECT
                                        C.CANAG_SCLIE,
                                        C.BPEFI_OPEGI,
                                        C.NCOCG,
                                        C.TRASO,
                                        C.RNOME,
                                        C.RCOGN,
                                        C.CFISC,
                                        C.CPIVA,
                                        C.CSTAT_DCLIE,
                                        C.NCOCG_XMIGR,
                                        C.CCATE_SATTI,
                                        S.CINDI_DCLIE AS CINDI_DCLIE_SL,
                                        S.BUSAT_XSDLG AS BUSAT_XSDLG_SL,
                                        S.RINDI AS RINDI_SL,
                                        S.CCAPP AS CCAPP_SL,
                                        S.RCOMU AS RCOMU_SL,
                                        S.CPROV AS CPROV_SL,
                                        S.CNAZI AS CNAZI_SL,
                                        S.RCITT AS RCITT_SL,
                                        S.CREGI AS CREGI_SL,
                                        S.BBLOC_DORCL AS BBLOC_DORCL_SL,
                                        S.BBLOC_DFICL AS BBLOC_DFICL_SL
                                    FROM
                                        MYCLIENT C,
                                        MYINDCLI S
                                    WHERE 
                                        C.CSOCI = @csoci
                                    AND C.BDELE_SCLIE = 'S'
                                    AND C.BDELE_SANAG = 'S'
                                    AND C.CANAG_SCLIE <> '0'
                                    AND S.CSOCI = C.CSOCI
                                    AND S.CANAG_SCLIE = C.CANAG_SCLIE
                                    AND S.BUSAT_XSDLG = 'S'
                                    AND S.BDELE_SCLIE = 'S'
                                    AND S.BDELE_SINDI = 'S'";
            }
            else
            {
                sqlstr = @"  SELECT
                                        C.CANAG_SCLIE,
                                        C.BPEFI_OPEGI,
                                        C.NCOCG,
                                        C.TRASO,
                                        C.RNOME,
                                        C.RCOGN,
                                        C.CFISC,
                                        C.CPIVA,
                                        C.CSTAT_DCLIE,
                                        C.NCOCG_XMIGR,
                                        C.CCATE_SATTI,
                                        S.CINDI_DCLIE AS CINDI_DCLIE_SL,
                                        S.BUSAT_XSDLG AS BUSAT_XSDLG_SL,
                                        S.RINDI AS RINDI_SL,
                                        S.CCAPP AS CCAPP_SL,
                                        S.RCOMU AS RCOMU_SL,
                                        S.CPROV AS CPROV_SL,
                                        S.CNAZI AS CNAZI_SL,
                                        S.CREGI AS CREGI_SL,
                                        S.RCITT AS RCITT_SL,
                                        S.BBLOC_DORCL AS BBLOC_DORCL_SL,
                                        S.BBLOC_DFICL AS BBLOC_DFICL_SL,
                                        I.CINDI_DCLIE AS CINDI_DCLIE,
                                        I.BUSAT_XSDLG AS BUSAT_XSDLG,
                                        I.RINDI,
                                        I.CCAPP,
                                        I.RCOMU,
                                        I.CPROV,
                                        I.CNAZI,
                                        I.CREGI,
                                        I.RCITT AS RCITT,
                                        I.BBLOC_DORCL,
                                        I.BBLOC_DFICL
                                    FROM 
                                        MYCLIENT C,
                                        MYINDCLI S,
                                        MYINDCLI I
                                    WHERE 
                                        C.CSOCI = @csoci
                                    AND C.BDELE_SCLIE = 'S'
                                    AND C.BDELE_SANAG = 'S'
                                    AND C.CANAG_SCLIE <> '0'
                                    AND S.CSOCI = C.CSOCI
                                    AND S.CANAG_SCLIE = C.CANAG_SCLIE
                                    AND S.BUSAT_XSDLG = 'S'
                                    AND S.BDELE_SCLIE = 'S'
                                    AND S.BDELE_SINDI = 'S'
                                    AND I.CSOCI = C.CSOCI
                                    AND I.CANAG_SCLIE = C.CANAG_SCLIE
                                    AND I.BDELE_SCLIE = 'S'
                                    AND I.BDELE_SINDI = 'S'";
            }

            return sqlstr;
        }
        #endregion

        #region  GetListaClientiRidottiFromDataReader
        /// <summary>
        /// Turns each row of dr into one ClienteRidotto. IsRicercaSuTuttiIndirizzi must equal the
        /// flag given to SQLGetElencoCampiClientiRidottiIndirizzi for the query that produced dr;
        /// otherwise GetOrdinal is asked for plain address columns the result does not contain. The
        /// reader is read to its end here but is not closed.
        /// </summary>
        internal List<ClienteRidotto> GetListaClientiRidottiFromDataReader(Mono.Data.Sqlite.SqliteDataReader dr, bool IsRicercaSuTuttiIndirizzi)
        {
            // Ordinals of the per-row address columns. They stay 0 when the flag is false and are
            // read only in the all-addresses branch below.
            int f_cindi_dclie = 0, f_busat_xsdlg = 0, f_rindi = 0, f_ccapp = 0, f_rcomu = 0, f_cprov = 0, f_cnazi = 0, f_cregi = 0;
            int f_rcitt = 0, f_bbloc_dorcl = 0, f_bbloc_dficl = 0;

            {
                int f_codaz = 0, f_cfisc = 0, f_bpefi_opegi = 0;
                int f_trasc = 0, f_descl = 0, f_rnome = 0, f_rcogn = 0;
                int f_cpiva = 0, f_cstat = 0;
                int f_ncoll_xmigr = 0, f_ccate_satti = 0;
                int f_cindi_dclie_sl = 0, f_busat_xsdlg_sl = 0, f_rindi_sl = 0, f_CCAPP_SL = 0, f_rcomu_SL = 0, f_cprov_sl = 0, f_cnazi_sl = 0, f_cregi_sl = 0;
                int f_rcitt_sl = 0, f_bbloc_dorcl_sl = 0, f_bbloc_dfici_sl = 0;

                // Stays empty when the reader has no rows.
                List<ClienteRidotto> l = new List<ClienteRidotto>();
                ClienteRidotto c;


                {
                    #region f_ cliente
                    {
                        // Ordinals are resolved once before the loop, so each row is then read by
                        // index and not by name.
                        f_codaz = dr.GetOrdinal("CANAG_SCLIE");
                        f_bpefi_opegi = dr.GetOrdinal("BPEFI_OPEGI");
                        f_descl = dr.GetOrdinal("NCOCG");
                        f_trasc = dr.GetOrdinal("TRASO");
                        f_rnome = dr.GetOrdinal("RNOME");
                        f_rcogn = dr.GetOrdinal("RCOGN");
                        f_cfisc = dr.GetOrdinal("CFISC");
                        f_cpiva = dr.GetOrdinal("CPIVA");
                        f_cstat = dr.GetOrdinal("CSTAT_DCLIE");
                        f_ncoll_xmigr = dr.GetOrdinal("NCOCG_XMIGR");
                        f_ccate_satti = dr.GetOrdinal("CCATE_SATTI");
                    }
                    #endregion

                    #region f_indirizzi_sedelegale
                    {
                        // These aliases exist in both query forms, so they are always looked up.
                        f_cindi_dclie_sl = dr.GetOrdinal("CINDI_DCLIE_SL");
                        f_busat_xsdlg_sl = dr.GetOrdinal("BUSAT_XSDLG_SL");
                        f_rindi_sl = dr.GetOrdinal("RINDI_SL");
                        f_CCAPP_SL = dr.GetOrdinal("CCAPP_SL");
                        f_rcomu_SL = dr.GetOrdinal("RCOMU_SL");
                        f_cprov_sl = dr.GetOrdinal("CPROV_SL");
                        f_cnazi_sl = dr.GetOrdinal("CNAZI_SL");
                        f_cregi_sl = dr.GetOrdinal("CREGI_SL");
                        f_rcitt_sl = dr.GetOrdinal("RCITT_SL");
                        f_bbloc_dorcl_sl = dr.GetOrdinal("BBLOC_DORCL_SL");
                        f_bbloc_dfici_sl = dr.GetOrdinal("BBLOC_DFICL_SL");
                    }
                    #endregion

                    // Only the all-addresses query returns these plain-named columns.
                    if (IsRicercaSuTuttiIndirizzi)
                    {
                        #region f_indirizzi
                        f_cindi_dclie = dr.GetOrdinal("CINDI_DCLIE");
                        f_rindi = dr.GetOrdinal("RINDI");
                        f_ccapp = dr.GetOrdinal("CCAPP");
                        f_rcitt = dr.GetOrdinal("RCITT");
                        f_rcomu = dr.GetOrdinal("RCOMU");
                        f_cprov = dr.GetOrdinal("CPROV");
                        f_cregi = dr.GetOrdinal("CREGI");
                        f_cnazi = dr.GetOrdinal("CNAZI");
                        f_bbloc_dficl = dr.GetOrdinal("BBLOC_DFICL");
                        f_bbloc_dorcl = dr.GetOrdinal("BBLOC_DORCL");
                        f_busat_xsdlg = dr.GetOrdinal("BUSAT_XSDLG");
                        #endregion
                    }
                                       
                    // No grouping takes place. A client with three matching addresses gives three
                    // ClienteRidotto entries with the same header and a different
                    // IndirizzoSelezionato each.
                    while (dr.Read())
                    {
                        c = new ClienteRidotto();
                        // Convert.ToString turns DBNull into an empty string, so NULL columns
                        // become "" and not null.
                        c.CodiceInterno = Convert.ToString(dr[f_codaz]);
                        // Only the exact value "S" gives true. Null, "N" and a lowercase "s" all
                        // give false.
                        c.isPersonaFisicaOGiuridica = Convert.ToString(dr[f_bpefi_opegi]) == "S" ? true : false;
                        c.Codice = Convert.ToString(dr[f_descl]);
                        c.RagioneSociale = Convert.ToString(dr[f_trasc]);
                        c.Nome = Convert.ToString(dr[f_rnome]);
                        c.Cognome = Convert.ToString(dr[f_rcogn]);
                        c.CodiceFiscale = Convert.ToString(dr[f_cfisc]);
                        c.PartitaIVA = Convert.ToString(dr[f_cpiva]);
                        c.CodiceStatoSoggetto = Convert.ToString(dr[f_cstat]);
                        c.CodiceEsterno = Convert.ToString(dr[f_ncoll_xmigr]);
                        c.CategoriaAttivita = Convert.ToString(dr[f_ccate_satti]);


                        {
                            // The client's own address fields always come from the legal address,
                            // whatever the flag.
                            c.CodiceIndirizzo = Convert.ToString(dr[f_cindi_dclie_sl]);
                            c.IndirizzoEsteso = Convert.ToString(dr[f_rindi_sl]);
                            c.CAP = Convert.ToString(dr[f_CCAPP_SL]);
                            c.Citta = Convert.ToString(dr[f_rcitt_sl]);
                            c.Comune = Convert.ToString(dr[f_rcomu_SL]);
                            c.Provincia = Convert.ToString(dr[f_cprov_sl]);
                            c.Regione = Convert.ToString(dr[f_cregi_sl]);
                            c.Nazione = Convert.ToString(dr[f_cnazi_sl]);
                            // The DFICL column sets IsBloccoFido and the DORCL column sets
                            // IsBloccoOrdini, both true only for "S".
                            c.IsBloccoFido = Convert.ToString(dr[f_bbloc_dfici_sl]).Equals("S");
                            c.IsBloccoOrdini = Convert.ToString(dr[f_bbloc_dorcl_sl]).Equals("S");
                        }


                        Indirizzo ind = new Indirizzo();
                        if (!IsRicercaSuTuttiIndirizzi)
                        {
                            ind.Codice = c.CodiceIndirizzo;
                            ind.IndirizzoEsteso = c.IndirizzoEsteso;
                            ind.CAP = c.CAP;
                            ind.Citta = c.Citta;
                            ind.Comune = c.Comune;
                            ind.Provincia = c.Provincia;
                            ind.Regione = c.Regione;
                            ind.Nazione = c.Nazione;
                            // The WHERE clause fixes S.BUSAT_XSDLG to 'S', so this is true for
                            // every row in this branch.
                            ind.IsSedeLegale = Convert.ToString(dr[f_busat_xsdlg_sl]).Equals("S");
                            ind.IsBloccoFido = c.IsBloccoFido;
                            ind.IsBloccoOrdini = c.IsBloccoOrdini;

                        }
                        else
                        {
                            // The extra address columns are read through the SQLUtility helpers
                            // and not through Convert.ToString as in the fields above.
                            ind.Codice = SQLUtility.GetString(dr[f_cindi_dclie], false);
                            ind.IndirizzoEsteso = SQLUtility.GetString(dr[f_rindi], false);
                            ind.CAP = SQLUtility.GetString(dr[f_ccapp], false);
                            ind.Citta = SQLUtility.GetString(dr[f_rcitt], false);
                            ind.Comune = SQLUtility.GetString(dr[f_rcomu], false);
                            ind.Provincia = SQLUtility.GetString(dr[f_cprov], false);
                            ind.Regione = SQLUtility.GetString(dr[f_cregi], false);
                            ind.Nazione = SQLUtility.GetString(dr[f_cnazi], false);
                            // IsSedeLegale is true only when the helper returns exactly "S", which
                            // marks which of the client's addresses is the legal one.
                            ind.IsSedeLegale = (SQLUtility.GetString(dr[f_busat_xsdlg], false)) == "S" ? true : false;

                            ind.IsBloccoFido = SQLUtility.GetBoolean(dr[f_bbloc_dficl], false, false);
                            ind.IsBloccoOrdini = SQLUtility.GetBoolean(dr[f_bbloc_dorcl], false, false);
                        }

                        // The address is attached before the client is added, so every entry in
                        // the list carries a selected address.
                        c.IndirizzoSelezionato = ind;
                        l.Add(c);
                    }
                }

                return l;
            }
        }
        #endregion

        #region  GetListaClientiRidottaXCacheFromDataReader
        /// <summary>
        /// Groups rows into clients. It needs all rows of one client to be consecutive. The rows
        /// A1, A2, B1, A3 give three clients, A with two addresses, B, and A again with one. It
        /// also needs the TBLOC_DAMMI_SL, BUSAT_XINME and CANAG_SAGEN columns, which only the
        /// GetAnagraficaClientiRidottiXCache query returns.
        /// </summary>
        internal List<ClienteRidotto> GetListaClientiRidottaXCacheFromDataReader(Mono.Data.Sqlite.SqliteDataReader dr)
        {
            List<ClienteRidotto> l = new List<ClienteRidotto>();
            int f_f_codaz = dr.GetOrdinal("CANAG_SCLIE");
            int f_bpefi_opegi = dr.GetOrdinal("BPEFI_OPEGI");
            int f_ncocg = dr.GetOrdinal("NCOCG");
            int f_traso = dr.GetOrdinal("TRASO");
            int f_rnome = dr.GetOrdinal("RNOME");
            int f_rcogn = dr.GetOrdinal("RCOGN");
            int f_cfisc = dr.GetOrdinal("CFISC");
            int f_cpiva = dr.GetOrdinal("CPIVA");
            int f_ncocg_xmigr = dr.GetOrdinal("NCOCG_XMIGR");
            int f_ccate_satti = dr.GetOrdinal("CCATE_SATTI");
            int f_cstat = dr.GetOrdinal("CSTAT_DCLIE");

            int f_cindi_dclie_sl = dr.GetOrdinal("CINDI_DCLIE_SL");
            int f_rindi_sl = dr.GetOrdinal("RINDI_SL");
            int f_ccapp_sl = dr.GetOrdinal("CCAPP_SL");
            int f_rcomu_sl = dr.GetOrdinal("RCOMU_SL");
            int f_cprov_sl = dr.GetOrdinal("CPROV_SL");
            int f_rcitt_sl = dr.GetOrdinal("RCITT_SL");
            int f_cnazi_sl = dr.GetOrdinal("CNAZI_SL");
            int f_bbloc_dfici_sl = dr.GetOrdinal("BBLOC_DFICL_SL");
            int f_bbloc_dorcl_sl = dr.GetOrdinal("BBLOC_DORCL_SL");
            // This column exists only in the query of GetAnagraficaClientiRidottiXCache, so
            // GetOrdinal fails on results from SQLGetElencoCampiClientiRidottiIndirizzi.
            int f_tbloc_dammi_sl = dr.GetOrdinal("TBLOC_DAMMI_SL");

            int f_busat_xinme = dr.GetOrdinal("BUSAT_XINME");
            int f_cindi_dclie = dr.GetOrdinal("CINDI_DCLIE");
            int f_canag_sagen = dr.GetOrdinal("CANAG_SAGEN");
            int f_busat_xsdlg = dr.GetOrdinal("BUSAT_XSDLG");

            int f_cprov = dr.GetOrdinal("CPROV");
            int f_cregi = dr.GetOrdinal("CREGI");
            int f_cnazi = dr.GetOrdinal("CNAZI");

            // The client being built. It stays null until the first row and is added to l only
            // when a new code appears or the reader ends.
            ClienteRidotto c = null;

            while (dr.Read())
            {
                // Compared with the CodiceInterno of the current client, which was set from the
                // same column, to find where one client's rows end.
                string cod = SQLUtility.GetString(dr[f_f_codaz], false);



                // A change of code closes the previous client and starts a new one. The first row
                // always starts a client because c is still null.
                if (c == null || c.CodiceInterno != cod)
                {
                    if (c != null)
                    {
                        // NrIndirizzi counts only the addresses with IsUsatoXIngressoMerci set,
                        // not all addresses. Three addresses with two flagged give 2.
                        c.NrIndirizzi = c.ListaIndirizzi.Where(x => x.IsUsatoXIngressoMerci == true).Count();
                        l.Add(c);
                    }


                    // The header and legal-address fields come from the first row of the group.
                    // Later rows of the same client only add addresses, so any different header
                    // values in them are ignored.
                    c = new ClienteRidotto();
                    c.ListaIndirizzi = new List<IndirizzoRidotto>();

                    c.CodiceInterno = Convert.ToString(dr[f_f_codaz]);
                    c.isPersonaFisicaOGiuridica = Convert.ToString(dr[f_bpefi_opegi]) == "S" ? true : false;
                    c.Codice = Convert.ToString(dr[f_ncocg]);
                    c.RagioneSociale = Convert.ToString(dr[f_traso]);
                    c.Nome = Convert.ToString(dr[f_rnome]);
                    c.Cognome = Convert.ToString(dr[f_rcogn]);
                    c.CodiceFiscale = Convert.ToString(dr[f_cfisc]);
                    c.PartitaIVA = Convert.ToString(dr[f_cpiva]);
                    c.CodiceStatoSoggetto = Convert.ToString(dr[f_cstat]);
                    c.CodiceEsterno = Convert.ToString(dr[f_ncocg_xmigr]);
                    c.CategoriaAttivita = Convert.ToString(dr[f_ccate_satti]);

                    c.CodiceIndirizzo = Convert.ToString(dr[f_cindi_dclie_sl]);
                    c.IndirizzoEsteso = Convert.ToString(dr[f_rindi_sl]);
                    c.CAP = Convert.ToString(dr[f_ccapp_sl]);
                    c.Comune = Convert.ToString(dr[f_rcomu_sl]);
                    c.Provincia = Convert.ToString(dr[f_cprov_sl]);
                    c.Citta = Convert.ToString(dr[f_rcitt_sl]);
                    c.Nazione = Convert.ToString(dr[f_cnazi_sl]);
                    c.IsBloccoFido = Convert.ToString(dr[f_bbloc_dfici_sl]).Equals("S");
                    c.IsBloccoOrdini = Convert.ToString(dr[f_bbloc_dorcl_sl]).Equals("S");
                    c.DescrizioneBloccoAmministrativo = Convert.ToString(dr[f_tbloc_dammi_sl]);

                }

                // Every row adds one reduced address, including the row that started the client,
                // so each client has at least one address.
                IndirizzoRidotto ir = new IndirizzoRidotto();

                ir.CodiceIndirizzo = SQLUtility.GetString(dr[f_cindi_dclie], false);
                ir.CodiceInternoAgente = SQLUtility.GetString(dr[f_canag_sagen], false);
                ir.IsUsatoXIngressoMerci = SQLUtility.GetBoolean(dr[f_busat_xinme], false, false);
                ir.IsSedeLegale = SQLUtility.GetBoolean(dr[f_busat_xsdlg], false, false);
                ir.CodiceProvincia = SQLUtility.GetString(dr[f_cprov], false);
                ir.CodiceRegione = SQLUtility.GetString(dr[f_cregi], false);
                ir.CodiceNazione = SQLUtility.GetString(dr[f_cnazi], false);

                c.ListaIndirizzi.Add(ir);

            }

            // Closes the last client, which the change-of-code check never reaches. Without this
            // step the last client would be lost. An empty reader leaves c null and returns an
            // empty list.
            if (c != null)
            {
                c.NrIndirizzi = c.ListaIndirizzi.Where(x => x.IsUsatoXIngressoMerci == true).Count();
                l.Add(c);
            }
            return l;
        }
        #endregion

        #region GetAnagraficaClientiRidottiXCache
        /// <summary>
        /// Builds the grouped query, appends the ordering the grouping reader needs, and reads it
        /// into one ClienteRidotto per client with all its addresses. The result is then sorted by
        /// Codice.
        /// </summary>
        public List<ClienteRidotto> GetAnagraficaClientiRidottiXCache()
        {
            List<ClienteRidotto> lClienti = new List<ClienteRidotto>();

            string query = @" SELECT
                                        C.CANAG_SCLIE,
                                        C.BPEFI_OPEGI,
                                        C.NCOCG,
                                        C.TRASO,
                                        C.RNOME,
                                        C.RCOGN,
                                        C.CFISC,
                                        C.CPIVA,
                                        C.CSTAT_DCLIE,
                                        C.NCOCG_XMIGR,
                                        C.CCATE_SATTI,
                                        I.CINDI_DCLIE AS CINDI_DCLIE_SL,
                                        I.RINDI AS RINDI_SL,
                                        I.CCAPP AS CCAPP_SL,
                                        I.RCOMU AS RCOMU_SL,
                                        I.CPROV AS CPROV_SL,
                                        I.CNAZI AS CNAZI_SL,
                                        I.RCITT AS RCITT_SL,
                                        I.BBLOC_DORCL AS BBLOC_DORCL_SL,
                                        I.BBLOC_DFICL AS BBLOC_DFICL_SL,
                                        I.TBLOC_DAMMI AS TBLOC_DAMMI_SL,
                                        Z.BUSAT_XINME,
                                        Z.CINDI_DCLIE,
                                        Z.CANAG_SAGEN,
                                        Z.BUSAT_XSDLG,
                                        Z.CPROV AS CPROV,
                                        Z.CREGI AS CREGI,
                                        Z.CNAZI AS CNAZI
                                    FROM
                                        MYCLIENT C
                                       ,MYINDCLI Z
                                       ,MYINDCLI I
                                    WHERE
                                        C.CSOCI = @csoci
                                    AND C.BDELE_SCLIE = 'S'
                                    AND C.BDELE_SANAG = 'S'
                                    AND C.CANAG_SCLIE <> '0'
                                    AND I.CSOCI = C.CSOCI
                                    AND I.CANAG_SCLIE = C.CANAG_SCLIE
                                    AND I.BUSAT_XSDLG = 'S'
                                    AND I.BDELE_SCLIE = 'S'
                                    AND I.BDELE_SINDI = 'S'
                                    AND Z.CSOCI = C.CSOCI
                                    AND Z.CANAG_SCLIE = C.CANAG_SCLIE
                                    AND Z.BDELE_SCLIE = 'S'
                                    AND Z.BDELE_SINDI = 'S'";

            string orderby = string.Empty;

            // Ordering by CANAG_SCLIE keeps each client's rows together, as the grouping reader
            // requires. Z.CINDI_DCLIE then sets the order of each client's ListaIndirizzi.
            orderby = @"   ORDER BY
                                        C.CANAG_SCLIE,
                                        Z.CINDI_DCLIE";

            // The ORDER BY must follow the WHERE clause. query is passed by ref, so the statement
            // run below includes what this helper appends.
            Login.SQLite.Utility.SupportDAL.AccodaSQLStatement(ref query, orderby);


            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from Ambiente.UtenteCorrente, so a current user must be
                // set before this call.
                Login.SQLite.Utility.SupportDAL.AddParameter(com, "@csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                SqliteDataReader dr = Login.SQLite.Utility.SupportDAL.GetSQLiteDataReader(com);

                // The reader returns clients in CANAG_SCLIE order, set by the SQL.
                lClienti = this.GetListaClientiRidottaXCacheFromDataReader(dr);

                // Re-sorts by Codice, filled from NCOCG, and not by internal code. OrderBy is
                // stable, so clients with equal Codice keep their internal-code order, and empty
                // codes sort first.
                lClienti = lClienti.OrderBy(x => x.Codice).ToList();
            }

            return lClienti;
        }


        #endregion

        /// <summary>
        /// Counts the MYAGXUTE rows for the current company and the given user code. Returns 0 when
        /// the reader has no rows.
        /// </summary>
        public int GetNrAgentiXUtente(string CodiceInternoUtente)
        {
            int nrAgenti = 0;

            // COUNT(*) without GROUP BY returns one row even when nothing matches, with the value
            // 0.
            string query = @"SELECT
                        COUNT(*) AS NRAGE
                    FROM
                        MYAGXUTE ANA
                    WHERE
                        ANA.CSOCI = @csoci
                    AND ANA.CUSER = @cuser";

            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(query, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                com.CommandType = CommandType.Text;

                // The company code again comes from the current user in Ambiente, and
                // CodiceInternoUtente fills the second filter.
                Login.SQLite.Utility.SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                Login.SQLite.Utility.SupportDAL.AddParameter(com, "cuser", CodiceInternoUtente);

                SqliteDataReader dr = Login.SQLite.Utility.SupportDAL.GetSQLiteDataReader(com);

                // Only the first row is read. The else branch keeps the 0 set at the start.
                if (dr.HasRows)
                {
                    dr.Read();
                    nrAgenti = SQLUtility.GetIntWithNulleq0(dr["NRAGE"], false);
                }
                else
                {
                    nrAgenti = 0;
                }

                // The reader is disposed here, before the using block disposes the command.
                dr.Dispose();
            }

            return nrAgenti;
        }
    }
}
