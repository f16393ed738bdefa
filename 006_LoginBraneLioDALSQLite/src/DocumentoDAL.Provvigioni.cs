/*
 * Reads and deletes document data in the SQLite store, using this.Ambiente for the connection
 * string and for the current user's company code in every query. Commission lookup runs in two
 * steps. GetListaRecordDatiXProvvigione first asks GetScaglioneScontoRecordDatiXProvvigione for
 * the discount tier that covers the applied discount, then loads every matching commission record
 * in exactly that tier. DeleteRigheDerivate removes the lines that refer to a reference row, in
 * one of two tables chosen by a flag. GetListaClientiIndirizziConDDT builds its SQL in pieces from
 * optional filters, then groups by client and address to count documents.
 */
namespace Login.BraneLio.DAL.SQLite
{
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using Login.BraneLio.DAL.Common;
    using Login.SQL.Utility;
    using Login.SQLite.Utility;
    using Mono.Data.Sqlite;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using Listino = Login.BraneLio.Entity.Listino;

    public partial class DocumentoDAL: IDocumentoDAL
    {
        /// <summary>
        /// Returns one agent's commission records for the discount tier picked by
        /// GetScaglioneScontoRecordDatiXProvvigione. It passes every filter argument to that method
        /// unchanged, so both queries see the same candidate records.
        /// </summary>
        public List<RecordDatiProvvigione> GetListaRecordDatiXProvvigione(
            string codiceInternoAgente
            , decimal scontoApplicato
            , int? tipoRecord
            , string codiceInternoCliente
            , string categoriaProvvigionaleCliente
            , Listino listinoCliente
            , string codiceInternoArticolo
            , string categoriaProvvigionaleArticolo
            , DateTime? dataInizioUtilizzo
            , DateTime? dataFineUtilizzo)
        {
            List<RecordDatiProvvigione> ret = new List<RecordDatiProvvigione>();

            try
            {
                // The tier is the smallest PSCAG_SMAXS that is at least scontoApplicato. Example:
                // with tiers 10, 15 and 20, a discount of 12 gives 15, while a discount of 25
                // finds no tier and returns null.
                decimal? scontoPercentuale = GetScaglioneScontoRecordDatiXProvvigione(
                    codiceInternoAgente
                    , scontoApplicato
                    , tipoRecord
                    , codiceInternoCliente
                    , categoriaProvvigionaleCliente
                    , listinoCliente
                    , codiceInternoArticolo
                    , categoriaProvvigionaleArticolo
                    , dataInizioUtilizzo
                    , dataFineUtilizzo);
                // Without a tier no record can match the equality on PSCAG_SMAXS below, so the
                // query is skipped and an empty list is returned.
                if (!scontoPercentuale.HasValue)
                    return ret;

                #region statement
                // Each record type limits only some dimensions. Types 1-6 need the client, 7-12
                // the client category, odd types 1-15 the price list type and code, types 1, 2, 7,
                // 8, 13 and 14 the article, and types 3, 4, 9, 10, 15 and 16 the article category.
                // For any other type the clause is true and that dimension is ignored. Example: a
                // type 2 record must match client and article but ignores price list and both
                // categories. The join to MYPRXPRO on the record type supplies NORDI_DRECO.
                string sql = @"  SELECT
								    REC.IDREC
								   ,REC.IDREC_SSECO
								   ,REC.CTIPO_DRECO
								   ,REC.CANAG_SCLIE
								   ,REC.CCATE_SPRVC
								   ,REC.OARTI
								   ,REC.PPROV_SAGEN
								   ,REC.PPROV_SAGEN_Z
								   ,REC.PPROV_SAGEN_A
								   ,REC.PPROV_SAGEN_D
								   ,REC.SUTIL
								   ,REC.FUTIL
								   ,REC.PSCAG_SMAXS
								   ,REC.CCATE_SPROV
								   ,REC.BAMME_DZERO
								   ,REC.CTIPO_DLIST
								   ,REC.CLIST
								   ,PRI.NORDI_DRECO
								FROM
								    MYPRXTPR REC
								   ,MYPRXPRO PRI
								WHERE
								    REC.CSOCI = @csoci
								AND PRI.CSOCI = REC.CSOCI
								AND REC.CANAG_SAGEN = @canag_sagen
								AND REC.PSCAG_SMAXS = @pscag_smaxs
								AND PRI.CTIPO_DRECO = REC.CTIPO_DRECO 
								AND (   REC.CTIPO_DRECO NOT IN (1,2,3,4,5,6)
										 OR REC.CANAG_SCLIE = @canag_sclie
										)
								AND (   REC.CTIPO_DRECO NOT IN (7,8,9,10,11,12)
										 OR REC.CCATE_SPRVC = @ccate_sprvc
										)
								AND (   REC.CTIPO_DRECO NOT IN (1,3,5,7,9,11,13,15)
								or (    REC.CTIPO_DLIST = @ctipo_dlist
									AND REC.CLIST = @clist
									)
								)
								AND (   REC.CTIPO_DRECO NOT IN (1,2,7,8,13,14)
									 OR REC.OARTI = @oarti
									)
								AND (   REC.CTIPO_DRECO NOT IN (3,4,9,10,15,16)
									 OR REC.CCATE_SPROV = @ccate_sprov
									) 
								AND (   @ctipo_dreco IS NULL
									 OR REC.CTIPO_DRECO = @ctipo_dreco
									)
								AND (    REC.SUTIL IS NULL
									  OR @sutil is null
									  OR REC.SUTIL <= @sutil
									)
								AND (    REC.FUTIL IS NULL
									  OR @futil is null
									  OR REC.FUTIL >= @futil
									)";
                #endregion

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(cmd, @"csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, @"canag_sagen", codiceInternoAgente);
                    // This binds the tier found above, not the applied discount, so the >= of the
                    // tier query becomes an exact match here.
                    SupportDAL.AddParameter(cmd, @"pscag_smaxs", scontoPercentuale.Value);
                    // If a dimension value is bound as SQL NULL, its equality never holds, so
                    // record types that require that dimension drop out instead of matching
                    // everything. A null listinoCliente yields null for both price list parameters
                    // through ?.
                    SupportDAL.AddParameter(cmd, @"canag_sclie", codiceInternoCliente);
                    SupportDAL.AddParameter(cmd, @"ccate_sprvc", categoriaProvvigionaleCliente);
                    SupportDAL.AddParameter(cmd, @"ctipo_dlist", listinoCliente?.Tipo);
                    SupportDAL.AddParameter(cmd, @"clist", listinoCliente?.Codice);
                    SupportDAL.AddParameter(cmd, @"oarti", codiceInternoArticolo);
                    SupportDAL.AddParameter(cmd, @"ccate_sprov", categoriaProvvigionaleArticolo);
                    // A null tipoRecord leaves every record type in play; a value limits the
                    // result to that one type.
                    SupportDAL.AddParameter(cmd, @"ctipo_dreco", tipoRecord);
                    // A record's validity window must contain the requested one: SUTIL no later
                    // than the requested start and FUTIL no earlier than the requested end. A null
                    // on either side, in the record or in the request, drops that bound.
                    SupportDAL.AddParameter(cmd, @"sutil", dataInizioUtilizzo);
                    SupportDAL.AddParameter(cmd, @"futil", dataFineUtilizzo);

                    #region get data reader
                    SqliteDataReader rdr = SupportDAL.GetDataReader(cmd);

                    #region get ordinals
                    // Ordinals are looked up once before the loop, so each row reads its columns
                    // by index instead of by name.
                    int ID_IDREC = rdr.GetOrdinal("IDREC");
                    int ID_IDREC_SSECO = rdr.GetOrdinal("IDREC_SSECO");
                    int ID_CTIPO_DRECO = rdr.GetOrdinal("CTIPO_DRECO");
                    int ID_CANAG_SCLIE = rdr.GetOrdinal("CANAG_SCLIE");
                    int ID_CCATE_SPRVC = rdr.GetOrdinal("CCATE_SPRVC");
                    int ID_OARTI = rdr.GetOrdinal("OARTI");
                    int ID_PPROV_SAGEN = rdr.GetOrdinal("PPROV_SAGEN");
                    int ID_PPROV_SAGEN_Z = rdr.GetOrdinal("PPROV_SAGEN_Z");
                    int ID_PPROV_SAGEN_A = rdr.GetOrdinal("PPROV_SAGEN_A");
                    int ID_PPROV_SAGEN_D = rdr.GetOrdinal("PPROV_SAGEN_D");
                    int ID_SUTIL = rdr.GetOrdinal("SUTIL");
                    int ID_FUTIL = rdr.GetOrdinal("FUTIL");
                    int ID_PSCAG_SMAXS = rdr.GetOrdinal("PSCAG_SMAXS");
                    int ID_CCATE_SPROV = rdr.GetOrdinal("CCATE_SPROV");
                    int ID_BAMME_DZERO = rdr.GetOrdinal("BAMME_DZERO");
                    int ID_CTIPO_DLIST = rdr.GetOrdinal("CTIPO_DLIST");
                    int ID_CLIST = rdr.GetOrdinal("CLIST");
                    int ID_NORDI_DRECO = rdr.GetOrdinal("NORDI_DRECO");
                    #endregion
                    while (rdr.Read())
                    {
                        #region get fields
                        // One item is built per row with no de-duplication. The query has no ORDER
                        // BY, so rows arrive in no guaranteed order, and IdOrdinamento carries the
                        // NORDI_DRECO value from MYPRXPRO.
                        RecordDatiProvvigione item = new RecordDatiProvvigione();
                        item.Id = SQLUtility.GetString(rdr[ID_IDREC], false);
                        item.IdSecondario = SQLUtility.GetString(rdr[ID_IDREC_SSECO], false);
                        item.TipoRecord = SQLUtility.GetInt(rdr[ID_CTIPO_DRECO]);
                        item.CodiceInternoCliente = SQLUtility.GetString(rdr[ID_CANAG_SCLIE], false);
                        item.CategoriaProvvigionaleCliente = SQLUtility.GetString(rdr[ID_CCATE_SPRVC], false);
                        item.CodiceInternoArticolo = SQLUtility.GetString(rdr[ID_OARTI], false);
                        item.ProvvigioneAgente = SQLUtility.GetDecimal(rdr[ID_PPROV_SAGEN]);
                        item.ProvvigioneCapoZona = SQLUtility.GetDecimal(rdr[ID_PPROV_SAGEN_Z]);
                        item.ProvvigioneCapoArea = SQLUtility.GetDecimal(rdr[ID_PPROV_SAGEN_A]);
                        item.ProvvigioneDirezione = SQLUtility.GetDecimal(rdr[ID_PPROV_SAGEN_D]);
                        // The start and end dates use different null-handling helpers, in line
                        // with the SQL, where a null bound means no limit on that side.
                        item.DataInizioUtilizzo = SQLUtility.GetDateTimeWithNulleqMinValue(rdr[ID_SUTIL]);
                        item.DataFineUtilizzo = SQLUtility.GetDateTimeWithNulleqMaxValue(rdr[ID_FUTIL]);
                        item.PercentualeScontoMaxScaglione = SQLUtility.GetDecimalWithNulleq0(rdr[ID_PSCAG_SMAXS]);
                        item.CategoriaProvvigionaleArticolo = SQLUtility.GetString(rdr[ID_CCATE_SPROV], false);
                        item.IsAmmessoValore0 = SQLUtility.GetBoolean(rdr[ID_BAMME_DZERO], false, false);
                        // A Listino object is created for every row, even when both price list
                        // columns are empty.
                        item.ListinoCliente = new Listino();
                        item.ListinoCliente.Tipo = SQLUtility.GetString(rdr[ID_CTIPO_DLIST], false);
                        item.ListinoCliente.Codice = SQLUtility.GetString(rdr[ID_CLIST], false);
                        item.IdOrdinamento = SQLUtility.GetInt(rdr[ID_NORDI_DRECO]);
                        ret.Add(item);
                        #endregion
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Returns the lowest discount tier at or above scontoApplicato among the agent's records
        /// that pass the same filters as GetListaRecordDatiXProvvigione, or null when none
        /// qualifies. Its WHERE clause must stay in step with that method's, apart from &gt;=
        /// versus =. Otherwise the tier found here may have no records there.
        /// </summary>
        public decimal? GetScaglioneScontoRecordDatiXProvvigione(
            string codiceInternoAgente
            , decimal scontoApplicato
            , int? tipoRecord
            , string codiceInternoCliente
            , string categoriaProvvigionaleCliente
            , Listino listinoCliente
            , string codiceInternoArticolo
            , string categoriaProvvigionaleArticolo
            , DateTime? dataInizioUtilizzo
            , DateTime? dataFineUtilizzo)
        {
            // null is the no-tier result that the caller tests with HasValue.
            decimal? ret = null;

            try
            {
                #region sql
                // The ascending ORDER BY puts the smallest qualifying tier first, and only that
                // first row is read. Example: a discount of 15 with tiers 15 and 20 returns 15,
                // because >= includes an exact match.
                string sql = @" SELECT
								    REC.PSCAG_SMAXS
								FROM
								    MYPRXTPR REC
								WHERE
								    REC.CSOCI = @csoci
								AND REC.CANAG_SAGEN = @canag_sagen
								AND REC.PSCAG_SMAXS >= @pscag_smaxs
								AND (   REC.CTIPO_DRECO NOT IN (1,2,3,4,5,6)
										 OR REC.CANAG_SCLIE = @canag_sclie
										)
								AND (   REC.CTIPO_DRECO NOT IN (7,8,9,10,11,12)
										 OR REC.CCATE_SPRVC = @ccate_sprvc
										)
								AND (   REC.CTIPO_DRECO NOT IN (1,3,5,7,9,11,13,15)
								or (    REC.CTIPO_DLIST = @ctipo_dlist
									AND REC.CLIST = @clist
									)
								)
								AND (   REC.CTIPO_DRECO NOT IN (1,2,7,8,13,14)
									 OR REC.OARTI = @oarti
									)
								AND (   REC.CTIPO_DRECO NOT IN (3,4,9,10,15,16)
									 OR REC.CCATE_SPROV = @ccate_sprov
									) 
								AND (   @ctipo_dreco IS NULL
									 OR REC.CTIPO_DRECO = @ctipo_dreco
									)
								AND (    REC.SUTIL IS NULL
									  OR @sutil is null
									  OR REC.SUTIL <= @sutil
									)
								AND (    REC.FUTIL IS NULL
									  OR @futil is null
									  Or REC.FUTIL >= @futil
									)
                                    ORDER BY
                                        REC.PSCAG_SMAXS
                ";
                #endregion

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(cmd, @"csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, @"canag_sagen", codiceInternoAgente);
                    SupportDAL.AddParameter(cmd, @"pscag_smaxs", scontoApplicato);
                    SupportDAL.AddParameter(cmd, @"canag_sclie", codiceInternoCliente);
                    SupportDAL.AddParameter(cmd, @"ccate_sprvc", categoriaProvvigionaleCliente);
                    SupportDAL.AddParameter(cmd, @"ctipo_dlist", listinoCliente?.Tipo);
                    SupportDAL.AddParameter(cmd, @"clist", listinoCliente?.Codice);
                    SupportDAL.AddParameter(cmd, @"oarti", codiceInternoArticolo);
                    SupportDAL.AddParameter(cmd, @"ccate_sprov", categoriaProvvigionaleArticolo);
                    SupportDAL.AddParameter(cmd, @"ctipo_dreco", tipoRecord);
                    SupportDAL.AddParameter(cmd, @"sutil", dataInizioUtilizzo);
                    SupportDAL.AddParameter(cmd, @"futil", dataFineUtilizzo);

                    #region get data reader
                    // HasRows guards the single Read, so an empty result leaves ret null. The
                    // using disposes the reader when the block ends.
                    using (SqliteDataReader rdr = SupportDAL.GetDataReader(cmd))
                    if (rdr.HasRows)
                    {
                        rdr.Read();
                        // The column cannot be NULL in this row, because a NULL fails the >=
                        // comparison in the query.
                        ret = SQLUtility.GetDecimalWithNulleq0(rdr["PSCAG_SMAXS"]);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// Deletes the lines whose NRIGA_DDOCU_R refers to a given reference row. When
        /// IsDefinitivoOProvvisorio is true it deletes from MYORCLRI, keyed by the document key in
        /// PkDoc. When it is false it deletes from A_MYRIGDOC, keyed by the elaboration id and
        /// progressive. The arguments of the branch not taken are ignored, so PkDoc is read only
        /// when the flag is true.
        /// </summary>
        public void DeleteRigheDerivate(
            bool IsDefinitivoOProvvisorio
            , int IdElaborazione
            , int ProgressivoElaborazione
            , ChiaveDocumento PkDoc
            , int NumeroRigaRiferimento)
        {
            String sql = String.Empty;
            // The flag picks both the statement and, further down, the key parameters. The two
            // choices must stay paired, because each statement names only its own parameters.
            if (IsDefinitivoOProvvisorio)
            {
                sql = @"DELETE FROM
                                              MYORCLRI
                                          WHERE  
                                              CSOCI = @csoci
                                          AND CCAUS_SDOCU = @ccaus_sdocu
                                          AND YCALE = @ycale
                                          AND NPROT_DDOCU = @nprot_ddocu
                                          AND (   (@nriga_ddocu IS NULL AND NRIGA_DDOCU_R > 0)
                                               OR NRIGA_DDOCU_R = @nriga_ddocu
                                              )";
            }
            else
            {
                sql = @"DELETE FROM
                                              A_MYRIGDOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen
                                          AND (   (@nriga_ddocu IS NULL AND NRIGA_DDOCU_R > 0)
                                               OR NRIGA_DDOCU_R = @nriga_ddocu
                                              )";
            }

            // Nothing here catches exceptions, so a failing delete propagates to the caller.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                }
                // A zero or negative row number becomes null, which widens the row filter. The
                // delete then removes every line with a reference row in the whole document or
                // elaboration, not one line's derivations.
                if (NumeroRigaRiferimento <= 0)
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", (int?)null);
                else
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", NumeroRigaRiferimento);

                // The count of deleted rows is discarded.
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Lists each client and address pair that has rows in MYBOCLTE for the company, with NRDOC
        /// counting those rows. The list can be limited by registration date range, document type
        /// and agent list, and is narrowed further for some user types. Only clients and addresses
        /// whose BDELE flags are 'S' qualify.
        /// </summary>
        public List<ClienteRidotto> GetListaClientiIndirizziConDDT(
            TipoDocumento pTipoDocumento
            , DateTime? DataRegistrazioneIniziale
            , DateTime? DataRegistrazioneFinale
            , List<Agente> la)
        {
            var ret = new List<ClienteRidotto>();
            var ParamString = String.Empty;
            // Both date bounds are inclusive, and each is skipped when its parameter is null, so
            // two nulls mean no date limit.
            var sql = @" SELECT
                         C.CANAG_SCLIE
                        ,C.BPEFI_OPEGI
                        ,C.NCOCG
                        ,C.TRASO
                        ,C.RNOME
                        ,C.RCOGN
                        ,C.CFISC
                        ,C.CPIVA
                        ,C.NCOCG_XMIGR
                        ,I.CINDI_DCLIE AS CINDI_DCLIE
                        ,I.BUSAT_XSDLG AS BUSAT_XSDLG
                        ,I.RINDI
                        ,I.CCAPP
                        ,I.RCOMU
                        ,I.CPROV
                        ,I.CNAZI
                        ,I.CREGI
                        ,COUNT(*) AS NRDOC
                     FROM
                         MYBOCLTE B
                        ,MYCLIENT C
                        ,MYINDCLI I
                     WHERE
                         B.CSOCI = @csoci
                     AND (   @dregi_ddocu_i IS NULL
                          OR B.DREGI_DDOCU >= @dregi_ddocu_i
                         )
                     AND (   @dregi_ddocu_f IS NULL
                          OR B.DREGI_DDOCU <= @dregi_ddocu_f
                         )
                     AND C.CSOCI = B.CSOCI
                     AND C.CANAG_SCLIE = B.CANAG_SCLIE
                     AND C.BDELE_SCLIE = 'S'
                     AND C.BDELE_SANAG = 'S'
                     AND I.CSOCI = B.CSOCI
                     AND I.CANAG_SCLIE = B.CANAG_SCLIE
                     AND I.CINDI_DCLIE = B.CINDI_DCLIE
                     AND I.BDELE_SCLIE = 'S'
                     AND I.BDELE_SINDI = 'S'";

            // TipoDocumento.Null means no type filter. Any other value is matched exactly on
            // B.CTIPO_DDOCU by its numeric value, through the shared statement builder.
            if (pTipoDocumento != TipoDocumento.Null)
            {
                var cParam = new DALParametro("CTIPO_DDOCU", ((Int32)pTipoDocumento).ToString(), TipoRicercaStringa.Esatta, "B");
                ParamString = SupportDAL.GetSQLStatement(this.Ambiente, cParam, false);
                SupportDAL.AccodaSQLStatement(ref sql, ParamString);
            }

            // A null or empty list adds no agent clause, so clients of every agent qualify.
            // Example: three agents produce a clause of the form AND I.CANAG_SAGEN IN (
            // @canag_sagen_0,@canag_sagen_1,@canag_sagen_2 ), and the binding loop below fills the
            // same names by index.
            if (la != null && la.Count > 0)
            {
                var agentiString = "             AND I.CANAG_SAGEN IN ( ";
                SupportDAL.AccodaSQLStatement(ref ParamString, agentiString);
                for (int i = 0; i < la.Count; i++)
                {
                    agentiString = "@canag_sagen_" + i;
                    // The comma goes before every name except the first, so the list never ends in
                    // a comma.
                    if (i > 0)
                    {
                        agentiString = "," + agentiString;
                    }
                    SupportDAL.AccodaSQLStatement(ref ParamString, agentiString);
                }
                SupportDAL.AccodaSQLStatement(ref ParamString, ")");
                SupportDAL.AccodaSQLStatement(ref sql, ParamString);
            }

            // Users of type Agente, CapoArea or Supervisore see only addresses flagged BUSAT_XSDLG
            // = 'S', or addresses whose agent is linked to them in MYAGXUTE through CUSER.
            if (this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea ||
                this.Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
            {
                // This text opens three parentheses: the AND group, the OR branch and the
                // subquery. It leaves them open so the CUSER condition can be added inside the
                // subquery, and the three closing ones follow it.
                ParamString = "AND (      I.BUSAT_XSDLG = 'S' \r\n                                                OR  ( I.CANAG_SAGEN IN (SELECT\r\n                                                                            AGE.CANAG_SAGEN\r\n                                                                        FROM\r\n                                                                            MYAGXUTE AGE\r\n                                                                        WHERE\r\n                                                                            AGE.CSOCI = @csoci";

                DALParametro cParam = new DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, TipoRicercaStringa.Esatta, "AGE");
                SupportDAL.AccodaSQLStatement(ref ParamString, SupportDAL.GetSQLStatement(this.Ambiente, cParam, false));
                SupportDAL.AccodaSQLStatement(ref ParamString, ")))");
                SupportDAL.AccodaSQLStatement(ref sql, ParamString);
            }

            // GROUP BY must be appended after every WHERE fragment, since a filter added later
            // would fall outside the WHERE clause. It gives one row per client and address, with
            // COUNT(*) as NRDOC.
            ParamString = @" GROUP BY
                        C.CANAG_SCLIE
                       ,C.BPEFI_OPEGI
                       ,C.NCOCG
                       ,C.TRASO
                       ,C.RNOME
                       ,C.RCOGN
                       ,C.CFISC
                       ,C.CPIVA
                       ,C.CSTAT_DCLIE
                       ,C.NCOCG_XMIGR
                       ,I.CINDI_DCLIE
                       ,I.BUSAT_XSDLG
                       ,I.RINDI
                       ,I.CCAPP
                       ,I.RCOMU
                       ,I.CPROV
                       ,I.CNAZI
                       ,I.CREGI";

            SupportDAL.AccodaSQLStatement(ref sql, ParamString);

            #region create and execute command
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "dregi_ddocu_i", DataRegistrazioneIniziale);
                SupportDAL.AddParameter(cmd, "dregi_ddocu_f", DataRegistrazioneFinale);
                // Binding uses the same index order as the placeholders. An empty list binds
                // nothing, which matches the skipped clause above.
                if (la != null)
                {
                    for (int i = 0; i < la.Count; i++)
                    {
                        SupportDAL.AddParameter(cmd, "canag_sagen_" + i, la[i].CodiceInterno);
                    }
                }

                // Turning rows into ClienteRidotto objects is left to the shared Documento helper,
                // which receives the open reader.
                ret = Login.BraneLio.DAL.Common.Documento.GetListaClientiIndirizziConDDTFromReader(SupportDAL.GetDataReader(cmd));
            }
            #endregion

            return ret;
        }

    }



}
