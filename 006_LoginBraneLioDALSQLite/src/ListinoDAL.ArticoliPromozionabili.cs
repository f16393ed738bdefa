/*
 * Decides, from the local SQLite promotion tables, whether an article can take part in a
 * promotion, in one of three ways: against an order header with all header filters, against a
 * given list of promotion codes using only row targeting, or through the child articles of a
 * master article. Each method builds one SELECT 1 query and may append a channel fragment from
 * Listino.GetSqlXPromozioniXCanale. It then binds every placeholder on a command over the
 * connection from SQLiteSingleConnection and returns true when the reader has any row. All three
 * read the company code from Ambiente.UtenteCorrente, so both must be set before a call.
 */
using Mono.Data.Sqlite;
using System.Data;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Collections.Generic;
using Login.SQLite.Utility;
using System.Linq;
using Login.SQL.Utility;
using Login.BraneLio.DAL.Common;
using Articolo = Login.BraneLio.Entity.Articolo;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        #region Metodi

        /// <summary>
        /// Tells whether at least one active promotion row applies to this article for this order's
        /// header. A promotion header qualifies when its company, currency, validity window,
        /// customer target, role or user target, agent, price list and channel all match. A row
        /// qualifies when it targets the article by type, brand, group, sales discount category or
        /// code, or targets no article at all. Returns true as soon as the query yields any row.
        /// </summary>
        public bool IsPromozionabile(TestataOrdine to, Articolo art,bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            // Stays false unless the reader reports a row. Nothing is caught in this method, so a
            // failing query or a null entity surfaces as an exception rather than as false.
            bool isValido = false;
            // Within each targeting block of the query the branches are OR-ed, so a header that
            // sets several targets matches when any one of them fits. For example, a header with
            // CCATE_SATTI = 'X' and CANAG_SCLIE = 'C1' also applies to customer C2 when C2's
            // activity category is X. Likewise, a header naming role R and user U applies to every
            // user with role R.
            string strSQL = string.Empty;

            #region prima parte query
            // Every optional filter column is read through IFNULL(...,'0'), so NULL and '0' both
            // mean "no restriction". A rule that stores '0' as a real code can therefore never be
            // matched specifically.
            strSQL = @" SELECT
                                        1
                                    FROM
                                        MYPROMOT TES
                                       ,MYPROMOR RIG
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CVALU = @cvalu
                                    AND TES.BDELE = 'S'
                                    AND TES.CTIPO_DPROM NOT IN ('TIMSC', 'TPFIM','TQCOI','TVNAO','TMOSTSM','TMOSTGC','TMQXPRRI')
                                    AND (   TES.SUTIL IS NULL
                                         OR TES.SUTIL <= @dprzc_ddocu
                                        )
                                    AND (   TES.FUTIL IS NULL
                                         OR TES.FUTIL >= @dprzc_ddocu
                                        )
                                    AND (   (    IFNULL(TES.CCATE_SATTI, '0') = '0'
                                             AND IFNULL(TES.CCATE_SATTI, '0') = '0'
                                             AND IFNULL(TES.CCATE_SCLIE, '0') = '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = '0'
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CCATE_SATTI, '0') != '0'
                                             AND IFNULL(TES.CCATE_SATTI, '0') = @ccate_satti
                                            )
                                         OR (    IFNULL(TES.CCATE_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CCATE_SCLIE, '0') = @ccate_sclie
                                            )
                                         OR (    IFNULL(TES.CANAG_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = @canag_sclie
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CANAG_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CINDI_DCLIE, '0') != '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = @canag_sclie
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = @cindi_dclie
                                            )
                                       )
                                    AND RIG.CSOCI = TES.CSOCI
                                    AND RIG.CPROM = TES.CPROM
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD <> 'M'
                                    AND RIG.BTIPO_DRIGD <> 'O'
                                    AND (   IFNULL(RIG.OARTI, '0') = '0'
                                         OR RIG.OARTI = @oarti
                                        )
                                    AND NOT (RIG.CTIPO_DPROM = 'RPNVMFP' AND RIG.OARTI != @oarti)
                                    AND (   (    IFNULL(TES.CRULE_DPROM, '0') = '0'
                                             AND IFNULL(TES.CUSER_DPROM, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CRULE_DPROM, '0') != '0'
                                             AND IFNULL(TES.CRULE_DPROM, '0') = @crule_dprom
                                            )
                                         OR (    IFNULL(TES.CUSER_DPROM, '0') != '0'
                                             AND IFNULL(TES.CUSER_DPROM, '0') = @cuser_dprom
                                            )
                                        )
                                    AND (   (    IFNULL(RIG.CTIPO_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CGRUP_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = '0'
                                             AND IFNULL(RIG.OARTI, '0') = '0'
                                            )
                                         OR (    IFNULL(RIG.CTIPO_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CTIPO_DARTI, '0') = @ctipo_darti
                                            )
                                         OR (    IFNULL(RIG.CPREC_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = @cprec_darti
                                            )
                                         OR (    IFNULL(RIG.CGRUP_DARTI, '0') != '0'
                                             AND EXISTS (SELECT
                                                             1
                                                         FROM
                                                             MYARXGRU AXU
                                                         WHERE
                                                             AXU.CSOCI = RIG.CSOCI
                                                         AND AXU.CGRUP_DARTI = RIG.CGRUP_DARTI
                                                         AND AXU.OARTI = @oarti
                                                         AND AXU.BDELE = 'S'
                                                        )
                                            )
                                         OR (    IFNULL(RIG.OARTI, '0') != '0'
                                             AND IFNULL(RIG.OARTI, '0') = @oarti
                                            )
                                         OR (    IFNULL(RIG.CCATE_SSCVE, '0') != '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = @ccate_sscve
                                            )
                                        )
                                    AND (   NOT EXISTS (SELECT
						1
					        FROM
                                                    MYSOGXPR SXP
					    WHERE
                                                    SXP.CSOCI = TES.CSOCI
					    AND SXP.CPROM = TES.CPROM
                                                AND SXP.BTIPO_DSOGG = 'A'
					   )
			 OR EXISTS     (SELECT
                                                    1
					    FROM
                                                    MYSOGXPR SXP
					    WHERE
                                                    SXP.CSOCI = TES.CSOCI
					    AND SXP.CPROM = TES.CPROM
                                                AND SXP.BTIPO_DSOGG = 'A'
                                                AND SXP.CANAG_SAGEN = @canag_sagen
					   )
		    )
                                    AND (   NOT EXISTS (SELECT
						   1
					        FROM
                                                    MYSOGXPR SXP
					    WHERE
                                                    SXP.CSOCI = TES.CSOCI
					    AND SXP.CPROM = TES.CPROM
                                                AND (   SXP.BTIPO_DSOGG = 'C'
                                                     OR SXP.BTIPO_DSOGG = 'I'
						    )
					   )
			 OR EXISTS     (SELECT
                                                    1
					    FROM
                                                    MYSOGXPR SXP
					    WHERE
                                                    SXP.CSOCI = TES.CSOCI
					    AND SXP.CPROM = TES.CPROM
					    AND (   (     SXP.BTIPO_DSOGG = 'C'
                                                         AND SXP.CANAG_SCLIE = @canag_sclie
						        )
					 	 OR (    SXP.BTIPO_DSOGG = 'I'
                                                         AND SXP.CANAG_SCLIE = @canag_sclie
                                                         AND SXP.CINDI_DCLIE = @cindi_dclie
						        )                              
						    )
					   )
		    )
                                    AND (   NOT EXISTS (SELECT
						    1
					        FROM
                                                    MYLISXPR LXP
					    WHERE
                                                    LXP.CSOCI = TES.CSOCI
					    AND LXP.CPROM = TES.CPROM
                                                AND LXP.BESCL_OINCL = 'N'
					   )
			 OR EXISTS     (SELECT
                                                    1
					    FROM
                                                    MYLISXPR LXP
					    WHERE
                                                    LXP.CSOCI = TES.CSOCI
					    AND LXP.CPROM = TES.CPROM
                                                AND LXP.BESCL_OINCL = 'N'
                                                AND LXP.CTIPO_DLIST = @ctipo_dlist
                                                AND LXP.CLIST = @clist
					   )
		    )                                        
                                    AND NOT EXISTS (SELECT
						1
					FROM
                                                MYLISXPR LXP
					WHERE
                                                LXP.CSOCI = TES.CSOCI
					AND LXP.CPROM = TES.CPROM
                                            AND LXP.BESCL_OINCL = 'S'
					AND LXP.CTIPO_DLIST = @ctipo_dlist
                                            AND LXP.CLIST = @clist
                                                        
				   )
AND (   IFNULL(RIG.NIMBA, 0) = 0
      OR (
            EXISTS (SELECT
                        1
                    FROM
                        MYIMBART IMB
                    WHERE
                        IMB.CSOCI =@csoci
                    AND IMB.NIMBA_DARTI = RIG.NIMBA 
                    AND IMB.OARTI = @oarti
                    )
          )
    )";
            #endregion

            // The channel filter is built for alias "TES", so it must stay in step with the header
            // alias used in the query text above.
            string sqlPromozioniXCanale = Login.BraneLio.DAL.Common.Listino.GetSqlXPromozioniXCanale(isAbilitatePromozioniXCanale, listaCanali, "TES");

            // An empty channel fragment leaves the query unchanged, and promotions are then not
            // filtered by channel.
            if (!string.IsNullOrEmpty(sqlPromozioniXCanale))
            {
                // strSQL is passed by ref, so the extended text replaces the query built above.
                // The fragment lands after the packaging condition, at the end of the WHERE
                // clause, where TES is in scope.
                SQLUtility.AccodaSQLStatement(ref strSQL, sqlPromozioniXCanale);
            }

            // This using block disposes only the command. The connection comes from
            // SQLiteSingleConnection.GetConnection and is not disposed by this method.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The company code is bound once but is used both for TES.CSOCI and for the
                // MYIMBART packaging lookup. Rows, subjects, price lists and group links follow
                // the header's company through their own CSOCI joins.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // PagamentoDoc and its currency are read without null checks, so both must be set.
                // TES.CVALU is compared by plain equality with no IFNULL, so a header with no
                // currency never matches, and an order in another currency never picks up the
                // promotion.
                SupportDAL.AddParameter(command, "cvalu", to.PagamentoDoc.ValutaModalitaDiPagamento.Codice);
                // Only the date part is passed, so a promotion whose SUTIL or FUTIL falls on the
                // pricing day still matches whatever the time of day. For example, a pricing time
                // of 15:30 on day D compares as midnight of D.
                SupportDAL.AddParameter(command, "dprzc_ddocu", to.DataPrezzatura.Date);
                // These four customer values feed the header's customer branches, and ClienteDoc
                // and IndirizzoDoc must be non-null. For example, a header naming customer C1 with
                // no address matches an order for C1 at any address. If the header also names
                // address D2, only orders whose IndirizzoDoc.Codice is D2 match.
                SupportDAL.AddParameter(command, "ccate_satti", to.ClienteDoc.CategoriaAttivita);
                SupportDAL.AddParameter(command, "ccate_sclie", to.ClienteDoc.CategoriaScontoCliente);
                // @canag_sclie is reused by the subject filter. Once a promotion has any 'C' or
                // 'I' rows in MYSOGXPR, the customer must appear in a 'C' row, or in an 'I' row
                // together with the order's address code. A promotion with no such rows is not
                // restricted by subject.
                SupportDAL.AddParameter(command, "canag_sclie", to.ClienteDoc.CodiceInterno);
                SupportDAL.AddParameter(command, "cindi_dclie", to.IndirizzoDoc.Codice);
                // The four article values drive row targeting. A row naming type T matches every
                // article whose CodiceTipoArticolo is T, whatever its brand. A row naming group G
                // uses none of these values: it matches only when MYARXGRU holds an active link
                // (BDELE = 'S') between G and the article's CodiceInterno.
                SupportDAL.AddParameter(command, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(command, "cprec_darti", art.CodiceMarca);
                // @oarti is used in several places: the row article code, the RPNVMFP check, the
                // group link and the packaging lookup. A row with a non-zero NIMBA qualifies only
                // if MYIMBART pairs that packaging number with this article for the company. Rows
                // with NIMBA NULL or 0 skip this test.
                SupportDAL.AddParameter(command, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(command, "ccate_sscve", art.CodiceCategoriaScontoVendita);
                // Role and user are matched by the OR-ed branches described above. A header that
                // names neither applies to every user.
                SupportDAL.AddParameter(command, "crule_dprom", this.Ambiente.UtenteCorrente.Ruolo);
                SupportDAL.AddParameter(command, "cuser_dprom", this.Ambiente.UtenteCorrente.Codice);
                // Used only by the agent filter. When a promotion lists 'A' subjects, the order's
                // agent must be one of them.
                SupportDAL.AddParameter(command, "canag_sagen", to.CodiceInternoAgente);
                // The null-conditional operators let a missing base price list pass as a null
                // parameter. In SQL, equality with NULL is never true, so any promotion that
                // restricts price lists by inclusion will then not match. An exclusion will not
                // block it either.
                SupportDAL.AddParameter(command, "ctipo_dlist", to.PagamentoDoc?.ListinoBase?.Tipo);
                // For example, a promotion with one 'N' row for type T and code L1 matches only
                // orders whose base list is T/L1, while an 'S' row for T/L1 blocks exactly those
                // orders instead. A promotion with no 'N' rows is not restricted by price list.
                SupportDAL.AddParameter(command, "clist", to.PagamentoDoc?.ListinoBase?.Codice);

                // Only HasRows is read, so one matching row is enough and row contents are
                // ignored.
                using (SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(command))
                if (reader.HasRows)
                {
                    // The comma join pairs every qualifying header with each of its rows, so
                    // several pairs may pass. The flag is set the same way whether one pair
                    // matches or many.
                    isValido = true;
                }
            }

            // False means that no header-row pair passed every filter, whether no promotion exists
            // or all of them were filtered out.
            return isValido;
        }

        /// <summary>
        /// Tells whether the article matches any row of the given promotion codes, checking only
        /// row-level article targeting. Header conditions such as dates, customer, currency, agent
        /// and price list are not applied. A null or empty list returns false without touching the
        /// database.
        /// </summary>
        public bool IsPromozionabile(List<string> listaPromozioni, Articolo art)
        {
            // This guard returns before the command is created and before art is read. A null
            // article is therefore tolerated only when the list is null or empty.
            if (listaPromozioni == null || !listaPromozioni.Any())
            {
                return false;
            }

            // Builds one placeholder per code so values stay parameters rather than text in the
            // SQL. For example, three codes give "(@cprom0, @cprom1, @cprom2)". The indexes must
            // match the parameter names added in the loop below.
            var codPromozioni = "(" + string.Join(", ", listaPromozioni.Select((p, idx) => "@cprom" + idx)) + ")";
            // Stays false unless the reader reports a row. Query errors propagate to the caller.
            bool isValido = false;
            string strSQL = string.Empty;

            #region Query
            // The row conditions repeat those of the other overload. A change to the
            // article-targeting rules must be made in every copy to keep the checks consistent.
            strSQL = @" SELECT
                                        1
                                    FROM
                                        MYPROMOR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM IN " + codPromozioni + @"
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD NOT IN ('M', 'O')
                                    AND (   IFNULL(RIG.OARTI, '0') = '0'
                                         OR RIG.OARTI = @oarti
                                        )
                                    AND NOT (RIG.CTIPO_DPROM = 'RPNVMFP' AND RIG.OARTI != @oarti)
                                    AND (   (    IFNULL(RIG.CTIPO_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CGRUP_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = '0'
                                             AND IFNULL(RIG.OARTI, '0') = '0'
                                            )
                                         OR (    IFNULL(RIG.CTIPO_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CTIPO_DARTI, '0') = @ctipo_darti
                                            )
                                         OR (    IFNULL(RIG.CPREC_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = @cprec_darti
                                            )
                                         OR (    IFNULL(RIG.CGRUP_DARTI, '0') != '0'
                                             AND EXISTS (SELECT
                                                             1
                                                         FROM
                                                             MYARXGRU AXU
                                                         WHERE
                                                             AXU.CSOCI = RIG.CSOCI
                                                         AND AXU.CGRUP_DARTI = RIG.CGRUP_DARTI
                                                         AND AXU.OARTI = @oarti
                                                         AND AXU.BDELE = 'S'
                                                        )
                                            )
                                         OR (    IFNULL(RIG.OARTI, '0') != '0'
                                             AND IFNULL(RIG.OARTI, '0') = @oarti
                                            )
                                         OR (    IFNULL(RIG.CCATE_SSCVE, '0') != '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = @ccate_sscve
                                            )
                                        )";
            #endregion
            // Same pattern as the first overload: this block disposes the command, while the
            // shared connection is left alone.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // With no header table joined, @csoci filters RIG.CSOCI directly, and the group
                // lookup in MYARXGRU follows RIG.CSOCI.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The same idx ordering as the placeholder string, so @cproomN receives
                // listaPromozioni[N]. Duplicate codes just add redundant IN entries.
                for (int idx = 0; idx < listaPromozioni.Count; idx++)
                {
                    // Each code is bound as given. A null entry binds a null parameter, which no
                    // RIG.CPROM value equals, so that entry never matches.
                    SupportDAL.AddParameter(command, "cprom" + idx, listaPromozioni[idx]);
                }
                // Only the company, the promotion codes and the article values are bound. The
                // query has no date, currency, customer, user, agent, price-list, packaging or
                // channel condition, so a promotion that has expired or targets another customer
                // can still give true here.
                SupportDAL.AddParameter(command, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(command, "cprec_darti", art.CodiceMarca);
                // The RPNVMFP test requires a row of that promotion type to name exactly this
                // article. For example, such a row with OARTI '0' passes the earlier article
                // filter but fails here, since '0' differs from the article code. Because SQL
                // comparisons with NULL are never true, a row with OARTI NULL is also dropped when
                // its CTIPO_DPROM is 'RPNVMFP' or NULL.
                SupportDAL.AddParameter(command, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(command, "ccate_sscve", art.CodiceCategoriaScontoVendita);

                // The reader is disposed before the flag is returned, and no row values are read
                // from it.
                using (SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(command))
                if (reader.HasRows)
                {
                    isValido = true;
                }
            }

            return isValido;
        }

        /// <summary>
        /// Variant version of the check. The article passed in is treated as a master, and
        /// promotion rows are matched against its child articles through MYARXTEC (OARTI_SMAST to
        /// OARTI_SFIGL). Unlike the first overload, this query applies no agent, subject or
        /// price-list filter. Its excluded promotion-type list also lacks 'TMQXPRRI', and it
        /// excludes only 'M' row types, not 'O'.
        /// </summary>
        public bool IsPromozionabileSoloTagliaEColore(TestataOrdine to, Articolo art,bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            // Stays false unless some combination of master, child and promotion row passes every
            // filter.
            bool isValido = false;
            // In the targeting block, the article-code branch compares with the child
            // AXT.OARTI_SFIGL, while type, brand, sales-discount category and group membership are
            // still tested against the master article passed in. For example, for master M with
            // child F1, a row naming F1 matches when MYARXTEC links M to F1. Because the join
            // already requires RIG.OARTI = F1, that branch holds for every joined row unless the
            // child code is '0'.
            string strSQL = string.Empty;

            #region prima parte query
            // The three-way join is constrained by AXT.OARTI_SMAST = @oarti and RIG.OARTI =
            // AXT.OARTI_SFIGL. A row must therefore name a specific child article, and rows with
            // no article code never match here.
            strSQL = @" SELECT
                                        1
                                    FROM
                                        MYPROMOT TES
                                       ,MYPROMOR RIG
                                       ,MYARXTEC AXT
                                    WHERE
                                        AXT.CSOCI = @csoci
                                    AND AXT.OARTI_SMAST = @oarti
                                    AND TES.CSOCI = @csoci
                                    AND TES.CVALU = @cvalu
                                    AND TES.BDELE = 'S'
                                    AND TES.CTIPO_DPROM NOT IN ('TIMSC', 'TPFIM','TQCOI','TVNAO','TMOSTSM','TMOSTGC')
                                    AND (   TES.SUTIL IS NULL
                                         OR TES.SUTIL <= @dprzc_ddocu
                                        )
                                    AND (   TES.FUTIL IS NULL
                                         OR TES.FUTIL >= @dprzc_ddocu
                                        )
                                    AND (   (    IFNULL(TES.CCATE_SATTI, '0') = '0'
                                             AND IFNULL(TES.CCATE_SATTI, '0') = '0'
                                             AND IFNULL(TES.CCATE_SCLIE, '0') = '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = '0'
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CCATE_SATTI, '0') != '0'
                                             AND IFNULL(TES.CCATE_SATTI, '0') = @ccate_satti
                                            )
                                         OR (    IFNULL(TES.CCATE_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CCATE_SCLIE, '0') = @ccate_sclie
                                            )
                                         OR (    IFNULL(TES.CANAG_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = @canag_sclie
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CANAG_SCLIE, '0') != '0'
                                             AND IFNULL(TES.CINDI_DCLIE, '0') != '0'
                                             AND IFNULL(TES.CANAG_SCLIE, '0') = @canag_sclie
                                             AND IFNULL(TES.CINDI_DCLIE, '0') = @cindi_dclie
                                            )
                                       )
                                    AND RIG.CSOCI = TES.CSOCI
                                    AND RIG.CPROM = TES.CPROM
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD <> 'M'
                                    AND RIG.OARTI = AXT.OARTI_SFIGL
                                    AND NOT (RIG.CTIPO_DPROM = 'RPNVMFP' AND AXT.OARTI_SFIGL != @oarti)
                                    AND (   (    IFNULL(TES.CRULE_DPROM, '0') = '0'
                                             AND IFNULL(TES.CUSER_DPROM, '0') = '0'
                                            )
                                         OR (    IFNULL(TES.CRULE_DPROM, '0') != '0'
                                             AND IFNULL(TES.CRULE_DPROM, '0') = @crule_dprom
                                            )
                                         OR (    IFNULL(TES.CUSER_DPROM, '0') != '0'
                                             AND IFNULL(TES.CUSER_DPROM, '0') = @cuser_dprom
                                            )
                                        )
                                    AND (   (    IFNULL(RIG.CTIPO_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CGRUP_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = '0'
                                             AND IFNULL(RIG.OARTI, '0') = '0'
                                            )
                                         OR (    IFNULL(RIG.CTIPO_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CTIPO_DARTI, '0') = @ctipo_darti
                                            )
                                         OR (    IFNULL(RIG.CPREC_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = @cprec_darti
                                            )
                                         OR (    IFNULL(RIG.CGRUP_DARTI, '0') != '0'
                                             AND EXISTS (SELECT
                                                             1
                                                         FROM
                                                             MYARXGRU AXU
                                                         WHERE
                                                             AXU.CSOCI = RIG.CSOCI
                                                         AND AXU.CGRUP_DARTI = RIG.CGRUP_DARTI
                                                         AND AXU.OARTI = @oarti
                                                         AND AXU.BDELE = 'S'
                                                        )
                                            )
                                         OR (    IFNULL(RIG.OARTI, '0') != '0'
                                             AND IFNULL(RIG.OARTI, '0') = AXT.OARTI_SFIGL
                                            )
                                         OR (    IFNULL(RIG.CCATE_SSCVE, '0') != '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = @ccate_sscve
                                            )
                                       )";
            #endregion

            // Same channel fragment as in the first overload, appended with the "TES" alias.
            string sqlPromozioniXCanale = Login.BraneLio.DAL.Common.Listino.GetSqlXPromozioniXCanale(isAbilitatePromozioniXCanale, listaCanali, "TES");

            if (!string.IsNullOrEmpty(sqlPromozioniXCanale))
            {
                // The fragment is appended after the closing parenthesis of the article-targeting
                // block. It therefore extends the WHERE clause where TES, RIG and AXT are all in
                // scope.
                SQLUtility.AccodaSQLStatement(ref strSQL, sqlPromozioniXCanale);
            }

            // This block disposes only the command, and the connection stays with
            // SQLiteSingleConnection.
            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The single @csoci constrains both MYARXTEC and MYPROMOT, so only child links
                // recorded for the current company are considered. RIG follows TES through its
                // CSOCI join.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(command, "cvalu", to.PagamentoDoc.ValutaModalitaDiPagamento.Codice);
                // Only the date part is passed, as in the first overload. For example, with
                // pricing day D, a header whose FUTIL is D still applies, while one whose SUTIL is
                // D plus one day does not.
                SupportDAL.AddParameter(command, "dprzc_ddocu", to.DataPrezzatura.Date);
                // The customer values feed only the header's customer branches. For example, a
                // header with CCATE_SCLIE = 'K' matches whenever ClienteDoc.CategoriaScontoCliente
                // is K, whatever the customer code.
                SupportDAL.AddParameter(command, "ccate_satti", to.ClienteDoc.CategoriaAttivita);
                SupportDAL.AddParameter(command, "ccate_sclie", to.ClienteDoc.CategoriaScontoCliente);
                SupportDAL.AddParameter(command, "canag_sclie", to.ClienteDoc.CodiceInterno);
                SupportDAL.AddParameter(command, "cindi_dclie", to.IndirizzoDoc.Codice);
                SupportDAL.AddParameter(command, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(command, "cprec_darti", art.CodiceMarca);
                // Here @oarti is the master's code. It selects children in MYARXTEC, tests group
                // membership and takes part in the RPNVMFP check, which compares it with the
                // child. A row of that promotion type therefore passes only when the child code
                // equals the master code.
                SupportDAL.AddParameter(command, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(command, "ccate_sscve", art.CodiceCategoriaScontoVendita);
                // Role and user follow the same OR-ed matching as in the first overload.
                SupportDAL.AddParameter(command, "crule_dprom", this.Ambiente.UtenteCorrente.Ruolo);
                // The agent and price-list parameters are not added because this query has no
                // placeholders for them. Adding such conditions to the SQL requires adding the
                // parameters too.
                SupportDAL.AddParameter(command, "cuser_dprom", this.Ambiente.UtenteCorrente.Codice);

                // Several children can each produce matching rows, and one is enough for HasRows.
                using (SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(command))
                if (reader.HasRows)
                {
                    isValido = true;
                }
            }

            return isValido;
        }

        #endregion
    }
}
