/*
 * Turns a raw list of per-article sales statistics, each holding twelve monthly figures for the
 * current year, the previous year and the year before that, into report rows plus two totals. The
 * list is narrowed in stages: rows with no sales in the chosen month or month range are dropped,
 * then a comma-separated text search runs on code and description, then a sign filter on the
 * current-versus-previous percentage, then an optional "no current-year sales" filter. Surviving
 * rows are optionally grouped by article type, typology, brand or state into subtotal rows. They
 * are sorted through OrdinaListaStatistica01 and closed by a grand-total row. Finally Totale and
 * TotaleMargine are written back through ref for the chosen year and period.
 */
#region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using System.Threading.Tasks;

#endregion

namespace Login.BraneLio.BLL
{


    public partial class GestioneAmministrazioneEStatistiche
    {
        #region function GetStatisticaVendita01

       
        /// <summary>
        /// IdMese is a 1-based month: any value above zero selects that single month, read at index
        /// IdMese - 1, while zero or less selects the period MeseIniziale..MeseFinale through
        /// ValoriTraMesi. AnnoDiRiferimento picks the year that drives the status filters and the
        /// totals. A value of 2 reads Anno2Precedente, 1 reads AnnoPrecedente, and any other value
        /// reads AnnoCorrente. Every path through the status filters assigns a new list to
        /// ListaConDatiGrezzi, so the caller's list is never appended to.
        /// </summary>
        public static List<StatisticaVenduto> GetStatisticaVendita01_OrdinamentoEFiltro(IAmbiente Ambiente, int IdMese,
            int AnnoDiRiferimento,
            string filtro, bool IsORorAND, int TipoRaggruppamento, int OrdinamentoGruppi, int OrdinamentoArticoli,
            bool IsSoloSubTotali,
            int MeseIniziale, int MeseFinale, List<StatisticaVenduto> ListaConDatiGrezzi, ref decimal Totale, ref decimal TotaleMargine,bool isEvitaFiltroRecordA0, bool isNuovoMetodoXOrdinamento,string IsPercentualiPositiveONegative, bool IsSenzaVendutoAC, bool IsSoloConVendutoAnnoCorrente,bool isSwitchUmIsOn)
        {

            // Stays empty when no row survives the filters, and in that case no grand-total row is
            // added either.
            List<StatisticaVenduto> Result = new List<StatisticaVenduto>();

           // Read once for the whole call. When it is false, two-years-back figures never let a
           // row through any of the filters below, although they are still summed into subtotals
           // and totals.
           bool IsAbilitataStatisticheVendutoXTreAnni = Ambiente.ParametriDAL.IsAbilitataStatisticheVendutoXTreAnni;

            //ESEGUO ALCUNI FILTRI INIZIALI PER EVITARE RECORD CON SOLO A0
            if (isEvitaFiltroRecordA0)
            {            
            // Keeps a row if any year has a non-zero value for the month. Example: IdMese = 3
            // checks Fatturato[2] of each year; otherwise the whole MeseIniziale..MeseFinale
            // period is checked.
            if (IdMese > 0)
                ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => ((x.AnnoCorrente.Fatturato[IdMese - 1].Valore != decimal.Zero) || (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero) || (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero)))).ToList();
            else
                ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => ((x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) || (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) || (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero)))).ToList();
            }

            //ORA IL RESTO DEI FILTRI
            if (IdMese > 0)
            {
                // A single month outside the selected period empties the list. Example: period
                // 1..6 with IdMese = 8 leaves no rows, and the totals later come out as zero.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    // Year 2 is selected. A row passes if its two-years-back month is non-zero
                    // (only with the three-year flag), or, unless IsSoloConVendutoAnnoCorrente is
                    // set, if the previous or current month is non-zero. With
                    // IsSoloConVendutoAnnoCorrente set and the flag off, no row can pass.
                    if (AnnoDiRiferimento == 2)
                    {
                        ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                             ((IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero)) ||
                               (!IsSoloConVendutoAnnoCorrente && ((x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero) || (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != decimal.Zero))))
                             ).ToList();
                    }

                    else if (AnnoDiRiferimento == 1)
                    {
                        // Year 1 is selected. The previous-year month alone is enough to pass; the
                        // current or two-years-back months only count when
                        // IsSoloConVendutoAnnoCorrente is false.
                        ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                            ((x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero) || 
                             (!IsSoloConVendutoAnnoCorrente && ((x.AnnoCorrente.Fatturato[IdMese - 1].Valore != decimal.Zero) || (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero)))
                           ))).ToList();
                            }

                    else
                    {
                        // Any other year value takes this branch. The current-year month alone is
                        // enough, and the other two years count only when
                        // IsSoloConVendutoAnnoCorrente is false.
                        ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                             (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != decimal.Zero) ||
                              (!IsSoloConVendutoAnnoCorrente && ((x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero) || (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero))))
                             ).ToList();
                    }

                }
                else
                {
                    ListaConDatiGrezzi = new List<StatisticaVenduto>();
                }
            }
            else
            {
                // Same three rules as the single-month branch, but each year is judged on its
                // ValoriTraMesi total for the period instead of one month slot.
                if (AnnoDiRiferimento == 2)
                {
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                        (IsAbilitataStatisticheVendutoXTreAnni &&
                          (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero)) ||
                          (!IsSoloConVendutoAnnoCorrente &&
                            ((x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                             (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero))
                          )
                        ).ToList();
                }

                else if (AnnoDiRiferimento == 1)
                {
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                       (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                       (!IsSoloConVendutoAnnoCorrente && (
                          (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                          (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero))
                       ))
                     ).ToList();
                  }

                else
                {
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                       (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                         (!IsSoloConVendutoAnnoCorrente && (
                            (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                             (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero))
                         ))
                     ).ToList();
                }
            }

            // Per-group accumulators for the three years. A new instance is created for each
            // group, so each subtotal row owns its own FatturatoAnnuale objects.
            FatturatoAnnuale VendutoTotaleAXRottura = null,VendutoTotaleBXRottura=null,VendutoTotaleCXRottura=null;
            // Any value other than noRaggruppamento turns grouping on. Only four values produce
            // groups; any other value yields no group rows at all, so only the grand-total row is
            // returned.
            bool IsRaggruppamentoDaEffettuare = (TipoRaggruppamento != (int)TipoRaggruppamentoStatisticaVenduto.noRaggruppamento);

            // The text search runs on article code and description after the status filters, so it
            // only narrows rows that already passed them.
            if (!string.IsNullOrEmpty(filtro))
            {
                List<StatisticaVenduto> ListaConDatiGrezzi2 = new List<StatisticaVenduto>();
                // Strips every character except letters, digits, underscore, * and #. Example:
                // code "AB-12/X" is compared as "AB12X", so a search for "B12" matches it.
                System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex("[^*#\\w]");
                // The search text is uppercased to match the uppercased article text, but it is
                // not stripped by the regex. A term such as "AB 12" keeps its space and so cannot
                // match text whose spaces were removed.
                filtro = filtro.Trim().ToUpper();
                string[] StringheDaCercare=null;

                // Terms are split on commas and each piece is trimmed. "A, B" gives "A" and "B", and
                // an empty piece from "A,,B" matches every article.
                if (filtro.Contains(","))
                    StringheDaCercare = filtro.Split(',').Select(s => s.Trim()).ToArray();
                else
                {
                    StringheDaCercare=new string[1];
                    StringheDaCercare[0]=filtro;
                }

                // AND mode. Each term filters the result of the previous term, so "RED,BOX" keeps
                // only articles whose code or description contains both.
                if (!IsORorAND)
                {
                    foreach (string stringa in StringheDaCercare)
                    {
                        // A fresh list per term, because the rows kept for one term become the
                        // input for the next.
                        ListaConDatiGrezzi2 = new List<StatisticaVenduto>();
                        foreach (StatisticaVenduto sv in ListaConDatiGrezzi)
                        {
                            if ((!string.IsNullOrEmpty(sv.CodiceArticolo) && (rex.Replace(sv.CodiceArticolo, "").ToUpper().Contains(stringa))) ||
                                (!string.IsNullOrEmpty(sv.DescrizioneArticolo) && (rex.Replace(sv.DescrizioneArticolo, "").ToUpper().Contains(stringa))))
                            {
                                ListaConDatiGrezzi2.Add(sv);
                            }
                        }
                        // After the last term this holds the rows that matched every term; a term
                        // that matches nothing empties the list for the rest of the call.
                        ListaConDatiGrezzi = ListaConDatiGrezzi2;
                    }
                }

                else
                {
                   // OR mode. A row is kept if at least one term is found in its cleaned code or
                   // description.
                   ListaConDatiGrezzi = ListaConDatiGrezzi.Where(sv => StringheDaCercare.Any(par=>(!string.IsNullOrEmpty(sv.CodiceArticolo) && (rex.Replace(sv.CodiceArticolo, "").ToUpper().Contains(par))) ||
                                (!string.IsNullOrEmpty(sv.DescrizioneArticolo) && (rex.Replace(sv.DescrizioneArticolo, "").ToUpper().Contains(par))))).ToList();
                }


            }


            // Applies only when both years are compared and the flag string is not blank. Rows
            // whose current-versus-previous percentage is exactly zero are always dropped. "S"
            // keeps positive percentages; any other non-blank value keeps negative ones.
            if (!String.IsNullOrWhiteSpace(IsPercentualiPositiveONegative) && AnnoDiRiferimento==(int)AnnoDiRiferimentoStatisticaVenduto.entrambi)
            {
                if (IdMese > 0)
                        ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.PercentualeMeseAC_AP(IdMese - 1) != decimal.Zero &&
                                                                             ((x.PercentualeMeseAC_AP(IdMese - 1) > decimal.Zero) == (IsPercentualiPositiveONegative == "S")))).ToList();
               
                else
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) != decimal.Zero &&
                                                                         ((x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) > decimal.Zero) == (IsPercentualiPositiveONegative == "S")))).ToList();
            }


            // Keeps articles with nothing sold in the current year that did sell in the compared
            // year or years. Any AnnoDiRiferimento other than the three handled members leaves the
            // list unchanged.
            if (IsSenzaVendutoAC)
            {
                // Comparing both years, a row passes with a zero current value and a non-zero
                // previous value, or a non-zero two-years-back value when the three-year flag is
                // on.
                if (AnnoDiRiferimento == (int)AnnoDiRiferimentoStatisticaVenduto.entrambi)
                {
                   if (IdMese > 0)
                      ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                                                                               ((x.AnnoCorrente.Fatturato[IdMese - 1].Valore == decimal.Zero) &&
                                                                                ((x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero)
                                                                                   || (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero)))))
                                                                       .ToList();
                   else
                      ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x =>
                                                                              ((x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == decimal.Zero) &&
                                                                                                                                               ((x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero) ||
                                                                                                                                                 (IsAbilitataStatisticheVendutoXTreAnni && (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero)))))
                                                                             .ToList();

                }
                else if (AnnoDiRiferimento == (int)AnnoDiRiferimentoStatisticaVenduto.confrontoSoloAnno0con1)
                {
                  // Only the previous year is compared here, and the three-year flag plays no
                  // part.
                  if (IdMese > 0)
                      ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.AnnoCorrente.Fatturato[IdMese - 1].Valore == decimal.Zero) && (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != decimal.Zero)).ToList();
                  else
                      ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == decimal.Zero) && (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero)).ToList();
                }
                else if (AnnoDiRiferimento == (int)AnnoDiRiferimentoStatisticaVenduto.confrontoSoloAnno0conAnnoN2)
                {
                  // Only the two-years-back year is compared, and here it is read even when the
                  // three-year flag is off.
                  if (IdMese > 0)
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.AnnoCorrente.Fatturato[IdMese - 1].Valore == decimal.Zero) && (x.Anno2Precedente.Fatturato[IdMese - 1].Valore != decimal.Zero)).ToList();
                  else
                    ListaConDatiGrezzi = ListaConDatiGrezzi.Where(x => (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == decimal.Zero) && (x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != decimal.Zero)).ToList();

                }


            }

            // Holds one subtotal row per group value; it stays empty when grouping is off.
            List<StatisticaVenduto> ListaConDatiGrezziOrdinataXRottura = new List<StatisticaVenduto>();
            // Grouping, sorting and the grand-total row are all skipped on an empty list, which
            // leaves Result empty and makes both totals zero.
            if (ListaConDatiGrezzi.Count > 0)
            {
                //creo prima i subtotali per il raggruppamento e la loro lista diventerà quella da stampare se IsSoloSubTotali==true!
                if (IsRaggruppamentoDaEffettuare)
                {


                  // Code/description pairs read through ArticoloDAL, used only to give each group
                  // row a readable description.
                  List<CoppiaValori> ListaCoppieValoriCodiceDescrizioneDiSpezzamento = new List<CoppiaValori>();

                  List<string> ListaValoriPerSpezzamento = new List<string>();
                  // The group keys are the distinct codes present in the filtered rows, so groups
                  // with no surviving articles never appear. A null code forms its own group.
                  if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoArticolo)
                  {
                    ListaCoppieValoriCodiceDescrizioneDiSpezzamento = Ambiente.ArticoloDAL.GetListaTipiArticolo(null).Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
                    ListaValoriPerSpezzamento = ListaConDatiGrezzi.Select(sv=>sv.CodiceTipoArticolo).Distinct().ToList();
                  }
                  else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoTipologiaArticolo)
                  {
                    ListaCoppieValoriCodiceDescrizioneDiSpezzamento = Ambiente.ArticoloDAL.GetListaTipiTipologiaArticolo().Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
                    ListaValoriPerSpezzamento = ListaConDatiGrezzi.Select(sv=>sv.CodiceTipoTipologiaArticolo).Distinct().ToList();
                  }
                  else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerMarca)
                  {
                    ListaCoppieValoriCodiceDescrizioneDiSpezzamento = Ambiente.ArticoloDAL.GetListaMarcheArticolo().Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
                    ListaValoriPerSpezzamento = ListaConDatiGrezzi.Select(sv=>sv.CodiceMarcaArticolo).Distinct().ToList();
                  }
                  else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerStatoArticolo)
                  {
                    ListaCoppieValoriCodiceDescrizioneDiSpezzamento = Ambiente.ArticoloDAL.GetListaStatiArticolo().Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
                    ListaValoriPerSpezzamento = ListaConDatiGrezzi.Select(sv=>sv.CodiceStatoArticolo).Distinct().ToList();
                  }

                  foreach (string CodiceDiSpezzamento in ListaValoriPerSpezzamento)
                  {
                    // Each group row carries the group key and summed figures rather than article
                    // data, and is marked as a break row through TipoVisualizzazione.
                    StatisticaVenduto statVenduto = new StatisticaVenduto();
                    VendutoTotaleAXRottura = new FatturatoAnnuale();
                    VendutoTotaleBXRottura = new FatturatoAnnuale();
                    VendutoTotaleCXRottura = new FatturatoAnnuale();

                    statVenduto.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.intestazioneRottura;
                    statVenduto.CodicePerRottura = CodiceDiSpezzamento;
                    //cerco di utilizzare direttamente la descrizione della marca, poichè altrimenti rimarrebbe il codice
                    statVenduto.DescrizionePerRottura = ListaCoppieValoriCodiceDescrizioneDiSpezzamento.FirstOrDefault(x => x.Codice == CodiceDiSpezzamento)?.Descrizione.ToString() ?? CodiceDiSpezzamento;

                    //riduco la mia lista globale ad una lista contenente solo i record che rientrano nello spezzamento e li sommo per i 12 mesi
                    IEnumerable<StatisticaVenduto> lsupp = null;
                    // lsupp is a deferred query over the filtered list, so each Sum below re-scans
                    // the group's rows.
                    if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoArticolo)
                        lsupp = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == CodiceDiSpezzamento);
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoTipologiaArticolo)
                        lsupp = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == CodiceDiSpezzamento);
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerMarca)
                        lsupp = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == CodiceDiSpezzamento);
                    else if (TipoRaggruppamento == (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerStatoArticolo)
                        lsupp = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == CodiceDiSpezzamento);

                    // The twelve months run in parallel. Each iteration writes only month slot i
                    // of the three accumulators, so no two iterations write the same value.
                    Parallel.For(0, 12, i =>
                    {
                        VendutoTotaleAXRottura.Fatturato[i].Valore = lsupp.Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                        VendutoTotaleBXRottura.Fatturato[i].Valore = lsupp.Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                        VendutoTotaleCXRottura.Fatturato[i].Valore = lsupp.Sum(x => x.Anno2Precedente.Fatturato[i].Valore);

                        VendutoTotaleAXRottura.Fatturato[i].ValoreAlCosto = lsupp.Sum(x => x.AnnoCorrente.Fatturato[i].ValoreAlCosto);
                        VendutoTotaleBXRottura.Fatturato[i].ValoreAlCosto = lsupp.Sum(x => x.AnnoPrecedente.Fatturato[i].ValoreAlCosto);
                        VendutoTotaleCXRottura.Fatturato[i].ValoreAlCosto = lsupp.Sum(x => x.Anno2Precedente.Fatturato[i].ValoreAlCosto);
                    });



                    statVenduto.AnnoCorrente = VendutoTotaleAXRottura;
                    statVenduto.AnnoPrecedente = VendutoTotaleBXRottura;
                    statVenduto.Anno2Precedente = VendutoTotaleCXRottura;
                    // Counts distinct article codes, so two rows with the same code in one group
                    // count once.
                    statVenduto.NumeroArticoli = lsupp.Select(x => x.CodiceArticolo).Distinct().Count();

                    ListaConDatiGrezziOrdinataXRottura.Add(statVenduto);

                  }
                }

                //eseguo l'ordinamento x i gruppi
                //eseguo l'ordinamento degli articoli per rottura
                if (IsRaggruppamentoDaEffettuare)
                {
                    // Group rows are sorted by OrdinamentoGruppi. The true flag marks them as
                    // group rows for OrdinaListaStatistica01, which receives the list by ref and
                    // may replace it.
                    OrdinaListaStatistica01(ref ListaConDatiGrezziOrdinataXRottura, OrdinamentoGruppi, MeseIniziale,MeseFinale , true,isNuovoMetodoXOrdinamento,isSwitchUmIsOn);
                    foreach (StatisticaVenduto svst in ListaConDatiGrezziOrdinataXRottura)
                    {
                        // Each group's articles are added before the group row itself, so every
                        // subtotal follows its detail lines in the output.
                        if (!IsSoloSubTotali)//SE NON HO SCELTO LA VISUALIZZAZIONE CON SOLI TOTALI, ALLORA VADO AD AGGIUNGERE ANCHE I DETTAGLI
                        {

                            List<StatisticaVenduto> ListaRecordDiUnGruppoArticoli = null;
                            // The articles are fetched again from the filtered list with the same
                            // key that built the group, then sorted by OrdinamentoArticoli
                            // independently of the other groups.
                            switch (TipoRaggruppamento)
                            {
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoArticolo: ListaRecordDiUnGruppoArticoli = ListaConDatiGrezzi.Where(x => x.CodiceTipoArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerTipoTipologiaArticolo: ListaRecordDiUnGruppoArticoli = ListaConDatiGrezzi.Where(x => x.CodiceTipoTipologiaArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerMarca: ListaRecordDiUnGruppoArticoli = ListaConDatiGrezzi.Where(x => x.CodiceMarcaArticolo == svst.CodicePerRottura).ToList();
                                    break;
                                case (int)TipoRaggruppamentoStatisticaVenduto.raggruppaPerStatoArticolo: ListaRecordDiUnGruppoArticoli = ListaConDatiGrezzi.Where(x => x.CodiceStatoArticolo == svst.CodicePerRottura).ToList();
                                    break;
                            }
                            OrdinaListaStatistica01(ref ListaRecordDiUnGruppoArticoli, OrdinamentoArticoli, MeseIniziale, MeseFinale, false,isNuovoMetodoXOrdinamento,isSwitchUmIsOn);
                            foreach (StatisticaVenduto svA in ListaRecordDiUnGruppoArticoli)
                            {
                                Result.Add(svA);
                            }
                        }
                        // The group row is added in both modes, so with IsSoloSubTotali the result
                        // holds only group rows and the grand total.
                        Result.Add(svst);
                    }
                }
                else
                {
                    // Ungrouped, Result becomes the same list object as the filtered rows, so the
                    // grand-total row added below also lands in ListaConDatiGrezzi.
                    OrdinaListaStatistica01(ref ListaConDatiGrezzi, OrdinamentoArticoli, MeseIniziale, MeseFinale, false,isNuovoMetodoXOrdinamento,isSwitchUmIsOn);
                    Result = ListaConDatiGrezzi;
                }


                FatturatoAnnuale fatturatoTotale = new FatturatoAnnuale();
                FatturatoAnnuale fatturatoTotaleAnnoPrec = new FatturatoAnnuale();
                FatturatoAnnuale fatturatoTotaleAnno2Prec=new FatturatoAnnuale();
                // Grand totals are summed from the filtered article rows only, never from group
                // rows. They run before the total row is added, which keeps that row out of its
                // own sums in the ungrouped case.
                for (int i=0; i<12; i++)
                {
                    fatturatoTotale.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                    fatturatoTotaleAnnoPrec.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                    fatturatoTotaleAnno2Prec.Fatturato[i].Valore = ListaConDatiGrezzi.Sum(x => x.Anno2Precedente.Fatturato[i].Valore);

                    fatturatoTotale.Fatturato[i].ValoreAlCosto = ListaConDatiGrezzi.Sum(x => x.AnnoCorrente.Fatturato[i].ValoreAlCosto);
                    fatturatoTotaleAnnoPrec.Fatturato[i].ValoreAlCosto = ListaConDatiGrezzi.Sum(x => x.AnnoPrecedente.Fatturato[i].ValoreAlCosto);
                    fatturatoTotaleAnno2Prec.Fatturato[i].ValoreAlCosto = ListaConDatiGrezzi.Sum(x => x.Anno2Precedente.Fatturato[i].ValoreAlCosto);
                }

                StatisticaVenduto newRow = new StatisticaVenduto();
                newRow.DescrizioneArticolo = string.Empty;
                newRow.AnnoCorrente = fatturatoTotale;
                newRow.AnnoPrecedente = fatturatoTotaleAnnoPrec;
                newRow.Anno2Precedente = fatturatoTotaleAnno2Prec;
                // Distinct article codes across all filtered rows, independent of grouping.
                newRow.NumeroArticoli = ListaConDatiGrezzi.Select(x => x.CodiceArticolo).Distinct().Count();
                newRow.TipoVisualizzazione = (int)TipoVisualizzazioneStatisticaVenduto.totaleFinale;
                // The grand-total row is always last in the result whenever any row survived the
                // filters.
                Result.Add(newRow);

            }


            //CALCOLO IL TOTALE PER I RECORDS SELEZIONATI
            if (IdMese > 0)
            {
                // Only the upper bound is checked here. An IdMese below MeseIniziale has already
                // emptied the list, so its sums are zero anyway.
                if (IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2)
                    {
                        // Only rows marked raggruppamentoStandardArticolo are summed, which leaves
                        // out the group rows and the grand-total row built above. ValoreMargine is
                        // read as stored on each month entry.
                        Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else if (AnnoDiRiferimento == 1)
                    {
                        Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else
                    {
                        Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                }
                else
                {
                    // IdMese is past the period, so both outputs are reset to zero rather than
                    // left with the caller's values.
                    Totale = 0m;
                    TotaleMargine = 0m;
                }
            }
            else
            {
                // Period mode sums each article's ValoriTraMesi total for the selected year.
                // Example: period 1..3 with AnnoDiRiferimento = 1 sums each row's previous-year
                // figures for those months.
                if (AnnoDiRiferimento == 2)
                {
                    Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else if (AnnoDiRiferimento == 1)
                {
                    Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else
                {
                    Totale = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = Result.Where(y => y.TipoVisualizzazione == (int)TipoVisualizzazioneStatisticaVenduto.raggruppamentoStandardArticolo).Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
            }
            // The result is ordered as sorted articles and groups first, followed by the
            // grand-total row.
            return Result;
        }
        #endregion
    }
}
