/*
 * Static business logic for order documents. It covers a recursive search for package combinations
 * whose total quantity comes close to a target from below, and the expansion of order rows into
 * display rows. It also covers repricing, saving and deleting additional-description rows,
 * cascading document deletion, order duplication and forwarding status. Nearly every persistent
 * step goes through Ambiente.DocumentoDAL, ParametriDAL or TicketDAL. Duplication runs in a fixed
 * order: the header is inserted first because its returned ID is written onto every copied row,
 * description and ticket. Deletion removes additional descriptions, new-article rows and rows
 * before the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Xml.Serialization;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        #region Algoritmi

        /// <summary>
        /// Each call records the current package list as a candidate, then builds a new list and
        /// recurses on it. The new list takes one unit away from the largest package and fills the
        /// remaining quantity with the next smaller usable size. Recursion stops when the current
        /// list is empty, or when no usable package is smaller than its largest one. ListaSoluzioni
        /// collects every candidate that beat the best found so far, so its last-added entry is the
        /// best overall.
        /// </summary>
        public static void ApprossimaXDifettoQtaTraImballiXRicorsione(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiUtilizzabili, List<ImballiXArticolo> ListaImballiAttuale, ref List<ComposizioneImballi> ListaSoluzioni)
        {
            // The candidate holds clones of the current packages; its QtaTotaleInserita and
            // NrImballiTotaliUsati are what gets compared against earlier solutions.
            ComposizioneImballi Soluzione = new ComposizioneImballi();
            foreach (ImballiXArticolo imb in ListaImballiAttuale)
            {
                ImballiXArticolo imbClone = new ImballiXArticolo();
                imbClone = imb.Clone() as ImballiXArticolo;
                Soluzione.ListaImballiUsati.Add(imbClone);
            }

            List<ComposizioneImballi> ListaSoluzioniOrd = null;

            // Best solution first: the highest total quantity, and among equal totals the fewest
            // packages.
            ListaSoluzioniOrd = ListaSoluzioni.OrderByDescending(x => x.QtaTotaleInserita).ThenBy(x => x.NrImballiTotaliUsati).ToList();
            // A candidate is kept only if it beats that best. With a best of 24 in 3 packages, 24
            // in 2 is added, but 24 in 3 or any 23 is not. Accepted candidates are appended, so
            // older and worse solutions stay in the list.
            if (ListaSoluzioniOrd.Count == 0 || (Soluzione.QtaTotaleInserita > ListaSoluzioniOrd[0].QtaTotaleInserita || (Soluzione.QtaTotaleInserita == ListaSoluzioniOrd[0].QtaTotaleInserita && Soluzione.NrImballiTotaliUsati < ListaSoluzioniOrd[0].NrImballiTotaliUsati)))
                ListaSoluzioni.Add(Soluzione);


            //Calcolo il bilancio della composizione degli imballi

            //Aggiungo si creano solo nel caso in cui la quantità ottenuta faccia intuire che esistono tagli o combinazioni che possono udare a determinare una soluzione migliore rispetto a quella memorizzata in lista
            //A P P R O S S I M A Z I O N E    P E R     D I F E T T O
            //Sarà la composizione non esatta che come somma quantitativamente approssima per difetto la qta da spalmare in documento
            if (Soluzione.QtaTotaleInserita > QtaDaSpalmare)
            {
                // Every candidate must stay at or below QtaDaSpalmare, since the search
                // approximates from below. Overshooting is reported as an algorithm error and
                // aborts the whole recursion.
                throw new Exception("Qta inserita inferire a QtaDaSpalmare: errore nell'Algoritmo");
            }

            //Mi salvo la lista degli imballi attuali ordinati per qta

            List<ImballiXArticolo> StrutImballiFiltrato = ListaImballiAttuale.OrderByDescending(x => x.QtaXImballo).ToList();
            // An empty current list ends the recursion here, after its (empty) candidate has been
            // compared.
            if (StrutImballiFiltrato.Count() > 0)
            {


                //Rimuovo l'imballo con la qta maggiore e lo sostituisco in differenza con altri imballi inferiori (anche se due media nel caso di overflow sono (x + x+1)).. un'approssimazione sufficiente
                ImballiXArticolo ImballoDaTogliere = StrutImballiFiltrato[0];
                // Only strictly smaller sizes from the usable list qualify. If the largest current
                // package is already the smallest size, the list is empty and recursion stops.
                List<ImballiXArticolo> StrutImballiFiltrato1 = ListaImballiUtilizzabili.Where(x => x.QtaXImballo < ImballoDaTogliere.QtaXImballo).OrderByDescending(x => x.QtaXImballo).ToList();

                if (StrutImballiFiltrato1.Count() > 0)
                {
                    //Mi prendo il fratello minore dell'imballo da togliere in lista, all'ultima riga (elemento [0])
                    ImballiXArticolo ImballoDaSostituire = StrutImballiFiltrato1[0];

                    List<ImballiXArticolo> ListaConBuoniNuovi = new List<ImballiXArticolo>();

                    // One unit of the largest package is removed. When it had a single unit it is
                    // dropped entirely instead of being kept with zero.
                    if (ImballoDaTogliere.QtaInserita - 1 > 0)
                    {
                        ImballiXArticolo ImballoClone1 = new ImballiXArticolo();
                        ImballoClone1 = ImballoDaTogliere.Clone() as ImballiXArticolo;
                        ImballoClone1.QtaInserita = ImballoDaTogliere.QtaInserita - 1;
                        ListaConBuoniNuovi.Add(ImballoClone1);
                    }

                    ImballiXArticolo ImballiDaSostituireClone = new ImballiXArticolo();
                    ImballiDaSostituireClone = ImballoDaSostituire.Clone() as ImballiXArticolo;

                    // The substitute's count is however many of its units fit in what is left,
                    // rounded down. Example: target 25 and a kept clone totalling 10 leave 15.
                    // With a substitute of 6 per package, floor(15/6)=2, so the substitute carries
                    // 12. Packages of the current list other than the largest are not copied into
                    // the new list.
                    ImballiDaSostituireClone.QtaInserita = (int)Math.Floor((QtaDaSpalmare - ListaConBuoniNuovi.Sum(x => x.QtaTotaleXImballo)) / ImballiDaSostituireClone.QtaXImballo);

                    ListaConBuoniNuovi.Add(ImballiDaSostituireClone);




                    // The new list is passed by ref, so the callee can change it before it becomes
                    // the next recursion's current list.
                    CreaSoluzioneDiPartenzaRicorsivaXApprossimazioneDifetto(QtaDaSpalmare, ListaImballiUtilizzabili, ref ListaConBuoniNuovi);

                    // The recursion passes the same target and usable list, and the same solution
                    // list so that all levels share one set of results.
                    ApprossimaXDifettoQtaTraImballiXRicorsione(QtaDaSpalmare, ListaImballiUtilizzabili, ListaConBuoniNuovi, ref ListaSoluzioni);
                }
            }

        }
        #endregion



        /// <summary>
        /// Expands one order row into two to four display rows, in this order: the original row
        /// unchanged, an optional Note clone, an optional customer-article reference clone, and a
        /// Riga clone that is always present. Callers rely on this order to lay out the rows.
        /// </summary>
        internal static List<RigaOrdine> GetRigheXVisualizzazioneDaRigaOrdine(IAmbiente Ambiente, RigaOrdine RigaOriginale, TestataOrdine Testata, ContestoVisualizzazione ContestoVis, bool isOrdineDiReso)
        {
            List<RigaOrdine> RigaCompleta = new List<RigaOrdine>();
            RigaCompleta.Add(RigaOriginale);

            RigaOrdine RigaDI;
            //PRIMA FIGLIA: Riga Descrizioni aggiuntive se flag abilitato in parametri.
            if (ContestoVis != ContestoVisualizzazione.ContestoDocSempliceDiRiferimento && ContestoVis != ContestoVisualizzazione.ContestoDocSempliceFinale && Testata != null)
            {
                // The note row is considered only outside the two simple-document contexts and
                // only with a header. The header's keys are needed to load the descriptions.
                bool isPresenteRigaNotaTestO = false;
                // Return orders always show notes; other orders depend on the parameter read
                // through GestioneParametri.
                bool isVisualizzaNote = isOrdineDiReso || GestioneParametri.IsVisualizzaNoteRigaSuPDFOrdine(Ambiente);
                if (RigaOriginale.IsRigaConDescrizioniAggiuntive && isVisualizzaNote)
                {
                    isPresenteRigaNotaTestO = true;
                    //Se le descrizioni NON sono state caricate (es: dopo la modifica di una riga) ne faccio la load.
                    if (isPresenteRigaNotaTestO && (RigaOriginale.DescrizioniAggiuntive == null || RigaOriginale.DescrizioniAggiuntive.Count == 0))
                    {
                        // The descriptions are loaded lazily with the header's keys and the row
                        // id, passing 0 as the description id. The result is stored on
                        // RigaOriginale itself, so the original row is changed as a side effect.
                        RigaOriginale.DescrizioniAggiuntive = GetRigheDescrizioneAggiuntiva(Ambiente, Testata.IsDefinitivoOProvvisorio, Testata.IDElaborazione, Testata.ProgressivoElaborazione, Testata.PkDocDefinitivo, RigaOriginale.IdRiga, 0);
                        // If loading finds nothing, no note row is produced even though the row is
                        // flagged as having descriptions.
                        if (RigaOriginale.DescrizioniAggiuntive.Count == 0)
                            isPresenteRigaNotaTestO = false;
                    }
                }

                if (isPresenteRigaNotaTestO)
                {

                    // Each display row is a clone that differs only by TipoVisualizzazione, so one
                    // source row can be rendered in several ways.
                    RigaDI = RigaOriginale.Clone() as RigaOrdine;
                    RigaDI.TipoVisualizzazione = TipoVisualizzazioneRiga.Note;

                    RigaCompleta.Add(RigaDI);
                }
            }

            //SECONDA FIGLIA: riga di riferimento articolo cliente, se codice o descrizione articolo cliente sono valorizzati.
            if (!string.IsNullOrEmpty(RigaOriginale.art.CodiceArticoloCliente) || !string.IsNullOrEmpty(RigaOriginale.art.DescrizioneArticoloCliente))
            {
                // Added when either the customer article code or the description is non-empty.
                // RigaOriginale.art must not be null here.
                RigaDI = RigaOriginale.Clone() as RigaOrdine;
                RigaDI.TipoVisualizzazione = TipoVisualizzazioneRiga.RiferimentoArticcoloCliente;
                RigaCompleta.Add(RigaDI);
            }

            //TERZA FIGLIA: RigaNormale: SEMPRE!
            RigaDI = RigaOriginale.Clone() as RigaOrdine;
            // Added unconditionally, so every expansion ends with a standard row.
            RigaDI.TipoVisualizzazione = TipoVisualizzazioneRiga.Riga;
            RigaCompleta.Add(RigaDI);




            return RigaCompleta;
        }


        /// <summary>
        /// Flattens the expansions of all rows into one list, keeping the source row order and,
        /// within each row, the expansion order. RigheOriginali must not be null.
        /// </summary>
        public static List<RigaOrdine> GetListaRigheXVisualizzazione(IAmbiente Ambiente, List<RigaOrdine> RigheOriginali, TestataOrdine Testata, ContestoVisualizzazione ContestoVis, bool isOrdineDiReso = false)
        {
            List<RigaOrdine> ListaRigheTot = new List<RigaOrdine>();



            if (ListaRigheTot != null)
            {
                foreach (RigaOrdine RigaDellaListaOriginale in RigheOriginali)
                {
                    List<RigaOrdine> ListaRigheCompleta = new List<RigaOrdine>();
                    ListaRigheCompleta = GetRigheXVisualizzazioneDaRigaOrdine(Ambiente, RigaDellaListaOriginale, Testata, ContestoVis, isOrdineDiReso);

                    // Expansion yields at least two rows, so this check never skips a row.
                    if (ListaRigheCompleta.Count > 0)
                    {
                        foreach (RigaOrdine RigaSingola in ListaRigheCompleta)
                        {
                            ListaRigheTot.Add(RigaSingola);

                        }
                    }

                }

            }
            return ListaRigheTot;
        }


        /// <summary>
        /// The price is editable when the article's own flag is true or the global gross-price
        /// parameter is enabled. The article flag is checked first, so it needs no parameter read
        /// when true.
        /// </summary>
        public static bool IsPrezzoRigaModificabile(IAmbiente Ambiente, Articolo art)
        {

            //Se è bloccato a SP non lo modifico (per la modifica devo avre flag is_prezzo_modif su articolo (a livello di SP)

            if (art.IsPrezzoModificabile == true)
                return true;

            //Se è abilitato permetto la modifica del prezzo lordo (tabella Tparametri, colonna is_prezzo_lordo_modif)
            if (Ambiente.ParametriDAL.IsPrezzoLordoModificabile)
                return true;



            return false;

        }


        #region Funzioni di aggiornamento
        /// <summary>
        /// Rereads the document's rows and reprices each eligible mother row at the current date.
        /// The return value is the number of rows updated and saved.
        /// </summary>
        public static int AggiornaPrezzaturaRigheOrdine(IAmbiente Ambiente, TestataOrdine To)
        {
            int Esito = 0;

            Prezzatura prezzaturaStandard = null;
            Prezzatura prezzaturaImputata = null;


            List<RigaOrdine> ListaRighe = GetRighe(Ambiente, To, false);

            foreach (RigaOrdine ro in ListaRighe.Where(x => x.IsRigaMadre).ToList())
            {
                // The child size/colour rows are attached to their mother through
                // IdRigaDiRiferimento before the update. This lets UpdateRigaOrdine work with the
                // complete row set.
                ro.listaRigheTagliaColore = ListaRighe.Where(x => x.IdRigaDiRiferimento == ro.IdRiga).ToList();

                // Gift rows, text rows and rows for which the promotion check returns true are
                // skipped and keep their current prices.
                if (!ro.IsRigaOmaggio &&
                    !ro.IsRigaTesto
                    //20/08/2016 Nuova Gestione Promo
                    && !ControlloValiditàRigaOrdineConRigaPromozione(Ambiente, To, ro, DateTime.Today))
                {
                    //Faccio "l'update" del prezzo sulla riga. Teoricamente se quantitativamente riga non è cambiata non avrò prezzi riletti diversamente. 
                    //Esempio: Riga con Sconto forzato x2 righe -- con qta sulla riga beneficio del forzatura x10, modifico la qta in 5 vuol dire riesco a vedere prezzo modificato, a fine giornata non lo avrò più
                    //Per questo motivo non fa filtro di controllo se qta riga è cambiata oppure no.


                    //Cerco il prezzo
                    //Per la diversificazione cliente ce la faccio fare la SP (ClienteDoc contiene il cliente in FatturaA)
                    prezzaturaStandard = null;
                    prezzaturaImputata = null;
                    // The price is computed for the header's customer, address, payment, VAT,
                    // contract and discount grid, using the row's imputed quantity and
                    // DateTime.Now.
                    prezzaturaStandard = GestioneListino.GetPrezzatura(Ambiente, ro.art,
                        To.ClienteDoc, To.IndirizzoDoc,
                        To.PagamentoDoc, DateTime.Now, ro.QuantitaImputata, true, To.IVATestata, To.ContrattoApplicato, null, To.GrigliaScontiTestata);

                    // The imputed pricing starts as a clone of the standard one, so any price
                    // previously entered on the row is replaced by the list price.
                    prezzaturaImputata = prezzaturaStandard.Clone() as Prezzatura;

                    ro.PrezzaturaStandard = prezzaturaStandard;
                    ro.PrezzaturaImputata = prezzaturaImputata;

                    UpdateRigaOrdine(Ambiente, ro, To);


                    Esito++;
                }
            }




            return Esito;
        }
        #endregion

        #region Funzioni di inserimento

        /// <summary>
        /// Thin wrapper over the data layer; the new description id comes back through the ref
        /// parameter.
        /// </summary>
        public static void InsertRigaDescrizioneAggiuntiva(IAmbiente Ambiente, RigaDescrizioneAggiuntiva riga, ref int IdNuovaRigaDescrizioneAggiuntivaInserita)
        {
            Ambiente.DocumentoDAL.InsertRigaDescrizioneAggiuntiva(riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga, ref IdNuovaRigaDescrizioneAggiuntivaInserita, riga.Descrizione, riga.TipoDescrizioneAggiuntiva);
        }

        /// <summary>
        /// Decides by an existence check on the full key. On update, the ref id is left exactly as
        /// the caller passed it.
        /// </summary>
        public static void InsertOrUpdateRigaDescrizioneAggiuntiva(IAmbiente Ambiente, RigaDescrizioneAggiuntiva riga, ref int IdNuovaRigaDescrizioneAggiuntivaInserita)
        {
            if (Ambiente.DocumentoDAL.IsEsisteRigaDescrizioneAggiuntiva(riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga, riga.IdRigaDescrizioneAggiuntiva))
            {
                UpdateRigaDescrizioneAggiuntiva(Ambiente, riga);
            }
            else
            {
                InsertRigaDescrizioneAggiuntiva(Ambiente, riga, ref IdNuovaRigaDescrizioneAggiuntivaInserita);
            }
        }

        #endregion

        #region Funzioni di cambio dati - Update

        /// <summary>
        /// Returns whatever the data layer reports for the update.
        /// </summary>
        public static bool UpdateRigaDescrizioneAggiuntiva(IAmbiente Ambiente, RigaDescrizioneAggiuntiva riga)
        {
            return Ambiente.DocumentoDAL.UpdateRigaDescrizioneAggiuntiva(riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga, riga.IdRigaDescrizioneAggiuntiva, riga.Descrizione, riga.TipoDescrizioneAggiuntiva);
        }

        #endregion

        #region Funzioni Getione Tabelle Principali

        /// <summary>
        /// Pure pass-through; the key arguments select temporary or definitive storage as the data
        /// layer interprets them.
        /// </summary>
        public static List<RigaDescrizioneAggiuntiva> GetRigheDescrizioneAggiuntiva(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga, int IdRigaDescrizioneAggiuntiva)
        {
            return Ambiente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, IdRiga, IdRigaDescrizioneAggiuntiva);
        }

        #endregion

        #region Funzioni di Delete

        /// <summary>
        /// Always targets temporary storage (false) with no definitive key.
        /// </summary>
        public static void DeleteRigheDescrizioneAggiuntiva(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione, int IdRiga, int IdRigaRigaDescrizioneAggiuntiva)
        {
            Ambiente.DocumentoDAL.DeleteRigheDescrizioneAggiuntiva(false, IdElaborazione, ProgressivoElaborazione, null, IdRiga, IdRigaRigaDescrizioneAggiuntiva);
        }


        /// <summary>
        /// Deletes a temporary document bottom-up: descriptions, new-article rows and rows go
        /// before the header. When a new-customer feature is enabled, tickets pointing at the
        /// document are unlinked afterwards.
        /// </summary>
        public static void DeleteDocumento(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione)
        {
            Ambiente.DocumentoDAL.DeleteRigheDescrizioneAggiuntiva(false, IdElaborazione, ProgressivoElaborazione, null, 0, 0);
            Ambiente.DocumentoDAL.DeleteRigheNuovoArticolo(false, IdElaborazione, ProgressivoElaborazione, null, -1);
            Ambiente.DocumentoDAL.DeleteRighe(false, IdElaborazione, ProgressivoElaborazione, null, -1);
            Ambiente.DocumentoDAL.DeleteTestata(false, IdElaborazione, ProgressivoElaborazione, null);

            #region Nuovo Cliente
            if (Ambiente.ParametriDAL.IsAbilitatoNuovoCliente || Ambiente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico)
            {
                // These are new-customer tickets selected by the temporary document's
                // IdElaborazione. They are kept but their link to the document is zeroed.
                List<TestataTicket> ListaTestTicket = Ambiente.TicketDAL.GetListaTestateTicket(false, null, AreaTicket.NuovoCliente, null, null, null, null, null, null, null, null, IdElaborazione, null, null, null, null, null);
                foreach (TestataTicket tt in ListaTestTicket)
                {
                    tt.IdElaborazioneDocTemporaneo = 0;
                    tt.ProgressivoElaborazioneDocTemporaneo = 0;
                    Ambiente.TicketDAL.UpdateTestataTicket(tt);
                }
            }
            #endregion
        }

        /// <summary>
        /// Same cascade for a definitive document addressed by key. No ticket unlinking happens
        /// here.
        /// </summary>
        public static void DeleteDocumento(IAmbiente Ambiente, ChiaveDocumento PkDoc)
        {
            Ambiente.DocumentoDAL.DeleteRigheDescrizioneAggiuntiva(true, 0, 0, PkDoc, 0, 0);
            Ambiente.DocumentoDAL.DeleteRigheNuovoArticolo(true, 0, 0, PkDoc, -1);
            Ambiente.DocumentoDAL.DeleteRighe(true, 0, 0, PkDoc, -1);
            Ambiente.DocumentoDAL.DeleteTestata(true, 0, 0, PkDoc);
        }




        /// <summary>
        /// Finds temporary orders ("T") matching the definitive key's causale, year and number.
        /// Those with IsErroreInoltro set are skipped and kept.
        /// </summary>
        public static void DeleteDocumentoTemporaneoConPKDoc(IAmbiente Ambiente, ChiaveDocumento PkDoc)
        {
            List<TestataOrdine> ListaTestateInErrore = Ambiente.DocumentoDAL.GetListaTestateOrdini(false, TipoDocumento.Ordine, "T", null, PkDoc.CausaleDocumento, PkDoc.AnnoDocumento, PkDoc.NumeroDocumento, 0, null, null, null, null, null, false, null, null, null, null, false, null, null, null, null, null, null, null, null, null, null, null, null, null, false, false, null);
            foreach (TestataOrdine ord in ListaTestateInErrore)
            {
                if (!ord.IsErroreInoltro)
                    DeleteDocumento(Ambiente, ord.IDElaborazione, ord.ProgressivoElaborazione);
            }
        }
        /// <summary>
        /// Unlike the key-based variant, this deletes every temporary order with the causale,
        /// including those flagged with IsErroreInoltro.
        /// </summary>
        public static void DeleteDocumentiTemporaneiConCausale(IAmbiente Ambiente, string CausaleDocumento)
        {
            List<TestataOrdine> ListaTestateInErrore = Ambiente.DocumentoDAL.GetListaTestateOrdini(false, TipoDocumento.Ordine, "T", null, CausaleDocumento, 0, 0, 0, null, null, null, null, null, false, null, null, null, null, false, null, null, null, null, null, null, null, null, null, null, null, null, null, false, false, null);
            foreach (TestataOrdine ord in ListaTestateInErrore)
            {
                DeleteDocumento(Ambiente, ord.IDElaborazione, ord.ProgressivoElaborazione);
            }
        }



        #endregion


        /// <summary>
        /// Funzione che esegue la duplicazione del documento
        /// </summary>
        /// <param name="toOriginale">testata dell'ordine da duplicare</param>
        /// <param name="NuovoCliente">cliente del nuovo ordine</param>
        /// <param name="NuovoIndirizzoCliente">indirizzo del cliente del nuovo ordine</param>
        /// <returns>la chiave di elaborazione del nuovo ordine</returns>
        public static int DuplicaOrdine(IAmbiente Ambiente, TestataOrdine toOriginale, Cliente NuovoCliente, Indirizzo NuovoIndirizzoCliente, bool IsCopiaDescrizioniAggiuntive, bool IsCopiaTicket, bool IsCopiaContratto, bool IsCopiaGrigliaScontiTestata, bool IsCopiaPrezzi, bool isCopiaCausaleDocumento)
        {
            // The new header is built from the new customer and address and starts with the
            // original's TipoDoc.
            TestataOrdine toNuovo = GetTestataOrdineFromDatiCLiente(Ambiente, NuovoCliente, NuovoIndirizzoCliente, toOriginale.TipoDoc);

            //A per mantenere il tipo_doc presente sulla testata ordinr per gestire magazzino certa. 
            //B Se non vado a copiare la causale documento al documento nuovo faccio prendere la prima causale disponibile
            if (isCopiaCausaleDocumento)
            {
                // Copying the causale also copies TipoDoc, so both match the source document.
                toNuovo.PkDocDefinitivo.CausaleDocumento = toOriginale.PkDocDefinitivo.CausaleDocumento;
                toNuovo.TipoDoc = toOriginale.TipoDoc;
            }
            else
            {
                // If no cause is marked as default, the first available cause is used.
                var causali = GetCausaliXInserimentoDoc(Ambiente);
                // A causale flagged IsUsataXDefault wins; otherwise the first one is used. When no
                // causale exists, the header keeps what the builder gave it.
                CausaleDocumento cd = causali.FirstOrDefault(x => x.IsUsataXDefault == true) ?? causali.FirstOrDefault();
                if (cd != null)
                    toNuovo.PkDocDefinitivo.CausaleDocumento = cd.Codice;
            }


            int IDNuovoOrdine = 0;

            #region Testata

            if (IsCopiaContratto)
                toNuovo.ContrattoApplicato = toOriginale.ContrattoApplicato;
            if (IsCopiaGrigliaScontiTestata)
                toNuovo.GrigliaScontiTestata = toOriginale.GrigliaScontiTestata;
            // Contract and discount grid must be set before the insert so that they are stored
            // with the header and used by the repricing below.
            InsertTestataOrdine(Ambiente, toNuovo, ref IDNuovoOrdine);


            // The ID returned by the insert becomes the key for every copied row, description and
            // ticket.
            toNuovo.IDElaborazione = IDNuovoOrdine;


            #endregion

            #region Righe
            // The original's rows are reread, re-keyed in place and inserted as new rows, so these
            // objects now describe the copy.
            List<RigaOrdine> ListaRighe = GetRighe(Ambiente, toOriginale, false);

            Prezzatura prezzaturaStandard = null;
            Prezzatura prezzaturaImputata = null;
            foreach (RigaOrdine ro in ListaRighe)
            {
                ro.IDElaborazione = toNuovo.IDElaborazione;
                ro.ProgressivoElaborazione = toNuovo.ProgressivoElaborazione;

                // Without price copying, each row is repriced for the new customer, contract and
                // grid at DateTime.Now. The imputed pricing is reset to a clone of the standard
                // one.
                if (!IsCopiaPrezzi)
                {
                    //Cerco il prezzo
                    //Per la diversificazione cliente ce la faccio fare la SP (ClienteDoc contiene il cliente in FatturaA)
                    prezzaturaStandard = null;
                    prezzaturaImputata = null;
                    prezzaturaStandard = GestioneListino.GetPrezzatura(Ambiente, ro.art,
                        toNuovo.ClienteDoc, toNuovo.IndirizzoDoc,
                        toNuovo.PagamentoDoc, DateTime.Now, ro.QuantitaImputata, true, toNuovo.IVATestata, toNuovo.ContrattoApplicato, null, toNuovo.GrigliaScontiTestata);

                    prezzaturaImputata = prezzaturaStandard.Clone() as Prezzatura;

                    ro.PrezzaturaStandard = prezzaturaStandard;
                    ro.PrezzaturaImputata = prezzaturaImputata;
                }
                // The ref id starts at the original row id; its value after the insert is not
                // read.
                int IdNuovaRiga = ro.IdRiga;
                Ambiente.DocumentoDAL.InsertRiga(ro, ref IdNuovaRiga);
            }

            #endregion


            #region Righe Descrizioni Aggiuntive
            if (IsCopiaDescrizioniAggiuntive)
            {
                // All descriptions of the original document are fetched at once (row 0,
                // description 0) and written under the new document's keys.
                List<RigaDescrizioneAggiuntiva> ListaNoteDocOriginale = Ambiente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(toOriginale.IsDefinitivoOProvvisorio, toOriginale.IDElaborazione, toOriginale.ProgressivoElaborazione, toOriginale.PkDocDefinitivo, 0, 0);

                foreach (RigaDescrizioneAggiuntiva ra in ListaNoteDocOriginale)
                {
                    ra.IDElaborazione = toNuovo.IDElaborazione;
                    ra.ProgressivoElaborazione = toNuovo.ProgressivoElaborazione;
                    ra.PkDocDefinitivo = toNuovo.PkDocDefinitivo;
                    int IdNuovaRigaDescrizioneAggiuntivaInserita = ra.IdRigaDescrizioneAggiuntiva;
                    Ambiente.DocumentoDAL.InsertRigaDescrizioneAggiuntiva(ra.IDElaborazione, ra.ProgressivoElaborazione, ra.IdRiga, ref IdNuovaRigaDescrizioneAggiuntivaInserita, ra.Descrizione, ra.TipoDescrizioneAggiuntiva);
                }
            }
            #endregion


            #region Ticket
            // Tickets are copied only when IsCopiaTicket is set and the original's
            // IsDefinitivoOProvvisorio is false. They are selected by the original's
            // IdElaborazione.
            if (IsCopiaTicket && !toOriginale.IsDefinitivoOProvvisorio)
            {
                List<TestataTicket> ListaTestateTicket = Ambiente.TicketDAL.GetListaTestateTicket(false, null, AreaTicket.Generale, null, null, null, null, null, null, null, null, toOriginale.IDElaborazione, null, null, null, null, null);
                foreach (TestataTicket tt in ListaTestateTicket)
                {
                    //Creo il nuovo id
                    tt.IdElaborazione = Ambiente.TicketDAL.GetNewId(false);
                    tt.IdElaborazioneDocTemporaneo = toNuovo.IDElaborazione;
                    tt.ProgressivoElaborazioneDocTemporaneo = toNuovo.ProgressivoElaborazione;
                    // Year is set to the current year and number to 0. The forwarding info and
                    // definitive key are emptied so that the copy carries no forwarding state from
                    // the source ticket.
                    tt.PKRecord.Anno = DateTime.Now.Year;
                    tt.PKRecord.Numero = 0;
                    tt.InfoIntoltro = new InfoInoltroRecord();
                    tt.PkDocDefinitivo = new ChiaveDocumento();

                    Ambiente.TicketDAL.InsertTestataTicket(tt);
                }
            }
            #endregion

            // Only the elaboration ID is returned; the progressive number stays the one on
            // toNuovo.
            return IDNuovoOrdine;
        }


        #region Stato Inoltro
        public static void SetInizioInoltro(IAmbiente Ambiente, int IDElaborazione, int ProgressivoElaborazione, int IDElaborazioneBMS)
        {
            // Forwarding start writes status 10 with the message "Inoltro Interrotto" and the BMS
            // elaboration id, before any result is known.
            Ambiente.DocumentoDAL.SetStatoInoltro(IDElaborazione, ProgressivoElaborazione, null, 10, false, false, "Inoltro Interrotto", IDElaborazioneBMS, 1);
        }
        public static void SetEsitoInoltro(IAmbiente Ambiente, int IDElaborazione, int ProgressivoElaborazione, EsitoInoltro ei, int StatoInoltroLatoClient)
        {
            // The error flag is true exactly when ei.Esito is non-zero. The created document key
            // and message come from the result, and -1 is passed for the last two arguments.
            Ambiente.DocumentoDAL.SetStatoInoltro(IDElaborazione, ProgressivoElaborazione, ei.PkDocCreato, StatoInoltroLatoClient, false, (ei.Esito != 0) ? true : false, ei.Messaggio, -1, -1);
        }

        #endregion


        /// <summary>
        /// Wraps a single header read in a list, so the result always has exactly one element,
        /// whatever GetTestata returns.
        /// </summary>
        public static List<TestataOrdine> GetTestataOrdine(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            List<TestataOrdine> ListaTestate = new List<TestataOrdine>();
            ListaTestate.Add(GetTestata(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc));
            return ListaTestate;
        }

    }
}
