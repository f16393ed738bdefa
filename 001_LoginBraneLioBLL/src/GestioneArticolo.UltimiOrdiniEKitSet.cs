/*
 * Finds the article codes in a customer's recent orders and checks whether an article can be put
 * on promotion. It also provides KitSetManager, which keeps parent/child bill-of-material links in
 * memory. The article-code lookup picks one of three sources from the environment parameters: the
 * last-ordered-articles table, statistical data, or GetListaArticoliCoinvolti. KitSetManager finds
 * links by parent internal code plus Ndiba. Its setters change the child quantities held in the
 * links, then recompute each parent's counters, total and Set consistency flag, so these stay in
 * line with the quantities.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

#endregion

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        #region Methods

        /// <summary>
        /// Restituisce i codici articolo coinvolti nell'ordine di un cliente
        /// </summary>        
        public static List<string> GetCodiciArticoliPerUltimiOrdiniCliente(IAmbiente ambiente, TestataOrdine testataOrdine, string codicePeriodoSelezionato, bool isRicercaXSaldato)
        {
            // Every branch below assigns this, so it is always set before the return.
            List<string> retValue;

            // This parameter is checked before the statistical one, so if both are enabled the
            // last-ordered-articles table wins.
            if (GestioneParametri.IsRicercaUltimiOrdiniSuTabellaUltimiArticoliOrdinati(ambiente))
            {
                DateTime? data_inizio, data_fine;

                // The period code sets the date bounds given to GetListaRigheUltimoOrdinato; "O"
                // and unknown codes pass both bounds as null.
                switch (codicePeriodoSelezionato)
                {
                    case "O": //Ultima forma

                        #region datetime null

                        data_inizio = null;
                        data_fine = null;

                        #endregion

                        break;
                    case "M":

                        #region Stesso mese anno corrente

                        //Stesso mese anno corrente 
                        var dataIniz = DateTime.Now;
                        // "M" covers the current month only: on day 15 of month 5 the start is day
                        // 1 of month 5.
                        data_inizio = new DateTime(dataIniz.Year, DateTime.Now.Month, 1).Date;
                        // Each end bound is today's date with its time part set to midnight.
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    case "3":

                        #region Mese-2 ad ora

                        //Mese-2 ad ora
                        dataIniz = DateTime.Now;
                        // "3" starts at day 1 two months back, so three calendar months including
                        // the current one; AddMonths crosses the year, so from month 1 the start
                        // is month 11 of the previous year.
                        data_inizio = new DateTime(dataIniz.Year, DateTime.Now.Month, 1).AddMonths(-2).Date;
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    case "6":

                        #region Mese -5 ad ora

                        //Mese -5 ad ora
                        dataIniz = DateTime.Now;
                        // "6" starts five months back, giving six calendar months including the
                        // current one; from month 3 the start is month 10 of the previous year.
                        data_inizio = (new DateTime(dataIniz.Year, DateTime.Now.Month, 1).AddMonths(-5)).Date;
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    case "12":

                        #region 1 Gennaio Anno corrente ad ora

                        //1 Gennaio Anno corrente ad ora
                        data_inizio = (new DateTime(DateTime.Now.Year, 1, 1)).Date;
                        // "12" is not a rolling twelve months: the start is always January 1 of
                        // the current year, so in month 2 it spans only about two months.
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    case "24":

                        #region 1 Gennaio Anno corrente - 1 anno ad ora

                        //1 Gennaio Anno corrente - 1 anno ad ora
                        data_inizio = (new DateTime(DateTime.Now.Year, 1, 1).AddYears(-1)).Date;
                        // "24" starts on January 1 of the previous year, so it covers between
                        // about twelve and twenty-four months.
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    case "36":

                        #region 1 Gennaio Anno corrente - 2 anni ad ora

                        //1 Gennaio Anno corrente - 2 anni ad ora 
                        data_inizio = (new DateTime(DateTime.Now.Year, 1, 1).AddYears(-2)).Date;
                        data_fine = (DateTime.Now).Date;

                        #endregion

                        break;
                    default:

                        #region datetime null

                        // Unknown codes behave like "O" here: no date bounds at all.
                        data_inizio = null;
                        data_fine = null;

                        #endregion

                        break;
                };



                //Prelevo la lista delle righe ordinate di un dato cliente,indirizzo,agente,..... 
                List<RigaOrdineUltimoOrdinato> righeUltimoOrdinato = GestioneDocumento.GetListaRigheUltimoOrdinato(Ambiente.ambienteCorrente, testataOrdine, data_inizio, data_fine);
                //se è l'ultimo ordine controllo che sia l'ultimo, ma con quanità !=0
                if (codicePeriodoSelezionato == "O" && righeUltimoOrdinato.Any(y => isRicercaXSaldato ? y.QuantitaSaldata != 0 : y.QuantitaOrdinata != 0))
                {
                    // Reached only for "O" when at least one row has a nonzero quantity of the
                    // chosen kind; that check above keeps Max from running on an empty sequence,
                    // which would throw. The row found only identifies the latest document. If two
                    // documents share that latest date, the first one in list order is used.
                    var ultimoOrdine = isRicercaXSaldato ?
                        righeUltimoOrdinato.FirstOrDefault(i => i.DataRegistrazione == righeUltimoOrdinato.Where(y => y.QuantitaSaldata != 0).Max(y => y.DataRegistrazione)) :
                        righeUltimoOrdinato.FirstOrDefault(i => i.DataRegistrazione == righeUltimoOrdinato.Where(y => y.QuantitaOrdinata != 0).Max(y => y.DataRegistrazione));
                    // Only rows of that single document, matched by causale, year and number, are
                    // kept.
                    righeUltimoOrdinato = righeUltimoOrdinato.Where(i => i.PkRiga.CausaleDocumento == ultimoOrdine.PkRiga.CausaleDocumento
                                                                && i.PkRiga.AnnoDocumento == ultimoOrdine.PkRiga.AnnoDocumento
                                                                && i.PkRiga.NumeroDocumento == ultimoOrdine.PkRiga.NumeroDocumento).ToList();
                }
                // Rows with zero quantity of the chosen kind are dropped in every period. The
                // codes are not deduplicated, so a code on several rows appears several times.
                if (isRicercaXSaldato)
                {
                    retValue = righeUltimoOrdinato.Where(i => i.QuantitaSaldata != 0).Select(i => i.art_CodiceInterno).ToList();
                }
                else
                {
                    retValue = righeUltimoOrdinato.Where(i => i.QuantitaOrdinata != 0).Select(i => i.art_CodiceInterno).ToList();
                }
            }
            else if (GestioneParametri.IsRicercaUltimiOrdiniSuDatiStatistici(ambiente))
            {
                // The statistical source works in months back from now, so each period code is
                // turned into a month count; "O" instead uses the same lookup as the default
                // branch.
                if (codicePeriodoSelezionato != "O")
                {
                    // An unknown code leaves the count at 0, and 0 is what gets passed on.
                    int mesiDaControllare = 0;
                    switch (codicePeriodoSelezionato)
                    {
                        case "M":
                            mesiDaControllare = 1;
                            break;
                        case "3":
                            mesiDaControllare = 3;
                            break;
                        case "6":
                            mesiDaControllare = 6;
                            break;
                        case "12":
                            mesiDaControllare = 12;
                            break;
                        case "24":
                            mesiDaControllare = 24;
                            break;
                        case "36":
                            mesiDaControllare = 36;
                            break;
                        default:
                            break;
                    }

                    // Ordered quantity is the default measure; a search by settled quantity
                    // switches to the saldato statistic.
                    TipoQtaXStatisticaOrdinato quantitaDiRicerca = TipoQtaXStatisticaOrdinato.OrdinatoProduzioneEnterprise;
                    if (isRicercaXSaldato)
                        quantitaDiRicerca = TipoQtaXStatisticaOrdinato.OrdinatoSaldato;
                    // The search is narrowed to the order's customer and delivery address and
                    // counts back from the current moment.
                    retValue = GestioneAmministrazioneEStatistiche.GetUltimoOrdinatoPerCliente(Ambiente.ambienteCorrente, quantitaDiRicerca, testataOrdine.ClienteDoc.CodiceInterno, testataOrdine.IndirizzoDoc.Codice, null, DateTime.Now, mesiDaControllare);
                }
                else
                {
                    // Same call as the final else, with the period code matched exactly.
                    retValue = GetListaArticoliCoinvolti(Ambiente.ambienteCorrente, testataOrdine,
                    new ParametroRicercaStringa(codicePeriodoSelezionato, TipoRicercaStringa.Uguale), null, isRicercaXSaldato);
                }

            }
            else
            {
                //ultimi ordini dalle tabelle tn/tr
                retValue = GetListaArticoliCoinvolti(Ambiente.ambienteCorrente, testataOrdine,
                    new ParametroRicercaStringa(codicePeriodoSelezionato, TipoRicercaStringa.Uguale), null, isRicercaXSaldato);
            }

            return retValue;
        }

        /// <summary>
        /// Verifica se un articolo è promozionabile: se le promozioni non sono abilitate non lo è;
        /// per un articolo padre di varianti la verifica è delegata al listino,
        /// altrimenti si verifica l'articolo stesso.
        /// </summary>
        public static bool IsArticoloPromozionabile(IAmbiente ambiente, TestataOrdine testataOrdine, Articolo articolo, List<string> promozioniDisponibili, List<string> articoliInPromozioneDisponibili)
        {
            // Stays false only if neither check below runs, which cannot happen after the early
            // return.
            bool retValue = false;

            #region Se non sono abilitate le promozioni esso non è promozionabile

            //Se non sono abilitate le promozioni esso non è promozionabile
            if (!ambiente.ParametriDAL.IsAbilitataGestionePromozioni)
                return false;

            #endregion



            // A parent of variants is checked through ListinoDAL against the available promotions
            // only; articoliInPromozioneDisponibili is used only for ordinary articles, through
            // GestioneListino with the final flag false.
            if (articolo.IsArticoloPadreVarianti())
            {

                retValue = ambiente.ListinoDAL.IsPadrePromozionabile(promozioniDisponibili, articolo);
            }
            else
                retValue = GestioneListino.IsPromozionabile(ambiente, testataOrdine, articolo, promozioniDisponibili, articoliInPromozioneDisponibili,false);
            return retValue;

        }
        #endregion

        /// <summary>
        /// Both lists are kept by reference, so changes to quantities and flags here show in the
        /// caller's objects too. A parent and its children are linked when the child's
        /// CodiceInternoPadre and Ndiba match the parent's article internal code and Ndiba.
        /// </summary>
        public class KitSetManager
        {
            /// <summary>
            /// Public fields; the constructor uses its parameter, not this field, for logging.
            /// </summary>
            public Interface.IAmbiente Ambiente;
            public List<LegameFiglio> listaLegamiFigli;
            public List<LegamePadre> listaLegamiPadri;

            public KitSetManager(Interface.IAmbiente Ambiente, List<LegamePadre> lp, List<LegameFiglio> lf)
            {
                this.Ambiente = Ambiente;
                listaLegamiFigli = lf;
                listaLegamiPadri = lp;
                Ambiente.Logger.LogEvent(LevelMessage.Status, "GestioneArticolo.KitSetManager", "KitSetManager Creato");
            }

            public List<LegamePadre> GetPadri() { return listaLegamiPadri; }
            /// <summary>
            /// Returns null when no link matches; RicalcolaTotali, SetQtaFiglio, SetQtaFigliDaPadre
            /// and ControllaCorrettezzaQuantitaFiglioSuSet use the result without a null check.
            /// </summary>
            public LegamePadre GetPadre(string oarti, int ndiba)
            {
                return listaLegamiPadri.FirstOrDefault(x => x.Padre.art.CodiceInterno.Equals(oarti) && x.Ndiba == ndiba);
            }

            /// <summary>
            /// Children of one parent and one Ndiba, in list order; empty if there are none.
            /// </summary>
            public List<LegameFiglio> GetSoloFigli(string oartiP, int ndiba)
            {
                return listaLegamiFigli.Where(x => x.CodiceInternoPadre == oartiP && x.Ndiba == ndiba).ToList();
            }
            public LegameFiglio GetFiglio(string oartiP, string oarti, int ndiba)
            {
                return GetSoloFigli(oartiP, ndiba).Where(x => x.Figlio.art.CodiceInterno == oarti).FirstOrDefault();
            }

            /// <summary>
            /// Unlike GetPadre, First throws when no parent matches. This sets only the parent's
            /// quantity; child quantities and totals are not updated here.
            /// </summary>
            public LegamePadre SetQtaSoloPadre(string oarti, int ndiba, decimal qta)
            {
                LegamePadre p = listaLegamiPadri.First(x => x.Padre.art.CodiceInterno == oarti && x.Ndiba == ndiba);
                p.Padre.QuantitaImputata = qta;
                return p;
            }
            /// <summary>
            /// Each child gets its base quantity times the parent quantity, e.g. QtaDisBas 2 and
            /// qtaPadre 3 give 6. The children are then exactly in proportion, so the Set error
            /// flag is cleared before the totals are recomputed.
            /// </summary>
            public List<LegameFiglio> SetQtaFigliDaPadre(string oarti, int ndiba, decimal qtaPadre)
            {
                List<LegameFiglio> l = listaLegamiFigli.Where(x => x.CodiceInternoPadre.Equals(oarti) && x.Ndiba == ndiba).ToList();
                foreach (LegameFiglio item in l)
                {
                    item.Figlio.QuantitaImputata = item.QtaDisBas * qtaPadre;
                }
                GetPadre(oarti, ndiba).IsSetConQtaNonCorrette = false;
                RicalcolaTotali(oarti, ndiba);
                return l;
            }
            /// <summary>
            /// Parameter order is child code then parent code, the reverse of GetFiglio.
            /// </summary>
            public LegameFiglio SetQtaFiglio(string oarti, string oartiP, int ndiba, decimal p)
            {
                LegameFiglio l = listaLegamiFigli.FirstOrDefault(x => x.CodiceInternoPadre == oartiP && x.Ndiba == ndiba && x.Figlio.art.CodiceInterno == oarti);
                l.Figlio.QuantitaImputata = p;
                // Only Set-type parents have their child quantities checked for proportion; other
                // types just get their totals refreshed.
                if (GetPadre(oartiP, ndiba).TpLegameDistintaBase == TipoLegameDistintaBase.Set)
                    ControllaCorrettezzaQuantitaFiglioSuSet(oartiP, ndiba);
                RicalcolaTotali(oartiP, ndiba);
                return l;
            }
            /// <summary>
            /// Sets IsSetConQtaNonCorrette when any child's quantity is neither zero nor QtaDisBas
            /// times the parent quantity; the loop stops at the first such child.
            /// </summary>
            public void ControllaCorrettezzaQuantitaFiglioSuSet(string oartiP, int ndiba)
            {
                IEnumerable<LegameFiglio> lf = listaLegamiFigli.Where(x => x.CodiceInternoPadre == oartiP && x.Ndiba == ndiba);
                bool errore = false;
                LegamePadre p = GetPadre(oartiP, ndiba);
                foreach (LegameFiglio l in lf)
                {
                    // With QtaDisBas 2 and parent quantity 3, a child quantity of 6 or 0 passes
                    // and 4 marks the set as wrong.
                    if (l.QtaDisBas * p.Padre.QuantitaImputata != l.Figlio.QuantitaImputata && l.Figlio.QuantitaImputata != 0)
                    {
                        errore = true;
                        break;
                    }
                }
                p.IsSetConQtaNonCorrette = errore;
            }
            /// <summary>
            /// Reads the current child quantities, so call it after changing them; SetQtaFiglio and
            /// SetQtaFigliDaPadre do so themselves.
            /// </summary>
            public void RicalcolaTotali(string oartiP, int ndiba)
            {
                LegamePadre p = GetPadre(oartiP, ndiba);
                IEnumerable<LegameFiglio> lf = listaLegamiFigli.Where(x => x.CodiceInternoPadre == oartiP && x.Ndiba == ndiba);
                // Only children with a positive quantity count as imputed.
                p.NumeroFigliImputati = lf.Where(x => (x.Figlio.QuantitaImputata > 0)).Count();
                // Total is quantity times standard price summed over the children, e.g. 2 at 5
                // plus 0 at 7 gives 10.
                p.Totale = lf.Sum(x => (x.Figlio.QuantitaImputata * x.Figlio.PrezzaturaStandard.Prezzo));
            }
            /// <summary>
            /// "A" sorts ascending and "D" descending, by article Codice (not CodiceInterno) or by
            /// imputed quantity; any other direction or expression returns the list unchanged.
            /// OrderBy keeps equal keys in their original order.
            /// </summary>
            public static List<LegamePadre> SortPadri(List<LegamePadre> listaLegamiPadri, string sortdir, string sortexp)
            {
                if (sortdir == "A")
                {
                    switch (sortexp)
                    {
                        case "ARTICOLO":
                            listaLegamiPadri = listaLegamiPadri.OrderBy(s => s.Padre.art.Codice).ToList();
                            break;
                        case "QTA":
                            listaLegamiPadri = listaLegamiPadri.OrderBy(s => s.Padre.QuantitaImputata).ToList();
                            break;
                        default:
                            break;
                    }
                }
                else if (sortdir == "D")
                {
                    switch (sortexp)
                    {
                        case "ARTICOLO":
                            listaLegamiPadri = listaLegamiPadri.OrderByDescending(s => s.Padre.art.Codice).ToList();
                            break;
                        case "QTA":
                            listaLegamiPadri = listaLegamiPadri.OrderByDescending(s => s.Padre.QuantitaImputata).ToList();
                            break;
                        default:
                            break;
                    }
                }
                return listaLegamiPadri;
            }
            /// <summary>
            /// Same rules as SortPadri, applied to the children's article and quantity.
            /// </summary>
            public static List<LegameFiglio> SortFigli(List<LegameFiglio> listaLegamiFigli, string sortdir, string sortexp)
            {
                if (sortdir == "A")
                {
                    switch (sortexp)
                    {
                        case "ARTICOLO":
                            listaLegamiFigli = listaLegamiFigli.OrderBy(s => s.Figlio.art.Codice).ToList();
                            break;
                        case "QTA":
                            listaLegamiFigli = listaLegamiFigli.OrderBy(s => s.Figlio.QuantitaImputata).ToList();
                            break;
                        default:
                            break;
                    }
                }
                else if (sortdir == "D")
                {
                    switch (sortexp)
                    {
                        case "ARTICOLO":
                            listaLegamiFigli = listaLegamiFigli.OrderByDescending(s => s.Figlio.art.Codice).ToList();
                            break;
                        case "QTA":
                            listaLegamiFigli = listaLegamiFigli.OrderByDescending(s => s.Figlio.QuantitaImputata).ToList();
                            break;
                        default:
                            break;
                    }
                }
                return listaLegamiFigli;
            }
        }
    }
}
