/*
 * Business logic for technical documents, built as static methods that keep no state and reach the
 * data only through the DAL objects of the IAmbiente passed in. One group compares document lists
 * sent by the server with the copies recorded locally and returns the catalog ids still to fetch.
 * Another reads and replaces a catalog's metadata (its record, item links and pages), each part by
 * deleting the stored rows before inserting the new ones. The rest loads node structures attached
 * to a client, an item or a ticket, filters them by language or document type, and deletes nodes
 * together with their catalogs.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public class GestioneDocumentoTecnico
    {

        #region PER METADATI

        /// <summary>
        /// SE IsPresentiSuClient = null  Torna tutti i documento in tabella DOCUMENTI
        /// SE IsPresentiSuClient = True  Torna Documenti che hanno il campo DaSincronizzare = False (presenti sul client)
        /// SE IsPresentiSuClient = False  Torna Documenti che hanno il campo DaSincronizzare = True(non presenti )
        /// </summary>
        public static List<CoppiaStringhe> GetListaDocumentiTecnici(IAmbiente Ambiente, string CodiceSocietario, string CodiceUtente, bool? IsPresentiSuClient)
        {
            // The user record is resolved from company and user code first, because the DAL query
            // filters by the whole user and not by its codes.
            var user = GestioneSoggetto.GetUtente(Ambiente, CodiceSocietario, CodiceUtente);

            return Ambiente.DocumentoTecnicoDAL.GetListaDocumentiTecnici(user, IsPresentiSuClient);
        }

        /// <summary>
        /// TORNA GLI Id dei documenti da aggiornare
        /// </summary>
        public static List<int> GetListaDiDocumentiTecniciDaAggiornareSuClient(IAmbiente Ambiente, List<CoppiaStringhe> ListaDocumentiDaServer)
        {

            // Only documents already on this device are read (true), for the current user, so the
            // comparison below runs against local copies only.
            var ListaDocLocali =  GetListaDocumentiTecnici(Ambiente, Ambiente.UtenteCorrente.CodiceSocietario , Ambiente.UtenteCorrente.Codice ,true);


            // A server pair is returned when no local pair matches both values, so a changed
            // second value marks the document as outdated. For example, server ("12","x2") against
            // local ("12","x1") yields 12. Valore1 is parsed as an int: a non-numeric value throws
            // FormatException and a null gives 0.
            return ListaDocumentiDaServer.Where(x => !ListaDocLocali.Any(d => ( d.Valore1 == x.Valore1 &&  d.Valore2 == x.Valore2 ))).Select(x => Convert.ToInt32(x.Valore1)).ToList();

        }

        public static List<InfoRidotteDocumentoTecnicoArticolo> GetListaDocumentiTecniciXArticoli(IAmbiente Ambiente, string CodiceInternoArticolo, string CodiceLingua, bool? IsPresentiSuClient)
        {
           
            return Ambiente.DocumentoTecnicoDAL.GetListaDocumentiTecniciXArticoli(CodiceInternoArticolo, CodiceLingua, IsPresentiSuClient );
        }
               
        public static List<int> GetListaDiDocumentiTecniciXArticoliDaAggiornareSuClient(IAmbiente Ambiente, List<InfoRidotteDocumentoTecnicoArticolo> ListaDocumentiDaServer, string oarti = "")
        {

            // Local rows are read for the given item, in the current user's culture, and only
            // those already present on the device.
            var ListaDocLocali = GetListaDocumentiTecniciXArticoli(Ambiente, oarti, Ambiente.UtenteCorrente.userCulture , true);
            // With no local rows and no item code, nothing at all is reported, not even every
            // server entry. With an item code, the item's server entries are still compared below.
            if (ListaDocLocali == null || ListaDocLocali.Count == 0)
            {
                if (String.IsNullOrEmpty(oarti))
                {
                    return new List<int>();
                }
                // A null result becomes an empty list, so with an item code every server entry for
                // that item counts as missing.
                ListaDocLocali = ListaDocLocali ?? new List<InfoRidotteDocumentoTecnicoArticolo>();
            }

            // A server entry is kept only when no local row for the same item, catalog and
            // signature matches it.
            return ListaDocumentiDaServer.Where(x => (x.CodiceInternoArticolo == oarti || String.IsNullOrEmpty(oarti)) && !ListaDocLocali.Any(d => (d.CodiceInternoArticolo == x.CodiceInternoArticolo && d.IdCatalogo == x.IdCatalogo && d.FirmaMD5 == x.FirmaMD5))).Select(x => Convert.ToInt32(x.IdCatalogo)).ToList();

        }


        #endregion

        #region INFO E MANUTENZIONI


        #region METADATI PER PAGINE EDIT
        public static MetaDatiDocumentiTecnici GetMetaDatiForDocumentoTecnico(IAmbiente Ambiente, int IdCatalogo)
        {
            // The catalog is the first detailed row for the id, or null when there is none. Links
            // and pages are read separately for the same id.
            var md = new MetaDatiDocumentiTecnici()
            {
                catalogo = Ambiente.DocumentoTecnicoDAL.GetListaDettagliataDocumentiTecnici(null, IdCatalogo).FirstOrDefault(),
                listlink = Ambiente.ArticoloDAL.GetListaLinkInCatalogo(IdCatalogo),
                listpagina = Ambiente.ArticoloDAL.GetPagineCatalogo(IdCatalogo)
            };
            return md;
        }

        #endregion

        #region METODI PER INSERIMENTO METADATI

        public static void UpdateMetaDatiDocumentoTecnico(IAmbiente Ambiente, int IdCatalogo, CatalogoArticoli ca, List<LinkArticoloInCatalogo> ll, List<PaginaCatologo> lp)
        {
            // The catalog record, its links and its pages are replaced in this order, each through
            // its own delete-then-insert step.
            UpdateDocumentoTecnicoSuTablet(Ambiente, IdCatalogo, ca);
            UpdateLinkArticoliCatalogo(Ambiente, IdCatalogo, ll);
            UpdatePagineCatalogo(Ambiente, IdCatalogo, lp);
        }

        /// <summary>
        /// Passing a null catalog only deletes the stored one. Deletion always comes first so the
        /// insert cannot collide with an existing row for the same id.
        /// </summary>
        internal static void UpdateDocumentoTecnicoSuTablet(IAmbiente Ambiente, int IdCatalogo, CatalogoArticoli ca)
        {
            // cancello
            Ambiente.ArticoloDAL.EliminaCatalogo(IdCatalogo);
            // Re inserisco dalla base dati silicon
            if (ca != null)
            {
                Ambiente.ArticoloDAL.InsertCatalogoArticoli(ca);
            }
        }

        public static void UpdateDatiLocaliDocumentoTecnico(IAmbiente Ambiente, int IdCatalogo)
        {
            // The catalog must exist: when no row matches, FirstOrDefault gives null and the next
            // line throws NullReferenceException.
            var ca = Ambiente.DocumentoTecnicoDAL.GetListaDettagliataDocumentiTecnici(null, IdCatalogo).FirstOrDefault(); // tutte le sue info 
            // The device signature is set equal to the server signature, so the stored record
            // shows the local file as matching the current version.
            ca.FirmaMD5RilevataSuDispositivo = ca.FirmaMD5; // modifico scrivendo anche dati locali
            ca.IsFilePresenteSuDispositivo = true;
            // The record is deleted and inserted again with the local fields set, in the same way
            // UpdateDocumentoTecnicoSuTablet replaces it.
            Ambiente.ArticoloDAL.EliminaCatalogo(IdCatalogo); // lo acnello e lo reinserisco con i dati locali
            Ambiente.ArticoloDAL.InsertCatalogoArticoli(ca);
            ca = Ambiente.DocumentoTecnicoDAL.GetListaDettagliataDocumentiTecnici(null, IdCatalogo).FirstOrDefault(); // tutte le sue info 
        }

        /// <summary>
        /// All links of the catalog are removed before the new ones are inserted, so a null or
        /// empty list leaves the catalog with no links.
        /// </summary>
        internal static void UpdateLinkArticoliCatalogo(IAmbiente Ambiente, int IdCatalogo, List<LinkArticoloInCatalogo> ll)
        {
            // cancello
            Ambiente.ArticoloDAL.DeleteLinkDiCatalogo(IdCatalogo);

            // e reinserisco dalla base dati silicon
            if (ll != null && ll.Count > 0)
            {
                foreach (var l in ll)
                {
                    Ambiente.ArticoloDAL.InsertLinkArticoloInCatologo(l);
                }
            }
        }

        /// <summary>
        /// As with the links, every page of the catalog is deleted first, and a null or empty list
        /// leaves none.
        /// </summary>
        internal static void UpdatePagineCatalogo(IAmbiente Ambiente, int IdCatalogo, List<PaginaCatologo> lp)
        {
            // cancello
            Ambiente.ArticoloDAL.DeletePagineXCatalogo(IdCatalogo);

            // e reinserisco dalla base dati silicon
            if (lp != null && lp.Count > 0)
            {
                foreach (var p in lp)
                {
                    Ambiente.ArticoloDAL.InsertPaginaCatalogo(p);
                }
            }
        }

        #endregion

        #region STRUTTURA DOCUMENTI PER NODI

        /// <summary>
        /// Returns the root row of the structure linked to the client under "MYCLIENT", and gives
        /// all of its rows through lrsg. With no matching header, or a header without a structure
        /// id, lrsg is empty and the result is null.
        /// </summary>
        public static RigaStrutturaGenerica GetStrutturaMenuCliente(IAmbiente Ambiente , string  CodiceInternoCliente , out List<RigaStrutturaGenerica> lrsg)
        {
            RigaStrutturaGenerica RigaRoot = null;

            lrsg = new List<RigaStrutturaGenerica>();
            var SGXtabella = Ambiente.DocumentoTecnicoDAL.GetListaStruttureGenericheXTabelle(null, "MYCLIENT", CodiceInternoCliente, null, null, true, null, null, null, null).FirstOrDefault();
            if (SGXtabella != null)
            {
                if (SGXtabella.IdStruttura != null)
                {
                    lrsg = Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(SGXtabella.IdStruttura, null, null, null, null);
                    // The root is the first row with no reference node. The result is null if
                    // every row has a parent.
                    RigaRoot = lrsg.Where(x => !x.IdNodoRiferimento.HasValue).FirstOrDefault();
                }
            }
 
            return RigaRoot;
        }

        /// <summary>
        /// PER LA PANORAMICA DOCUMENTI
        /// </summary>
        public static StrutturaGenericaXTabella GetStrutturaMenuArticolo(IAmbiente Ambiente, string CodiceInternoArticolo, out List<RigaStrutturaGenerica> lrsg, string codLingua)
        {
            StrutturaGenericaXTabella SGXtabella = null;

            lrsg = new List<RigaStrutturaGenerica>();
            // Only the first structure header linked to the item under "MYARTMAG" is used. The
            // method returns that header and gives its rows through lrsg.
            SGXtabella = Ambiente.DocumentoTecnicoDAL.GetListaStruttureGenericheXTabelle(null, "MYARTMAG", null, CodiceInternoArticolo, null, true, null, null, null, null).FirstOrDefault();
            if (SGXtabella != null)
            {
                if (SGXtabella.IdStruttura != null)
                {
                    if (String.IsNullOrEmpty(codLingua)) //se non mi viene passată la lingua
                        lrsg = Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(SGXtabella.IdStruttura, null, null, null, null);
                    else //se mi viene passată la lingua
                    {
                        // When a language is given, the full list is narrowed to rows in that
                        // language or in "0", plus every category node and the root. A category in
                        // another language stays, so the tree keeps its branches. For example,
                        // with "en" a document row in "de" is dropped, but a category in "de" is
                        // kept.
                        lrsg = Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(SGXtabella.IdStruttura, null, null, null, null);

                        if(lrsg != null)
                            lrsg = lrsg.Where(x => x.CodiceLingua.Equals(codLingua) ||  x.CodiceLingua.Equals("0") || x.Tipo == TipoNodo.Categoria || !x.IdNodoRiferimento.HasValue).ToList();
                    }
                }
            }

            return SGXtabella;
        }

        /// <summary>
        /// RITORNA I FIGLI CHE APPARTENGONO AI NODI DELLA STRUTTURA
        /// </summary>
        public static List<RigaStrutturaGenerica> GetListaNodiFigli(IAmbiente Ambiente, int IdNodoPadre, List<RigaStrutturaGenerica> ListaCompleta)
        {
            // Only direct children of the given node are returned, ordered by NrXOrdinamento, with
            // IdNodo breaking ties so the order is stable.
            return ListaCompleta.Where(x => x.IdNodoRiferimento == IdNodoPadre).OrderBy(x => x.NrXOrdinamento).ThenBy(x => x.IdNodo).ToList(); 
        }

        #endregion

        #region PER PANORAMICA DOCUMENTI


        public static List<RigaStrutturaGenerica> GetListaDocXTipoDocumento(IAmbiente Ambiente, List<RigaStrutturaGenerica> ListaCompleta, string CodiceLingua , TipoDocumento tpDoc)
        {
            // Rows of the requested document type are kept and sorted by title before the language
            // filter.
            var l = ListaCompleta.Where(x => x.TipoDoc == tpDoc).OrderBy(x => x.TitoloDocumento).ToList();

            // filtro per lingua
            if (!string.IsNullOrEmpty(CodiceLingua))
            {
                // Language "0" keeps only rows for which Utility.IsCodiceValorizzato is false on
                // the language code. Any other code keeps rows in that language plus those same
                // rows. A null or empty code applies no language filter.
                if (CodiceLingua == "0")
                    l = l.Where(x => !Utility.IsCodiceValorizzato(x.CodiceLingua)).ToList();
                else
                    l = l.Where(x => x.CodiceLingua == CodiceLingua || !Utility.IsCodiceValorizzato(x.CodiceLingua)).ToList();
            }

            return l;
        }

        public static List<InfoDocXTipoDocumento> GetListaNrDocXTipoDocumento(IAmbiente Ambiente, List<RigaStrutturaGenerica> ListaCompleta, string CodiceLingua = null)
        {
         
            var l = ListaCompleta;

            // filtro per lingua
            if (!string.IsNullOrEmpty(CodiceLingua))
            {
                // The language filter works as in GetListaDocXTipoDocumento, but on every document
                // type.
                if (CodiceLingua == "0")
                    l = l.Where(x => !Utility.IsCodiceValorizzato(x.CodiceLingua)).ToList();
                else
                    l = l.Where(x => x.CodiceLingua == CodiceLingua || !Utility.IsCodiceValorizzato(x.CodiceLingua)).ToList();
            }
            else
            {
                l = l.Where(x =>  true).ToList();
            }

                // Grouping by document type yields one entry per type actually present, with no
                // zero counts. For example, three rows of type A and two of type B give two
                // entries with counts 3 and 2.
                var lg = l.GroupBy(x => x.TipoDoc);

            var lr =  lg.Select(g => new InfoDocXTipoDocumento
            {
               TpDoc = g.Key,
               NrElementi = g.Count(),
               ListaElementi = g.ToList ()
            }).ToList();


            return lr;
        }


        #endregion

        #region PER TICKET

        public static StrutturaGenericaXTabella GetStrutturaMenuTicket(IAmbiente Ambiente, PKEntity PkRecord, out List<RigaStrutturaGenerica> lrsg)
        {
            StrutturaGenericaXTabella SGXtabella = null;

            lrsg = new List<RigaStrutturaGenerica>();
            // The ticket's structure header is looked up under "MYTICKTE" by its record key. All
            // its rows are returned in lrsg, with no root search and no language filter.
            SGXtabella = Ambiente.DocumentoTecnicoDAL.GetListaStruttureGenericheXTabelle(null, "MYTICKTE", null, null, null, true, null, null, null, PkRecord).FirstOrDefault();
            if (SGXtabella != null)
            {
                if (SGXtabella.IdStruttura != null)
                {
                    lrsg = Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(SGXtabella.IdStruttura, null, null, null, null);
                }
            }

            return SGXtabella;
        }

        #endregion


        #region PER NODI

        /// <summary>
        /// CANCELLA IL NODO E TUTTI I SUOI FIGLI
        /// </summary>
        public static void DeleteNodiMenu(IAmbiente Ambiente, int IdStrutturaGenericaXTabella, int IdStruttura, int? IdNodo)
        {
            // ricavo la struttura
            var lrsg = Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(IdStruttura, IdNodo, null, null, null);

            // elimino i cataloghi collegati alle righe
            if (lrsg != null)
            {

                foreach (var riga in lrsg)
                {
                    // Each row that references a catalog has that catalog deleted, so no catalog
                    // is left behind without a node.
                    if (riga.IdCatalogo != null)
                        Ambiente.ArticoloDAL.EliminaCatalogo((int)riga.IdCatalogo );
                }
            }

            // cancellazione
            // -------------

            // cancello il nodo in oggetto con i figli
            Ambiente.DocumentoTecnicoDAL.DeleteRigheStrutturaGenerica(IdStruttura, IdNodo);

            // se non ci sono più nodi o è stato cancellato il root, cancello la testata
            if (Ambiente.DocumentoTecnicoDAL.GetListaRigheStruttureGeneriche(IdStruttura, null, null, null, null).Count()  == 0 ||  !IdNodo.HasValue)
                Ambiente.DocumentoTecnicoDAL.DeleteStrutturaGenericaXTabella(IdStrutturaGenericaXTabella);
        }


        #endregion

        #endregion
    }
}
