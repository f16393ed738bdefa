/*
 * Finds the promotion headers in the local SQLite store that apply to a sales order, and maps each
 * row to a TestataPromozione. GetTestatePromozione filters MYPROMOT by company, payment currency,
 * BDELE = 'S' and the validity dates. It also filters by customer category or identity, by the
 * user's role or code, by agent and customer subjects, and by price-list inclusion or exclusion.
 * GetTestatePromozioneXClienteModello keeps the same rules except the per-customer ones. Each
 * method builds one SQL string, appends an optional channel fragment and then ORDER BY CPROM,
 * binds values from the order and from Ambiente.UtenteCorrente, and maps rows with the Listino
 * class of Login.BraneLio.DAL.Common through the alias.
 */
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using Listino = Login.BraneLio.DAL.Common.Listino;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        /// <summary>
        /// Returns every header that passes all the ANDed filter blocks: the date window, customer,
        /// role and user, agent subjects, customer subjects and price lists, plus the optional
        /// channel fragment. Any single failing block drops the header. Values come from the order
        /// and from the logged-in user, and an order that matches nothing yields an empty list.
        /// </summary>
        public List<TestataPromozione> GetTestatePromozione(TestataOrdine to, bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            // Filled in reader order, which is CPROM order, and returned even when no row matches.
            List<TestataPromozione> ListaTestataPromozione = new List<TestataPromozione>();
            // Serves only as the loop variable; the list keeps whatever object the mapper returns
            // for each row.
            TestataPromozione testataPromozione = null;

            // The filter on promotion headers follows these rules. Each optional column counts as
            // unset when NULL or '0', so IFNULL(col,'0') = '0' means "applies to everyone" for
            // that dimension. SUTIL/FUTIL bound the validity window inclusively against the
            // pricing date, and a NULL bound is open. For example, with SUTIL = 2020-01-01, FUTIL
            // NULL and a pricing date of 2020-01-01, the row matches.
            string SQLStatement = @" SELECT
                                        TES.CPROM
                                       ,TES.TPROM
                                       ,TES.CTIPO_DPROM
                                       ,TES.SUTIL
                                       ,TES.FUTIL
                                       ,TES.CCATE_SATTI
                                       ,TES.CCATE_SCLIE
                                       ,TES.CANAG_SCLIE
                                       ,TES.CINDI_DCLIE
                                       ,IFNULL(TES.AIMPO_SMINX,0) AS AIMPO_SMINX
                                       ,TES.CRULE_DPROM
                                       ,TES.CUSER_DPROM
                                       ,TES.BQTAT_XTECO
                                       ,TES.CPROM_SCOLL
                                       ,TES.CTIPO_DLIST_R
                                       ,TES.CLIST_SRIFE
                                       ,TES.NMINX_DARTD
                                       ,TES.CTIPO_DTPRO
                                       ,TES.TTIPO_DTPRO
                                       ,TES.CFAMI_DPROM
                                       ,FPR.TFAMI_DPROM
                                    FROM
                                        MYPROMOT TES
                                            LEFT JOIN 
                                        MYFAMPRO FPR ON (    FPR.CSOCI = TES.CSOCI
                                                         AND FPR.CFAMI_DPROM = TES.CFAMI_DPROM 
                                                        )
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CVALU = @cvalu
                                    AND TES.BDELE = 'S'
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
					                               )";

            // The channel filter is appended after the WHERE body and before ORDER BY, so the
            // fragment must start with its own AND. When channel promotions are disabled or it
            // returns an empty string, nothing is appended.
            string XPromozioniXCanale = Listino.GetSqlXPromozioniXCanale(isAbilitatePromozioniXCanale, listaCanali, "TES");

            if (!string.IsNullOrEmpty(XPromozioniXCanale))
            {
                // AccodaSQLStatement takes the statement by ref and replaces the local string. The
                // fragment must therefore be appended before the ORDER BY added next, so that it
                // extends the WHERE body and does not follow the sort clause.
                SQLUtility.AccodaSQLStatement(ref SQLStatement, XPromozioniXCanale);
            }

            // Sorting by CPROM gives a stable order to callers that iterate over the headers.
            SQLUtility.AccodaSQLStatement(ref SQLStatement,
                    @"ORDER BY
                                       TES.CPROM");

            // The connection comes from a shared single-connection holder, so only the command is
            // disposed here and the connection stays open.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // This single company binding scopes the whole query, because every subquery
                // compares its CSOCI with TES.CSOCI and does not bind @csoci again.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // PagamentoDoc and its currency are dereferenced without null checks. Yet further
                // down the price list uses ?. on PagamentoDoc, so a null PagamentoDoc would
                // already have thrown here first.
                SupportDAL.AddParameter(cmd, "cvalu", to.PagamentoDoc.ValutaModalitaDiPagamento.Codice);
                // Only the date part is bound, so the time of day cannot exclude a promotion whose
                // SUTIL or FUTIL falls on the pricing day.
                SupportDAL.AddParameter(cmd, "dprzc_ddocu", to.DataPrezzatura.Date);

                // Customer block: a header passes if it sets none of activity category, discount
                // category, customer and address. It also passes if its activity category or its
                // discount category equals the order's, if its customer equals the order's and it
                // has no address, or if both its customer and address match. The branches are
                // ORed, so a header with CCATE_SCLIE 'B' and CANAG_SCLIE 'X' passes for any
                // customer in discount category 'B', even one other than 'X'.
                SupportDAL.AddParameter(cmd, "ccate_satti", to.ClienteDoc.CategoriaAttivita);
                // If the customer's category is null, the equality with it is never true in SQL.
                // Headers that set that category can then pass only through another branch.
                SupportDAL.AddParameter(cmd, "ccate_sclie", to.ClienteDoc.CategoriaScontoCliente);
                // The same parameter serves both the header customer filter and the 'C'/'I'
                // subject subqueries.
                SupportDAL.AddParameter(cmd, "canag_sclie", to.ClienteDoc.CodiceInterno);
                // Customer subjects: a header with no 'C' or 'I' rows in MYSOGXPR passes.
                // Otherwise at least one 'C' row must name this customer, or one 'I' row must name
                // this customer and this address. The same address value also feeds the header
                // branch that needs customer and address together.
                SupportDAL.AddParameter(cmd, "cindi_dclie", to.IndirizzoDoc.Codice);

                // Role and user block: a header that sets neither CRULE_DPROM nor CUSER_DPROM
                // applies to every user. Otherwise its role must equal the current user's role, or
                // its user must equal the current user's code. A header that sets both passes when
                // either one matches.
                SupportDAL.AddParameter(cmd, "crule_dprom", Ambiente.UtenteCorrente.Ruolo);
                // Role and user come from Ambiente.UtenteCorrente and not from the order, so the
                // same order can return different headers for different logged-in users.
                SupportDAL.AddParameter(cmd, "cuser_dprom", Ambiente.UtenteCorrente.Codice);

                // Agent subjects: a header with no 'A' rows in MYSOGXPR is open to every agent.
                // Once it has any 'A' row, the order's agent must be among them. For example, rows
                // for agents 10 and 20 admit an order from agent 20, and drop one from agent 30 or
                // one with a null agent.
                SupportDAL.AddParameter(cmd, "canag_sagen", to.CodiceInternoAgente);
                // If the order has no base price list, these parameters become null. Comparisons
                // with NULL are never true in SQL, so any promotion with an 'N' allow-list is then
                // dropped, while an 'S' exclusion never fires.
                SupportDAL.AddParameter(cmd, "ctipo_dlist", to.PagamentoDoc?.ListinoBase?.Tipo);
                // Price-list block: 'N' rows in MYLISXPR form an allow-list, so a header that has
                // any must list the order's base list by both type and code. An 'S' row naming
                // that list excludes the header. For example, a header with only an 'S' row for
                // list L2 passes for every base list except L2.
                SupportDAL.AddParameter(cmd, "clist", to.PagamentoDoc?.ListinoBase?.Codice);

                // The reader is not disposed explicitly. Reading happens inside the using block so
                // that the command is still alive while rows are consumed.
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // Rows arrive sorted by CPROM. The LEFT JOIN on MYFAMPRO keeps headers with no
                // family row, and for them TFAMI_DPROM is null.
                while (dr.Read())
                {
                    // Each row is mapped in full by the shared mapper. It depends on the column
                    // list and aliases above, such as AIMPO_SMINX defaulting to 0, so the SELECT
                    // and the mapper must stay in sync.
                    testataPromozione = Listino.GetTestataPromozioneFromReader(dr);
                    // Each row adds one entry, in the order the reader returns them.
                    ListaTestataPromozione.Add(testataPromozione);
                }
            }

            // Callers reduce this list to its codes through GetCodiciPromozione, so the Codice of
            // each mapped header is what the promotion counts rely on.
            return ListaTestataPromozione;
        }

        /// <summary>
        /// This variant serves template customers. It applies the same company, currency, date,
        /// category, role/user, agent and price-list rules, but has no per-customer or per-address
        /// filter, since those values do not identify a real customer.
        /// </summary>
        public List<TestataPromozione> GetTestatePromozioneXClienteModello(TestataOrdine to, bool isAbilitatePromozioniXCanale, List<string> listaCanali)
        {
            // Starts empty and is returned empty when no header passes, as in the main lookup.
            List<TestataPromozione> ListaTestataPromozione = new List<TestataPromozione>();
            TestataPromozione testataPromozione = null;

            // The category block has only the "none set" branch and the two category branches.
            // Headers with CANAG_SCLIE or CINDI_DCLIE set still pass if their categories are unset
            // or match, because those columns are not tested here.
            string SQLStatement = @" SELECT
                                        TES.CPROM
                                       ,TES.TPROM
                                       ,TES.CTIPO_DPROM
                                       ,TES.SUTIL
                                       ,TES.FUTIL
                                       ,TES.CCATE_SATTI
                                       ,TES.CCATE_SCLIE
                                       ,TES.CANAG_SCLIE
                                       ,TES.CINDI_DCLIE
                                       ,IFNULL(TES.AIMPO_SMINX,0) AS AIMPO_SMINX
                                       ,TES.CRULE_DPROM
                                       ,TES.CUSER_DPROM
                                       ,TES.BQTAT_XTECO
                                       ,TES.CPROM_SCOLL
                                       ,TES.CTIPO_DLIST_R
                                       ,TES.CLIST_SRIFE
                                       ,TES.NMINX_DARTD
                                       ,TES.CTIPO_DTPRO
                                       ,TES.TTIPO_DTPRO
                                       ,TES.CFAMI_DPROM
                                       ,FPR.TFAMI_DPROM
                                    FROM
                                        MYPROMOT TES
                                            LEFT JOIN 
                                        MYFAMPRO FPR ON (    FPR.CSOCI = TES.CSOCI
                                                         AND FPR.CFAMI_DPROM = TES.CFAMI_DPROM 
                                                        )
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CVALU = @cvalu
                                    AND TES.BDELE = 'S'
                                    AND ( TES.SUTIL IS NULL OR TES.SUTIL <= @dprzc_ddocu )
                                    AND ( TES.FUTIL IS NULL OR TES.FUTIL >= @dprzc_ddocu )

                                    AND (   ( IFNULL(TES.CCATE_SATTI, '0') = '0'
                                                AND IFNULL(TES.CCATE_SATTI, '0') = '0'
                                                AND IFNULL(TES.CCATE_SCLIE, '0') = '0' )
                                         OR ( IFNULL(TES.CCATE_SATTI, '0') != '0'
                                                AND IFNULL(TES.CCATE_SATTI, '0') = @ccate_satti )
                                         OR ( IFNULL(TES.CCATE_SCLIE, '0') != '0'
                                                AND IFNULL(TES.CCATE_SCLIE, '0') = @ccate_sclie ) )

                                    AND (   ( IFNULL(TES.CRULE_DPROM, '0') = '0'
                                                AND IFNULL(TES.CUSER_DPROM, '0') = '0' )
                                         OR ( IFNULL(TES.CRULE_DPROM, '0') != '0'
                                                AND IFNULL(TES.CRULE_DPROM, '0') = @crule_dprom )
                                         OR (    IFNULL(TES.CUSER_DPROM, '0') != '0'
                                             AND IFNULL(TES.CUSER_DPROM, '0') = @cuser_dprom ) )

                                    AND (   NOT EXISTS ( SELECT
                                                             1
					                                         FROM
                                                             MYSOGXPR SXP
					                                         WHERE
                                                             SXP.CSOCI = TES.CSOCI
					                                         AND SXP.CPROM = TES.CPROM
                                                         AND SXP.BTIPO_DSOGG = 'A' )
						                OR EXISTS     ( SELECT
                                                             1
					                                     FROM
                                                             MYSOGXPR SXP
					                                     WHERE
                                                             SXP.CSOCI = TES.CSOCI
					                                     AND SXP.CPROM = TES.CPROM
                                                         AND SXP.BTIPO_DSOGG = 'A'
                                                         AND SXP.CANAG_SAGEN = @canag_sagen ) )

                                    AND (   NOT EXISTS ( SELECT
						                                     1
					                                         FROM
                                                             MYSOGXPR SXP
					                                         WHERE
                                                             SXP.CSOCI = TES.CSOCI
					                                         AND SXP.CPROM = TES.CPROM
                                                         AND ( SXP.BTIPO_DSOGG = 'C' OR SXP.BTIPO_DSOGG = 'I' ) )
						                OR EXISTS     ( SELECT
                                                             1
					                                     FROM
                                                             MYSOGXPR SXP
					                                     WHERE
                                                             SXP.CSOCI = TES.CSOCI
					                                     AND SXP.CPROM = TES.CPROM ) )

                                    AND (   NOT EXISTS ( SELECT
						                                     1
					                                         FROM
                                                             MYLISXPR LXP
					                                         WHERE
                                                             LXP.CSOCI = TES.CSOCI
					                                         AND LXP.CPROM = TES.CPROM
                                                         AND LXP.BESCL_OINCL = 'N' )
						                OR EXISTS     ( SELECT
                                                             1
					                                     FROM
                                                             MYLISXPR LXP
					                                     WHERE
                                                             LXP.CSOCI = TES.CSOCI
					                                     AND LXP.CPROM = TES.CPROM
                                                         AND LXP.BESCL_OINCL = 'N'
                                                         AND LXP.CTIPO_DLIST = @ctipo_dlist
                                                         AND LXP.CLIST = @clist ) )

                                    AND NOT EXISTS     ( SELECT
						                                     1
					                                     FROM
                                                             MYLISXPR LXP
					                                     WHERE
                                                             LXP.CSOCI = TES.CSOCI
					                                     AND LXP.CPROM = TES.CPROM
                                                         AND LXP.BESCL_OINCL = 'S'
					                                     AND LXP.CTIPO_DLIST = @ctipo_dlist
                                                         AND LXP.CLIST = @clist )";

            // The channel fragment is built with the same alias "TES" as the main query, so it
            // must keep referencing that alias.
            string XPromozioniXCanale = Listino.GetSqlXPromozioniXCanale(isAbilitatePromozioniXCanale, listaCanali, "TES");

            // The channel fragment is requested with the same arguments as in the main lookup, so
            // both methods apply the same channel restriction for the same settings.
            if (!string.IsNullOrEmpty(XPromozioniXCanale))
            {
                // The fragment is placed after the last NOT EXISTS and before ORDER BY, so it
                // narrows the same WHERE body.
                SQLUtility.AccodaSQLStatement(ref SQLStatement, XPromozioniXCanale);
            }

            // ORDER BY is appended last, after any channel fragment, which keeps the results in
            // CPROM order as in the main lookup.
            SQLUtility.AccodaSQLStatement(ref SQLStatement,
                    @"ORDER BY 
                                                                TES.CPROM");

            // Uses the same shared connection as the main lookup; only the command is disposed by
            // this block.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The subqueries take their company from TES.CSOCI, so this one binding scopes the
                // whole query.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The currency is read through PagamentoDoc without ?., so the order must already
                // carry a payment with a currency when this method is called.
                SupportDAL.AddParameter(cmd, "cvalu", to.PagamentoDoc.ValutaModalitaDiPagamento.Codice);
                // As in the main lookup, only the date part of the pricing date is bound.
                SupportDAL.AddParameter(cmd, "dprzc_ddocu", to.DataPrezzatura.Date);

                // Only the category parameters are bound for the customer. The SQL references no
                // customer or address parameter, so binding them is unnecessary.
                SupportDAL.AddParameter(cmd, "ccate_satti", to.ClienteDoc.CategoriaAttivita);
                // For example, a header with CCATE_SATTI 'R' and no discount category passes only
                // for an order whose activity category is 'R'. A null category on the order never
                // matches a header that sets it.
                SupportDAL.AddParameter(cmd, "ccate_sclie", to.ClienteDoc.CategoriaScontoCliente);

                // Role and user rules are the same as in the main lookup: with both unset the
                // header applies to everyone, otherwise the role or the user code must match.
                SupportDAL.AddParameter(cmd, "crule_dprom", Ambiente.UtenteCorrente.Ruolo);
                SupportDAL.AddParameter(cmd, "cuser_dprom", Ambiente.UtenteCorrente.Codice);

                // Agent 'A' subjects are filtered exactly as in the main lookup. In the
                // customer-subject block, the second EXISTS has no customer condition, so any
                // subject row of the header satisfies it, and 'C' or 'I' rows never exclude a
                // header here.
                SupportDAL.AddParameter(cmd, "canag_sagen", to.CodiceInternoAgente);
                // Both price-list values come from the order's base list. A null PagamentoDoc or
                // ListinoBase binds null, which, as in the main lookup, drops every header that
                // has an 'N' allow-list.
                SupportDAL.AddParameter(cmd, "ctipo_dlist", to.PagamentoDoc?.ListinoBase?.Tipo);
                SupportDAL.AddParameter(cmd, "clist", to.PagamentoDoc?.ListinoBase?.Codice);

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    // Rows go through the same mapper as in the main lookup, so the two identical
                    // SELECT column lists must change together.
                    testataPromozione = Listino.GetTestataPromozioneFromReader(dr);
                    ListaTestataPromozione.Add(testataPromozione);
                }
            }

            // Returned in CPROM order with the same mapped fields as GetTestatePromozione.
            return ListaTestataPromozione;
        }
    }
}
