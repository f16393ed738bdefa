/*
 * Loads document headers into four caller-supplied lists (orders not forwarded, forwarded orders,
 * DDT and invoices), filling only those whose Estrai flag is set. Forwarded orders are the first
 * order query's results plus orders from the second query that already have a final key and are
 * not in the first result. Quotes that already produced one of those forwarded orders are dropped.
 * A single DDT query feeds both DDT and invoices: receipts (corrispettivi) move from DDT to
 * invoices, and accompanying invoices found among the DDT replace matching invoices. Forwarded
 * orders then get their origin and acceptance flags, unforwarded orders may get totals and
 * anomalies, and any list still null ends up empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        /// <summary>
        /// A ref list whose flag is off keeps whatever the caller passed in, unless it is null, in
        /// which case it comes back as a new empty list.
        /// </summary>
        internal static void GetInfoDocumentiDatiGrezzi(IAmbiente Ambiente, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool IsSoloXConteggioXAgenti, bool IsSoloXConteggioXClienti, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, DateTime? DataScadenzaIniziale, DateTime? DataScadenzaFinale, List<string> ListaCodiciInterniArticolo, bool IsEstraiOrdiniNonInoltrati, bool IsEstraiOrdiniInoltrati, bool IsEstraiDDT, bool IsEstraiFatture, ref List<TestataOrdine> ListaOrdiniNonInoltrati, ref List<TestataOrdine> ListaOrdiniInoltrati, ref List<TestataDocumento> ListaDDT, ref List<TestataDocumento> ListaFatture, string codicePuntoVendita, bool isEstraiOrdiniReso, string numeroDocumentoEsterno = null)
        {

            // The local lists start empty so later Where and Any calls on them work even when
            // their query was skipped.
            List<TestataOrdine> LocalListOrdiniInoltrati = new List<TestataOrdine>();
            List<TestataOrdine> LocalListOrdiniNonInoltrati = new List<TestataOrdine>();

            List<TestataDocumento> ListaTestateDDT = new List<TestataDocumento>();
            List<TestataDocumento> ListCorrispettivi = new List<TestataDocumento>();
            List<TestataDocumento> ListFattureAccompagnatorie = new List<TestataDocumento>();

            // Set only when the second order query runs without the count-only filters; it later
            // decides whether unforwarded orders get totals and anomaly checks.
            bool IsOrdiniDAProntaSpedizioneConFiltro = false;

            if (IsEstraiOrdiniInoltrati)
            {
                //Carico gli ordini da riferimento ordine prontaspedizione quali VERI ordini 
                LocalListOrdiniInoltrati = Ambiente.DocumentoDAL.GetListaTestateOrdini(true, 0, "T", null, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, null, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataScadenzaIniziale, DataScadenzaFinale, false, null, null, null, null, false, codicePuntoVendita, null, null, null, null, AgentiCoinvolti, ListaClientiIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti, ListaCodiciInterniArticolo, null);

            }
            // The second query runs for forwarded orders too, because forwarded orders are also
            // drawn from its results.
            if (IsEstraiOrdiniInoltrati | IsEstraiOrdiniNonInoltrati)
            {
                //Carico gli ordini da PROCEDURA
                bool IsSoloXConteggioXAgentiLocale = IsSoloXConteggioXAgenti;
                bool IsSoloXConteggioXClientiLocale = IsSoloXConteggioXClienti;
                // The count-only filters are dropped only when unforwarded orders are the sole
                // kind requested. For example, with IsSoloXConteggioXAgenti true and only
                // IsEstraiOrdiniNonInoltrati set, both local flags become false. If DDT were also
                // requested, the filters would stay on.
                if (IsSoloXConteggioXAgenti | IsSoloXConteggioXClienti)
                {
                    //se non seleziono l'estrato ordini inoltrati quali  PRONTASPEDIZIONE allora la chiamata anche se riferita ad altre categorie ritorna le righe ordini degli ordini contemplati
                    //nelle tipologie ddt e fatture (es ordine puntuali e non legati ad un PRONTA SPEDIZIONE) , quindi occorre elimnare il filtro per queste 2 chiamate
                    if (IsEstraiOrdiniNonInoltrati && !IsEstraiOrdiniInoltrati && !IsEstraiDDT && !IsEstraiFatture)
                    {
                        IsSoloXConteggioXAgentiLocale = false;
                        IsSoloXConteggioXClientiLocale = false;
                    }
                }
                // True either when no count-only filter was asked for or when it was just cleared
                // above.
                if (!IsSoloXConteggioXAgentiLocale && !IsSoloXConteggioXClientiLocale)
                {
                    IsOrdiniDAProntaSpedizioneConFiltro = true;
                }

                // Differs from the first query in its first argument (false instead of true) and
                // its nineteenth (true instead of false); the count-only flags passed are the
                // local ones.
                LocalListOrdiniNonInoltrati = Ambiente.DocumentoDAL.GetListaTestateOrdini(false, 0, "T", null, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, null, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataScadenzaIniziale, DataScadenzaFinale, false, null, null, null, null, true, codicePuntoVendita, null, null, null, null, AgentiCoinvolti, ListaClientiIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, IsSoloXConteggioXAgentiLocale, IsSoloXConteggioXClientiLocale, ListaCodiciInterniArticolo, null);

            }

            // Recupero solo gli ordini che non sono stati inseriti esternamente
            if (IsEstraiOrdiniNonInoltrati)
            {
                //Prendo dalla lista di tutti gli ordini quelli che NON hanno l'apposito flag popolato ad indicare che son stati inseriti dall'utente da MyMB , essendo tale flag 
                //utilizzato anche x altre finalità
                ListaOrdiniNonInoltrati = LocalListOrdiniNonInoltrati.Where(p => !p.PkDocDefinitivo.IsChiaveDocumentoValorizzata()).ToList();

                // Returns (Reso) are kept only when isEstraiOrdiniReso is true.
                if (!isEstraiOrdiniReso && ListaOrdiniNonInoltrati != null)
                {
                    ListaOrdiniNonInoltrati = ListaOrdiniNonInoltrati.Where(p => p.TipoDoc != TipoDocumento.Reso).ToList();
                }

            }

            if (IsEstraiOrdiniInoltrati)
            {
                // Recupero tutti gli ordini che passano per i ProntaXSpedizione
                List<TestataOrdine> LocalListOrdiniInoltratiOld = LocalListOrdiniNonInoltrati.Where(p => p.PkDocDefinitivo.IsChiaveDocumentoValorizzata() && !LocalListOrdiniInoltrati.Any(d => d.PkDocDefinitivo == p.PkDocDefinitivo)).ToList();

                //Di questi eliminami i PREVENTIVI che han dato vita ad ordini
                List<TestataOrdine> ListaPrevProntaSpedizione = LocalListOrdiniInoltratiOld.Where(x => x.TipoDoc == TipoDocumento.Preventivo).ToList();
                // Collects the keys of quotes to drop; this makes one GetListaOrdiniDaPreventivo
                // call per quote.
                List<ChiaveDocumento> lPrevDaEscludere = new List<ChiaveDocumento>();
                foreach (var p in ListaPrevProntaSpedizione)
                {
                    List<ChiaveDocumento> ListaOrdiniXPrev = Ambiente.DocumentoDAL.GetListaOrdiniDaPreventivo(p.PkDocDefinitivo).ToList();
                    if (ListaOrdiniXPrev.Count > 0)
                    {
                        // A quote is dropped as soon as any order derived from it has a key
                        // present in the first query's list.
                        if (ListaOrdiniXPrev.Where(x => LocalListOrdiniInoltrati.Any(y => y.PkDocDefinitivo == x)).Count() > 0)
                        {
                            lPrevDaEscludere.Add(p.PkDocDefinitivo);
                        }
                    }
                }


                // Only quotes are removed here; other older orders pass through unchanged.
                LocalListOrdiniInoltratiOld = LocalListOrdiniInoltratiOld.Where(x => !lPrevDaEscludere.Any(y => y == x.PkDocDefinitivo)).ToList();

                // The first query's orders come first, followed by the surviving older ones.
                ListaOrdiniInoltrati = LocalListOrdiniInoltrati.Concat(LocalListOrdiniInoltratiOld).ToList();

            }

            if (IsEstraiFatture | IsEstraiDDT)
            {
                // A single DDT query serves both DDT and invoices, since receipts and accompanying
                // invoices are taken from it.
                ListaTestateDDT = GetListaTestateDDT(Ambiente, 0, CausaleDocumento, AnnoDocumento, NumeroDocumento, DataRegistrazioneIniziale, DataRegistrazioneFinale, codicePuntoVendita, AgentiCoinvolti, ListaClientiIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti, ListaCodiciInterniArticolo, numeroDocumentoEsterno);

                ListCorrispettivi = ListaTestateDDT.Where(x => x.IsCorrispettivo == true).ToList();
                ListFattureAccompagnatorie = ListaTestateDDT.Where(x => x.IsCausaleXFatturaAccompagnatoria == true).ToList();
            }

            if (IsEstraiFatture)
            {
                ListaFatture = Ambiente.DocumentoDAL.GetListaTestateFatture(0, CausaleDocumento, AnnoDocumento, NumeroDocumento, DataRegistrazioneIniziale, DataRegistrazioneFinale, AgentiCoinvolti, ListaClientiIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti, ListaCodiciInterniArticolo, numeroDocumentoEsterno);

                // Invoices with the same IDElaborazioneBase and ProgressivoElaborazioneBase as an
                // accompanying invoice from the DDT are removed, and the DDT version is added in
                // their place.
                if (ListFattureAccompagnatorie != null && ListFattureAccompagnatorie.Count > 0)
                {
                    //elimino le fatture accompagnatorie già ricavate da ddt
                    ListaFatture = ListaFatture.Where(x => !ListFattureAccompagnatorie.Any(a => a.IDElaborazioneBase == x.IDElaborazioneBase && a.ProgressivoElaborazioneBase == x.ProgressivoElaborazioneBase)).ToList();
                    ListaFatture = ListaFatture.Union(ListFattureAccompagnatorie).ToList();
                }

                // Receipts are always appended to the invoices; Union drops items that are equal
                // by the type's default equality.
                ListaFatture = ListaFatture.Union(ListCorrispettivi).ToList();
            }


            // Receipts already moved into the invoices are excluded from the DDT list by ==, even
            // when invoices were not requested.
            if (IsEstraiDDT)
            {
                // Elimino i corrispettivi presenti anche nella collection delle fatture
                ListaDDT = ListaTestateDDT.Where(x => !ListCorrispettivi.Any(y => x == y)).ToList();
            }

            // AGGIUNTA x FLAG IN ACCETTAZIONE
            if (IsEstraiOrdiniInoltrati && ListaOrdiniInoltrati != null && ListaOrdiniInoltrati.Count > 0)
            {
                //recupero le causali (messe a true vuol dire che li prendo tutti a prescindere dal fatto che siano o meno configurati a livello di ERP Section = 6 tran. giacenze . Ris_campo = 5
                List<CausaleDocumento> lCausali = Ambiente.DocumentoDAL.GetCausaliXInserimentoDoc(TipoDocumento.Undefined, "0", "0");
                // The causal list is fetched once before the loop and shared by every order.
                for (int i = 0; i < ListaOrdiniInoltrati.Count; i++)
                {
                    TestataOrdine To = ListaOrdiniInoltrati[i];
                    // An order without a key or a causal code is marked as not originating from
                    // BraneLio.
                    if (To.PkDocDefinitivo != null && !string.IsNullOrEmpty(To.PkDocDefinitivo.CausaleDocumento))
                    {
                        CausaleDocumento cd = lCausali.Where(x => x.Codice == To.PkDocDefinitivo.CausaleDocumento).FirstOrDefault();
                        // True only when the order's causal code appears among the causals
                        // returned for document entry.
                        To.IsProvenienteDaBraneLio = cd != null;
                    }
                    else
                    {
                        To.IsProvenienteDaBraneLio = false;
                    }
                    // Only quotes with a final key are checked. A quote counts as awaiting
                    // acceptance while no order rows derived from it exist yet.
                    if (To.TipoDoc == TipoDocumento.Preventivo && To.PkDocDefinitivo.IsChiaveDocumentoValorizzata())
                    {
                        //Il preventivo potrebbe essere gia stato tramutato in ORDINE in attesa di accettazione dall'utente finale
                        //verifichiamo quindi la sua esistenza nella riferimenti ordini
                        bool IsEsistonoRigheOrdineFromPreventivo = Ambiente.DocumentoDAL.IsEsistonoRigheOrdineFromPreventivo(To.PkDocDefinitivo);
                        To.IsInAccettazione = !IsEsistonoRigheOrdineFromPreventivo;
                    }
                    else
                    {
                        // Every non-quote order, and every quote without a final key, is marked as
                        // not awaiting acceptance.
                        To.IsInAccettazione = false;
                    }

                }
            }
            // FINE AGGIUNTA x FLAG IN ACCETTAZIONE


            if (IsOrdiniDAProntaSpedizioneConFiltro)
            {
                // ListaOrdiniNonInoltrati may still hold the caller's content here if
                // IsEstraiOrdiniNonInoltrati is false.
                if (ListaOrdiniNonInoltrati != null && ListaOrdiniNonInoltrati.Count > 0)
                {
                    // The minimum order amount is read once and applied to every order.
                    decimal ValoreMinimoImportoOrdine = Ambiente.ParametriDAL.ImportoMinimoOrdine;
                    foreach (TestataOrdine ordine in ListaOrdiniNonInoltrati)
                    {
                        // A foreach variable cannot be passed by ref, so it is copied into
                        // Documento. If a callee reassigns Documento, the list element is not
                        // replaced.
                        TestataOrdine Documento = ordine;
                        SetTotaliDocumento(Ambiente, ref Documento);
                        SetAnomalieXBloccoInoltro(Ambiente, ref Documento, ValoreMinimoImportoOrdine);
                    }
                }
            }


            //se l'utente vuole solo le fatture allora non recupero i ddt
            if (IsEstraiFatture && !IsEstraiDDT)
            {
                // When only invoices are requested, any DDT content passed in by the caller is
                // discarded.
                if (ListaDDT != null && ListaDDT.Count > 0)
                {
                    ListaDDT = new List<TestataDocumento>();
                }
            }

            // The null checks below guarantee callers never receive a null list, whichever flags
            // were set.
            if (ListaOrdiniInoltrati == null)
            {
                ListaOrdiniInoltrati = new List<TestataOrdine>();
            }
            if (ListaOrdiniNonInoltrati == null)
            {
                ListaOrdiniNonInoltrati = new List<TestataOrdine>();
            }
            if (ListaDDT == null)
            {
                ListaDDT = new List<TestataDocumento>();
            }
            if (ListaFatture == null)
            {
                ListaFatture = new List<TestataDocumento>();
            }
        }
    }
}
