/*
 * Builds link data for catalogue pages, keeps the mapping between physical and virtual catalogue
 * pages, and runs article searches. GetIndiciXCatalogo reads article-link rows and page sizes from
 * ArticoloDAL. It merges rows that share a page, rectangle, URL and link type into one Link that
 * lists all their articles. SetPagineVirtualiXCatalogo rewrites a catalogue's physical-to-virtual
 * page table from a list of page jumps, and GetSaltiPaginaXCatalogo rebuilds jump descriptions
 * from that stored table. The two search methods fetch articles by barcode, by description or by
 * caller-built parameters, and end by passing the list through ModificaListaXSostituenti.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
#region "MOBY DOCK CATALOGO DIADEM" // Metodi ausiliari galvanizzati per gestire gli indici

        /// <summary>
        /// Both ref lists are replaced with new lists, so whatever the caller passed in is
        /// discarded. ListaLinkDettagliata ends up holding the raw rows in the order the DAL
        /// returned them. The sorting below applies only to the grouped output.
        /// </summary>
        public static void GetIndiciXCatalogo(IAmbiente Ambiente, int IdCatalogo, ref List<LinkArticoloInCatalogo> ListaLinkDettagliata, ref List<Link> ListaRaggruppataXLink)
        {
            ListaLinkDettagliata = new List<LinkArticoloInCatalogo>();
            // Starting from an empty list means the caller gets an empty list, not null, when the
            // catalogue has no link rows or no matching pages.
            ListaRaggruppataXLink = new List<Link>();

            ListaLinkDettagliata = Ambiente.ArticoloDAL.GetListaLinkInCatalogo(IdCatalogo);

            List<PaginaCatologo> paginecatologo = Ambiente.ArticoloDAL.GetPagineCatalogo(IdCatalogo);

            // The sort runs before GroupBy, and GroupBy keeps the order in which keys first
            // appear. Links therefore come out by page, then by starting X, then by starting Y,
            // and articles inside a group keep that order too. The key holds both corners, the URL
            // and TipoLink, so the same rectangle with a different URL gives a separate Link. For
            // example, three rows on page 4 with one rectangle and one URL but three article codes
            // give one Link with three articles.
            foreach (var g in ListaLinkDettagliata.OrderBy(l => l.IdCatalogo).ThenBy(l => l.NumeroPagina).ThenBy(l => l.CoordinataXIniziale).ThenBy(l => l.CoordinataYIniziale).ToList().GroupBy(l => new { l.IdCatalogo, l.NumeroPagina, l.URL, l.CoordinataXIniziale, l.CoordinataXFinale, l.CoordinataYIniziale, l.CoordinataYFinale, l.TipoLink }).Select(g => new { LinkComune = g.Key, Dettaglio = g.ToList() }))
            {
                Link link = new Link();

                link.doc = 0;
                link.nPage = g.LinkComune.NumeroPagina;
                link.x = g.LinkComune.CoordinataXIniziale;
                link.y = g.LinkComune.CoordinataYIniziale;
                link.x2 = g.LinkComune.CoordinataXFinale;
                link.y2 = g.LinkComune.CoordinataYFinale;

                // Pages are matched by number only. If two page rows share a number, the first one
                // returned is used.
                PaginaCatologo p = paginecatologo.FirstOrDefault(i => i.NumeroPagina == link.nPage);

                // A group whose page number has no row in GetPagineCatalogo is dropped, so the
                // grouped list can be shorter than the number of distinct groups.
                if (p != null)
                {
                    // Page height and width are stored on each link next to its coordinates, so
                    // the link carries the size of the page it sits on.
                    link.HeightPagina = p.Height;
                    link.WidthPagina = p.Width;

                    link.url = g.LinkComune.URL;
                    link.desc = string.Empty;
                    link.TipoLink = g.LinkComune.TipoLink;

                    // Every kept link gets a new article list, even though each group holds at
                    // least one row.
                    link.riferimentoArticoli = new List<Articolo>();

                    foreach (LinkArticoloInCatalogo b in g.Dettaglio)
                    {
                        // Each detail row becomes a minimal Articolo with only the two codes and
                        // the description set. No other article data is loaded here.
                        Articolo d = new Articolo();
                        d.Codice = b.CodiceArticolo;
                        d.CodiceInterno = b.CodiceInternoArticolo;
                        d.Descrizione = b.DescrizioneArticolo;

                        link.riferimentoArticoli.Add(d);
                    }

                    ListaRaggruppataXLink.Add(link);
                }

            }
        }


        /// <summary>
        /// The loop walks physical pages 1 to TotPagine and stores one PaginaVirtualeCatalogo per
        /// page. Ordinary pages take the running virtual number progPagina with progressive 0. A
        /// page where a jump starts keeps that number. The pages that follow reuse the same virtual
        /// number with progressives 1, 2, … until the jump's length is reached, and only then does
        /// progPagina advance. The result is false on every path.
        /// </summary>
        public static bool SetPagineVirtualiXCatalogo(IAmbiente Ambiente, int idCatalogo, List<SaltoPagina> saltiPagine)
        {
            //CREAZIONE PAGINE VIRTUALI
            {

                // The list is sorted by starting page, and lookups below use First. When two jumps
                // share a DaPagina, the one that comes first after sorting is used.
                saltiPagine = saltiPagine.OrderBy(x => x.DaPagina).ToList();

                CatalogoArticoli catalogo = Ambiente.ArticoloDAL.GetListaCataloghiArticoli(0, idCatalogo).FirstOrDefault();

                Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", "Mi sto preparando per impostare i salti pagina");
                if (catalogo != null)
                {

                    // Existing virtual pages are cleared before anything is written, so each call
                    // replaces the whole table rather than merging into it.
                    Ambiente.ArticoloDAL.ResetPagineVirtualiCatalogo(idCatalogo);

                    Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", "Resettate");

                    // The first physical page is numbered so that virtual page NumeroPaginaInizio
                    // lines up with physical page 2. With NumeroPaginaInizio 1, progPagina starts
                    // at 1. With NumeroPaginaInizio 2, it starts at 0.
                    int progPagina = 2 - catalogo.NumeroPaginaInizio;
                    int progPaginaDoppia = 0;
                    SaltoPagina salto = null;

                    // With an empty jump list the loop does not run, so the catalogue is left with
                    // its virtual pages reset and none written.
                    if (saltiPagine.Count > 0)
                    {
                        Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", "Trovati " + saltiPagine.Count + " salti pagina.");

                        for (int pag = 1; pag <= catalogo.TotPagine; pag++)
                        {
                            // Single-page catalogue, outside any jump. If a jump starts at the
                            // current virtual number, this page keeps that number, and
                            // progPaginaDoppia becomes 1 without advancing progPagina. That makes
                            // the next physical pages continuation pages of the jump.
                            if (!catalogo.isPagineIntermedieDoppie && progPaginaDoppia == 0)
                            {
                                PaginaVirtualeCatalogo pvc = new PaginaVirtualeCatalogo();
                                pvc.IDCatalogo = idCatalogo;
                                pvc.NumeroPaginaFisica = pag;
                                pvc.ProgressivoDiPagina = 0;
                                pvc.IsPaginaDoppia = false;

                                if (saltiPagine.Any(cus => cus.DaPagina == progPagina))
                                {
                                    salto = new SaltoPagina();
                                    salto = saltiPagine.Where(x => x.DaPagina == progPagina).First();

                                    pvc.NumeroPaginaVirtuale = progPagina;
                                    pvc.ProgressivoDiPagina = 0;

                                    Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                    Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", pvc.NumeroPaginaFisica + "-" + pvc.NumeroPaginaVirtuale + "-" + pvc.ProgressivoDiPagina);
                                    progPaginaDoppia = 1;

                                }
                                else
                                {
                                    pvc.NumeroPaginaVirtuale = progPagina;
                                    Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                    progPagina++;
                                }
                            }
                            else if (catalogo.isPagineIntermedieDoppie && progPaginaDoppia == 0)
                            {
                                PaginaVirtualeCatalogo pvc = new PaginaVirtualeCatalogo();
                                pvc.IDCatalogo = idCatalogo;
                                pvc.NumeroPaginaFisica = pag;
                                pvc.ProgressivoDiPagina = 0;
                                pvc.IsPaginaDoppia = catalogo.isPagineIntermedieDoppie;

                                // The jump check runs only when progPagina has the same parity as
                                // NumeroPaginaInizio, and it looks for a jump starting at
                                // progPagina + 1, the second number of the pair. A match is stored
                                // under progPagina itself. This is why GetSaltiPaginaXCatalogo
                                // adds 1 back for double pages.
                                if (((catalogo.NumeroPaginaInizio % 2) == 0) && (((progPagina + 1) % 2) == 1))
                                {
                                    if (saltiPagine.Any(cus => cus.DaPagina == progPagina + 1))
                                    {
                                        salto = new SaltoPagina();
                                        salto = saltiPagine.Where(x => x.DaPagina == progPagina + 1).First();
                                        pvc.NumeroPaginaVirtuale = progPagina;
                                        Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                        progPaginaDoppia++;
                                        // The continue skips the extra increment after the
                                        // branches, so progPagina holds the jump's number for the
                                        // continuation sheets that follow.
                                        continue;
                                    }
                                }
                                else if (((catalogo.NumeroPaginaInizio % 2) == 1) && (((progPagina + 1) % 2) == 0))
                                {
                                    if (saltiPagine.Any(cus => cus.DaPagina == progPagina + 1))
                                    {
                                        salto = new SaltoPagina();
                                        salto = saltiPagine.Where(x => x.DaPagina == progPagina + 1).First();
                                        pvc.NumeroPaginaVirtuale = progPagina;
                                        Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                        progPaginaDoppia++;
                                        continue;
                                    }
                                }

                                pvc.NumeroPaginaVirtuale = progPagina;
                                Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                progPagina++;


                            }
                            else if (progPaginaDoppia > 0 && salto != null)
                            {
                                PaginaVirtualeCatalogo pvc = new PaginaVirtualeCatalogo();

                                pvc.IDCatalogo = idCatalogo;
                                pvc.NumeroPaginaFisica = pag;
                                pvc.NumeroPaginaVirtuale = progPagina;
                                pvc.ProgressivoDiPagina = progPaginaDoppia;
                                pvc.IsPaginaDoppia = catalogo.isPagineIntermedieDoppie;

                                Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", pvc.NumeroPaginaFisica + "-" + pvc.NumeroPaginaVirtuale + "-" + pvc.ProgressivoDiPagina);


                                if (!salto.isBucoOPagina)
                                {
                                    if (catalogo.isPagineIntermedieDoppie)
                                    {
                                        // On double-page catalogues each progressive is one sheet,
                                        // so the insertion closes when progPaginaDoppia equals
                                        // NumFogli.
                                        if ((progPaginaDoppia - salto.NumFogli) == 0)
                                        {
                                            //non incremento progPaginaDoppia
                                            progPaginaDoppia = 0;
                                            progPagina++;
                                        }
                                        else
                                        {
                                            progPaginaDoppia += 1 /* 1° pagina del doppione*/;
                                        }
                                    }
                                    else
                                    {
                                        // On single-page catalogues a non-hole jump counts two
                                        // pages per sheet, and the test uses integer division.
                                        // With NumFogli 1, progressives 1 and 2 are written and
                                        // the jump closes at 2, because 2/2 = 1. With NumFogli 2,
                                        // it closes at 4.
                                        if (((progPaginaDoppia / 2) - (salto.NumFogli)) == 0)
                                        {

                                            progPaginaDoppia = 0;
                                            progPagina++;
                                        }
                                        else
                                        {
                                            progPaginaDoppia += 1 /* 1° pagina del doppione*/;
                                        }
                                    }
                                }
                                else
                                {
                                    // A hole jump closes when the progressive equals NumFogli, so
                                    // NumFogli 3 writes progressives 1, 2 and 3 before the next
                                    // page gets a new virtual number.
                                    if (progPaginaDoppia - (salto.NumFogli) == 0)
                                    {

                                        progPaginaDoppia = 0;
                                        progPagina++;
                                    }
                                    else
                                    {
                                        progPaginaDoppia += 1 /* 1° pagina del doppione*/;
                                    }
                                }
                            }
                            else
                            {
                                PaginaVirtualeCatalogo pvc = new PaginaVirtualeCatalogo();

                                pvc.IDCatalogo = idCatalogo;
                                pvc.NumeroPaginaFisica = pag;
                                pvc.NumeroPaginaVirtuale = progPagina;
                                pvc.ProgressivoDiPagina = progPaginaDoppia;
                                pvc.IsPaginaDoppia = catalogo.isPagineIntermedieDoppie;
                                Ambiente.ArticoloDAL.SetPaginaVirtualeXCatalogo(pvc);
                                Ambiente.Logger.LogEvent(LevelMessage.Debug, "Salti pagina", pvc.NumeroPaginaFisica + "-" + pvc.NumeroPaginaVirtuale + "-" + pvc.ProgressivoDiPagina);

                                progPagina++;
                            }

                            // The second step for double-page catalogues. It is skipped while a
                            // jump is open, and it also runs on the page that closes a jump, so
                            // closing one also advances progPagina by 2.
                            if (catalogo.isPagineIntermedieDoppie && progPaginaDoppia == 0)
                            {
                                progPagina++;
                            }

                        }
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Reverses what SetPagineVirtualiXCatalogo stores. The method reads the catalogue's
        /// virtual pages, keeps the highest progressive for each virtual number, and turns each
        /// into a SaltoPagina. It returns an empty list when the catalogue is not found or no
        /// continuation pages exist.
        /// </summary>
        public static List<SaltoPagina> GetSaltiPaginaXCatalogo(IAmbiente Ambiente, int idCatalogo)
        {
            List<SaltoPagina> lsp = new List<SaltoPagina>();
            CatalogoArticoli catalogo = Ambiente.ArticoloDAL.GetListaCataloghiArticoli(0, idCatalogo).FirstOrDefault();

            if (catalogo != null)
            {
                List<PaginaVirtualeCatalogo> listpvc = Ambiente.ArticoloDAL.GetPagineVirtualiXCatalogo(idCatalogo);

                // Progressive-0 rows are ordinary pages and jump start pages, so only continuation
                // pages remain after this filter.
                listpvc = listpvc.Where(x => x.ProgressivoDiPagina > 0).ToList();
                // A stored jump always writes progressive 1 first, so if no row has it, there is
                // nothing to rebuild.
                if (listpvc.Any(x => x.ProgressivoDiPagina == 1))
                {
                    // Grouping by virtual number and taking the highest progressive yields one row
                    // per jump, whose progressive is the jump's length in pages or sheets.
                    foreach (var g in listpvc.GroupBy(r => r.NumeroPaginaVirtuale).Select(g => g.OrderByDescending(x => x.ProgressivoDiPagina).First()).ToList())
                    {
                        SaltoPagina sp = new SaltoPagina();
                        if (g.IsPaginaDoppia)
                        {
                            // On double pages the jump was stored under the number before the one
                            // it starts at, so 1 is added back. Each progressive is one sheet of
                            // two pages: a highest progressive of 3 gives NumFogli 3 and NumPagine
                            // 6.
                            sp.DaPagina = g.NumeroPaginaVirtuale + 1;
                            sp.isBucoOPagina = false;
                            sp.NumFogli = g.ProgressivoDiPagina;
                            sp.NumPagine = sp.NumFogli * 2;
                        }
                        else
                        {
                            sp.DaPagina = g.NumeroPaginaVirtuale;
                            // On single pages the parity of the highest progressive picks the
                            // kind. An odd value such as 3 gives a hole jump of 3 sheets and 3
                            // pages. An even value such as 4 gives a non-hole jump of 2 sheets and
                            // 4 pages, which matches the two progressives per sheet written on the
                            // save side.
                            if (g.ProgressivoDiPagina % 2 == 1)
                            {
                                sp.isBucoOPagina = true;
                                sp.NumFogli = g.ProgressivoDiPagina;
                                sp.NumPagine = g.ProgressivoDiPagina;
                            }
                            else
                            {
                                sp.isBucoOPagina = false;
                                sp.NumFogli = g.ProgressivoDiPagina / 2;
                                sp.NumPagine = sp.NumFogli * 2;
                            }
                        }

                        lsp.Add(sp);
                    }
                }
                else
                {
                    return lsp;
                }

            }

            return lsp;
        }

        // NON USATO FINO AD ORA, IN QUANTO SOSTITUITO DA UN ALTRO ALGORITMO
        [Obsolete]
        public static Dictionary<int, CoppiaInteri> GetPagineVirtualiFromSaltiPagina(int idCatalogo, List<SaltoPagina> lsp, int paginaIniziale, int numTotPagine)
        {
            Dictionary<int, CoppiaInteri> dizionario = new Dictionary<int, CoppiaInteri>();

            int i = 1;
            int j = 2 - paginaIniziale;

            lsp = lsp.OrderBy(x => x.DaPagina).ToList();

            foreach (var sp in lsp)
            {
                while (j < sp.DaPagina)
                {
                    dizionario.Add(i++, new CoppiaInteri(j++, 0));
                }

                for (int y = 0; y <= sp.NumPagine; )
                {
                    dizionario.Add(i++, new CoppiaInteri(sp.DaPagina, y++));
                }

                j++;
            }

            while (i <= numTotPagine)
            {
                dizionario.Add(i++, new CoppiaInteri(j++, 0));
            }

            return dizionario;
        }

#endregion

#region "DIADEM"

        public static List<Articolo> GetListaArticoliVeloce(IAmbiente ambiente, string filtro, TipoRicercaVeloce tipoRicercaVeloce,
                                                            bool? isArticoliInseribiliInOrdine, bool isGestioneCanali, string channelId, string localeId)
        {
            isGestioneCanali = false; // disattivato l'utilizzo degli extended properties per la definizione della resource
            List<Articolo> listaArticoli = new List<Articolo>();

            // Whether the search covers several articles is decided from the raw text, before the
            // cleaning below removes characters and trims commas.
            bool isMultiArticolo = filtro?.Contains(",") ?? false; // utilizzo il punto interrogativo per evitare un possibile null reference exception
            // A value of 0 or less turns off the row-limit checks further down.
            int numeroMassimoArticoliInRicerca = ambiente.ParametriDAL.NumeroMassimoArticoliInRicerca;

            // rimuovo eventuali spazi e caratteri normalmente non riconosciuti per la fulltext ma che possono venir inseriti accidentalmente dagli utenti
            // in questo modo escludo anche i caratteri speciali come ? * ! % & non consentiti da mysql full-text
            Regex removeAccidentalSpecialChar = new Regex(@"[^*#\w,]");
            // tolgo eventuali caratteri di separazione
            if (filtro != null)
            {
                // The regex keeps only word characters, '*', '#' and ','; spaces are removed too.
                // Trim then drops commas at either end. For example, " ab c-12,x?, " becomes
                // "abc12,x".
                filtro = removeAccidentalSpecialChar.Replace(filtro, "").Trim(',');
            }
            else
            {
                filtro = string.Empty;
            }

            bool articoloXBarcodeTrovato = false;

            // bug MYMB-2095
            if (tipoRicercaVeloce == TipoRicercaVeloce.Barcode || tipoRicercaVeloce == TipoRicercaVeloce.BarcodeEDescrizione)
            {
                Barcode barcode;
                // A barcode match counts only when the article exists and has a valued internal
                // code. Otherwise the description search below still gets its chance.
                Articolo articoloXBarCode = GetArticoloFromBarcode(ambiente, filtro, true, out barcode);

                articoloXBarcodeTrovato = articoloXBarCode != null && Utility.IsCodiceValorizzato(articoloXBarCode.CodiceInterno);

                if (articoloXBarcodeTrovato)
                {
                    // The out barcode is read only when a matching article was found, and its code
                    // is copied onto that article.
                    articoloXBarCode.CodiceBarcode = barcode.CodiceBarcode;
                    listaArticoli.Add(articoloXBarCode);
                }
            }

            // The description search runs only when no barcode match was found. A Barcode-only
            // search without a match keeps the empty list.
            if (!articoloXBarcodeTrovato)
            {
                // faccio la ricerca degli articoli per descrizione
                if (tipoRicercaVeloce == TipoRicercaVeloce.BarcodeEDescrizione || tipoRicercaVeloce == TipoRicercaVeloce.Descrizione)
                {
                    ParametriXRicercaArticolo parametriRicerca = new ParametriXRicercaArticolo { IsArticoliInseribiliInOrdine = isArticoliInseribiliInOrdine };

                    // BUG MYMB-1935

                    if (isGestioneCanali)
                    {
                        var properties = ambiente.SupervisorDAL.GetPropertyList(channelId, "product", "RicercaArticoli", null);

                        var searchPropertyList = GetSearchPropertyListFromPropertyList(properties, filtro, TipoRicercaStringa.MYSQLFullTextSearch, true);

                        if (ambiente.ParametriDAL.IsAbilitataRicercaArticoloXCampoDiRicercaCalcolato)
                        {
                            parametriRicerca.DescrizioneXRicercaOR = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                        }
                        else
                        { 
                            parametriRicerca.CodiceOR = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                            parametriRicerca.DescrizioneOR = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                            parametriRicerca.CodiceInternoOR = ambiente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti ? new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch) : null;
                        }

                        listaArticoli = GetListaArticoliDaDatabase(ambiente, parametriRicerca, isMultiArticolo, isGestioneCanali, channelId, localeId, searchPropertyList);
                        SetExtendedPropertiesArticoli(ambiente, channelId, localeId, ref listaArticoli, properties);

                        if(isMultiArticolo)
                        {
                            listaArticoli = GetListaArticoliFiltrataPer(ambiente, listaArticoli, filtro, parametriRicerca, isGestioneCanali, properties);
                            if (numeroMassimoArticoliInRicerca > 0 && listaArticoli.Count > numeroMassimoArticoliInRicerca)
                            {
                                throw new MyMbTooManyRowsException(numeroMassimoArticoliInRicerca);
                            }
                        }
                    }
                    else
                    {
                        // With the calculated search field enabled, the cleaned filter goes into
                        // that single field. Otherwise it is ORed over code and description, and
                        // also over the internal code when IsAbilitataRicercaArticoloPerOarti is
                        // set.
                        bool isMultiCampo = ambiente.ParametriDAL.IsAbilitataRicercaArticoloXCampoDiRicercaCalcolato;
                        if (isMultiCampo)
                        {
                            parametriRicerca.DescrizioneXRicerca = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                        }
                        else
                        {
                            parametriRicerca.CodiceOR = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                            parametriRicerca.DescrizioneOR = new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch);
                            parametriRicerca.CodiceInternoOR = ambiente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti ? new ParametroRicercaStringa(filtro, TipoRicercaStringa.MYSQLFullTextSearch) : null;
                        }

                        listaArticoli = GetListaArticoliDaDatabase(ambiente, parametriRicerca, isMultiArticolo, isGestioneCanali, channelId, localeId, null);

                        // The extra per-term filtering and the row limit apply only to
                        // comma-separated searches without the calculated field. The limit is
                        // checked after filtering: with a maximum of 50, 51 filtered articles
                        // throw MyMbTooManyRowsException.
                        if (isMultiArticolo && !isMultiCampo)
                        {
                            listaArticoli = GetListaArticoliFiltrataPer(ambiente, listaArticoli, filtro, parametriRicerca, isGestioneCanali, null);
                            if (numeroMassimoArticoliInRicerca > 0 && listaArticoli.Count > numeroMassimoArticoliInRicerca)
                            {
                                throw new MyMbTooManyRowsException(numeroMassimoArticoliInRicerca);
                            }
                        }
                    }
                }
            }

            // Every path, including a failed barcode search, ends here, and the list is changed in
            // place through ref.
            ModificaListaXSostituenti(ambiente, ref listaArticoli);

            return listaArticoli;
        }

        /// <summary>
        /// The caller's parameters are sent to the database as given. Unlike the quick search, the
        /// multi-article flag is always true here and no row limit is checked in this method.
        /// </summary>
        public static List<Articolo> GetListaArticoliAvanzata(IAmbiente ambiente, ParametriXRicercaArticolo parametriXRicerca, bool isGestioneCanali, string channelId, string localeId)
        {
            // forzo ingestionecanali a false, in modo tale da eseguire la solita ricerca
            isGestioneCanali = false;

            List<Articolo> listaArticoli = new List<Articolo>();

            List<Property> properties = null;
            List<SearchProperty> searchPropertyList = null;

            if (isGestioneCanali)
            {
                properties = ambiente.SupervisorDAL.GetPropertyList(channelId, "product", "RicercaArticoli", null);
                // faccio in modo di poter gestire solo una "or" sulle extended properties impostate come ricercabili
                if (parametriXRicerca.Descrizione != null)
                {
                    searchPropertyList = GetSearchPropertyListFromPropertyList(properties, parametriXRicerca.Descrizione.valore, parametriXRicerca.Descrizione.TipoRicerca, true);
                    parametriXRicerca.Descrizione = null;
                }
            }

            listaArticoli = GetListaArticoliDaDatabase(ambiente, parametriXRicerca, true, isGestioneCanali, channelId, localeId, searchPropertyList);
            if (isGestioneCanali) { SetExtendedPropertiesArticoli(ambiente, channelId, localeId, ref listaArticoli, properties); }
 
            // Substitute handling is applied the same way as in the quick search, before the list
            // is returned.
            ModificaListaXSostituenti(ambiente, ref listaArticoli);

            return listaArticoli;
        }

#endregion

    }
}
