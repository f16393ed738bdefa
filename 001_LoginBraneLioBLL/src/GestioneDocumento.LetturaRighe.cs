/*
 * Reads the rows of an order document and fills in each row's flags and descriptions. It can also
 * narrow the rows to one article, or merge rows that carry a size into virtual mother rows. The
 * file also deletes a row along with its dependent rows, checks whether a row exists, and spreads
 * a quantity across packagings. Both shorter GetRighe overloads end in the full overload with
 * grouping turned off. Only the full overload can call RaggruppaRigheOrdineConMadriVirtuali, which
 * edits the list in place.
 */
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Passes false for grouping and null for the article code and price, so the rows always
        /// come back unfiltered and ungrouped.
        /// </summary>
        public static List<RigaOrdine> GetRighe(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int NumeroRiga, bool IsEvitaPopolamentoSottoEntita, List<string> codiciPuntoVendita, bool? IsSoloFiglieOSoloMadri, int IdRigaDiRiferimento, bool isActiveSostituzioneDescrizione = true)
        {
            return GetRighe(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, NumeroRiga, IsEvitaPopolamentoSottoEntita, codiciPuntoVendita, IsSoloFiglieOSoloMadri, IdRigaDiRiferimento, false, null, null, isActiveSostituzioneDescrizione);
        }

        /// <summary>
        /// Loads the rows, header and row types from the data layer, then enriches the rows in a
        /// single pass. When grouping is requested, sub-entities are populated, the parameter is
        /// enabled and the database is SqlCe, it either filters the rows or groups them.
        /// </summary>
        public static List<RigaOrdine> GetRighe(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int NumeroRiga, bool IsEvitaPopolamentoSottoEntita, List<string> codiciPuntoVendita, bool? IsSoloFiglieOSoloMadri, int IdRigaDiRiferimento, bool IsRaggruppaVirtualmenteRigheTagliaColore, string CodiceInternoArticolo, decimal? PrezzoNettoXVisualizzazione, bool isActiveSostituzioneDescrizione = true)
        {
            List<RigaOrdine> lro = Ambiente.DocumentoDAL.GetRighe(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, NumeroRiga, IsEvitaPopolamentoSottoEntita, codiciPuntoVendita, IsSoloFiglieOSoloMadri, IdRigaDiRiferimento);
            // A null from the data layer becomes an empty list, and in that case neither the
            // header nor the row types are loaded.
            if (lro == null) return new List<RigaOrdine>();
            TestataOrdine to = Ambiente.DocumentoDAL.GetTestata(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, true);
            string CausaleDocumento = string.Empty;
            // A definitive read takes the causale from the key it was given. A provisional read
            // takes it from the header's definitive key, so the header must exist in that case.
            if (IsDefinitivoOProvvisorio) CausaleDocumento = PkDoc.CausaleDocumento; else CausaleDocumento = to.PkDocDefinitivo.CausaleDocumento;

            List<TipoRiga> ltr = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(CausaleDocumento, false, string.Empty);
            // Row types whose goods flag is I, N or S count as omaggio, and those whose row flag
            // is T count as text. Each row's TipoRiga code is matched against these two lists.
            List<TipoRiga> ltrOmaggi = ltr.Where(x => x.FlagTipoMerce.Equals("I") || x.FlagTipoMerce.Equals("N") || x.FlagTipoMerce.Equals("S")).ToList<TipoRiga>();
            List<TipoRiga> ltrTesto = ltr.Where(x => x.FlagTipoRiga.Equals("T")).ToList<TipoRiga>();

            List<TagliaArticolo> listaTaglie = null;
            List<ColoreArticolo> listaColori = null;

            // Size and colour lookups are loaded once, and only when sub-entities are populated.
            // Otherwise they stay null and the loop never reads them.
            if (lro != null && !IsEvitaPopolamentoSottoEntita)
            {
                listaTaglie = Ambiente.ArticoloDAL.GetListaTaglie();
                listaColori = Ambiente.ArticoloDAL.GetListaColori();
            }

            foreach (RigaOrdine ro in lro)
            {
                // The data layer is asked about the promotional price list once for every row.
                ro.IsPrezzoDaListinoPromozionale = Ambiente.ListinoDAL.IsListinoPromozionale(ro.PrezzaturaImputata.ListinoUtilizzato);
                // A row with an empty TipoRiga keeps whatever omaggio and text flags it arrived
                // with. A row found to be omaggio is never tested for text.
                if (!ro.TipoRiga.Equals(string.Empty))
                {
                    ro.IsRigaOmaggio = ltrOmaggi.Where(x => x.Codice.Equals(ro.TipoRiga)).Count() > 0;
                    if (!ro.IsRigaOmaggio)
                        ro.IsRigaTesto = ltrTesto.Where(x => x.Codice.Equals(ro.TipoRiga)).Count() > 0;
                }

                if (!IsEvitaPopolamentoSottoEntita)
                {
                    // A description is copied only when the code is valued and found in the
                    // lookup. An unknown code leaves the description as it was.
                    if (Utility.IsCodiceValorizzato(ro.CodiceColore))
                    {
                        ColoreArticolo c = listaColori.Where(x => x.Codice == ro.CodiceColore).FirstOrDefault<ColoreArticolo>();
                        if (c != null)
                            ro.DescrizioneColore = c.Descrizione;
                    }

                    if (Utility.IsCodiceValorizzato(ro.CodiceTaglia))
                    {
                        TagliaArticolo t = listaTaglie.Where(x => x.Codice == ro.CodiceTaglia).FirstOrDefault<TagliaArticolo>();
                        if (t != null)
                            ro.DescrizioneTaglia = t.Descrizione;
                    }

                    // On supplier load bills, the whole imputed quantity and its value are treated
                    // as still to prepare.
                    if (to.TipoDoc == TipoDocumento.Bolla_di_carico_fornitore)
                    {
                        ro.QuantitaResiduaDaPreparare = ro.QuantitaImputata;
                        ro.ValoreQuantitaResiduaDaPreparare = ro.Valore;
                    }
                }
            }

            // With an article code, the list is only narrowed to that article's rows, and also to
            // one displayed net price when a price is given. Without a code, the sized rows are
            // merged instead.
            if (!string.IsNullOrEmpty(CodiceInternoArticolo) & IsRaggruppaVirtualmenteRigheTagliaColore && !IsEvitaPopolamentoSottoEntita && Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && Ambiente.DataBaseType == DBType.SqlCe)
            {
                lro = lro.Where(x => x.art.CodiceInterno == CodiceInternoArticolo).ToList();
                if (PrezzoNettoXVisualizzazione != null)
                    lro = lro.Where(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione == PrezzoNettoXVisualizzazione).ToList();
            }
            else if (IsRaggruppaVirtualmenteRigheTagliaColore && !IsEvitaPopolamentoSottoEntita && Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && Ambiente.DataBaseType == DBType.SqlCe)
            {
                RaggruppaRigheOrdineConMadriVirtuali(ref lro);
            }

            return lro;
        }


        /// <summary>
        /// Replaces the sized rows of each article and price pair with one cloned row that holds
        /// their totals. The list is changed through the ref parameter.
        /// </summary>
        private static void RaggruppaRigheOrdineConMadriVirtuali(ref List<RigaOrdine> lro)
        {
            // Only rows whose article is managed by size and that carry a size code are grouped.
            // The key is the article plus the displayed net price, so one article at two prices
            // gives two mother rows. GroupBy reads the whole list on first enumeration, so the
            // removals and additions in the loop below don't change the groups.
            var gruppi = lro.Where(x => x.art.IsGestitoATaglie && Utility.IsCodiceValorizzato(x.CodiceTaglia))
                .GroupBy(x => new { x.art, PrezzoNettoXVisualizzazione = x.PrezzaturaImputata.PrezzoNettoXVisualizzazione })
                .Select(g => new
                {
                    Art = g.Key.art,
                    PrezzoNettoXVisualizzazione = g.Key.PrezzoNettoXVisualizzazione,
                    IdRigaMin = g.Min(x => x.IdRiga),
                    listaRigheXRaggruppamento = g.ToList<RigaOrdine>(),
                    QuantitaImputata = g.Sum(x => x.QuantitaImputata), //Quantità solo (la somma della rimanenza all'ordine qui non c'è perché non sappiamo quante righe ci sono in tot all'ordine ed in quale saranno messe le qty precise)
                    QuantitaSaldata = g.Sum(x => x.QuantitaSaldata),
                    QuantitaBollettata = g.Sum(x => x.QuantitaBollettata),
                    QuantitaPreparataMaNonSpedita = g.Sum(x => x.QuantitaPreparataMaNonSpedita),
                    QuantitaResiduaDaPreparare = g.Sum(x => x.QuantitaResiduaDaPreparare),
                    QuantitaAssegnata = g.Sum(x => x.QuantitaAssegnata),
                    IsRigaOrdineEvasa = !g.Any(x => x.IsRigaOrdineEvasa == false),
                    Valore = new decimal[] { g.Sum(x => x.Valore[0]),  g.Sum(x => x.Valore[1]),  g.Sum(x => x.Valore[2]) }, //Valore solo a qty
                    ValoreQuantitaSaldata = new decimal[] { g.Sum(x => x.ValoreQuantitaSaldata[0]), g.Sum(x => x.ValoreQuantitaSaldata[1]), g.Sum(x => x.ValoreQuantitaSaldata[2]) },
                    ValoreQuantitaBollettata = new decimal[]{g.Sum(x => x.ValoreQuantitaBollettata[0]), g.Sum(x => x.ValoreQuantitaBollettata[1]), g.Sum(x => x.ValoreQuantitaBollettata[2]) },
                    ValoreQuantitaPreparataMaNonSpedita = new decimal[]{g.Sum(x => x.ValoreQuantitaPreparataMaNonSpedita[0]), g.Sum(x => x.ValoreQuantitaPreparataMaNonSpedita[1]), g.Sum(x => x.ValoreQuantitaPreparataMaNonSpedita[2]) },
                    ValoreQuantitaResiduaDaPreparare = new decimal[]{g.Sum(x => x.ValoreQuantitaResiduaDaPreparare[0]), g.Sum(x => x.ValoreQuantitaResiduaDaPreparare[1]), g.Sum(x => x.ValoreQuantitaResiduaDaPreparare[2]) },
                    ValoreQuantitaAssegnata = new decimal[]{g.Sum(x => x.ValoreQuantitaAssegnata[0]), g.Sum(x => x.ValoreQuantitaAssegnata[1]), g.Sum(x => x.ValoreQuantitaAssegnata[2]) }
                });

            // IsRigaOrdineEvasa is true only when every grouped row is evaded. Each value array
            // sums positions 0, 1 and 2, so every row's arrays need at least three entries.
            foreach (var gruppo in gruppi)
            {
                // The template is the first current row with the same article and price. Its other
                // fields carry over to the mother row unchanged.
                RigaOrdine rm = lro.Where(x => x.art == gruppo.Art && x.PrezzaturaImputata.PrezzoNettoXVisualizzazione == gruppo.PrezzoNettoXVisualizzazione).First().Clone() as RigaOrdine;
                // For example, a smallest IdRiga of 7 gives (7 + 1) * 100000 = 800000.
                rm.IdRiga = (gruppo.IdRigaMin + 1) * 100000;
                rm.QuantitaImputata = gruppo.QuantitaImputata;
                rm.QuantitaSaldata = gruppo.QuantitaSaldata;
                rm.QuantitaBollettata = gruppo.QuantitaBollettata;
                rm.QuantitaPreparataMaNonSpedita = gruppo.QuantitaPreparataMaNonSpedita;
                rm.QuantitaResiduaDaPreparare = gruppo.QuantitaResiduaDaPreparare;
                rm.QuantitaAssegnata = gruppo.QuantitaAssegnata;
                rm.IsRigaOrdineEvasa = gruppo.IsRigaOrdineEvasa;
                rm.Valore = gruppo.Valore;
                rm.ValoreQuantitaSaldata = gruppo.ValoreQuantitaSaldata;
                rm.ValoreQuantitaBollettata = gruppo.ValoreQuantitaBollettata;
                rm.ValoreQuantitaPreparataMaNonSpedita = gruppo.ValoreQuantitaPreparataMaNonSpedita;
                rm.ValoreQuantitaResiduaDaPreparare = gruppo.ValoreQuantitaResiduaDaPreparare;
                rm.ValoreQuantitaAssegnata = gruppo.ValoreQuantitaAssegnata;

                // This removes every row with the same article and displayed net price that has a
                // size code, matching the rows used when building the groups.
                lro.RemoveAll(delegate(RigaOrdine x) { return x.art == gruppo.Art && Utility.IsCodiceValorizzato(x.CodiceTaglia) && x.PrezzaturaImputata.PrezzoNettoXVisualizzazione == gruppo.PrezzoNettoXVisualizzazione; });
                // The mother row goes at the end of the list, not where its child rows were.
                lro.Add(rm);
            }
        }


        /// <summary>
        /// Deletes a provisional row together with its new-article, additional-description and
        /// derived rows, in that order and before the row itself. Every call passes false, a null
        /// document key and the same NumeroRiga.
        /// </summary>
        public static void DeleteRighe(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione, int NumeroRiga)
        {
            Ambiente.DocumentoDAL.DeleteRigheNuovoArticolo(false, IdElaborazione, ProgressivoElaborazione, null, NumeroRiga);
            Ambiente.DocumentoDAL.DeleteRigheDescrizioneAggiuntiva(false, IdElaborazione, ProgressivoElaborazione, null, NumeroRiga, 0);
            Ambiente.DocumentoDAL.DeleteRigheDerivate(false, IdElaborazione, ProgressivoElaborazione, null, NumeroRiga);
            Ambiente.DocumentoDAL.DeleteRighe(false, IdElaborazione, ProgressivoElaborazione, null, NumeroRiga);
        }

        /// <summary>
        /// Takes the definitive-or-provisional flag, the ids and the definitive key from the
        /// header. It passes 0 for NumeroRiga and IdRigaDiRiferimento and no mother or child
        /// filter, then goes through the ungrouped overload.
        /// </summary>
        public static List<RigaOrdine> GetRighe(IAmbiente Ambiente, TestataOrdine to, bool IsEvitaPopolamentoSottoEntita = false, List<string> codiciPuntoVendita = null)
        {
            return GetRighe(Ambiente, to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, 0, IsEvitaPopolamentoSottoEntita, codiciPuntoVendita, null, 0);
        }

        /// <summary>
        /// Only forwards to IsEsisteRiga. No other compatibility test happens here.
        /// </summary>
        public static bool IsEsisteGiaRigaCompatibileInCarrello(IAmbiente Ambiente, int IDElaborazione, int ProgressivoElaborazione, int riga)
        {            
            return Ambiente.DocumentoDAL.IsEsisteRiga(IDElaborazione, ProgressivoElaborazione, riga);
        }

        #region Imballi

        /// <summary>
        /// Spreads QtaDaSpalmare across the packagings and writes the result into QtaInserita on
        /// the caller's own items. Returns what the recursive helper reports.
        /// </summary>
        public static bool SpalmaQtaTraImballi(IAmbiente Ambiente, decimal QtaDaSpalmare, ref List<ImballiXArticolo> ListaImballi)
        {
            bool Spalmato = false;

            List<ImballiXArticolo> listaImballiOrder = new List<ImballiXArticolo>();
            foreach (Entity.ImballiXArticolo ImbArt in ListaImballi)
            {
                Entity.ImballiXArticolo ImbArt2 = new ImballiXArticolo();
                ImbArt2 = ImbArt.Clone() as ImballiXArticolo;
                ImbArt2.QtaInserita = 0;
                listaImballiOrder.Add(ImbArt2);
                // The originals are zeroed as well, so any packaging the result doesn't fill ends
                // at 0.
                ImbArt.QtaInserita = 0;
            }

            List<ImballiXArticolo> listaImballiRes = new List<ImballiXArticolo>();
            // The helper works on the zeroed copies and fills listaImballiRes, so the caller's
            // items change only through the copy-back below.
            Spalmato = SpalmaQtaTraImballiXRicorsione(Ambiente, QtaDaSpalmare, listaImballiOrder, ref listaImballiRes);

            foreach (ImballiXArticolo i in listaImballiRes)
            {
                if (i.QtaInserita > 0)
                {
                    // Results are matched to originals by QtaXImballo and the first match wins. If
                    // two packagings share the same quantity per pack, only the first one receives
                    // the value. Results with zero quantity are skipped.
                    for (int k = 0; k < ListaImballi.Count(); k++)
                        if (ListaImballi[k].QtaXImballo == i.QtaXImballo)
                        {
                            ListaImballi[k].QtaInserita = i.QtaInserita;
                            break;
                        }
                }
            }

            return Spalmato;
        }

        #endregion
    }
}
