/*
 * Reads and enriches order headers (TestataOrdine) for the business layer, sending storage access
 * to Ambiente.DocumentoDAL and settings to Ambiente.ParametriDAL. Totals come from
 * SetTotaliDocumento through GetTotaliDocumento and GetTotaleDocumento, which feed both the
 * port-code update and the threshold check. The list methods query the provisional and definitive
 * stores separately and merge the results. They then tag, filter and add totals and row counts to
 * each header. The sold-articles lookup picks one of two DAL sources from a setting and reduces
 * the rows to a sorted list of distinct articles.
 */
namespace Login.BraneLio.BLL
{
    #region using

    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    #endregion

    public partial class GestioneDocumento 
    {

        /// <summary>
        /// Gives true only when the delivery-date check setting is on and DataConsegna still holds
        /// the default DateTime.MinValue. A real date gives false, and so does a disabled setting.
        /// </summary>
        public static bool IsDataDiConsegnaDaValorizzare(IAmbiente Ambiente, TestataOrdine to)
        {
            bool isDataConsegDaPopolare = (((Ambiente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento && to.DataConsegna == DateTime.MinValue)));
            if (isDataConsegDaPopolare == true)
                return true;
            return false;
        }



      
     
        /// <summary>
        /// Passes straight to DocumentoDAL.GetTestata. As elsewhere here, IsDefinitivoOProvvisorio
        /// set to true reads the definitive store and false reads the provisional one.
        /// </summary>
        public static TestataOrdine GetTestata(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, Int32 IdElaborazione, Int32 ProgressivoElaborazione, ChiaveDocumento PkDoc = null, Boolean IsEvitaPopolamentoSottoEntita = false)
        {
            return Ambiente.DocumentoDAL.GetTestata(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, IsEvitaPopolamentoSottoEntita);
        }



        /// <summary>
        /// Brings the provisional header's port code into line with the document total and the
        /// free-port minimum, and returns true only when it writes a new code. Example with a
        /// minimum of 500: a total of 620 and a different port switches to CodicePortoFranco. A
        /// total of 300 with the free port set goes back to the customer's default port, and is
        /// written only if that differs.
        /// </summary>
        public static bool UpdatePortoTestataXCambioImporto(IAmbiente Ambiente, Int32 IdElaborazione, Int32 ProgressivoElaborazione)
        {
            bool isPortoModificato = false;
            decimal importoMinimoPortoFranco = Ambiente.ParametriDAL.ImportoMinimoPortoFranco;
            // A minimum of zero or less turns the whole adjustment off, so the method returns
            // false without reading the document.
            if (importoMinimoPortoFranco > 0)
            {
                String portoFranco = Ambiente.ParametriDAL.CodicePortoFranco;
                // An empty free-port code or "0" means no free port is configured, so nothing is
                // changed.
                if (!portoFranco.Equals(String.Empty) && !portoFranco.Equals("0"))
                {
                    // Both the total and the header come from the provisional store (false), so
                    // only documents still being edited are adjusted.
                    decimal totDoc = GetTotaleDocumento(Ambiente, false, IdElaborazione, ProgressivoElaborazione, null);
                    TestataOrdine to = GetTestata(Ambiente, false, IdElaborazione, ProgressivoElaborazione, null, false);
                    String codPortoDaValorizzare = String.Empty;
                    if ((totDoc >= importoMinimoPortoFranco && !to.CodicePorto.Equals(portoFranco)))
                    {
                        isPortoModificato = true;
                        codPortoDaValorizzare = portoFranco;
                    }
                    else if (totDoc < importoMinimoPortoFranco && to.CodicePorto.Equals(portoFranco))
                    {
                        // Rebuilds the port that the customer, address and document type would
                        // give by default, which replaces the free port once the total drops below
                        // the minimum.
                        codPortoDaValorizzare = GetTestataOrdineFromDatiCLiente(Ambiente, to.ClienteDoc, to.IndirizzoDoc, to.TipoDoc).CodicePorto; ;
                        if (!codPortoDaValorizzare.Equals(to.CodicePorto))
                        {
                            isPortoModificato = true;
                        }
                    }
                    // The DAL is written only on a real change, so an already consistent header
                    // costs no update.
                    if (isPortoModificato)
                    {
                        Ambiente.DocumentoDAL.UpdatePortoTestata(IdElaborazione, ProgressivoElaborazione, codPortoDaValorizzare);
                    }
                }
            }
            return isPortoModificato;
        }


        /// <summary>
        /// pStatoInoltroOrdini picks the sources. "N" and "I" read provisional headers only, "S"
        /// reads definitive ones only, and "T" reads both. Any other value returns an empty list.
        /// The provisional query gets true in its "I" slot only for state "I". isEvasi is passed
        /// only to the definitive query, and the provisional query gets false in that position.
        /// </summary>
        public static List<TestataOrdine> GetListaTestateOrdini(IAmbiente Ambiente, String pStatoInoltroOrdini, TipoDocumento pTipoDocumento, String pTipoRicercaAgente, string CodiceInternoAgente, String CausaleDocumento, Int32 AnnoDocumento, Int32 NumeroDocumento, string CodiceInternoCliente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, DateTime? DataConsegnaIniziale, DateTime? DataConsegnaFinale, Boolean isEvasi, bool? IsOrdiniProvvisoriChiusi, bool? IsOrdiniSospesi, bool? IsOrdiniTemplate, String CodicePuntoVendita, DateTime? DataDocumentoXCliente, long? IdOrdineXCliente, string SuffissoOrdineXcliente, string NotaDocumento, bool IsSoloXConteggio, List<String> ListaCodiciInterniArticolo)
        {
            List<TestataOrdine> vltoProvvisoriTMP = new List<TestataOrdine>();
            List<TestataOrdine> vltoDefinitivi = new List<TestataOrdine>();
            List<TestataOrdine> FinalList = new List<TestataOrdine>();

            if (pStatoInoltroOrdini.Equals("N") || pStatoInoltroOrdini.Equals("T") || pStatoInoltroOrdini.Equals("I"))
            {
                vltoProvvisoriTMP = Ambiente.DocumentoDAL.GetListaTestateOrdini(false, pTipoDocumento, pTipoRicercaAgente, CodiceInternoAgente, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataConsegnaIniziale, DataConsegnaFinale, (pStatoInoltroOrdini.Equals("I")), false, IsOrdiniProvvisoriChiusi, IsOrdiniSospesi, IsOrdiniTemplate, false, CodicePuntoVendita, DataDocumentoXCliente, IdOrdineXCliente, SuffissoOrdineXcliente, NotaDocumento, null, null, null, null, null, null, null, null,false,false, ListaCodiciInterniArticolo,null);
            }

            if (pStatoInoltroOrdini.Equals("S") || pStatoInoltroOrdini.Equals("T"))
            {
                vltoDefinitivi = Ambiente.DocumentoDAL.GetListaTestateOrdini(true, pTipoDocumento, pTipoRicercaAgente, CodiceInternoAgente, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataConsegnaIniziale, DataConsegnaFinale, false, isEvasi, IsOrdiniProvvisoriChiusi, IsOrdiniSospesi, IsOrdiniTemplate, false, CodicePuntoVendita, DataDocumentoXCliente, IdOrdineXCliente, SuffissoOrdineXcliente, NotaDocumento, null, null, null, null, null, null, null, null, false,false, ListaCodiciInterniArticolo,null);
            }

            //Faccio prima la add dei provvisori e poi dei definitivi, cambiando prima il flag
            if (vltoProvvisoriTMP != null)
                foreach (TestataOrdine ltoProvvisori in vltoProvvisoriTMP)
                {
                    // Downstream calls such as GetNumeroRighe use this flag to choose the store,
                    // so it is set from the query that produced the row and not from the returned
                    // data.
                    ltoProvvisori.IsDefinitivoOProvvisorio = false;
                    FinalList.Add(ltoProvvisori);
                }

            // A null result from either query just adds nothing, and the merged list is still
            // returned.
            if (vltoDefinitivi != null)
                foreach (TestataOrdine ltoDefinitivi in vltoDefinitivi)
                {
                    ltoDefinitivi.IsDefinitivoOProvvisorio = true;
                    FinalList.Add(ltoDefinitivi);
                }

            return FinalList;
        }


        /// <summary>
        /// Builds the forwarded-orders view. It takes the definitive headers, adds provisional ones
        /// that were forwarded correctly and are not already present, then tags, filters by
        /// address, type and agents, and finally adds totals and row counts.
        /// </summary>
        public static List<TestataOrdine> GetListaOrdiniInoltrati(IAmbiente Ambiente, TipoDocumento pTipoDocumento, Boolean IsFiltroXCapoArea, Boolean IsFiltroXAgenti, String TipoEstrazione, String CausaleDocumento, Int32 AnnoDocumento, Int32 NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzoCliente = null, DateTime? DataRegistrazioneIniziale = null, DateTime? DataRegistrazioneFinale = null, DateTime? DataConsegnaIniziale = null, DateTime? DataConsegnaFinale = null, List<Agente> AgentiCoinvolti = null, String OrdiniAperti = null, String CodicePuntoVendita = null, DateTime? DataDocumentoXCliente = null, long? IdOrdineXCliente = null, string SuffissoOrdineXcliente = null, String NotaDocumento = null)
        {
            List<TestataOrdine> ltoInoltratiDaBMS = new List<TestataOrdine>();
            List<TestataOrdine> llFinalList = new List<TestataOrdine>();


            bool? isOrdiniAperti = false;


            // The mapping is inverted: "S" sends false and "N" sends true to the DAL. A null or
            // any other value sends null.
            switch (OrdiniAperti)
            {
                case "S":
                    isOrdiniAperti = false;
                    break;
                case "N":
                    isOrdiniAperti = true;
                    break;
                default: 
                    isOrdiniAperti = null;
                    break;
            }

            // Both queries use search type "T" with no agent code, because the agent filter is
            // applied in memory further down.
            ltoInoltratiDaBMS = Ambiente.DocumentoDAL.GetListaTestateOrdini(true, pTipoDocumento, "T", null, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataConsegnaIniziale, DataConsegnaFinale, false, isOrdiniAperti, false, false, false, false, CodicePuntoVendita, DataDocumentoXCliente, IdOrdineXCliente, SuffissoOrdineXcliente, NotaDocumento, null, null, null, null, null, null, null, null, false,false, null,null);

            // A provisional header is kept only if it has no forward error and its PkDocDefinitivo
            // has a causal plus a non-zero year and number. It is also dropped when a definitive
            // header has an equal PkDocDefinitivo, so a document forwarded and already on the
            // definitive side appears only once.
            var loltoInNONDaBMS = Ambiente.DocumentoDAL.GetListaTestateOrdini(false, pTipoDocumento, "T", null, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataConsegnaIniziale, DataConsegnaFinale, false, isOrdiniAperti, true, false, false, true, CodicePuntoVendita, DataDocumentoXCliente, IdOrdineXCliente, SuffissoOrdineXcliente, NotaDocumento, null, null, null, null, null, null, null, null, false,false, null,null).Where(x=>!x.IsErroreInoltro && !String.IsNullOrEmpty(x.PkDocDefinitivo.CausaleDocumento) && x.PkDocDefinitivo.AnnoDocumento!=0 && x.PkDocDefinitivo.NumeroDocumento!=0).ToList().Where(loc => !ltoInoltratiDaBMS.Any(bms => bms.PkDocDefinitivo.Equals(loc.PkDocDefinitivo))).ToList();

            // llFinalList points at the same list object as ltoInoltratiDaBMS, so the loop below
            // grows that list in place.
            llFinalList = ltoInoltratiDaBMS;

            foreach (var testataNonDaBMS in loltoInNONDaBMS)
            {
                llFinalList.Add(testataNonDaBMS);
            }


            if (!String.IsNullOrEmpty(CodiceIndirizzoCliente))
            {
                llFinalList = llFinalList.Where(x => x.IndirizzoDoc.Codice == CodiceIndirizzoCliente).ToList();
            }

            //Trovo PER USCITE A VALORE le causali che da MyMB possono essere inviate
            List<CausaleDocumento> lcCausaliXInserimentoGiaEsistenti = Ambiente.DocumentoDAL.GetCausaliXInserimentoDoc(0, "0", "0");

            // IsProvenienteDaBraneLio is true when the definitive causal matches a causal returned
            // by GetCausaliXInserimentoDoc(0, "0", "0"). A header with no definitive key or an
            // empty causal gets false.
            for (Int32 i = 0; i < llFinalList.Count; i++)
            {
                TestataOrdine to = llFinalList[i];
                if (to.PkDocDefinitivo != null && !String.IsNullOrEmpty(to.PkDocDefinitivo.CausaleDocumento))
                {
                    CausaleDocumento ldlCausale_XTest = lcCausaliXInserimentoGiaEsistenti.Where(x => x.Codice == to.PkDocDefinitivo.CausaleDocumento).FirstOrDefault();
                    to.IsProvenienteDaBraneLio = (ldlCausale_XTest != null);
                }
                else
                {
                    to.IsProvenienteDaBraneLio = false;
                }


                // IsInAccettazione is true only for flagged type-P headers with a filled
                // definitive key for which the DAL finds no order rows made from that document.
                // Every other header gets false.
                if (to.IsProvenienteDaBraneLio==true)
                {
                    if (to.TipoDoc == TipoDocumento.P && ChiaveDocumento.IsChiaveDocumentoValorizzata(to.PkDocDefinitivo) == true)
                    {
                        bool isEsistonoRigheNelDoc = Ambiente.DocumentoDAL.IsEsistonoRigheOrdineFromPreventivo(to.PkDocDefinitivo);
                        to.IsInAccettazione = !isEsistonoRigheNelDoc;
                    }
                    else
                        to.IsInAccettazione = false;
                }
                else
                    to.IsInAccettazione = false;

            }


            // "M" keeps only flagged headers and "D" keeps only unflagged ones. Any other value
            // leaves the list as it is.
            if (TipoEstrazione == "M")
                llFinalList = llFinalList.Where(llto => llto.IsProvenienteDaBraneLio == true).ToList();
            else if (TipoEstrazione == "D")
                llFinalList = llFinalList.Where(llto => llto.IsProvenienteDaBraneLio == false).ToList();

            List<Agente> ListaAgentiPiatta = new List<Agente>();

            // Agent filtering runs only when AgentiCoinvolti has entries. A null or empty list
            // leaves every header in place.
            if (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0)
            {
                List<Agente> ListaCapiArea = GestioneSoggetto.GetListaCapiArea(Ambiente);
                List<Agente> ListaCompletaAgenti= GestioneSoggetto.GetListaDettagliataAgenti(Ambiente, Ambiente.UtenteCorrente);

                if (IsFiltroXCapoArea)
                {
                    var CapiAreaCoinvolti = ListaCapiArea.Where(cpa => AgentiCoinvolti.Any(agc => agc.CodiceInterno == cpa.CodiceInterno)).ToList();
                    // In area-manager mode, selected codes that are not area managers are ignored.
                    // The flat list holds the managers themselves plus every agent whose
                    // AgenteDiRiferimento is one of them.
                    ListaAgentiPiatta = ListaCompletaAgenti.Where(lac => CapiAreaCoinvolti.Any(cac => cac.CodiceInterno == lac.AgenteDiRiferimento.CodiceInterno || cac.CodiceInterno==lac.CodiceInterno)).ToList();
                }
                else if (IsFiltroXAgenti)
                    ListaAgentiPiatta = ListaCompletaAgenti.Where(lac => AgentiCoinvolti.Any(agc => agc.CodiceInterno == lac.CodiceInterno)).ToList();
                else
                    ListaAgentiPiatta = ListaCompletaAgenti.Where(lac => AgentiCoinvolti.Any(agc => agc.CodiceInterno == lac.CodiceInterno)).ToList();

                // A header stays only if its AgenteDoc code appears in the flat list. An empty
                // flat list removes every header.
                llFinalList = llFinalList.Where(to => ListaAgentiPiatta.Any(lap => lap.CodiceInterno == to.AgenteDoc.CodiceInterno)).ToList();
            }

            // Totals and row counts are loaded after all filtering, so the per-header DAL calls
            // run only for rows that are returned. The ref result is stored back in its slot in
            // case SetTotaliDocumento replaces the instance.
            for (var i = 0; i < llFinalList.Count(); i++)
            {
                TestataOrdine to = llFinalList[i];
                SetTotaliDocumento(Ambiente, ref to);
                llFinalList[i] = to;
                llFinalList[i].NrRighe = Ambiente.DocumentoDAL.GetNumeroRighe(llFinalList[i].IsDefinitivoOProvvisorio, llFinalList[i].IDElaborazione, llFinalList[i].ProgressivoElaborazione, llFinalList[i].PkDocDefinitivo);
            }


            return llFinalList;
        }


        /// <summary>
        /// Wraps the keys in a temporary TestataOrdine so SetTotaliDocumento can be reused without
        /// a stored header, then returns that header's TotaliDocumento array.
        /// </summary>
        public static decimal[] GetTotaliDocumento(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, Int32 IdElaborazione, Int32 ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            TestataOrdine to = new TestataOrdine();
            to.IsDefinitivoOProvvisorio = IsDefinitivoOProvvisorio;
            to.IDElaborazione = IdElaborazione;
            to.ProgressivoElaborazione = ProgressivoElaborazione;
            to.PkDocDefinitivo = PkDoc;
            SetTotaliDocumento(Ambiente, ref to);
            return to.TotaliDocumento;
        }


        /// <summary>
        /// Element 0 of the totals array is taken as the document total.
        /// </summary>
        public static decimal GetTotaleDocumento(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, Int32 IdElaborazione, Int32 ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            return GetTotaliDocumento(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc)[0];
        }


        /// <summary>
        /// A Soglia of zero or less means no threshold: the result is true and ImportoDocumento is
        /// left untouched. Otherwise an ImportoGiaCalcolato of 0 triggers a fresh provisional
        /// total, which is returned through ImportoDocumento. Example: with a Soglia of 100 and a
        /// total of exactly 100, the result is true, because the test is &gt;=.
        /// </summary>
        public static bool IsImportoOrdineSuperioreASoglia(IAmbiente Ambiente, Int32 IdElaborazione, Int32 ProgressivoElaborazione, decimal ImportoGiaCalcolato, decimal Soglia, ref decimal ImportoDocumento)
        {
            bool isImportoOrdineSuperioreASoglia;
            if (Soglia > 0)
            {
                if (ImportoGiaCalcolato == 0)
                    ImportoDocumento = GetTotaleDocumento(Ambiente, false, IdElaborazione, ProgressivoElaborazione, null);
                else
                    ImportoDocumento = ImportoGiaCalcolato;

                isImportoOrdineSuperioreASoglia = (ImportoDocumento >= Soglia);
            }
            else
            {
                isImportoOrdineSuperioreASoglia = true;
            }

            return isImportoOrdineSuperioreASoglia;
        }


        /// <summary>
        /// A setting chooses the source. The DDT query receives only the customer, address,
        /// registration dates, point of sale and key. The other query also gets the document type,
        /// the delivery dates and isRicercaXSaldato. Both paths apply the same optional agent
        /// filter and article extraction, and both fill the ref lists rather than returning a
        /// value.
        /// </summary>
        public static void GetListaArticoliVenduto(IAmbiente Ambiente, Cliente pCliente, Indirizzo pIndirizzoRicerca, TipoDocumento pTipoDocumento, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, DateTime? DataConsegnaIniziale, DateTime? DataConsegnaFinale, List<Agente> AgentiCoinvolti, String RigheOrdineAperte, String CodicePuntoVendita, ChiaveDocumento pkDoc, Boolean isRicercaXSaldato, ref List<Articolo> ListaArticoliCoinvolti, ref List<RigaOrdineRaggruppata> ListaCompletaRigheCoinvolte)
        {
            if (Ambiente.ParametriDAL.IsRicercaArticoloXVendutoUltimoPeriodoDaDDT)
            {
                ListaCompletaRigheCoinvolte = Ambiente.DocumentoDAL.GetRigheVendutoDDT(pCliente, pIndirizzoRicerca, 0, DataRegistrazioneIniziale, DataRegistrazioneFinale, CodicePuntoVendita, pkDoc);
                if (AgentiCoinvolti?.Any() ?? false) ListaCompletaRigheCoinvolte = ListaCompletaRigheCoinvolte.Where(x => AgentiCoinvolti.Any(a => a.CodiceInterno == x.Testata.CodiceInternoAgente)).ToList();
                // Distinct relies on the Articolo type's own equality, so identical articles
                // coming from different rows merge only if Equals treats them as equal. The result
                // is then sorted by Codice.
                ListaArticoliCoinvolti = ListaCompletaRigheCoinvolte.Select(x => x.Riga.art).Distinct().OrderBy(x => x.Codice).ToList();
            }
            else
            {
                ListaCompletaRigheCoinvolte = Ambiente.DocumentoDAL.GetRigheVenduto(pCliente, pIndirizzoRicerca, pTipoDocumento, DataRegistrazioneIniziale, DataRegistrazioneFinale, DataConsegnaIniziale, DataConsegnaFinale, CodicePuntoVendita, pkDoc, isRicercaXSaldato);
                if (AgentiCoinvolti?.Any() ?? false) ListaCompletaRigheCoinvolte = ListaCompletaRigheCoinvolte.Where(x => AgentiCoinvolti.Any(a => a.CodiceInterno == x.Testata.CodiceInternoAgente)).ToList();
                // Same steps as the DDT path, applied to the rows from the general sold-rows
                // query.
                ListaArticoliCoinvolti = ListaCompletaRigheCoinvolte.Select(x => x.Riga.art).Distinct().OrderBy(x => x.Codice).ToList();
            }

        }


      

    }
}
