/*
 * Reorders a list of StatisticaVenduto rows by a signed integer code and hands the sorted list
 * back through the ref parameter. A positive code sorts ascending and its negation sorts
 * descending. Every code except 1 and -1 adds a second key to break ties. Two flags choose one of
 * four switch tables. isNuovoMetodoXOrdinamento picks a table that reads amounts through
 * ValoriTraMesi(MeseIniziale, MeseFinale), or a legacy table where most even codes read
 * ValoriTotali instead. IsSubtotale picks keys and tie-breakers on CodicePerRottura rather than
 * CodiceArticolo. The method is static and shares no state; a code missing from the chosen table
 * leaves the caller's reference and its order untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Classe che contiene metodi per la gestione di parte delle pagine amministrative del sito gestionale.
    /// </summary>
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Metodo che ordina la lista passata in base ad un parametro di ordinamento.
        /// </summary>
        /// <param name="ListaNonOrdinata">La lista da ordinare.</param>
        /// <param name="TipoOrdinamento">L'id del tipo di ordinamento: positivi sono ordinamenti in 'ascending order', negativi in 'descending order'.</param>
        /// <param name="MeseIniziale">Il mese iniziale del periodo considerato.</param>
        /// <param name="IsSubtotale">Serve per discriminare il caso dello stampaVenduto dove viene visualizzata una lista contentente
        /// la sommatoria dei dati appartenenti ad un certo anagrafico. In questo caso va letta la variabile CodicePerRottura.
        /// Se è false indica come è impostata la classe di statistica predefinita per lo stampaVenduto.</param>
        internal static void OrdinaListaStatistica01(ref List<StatisticaVenduto> ListaNonOrdinata, int TipoOrdinamento, int MeseIniziale, int MeseFinale, bool IsSubtotale, bool isNuovoMetodoXOrdinamento, bool isSwitchUmIsOn)
        {
            // This flag decides which pair of switch tables runs. Both pairs use the same code
            // numbers, so one TipoOrdinamento can sort on a different key depending on the flag.
            // In this first pair every quantity, value, margin and value-margin key comes from
            // ValoriTraMesi over the requested months, and isSwitchUmIsOn picks
            // QuantitaInUMAlternativa over Quantita. In the else pair most even codes read
            // ValoriTotali, and isSwitchUmIsOn is ignored.
            if (isNuovoMetodoXOrdinamento)
            {

                //Ordinamento x CodicePerRottura
                if (IsSubtotale)
                {

                    // With IsSubtotale true only 1, 7 to 12 and their negations are handled. Any
                    // other code, such as 2, 3 or 27, matches no case, so the method returns with
                    // the list reference and order exactly as passed in. Ties are broken on
                    // CodicePerRottura, never on CodiceArticolo.
                    switch (TipoOrdinamento)
                    {
                        // Sorts on the grouping code alone, with no secondary key. OrderBy is a
                        // stable sort, so rows that share a CodicePerRottura keep their incoming
                        // relative order. ToList builds a new list and assigns it back through
                        // ref: the caller's variable now points to the sorted copy, while any
                        // other reference to the old list still sees the old order.
                        case 1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodicePerRottura).ToList();
                            break;
                        // ValoriTraMesi is called inside the key selector, with MeseIniziale and
                        // MeseFinale captured by the lambda. ToList forces the sort to run before
                        // the method returns, so the values passed in this call are the ones used.
                        // Rows with equal range value are then ordered by ascending
                        // CodicePerRottura.
                        case 7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // In this table code 8 sorts on ValoreMargine over the month range. The
                        // legacy table maps the same code to ValoriTotali.Valore, so turning
                        // isNuovoMetodoXOrdinamento on or off changes the key for the same number.
                        case 8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Same pattern as code 7, but reads the AnnoPrecedente figures; ties go by
                        // ascending CodicePerRottura.
                        case 9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // ValoreMargine of AnnoPrecedente over the requested months, then
                        // CodicePerRottura ascending.
                        case 10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Anno2Precedente value over the month range. With MeseIniziale 1 and
                        // MeseFinale 3, each row is keyed on its Anno2Precedente.ValoriTraMesi(1,
                        // 3).Valore.
                        case 11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // ValoreMargine of Anno2Precedente over the months, with ties broken on
                        // CodicePerRottura ascending.
                        case 12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;

                        // Descends on the grouping code alone. Equal codes stay in input order,
                        // because OrderByDescending is stable like OrderBy.
                        case -1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        // The primary key descends, but the tie-breaker uses ThenBy, so rows with
                        // equal value list CodicePerRottura ascending. The same holds for -9 and
                        // -11; -8, -10 and -12 descend on both keys.
                        case -7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Descends on both the current-year ValoreMargine and the grouping code.
                        // Rows (500, code 1), (300, code 3), (500, code 2) come out as code 2,
                        // code 1, code 3.
                        case -8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        // Previous-year range value descending, with ties by ascending
                        // CodicePerRottura.
                        case -9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Previous-year ValoreMargine descending, with ties by descending
                        // CodicePerRottura.
                        case -10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        // Anno2Precedente range value descending; the secondary key stays
                        // ascending.
                        case -11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Anno2Precedente ValoreMargine descending on both keys.
                        case -12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                    }
                }

                //Ordinamento non x CodicePerRottura
                else
                {

                    // This is the article-level table, and every multi-key case breaks ties on
                    // CodiceArticolo. Codes come in pairs across AnnoCorrente, AnnoPrecedente and
                    // Anno2Precedente. In this table both codes of each pair read the same
                    // ValoriTraMesi figure, so for example 7 and 8 give identical orders. Every
                    // code from 1 to 30 and its negation has a case; 0 or anything beyond matches
                    // nothing and leaves the list unchanged.
                    switch (TipoOrdinamento)
                    {
                        // Single key CodiceArticolo; duplicate article codes keep their incoming
                        // order.
                        case 1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodiceArticolo).ToList();
                            break;

                        // DescrizioneArticolo first, then CodiceArticolo, so articles with the
                        // same description are listed by code.
                        case 2:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.DescrizioneArticolo).ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // isSwitchUmIsOn selects which quantity field of the AnnoCorrente range
                        // figures is compared: QuantitaInUMAlternativa when true, Quantita
                        // otherwise. Across the whole method only codes 3 to 6, 13, 14 and their
                        // negations in this table consult the flag.
                        case 3:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                // Without the switch, the plain Quantita field is the key, with
                                // ties broken on CodiceArticolo.
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // In this table code 4 repeats code 3 exactly, including the flag check.
                        // Only the legacy table gives 4 a different key, ValoriTotali.Quantita.
                        case 4:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Previous-year quantity over the month range, in the field chosen by
                        // isSwitchUmIsOn.
                        case 5:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Same key and flag handling as code 5 in this table.
                        case 6:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Anno2Precedente quantity over the months. In the numbering these codes
                        // are 13 and 14, not the numbers right after 5 and 6; 7 to 12 are taken by
                        // the value codes.
                        case 13:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Same key as code 13 here.
                        case 14:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenBy(x => x.CodiceArticolo).ToList();
                            }
                            break;

                        // AnnoCorrente value over the month range. Codes 7 to 12 repeat the
                        // three-year pattern used for quantities, and in this table 8, 10 and 12
                        // match 7, 9 and 11.
                        case 7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Previous-year value over the range; code 10 below uses the identical
                        // key.
                        case 9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Anno2Precedente value over the range, shared with code 12.
                        case 11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Margine rather than Valore. Codes 15 to 20 follow the same year order
                        // (current, previous, two back), and each even code equals the odd one
                        // before it in this table.
                        case 15:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 16:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Previous-year Margine for codes 17 and 18.
                        case 17:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 18:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Anno2Precedente Margine for codes 19 and 20.
                        case 19:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 20:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // ValoreMargine keys for codes 21 to 26, with the same year order and
                        // pairing as the Margine block.
                        case 21:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 22:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Previous-year ValoreMargine, shared by codes 23 and 24.
                        case 23:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 24:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Anno2Precedente ValoreMargine, shared by codes 25 and 26.
                        case 25:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 26:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // PercentualeMeseAC_AP takes a single month argument, MeseIniziale minus
                        // one, so MeseIniziale 3 passes 2. MeseFinale plays no part in this code.
                        // The range variant in code 28 receives both bounds unchanged.
                        case 27:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeMeseAC_AP(MeseIniziale - 1)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Keys on PercentualeTraMesiAC_AP over the whole MeseIniziale to
                        // MeseFinale range, with ties on CodiceArticolo.
                        case 28:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Like code 27, but uses PercentualeMeseAP_APP, again with MeseIniziale
                        // minus one. Codes 29, 30, -29 and -30 exist only in this table; the
                        // legacy table leaves the list unchanged for them.
                        case 29:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeMeseAP_APP(MeseIniziale - 1)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Range form of code 29, through PercentualeTraMesiAP_APP.
                        case 30:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Descending article code alone, with no tie-breaker.
                        case -1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Both keys descend, so descriptions come in reverse order and equal
                        // descriptions list the highest article code first.
                        case -2:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.DescrizioneArticolo).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Descending quantity in the field picked by isSwitchUmIsOn; equal
                        // quantities list the higher CodiceArticolo first. Quantities 10, 40, 40
                        // on articles A1, A2, A3 give A3, A2, A1.
                        case -3:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Code -4 matches -3 in this table.
                        case -4:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Codes -5 and -6: previous-year quantity descending, with the same flag
                        // handling and a descending tie-break.
                        case -5:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        case -6:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        // Codes -13 and -14: Anno2Precedente quantity descending.
                        case -13:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;
                        case -14:
                            if (isSwitchUmIsOn)
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).QuantitaInUMAlternativa)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            else
                            {
                                ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                    .ThenByDescending(x => x.CodiceArticolo).ToList();
                            }
                            break;

                        // Codes -7 to -12: value descending for current, previous and
                        // two-years-back rows. Each pair uses the same range figure and a
                        // descending CodiceArticolo tie-break.
                        case -7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Codes -15 to -20: Margine descending, paired by year as in the ascending
                        // block.
                        case -15:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -16:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -17:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -18:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -19:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -20:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // Codes -21 to -26: ValoreMargine descending, paired by year.
                        case -21:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -22:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -23:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -24:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -25:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -26:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Descending one-month percentage, with MeseIniziale minus one as the
                        // argument; ties descend on CodiceArticolo.
                        case -27:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeMeseAC_AP(MeseIniziale - 1)).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // Range percentage descending, with ties descending on CodiceArticolo.
                        case -28:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // Here the CodiceArticolo tie-break is ascending, and the same holds for
                        // -30. Codes -27 and -28 descend on both keys.
                        case -29:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeMeseAP_APP(MeseIniziale - 1)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case -30:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                    }
                }
            }
            else
            {




                //Ordinamento x CodicePerRottura
                if (IsSubtotale)
                {

                    // Legacy subtotal table with the same codes as the new one. Here 8, 10, 12 and
                    // their negations read ValoriTotali.Valore instead of a month-range
                    // ValoreMargine, so MeseIniziale and MeseFinale do not affect those orders.
                    switch (TipoOrdinamento)
                    {
                        // Grouping-code order only, the same as in the new table.
                        case 1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 7:
                            // Range value of AnnoCorrente, the same key as code 7 in the new
                            // table.
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 8:
                            // ValoriTotali is read without month arguments, so this order is the
                            // same whatever MeseIniziale and MeseFinale are.
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 9:
                            // Previous-year value over the range; its partner code 10 reads the
                            // totals.
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 11:
                            // Anno2Precedente value over the range; code 12 reads the totals.
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case 12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;

                        // Descends on CodicePerRottura alone.
                        case -1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        // As in the new table, odd negative codes here break ties on ascending
                        // CodicePerRottura and even ones on descending.
                        case -7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // ValoriTotali.Valore descending. Totals 100, 250, 100 with codes 5, 6, 7
                        // give 6, 7, 5.
                        case -8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        case -9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        case -10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                        // Anno2Precedente range value descending, with ties ascending.
                        case -11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodicePerRottura).ToList();
                            break;
                        // Anno2Precedente totals descending, with ties descending.
                        case -12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodicePerRottura).ToList();
                            break;
                    }
                }

                //Ordinamento non x CodicePerRottura
                else
                {

                    // Legacy article table. Odd codes from 3 to 25 read ValoriTraMesi and even
                    // codes from 4 to 26 read ValoriTotali, so each pair tells a month range apart
                    // from the totals. isSwitchUmIsOn is not consulted, so quantities always use
                    // Quantita. Codes 29, 30 and their negations match nothing here.
                    switch (TipoOrdinamento)
                    {
                        // Article code only; equal codes keep their input order.
                        case 1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Description, then code, as in the new table.
                        case 2:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.DescrizioneArticolo).ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Quantity of AnnoCorrente over the months; there is no alternate-unit
                        // field in this table.
                        case 3:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Total quantity of AnnoCorrente, which does not depend on the requested
                        // months.
                        case 4:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Previous-year range quantity; code 6 reads the previous-year total.
                        case 5:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 6:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Anno2Precedente range quantity; code 14 reads its total.
                        case 13:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 14:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Quantita)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Value keys for codes 7 to 12, alternating between range and total per
                        // year.
                        case 7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 8:
                            // Current-year total value; MeseIniziale and MeseFinale are ignored.
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Valore)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Margine keys for codes 15 to 20, again range for odd codes and totals
                        // for even ones.
                        case 15:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 16:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 17:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 18:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 19:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 20:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Margine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // ValoreMargine keys for codes 21 to 26, with the same odd/even split.
                        case 21:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 22:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 23:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 24:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 25:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        case 26:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.ValoreMargine)
                                .ThenBy(x => x.CodiceArticolo).ToList();
                            break;

                        // Same one-month percentage as in the new table, with MeseIniziale minus
                        // one as the argument.
                        case 27:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeMeseAC_AP(MeseIniziale - 1)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;
                        // Range percentage, the last ascending code handled in this table.
                        case 28:
                            ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenBy(x => x.CodiceArticolo).ToList();
                            break;


                        // Descending article code only.
                        case -1:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Reverse description, then descending code for equal descriptions.
                        case -2:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.DescrizioneArticolo).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Descending range quantity, using Quantita only.
                        case -3:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // Descending total quantity; for totals 5, 9, 9 on articles X1, X2, X3 the
                        // result is X3, X2, X1.
                        case -4:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -5:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -6:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -13:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -14:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.Quantita)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Codes -7 to -12: value descending, with odd codes on the range and even
                        // codes on totals, and ties descending on CodiceArticolo.
                        case -7:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -8:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -9:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -10:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -11:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -12:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.Valore)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // Codes -15 to -20: Margine descending, with the same range and total
                        // split.
                        case -15:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -16:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -17:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -18:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -19:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -20:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.Margine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // Codes -21 to -26: ValoreMargine descending, with the same split.
                        case -21:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -22:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -23:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -24:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -25:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        case -26:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.ValoreMargine)
                                .ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;

                        // One-month percentage descending, with the argument MeseIniziale minus
                        // one.
                        case -27:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeMeseAC_AP(MeseIniziale - 1)).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                        // This is the last handled code in this table. Anything else, such as -29
                        // or 0, falls out of the switch, and the caller's list is left as it was
                        // passed.
                        case -28:
                            ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenByDescending(x => x.CodiceArticolo).ToList();
                            break;
                    }
                }
            }

        }

    }
}
