/*
 * Helpers for a partial utility class: parsing keyboard types, storing per-user cache entries,
 * deciding which link buttons are enabled, reading favourite positions, building the promotion
 * links list and splitting filter text. Each cache entry is a string dictionary kept under its own
 * name, such as "TipoFocusFiltroVeloce", "ChiusuraDocumento" or "TipoLibreriaCataloghi". Every
 * save is read-modify-write: it loads the whole dictionary, changes one or more keys, and writes
 * the whole dictionary back. The first read of the document-closing and catalogue-library entries
 * writes default values, so their keys always exist afterwards. Link enabling is one switch on the
 * button's idField, checked against the customer, article and parameters passed in.
 */
namespace Login.BraneLio.BLL
{
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class GestioneUtility
    {
        /// <summary>
        /// Recupero delTipo di Tastiera associato ad un determinato codice 
        /// </summary>
        /// <param name="codiceTastiera"></param>
        /// <returns></returns>
        public static TipoTastiera GetTastieraFromString_RicercaEstesaCliente(string codiceTastiera)
        {
            // The match is exact and case-sensitive against the enum name. Any other string,
            // including "qwerty", empty or null, falls through to IDYANotebook.
            if (codiceTastiera == TipoTastiera.QWERTY.ToString())
                return TipoTastiera.QWERTY;
            return TipoTastiera.IDYANotebook;
        }

        /// <summary>
        /// Salvo il criterio relativo alla ricerca dell'ultimo cambio tastiera/criterio nel cache 
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="idField"></param>
        /// <param name="tipoCriterio"></param>
        /// <param name="tipoTastiera"></param>
        public static void SaveCambioTipoTastieraOrCriterioXRicercaCliente(IAmbiente ambiente, string idField, TipoRicercaStringa tipoCriterio, TipoTastiera tipoTastiera)
        {
            // Both settings of one field go in the same dictionary under prefixed keys. For
            // example, idField "Ragione" gives "criterio_Ragione" and "tastiera_Ragione". Values
            // are enum names, so the keyboard value can be read back with
            // GetTastieraFromString_RicercaEstesaCliente. The single save at the end writes both
            // changes together.
            Dictionary<string, string> valoriCache = GetCacheRicecaEstesaCliente(ambiente);
            var parametroCriterio = "criterio_" + idField;
            if (valoriCache.ContainsKey(parametroCriterio))
                valoriCache[parametroCriterio] = tipoCriterio.ToString();
            else
                valoriCache.Add(parametroCriterio, tipoCriterio.ToString());
            var parametroTastiera = "tastiera_" + idField;
            if (valoriCache.ContainsKey(parametroTastiera))
                valoriCache[parametroTastiera] = tipoTastiera.ToString();
            else
                valoriCache.Add(parametroTastiera, tipoTastiera.ToString());
            SaveCacheRicercaEstesaCliente(ambiente, valoriCache);
        }

        /// <summary>
        /// When the Cache_Storico record is not set, this returns a new empty dictionary, so the
        /// first save creates the entry.
        /// </summary>
        private static Dictionary<string, string> GetCacheTipoFocusFiltroVeloce(IAmbiente ambiente)
        {
            return !RecordMyCache.IsValorizato(GetRecordCache(ambiente, "TipoFocusFiltroVeloce", TipoRecordCache.Cache_Storico)) ? new Dictionary<string, string>() : GetCache(ambiente, "TipoFocusFiltroVeloce");
        }

        /// <summary>
        /// Only "1" is read back as true by GetCache_TipoFocusFiltroVeloce. Any other stored string
        /// turns the focus setting off.
        /// </summary>
        public static void SaveCache_TipoFocusFiltroVeloce(IAmbiente ambiente, string valore)
        {
            Dictionary<string, string> valoriCache = GetCacheTipoFocusFiltroVeloce(ambiente);
            if (!valoriCache.ContainsKey("TipoFocusFiltroVeloce"))
                valoriCache.Add("TipoFocusFiltroVeloce", valore);
            else
                valoriCache["TipoFocusFiltroVeloce"] = valore;
            InsertOrUpdateCache(ambiente, "TipoFocusFiltroVeloce", valoriCache);
        }

        public static bool GetCache_TipoFocusFiltroVeloce(IAmbiente ambiente)
        {
            // This is the same lookup as GetCacheTipoFocusFiltroVeloce, written inline.
            Dictionary<string, string> valoriCache = !RecordMyCache.IsValorizato(GetRecordCache(ambiente, "TipoFocusFiltroVeloce", TipoRecordCache.Cache_Storico)) ? new Dictionary<string, string>() : GetCache(ambiente, "TipoFocusFiltroVeloce");
            bool isFocusFiltroVeloce = false;
            // This guards against GetCache returning null; in that case the result stays false.
            if (valoriCache != null)
                isFocusFiltroVeloce = valoriCache.FirstOrDefault(i => i.Key == "TipoFocusFiltroVeloce").Value == "1";
            return isFocusFiltroVeloce;
        }

        /// <summary>
        /// Imposto se è abilitato un tipo di collegamento recuperando il suo idField
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="tipoCollegamenti"></param>
        /// <param name="idField"></param>
        /// <param name="isAbilitatoControllo"></param>
        /// <param name="agente"></param>
        /// <param name="cliente"></param>
        /// <param name="articolo"></param>
        public static bool SetIsAbilitatoCollegamentoFromIDField(IAmbiente ambiente, NodoListaFieldGUI.TipoCollegamenti tipoCollegamenti, string idField, bool isAbilitatoControllo, Agente agente, Cliente cliente, Articolo articolo, bool isAttivaGestioneAlternativiAccessori)
        {
            // In the article context, a missing article disables every link before any idField is
            // checked.
            if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Articolo && articolo == null)
                return false;
            // For a variant parent article in the article context, only bCatalogo can be enabled.
            // Every other id returns false here, so those ids never reach the throwing cases in
            // the switch.
            if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Articolo && articolo != null && articolo.IsArticoloPadreVarianti())
            {
                // This is the same catalogue test as the bCatalogo case below. The article is
                // linked when its own code is in a catalogue or, for a variant child, when its
                // reference code is.
                if (idField == "bCatalogo")
                    return articolo != null && (ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.Codice).Any() || (articolo.IsArticoloFiglioVarianti() && ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.CodiceRiferimentoXVarianti).Any()));
                return false;
            }
            // Each id maps to a constant, a parameter flag or an existence query (Any()) on DAL
            // data. Unknown ids and the ids marked NotImplementedException throw, so callers must
            // pass only handled ids. Cases that read cliente or articolo members without a null
            // check need those arguments to be non-null.
            switch (idField)
            {                            
                #region Documenti

                case "bCreaDocumento":                
                    throw new NotImplementedException();
               case "bDocumenti":
                    return true;
               case "bEliminaDoc":
                    throw new NotImplementedException();
                #endregion

                #region Clienti

                // The link is off for a null customer and for a customer whose Codice is in the
                // ClientiDiDefault list.
                case "bStatoCliente":
                    if (cliente == null)
                        return false;
                    return !ambiente.ParametriDAL.ClientiDiDefault.Any(i => i == cliente.Codice);                    
                case "bEstrattoConto":
                    // The link is on only when the customer has at least one statement-of-account
                    // row.
                    return GestioneAmministrazioneEStatistiche.GetRigheEstrattoConto(ambiente, cliente).Any();
                case "bScontoPerCliente":
                    // The rule is in ExistScontoPerIndirizzoInListaIndirizzi: the parameter must
                    // be on and some customer address must have a discount valid today.
                    return ExistScontoPerIndirizzoInListaIndirizzi(ambiente, cliente.CodiceInterno);
                case "bClientiBlocco":
                    return true;
                case "bEsposizione":
                    return true;
                case "bStatVenduto":
                    return true;
                case "bStatMargine":
                    return true;
                case "bStatOrdinato":
                    return true;
                case "bStatResiduo":
                    return true;
                case "bStatSaldato":
                    return true;
                case "bAnagrafica":
                    throw new NotImplementedException();
                case "bContatti":
                    // The link is on only when company references exist for the customer's
                    // internal code.
                    return ambiente.SoggettoDAL.GetRiferimentiAziendali(cliente.CodiceInterno, true).Any();
                case "bDestinazioni":
                    return true;
                #endregion

                #region Articoli

               case "bDisponibilitaArticoli":
                    return true;
               case "bArticoliInArrivo":
                    // The arrival-of-goods flag is read from Ambiente.ambienteCorrente, not from
                    // the ambiente argument that the rest of the case uses. Articles on
                    // reservation never show the link. Other articles need at least one supplier
                    // order row.
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoArrivoMerce)
                    {
                        if (articolo.IsSuPrenotazione)
                            return false;
                        return ambiente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(articolo.CodiceInterno, null, null).Any();
                    }
                    else
                    {
                        return false;
                    }                        
               case "bCaratteristicheTecniche":
                    return ambiente.ArticoloDAL.GetListaCaratteristicheTecnicheXArticolo(articolo.CodiceInterno).Any();
               case "bImballiArticolo":
                    return ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(articolo).Any();
               case "bUltimoVenduto":
                    // The else belongs to the inner if. With no customer the link is on; a default
                    // customer turns it off. Otherwise the link needs a sale of this article in
                    // the full 1900–3999 range, for the customer's selected address, whose
                    // document causal is not the settlement causal.
                    if (cliente != null)
                        if (ambiente.ParametriDAL.ClientiDiDefault.Any(i => i == cliente.Codice))
                            return false;
                        else                    
                            return ambiente.AmministrazioneEStatisticheDAL.GetStoricoVendite(cliente.CodiceInterno, articolo.CodiceInterno, new DateTime(1900, 1, 1), new DateTime(3999, 12, 31), cliente.IndirizzoSelezionato.Codice, null, null).ToList().Where(x => x.PkDocDefinitivo.CausaleDocumento != ambiente.ParametriDAL.CausaleDocumentoDiSaldo).Any();
                    return true;
               case "bUltimoVendutoReso":
                    return true;
               case "bSchedaArticolo":
                    return true;
               case "bScadenzarioCliente":
                     // From the main menu the due-dates link is always shown; elsewhere it needs
                     // at least one due date of display type 1 of this customer's internal code.
                     if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Main)
                        return true;
                     else
                        return GestioneAmministrazioneEStatistiche.GetScadenze(ambiente, codiceInternoCliente: new ParametroRicercaStringa(cliente.CodiceInterno, TipoRicercaStringa.UgualeA)).Any(i => i.TipoVisualizzazione == (int)TipoVisualizzazioneIncassiDetail.ELEMENTO);
               case "bCatalogo":
                    return articolo != null && (ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.Codice).Any() || (articolo.IsArticoloFiglioVarianti() && ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.CodiceRiferimentoXVarianti).Any()));
               case "bResiduo":
                    // In the customer context, the test is whether the customer has forwarded
                    // deposit orders, with the other filter arguments fixed. In other contexts it
                    // needs a customer and a residual quantity above zero for the customer and
                    // article over the full date range.
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Cliente)
                        return GestioneDocumento.GetListaOrdiniInoltrati(ambiente, TipoDocumento.OrdineDeposito, false, false, "T", "", 0, 0, cliente.CodiceInterno).Any();
                    else
                        return cliente != null && ambiente.DocumentoDAL.GetQtaResiduaRigheOrdineConResiduo(cliente, articolo, new DateTime(1900, 1, 1), new DateTime(3999, 12, 31), null, null) > 0;                    
               case "bConsegnato":
                    return true;
                #endregion

                #region Cliente Articolo

                // Same rule as bStatoCliente: the customer must be present and not in
                // ClientiDiDefault.
                case "bAnagraficaCliente":
                    if (cliente == null)
                        return false;                    
                    return !ambiente.ParametriDAL.ClientiDiDefault.Any(i => i == cliente.Codice);
                #endregion

                #region Immagine 3D

                case "bImmagine3D":
                    throw new NotImplementedException();
                #endregion

                case "bOmaggio":
                    return true;
                case "bDescrizioneAggiuntiva":
                    // Outside the article context a variant parent can reach this case, so it is
                    // tested here. A null article turns the link off.
                    if (articolo == null)
                        return false;
                    return !articolo.IsArticoloPadreVarianti();
                case "bDocumentoTecnico":
                    // This case and the seven after it each check one TipoDocumento in the
                    // article's technical-document menu, through
                    // ExistTipoDocumentoInListaInfoDocumenti.
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.DocumentazioneTecnicaArticolo);
                case "bImmagineDocumentoTecnico":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.ImmagineDocumentoTecnicoArticolo);
                case "bSchedaTecnicaArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.SchedaTecnica);
                case "bDocumentoGenericoArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.DocumentoGenerico);
                case "bCertificazioneArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.Certificazione);
                case "bSchedaGraficaArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.SchedaGrafica);
                case "bDichiarazioneConformitaArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.DichiarazioneConformita);
                case "bImmagineDocumentoTecnicoArticolo":
                    return ExistTipoDocumentoInListaInfoDocumenti(ambiente, articolo.CodiceInterno, TipoDocumento.ImmagineArticolo);
                case "bAlternativi":
                    // This case and the six after it need the parameter switched on and
                    // isAttivaGestioneAlternativiAccessori false. Because && short-circuits, the
                    // list query runs only when both hold. The link is then on only if the list
                    // for the article is not empty.
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaAlternativiXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bAccessori":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaAccessoriXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bArticoliDiCuiAccessori":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaArticoliXAccessorio(ambiente, articolo.CodiceInterno).Any();
                case "bKit":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaKitXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bConsigliati":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaConsigliatiXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bAttrezzature":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaAttrezzatureXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bRicambi":
                    return ambiente.ParametriDAL.IsAbilitatoAlternativiAccessori && !isAttivaGestioneAlternativiAccessori && GestioneArticolo.GetListaRicambiXArticolo(ambiente, articolo.CodiceInterno).Any();
                case "bTestataOrdine":
                    return true;
                case "bPDFListino":
                    // The link follows the parameter flag directly, with no data lookup.
                    return ambiente.ParametriDAL.IsAbilitataVisualizzazionePDFOrdine_Listino;
                case "bCopiaStrato":
                    throw new NotImplementedException();
                case "bCosto":
                    throw new NotImplementedException();
                case "bBarcode":        
                    // This needs a non-null article, because no null check is made before the
                    // call.
                    return !articolo.IsArticoloPadreVarianti();
                case "bPrezzaturaArticolo":                    
                    return true;
                case "bDuplicaOrdine":
                    return true;
                case "bCambioCliente":
                    return true;
                case "bDuplicaOrdineTestata":
                    return true;
                case "bCambioClienteTestata":
                    return true;
                case "bCostiAlternativi":
                    return true;
                case "bDescrizioniEstese":
                    return true;
                case "bCreaIncasso":
                    // Creating a collection depends only on the collections-management parameter,
                    // not on the customer.
                    return GestioneParametri.IsAbilitataGestioneIncassi(ambiente);                    
                case "bIncasso":
                    // The collections parameter is checked first in both branches. Outside the
                    // customer context the query gets a null customer code. In the customer
                    // context a null customer turns the link off, and otherwise the query uses the
                    // customer's internal code.
                    if (tipoCollegamenti != NodoListaFieldGUI.TipoCollegamenti.Cliente)
                    {
                        if (!GestioneParametri.IsAbilitataGestioneIncassi(ambiente))
                            return false;                        
                        return ambiente.AmministrazioneEStatisticheDAL.GetIncassiXDatiAmministrativiCliente(null).Any();
                    }
                    else
                    {
                        if (cliente == null)
                            return false;
                        if (!GestioneParametri.IsAbilitataGestioneIncassi(ambiente))
                            return false;                        
                        return ambiente.AmministrazioneEStatisticheDAL.GetIncassiXDatiAmministrativiCliente(cliente.CodiceInterno).Any();
                    }
                default:
                    throw new NotImplementedException();
            }            
        }

        /// <summary>
        /// This returns false when technical documents are switched off. Otherwise it builds the
        /// article's menu structure in the current user's culture, groups it per document type, and
        /// returns true only when the entry for tipoDocumento has at least one element of type
        /// TipoNodo.Documento. An entry holding only elements of other node types gives false.
        /// </summary>
        private static bool ExistTipoDocumentoInListaInfoDocumenti(IAmbiente ambiente, string codiceInternoArticolo, TipoDocumento tipoDocumento)
        {
            if (!ambiente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
                return false;
            // This empty list is replaced by the out argument of the next call.
            List<RigaStrutturaGenerica> rigaStrutturaGenerica = new List<RigaStrutturaGenerica>();
            GestioneDocumentoTecnico.GetStrutturaMenuArticolo(ambiente, codiceInternoArticolo, out rigaStrutturaGenerica, ambiente.UtenteCorrente.userCulture);
            List<InfoDocXTipoDocumento> listaInfoDocumenti = GestioneDocumentoTecnico.GetListaNrDocXTipoDocumento(ambiente, rigaStrutturaGenerica);
            if (listaInfoDocumenti.Any(i => i.TpDoc == tipoDocumento))
            {
                // FirstOrDefault cannot return null here because Any matched above. If several
                // entries share the type, only the first one is counted.
                if (listaInfoDocumenti.FirstOrDefault(i => i.TpDoc == tipoDocumento).ListaElementi.Count(x => x.Tipo == TipoNodo.Documento) != 0)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The parameter is read from Ambiente.ambienteCorrente. Addresses are checked one at a
        /// time, each with its own discount query for today's date, and the check stops at the
        /// first address that has any discount.
        /// </summary>
        private static bool ExistScontoPerIndirizzoInListaIndirizzi(IAmbiente ambiente, string codiceInternoCliente)
        {
            if (!Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataCategoriaScontoPerCliente)
                return false;
            return ambiente.SoggettoDAL.GetListaIndirizziCliente(codiceInternoCliente, null, false, null, null, null, null, null, null).Any(i => ambiente.ListinoDAL.GetListaScontiXCategorieDiScontoXIndirizzoCliente(codiceInternoCliente, i.Codice, DateTime.Today).Any());
        }

        /// <summary>
        /// Ritorna se il pulsante del menu dei Collegamenti è presente in Preferiti, e ne estrapola la posizione.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="idField"></param>
        /// <param name="tipoCollegamenti"></param>
        /// <param name="ordinamento"></param>
        /// <returns></returns>
        public static bool IsPulsanteCollegamentoInPreferiti(IAmbiente ambiente, string idField, NodoListaFieldGUI.TipoCollegamenti tipoCollegamenti,out int ordinamento)
        {
            // ordinamento stays 0 when the button is not among the favourites of this link type.
            ordinamento = 0;
            string valore;
            bool isValorizzato = GetListaPreferitiCache(ambiente, tipoCollegamenti).TryGetValue(idField, out valore);
            if(isValorizzato)
            {
                // The stored value must be an integer string; otherwise Int32.Parse throws a
                // FormatException.
                ordinamento = Int32.Parse(valore);
            }
            return isValorizzato;
        }

        /// <summary>
        /// Leggo la Cache con all'interno le opzioni di default del dialog per la chiusura del documento
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetCacheChiusuraDocumento(IAmbiente ambiente)
        {
            Dictionary<string, string> valoriCache;
            // On the first read, the entry is seeded from parameter defaults and saved at once, so
            // later saves always find all three keys. TipoInvioDocumento is "1" only when
            // immediate sending is the default and the default state is "1". For example, state
            // "0" with immediate sending on gives "0".
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "ChiusuraDocumento", TipoRecordCache.Cache_Storico)))
            {
                valoriCache = new Dictionary<string, string>()
                {
                   { "TipoStatoDocumento", ambiente.ParametriDAL.DefaultPopUpChiusuraDocumento_StatoDocumento },
                   { "TipoInvioDocumento", ambiente.ParametriDAL.DefaultPopUpChiusuraDocumento_InvioImmediato && ambiente.ParametriDAL.DefaultPopUpChiusuraDocumento_StatoDocumento == "1" ? "1" : "0" },
                   { "TipoVisualizzaPDF", ambiente.ParametriDAL.DefaultPopUpChiusuraDocumento_StampaPDF ? "1" : "0" }
                };
                InsertOrUpdateCache(ambiente, "ChiusuraDocumento", valoriCache);
            }
            else
            {
                valoriCache = GetCache(ambiente, "ChiusuraDocumento");
            }
            return valoriCache;
        }

        /// <summary>
        /// Imposto nel Dizionaro cache il nuovo valore inserito
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="codice"></param>
        /// <param name="valore"></param>
        public static void SaveCacheChiusuraDocumento(IAmbiente ambiente, string codice, string valore)
        {
            Dictionary<string, string> valoriCache = GetCacheChiusuraDocumento(ambiente);
            // Only the three seeded keys are accepted. Any other key throws before anything is
            // written, so the cache stays unchanged.
            if (!valoriCache.ContainsKey(codice))
                throw new KeyNotFoundException("Non è stata trovata la chiave " + codice + " nel cache dei tipi per la chiusura documento");
            valoriCache[codice] = valore;
            InsertOrUpdateCache(ambiente, "ChiusuraDocumento", valoriCache);
        }

        /// <summary>
        /// Recupero il TIPO associato a un determinato codice 
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="codice"></param>
        /// <returns>ERRORE -> NotFound</returns>
        public static string GetTipoFromCodice_ChiusuraDocumento(IAmbiente ambiente, string codice)
        {            
            string valore = string.Empty;
            // Reading the value can itself write the default entry on the first call.
            if (!GetCacheChiusuraDocumento(ambiente).TryGetValue(codice, out valore))
                throw new KeyNotFoundException("Non è stata trovata la chiave " + codice + " nel cache dei tipi per la chiusura documento");
            return valore;
        }

        /// <summary>
        /// This builds a fixed list without touching any cache: the node-list container at row 0
        /// and the bDescrizionePromozione button at row 1, both on form "Collegamenti_Art".
        /// OrganizzaFieldOfGui then arranges them.
        /// </summary>
        public static List<NodoListaFieldGUI> GetCollegamentiPromozione()
        {
            List<FieldGUI> listaField = new List<FieldGUI>();
            listaField.Add(new FieldGUI { IdForm = "Collegamenti_Art", IdField = "Collegamenti", IsAttivo = true, Tipo = TipoCampoGui.ListaNodi, IdRiga = 0, RiferimentoCampo = "Collegamenti" });
            listaField.Add(new FieldGUI { IdForm = "Collegamenti_Art", IdField = "bDescrizionePromozione", IsAttivo = true, Tipo = TipoCampoGui.Pulsante, IdRiga = 1, RiferimentoCampo = "Collegamenti" });

            return GestioneUtility.OrganizzaFieldOfGui(listaField);
        }

        public static Dictionary<string, string> GetCacheTipoLibreriaCataloghi(IAmbiente ambiente)
        {
            Dictionary<string, string> valoriCache;
            // On the first read, the entry is seeded with "0" and saved, so "TipoVisualizzazione"
            // is always present afterwards.
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "TipoLibreriaCataloghi", TipoRecordCache.Cache_Storico)))
            {
                valoriCache = new Dictionary<string, string>()
                {
                    { "TipoVisualizzazione", "0" }                   
                };
                InsertOrUpdateCache(ambiente, "TipoLibreriaCataloghi", valoriCache);
            }
            else
            {
                valoriCache = GetCache(ambiente, "TipoLibreriaCataloghi");
            }
            return valoriCache;
        }

        public static bool IsTipoDettaglioPredefinitaPerCataloghi(IAmbiente ambiente)
        {
            // "1" means the detail view is the default. The indexer throws KeyNotFoundException if
            // a stored entry lacks the key.
            return GetCacheTipoLibreriaCataloghi(ambiente)["TipoVisualizzazione"] == "1";
        }

        public static void SaveCacheTipoLibreriaCataloghi(IAmbiente ambiente, bool valore)
        {
            Dictionary<string, string> valoriCache = GetCacheTipoLibreriaCataloghi(ambiente);            
            // The indexer adds the key or overwrites it, so no ContainsKey check is needed.
            valoriCache["TipoVisualizzazione"] = valore ? "1" : "0";            
            InsertOrUpdateCache(ambiente, "TipoLibreriaCataloghi", valoriCache);
        }

        /// <summary>
        /// Funzione di Split standard del filtro che filtra solo determinati caratteri
        /// </summary>
        /// <param name="filtro">stringa da filtrare</param>
        /// <param name="rex">ritorna la regular expression</param>
        /// <returns>array di stringhe</returns>
        public static string[] GetSplitFilterStandard(string filtro, out System.Text.RegularExpressions.Regex rex)
        {
            string[] splitted = null;
            // The pattern deletes every character except "*", "#", word characters, commas and
            // spaces. The rest is uppercased and split on commas and spaces. For example, "ab-c,
            // d*" becomes "ABC, D*", which splits into "ABC", "", "D*"; the empty item comes from
            // the adjacent separators. For null input the result is null, but rex is still set.
            rex = new System.Text.RegularExpressions.Regex(@"[^*#\w, ]");
            if (filtro != null)
                splitted = rex.Replace(filtro, "").ToUpper().Split(new char[] { ',', ' ' });
            return splitted;
        }
    }
}
