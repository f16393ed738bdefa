/*
 * Turns due-date records from the data layer into a display list and into per-client exposure
 * totals. GetScadenze filters and sorts the records, optionally attaches collections gathered by
 * GetDictionaryIncassiXScadenze, and then interleaves header, detail, subtotal and grand-total
 * rows. GetTotaliScadenzePerTotaliEsposizione groups the same records by client and splits their
 * amounts four ways. UpdateScadenzeEsposizioneDaScadenzario passes those totals to the data layer.
 * Both paths read the type code to leave out of totals from
 * ParametriDAL.CodiceTipoScadenzaDaNonContare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {

        /// <summary>
        /// Builds a display list of due dates: for each (type, due date) group a header row
        /// (TipoVisualizzazione -1), the detail rows (1), then a subtotal row (2), and at the end
        /// one grand-total row (3). The four date parameters are passed to the data layer to narrow
        /// the result.
        /// </summary>
        public static List<Scadenza> GetScadenze(IAmbiente Ambiente, ParametroRicercaStringa codiceCliente = null, ParametroRicercaStringa ragioneSociale = null,
            ParametroRicercaStringa codiceInternoCliente = null, ParametroRicercaStringa nome = null,
            ParametroRicercaStringa cognome = null, DateTime? dataDocumentoInizio = null, DateTime? dataDocumentoFine = null, DateTime? dataScadenzaInizio = null, DateTime? dataScadenzaFine = null,
            string codiceTipoScadenza = null, bool? IsScaduteODaScadere = null)
        {
            // The IsScaduteODaScadere flag is not given to the data layer, which gets null in the
            // last position; it is applied in memory just below.
            List<Scadenza> elencoScadenze = Ambiente.AmministrazioneEStatisticheDAL.GetScadenze(codiceCliente, ragioneSociale, codiceInternoCliente, nome, cognome, dataDocumentoInizio, dataDocumentoFine, dataScadenzaInizio, dataScadenzaFine, codiceTipoScadenza, null);

            if (IsScaduteODaScadere != null)
            {
                elencoScadenze = elencoScadenze.Where(x => x.IsScadutaOdaScadere == IsScaduteODaScadere.Value).ToList();
            }


            Dictionary<int, List<IncassoXScadenzaXVisualizzazione>> lookupIncassiXScadenze = null;
            // Collections are loaded and attached only when that feature is enabled; otherwise
            // IncassiXScadenza is left untouched on every record.
            bool isAbilitatoIncassi = GestioneParametri.IsAbilitataGestioneIncassi(Ambiente);
            if (isAbilitatoIncassi)
            {
                // Distinct makes each client code produce a single data-layer call in
                // GetDictionaryIncassiXScadenze.
                IEnumerable<string> listaClienti = elencoScadenze.Select(x => x.CodiceInternoCliente).Distinct();
                lookupIncassiXScadenze = GetDictionaryIncassiXScadenze(Ambiente, listaClienti);
            }

            // Sorting by date and then type keeps the records of each (type, date) group next to
            // each other. The grouping loop needs this, since it compares each record only with
            // the group it is currently building.
            elencoScadenze = elencoScadenze
                .OrderBy(x => x.DataScadenza)
                .ThenBy(x => x.CodiceTipoScadenza)
                .ThenBy(x => x.AnnoFattura)
                .ThenBy(x => x.CodiceFattura)
                .ThenBy(x => x.NumeroFattura).ToList();

            // These hold the key of the group being built and are compared with each record to
            // detect a group change.
            string codiceTipoScadenzaAppoggio = string.Empty;
            DateTime dataScadenzaAppoggio = DateTime.MaxValue;

            decimal totaleScadenza = 0;
            decimal totaleScadenzaInValuta = 0;

            // This stops a subtotal row from being written before the first header, when no group
            // has been closed yet.
            bool isPrimaRegistrazione = true;

            List<Scadenza> lsd = new List<Scadenza>();
            foreach (Scadenza s in elencoScadenze)
            {
                if (isAbilitatoIncassi)
                {
                    List<IncassoXScadenzaXVisualizzazione> incassiXScadenza;
                    // When no collections exist for this IDScadenza, TryGetValue leaves the
                    // variable null, so the record's IncassiXScadenza becomes null.
                    lookupIncassiXScadenze.TryGetValue(s.IDScadenza, out incassiXScadenza);
                    s.IncassiXScadenza = incassiXScadenza;
                }


                // A new group starts when the type or the date differs from the previous record.
                // For example, (RB, 10 Jan), (RB, 10 Jan), (RI, 10 Jan) yields header, detail,
                // detail, subtotal, header, detail. The final subtotal is added after the loop.
                if (!(codiceTipoScadenzaAppoggio == s.CodiceTipoScadenza && dataScadenzaAppoggio == s.DataScadenza))
                {
                    if (!isPrimaRegistrazione)
                    {
                        //  incollo il record perchè è cambiata la tipoSC+Data e azzero i valori
                        Scadenza record = new Scadenza();
                        record.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TOTALE;
                        record.ImportoScadenza = totaleScadenza;
                        record.ImportoScadenzaInValuta = totaleScadenzaInValuta;

                        // The running sums restart so that the next group's subtotal covers only
                        // that group's records.
                        totaleScadenza = 0;
                        totaleScadenzaInValuta = 0;

                        lsd.Add(record);
                    }
                    else
                    {
                        isPrimaRegistrazione = false;
                    }

                    //  incollo il record di raggruppamento x importo totale della pagina
                    Scadenza scadenzaR = new Scadenza();
                    scadenzaR.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TESTATA;
                    scadenzaR.DataScadenza = s.DataScadenza;
                    scadenzaR.CodiceTipoScadenza = s.CodiceTipoScadenza;
                    // The currency and exchange rate shown on the header come from the first
                    // record of the group only.
                    scadenzaR.CodiceValuta = s.CodiceValuta;
                    scadenzaR.Cambio = s.Cambio;

                    lsd.Add(scadenzaR);

                    codiceTipoScadenzaAppoggio = s.CodiceTipoScadenza;
                    dataScadenzaAppoggio = s.DataScadenza;
                }

                // Detail rows are the same objects held in elencoScadenze, marked here as elements
                // and added in sort order.
                s.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.ELEMENTO;
                lsd.Add(s);



                //aggiorno il totale
                if (string.IsNullOrEmpty(Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare) ||
                    s.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare)
                {
                    // Records of the excluded type still appear as detail rows, but they add
                    // nothing to the subtotal. When no type is configured, every record counts.
                    totaleScadenza += s.ImportoScadenza;
                    totaleScadenzaInValuta += s.ImportoScadenzaInValuta;
                }

            }

            // The loop closes a group only when the next one starts, so the last group's subtotal
            // is added here. On empty input the result holds nothing but the grand-total row.
            if (elencoScadenze.Count > 0)
            {
                //aggiungo il subtotale dell'ultimo raggruppamento (tipo 2)
                Scadenza record = new Scadenza();
                record.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TOTALE;
                record.ImportoScadenza = totaleScadenza;
                record.ImportoScadenzaInValuta = totaleScadenzaInValuta;
                lsd.Add(record);
            }
            //cerco le righe degli importi subtotali tra scadenza e scadenza
            for (int i = 0; i < lsd.Count; i++)
            {
                if (lsd[i].TipoVisualizzazione == (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TESTATA)
                {
                    // The header amount is recomputed by rescanning elencoScadenze for its type
                    // and date, with no exclusion of any type. Work therefore grows with the
                    // number of headers times the number of records.
                    lsd[i].ImportoScadenza = elencoScadenze.Where(x => x.CodiceTipoScadenza == lsd[i].CodiceTipoScadenza && x.DataScadenza == lsd[i].DataScadenza).Sum(x => x.ImportoScadenza);
                    lsd[i].ImportoScadenzaInValuta = elencoScadenze.Where(x => x.CodiceTipoScadenza == lsd[i].CodiceTipoScadenza && x.DataScadenza == lsd[i].DataScadenza).Sum(x => x.ImportoScadenzaInValuta);
                }

            }
            // carico scadenza finale
            Scadenza scadenza = new Scadenza();
            // 3 is the grand-total row type, written as a literal rather than through the enum
            // used for the other row types.
            scadenza.TipoVisualizzazione = 3;
            // se ce la tipo di scadenza e diversa da null
            if (!string.IsNullOrEmpty(Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare))
            {
                // The grand totals leave out the configured type. They are split by
                // IsScadutaOdaScadere: false feeds the AppoggioTotaleDaScadere fields and true
                // feeds the AppoggioTotaleScaduto fields, in both plain and currency amounts.
                scadenza.ImportoScadenza = elencoScadenze.Where(x => x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenza);
                scadenza.AppoggioTotaleDaScadere = elencoScadenze.Where(x => x.IsScadutaOdaScadere == false && x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenza);
                scadenza.AppoggioTotaleScaduto = elencoScadenze.Where(x => x.IsScadutaOdaScadere == true && x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenza);

                scadenza.ImportoScadenzaInValuta = elencoScadenze.Where(x => x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenzaInValuta);
                scadenza.AppoggioTotaleDaScadereInValuta = elencoScadenze.Where(x => x.IsScadutaOdaScadere == false && x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenzaInValuta);
                scadenza.AppoggioTotaleScadutoInValuta = elencoScadenze.Where(x => x.IsScadutaOdaScadere == true && x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).Sum(x => x.ImportoScadenzaInValuta);
            }
            else
            {
                // With no excluded type configured, every record counts toward the grand totals.
                scadenza.ImportoScadenza = elencoScadenze.Sum(x => x.ImportoScadenza);
                scadenza.AppoggioTotaleDaScadere = elencoScadenze.Where(x => x.IsScadutaOdaScadere == false).Sum(x => x.ImportoScadenza);
                scadenza.AppoggioTotaleScaduto = elencoScadenze.Where(x => x.IsScadutaOdaScadere == true).Sum(x => x.ImportoScadenza);

                scadenza.ImportoScadenzaInValuta = elencoScadenze.Sum(x => x.ImportoScadenzaInValuta);
                scadenza.AppoggioTotaleDaScadereInValuta = elencoScadenze.Where(x => x.IsScadutaOdaScadere == false).Sum(x => x.ImportoScadenzaInValuta);
                scadenza.AppoggioTotaleScadutoInValuta = elencoScadenze.Where(x => x.IsScadutaOdaScadere == true).Sum(x => x.ImportoScadenzaInValuta);
            }

            lsd.Add(scadenza);



            return lsd;
        }

        /// <summary>
        /// Queries collections client by client, skips null replies, concatenates the rest and
        /// indexes them by IdScadenza for lookup in GetScadenze. Entries that share an IdScadenza,
        /// even across clients, end up in one list.
        /// </summary>
        private static Dictionary<int, List<IncassoXScadenzaXVisualizzazione>> GetDictionaryIncassiXScadenze(IAmbiente Ambiente, IEnumerable<string> listaClienti)
        {
            List<IncassoXScadenzaXVisualizzazione> lsd = new List<IncassoXScadenzaXVisualizzazione>();

            foreach (string codiceClienteIntero in listaClienti)
            {
                List<IncassoXScadenzaXVisualizzazione> lsdd = Ambiente.AmministrazioneEStatisticheDAL.GetIncassiXScadenzeXCliente(codiceClienteIntero);
                if (lsdd != null)
                    lsd.AddRange(lsdd);
            }

            // The key is IdScadenza, matched against the record's IDScadenza in GetScadenze.
            var lookupIncassiXScadenze = lsd.GroupBy(x => x.IdScadenza).ToDictionary(g => g.Key, g => g.ToList());

            return lookupIncassiXScadenze;
        }


        /// <summary>
        /// Builds one EsposizioneEstesa per client. The four sums split amounts by
        /// IsAzioneSuPortoEffettivo (cambiaria when true, rimessa when false) and by
        /// IsScadutaOdaScadere (scaduto when true, da scadere when false). For example, 100
        /// cambiaria da scadere plus 50 cambiaria scaduto gives EsposizioneCambiariaTotale 150.
        /// </summary>
        public static List<EsposizioneEstesa> GetTotaliScadenzePerTotaliEsposizione(IAmbiente Ambiente, ParametroRicercaStringa codiceInternoCliente)
        {
            Ambiente.Logger.LogEvent(LevelMessage.VERBOSE, "GetTotaliScadenzePerTotaliEsposizione", "Inizio");

            // Recupero da DAL
            var elencoScadenze = Ambiente.AmministrazioneEStatisticheDAL.GetScadenze(null, null, codiceInternoCliente, null, null, null, null, null, null, null, null);

            Ambiente.Logger.LogEvent(LevelMessage.VERBOSE, "GetTotaliScadenzePerTotaliEsposizione", $"Recuperati {elencoScadenze?.Count ?? 0} elementi da DAL");

            var codiceTipoScadenzaDaNonContare = Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare;

            // The excluded type is dropped before grouping, so a client whose records are all of
            // that type gets no row.
            var qrScadenzePerRiclienteRTipoSc = elencoScadenze
                .Where(s => s.CodiceTipoScadenza != codiceTipoScadenzaDaNonContare)
                .GroupBy(x => x.CodiceInternoCliente)
                .Select(y => new
                {
                    CodiceInternoCliente = y.Key,
                    listaScadenze = y.ToList()
                })
                .ToList();

            Ambiente.Logger.LogEvent(LevelMessage.VERBOSE, "GetTotaliScadenzePerTotaliEsposizione", $"Nr Raggruppamenti per cliente {qrScadenzePerRiclienteRTipoSc?.Count ?? 0}");


            // Each total field is the sum of its two parts computed just above.
            List<EsposizioneEstesa> eec = qrScadenzePerRiclienteRTipoSc.Select(sr => new
            {
                sr.CodiceInternoCliente,
                EsposizioneCambiariaDaScadere = sr.listaScadenze.Where(x => !x.IsScadutaOdaScadere && x.IsAzioneSuPortoEffettivo).Sum(y => y.ImportoScadenza),
                EsposizioneCambiariaScaduto = sr.listaScadenze.Where(x => x.IsScadutaOdaScadere && x.IsAzioneSuPortoEffettivo).Sum(y => y.ImportoScadenza),
                EsposizioneRimessaDaScadere = sr.listaScadenze.Where(x => !x.IsScadutaOdaScadere && !x.IsAzioneSuPortoEffettivo).Sum(y => y.ImportoScadenza),
                EsposizioneRimessaScaduto = sr.listaScadenze.Where(x => x.IsScadutaOdaScadere && !x.IsAzioneSuPortoEffettivo).Sum(y => y.ImportoScadenza)
            }).Select(srr => new EsposizioneEstesa()
            {
                CodiceClienteInterno = srr.CodiceInternoCliente,
                EsposizioneCambiariaDaScadere = srr.EsposizioneCambiariaDaScadere,
                EsposizioneCambiariaScaduto = srr.EsposizioneCambiariaScaduto,
                EsposizioneRimessaDaScadere = srr.EsposizioneRimessaDaScadere,
                EsposizioneRimessaScaduto = srr.EsposizioneRimessaScaduto,
                EsposizioneCambiariaTotale = srr.EsposizioneCambiariaDaScadere + srr.EsposizioneCambiariaScaduto,
                EsposizioneRimessaTotale = srr.EsposizioneRimessaDaScadere + srr.EsposizioneRimessaScaduto
            }).ToList();

            Ambiente.Logger.LogEvent(LevelMessage.VERBOSE, "GetTotaliScadenzePerTotaliEsposizione", "Fine");

            return eec;
        }


        public static void UpdateScadenzeEsposizioneDaScadenzario(IAmbiente Ambiente)
        {
            List<EsposizioneEstesa> eec = new List<EsposizioneEstesa>();
            // Passes null as the client filter and sends the resulting per-client totals to the
            // data layer in one call.
            eec = GetTotaliScadenzePerTotaliEsposizione(Ambiente, null);
            Ambiente.AmministrazioneEStatisticheDAL.UpdateRecordEsposizioneCliente(eec);
        }


    }
}
