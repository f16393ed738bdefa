/*
 * Builds account-statement rows from a flat list of raw movement rows, either as one total per
 * client or as a per-partita detail. Totals group by ClienteCorrente, sum the two amounts, take
 * the earliest of each date and the highest Progressivo, and mark each row with
 * TipoVisualizzazione 2. The detail method builds a summary row per partita (TipoVisualizzazione
 * 1) and can filter those summaries by Ammontare. It then keeps only the raw rows of the surviving
 * partite and returns raw and summary rows merged into one sorted list.
 */
using System.Collections.Generic;
using Login.BraneLio.Entity;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {


        #region Gestione dati estratto conto cliente


        /// <summary>
        /// Produces one summary row per distinct ClienteCorrente; an empty input yields an empty
        /// list. For example, two rows of one client with AmmontareDare 50 and 30 and Progressivo 4
        /// and 9 give one row with AmmontareDare 80 and Progressivo 9.
        /// </summary>
        public static List<RigaEstrattoConto> GetTotaliEstrattoContoXCliente(List<RigaEstrattoConto> ListaDatiGrezzi)
        {
            List<RigaEstrattoConto> result = new List<RigaEstrattoConto>();

            var query =
                    from r in ListaDatiGrezzi
                    group new { r.Progressivo, r.AmmontareAvere, r.AmmontareDare, r.DataRegistrazioneMovimentoContabile, r.DataCompetenzaMovimentoContabile, r.DataAperturaPartita, r.DataChiusuraPartita } by new { r.ClienteCorrente } into g
                    select new RigaEstrattoConto
                    {
                        // Max rather than Sum, so the summary carries the highest Progressivo seen
                        // in the group.
                        Progressivo = g.Max(x => x.Progressivo)
                        ,
                        ClienteCorrente = g.Key.ClienteCorrente,
                        TipoVisualizzazione = 2
                        ,
                        AmmontareAvere = g.Sum(x => x.AmmontareAvere)
                        ,
                        AmmontareDare = g.Sum(x => x.AmmontareDare)
                        ,
                        DataRegistrazioneMovimentoContabile = g.Min(x => x.DataRegistrazioneMovimentoContabile)
                        ,
                        DataCompetenzaMovimentoContabile = g.Min(x => x.DataCompetenzaMovimentoContabile)
                        ,
                        DataAperturaPartita = g.Min(x => x.DataAperturaPartita)
                        ,
                        DataChiusuraPartita = g.Min(x => x.DataChiusuraPartita)

                    };

            return query.ToList(); ;
        }
        #endregion Gestione dati estratto conto cliente

        #region Gestione dati estratto conto cliente per dettaglio


        /// <summary>
        /// ClienteRichiesto is not read here, so ListaDatiGrezzi must already hold only the wanted
        /// client's rows. IsSoloAperteOChiuse set to null means no filter, true keeps partite with
        /// non-zero Ammontare, and false keeps those with zero Ammontare.
        /// </summary>
        public static List<RigaEstrattoConto> GetDettaglioEstrattoContoXCliente(Cliente ClienteRichiesto, bool? IsSoloAperteOChiuse, List<RigaEstrattoConto> ListaDatiGrezzi)
        {
            List<RigaEstrattoConto> result = new List<RigaEstrattoConto>();

            // A partita is identified by the triple AnnoPartita, NumeroPartita and
            // SuffissoPartita. Rows that differ in any one of the three land in separate
            // summaries.
            var queryCollegateAdAperte =
                    (from r in ListaDatiGrezzi
                     group new { r.Progressivo, r.AmmontareAvere, r.AmmontareDare, r.DataAperturaPartita, r.DataChiusuraPartita, r.DataRegistrazioneMovimentoContabile, r.DataCompetenzaMovimentoContabile } by new { r.AnnoPartita, r.NumeroPartita, r.SuffissoPartita } into g
                     select new RigaEstrattoConto
                     {
                         // TipoVisualizzazione 1 tags these rows as per-partita summaries. The
                         // final sort uses this value to place them among the raw rows of the same
                         // partita.
                         Progressivo = g.Max(x => x.Progressivo)
                         ,
                         AnnoPartita = g.Key.AnnoPartita,
                         NumeroPartita = g.Key.NumeroPartita,
                         SuffissoPartita = g.Key.SuffissoPartita,
                         TipoVisualizzazione = 1
                         ,
                         AmmontareAvere = g.Sum(x => x.AmmontareAvere)
                         ,
                         AmmontareDare = g.Sum(x => x.AmmontareDare)
                         ,
                         DataRegistrazioneMovimentoContabile = g.Min(x => x.DataRegistrazioneMovimentoContabile)
                         ,
                         DataCompetenzaMovimentoContabile = g.Min(x => x.DataCompetenzaMovimentoContabile)
                         ,
                         DataAperturaPartita = g.Min(x => x.DataAperturaPartita)
                         ,
                         DataChiusuraPartita = g.Min(x => x.DataChiusuraPartita)

                     });

            if (queryCollegateAdAperte != null)
            {
                // Without a filter every raw row keeps a matching summary, because the summaries
                // were built from those same rows. The join below then drops nothing, and the
                // result is every raw row plus one summary per partita.
                result = queryCollegateAdAperte.ToList();
            }


            // Se avevo una richiesta di filtro solo fatture aperte o chiuse devo fare un lavoro di filtro anche query movimenti non collegati e concatenare risultati
            if (IsSoloAperteOChiuse != null && result.Count > 0)
            {
                // The filter tests Ammontare on the summary row, so a partita is kept or dropped
                // as a whole. Its individual movements are never tested on their own.
                if (IsSoloAperteOChiuse.Value == true)
                {
                    // Filtro i movimenti aperti
                    result = result.Where(x => x.Ammontare != 0).ToList();
                }
                else if (IsSoloAperteOChiuse.Value == false)
                {
                    // Filtro i movimenti chiusi
                    result = result.Where(x => x.Ammontare == 0).ToList();
                }
            }

            // Faccio una join tra lista generale e lista filtrata per far vedere le righe non aperte e non chiuse solo se facevano parte di partite aperte o chiuse
            ListaDatiGrezzi = ListaDatiGrezzi.Where(rf => result.Any(rp => rp.AnnoPartita == rf.AnnoPartita && rp.NumeroPartita == rf.NumeroPartita && rp.SuffissoPartita == rf.SuffissoPartita)).ToList();

            // Faccio la concatenazione tra lista base e lista senza data chiusura o apertura

            return ListaDatiGrezzi.Concat(result).OrderBy(x => x.AnnoPartita).ThenBy(x => x.NumeroPartita).ThenBy(x => x.SuffissoPartita).ThenBy(x => x.TipoVisualizzazione).ToList();

        }
        #endregion Gestione dati estratto conto cliente

    }
}
