/*
 * Reads price lists, per-customer discount grids, contract headers and contract rows from a local
 * SQLite database, and maps each result row onto entity objects. Every query is limited to the
 * CodiceSocietario of Ambiente.UtenteCorrente and runs on a connection obtained from
 * SQLiteSingleConnection with Ambiente.SQLiteConnectionString, so both must be set before any
 * method is called. Each method builds its SQL text, binds named parameters through
 * SupportDAL.AddParameter, then walks the rows from SupportDAL.GetDataReader. List methods return
 * an empty list when nothing matches, and single-row lookups use only the first matching row.
 * GetScontiXMarcaIndirizzoCliente writes its results into caller-supplied objects instead of
 * returning them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using System.Data;

using Mono.Data.Sqlite;


using Login.SQL.Utility;
using Login.BraneLio.DAL.Common;
using Login.SQLite.Utility;
using Articolo = Login.BraneLio.Entity.Articolo;
using Listino = Login.BraneLio.Entity.Listino;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {

        /// <summary>
        /// Lista listini aziendali, filtrati per tipo se indicato
        /// </summary>
        public List<Listino> GetListaListini(string TipoListino)
        {
            // Starts empty and is returned as is when no row matches, so callers get an empty list
            // rather than null.
            List<Listino> LstRet = new List<Listino>();

            Listino Ret = null;

            // The base query keeps only rows for the current CodiceSocietario whose BDELE is 'S'.
            // The ORDER BY is appended after the optional type filter because it must follow every
            // WHERE condition.
            string strSQLStatement = @"     SELECT
                                            LIS.CTIPO_DLIST
                                           ,LIS.CLIST
                                           ,LIS.TLIST
                                        FROM
                                            MYLISTIN LIS
                                        WHERE
                                            LIS.CSOCI = @csoci
                                        AND LIS.BDELE = 'S'";

            // A null or empty TipoListino means no type filter. The same test decides below
            // whether @ctipo_dlist is bound, so the SQL text and the bound parameters stay in
            // step.
            if (!string.IsNullOrEmpty(TipoListino))
            {
                SQLUtility.AccodaSQLStatement(ref strSQLStatement,"AND LIS.CTIPO_DLIST = @ctipo_dlist");
            }

            SQLUtility.AccodaSQLStatement(ref strSQLStatement,
                                               @"       ORDER BY
                                            LIS.CTIPO_DLIST
                                           ,LIS.CLIST");

            // The command is disposed at the end of the block; the connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (var cmd = SQLiteUtility.SQLiteCommand(strSQLStatement, 
                                                        SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                // csoci is read from the current user on every call, so the same arguments can
                // give different results for a different Ambiente.UtenteCorrente.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);

                if (!string.IsNullOrEmpty(TipoListino))
                {
                    SupportDAL.AddParameter(cmd, "ctipo_dlist", TipoListino);
                }


                var dr = SupportDAL.GetDataReader(cmd);
                // Each row becomes a new Listino with type, code and description, and the list
                // keeps the CTIPO_DLIST, CLIST order of the query.
                while (dr.Read())
                {
                    Ret = new Listino();

                    Ret.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    Ret.Codice = Convert.ToString(dr["CLIST"]);
                    Ret.Descrizione = Convert.ToString(dr["TLIST"]);
                    LstRet.Add(Ret);
                }
            }
            return LstRet;
        }

        /// <summary>
        /// Looks up one price list by type and code for the current CodiceSocietario, among rows
        /// with BDELE 'S'. Returns null when no row matches; if several rows matched, only the
        /// first in type and code order would be used.
        /// </summary>
        public Listino GetListino(string tipoListino, string listino)
        {
            Listino Ret = null;

            using (var cmd = SQLiteUtility.SQLiteCommand(
                                        @"     SELECT
                                            LIS.CTIPO_DLIST
                                           ,LIS.CLIST
                                           ,LIS.TLIST
                                        FROM
                                            MYLISTIN LIS
                                        WHERE
                                            LIS.CSOCI = @csoci
                                        AND LIS.CTIPO_DLIST = @ctipo_dlist
                                        AND LIS.CLIST = @clist
                                        AND LIS.BDELE = 'S'
                                        ORDER BY
                                            LIS.CTIPO_DLIST
                                           ,LIS.CLIST", 
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dlist", tipoListino);
                SupportDAL.AddParameter(cmd, "clist", listino);


                // HasRows is checked before Read, so Ret stays null on no match instead of being
                // built from an empty reader.
                using (var dr = SupportDAL.GetDataReader(cmd))
                if (dr.HasRows)
                {
                    dr.Read();
                    Ret = new Listino();

                    Ret.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    Ret.Codice = Convert.ToString(dr["CLIST"]);
                    Ret.Descrizione = Convert.ToString(dr["TLIST"]);
                }
            }
            return Ret;
        }

        /// <summary>
        /// Looks up in MYSVPXIC the row for a discount category, article brand (bound to
        /// CPREC_DARTI), customer code and address code. Returns true and fills the caller's
        /// objects when a row exists; otherwise it returns false and leaves pGs, pPag and pLis as
        /// they were. pCliente, pIndirizzoSoggetto, pGs and pLis must be non-null, because their
        /// members are read or written.
        /// </summary>
        public bool GetScontiXMarcaIndirizzoCliente(string pCategoriaDiScontoArticolo,
                                                    string pMarcaArticolo,
                                                    Cliente pCliente,
                                                    Indirizzo pIndirizzoSoggetto,
                                                    ref GrigliaSconti pGs,
                                                    ref decimal pPag,
                                                    ref Listino pLis)
        {
            Boolean lRet = false;

            // IFNULL in the query turns missing discount and PPROV_SAGEN values into 0, so the
            // Convert.ToDecimal calls below receive a number rather than DBNull.
            using (var cmd = SQLiteUtility.SQLiteCommand(
                                   @" SELECT
                                         L.CTIPO_DLIST               AS CTIPO_DLIST
                                        ,L.CLIST                     AS CLIST
                                        ,IFNULL(L.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                        ,IFNULL(L.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                        ,IFNULL(L.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                        ,IFNULL(L.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                        ,IFNULL(L.PSCON_ORICA_5,0)   AS PSCON_ORICA_5 
                                        ,IFNULL(L.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                        ,IFNULL(L.PPROV_SAGEN,0)     AS PPROV_SAGEN
                                    FROM
                                        MYSVPXIC L
                                    WHERE 
                                        L.CSOCI = @csoci
                                    AND L.CCATE_SSCVE = @ccate_sscve
                                    AND L.CANAG_SCLIE = @canag_sclie
                                    AND L.CINDI_DCLIE = @cindi_dclie 
                                    AND L.CPREC_DARTI = @cprec_darti",
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccate_sscve", pCategoriaDiScontoArticolo);
                SupportDAL.AddParameter(cmd, "canag_sclie", pCliente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "cindi_dclie", pIndirizzoSoggetto.Codice);
                SupportDAL.AddParameter(cmd, "cprec_darti", pMarcaArticolo);


                // Only the first matching row is read; any further matches are ignored.
                using (var dr = SupportDAL.GetDataReader(cmd))
                if (dr.HasRows)
                {
                    dr.Read();
                    lRet = true;
                    // The six discount-or-markup values are copied in column order into
                    // ScontoORicarica1 to 6; a row with PSCON_ORICA_1 = 10 and the other five
                    // missing yields 10, 0, 0, 0, 0, 0.
                    pGs.ScontoORicarica1 = (dr["PSCON_ORICA_1"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_1"]);

                    pGs.ScontoORicarica2 = (dr["PSCON_ORICA_2"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_2"]);

                    pGs.ScontoORicarica3 = (dr["PSCON_ORICA_3"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_3"]);

                    pGs.ScontoORicarica4 = (dr["PSCON_ORICA_4"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_4"]);

                    pGs.ScontoORicarica5 = (dr["PSCON_ORICA_5"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_5"]);

                    pGs.ScontoORicarica6 = (dr["PSCON_ORICA_6"] == null)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PSCON_ORICA_6"]);

                    // pPag receives PPROV_SAGEN. As a ref parameter, the caller sees a new value
                    // only when a row is found.
                    pPag = (dr["PPROV_SAGEN"] == null)
                            ? decimal.Zero
                            : Convert.ToDecimal(dr["PPROV_SAGEN"]);

                    //Carico dati del listino legato all'indirizzo
                    pLis.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    // Only Tipo and Codice are set on pLis; its Descrizione keeps whatever the
                    // caller passed in.
                    pLis.Codice = Convert.ToString(dr["CLIST"]);

                }
            }
            return lRet;
        }

        /// <summary>
        /// Lists the active (BATTI 'S') price lists for the given usage type from MYLISAZI. Joining
        /// to MYLISTIN on CodiceSocietario, type and code keeps only lists that also exist there
        /// with BDELE 'S' and supplies their description.
        /// </summary>
        public List<ListinoEsteso> GetListiniAziendali(TipoUsoListino TPUsoList)
        {
            List<ListinoEsteso> LstLisEst = new List<ListinoEsteso>();

            // Rows with no preference level get 9999, both in the sort and in the returned value,
            // so they come last: stored levels 2, null, 1 come back as 1, 2, 9999.
            using (var cmd = SQLiteUtility.SQLiteCommand(
                                   @" SELECT
                                         LXA.CTIPO_DLIST              AS CTIPO_DLIST
                                        ,LXA.CLIST                    AS CLIST
                                        ,LIS.TLIST                    AS TLIST
                                        ,IFNULL(LXA.NLIVE_DPREF,9999) AS NLIVE_DPREF
                                    FROM
                                        MYLISAZI LXA
                                       ,MYLISTIN LIS
                                    WHERE 
                                        LXA.CSOCI = @csoci
                                    AND LXA.BTIPO_DLIST = @btipo_dlist
                                    AND LXA.BATTI = 'S'
                                    AND LIS.CSOCI = LXA.CSOCI
                                    AND LIS.CTIPO_DLIST = LXA.CTIPO_DLIST
                                    AND LIS.CLIST = LXA.CLIST
                                    AND LIS.BDELE = 'S'
                                    ORDER BY
                                        IFNULL(LXA.NLIVE_DPREF,9999)",
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The enum is turned into its stored code by
                // ListinoEsteso.GetCodiceStringaFromTipoUsoListino before being bound.
                SupportDAL.AddParameter(cmd, "btipo_dlist", ListinoEsteso.GetCodiceStringaFromTipoUsoListino(TPUsoList));


                var dr = SupportDAL.GetDataReader(cmd);
                // Rows arrive ordered by preference level, and the list keeps that order.
                while (dr.Read())
                {
                    Listino Lis = new Listino();
                    ListinoEsteso LisEst = new ListinoEsteso();

                    Lis.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    Lis.Codice = Convert.ToString(dr["CLIST"]);
                    Lis.Descrizione = Convert.ToString(dr["TLIST"]);

                    // NLIVE_DPREF cannot be null here because of the IFNULL, so Convert.ToInt32
                    // always gets a number.
                    LisEst.LivelloDiPreferenza = Convert.ToInt32(dr["NLIVE_DPREF"]);

                    LisEst.TPUsoListino = TPUsoList;
                    // This query has no point-of-sale filter, so CodicePuntoVendita is set to an
                    // empty string.
                    LisEst.CodicePuntoVendita = string.Empty;

                    // Each ListinoEsteso wraps its own new Listino, so no Listino instance is
                    // shared between entries.
                    LisEst.Listino = Lis;

                    LstLisEst.Add(LisEst);
                }
            }
            return LstLisEst;
        }
        
        /// <summary>
        /// Same query and mapping as GetListiniAziendali, but it reads MYLISXPV and also filters on
        /// CPVEN, so only lists active for that point of sale are returned. Each result carries the
        /// CodicePuntoVendita that was passed in, and an unmatched code gives an empty list.
        /// </summary>
        public List<ListinoEsteso> GetListiniXPuntoVendita(TipoUsoListino TPUsoList, string CodicePuntoVendita)
        {
            List<ListinoEsteso> LstLisEst = new List<ListinoEsteso>();

            using (var cmd = SQLiteUtility.SQLiteCommand(
                                   @" SELECT
                                         LXA.CTIPO_DLIST              AS CTIPO_DLIST
                                        ,LXA.CLIST                    AS CLIST
                                        ,LIS.TLIST                    AS TLIST
                                        ,IFNULL(LXA.NLIVE_DPREF,9999) AS NLIVE_DPREF
                                    FROM
                                        MYLISXPV LXA
                                       ,MYLISTIN LIS
                                    WHERE 
                                        LXA.CSOCI = @csoci
                                    AND LXA.BTIPO_DLIST = @btipo_dlist
                                    AND LXA.CPVEN = @cpven
                                    AND LXA.BATTI = 'S'
                                    AND LIS.CSOCI = LXA.CSOCI
                                    AND LIS.CTIPO_DLIST = LXA.CTIPO_DLIST
                                    AND LIS.CLIST = LXA.CLIST
                                    AND LIS.BDELE = 'S'
                                    ORDER BY
                                        IFNULL(LXA.NLIVE_DPREF,9999)",
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "btipo_dlist", ListinoEsteso.GetCodiceStringaFromTipoUsoListino(TPUsoList));
                SupportDAL.AddParameter(cmd, "cpven", CodicePuntoVendita);


                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    Listino Lis = new Listino();
                    ListinoEsteso LisEst = new ListinoEsteso();

                    Lis.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    Lis.Codice = Convert.ToString(dr["CLIST"]);
                    Lis.Descrizione = Convert.ToString(dr["TLIST"]);

                    LisEst.LivelloDiPreferenza = Convert.ToInt32(dr["NLIVE_DPREF"]);

                    LisEst.TPUsoListino = TPUsoList;
                    LisEst.CodicePuntoVendita = CodicePuntoVendita;

                    LisEst.Listino = Lis;

                    LstLisEst.Add(LisEst);
                }
            }
            return LstLisEst;
        }


        /// <summary>
        /// Reads the contract header from MYCONTTE for the current CodiceSocietario. A new
        /// TestataContratto is always returned: when no row matches, its properties keep their
        /// defaults, so a null check cannot reveal a missing contract.
        /// </summary>
        public TestataContratto GetTestataContratto(string pIdContratto)
        {
            TestataContratto ret = new TestataContratto();

            using (var cmd = SQLiteUtility.SQLiteCommand(
                                   @" SELECT
                                        ANA.CCONT_SCOMM
                                       ,ANA.CANAG_SCLIE
                                       ,ANA.TCONT_SCOMM
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CTIPO_DCONT
                                       ,ANA.CCODI_DAGEN
                                    FROM
                                        MYCONTTE ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm",
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);


                using (var dr = SupportDAL.GetDataReader(cmd))
                if (dr.HasRows)
                {
                    dr.Read();

                    //Carico dati del cliente
                    ret.CodiceClienteInterno = Convert.ToString(dr["CANAG_SCLIE"]);
                    //Carico dati della zona
                    ret.CodiceZona = Convert.ToString(dr["CCODI_DAGEN"]);

                    // SUTIL and FUTIL become null when the column is DBNull, leaving the validity
                    // range open on that side.
                    ret.DataInizioValidita = (dr["SUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["SUTIL"]) : (DateTime?)null;
                    ret.DataFineValidita = (dr["FUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["FUTIL"]) : (DateTime?)null;

                    ret.Descrizione = Convert.ToString(dr["TCONT_SCOMM"]);

                    ret.Id = Convert.ToString(dr["CCONT_SCOMM"]);

                    ret.IdContrattoSpeciali = Convert.ToString(dr["CTIPO_DCONT"]);

                    // A DBNull PRICA_OSCON_1 is mapped to zero.
                    ret.RicaricaOSconto = (dr["PRICA_OSCON_1"] == DBNull.Value)
                                            ? decimal.Zero
                                            : Convert.ToDecimal(dr["PRICA_OSCON_1"]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Lista delle righe del contratto di tipo separto per 
        /// articolo,famiglia e amb tecnico inviato
        /// </summary>
        public List<RigaContratto> GetListaRigheContrattoXScontiBase(string pIdContratto,
                                                                             DateTime? pDataPrezzatura)
        {
            // Returns the MYCONTR3 rows of the given contract whose validity range contains
            // pDataPrezzatura, or an empty list when no date is given.
            List<RigaContratto> LstRet = new List<RigaContratto>();
            RigaContratto Rec = null;


            string strSQLWhereCondition = string.Empty;
            // NOT IFNULL(...,0) == 0 drops rows whose SUTIL or FUTIL is null or zero, so the
            // BETWEEN test only sees complete ranges. Results come newest start date first, then
            // by row number.
            string strSQLStatement = @" SELECT
                                        ANA.NRIGA
                                       ,ANA.TRIGA
                                       ,ANA.CTIPO_DSCON
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CPERC_OVALO
                                       ,ANA.CAMBI_DSCON
                                       ,ANA.CRIFE_DAMBI
                                    FROM
                                        MYCONTR3 ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm
                                    AND NOT IFNULL(ANA.SUTIL,0) == 0
                                    AND NOT IFNULL(ANA.FUTIL,0) == 0
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL
                                    ORDER BY
                                        ANA.SUTIL DESC
                                       ,ANA.NRIGA";

            SupportDAL.AccodaSQLStatement(ref strSQLStatement, strSQLWhereCondition);

            using (var cmd = SQLiteUtility.SQLiteCommand(strSQLStatement,
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);
                // Without a pricing date no range can be tested, so an empty list is returned
                // before the query runs. The return inside using still disposes the command.
                if (!pDataPrezzatura.HasValue)
                {
                    return LstRet;
                }
                // .Date drops the time, so a pricing value at 15:30 is compared as midnight of the
                // same day; BETWEEN includes both SUTIL and FUTIL.
                SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Value.Date);


                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    Rec = new RigaContratto();

                    // The contract id is taken from the argument, not from the row.
                    Rec.Id = pIdContratto;
                    Rec.IdRiga = Convert.ToInt32(dr["NRIGA"]);
                    Rec.Descrizione = Convert.ToString(dr["TRIGA"]);
                    Rec.CodiceTipoSconto = Convert.ToString(dr["CTIPO_DSCON"]);
                    Rec.DataInizioValidita = (dr["SUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["SUTIL"]) : (DateTime?)null;
                    Rec.DataFineValidita = (dr["FUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["FUTIL"]) : (DateTime?)null;
                    Rec.RicaricaOSconto = (dr["PRICA_OSCON_1"] == DBNull.Value) ? decimal.Zero : Convert.ToDecimal(dr["PRICA_OSCON_1"]);

                    // IsValoreOPercentuale is set to false for every row, whatever the data.
                    Rec.IsValoreOPercentuale = false;
                    // CAMBI_DSCON is converted to a row type by
                    // RigaContratto.GetTipoRigaContrattoFromString, and CRIFE_DAMBI becomes
                    // CodiceAmbito.
                    Rec.TipoRiga = RigaContratto.GetTipoRigaContrattoFromString(SQLUtility.GetString(dr["CAMBI_DSCON"], false));
                    Rec.CodiceAmbito = Convert.ToString(dr["CRIFE_DAMBI"]);
                    LstRet.Add(Rec);
                }
            }

            return LstRet;
        }


        /// <summary>
        /// Lista delle righe del contratto di tipo separto per 
        /// com.promozionale e articolo comv matrice
        /// </summary>
        public List<RigaContrattoArticolo> GetRigheContrattoArticolo(string pIdContratto,
                                                                             DateTime pDataPrezzatura,
                                                                             TipoRigaContratto pTipoRigaContratto,
                                                                             Articolo pArticolo)
        {
            // Returns the MYCONTR2 rows of the contract whose CAMBI_DSCON equals the article's
            // CodiceInterno and whose validity range contains the pricing date. pArticolo must be
            // non-null.
            List<RigaContrattoArticolo> LstRet = new List<RigaContrattoArticolo>();
            RigaContrattoArticolo Rec = null;


            // Unlike the MYCONTR3 query, only NULL bounds are excluded here, not zero ones. The
            // ordering is the same: newest start date first, then row number.
            string strSQLStatement = @" SELECT
                                        ANA.NRIGA
                                       ,ANA.TRIGA
                                       ,ANA.CTIPO_DSCON
                                       ,ANA.SUTIL
                                       ,ANA.FUTIL
                                       ,ANA.PRICA_OSCON_1
                                       ,ANA.CPERC_OVALO
                                       ,ANA.CAMBI_DSCON
                                       ,ANA.CRIFE_DAMBI
                                    FROM
                                        MYCONTR2 ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci
                                    AND ANA.CCONT_SCOMM = @ccont_scomm
                                    AND ANA.CAMBI_DSCON = @oarti
                                    AND ANA.SUTIL IS NOT NULL
                                    AND ANA.FUTIL IS NOT NULL
                                    AND @dprzc_ddocu BETWEEN ANA.SUTIL
                                                     AND     ANA.FUTIL
                                    ORDER BY
                                        ANA.SUTIL DESC
                                       ,ANA.NRIGA";

            using (var cmd = SQLiteUtility.SQLiteCommand(strSQLStatement,
                                   SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ccont_scomm", pIdContratto);
                SupportDAL.AddParameter(cmd, "oarti", pArticolo.CodiceInterno);
                // pDataPrezzatura is not nullable here, so the query always runs. .Date removes
                // the time part before the inclusive BETWEEN.
                SupportDAL.AddParameter(cmd, "dprzc_ddocu", pDataPrezzatura.Date);


                var dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    Rec = new RigaContrattoArticolo();

                    Rec.Id = pIdContratto;
                    Rec.IdRiga = Convert.ToInt32(dr["NRIGA"]);
                    Rec.Descrizione = Convert.ToString(dr["TRIGA"]);
                    Rec.CodiceTipoSconto = Convert.ToString(dr["CTIPO_DSCON"]);
                    Rec.DataInizioValidita = (dr["SUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["SUTIL"]) : (DateTime?)null;
                    Rec.DataFineValidita = (dr["FUTIL"] != DBNull.Value) ? Convert.ToDateTime(dr["FUTIL"]) : (DateTime?)null;
                    Rec.RicaricaOSconto = (dr["PRICA_OSCON_1"] == DBNull.Value) ? decimal.Zero : Convert.ToDecimal(dr["PRICA_OSCON_1"]);

                    Rec.IsValoreOPercentuale = false;
                    // CodiceAmbito is filled from CAMBI_DSCON, which the WHERE clause fixes to the
                    // article code, so every returned row carries pArticolo.CodiceInterno.
                    Rec.CodiceAmbito = Convert.ToString(dr["CAMBI_DSCON"]);

                    LstRet.Add(Rec);
                }
            }

            return LstRet;
        }
    }
}
