/*
 * Provides SQLite data access for technical-assistance records: ChiamataAssTec and
 * InterventoAssTec lists, machines, DettaglioOrario, RigaMateriale and RigaCosto rows,
 * CentriDiLavoro totals, DDT headers and lines, cost types, tariffs and the customer signature.
 * Every statement is scoped by @csoci, bound to the current user's CodiceSocietario, and runs on a
 * connection from SQLiteSingleConnection built from the connection string of the injected
 * IAmbiente. Read methods build their SQL clause by clause through SupportDAL.AccodaSQLStatement,
 * bind parameters under the same tests that added each clause, and most pass the reader to a
 * Common.AssistenzaTecnica mapper. Every insert, update and delete targets an A_-prefixed table
 * keyed by OELEN and NPROG_IELEN, plus a row number for child rows, while several reads also use
 * the unprefixed tables, where detail rows are keyed by OINTE.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Holds no state besides the IAmbiente reference, so each method reads the current user and
    /// the connection string from Ambiente at the moment it runs. No method opens a transaction of
    /// its own: a caller that saves an intervention together with its hours, materials, costs and
    /// work-centre totals issues one independent statement per call, and a failure part way leaves
    /// the earlier statements applied.
    /// </summary>
    public class AssistenzaTecnicaDAL : IAssistenzaTecnicaDAL
    {
        IAmbiente Ambiente;

        /// <summary>
        /// Stores the given IAmbiente without checking it, so a null one only fails at the first
        /// method call, when its members are dereferenced.
        /// </summary>
        public AssistenzaTecnicaDAL(IAmbiente ambiente)
            : base()
        {
            this.Ambiente = ambiente;
        }

        #region Chiamate
        /// <summary>
        /// Returns one ChiamataAssTec per MYASCHIA row that passes the filters and has at least one
        /// MYASINTE row, because the intervention table is inner-joined. Null dates and null or
        /// empty strings switch their filter off, so with everything unset and a null PkChiamata
        /// the result is every such call of the company, or of the user's own resource for a
        /// Tecnico. Each filter appends its clause here and binds its parameter further down; both
        /// sets of tests must stay in step when a filter is added or changed.
        /// </summary>
        public List<ChiamataAssTec> GetListaChiamate(DateTime? DataInizioPianificazione
                                                   , DateTime? DataFinePianificazione
                                                   , string CodiceInternoCliente
                                                   , string IdMacchina
                                                   , string CodiceLottoMacchina
                                                   , string FlagStatoChiamata
                                                   , string IdChiamata
                                                   , ChiaveDocumento PkChiamata)
        {
            List<ChiamataAssTec> lista = new List<ChiamataAssTec>();

            string Clausola = String.Empty;

            // Each MYASCHIA row (CHI) is joined to its MYASINTE rows (INT), with A_MYASINTE (INE)
            // left-joined on CSOCI and OINTE so that interventions without an A_ row still count.
            // MAC is the call's machine; CLI and INC are the client and address reached through
            // MAC.CANAG_SCLIE and CINDI_DCLIE, while CLF and INF come from the _F columns. All
            // four of those rows must carry 'S' in their BDELE flags or the call drops out. The _F
            // aliases keep the second client's columns apart from the first in the reader.
            string sqlStatement =
            @"SELECT
                            CHI.OCHIA
                           ,CHI.CCAUS_SDOCU
                           ,CHI.YCALE
                           ,CHI.NPROT_DDOCU
                           ,CHI.TNOTA_DCHIA
                           ,CHI.BSTAT_DCHIA
                           ,CHI.BSTAT_DCHIA 
                           ,CHI.DREGI_DCHIA
                           ,MAC.OMACC
                           ,MAC.CMACC
                           ,MAC.TMACC
                           ,MAC.CTIPO_DLOTT
                           ,MAC.CLOTT
                           ,MAC.DINIZ_SGARA
                           ,MAC.DFINE_SGARA
                           ,CLI.CANAG_SCLIE
                           ,CLI.NCOCG
                           ,CLI.BPEFI_OPEGI
                           ,CLI.RCOGN
                           ,CLI.RNOME
                           ,CLI.TRASO
                           ,INC.TINDI
                           ,INC.RINDI
                           ,INC.RCITT
                           ,INC.RCOMU
                           ,INC.CCAPP
                           ,INC.CPROV
                           ,INC.CREGI   
                           ,INC.CNAZI
                           ,CLF.CANAG_SCLIE   AS CANAG_SCLIE_F
                           ,CLF.NCOCG         AS NCOCG_F
                           ,CLF.BPEFI_OPEGI   AS BPEFI_OPEGI_F
                           ,CLF.RCOGN         AS RCOGN_F
                           ,CLF.RNOME         AS RNOME_F
                           ,CLF.TRASO         AS TRASO_F
                           ,INF.TINDI         AS TINDI_F
                           ,INF.RINDI         AS RINDI_F
                           ,INF.RCITT         AS RCITT_F
                           ,INF.RCOMU         AS RCOMU_F
                           ,INF.CCAPP         AS CCAPP_F
                           ,INF.CPROV         AS CPROV_F
                           ,INF.CREGI         AS CREGI_F
                           ,INF.CNAZI         AS CNAZI_F
                           ,CHI.CTIPO_DCDCX_Z 
                           ,CHI.CCDCX_SMANU 
                           ,CHI.CTIPO_DCDCX_M 
                           ,CHI.CCDCX_SMATE
                           ,CHI.BGARA_DCHIA
                           ,CHI.CRISO_SPROD 
                           ,CHI.TRISO_SPROD
                           ,CHI.TNOTA_DMACC 
                           ,CHI.TTIPO_DCHIA
                           ,CHI.BTIPO_DCHIA
                           ,MIN(INT.DPIAN_SINIZ)  AS DPIAN_SINIZ  
                           ,MAX(INT.DPIAN_SFINE)  AS DPIAN_SFINE  
                           ,MIN(INE.DPIAN_SINIZ)  AS DPIAN_SINIZ_M
                           ,MAX(INE.DPIAN_SFINE)  AS DPIAN_SFINE_M
                        FROM
                            MYASCHIA CHI
                           ,MYASINTE INT
                                LEFT OUTER JOIN
                            A_MYASINTE INE ON
                                (    INE.CSOCI = INT.CSOCI 
                                 AND INE.OINTE = INT.OINTE
                                )
                           ,MYASMACC MAC
                           ,MYCLIENT CLI
                           ,MYINDCLI INC
                           ,MYCLIENT CLF
                           ,MYINDCLI INF
                        WHERE
                            CHI.CSOCI = @csoci
                        AND INT.CSOCI = CHI.CSOCI
                        AND INT.OCHIA = CHI.OCHIA
                        AND MAC.CSOCI = CHI.CSOCI
                        AND MAC.OMACC = CHI.OMACC
                        AND CLI.CSOCI = MAC.CSOCI
                        AND CLI.CANAG_SCLIE = MAC.CANAG_SCLIE
                        AND CLI.BDELE_SCLIE = 'S'
                        AND CLI.BDELE_SANAG = 'S'
                        AND INC.CSOCI = MAC.CSOCI
                        AND INC.CANAG_SCLIE = MAC.CANAG_SCLIE
                        AND INC.CINDI_DCLIE = MAC.CINDI_DCLIE
                        AND INC.BDELE_SCLIE = 'S'
                        AND INC.BDELE_SINDI = 'S'
                        AND CLF.CSOCI = MAC.CSOCI
                        AND CLF.CANAG_SCLIE = MAC.CANAG_SCLIE_F
                        AND CLF.BDELE_SCLIE = 'S'
                        AND CLF.BDELE_SANAG = 'S'
                        AND INF.CSOCI = MAC.CSOCI
                        AND INF.CANAG_SCLIE = MAC.CANAG_SCLIE_F
                        AND INF.CINDI_DCLIE = MAC.CINDI_DCLIE_F
                        AND INF.BDELE_SCLIE = 'S'
                        AND INF.BDELE_SINDI = 'S'";

            // Start bound, inclusive from midnight; the date-only format drops the time of the
            // argument. With a start of day D, an intervention planned on D at 09:00 passes and
            // one planned on the day before does not. The test is applied to each INT row before
            // grouping, so the MIN and MAX below are taken only over the call's interventions that
            // pass it, not over all of them.
            if (DataInizioPianificazione.HasValue)
            {
                Clausola = String.Format("AND INT.DPIAN_SINIZ >= DATETIME('{0} 00:00:00')", DataInizioPianificazione.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // The end bound covers the whole given day: it is compared against midnight at the
            // start of the following day, exclusive.
            if (DataFinePianificazione.HasValue)
            {
                Clausola = String.Format("AND INT.DPIAN_SFINE < DATETIME('{0} 00:00:00', '+1 day')", DataFinePianificazione.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Matches the client on either machine column, CANAG_SCLIE or CANAG_SCLIE_F. The same
            // parameter name appears twice in the text, and the single binding further down serves
            // both places.
            if (!String.IsNullOrEmpty(CodiceInternoCliente))
            {
                Clausola = "AND (MAC.CANAG_SCLIE = @canag_sclie OR MAC.CANAG_SCLIE_F = @canag_sclie)";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Exact match on the call's machine through @omacc.
            if (!String.IsNullOrEmpty(IdMacchina))
            {
                Clausola = "AND CHI.OMACC = @omacc";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Filters on the machine's CLOTT column, so it narrows by the lot of the machine
            // linked to the call.
            if (!String.IsNullOrEmpty(CodiceLottoMacchina))
            {
                Clausola = "AND MAC.CLOTT = @clott";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Exact match on the call flag BSTAT_DCHIA, compared as the string supplied.
            if (!String.IsNullOrEmpty(FlagStatoChiamata))
            {
                Clausola = "AND CHI.BSTAT_DCHIA = @bstat_dchia";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // A Tecnico only sees calls that have at least one intervention assigned to their
            // own productive resource. The matching parameter is added further down under the same
            // test.
            if (this.Ambiente.UtenteCorrente.TipoUtente == Login.BraneLio.Entity.TipoUtente.Tecnico)
            {
                Clausola = "AND INT.CRISO_SPROD = @criso_sprod";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Exact match on OCHIA; it can be combined with PkChiamata, in which case a call must
            // satisfy both.
            if (!String.IsNullOrEmpty(IdChiamata))
            {
                Clausola = "AND CHI.OCHIA = @ochia";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // PkChiamata picks a call by its three-part document key. The causale is a bound
            // parameter, while year and number are written into the text through ToString, so they
            // need no binding below; only @ccaus_sdocu is added under the matching test.
            if (PkChiamata != null)
            {
                Clausola = "AND CHI.CCAUS_SDOCU = @ccaus_sdocu";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
                Clausola = "AND CHI.YCALE = " + PkChiamata.AnnoDocumento.ToString();
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
                Clausola = "AND CHI.NPROT_DDOCU = " + PkChiamata.NumeroDocumento.ToString();
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            // GROUP BY repeats every non-aggregated column of the SELECT, which is what lets the
            // MIN and MAX over INT and INE fold a call's interventions into one row. Example: a
            // call with interventions planned from D1 to D2 and from D4 to D6 yields DPIAN_SINIZ
            // D1 and DPIAN_SFINE D6. A column added to the SELECT list must be added here as well.
            Clausola = @"GROUP BY
	             CHI.OCHIA
		        ,CHI.CCAUS_SDOCU
		        ,CHI.YCALE
		        ,CHI.NPROT_DDOCU
		        ,CHI.TNOTA_DCHIA
		        ,CHI.BSTAT_DCHIA
		        ,CHI.BSTAT_DCHIA
		        ,CHI.DREGI_DCHIA
		        ,MAC.OMACC
		        ,MAC.CMACC
		        ,MAC.TMACC
		        ,MAC.CTIPO_DLOTT
		        ,MAC.CLOTT
		        ,MAC.DINIZ_SGARA
		        ,MAC.DFINE_SGARA
		        ,CLI.CANAG_SCLIE
		        ,CLI.NCOCG
		        ,CLI.BPEFI_OPEGI
		        ,CLI.RCOGN
		        ,CLI.RNOME
		        ,CLI.TRASO
		        ,INC.TINDI
		        ,INC.RINDI
		        ,INC.RCITT
		        ,INC.RCOMU
		        ,INC.CCAPP
		        ,INC.CPROV
		        ,INC.CREGI
		        ,INC.CNAZI
		        ,CLF.CANAG_SCLIE
		        ,CLF.NCOCG
		        ,CLF.BPEFI_OPEGI
		        ,CLF.RCOGN
		        ,CLF.RNOME
		        ,CLF.TRASO
		        ,INF.TINDI
		        ,INF.RINDI
		        ,INF.RCITT
		        ,INF.RCOMU
		        ,INF.CCAPP
		        ,INF.CPROV
		        ,INF.CREGI
		        ,INF.CNAZI
		        ,CHI.CTIPO_DCDCX_Z
		        ,CHI.CCDCX_SMANU
                ,CHI.CTIPO_DCDCX_M 
                ,CHI.CCDCX_SMATE
                ,CHI.BGARA_DCHIA
                ,CHI.CRISO_SPROD 
                ,CHI.TRISO_SPROD
                ,CHI.TNOTA_DMACC 
                ,CHI.TTIPO_DCHIA
                ,CHI.BTIPO_DCHIA";

            // Appended after every WHERE condition, since a condition appended later would come
            // after GROUP BY and the statement would no longer parse.
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // The reader is handed to the mapper inside this block, so the mapper has consumed it
            // into the returned list before the command is disposed at the end of the block.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                // @csoci is bound unconditionally because the base text always contains it; the
                // optional parameters follow, each under the same test that appended its clause.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (!String.IsNullOrEmpty(CodiceInternoCliente))
                {
                    SupportDAL.AddParameter(cmd, "canag_sclie", CodiceInternoCliente);
                }
                if (!String.IsNullOrEmpty(IdMacchina))
                {
                    SupportDAL.AddParameter(cmd, "omacc", IdMacchina);
                }
                if (!String.IsNullOrEmpty(CodiceLottoMacchina))
                {
                    SupportDAL.AddParameter(cmd, "clott", CodiceLottoMacchina);
                }
                if (!String.IsNullOrEmpty(FlagStatoChiamata))
                {
                    SupportDAL.AddParameter(cmd, "bstat_dchia", FlagStatoChiamata);
                }
                // For a Tecnico the current user's RisorsaProduttiva must be set, because its
                // Codice is read here to fill @criso_sprod.
                if (this.Ambiente.UtenteCorrente.TipoUtente == Login.BraneLio.Entity.TipoUtente.Tecnico)
                {
                    SupportDAL.AddParameter(cmd, "criso_sprod", this.Ambiente.UtenteCorrente.RisorsaProduttiva.Codice);
                }
                if (!String.IsNullOrEmpty(IdChiamata))
                {
                    SupportDAL.AddParameter(cmd, "ochia", IdChiamata);
                }
                if (PkChiamata != null)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkChiamata.CausaleDocumento);
                }

                // Common.AssistenzaTecnica turns the reader into the list that replaces the empty
                // one created at the start of the method.
                lista = Common.AssistenzaTecnica.GetListaChiamateFromDataReader(SupportDAL.GetSQLiteDataReader(cmd));
            }

            return lista;
        }
        #endregion

        #region Interventi
        /// <summary>
        /// Returns InterventoAssTec rows from MYASINTE for the company, each joined to its category
        /// in MYASCTIN and its call in MYASCHIA; an intervention lacking either of those rows is
        /// left out. A null or empty argument disables its filter. There is no grouping, so an
        /// intervention appears once per matching A_MYASINTE row, or once with null INE columns
        /// when it has none.
        /// </summary>
        public List<InterventoAssTec> GetListaInterventi(string IdIntervento
                                                       , string IdChiamata
                                                       , DateTime? DataInizioPianificazione
                                                       , DateTime? DataFinePianificazione)
        {
            List<InterventoAssTec> lista = new List<InterventoAssTec>();

            string Clausola = String.Empty;

            // INE supplies the A_ copy of each intervention (OELEN, NPROG_IELEN, the NSTAT_DINOL
            // group and the notes under _M aliases) and AUT supplies TAUTO. Both are left joins,
            // so when either is absent the row still comes back with nulls in those columns. The
            // _M aliases keep the A_ values apart from the MYASINTE values with the same column
            // names.
            string sqlStatement =
            @"SELECT
                            INT.OINTE
                           ,INT.BSTAT_DINTE
                           ,INT.DREGI_DINTE
                           ,INT.CCATE_DINTE
                           ,CTI.TCATE_DINTE
                           ,INT.DPIAN_SINIZ
                           ,INT.DPIAN_SFINE
                           ,INE.DPIAN_SINIZ AS DPIAN_SINIZ_M
                           ,INE.DPIAN_SFINE AS DPIAN_SFINE_M
                           ,INE.OELEN
                           ,INE.NPROG_IELEN
                           ,INT.OCHIA
                           ,INE.NSTAT_DINOL
                           ,INE.BERRO_DINOL
                           ,INE.TERRO_DINOL
                           ,INE.OELEN_DBMSX
                           ,INE.NPROG_IELEN_B
                           ,INE.DINIZ_DINOL
                           ,INE.DFINE_DINOL
                           ,INE.BANNU_DINOL
                           ,INE.BFINE_DEDIT    
                           ,INT.TNOTA_SINTE    
                           ,INT.TNOTA_XINTE  
                           ,INT.TNOTA_SLAVO 
                           ,INT.TNOTA_SAMMI
                           ,INE.TNOTA_SINTE AS TNOTA_SINTE_M
                           ,INE.TNOTA_XINTE AS TNOTA_XINTE_M  
                           ,INE.TNOTA_SLAVO AS TNOTA_SLAVO_M 
                           ,INE.DAGGI
                           ,INE.CALLE       AS CALLE_M
                           ,CHI.CCAUS_SDOCU
                           ,CHI.YCALE
                           ,CHI.NPROT_DDOCU
                           ,INE.BFERM_DMACC
                           ,INT.CAUTO
                           ,AUT.TAUTO
                        FROM
                            MYASINTE INT
                                LEFT OUTER JOIN
                            A_MYASINTE INE ON
                                (    INE.CSOCI = INT.CSOCI 
                                 AND INE.OINTE = INT.OINTE
                                )
                                LEFT OUTER JOIN
                            MYAUTOME AUT ON
                                (    AUT.CSOCI = INT.CSOCI 
                                 AND AUT.CAUTO = INT.CAUTO
                                )
                           ,MYASCTIN CTI
                           ,MYASCHIA CHI
                        WHERE
                            INT.CSOCI = @csoci
                        AND CTI.CSOCI = INT.CSOCI
                        AND CTI.CCATE_DINTE = INT.CCATE_DINTE
                        AND CHI.CSOCI = INT.CSOCI
                        AND CHI.OCHIA = INT.OCHIA";

            // Same date rule as in GetListaChiamate. The start is inclusive from midnight, and the
            // end covers its whole day, up to midnight of the following day.
            if (DataInizioPianificazione.HasValue)
            {
                Clausola = String.Format("AND INT.DPIAN_SINIZ >= DATETIME('{0} 00:00:00')", DataInizioPianificazione.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            if (DataFinePianificazione.HasValue)
            {
                Clausola = String.Format("AND INT.DPIAN_SFINE < DATETIME('{0} 00:00:00', '+1 day')", DataFinePianificazione.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // Tecnico users are limited to interventions of their own productive resource. The
            // parameter is added below under the same test.
            if (this.Ambiente.UtenteCorrente.TipoUtente == Login.BraneLio.Entity.TipoUtente.Tecnico)
            {
                Clausola = "AND INT.CRISO_SPROD = @criso_sprod";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // IdIntervento and IdChiamata can be combined; both conditions then apply together.
            if (!String.IsNullOrEmpty(IdIntervento))
            {
                Clausola = "AND INT.OINTE = @ointe";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            if (!String.IsNullOrEmpty(IdChiamata))
            {
                Clausola = "AND INT.OCHIA = @ochia";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                // Only the parameters whose clauses were appended are bound; these tests repeat
                // the ones above one for one.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (this.Ambiente.UtenteCorrente.TipoUtente == Login.BraneLio.Entity.TipoUtente.Tecnico)
                {
                    SupportDAL.AddParameter(cmd, "criso_sprod", this.Ambiente.UtenteCorrente.RisorsaProduttiva.Codice);
                }
                if (!String.IsNullOrEmpty(IdIntervento))
                {
                    SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
                }
                if (!String.IsNullOrEmpty(IdChiamata))
                {
                    SupportDAL.AddParameter(cmd, "ochia", IdChiamata);
                }

                // GetListaInterventiLocali feeds the same mapper; the two SELECT lists hold the
                // same columns except INE.DAGGI, which this query returns and that one does not.
                lista = Common.AssistenzaTecnica.GetListaInterventiFromDataReader(SupportDAL.GetSQLiteDataReader(cmd));
            }

            return lista;
        }
        /// <summary>
        /// Lists interventions that have an A_MYASINTE row: the query starts from that table (INE)
        /// and inner-joins MYASINTE, the category and the call, so an A_ row whose OINTE has no
        /// MYASINTE counterpart is not returned. There is no Tecnico restriction and no date
        /// filter. The nullable flag selects by NSTAT_DINOL, the column that InsertIntervento seeds
        /// and SetStatoInoltro changes.
        /// </summary>
        public List<InterventoAssTec> GetListaInterventiLocali(bool? IsInoltratiODaInoltrare)
        {
            List<InterventoAssTec> lista = new List<InterventoAssTec>();

            string Clausola = String.Empty;

            // INE is an inner join here, unlike in GetListaInterventi, while AUT stays a left join
            // so interventions without a matching MYAUTOME row still appear with a null TAUTO.
            string sqlStatement =
            @"SELECT
                            INT.OINTE
                           ,INT.BSTAT_DINTE
                           ,INT.DREGI_DINTE
                           ,INT.CCATE_DINTE
                           ,CTI.TCATE_DINTE
                           ,INT.DPIAN_SINIZ
                           ,INT.DPIAN_SFINE
                           ,INE.DPIAN_SINIZ AS DPIAN_SINIZ_M
                           ,INE.DPIAN_SFINE AS DPIAN_SFINE_M
                           ,INE.OELEN
                           ,INE.NPROG_IELEN
                           ,INT.OCHIA
                           ,INE.NSTAT_DINOL
                           ,INE.BERRO_DINOL
                           ,INE.TERRO_DINOL
                           ,INE.OELEN_DBMSX
                           ,INE.NPROG_IELEN_B
                           ,INE.DINIZ_DINOL
                           ,INE.DFINE_DINOL
                           ,INE.BANNU_DINOL
                           ,INE.BFINE_DEDIT    
                           ,INT.TNOTA_SINTE    
                           ,INT.TNOTA_XINTE  
                           ,INT.TNOTA_SLAVO
                           ,INT.TNOTA_SAMMI
                           ,INE.TNOTA_SINTE AS TNOTA_SINTE_M
                           ,INE.TNOTA_XINTE AS TNOTA_XINTE_M  
                           ,INE.TNOTA_SLAVO AS TNOTA_SLAVO_M 
                           ,CHI.CCAUS_SDOCU
                           ,CHI.YCALE
                           ,CHI.NPROT_DDOCU
                           ,INE.BFERM_DMACC
                           ,INE.CALLE       AS CALLE_M
                           ,INT.CAUTO
                           ,AUT.TAUTO
                        FROM
                            A_MYASINTE INE
                           ,MYASINTE INT
                                LEFT OUTER JOIN
                            MYAUTOME AUT ON
                                (    AUT.CSOCI = INT.CSOCI 
                                 AND AUT.CAUTO = INT.CAUTO
                                )
                           ,MYASCTIN CTI
                           ,MYASCHIA CHI
                        WHERE
                            INE.CSOCI = @csoci
                        AND INT.CSOCI = INE.CSOCI 
                        AND INT.OINTE = INE.OINTE
                        AND CTI.CSOCI = INT.CSOCI
                        AND CTI.CCATE_DINTE = INT.CCATE_DINTE
                        AND CHI.CSOCI = INT.CSOCI
                        AND CHI.OCHIA = INT.OCHIA";

            // true keeps rows whose NSTAT_DINOL is exactly 99, false keeps those below 99, and
            // null applies neither test. With rows at 0, 50 and 99: true gives the 99 row, false
            // gives 0 and 50, null gives all three. A value above 99, or a null NSTAT_DINOL, is
            // returned only when the flag is null.
            if (IsInoltratiODaInoltrare.HasValue && IsInoltratiODaInoltrare.Value)
            {
                Clausola = String.Format("AND INE.NSTAT_DINOL = 99", "");
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            if (IsInoltratiODaInoltrare.HasValue && !IsInoltratiODaInoltrare.Value)
            {
                Clausola = String.Format("AND INE.NSTAT_DINOL < 99", "");
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                // Only @csoci is bound: the status comparisons are literals in the text.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                lista = Common.AssistenzaTecnica.GetListaInterventiFromDataReader(SupportDAL.GetSQLiteDataReader(cmd));
            }

            return lista;
        }

        /// <summary>
        /// Loads one machine by OMACC with its two client and address pairs, using the same joins
        /// and 'S' flag tests as GetListaChiamate but without any call. A machine whose client or
        /// address rows fail those tests yields no row, and the returned object is then whatever
        /// GetMacchinaFromDataReader produces from an empty reader.
        /// </summary>
        public Macchina GetMacchina(string IdMacchina)
        {
            Macchina lista = new Macchina();

            string Clausola = String.Empty;

            string sqlStatement =
            @"SELECT
                            MAC.OMACC
                           ,MAC.CMACC
                           ,MAC.TMACC
                           ,MAC.CTIPO_DLOTT
                           ,MAC.CLOTT
                           ,MAC.DINIZ_SGARA
                           ,MAC.DFINE_SGARA
                           ,CLI.CANAG_SCLIE
                           ,CLI.NCOCG
                           ,CLI.BPEFI_OPEGI
                           ,CLI.RCOGN
                           ,CLI.RNOME
                           ,CLI.TRASO
                           ,INC.TINDI
                           ,INC.RINDI
                           ,INC.RCITT
                           ,INC.RCOMU
                           ,INC.CCAPP
                           ,INC.CPROV
                           ,INC.CREGI   
                           ,INC.CNAZI
                           ,CLF.CANAG_SCLIE   AS CANAG_SCLIE_F
                           ,CLF.NCOCG         AS NCOCG_F
                           ,CLF.BPEFI_OPEGI   AS BPEFI_OPEGI_F
                           ,CLF.RCOGN         AS RCOGN_F
                           ,CLF.RNOME         AS RNOME_F
                           ,CLF.TRASO         AS TRASO_F
                           ,INF.TINDI         AS TINDI_F
                           ,INF.RINDI         AS RINDI_F
                           ,INF.RCITT         AS RCITT_F
                           ,INF.RCOMU         AS RCOMU_F
                           ,INF.CCAPP         AS CCAPP_F
                           ,INF.CPROV         AS CPROV_F
                           ,INF.CREGI         AS CREGI_F
                           ,INF.CNAZI         AS CNAZI_F
                        FROM
                            MYASMACC MAC
                           ,MYCLIENT CLI
                           ,MYINDCLI INC
                           ,MYCLIENT CLF
                           ,MYINDCLI INF
                        WHERE
                            MAC.CSOCI = @csoci
                        AND MAC.OMACC = @omacc
                        AND CLI.CSOCI = MAC.CSOCI
                        AND CLI.CANAG_SCLIE = MAC.CANAG_SCLIE
                        AND CLI.BDELE_SCLIE = 'S'
                        AND CLI.BDELE_SANAG = 'S'
                        AND INC.CSOCI = MAC.CSOCI
                        AND INC.CANAG_SCLIE = MAC.CANAG_SCLIE
                        AND INC.CINDI_DCLIE = MAC.CINDI_DCLIE
                        AND INC.BDELE_SCLIE = 'S'
                        AND INC.BDELE_SINDI = 'S'
                        AND CLF.CSOCI = MAC.CSOCI
                        AND CLF.CANAG_SCLIE = MAC.CANAG_SCLIE_F
                        AND CLF.BDELE_SCLIE = 'S'
                        AND CLF.BDELE_SANAG = 'S'
                        AND INF.CSOCI = MAC.CSOCI
                        AND INF.CANAG_SCLIE = MAC.CANAG_SCLIE_F
                        AND INF.CINDI_DCLIE = MAC.CINDI_DCLIE_F
                        AND INF.BDELE_SCLIE = 'S'
                        AND INF.BDELE_SINDI = 'S'";


            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "omacc", IdMacchina);

                lista = Common.AssistenzaTecnica.GetMacchinaFromDataReader(SupportDAL.GetSQLiteDataReader(cmd));
            }

            return lista;
        }

        public List<DettaglioOrario> GetListaDettaglioOrario(bool IsDefinitivoOProvvisorio
                                                           , string IdIntervento
                                                           , int? IdElaborazione
                                                           , int? ProgressivoElaborazione
                                                           , int? IdRiga)
        {
            List<DettaglioOrario> lista = new List<DettaglioOrario>();

            string Clausola = String.Empty;

            // The text ends at FROM because the table is chosen afterwards; the appends must then
            // run in this order: table, WHERE, key clause, optional row test, ORDER BY.
            string sqlStatement =
            @"SELECT
                            ANA.NRIGA_DINTE       
                           ,ANA.CTIPO_DCDCX       
                           ,ANA.CCDCX 
                           ,ANA.FINTE 
                           ,ANA.SINTE 
                           ,ANA.HVIAG_XANDA       
                           ,ANA.HVIAG_XRITO       
                           ,ANA.TVIAG_XPART       
                           ,ANA.TVIAG_XARRI       
                           ,ANA.NCHIL_DVIAG       
                           ,ANA.APREZ_DCHIL       
                           ,ANA.AVIAG_XAUTO       
                           ,ANA.AVIAG_XMATE       
                           ,ANA.AVIAG_XVARI       
                           ,ANA.CALLE 
                           ,ANA.CUSER 
                           ,ANA.DAGGI 
                           ,ANA.BINTE_SNASC       
                           ,ANA.HINTE 
                           ,ANA.SVIAG_XANDA       
                           ,ANA.FVIAG_XANDA       
                           ,ANA.SVIAG_XRITO       
                           ,ANA.FVIAG_XRITO       
                           ,ANA.TNOTA_XINOR       
                           ,ANA.HPAUS 
                           ,ANA.BINTE_SESCL       
                           ,ANA.BFORF 
                           ,ANA.HINTE_XCOST       
                           ,ANA.HVIAG_XCOST    
                        FROM";

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "MYASINOR ANA";
            }
            else
            {
                Clausola = "A_MYASINOR ANA";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            Clausola = @"WHERE
                                    ANA.CSOCI = @csoci";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
                                    
            // The key depends on the table: the unprefixed table is read by OINTE, the A_ table by
            // the OELEN and NPROG_IELEN pair, the same pair that InsertDettaglioOrario writes.
            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "AND ANA.OINTE = @ointe";
            }
            else
            {
                Clausola = @"AND ANA.OELEN = @oelen
                                     AND ANA.NPROG_IELEN = @nprog_ielen";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // The row number is written into the text rather than bound. Example: IdRiga 3 appends
            // AND ANA.NRIGA_DINTE = 3.
            if (IdRiga.HasValue)
            {
                Clausola = "AND ANA.NRIGA_DINTE = " + IdRiga.Value.ToString();
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            Clausola = @"ORDER BY
                                     ANA.NRIGA_DINTE";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
                }
                else
                {
                    // In the A_ branch a null IdElaborazione or ProgressivoElaborazione throws
                    // InvalidOperationException here, before the query runs; IdIntervento is not
                    // used for filtering in this branch.
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione.Value);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione.Value);
                }

                SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd);

                // The flag and all three keys are passed to the mapper together with the reader,
                // whichever branch was used for filtering.
                lista = Common.AssistenzaTecnica.GetListaDettagliOrariFromDataReader(IsDefinitivoOProvvisorio
                                                                                     , IdIntervento
                                                                                     , IdElaborazione
                                                                                     , ProgressivoElaborazione
                                                                                     , rd);
            }

            

            return lista;
        }

        /// <summary>
        /// Writes one DettaglioOrario into A_MYASINOR under the key CSOCI, OELEN, NPROG_IELEN and
        /// NRIGA_DINTE, taken from the current company and from dett.IdElaborazione,
        /// ProgressivoElaborazione and IdRiga. The same four values form the WHERE of
        /// UpdateDettaglioOrario, so a later update reaches this row only while none of them
        /// changes. Nothing is written to MYASINOR, the table that the true branch of
        /// GetListaDettaglioOrario reads.
        /// </summary>
        public void InsertDettaglioOrario(DettaglioOrario dett)
        {                   
            // DAGGI is computed by SQLite as the local time at execution rather than passed as a
            // parameter, so it reflects the device clock and not any value carried by dett.
            string sqlStatement =
            @"INSERT INTO
                    A_MYASINOR
                    ( 
                      CSOCI
                    ,OELEN 
                    ,NPROG_IELEN
                    ,NRIGA_DINTE 
                    ,CTIPO_DCDCX       
                    ,CCDCX 
                    ,FINTE 
                    ,SINTE 
                    ,HVIAG_XANDA       
                    ,HVIAG_XRITO       
                    ,TVIAG_XPART       
                    ,TVIAG_XARRI       
                    ,NCHIL_DVIAG       
                    ,APREZ_DCHIL       
                    ,AVIAG_XAUTO       
                    ,AVIAG_XMATE       
                    ,AVIAG_XVARI       
                    ,CALLE 
                    ,CUSER 
                    ,DAGGI 
                    ,BINTE_SNASC       
                    ,HINTE 
                    ,SVIAG_XANDA       
                    ,FVIAG_XANDA       
                    ,SVIAG_XRITO       
                    ,FVIAG_XRITO       
                    ,TNOTA_XINOR       
                    ,HPAUS 
                    ,BINTE_SESCL       
                    ,BFORF 
                    ,HINTE_XCOST       
                    ,HVIAG_XCOST       
                    )
                    VALUES
                    (
                     @csoci
                    ,@oelen 
                    ,@nprog_ielen
                    ,@nriga_dinte 
                    ,@ctipo_dcdcx       
                    ,@ccdcx 
                    ,@finte 
                    ,@sinte 
                    ,@hviag_xanda       
                    ,@hviag_xrito       
                    ,@tviag_xpart       
                    ,@tviag_xarri       
                    ,@nchil_dviag       
                    ,@aprez_dchil       
                    ,@aviag_xauto       
                    ,@aviag_xmate       
                    ,@aviag_xvari       
                    ,@calle 
                    ,@cuser
                    ,DATETIME('NOW', 'LOCALTIME')
                    ,@binte_snasc       
                    ,@hinte 
                    ,@sviag_xanda       
                    ,@fviag_xanda       
                    ,@sviag_xrito       
                    ,@fviag_xrito       
                    ,@tnota_xinor       
                    ,@hpaus 
                    ,@binte_sescl       
                    ,@bforf 
                    ,@hinte_xcost       
                    ,@hviag_xcost
                    )";


            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                         
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", dett.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", dett.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_dinte", dett.IdRiga);
                // dett.CdC must be non-null because both its Tipo and its Codice are read; the
                // same holds in UpdateDettaglioOrario.
                SupportDAL.AddParameter(cmd, "ctipo_dcdcx", dett.CdC.Tipo);
                SupportDAL.AddParameter(cmd, "ccdcx", dett.CdC.Codice);
                SupportDAL.AddParameter(cmd, "finte", dett.DataFine);
                SupportDAL.AddParameter(cmd, "sinte", dett.DataInizio);
                SupportDAL.AddParameter(cmd, "hviag_xanda", dett.QtaOreViaggioAndata);
                SupportDAL.AddParameter(cmd, "hviag_xrito", dett.QtaOreViaggioRitorno);
                SupportDAL.AddParameter(cmd, "tviag_xpart", dett.NotaDiViaggioAndata);
                SupportDAL.AddParameter(cmd, "tviag_xarri", dett.NotaDiViaggioRitorno);
                SupportDAL.AddParameter(cmd, "nchil_dviag", dett.NrKm);
                SupportDAL.AddParameter(cmd, "aprez_dchil", dett.PrezzoXKm);
                SupportDAL.AddParameter(cmd, "aviag_xauto", dett.ImportoAutostrada);
                SupportDAL.AddParameter(cmd, "aviag_xmate", dett.ImportoMateriali);
                SupportDAL.AddParameter(cmd, "aviag_xvari", dett.ImportoVari);
                SupportDAL.AddParameter(cmd, "calle", dett.IdAllegato);
                // CUSER records the current user's CodiceInterno, not any user stored on dett.
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "binte_snasc", dett.IsNascosto);
                SupportDAL.AddParameter(cmd, "hinte", dett.QtaOreIntervento);
                SupportDAL.AddParameter(cmd, "sviag_xanda", dett.DataInzioViaggioAndata);
                SupportDAL.AddParameter(cmd, "fviag_xanda", dett.DataFineViaggioAndata);
                SupportDAL.AddParameter(cmd, "sviag_xrito", dett.DataInzioViaggioRitorno);
                SupportDAL.AddParameter(cmd, "fviag_xrito", dett.DataFineViaggioRitorno);
                SupportDAL.AddParameter(cmd, "tnota_xinor", dett.NotaXIntervento);
                SupportDAL.AddParameter(cmd, "hpaus", dett.QtaOrePausa);
                SupportDAL.AddParameter(cmd, "binte_sescl", dett.IsEscluso);
                SupportDAL.AddParameter(cmd, "bforf", dett.IsForfait);
                SupportDAL.AddParameter(cmd, "hinte_xcost", dett.QtaOreInterventoXFatturazione);
                SupportDAL.AddParameter(cmd, "hviag_xcost", dett.QtaOreViaggioXFatturazione);


                // The affected-row count is discarded; only an exception raised by SQLite reaches
                // the caller.
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Overwrites every data column of the A_MYASINOR row found by company, OELEN, NPROG_IELEN
        /// and NRIGA_DINTE; those key columns are only used to locate the row. Since each property
        /// is written, the object must be fully populated: a field left at its default replaces the
        /// stored value. DAGGI and CUSER are refreshed as on insert.
        /// </summary>
        public void UpdateDettaglioOrario(DettaglioOrario dett)
        {
            string sqlStatement =
            @"UPDATE
                        A_MYASINOR
                    SET             
                     CTIPO_DCDCX =  @ctipo_dcdcx    
                    ,CCDCX = @ccdcx
                    ,FINTE = @finte
                    ,SINTE = @sinte
                    ,HVIAG_XANDA = @hviag_xanda      
                    ,HVIAG_XRITO = @hviag_xrito      
                    ,TVIAG_XPART = @tviag_xpart      
                    ,TVIAG_XARRI = @tviag_xarri      
                    ,NCHIL_DVIAG = @nchil_dviag      
                    ,APREZ_DCHIL = @aprez_dchil      
                    ,AVIAG_XAUTO = @aviag_xauto      
                    ,AVIAG_XMATE = @aviag_xmate      
                    ,AVIAG_XVARI = @aviag_xvari      
                    ,CALLE = @calle
                    ,CUSER = @cuser 
                    ,DAGGI = DATETIME('NOW', 'LOCALTIME') 
                    ,BINTE_SNASC = @binte_snasc       
                    ,HINTE       = @hinte  
                    ,SVIAG_XANDA = @sviag_xanda       
                    ,FVIAG_XANDA = @fviag_xanda       
                    ,SVIAG_XRITO = @sviag_xrito       
                    ,FVIAG_XRITO = @fviag_xrito       
                    ,TNOTA_XINOR = @tnota_xinor       
                    ,HPAUS       = @hpaus  
                    ,BINTE_SESCL = @binte_sescl       
                    ,BFORF       = @bforf  
                    ,HINTE_XCOST = @hinte_xcost       
                    ,HVIAG_XCOST = @hviag_xcost
                WHERE
                    CSOCI = @csoci
                AND OELEN = @oelen
                AND NPROG_IELEN = @nprog_ielen
                AND NRIGA_DINTE = @nriga_dinte";


            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // The four key parameters select the row. If none matches, the statement changes
                // nothing and no error follows, because the row count from ExecuteNonQuery is
                // ignored.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", dett.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", dett.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_dinte", dett.IdRiga);
                SupportDAL.AddParameter(cmd, "ctipo_dcdcx", dett.CdC.Tipo);
                SupportDAL.AddParameter(cmd, "ccdcx", dett.CdC.Codice);
                SupportDAL.AddParameter(cmd, "finte", dett.DataFine);
                SupportDAL.AddParameter(cmd, "sinte", dett.DataInizio);
                SupportDAL.AddParameter(cmd, "hviag_xanda", dett.QtaOreViaggioAndata);
                SupportDAL.AddParameter(cmd, "hviag_xrito", dett.QtaOreViaggioRitorno);
                SupportDAL.AddParameter(cmd, "tviag_xpart", dett.NotaDiViaggioAndata);
                SupportDAL.AddParameter(cmd, "tviag_xarri", dett.NotaDiViaggioRitorno);
                SupportDAL.AddParameter(cmd, "nchil_dviag", dett.NrKm);
                SupportDAL.AddParameter(cmd, "aprez_dchil", dett.PrezzoXKm);
                SupportDAL.AddParameter(cmd, "aviag_xauto", dett.ImportoAutostrada);
                SupportDAL.AddParameter(cmd, "aviag_xmate", dett.ImportoMateriali);
                SupportDAL.AddParameter(cmd, "aviag_xvari", dett.ImportoVari);
                SupportDAL.AddParameter(cmd, "calle", dett.IdAllegato);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "binte_snasc", dett.IsNascosto);
                SupportDAL.AddParameter(cmd, "hinte", dett.QtaOreIntervento);
                SupportDAL.AddParameter(cmd, "sviag_xanda", dett.DataInzioViaggioAndata);
                SupportDAL.AddParameter(cmd, "fviag_xanda", dett.DataFineViaggioAndata);
                SupportDAL.AddParameter(cmd, "sviag_xrito", dett.DataInzioViaggioRitorno);
                SupportDAL.AddParameter(cmd, "fviag_xrito", dett.DataFineViaggioRitorno);
                SupportDAL.AddParameter(cmd, "tnota_xinor", dett.NotaXIntervento);
                SupportDAL.AddParameter(cmd, "hpaus", dett.QtaOrePausa);
                SupportDAL.AddParameter(cmd, "binte_sescl", dett.IsEscluso);
                SupportDAL.AddParameter(cmd, "bforf", dett.IsForfait);
                SupportDAL.AddParameter(cmd, "hinte_xcost", dett.QtaOreInterventoXFatturazione);
                SupportDAL.AddParameter(cmd, "hviag_xcost", dett.QtaOreViaggioXFatturazione);


                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        #region Materiali
        public List<RigaMateriale> GetListaMateriale(bool IsDefinitivoOProvvisorio
                                                   , string IdIntervento
                                                   , int? IdElaborazione
                                                   , int? ProgressivoElaborazione
                                                   , int? IdRiga)
        {
            List<RigaMateriale> lista = new List<RigaMateriale>();

            string Clausola = String.Empty;

            // Besides article and warehouse data each row carries two document keys: CCAUS_SSCAR,
            // YCALE_DSCAR and NPROT_DSCAR, written from PkDocScarico, and CCAUS_SBOCL,
            // YCALE_DBOCL, NPROT_DBOCL and NRIGA_DBOCL, the DDT line reference that
            // GetListaRigheDDT sums against.
            string sqlStatement =
            @"SELECT
                           ANA.NRIGA_DINTE
                          ,ANA.OARTI
                          ,ANA.CTIPO_DMAGA
                          ,ANA.CMAGA
                          ,ANA.QMOMA
                          ,ANA.BTIPO_DMATE
                          ,ANA.AVALO_DMATE
                          ,ANA.CTIPO_DCDCX
                          ,ANA.CCDCX
                          ,ANA.CTIPO_DLOTT
                          ,ANA.CLOTT
                          ,ANA.CMATR
                          ,ANA.CALLE
                          ,ANA.BGARA_DMATE
                          ,ANA.BINTE_SESCL
                          ,ANA.BFORF
                          ,ANA.TMATE
                          ,ANA.CCAUS_SSCAR
                          ,ANA.YCALE_DSCAR
                          ,ANA.NPROT_DSCAR
                          ,ART.CARTI
                          ,ART.TARTI
                          ,ART.CUNMI_DMAGA
                          ,ANA.CCAUS_SBOCL
                          ,ANA.YCALE_DBOCL
                          ,ANA.NPROT_DBOCL
                          ,ANA.NRIGA_DBOCL
                        FROM";

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "MYASINMA ANA";
            }
            else
            {
                Clausola = "A_MYASINMA ANA";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // The article table joins as a second FROM item, so this text must be appended right
            // after the chosen table alias; its leading comma separates the two items.
            Clausola = @" ,MYARTMAG ART
                                 WHERE
                                    ANA.CSOCI = @csoci";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "AND ANA.OINTE = @ointe";
            }
            else
            {
                Clausola = @"AND ANA.OELEN = @oelen
                                     AND ANA.NPROG_IELEN = @nprog_ielen";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // The article join conditions follow the key clause; AND terms may come in any order
            // as long as all of them follow WHERE and precede ORDER BY.
            Clausola = @"    AND ART.CSOCI = ANA.CSOCI
                                     AND ART.OARTI = ANA.OARTI
                                     AND ART.BDELE = 'S'";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            if (IdRiga.HasValue)
            {
                // Written into the text as in GetListaDettaglioOrario: IdRiga 2 appends AND
                // ANA.NRIGA_DINTE = 2.
                Clausola = "AND ANA.NRIGA_DINTE = " + IdRiga.Value.ToString();
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            Clausola = @"ORDER BY
                                     ANA.NRIGA_DINTE";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
                }
                else
                {
                    // Same requirement as for DettaglioOrario: in the A_ branch both nullable ids
                    // need values, otherwise .Value throws before the query runs.
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione.Value);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione.Value);
                }

                SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd);

                lista = Common.AssistenzaTecnica.GetListaMaterialeFromDataReader(IsDefinitivoOProvvisorio
                                                                                 , IdIntervento
                                                                                 , IdElaborazione
                                                                                 , ProgressivoElaborazione
                                                                                 , rd);
            }



            return lista;
        }

        public List<RigaCosto> GetListaCosti(bool IsDefinitivoOProvvisorio
                                           , string IdIntervento
                                           , int? IdElaborazione
                                           , int? ProgressivoElaborazione
                                           , int? IdRiga
                                           , bool? IsAttesa)
        {
            List<RigaCosto> lista = new List<RigaCosto>();

            string Clausola = String.Empty;



            // Tariff columns sharing a name with row columns are aliased (APREZ_T, TNOTA_T,
            // OARTI_T), so the reader holds the row's own price, note and article next to the
            // tariff's values.
            string sqlStatement =
                @"SELECT
                           ANA.NPROG_DSPES
                          ,ANA.CTIPO_DSPES
                          ,ANA.QSPES       
                          ,ANA.CTARI_DSPES
                          ,ANA.APREZ       
                          ,ANA.AVALO       
                          ,ANA.AIMPO_DSPES 
                          ,ANA.QSPES_DFATT
                          ,ANA.APREZ_DFATT
                          ,ANA.AVALO_DFATT
                          ,ANA.TNOTA       
                          ,ANA.CALLE   
                          ,ANA.BFORF
                          ,ANA.BESCL
                          ,ANA.DINIZ_DINTE
                          ,ANA.DFINE_DINTE
                          ,ANA.BGRAT
                          ,ANA.AVALO_DFORF   
                          ,ANA.OARTI 
                          ,ANA.HHVIA_XANDA_I
                          ,ANA.HHVIA_XANDA_F
                          ,ANA.HHLAV_DMATT_I
                          ,ANA.HHLAV_DMATT_F
                          ,ANA.HHLAV_DPOME_I
                          ,ANA.HHLAV_DPOME_F
                          ,ANA.HHVIA_XRITO_I
                          ,ANA.HHVIA_XRITO_F
                          ,ANA.TNOTA_DTRAG	 
                          ,TAR.TTARI_DSPES    
                          ,TPC.TTIPO_DSPES  
                          ,TAR.SUTIL
                          ,TAR.FUTIL
                          ,TAR.APREZ AS APREZ_T
                          ,TAR.QSPES_DDEFA
                          ,TAR.BMODI_DSPES
                          ,TAR.AIMPO_DDEFA
                          ,TAR.BMODI_DIMPO
                          ,TAR.BTIPO_DCOST
                          ,TAR.BTIPO_DATTI
                          ,TAR.TNOTA AS TNOTA_T
                          ,TAR.OARTI AS OARTI_T
                          ,ANA.BRECO_DATTE AS BRECO_DATTE
                        FROM";

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "MYASCO03 ANA";
            }
            else
            {
                Clausola = "A_MYASCO03 ANA";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // Tariff and type tables are added as further FROM items after the chosen alias; their
            // join conditions come after the key clause.
            Clausola = @" ,MYASCO02 TAR
                                  ,MYASCO01 TPC
                                 WHERE
                                    ANA.CSOCI = @csoci";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "AND ANA.OINTE = @ointe";
            }
            else
            {
                Clausola = @"AND ANA.OELEN = @oelen
                                     AND ANA.NPROG_IELEN = @nprog_ielen";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);


            Clausola = @"   AND TAR.CSOCI = ANA.CSOCI
                                    AND TAR.CTIPO_DSPES = ANA.CTIPO_DSPES
                                    AND TAR.CTARI_DSPES = ANA.CTARI_DSPES
                                    AND TPC.CSOCI = TAR.CSOCI
                                    AND TPC.CTIPO_DSPES = TAR.CTIPO_DSPES";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            // Unlike hours and materials, the row number here is NPROG_DSPES. IdRiga 4 appends AND
            // ANA.NPROG_DSPES = 4.
            if (IdRiga.HasValue)
            {
                Clausola = "AND ANA.NPROG_DSPES = " + IdRiga.Value.ToString();
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }
            // With IsAttesa null BRECO_DATTE is not filtered; true or false compares it with the
            // bound value. Clause and binding share the same HasValue test.
            if (IsAttesa.HasValue)
            {
                Clausola = "AND ANA.BRECO_DATTE = @breco_datte";
                SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);
            }

            Clausola = @"ORDER BY
                                     ANA.NPROG_DSPES
                                    ,ANA.CTIPO_DSPES";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione.Value);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione.Value);
                }
                if (IsAttesa.HasValue)
                {
                    SupportDAL.AddParameter(cmd, "breco_datte", (bool?)IsAttesa.Value);
                }

                SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd);

                lista = Common.AssistenzaTecnica.GetListaCostiFromDataReader(IsDefinitivoOProvvisorio
                                                                             , IdIntervento
                                                                             , IdElaborazione
                                                                             , ProgressivoElaborazione
                                                                             , rd);
            }


            return lista;
        }

        /// <summary>
        /// Writes one RigaCosto into A_MYASCO03 under company, OELEN, NPROG_IELEN and NPROG_DSPES,
        /// the same key that UpdateRigaCosto and DeleteRigaCosto match. DAGGI comes from SQLite's
        /// local clock and CUSER from the current user, not from rc.
        /// </summary>
        public void InsertRigaCosto(RigaCosto rc)
        {
            string sqlStatement =
                         @"INSERT INTO
                     A_MYASCO03 (
                                 CSOCI
                                ,OELEN
                                ,NPROG_IELEN
                                ,NPROG_DSPES
                                ,CTIPO_DSPES
                                ,QSPES
                                ,CTARI_DSPES
                                ,APREZ
                                ,AVALO
                                ,QSPES_DFATT
                                ,APREZ_DFATT
                                ,AVALO_DFATT
                                ,TNOTA
                                ,CALLE
                                ,CUSER
                                ,DAGGI
                                ,BFORF
                                ,DINIZ_DINTE
                                ,DFINE_DINTE
                                ,BGRAT
                                ,AVALO_DFORF
                                ,BESCL
                                ,AIMPO_DSPES
                                ,HHVIA_XANDA_I
                                ,HHVIA_XANDA_F
                                ,HHLAV_DMATT_I
                                ,HHLAV_DMATT_F
                                ,HHLAV_DPOME_I
                                ,HHLAV_DPOME_F
                                ,HHVIA_XRITO_I
                                ,HHVIA_XRITO_F
                                ,TNOTA_DTRAG	
                                ,BRECO_DATTE	 
                               )
                       VALUES (
                                 @csoci
                                ,@oelen
                                ,@nprog_ielen
                                ,@nprog_dspes
                                ,@ctipo_dspes
                                ,@qspes
                                ,@ctari_dspes
                                ,@aprez
                                ,@avalo
                                ,@qspes_dfatt
                                ,@aprez_dfatt
                                ,@avalo_dfatt
                                ,@tnota
                                ,@calle
                                ,@cuser
                                ,DATETIME('NOW', 'LOCALTIME') 
                                ,@bforf
                                ,@diniz_dinte
                                ,@dfine_dinte
                                ,@bgrat
                                ,@avalo_dforf
                                ,@bescl
                                ,@aimpo_dspes
                                ,@hhvia_xanda_i
                                ,@hhvia_xanda_f
                                ,@hhlav_dmatt_i
                                ,@hhlav_dmatt_f
                                ,@hhlav_dpome_i
                                ,@hhlav_dpome_f
                                ,@hhvia_xrito_i
                                ,@hhvia_xrito_f
                                ,@tnota_dtrag	
                                ,@breco_datte	 
                                )";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
 
                      SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                      SupportDAL.AddParameter(cmd, "oelen", rc.IdElaborazione);
                      SupportDAL.AddParameter(cmd, "nprog_ielen", rc.ProgressivoElaborazione);
                      // rc.IdRiga becomes NPROG_DSPES, the number that GetListaCosti filters and
                      // orders by.
                      SupportDAL.AddParameter(cmd, "nprog_dspes", rc.IdRiga);
                      SupportDAL.AddParameter(cmd, "ctipo_dspes", rc.CodiceTipoSpesa);
                      SupportDAL.AddParameter(cmd, "qspes", rc.Qta);
                      // The tariff code is read from rc.CodiceTariffaDiSpesa; UpdateRigaCosto
                      // reads it from rc.TariffaDiSpesa.CodiceTariffaDiSpesa instead.
                      SupportDAL.AddParameter(cmd, "ctari_dspes", rc.CodiceTariffaDiSpesa);
                      SupportDAL.AddParameter(cmd, "aprez", rc.Prezzo);
                      SupportDAL.AddParameter(cmd, "avalo", rc.Valore);
                      SupportDAL.AddParameter(cmd, "qspes_dfatt", rc.QtaXFatturazione);
                      SupportDAL.AddParameter(cmd, "aprez_dfatt", rc.PrezzoXFatturazione);
                      SupportDAL.AddParameter(cmd, "avalo_dfatt", rc.ValoreXFatturazione);
                      SupportDAL.AddParameter(cmd, "tnota", rc.Nota);
                      // CALLE is written as an empty string whatever rc carries; UpdateRigaCosto
                      // does the same, so no method here stores an attachment code on a cost row.
                      SupportDAL.AddParameter(cmd, "calle", String.Empty);
                      SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                      SupportDAL.AddParameter(cmd, "bforf", rc.IsForfait);
                      SupportDAL.AddParameter(cmd, "diniz_dinte", rc.DataInizio);
                      SupportDAL.AddParameter(cmd, "dfine_dinte", rc.DataFine);
                      SupportDAL.AddParameter(cmd, "bgrat", rc.IsGratis);
                      SupportDAL.AddParameter(cmd, "avalo_dforf", rc.ValoreForfait);
                      SupportDAL.AddParameter(cmd, "bescl", rc.IsEscluso);
                      SupportDAL.AddParameter(cmd, "aimpo_dspes", rc.ImportoSpesa);
                      SupportDAL.AddParameter(cmd, "hhvia_xanda_i", rc.OraViaggioAndataInizio);
                      SupportDAL.AddParameter(cmd, "hhvia_xanda_f", rc.OraViaggioAndataFine);
                      SupportDAL.AddParameter(cmd, "hhlav_dmatt_i", rc.OraLavoroMattinaInizio);
                      SupportDAL.AddParameter(cmd, "hhlav_dmatt_f", rc.OraLavoroMattinaFine);
                      SupportDAL.AddParameter(cmd, "hhlav_dpome_i", rc.OraLavoroPomeriggioInizio);
                      SupportDAL.AddParameter(cmd, "hhlav_dpome_f", rc.OraLavoroPomeriggioFine);
                      SupportDAL.AddParameter(cmd, "hhvia_xrito_i", rc.OraViaggioRitornoInizio);
                      SupportDAL.AddParameter(cmd, "hhvia_xrito_f", rc.OraViaggioRitornoFine);
                      SupportDAL.AddParameter(cmd, "tnota_dtrag", rc.NotaTragitto);
                      SupportDAL.AddParameter(cmd, "breco_datte", rc.IsCostoDiAttesa);

                      cmd.ExecuteNonQuery();
            }



        }

        /// <summary>
        /// Overwrites all data columns of the A_MYASCO03 row keyed by company, OELEN, NPROG_IELEN
        /// and NPROG_DSPES. rc.TariffaDiSpesa must be non-null because its code is read. When no
        /// row matches, nothing changes and no error is raised.
        /// </summary>
        public void UpdateRigaCosto(RigaCosto rc)
        {
            string sqlStatement =
                    @"UPDATE A_MYASCO03 
                    SET
                        CTIPO_DSPES = @ctipo_dspes
                        ,QSPES       = @qspes
                        ,CTARI_DSPES = @ctari_dspes
                        ,APREZ       = @aprez
                        ,AVALO       = @avalo
                        ,QSPES_DFATT = @qspes_dfatt
                        ,APREZ_DFATT = @aprez_dfatt
                        ,AVALO_DFATT = @avalo_dfatt
                        ,TNOTA       = @tnota
                        ,CALLE       = @calle
                        ,CUSER       = @cuser
                        ,DAGGI       = DATETIME('NOW', 'LOCALTIME') 
                        ,BFORF       = @bforf
                        ,DINIZ_DINTE = @diniz_dinte
                        ,DFINE_DINTE = @dfine_dinte
                        ,BGRAT       = @bgrat
                        ,AVALO_DFORF = @avalo_dforf
                        ,BESCL       = @bescl
                        ,AIMPO_DSPES = @aimpo_dspes
                        ,HHVIA_XANDA_I = @hhvia_xanda_i
                        ,HHVIA_XANDA_F = @hhvia_xanda_f
                        ,HHLAV_DMATT_I = @hhlav_dmatt_i
                        ,HHLAV_DMATT_F = @hhlav_dmatt_f
                        ,HHLAV_DPOME_I = @hhlav_dpome_i
                        ,HHLAV_DPOME_F = @hhlav_dpome_f
                        ,HHVIA_XRITO_I = @hhvia_xrito_i
                        ,HHVIA_XRITO_F = @hhvia_xrito_f
                        ,TNOTA_DTRAG = @tnota_dtrag	 
                        ,BRECO_DATTE = @breco_datte	 
                    WHERE
                        CSOCI        = @csoci
                    AND OELEN       = @oelen
                    AND NPROG_IELEN = @nprog_ielen
                    AND NPROG_DSPES = @nprog_dspes";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                

                      SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                      SupportDAL.AddParameter(cmd, "oelen", rc.IdElaborazione);
                      SupportDAL.AddParameter(cmd, "nprog_ielen", rc.ProgressivoElaborazione);
                      SupportDAL.AddParameter(cmd, "nprog_dspes", rc.IdRiga);
                      SupportDAL.AddParameter(cmd, "ctipo_dspes", rc.CodiceTipoSpesa);
                      SupportDAL.AddParameter(cmd, "qspes", rc.Qta);
                      SupportDAL.AddParameter(cmd, "ctari_dspes", rc.TariffaDiSpesa.CodiceTariffaDiSpesa);
                      SupportDAL.AddParameter(cmd, "aprez", rc.Prezzo);
                      SupportDAL.AddParameter(cmd, "avalo", rc.Valore);
                      SupportDAL.AddParameter(cmd, "qspes_dfatt", rc.QtaXFatturazione);
                      SupportDAL.AddParameter(cmd, "aprez_dfatt", rc.PrezzoXFatturazione);
                      SupportDAL.AddParameter(cmd, "avalo_dfatt", rc.ValoreXFatturazione);
                      SupportDAL.AddParameter(cmd, "tnota", rc.Nota);
                      SupportDAL.AddParameter(cmd, "calle", String.Empty);
                      SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                      SupportDAL.AddParameter(cmd, "bforf", rc.IsForfait);
                      SupportDAL.AddParameter(cmd, "diniz_dinte", rc.DataInizio);
                      SupportDAL.AddParameter(cmd, "dfine_dinte", rc.DataFine);
                      SupportDAL.AddParameter(cmd, "bgrat", rc.IsGratis);
                      SupportDAL.AddParameter(cmd, "avalo_dforf", rc.ValoreForfait);
                      SupportDAL.AddParameter(cmd, "bescl", rc.IsEscluso);
                      SupportDAL.AddParameter(cmd, "aimpo_dspes", rc.ImportoSpesa);
                      SupportDAL.AddParameter(cmd, "hhvia_xanda_i", rc.OraViaggioAndataInizio);
                      SupportDAL.AddParameter(cmd, "hhvia_xanda_f", rc.OraViaggioAndataFine);
                      SupportDAL.AddParameter(cmd, "hhlav_dmatt_i", rc.OraLavoroMattinaInizio);
                      SupportDAL.AddParameter(cmd, "hhlav_dmatt_f", rc.OraLavoroMattinaFine);
                      SupportDAL.AddParameter(cmd, "hhlav_dpome_i", rc.OraLavoroPomeriggioInizio);
                      SupportDAL.AddParameter(cmd, "hhlav_dpome_f", rc.OraLavoroPomeriggioFine);
                      SupportDAL.AddParameter(cmd, "hhvia_xrito_i", rc.OraViaggioRitornoInizio);
                      SupportDAL.AddParameter(cmd, "hhvia_xrito_f", rc.OraViaggioRitornoFine);
                      SupportDAL.AddParameter(cmd, "tnota_dtrag", rc.NotaTragitto);
                      SupportDAL.AddParameter(cmd, "breco_datte", rc.IsCostoDiAttesa);

                      cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes one cost row by its full key; the other cost rows of the same intervention are
        /// kept.
        /// </summary>
        public void DeleteRigaCosto(int IdElaborazione
                                  , int ProgressivoElaborazione
                                  , int? IdRiga)
        {
            string sqlStatement =
                    @"DELETE FROM A_MYASCO03 
                    WHERE
                        CSOCI        = @csoci
                    AND OELEN       = @oelen
                    AND NPROG_IELEN = @nprog_ielen
                    AND NPROG_DSPES = @nprog_dspes";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;


                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_dspes", IdRiga);

                cmd.ExecuteNonQuery();
            }
        }
        public CentriDiLavoro GetCentriDiLavoro(bool IsDefinitivoOProvvisorio
                                              , string IdIntervento
                                              , int? IdElaborazione
                                              , int? ProgressivoElaborazione)
        {
            CentriDiLavoro lista = new CentriDiLavoro();

            string Clausola = String.Empty;

            string sqlStatement =
                @"SELECT
                           ANA.QVALO_STOTA_1
                          ,ANA.QVALO_STOTA_2
                          ,ANA.QVALO_STOTA_3
                          ,ANA.QVALO_STOTA_4
                          ,ANA.QVALO_STOTA_5
                          ,ANA.QVALO_STOTA_6
                          ,ANA.QVALO_STOTA_7
                          ,ANA.QVALO_STOTA_8
                          ,ANA.QVALO_STOTA_9
                          ,ANA.QVALO_STOTA_10
                          ,ANA.TNOTA
                        FROM";

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "MYASINCL ANA";
            }
            else
            {
                Clausola = "A_MYASINCL ANA";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            Clausola = @"WHERE
                                    ANA.CSOCI = @csoci";
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            if (IsDefinitivoOProvvisorio)
            {
                Clausola = "AND ANA.OINTE = @ointe";
            }
            else
            {
                Clausola = @"AND ANA.OELEN = @oelen
                                     AND ANA.NPROG_IELEN = @nprog_ielen";
            }
            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);



            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {
                    SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione.Value);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione.Value);
                }



                SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd);

                lista = Common.AssistenzaTecnica.GetCentriDiLavoroFromDataReader(IsDefinitivoOProvvisorio
                                                                                 , IdIntervento
                                                                                 , IdElaborazione
                                                                                 , ProgressivoElaborazione
                                                                                 , rd);

                // When the mapper yields null, a new CentriDiLavoro is returned instead, with
                // IdElaborazione and ProgressivoElaborazione both set to 0, so callers always
                // receive an object.
                if (lista == null)
                {
                    lista = new CentriDiLavoro();
                    lista.IdElaborazione = 0;
                    lista.ProgressivoElaborazione = 0;
                }
            }

            return lista;
        }
        /// <summary>
        /// Writes one A_MYASINCL row for the OELEN and NPROG_IELEN pair, with no row number.
        /// cdl.ValoreTotale must hold at least ten entries: index 0 goes to QVALO_STOTA_1 and index
        /// 9 to QVALO_STOTA_10, and a shorter collection throws while parameters are bound, before
        /// the statement runs.
        /// </summary>
        public void InsertCentriDiLavoro(CentriDiLavoro cdl)
        {
            string sqlStatement =
                                @"INSERT INTO
                     A_MYASINCL (
                                 CSOCI
                                ,OELEN
                                ,NPROG_IELEN
                                ,QVALO_STOTA_1
                                ,QVALO_STOTA_2
                                ,QVALO_STOTA_3
                                ,QVALO_STOTA_4
                                ,QVALO_STOTA_5
                                ,QVALO_STOTA_6
                                ,QVALO_STOTA_7
                                ,QVALO_STOTA_8
                                ,QVALO_STOTA_9
                                ,QVALO_STOTA_10
                                ,TNOTA
                                ,CUSER
                                ,DAGGI
                               )
                       VALUES (
                                 @csoci
                                ,@oelen
                                ,@nprog_ielen
                                ,@qvalo_stota_1
                                ,@qvalo_stota_2
                                ,@qvalo_stota_3
                                ,@qvalo_stota_4
                                ,@qvalo_stota_5
                                ,@qvalo_stota_6
                                ,@qvalo_stota_7
                                ,@qvalo_stota_8
                                ,@qvalo_stota_9
                                ,@qvalo_stota_10
                                ,@tnota
                                ,@cuser
                                ,DATETIME('NOW', 'LOCALTIME') 
                                );";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                        SupportDAL.AddParameter(cmd, "oelen", cdl.IdElaborazione);
                        SupportDAL.AddParameter(cmd, "nprog_ielen", cdl.ProgressivoElaborazione);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_1", cdl.ValoreTotale[0]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_2", cdl.ValoreTotale[1]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_3", cdl.ValoreTotale[2]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_4", cdl.ValoreTotale[3]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_5", cdl.ValoreTotale[4]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_6", cdl.ValoreTotale[5]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_7", cdl.ValoreTotale[6]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_8", cdl.ValoreTotale[7]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_9", cdl.ValoreTotale[8]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_10", cdl.ValoreTotale[9]);
                        SupportDAL.AddParameter(cmd, "tnota", cdl.Nota);
                        SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);


                      cmd.ExecuteNonQuery();
            }       
        }

        /// <summary>
        /// Rewrites the ten totals, the note, CUSER and DAGGI of the A_MYASINCL row for the given
        /// pair, with the same ten-entry requirement on ValoreTotale. When no row exists, nothing
        /// is written and no error is raised, so a first save has to go through
        /// InsertCentriDiLavoro.
        /// </summary>
        public void UpdateCentriDiLavoro(CentriDiLavoro cdl)
        {
            string sqlStatement =
                    @"UPDATE A_MYASINCL 
                    SET
                        QVALO_STOTA_1 = @qvalo_stota_1
                        ,QVALO_STOTA_2 = @qvalo_stota_2
                        ,QVALO_STOTA_3 = @qvalo_stota_3
                        ,QVALO_STOTA_4 = @qvalo_stota_4
                        ,QVALO_STOTA_5 = @qvalo_stota_5
                        ,QVALO_STOTA_6 = @qvalo_stota_6
                        ,QVALO_STOTA_7 = @qvalo_stota_7
                        ,QVALO_STOTA_8 = @qvalo_stota_8
                        ,QVALO_STOTA_9 = @qvalo_stota_9
                        ,QVALO_STOTA_10 = @qvalo_stota_10
                        ,TNOTA         = @tnota
                        ,CUSER         = @cuser
                        ,DAGGI         = DATETIME('NOW', 'LOCALTIME') 
                    WHERE
                        CSOCI          = @csoci
                        AND OELEN         = @oelen
                        AND NPROG_IELEN   = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                 
                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                        SupportDAL.AddParameter(cmd, "oelen", cdl.IdElaborazione);
                        SupportDAL.AddParameter(cmd, "nprog_ielen", cdl.ProgressivoElaborazione);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_1", cdl.ValoreTotale[0]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_2", cdl.ValoreTotale[1]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_3", cdl.ValoreTotale[2]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_4", cdl.ValoreTotale[3]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_5", cdl.ValoreTotale[4]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_6", cdl.ValoreTotale[5]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_7", cdl.ValoreTotale[6]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_8", cdl.ValoreTotale[7]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_9", cdl.ValoreTotale[8]);
                        SupportDAL.AddParameter(cmd, "qvalo_stota_10", cdl.ValoreTotale[9]);
                        SupportDAL.AddParameter(cmd, "tnota", cdl.Nota);
                        SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);


                      cmd.ExecuteNonQuery();
            }                        
        }

        /// <summary>
        /// Removes the A_MYASINCL row of the given pair; no other table is affected.
        /// </summary>
        public void DeleteCentriDiLavoro(int IdElaborazione
                                      , int ProgressivoElaborazione)
        {
            string sqlStatement =
                @"DELETE FROM A_MYASINCL
                    WHERE
                        CSOCI          = @csoci
                        AND OELEN         = @oelen
                        AND NPROG_IELEN   = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the A_MYASINTE row of an intervention, keyed by company, OELEN and NPROG_IELEN,
        /// and pointing to its MYASINTE row through OINTE and to its call through OCHIA.
        /// i.PKRecord, i.Categoria and i.InfoIntoltro must be non-null because members of each are
        /// read. The NSTAT_DINOL group is seeded from InfoIntoltro; afterwards only SetStatoInoltro
        /// changes it in this class, as UpdateIntervento leaves those columns alone.
        /// </summary>
        public void InsertIntervento(InterventoAssTec i)
        {
                    string sqlStatement =
                        @"INSERT INTO
                    A_MYASINTE
                    ( 
                     CSOCI
                    ,OELEN         
                    ,NPROG_IELEN   
                    ,OINTE         
                    ,OCHIA         
                    ,TNOTA_XINTE   
                    ,CALLE         
                    ,CUSER         
                    ,DAGGI         
                    ,BSTAT_DINTE   
                    ,OINTE_SORIG   
                    ,TFILE_DINTE   
                    ,NCONT_SCICL   
                    ,DREGI_DINTE   
                    ,CANAG_SPERS   
                    ,CRISO_SPROD   
                    ,CCATE_DINTE   
                    ,DPIAN_SINIZ   
                    ,DPIAN_SFINE   
                    ,TNOTA_SLAVO   
                    ,BFORF         
                    ,NSTAT_DINOL   
                    ,DINIZ_DINOL   
                    ,DFINE_DINOL   
                    ,BANNU_DINOL   
                    ,BERRO_DINOL   
                    ,TERRO_DINOL   
                    ,OELEN_DBMSX   
                    ,NPROG_IELEN_B 
                    ,TNOTA_SINTE 
                    ,BFERM_DMACC 
                    )
                    VALUES
                    (
                     @csoci         
                    ,@oelen         
                    ,@nprog_ielen   
                    ,@ointe         
                    ,@ochia         
                    ,@tnota_xinte   
                    ,@calle         
                    ,@cuser         
                    ,DATETIME('NOW', 'LOCALTIME')
                    ,@bstat_dinte   
                    ,@ointe_sorig   
                    ,@tfile_dinte   
                    ,@ncont_scicl   
                    ,@dregi_dinte   
                    ,@canag_spers   
                    ,@criso_sprod   
                    ,@ccate_dinte   
                    ,@dpian_siniz   
                    ,@dpian_sfine   
                    ,@tnota_slavo   
                    ,@bforf         
                    ,@nstat_dinol   
                    ,@diniz_dinol   
                    ,@dfine_dinol   
                    ,@bannu_dinol   
                    ,@berro_dinol   
                    ,@terro_dinol   
                    ,@oelen_dbmsx   
                    ,@nprog_ielen_b 
                    ,@tnota_sinte 
                    ,@bferm_dmacc 
                    )";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
            
                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, "oelen", i.IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", i.ProgressivoElaborazione);
                    // OINTE must equal an existing MYASINTE OINTE for this row to appear in
                    // GetListaInterventiLocali, which inner-joins on it.
                    SupportDAL.AddParameter(cmd, "ointe", i.PKRecord.Id);
                    SupportDAL.AddParameter(cmd, "ochia", i.IdChiamata);
                    SupportDAL.AddParameter(cmd, "tnota_xinte", i.NotaXIntervento);
                    SupportDAL.AddParameter(cmd, "calle", i.CodiceAllegato);
                    SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                    SupportDAL.AddParameter(cmd, "bstat_dinte", i.FlagStato);
                    // OINTE_SORIG, TFILE_DINTE, NCONT_SCICL, CANAG_SPERS and BFORF are written as
                    // empty strings whatever the object holds, here and in UpdateIntervento.
                    SupportDAL.AddParameter(cmd, "ointe_sorig", String.Empty);
                    SupportDAL.AddParameter(cmd, "tfile_dinte", String.Empty);
                    SupportDAL.AddParameter(cmd, "ncont_scicl", String.Empty);
                    SupportDAL.AddParameter(cmd, "dregi_dinte", i.DataRegistrazione);
                    SupportDAL.AddParameter(cmd, "canag_spers", String.Empty);
                    // CRISO_SPROD is stored empty on the draft. The Tecnico filters in the read
                    // queries test the same column on MYASINTE, not on this table.
                    SupportDAL.AddParameter(cmd, "criso_sprod", String.Empty);
                    SupportDAL.AddParameter(cmd, "ccate_dinte", i.Categoria.Codice);
                    SupportDAL.AddParameter(cmd, "dpian_siniz", i.DataInzizioPianificazione);
                    SupportDAL.AddParameter(cmd, "dpian_sfine", i.DataFinePianificazione);
                    SupportDAL.AddParameter(cmd, "tnota_slavo", i.NotaXLavorazione);
                    SupportDAL.AddParameter(cmd, "bforf", String.Empty);
                    SupportDAL.AddParameter(cmd, "nstat_dinol", i.InfoIntoltro.Stato);
                    SupportDAL.AddParameter(cmd, "diniz_dinol", i.InfoIntoltro.Inizio);
                    SupportDAL.AddParameter(cmd, "dfine_dinol", i.InfoIntoltro.Fine);
                    SupportDAL.AddParameter(cmd, "bannu_dinol", i.InfoIntoltro.IsAnnullato);
                    SupportDAL.AddParameter(cmd, "berro_dinol", i.InfoIntoltro.IsErrore);
                    SupportDAL.AddParameter(cmd, "terro_dinol", i.InfoIntoltro.MessaggioErrore);
                    SupportDAL.AddParameter(cmd, "oelen_dbmsx", i.InfoIntoltro.IdElaborazioneBMS);
                    SupportDAL.AddParameter(cmd, "nprog_ielen_b", i.InfoIntoltro.ProgressivoElaborazioneBMS);
                    SupportDAL.AddParameter(cmd, "tnota_sinte", i.NotaInterna);
                    SupportDAL.AddParameter(cmd, "bferm_dmacc", i.TipoFermoMacchina);

                    cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Rewrites the editable columns of the A_MYASINTE row for the given pair, including OINTE
        /// and OCHIA, so the row can be pointed to another intervention or call. It leaves the
        /// NSTAT_DINOL group and CSTAT_DELAB, written by SetStatoInoltro, and LALLE_DFIRM, written
        /// by SetFirmaIntervento, as they are.
        /// </summary>
        public void UpdateIntervento(InterventoAssTec i)
        {
            string sqlStatement =
                    @"UPDATE    A_MYASINTE
                    SET
                         OINTE        = @ointe         
                        ,OCHIA        = @ochia         
                        ,TNOTA_XINTE  = @tnota_xinte   
                        ,CALLE        = @calle         
                        ,CUSER        = @cuser         
                        ,DAGGI        = DATETIME('NOW', 'LOCALTIME')         
                        ,BSTAT_DINTE  = @bstat_dinte   
                        ,OINTE_SORIG  = @ointe_sorig   
                        ,TFILE_DINTE  = @tfile_dinte   
                        ,NCONT_SCICL  = @ncont_scicl   
                        ,DREGI_DINTE  = @dregi_dinte   
                        ,CANAG_SPERS  = @canag_spers   
                        ,CRISO_SPROD  = @criso_sprod   
                        ,CCATE_DINTE  = @ccate_dinte   
                        ,DPIAN_SINIZ  = @dpian_siniz   
                        ,DPIAN_SFINE  = @dpian_sfine   
                        ,TNOTA_SLAVO  = @tnota_slavo   
                        ,BFORF        = @bforf                          
                        ,TNOTA_SINTE  = @tnota_sinte                        
                        ,BFINE_DEDIT  = @bfine_dedit 
                        ,BFERM_DMACC  = @bferm_dmacc 
                    WHERE 
                        CSOCI         = @csoci         
                    AND OELEN        = @oelen         
                    AND NPROG_IELEN  = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", i.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", i.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "ointe", i.PKRecord.Id);
                SupportDAL.AddParameter(cmd, "ochia", i.IdChiamata);
                SupportDAL.AddParameter(cmd, "tnota_xinte", i.NotaXIntervento);
                SupportDAL.AddParameter(cmd, "calle", i.CodiceAllegato);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                SupportDAL.AddParameter(cmd, "bstat_dinte", i.FlagStato);
                SupportDAL.AddParameter(cmd, "ointe_sorig", String.Empty);
                SupportDAL.AddParameter(cmd, "tfile_dinte", String.Empty);
                SupportDAL.AddParameter(cmd, "ncont_scicl", String.Empty);
                SupportDAL.AddParameter(cmd, "dregi_dinte", i.DataRegistrazione);
                SupportDAL.AddParameter(cmd, "canag_spers", String.Empty);
                SupportDAL.AddParameter(cmd, "criso_sprod", String.Empty);
                SupportDAL.AddParameter(cmd, "ccate_dinte", i.Categoria.Codice);
                SupportDAL.AddParameter(cmd, "dpian_siniz", i.DataInzizioPianificazione);
                SupportDAL.AddParameter(cmd, "dpian_sfine", i.DataFinePianificazione);
                SupportDAL.AddParameter(cmd, "tnota_slavo", i.NotaXLavorazione);
                SupportDAL.AddParameter(cmd, "bforf", String.Empty);
                // BFINE_DEDIT is written only by this method; InsertIntervento leaves it out of
                // its column list, and GetListaInterventi reads it back from INE.
                SupportDAL.AddParameter(cmd, "bfine_dedit", i.IsEditazioneTerminata);
                SupportDAL.AddParameter(cmd, "tnota_sinte", i.NotaInterna);
                SupportDAL.AddParameter(cmd, "bferm_dmacc", i.TipoFermoMacchina);

                cmd.ExecuteNonQuery();
            }                        
        }
        /// <summary>
        /// Writes one RigaMateriale into A_MYASINMA under company, OELEN, NPROG_IELEN and
        /// NRIGA_DINTE. ArtPrelevato, MagDiPrelievo, CdC, LottoPrelevato and PkDocScarico must all
        /// be non-null because members of each are read; only PkRigaDDTDiRiferimento may be null.
        /// CALLE is written empty whatever the row carries.
        /// </summary>
        public void InsertRigaMateriale(RigaMateriale rm)
        {
            string sqlStatement =
                    @"INSERT INTO
                     A_MYASINMA (
                                 CSOCI
                                ,OELEN
                                ,NPROG_IELEN
                                ,NRIGA_DINTE
                                ,OARTI
                                ,CTIPO_DMAGA
                                ,CMAGA
                                ,QMOMA
                                ,BTIPO_DMATE
                                ,AVALO_DMATE
                                ,CTIPO_DCDCX
                                ,CCDCX
                                ,CALLE
                                ,CUSER
                                ,DAGGI
                                ,CTIPO_DLOTT
                                ,CLOTT
                                ,CMATR
                                ,BGARA_DMATE
                                ,BINTE_SESCL
                                ,BFORF
                                ,TMATE
                                ,CCAUS_SSCAR
                                ,YCALE_DSCAR
                                ,NPROT_DSCAR
                                ,CCAUS_SBOCL
                                ,YCALE_DBOCL
                                ,NPROT_DBOCL
                                ,NRIGA_DBOCL
                               )
                       VALUES (
                                 @csoci
                                ,@oelen
                                ,@nprog_ielen
                                ,@nriga_dinte
                                ,@oarti
                                ,@ctipo_dmaga
                                ,@cmaga
                                ,@qmoma
                                ,@btipo_dmate
                                ,@avalo_dmate
                                ,@ctipo_dcdcx
                                ,@ccdcx
                                ,@calle
                                ,@cuser
                                ,DATETIME('NOW', 'LOCALTIME') 
                                ,@ctipo_dlott
                                ,@clott
                                ,@cmatr
                                ,@bgara_dmate
                                ,@binte_sescl
                                ,@bforf
                                ,@tmate
                                ,@ccaus_sscar
                                ,@ycale_dscar
                                ,@nprot_dscar
                                ,@ccaus_sbocl
                                ,@ycale_dbocl
                                ,@nprot_dbocl
                                ,@nriga_dbocl
                                );";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                        SupportDAL.AddParameter(cmd, "oelen", rm.IdElaborazione);
                        SupportDAL.AddParameter(cmd, "nprog_ielen", rm.ProgressivoElaborazione);
                        SupportDAL.AddParameter(cmd, "nriga_dinte", rm.IdRiga);
                        // The article's CodiceInterno fills OARTI, which GetListaMateriale joins
                        // to MYARTMAG; if no article with BDELE 'S' has that code, the row is
                        // stored but not returned by that read.
                        SupportDAL.AddParameter(cmd, "oarti", rm.ArtPrelevato.CodiceInterno);
                        SupportDAL.AddParameter(cmd, "ctipo_dmaga", rm.MagDiPrelievo.TipoMagazzino);
                        SupportDAL.AddParameter(cmd, "cmaga", rm.MagDiPrelievo.CodiceMagazzino);
                        SupportDAL.AddParameter(cmd, "qmoma", rm.Qta);
                        SupportDAL.AddParameter(cmd, "btipo_dmate", rm.Tipo);
                        SupportDAL.AddParameter(cmd, "avalo_dmate", rm.Valore);
                        SupportDAL.AddParameter(cmd, "ctipo_dcdcx", rm.CdC.Tipo);
                        SupportDAL.AddParameter(cmd, "ccdcx", rm.CdC.Codice);
                        SupportDAL.AddParameter(cmd, "calle", String.Empty);
                        SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                        SupportDAL.AddParameter(cmd, "ctipo_dlott", rm.LottoPrelevato.TipoLotto);
                        SupportDAL.AddParameter(cmd, "clott", rm.LottoPrelevato.CodiceLotto);
                        SupportDAL.AddParameter(cmd, "cmatr", rm.CodiceMatricola);
                        SupportDAL.AddParameter(cmd, "bgara_dmate", rm.IsInGaranzia);
                        SupportDAL.AddParameter(cmd, "binte_sescl", rm.IsEsclusoDaIntervento);
                        SupportDAL.AddParameter(cmd, "bforf", rm.IsForfait);
                        SupportDAL.AddParameter(cmd, "tmate", rm.Descrizione);
                        // PkDocScarico has no null branch, unlike the DDT reference below, so all
                        // three of its parts are always written.
                        SupportDAL.AddParameter(cmd, "ccaus_sscar", rm.PkDocScarico.CausaleDocumento);
                        SupportDAL.AddParameter(cmd, "ycale_dscar", rm.PkDocScarico.AnnoDocumento);
                        SupportDAL.AddParameter(cmd, "nprot_dscar", rm.PkDocScarico.NumeroDocumento);

                        // The DDT line reference is optional: a null key, or one whose
                        // NumeroDocumento is 0, stores an empty causale and nulls for year, number
                        // and row; a reference such as year Y, number 12, row 3 is stored as
                        // given. Only a stored reference lets GetListaRigheDDT count this row's
                        // QMOMA against that DDT line, since its joins compare these four columns.
                        if (rm.PkRigaDDTDiRiferimento == null || rm.PkRigaDDTDiRiferimento.NumeroDocumento == 0)
                        {
                            SupportDAL.AddParameter(cmd, "ccaus_sbocl", String.Empty);
                            SupportDAL.AddParameter(cmd, "ycale_dbocl", (int?)null);
                            SupportDAL.AddParameter(cmd, "nprot_dbocl", (int?)null);
                            SupportDAL.AddParameter(cmd, "nriga_dbocl", (int?)null);
                        }
                        else
                        {
                            SupportDAL.AddParameter(cmd, "ccaus_sbocl", rm.PkRigaDDTDiRiferimento.CausaleDocumento);
                            SupportDAL.AddParameter(cmd, "ycale_dbocl", rm.PkRigaDDTDiRiferimento.AnnoDocumento);
                            SupportDAL.AddParameter(cmd, "nprot_dbocl", rm.PkRigaDDTDiRiferimento.NumeroDocumento);
                            SupportDAL.AddParameter(cmd, "nriga_dbocl", rm.PkRigaDDTDiRiferimento.NumeroRiga);
                        }

                    cmd.ExecuteNonQuery();
            }        
        }

        /// <summary>
        /// Rewrites the A_MYASINMA row with the same key, the same non-null requirements and the
        /// same DDT-reference handling as InsertRigaMateriale; clearing the reference on the object
        /// also clears the four stored columns.
        /// </summary>
        public void UpdateRigaMateriale(RigaMateriale rm)
        {
            string sqlStatement =
                    @"UPDATE A_MYASINMA 
                    SET
                        OARTI       = @oarti
                        ,CTIPO_DMAGA = @ctipo_dmaga
                        ,CMAGA       = @cmaga
                        ,QMOMA       = @qmoma
                        ,BTIPO_DMATE = @btipo_dmate
                        ,AVALO_DMATE = @avalo_dmate
                        ,CTIPO_DCDCX = @ctipo_dcdcx
                        ,CCDCX       = @ccdcx
                        ,CALLE       = @calle
                        ,CUSER       = @cuser
                        ,DAGGI       = DATETIME('NOW', 'LOCALTIME') 
                        ,CTIPO_DLOTT = @ctipo_dlott
                        ,CLOTT       = @clott
                        ,CMATR       = @cmatr
                        ,BGARA_DMATE = @bgara_dmate
                        ,BINTE_SESCL = @binte_sescl
                        ,BFORF       = @bforf
                        ,TMATE       = @tmate
                        ,CCAUS_SSCAR = @ccaus_sscar
                        ,YCALE_DSCAR = @ycale_dscar
                        ,NPROT_DSCAR = @nprot_dscar
                        ,CCAUS_SBOCL = @ccaus_sbocl  
                        ,YCALE_DBOCL = @ycale_dbocl
                        ,NPROT_DBOCL = @nprot_dbocl
                        ,NRIGA_DBOCL = @nriga_dbocl  
                    WHERE
                        CSOCI        = @csoci
                        AND OELEN       = @oelen
                        AND NPROG_IELEN = @nprog_ielen
                        AND NRIGA_DINTE = @nriga_dinte";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                        SupportDAL.AddParameter(cmd, "oelen", rm.IdElaborazione);
                        SupportDAL.AddParameter(cmd, "nprog_ielen", rm.ProgressivoElaborazione);
                        SupportDAL.AddParameter(cmd, "nriga_dinte", rm.IdRiga);
                        SupportDAL.AddParameter(cmd, "oarti", rm.ArtPrelevato.CodiceInterno);
                        SupportDAL.AddParameter(cmd, "ctipo_dmaga", rm.MagDiPrelievo.TipoMagazzino);
                        SupportDAL.AddParameter(cmd, "cmaga", rm.MagDiPrelievo.CodiceMagazzino);
                        SupportDAL.AddParameter(cmd, "qmoma", rm.Qta);
                        SupportDAL.AddParameter(cmd, "btipo_dmate", rm.Tipo);
                        SupportDAL.AddParameter(cmd, "avalo_dmate", rm.Valore);
                        SupportDAL.AddParameter(cmd, "ctipo_dcdcx", rm.CdC.Tipo);
                        SupportDAL.AddParameter(cmd, "ccdcx", rm.CdC.Codice);
                        SupportDAL.AddParameter(cmd, "calle", String.Empty);
                        SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);
                        SupportDAL.AddParameter(cmd, "ctipo_dlott", rm.LottoPrelevato.TipoLotto);
                        SupportDAL.AddParameter(cmd, "clott", rm.LottoPrelevato.CodiceLotto);
                        SupportDAL.AddParameter(cmd, "cmatr", rm.CodiceMatricola);
                        SupportDAL.AddParameter(cmd, "bgara_dmate", rm.IsInGaranzia);
                        SupportDAL.AddParameter(cmd, "binte_sescl", rm.IsEsclusoDaIntervento);
                        SupportDAL.AddParameter(cmd, "bforf", rm.IsForfait);
                        SupportDAL.AddParameter(cmd, "tmate", rm.Descrizione);
                        SupportDAL.AddParameter(cmd, "ccaus_sscar", rm.PkDocScarico.CausaleDocumento);
                        SupportDAL.AddParameter(cmd, "ycale_dscar", rm.PkDocScarico.AnnoDocumento);
                        SupportDAL.AddParameter(cmd, "nprot_dscar", rm.PkDocScarico.NumeroDocumento);

                        if (rm.PkRigaDDTDiRiferimento == null || rm.PkRigaDDTDiRiferimento.NumeroDocumento == 0)
                        {
                            SupportDAL.AddParameter(cmd, "ccaus_sbocl", String.Empty);
                            SupportDAL.AddParameter(cmd, "ycale_dbocl", (int?)null);
                            SupportDAL.AddParameter(cmd, "nprot_dbocl", (int?)null);
                            SupportDAL.AddParameter(cmd, "nriga_dbocl", (int?)null);
                        }
                        else
                        {
                            SupportDAL.AddParameter(cmd, "ccaus_sbocl", rm.PkRigaDDTDiRiferimento.CausaleDocumento);
                            SupportDAL.AddParameter(cmd, "ycale_dbocl", rm.PkRigaDDTDiRiferimento.AnnoDocumento);
                            SupportDAL.AddParameter(cmd, "nprot_dbocl", rm.PkRigaDDTDiRiferimento.NumeroDocumento);
                            SupportDAL.AddParameter(cmd, "nriga_dbocl", rm.PkRigaDDTDiRiferimento.NumeroRiga);
                        }

                    cmd.ExecuteNonQuery();
            }       
        }

        /// <summary>
        /// Removes one A_MYASINMA row by its full key; from then on its quantity no longer counts
        /// in the totals of GetListaRigheDDT.
        /// </summary>
        public void DeleteRigaMateriale(int IdElaborazione
                                    , int ProgressivoElaborazione
                                    , int? IdRiga)
        {
            string sqlStatement =
                    @"DELETE FROM A_MYASINMA 
                    WHERE
                        CSOCI        = @csoci
                        AND OELEN       = @oelen
                        AND NPROG_IELEN = @nprog_ielen
                        AND NRIGA_DINTE = @nriga_dinte";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_dinte", IdRiga);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Cerco ddt a partire da una chiamata
        /// (mi serviranno per lookup materiali)
        /// </summary>
        public List<TestataDocumento> GetListaTestateDDTFromChiamata(string IdChiamata)
        {
            List<TestataDocumento> lista = new List<TestataDocumento>();

            string Clausola = String.Empty;

            // Starts from the call's OCHIA, takes its document key, follows MYBCXCHI to each
            // linked DDT header in MYBOCLTE and joins that header's lines in MYBOCLRI. A header
            // with no lines drops out because every join is inner. NRIGH is the joined-row count
            // per header: a header with four lines, linked once, reports 4.
            string sqlStatement =
                @"SELECT 
                            BCT.CCAUS_SDOCU
                           ,BCT.YCALE
                           ,BCT.NPROT_DDOCU
                           ,BCT.DREGI_DDOCU
                           ,COUNT(*)  AS NRIGH
                        FROM
                            MYASCHIA CHI
                           ,MYBCXCHI DXC
                           ,MYBOCLTE BCT
                           ,MYBOCLRI BCR
                        WHERE
                            CHI.CSOCI = @csoci
                        AND CHI.OCHIA = @ochia
                        AND DXC.CSOCI = CHI.CSOCI
                        AND DXC.CCAUS_SCHIA = CHI.CCAUS_SDOCU
                        AND DXC.YCALE_DCHIA = CHI.YCALE
                        AND DXC.NPROT_DCHIA = CHI.NPROT_DDOCU
                        AND BCT.CSOCI = DXC.CSOCI
                        AND BCT.CCAUS_SDOCU = DXC.CCAUS_SBOCL
                        AND BCT.YCALE = DXC.YCALE_DBOCL
                        AND BCT.NPROT_DDOCU = DXC.NPROT_DBOCL
                        AND BCR.CSOCI = BCT.CSOCI
                        AND BCR.CCAUS_SDOCU = BCT.CCAUS_SDOCU
                        AND BCR.YCALE = BCT.YCALE
                        AND BCR.NPROT_DDOCU = BCT.NPROT_DDOCU
                        GROUP BY
                            BCT.CCAUS_SDOCU
                           ,BCT.YCALE
                           ,BCT.NPROT_DDOCU
                           ,BCT.DREGI_DDOCU
                        ORDER BY
                            BCT.CCAUS_SDOCU
                           ,BCT.YCALE
                           ,BCT.NPROT_DDOCU
                           ,BCT.DREGI_DDOCU";

            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ochia", IdChiamata);

                using (SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    // Ordinals are resolved once before the loop, so each row is then read by
                    // index instead of by column name.
                    Int32 iCCAUS_SDOCU = rd.GetOrdinal("CCAUS_SDOCU");
                    Int32 iYCALE = rd.GetOrdinal("YCALE");
                    Int32 iNPROT_DDOCU = rd.GetOrdinal("NPROT_DDOCU");
                    Int32 iDREGI_DDOCU = rd.GetOrdinal("DREGI_DDOCU");
                    Int32 iNRIGH = rd.GetOrdinal("NRIGH");

                    // Each reader row becomes one TestataDocumento; when the call has no linked
                    // headers the empty list is returned.
                    while (rd.Read())
                    {
                        TestataDocumento docDDT = new TestataDocumento();
                        // Only the key, the registration date and the line count are filled here;
                        // other TestataDocumento members are not set by this method.
                        docDDT.PkDocDefinitivo.CausaleDocumento = SQLUtility.GetString(rd[iCCAUS_SDOCU], false);
                        docDDT.PkDocDefinitivo.AnnoDocumento = SQLUtility.GetInt(rd[iYCALE]);
                        docDDT.PkDocDefinitivo.NumeroDocumento = SQLUtility.GetInt(rd[iNPROT_DDOCU]);
                        docDDT.DataRegistrazione = SQLUtility.GetDateTime(rd[iDREGI_DDOCU]);
                        docDDT.NrRighe = SQLUtility.GetInt(rd[iNRIGH]);
                        lista.Add(docDDT);
                    }

                    rd.Dispose();
                }
            }

            return lista;
        }
        /// <summary>
        /// Cerco righe ddt a partire da un ddt
        /// </summary>
        public List<RigaDDT> GetListaRigheDDT(ChiaveDocumento PkDDT, int IdElaborazione, int ProgressivoElaborazione, int IdRiga, string IdIntervento)
        {
          // Returns the lines of DDT PkDDT, each with the quantity already used by material rows,
          // leaving out the MYASINMA rows whose OINTE equals IdIntervento and the single
          // A_MYASINMA row identified by IdElaborazione, ProgressivoElaborazione and IdRiga. Lines
          // are returned sorted by IdRiga.
          List<RigaDDT> lista = new List<RigaDDT>();

          // RIG is each line of the DDT. IND left-joins MYASINMA rows that reference the line
          // through the four _DBOCL columns and belong to another OINTE; INT left-joins A_MYASINMA
          // rows that reference it, except the one matching @csoci, @oelen, @nprog_ielen and
          // @nriga_dinte. A line whose article is not in MYARTMAG with BDELE 'S', or whose
          // CTIPO_DRIGD has no MYTPRIGD row, is dropped.
          string sqlStatement =
              @"SELECT
                                     RIG.NRIGA_DDOCU
                                    ,ART.CARTI
                                    ,ART.TARTI
                                    ,RIG.OARTI
                                    ,RIG.CUNMI_DMAGA
                                    ,RIG.QMOMA_DDOCU
                                    ,RIG.CTIPO_DLOTT
                                    ,RIG.CLOTT
                                    ,RIG.CTIPO_DRIGD
                                    ,TPR.BTIPO_DRIGD
                                    ,TPR.BTIPO_DMERC
                                    ,SUM(  CASE WHEN IFNULL(INT.BTIPO_DMATE, '0') = 'S' THEN 1 ELSE 0 END * IFNULL(INT.QMOMA, 0)
                                         + CASE WHEN IFNULL(IND.BTIPO_DMATE, '0') = 'S' THEN 1 ELSE 0 END * IFNULL(IND.QMOMA, 0)
                                        ) AS QUSAT
                                    ,SUM(  CASE WHEN IFNULL(INT.BTIPO_DMATE, '0') = 'R' THEN 1 ELSE 0 END * IFNULL(INT.QMOMA, 0)
                                         + CASE WHEN IFNULL(IND.BTIPO_DMATE, '0') = 'R' THEN 1 ELSE 0 END * IFNULL(IND.QMOMA, 0)
                                        ) AS QUSAT_XRESO
                                    ,SUM(  CASE WHEN IFNULL(INT.BTIPO_DMATE, '0') = 'N' THEN 1 ELSE 0 END * IFNULL(INT.QMOMA, 0)
                                         + CASE WHEN IFNULL(IND.BTIPO_DMATE, '0') = 'N' THEN 1 ELSE 0 END * IFNULL(IND.QMOMA, 0)
                                        ) AS QUSAT_XNCON
                                    ,SUM(  CASE WHEN IFNULL(INT.BTIPO_DMATE, '0') = 'G' THEN 1 ELSE 0 END * IFNULL(INT.QMOMA, 0)
                                         + CASE WHEN IFNULL(IND.BTIPO_DMATE, '0') = 'G' THEN 1 ELSE 0 END * IFNULL(IND.QMOMA, 0)
                                        ) AS QUSAT_XGUAS
                                FROM
                                    MYBOCLRI RIG
                                    LEFT OUTER JOIN MYASINMA IND ON (    IND.CSOCI = RIG.CSOCI
                                                                    AND IND.CCAUS_SBOCL = RIG.CCAUS_SDOCU
                                                                    AND IND.YCALE_DBOCL = RIG.YCALE
                                                                    AND IND.NPROT_DBOCL = RIG.NPROT_DDOCU
                                                                    AND IND.NRIGA_DBOCL = RIG.NRIGA_DDOCU                                                                               
                                                                    AND IND.OINTE != @ointe
                                                                    )
                                    LEFT OUTER JOIN A_MYASINMA INT ON (    INT.CSOCI = RIG.CSOCI
                                                                        AND INT.CCAUS_SBOCL = RIG.CCAUS_SDOCU
                                                                        AND INT.YCALE_DBOCL = RIG.YCALE
                                                                        AND INT.NPROT_DBOCL = RIG.NPROT_DDOCU
                                                                        AND INT.NRIGA_DBOCL = RIG.NRIGA_DDOCU                                                                               
                                                                        AND NOT (    INT.CSOCI = @csoci
                                                                                AND INT.OELEN = @oelen
                                                                                AND INT.NPROG_IELEN = @nprog_ielen
                                                                                AND INT.NRIGA_DINTE = @nriga_dinte
                                                                                )
                                                                    )                                                                              
                                    ,MYARTMAG ART
                                    ,MYTPRIGD TPR
                                WHERE  
                                    RIG.CSOCI = @csoci
                                AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                AND RIG.YCALE = @ycale
                                AND RIG.NPROT_DDOCU = @nprot_ddocu
                                AND TPR.CSOCI = RIG.CSOCI
                                AND TPR.CTIPO_DRIGD = RIG.CTIPO_DRIGD
                                AND ART.CSOCI = RIG.CSOCI
                                AND ART.OARTI = RIG.OARTI
                                AND ART.BDELE = 'S'
                                GROUP BY
                                    RIG.NRIGA_DDOCU
                                    ,ART.CARTI
                                    ,ART.TARTI
                                    ,RIG.OARTI
                                    ,RIG.CUNMI_DMAGA
                                    ,RIG.QMOMA_DDOCU
                                    ,RIG.CTIPO_DLOTT
                                    ,RIG.CLOTT
                                    ,RIG.CTIPO_DRIGD
                                    ,TPR.BTIPO_DRIGD
                                    ,TPR.BTIPO_DMERC";

          using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                     sqlStatement, SQLiteSingleConnection.GetConnection
                                                             (this.Ambiente.SQLiteConnectionString)))
          {
              SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
              SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDDT.CausaleDocumento);
              SupportDAL.AddParameter(cmd, "ycale", PkDDT.AnnoDocumento);
              SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDDT.NumeroDocumento);
              // @ointe feeds the IND exclusion, so a MYASINMA row of this same intervention is
              // never counted in the totals.
              SupportDAL.AddParameter(cmd, "ointe", IdIntervento);
              // These four values identify the single A_MYASINMA row left out of INT; every other
              // A_ row referencing the line counts, including other rows of the same intervention.
              SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
              SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
              SupportDAL.AddParameter(cmd, "nriga_dinte", IdRiga);


              // The reader comes straight from cmd.ExecuteReader here, not from
              // SupportDAL.GetSQLiteDataReader as in the other methods.
              using (SqliteDataReader rd = cmd.ExecuteReader())
              {
                  Int32 iNRIGA_DDOCU = rd.GetOrdinal("NRIGA_DDOCU");
                  Int32 iCARTI = rd.GetOrdinal("CARTI");
                  Int32 iTARTI = rd.GetOrdinal("TARTI");
                  Int32 iOARTI = rd.GetOrdinal("OARTI");
                  Int32 iCUNMI_DMAGA = rd.GetOrdinal("CUNMI_DMAGA");
                  Int32 iQMOMA_DDOCU = rd.GetOrdinal("QMOMA_DDOCU");
                  Int32 iCTIPO_DLOTT = rd.GetOrdinal("CTIPO_DLOTT");
                  Int32 iCLOTT = rd.GetOrdinal("CLOTT");
                  Int32 iCTIPO_DRIGD = rd.GetOrdinal("CTIPO_DRIGD");
                  Int32 iBTIPO_DRIGD = rd.GetOrdinal("BTIPO_DRIGD");
                  Int32 iBTIPO_DMERC = rd.GetOrdinal("BTIPO_DMERC");
                 
                  // Each QUSAT column sums the QMOMA of joined rows whose BTIPO_DMATE has one
                  // letter: 'S' for QUSAT, 'R' for QUSAT_XRESO, 'N' for QUSAT_XNCON, 'G' for
                  // QUSAT_XGUAS. IFNULL turns an unmatched side into 0, so an unused line reports
                  // 0 in all four. Example: one other intervention's MYASINMA row with 'S' and
                  // quantity 2 and one A_ row with 'R' and quantity 1 give QUSAT 2 and QUSAT_XRESO
                  // 1.
                  Int32 iQUSAT = rd.GetOrdinal("QUSAT");
                  Int32 iQUSAT_XRESO = rd.GetOrdinal("QUSAT_XRESO");
                  Int32 iQUSAT_XNCON = rd.GetOrdinal("QUSAT_XNCON");
                  Int32 iQUSAT_XGUAS = rd.GetOrdinal("QUSAT_XGUAS");

                  while (rd.Read())
                  {
                      RigaDDT rdt = new RigaDDT();
                      rdt.IdRiga = SQLUtility.GetInt(rd[iNRIGA_DDOCU]);
                      rdt.art.Codice = SQLUtility.GetString(rd[iCARTI], false);
                      rdt.art.Descrizione = SQLUtility.GetString(rd[iTARTI], false);
                      rdt.art.CodiceInterno = SQLUtility.GetString(rd[iOARTI], false);
                      rdt.art.UM = SQLUtility.GetString(rd[iCUNMI_DMAGA], false);
                      rdt.QuantitaImputata = SQLUtility.GetDecimalWithNulleq0(rd[iQMOMA_DDOCU]);
                      rdt.LottoSelezionato.TipoLotto = SQLUtility.GetString(rd[iCTIPO_DLOTT], false);
                      rdt.LottoSelezionato.CodiceLotto = SQLUtility.GetString(rd[iCLOTT], false);
                      rdt.TipoRiga = SQLUtility.GetString(rd[iCTIPO_DRIGD], false);
                      rdt.FlagTipoRiga = SQLUtility.GetString(rd[iBTIPO_DRIGD], false);
                      rdt.FlagTipoMerce = SQLUtility.GetString(rd[iBTIPO_DMERC], false);

                      rdt.QtaUtilizzata = SQLUtility.GetDecimalWithNulleq0(rd[iQUSAT]);
                      rdt.QtaUtilizzataXReso = SQLUtility.GetDecimalWithNulleq0(rd[iQUSAT_XRESO]);
                      rdt.QtaUtilizzataXNonConforme = SQLUtility.GetDecimalWithNulleq0(rd[iQUSAT_XNCON]);
                      rdt.QtaUtilizzataXGuasto = SQLUtility.GetDecimalWithNulleq0(rd[iQUSAT_XGUAS]);

                      lista.Add(rdt);
                  }

                  rd.Dispose();
                  cmd.Dispose();

                  if (lista != null)
                  {
                      // The SQL has no ORDER BY, so the list is sorted by IdRiga in memory after
                      // reading; OrderBy is stable, so lines with equal IdRiga keep reader order.
                      lista = lista.OrderBy(x => x.IdRiga).ToList();
                  }
              }
          }

          return lista;
        }
        #endregion


        #region Costi
        /// <summary>
        /// Restituisce la lista dei tipi di spesa di uso abituale
        /// </summary>
        public List<CoppiaValori> GetListaTipiCosto()
        {
            List<CoppiaValori> lista = new List<CoppiaValori>();

            string Clausola = String.Empty;

            // Lists MYASCO01 types with BATTI 'S', each joined to its MYASCO02 tariffs, so a type
            // with no tariff drops out. NRIGH counts the type's tariffs and NRRIG_DOREX those with
            // BTIPO_DCOST 'O': a type with three tariffs, one of them 'O', reports 3 and 1. Rows
            // come ordered by NORDI_SPRES.
            string sqlStatement =
                @"SELECT 
                            AN1.CTIPO_DSPES
                           ,AN1.TTIPO_DSPES
                           ,AN1.NORDI_SPRES
                           ,COUNT(*)  AS NRIGH
                           ,SUM(CASE
                                    WHEN AN2.BTIPO_DCOST = 'O' THEN 1
                                    ELSE 0
                                END) AS NRRIG_DOREX
                                    
                        FROM
                            MYASCO01 AN1
                           ,MYASCO02 AN2
                        WHERE
                            AN1.CSOCI = @csoci
                        AND AN1.BATTI = 'S'
                        AND AN2.CSOCI = AN1.CSOCI
                        AND AN2.CTIPO_DSPES = AN1.CTIPO_DSPES
                        GROUP BY
                            AN1.CTIPO_DSPES
                           ,AN1.TTIPO_DSPES
                           ,AN1.NORDI_SPRES
                        ORDER BY
                            AN1.NORDI_SPRES";

            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                using (SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    Int32 iCTIPO_DSPES = rd.GetOrdinal("CTIPO_DSPES");
                    Int32 iTTIPO_DSPES = rd.GetOrdinal("TTIPO_DSPES");
                    Int32 iNORDI_SPRES = rd.GetOrdinal("NORDI_SPRES");
                    Int32 iNRIGH = rd.GetOrdinal("NRIGH");
                    Int32 iNRRIG_DOREX = rd.GetOrdinal("NRRIG_DOREX");


                    while (rd.Read())
                    {
                        CoppiaValori ts = new CoppiaValori();
                        ts.Codice = SQLUtility.GetString(rd[iCTIPO_DSPES], false);
                        ts.Descrizione = SQLUtility.GetString(rd[iTTIPO_DSPES], false);
                        // NORDI_SPRES, which also orders the list, becomes LivelloDiPreferenza;
                        // the two counts become NrSottoElementi and NrElementiDiUnCertoTipo.
                        ts.LivelloDiPreferenza = SQLUtility.GetInt(rd[iNORDI_SPRES]);
                        ts.NrSottoElementi = SQLUtility.GetInt(rd[iNRIGH]);
                        ts.NrElementiDiUnCertoTipo = SQLUtility.GetInt(rd[iNRRIG_DOREX]);
                        lista.Add(ts);
                    }

                    rd.Dispose();
                    cmd.Dispose();
                }
            }

            return lista;
        }
        /// <summary>
        /// Restituisce la lista delle tariffe per un dato tipo di spesa
        /// </summary>
        public List<TariffaDiSpesa> GetListaTariffe(string TipoCosto)
        {
            List<TariffaDiSpesa> lista = new List<TariffaDiSpesa>();

            string Clausola = String.Empty;

            // Returns all MYASCO02 tariffs of one type ordered by tariff code; these are the rows
            // GetListaCosti joins as TAR and GetListaTipiCosto counts.
            string sqlStatement =
                @"SELECT 
                            AN1.CTIPO_DSPES
                            ,AN1.CTARI_DSPES
                            ,AN1.SUTIL
                            ,AN1.TTARI_DSPES
                            ,AN1.FUTIL
                            ,AN1.APREZ
                            ,AN1.QSPES_DDEFA
                            ,AN1.BMODI_DSPES
                            ,AN1.AIMPO_DDEFA
                            ,AN1.BMODI_DIMPO
                            ,AN1.BTIPO_DCOST
                            ,AN1.BTIPO_DATTI
                            ,AN1.TNOTA
                            ,AN1.OARTI
                        FROM
                            MYASCO02 AN1
                        WHERE
                            AN1.CSOCI = @csoci
                        AND AN1.CTIPO_DSPES = @ctipo_dspes
                        ORDER BY
                            AN1.CTARI_DSPES";

            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dspes", TipoCosto);

                lista = Common.AssistenzaTecnica.GetListaTariffe(SupportDAL.GetSQLiteDataReader(cmd));
            }

            return lista;
        }

        /// <summary>
        /// Restituisce il codice del tipo di spesa associato all'utente
        /// </summary>
        public string GetCodiceTipoCostoXUtente(string CodiceInternoUtente)
        {
            string Codice = String.Empty;

            string Clausola = String.Empty;

            // Reads CTIPO_DSPES_O from MYRPXUTE for the given user code within the current
            // company.
            string sqlStatement =
                @"SELECT 
                            ANA.CTIPO_DSPES_O
                        FROM
                            MYRPXUTE ANA
                        WHERE
                            ANA.CSOCI = @csoci
                        AND ANA.CUSER = @cuser";

            SupportDAL.AccodaSQLStatement(ref sqlStatement, Clausola);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                       sqlStatement, SQLiteSingleConnection.GetConnection
                                                               (this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cuser", CodiceInternoUtente);

                using (SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    // Returns the first row's value when any row exists and the empty string
                    // otherwise. With no ORDER BY, which row comes first among several is left to
                    // SQLite.
                    if (rd.HasRows)
                    {
                        rd.Read();
                        Codice = SQLUtility.GetString(rd["CTIPO_DSPES_O"], false);
                    }

                    rd.Dispose();
                    cmd.Dispose();
                }
            }

            return Codice;
        }
        #endregion


        #region Funzioni al di fuori delle viste
        /// <summary>
        /// Imposta lo stato di un intervento facendo cose simili a quanto avvine in BMS (per ora)
        /// </summary>
        public void SetStatoInoltro(int IdElaborazione
                                   , int ProgressivoElaborazione
                                   , InfoInoltroRecord ii)
        {
            // Writes the InfoInoltroRecord fields into the NSTAT_DINOL group of the A_MYASINTE row
            // for the pair, plus CSTAT_DELAB from StatoElaborazione, and refreshes DAGGI while
            // leaving CUSER unchanged. NSTAT_DINOL is the value GetListaInterventiLocali compares
            // with 99, so setting it to 99 moves the row from the false list to the true list.
            string sqlStatement =
                @"UPDATE    A_MYASINTE
                    SET
                         DAGGI        = DATETIME('NOW', 'LOCALTIME')         
                        ,NSTAT_DINOL  = @nstat_dinol   
                        ,DINIZ_DINOL  = @diniz_dinol   
                        ,DFINE_DINOL  = @dfine_dinol   
                        ,BANNU_DINOL  = @bannu_dinol   
                        ,BERRO_DINOL  = @berro_dinol   
                        ,TERRO_DINOL  = @terro_dinol   
                        ,OELEN_DBMSX  = @oelen_dbmsx   
                        ,NPROG_IELEN_B= @nprog_ielen_b  
                        ,CSTAT_DELAB  = @cstat_delab
                    WHERE 
                        CSOCI         = @csoci         
                    AND OELEN        = @oelen         
                    AND NPROG_IELEN  = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nstat_dinol", ii.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", ii.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", ii.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", ii.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", ii.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", ii.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "oelen_dbmsx", ii.IdElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "nprog_ielen_b", ii.ProgressivoElaborazioneBMS);
                SupportDAL.AddParameter(cmd, "cstat_delab", ii.StatoElaborazione);      

                cmd.ExecuteNonQuery();
            }       
        }
        /// <summary>
        /// Imposta la firma del cliente per un Intervento
        /// </summary>
        public void SetFirmaIntervento(int IdElaborazione
                                     , int ProgressivoElaborazione
                                     , Byte[] FirmaCliente)
        {
            // Stores the signature bytes in LALLE_DFIRM of the A_MYASINTE row for the pair and
            // refreshes DAGGI; GetFirmaIntervento reads the same column back.
            string sqlStatement =
                @"UPDATE    A_MYASINTE
                    SET
                         DAGGI        = DATETIME('NOW', 'LOCALTIME')         
                        ,LALLE_DFIRM  = @lalle_dfirm
                    WHERE 
                        CSOCI         = @csoci         
                    AND OELEN        = @oelen         
                    AND NPROG_IELEN  = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "lalle_dfirm", FirmaCliente);

                cmd.ExecuteNonQuery();
            }       
        }
        /// <summary>
        /// Ottiene la firma del cliente rlativa ad un Intervento
        /// </summary>
        public Byte[] GetFirmaIntervento(int IdElaborazione
                                       , int ProgressivoElaborazione)
        {
            // Stays null both when no row matches and when the column holds NULL.
            Byte[] firma = null;

            string sqlStatement =
                @"SELECT
                      LALLE_DFIRM
				  FROM
                      A_MYASINTE
                      WHERE 
                          CSOCI         = @csoci         
                       AND OELEN        = @oelen         
                       AND NPROG_IELEN  = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);

                using (SqliteDataReader rd = SupportDAL.GetSQLiteDataReader(cmd))
                {
                    if (rd.HasRows)
                    {
                        rd.Read();
                        Object valoreFirma = rd[0];

                        // A row with no stored signature gives DBNull, which is handled like an
                        // absent row.
                        if (valoreFirma == null || valoreFirma == System.DBNull.Value)
                        {
                            firma = null;
                        }
                        else
                        {
                            // The direct cast expects the column to hold a blob; any other stored
                            // type makes it throw InvalidCastException.
                            firma = (Byte[])valoreFirma;
                        }
                    }

                    rd.Dispose();
                    cmd.Dispose();
                }
            }

            return firma;
        }
        /// <summary>
        /// Imposta il codice allegato per un gruppo di righe alla volta
        /// </summary>
        public void UpdateCodiceAllegatoForIntervento(InterventoAssTec intervento)
        {
            // Changes only CALLE; unlike the other A_MYASINTE updates it leaves DAGGI and CUSER as
            // they were. The InterventoAssTec supplies just the pair and CodiceAllegato.
            string sqlStatement =
                @"UPDATE    A_MYASINTE
                    SET
                        CALLE        = @calle 
                    WHERE 
                        CSOCI         = @csoci         
                    AND OELEN        = @oelen         
                    AND NPROG_IELEN  = @nprog_ielen";

           using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", intervento.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", intervento.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "calle", intervento.CodiceAllegato);

                cmd.ExecuteNonQuery();
            }       
        }
        /// <summary>
        /// Cancella un intervento.
        /// Attualmente richiamata solo quando si fa annulla ad un intervento nuovo
        /// </summary>
        public void DeleteIntervento(int IdElaborazione
                                   , int ProgressivoElaborazione)
        {
            // Removes only the A_MYASINTE row of the pair. Rows in A_MYASINOR, A_MYASINMA,
            // A_MYASCO03 and A_MYASINCL that share the same OELEN and NPROG_IELEN stay in place;
            // DeleteRigaCosto, DeleteRigaMateriale and DeleteCentriDiLavoro remove rows from three
            // of those tables.
            string sqlStatement =
                @"DELETE FROM A_MYASINTE
                    WHERE
                        CSOCI          = @csoci
                        AND OELEN         = @oelen
                        AND NPROG_IELEN   = @nprog_ielen";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                      sqlStatement
                                    , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);

                cmd.ExecuteNonQuery();
            }        
        }
        #endregion
    }
}
