/*
 * Reads client data from an SQLite database for the company of the current user.
 * GetRiferimentiAziendali runs its own query and maps each contact row of one client address into
 * a RiferimentoAziendale. The other members work as a pipeline: SQLGetElencoCampiCliente builds
 * the client SQL text, the caller binds @csoci and executes it, and GetListaClientiFromReader
 * turns the reader into Cliente objects, calling GetIndirizzoCliente once per row for the
 * registered address. The same boolean is threaded through every step: true switches to the A_
 * tables and adds six processing columns, so the builder, the mapper and the nested address lookup
 * must all receive the same value.
 */
namespace Login.BraneLio.DAL.SQLite
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Text;
    using Login.SQL.Utility;
    using Login.SQLite.Utility;
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using Mono.Data.Sqlite;

    public partial class SoggettoDAL : ISoggettoDAL
    {
        #region Metodi

        /// <summary>
        /// Estrae tutti i riferimenti aziendali associati ad un determinato cliente e destinazione
        /// </summary>
        public List<RiferimentoAziendale> GetRiferimentiAziendali(string CodiceInternoCliente, string CodiceIndirizzo)
        {
            // Rows are appended in the order the reader returns them, so the list keeps the ORDER
            // BY CRIAZ_PINDI of the query.
            var result = new List<RiferimentoAziendale>();
            // The command is disposed at the end of the using block. The connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Returns one row for each contact of the given client and address, ordered by
                // CRIAZ_PINDI. When nothing matches, the method returns an empty list.
                string sql = @"  SELECT
                                    ARA.CSOCI
                                   ,ARA.CANAG
                                   ,ARA.CINDI
                                   ,ARA.CRIAZ_PINDI
                                   ,ARA.CFUNZ_NAZIE
                                   ,ARA.TFUNZ_NAZIE
                                   ,ARA.CTITO_DSOGG
                                   ,ARA.RNOME
                                   ,ARA.RCOGN
                                   ,ARA.TNOTA_SRIAZ
                                   ,ARA.CPIVA
                                   ,ARA.CFISC
                                   ,ARA.CSESS
                                   ,ARA.TINDI
                                   ,ARA.CCAPP
                                   ,ARA.CPROV
                                   ,ARA.RCITT    
                                   ,ARA.RCOMU 
                                   ,ARA.CREGI 
                                   ,ARA.CNAZI 
                                   ,ARA.CNTEL
                                   ,ARA.CNTEL_SAGG1
                                   ,ARA.CNTEL_SFAXX
                                   ,ARA.TINTE_SEMAI 
                                FROM
                                    MYRIFEAZ ARA
                                WHERE
                                    ARA.CSOCI = @csoci                    
                                AND ARA.CANAG = @canag
                                AND ARA.CINDI = @cindi
                                ORDER BY ARA.CRIAZ_PINDI ";

                // The company code comes from the current user, so contacts of other companies in
                // the same database are never returned. A current user must be set before calling.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // All three WHERE conditions are joined with AND. A contact is returned only when
                // company, client code and address code all match exactly.
                SupportDAL.AddParameter(command, "canag", CodiceInternoCliente);
                // Binding the address code as well means contacts of the same client at a
                // different address are left out. Example: client "A1" with addresses "01" and
                // "02" gives only the "01" contacts when CodiceIndirizzo is "01".
                SupportDAL.AddParameter(command, "cindi", CodiceIndirizzo);

                // The parameters are matched to @csoci, @canag and @cindi by name when the command
                // runs. Setting the text after adding them therefore works.
                command.CommandText = sql;

                // This using statement has no braces, so its body is the whole while loop below.
                // The reader stays open for the loop and is disposed right after it, before the
                // outer using disposes the command.
                using (SqliteDataReader reader = SupportDAL.GetDataReader(command))

                while (reader.Read())
                {
                    // istanzia l'oggetto riferimento aziendale e lo aggiunge alla lista di ritorno
                    RiferimentoAziendale riferimento = new RiferimentoAziendale();

                    // Convert.ToString turns a NULL column (DBNull) into an empty string, so these
                    // text fields are never null.
                    riferimento.CodiceInternoCliente = Convert.ToString(reader["CANAG"]);
                    // CANAG and CINDI always equal the arguments passed in, because the WHERE
                    // clause filters on exactly these columns.
                    riferimento.CodiceIndirizzo = Convert.ToString(reader["CINDI"]);
                    // This column is also the sort key, so consecutive list entries follow its
                    // order. If it holds text, the order is textual rather than numeric.
                    riferimento.CodiceRiferimentoAziendale = Convert.ToString(reader["CRIAZ_PINDI"]);
                    riferimento.CodiceFunzioneAziendale = Convert.ToString(reader["CFUNZ_NAZIE"]);
                    riferimento.DescrizioneFunzioneAziendale = Convert.ToString(reader["TFUNZ_NAZIE"]);
                    // Title, first name and last name are copied as stored. No trimming or
                    // formatting is applied to any field here.
                    riferimento.Titolo = Convert.ToString(reader["CTITO_DSOGG"]);
                    riferimento.Nome = Convert.ToString(reader["RNOME"]);
                    riferimento.Cognome = Convert.ToString(reader["RCOGN"]);
                    riferimento.Nota = Convert.ToString(reader["TNOTA_SRIAZ"]);
                    // The tax identifiers belong to the contact row in MYRIFEAZ itself, not to the
                    // client record.
                    riferimento.PartitaIVA = Convert.ToString(reader["CPIVA"]);
                    riferimento.CodiceFiscale = Convert.ToString(reader["CFISC"]);
                    riferimento.Sesso = Convert.ToString(reader["CSESS"]);
                    // The postal fields below are read from the same MYRIFEAZ row, so each contact
                    // carries its own copy of the address rather than a link to an address record.
                    riferimento.DescrizioneIndirizzo = Convert.ToString(reader["TINDI"]);
                    riferimento.CAP = Convert.ToString(reader["CCAPP"]);
                    riferimento.Provincia = Convert.ToString(reader["CPROV"]);
                    riferimento.Citta = Convert.ToString(reader["RCITT"]);
                    riferimento.Comune = Convert.ToString(reader["RCOMU"]);
                    riferimento.Regione = Convert.ToString(reader["CREGI"]);
                    riferimento.Nazione = Convert.ToString(reader["CNAZI"]);
                    // Main number, additional number and fax are three separate columns and are
                    // kept in three separate properties, with no fallback from one to another.
                    riferimento.NrTelefono = Convert.ToString(reader["CNTEL"]);
                    riferimento.NrTelAggiuntivo = Convert.ToString(reader["CNTEL_SAGG1"]);
                    riferimento.NrFax = Convert.ToString(reader["CNTEL_SFAXX"]);
                    riferimento.EMailAddress = Convert.ToString(reader["TINTE_SEMAI"]);

                    // No duplicate check is made; each row read becomes one list entry.
                    result.Add(riferimento);
                }
            }

            // The reader and the command are both disposed by this point. Only the shared
            // connection from SQLiteSingleConnection is left open for later calls.
            return result;
        }

        internal static string SQLGetElencoCampiCliente(bool IsProvvisorioODefinitivo)
        {
            // The two tables are listed with a comma and joined in WHERE on CSOCI and CANAG_SCLIE,
            // which makes an inner join. A client with no qualifying address row is missing from
            // the result, and a client with two qualifying addresses produces two rows.
            string Tabella = "MYCLIENT C, MYINDCLI I";
            if (IsProvvisorioODefinitivo)
            {
                // Client and address tables switch together, so a pending client is joined only to
                // pending addresses and never mixed with final ones.
                Tabella = "A_MYCLIENT C, A_MYINDCLI I";
            }
            // With false this stays empty, and {0} disappears so that "I.CINDI_DCLIE FROM" follows
            // directly.
            string CampiProvvisorii = "";
            // The flag is tested a second time for the column list. Both choices depend only on
            // this argument, so table set and extra columns always agree.
            if (IsProvvisorioODefinitivo)
            {
                // All six columns come from the client table C. GetListaClientiFromReader reads
                // them by name, so their position in the list does not matter, but their names
                // must stay in step with the mapper.
                CampiProvvisorii = ", C.DINIZ_DELAB, C.DFINE_DELAB, C.BERRO, C.TERRO, C.OELEN_DBMSX, C.NPROG_IELEN_B";
            }

            // The text goes through string.Format, so any literal brace added to the SQL must be
            // doubled. {0} follows the last column with no comma because the pending column list
            // starts with its own comma. Example: false gives "... I.CINDI_DCLIE FROM MYCLIENT C,
            // MYINDCLI I WHERE ...", and true gives "... I.CINDI_DCLIE, C.DINIZ_DELAB, ...,
            // C.NPROG_IELEN_B FROM A_MYCLIENT C, A_MYINDCLI I WHERE ...".
            return string.Format(
                              @" SELECT
                            C.CANAG_SCLIE,
                            C.BPEFI_OPEGI,
                            C.CNUME_DCOCG,
                            C.NCOCG,
                            C.TRASO,
                            C.RNOME,
                            C.CTITO_DSOGG,
                            C.RCOGN,
                            C.CFISC,
                            C.CPIVA,
                            C.CPIVA_SCEEX,
                            C.CCATE_SCLIE,
                            C.CCATE_SATTI,
                            C.CCATE_SECON,
                            C.CCATE_SPRVC,
                            C.BCAFL,
                            C.CCERT_SISOX,
                            C.CASSI_XASCR,
                            C.CANAG_SASCR,
                            IFNULL(C.AFIDO_DASCR,0) AS AFIDO_DASCR,
                            C.DAPER_DFIAC,
                            C.CCLIE_DRIFE,
                            C.TCLIE_NGRUP,
                            IFNULL(C.ASOGL_XIVAS,0) AS ASOGL_XIVAS,
                            C.BPRNT_DSRIG,
                            IFNULL(C.PRICA_XIMBA,0) AS PRICA_XIMBA,
                            C.BRAGG_XIMBA,
                            C.CSTAT_DFIAC,
                            C.CSTAT_DCLIE,
                            C.NCOCG_XMIGR,
                            C.DREVO_DFICL,                                       
                            I.CINDI_DCLIE{0} FROM {1} WHERE 
                            C.CSOCI = @csoci
                        AND C.BDELE_SCLIE = 'S'
                        AND C.BDELE_SANAG = 'S' 
                        AND C.CANAG_SCLIE <> '0'                                                   
                        AND I.CSOCI = C.CSOCI
                        AND I.CANAG_SCLIE = C.CANAG_SCLIE
                        AND I.BUSAT_XSDLG = 'S'
                        AND I.BDELE_SCLIE = 'S'
                        AND I.BDELE_SINDI = 'S'", CampiProvvisorii, Tabella);
        }
        
        /// <summary>
        /// Maps rows produced by the SQL from SQLGetElencoCampiCliente. The flag must match the one
        /// used to build that SQL, because with true the pending-only columns DINIZ_DELAB to
        /// NPROG_IELEN_B are read, and they exist only in the pending query. A reader with no rows
        /// gives an empty list.
        /// </summary>
        internal List<Cliente> GetListaClientiFromReader(SqliteDataReader reader, bool IsProvvisorioODefinitivo)
        {
            // The list is created before any row is read, so every path returns a list and never
            // null.
            List<Cliente> list = new List<Cliente>();

            // Read is called only inside this method. The caller must pass a reader that has not
            // been advanced yet, or the rows already consumed are lost.
            if (reader.HasRows)
            {

                // Each pass consumes one result row and produces one Cliente, including its nested
                // address lookup.
                while (reader.Read())
                {
                    // A fresh object is built per row. A client that matches on two addresses
                    // therefore appears twice in the list, once for each address code.
                    Cliente cliente = new Cliente();

                    // CodiceInterno is set first because it is later passed to GetIndirizzoCliente
                    // as the client key.
                    cliente.CodiceInterno = Convert.ToString(reader["CANAG_SCLIE"]);
                    // Codice comes from NCOCG and is separate from the internal code above. The
                    // value from NCOCG_XMIGR goes to CodiceEsterno further down.
                    cliente.Codice = Convert.ToString(reader["NCOCG"]);
                    cliente.CodiceFiscale = Convert.ToString(reader["CFISC"]);
                    // Surname, first name and company name are all copied whatever the person
                    // type, so they may be empty strings for one kind of subject.
                    cliente.Cognome = Convert.ToString(reader["RCOGN"]);
                    // Only the exact value "S" gives true. NULL, an empty string or any other
                    // value gives false.
                    cliente.isPersonaFisicaOGiuridica = Convert.ToString(reader["BPEFI_OPEGI"]) == "S";
                    cliente.Nome = Convert.ToString(reader["RNOME"]);
                    cliente.PartitaIVA = Convert.ToString(reader["CPIVA"]);
                    // The EU VAT number is a separate column and is kept apart from the national
                    // PartitaIVA.
                    cliente.PartitaIVACee = Convert.ToString(reader["CPIVA_SCEEX"]);
                    cliente.RagioneSociale = Convert.ToString(reader["TRASO"]);
                    // Convert.ToDecimal throws on DBNull, so this mapping relies on the query from
                    // SQLGetElencoCampiCliente wrapping AFIDO_DASCR, ASOGL_XIVAS and PRICA_XIMBA
                    // in IFNULL(...,0). A NULL amount arrives here as 0. Keep those IFNULLs if the
                    // query is changed.
                    cliente.AmmontareFido = (null == reader["AFIDO_DASCR"]) ? 0 : Convert.ToDecimal(reader["AFIDO_DASCR"]);
                    // Second of the three amounts that the client query wraps in IFNULL(...,0).
                    cliente.AmmontareSogliaXIVA = (null == reader["ASOGL_XIVAS"]) ? 0 : Convert.ToDecimal(reader["ASOGL_XIVAS"]);
                    // Unlike BPEFI_OPEGI, this and the other flag columns below are kept as raw
                    // strings and are not turned into booleans.
                    cliente.CashFlow = Convert.ToString(reader["BCAFL"]);
                    cliente.CategoriaAttivita = Convert.ToString(reader["CCATE_SATTI"]);
                    cliente.CategoriaCertificazioneISO = Convert.ToString(reader["CCERT_SISOX"]);
                    cliente.CategoriaScontoCliente = Convert.ToString(reader["CCATE_SCLIE"]);
                    cliente.CategoriaEconomica = Convert.ToString(reader["CCATE_SECON"]);
                    cliente.CategoriaProvvigionale = Convert.ToString(reader["CCATE_SPRVC"]);
                    // Credit insurance is stored as two codes, the insurer code CASSI_XASCR and
                    // the internal registry code CANAG_SASCR, mapped into two properties.
                    cliente.CodiceAssicurazioneXAssicurazioneCredito = Convert.ToString(reader["CASSI_XASCR"]);
                    cliente.CodiceEsterno = Convert.ToString(reader["NCOCG_XMIGR"]);
                    cliente.CodiceInternoAnagraficoAssicurazioneCredito = Convert.ToString(reader["CANAG_SASCR"]);
                    // The numbering code for accounting comes from CNUME_DCOCG, which is different
                    // from the account number in NCOCG.
                    cliente.CodiceNumeratoreContabilita = Convert.ToString(reader["CNUME_DCOCG"]);
                    // The client reference and the group description below are plain text copies.
                    cliente.CodiceRiferimentoCliente = Convert.ToString(reader["CCLIE_DRIFE"]);
                    // as DateTime? never throws. It yields null both for a NULL column and for any
                    // value the provider does not return as a DateTime, such as a date stored as
                    // text.
                    cliente.DataAperturaFido = reader["DAPER_DFIAC"] as DateTime?;
                    // Revoke date of the credit line, read the same way as the opening date.
                    cliente.DataRevocaFido = reader["DREVO_DFICL"] as DateTime?;
                    cliente.DescrizioneClienteNelGruppo = Convert.ToString(reader["TCLIE_NGRUP"]);
                    // Third IFNULL-wrapped amount. The query turns a NULL percentage into 0 before
                    // it reaches this line.
                    cliente.PercentualeRicaricoXImballo = (null == reader["PRICA_XIMBA"]) ? 0 : Convert.ToDecimal(reader["PRICA_XIMBA"]);
                    // The packaging grouping and print flags stay as strings, so callers compare
                    // them against the stored codes themselves.
                    cliente.RaggruppamentoXImballo = Convert.ToString(reader["BRAGG_XIMBA"]);
                    cliente.StampaSottoRighe = Convert.ToString(reader["BPRNT_DSRIG"]);

                    // Only the status code is filled; the other StatoAnagrafico members keep their
                    // defaults.
                    cliente.StatoSoggetto = new StatoAnagrafico();
                    // CSTAT_DCLIE fills the status code. The query also selects CSTAT_DFIAC, but
                    // only this column is used for StatoSoggetto.
                    cliente.StatoSoggetto.Codice = Convert.ToString(reader["CSTAT_DCLIE"]);

                    // CINDI_DCLIE comes from the joined address table I, so it identifies the
                    // address row that produced this result row.
                    string codiceIndirizzo = Convert.ToString(reader["CINDI_DCLIE"]);
                    // Whatever this object holds, the reference is replaced two lines below by the
                    // value returned from GetIndirizzoCliente.
                    Indirizzo indirizzo = new Indirizzo();
                    // Runs one further address query for each client row while the outer reader is
                    // still open. It passes the same flag so that a pending client is paired with
                    // its pending address.
                    indirizzo = GetIndirizzoCliente(cliente.CodiceInterno, codiceIndirizzo, IsProvvisorioODefinitivo);
                    // The address stored as the legal seat is the one returned for the client code
                    // and address code of this very row.
                    cliente.IndirizzoSedeLegale = indirizzo;

                    // Transmission info exists only for pending records. For final data
                    // InfoInoltro is left as the Cliente constructor sets it.
                    if (IsProvvisorioODefinitivo)
                    {
                        // A new record is created for each pending row, so clients never share
                        // transmission info.
                        cliente.InfoInoltro = new InfoInoltroRecord();
                        // Start and end of processing are read with SQLUtility helpers instead of
                        // Convert, so their NULL handling is the one those helpers define.
                        cliente.InfoInoltro.Inizio = SQLUtility.GetDateTimeWithNulleqMinValue(reader["DINIZ_DELAB"]);
                        cliente.InfoInoltro.Fine = SQLUtility.GetDateTimeWithNulleqMinValue(reader["DFINE_DELAB"]);
                        // The error flag, the message and both processing numbers are also read
                        // through SQLUtility, passing the fixed arguments shown.
                        cliente.InfoInoltro.IsErrore = SQLUtility.GetBoolean(reader["BERRO"], false, false);
                        cliente.InfoInoltro.MessaggioErrore = SQLUtility.GetString(reader["TERRO"], false);
                        // OELEN_DBMSX and NPROG_IELEN_B are two separate integers, one for the
                        // identifier and one for the progressive number.
                        cliente.InfoInoltro.IdElaborazioneBMS = SQLUtility.GetIntWithNulleq0(reader["OELEN_DBMSX"], false);
                        cliente.InfoInoltro.ProgressivoElaborazioneBMS = SQLUtility.GetIntWithNulleq0(reader["NPROG_IELEN_B"], false);
                    }

                    // The client is added only after its address and, for pending data, its
                    // transmission info are set, so every entry in the list is complete.
                    list.Add(cliente);
                }
            }

            // The reader is not closed or disposed here. That remains the caller's job.
            return list;
        }

        internal static string SQLGetElencoCampiIndirizzoCliente(bool IsProvvisorioODefinitivo)
        {
            // MYAGENTI has no A_ counterpart here, so pending addresses are joined to the final
            // agent table. The join is inner: an address whose CANAG_SAGEN has no agent row in the
            // same CSOCI is not returned.
            string Tabella = "MYINDCLI C, MYAGENTI A";
            // Only the address table changes with the flag. The agent table stays MYAGENTI in both
            // cases.
            if (IsProvvisorioODefinitivo)
            {
                // With true the text reads "FROM A_MYINDCLI C, MYAGENTI A", so a pending address
                // must still point to an agent that exists in the final table.
                Tabella = "A_MYINDCLI C, MYAGENTI A";
            }
            // With false this stays empty and "C.PPROV_SAGEN FROM" is produced with nothing in
            // between.
            string CampiProvvisorii = "";
            if (IsProvvisorioODefinitivo)
            {
                // These are the same six processing columns added to the client query, taken here
                // from the pending address table C.
                CampiProvvisorii = ", C.DINIZ_DELAB, C.DFINE_DELAB, C.BERRO, C.TERRO, C.OELEN_DBMSX, C.NPROG_IELEN_B";
            }
            // The agent columns are aliased (RCOGN_SAGEN, RNOME_SAGEN, TRASO_SAGEN, BPEFI_OPEGI_A)
            // so they get their own names in the row. Code reading this result must use the
            // aliases.
            return string.Format(@" SELECT
                            C.CINDI_DCLIE,
                            C.BUSAT_XSDLG,
                            C.BUSAT_XNASC,
                            C.TINDI,
                            C.RINDI,
                            C.CCAPP,
                            C.RCITT,
                            C.RCOMU,
                            C.CPROV,
                            C.CREGI,
                            C.CNAZI,
                            C.CZONA,
                            C.CNTEL,
                            C.CNTEL_SAGG1,
                            C.CNTEL_SFAXX,
                            C.CNTEL_STELX,
                            C.TINTE_SEMAI,
                            C.TINTE_SSITO,
                            C.CZONA_DSTRA,
                            C.CVIAA_DSTRA,
                            C.RVIAA_DSTRA,
                            C.CNCIV_DSTRA,
                            C.CNINT_DSTRA,
                            C.QCOOX,
                            C.QCOOY,
                            C.BTIPO_DINVI_P,
                            C.CZONA_DSPED,
                            C.BUSAT_XFATT,
                            C.BUSAT_XPAGA,
                            C.BUSAT_XINME,
                            C.BUSAT_XVARI,
                            C.CNUME_DCOCG_C,
                            C.NCOCG_DCNTR,
                            C.CANAG_SSPED,
                            C.CANAG_SVETT,
                            C.CANAG_SVETT_2,
                            C.CPORT,
                            C.CTRAS,
                            C.CLING,
                            C.CVALU,
                            C.MINIZ_DFERI_1,
                            C.GINIZ_DFERI_1,
                            C.MFINE_DFERI_1,
                            C.GFINE_DFERI_1,
                            C.MINIZ_DFERI_2,
                            C.GINIZ_DFERI_2,
                            C.MFINE_DFERI_2,
                            C.GFINE_DFERI_2,
                            C.NCOPY_DFATT,
                            C.NCOPY_DPKLI,
                            C.BTIPO_DDOAC,
                            C.BEMIS_DPKLI,
                            C.CGIRO_DCONS,
                            C.NCONS_PGIRO,
                            C.BGIOR_DCONS_1,
                            C.BGIOR_DCONS_2,
                            C.BGIOR_DCONS_3,
                            C.BGIOR_DCONS_4,
                            C.BGIOR_DCONS_5,
                            C.BGIOR_DCONS_6,
                            C.BGIOR_DCONS_7,
                            C.HAPER_SMATT,
                            C.HCHIU_SMATT,
                            C.HAPER_SPOME,
                            C.HCHIU_SPOME,
                            C.TNOTA_XVETT,
                            C.GPREF_XSCAD,
                            C.MESCL_DSCAD_1,
                            C.MSOST_DSCAD_1,
                            C.GSOST_DSCAD_1,
                            C.MESCL_DSCAD_2,
                            C.MSOST_DSCAD_2,
                            C.GSOST_DSCAD_2,
                            C.CANAG_SBANC,
                            C.CINDI_DBANC,
                            C.TBANC_SNCOD,
                            C.CABIX,
                            C.CCABX,
                            C.CANAG_SBANC_C,
                            C.CINDI_DBANC_C,
                            C.CABIX_DCLIE,
                            C.CCABX_DCLIE,
                            C.TBANC_SNCOD_C,
                            C.CAIVA,
                            C.CMPAG,
                            C.ASOGL_XMPAG,
                            C.CMPAG_SALTE,
                            C.BADDE_DSPIN,
                            C.BADDE_DINTE,
                            C.BADDE_DSPSP,
                            C.BADDE_DSPIM,
                            C.BBOAC_IFATC,
                            C.BORCL_IBOAC,
                            C.BBLOC_DORCL,
                            C.BBLOC_DBOAC,
                            C.BBLOC_DFICL,
                            C.AFIDO_DCLIE,
                            C.AFIDO_DCLRI,
                            C.DAPER_DFICL,
                            C.DRINN_DFICL,
                            C.DAGGI_DFICL,
                            C.CBLOC_DPAGA,
                            C.CANAG_SCLIE_A,
                            C.TSOLL,
                            C.CCATE_SSOLL,
                            C.CCATE_SCPCL,
                            C.CCATE_SFATT,
                            C.CCATE_SSCCL,
                            C.CCATE_SCLIE_I,
                            C.PSCON_ORICA_1,
                            C.PSCON_ORICA_2,
                            C.PSCON_ORICA_3,
                            C.PSCON_ORICA_4,
                            C.PSCON_ORICA_5,
                            C.PSCON_ORICA_6,
                            C.CTIPO_DLIST,
                            C.CLIST CLIST,
                            C.CTIPO_DLIST_P,
                            C.CLIST_SPERS,
                            C.CTIPO_DLIST_Z,
                            C.CLIST_SPROM,
                            C.BTIPO_DPRZC,
                            C.BTIPO_DSAOR,
                            C.CCAUS_SDOCU,
                            C.BPRZX_IBOAC,
                            C.BPRNT_IBOAC,
                            C.BSCON_IBOAC,
                            C.BPRNT_IFATT,
                            C.CCALF,
                            C.BCALC_DPROV,
                            C.TCCOR,
                            C.TSWIFT,
                            C.PVALO_SSTAT,
                            C.AVALO_SSTAT,
                            C.QGGGG_DFOBX,
                            C.BPESO_IBOAC,
                            C.BPESO_IFATT,
                            C.BRSOC_IBOAC,
                            C.QPEZZ_XPREZ,
                            C.PADDE_SVARI,
                            C.CRAGG_DINDC,
                            C.BINVI_STELE,
                            C.NBOAC_IFATC,
                            C.BREFE_SPREV,
                            C.BREFE_SORDI,
                            C.BREFE_SDDTX,
                            C.BREFE_SFATT,
                            C.BREFE_SPLIST,
                            C.BRIFO_SDDTX,
                            C.BRIFO_SFATT,
                            C.BRIFO_SPLIST,
                            C.CTIPO_DLIST_R,
                            C.CLIST_SRIFE,
                            C.CPVEN,
                            C.CANAG_SCLIE_F,
                            C.CINDI_DCLIE_F,
                            C.DAIVA,
                            C.AFIDO_SEXTR,
                            C.DSCAD_SEXTR,
                            C.CPVEN_SGEST,
                            C.BTOTA_IBOAC,
                            C.TALIA,
                            C.TIDEN,
                            C.BORCL_ICOLL,
                            C.CPREC_DIBAN,
                            C.CCINX,
                            C.HAPER_SMATT_1,
                            C.HAPER_SMATT_2,
                            C.HAPER_SMATT_3,
                            C.HAPER_SMATT_4,
                            C.HAPER_SMATT_5,
                            C.HAPER_SMATT_6,
                            C.HAPER_SMATT_7,
                            C.HCHIU_SMATT_1,
                            C.HCHIU_SMATT_2,
                            C.HCHIU_SMATT_3,
                            C.HCHIU_SMATT_4,
                            C.HCHIU_SMATT_5,
                            C.HCHIU_SMATT_6,
                            C.HCHIU_SMATT_7,
                            C.HAPER_SPOME_1,
                            C.HAPER_SPOME_2,
                            C.HAPER_SPOME_3,
                            C.HAPER_SPOME_4,
                            C.HAPER_SPOME_5,
                            C.HAPER_SPOME_6,
                            C.HAPER_SPOME_7,
                            C.HCHIU_SPOME_1,
                            C.HCHIU_SPOME_2,
                            C.HCHIU_SPOME_3,
                            C.HCHIU_SPOME_4,
                            C.HCHIU_SPOME_5,
                            C.HCHIU_SPOME_6,
                            C.HCHIU_SPOME_7,
                            C.CCARA_SBASE,
                            C.BTIPO_DPERI,
                            C.BCARA_SBASE,
                            C.DREVO_DFICL,
                            C.NGGGG_SCONS_M,
                            C.PPERC_SDIMI_A,
                            C.PPERC_SMAGG_A,
                            C.CANAG_SAGEN,
                            A.CAGEN,
                            A.RCOGN        AS RCOGN_SAGEN,
                            A.RNOME        AS RNOME_SAGEN,
                            A.TRASO        AS TRASO_SAGEN,
                            A.BPEFI_OPEGI  AS BPEFI_OPEGI_A, 
                            A.CANAG_SAGEN_R,
                            A.BBLOC_DMAND,
                            C.CCONT_SCOMM,
                            C.PPERC_DTRAS,
                            C.AMINX_STRAS,
                            C.PPROV_SAGEN{0} FROM {1} WHERE 
                            C.CSOCI = @csoci
                        AND C.CANAG_SCLIE = @canag_sclie
                        AND C.BDELE_SCLIE = 'S'
                        AND C.BDELE_SINDI = 'S'
                        AND A.CSOCI = C.CSOCI
                        AND A.CANAG_SAGEN = C.CANAG_SAGEN", CampiProvvisorii, Tabella);
        }

        #endregion
    }
}
