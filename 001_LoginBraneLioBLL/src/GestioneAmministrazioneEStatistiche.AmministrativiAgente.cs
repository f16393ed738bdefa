/*
 * Builds one summary row per agent from clients' administrative figures (exposure, overdue, credit
 * limit, collections, turnover and cost), using the agents that GestioneSoggetto returns for the
 * given environment. Clients that carry a sede legale agent code are grouped by that code, and
 * their totals are summed as Calcolabile figures. Clients without that code are resolved through
 * their per-address agent details. The first recognised detail gets the client's totals as
 * Calcolabile, and each other agent gets them as Comune. Both streams are then concatenated and
 * merged per agent, with flags ORed and amounts summed.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// The input is split by two opposite filters, on an empty or a non-empty sede legale code,
        /// so each client is handled by exactly one of the two paths. The method returns a new
        /// list, which is empty when nothing qualifies.
        /// </summary>
        public static List<DatiAmministrativiAgenteXVisualizzazione> GetDettaglioDatiAmministrativiXAgente(IAmbiente ambiente, List<DatiAmministrativiCliente> listaDatiAmministrativiCliente)
        {
            var result = new List<DatiAmministrativiAgenteXVisualizzazione>();

            // This list serves two purposes. It is the lookup from internal code to agent object.
            // For clients without a sede legale code, it also decides which address details count.
            // Codes missing from it produce a null Agente.
            var listaAgenti = GestioneSoggetto.GetListaAgentiPiattaXutente(ambiente);

            // The query is deferred and runs only when it is concatenated and materialised further
            // down. A code that matches no agent still forms its own group with a null Agente, and
            // that row is carried into the final merge.
            var listaGroup = listaDatiAmministrativiCliente
                .Where(x => !string.IsNullOrEmpty(x.CodiceInternoAgenteSedeLegale))
                .ToList()
                .GroupBy(x => x.CodiceInternoAgenteSedeLegale)
                .Select(g => new DatiAmministrativiAgenteXVisualizzazione
                {
                    Agente = listaAgenti.FirstOrDefault(i => i.CodiceInterno == g.Key),
                    IsIncassoConAnomalieAllegati = g.Any(i => i.IsIncassoConAnomalieAllegati),
                    IsIncassoConAnomalieBusta = g.Any(i => i.IsIncassoConAnomalieBusta),
                    IsIncassoConAnomalieTipoIncasso = g.Any(i => i.IsIncassoConAnomalieTipoIncasso),
                    IsIncassoConAnomalieScadenzaInesistente = g.Any(i => i.IsIncassoConAnomalieScadenzaInesistente),
                    IsErroreInvioIncasso = g.Any(i => i.IsErroreInvioIncasso),
                    InfoErroreInvioIncasso = g.FirstOrDefault(i => i.IsErroreInvioIncasso)?.InfoErroreInvioIncasso,
                    ConsegnatoCalcolabile = g.Sum(i => i.ValoreConsegnato),
                    EsposizioneCalcolabile = g.Sum(i => i.EsposizioneTotale),
                    ScadutoCalcolabile = g.Sum(i => i.ScadutoTotale),
                    DaScadereCalcolabile = g.Sum(i => i.DaScadereTotale),
                    FidoCalcolabile = g.Sum(i => i.FidoTotale),
                    FuoriFidoCalcolabile = g.Sum(i => i.FuoriFido),
                    IncassatoCalcolabileNonInoltrato = g.Sum(i => i.ValoreIncassatoNonInoltrato),
                    IncassatoCalcolabileInoltrato = g.Sum(i => i.ValoreIncassatoInoltrato),
                    IncassatoCalcolabileTotale = g.Sum(i => i.ValoreIncassatoTotale),
                    FatturatoTotaleAC = g.Sum(i => i.FatturatoTotaleAC),
                    FatturatoTotaleAP = g.Sum(i => i.FatturatoTotaleAP),
                    FatturatoTotaleA2P = g.Sum(i => i.FatturatoTotaleA2P),
                    FatturatoMontanteAP = g.Sum(i => i.FatturatoMontanteAP),
                    FatturatoMontanteA2P = g.Sum(i => i.FatturatoMontanteA2P),
                    CostoTotaleAC = g.Sum(i => i.CostoTotaleAC),
                    CostoTotaleAP = g.Sum(i => i.CostoTotaleAP),
                    CostoTotaleA2P = g.Sum(i => i.CostoTotaleA2P),
                    CostoMontanteAP = g.Sum(i => i.CostoMontanteAP),
                    CostoMontanteA2P = g.Sum(i => i.CostoMontanteA2P)
                })
                ;

            // Clients with no sede legale agent code are handled one by one, because their figures
            // must be spread over the agents of their individual addresses.
            var listaDatiAmministrativiAgenteCliente = listaDatiAmministrativiCliente.Where(x => string.IsNullOrEmpty(x.CodiceInternoAgenteSedeLegale)).ToList();

            var listaXVis = new List<DatiAmministrativiAgenteXVisualizzazione>();

            foreach (var item in listaDatiAmministrativiAgenteCliente)
            {
                // Collects this client's records so they can be merged per agent before they are
                // mixed with other clients' rows.
                var listaItemXVis = new List<DatiAmministrativiAgenteXVisualizzazione>();

                // The chosen detail is the first in list order whose agent code appears in
                // listaAgenti; it stands in for the sede legale agent.
                var dettaglioAgenteSedeLegale = item.ListaDettagliIndirizziAgente.Where(i => listaAgenti.Any(y => y.CodiceInterno == i.CodiceInternoAgente)).FirstOrDefault();
                // If none of the client's addresses has a recognised agent, the client contributes
                // nothing to the result.
                if (dettaglioAgenteSedeLegale == null)
                    continue;

                // The agent of the chosen detail receives the whole-client amounts as Calcolabile
                // values. It receives only that single detail's turnover and cost figures.
                var dati = new DatiAmministrativiAgenteXVisualizzazione
                {
                    Agente = listaAgenti.FirstOrDefault(i => i.CodiceInterno == dettaglioAgenteSedeLegale.CodiceInternoAgente),
                    IsIncassoConAnomalieAllegati = item.IsIncassoConAnomalieAllegati,
                    IsIncassoConAnomalieBusta = item.IsIncassoConAnomalieBusta,
                    IsIncassoConAnomalieTipoIncasso = item.IsIncassoConAnomalieTipoIncasso,
                    IsIncassoConAnomalieScadenzaInesistente = item.IsIncassoConAnomalieScadenzaInesistente,
                    IsErroreInvioIncasso = item.IsErroreInvioIncasso,
                    InfoErroreInvioIncasso = item.InfoErroreInvioIncasso,
                    ConsegnatoCalcolabile = item.ValoreConsegnato,
                    EsposizioneCalcolabile = item.EsposizioneTotale,
                    ScadutoCalcolabile = item.ScadutoTotale,
                    DaScadereCalcolabile = item.DaScadereTotale,
                    FidoCalcolabile = item.FidoTotale,
                    FuoriFidoCalcolabile = item.FuoriFido,
                    IncassatoCalcolabileNonInoltrato = item.ValoreIncassatoNonInoltrato,
                    IncassatoCalcolabileInoltrato = item.ValoreIncassatoInoltrato,
                    IncassatoCalcolabileTotale = item.ValoreIncassatoTotale,
                    FatturatoTotaleAC = dettaglioAgenteSedeLegale.FatturatoTotaleAC,
                    FatturatoTotaleAP = dettaglioAgenteSedeLegale.FatturatoTotaleAP,
                    FatturatoTotaleA2P = dettaglioAgenteSedeLegale.FatturatoTotaleA2P,
                    FatturatoMontanteAP = dettaglioAgenteSedeLegale.FatturatoMontanteAP,
                    FatturatoMontanteA2P = dettaglioAgenteSedeLegale.FatturatoMontanteA2P,
                    CostoTotaleAC = dettaglioAgenteSedeLegale.CostoTotaleAC,
                    CostoTotaleAP = dettaglioAgenteSedeLegale.CostoTotaleAP,
                    CostoTotaleA2P = dettaglioAgenteSedeLegale.CostoTotaleA2P,
                    CostoMontanteAP = dettaglioAgenteSedeLegale.CostoMontanteAP,
                    CostoMontanteA2P = dettaglioAgenteSedeLegale.CostoMontanteA2P,
                };

                // This record is added first on purpose. The merge below takes First() per agent,
                // so when this agent also appears at other addresses, this record's values are the
                // ones kept.
                listaItemXVis.Add(dati);

                // Every detail whose address code differs from the chosen one is grouped by agent
                // code. Any detail sharing the chosen address code is left out here, whatever its
                // agent. Each resulting agent gets the client's totals as Comune values, plus the
                // sum of its own details' turnover and cost.
                listaItemXVis.AddRange(item.ListaDettagliIndirizziAgente
                    .Where(i => i.CodiceIndirizzoCliente != dettaglioAgenteSedeLegale.CodiceIndirizzoCliente)
                    .GroupBy(i => i.CodiceInternoAgente)
                    .Select(g => new DatiAmministrativiAgenteXVisualizzazione
                    {
                        Agente = listaAgenti.FirstOrDefault(i => i.CodiceInterno == g.Key),
                        IsIncassoConAnomalieAllegati = item.IsIncassoConAnomalieAllegati,
                        IsIncassoConAnomalieBusta = item.IsIncassoConAnomalieBusta,
                        IsIncassoConAnomalieTipoIncasso = item.IsIncassoConAnomalieTipoIncasso,
                        IsIncassoConAnomalieScadenzaInesistente = item.IsIncassoConAnomalieScadenzaInesistente,
                        IsErroreInvioIncasso = item.IsErroreInvioIncasso,
                        InfoErroreInvioIncasso = item.InfoErroreInvioIncasso,
                        ConsegnatoComune = item.ValoreConsegnato,
                        EsposizioneComune = item.EsposizioneTotale,
                        ScadutoComune = item.ScadutoTotale,
                        DaScadereComune = item.DaScadereTotale,
                        FidoComune = item.FidoTotale,
                        FuoriFidoComune = item.FuoriFido,
                        IncassatoComuneNonInoltrato = item.ValoreIncassatoNonInoltrato,
                        IncassatoComuneInoltrato = item.ValoreIncassatoInoltrato,
                        IncassatoComuneTotale = item.ValoreIncassatoTotale,
                        FatturatoTotaleAC = g.Sum(i => i.FatturatoTotaleAC),
                        FatturatoTotaleAP = g.Sum(i => i.FatturatoTotaleAP),
                        FatturatoTotaleA2P = g.Sum(i => i.FatturatoTotaleA2P),
                        FatturatoMontanteAP = g.Sum(i => i.FatturatoMontanteAP),
                        FatturatoMontanteA2P = g.Sum(i => i.FatturatoMontanteA2P),
                        CostoTotaleAC = g.Sum(i => i.CostoTotaleAC),
                        CostoTotaleAP = g.Sum(i => i.CostoTotaleAP),
                        CostoTotaleA2P = g.Sum(i => i.CostoTotaleA2P),
                        CostoMontanteAP = g.Sum(i => i.CostoMontanteAP),
                        CostoMontanteA2P = g.Sum(i => i.CostoMontanteA2P),
                    })
                    );

                // Merges records for the same agent within this client and drops those whose code
                // matched no agent. Comune and Calcolabile amounts come from the first record
                // rather than a sum, because each record already holds whole-client totals;
                // turnover and cost are summed. Example: take EsposizioneTotale 100 with details
                // A→X (FatturatoTotaleAC 10), B→Y (20) and C→X (5). X gets EsposizioneCalcolabile
                // 100 and FatturatoTotaleAC 15, and Y gets EsposizioneComune 100 and
                // FatturatoTotaleAC 20.
                listaXVis.AddRange(listaItemXVis
                    .Where(i => i.Agente != null)
                    .GroupBy(i => i.Agente)
                    .Select(g => new DatiAmministrativiAgenteXVisualizzazione
                    {
                        Agente = g.Key,
                        IsIncassoConAnomalieAllegati = g.Any(i => i.IsIncassoConAnomalieAllegati),
                        IsIncassoConAnomalieBusta = g.Any(i => i.IsIncassoConAnomalieBusta),
                        IsIncassoConAnomalieTipoIncasso = g.Any(i => i.IsIncassoConAnomalieTipoIncasso),
                        IsIncassoConAnomalieScadenzaInesistente = g.Any(i => i.IsIncassoConAnomalieScadenzaInesistente),
                        IsErroreInvioIncasso = g.Any(i => i.IsErroreInvioIncasso),
                        InfoErroreInvioIncasso = g.FirstOrDefault(i => i.IsErroreInvioIncasso)?.InfoErroreInvioIncasso,
                        ConsegnatoComune = g.First().ConsegnatoComune,
                        EsposizioneComune = g.First().EsposizioneComune,
                        ScadutoComune = g.First().ScadutoComune,
                        DaScadereComune = g.First().DaScadereComune,
                        FidoComune = g.First().FidoComune,
                        FuoriFidoComune = g.First().FuoriFidoComune,
                        IncassatoComuneNonInoltrato = g.First().IncassatoComuneNonInoltrato,
                        IncassatoComuneInoltrato = g.First().IncassatoComuneInoltrato,
                        IncassatoComuneTotale = g.First().IncassatoComuneTotale,
                        ConsegnatoCalcolabile = g.First().ConsegnatoCalcolabile,
                        EsposizioneCalcolabile = g.First().EsposizioneCalcolabile,
                        ScadutoCalcolabile = g.First().ScadutoCalcolabile,
                        DaScadereCalcolabile = g.First().DaScadereCalcolabile,
                        FidoCalcolabile = g.First().FidoCalcolabile,
                        FuoriFidoCalcolabile = g.First().FuoriFidoCalcolabile,
                        IncassatoCalcolabileNonInoltrato = g.First().IncassatoCalcolabileNonInoltrato,
                        IncassatoCalcolabileInoltrato = g.First().IncassatoCalcolabileInoltrato,
                        IncassatoCalcolabileTotale = g.First().IncassatoCalcolabileTotale,
                        FatturatoTotaleAC = g.Sum(i => i.FatturatoTotaleAC),
                        FatturatoTotaleAP = g.Sum(i => i.FatturatoTotaleAP),
                        FatturatoTotaleA2P = g.Sum(i => i.FatturatoTotaleA2P),
                        FatturatoMontanteAP = g.Sum(i => i.FatturatoMontanteAP),
                        FatturatoMontanteA2P = g.Sum(i => i.FatturatoMontanteA2P),
                        CostoTotaleAC = g.Sum(i => i.CostoTotaleAC),
                        CostoTotaleAP = g.Sum(i => i.CostoTotaleAP),
                        CostoTotaleA2P = g.Sum(i => i.CostoTotaleA2P),
                        CostoMontanteAP = g.Sum(i => i.CostoMontanteAP),
                        CostoMontanteA2P = g.Sum(i => i.CostoMontanteA2P),
                    })
                    );
            }

            // Runs the deferred sede legale query and appends the address-based records. The same
            // agent can now appear several times: once from the grouped clients and once for each
            // address-based client.
            var listaXVisFinale = listaGroup.Concat(listaXVis).ToList();

            // When no rows exist, the initial empty list is returned unchanged.
            if (listaXVisFinale.Any())
            {
                // In this final merge, every amount is summed, unlike the per-client step, because
                // each incoming row stems from a different client or group of clients. Rows with a
                // null Agente can only come from the sede legale stream, and they all fall into a
                // single group here.
                result = listaXVisFinale
                    .GroupBy(x => x.Agente)
                    .Select(g => new DatiAmministrativiAgenteXVisualizzazione
                    {
                        Agente = g.Key,
                        IsIncassoConAnomalieAllegati = g.Any(i => i.IsIncassoConAnomalieAllegati),
                        IsIncassoConAnomalieBusta = g.Any(i => i.IsIncassoConAnomalieBusta),
                        IsIncassoConAnomalieTipoIncasso = g.Any(i => i.IsIncassoConAnomalieTipoIncasso),
                        IsIncassoConAnomalieScadenzaInesistente = g.Any(i => i.IsIncassoConAnomalieScadenzaInesistente),
                        IsErroreInvioIncasso = g.Any(i => i.IsErroreInvioIncasso),
                        InfoErroreInvioIncasso = g.FirstOrDefault(i => i.IsErroreInvioIncasso)?.InfoErroreInvioIncasso,
                        ConsegnatoComune = g.Sum(i => i.ConsegnatoComune),
                        EsposizioneComune = g.Sum(i => i.EsposizioneComune),
                        ScadutoComune = g.Sum(i => i.ScadutoComune),
                        DaScadereComune = g.Sum(i => i.DaScadereComune),
                        FidoComune = g.Sum(i => i.FidoComune),
                        FuoriFidoComune = g.Sum(i => i.FuoriFidoComune),
                        IncassatoComuneNonInoltrato = g.Sum(i => i.IncassatoComuneNonInoltrato),
                        IncassatoComuneInoltrato = g.Sum(i => i.IncassatoComuneInoltrato),
                        IncassatoComuneTotale = g.Sum(i => i.IncassatoComuneTotale),
                        ConsegnatoCalcolabile = g.Sum(i => i.ConsegnatoCalcolabile),
                        EsposizioneCalcolabile = g.Sum(i => i.EsposizioneCalcolabile),
                        ScadutoCalcolabile = g.Sum(i => i.ScadutoCalcolabile),
                        DaScadereCalcolabile = g.Sum(i => i.DaScadereCalcolabile),
                        FidoCalcolabile = g.Sum(i => i.FidoCalcolabile),
                        FuoriFidoCalcolabile = g.Sum(i => i.FuoriFidoCalcolabile),
                        IncassatoCalcolabileNonInoltrato = g.Sum(i => i.IncassatoCalcolabileNonInoltrato),
                        IncassatoCalcolabileInoltrato = g.Sum(i => i.IncassatoCalcolabileInoltrato),
                        IncassatoCalcolabileTotale = g.Sum(i => i.IncassatoCalcolabileTotale),
                        FatturatoTotaleAC = g.Sum(i => i.FatturatoTotaleAC),
                        FatturatoTotaleAP = g.Sum(i => i.FatturatoTotaleAP),
                        FatturatoTotaleA2P = g.Sum(i => i.FatturatoTotaleA2P),
                        FatturatoMontanteAP = g.Sum(i => i.FatturatoMontanteAP),
                        FatturatoMontanteA2P = g.Sum(i => i.FatturatoMontanteA2P),
                        CostoTotaleAC = g.Sum(i => i.CostoTotaleAC),
                        CostoTotaleAP = g.Sum(i => i.CostoTotaleAP),
                        CostoTotaleA2P = g.Sum(i => i.CostoTotaleA2P),
                        CostoMontanteAP = g.Sum(i => i.CostoMontanteAP),
                        CostoMontanteA2P = g.Sum(i => i.CostoMontanteA2P)
                    }).ToList();
            }

            return result;
        }
    }
}
