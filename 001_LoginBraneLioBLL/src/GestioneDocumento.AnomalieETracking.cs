/*
 * Checks sales order headers for pricing anomalies, reprices the affected lines, and traces an
 * order line to its delivery notes and invoices. SetAnomalieXBloccoInoltro sets the threshold and
 * anomaly flags on a provisional header from the AnomaliaDocumento returned by
 * GetAnomalieDocumento. RicalcolaPrezzaturaDocumentoConAnomalie reads those flags and that anomaly
 * record, reloads the header, computes fresh prices and saves each changed line through
 * UpdateRigaOrdine. The GetRigheCon methods turn anomaly line ids back into stored order lines
 * with one GetRighe lookup per id. The tracking methods read rows through DocumentoDAL and add
 * values, totals or invoice references to them before returning them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Keeps the grouped lines whose line article has the same CodiceInterno as the given
        /// article, so two different Articolo instances with equal codes match.
        /// </summary>
        public static List<RigaOrdineRaggruppata> GetListaRigheVendutoCoinvolteXArticolo(Articolo art, List<RigaOrdineRaggruppata> ListaCompletaRigheCoinvolte)
        {
            // The result is always a new list, and an empty input list gives an empty result.
            return ListaCompletaRigheCoinvolte.Where(x => x.Riga.art.CodiceInterno == art.CodiceInterno).ToList<RigaOrdineRaggruppata>();
        }

        /// <summary>
        /// Changes the header only when IsDefinitivoOProvvisorio is false. For any other document,
        /// every flag keeps the value it already had.
        /// </summary>
        public static void SetAnomalieXBloccoInoltro(IAmbiente ambiente, ref TestataOrdine testataOrdine, decimal soglia)
        {
            if (!testataOrdine.IsDefinitivoOProvvisorio)
            {
                decimal importoAttualeDoc = 0;
                // When the header totals have not been calculated, zero is passed as the displayed
                // amount instead of reading TotaliDocumento[0].
                decimal ImportoVisualizzatoInTestata = testataOrdine.IsTotaliDocumentoCalcolati ? testataOrdine.TotaliDocumento[0] : 0;
                bool ImportoSuperioreALimite = IsImportoOrdineSuperioreASoglia(ambiente, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, ImportoVisualizzatoInTestata, soglia, ref importoAttualeDoc);
                // The minimum-order flag is true exactly when IsImportoOrdineSuperioreASoglia
                // returns false for the given soglia.
                testataOrdine.IsImportoInferioreAMinimoOrdine = (!ImportoSuperioreALimite);
                // When price anomaly checking is turned off in the parameters, the contract,
                // price-list and promotion flags are not refreshed and keep their earlier values.
                if (ambiente.ParametriDAL.IsAbilitaControlloAnomaliePrezzatura)
                {
                    AnomaliaDocumento Anom_Auto = GestioneDocumento.GetAnomalieDocumento(ambiente, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione);
                    // The contract flag comes from the document-level anomaly. It is set whether
                    // or not any line is anomalous.
                    testataOrdine.IsContrattoScaduto = Anom_Auto.IsContrattoNonValido;
                    // The price-list and promotion flags are cleared when there are no
                    // anomalous lines.
                    if (Anom_Auto.ListaRigheAnomale.Any<AnomaliaRigaDocumento>())
                    {
                        // One anomalous line with an invalid price list is enough to set the
                        // header flag, and the promotion flag below works the same way.
                        testataOrdine.IsRigheConListinoScaduto = Anom_Auto.ListaRigheAnomale.Any(i => i.IsListinoNonValido);
                        testataOrdine.IsRigheConPromozioneScaduta = (Anom_Auto.ListaRigheAnomale.Any(i => i.IsPromozioneNonValida));
                    }
                    else
                    {
                        testataOrdine.IsRigheConListinoScaduto = false;
                        testataOrdine.IsRigheConPromozioneScaduta = false;
                    }
                }
            }
        }
        /// <summary>
        /// Reprices only a provisional document that is blocked for forwarding and has a non-null
        /// anomaly. It works on a copy reloaded from storage, so the saves are based on the stored
        /// state. The contract check reads the reloaded copy, while the promotion and price-list
        /// checks read the flags on the header passed in. The reloaded copy is passed to the helper
        /// calls, except that the discount grid used for repricing a line without a promotion view
        /// comes from the header passed in.
        /// </summary>
        public static void RicalcolaPrezzaturaDocumentoConAnomalie(IAmbiente Ambiente, TestataOrdine testataOrdine, AnomaliaDocumento Anomalia)
        {
            TestataOrdine testataDaSalvare = new TestataOrdine();
            testataDaSalvare = GetTestata(Ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, false);
            if (!testataOrdine.IsDefinitivoOProvvisorio && testataOrdine.IsAnomalieXBloccoInoltro && Anomalia != null)
            {
                //Verifico se ci sono prezzature che sono scadute
                List<RigaOrdine> righe = new List<RigaOrdine>();
                // Gift lines and text lines are left out, so they are never repriced. An anomaly
                // id that points to one of them finds no match and is skipped.
                righe = GetRighe(Ambiente, testataDaSalvare, false, null).Where(x => !x.IsRigaOmaggio && !x.IsRigaTesto).ToList();
                if (testataDaSalvare.IsContrattoScaduto)
                {
                    // The applied contract is reset to the one on the document address and the
                    // header is saved first. The GetPrezzatura calls below then price every line
                    // with that contract.
                    testataDaSalvare.ContrattoApplicato = testataDaSalvare.IndirizzoDoc.CodiceContratto;
                    //Update della testata aggiornando il contratto applicato
                    UpdateTestataOrdine(Ambiente, testataDaSalvare);
                    Prezzatura Standard = null;
                    Prezzatura Imputata = null;
                    foreach (RigaOrdine Riga in righe)
                    {
                        Standard = null;
                        Imputata = null;
                        if (Riga != null)
                        {
                            // Each line is priced at the current date with its imputed quantity
                            // and the header's VAT and discount grid. The imputed pricing starts
                            // as a Clone of the standard one.
                            Standard = GestioneListino.GetPrezzatura(Ambiente, Riga.art, testataDaSalvare.ClienteDoc, testataDaSalvare.IndirizzoDoc, testataDaSalvare.PagamentoDoc, DateTime.Now, Riga.QuantitaImputata, true, testataDaSalvare.IVATestata, testataDaSalvare.ContrattoApplicato, null, testataDaSalvare.GrigliaScontiTestata);
                            Imputata = Standard.Clone() as Prezzatura;
                        }
                        Riga.PrezzaturaStandard = Standard;
                        Riga.PrezzaturaImputata = Imputata;
                        UpdateRigaOrdine(Ambiente, Riga, testataDaSalvare);
                    }
                }
                // Only anomaly entries marked with an invalid promotion are processed here. Each
                // entry is matched to a non-gift, non-text line by IdRiga.
                if (testataOrdine.IsRigheConPromozioneScaduta)
                {
                    Prezzatura Standard = null;
                    Prezzatura Imputata = null;
                    if (Anomalia.ListaRigheAnomale != null)
                    {
                        if (Anomalia.ListaRigheAnomale.Where(x => x.IsPromozioneNonValida).Count() > 0)
                        {// Calcolo lo storno per le righe coinvolte
                            foreach (AnomaliaRigaDocumento ard in Anomalia.ListaRigheAnomale.Where(x => x.IsPromozioneNonValida).ToList())
                            {
                                RigaOrdine riga = new RigaOrdine();
                                // SingleOrDefault returns null when no filtered line has this id,
                                // and it throws if two lines share the id.
                                riga = righe.Where(x => x.IdRiga == ard.IdRiga).SingleOrDefault();
                                if (riga != null)
                                {
                                    RigaPromozioneXVisualizzazione rigaPromoXVisualizzazione = GetRigaPromozioneDaRigaOrdine(Ambiente, testataDaSalvare, riga);
                                    if (rigaPromoXVisualizzazione != null)
                                    {
                                        // When IsTipoPromozioneDiTestataODiRiga returns true for
                                        // the promotion type, the promotion is removed from this
                                        // line alone. Otherwise the whole header promotion is
                                        // removed using its code.
                                        if (TestataPromozione.IsTipoPromozioneDiTestataODiRiga(rigaPromoXVisualizzazione.riga.TipoPromozione))
                                        {
                                            EliminaPromozioneDiRiga(Ambiente, testataDaSalvare, rigaPromoXVisualizzazione, riga);
                                        }
                                        else
                                        {
                                            EliminaPromozioneTestata(Ambiente, testataDaSalvare, rigaPromoXVisualizzazione.testata.Codice);
                                        }
                                    }
                                    else
                                    {
                                        // No promotion view exists for the line. Its promotion
                                        // code and promotion line reference are cleared, the line
                                        // is priced again from the list without a promotion, its
                                        // derived lines are deleted, and then it is saved.
                                        Standard = null;
                                        Imputata = null;
                                        RigaOrdine RigaCambioPrezzatura = new RigaOrdine();
                                        RigaCambioPrezzatura = righe.Where(x => x.IdRiga == ard.IdRiga).SingleOrDefault();
                                        RigaCambioPrezzatura.CodicePromozione = null;
                                        RigaCambioPrezzatura.IdRigaPromozione = null;
                                        if (RigaCambioPrezzatura != null)
                                        {
                                            Standard = GestioneListino.GetPrezzatura(Ambiente, RigaCambioPrezzatura.art, testataDaSalvare.ClienteDoc, testataDaSalvare.IndirizzoDoc, testataDaSalvare.PagamentoDoc, DateTime.Now, RigaCambioPrezzatura.QuantitaImputata, true, testataDaSalvare.IVATestata, testataDaSalvare.ContrattoApplicato, null, testataOrdine.GrigliaScontiTestata);
                                            Imputata = Standard.Clone() as Prezzatura;
                                        }
                                        RigaCambioPrezzatura.PrezzaturaStandard = Standard;
                                        RigaCambioPrezzatura.PrezzaturaImputata = Imputata;
                                        //Update della riga ordine con la prezzatura senza promozione
                                        Ambiente.DocumentoDAL.DeleteRigheDerivate(testataDaSalvare.IsDefinitivoOProvvisorio, testataDaSalvare.IDElaborazione, testataDaSalvare.ProgressivoElaborazione, testataDaSalvare.PkDocDefinitivo, RigaCambioPrezzatura.IdRiga);
                                        UpdateRigaOrdine(Ambiente, RigaCambioPrezzatura, testataDaSalvare);
                                    }
                                }
                            }
                        }
                    }
                }
                // Only entries marked with an invalid price list are repriced. A line already
                // repriced in the contract branch is priced again here with the same applied
                // contract.
                if (testataOrdine.IsRigheConListinoScaduto)
                {
                    if (Anomalia.ListaRigheAnomale != null)
                    {
                        if (Anomalia.ListaRigheAnomale.Where(x => x.IsListinoNonValido).Count() > 0)
                        {
                            Prezzatura Standard = null;
                            Prezzatura Imputata = null;
                            foreach (AnomaliaRigaDocumento ard in Anomalia.ListaRigheAnomale.Where(x => x.IsListinoNonValido).ToList())
                            {
                                Standard = null;
                                Imputata = null;
                                RigaOrdine riga = new RigaOrdine();
                                riga = righe.Where(x => x.IdRiga == ard.IdRiga).SingleOrDefault();
                                if (riga != null)
                                {
                                    // The pricing uses the reloaded header's applied contract,
                                    // customer, address, payment terms and discount grid, and the
                                    // current date.
                                    Standard = GestioneListino.GetPrezzatura(Ambiente, riga.art, testataDaSalvare.ClienteDoc, testataDaSalvare.IndirizzoDoc, testataDaSalvare.PagamentoDoc, DateTime.Now, riga.QuantitaImputata, true, testataDaSalvare.IVATestata, testataDaSalvare.ContrattoApplicato, null, testataDaSalvare.GrigliaScontiTestata);
                                    Imputata = Standard.Clone() as Prezzatura;
                                    riga.PrezzaturaStandard = Standard;
                                    riga.PrezzaturaImputata = Imputata;
                                    //Update delle righe ordine con la prezzatura nuova
                                    UpdateRigaOrdine(Ambiente, riga, testataDaSalvare);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each anomaly entry with an invalid price list, reads that single line from storage
        /// by its id. Lines that are not found are skipped, and the result follows the order of the
        /// anomaly list. ListaRigheAnomale must not be null, because Where on null throws.
        /// </summary>
        public static List<RigaOrdine> GetRigheConListinoScaduto(IAmbiente Ambiente, TestataOrdine testataOrdine, AnomaliaDocumento anomalia)
        {
            List<AnomaliaRigaDocumento> righeConListinoScaduto = new List<AnomaliaRigaDocumento>();
            righeConListinoScaduto = anomalia.ListaRigheAnomale.Where(x => x.IsListinoNonValido).ToList();
            List<RigaOrdine> righe = new List<RigaOrdine>();
            foreach (AnomaliaRigaDocumento r in righeConListinoScaduto)
            {
                RigaOrdine riga = GetRighe(Ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, r.IdRiga, false, null, false, 0, true).FirstOrDefault();
                if (riga != null)
                {
                    righe.Add(riga);
                }
            }
            return righe;
        }
        /// <summary>
        /// Works like the price-list lookup above, but selects entries whose promotion is invalid.
        /// Each matching line is read on its own by id, and ids that are not found are skipped.
        /// </summary>
        public static List<RigaOrdine> GetRigheConPromozioneScaduta(IAmbiente Ambiente, TestataOrdine testataOrdine, AnomaliaDocumento anomalia)
        {
            List<AnomaliaRigaDocumento> righeConPromozioneScaduta = new List<AnomaliaRigaDocumento>();
            righeConPromozioneScaduta = anomalia.ListaRigheAnomale.Where(x => x.IsPromozioneNonValida).ToList();
            List<RigaOrdine> righe = new List<RigaOrdine>();
            foreach (AnomaliaRigaDocumento r in righeConPromozioneScaduta)
            {
                RigaOrdine riga = GetRighe(Ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, r.IdRiga, false, null, false, 0, true).FirstOrDefault();
                if (riga != null)
                {
                    righe.Add(riga);
                }
            }
            return righe;
        }
        /// <summary>
        /// Ritorna le righe che hanno anomalie
        /// </summary>
        /// <param name="Ambiente">Ambiente di lavoro</param>
        /// <param name="testataOrdine">Testata dell'ordinedocumento</param>
        /// <param name="anomalia">Anomalie del documento</param>
        /// <returns>Lista delle righe</returns>
        public static List<RigaOrdine> GetRigheConAnomalie(IAmbiente Ambiente, TestataOrdine testataOrdine, AnomaliaDocumento anomalia)
        {
            // An invalid contract returns every line of the document, with no gift or text
            // filtering. Otherwise each entry with an invalid promotion or an invalid price list
            // gives one lookup, and an entry with both flags is still read once.
            List<RigaOrdine> righe = new List<RigaOrdine>();
            if (anomalia.IsContrattoNonValido)
            {
                righe = GetRighe(Ambiente, testataOrdine, false, null);
            }
            else
            {
                foreach (AnomaliaRigaDocumento r in anomalia.ListaRigheAnomale.Where(x => x.IsPromozioneNonValida || x.IsListinoNonValido).ToList())
                {
                    RigaOrdine riga = GetRighe(Ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, r.IdRiga, false, null, false, 0, true).FirstOrDefault();
                    if (riga != null)
                    {
                        righe.Add(riga);
                    }
                }
            }
            return righe;
        }

        /// <summary>
        /// Builds the balance tracking list: the delivery-note lines that settle the order line,
        /// each valued with the order line's imputed price. A SALDI totals row is always added at
        /// the end, so the result is never empty. With no matching lines, that row holds only
        /// default values.
        /// </summary>
        public static List<TrackingRigaDocumento> GetDocDiSaldoFromRigaOrdine(IAmbiente Ambiente, ChiaveDocumento pkDoc, RigaOrdine ro)
        {
            List<TrackingRigaDocumento> result = new List<TrackingRigaDocumento>();
            ChiaveRigaDocumento chiaveRigaOrd = new ChiaveRigaDocumento(pkDoc, ro.IdRiga);
            TrackingRigaDocumento totaleQtaRigaEGiacenza = new TrackingRigaDocumento();
            totaleQtaRigaEGiacenza.TipoVisualizzazione = (int)TrackingRigaDocumento.TipoVisualizzazioneEnum.SALDI;
            result = Ambiente.DocumentoDAL.GetRigheBollaFromRigaOrdine(chiaveRigaOrd, true);
            if (result.Count > 0)
            {
                GrigliaSconti Testata = new GrigliaSconti();
                Valuta vluta = new Valuta();
                decimal IVA = 0, percentualeLordo = 0;
                // Reads the header discount grid and the currency through ref parameters. The
                // currency gives the number of decimals for prices and for values.
                Ambiente.DocumentoDAL.GetInfoTestatXCalcoloTotali(true, 0, 0, pkDoc, ref Testata, ref vluta, ref IVA, ref percentualeLordo);
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].PrezzaturaBolla = ro.PrezzaturaImputata;
                    // The price is rounded first, then multiplied by the quantity and the line
                    // factor and rounded, then multiplied by the header factor and rounded again.
                    // Math.Round rounds halves to even by default. Example: price 10.456 with 2
                    // price decimals gives 10.46, times quantity 3 gives 31.38, times 0.9 gives
                    // 28.242 and rounds to 28.24, and a header factor of 1 keeps 28.24.
                    result[i].ValoreDaEsporre = Math.Round(Math.Round(Math.Round(ro.PrezzaturaImputata.Prezzo, vluta.NumeroDecimaliXPrezzo) * result[i].QtaRigaSaldo * result[i].PrezzaturaBolla.ScontiORicariche.ScontoORicaricaGlobale, vluta.NumeroDecimaliXValore) * Testata.ScontoORicaricaGlobale, vluta.NumeroDecimaliXValore);
                }
                // The totals are summed after the loop, so they add up the already rounded per-row
                // values.
                totaleQtaRigaEGiacenza.QtaRigaSaldo = result.Sum(x => x.QtaRigaSaldo);
                totaleQtaRigaEGiacenza.ValoreDaEsporre = result.Sum(x => x.ValoreDaEsporre);
            }
            // The totals row is added after the sums, so it is never counted in its own total.
            result.Add(totaleQtaRigaEGiacenza);
            return result;
        }
        /// <summary>
        /// Restituisce la lista dei documenti trasporto per riga ordine raggruppata
        /// </summary>
        /// <param name="Ambiente">Attributo per gestire il contesto e l'enviroment applicativo</param>
        /// <param name="pkDoc">Chiave del documento</param>
        /// <param name="ro">Riga dell'ordine raggruppata</param>
        /// <returns>Lista delle righe ddt per riga d'ordine raggruppata</returns>
        public static List<TrackingRigaDocumento> GetDDTFromRigaOrdine(IAmbiente Ambiente, ChiaveDocumento pkDoc, RigaOrdine ro)
        {
            ChiaveRigaDocumento chiaveRigaOrd = new ChiaveRigaDocumento(pkDoc, ro.IdRiga);
            // A null result from the data layer becomes an empty list, so callers never receive
            // null. Each row is then passed by ref to SetRiferimentiFattura to fill in its invoice
            // references.
            List<TrackingRigaDocumento> listaRigheDDT = Ambiente.DocumentoDAL.GetRigheBollaFromRigaOrdine(chiaveRigaOrd, false) ?? new List<TrackingRigaDocumento>();
            if (listaRigheDDT != null && listaRigheDDT.Count > 0)
            {
                for (int i = 0; i < listaRigheDDT.Count; i++)
                {
                    TrackingRigaDocumento r = listaRigheDDT[i];
                    Ambiente.DocumentoDAL.SetRiferimentiFattura(ref r);
                }
            }
            return listaRigheDDT;
        }
        /// <summary>
        /// Restituisce la lista dei documenti trasporto per un dato ordine
        /// </summary>
        /// <param name="Ambiente">Attributo per gestire il contesto e l'enviroment applicativo</param>
        /// <param name="PkOrdine">Pk dell'ordine</param>
        /// <returns>Lista dei ddt relativi all'ordine specificato</returns>
        public static List<TestataDocumento> GetDDTFromOrdine(IAmbiente Ambiente, ChiaveDocumento PkOrdine)
        {
            // Fetches the delivery-note headers for the order and calculates the totals of each
            // one with SetTotaliDDT. A null result from the data layer is returned as null.
            List<TestataDocumento> tdDDT = Ambiente.DocumentoDAL.GetDDTFromOrdine(PkOrdine, false);
            if (tdDDT != null)
            {
                for (int i = 0; i < tdDDT.Count; i++)
                {
                    TestataDocumento t = tdDDT[i];
                    SetTotaliDDT(Ambiente, ref t);
                }
            }
            return tdDDT;
        }

        /// <summary>
        /// Unlike the other methods here, this one is an instance method. Each pair's delivery note
        /// is copied to a local, passed by ref to SetTotaliDDT and assigned back, so the pair keeps
        /// whatever header SetTotaliDDT leaves in the local.
        /// </summary>
        public List<DDTeFatturaFromTestataOrdine> GetDDTeFattureFromOrdine(IAmbiente Ambiente, ChiaveDocumento PkOrdine)
        {
            List<DDTeFatturaFromTestataOrdine> tdDDT = Ambiente.DocumentoDAL.GetDDTeFattureFromOrdine(PkOrdine);

            if (tdDDT != null)
            {
                for (int i = 0; i < tdDDT.Count; i++)
                {
                    DDTeFatturaFromTestataOrdine d = tdDDT[i];
                    TestataDocumento t = d.DDT;
                    SetTotaliDDT(Ambiente, ref t);
                    d.DDT = t;
                }
            }
            return tdDDT;
        }
        /// <summary>
        /// Restituisce la lista delle fatture per un determinato ordine
        /// </summary>
        /// <param name="Ambiente">Attributo per gestire il contesto e l'enviroment applicativo</param>
        /// <param name="PkOrdine">Chiave dell'ordine al quale cercare le fatture</param>
        /// <returns>Lista delle fatture</returns>
        public static List<TestataDocumento> GetFattureFromOrdine(IAmbiente Ambiente, ChiaveDocumento PkOrdine)
        {
            // Passes the call straight to the data layer without changing the result.
            return Ambiente.DocumentoDAL.GetFattureFromOrdine(PkOrdine);
        }
        /// <summary>
        /// Restituisce la lista delle righe DDT relativa al documento selezionato
        /// </summary>
        /// <param name="Ambiente">Attributo per gestire il contesto e l'enviroment applicativo</param>
        /// <param name="tdDDT">Testata Documento di cui caricare le relative righe</param>
        /// <param name="IsEvitaPopolamentoSottoEntita">Flag che stabilisce se evitare il caricamento delle sottoentità</param>
        /// <param name="IsSoloFiglieOSoloMadri">Flag che indica se devo recuperare solo le righe figlie o padri</param>
        /// <param name="IdRigaDiRiferimento">ID della riga di cui ricercare eventuali figli</param>
        /// <returns>Lista delle righe DDT</returns>
        public static List<RigaDDT> GetRigheDDT(IAmbiente Ambiente, TestataDocumento tdDDT, bool IsEvitaPopolamentoSottoEntita, bool? IsSoloFiglieOSoloMadri, int IdRigaDiRiferimento)
        {
            // Calls the longer overload with false and two null values for its last three
            // parameters.
            return GetRigheDDT(Ambiente, tdDDT, IsEvitaPopolamentoSottoEntita, IsSoloFiglieOSoloMadri, IdRigaDiRiferimento, false, null, null);
        }
    }
}
