/*
 * Turns flat commission rows into a grouped report, aggregates sales statistics, and fetches
 * statement rows, all as static methods on the administration and statistics class.
 * GetProvvigioni01_OrdinamentoEFiltri sorts the raw commission rows by agent and then by the
 * chosen grouping. It then walks them once as a control-break report, emitting detail rows,
 * customer data rows and running totals per document, customer or due date, agent and overall.
 * GetStatisticaVendita03 fetches statistics through GetStatisticaVendita, sums them month by month
 * into one result, and hands the unaggregated list back through a ref parameter.
 * GetRigheEstrattoConto passes its filters straight to the data access layer held by the
 * IAmbiente.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Ordina la lista delle righe provvigione e aggiunge le righe di totale in base ai parametri
        /// </summary>
        /// <param name="Ambiente">Ambiente di lavoro</param>
        /// <param name="TipoRaggruppamento">Tipo di raggruppamento richiesto dalla ricerca:  0 usa Cliente, Numero Documento, codice (0) +1 per scadenza (1) +2 per ragione sociale cliente (2)</param>
        /// <param name="IsVisualizzaRecordDiDettaglio">True visualizza i record di dettaglio</param>
        /// <param name="IsVisualizzaRecordTotaleDocumento">True visualizza i totali di documento</param>
        /// <param name="IsVisualizzaRecordTotaleCliente">True Visualizza i totali di cliente</param>
        /// <param name="ListaConDatiGrezzi">lista dalla quale recuperare tutti i dati</param>
        public static List<RigaProvvigione> GetProvvigioni01_OrdinamentoEFiltri(Interface.IAmbiente Ambiente, int TipoRaggruppamento,bool IsVisualizzaRecordDiDettaglio, bool IsVisualizzaRecordTotaleDocumento, bool IsVisualizzaRecordTotaleCliente, List<RigaProvvigione> ListaConDatiGrezzi)
        {
            // Ret is filled only inside the non-empty branch, so an empty input yields an empty
            // list with no total rows at all; a null input makes Enumerable.Count throw
            // ArgumentNullException.
            List<RigaProvvigione> Ret = new List<RigaProvvigione>();
            //_____________________________________________________________________________________________
            //  Ordino la lista dei dati grezzi in modo da avere un ordinamento adatto
            //_____________________________________________________________________________________________
            if (ListaConDatiGrezzi.Count() > 0)
            {
                // The first ordering is by CodiceAgente alone. For a TipoRaggruppamento other than
                // 0, 1 or 2 it is the only ordering, and because LINQ OrderBy is stable each
                // agent's rows keep their incoming relative order. The new list holds the same row
                // objects as the caller's list.
                ListaConDatiGrezzi = (from s in ListaConDatiGrezzi
                                        orderby s.CodiceAgente
                                        select s).ToList();

                // Each branch re-sorts from scratch with CodiceAgente as the first key. Within an
                // agent, mode 0 orders by customer code, mode 2 by customer description and mode 1
                // by due date, then all three by cause, year, number and percentage. The loop
                // detects breaks on the internal codes, so its groups follow these sort keys only
                // as far as those codes line up with them.
                if (TipoRaggruppamento == 0)
                {
                    ListaConDatiGrezzi = (from s in ListaConDatiGrezzi
                                            orderby s.CodiceAgente, s.CodiceCliente, s.PKFattura.CausaleDocumento, s.PKFattura.AnnoDocumento, s.PKFattura.NumeroDocumento, s.Percentuale
                                            select s).ToList();
                }
                else if (TipoRaggruppamento == 2)
                {
                    ListaConDatiGrezzi = (from s in ListaConDatiGrezzi
                                    orderby s.CodiceAgente, s.DescrizioneCliente, s.PKFattura.CausaleDocumento, s.PKFattura.AnnoDocumento, s.PKFattura.NumeroDocumento, s.Percentuale
                                    select s).ToList();
                }
                else if (TipoRaggruppamento == 1)
                {
                    ListaConDatiGrezzi = (from s in ListaConDatiGrezzi
                                            orderby s.CodiceAgente, s.DataScadenza, s.PKFattura.CausaleDocumento, s.PKFattura.AnnoDocumento, s.PKFattura.NumeroDocumento, s.Percentuale
                                            select s).ToList();
                }
                //_____________________________________________________________________________________________
                //  chiavi per indicizzazione e gestione dei record di totale  
                //_____________________________________________________________________________________________
                string CodiceInternoClienteOld = null;
                // CodiceAgenteOld is updated only in the agent section, which runs after the
                // document, customer and due date sections. Those sections therefore still compare
                // against the previous row's agent and also break when the agent changes; moving
                // the agent section earlier would lose those breaks.
                string CodiceAgenteOld = null;
                ChiaveDocumento PKDocumentoOld = null;
                // DateTime.MaxValue marks that no due date group has started yet, so the first row
                // opens a group without emitting a total; a row whose due date is itself MaxValue
                // looks the same as that start state.
                DateTime DataScadenzaOld = DateTime.MaxValue;
                // There is one accumulator per grouping level. Each is replaced by a fresh row
                // when its group starts, after the finished one has been added to Ret. The current
                // row's amounts are added only after these replacements, so they land in the new
                // group.
                RigaProvvigione RigaTotaleAgente = null;
                RigaProvvigione RigaTotaleCliente = null;
                RigaProvvigione RigaTotaleDataScadenza = null;
                RigaProvvigione RigaTotaleDocumento = null;
                // The grand total exists from the start and is appended last whatever the flags
                // are.
                RigaProvvigione RigaTotale = new RigaProvvigione();
                RigaTotale.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.Totale;
                RigaProvvigione RigaDatiClienteDocumento = null;

                // Example: mode 0, every flag true, agent A. Customer C1 has document D1
                // (Imponibile 100 and 50) and D2 (200); customer C2 has D3 (30). Output: C1 data,
                // D1 details, D1 total 150, D2 detail, D2 total 200, C1 total 350, C2 data, D3
                // detail, D3 total 30, C2 total 30, A total 380, grand total 380. Every total
                // follows its detail rows.
                foreach (RigaProvvigione rigaEstratta in ListaConDatiGrezzi)
                {
                    #region  "Aggiungo riga iniziale di identificazione del documento salvo tutti i totalia"

                    // The document key is compared field by field, not by reference, so a new
                    // document header and total start whenever cause, year, number or agent differs
                    // from the previous row. Documents split across non-adjacent rows by the sort
                    // produce more than one total.
                    if (PKDocumentoOld == null || PKDocumentoOld.CausaleDocumento != rigaEstratta.PKFattura.CausaleDocumento || PKDocumentoOld.AnnoDocumento != rigaEstratta.PKFattura.AnnoDocumento || PKDocumentoOld.NumeroDocumento != rigaEstratta.PKFattura.NumeroDocumento || CodiceAgenteOld != rigaEstratta.CodiceInternoAgente)
                    {
                        // The finished document total is added only when a previous document
                        // exists and IsVisualizzaRecordTotaleDocumento is true; otherwise the
                        // accumulator is simply dropped.
                        if (PKDocumentoOld != null)
                        {
                            if (IsVisualizzaRecordTotaleDocumento)
                            {
                                Ret.Add(RigaTotaleDocumento);
                            }
                        }
                        PKDocumentoOld = rigaEstratta.PKFattura;

                        // The new accumulator copies the key, agent and customer identity from the
                        // document's first row; only Imponibile and Provvigione are summed into it
                        // afterwards.
                        RigaTotaleDocumento = new RigaProvvigione();
                        RigaTotaleDocumento.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.PKFatturaAQuestaAggiungoILTotale;
                        RigaTotaleDocumento.PKFattura = rigaEstratta.PKFattura;
                        RigaTotaleDocumento.CodiceInternoAgente = rigaEstratta.CodiceInternoAgente;
                        RigaTotaleDocumento.CodiceInternoCliente = rigaEstratta.CodiceInternoCliente;
                        RigaTotaleDocumento.CodiceCliente = rigaEstratta.CodiceCliente;
                        RigaTotaleDocumento.RagioneSocialeCliente = rigaEstratta.RagioneSocialeCliente;
                        RigaTotaleDocumento.NomeCliente = rigaEstratta.NomeCliente;
                        RigaTotaleDocumento.CognomeCliente = rigaEstratta.CognomeCliente;
                        RigaTotaleDocumento.isPersonaFisicaOGiuridicaCliente = rigaEstratta.isPersonaFisicaOGiuridicaCliente;
                    }
                    #endregion
                    #region  "Se è stato selezionato raggruppamento per cliente, salvo una riga di tipo totale"

                    // Customer totals exist only in modes 0 and 2; in any other mode
                    // RigaTotaleCliente stays null and is never added or updated.
                    if (TipoRaggruppamento == 0 || TipoRaggruppamento == 2)
                    {
                        // A customer group also restarts on an agent change, so the same customer
                        // under two agents yields two customer totals.
                        if (CodiceInternoClienteOld == null || CodiceInternoClienteOld != rigaEstratta.CodiceInternoCliente || CodiceAgenteOld != rigaEstratta.CodiceInternoAgente)
                        {
                            // As with documents, the previous customer total is emitted only when
                            // IsVisualizzaRecordTotaleCliente is true.
                            if (CodiceInternoClienteOld != null)
                            {
                                if (IsVisualizzaRecordTotaleCliente)
                                {
                                    Ret.Add(RigaTotaleCliente);
                                }
                            }
                            CodiceInternoClienteOld = rigaEstratta.CodiceInternoCliente;

                            RigaTotaleCliente = new RigaProvvigione();
                            RigaTotaleCliente.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.CodiceClienteAQuestaAggiungoILTotale;

                            RigaTotaleCliente.CodiceInternoCliente = rigaEstratta.CodiceInternoCliente;
                            RigaTotaleCliente.CodiceCliente = rigaEstratta.CodiceCliente;
                            RigaTotaleCliente.RagioneSocialeCliente = rigaEstratta.RagioneSocialeCliente;
                            RigaTotaleCliente.CognomeCliente = rigaEstratta.CognomeCliente;
                            RigaTotaleCliente.NomeCliente = rigaEstratta.NomeCliente;
                            RigaTotaleCliente.isPersonaFisicaOGiuridicaCliente = rigaEstratta.isPersonaFisicaOGiuridicaCliente;
                        }
                    }
                    #endregion
                    #region  "Se è stata selezionata la scadenza, salvo una riga di tipo totale"
                    if (TipoRaggruppamento == 1)
                    {
                        // In mode 1 a due date group restarts when the date or the agent changes.
                        if (DataScadenzaOld == DateTime.MaxValue || DataScadenzaOld != rigaEstratta.DataScadenza || CodiceAgenteOld != rigaEstratta.CodiceInternoAgente)
                        {
                            if (DataScadenzaOld != DateTime.MaxValue)
                            {
                                // No visibility flag is checked here, so due date totals always
                                // appear in mode 1.
                                Ret.Add(RigaTotaleDataScadenza);
                            }
                            DataScadenzaOld = rigaEstratta.DataScadenza;
                            RigaTotaleDataScadenza = new RigaProvvigione();
                            RigaTotaleDataScadenza.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.DataScadenzaAQuestaAggiungoILTotale;
                            RigaTotaleDataScadenza.DataScadenza = rigaEstratta.DataScadenza;
                        }
                    }
                    #endregion
                    #region  "Salvo sempre la riga di tipo totale per agente"
                    // Agent totals are emitted whenever the internal agent code changes and once
                    // more after the loop, regardless of the flags.
                    if (CodiceAgenteOld == null || CodiceAgenteOld != rigaEstratta.CodiceInternoAgente)
                    {
                        if (CodiceAgenteOld != null)
                        {
                            Ret.Add(RigaTotaleAgente);
                        }
                        CodiceAgenteOld = rigaEstratta.CodiceInternoAgente;
                        RigaTotaleAgente = new RigaProvvigione();
                        RigaTotaleAgente.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.CodiceAgenteAQuestaAggiungoILTotale;

                        RigaTotaleAgente.CodiceInternoAgente = rigaEstratta.CodiceInternoAgente;
                        RigaTotaleAgente.CodiceAgente = rigaEstratta.CodiceAgente;
                        RigaTotaleAgente.RagioneSocialeAgente = rigaEstratta.RagioneSocialeAgente;
                        RigaTotaleAgente.CognomeAgente = rigaEstratta.CognomeAgente;
                        RigaTotaleAgente.NomeAgente = rigaEstratta.NomeAgente;
                        RigaTotaleAgente.isPersonaFisicaOGiuridicaAgente = rigaEstratta.isPersonaFisicaOGiuridicaAgente;
                    }
                    #endregion
                    #region  "Aggiorno tutti i campi totale"

                    // Document and agent totals and the grand total receive every row. The
                    // customer or due date accumulator receives it only in the mode that created
                    // it, so the one that stays null is never touched.
                    RigaTotaleDocumento.Imponibile += rigaEstratta.Imponibile;
                    RigaTotaleDocumento.Provvigione += rigaEstratta.Provvigione;
                    if (TipoRaggruppamento == 0 || TipoRaggruppamento == 2)
                    {
                        RigaTotaleCliente.Imponibile += rigaEstratta.Imponibile;
                        RigaTotaleCliente.Provvigione += rigaEstratta.Provvigione;
                    }
                    else if (TipoRaggruppamento == 1)
                    {
                        RigaTotaleDataScadenza.Imponibile += rigaEstratta.Imponibile;
                        RigaTotaleDataScadenza.Provvigione += rigaEstratta.Provvigione;
                    }
                    RigaTotaleAgente.Imponibile += rigaEstratta.Imponibile;
                    RigaTotaleAgente.Provvigione += rigaEstratta.Provvigione;

                    RigaTotale.Imponibile += rigaEstratta.Imponibile;
                    RigaTotale.Provvigione += rigaEstratta.Provvigione;
                    #endregion
                    #region  "Aggiungo una riga che contiene i dati del cliente quando cambia il cliente"
                    // Customer data rows are considered when either details or document totals are
                    // shown; on two booleans the non-short-circuit | gives the same result as ||.
                    if (IsVisualizzaRecordDiDettaglio | IsVisualizzaRecordTotaleDocumento)
                    {
                        // RigaDatiClienteDocumento holds the previous raw row, not a header. A
                        // customer data row is inserted whenever the internal customer code or
                        // the internal agent code differs from the previous row's.
                        if (RigaDatiClienteDocumento == null || RigaDatiClienteDocumento.CodiceInternoCliente != rigaEstratta.CodiceInternoCliente || RigaDatiClienteDocumento.CodiceInternoAgente != rigaEstratta.CodiceInternoAgente)
                        {
                            RigaProvvigione NuovaRiga = new RigaProvvigione();
                            NuovaRiga.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.DatiCliente;

                            NuovaRiga.CodiceInternoCliente = rigaEstratta.CodiceInternoCliente;
                            NuovaRiga.CodiceCliente = rigaEstratta.CodiceCliente;
                            NuovaRiga.RagioneSocialeCliente = rigaEstratta.RagioneSocialeCliente;
                            NuovaRiga.CognomeCliente = rigaEstratta.CognomeCliente;
                            NuovaRiga.NomeCliente = rigaEstratta.NomeCliente;
                            NuovaRiga.isPersonaFisicaOGiuridicaCliente = rigaEstratta.isPersonaFisicaOGiuridicaCliente;
                            // In mode 1 the customer data row is built but not added, since that
                            // layout groups by due date rather than by customer.
                            if (TipoRaggruppamento != 1)
                            {
                                Ret.Add(NuovaRiga);
                            }
                        }
                    }
                    #endregion
                    #region  "Aggiungo il dettaglio"

                    // The previous-row reference is updated for every row, even when details are
                    // hidden, so the customer data comparison always sees the immediately
                    // preceding raw row.
                    RigaDatiClienteDocumento = rigaEstratta;
                    if (IsVisualizzaRecordDiDettaglio)
                    {
                        if (TipoRaggruppamento == 1)
                        {
                            // This changes the row object the caller also holds, since the sorted
                            // list shares references; in other modes the row keeps the display
                            // type it came with.
                            rigaEstratta.TipoVisualizzazione = RigaProvvigione.enumTipoVisualizzazione.DettaglioPerScadenza;
                        }
                        Ret.Add(rigaEstratta);
                    }
                    #endregion
                }
                // After the loop the open groups are closed in the same order as on a break:
                // document, then customer or due date, then agent, then grand total, with the same
                // visibility rules as inside the loop.
                if (IsVisualizzaRecordTotaleDocumento)
                {
                    Ret.Add(RigaTotaleDocumento);
                }
                if (TipoRaggruppamento == 0 || TipoRaggruppamento == 2)
                {
                    if (IsVisualizzaRecordTotaleCliente)
                        Ret.Add(RigaTotaleCliente);
                }
                else if (TipoRaggruppamento == 1)
                { 
                    Ret.Add(RigaTotaleDataScadenza);  
                }
                // Agent and grand totals close every non-empty result unconditionally.
                Ret.Add(RigaTotaleAgente);
                Ret.Add(RigaTotale);
            }
            return Ret;
        }
    

        /// <summary>
        /// Aggregates the entries returned by GetStatisticaVendita into a single StatisticaVenduto
        /// covering months MeseIniziale to MeseFinale, and returns those entries unaggregated
        /// through ListaDettagliataXAgente.
        /// </summary>
        public static StatisticaVenduto GetStatisticaVendita03(Interface.IAmbiente Ambiente, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, List<Agente> AgentiCoinvolti, int MeseIniziale, int MeseFinale, ref List<StatisticaVenduto> ListaDettagliataXAgente, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool isGetInfoXUmAlternativa)
        {
            StatisticaVenduto Ret = new StatisticaVenduto();

            List<StatisticaVenduto> ListaLocale = new List<StatisticaVenduto>();

            // A fixed 4 and DateTime.Now.Year go to GetStatisticaVendita alongside the caller's
            // MeseIniziale and MeseFinale, so the same arguments can give different results in
            // different years.
            int MeseIniziale_Locale = 4;
            ListaLocale = GetStatisticaVendita(Ambiente, codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, codiceGruppo, codiceMarca, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine, MeseIniziale_Locale, DateTime.Now.Year, IsMeseFinaleAnniPrecedentiAlMontante, isGetInfoXUmAlternativa, ListaCodiciInterniArticolo, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);
            // With no entries Ret is returned exactly as its constructor left it, with no month
            // summed or zeroed.
            if (ListaLocale.Count > 0)
            {
                int MeseStampato = 0;
                // MeseStampato is zero-based: months 1 to 12 map to indices 0 to 11, so every
                // Fatturato collection must hold at least twelve entries.
                while (MeseStampato < 12)
                {
                    // Example: MeseIniziale 3 and MeseFinale 5 sum indices 2, 3 and 4 and zero the
                    // other nine; if MeseIniziale is greater than MeseFinale every month is
                    // zeroed.
                    if (MeseStampato + 1 >= MeseIniziale && MeseStampato + 1 <= MeseFinale)
                    {
                        // Valore and ValoreAlCosto are summed over all entries independently for
                        // the current year and each of the two previous years.
                        Ret.AnnoCorrente.Fatturato[MeseStampato].Valore = (from s in ListaLocale select s.AnnoCorrente.Fatturato[MeseStampato].Valore).Sum();
                        Ret.AnnoPrecedente.Fatturato[MeseStampato].Valore = (from s in ListaLocale select s.AnnoPrecedente.Fatturato[MeseStampato].Valore).Sum();
                        Ret.Anno2Precedente.Fatturato[MeseStampato].Valore = (from s in ListaLocale select s.Anno2Precedente.Fatturato[MeseStampato].Valore).Sum();
                        Ret.AnnoCorrente.Fatturato[MeseStampato].ValoreAlCosto = (from s in ListaLocale select s.AnnoCorrente.Fatturato[MeseStampato].ValoreAlCosto).Sum();
                        Ret.AnnoPrecedente.Fatturato[MeseStampato].ValoreAlCosto = (from s in ListaLocale select s.AnnoPrecedente.Fatturato[MeseStampato].ValoreAlCosto).Sum();
                        Ret.Anno2Precedente.Fatturato[MeseStampato].ValoreAlCosto = (from s in ListaLocale select s.Anno2Precedente.Fatturato[MeseStampato].ValoreAlCosto).Sum();
                    }
                    else
                    {
                        Ret.AnnoCorrente.Fatturato[MeseStampato].Valore = 0;
                        Ret.AnnoPrecedente.Fatturato[MeseStampato].Valore = 0;
                        Ret.Anno2Precedente.Fatturato[MeseStampato].Valore = 0;
                        Ret.AnnoCorrente.Fatturato[MeseStampato].ValoreAlCosto = 0;
                        Ret.AnnoPrecedente.Fatturato[MeseStampato].ValoreAlCosto = 0;
                        Ret.Anno2Precedente.Fatturato[MeseStampato].ValoreAlCosto = 0;
                    }
                    MeseStampato += 1;
                }
            }
            // The ref parameter receives the full entry list, empty or not, replacing whatever
            // list the caller passed in.
            ListaDettagliataXAgente = ListaLocale;
            return Ret;
        }

        /// <summary>
        /// Every filter is optional and defaults to null, and each is forwarded unchanged to the
        /// data access layer exposed by Ambiente.
        /// </summary>
        public static List<RigaEstrattoConto> GetRigheEstrattoConto(Interface.IAmbiente Ambiente, Cliente ClienteCorrente, DateTime? DaDataAperturaPartita = null, DateTime? ADataAperturaPartita = null, DateTime? DataChiusuraPartita = null, int? DaAnnoPartita = null, int? DaNumeroPartita = null, int? AAnnoPartita = null, int? ANumeroPartita = null, List<Agente> AgentiCoinvolti = null)
        {
            // The argument between ANumeroPartita and AgentiCoinvolti is always null here, so that
            // filter cannot be set through this method.
            return Ambiente.AmministrazioneEStatisticheDAL.GetRigheEstrattoConto(ClienteCorrente, DaDataAperturaPartita, ADataAperturaPartita, DataChiusuraPartita, DaAnnoPartita, DaNumeroPartita, AAnnoPartita, ANumeroPartita, null, AgentiCoinvolti);
        }
    }
    
}
