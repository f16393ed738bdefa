/*
 * Sorts a list of sales statistics rows in place and hands the sorted list back through the ref
 * parameter. The list is replaced by a new sorted list rather than rearranged. An integer code
 * picks the sort key. A positive code sorts ascending and its negative sorts descending on the
 * same key. The boolean switches between per-article rows, which are keyed and tie-broken on
 * CodiceArticolo, and subtotal rows, which use CodicePerRottura and support only a subset of the
 * codes. Codes that match no case leave the list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// After the call, the caller's variable points at a new List built by ToList, so any other
        /// reference to the old list still sees the old order. MeseIniziale and MeseFinale are read
        /// only by the codes that call ValoriTraMesi (±3, ±5, ±7, ±9, ±11, ±13). A null list throws
        /// ArgumentNullException from OrderBy for every code except 0 and the unlisted ones. An
        /// empty list gives back a new empty list.
        /// </summary>
        internal static void OrdinaListaStatistica01_V0(ref List<StatisticaVenduto> ListaNonOrdinata, Int32 TipoOrdinamento, Int32 MeseIniziale, Int32 MeseFinale, Boolean IsSubtotale)
        {
            // Per-article mode accepts codes ±1 through ±14. Subtotal mode below accepts only ±1
            // and ±7 to ±12.
            if (IsSubtotale == false)
            {
                // Keys by code: 1 is the article code and 2 is the description. 3, 5 and 13 are
                // the month-range Quantita of AnnoCorrente, AnnoPrecedente and Anno2Precedente. 4,
                // 6 and 14 are their ValoriTotali.Quantita. 7, 9 and 11 are the month-range
                // Valore, and 8, 10 and 12 the total Valore, of the same three years.
                switch (TipoOrdinamento)
                {
                    case 1:
                        // There is no secondary key here. OrderBy is a stable sort, so rows with
                        // equal CodiceArticolo keep their incoming relative order.
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 2:
                        // CodiceArticolo breaks ties between equal descriptions. This gives a
                        // repeatable order when several articles share the same text.
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.DescrizioneArticolo).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 3:
                        // Every row must have a non-null AnnoCorrente, or the key selector throws
                        // NullReferenceException. The same holds for AnnoPrecedente and
                        // Anno2Precedente in the cases that read them.
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 4:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 5:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 6:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    // Codes 13 and 14 are placed between 6 and 7 in the switch, but position has
                    // no effect. A switch matches by value, so reordering the cases changes
                    // nothing.
                    case 13:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 14:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 7:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 8:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 9:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 10:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 11:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case 12:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Valore).ThenBy(x => x.CodiceArticolo).ToList();
                        break;

                    // Negative codes reverse only the primary key. The ThenBy tie-breakers on the
                    // lines below stay ascending.
                    case -1:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodiceArticolo).ToList();
                        break;

                    case -2:
                        // Example: rows (A, "Viti"), (C, "Viti") and (B, "Dadi") with code -2 come
                        // out as A, C, B. "Viti" sorts before "Dadi" in descending order, and A
                        // and C keep ascending code order within the tie.
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.DescrizioneArticolo).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -3:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -4:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoCorrente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -5:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -6:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.AnnoPrecedente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -13:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -14:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.Anno2Precedente.ValoriTotali.Quantita).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -7:
                        // Example: code -7 with month-range Valore of 100 for article X, 250 for Y
                        // and 100 for W gives Y, W, X. Y has the highest value, and the tie at 100
                        // is settled by ascending CodiceArticolo.
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -8:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoCorrente.ValoriTotali.Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -9:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -10:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoPrecedente.ValoriTotali.Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -11:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;
                    case -12:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.Anno2Precedente.ValoriTotali.Valore))).ThenBy(x => x.CodiceArticolo).ToList();
                        break;

                    // Code 0 keeps the order the caller supplied. The ref argument is still
                    // reassigned, but only to the same list.
                    case 0:
                        break;

                    // Any other code, such as 15 or -15, falls through here and leaves the list
                    // untouched rather than raising an error.
                    default:
                        break;
                }
            }
            else // se subtotale == true
            {
                // Subtotal rows are tie-broken on CodicePerRottura instead of CodiceArticolo.
                // Codes ±2 to ±6, ±13 and ±14 are not handled here and reach the default branch,
                // so those sorts do nothing for subtotals.
                switch (TipoOrdinamento)
                {
                    // Like per-article code 1, this has no secondary key. Rows with equal
                    // CodicePerRottura keep their incoming order because OrderBy is stable.
                    case 1:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.CodicePerRottura).ToList();
                        break;
                    // The value codes (7 to 12) read the same year data as in per-article mode, so
                    // the key definitions listed for that switch apply unchanged.
                    case 7:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case 8:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoCorrente.ValoriTotali.Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case 9:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case 10:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.AnnoPrecedente.ValoriTotali.Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case 11:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case 12:
                        ListaNonOrdinata = ListaNonOrdinata.OrderBy(x => x.Anno2Precedente.ValoriTotali.Valore).ThenBy(x => x.CodicePerRottura).ToList();
                        break;

                    // The descending break-code sort mirrors case 1. Equal codes again keep their
                    // incoming order.
                    case -1:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => x.CodicePerRottura).ToList();
                        break;
                    case -7:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case -8:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoCorrente.ValoriTotali.Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case -9:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case -10:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.AnnoPrecedente.ValoriTotali.Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case -11:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;
                    case -12:
                        ListaNonOrdinata = ListaNonOrdinata.OrderByDescending(x => ((x.Anno2Precedente.ValoriTotali.Valore))).ThenBy(x => x.CodicePerRottura).ToList();
                        break;

                    // As in per-article mode, code 0 is an explicit no-op.
                    case 0:
                        break;

                    // Unhandled codes in subtotal mode leave the list as it arrived.
                    default:
                        break;
                }
            }
        }
    }
}
