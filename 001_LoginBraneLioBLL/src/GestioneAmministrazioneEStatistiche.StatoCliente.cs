/*
 * Filters a list of client administrative records by a comma-separated search text and then sorts
 * it by a numeric sort code. Every comma-separated term narrows the result of the previous term,
 * so terms combine as AND. The sort code's sign picks the direction and its magnitude picks the
 * key. With an empty filter and a sort code outside the handled cases, the caller's own list
 * instance is returned unchanged.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        public static List<Entity.DatiAmministrativiCliente> GetStatoCliente_OrdinamentoEFiltri(List<Entity.DatiAmministrativiCliente> ListaTotaleStatoClienti, int TipoVisualizzazione, string filtro, int TipoOrdinamento)
        {
            int dummy = 0;

            List<Entity.DatiAmministrativiCliente> StatoClienti = new List<DatiAmministrativiCliente>();
            // From here on, StatoClienti refers to the caller's list. The filtering and sorting
            // steps below build new lists and never modify this one in place.
            StatoClienti = ListaTotaleStatoClienti;

            string[] filtri = null;
            // A null, empty or all-space-free empty filter skips filtering entirely and keeps
            // every record.
            if (!string.IsNullOrEmpty(filtro))
            {
                List<Entity.DatiAmministrativiCliente> StatoClientiFiltrati = new List<DatiAmministrativiCliente>();
                // The regex matches any single character that is not '*', '#' or a word character.
                // It is built once and passed into every Utility.IsStringRegEx call below.
                Regex re = new Regex(@"[^*#\w]");

                // Only the whole text is trimmed and upper-cased. Spaces after a comma stay inside
                // the term, so "ROSSI, MI" yields the terms "ROSSI" and " MI".
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    filtri = filtro.Split(',');
                }
                else
                {
                    filtri = new string[1];
                    filtri[0] = filtro;
                }

                // Each pass scans only the survivors of the previous term. For "ROSSI,MI", a
                // record must match "ROSSI" and then also match "MI" in its code or its
                // description. A term that matches nothing leaves an empty list, and later terms
                // then have nothing to scan.
                foreach (string f in filtri)
                {
                    StatoClientiFiltrati = new List<DatiAmministrativiCliente>();
                    foreach (Entity.DatiAmministrativiCliente dac in StatoClienti)
                    {
                        // A record is kept when either its client code or its description
                        // satisfies the term. The short-circuit skips the description check once
                        // the code already matches.
                        if (Utility.IsStringRegEx(dac.CodiceCliente, f, re) || Utility.IsStringRegEx(dac.DescrizioneCliente, f, re))
                        {
                            StatoClientiFiltrati.Add(dac);
                        }
                    }
                    StatoClienti = StatoClientiFiltrati;
                }
            }

            bool IsCodiceAlfanumerico = false;
            bool IsAgenteAlfanumerico = false;
            // A flag is true when at least one remaining client code does not parse as an int. A
            // null code counts, because int.TryParse returns false for null. On an empty list both
            // flags stay false.
            IsCodiceAlfanumerico = StatoClienti.Where((x) => { return !int.TryParse(x.CodiceCliente, out dummy); }).Count() > 0 ? true : false;
            IsAgenteAlfanumerico = StatoClienti.Where((x) => { return !int.TryParse(x.CodiceAgenteSedeLegale, out dummy); }).Count() > 0 ? true : false;

            // A positive code sorts ascending and a negative code sorts descending, on the same
            // key for the same absolute value. LINQ's OrderBy is stable, so records that tie on
            // every key keep their filtered order. Any value not listed here, such as 0, skips
            // sorting.
            switch (TipoOrdinamento)
            {
                case 1:

                    if (IsCodiceAlfanumerico)
                    {
                        // Codes are compared as strings, so "10" sorts before "9".
                        StatoClienti = StatoClienti.OrderBy((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    }
                    else
                    {
                        StatoClienti = StatoClienti.OrderBy((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    }
                    break;

                case 2:
                    // Ties on description fall back to the client code.
                    StatoClienti = StatoClienti.OrderBy((x) => x.DescrizioneCliente).ThenBy((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case 3:
                    if (IsAgenteAlfanumerico)
                    {
                        // Agent codes are also compared as strings. Clients of the same agent are
                        // ordered by description.
                        StatoClienti = StatoClienti.OrderBy((x) => x.CodiceAgenteSedeLegale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    }
                    else
                    {
                        StatoClienti = StatoClienti.OrderBy((x) => x.CodiceAgenteSedeLegale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    }
                    break;
                case 4:
                    // Each numeric or status key from here to case 11 uses the description as its
                    // tie-breaker.
                    StatoClienti = StatoClienti.OrderBy((x) => x.IsBloccato).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 5:
                    StatoClienti = StatoClienti.OrderBy((x) => x.FidoTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 6:
                    StatoClienti = StatoClienti.OrderBy((x) => x.ScadutoTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 7:
                    StatoClienti = StatoClienti.OrderBy((x) => x.DaScadereTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 8:
                    StatoClienti = StatoClienti.OrderBy((x) => x.FatturatoTotaleAP).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 9:
                    StatoClienti = StatoClienti.OrderBy((x) => x.FatturatoTotaleAC).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case 10:
                    StatoClienti = StatoClienti.OrderBy((x) => x.EsposizioneTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case 11:
                    StatoClienti = StatoClienti.OrderBy((x) => x.ValoreConsegnato).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case 12:
                    // The primary key is the margin left under the credit limit. For example, a
                    // FidoTotale of 1000 and an EsposizioneTotale of 400 give 600. Ties on margin
                    // are ordered by exposure and then by description, both ascending.
                    StatoClienti = StatoClienti.OrderBy((x) => x.FidoTotale - x.EsposizioneTotale).ThenBy((x) => x.EsposizioneTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case -1:
                    if (IsCodiceAlfanumerico)
                    {
                        // This is the descending counterpart of case 1, again comparing codes as
                        // strings.
                        StatoClienti = StatoClienti.OrderByDescending((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    }
                    else
                    {
                        StatoClienti = StatoClienti.OrderByDescending((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    }
                    break;

                case -2:
                    // Both the description and the client-code tie-breaker run in descending
                    // order.
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.DescrizioneCliente).ThenByDescending((x) => x.CodiceCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case -3:
                    if (IsAgenteAlfanumerico)
                    {
                        StatoClienti = StatoClienti.OrderByDescending((x) => x.CodiceAgenteSedeLegale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    }
                    else
                    {
                        StatoClienti = StatoClienti.OrderByDescending((x) => x.CodiceAgenteSedeLegale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    }
                    break;
                case -4:
                    // From here to case -11, the tie-breaker on description is also descending.
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.IsBloccato).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -5:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.FidoTotale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -6:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.ScadutoTotale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -7:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.DaScadereTotale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -8:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.FatturatoTotaleAP).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -9:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.FatturatoTotaleAC).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case -10:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.EsposizioneTotale).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;

                case -11:
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.ValoreConsegnato).ThenByDescending((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
                case -12:
                    // Only the margin is descending here. The tie-breakers on exposure and
                    // description stay ascending, so this case is not the exact reverse of case
                    // 12.
                    StatoClienti = StatoClienti.OrderByDescending((x) => x.FidoTotale - x.EsposizioneTotale).ThenBy((x) => x.EsposizioneTotale).ThenBy((x) => x.DescrizioneCliente).ToList<DatiAmministrativiCliente>();
                    break;
            }

            // The method returns either a newly built list or, when neither filtering nor sorting
            // ran, the same instance that was passed in.
            return StatoClienti;
        }
    }
}
