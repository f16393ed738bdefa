/*
 * Builds monthly order statistics and saves or deletes incassi with their attachments and
 * scadenze. The two statistic methods pick an aggregation code and pass it, with all filters and
 * the current year, to GetStatisticaOrdinato. They then sum the returned rows month by month into
 * one StatisticaVenduto and hand the row list back through the ref parameter. The public
 * InsertOrUpdateIncasso writes attachments first, then the incasso header, then its scadenze,
 * turning any exception into an EsitoElaborazione. DeleteIncasso removes the same pieces in
 * reverse: scadenze, attachment rows, attachment header, then the incasso.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Returns the month-by-month total of the rows from GetStatisticaOrdinato and hands those
        /// rows back through ListaDettagliataXCliente. Aggregation code 0 is used when address
        /// detail is forced or the client search is of type Tutto; otherwise code 3 is used.
        /// </summary>
        public static StatisticaVenduto GetStatisticaOrdinato02(
            IAmbiente Ambiente,
            TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
            bool isDataRegistrazioneODataConsegna, 
            ParametroRicercaStringa codiceInternoCliente,
            ParametroRicercaStringa CodiceIndirizzoCliente,
            ParametroRicercaStringa codiceArticoloCliente,
            ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore,
            ParametroRicercaStringa barcode,
            ParametroRicercaStringa codiceInterno,
            ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione,
            ParametroRicercaStringa codiceTipoTipologiaArticolo,
            ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa CodiceEsteso,
            ParametroRicercaStringa codiceGruppo, 
            ParametroRicercaStringa codiceMarca, 
            List<Agente> AgentiCoinvolti, 
            Int32 MeseIniziale,
            Int32 MeseFinale, 
            ref List<StatisticaVenduto> ListaDettagliataXCliente, 
            ParametroRicercaStringa CodicePuntoVendita, 
            bool IsRecuperaCostoEMargine, 
            bool IsMeseFinaleAnniPrecedentiAlMontante,
            List<string> ListaCodiciInterniArticolo,
            bool IsForzatoDettaglioIndirizziCliente,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            bool isGetInfoXUmAlternativa
            )
        {
            StatisticaVenduto sv = new StatisticaVenduto();
            List<StatisticaVenduto> lsv = new List<StatisticaVenduto>();
            int aggregaXStatisticaOrdinato = 0;
            // && binds tighter than ||, so this reads IsForzatoDettaglioIndirizziCliente ||
            // (client filter not null && Tutto). A forced flag therefore wins even when
            // codiceInternoCliente is null. A null client filter without the flag falls to code 3.
            if (IsForzatoDettaglioIndirizziCliente || codiceInternoCliente != null && codiceInternoCliente.TipoRicerca == TipoRicercaStringa.Tutto)
            {
                aggregaXStatisticaOrdinato = 0;
            }
            else
            {
                aggregaXStatisticaOrdinato = 3; //CLIEN
            }
            // The reference year is always DateTime.Now.Year at call time. AnnoPrecedente and
            // Anno2Precedente in the rows are read relative to that year.
            lsv = GetStatisticaOrdinato(Ambiente, tipoQtaXStatisticaOrdinato,
                isDataRegistrazioneODataConsegna, codiceInternoCliente, CodiceIndirizzoCliente, 
                codiceArticoloCliente, descrizioneArticoloCliente, codice,
                codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo,
                codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, 
                codiceGruppo, codiceMarca, MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine,
                IsMeseFinaleAnniPrecedentiAlMontante, ListaCodiciInterniArticolo, 
                codiceNazione, codiceRegione, codiceProvincia, codiceZona, 
                codiceCategoriaStatistica, codiceCategoriaAttivita, aggregaXStatisticaOrdinato, DateTime.Now.Year, isGetInfoXUmAlternativa);
            // With no rows, sv is returned as constructed and its months are neither summed nor
            // zeroed here.
            if (lsv.Count > 0)
            {
                //Devo creare un'istanza di StatisticaVenduto che delle totalizzazioni che ho ricevuto
                for (int mes = 0; mes < 12; mes++)
                {
                    // mes is zero-based while MeseIniziale and MeseFinale are one-based. With
                    // MeseIniziale = 3 and MeseFinale = 5, indexes 2, 3 and 4 are summed and the
                    // other nine are zeroed. If MeseIniziale is greater than MeseFinale, every
                    // month is zeroed.
                    if (mes + 1 >= MeseIniziale && mes + 1 <= MeseFinale)
                    {
                        // Each Sum runs immediately inside this iteration, so the lambda's
                        // captured mes is the current index. It adds that month's value across all
                        // rows, for the current year and the two before it, both at price and at
                        // cost.
                        sv.AnnoCorrente.Fatturato[mes].Valore = lsv.Sum(x => x.AnnoCorrente.Fatturato[mes].Valore);
                        sv.AnnoPrecedente.Fatturato[mes].Valore = lsv.Sum(x => x.AnnoPrecedente.Fatturato[mes].Valore);
                        sv.Anno2Precedente.Fatturato[mes].Valore = lsv.Sum(x => x.Anno2Precedente.Fatturato[mes].Valore);
                        sv.AnnoCorrente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.AnnoCorrente.Fatturato[mes].ValoreAlCosto);
                        sv.AnnoPrecedente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.AnnoPrecedente.Fatturato[mes].ValoreAlCosto);
                        sv.Anno2Precedente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.Anno2Precedente.Fatturato[mes].ValoreAlCosto);
                    }
                    else
                    {
                        // Months outside the requested range are set to 0 explicitly, so the total
                        // holds nothing outside MeseIniziale..MeseFinale.
                        sv.AnnoCorrente.Fatturato[mes].Valore = 0;
                        sv.AnnoPrecedente.Fatturato[mes].Valore = 0;
                        sv.Anno2Precedente.Fatturato[mes].Valore = 0;
                        sv.AnnoCorrente.Fatturato[mes].ValoreAlCosto = 0;
                        sv.AnnoPrecedente.Fatturato[mes].ValoreAlCosto = 0;
                        sv.Anno2Precedente.Fatturato[mes].ValoreAlCosto = 0;
                    }
                }
            }
            // The ref parameter receives the same list that was summed, even when it is empty, so
            // the caller can show one line per aggregated entity.
            ListaDettagliataXCliente = lsv;
            return sv;
        }
        /// <summary>
        /// Works like GetStatisticaOrdinato02, but always uses aggregation code 4 (marked Agente)
        /// whatever the client filter is. It has no address-detail flag. The rows are returned
        /// through ListaDettagliataXAgente.
        /// </summary>
        public static StatisticaVenduto GetStatisticaOrdinato03(
            IAmbiente Ambiente,
            TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
            bool isDataRegistrazioneODataConsegna, 
            ParametroRicercaStringa codiceInternoCliente,
            ParametroRicercaStringa CodiceIndirizzoCliente,
            ParametroRicercaStringa codiceArticoloCliente,
            ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore,
            ParametroRicercaStringa barcode,
            ParametroRicercaStringa codiceInterno,
            ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione,
            ParametroRicercaStringa codiceTipoTipologiaArticolo,
            ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa CodiceEsteso,
            ParametroRicercaStringa codiceGruppo, 
            ParametroRicercaStringa codiceMarca, 
            List<Agente> AgentiCoinvolti, 
            Int32 MeseIniziale,
            Int32 MeseFinale, 
            ref List<StatisticaVenduto> ListaDettagliataXAgente, 
            ParametroRicercaStringa CodicePuntoVendita, 
            bool IsRecuperaCostoEMargine,
            bool IsMeseFinaleAnniPrecedentiAlMontante,
            List<string> ListaCodiciInterniArticolo,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            bool isGetInfoXUmAlternativa)
        {
            StatisticaVenduto sv = new StatisticaVenduto();
            List<StatisticaVenduto> lsv = new List<StatisticaVenduto>();
            int aggregaXStatisticaOrdinato = 4; //Agente
            lsv = GetStatisticaOrdinato(Ambiente, tipoQtaXStatisticaOrdinato,
                isDataRegistrazioneODataConsegna, codiceInternoCliente, CodiceIndirizzoCliente, 
                codiceArticoloCliente, descrizioneArticoloCliente, codice,
                codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo,
                codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, 
                codiceGruppo, codiceMarca, MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine,
                IsMeseFinaleAnniPrecedentiAlMontante, ListaCodiciInterniArticolo, 
                codiceNazione, codiceRegione, codiceProvincia, codiceZona,
                codiceCategoriaStatistica, codiceCategoriaAttivita, aggregaXStatisticaOrdinato, DateTime.Now.Year, isGetInfoXUmAlternativa);
            // As in GetStatisticaOrdinato02, an empty result leaves sv untouched.
            if (lsv.Count > 0)
            {
                //Devo creare un'istanza di StatisticaVenduto che delle totalizzazioni che ho ricevuto
                for (int mes = 0; mes < 12; mes++)
                {
                    // Same one-based month window as GetStatisticaOrdinato02. Months outside
                    // MeseIniziale..MeseFinale are zeroed below.
                    if (mes + 1 >= MeseIniziale && mes + 1 <= MeseFinale)
                    {
                        sv.AnnoCorrente.Fatturato[mes].Valore = lsv.Sum(x => x.AnnoCorrente.Fatturato[mes].Valore);
                        sv.AnnoPrecedente.Fatturato[mes].Valore = lsv.Sum(x => x.AnnoPrecedente.Fatturato[mes].Valore);
                        sv.Anno2Precedente.Fatturato[mes].Valore = lsv.Sum(x => x.Anno2Precedente.Fatturato[mes].Valore);
                        sv.AnnoCorrente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.AnnoCorrente.Fatturato[mes].ValoreAlCosto);
                        sv.AnnoPrecedente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.AnnoPrecedente.Fatturato[mes].ValoreAlCosto);
                        sv.Anno2Precedente.Fatturato[mes].ValoreAlCosto = lsv.Sum(x => x.Anno2Precedente.Fatturato[mes].ValoreAlCosto);
                    }
                    else
                    {
                        sv.AnnoCorrente.Fatturato[mes].Valore = 0;
                        sv.AnnoPrecedente.Fatturato[mes].Valore = 0;
                        sv.Anno2Precedente.Fatturato[mes].Valore = 0;
                        sv.AnnoCorrente.Fatturato[mes].ValoreAlCosto = 0;
                        sv.AnnoPrecedente.Fatturato[mes].ValoreAlCosto = 0;
                        sv.Anno2Precedente.Fatturato[mes].ValoreAlCosto = 0;
                    }
                }
            }
            // The detailed rows go back to the caller unchanged.
            ListaDettagliataXAgente = lsv;
            return sv;
        }

        /// <summary>
        /// Loads categories by codice from the DAL, then narrows them in memory. Each nullable flag
        /// that is not null keeps only the categories whose matching property equals it. A null
        /// flag applies no filter, so passing all nulls returns the DAL list as it is.
        /// </summary>
        public static List<CategoriaStatistica> GetCategorieStatistiche(IAmbiente ambiente, string codice, bool? isAttivo, bool? isUsatoXClienti, bool? isUsatoXArticoli = null, bool? isUsatoXVari = null)
        {
            List<CategoriaStatistica> listRis = ambiente.AmministrazioneEStatisticheDAL.GetCategorieStatistiche(codice);

            if (isAttivo != null)
            {
                listRis = listRis.Where(x => x.IsAttivo == isAttivo.Value).ToList();
            }

            if (isUsatoXClienti != null)
            {
                listRis = listRis.Where(x => x.IsUsatoXClienti == isUsatoXClienti.Value).ToList();
            }

            if (isUsatoXArticoli != null)
            {
                listRis = listRis.Where(x => x.IsUsatoXArticoli == isUsatoXArticoli.Value).ToList();
            }

            if (isUsatoXVari != null)
            {
                listRis = listRis.Where(x => x.IsUsatoXVari == isUsatoXVari.Value).ToList();
            }

            return listRis;
        }


        /// <summary>
        /// Returns null when the activity code is null or empty, when no activity category is found
        /// for it, or when the reference code matches no active category used for clients. Only the
        /// first activity pair and the first matching category are used.
        /// </summary>
        public static CategoriaStatistica GetCategoriaStatisticaFromCodiceAttivitaCliente(IAmbiente ambiente, string codiceAttivitaCliente)
        {
            CategoriaStatistica categoriaStatistica = null;
            if(!string.IsNullOrEmpty(codiceAttivitaCliente))
            {
                CoppiaValori categoriaStatisticaDaAnagrafica = ambiente.SoggettoDAL.GetListaCategorieAttivita(codiceAttivitaCliente).FirstOrDefault();
                if(categoriaStatisticaDaAnagrafica != null)
                {
                    categoriaStatistica = GetCategorieStatistiche(ambiente, categoriaStatisticaDaAnagrafica.CodiceDiRiferimento, true, true, null, null).FirstOrDefault();
                }
            }
            return categoriaStatistica;
        }

        /// <summary>
        /// Funzione di comodo per evitare di dover scrivere 4 Insert Or Update separate
        /// </summary>
        public static EsitoElaborazione InsertOrUpdateIncasso(IAmbiente ambiente, IncassoXVisualizzazione incassoXVisualizzazione, out int idIncasso, out int idAllegato)
        {
            // The out values start from the incoming object, so they are set even when the method
            // returns early with an error or after an exception.
            idIncasso = incassoXVisualizzazione.IdIncasso;
            idAllegato = incassoXVisualizzazione.IdAllegato;
            EsitoElaborazione esitoElaborazione = new EsitoElaborazione();
            try
            {
                // A new incasso (IdIncasso 0) may only be inserted as provisional. A definitive
                // one with id 0 is rejected before anything is written.
                if(incassoXVisualizzazione.IdIncasso == 0 && incassoXVisualizzazione.IsDefinitivoOProvvisorio)
                {
                    esitoElaborazione.Messaggio = "Non è possibile inserire un incasso definitivo";
                    esitoElaborazione.IsErrore = true;
                    esitoElaborazione.StatoElaborazione = -1;
                }
                else
                {
                    // Attachments are saved first. This way any new attachment id is already on
                    // the object when the incasso is inserted or updated on the next step.
                    InsertOrUpdateAllegatiXincasso(ambiente, ref incassoXVisualizzazione);
                    idAllegato = incassoXVisualizzazione.IdAllegato;

                    esitoElaborazione = InsertOrUpdateIncasso(ambiente, ref incassoXVisualizzazione);
                    //alla chiamata precedente si aggiorna anche idIncasso
                    if(!esitoElaborazione.IsErrore)
                    {
                        idIncasso = incassoXVisualizzazione.IdIncasso;
                        // Scadenze are written only after a successful save, because InsertIncasso
                        // may have just assigned IdIncasso and each scadenza must carry it.
                        InsertOrUpdateScadenzeXincasso(ambiente, incassoXVisualizzazione);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an error result with StatoElaborazione -1, so callers
                // check IsErrore instead of catching. The text holds the exception and its stack
                // trace.
                esitoElaborazione.Messaggio = string.Format("Eccezione: {0} - {1}", ex, ex.StackTrace); //Standard: riconoscibile
                esitoElaborazione.IsErrore = true;
                esitoElaborazione.StatoElaborazione = -1;
            }

            return esitoElaborazione;
        }

        /// <summary>
        /// Da utilizzare tramite InsertOrUpdateIncasso 
        /// </summary>
        private static EsitoElaborazione InsertOrUpdateIncasso(IAmbiente ambiente, ref IncassoXVisualizzazione incassoXVisualizzazione)
        {
            // Id 0 means insert. Any other id is updated only after a lookup in the matching
            // definitive or provisional set finds it. A missing incasso yields an error result and
            // nothing is written.
            EsitoElaborazione esitoElaborazione = new EsitoElaborazione();
            if (incassoXVisualizzazione.IdIncasso == 0)
            {
                InsertIncasso(ambiente, ref incassoXVisualizzazione);
            }
            else if (ambiente.IncassoDAL.GetIncassi(incassoXVisualizzazione.IsDefinitivoOProvvisorio, incassoXVisualizzazione.IdIncasso, null, null, null, null, null).FirstOrDefault() != null)
            {
                ambiente.IncassoDAL.UpdateIncassi(new List<Incasso> { incassoXVisualizzazione.GetIncasso() });
            }
            else
            {
                esitoElaborazione.Messaggio = string.Format("Si cerca di andare in update dell'incasso {0} che non esiste", incassoXVisualizzazione.IdIncasso);
                esitoElaborazione.IsErrore = true;
                esitoElaborazione.StatoElaborazione = -1;
            }
            return esitoElaborazione;

        }

        /// <summary>
        /// Da utilizzare tramite InsertOrUpdateIncasso 
        /// </summary>
        private static void InsertOrUpdateAllegatiXincasso(IAmbiente ambiente, ref IncassoXVisualizzazione incassoXVisualizzazione)
        {
            // Existing attachment rows under the current id are deleted first, so the list on the
            // object replaces them completely. If Allegati is null or empty, the old rows are gone
            // and nothing is added. IdAllegato keeps its value and the attachment header is left
            // in place.
            if(incassoXVisualizzazione.IdAllegato != 0)
            {
                ambiente.TicketDAL.DeleteAllegato(incassoXVisualizzazione.IsDefinitivoOProvvisorio, incassoXVisualizzazione.IdAllegato, null);
            }
            if (incassoXVisualizzazione?.Allegati?.Any() == true)
            {
                if(incassoXVisualizzazione.IdAllegato == 0)
                {
                    // A new attachment id is taken from the CALLE numerator only when there is
                    // something to attach and no id exists yet.
                    incassoXVisualizzazione.IdAllegato = ambiente.UtilityDAL.GetNumeratoreNextVal("CALLE");
                }

                // The attachment header is created only if none exists for this id. Re-saving an
                // incasso reuses the header kept from the earlier save.
                if(ambiente.TicketDAL.GetTestataAllegato(incassoXVisualizzazione.IsDefinitivoOProvvisorio, incassoXVisualizzazione.IdAllegato, null) == null)
                {
                    TestataAllegato testataAllegato = new TestataAllegato();
                    testataAllegato.IsDefinitivoOProvvisorio = incassoXVisualizzazione.IsDefinitivoOProvvisorio;
                    testataAllegato.Id = incassoXVisualizzazione.IdAllegato;
                    ambiente.TicketDAL.InsertTestataAllegato(testataAllegato);
                }

                // All attachments share one Id and are numbered from 1 in list order. For example,
                // three attachments get Progressivo 1, 2 and 3.
                for (int i = 0; i < incassoXVisualizzazione.Allegati.Count; i++)
                {
                    Allegato allegato = incassoXVisualizzazione.Allegati[i];
                    allegato.Id = incassoXVisualizzazione.IdAllegato;
                    allegato.Progressivo = i + 1;
                    ambiente.TicketDAL.InsertAllegato(allegato);
                }
            }
        }

        /// <summary>
        /// Da utilizzare tramite InsertOrUpdateIncasso 
        /// </summary>
        private static void InsertOrUpdateScadenzeXincasso(IAmbiente ambiente, IncassoXVisualizzazione incassoXVisualizzazione)
        {
            // All existing scadenze of the incasso are deleted, then the current list is inserted
            // again. The saved set always matches the object, and an empty or null list leaves
            // none.
            ambiente.IncassoDAL.DeleteScadenzeXIncasso(incassoXVisualizzazione.IsDefinitivoOProvvisorio, incassoXVisualizzazione.IdIncasso, null);
            if (incassoXVisualizzazione.ScadenzeXIncasso?.Any() == true)
            {
                // Each scadenza gets the incasso id and a fresh ProgressivoXIncasso starting at 1
                // in list order, so leftover numbers from an earlier save are overwritten.
                for (int j = 0; j < incassoXVisualizzazione.ScadenzeXIncasso.Count; j++)
                {
                    ScadenzaXIncasso scadenzaXIncasso = incassoXVisualizzazione.ScadenzeXIncasso[j];
                    scadenzaXIncasso.IdIncasso = incassoXVisualizzazione.IdIncasso;
                    scadenzaXIncasso.ProgressivoXIncasso = j + 1;
                }
                ambiente.IncassoDAL.InsertScadenzeXIncasso(incassoXVisualizzazione.ScadenzeXIncasso);
            }
        }

        private static void InsertIncasso(IAmbiente ambiente, ref IncassoXVisualizzazione incassoXVisualizzazione)
        {
            Incasso incasso = incassoXVisualizzazione.GetIncasso();
            // Only provisional incassi with no id take a new one from the OINCA numerator. Any
            // other incasso keeps its IdElaborazione as it is.
            if(incasso.IdElaborazione == 0 && !incasso.IsDefinitivoOProvvisorio)
            {
                incasso.IdElaborazione = ambiente.UtilityDAL.GetNumeratoreNextVal("OINCA");
            }
            ambiente.IncassoDAL.InsertIncassi(new List<Incasso> { incasso });
            // The id used for the insert is copied back to the object so the caller and the
            // scadenze step see it.
            incassoXVisualizzazione.IdIncasso = incasso.IdElaborazione;
        }

        /// <summary>
        /// Deletes a provisional incasso with its scadenze and attachments. It throws for
        /// definitive incassi and for ids that are not found, and in those cases nothing is
        /// deleted.
        /// </summary>
        public static void DeleteIncasso(IAmbiente ambiente, bool isDefinitivoOProvvisorio, int idIncasso)
        {
            Incasso incasso = ambiente.IncassoDAL.GetIncassi(isDefinitivoOProvvisorio, idIncasso, null, null, null, null, null).FirstOrDefault();
            // The definitive check comes after the lookup but before any delete, so a definitive
            // incasso always throws, even when it exists.
            if(isDefinitivoOProvvisorio)
            {
                throw new Exception("Non è possibile eliminare incassi definitivi.");
            }
            if (incasso == null)
            {
                throw new Exception(string.Format("Incasso {0} non trovato", idIncasso));
            }
            // Scadenze are removed before the incasso row they refer to.
            ambiente.IncassoDAL.DeleteScadenzeXIncasso(isDefinitivoOProvvisorio, idIncasso, null);
            // CodiceAllegato 0 means there are no attachments, so the attachment deletes are
            // skipped.
            if(incasso.CodiceAllegato != 0)
            {
                ambiente.TicketDAL.DeleteAllegato(isDefinitivoOProvvisorio, incasso.CodiceAllegato, null);  //Da eliminare PRIMA di testata
                ambiente.TicketDAL.DeleteTestataAllegato(isDefinitivoOProvvisorio, incasso.CodiceAllegato);
            }
            // The incasso row itself is removed last, after everything that refers to it.
            ambiente.IncassoDAL.DeleteIncassi(new List<Incasso> { incasso });
        }
    }
}
