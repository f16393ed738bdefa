/*
 * Loads, builds and saves document rows. Reading: DDT and invoice rows come from DocumentoDAL and
 * get order references and size/colour descriptions. On SQL Server they may then be filtered, or
 * folded into virtual parent rows, one per article and net display price. Building: the
 * PopolaRigaDaArticolo overloads fill a RigaOrdine from an article, header and quantity with
 * pricing, stock figures, customer codes, kit flags and catalogue links. Writing:
 * InsertOrUpdateRigaOrdine chooses insert or update; InsertRigaOrdine and UpdateRigaOrdine then
 * write the main row, rewrite its size/colour child rows and keep the linked new-article row in
 * step, before promotions, commission and additional descriptions are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        #region Interrogazioni

        /// <summary>
        /// Returns DDT rows for a header, restricted at DAL level by IsSoloFiglieOSoloMadri and
        /// IdRigaDiRiferimento. The last three parameters act only when virtual grouping is
        /// requested, the grouping parameter is on and the database is SQL Server.
        /// </summary>
        public static List<RigaDDT> GetRigheDDT(IAmbiente Ambiente, TestataDocumento tdDDT, Boolean IsEvitaPopolamentoSottoEntita, Boolean? IsSoloFiglieOSoloMadri,Int32 IdRigaDiRiferimento,Boolean IsRaggruppaVirtualmenteRigheTagliaColore,String CodiceInternoArticolo, decimal? PrezzoNettoXVisualizzazione)
        {
            List<RigaDDT> lro = Ambiente.DocumentoDAL.GetRigheDDT(tdDDT, IsSoloFiglieOSoloMadri, IdRigaDiRiferimento);
            // Both lookup lists stay null when sub-entity population is skipped; each use below is
            // guarded by the same flag.
            List<TagliaArticolo> lst_t = null;
            List<ColoreArticolo> lst_c = null;
            if (!IsEvitaPopolamentoSottoEntita)
            {
                // Sizes and colours are loaded once per call and then searched in memory for each
                // row.
                lst_t = Ambiente.ArticoloDAL.GetListaTaglie();
                lst_c = Ambiente.ArticoloDAL.GetListaColori();
            }
            for (Int32 i = 0; i < lro.Count();i++ )
            {
                // Order references are set through ref on this local variable and lro[i] is not
                // reassigned, so only changes made to the row object itself show in the list.
                RigaDDT ro = lro[i];

                //Riferimenti Ordine
                Ambiente.DocumentoDAL.SetRiferimentiOrdineInRigaDDT(tdDDT.PkDocDefinitivo, IsRaggruppaVirtualmenteRigheTagliaColore, ref ro);

                //Colore
                if (!IsEvitaPopolamentoSottoEntita && Utility.IsCodiceValorizzato(ro.CodiceColore))
                {
                    // Takes the first colour whose Codice equals the row's code; with no match the
                    // row's description keeps its previous value.
                    ColoreArticolo c = lst_c.Where(x => x.Codice == ro.CodiceColore).FirstOrDefault();
                    if (c != null) ro.DescrizioneColore = c.Descrizione;
                }
                //Taglia
                if (!IsEvitaPopolamentoSottoEntita && Utility.IsCodiceValorizzato(ro.CodiceTaglia))
                {
                    // Same lookup as for colours, against the size list; an unmatched code leaves
                    // DescrizioneTaglia unchanged.
                    TagliaArticolo c = lst_t.Where(x => x.Codice == ro.CodiceTaglia).FirstOrDefault();
                    if (c != null) ro.DescrizioneTaglia = c.Descrizione;
                }               
            }
            // Filtering branch: returns the plain rows behind one grouped line, identified by
            // article internal code and optionally by net display price. It takes precedence over
            // grouping, so these rows come back ungrouped.
            if (!String.IsNullOrEmpty(CodiceInternoArticolo) & IsRaggruppaVirtualmenteRigheTagliaColore&& Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && Ambiente.DataBaseType == DBType.MSSQLServer)
            {
                // Every row needs a non-null art here, since its CodiceInterno is read for each
                // row.
                lro = lro.Where(x => x.art.CodiceInterno == CodiceInternoArticolo).ToList();
                if (PrezzoNettoXVisualizzazione.HasValue)
                {
                    // Decimal equality ignores scale, so a requested 12.5 matches a stored 12.50.
                    lro = lro.Where(x=>x.PrezzaturaImputata.PrezzoNettoXVisualizzazione==PrezzoNettoXVisualizzazione.Value).ToList();
                }
            }
            else if (IsRaggruppaVirtualmenteRigheTagliaColore && Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && Ambiente.DataBaseType == DBType.MSSQLServer)
            {
                // Grouping branch, used when no article filter is given.
                RaggruppaRigheDDTConMadriVirtuali(ref lro);
            }
            return lro;
        }

        /// <summary>
        /// Replaces size-managed rows with one synthetic parent per article and net display price.
        /// Only rows whose article IsGestitoATaglie and whose CodiceTaglia is set form groups.
        /// </summary>
        private static void RaggruppaRigheDDTConMadriVirtuali(ref List<RigaDDT> lro)
        {
            // Each group keeps its lowest IdRiga, its rows, the summed QuantitaImputata and the
            // first three Valore entries summed index by index. For example, {10,2,12} and {5,1,6}
            // give {15,3,18}. Every grouped row needs at least three Valore entries.
            var groupedRigheOrdine = from rigaOrdine in lro
                                     where rigaOrdine.art.IsGestitoATaglie && Utility.IsCodiceValorizzato(rigaOrdine.CodiceTaglia)
                                     group rigaOrdine by new { Articolo = rigaOrdine.art, Prezzo = rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione } into g
                                     select new { Key = g.Key, IdRigaMin = g.Min(x => x.IdRiga), lstRiga = g.ToList(), QuantitaImputata = g.Sum(x => x.QuantitaImputata),Valore=new decimal[]{g.Sum(x => x.Valore[0]),g.Sum(x => x.Valore[1]),g.Sum(x => x.Valore[2])} };
            foreach (var gruppo in groupedRigheOrdine)
            {
                // The parent is a clone of the group's first row, so it inherits that row's item
                // and fields before quantity, value and ids are overwritten.
                RigaDDT roMadre = gruppo.lstRiga.First().Clone() as RigaDDT;
                // The synthetic id comes from the group's lowest IdRiga: a minimum of 7 gives
                // (7+1)*100000 = 800000. The +1 keeps a minimum of 0 from producing 0; that case
                // gives 100000.
                roMadre.IdRiga = (gruppo.IdRigaMin + 1) * 100000;
                // A fresh, empty key, so the parent carries no link to an order row.
                roMadre.PkRigaOrdineProvenienza = new ChiaveRigaDocumento();
                // Quantity and values are the group totals, not the cloned row's own figures.
                roMadre.QuantitaImputata = gruppo.QuantitaImputata;
                roMadre.Valore = gruppo.Valore;

                // Removal matches on CodiceInterno and price, and only takes rows whose
                // RigaMadreRaggruppamentoTaglieColori is null. It does not test IsGestitoATaglie
                // or CodiceTaglia, so any such row with the same code and price is dropped too.
                lro.RemoveAll(x => x.RigaMadreRaggruppamentoTaglieColori == null && x.art.CodiceInterno == gruppo.Key.Articolo.CodiceInterno && x.PrezzaturaImputata.PrezzoNettoXVisualizzazione == gruppo.Key.Prezzo);
                // Parents are appended after the surviving rows, so the original row order is not
                // kept.
                lro.Add(roMadre);
            }
        }

        /// <summary>
        /// Rows of an accompanying invoice or a corrispettivo are read as DDT rows, with
        /// sub-entities filled, no parent/child restriction and reference row 0. Other invoices use
        /// the DAL's invoice query.
        /// </summary>
        public static List<RigaDDT> GetRigheFattura(IAmbiente Ambiente, TestataDocumento tdFattura)
        {
            List<RigaDDT> lro = null;
            if (tdFattura.IsCausaleXFatturaAccompagnatoria || tdFattura.IsCorrispettivo)
            {
                lro = GestioneDocumento.GetRigheDDT(Ambiente, tdFattura,false,null,0);
            }
            else
            {
                lro = Ambiente.DocumentoDAL.GetRigheFattura(tdFattura);
            }
            return lro;
        }
        #endregion

        #region Funzioni Ausiliarie Pubbliche
        /// <summary>
        /// Popola una riga documentale con i dati dell'articolo, senza calcolarne la prezzatura
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ro">Riga da popolare</param>
        /// <param name="pArticolo">Articolo</param>
        /// <param name="pQuantita">Quantita</param>
        public static void PopolaRigaDaArticolo_NoPrezzatura(IAmbiente Ambiente, ref RigaOrdine ro, Articolo pArticolo, decimal pQuantita, string codiceInternoCliente = null, List<string> codiciPuntoVendita = null)
        {
            // A null row is replaced by a new one, which reaches the caller through ref.
            if (ro == null) { ro = new RigaOrdine(); }
            ro.art = pArticolo;
            // The row starts with zero imputed quantity, whatever it held before.
            ro.QuantitaImputata = 0;
            // codiciPuntoVendita goes as is to the stock queries, including its null default.
            ro.QuantitaInArrivo = GestioneArticolo.GetQtaInArrivo(Ambiente, pArticolo, null, codiciPuntoVendita);
            ro.Disponibilita = GestioneArticolo.GetDisponibilita(Ambiente, pArticolo.CodiceInterno, null, null, codiciPuntoVendita);
            ro.NrImballiVendibili = GestioneArticolo.GetNrImballiVendibili(Ambiente, pArticolo);
            // GetArticoloCliente returns the customer's code at index 0 and description at index
            // 1; both are written onto the article held by the row.
            String[] articoloCliente = Ambiente.ArticoloDAL.GetArticoloCliente(pArticolo.CodiceInterno, codiceInternoCliente);
            ro.art.CodiceArticoloCliente = articoloCliente[0];
            ro.art.DescrizioneArticoloCliente = articoloCliente[1];
            // Index 0 is the parent-of-kit/set flag and index 1 the child flag.
            Boolean[] IsKit_O_SetArticolo = Ambiente.ArticoloDAL.GetKitOSet(pArticolo.CodiceInterno);
            ro.art.IsPadreKitOSet = IsKit_O_SetArticolo[0];
            ro.art.IsFiglioKitOSet = IsKit_O_SetArticolo[1];
            // No pricing is computed here, so the promotional flag reads ListinoUtilizzato from
            // whatever PrezzaturaStandard the row already carries.
            ro.IsPrezzoDaListinoPromozionale = Ambiente.ListinoDAL.IsListinoPromozionale(ro.PrezzaturaStandard.ListinoUtilizzato);
            // The parameter selects the new or the legacy catalogue lookup; both are keyed by
            // article Codice, not CodiceInterno.
            if (Ambiente.ParametriDAL.IsAbilitataNuovaGestioneCataloghi)
            {
                ro.art.ListaLinkInCataloghi = Ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(ro.art.Codice);
            }
            else
            {
                ro.art.ListaLinkInCataloghi = Ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi_Vecchio(ro.art.Codice);
            }
        }

        /// <summary>
        /// Prepares a row for an order header: row type, goods type, pricing, stock, customer data,
        /// kit flags, delivery date, minimum-price listino and catalogue links. Only the pricing
        /// depends on pQuantita.
        /// </summary>
        public static void PopolaRigaDaArticolo(IAmbiente Ambiente, ref RigaOrdine ro, Articolo pArticolo, decimal pQuantita, TestataOrdine pTestata)
        {
            if (ro == null) { ro = new RigaOrdine(); }
            ro.art = pArticolo;
            ro.TipoRiga = pTestata.TipoRigaDefault;
            // Loan override: when loan rows are enabled and the article type code equals the loan
            // article type, the loan default row type replaces the header default.
            if (Ambiente.ParametriDAL.IsAbilitaGestioneRigaInComodato &&
                ro.art.CodiceTipoArticolo==Ambiente.ParametriDAL.CodiceTipoArticoloComodato)
            {
                ro.TipoRiga = Ambiente.ParametriDAL.TipoRigaDefaultComodato;
            }
            ro.FlagTipoMerce = pTestata.FlagTipoMerceDefault;
            decimal quantita;
            quantita = 0;
            // Pricing is always asked for a positive quantity: 0 or -3 become 1, while 2.5 stays
            // 2.5.
            if (pQuantita <= 0)
            {
                quantita = 1;
            }
            else
                quantita = pQuantita;
            // Pricing is dated DateTime.Now, while the minimum-price lookup below uses the
            // header's DataPrezzatura.
            ro.PrezzaturaStandard = GestioneListino.GetPrezzatura(Ambiente, ro.art, pTestata.ClienteDoc, pTestata.IndirizzoDoc, pTestata.PagamentoDoc, DateTime.Now, quantita, true, pTestata.IVATestata, pTestata.ContrattoApplicato,null,pTestata.GrigliaScontiTestata);
            // Imputed pricing starts from a Clone of the standard pricing rather than the same
            // reference.
            ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
            // The quantity used for pricing is not stored; the row's imputed quantity starts at
            // zero.
            ro.QuantitaImputata = 0;

            // Stock figures use the codes of the visible points of sale, whereas the _NoPrezzatura
            // variant takes them from the caller.
            List<string> lstPV = GestioneLogistica.GetListaPVVisibili(Ambiente).Select(i => i.Codice).ToList();
            ro.QuantitaInArrivo = GestioneArticolo.GetQtaInArrivo(Ambiente, pArticolo, null, lstPV);
            ro.Disponibilita = GestioneArticolo.GetDisponibilita(Ambiente, pArticolo.CodiceInterno, null, null, lstPV);
            ro.NrImballiVendibili = GestioneArticolo.GetNrImballiVendibili(Ambiente, pArticolo);
            // Quantity of this article and lot already in the provisional order identified by
            // IDElaborazione and ProgressivoElaborazione; the lot is whatever the row already
            // holds.
            ro.QtaArticoloLottoInOrdineProvvisorio = Ambiente.DocumentoDAL.QtaArticoloLottoInOrdineProvvisorio(pTestata.IDElaborazione, pTestata.ProgressivoElaborazione, ro.art, ro.LottoSelezionato);
            // Needs a non-null ClienteDoc on the header.
            String[] articoloCliente = Ambiente.ArticoloDAL.GetArticoloCliente(pArticolo.CodiceInterno, pTestata.ClienteDoc.CodiceInterno);
            ro.art.CodiceArticoloCliente = articoloCliente[0];
            ro.art.DescrizioneArticoloCliente = articoloCliente[1];
            Boolean[] IsKit_O_SetArticolo = Ambiente.ArticoloDAL.GetKitOSet(pArticolo.CodiceInterno);
            ro.art.IsPadreKitOSet = IsKit_O_SetArticolo[0];
            ro.art.IsFiglioKitOSet = IsKit_O_SetArticolo[1];
            ro.DataConsegna = pTestata.DataConsegna;
            // Minimum-price listino for the header's pricing date and its payment currency.
            ro.InfoListinoXPrezzoMinimo = GestioneListino.GetListinoXPrezzoMinimo(Ambiente, ro.art, pTestata.DataPrezzatura, pTestata.PagamentoDoc.ValutaModalitaDiPagamento);
            ro.IsPrezzoDaListinoPromozionale = Ambiente.ListinoDAL.IsListinoPromozionale(ro.PrezzaturaStandard.ListinoUtilizzato);
            if (Ambiente.ParametriDAL.IsAbilitataNuovaGestioneCataloghi)
            {
                ro.art.ListaLinkInCataloghi = Ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi(ro.art.Codice);
            }
            else
            {
                ro.art.ListaLinkInCataloghi = Ambiente.ArticoloDAL.GetListaLinkArticoloInCataloghi_Vecchio(ro.art.Codice);
            }
        }
        /// <summary>
        /// Valorizza una riga inserendo un articolo ridotto
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ro"></param>
        /// <param name="pArticolo"></param>
        /// <param name="pQuantita"></param>
        public static void PopolaRigaDaArticoloRidotto(IAmbiente Ambiente, ref RigaOrdine ro, ArticoloRidotto pArticolo, decimal pQuantita, TestataOrdine pTestata)
        {
            // Expects a non-null ro, since ro.art is assigned here before PopolaRigaDaArticolo's
            // own null check is reached.
            Articolo art = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(pArticolo.CodiceInterno);
            ro.art = art;
            PopolaRigaDaArticolo(Ambiente, ref ro, art, pQuantita, pTestata);
        }

        /// <summary>
        /// Valorizza una riga inserendo un articolo ridotto
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ro"></param>
        /// <param name="pArticolo"></param>
        /// <param name="pQuantita"></param>
        public static RigaOrdine PopolaRigaDaArticoloRidotto(IAmbiente Ambiente, RigaOrdine ro, ArticoloRidotto pArticolo, decimal pQuantita, TestataOrdine pTestata)
        {
            // The caller's object is itself filled, so the returned row is the same instance that
            // was passed in.
            Articolo art = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(pArticolo.CodiceInterno);
            ro.art = art;
            PopolaRigaDaArticolo(Ambiente, ref ro, art, pQuantita, pTestata);
            return ro;
        }

        /// <summary>
        /// Restituisce una riga ordine inizializzata e popolata con prezzatura in base ai dati dell'articolo
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pArticolo">Articolo da valorizzare in riga</param>
        /// <param name="pQuantita">quantità per calcolo prezzatura</param>
        /// <param name="pTestata">Dati testata</param>
        public static RigaOrdine PopolaRigaDaArticolo(IAmbiente Ambiente, Articolo pArticolo, decimal pQuantita, TestataOrdine pTestata)
        {
            // The row is created first, so the ref overload's null branch never runs on this path.
            RigaOrdine ro = new RigaOrdine();
            PopolaRigaDaArticolo(Ambiente,ref ro,pArticolo,pQuantita,pTestata);
            return ro;
        }

        /// <summary>
        /// Inserisce una riga in tabella di testata
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="riga">Riga d'ordine</param>
        /// <param name="IdNuovaRigaInserita"></param>
        public static void InsertRigaOrdine(IAmbiente Ambiente, RigaOrdine riga, TestataOrdine testata, ref int IdNuovaRigaInserita)
        {
            //Inserimento riga rustico
            if (Ambiente.UtilityDAL.GetCodiceInstallazione() == "AI")
            {
                //forzo posizioneNellaPagina a 0 
                //non devo inserire, solo recuperare
                int posizioneNellaPagina = 0;
                // On the "AI" installation the row goes through InsertRigaRustico, which also sets
                // IdNuovaRigaInserita. The size/colour check and child-row writing below are
                // skipped on this path.
                InsertRigaRustico(Ambiente, testata, riga, ref posizioneNellaPagina, ref IdNuovaRigaInserita);
            }
            else
            {
                //Inserimento riga standard
                Ambiente.DocumentoDAL.InsertRiga(riga, ref IdNuovaRigaInserita);

                //dalla versione 57.71.8.10 in caso di articoli gestiti a taglie/colori e riga non valorizzata tra le righe derivate
                //emetto una eccezione

                if (Ambiente.DataBaseType != DBType.Oracle && Ambiente.DataBaseType != DBType.DB2AS400)
                {
                    // Runs only off Oracle and DB2AS400, and after InsertRiga, so the main row has
                    // already gone to the DAL when TagliaEColoreException is thrown. For example,
                    // a size-managed article with quantity 5 and an empty list throws, while
                    // quantity 0 passes.
                    if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                    {
                        //Se la lista righe taglie è nulla o nessuna quantità per taglia era stata richiesta
                        //e la quantità da ordinare è diversa da zero
                        //emetto l'errore
                        if (riga.listaRigheTagliaColore == null || riga.listaRigheTagliaColore.Count == 0)
                        {
                            if (riga.QuantitaImputata != 0) { throw new TagliaEColoreException(riga); }
                        }
                    }
                }
                // Child rows are processed whenever the list is non-null; an empty list still
                // deletes existing derived rows.
                if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                {
                    if (riga.listaRigheTagliaColore != null)
                    {
                        InsertOrUpdateRigheTagliaColoreDaRiga(Ambiente, riga, testata, IdNuovaRigaInserita);
                    }
                }
            }

            // The linked new-article row takes the main row's keys and new id before its existence
            // check decides between update and insert.
            if (riga.IsRigaConNuovoArticolo && riga.RigaNuovoArticoloRiferimento != null)
            {
                riga.RigaNuovoArticoloRiferimento.IdElaborazione = riga.IDElaborazione;
                riga.RigaNuovoArticoloRiferimento.ProgressivoElaborazione = riga.ProgressivoElaborazione;
                riga.RigaNuovoArticoloRiferimento.IdRiga = IdNuovaRigaInserita;
                if (Ambiente.DocumentoDAL.IsEsisteRigaNuovoArticolo(riga.RigaNuovoArticoloRiferimento))
                {
                    UpdateRigaNuovoArticolo(Ambiente, riga.RigaNuovoArticoloRiferimento);

                }
                else
                {
                    InsertRigaNuovoArticolo(Ambiente, riga.RigaNuovoArticoloRiferimento);

                }
            }
        }

        /// <summary>
        /// Inserisce una riga persistente secondaria che comprende la riga taglia e colore imputate con quantità valide
        /// </summary>        
        /// <param name="Ambiente"></param>
        /// <param name="riga">Riga d'ordine di materializzazione taglie e oolori</param>
        public static void InsertOrUpdateRigheTagliaColoreDaRiga(IAmbiente Ambiente, RigaOrdine riga, TestataOrdine testata, int IdRigaDiRiferimento)
        {
            // The size/colour guard is repeated here, so a direct call for any other article does
            // nothing.
            if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
            {
                if (riga.listaRigheTagliaColore != null)
                {
                    // Every derived row of the reference row is deleted first, then only those
                    // with quantity are written back. For example, S=2 and M=0 leaves only S.
                    Ambiente.DocumentoDAL.DeleteRigheDerivate(testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo,IdRigaDiRiferimento);

                    //inserisco le taglie colori con quantità immessa in riga tagliacolore
                    foreach (RigaOrdine rotemp in riga.listaRigheTagliaColore.Where(x=>x.QuantitaImputata>0))
                    {
                        int IdNuovaRigaTemp = 0;
                        // With per-size pricing enabled, each child keeps its own pricing and
                        // promotion. Otherwise it takes the parent's Prezzatura references,
                        // commission and promotion fields.
                        if (Ambiente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
                        {
                            rotemp.IdRigaDiRiferimento = IdRigaDiRiferimento;
                        }
                        else
                        { 
                            rotemp.IdRigaDiRiferimento = IdRigaDiRiferimento;
                            rotemp.PrezzaturaImputata = riga.PrezzaturaImputata;
                            rotemp.PrezzaturaStandard = riga.PrezzaturaStandard;
                            rotemp.Provvigione = riga.Provvigione;
                            rotemp.CodicePromozione = riga.CodicePromozione;
                            rotemp.IdRigaPromozione = riga.IdRigaPromozione;
                        }


                        // Existence is checked by each child's own keys; a newly inserted child
                        // gets its new IdRiga written back.
                        if (Ambiente.DocumentoDAL.IsEsisteRiga(rotemp.IDElaborazione, rotemp.ProgressivoElaborazione, rotemp.IdRiga))
                        {  Ambiente.DocumentoDAL.UpdateRiga(rotemp); }
                        else
                        {
                            Ambiente.DocumentoDAL.InsertRiga(rotemp, ref IdNuovaRigaTemp);
                            rotemp.IdRiga = IdNuovaRigaTemp;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Se la riga non esiste provvede ad inserire la riga e eventuali riga tagliaecolore
        /// Se la riga esiste provvede ad aggiornare la riga e riprocessare le taglie e colori
        /// </summary>        
        /// <param name="Ambiente"></param>
        /// <param name="riga">Riga d'ordine diversa da tagliacolore, altrimenti non viene eseguito</param>
        public static void InsertOrUpdateRigaOrdine(IAmbiente Ambiente,RigaOrdine riga,TestataOrdine testata, ref int IdNuovaRigaInserita, RigaPromozioneXVisualizzazione rigaPromozione = null,Boolean insert = false)
        {
            // The persisted price is set to the currency price before anything is written.
            riga.PrezzaturaImputata.Prezzo = riga.PrezzaturaImputata.PrezzoInValuta;

            // With insert true the row is first inserted and given its new IdRiga. The existence
            // check below then runs with that id, so the same row also reaches UpdateRigaOrdine
            // when found.
            if (insert)
            {
                InsertRigaOrdine(Ambiente, riga, testata , ref IdNuovaRigaInserita); //Provvedo ad inserire anche le righe tagliacolore
                riga.IdRiga = IdNuovaRigaInserita;
            }
            // The keys IDElaborazione, ProgressivoElaborazione and IdRiga decide between update
            // and insert.
            if (Ambiente.DocumentoDAL.IsEsisteRiga(riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga))
            {
                UpdateRigaOrdine(Ambiente, riga, testata ); //Provvedo ad aggiornare anche le righe tagliacolore
            }
            else
            {
                InsertRigaOrdine(Ambiente, riga, testata, ref IdNuovaRigaInserita); //Provvedo ad inserire anche le righe tagliacolore
                riga.IdRiga = IdNuovaRigaInserita;
            }

            //sistemo ordine elenco promozioni dell'articolo
            if ((riga.IdRigaDiRiferimento == default(int) || riga.IdRigaDiRiferimento == null) && riga.CodicePromozione != string.Empty && riga.IdRigaPromozione != null)
            {
                // Promotions are handled only for main rows (reference row 0 or null) that have a
                // promotion code and a promotion row id. The promotion row is looked up only when
                // the caller passes none, and nothing happens if none is found.
                if (rigaPromozione == null) { rigaPromozione = GetRigaPromozioneDaRigaOrdine(Ambiente, testata, riga); }
                if (rigaPromozione != null)
                { GestisciPromozioneDiRiga(Ambiente, testata, riga, rigaPromozione); }
            }

            // Commission is recomputed when either parameter is on; the promotion-only flag is
            // also passed to the calculation.
            if (Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga ||
                Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione)
            { 
                riga.Provvigione = GetScaglioneProvvigioneRiga(Ambiente,testata, riga,Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione); 
            }


            // Existing additional descriptions are always cleared, so a null list leaves the row
            // with none.
            DeleteRigheDescrizioneAggiuntiva(Ambiente, riga.IDElaborazione, riga.ProgressivoElaborazione,riga.IdRiga,0);
            if (riga.DescrizioniAggiuntive != null)
            {
                DeleteRigheDescrizioneAggiuntiva(Ambiente, riga.IDElaborazione, riga.ProgressivoElaborazione, riga.IdRiga, 0);
                foreach (RigaDescrizioneAggiuntiva rda in riga.DescrizioniAggiuntive)
                {
                    rda.IDElaborazione = riga.IDElaborazione;
                    rda.ProgressivoElaborazione = riga.ProgressivoElaborazione;
                    rda.IdRiga = riga.IdRiga;
                    // Each description's current id goes in by ref and is replaced with the id the
                    // insert returns.
                    int IdNuovaRigaDescrInserita = rda.IdRigaDescrizioneAggiuntiva;
                    InsertRigaDescrizioneAggiuntiva(Ambiente, rda, ref IdNuovaRigaDescrInserita);
                    rda.IdRigaDescrizioneAggiuntiva = IdNuovaRigaDescrInserita;
                }
            }
        }

        /// <summary>
        /// Aggiorna una riga in tabella di testata
        /// </summary>        
        /// <param name="testata">Testata</param>
        /// <param name="riga">Riga d'ordine</param>
        public static Boolean UpdateRigaOrdine(IAmbiente Ambiente, RigaOrdine riga, TestataOrdine testata)
        {
            // The DAL result is kept and returned unchanged at the end.
            Boolean isDidierrores = Ambiente.DocumentoDAL.UpdateRiga(riga);

            //dalla versione 57.71.8.10 in caso di articoli gestiti a taglie/colori e riga non valorizzata tra le righe derivate
            //emetto una eccezione
            if (Ambiente.DataBaseType != DBType.Oracle && Ambiente.DataBaseType != DBType.DB2AS400)
            {
                // Same quantity check as on insert, run after UpdateRiga has already been called.
                if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                {
                    //Se la lista righe taglie è nulla o nessuna quantità per taglia era stata richiesta
                    //e la quantità da ordinare è diversa da zero
                    //emetto l'errore
                    if (riga.listaRigheTagliaColore == null || riga.listaRigheTagliaColore.Count == 0)
                    {
                        if (riga.QuantitaImputata != 0) { throw new TagliaEColoreException(riga); }
                    }
                }
            }
            if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
            {
                if (riga.listaRigheTagliaColore != null)
                {
                    // Child rows are keyed to the row's own IdRiga here, where the insert path
                    // uses the newly returned id.
                    InsertOrUpdateRigheTagliaColoreDaRiga(Ambiente, riga, testata, riga.IdRiga);
                }
            }
            // Keeps the linked new-article row in step with the updated row's keys, inserting it
            // if it does not exist yet.
            if (riga.IsRigaConNuovoArticolo && riga.RigaNuovoArticoloRiferimento != null)
            {
                riga.RigaNuovoArticoloRiferimento.IdElaborazione = riga.IDElaborazione;
                riga.RigaNuovoArticoloRiferimento.ProgressivoElaborazione = riga.ProgressivoElaborazione;
                riga.RigaNuovoArticoloRiferimento.IdRiga = riga.IdRiga;
                if (Ambiente.DocumentoDAL.IsEsisteRigaNuovoArticolo(riga.RigaNuovoArticoloRiferimento))
                {
                    UpdateRigaNuovoArticolo(Ambiente, riga.RigaNuovoArticoloRiferimento);

                }
                else
                {
                    InsertRigaNuovoArticolo(Ambiente, riga.RigaNuovoArticoloRiferimento);

                }
            }
            return isDidierrores;
        }
        #endregion
    }
}
