/*
 * Builds display lists of articles linked to a given article (accessories, alternatives and
 * bill-of-materials children) as order rows, and loads article catalogues with their page breaks,
 * local file paths and error counts. The link methods read link records from Ambiente.ArticoloDAL
 * and gather the linked codes. They then load the full Articolo objects in one
 * GetListaArticoliDaDatabase call and emit a RigaOrdine for each link whose article was loaded,
 * numbered in order. The catalogue methods read records through the same DAL, sometimes filter
 * them by suspension and validity dates, and fill in computed fields on each.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        #region GetLista

        /// <summary>
        /// Calls the DAL with an empty first argument and the article code as the second, then
        /// lists the articles found in each record's ArtDiRieferimento.
        /// </summary>
        public static List<RigaOrdine> GetListaArticoliXAccessorio(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco gli accessori per l'articolo in questione

            List<ArticoloXAccessoriOAlternativi> lstAccessori = Ambiente.ArticoloDAL.GetListaArticoliFromAccessoriXArticolo(string.Empty, CodiceInternoArticolo);
            // The queried code is added so that one database call loads both the linked articles
            // and the queried article itself.
            List<String> lstArticoli = lstAccessori.Select(x => x.ArtDiRieferimento.CodiceInterno).ToList();
            lstArticoli.Add(CodiceInternoArticolo);

            List<Articolo> lstArt = GetListaArticoliDaDatabase(Ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = lstArticoli }, true, false);

            //inserisco i dati in lstNotizie
            Articolo lstTemp= lstArt.Where(x => x.CodiceInterno == CodiceInternoArticolo).FirstOrDefault();
            // Replaces the articles in each DAL record with the fully loaded ones. ArtRiferito
            // gets the queried article, or null if it was not loaded. ArtDiRieferimento gets the
            // loaded match, or null when its code came back without a row, and such records add no
            // row.
            foreach (ArticoloXAccessoriOAlternativi value in lstAccessori)
            {
                value.ArtRiferito = lstTemp;
                value.ArtDiRieferimento = lstArt.Where(x => x.CodiceInterno == value.ArtDiRieferimento.CodiceInterno).FirstOrDefault();
                if (value.ArtDiRieferimento != null)
                {
                    RigaOrdine riga = new RigaOrdine();
                    riga.art = value.ArtDiRieferimento;
                    // The index is the list size before the add, so included rows are numbered 0,
                    // 1, 2 with no gaps: three links with the second unresolved give indices 0 and
                    // 1.
                    riga.idOrdPerVisualizzazione = lstNotizie.Count();
                    lstNotizie.Add(riga);
                }
            }
            return lstNotizie;
        }

        /// <summary>
        /// Mirrors GetListaArticoliXAccessorio with the roles swapped: the code goes as the first
        /// DAL argument, the codes come from ArtRiferito, and the queried article is set as
        /// ArtDiRieferimento.
        /// </summary>
        public static List<RigaOrdine> GetListaAlternativiXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco gli alternativi per l'articolo in questione
            List<ArticoloXAccessoriOAlternativi> lstAlternativi = Ambiente.ArticoloDAL.GetListArticoliFromAlternativiXArticolo(CodiceInternoArticolo, string.Empty);
            List<String> lstArticoli = lstAlternativi.Select(x => x.ArtRiferito.CodiceInterno).ToList();
            lstArticoli.Add(CodiceInternoArticolo);

            List<Articolo> lstArt = GetListaArticoliDaDatabase(Ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = lstArticoli }, true, false);


            //inserisco i dati in lstNotizie

            Articolo lstTemp = lstArt.Where(x => x.CodiceInterno == CodiceInternoArticolo).FirstOrDefault();
            foreach (ArticoloXAccessoriOAlternativi value in lstAlternativi)
            {
                value.ArtDiRieferimento = lstTemp;
                // Records whose ArtRiferito code was not loaded end up with a null ArtRiferito and
                // produce no row.
                value.ArtRiferito = lstArt.Where(x => x.CodiceInterno == value.ArtRiferito.CodiceInterno).FirstOrDefault();
                if (value.ArtRiferito != null)
                {
                    RigaOrdine riga = new RigaOrdine();
                    riga.art = value.ArtRiferito;
                    riga.idOrdPerVisualizzazione = lstNotizie.Count();
                    lstNotizie.Add(riga);
                }
            }

            return lstNotizie;
        }

        /// <summary>
        /// Uses the same alternatives query as GetListaAlternativiXArticolo but with the code in
        /// the second position, so it reads ArtDiRieferimento as the listed article. Unlike the
        /// other link methods, pTestata has no default here.
        /// </summary>
        public static List<RigaOrdine> GetListaArticoliXAlternativo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco gli articoli per l'alternativo in questione
            
            List<ArticoloXAccessoriOAlternativi> lstAlternativi = Ambiente.ArticoloDAL.GetListArticoliFromAlternativiXArticolo(string.Empty, CodiceInternoArticolo);
            List<String> lstArticoli = lstAlternativi.Select(x => x.ArtDiRieferimento.CodiceInterno).ToList();
            lstArticoli.Add(CodiceInternoArticolo);
            List<Articolo> lstArt = GetListaArticoliDaDatabase(Ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = lstArticoli }, true, false);

            //inserisco i dati in lstNotizie

            Articolo lstTemp = lstArt.Where(x => x.CodiceInterno == CodiceInternoArticolo).FirstOrDefault();
            foreach (ArticoloXAccessoriOAlternativi value in lstAlternativi)
            {
                value.ArtRiferito = lstTemp;
                value.ArtDiRieferimento = lstArt.Where(x => x.CodiceInterno == value.ArtDiRieferimento.CodiceInterno).FirstOrDefault();
                {
                    if (value.ArtDiRieferimento != null)
                    {
                        RigaOrdine riga = new RigaOrdine();
                        riga.art = value.ArtDiRieferimento;
                        // Same gap-free numbering as above: the index counts only the rows already
                        // added.
                        riga.idOrdPerVisualizzazione = lstNotizie.Count();
                        lstNotizie.Add(riga);
                    }
                }
            }

            return lstNotizie;
        }

        /// <summary>
        /// Each of the following wrappers forwards to GetListaFigliXArticolo with a single
        /// TipoLegameDistintaBase value; this one uses Attrezzatura.
        /// </summary>
        public static List<RigaOrdine> GetListaAttrezzatureXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco le attrezzature per l'articolo in questione
            return GetListaFigliXArticolo(Ambiente, CodiceInternoArticolo, pTestata, TipoLegameDistintaBase.Attrezzatura);
        }

        /// <summary>
        /// Forwards with TipoLegameDistintaBase.Ricambio.
        /// </summary>
        public static List<RigaOrdine> GetListaRicambiXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco i ricambi per l'articolo in questione
            return GetListaFigliXArticolo(Ambiente, CodiceInternoArticolo, pTestata, TipoLegameDistintaBase.Ricambio);
        }

        /// <summary>
        /// Forwards with TipoLegameDistintaBase.CorrelatoFacoltativo.
        /// </summary>
        public static List<RigaOrdine> GetListaConsigliatiXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco i consigliati per l'articolo in questione
            return GetListaFigliXArticolo(Ambiente, CodiceInternoArticolo, pTestata, TipoLegameDistintaBase.CorrelatoFacoltativo);
        }

        /// <summary>
        /// Forwards with TipoLegameDistintaBase.Kit.
        /// </summary>
        public static List<RigaOrdine> GetListaKitXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco i kit per l'articolo in questione
            return GetListaFigliXArticolo(Ambiente, CodiceInternoArticolo, pTestata, TipoLegameDistintaBase.Kit);
        }

        /// <summary>
        /// Forwards with TipoLegameDistintaBase.Set; pTestata has no default here.
        /// </summary>
        public static List<RigaOrdine> GetListaSetXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco i set per l'articolo in questione
            return GetListaFigliXArticolo(Ambiente, CodiceInternoArticolo, pTestata, TipoLegameDistintaBase.Set);
        }

        /// <summary>
        /// Reads the child links of the article for the given link type, passing today's date (time
        /// stripped) to the DAL, and returns one row per child that loads.
        /// </summary>
        public static List<RigaOrdine> GetListaFigliXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata, TipoLegameDistintaBase tipoLegame)
        {
            List<RigaOrdine> lstNotizie = new List<RigaOrdine>();

            //cerco i figli per l'articolo in questione
            List<LegameFiglio> lstLegameFiglio = Ambiente.ArticoloDAL.GetLegamiFromPadrePerTipoLegame(CodiceInternoArticolo, DateTime.Now.Date, tipoLegame);
            // Only child codes are collected; unlike the accessory and alternative methods, the
            // parent code is not added to the load list.
            List<String> lstArticoli = lstLegameFiglio.Select(x => x.Figlio.art.CodiceInterno).ToList();
            List<Articolo> lstArt = new List<Articolo>();
            // With no links, the database call is skipped, lstArt stays empty, and the method
            // returns an empty list.
            if (lstArticoli != null && lstArticoli.Any())
            {
                lstArt = GetListaArticoliDaDatabase(Ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = lstArticoli }, true, false);

            }
            Articolo lstTemp = lstArt.Where(x => x.CodiceInterno == CodiceInternoArticolo).FirstOrDefault();
            //inserisco i dati in lstNotizie
            foreach (LegameFiglio legame in lstLegameFiglio)
            {
                // A child whose article was not loaded is skipped. A child linked more than once
                // yields one row per link.
                Articolo art = lstArt.FirstOrDefault(i => i.CodiceInterno == legame.Figlio.art.CodiceInterno);
                if (art != null)
                {
                    RigaOrdine riga = new RigaOrdine()
                    {
                        art = art,
                        idOrdPerVisualizzazione = lstNotizie.Count()
                    };
                    lstNotizie.Add(riga);
                }
            }
            return lstNotizie;
        }

#endregion

        /// <summary>
        /// Keeps catalogues that are not suspended and have both dates set, where the start date is
        /// on or before today and the end date is on or after today, comparing date parts only. For
        /// example, a catalogue valid from today to today is kept. The -1 is the same argument slot
        /// where GetCatalogoArticoliEsteso passes a catalogue id.
        /// </summary>
        public static List<CatalogoArticoli> GetListaCataloghiArticoliDaVisualizzare(IAmbiente ambiente, int statoElaborazione = 0)
        {
            List<CatalogoArticoli> catalogoArticoli = ambiente.ArticoloDAL.GetListaCataloghiArticoli(statoElaborazione, -1).Where(x => (!x.IsSospeso && x.DataInizioValidita != null && x.DataFineValidita != null && DateTime.Compare(x.DataInizioValidita.Value.Date, DateTime.Now.Date) != 1 && DateTime.Compare(x.DataFineValidita.Value.Date, DateTime.Now.Date) != -1)).ToList();
            foreach (CatalogoArticoli catalogo in catalogoArticoli)
            {
                catalogo.SaltiPagina = GetSaltiPaginaXCatalogo(ambiente, catalogo.ID);
                // Builds paths under the base directory. For ID 42 these are cataloghi/42 for the
                // directory and cataloghi/42.pdf for the file.
                catalogo.PathDirectory = Path.Combine(ambiente.baseDirectory, "cataloghi", catalogo.ID.ToString());
                catalogo.PathOriginale = Path.Combine(ambiente.baseDirectory, "cataloghi", string.Format("{0}.pdf", catalogo.ID));
                // Presence is checked through the platform abstraction on the computed PDF path,
                // not the directory.
                catalogo.IsFilePresenteSuDispositivo = ambiente.Platform.ExistFile(catalogo.PathOriginale);
                // The link and photo error counts are fetched only for catalogues flagged in
                // error; otherwise those fields keep whatever the DAL returned.
                if (catalogo.IsInErrore)
                {
                    catalogo.NumeroLinkInErrore = ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.Link);
                    catalogo.NumeroFotoInErrore = ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.FotoLink);
                }
            }
            return catalogoArticoli;
        }

        /// <summary>
        /// Returns every catalogue for the given state without any suspension or date filter, and
        /// sets no file paths or presence flag.
        /// </summary>
        public static List<CatalogoArticoli> GetListaCataloghiArticoliEstesi(IAmbiente Ambiente, int statoElaborazione = 0)
        {

            List<CatalogoArticoli> catalogoArticoli = Ambiente.ArticoloDAL.GetListaCataloghiArticoli(statoElaborazione, -1);
            foreach (CatalogoArticoli catalogo in catalogoArticoli)
            {
                catalogo.SaltiPagina = GetSaltiPaginaXCatalogo(Ambiente, catalogo.ID);
                if (catalogo.IsInErrore)
                {
                    catalogo.NumeroLinkInErrore = Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.Link);
                    catalogo.NumeroFotoInErrore = Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.FotoLink);
                }
            }
            return catalogoArticoli;
        }

        /// <summary>
        /// Returns a new empty CatalogoArticoli unless the lookup finds exactly one record, so a
        /// missing or ambiguous id yields no null and no exception here. It always queries with
        /// state 0.
        /// </summary>
        public static CatalogoArticoli GetCatalogoArticoliEsteso(IAmbiente Ambiente, int idCatalogo)
        {
            CatalogoArticoli catalogoArticoli = new CatalogoArticoli();
            List<CatalogoArticoli> catalogoArticoliList = Ambiente.ArticoloDAL.GetListaCataloghiArticoli(0, idCatalogo);
            if (catalogoArticoliList != null && catalogoArticoliList.Count == 1)
            {
                catalogoArticoli = catalogoArticoliList[0];
                catalogoArticoli.SaltiPagina = GetSaltiPaginaXCatalogo(Ambiente, catalogoArticoli.ID);
                if (catalogoArticoli.IsInErrore)
                {
                    catalogoArticoli.NumeroLinkInErrore = Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogoArticoli.ID, TipoErroreArticoloInCatalogo.Link);
                    catalogoArticoli.NumeroFotoInErrore = Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogoArticoli.ID, TipoErroreArticoloInCatalogo.FotoLink);
                }

            }
            return catalogoArticoli;
        }

        /// <summary>
        /// Compares the full DateTime values, time included, unlike the date-only check in
        /// GetListaCataloghiArticoliDaVisualizzare. A catalogue whose dates are null is dropped,
        /// because a lifted comparison with null is false.
        /// </summary>
        public static List<CatalogoArticoli> GetListaVideoCataloghi(IAmbiente ambiente, int statoElaborazione = 60, int idCatalogoVideo = -1)
        {
            List<CatalogoArticoli> catalogoArticoli = ambiente.ArticoloDAL.GetListaVideoCataloghi(statoElaborazione, idCatalogoVideo).Where(x => (!x.IsSospeso && x.DataInizioValidita <= DateTime.Now && x.DataFineValidita >= DateTime.Now)).ToList();
            foreach (CatalogoArticoli catalogo in catalogoArticoli)
            {
                catalogo.PathDirectory = Path.Combine(ambiente.baseDirectory, "cataloghi", catalogo.ID.ToString());
                // Uses the catalogue's own extension instead of a fixed .pdf: ID 7 with
                // EstensioneFile "mp4" gives cataloghi/7.mp4. No page breaks or error counts are
                // loaded for these.
                catalogo.PathOriginale = Path.Combine(ambiente.baseDirectory, "cataloghi", string.Format("{0}.{1}", catalogo.ID, catalogo.EstensioneFile));
                catalogo.IsFilePresenteSuDispositivo = ambiente.Platform.ExistFile(catalogo.PathOriginale);
            }
            return catalogoArticoli;
        }
    }
}
