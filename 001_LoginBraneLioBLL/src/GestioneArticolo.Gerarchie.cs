/*
 * Article search helpers: they turn catalogues into key/value pairs for filters, collect internal
 * article codes from a customer's sales history and from a catalogue, find an article by barcode,
 * and attach group hierarchies with descriptions to article codes. All reads go through the
 * data-access objects exposed by the IAmbiente passed in, while sales history is delegated to
 * GestioneDocumento. The variant helpers build one order row per child article of a parent row and
 * decide whether the children's pricing can be treated as uniform.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Login.BraneLio.BLL
{
    public static partial class GestioneArticolo
    {

        #region Metodi Pubblici

        public static List<CoppiaValori> GetListaCataloghiArticoliAsListaCoppieValori(IAmbiente ambiente)
        {
            // Each catalogue becomes a pair whose key is its numeric ID as text and whose value is
            // its code.
            return GetListaCataloghiArticoliDaVisualizzare(ambiente, 60).Select(c => new CoppiaValori(c.ID.ToString(), c.Codice)).ToList();
        }

        /// <summary>
        /// I raggruppamenti del filtro di ricerca sono i cataloghi.
        /// </summary>
        public static List<CoppiaValori> GetListaRaggruppamentiArticoloAsListaCoppieValori(IAmbiente ambiente)
        {
            return GetListaCataloghiArticoliAsListaCoppieValori(ambiente);
        }


        /// <summary>
        /// Returns the distinct internal codes that match either filter. Either filter may be null,
        /// in which case it adds nothing, so with both null the result is empty.
        /// </summary>
        public static List<string> GetListaArticoliCoinvolti(IAmbiente ambiente, TestataOrdine testataOrdine, ParametroRicercaStringa codiceVendutoCliente, ParametroRicercaStringa codiceArticoliCataloghi, bool isRicercaXSaldato)
        {
            List<string> _retval = new List<string>();
            if (codiceVendutoCliente != null)
            {
                DateTime? dtInizio = null;
                DateTime? dtFine = null;
                ChiaveDocumento chiaveDoc = null;
                List<Articolo> _listaArticoli = new List<Articolo>();
                List<RigaOrdineRaggruppata> _listaRighe = new List<RigaOrdineRaggruppata>();
                // Only the start and end dates or the last-order key are chosen here. An
                // unrecognised value leaves all three null, and the sales query is then run
                // without a date or document restriction.
                switch (codiceVendutoCliente.valore)
                {
                    case "O":
                        //  Acquistato l'ultima volta
                        chiaveDoc = ambiente.DocumentoDAL.GetUltimoOrdine(testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, TipoDocumento.Ordine_Cliente, null);
                        break;
                    case "M":
                        //  Acquistati questo mese
                        dtFine = DateTime.Now.Date;
                        dtInizio = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).Date;
                        break;
                    case "3":
                        //  Acquistati negli ultimi 3 mesi
                        dtFine = DateTime.Now.Date;
                        // Ranges run from the first day of a month up to today. For example, when
                        // the current month is May, "3" starts on 1 March and "6" starts on 1
                        // December of the previous year.
                        dtInizio = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-2).Date;
                        break;
                    case "6":
                        //  Acquistati negli ultimi 6 mesi
                        dtFine = DateTime.Now.Date;
                        dtInizio = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-5).Date;
                        break;
                    case "12":
                        //  Acquistati quest'anno
                        dtFine = DateTime.Now.Date;
                        dtInizio = new DateTime(DateTime.Now.Year, 1, 1).Date;
                        break;
                    case "24":
                        //  Acquistati negli ultimi 24 mesi
                        dtFine = DateTime.Now.Date;
                        // "24" and "36" count whole calendar years back from 1 January of the
                        // current year rather than exact month spans.
                        dtInizio = new DateTime(DateTime.Now.Year, 1, 1).AddYears(-1).Date; 
                        break;
                    case "36":
                        //  Acquistati negli ultimi 36 mesi
                        dtFine = DateTime.Now.Date;
                        dtInizio = new DateTime(DateTime.Now.Year, 1, 1).AddYears(-2).Date;
                        break;
                }

                // The sales query fills both lists by reference. Only the articles are used below,
                // and they are restricted to customer orders of the order's customer.
                GestioneDocumento.GetListaArticoliVenduto(ambiente, testataOrdine.ClienteDoc, null, TipoDocumento.Ordine_Cliente, dtInizio, dtFine, null, null, null, null, null, chiaveDoc, isRicercaXSaldato, ref _listaArticoli, ref _listaRighe);

                _retval.AddRange(_listaArticoli.Select(a => a.CodiceInterno));
            }

            if (codiceArticoliCataloghi != null)
            {
                // The filter value is parsed as the catalogue ID, so a non-numeric value makes
                // int.Parse throw a FormatException.
                _retval.AddRange(ambiente.ArticoloDAL.GetListaLinkInCatalogo(int.Parse(codiceArticoliCataloghi.valore)).Select(l => l.CodiceInternoArticolo));
            }

            // Distinct removes codes found both in the sales history and in the catalogue.
            return _retval.Distinct().ToList();
        }

        public static List<Articolo> GetListaArticoloFromRicercaBarcode(IAmbiente ambiente, ParametroRicercaStringa parametroRicerca)
        {
            List<Articolo> _retVal = new List<Articolo>();
            Barcode _barcodeFound = null;
            // The returned list has either zero or one element, which lets the barcode result
            // share the list shape of the other searches.
            Articolo _artFromBarcode = GetArticoloFromBarcode(ambiente, parametroRicerca.valore, true, out _barcodeFound);

            if (_artFromBarcode != null)
            {
                // Copying the matched barcode onto the article tells the caller which of the
                // article's barcodes produced the hit.
                _artFromBarcode.CodiceBarcode = _barcodeFound.CodiceBarcode;

                _retVal.Add(_artFromBarcode);
            }
            return _retVal;
        }

        public static Dictionary<string, CoppiaValori[]> GetGerarchieXCodiciArticolo(IAmbiente ambiente, string CodiceInternoArticolo)
        {
            // Loads every group structure stored for the article code. The next line keeps only
            // those whose first level has a code.
            List<StrutturaAlberoGruppiXArticolo> _listaGerarchieArticoloFiltrata = ambiente.ArticoloDAL.GetStrutturaAlberoGruppiXArticolo(CodiceInternoArticolo);
            _listaGerarchieArticoloFiltrata = _listaGerarchieArticoloFiltrata.Where(x => !string.IsNullOrEmpty(x.GruppiArticolo[0].Codice)).ToList();

            // Grouping by code before building the dictionary keeps the first description for each
            // code, so duplicate group codes cannot make ToDictionary fail.
            var _dizionarioDescrizioniGruppi = ambiente.ArticoloDAL.GetListaGruppiArticolo().GroupBy(x => x.Codice)
                                           .Select(g => new { Key = g.Key, Descrizione = g.First().Descrizione }).ToDictionary(z => z.Key, z => z.Descrizione);

            foreach (StrutturaAlberoGruppiXArticolo strutturaGruppi in _listaGerarchieArticoloFiltrata)
            {
                foreach (CoppiaValori gruppo in strutturaGruppi.GruppiArticolo)
                {
                    if (!string.IsNullOrEmpty(gruppo.Codice))
                    {
                        string _desc;
                        // When a code is missing from the dictionary, TryGetValue leaves _desc
                        // null and the description becomes empty. The CoppiaValori objects are
                        // updated in place.
                        _dizionarioDescrizioniGruppi.TryGetValue(gruppo.Codice, out _desc);
                        gruppo.Descrizione = _desc ?? string.Empty;
                    }
                }
            }

            // When an article has several structures, only the first is kept, and levels with an
            // empty code are dropped from its array.
            return _listaGerarchieArticoloFiltrata.GroupBy(x => x.CodiceInternoArticolo).Select(g => new { Key = g.Key, GruppiArticolo = g.First().GruppiArticolo.Where(x => !string.IsNullOrEmpty(x.Codice)).ToArray() }).ToDictionary(z => z.Key, z=> z.GruppiArticolo);
        }

        public static Dictionary<string, List<CoppiaValori[]>> GetGerarchieMultipleXCodiciArticolo(IAmbiente ambiente, string CodiceInternoArticolo)
        {
            List<StrutturaAlberoGruppiXArticolo> _listaGerarchieArticoloFiltrata = ambiente.ArticoloDAL.GetStrutturaAlberoGruppiXArticolo(CodiceInternoArticolo);
            _listaGerarchieArticoloFiltrata = _listaGerarchieArticoloFiltrata.Where(x => !string.IsNullOrEmpty(x.GruppiArticolo[0].Codice)).ToList();

            var _dizionarioDescrizioniGruppi = ambiente.ArticoloDAL.GetListaGruppiArticolo().GroupBy(x => x.Codice)
                                           .Select(g => new { Key = g.Key, Descrizione = g.First().Descrizione }).ToDictionary(z => z.Key, z => z.Descrizione);

            foreach (StrutturaAlberoGruppiXArticolo strutturaGruppi in _listaGerarchieArticoloFiltrata)
            {
                foreach (CoppiaValori gruppo in strutturaGruppi.GruppiArticolo)
                {
                    if (!string.IsNullOrEmpty(gruppo.Codice))
                    {
                        string _desc;
                        _dizionarioDescrizioniGruppi.TryGetValue(gruppo.Codice, out _desc);
                        gruppo.Descrizione = _desc ?? string.Empty;
                    }
                }
            }

            // Unlike the single-hierarchy version, every structure of each article is kept as its
            // own array, in the order the data layer returned them.
            return _listaGerarchieArticoloFiltrata.GroupBy(x => x.CodiceInternoArticolo).Select(g => new { Key = g.Key, listaArrayGruppi = g.Select(r => r.GruppiArticolo.Where(y => !string.IsNullOrEmpty(y.Codice)).ToArray()) }).ToDictionary(z => z.Key, z => z.listaArrayGruppi.ToList());
        }

        public static List<RigaOrdine> GetListaVariantiFigliFromPadre(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdinePadre, List<Articolo> listaArtCoinvolti)
        {
            List<RigaOrdine> listaRigheFigli = new List<RigaOrdine>();
            // The child codes come from the parent row's article. When there are none, no search
            // is run and an empty list is returned.
            List<string> listaCodiciFigli = ambiente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(rigaOrdinePadre.art.CodiceInterno);

            List<Articolo> listaArticoliCoinvolti = new List<Articolo>();
            if (listaCodiciFigli != null && listaCodiciFigli.Any())
            {
                ParametriXRicercaArticolo parametri = new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaCodiciFigli };
                // The child articles are loaded in one advanced search by internal code, with
                // extended properties included only when that feature is enabled in the
                // parameters.
                listaArticoliCoinvolti = GestioneArticolo.GetListaArticoliAvanzata(ambiente, parametri, ambiente.ParametriDAL.IsAbilitataGestioneProprietaEstese, "APP", ambiente.UserCulture);
            }

            // Rows are built concurrently. Each row gets quantity 1 and the order's processing ID
            // and progressive, so children belong to the same processing as the header.
            Parallel.ForEach(listaArticoliCoinvolti, articolo =>
            {
                RigaOrdine figlio = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref figlio, articolo, 1, testataOrdine);
                figlio.IDElaborazione = testataOrdine.IDElaborazione;
                figlio.ProgressivoElaborazione = testataOrdine.ProgressivoElaborazione;
                // List<T> is not thread-safe, so adds from parallel iterations are serialised with
                // this lock.
                lock (listaRigheFigli)
                {
                    listaRigheFigli.Add(figlio);
                }
            });

            // Parallel completion order is arbitrary, so sorting by article code gives callers a
            // stable order.
            return listaRigheFigli.OrderBy(i => i.art.Codice).ToList();
        }

        public static bool IsPrezzaturaFigliVariantiOmogenea(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdinePadre, List<string> listaCodiciFigli)
        {
            bool isOmogenea = true;
            // The result depends only on the parent article. Without children or without a unit of
            // measure it is false, with exactly one child it is true, and with more than one it is
            // false.
            if(rigaOrdinePadre.art.NumeroArticoliFigli == 0 || !Entity.Utility.IsCodiceValorizzato(rigaOrdinePadre.art.UM))
            {
                isOmogenea = false;
            }
            else if (rigaOrdinePadre.art.NumeroArticoliFigli == 1)
            {
                isOmogenea = true;
            }
            else
            {
                isOmogenea = false;
            }

            return isOmogenea;
        }

        #endregion


    }
}
