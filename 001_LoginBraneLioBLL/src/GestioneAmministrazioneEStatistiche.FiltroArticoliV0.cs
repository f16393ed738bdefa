/*
 * Turns a list of raw per-article sales statistics into the ordered rows of a sales report. The
 * input is first narrowed by comma-separated keywords matched against article code and
 * description, either requiring every keyword (AND) or any keyword (OR). When a grouping is
 * chosen, one header row is built for each distinct group code, holding twelve monthly sums for
 * the current year and the two preceding years. The header rows are sorted, and each one is
 * emitted after its own sorted detail rows unless only subtotals are wanted. Without grouping the
 * filtered rows are only sorted, and in both cases a grand-total row is appended last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Riceve in ingresso la lista delle statistiche grezze
        /// </summary>
        static public List<StatisticaVenduto> GetStatisticaVendita01_OrdinamentoEFiltro_V0(IAmbiente Ambiente, string filtro, bool IsORorAND, int TipoRaggruppamento, int OrdinamentoGruppi, int OrdinamentoArticoli, bool IsSoloSubTotali, int MeseIniziale, int MeseFinale, List<StatisticaVenduto> ListaConDatiGrezzi)
        {
            #region Variabili

            // Result list. The grouped path fills it row by row; the ungrouped path replaces it
            // with the filtered and sorted input list itself.
            List<StatisticaVenduto> ListaStatisticaVenduto = new List<StatisticaVenduto>();
            Regex rex;
            FatturatoAnnuale AnnoCorrente = null;
            FatturatoAnnuale AnnoPrecedente = null;
            FatturatoAnnuale Anno2Precedente = null;
            // Any TipoRaggruppamento other than noRaggruppamento takes the grouped path, including
            // a value that none of the branches below handles. In that case no header rows are
            // built and the output holds only the grand-total row.
            bool IsConRaggruppamento = (TipoRaggruppamento != (int)TipoRaggruppamentoStatisticaVenduto.noRaggruppamento) ? true : false;
            string[] StringheDaCercare = null;

            #endregion

            #region Filtro

            // A null or empty filter skips filtering, so every input row reaches the report.
            // ListaConDatiGrezzi itself must not be null, because its Count is read below on every
            // path.
            if (!string.IsNullOrEmpty(filtro))
            {
                List<StatisticaVenduto> ListaFiltrata = new List<StatisticaVenduto>();
                // The pattern removes every character that is not a word character, '*' or '#'.
                // Code and description are compared after this stripping, so "AB-12" matches the
                // keyword "AB12". The keywords themselves are only trimmed and upper-cased, never
                // stripped; after the split each keyword is trimmed again.
                rex = new Regex(@"[^*#\w]");
                // Upper-casing the keywords pairs with the ToUpper applied to the stripped code
                // and description, which makes the match case-insensitive; string.Contains itself
                // compares ordinally and is case-sensitive.
                filtro = filtro.Trim().ToUpper();

                // Example: " ab , cd" becomes "AB , CD" and then the keywords "AB" and "CD". Empty
                // pieces survive the split, so "AB," also yields an empty keyword, and Contains
                // matches it in any row whose code or description is non-empty.
                if (filtro.Contains(","))
                    StringheDaCercare = filtro.Split(',').Select(s => s.Trim()).ToArray();
                else
                {
                    StringheDaCercare = new string[1];
                    StringheDaCercare[0] = filtro;
                }

                // AND mode: each keyword pass keeps only the rows that survived the previous
                // passes and also contain that keyword. A row must therefore match every keyword,
                // though each keyword may hit a different field, code or description.
                if (!IsORorAND)
                {
                    foreach (var item in StringheDaCercare)
                    {
                        // A fresh list is needed for each keyword because the previous one has
                        // become the input of this pass, and adding to a list while a foreach
                        // enumerates it would throw.
                        ListaFiltrata = new List<StatisticaVenduto>();
                        foreach (var riga in ListaConDatiGrezzi)
                        {
                            if (!string.IsNullOrEmpty(riga.CodiceArticolo) && rex.Replace(riga.CodiceArticolo, "").ToUpper().Contains(item) ||
                                    !string.IsNullOrEmpty(riga.DescrizioneArticolo) && rex.Replace(riga.DescrizioneArticolo, "").ToUpper().Contains(item))
                            {
                                ListaFiltrata.Add(riga);
                            }
                        }

                        // Reassigning the parameter leaves the caller's list untouched. From here
                        // on ListaConDatiGrezzi means the filtered rows, and every later sum,
                        // count and detail selection uses it. Once a keyword matches nothing, the
                        // list is empty and the remaining keywords loop over nothing.
                        ListaConDatiGrezzi = ListaFiltrata;
                    }
                }
                else
                {
                    // OR mode keeps a row if any keyword matches its code or description.
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(sv => StringheDaCercare.Any(
                                                                            par => (!string.IsNullOrEmpty(sv.CodiceArticolo) &&
                                                                                        rex.Replace(sv.CodiceArticolo, "").ToUpper().Contains(par) ||
                                                                                    (!string.IsNullOrEmpty(sv.DescrizioneArticolo) &&
                                                                                        rex.Replace(sv.DescrizioneArticolo, "").ToUpper().Contains(par)))))
                                                       .ToList();
                }
            }

            #endregion

            #region Lista Vendite

            // Header (subtotal) rows, one per distinct group code. They are built before any
            // detail row is emitted so that they can be sorted on their own.
            List<StatisticaVenduto> ListaRigheRottura = new List<StatisticaVenduto>();

            // When no rows are left after filtering, the method returns an empty list with no
            // grand-total row.
            if (ListaConDatiGrezzi.Count > 0)
            {
                if (IsConRaggruppamento)
                {
                    // Code/description pairs loaded from the data layer for the chosen grouping;
                    // they are used only to label the header rows.
                    List<CoppiaValori> ListaPerDescrizioniTipoArtPerSpezzamenti = new List<CoppiaValori>();
                    List<string> ListaSupportoCodiciPerRotture = new List<string>();
                    StatisticaVenduto st_Riga = null;

                    #region Crearione Lista di Appoggio e Lista dei Codici

                    if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoArticolo)
                    {
                        // The lookup supplies labels only. Group membership comes from the codes
                        // present in the filtered rows, so a lookup entry with no matching rows
                        // never gets a header.
                        ListaPerDescrizioniTipoArtPerSpezzamenti = Ambiente.ArticoloDAL.GetListaTipiArticolo(null)
                                                                    .Select(riga => new CoppiaValori(riga.Codice, riga.Descrizione)).ToList();

                        // One header per distinct code among the filtered rows. A null code forms
                        // its own group, because Distinct and string == both treat null as an
                        // ordinary value.
                        ListaSupportoCodiciPerRotture = ListaConDatiGrezzi.Select(sv => sv.CodiceTipoArticolo).Distinct().ToList();

                        foreach (var CodiceDiSpezzamento in ListaSupportoCodiciPerRotture)
                        {
                            st_Riga = new StatisticaVenduto();
                            AnnoCorrente = new FatturatoAnnuale();
                            AnnoPrecedente = new FatturatoAnnuale();
                            Anno2Precedente = new FatturatoAnnuale();

                            // Marking the row as a header lets the display tell it apart from
                            // article rows and from the final total.
                            st_Riga.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;

                            st_Riga.CodicePerRottura = CodiceDiSpezzamento;

                            // The first pair with a matching code supplies the label; if the code
                            // is absent from the lookup, the code itself is shown instead.
                            var ListaSupportoDescrizioniPerRotture = ListaPerDescrizioniTipoArtPerSpezzamenti.Where(x => x.Codice == CodiceDiSpezzamento).ToList();
                            if (ListaSupportoDescrizioniPerRotture.Count > 0)
                            {
                                st_Riga.DescrizionePerRottura = ListaSupportoDescrizioniPerRotture[0].Descrizione.ToString();
                            }
                            else
                            {
                                st_Riga.DescrizionePerRottura = CodiceDiSpezzamento;
                            }

                            // Each month index 0..11 is summed separately for all three years. Sum
                            // runs immediately, so the lambdas read the current value of i. This
                            // relies on a new FatturatoAnnuale already holding twelve Fatturato
                            // entries. Example: two rows of type X with current-year values 100
                            // and 50 at index 0 give the header 150 at index 0.
                            for (int i = 0; i < 12; i++)
                            {
                                AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                                AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                                Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == CodiceDiSpezzamento).Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                            }

                            st_Riga.AnnoCorrente = AnnoCorrente;
                            st_Riga.AnnoPrecedente = AnnoPrecedente;
                            st_Riga.Anno2Precedente = Anno2Precedente;
                            // Counts distinct article codes, not rows: two rows in the same group
                            // that share code A1 count as 1.
                            st_Riga.NumeroArticoli = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == CodiceDiSpezzamento).Select(x => x.CodiceArticolo).Distinct().Count();
                            ListaRigheRottura.Add(st_Riga);
                        }
                    }
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoTipologiaArticolo)
                    {
                        // Same construction as the article-type branch, keyed on
                        // CodiceTipoTipologiaArticolo both for the distinct codes and for the sums
                        // and counts.
                        ListaPerDescrizioniTipoArtPerSpezzamenti = Ambiente.ArticoloDAL.GetListaTipiTipologiaArticolo()
                                                                    .Select(riga => new CoppiaValori(riga.Codice, riga.Descrizione)).ToList();

                        ListaSupportoCodiciPerRotture = ListaConDatiGrezzi.Select(sv => sv.CodiceTipoTipologiaArticolo).Distinct().ToList();

                        foreach (var CodiceDiSpezzamento in ListaSupportoCodiciPerRotture)
                        {
                            st_Riga = new StatisticaVenduto();
                            AnnoCorrente = new FatturatoAnnuale();
                            AnnoPrecedente = new FatturatoAnnuale();
                            Anno2Precedente = new FatturatoAnnuale();

                            st_Riga.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;

                            st_Riga.CodicePerRottura = CodiceDiSpezzamento;

                            var ListaSupportoDescrizioniPerRotture = ListaPerDescrizioniTipoArtPerSpezzamenti.Where(x => x.Codice == CodiceDiSpezzamento).ToList();
                            if (ListaSupportoDescrizioniPerRotture.Count > 0)
                            {
                                st_Riga.DescrizionePerRottura = ListaSupportoDescrizioniPerRotture[0].Descrizione.ToString();
                            }
                            else
                            {
                                st_Riga.DescrizionePerRottura = CodiceDiSpezzamento;
                            }

                            for (int i = 0; i < 12; i++)
                            {
                                AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                                AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                                Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == CodiceDiSpezzamento).Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                            }

                            st_Riga.AnnoCorrente = AnnoCorrente;
                            st_Riga.AnnoPrecedente = AnnoPrecedente;
                            st_Riga.Anno2Precedente = Anno2Precedente;
                            st_Riga.NumeroArticoli = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == CodiceDiSpezzamento).Select(x => x.CodiceArticolo).Distinct().Count();
                            ListaRigheRottura.Add(st_Riga);
                        }
                    }
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerMarca)
                    {
                        // Same construction, keyed on CodiceMarcaArticolo; the labels come from
                        // the brand lookup.
                        ListaPerDescrizioniTipoArtPerSpezzamenti = Ambiente.ArticoloDAL.GetListaMarcheArticolo()
                                                            .Select(riga => new CoppiaValori(riga.Codice, riga.Descrizione)).ToList();

                        ListaSupportoCodiciPerRotture = ListaConDatiGrezzi.Select(sv => sv.CodiceMarcaArticolo).Distinct().ToList();

                        foreach (var CodiceDiSpezzamento in ListaSupportoCodiciPerRotture)
                        {
                            st_Riga = new StatisticaVenduto();
                            AnnoCorrente = new FatturatoAnnuale();
                            AnnoPrecedente = new FatturatoAnnuale();
                            Anno2Precedente = new FatturatoAnnuale();

                            st_Riga.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;

                            st_Riga.CodicePerRottura = CodiceDiSpezzamento;
                            var ListaSupportoDescrizioniPerRotture = ListaPerDescrizioniTipoArtPerSpezzamenti.Where(x => x.Codice == CodiceDiSpezzamento).ToList();
                            if (ListaSupportoDescrizioniPerRotture.Count > 0)
                            {
                                st_Riga.DescrizionePerRottura = ListaSupportoDescrizioniPerRotture[0].Descrizione.ToString();
                            }
                            else
                            {
                                st_Riga.DescrizionePerRottura = CodiceDiSpezzamento;
                            }

                            for (int i = 0; i < 12; i++)
                            {
                                AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                                AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                                Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == CodiceDiSpezzamento).Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                            }

                            st_Riga.AnnoCorrente = AnnoCorrente;
                            st_Riga.AnnoPrecedente = AnnoPrecedente;
                            st_Riga.Anno2Precedente = Anno2Precedente;
                            st_Riga.NumeroArticoli = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == CodiceDiSpezzamento).Select(x => x.CodiceArticolo).Distinct().Count();
                            ListaRigheRottura.Add(st_Riga);
                        }
                    }
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerStatoArticolo)
                    {
                        // Same construction, keyed on CodiceStatoArticolo; the labels come from
                        // the state lookup.
                        ListaPerDescrizioniTipoArtPerSpezzamenti = Ambiente.ArticoloDAL.GetListaStatiArticolo()
                                                                    .Select(riga => new CoppiaValori(riga.Codice, riga.Descrizione)).ToList();

                        ListaSupportoCodiciPerRotture = ListaConDatiGrezzi.Select(sv => sv.CodiceStatoArticolo).Distinct().ToList();

                        foreach (var CodiceDiSpezzamento in ListaSupportoCodiciPerRotture)
                        {
                            st_Riga = new StatisticaVenduto();
                            AnnoCorrente = new FatturatoAnnuale();
                            AnnoPrecedente = new FatturatoAnnuale();
                            Anno2Precedente = new FatturatoAnnuale();

                            st_Riga.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;

                            st_Riga.CodicePerRottura = CodiceDiSpezzamento;

                            var ListaSupportoDescrizioniPerRotture = ListaPerDescrizioniTipoArtPerSpezzamenti.Where(x => x.Codice == CodiceDiSpezzamento).ToList();
                            if (ListaSupportoDescrizioniPerRotture.Count > 0)
                            {
                                st_Riga.DescrizionePerRottura = ListaSupportoDescrizioniPerRotture[0].Descrizione.ToString();
                            }
                            else
                            {
                                st_Riga.DescrizionePerRottura = CodiceDiSpezzamento;
                            }

                            for (int i = 0; i < 12; i++)
                            {
                                AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                                AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == CodiceDiSpezzamento).Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                                Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == CodiceDiSpezzamento).Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                            }

                            st_Riga.AnnoCorrente = AnnoCorrente;
                            st_Riga.AnnoPrecedente = AnnoPrecedente;
                            st_Riga.Anno2Precedente = Anno2Precedente;
                            st_Riga.NumeroArticoli = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == CodiceDiSpezzamento).Select(x => x.CodiceArticolo).Distinct().Count();
                            ListaRigheRottura.Add(st_Riga);
                        }
                    }
                    else if (TipoRaggruppamento == 4)
                    {
                        // The value 4 selects grouping by CodiceCategoriaDiStoccaggio. The labels
                        // come from LogisticaDAL, whose result is already a list of
                        // code/description pairs and needs no projection.
                        ListaPerDescrizioniTipoArtPerSpezzamenti = Ambiente.LogisticaDAL.GetCategorieDiStoccaggio(null);

                        ListaSupportoCodiciPerRotture = ListaConDatiGrezzi.Select(sv => sv.CodiceCategoriaDiStoccaggio).Distinct().ToList();

                        foreach (var CodiceDiSpezzamento in ListaSupportoCodiciPerRotture)
                        {
                            st_Riga = new StatisticaVenduto();
                            AnnoCorrente = new FatturatoAnnuale();
                            AnnoPrecedente = new FatturatoAnnuale();
                            Anno2Precedente = new FatturatoAnnuale();

                            st_Riga.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;

                            st_Riga.CodicePerRottura = CodiceDiSpezzamento;

                            var ListaSupportoDescrizioniPerRotture = ListaPerDescrizioniTipoArtPerSpezzamenti.Where(x => x.Codice == CodiceDiSpezzamento).ToList();
                            if (ListaSupportoDescrizioniPerRotture.Count > 0)
                            {
                                st_Riga.DescrizionePerRottura = ListaSupportoDescrizioniPerRotture[0].Descrizione.ToString();
                            }
                            else
                            {
                                st_Riga.DescrizionePerRottura = CodiceDiSpezzamento;
                            }

                            for (int i = 0; i < 12; i++)
                            {
                                AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceCategoriaDiStoccaggio == CodiceDiSpezzamento).Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                                AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceCategoriaDiStoccaggio == CodiceDiSpezzamento).Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                                Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Where(x => x.CodiceCategoriaDiStoccaggio == CodiceDiSpezzamento).Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                            }

                            st_Riga.AnnoCorrente = AnnoCorrente;
                            st_Riga.AnnoPrecedente = AnnoPrecedente;
                            st_Riga.Anno2Precedente = Anno2Precedente;
                            st_Riga.NumeroArticoli = ListaConDatiGrezzi.Where(x => x.CodiceCategoriaDiStoccaggio == CodiceDiSpezzamento).Select(x => x.CodiceArticolo).Distinct().Count();
                            ListaRigheRottura.Add(st_Riga);
                        }
                    }

                    #endregion Crearione Lista di Appoggio e Lista dei Codici

                    #region Ordinamento in base ai MESI

                    //Ordiniamo per mese la lista dei raggruppamenti, sempre se necessario
                    OrdinaListaStatistica01_V0(ref ListaRigheRottura, OrdinamentoGruppi, MeseIniziale, MeseFinale, true);

                    // Headers are walked in the order the sort above leaves them. Group order in
                    // the output therefore follows OrdinamentoGruppi, while rows inside each group
                    // follow OrdinamentoArticoli. With IsSoloSubTotali set, only the headers are
                    // emitted.
                    foreach (var svst in ListaRigheRottura)
                    {
                        //Non Voler visualizzare i Dettagli
                        if (!IsSoloSubTotali)
                        {
                            List<StatisticaVenduto> ListaStSupport = null;
                            // These cases must mirror the grouping branches above.
                            // ListaRigheRottura only holds headers built by those branches, so
                            // every header finds its case and ListaStSupport is set before it is
                            // sorted.
                            switch (TipoRaggruppamento)
                            {
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoArticolo:
                                    ListaStSupport = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoTipologiaArticolo:
                                    ListaStSupport = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerMarca:
                                    ListaStSupport = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerStatoArticolo:
                                    ListaStSupport = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case 4:
                                    ListaStSupport = ListaConDatiGrezzi.Where(x => x.CodiceCategoriaDiStoccaggio == svst.CodicePerRottura).ToList();
                                    break;
                            }

                            // Details are selected again from the filtered rows using the header's
                            // code. Each row has one code, so it appears under exactly one header
                            // and matches the rows summed into that header.
                            OrdinaListaStatistica01_V0(ref ListaStSupport, OrdinamentoArticoli, MeseIniziale, MeseFinale, false);
                            foreach (StatisticaVenduto st in ListaStSupport)
                            {
                                ListaStatisticaVenduto.Add(st);
                            }
                        }

                        //Sposto il subtotale sotto la lista dei suoi articoli
                        ListaStatisticaVenduto.Add(svst);
                    }

                    #endregion Ordinamento in base ai MESI
                }
                else
                {
                    // Without grouping, the sort works on the filtered rows directly and the
                    // result becomes that same list, so the total row added below is appended to
                    // it.
                    OrdinaListaStatistica01_V0(ref ListaConDatiGrezzi, OrdinamentoArticoli, MeseIniziale, MeseFinale, false);
                    ListaStatisticaVenduto = ListaConDatiGrezzi;
                }

                #region Aggiunto in Fondo il Subtotale Totale

                //Aggiunta alla lista il Rigo Riepilogativo del grigio in Fondo
                AnnoCorrente = new FatturatoAnnuale();
                AnnoPrecedente = new FatturatoAnnuale();
                Anno2Precedente = new FatturatoAnnuale();

                // Grand totals are summed from the filtered rows, not from the header rows, so
                // they stay correct when only subtotals are shown. Summing before the final Add
                // matters in the ungrouped path, where the result list and ListaConDatiGrezzi are
                // the same list.
                for (int i = 0; i < 12; i++)
                {
                    AnnoCorrente.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                    AnnoPrecedente.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                    Anno2Precedente.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.Anno2Precedente.Fatturato[i].Valore);
                }

                StatisticaVenduto svTOTALE = new StatisticaVenduto();
                svTOTALE.DescrizioneArticolo = string.Empty;
                svTOTALE.AnnoCorrente = AnnoCorrente;
                svTOTALE.AnnoPrecedente = AnnoPrecedente;
                svTOTALE.Anno2Precedente = Anno2Precedente;
                // Counts distinct article codes over all filtered rows, so an article code present
                // in several rows counts once.
                svTOTALE.NumeroArticoli = ListaConDatiGrezzi.Select(x => x.CodiceArticolo).Distinct().Count();
                // The total row has no article code or group fields set; its display type alone
                // marks it as the closing row.
                svTOTALE.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.totaleFinale;

                ListaStatisticaVenduto.Add(svTOTALE);

                #endregion

            }

            #endregion

            // Empty when nothing survived the filter; otherwise the last element is always the
            // grand-total row.
            return ListaStatisticaVenduto;
        }

    }
}
