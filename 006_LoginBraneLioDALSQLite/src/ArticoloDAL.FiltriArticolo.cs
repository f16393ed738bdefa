/*
 * Builds and runs one SQLite query that returns the articles matching many optional filters.
 * GetListaArticolo starts from the select text returned by SQLGetElencoCampiArticolo and appends
 * clauses in a fixed order: first a parenthesized OR group built from the "...OR" parameters, then
 * AND conditions for the plain filters, code lists, price lists, code ranges, promotion and
 * extended properties, and last the ORDER BY. Column conditions come from SupportDAL through
 * DALParametro objects, while subqueries, IN lists and ranges are written inline with literals
 * escaped by RaddoppiaApici. GetConnettoreOr and the local flag IsPrimaOrDaCercare share the state
 * that decides whether an OR condition opens the group or joins it. The finished text runs on the
 * shared SQLite connection with the company code bound as @csoci, and Common.Articolo maps the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.BraneLio.DAL.Common;
using Login.SQL.Utility;
using Mono.Data.Sqlite;
using Articolo = Login.BraneLio.Entity.Articolo;
using Listino = Login.BraneLio.Entity.Listino;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Classe di DAL per gli articoli
    /// </summary>
    public partial class ArticoloDAL : IArticoloDAL
    {
        /// <summary>
        /// Metodo per il recupero della lista di articoli con i filtri passati
        /// </summary>
        /// <param name="IsEvitaControlloLimiteMax">Se evitare il controllo sul limite massimo di entry in risposta</param>
        /// <param name="codice">Codice</param>
        /// <param name="codiceArticoloCliente">Codice articolo del Cliente</param>
        /// <param name="descrizioneArticoloCliente">Descrizione articolo del Cliente</param>
        /// <param name="codiceInternoCliente">Codice Interno del Cliente</param>
        /// <param name="codiceArticoloFornitore">Codice articolo del Fornitore</param>
        /// <param name="barcode">Barcode</param>
        /// <param name="codiceInterno">Codice Interno</param>
        /// <param name="descrizione">Descrizione</param>
        /// <param name="codiceStatoArticolo">Codice stato dell'articolo</param>
        /// <param name="codiceCategoriaGestione">Codice categoria di gestione</param>
        /// <param name="codiceTipoArticolo">Codice tipo articolo</param>
        /// <param name="CodiceEsteso">Codice Esteso</param>
        /// <param name="codiceGruppo">Codice gruppo</param>
        /// <param name="codiceMarca">Codice Marca</param>
        /// <param name="codiceCategoriaDiStoccaggio">Codice categoria di stoccaggio</param>
        /// <param name="descrizioneXRicerca">Ricerca per tag ricerca</param>
        /// <param name="codiceOR">Codice valorizzato se si vuole un OR</param>
        /// <param name="codiceArticoloClienteOR">Codice articolo del Cliente valorizzato se si vuole un OR</param>
        /// <param name="descrizioneArticoloClienteOR">Descrizione articolo del Cliente valorizzato se si vuole un OR</param>
        /// <param name="codiceArticoloFornitoreOR">Codice articolo del Fornitore valorizzato se si vuole un OR</param>
        /// <param name="barcodeOR">Barcode valorizzato se si vuole un OR</param>
        /// <param name="codiceInternoOR">Codice Interno valorizzato se si vuole un OR</param>
        /// <param name="descrizioneOR">Descrizione valorizzato se si vuole un OR</param>
        /// <param name="codiceStatoArticoloOR">Codice stato dell'articolo valorizzato se si vuole un OR</param>
        /// <param name="codiceCategoriaGestioneOR">Codice categoria di gestione valorizzato se si vuole un OR</param>
        /// <param name="codiceTipoArticoloOR">Codice tipo articolo valorizzato se si vuole un OR</param>
        /// <param name="CodiceEstesoOR">Codice Esteso valorizzato se si vuole un OR</param>
        /// <param name="codiceGruppoOR">Codice gruppo valorizzato se si vuole un OR</param>
        /// <param name="codiceMarcaOR">Codice Marca valorizzato se si vuole un OR</param>
        /// <param name="codiceCategoriaDiStoccaggioOR">Codice categoria di stoccaggio valorizzato se si vuole un OR</param>
        /// <param name="descrizioneXRicercaOR">Ricerca per tag ricerca valorizzato se si vuole un OR</param>
        /// <param name="ListaCodiciArticolo">Lista codici articolo</param>
        /// <param name="ListaCodiciInterniArticolo">Lista codici interni articolo</param>
        /// <param name="listiniInCuiCercare">Listini in cui si vuole che sia presente l'articolo</param>
        /// <param name="DaCodiceArticolo">Dal codice dell'articolo</param>
        /// <param name="ACodiceArticolo">Al codice dell'articolo</param>
        /// <param name="DaCodiceInternoArticolo">Dal codice interno dell'articolo</param>
        /// <param name="ACodiceInternoArticolo">Al codice interno dell'articolo</param>
        /// <param name="IsSoloArticoliPotenzialmenteInPromozione">Indica se cercare solamente gli articoli potenzialmente in promozione</param>
        /// <param name="CodiceInternoClienteXPromozione">Codice interno del cliente da utilizzare per filtrare solamente gli articoli potenzialmente in promozione</param>
        /// <param name="CodiceIndirizzoClienteXPromozione">Indirizzo del cliente da utilizzare per filtrare solamente gli articoli potenzialmente in promozione</param>
        /// <param name="IsArticoliInseribiliInOrdine">Valorizzato se si vogliono cercare solo gli articoli inseribili in ordine</param>
        /// <param name="IsArticoloDaAnagraficaProvvisori">Indica se i record arrivano da MYARTMAG o da MYARPMAG</param>
        /// <param name="IsAttivaGestioneCanale">Indica se la gestione canale è attiva o meno</param>
        /// <param name="ChannelId">Canale selezionato dall'utente</param>
        /// <param name="LocaleId">Lingua selezionata dall'utente</param>
        /// <param name="ListaExtendedPropertiesToSearch">Lista valori da considerare per generare le condizioni per la ricerca</param>
        public List<Articolo> GetListaArticolo(bool IsEvitaControlloLimiteMax
                                              ,ParametroRicercaStringa codice
                                              ,ParametroRicercaStringa codiceArticoloCliente
                                              ,ParametroRicercaStringa descrizioneArticoloCliente
                                              ,ParametroRicercaStringa codiceInternoCliente
                                              ,ParametroRicercaStringa codiceArticoloFornitore
                                              ,ParametroRicercaStringa barcode
                                              ,ParametroRicercaStringa codiceInterno
                                              ,ParametroRicercaStringa descrizione
                                              ,ParametroRicercaStringa codiceStatoArticolo
                                              ,ParametroRicercaStringa codiceCategoriaGestione
                                              ,ParametroRicercaStringa codiceTipoArticolo
                                              ,ParametroRicercaStringa CodiceEsteso
                                              ,ParametroRicercaStringa codiceGruppo
                                              ,ParametroRicercaStringa codiceMarca
                                              ,ParametroRicercaStringa codiceCategoriaDiStoccaggio
                                              ,ParametroRicercaStringa descrizioneXRicerca
                                              ,ParametroRicercaStringa codiceOR
                                              ,ParametroRicercaStringa codiceArticoloClienteOR
                                              ,ParametroRicercaStringa descrizioneArticoloClienteOR
                                              ,ParametroRicercaStringa codiceArticoloFornitoreOR
                                              ,ParametroRicercaStringa barcodeOR
                                              ,ParametroRicercaStringa codiceInternoOR
                                              ,ParametroRicercaStringa descrizioneOR
                                              ,ParametroRicercaStringa codiceStatoArticoloOR
                                              ,ParametroRicercaStringa codiceCategoriaGestioneOR
                                              ,ParametroRicercaStringa codiceTipoArticoloOR
                                              ,ParametroRicercaStringa CodiceEstesoOR
                                              ,ParametroRicercaStringa codiceGruppoOR
                                              ,ParametroRicercaStringa codiceMarcaOR
                                              ,ParametroRicercaStringa codiceCategoriaDiStoccaggioOR
                                              ,ParametroRicercaStringa descrizioneXRicercaOR
                                              ,List<string> ListaCodiciArticolo
                                              ,List<string> ListaCodiciInterniArticolo
                                              ,List<Listino> listiniInCuiCercare
                                              ,DateTime? dataPrezzaturaListino
                                              ,string DaCodiceArticolo
                                              ,string ACodiceArticolo
                                              ,string DaCodiceInternoArticolo
                                              ,string ACodiceInternoArticolo
                                              ,bool IsSoloArticoliPotenzialmenteInPromozione
                                              ,string CodiceInternoClienteXPromozione
                                              ,string CodiceIndirizzoClienteXPromozione
                                              ,bool? IsArticoliInseribiliInOrdine
                                              ,bool IsArticoloDaAnagraficaProvvisori
                                              ,bool IsAttivaGestioneCanale
                                              ,string ChannelId
                                              ,string LocaleId
                                              ,List<SearchProperty> ListaExtendedPropertiesToSearch
                                              )
        {

            // IsORInserito records that at least one OR filter was supplied. IsPrimaOrDaCercare
            // becomes true once the "AND (" that opens the OR group has been written, so every
            // later OR condition joins that group instead of opening another one, and the closing
            // parenthesis is written only if the group was opened.
            bool IsORInserito = false;
            bool IsPrimaOrDaCercare = false;
            // The mapper's result replaces this list; the initial empty list is only a default for
            // the variable.
            List<Articolo> listaArticoli = new List<Articolo>();
            // Stays 0 when IsEvitaControlloLimiteMax is true; otherwise the limit is read from the
            // DAL parameters. In both cases the value is only handed to
            // GetListaArticoliFromDataReader, which applies it while reading rows.
            int NumeroMassimoArticoliInRicerca = 0;
            if (!IsEvitaControlloLimiteMax)
            {
                NumeroMassimoArticoliInRicerca = this.Ambiente.ParametriDAL.NumeroMassimoArticoliInRicerca;
            }
            // Stays empty unless the test below selects an index name for the select builder.
            string sqlWithForceIndex = string.Empty;

            // The index name is passed on only for a non-empty list of internal codes with fewer
            // than 20000 entries, and only when the rows do not come from the provisional records.
            // For example, 300 codes give "sqlite_autoindex_MYARTMAG_1", while 20000 codes, a null
            // or empty list, or provisional records leave the name empty. The OARTI IN list
            // further down is still added for any non-empty list.
            if (ListaCodiciInterniArticolo != null
                     && ListaCodiciInterniArticolo.Count > 0
                     && ListaCodiciInterniArticolo.Count < 20000
                     && !IsArticoloDaAnagraficaProvvisori)
            {
                //SE LO FACCIO SU SQLITE è MEGLIO
                sqlWithForceIndex = "sqlite_autoindex_MYARTMAG_1";
            }
                
            // Base statement that selects the article fields; channel handling and the
            // insertable-in-order flag are also passed in here. Every clause appended below starts
            // with AND, OR or ORDER BY, so each one extends the filtering that this text begins.
            string sqlStatement = SQLGetElencoCampiArticolo(sqlWithForceIndex, IsArticoloDaAnagraficaProvvisori, IsAttivaGestioneCanale, ChannelId, IsArticoliInseribiliInOrdine);

            // Shared scratch buffer. Each block overwrites it with its own clause before
            // appending, so no text carries over from one filter to the next.
            string condizione = string.Empty;

            // Extended properties take part in the OR group only when channel management is
            // active, the list is not null and at least one entry has IsORorAND set. A null list,
            // or channel management turned off, gives false.
            bool IsExtendedAttributesWithOR = IsAttivaGestioneCanale && ListaExtendedPropertiesToSearch != null && ListaExtendedPropertiesToSearch.Any(x => x.IsORorAND);

            // Any valued OR filter, or any OR-flagged extended property, switches on the OR
            // branch. Partial-code searches on barcodeOR and codiceGruppoOR count here but are
            // skipped inside the branch. If one of them is the only OR filter, the branch writes
            // nothing and no parentheses are emitted.
            if (  ParametroRicercaStringa.IsValorizzato(codiceOR)
               || ParametroRicercaStringa.IsValorizzato(codiceInternoOR)
               || ParametroRicercaStringa.IsValorizzato(descrizioneOR)
               || ParametroRicercaStringa.IsValorizzato(codiceStatoArticoloOR)
               || ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestioneOR)
               || ParametroRicercaStringa.IsValorizzato(codiceTipoArticoloOR)
               || ParametroRicercaStringa.IsValorizzato(CodiceEstesoOR)
               || ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitoreOR)
               || ParametroRicercaStringa.IsValorizzato(codiceArticoloClienteOR)
               || ParametroRicercaStringa.IsValorizzato(descrizioneArticoloClienteOR)
               || ParametroRicercaStringa.IsValorizzato(barcodeOR)
               || ParametroRicercaStringa.IsValorizzato(codiceGruppoOR)
               || ParametroRicercaStringa.IsValorizzato(codiceMarcaOR)
               || ParametroRicercaStringa.IsValorizzato(codiceCategoriaDiStoccaggioOR)
               || ParametroRicercaStringa.IsValorizzato(descrizioneXRicercaOR)
               || IsExtendedAttributesWithOR)
            {
                IsORInserito = true;
            }

            // All OR conditions end up in one group, appended as "AND ( c1 c2 ... )". The first
            // valued filter, taken in the order of the blocks below, opens the group with its bare
            // condition, and each later one is added as a joined condition. Example with codiceOR
            // and descrizioneOR valued: "AND (", then the CARTI condition, then the TARTI
            // condition built with the OR flag, then the closing parenthesis at the end of this
            // branch.
            if (IsORInserito)
            {
                //PRIMA LE CONDIZIONI OR POI TUTTE LE RESTANTI

                if (ParametroRicercaStringa.IsValorizzato(codiceOR))
                {
                    // Condition on column CARTI of alias ANA, using the value and the search type
                    // of codiceOR.
                    DALParametro dp = new DALParametro("CARTI", codiceOR.valore, codiceOR.TipoRicerca, "ANA");
                    // Inside this branch IsORInserito is always true, so the test only checks
                    // whether the group is still unopened. The opening path writes "AND ("
                    // followed by the condition without its own connector, because the parenthesis
                    // already joins it to the preceding WHERE text.
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        // Every OR condition after the first is built with the flag set to true.
                        // That is the value used throughout this branch, while the AND filters
                        // further down pass false.
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceInternoOR))
                {
                    // Same open-or-join pattern as the CARTI block, applied to OARTI.
                    DALParametro dp = new DALParametro("OARTI", codiceInternoOR.valore, codiceInternoOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(descrizioneOR))
                {
                    // Same pattern on the description column TARTI.
                    DALParametro dp = new DALParametro("TARTI", descrizioneOR.valore, descrizioneOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                // The blocks from here through TARTI_XRICE repeat the same pattern for
                // CSTAT_DARTI, CCATE_SGESA, CTIPO_DARTI, CARTI_SLUNG, CARTI_SESTE and CCATE_SSTOC
                // on alias ANA. Their order only decides which one writes the opening "AND (".
                if (ParametroRicercaStringa.IsValorizzato(codiceStatoArticoloOR))
                {
                    DALParametro dp = new DALParametro("CSTAT_DARTI", codiceStatoArticoloOR.valore, codiceStatoArticoloOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestioneOR))
                {
                    DALParametro dp = new DALParametro("CCATE_SGESA", codiceCategoriaGestioneOR.valore, codiceCategoriaGestioneOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceTipoArticoloOR))
                {
                    DALParametro dp = new DALParametro("CTIPO_DARTI", codiceTipoArticoloOR.valore, codiceTipoArticoloOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(CodiceEstesoOR))
                {
                    DALParametro dp = new DALParametro("CARTI_SLUNG", CodiceEstesoOR.valore, CodiceEstesoOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitoreOR))
                {
                    // The supplier code filter uses column CARTI_SESTE on ANA. The customer code
                    // filter below uses a column of the same name, but on alias AXC of MYARXINC.
                    DALParametro dp = new DALParametro("CARTI_SESTE", codiceArticoloFornitoreOR.valore, codiceArticoloFornitoreOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaDiStoccaggioOR))
                {
                    DALParametro dp = new DALParametro("CCATE_SSTOC", codiceCategoriaDiStoccaggioOR.valore, codiceCategoriaDiStoccaggioOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (ParametroRicercaStringa.IsValorizzato(descrizioneXRicercaOR))
                {
                    DALParametro dp = new DALParametro("TARTI_XRICE", descrizioneXRicercaOR.valore, descrizioneXRicercaOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }


                //CONDIZIONI CON RICERCA NEL CLIENTE
                //L'OR VIENE GESTITO CON EXIST SENZA CONDIZIONE
                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloClienteOR)
                   ||ParametroRicercaStringa.IsValorizzato(descrizioneArticoloClienteOR))
                {
                    // Customer-side OR conditions go into a correlated EXISTS on MYARXINC, matched
                    // by company and internal article code. An article qualifies when any customer
                    // row for it satisfies them.
                    string condizioneRicercaCliente = string.Empty;
                    // Separate flag for the inner group inside the EXISTS. It works independently
                    // of the outer OR group's flag.
                    bool IsPrimaOrDaCercareRicercaCliente = false;

                    // The connector depends on IsPrimaOrDaCercare: "AND (" opens the OR group when
                    // no earlier OR condition has, otherwise "OR " is used.
                    condizione = GetConnettoreOr(ref IsPrimaOrDaCercare) + @"EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXINC AXC
                                                    WHERE
                                                        AXC.CSOCI = ANA.CSOCI
                                                    AND AXC.OARTI = ANA.OARTI";

                    // Same open-or-join scheme as the outer group, but applied to the subquery
                    // text. The first of the two customer filters writes "AND (" plus its bare
                    // condition, and the second joins it with the OR flag.
                    if (ParametroRicercaStringa.IsValorizzato(codiceArticoloClienteOR))
                    {
                        DALParametro dp = new DALParametro("CARTI_SESTE", codiceArticoloClienteOR.valore, codiceArticoloClienteOR.TipoRicerca, "AXC");
                        if (!IsPrimaOrDaCercareRicercaCliente)
                        {
                            SupportDAL.AccodaSQLStatement(ref condizione, "AND (");
                            condizioneRicercaCliente = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                            IsPrimaOrDaCercareRicercaCliente = true;
                        }
                        else
                        {
                            condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                        }
                        SupportDAL.AccodaSQLStatement(ref condizione, condizioneRicercaCliente);
                    }

                    if (ParametroRicercaStringa.IsValorizzato(descrizioneArticoloClienteOR))
                    {
                        DALParametro dp = new DALParametro("TARTI_SESTE", descrizioneArticoloClienteOR.valore, descrizioneArticoloClienteOR.TipoRicerca, "AXC");
                        if (!IsPrimaOrDaCercareRicercaCliente)
                        {
                            SupportDAL.AccodaSQLStatement(ref condizione, "AND (");
                            condizioneRicercaCliente = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                            IsPrimaOrDaCercareRicercaCliente = true;
                        }
                        else
                        {
                            condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                        }
                        SupportDAL.AccodaSQLStatement(ref condizione, condizioneRicercaCliente);
                    }

                    // Closes the inner group. One of the two customer filters is always valued in
                    // this block, so the "AND (" this parenthesis pairs with has always been
                    // written.
                    condizione += ")";


                    // If the customer's internal code is given, it is added with the AND flag
                    // outside the inner group, which narrows the match to that customer's rows.
                    // Traced with code, description and customer all valued: "... AND AXC.OARTI =
                    // ANA.OARTI AND ( code desc ) customer )".
                    if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
                    {
                        DALParametro dp = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "AXC");
                        condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref condizione, condizioneRicercaCliente);
                    }

                    // Closes the EXISTS subquery before the whole clause is appended to the outer
                    // OR group.
                    condizione += ")";
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                //CONDIZIONI CON RICERCA SUL BARCODE
                if (ParametroRicercaStringa.IsValorizzato(barcodeOR) && barcodeOR.TipoRicerca != TipoRicercaStringa.RicercaCodiceParziale)
                {
                    // The barcode OR filter uses a correlated EXISTS on MYBARCOD, which is true
                    // when any barcode row of the article matches. The partial-code search type is
                    // excluded by the test above, and in that case the filter contributes nothing.
                    string condizioneRicercaBarcode = string.Empty;

                    // As with the customer subquery, the connector opens the OR group when no
                    // earlier OR condition has, otherwise "OR " is used.
                    condizione = GetConnettoreOr(ref IsPrimaOrDaCercare) + @"EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYBARCOD BAR
                                                    WHERE
                                                        BAR.CSOCI = ANA.CSOCI
                                                    AND BAR.OARTI = ANA.OARTI";

                    // The barcode value is matched on column CBARX of alias BAR inside the
                    // subquery.
                    DALParametro dp = new DALParametro("CBARX", barcodeOR.valore, barcodeOR.TipoRicerca, "BAR");
                    condizioneRicercaBarcode = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                    // Appends the barcode condition with the AND flag inside the subquery and
                    // closes the subquery's parenthesis in the same format call.
                    condizione = string.Format("{0}\r\n{1}) ", condizione, condizioneRicercaBarcode);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }


                //RICERCA SULLA MARCA
                if (ParametroRicercaStringa.IsValorizzato(codiceMarcaOR))
                {
                    // Brand filter on CPREC_DARTI, with the same open-or-join pattern as the
                    // column filters above. It comes after the subqueries, so it opens the group
                    // only if none of them did.
                    DALParametro dp = new DALParametro("CPREC_DARTI", codiceMarcaOR.valore, codiceMarcaOR.TipoRicerca, "ANA");
                    if (IsORInserito && !IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        condizione = SupportDAL.GetSQLStatementSenzaTipoCondizione(this.Ambiente, dp);
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, true);
                    }
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                if (IsExtendedAttributesWithOR)
                {
                    // The group opener or "OR " is written here explicitly, because the
                    // extended-property subquery text is appended exactly as returned, without a
                    // connector of its own.
                    if (!IsPrimaOrDaCercare)
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND (");
                        IsPrimaOrDaCercare = true;
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref sqlStatement, "OR ");
                    }

                    // Only entries with IsORorAND set are passed here. The other entries are
                    // handled later as AND conditions, so one list can feed both kinds.
                    condizione = SQLUtility.GetSubQueryForExtendedPropertiesOr(this.Ambiente
                                                                                , "product"
                                                                                , ChannelId
                                                                                , LocaleId
                                                                                , ListaExtendedPropertiesToSearch.Where(x => x.IsORorAND).ToList()
                                                                                , "ANA");
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                //CONDIZIONI CON RICERCA NEI GRUPPI
                //L'OR VIENE GESTITO CON EXIST SENZA CONDIZIONE
                if (ParametroRicercaStringa.IsValorizzato(codiceGruppoOR) && codiceGruppoOR.TipoRicerca != TipoRicercaStringa.RicercaCodiceParziale)
                {
                    // Group OR subquery on MYARXGRU, matched by company and internal code and
                    // restricted to rows with BDELE = 'S'. As with barcodes, partial-code searches
                    // are excluded by the test.
                    string condizioneRicercaGruppo = string.Empty;

                    condizione = GetConnettoreOr(ref IsPrimaOrDaCercare) + @"EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GXA
                                                    WHERE
                                                        GXA.CSOCI = ANA.CSOCI
                                                    AND GXA.OARTI = ANA.OARTI
                                                    AND GXA.BDELE = 'S'";

                    DALParametro dp = new DALParametro("CGRUP_DARTI", codiceGruppoOR.valore, codiceGruppoOR.TipoRicerca, "GXA");
                    condizioneRicercaGruppo = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                    condizione = string.Format("{0}\r\n{1}) ", condizione, condizioneRicercaGruppo);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }

                //Chiudo le condizioni OR
                if (IsPrimaOrDaCercare)
                {
                    // Closes the group only when something opened it. This guard keeps the
                    // parentheses balanced when the branch ran but every OR filter was skipped.
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, @"     )");
                }
            }

            //Cerco le condizioni negate o in lista o non gestte bene dall'or
            if (ParametroRicercaStringa.IsValorizzato(codiceInterno))
            {
                // From here on, each filter is a plain AND condition built with the false flag.
                // These are appended after the OR group, whether or not a group was written.
                DALParametro dp = new DALParametro("OARTI", codiceInterno.valore, codiceInterno.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codice))
            {
                DALParametro dp = new DALParametro("CARTI", codice.valore, codice.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // In this AND form, the customer code and description are used only together with the
            // customer's internal code. Without codiceInternoCliente they add nothing, and
            // codiceInternoCliente on its own adds nothing either.
            if (ParametroRicercaStringa.IsValorizzato(codiceInternoCliente))
            {
                //SE HO UN CODICE INTERNO PER CLIENTE VALORIZZATO DEVO CONSIDERARE
                //ANCHE IL CODICE ARTICOLO E LA DESCRIZIONE
                if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente)
                    || ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                {
                    string condizioneRicercaCliente = string.Empty;
                    // Unlike the OR form, every condition inside this EXISTS is a plain AND, so a
                    // single MYARXINC row must satisfy all the given customer filters at once.
                    condizione = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXINC AXC
                                                    WHERE
                                                        AXC.CSOCI = ANA.CSOCI
                                                    AND AXC.OARTI = ANA.OARTI";

                    if (ParametroRicercaStringa.IsValorizzato(codiceArticoloCliente))
                    {
                        DALParametro dp = new DALParametro("CARTI_SESTE", codiceArticoloCliente.valore, codiceArticoloCliente.TipoRicerca, "AXC");
                        condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref condizione, condizioneRicercaCliente);
                    }

                    if (ParametroRicercaStringa.IsValorizzato(descrizioneArticoloCliente))
                    {
                        DALParametro dp = new DALParametro("TARTI_SESTE", descrizioneArticoloCliente.valore, descrizioneArticoloCliente.TipoRicerca, "AXC");
                        condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                        SupportDAL.AccodaSQLStatement(ref condizione, condizioneRicercaCliente);
                    }

                    // The customer's internal code is added last, and the format call closes the
                    // EXISTS parenthesis.
                    DALParametro daRicercareConClienteValorizzato = new DALParametro("CANAG_SCLIE", codiceInternoCliente.valore, codiceInternoCliente.TipoRicerca, "AXC");
                    condizioneRicercaCliente = SupportDAL.GetSQLStatement(this.Ambiente, daRicercareConClienteValorizzato, false);
                    condizione = string.Format("{0}\r\n{1}) ", condizione, condizioneRicercaCliente);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
                }
            }

            // The barcode AND filter is an EXISTS on MYBARCOD. Unlike the OR version, partial-code
            // searches are not excluded here.
            if (ParametroRicercaStringa.IsValorizzato(barcode))
            {
                string condizioneRicercaBarcode = string.Empty;
                condizione = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYBARCOD BAR
                                                    WHERE
                                                        BAR.CSOCI = ANA.CSOCI
                                                    AND BAR.OARTI = ANA.OARTI";

                DALParametro dp = new DALParametro("CBARX", barcode.valore, barcode.TipoRicerca, "BAR");
                condizioneRicercaBarcode = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                condizione = string.Format("{0}\r\n{1}) ", condizione, condizioneRicercaBarcode);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // Each of the remaining column filters adds one AND condition on alias ANA: TARTI,
            // CSTAT_DARTI, CCATE_SSTOC, TARTI_XRICE, CCATE_SGESA, CARTI_SESTE, CTIPO_DARTI,
            // CARTI_SLUNG and CPREC_DARTI. Because all of them are ANDed, their order does not
            // change the rows returned.
            if (ParametroRicercaStringa.IsValorizzato(descrizione))
            {
                DALParametro dp = new DALParametro("TARTI", descrizione.valore, descrizione.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceStatoArticolo))
            {
                DALParametro dp = new DALParametro("CSTAT_DARTI", codiceStatoArticolo.valore, codiceStatoArticolo.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaDiStoccaggio))
            {
                DALParametro dp = new DALParametro("CCATE_SSTOC", codiceCategoriaDiStoccaggio.valore, codiceCategoriaDiStoccaggio.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(descrizioneXRicerca))
            {
                DALParametro dp = new DALParametro("TARTI_XRICE", descrizioneXRicerca.valore, descrizioneXRicerca.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceCategoriaGestione))
            {
                DALParametro dp = new DALParametro("CCATE_SGESA", codiceCategoriaGestione.valore, codiceCategoriaGestione.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceArticoloFornitore))
            {
                DALParametro dp = new DALParametro("CARTI_SESTE", codiceArticoloFornitore.valore, codiceArticoloFornitore.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceTipoArticolo))
            {
                DALParametro dp = new DALParametro("CTIPO_DARTI", codiceTipoArticolo.valore, codiceTipoArticolo.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(CodiceEsteso))
            {
                DALParametro dp = new DALParametro("CARTI_SLUNG", CodiceEsteso.valore, CodiceEsteso.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            if (ParametroRicercaStringa.IsValorizzato(codiceMarca))
            {
                DALParametro dp = new DALParametro("CPREC_DARTI", codiceMarca.valore, codiceMarca.TipoRicerca, "ANA");
                condizione = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // The group filter is an EXISTS on MYARXGRU with INDEXED BY MYARXGRU_UD01. In SQLite,
            // INDEXED BY makes statement preparation fail if that index is missing or cannot be
            // used, so the index must exist in the database. Partial-code searches are excluded,
            // as in the OR form.
            if (ParametroRicercaStringa.IsValorizzato(codiceGruppo) && codiceGruppo.TipoRicerca != TipoRicercaStringa.RicercaCodiceParziale)
            {
                DALParametro dp = new DALParametro("CGRUP_DARTI", codiceGruppo.valore, codiceGruppo.TipoRicerca, "GXA");
                string condizioneRicercaGruppo = SupportDAL.GetSQLStatement(this.Ambiente, dp, false);
                condizione = @"AND EXISTS (SELECT
                                                       1 
                                                    FROM
                                                        MYARXGRU GXA  INDEXED BY MYARXGRU_UD01
                                                    WHERE
                                                        GXA.CSOCI = ANA.CSOCI
                                                    AND GXA.OARTI = ANA.OARTI
                                                    AND GXA.BDELE = 'S'";
                condizione = string.Format("{0}\r\n{1})", condizione, condizioneRicercaGruppo);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // When this parameter is enabled, only articles linked to at least one group are
            // returned. Both the link row and the group row in MYGRUART must have BDELE = 'S', and
            // the group's BUTIL_XMYMB must be 'S' or null, since IFNULL turns a null into 'S'.
            if (this.Ambiente.ParametriDAL.IsAbilitatoFiltroXGruppiArticolo)
            {
                condizione = @"AND EXISTS (SELECT
                                                        1 
                                                    FROM
                                                        MYARXGRU GXA  INDEXED BY MYARXGRU_UD01
                                                       ,MYGRUART GRU
                                                    WHERE
                                                        GXA.CSOCI = ANA.CSOCI
                                                    AND GXA.OARTI = ANA.OARTI
                                                    AND GXA.BDELE = 'S'
                                                    AND GXA.CGRUP_DARTI = GRU.CGRUP_DARTI
                                                    AND GRU.CSOCI = GXA.CSOCI
                                                    AND GRU.BDELE = 'S'                                                    
                                                    AND IFNULL(GRU.BUTIL_XMYMB,'S') = 'S') ";

                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // Always appended, whatever the other filters are. An article is dropped when a
            // MYPUSTAR row of the same company has the article's CSTAT_DARTI together with the
            // fixed values CFUNZ 9101, CRULE 0 and CUSER 0, and NRIGA_DSEZI between 0 and 49
            // inclusive.
            condizione = @"AND NOT EXISTS (SELECT
                                                       1
                                                   FROM
                                                       MYPUSTAR PRU
                                                   WHERE
                                                       PRU.CSOCI = ANA.CSOCI
                                                   AND PRU.CFUNZ = 9101                                                 
                                                   AND PRU.CRULE = 0
                                                   AND PRU.CUSER = 0      
                                                   AND PRU.NRIGA_DSEZI BETWEEN 0 AND 49
                                                   AND PRU.CSTAT_DARTI = ANA.CSTAT_DARTI
                                                  ) ";

            SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);

            // Applied here only when channel management is off; when it is on, the flag has
            // already been passed to SQLGetElencoCampiArticolo. A null flag adds no condition at
            // all.
            if (IsArticoliInseribiliInOrdine.HasValue && !IsAttivaGestioneCanale)
            {
                //SE BINSE_INOCL è 'N' è NULL (non da anagrafica articoli !!!! fatto per righe ordine e prenotazione per specificare che da cliente non è modificabile) non è inseribile
                if (IsArticoliInseribiliInOrdine.Value)
                {
                    // A null is read as 'S', so articles with no value count as insertable. The
                    // false case matches only an explicit 'N', and any other stored value matches
                    // neither case.
                    condizione = @" AND IFNULL(ANA.BINSE_INOCL,'S') = 'S' ";
                }
                else
                {
                    condizione = @" AND IFNULL(ANA.BINSE_INOCL,'S') = 'N' ";
                }

                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // Builds "AND ANA.CARTI IN ( 'A1','B''2'\r\n) " from the list. The first value has no
            // comma, each later value is prefixed with one, and quotes are doubled. A null or
            // empty list adds nothing, rather than an empty IN.
            if (ListaCodiciArticolo != null
                && ListaCodiciArticolo.Count > 0)
            {
                string condizioneWhereIn = string.Empty;
                condizione = @"AND ANA.CARTI IN ( ";

                int i = 0;
                foreach (string codiceArticolo in ListaCodiciArticolo)
                {
                    condizioneWhereIn = string.Format("'{0}'", RaddoppiaApici(codiceArticolo));
                    if (i > 0)
                    {
                        condizioneWhereIn = string.Format(",{0}", condizioneWhereIn);
                    }
                    i++;
                    SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);
                }

                condizione = string.Format("{0}\r\n) ", condizione);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }


            // Same IN construction on OARTI. It is added for any non-empty list, including a list
            // too long for the index choice made at the start.
            if (ListaCodiciInterniArticolo != null
                && ListaCodiciInterniArticolo.Count > 0)
            {
                string condizioneWhereIn = string.Empty;
                condizione = @"AND ANA.OARTI IN ( ";

                int i = 0;
                foreach (string codiceInternoArticolo in ListaCodiciInterniArticolo)
                {
                    condizioneWhereIn = string.Format("'{0}'", RaddoppiaApici(codiceInternoArticolo));
                    if (i > 0)
                    {
                        condizioneWhereIn = string.Format(",{0}", condizioneWhereIn);
                    }
                    i++;
                    SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);
                }

                condizione = string.Format("{0}\r\n) ", condizione);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            //ESISTE ARTICOLO IN UNO DEI LISTINI PASSATI IN INGRESSO, POI LA DATA LA FILTRO
            if (listiniInCuiCercare != null
                && listiniInCuiCercare.Count > 0
                && dataPrezzaturaListino.HasValue)         
            {
                // The price-list filter applies only when a non-empty list and a pricing date are
                // both given; without a date the listini are ignored entirely. The article must
                // have a MYLISRIG row for one of the given type/code pairs that is valid on that
                // date.
                string condizioneWhereIn = string.Empty;
                condizione = @"AND EXISTS (SELECT 
                                                     1
                                                 FROM
                                                     MYLISRIG LIS
                                                   ,(";

                int i = 0;
                foreach (Listino lis in listiniInCuiCercare)
                {
                    // Each listino becomes one row, "SELECT 'type' AS CTIPO_DLIST ,'code' AS
                    // CLIST", with UNION after every row except the last. Two listini give "SELECT
                    // ... UNION SELECT ...", which forms the derived table LLL joined below.
                    condizioneWhereIn = @"SELECT ";
                    // Tipo and Codice go through Convert.ToString and are compared as text. A null
                    // value ends up as an empty literal, because RaddoppiaApici maps null to an
                    // empty string.
                    SupportDAL.AccodaSQLStatement(ref condizioneWhereIn, string.Concat("'", RaddoppiaApici(Convert.ToString(lis.Tipo)), "' AS CTIPO_DLIST "));
                    SupportDAL.AccodaSQLStatement(ref condizioneWhereIn, string.Concat(",'", RaddoppiaApici(Convert.ToString(lis.Codice)), "' AS CLIST "));

                    if (i < listiniInCuiCercare.Count - 1)
                    {
                        SupportDAL.AccodaSQLStatement(ref condizioneWhereIn, @"UNION ");
                    }
                    i++;
                    SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);
                }

                // Closes the derived table as LLL and correlates MYLISRIG with the outer article
                // by company and internal code, plus the type/code pair of one of the LLL rows.
                condizioneWhereIn = @"     ) LLL
                                                WHERE
                                                    LIS.CSOCI = ANA.CSOCI
                                                AND LIS.OARTI = ANA.OARTI
                                                AND LIS.CTIPO_DLIST = LLL.CTIPO_DLIST
                                                AND LIS.CLIST = LLL.CLIST";
                SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);

                // Both bounds use the same day, formatted yyyy-MM-dd inside DATETIME, which SQLite
                // turns into that day's midnight timestamp. A row matches when its SUTIL is at or
                // before that timestamp and its FUTIL at or after it, so any time of day in the
                // pricing date is dropped.
                condizioneWhereIn = string.Format(@"AND LIS.SUTIL <= DATETIME('{0}')", dataPrezzaturaListino.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);

                condizioneWhereIn = string.Format(@"AND LIS.FUTIL >= DATETIME('{0}')", dataPrezzaturaListino.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref condizione, condizioneWhereIn);

                // Closes the EXISTS opened by "AND EXISTS (SELECT" at the start of this block.
                SupportDAL.AccodaSQLStatement(ref condizione, ")");
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);
            }

            // Range bounds are inclusive and independent: either one alone gives an open-ended
            // range, and null or empty strings are skipped. The comparison is on text, so a range
            // from "A100" to "A199" also includes "A1000", and "10" sorts before "9".
            if (!string.IsNullOrEmpty(DaCodiceArticolo))
            {
                string CondizioneDaCodiceArticolo = string.Empty;
                // When the DAL is not case sensitive, both the column and the bound are
                // uppercased, so the bounds "a100" and "A100" select the same rows.
                if (!this.Ambiente.ParametriDAL.IsCaseSensitive)
                {
                    CondizioneDaCodiceArticolo = @"AND UPPER(ANA.CARTI) >= '" + RaddoppiaApici(DaCodiceArticolo.ToUpper()) + @"'";
                }
                else
                {
                    CondizioneDaCodiceArticolo = @"AND ANA.CARTI >= '" + RaddoppiaApici(DaCodiceArticolo) + @"'";
                }

                SupportDAL.AccodaSQLStatement(ref sqlStatement, CondizioneDaCodiceArticolo);
            }

            // Upper bound on CARTI, with the same rules as the lower bound.
            if (!string.IsNullOrEmpty(ACodiceArticolo))
            {
                string CondizioneACodiceArticolo = string.Empty;
                if (!this.Ambiente.ParametriDAL.IsCaseSensitive)
                {
                    CondizioneACodiceArticolo = @"AND UPPER(ANA.CARTI) <= '" + RaddoppiaApici(ACodiceArticolo.ToUpper()) + @"'";
                }
                else
                {
                    CondizioneACodiceArticolo = @"AND ANA.CARTI <= '" + RaddoppiaApici(ACodiceArticolo) + @"'";
                }

                SupportDAL.AccodaSQLStatement(ref sqlStatement, CondizioneACodiceArticolo);
            }

            // The same inclusive text range, applied to OARTI, with the same case handling.
            if (!string.IsNullOrEmpty(DaCodiceInternoArticolo))
            {
                string CondizioneDaCodiceInternoArticolo = string.Empty;
                if (!this.Ambiente.ParametriDAL.IsCaseSensitive)
                {
                    CondizioneDaCodiceInternoArticolo = @"AND UPPER(ANA.OARTI) >= '" + RaddoppiaApici(DaCodiceInternoArticolo.ToUpper()) + @"'";
                }
                else
                {
                    CondizioneDaCodiceInternoArticolo = @"AND ANA.OARTI >= '" + RaddoppiaApici(DaCodiceInternoArticolo) + @"'";
                }

                SupportDAL.AccodaSQLStatement(ref sqlStatement, CondizioneDaCodiceInternoArticolo);
            }

            if (!string.IsNullOrEmpty(ACodiceInternoArticolo))
            {
                string CondizioneACodiceInternoArticolo = string.Empty;
                if (!this.Ambiente.ParametriDAL.IsCaseSensitive)
                {
                    CondizioneACodiceInternoArticolo = @"AND UPPER(ANA.OARTI) <= '" + RaddoppiaApici(ACodiceInternoArticolo.ToUpper()) + @"'";
                }
                else
                {
                    CondizioneACodiceInternoArticolo = @"AND ANA.OARTI <= '" + RaddoppiaApici(ACodiceInternoArticolo) + @"'";
                }

                SupportDAL.AccodaSQLStatement(ref sqlStatement, CondizioneACodiceInternoArticolo);
            }

            // GetCondizioneArticoliPotenzialmenteInPromozione builds this condition for the given
            // customer and address against alias ANA, and it is appended exactly as returned.
            if (IsSoloArticoliPotenzialmenteInPromozione)
            {
                string condizioneArticoliPotenzialmenteInPromozione = GetCondizioneArticoliPotenzialmenteInPromozione(CodiceInternoClienteXPromozione, CodiceIndirizzoClienteXPromozione, "ANA");
                SupportDAL.AccodaSQLStatement(ref sqlStatement, condizioneArticoliPotenzialmenteInPromozione);
            }


            // Extended properties without IsORorAND become AND conditions, and only when channel
            // management is on. A null list, or a list holding only OR entries, adds nothing here.
            if (IsAttivaGestioneCanale
                && ListaExtendedPropertiesToSearch != null)
            {
                if (ListaExtendedPropertiesToSearch.Any(x => !x.IsORorAND))
                {
                    condizione = SQLUtility.GetSubQueryForExtendedPropertiesAnd(this.Ambiente
                                                                                , "product"
                                                                                , ChannelId
                                                                                , LocaleId
                                                                                , ListaExtendedPropertiesToSearch.Where(x => !x.IsORorAND).ToList()
                                                                                , "ANA");
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, condizione);

                }
            }


            // The semicolon ends the statement, so this must be the last text appended.
            SupportDAL.AccodaSQLStatement(ref sqlStatement, "ORDER BY ANA.CARTI;");

            // The command runs on the connection returned by SQLiteSingleConnection for this
            // environment's connection string. The using block scopes only the command object.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // @csoci is the only parameter bound here and carries the current user's company
                // code. Every other value reaches SQLite as literal text built above.
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The reader's rows are mapped to Articolo objects, using the limit computed at
                // the start and the provisional-records flag.
                listaArticoli = Common.Articolo.GetListaArticoliFromDataReader(SupportDAL.GetDataReader(cmd), NumeroMassimoArticoliInRicerca, IsArticoloDaAnagraficaProvvisori);
            }


            return listaArticoli;
        }

        /// <summary>
        /// Raddoppia gli apici di un valore da inserire in un letterale stringa SQL
        /// </summary>
        private static string RaddoppiaApici(string valore)
        {
            // A null value becomes an empty string, and each single quote is doubled so the value
            // stays a single SQL literal. For example, "it's" becomes "it''s", which the caller
            // then wraps in quotes.
            return (valore ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Restituisce il connettore per una condizione OR e segna il gruppo come aperto
        /// </summary>
        private static string GetConnettoreOr(ref bool isPrimaOrDaCercare)
        {
            // The first call returns "AND (" and marks the group as open; every later call returns
            // "OR ". Because the flag is passed by ref, the caller's IsPrimaOrDaCercare is
            // updated, and the plain column blocks read that same flag.
            string connettore = isPrimaOrDaCercare ? "OR " : "AND (";
            isPrimaOrDaCercare = true;
            return connettore;
        }
    }
}
