/*
 * Static helpers for articles, packaging, catalogs and layered bills of material. Most calls go
 * through Ambiente.ArticoloDAL, and catalog checks also read Ambiente.ParametriDAL. Stock queries
 * fetch balances with GetSaldi, keep the rows for one warehouse-use code and an optional point of
 * sale, and sum them. Article and bill-of-material writes work only on the provisional registry,
 * and every write checks for duplicate codes before it reaches the DAL. Cost methods group links
 * by layer with GetListaStratiFromCodiceInternoPadre and GetListaComponentiFromStrato. They
 * compute each layer with GetTotaliStrato and weight it by the layer's percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        # region

        /// <summary>
        /// Sums ValoreDisponibilita over balances whose warehouse-use code is "PRIN". A null or
        /// empty pCodicePuntoVendita matches every point of sale. For example, rows of 10 and 5 at
        /// two points give 15 with no code, or 10 with the first point's code. No matching rows
        /// give 0.
        /// </summary>
        public static decimal GetDisponibilita(IAmbiente Ambiente, Articolo pArticolo, Lotto pLotto, string pCodicePuntoVendita, string CodiceColore, string CodiceTaglia)
        {
            decimal Giacenza = 0;
            // The IsNullOrEmpty test comes first, so it short-circuits, and the point-of-sale
            // equality is evaluated only when a code was passed.
            List<Saldo> ListaSaldi = Ambiente.ArticoloDAL.GetSaldi(pArticolo, pLotto, CodiceColore, CodiceTaglia, null, null).Where(x => x.CodiceUsoMagazzino.Equals("PRIN") && (string.IsNullOrEmpty(pCodicePuntoVendita) || x.CodicePuntoVendita.Equals(pCodicePuntoVendita))).ToList();
            Giacenza = ListaSaldi.Sum(s => s.ValoreDisponibilita);
            return Giacenza;
        }

        /// <summary>
        /// Uses the same filter shape as GetDisponibilita but with the "ACME" use code, and sums
        /// ValoreGiacenza instead of ValoreDisponibilita.
        /// </summary>
        public static decimal GetQtaInArrivo(IAmbiente Ambiente, Articolo pArticolo, Lotto pLotto, string pCodicePuntoVendita, string CodiceColore, string CodiceTaglia)
        {
            decimal Giacenza = 0;
            List<Saldo> ListaSaldi = Ambiente.ArticoloDAL.GetSaldi(pArticolo, pLotto, CodiceColore, CodiceTaglia, null, null).Where(x => x.CodiceUsoMagazzino.Equals("ACME") && (string.IsNullOrEmpty(pCodicePuntoVendita) || x.CodicePuntoVendita.Equals(pCodicePuntoVendita))).ToList();
            Giacenza = ListaSaldi.Sum(s => s.ValoreGiacenza);
            return Giacenza;
        }

        /// <summary>
        /// Restituisce la disponibilità per ogni punto vendita
        /// </summary>
        public static List<Saldo> GetDisponibilitaXPuntiVendita(IAmbiente Ambiente, Articolo pArticolo, Lotto pLotto = null, string CodiceColore = null, string CodiceTaglia = null)
        {
            // Unlike GetDisponibilita, there is no point-of-sale filter and no summing. The "PRIN"
            // rows are returned as GetSaldi gives them, without any grouping.
            List<Saldo> ListaSaldi = Ambiente.ArticoloDAL.GetSaldi(pArticolo, pLotto, CodiceColore, CodiceTaglia, null, null).Where(x => x.CodiceUsoMagazzino.Equals("PRIN")).ToList();

            return ListaSaldi;
        }

        /// <summary>
        /// Chooses the first unpriced packaging flagged IsImballoDiDefaultXVendita. If none is
        /// flagged, it takes the first one in list order. It returns null when the article has no
        /// unpriced packaging.
        /// </summary>
        public static ImballiXArticolo GetImballoDiDefault(IAmbiente Ambiente, Articolo pArticolo)
        {
            ImballiXArticolo ImballoDefault = null;
            List<ImballiXArticolo> ListaImballoXArticolo = Ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(pArticolo);

            if (ListaImballoXArticolo.Any())
            {
                if (ListaImballoXArticolo.Any(x => x.IsImballoDiDefaultXVendita))
                {
                    ImballoDefault = ListaImballoXArticolo.First(x => x.IsImballoDiDefaultXVendita);
                }
                else
                {
                    ImballoDefault = ListaImballoXArticolo[0];
                }
            }

            return ImballoDefault;
        }

        /// <summary>
        /// Falls back to 1 when GetImballoDiDefault finds no packaging, so the result is never
        /// taken from a missing object.
        /// </summary>
        public static decimal GetQuantitàImballoDefault(IAmbiente Ambiente, Articolo pArticolo)
        {
            ImballiXArticolo ImballoDefault = GetImballoDiDefault(Ambiente, pArticolo);
            if (ImballoDefault != null)
            {
                return ImballoDefault.QtaXImballo;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and each parameter can end the chain early. If the
        /// period is not releasable, the result is false. If link errors are allowed, the result is
        /// true without counting any errors, including missing photos. For example: the period is
        /// valid, link errors are not allowed, there are 0 wrong links, missing photos are not
        /// allowed, and 2 photos are missing, so the result is false.
        /// </summary>
        public static bool IsCatalogoRilasciabile(IAmbiente Ambiente, CatalogoArticoli catalogo)
        {
            if (!catalogo.IsPeriodoRilasciabile)
            {
                return false;
            }
            if (Ambiente.ParametriDAL.IsAbilitatoRilascioCatalogoConLinkInErrore)
            {
                return true;
            }
            if (Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.LinkErratoInCatalogo) > 0)
            {
                return false;
            }
            if (Ambiente.ParametriDAL.IsAbilitatoRilascioCatalogoConFotoMancanti)
            {
                return true;
            }
            if (Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.MancaFotoImmagineArticolo) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the same chain of parameter and error-count checks as IsCatalogoRilasciabile. The
        /// only difference is the first gate, which is IsArticoliUtilizzabili instead of
        /// IsPeriodoRilasciabile.
        /// </summary>
        public static bool IsCatalogoArticoloUtilizzabili(IAmbiente Ambiente, CatalogoArticoli catalogo)
        {
            if (!catalogo.IsArticoliUtilizzabili)
            {
                return false;
            }
            if (Ambiente.ParametriDAL.IsAbilitatoRilascioCatalogoConLinkInErrore)
            {
                return true;
            }
            if (Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.LinkErratoInCatalogo) > 0)
            {
                return false;
            }
            if (Ambiente.ParametriDAL.IsAbilitatoRilascioCatalogoConFotoMancanti)
            {
                return true;
            }
            if (Ambiente.ArticoloDAL.GetNumeroLinkErratiInCatalogo(catalogo.ID, TipoErroreArticoloInCatalogo.MancaFotoImmagineArticolo) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result is 1 when there is no packaging. Otherwise a null IdImballoScatola is
        /// replaced by the IdImballoDefinitoXScatola parameter and matched on IdImballo. With no
        /// match, the packaging with the smallest QtaXImballo is used. For example, with packages
        /// of 6 and 24 where the id matches the 24 one, the result is 24; with no match, it is 6.
        /// </summary>
        public static decimal GetQtaXImballoCartone(IAmbiente Ambiente, Articolo pArticolo, int? IdImballoScatola)
        {
            decimal QtaXImballoCartone = 1;
            // The empty list assigned here is replaced by the DAL result on the next line.
            List<ImballiXArticolo> Imballi = new List<global::Login.BraneLio.Entity.ImballiXArticolo>();
            Imballi = Ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(pArticolo);

            if (Imballi != null && Imballi.Count() > 0)
            {
                if (!IdImballoScatola.HasValue)
                {
                    IdImballoScatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                }

                var ImballoCartone = Imballi.Where(x => x.IdImballo == IdImballoScatola).FirstOrDefault();

                if (ImballoCartone != null)
                {
                    QtaXImballoCartone = ImballoCartone.QtaXImballo;
                }
                else
                {
                    // Imballi is known to be non-empty in this branch, so ordering by QtaXImballo
                    // always yields an element.
                    ImballoCartone = Imballi.OrderBy(x => x.QtaXImballo).FirstOrDefault();
                    QtaXImballoCartone = ImballoCartone.QtaXImballo;
                }
            }

            return QtaXImballoCartone;
        }

        /// <summary>
        /// Passes the request straight to the DAL, with no filtering by warehouse-use code or point
        /// of sale.
        /// </summary>
        public static List<Saldo> GetSaldiArticoloCompleta(IAmbiente Ambiente, Articolo pArticolo)
        {
            return Ambiente.ArticoloDAL.GetListaSaldiXArticoloInProduzione(pArticolo);
        }

        /// <summary>
        /// Passes the list of article codes to the DAL unchanged, as the batch form of
        /// GetSaldiArticoloCompleta.
        /// </summary>
        public static List<Saldo> GetSaldiListaArticoliCompleta(IAmbiente Ambiente, List<string> listaArtDaFiltrare)
        {
            return Ambiente.ArticoloDAL.GetListaSaldiXListaArticoloInProduzione(listaArtDaFiltrare);
        }

        # endregion

        # region Gestione Angrafica Articoli

        /// <summary>
        /// Inserisce un articolo nell'angrafica provvisoria
        /// </summary>
        public static void InsertArticolo(IAmbiente Ambiente, Articolo art, ref string IdNuovoCodiceInternoArticolo)
        {
            // Only articles flagged as provisional are accepted; anything else throws before any
            // DAL call.
            if (!art.IsArticoloDaAnagraficaProvvisori)
            {
                throw new Exception("Non è possibile inserire articoli nuovi nell'angrafica definitiva.");
            }
            // A new internal code is drawn from the "OARTI" numerator only when CodiceInterno is
            // not set. This happens before the duplicate checks, so a rejected insert has still
            // called GetNumeratoreNextVal.
            if (!Utility.IsCodiceValorizzato(art.CodiceInterno))
            {
                IdNuovoCodiceInternoArticolo = Ambiente.UtilityDAL.GetNumeratoreNextVal("OARTI").ToString();
            }
            else
            {
                IdNuovoCodiceInternoArticolo = art.CodiceInterno;
            }

            // Codice must be unused in both the definitive and the provisional registry. Each
            // lookup result is also compared on Codice, so only an exact match raises the error.
            Articolo esistente = Ambiente.ArticoloDAL.GetArticoloFromCodice(art.Codice, null);
            if (esistente != null && esistente.Codice == art.Codice)
            {
                throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica definitiva.");
            }

            esistente = Ambiente.ArticoloDAL.GetArticoloProvvisorioFromCodice(art.Codice);
            if (esistente != null && esistente.Codice == art.Codice)
            {
                throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica provvisoria.");
            }

            // The chosen internal code is written to art before the insert. The caller therefore
            // sees it both on the object and through the ref parameter.
            art.CodiceInterno = IdNuovoCodiceInternoArticolo;
            Ambiente.ArticoloDAL.InsertArticolo(art);
        }

        /// <summary>
        /// Aggiorna un articolo nell'anagrafica provvisoria.
        /// </summary>
        public static void UpdateArticolo(IAmbiente Ambiente, Articolo art)
        {
            // The article is located by CodiceInterno in the provisional registry. The duplicate
            // checks on Codice run only when Codice differs from the stored one, so an unchanged
            // code never collides with its own record.
            if (!art.IsArticoloDaAnagraficaProvvisori)
            {
                throw new Exception("Non è possibile updatare articoli nell'angrafica definitiva.");
            }

            Articolo esistente = Ambiente.ArticoloDAL.GetArticoloProvvisorioFromCodiceInterno(art.CodiceInterno);
            if (esistente == null || esistente.CodiceInterno != art.CodiceInterno)
            {
                throw new Exception("Articolo con codice interno: " + art.CodiceInterno + " non trovato.");
            }

            if (esistente.Codice != art.Codice)
            {
                esistente = Ambiente.ArticoloDAL.GetArticoloFromCodice(art.Codice, null);
                if (esistente != null && esistente.Codice == art.Codice)
                {
                    throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica definitiva.");
                }

                esistente = Ambiente.ArticoloDAL.GetArticoloProvvisorioFromCodice(art.Codice);
                if (esistente != null && esistente.Codice == art.Codice)
                {
                    throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica provvisoria.");
                }
            }
            Ambiente.ArticoloDAL.UpdateArticolo(art);
        }

        /// <summary>
        /// Inserisce o aggiorna un articolo nell'anagrafica provvisoria.
        /// </summary>
        public static string InsertOrUpdateArticolo(IAmbiente Ambiente, Articolo art)
        {
            // Inserts when CodiceInterno is unset or not found in the provisional registry;
            // otherwise it updates. It returns the internal code either way. For example, an
            // article whose CodiceInterno "123" is not found goes through InsertArticolo, which
            // keeps "123" because the code is set.
            string CodiceNuovoArticolo = string.Empty;
            if (!art.IsArticoloDaAnagraficaProvvisori)
            {
                throw new Exception("Non è possibile inserire o updatare articoli nell'angrafica definitiva.");
            }

            bool EseguiInsert = false;

            // Codice is required on both paths, while CodiceInterno may be empty.
            if (!Utility.IsCodiceValorizzato(art.Codice))
            {
                throw new Exception("Codice Articolo Non valorizzato.");
            }
            else
            {
                if (Utility.IsCodiceValorizzato(art.CodiceInterno))
                {
                    Articolo esistente = Ambiente.ArticoloDAL.GetArticoloProvvisorioFromCodiceInterno(art.CodiceInterno);
                    if (esistente == null || esistente.CodiceInterno != art.CodiceInterno)
                    {
                        EseguiInsert = true;
                    }
                    else
                    {
                        // A changed Codice gets the same two duplicate checks as UpdateArticolo,
                        // so the update path below calls the DAL directly instead of
                        // UpdateArticolo.
                        if (esistente.Codice != art.Codice)
                        {
                            esistente = Ambiente.ArticoloDAL.GetArticoloFromCodice(art.Codice, null);
                            if (esistente != null && esistente.Codice == art.Codice)
                            {
                                throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica definitiva.");
                            }

                            esistente = Ambiente.ArticoloDAL.GetArticoloProvvisorioFromCodice(art.Codice);
                            if (esistente != null && esistente.Codice == art.Codice)
                            {
                                throw new Exception("Articolo " + art.Codice + " già esistente nell'angrafica provvisoria.");
                            }
                        }
                    }
                }
                else
                {
                    EseguiInsert = true;
                }
            }
            if (EseguiInsert)
            {
                InsertArticolo(Ambiente, art, ref CodiceNuovoArticolo);
            }
            else
            {
                Ambiente.ArticoloDAL.UpdateArticolo(art);
                CodiceNuovoArticolo = art.CodiceInterno;
            }

            return CodiceNuovoArticolo;
        }

        /// <summary>
        /// Elimina l'articolo nel caso sia presente nell'anagraifca provvisoria.
        /// </summary>
        public static void DeleteArticolo(IAmbiente Ambiente, string CodiceInternoArticolo, bool IsArticoloDaAnagraficaProvvisori)
        {
            // The flag is used both as the guard here and as an argument to the DAL, so only a
            // true value ever reaches DeleteArticolo.
            if (!IsArticoloDaAnagraficaProvvisori)
            {
                throw new Exception("Non è possibile cancellare articoli dall'angrafica definitiva.");
            }
            Ambiente.ArticoloDAL.DeleteArticolo(CodiceInternoArticolo, IsArticoloDaAnagraficaProvvisori);
        }

        # endregion

        # region Gestione Distinta Base

        /// <summary>
        /// Inserisce in distinta base il legame con i componenti
        /// </summary>
        public static int InsertLegameInDistintaBase(IAmbiente Ambiente, LegameFiglioPadreInDistintaBase lfp)
        {
            // The new position is one more than the current highest position for the same parent,
            // bill number and registry flags. For example, a highest position of 3 gives the new
            // link 4. The value is stored on lfp before the insert and is also returned.
            int IdPosizioneLegame = 0;

            IdPosizioneLegame = Ambiente.ArticoloDAL.GetMaxIdPosizioneLegame(lfp.CodiceInternoArticoloPadre, lfp.IsArticoloDaAnagraficaProvvisori, lfp.Ndiba, lfp.IsDistintaDaAnagraficaProvvisori);
            lfp.IdPosizioneLegame = IdPosizioneLegame + 1;
            Ambiente.ArticoloDAL.InsertLegameDistintaBase(lfp);
            return lfp.IdPosizioneLegame;
        }

        /// <summary>
        /// Aggiorna in distinta base il legame con il componente specificato
        /// </summary>
        public static void UpdateLegameInDistintaBase(IAmbiente Ambiente, LegameFiglioPadreInDistintaBase lfp)
        {
            Ambiente.ArticoloDAL.UpdateLegameDistintaBase(lfp);
        }

        /// <summary>
        /// Inserisce o aggiorna in distinta base il legame con il componente specificato
        /// </summary>
        public static int InsertOrUpdateLegameInDistintaBase(IAmbiente Ambiente, LegameFiglioPadreInDistintaBase lfp)
        {
            bool EseguiInsert = false;
            int IdPosizioneLegame = lfp.IdPosizioneLegame;
            // A position of 0 means the link is new.
            if (lfp.IdPosizioneLegame == 0)
            {
                EseguiInsert = true;
            }
            else
            {
                // The lookup uses the full key, including the position. When nothing is found, the
                // link is inserted, and InsertLegameInDistintaBase replaces the given non-zero
                // position with max plus one.
                LegameFiglioPadreInDistintaBase Componente = Ambiente.ArticoloDAL.GetListaLegamiXDistinteBase(lfp.CodiceInternoArticoloPadre, lfp.IsArticoloDaAnagraficaProvvisori, lfp.Ndiba, lfp.IsDistintaDaAnagraficaProvvisori, lfp.IdPosizioneLegame).FirstOrDefault();
                if (Componente == null)
                {
                    EseguiInsert = true;
                }
            }
            if (EseguiInsert)
            {
                IdPosizioneLegame = InsertLegameInDistintaBase(Ambiente, lfp);
            }
            else
            {
                UpdateLegameInDistintaBase(Ambiente, lfp);
            }
            return IdPosizioneLegame;
        }

        /// <summary>
        /// Elimina in distinta base il legame con il componente specificato
        /// </summary>
        public static void DeleteLegameInDistintaBase(IAmbiente Ambiente, string CodiceInternoArticoloPadre, bool IsArticoloDaAnagraficaProvvisori, int NrDistintaBase, bool IsDistintaDaAnagraficaProvvisori, int IdPosizioneLegame)
        {
            Ambiente.ArticoloDAL.DeleteLegamiDistintaBase(CodiceInternoArticoloPadre, IsArticoloDaAnagraficaProvvisori, NrDistintaBase, IsDistintaDaAnagraficaProvvisori, IdPosizioneLegame);
        }

        /// <summary>
        /// NNotaLegame2 is used as a percentage of each component. Components of type "MATM" are
        /// summed separately. Each other component adds CostoUnitario times NNotaLegame2/100,
        /// further multiplied by PesoSpecifico for type "MATG" when PesoSpecifico is non-zero. The
        /// ref parameters are overwritten, not added to. A null list leaves every output at 0.
        /// </summary>
        public static void GetTotaliStrato(List<LegameFiglioPadreInDistintaBase> componenti, ref decimal PercentualeTot_noMATM, ref decimal TotaleCosto_noMATM, ref int NumeroComponenti_noMATM, ref decimal TotaleCosto_MATM, ref decimal TotaleCostoStrato)
        {
            decimal TotalePercentuale_noMATM = 0;
            decimal TotaleCosto = 0;
            int NumeroComponenti = 0;
            decimal TotaleCosto_MATM_ = 0;
            decimal PercentuleTotale__MATM = 0;
            if (componenti != null)
            {
                // Each of the two Where passes takes exactly one side of the "MATM" test, so every
                // component is counted once.
                List<LegameFiglioPadreInDistintaBase> ComponentiNonMATM = componenti.Where(x => x.TipologiaArticolo != "MATM").ToList();
                List<LegameFiglioPadreInDistintaBase> ComponentiMATM = componenti.Where(x => x.TipologiaArticolo == "MATM").ToList();

                foreach (LegameFiglioPadreInDistintaBase lfp in ComponentiNonMATM)
                {
                    TotalePercentuale_noMATM += lfp.NNotaLegame2;
                    if (lfp.TipologiaArticolo == "MATG" && lfp.PesoSpecifico != 0)
                    {
                        TotaleCosto += lfp.CostoUnitario * (lfp.NNotaLegame2 / 100) * lfp.PesoSpecifico;
                    }
                    else
                    {
                        TotaleCosto += lfp.CostoUnitario * (lfp.NNotaLegame2 / 100);
                    }
                    NumeroComponenti += 1;
                }

                foreach (LegameFiglioPadreInDistintaBase lfp in ComponentiMATM)
                {
                    TotaleCosto_MATM_ += lfp.CostoUnitario * (lfp.NNotaLegame2 / 100);
                    PercentuleTotale__MATM += lfp.NNotaLegame2;
                }
            }
            PercentualeTot_noMATM = TotalePercentuale_noMATM;
            TotaleCosto_noMATM = TotaleCosto;
            NumeroComponenti_noMATM = NumeroComponenti;
            TotaleCosto_MATM = TotaleCosto_MATM_;
            // The "MATM" cost is added whole, and the remaining cost is scaled by the share not
            // taken by "MATM". For example, non-"MATM" costs of 10 at 50% and 20 at 50% give 15,
            // and a "MATM" cost of 4 at 25% gives 1. The layer cost is then 1 + 15 × 0.75 = 12.25.
            TotaleCostoStrato = (TotaleCosto_MATM + (TotaleCosto_noMATM * ((100 - PercentuleTotale__MATM) / 100)));
        }

        /// <summary>
        /// Sets NNotaLegame1 on every component and saves each one in turn. The same list instance
        /// is returned with the changed objects.
        /// </summary>
        public static List<LegameFiglioPadreInDistintaBase> UpdatePercentualeStrato(IAmbiente Ambiente, decimal PercentualeStrato, List<LegameFiglioPadreInDistintaBase> ComponentiDiUnoStrato)
        {
            foreach (LegameFiglioPadreInDistintaBase comp in ComponentiDiUnoStrato)
            {
                comp.NNotaLegame1 = PercentualeStrato;
                UpdateLegameInDistintaBase(Ambiente, comp);
            }

            return ComponentiDiUnoStrato;
        }

        /// <summary>
        /// Each layer's cost from GetTotaliStrato is weighted by the layer percentage stored in the
        /// pair's Value. For example, layer A at 60% costing 12.25 and layer B at 40% costing 10
        /// give 7.35 + 4 = 11.35, with a total percentage of 100.
        /// </summary>
        public static void CalcolaTotaliMescola(IAmbiente Ambiente, DistintaBase db, ref decimal TotaleCosto, ref decimal PercentualeTotale)
        {
            //  Recupero tutti gli strati   
            List<KeyValuePair<string, decimal>> ListaStrati = GetListaStratiFromCodiceInternoPadre(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);

            decimal Tot = 0;
            decimal Per = 0;
            foreach (var item in ListaStrati)
            {
                // Recupero componenti per strato 
                List<LegameFiglioPadreInDistintaBase> ComponentiDiUnoStrato = GetListaComponentiFromStrato(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, item.Key, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
                decimal PercentualeTot_noMATM = 0;
                decimal TotaleCosto_noMATM = 0;
                int NumeroComponenti_noMATM = 0;
                decimal TotaleCosto_MATM = 0;
                decimal TotaleCostoStrato = 0;
                GetTotaliStrato(ComponentiDiUnoStrato, ref PercentualeTot_noMATM, ref TotaleCosto_noMATM, ref NumeroComponenti_noMATM, ref TotaleCosto_MATM, ref TotaleCostoStrato);
                // The percentage total is returned without being checked, so layers that do not
                // add up to 100 still produce a weighted cost.
                Tot += (item.Value / 100) * TotaleCostoStrato;
                Per += item.Value;
            }
            TotaleCosto = Tot;
            PercentualeTotale = Per;
        }

        /// <summary>
        /// The copy is always created in the provisional registry, with the given code and
        /// description. InsertOrUpdateDistintaBase must run first, because its returned Ndiba
        /// becomes the target of every copied link.
        /// </summary>
        public static DistintaBase CopiaMescola(IAmbiente Ambiente, DistintaBase db, string descrizioneDB, string codiceDB)
        {
            //  Creazione Nuova Distinta
            DistintaBase DistintaBaseNew = new DistintaBase();
            DistintaBaseNew.CodiceArticoloPadre = db.CodiceArticoloPadre;
            DistintaBaseNew.CodiceDistintaBase = codiceDB;
            DistintaBaseNew.CodiceInternoArticoloPadre = db.CodiceInternoArticoloPadre;
            DistintaBaseNew.CodiceTipoDistintaBase = db.CodiceTipoDistintaBase;
            DistintaBaseNew.CodiceTipoLegame = db.CodiceTipoLegame;
            DistintaBaseNew.CodiceUtenteUltimaModifica = db.CodiceUtenteUltimaModifica;
            DistintaBaseNew.CostoUnitario = db.CostoUnitario;
            DistintaBaseNew.DescrizioneArticoloPadre = db.DescrizioneArticoloPadre;
            DistintaBaseNew.DescrizioneDistintaBase = descrizioneDB;
            DistintaBaseNew.IsArticoloDaAnagraficaProvvisori = db.IsArticoloDaAnagraficaProvvisori;
            DistintaBaseNew.IsDaAnagraficaProvvisori = true;
            DistintaBaseNew.NrRevisione2 = db.NrRevisione2;
            DistintaBaseNew.Ndiba = InsertOrUpdateDistintaBase(Ambiente, DistintaBaseNew);

            //  Recupero tutti gli strati   
            List<KeyValuePair<string, decimal>> ListaStrati = GetListaStratiFromCodiceInternoPadre(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);

            foreach (var item in ListaStrati)
            {
                // Recupero componenti per strato 
                List<LegameFiglioPadreInDistintaBase> ComponentiDiUnoStrato = GetListaComponentiFromStrato(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, item.Key, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
                List<LegameFiglioPadreInDistintaBase> ListaLegaPerInsert = new List<LegameFiglioPadreInDistintaBase>();
                //  Aggiorno il riferimento alla distinta nuova
                foreach (var lfp in ComponentiDiUnoStrato)
                {
                    lfp.Ndiba = DistintaBaseNew.Ndiba;
                    lfp.DescrizioneDistintaBase = DistintaBaseNew.DescrizioneDistintaBase;
                    lfp.IsDistintaDaAnagraficaProvvisori = true;
                    ListaLegaPerInsert.Add(lfp);
                }

                foreach (var lfp in ListaLegaPerInsert)
                {
                    // Positions are reassigned as max plus one in the new bill, following the
                    // order of layers and then components, so the source position numbers are not
                    // kept.
                    lfp.IdPosizioneLegame = InsertLegameInDistintaBase(Ambiente, lfp);
                }
            }
            return DistintaBaseNew;
        }

        public static void EliminaStratoDiUnaMescola(IAmbiente Ambiente, DistintaBase db, string codiceStratoDaEliminare)
        {
            // Deletes every link of the chosen layer one by one, using the bill's key and each
            // link's IdPosizioneLegame. A layer with no components deletes nothing.
            List<LegameFiglioPadreInDistintaBase> ComponentiDiUnoStrato = GetListaComponentiFromStrato(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, codiceStratoDaEliminare, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
            foreach (LegameFiglioPadreInDistintaBase lfp in ComponentiDiUnoStrato)
            {
                DeleteLegameInDistintaBase(Ambiente, db.CodiceInternoArticoloPadre, db.IsArticoloDaAnagraficaProvvisori, db.Ndiba, db.IsDaAnagraficaProvvisori, lfp.IdPosizioneLegame);
            }
        }

        /// <summary>
        /// Returns the layers that still need to be added to a provisional bill, each with an equal
        /// share of the percentage left over. A definitive bill returns an empty list.
        /// </summary>
        public static List<KeyValuePair<string, decimal>> GetListaStratiDaInserire(IAmbiente Ambiente, DistintaBase db)
        {
            List<KeyValuePair<string, decimal>> ListaStrati = new List<KeyValuePair<string, decimal>>();

            List<CoppiaValori> ListaCoppie = new List<CoppiaValori>();
            // The table maps the layer indexes 0 to 8 to the letters A to I.
            ListaCoppie.Add(new CoppiaValori("0", "A"));
            ListaCoppie.Add(new CoppiaValori("1", "B"));
            ListaCoppie.Add(new CoppiaValori("2", "C"));
            ListaCoppie.Add(new CoppiaValori("3", "D"));
            ListaCoppie.Add(new CoppiaValori("4", "E"));
            ListaCoppie.Add(new CoppiaValori("5", "F"));
            ListaCoppie.Add(new CoppiaValori("6", "G"));
            ListaCoppie.Add(new CoppiaValori("7", "H"));
            ListaCoppie.Add(new CoppiaValori("8", "I"));


            if (db.IsDaAnagraficaProvvisori)
            {
                int NumeroStratiXNrRevisione = 0;
                int NumeroStratiInseriti = 0;
                int NumeroStratiDaInserire = 0;
                decimal PercentualeTotale = 0;
                // Counts one for each integer from 0 up to NrRevisione2, so NrRevisione2 = 4 gives
                // 4 expected layers.
                for (int i = 0; i < db.NrRevisione2; i++)
                {
                    NumeroStratiXNrRevisione = NumeroStratiXNrRevisione + 1;
                }
                List<KeyValuePair<string, decimal>> valori = new List<KeyValuePair<string, decimal>>();
                valori = GetListaStratiFromCodiceInternoPadre(Ambiente, db.CodiceInternoArticoloPadre, db.Ndiba, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
                NumeroStratiInseriti = valori.Count();

                foreach (var item in valori)
                {
                    PercentualeTotale = PercentualeTotale + item.Value;
                }

                NumeroStratiDaInserire = NumeroStratiXNrRevisione - NumeroStratiInseriti;
                if (NumeroStratiDaInserire > 0)
                {
                    decimal PercDaInserireSuOgniStrato = 0;
                    // The remaining percentage is split evenly. For example, with 4 expected
                    // layers, A at 30 and B at 30, two layers are missing, so each gets (100 - 60)
                    // / 2 = 20. If the existing layers total more than 100, the share is negative.
                    PercDaInserireSuOgniStrato = (100 - PercentualeTotale) / NumeroStratiDaInserire;
                    int NuovoStrato = NumeroStratiInseriti;
                    // New letters start at the index equal to the number of existing layers. In
                    // the example above, they are C and D.
                    for (int i = NumeroStratiInseriti; i < NumeroStratiXNrRevisione; i++)
                    {
                        string letteraStrato = ListaCoppie.Where(x => x.Codice == NuovoStrato.ToString()).FirstOrDefault().Descrizione;
                        KeyValuePair<string, decimal> pair = new KeyValuePair<string, decimal>(letteraStrato, PercDaInserireSuOgniStrato);
                        ListaStrati.Add(pair);
                        NuovoStrato += 1;
                    }
                }
            }
            return ListaStrati;
        }

        # endregion
    }
}
