/*
 * Builds per-subject document counts, grouped by agent or by customer, for unsent orders, sent
 * orders, DDT and invoices (ListaFatture). GetInfoDocumenti has GetInfoDocumentiDatiGrezzi fill
 * four raw lists through ref arguments, then filters them. Orders still listed in
 * listaDocumentiAperti are dropped. Sent orders are narrowed to returns on request, and acquired
 * sent orders are dropped unless an environment parameter allows closed documents. Each list is
 * then grouped by the chosen subject into partial count records, and these are merged into one
 * record per distinct subject. When neither counting flag is set, the method returns an empty
 * list.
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
        /// <summary>
        /// IsSoloXConteggioXAgenti takes precedence: when both counting flags are true, grouping is
        /// by agent only. The filter and IsEstrai arguments go unchanged to
        /// GetInfoDocumentiDatiGrezzi, which receives null as its last argument.
        /// </summary>
        public static List<InfoDocumentiXSoggetto> GetInfoDocumenti(
        #region params
            IAmbiente Ambiente,
            List<Agente> AgentiCoinvolti,
            List<CoppiaStringhe> ListaClientiIndirizzo,
            string CausaleDocumento,
            int AnnoDocumento,
            int NumeroDocumento,
            string CodiceNazione,
            string CodiceRegione,
            string CodiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            bool IsSoloXConteggioXAgenti,
            bool IsSoloXConteggioXClienti,
            string dummy,
            DateTime? DataRegistrazioneIniziale,
            DateTime? DataRegistrazioneFinale,
            string dummy2,
            DateTime? DataScadenzaIniziale,
            DateTime? DataScadenzaFinale,
            List<string> ListaArticoliCoinvolti,
            bool IsEstraiOrdiniNonInoltrati,
            bool IsEstraiOrdiniInoltrati,
            bool IsEstraiDDT,
            bool IsEstraiFatture,
            List<TestataOrdine> listaDocumentiAperti,
            string CodiePuntoVendita,
        #endregion
            bool isEstraiOrdiniReso)
        {
            // Result list; nothing is added unless one of the two counting flags is true.
            var ListaInfoDocumentiXSoggetto = new List<InfoDocumentiXSoggetto>();
            // These four lists are assigned only by GetInfoDocumentiDatiGrezzi through ref. When a
            // counting flag is set, all four are grouped below, so each has to come back non-null,
            // since GroupBy on a null source throws ArgumentNullException.
            List<TestataOrdine> ListaOrdini = null;
            List<TestataOrdine> ListaOrdiniInoltrati = null;
            List<TestataDocumento> ListaDDT = null;
            List<TestataDocumento> ListaFatture = null;


            // Il recupero dei dati sul dataset deve fare a sua volta une fase di raggruppamento
            // Perch la query potrebbe tornare righe di articoli
            GetInfoDocumentiDatiGrezzi(
                Ambiente, AgentiCoinvolti, ListaClientiIndirizzo, CausaleDocumento, AnnoDocumento, NumeroDocumento, 
                CodiceNazione, CodiceRegione, CodiceProvincia, 
                codiceZona, codiceCategoriaStatistica, 
                codiceCategoriaAttivita, 
                IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti, 
                DataRegistrazioneIniziale, DataRegistrazioneFinale,
                DataScadenzaIniziale, DataScadenzaFinale,
                ListaArticoliCoinvolti,
                IsEstraiOrdiniNonInoltrati, IsEstraiOrdiniInoltrati, IsEstraiDDT, IsEstraiFatture,
                ref ListaOrdini, ref ListaOrdiniInoltrati, ref ListaDDT, ref ListaFatture,
                CodiePuntoVendita, isEstraiOrdiniReso, null);
            #region Gestioni Esclusioni Speciali
            // Removes every unsent order whose IDElaborazione matches that of any header in
            // listaDocumentiAperti. Example: orders with IDs 1, 2, 3 and one open header with ID 2
            // leave orders 1 and 3.
            if (listaDocumentiAperti != null)
            {
                if (ListaOrdini != null)
                {
                    var ListaOrdiniMTA = new List<TestataOrdine>();
                    // ListaOrdiniMTA starts as the same reference as ListaOrdini, but each
                    // Where/ToList pass builds a new list, so the list returned by the raw-data
                    // call is never modified in place.
                    ListaOrdiniMTA = ListaOrdini;
                    foreach (var testataAperta in listaDocumentiAperti)
                    {
                        ListaOrdiniMTA = ListaOrdiniMTA.Where(x => x.IDElaborazione != testataAperta.IDElaborazione).ToList();
                    }
                    ListaOrdini = ListaOrdiniMTA;
                }
            }

            // The sent return requests count only the returns among the sent orders, as their list shows.
            if (isEstraiOrdiniReso && ListaOrdiniInoltrati != null)
            {
                // Sent orders whose TipoDoc is anything other than Reso are discarded here, so all
                // four sent-order counters below count returns only.
                ListaOrdiniInoltrati = ListaOrdiniInoltrati.Where(x => x.TipoDoc == TipoDocumento.Reso).ToList();
            }

            // The parameter is read from Ambiente. When it is off, sent orders in phase Acquisito
            // are removed before counting, so NrDocEvasi always comes out as zero.
            if (!GestioneParametri.IsAbilitataVisualizzazioneDocumentiChiusi(Ambiente))
            {
                // Se non  abilitata l'estrazione dei documenti gi in stato acquisito devo togliere dalla lista degli ordini inoltrati gi inoltrati...
                ListaOrdiniInoltrati = ListaOrdiniInoltrati.Where(x => x.FaseOrdineInoltrato != FaseTestataOrdine.Acquisito).ToList();
            }
            #endregion
            // One partial list per document family. Each record sets only its own family's
            // counters and leaves the others at their defaults until the merge below.
            List<InfoDocumentiXSoggetto> infoOrdini = null;
            List<InfoDocumentiXSoggetto> infoOrdiniInoltrati= null;
            List<InfoDocumentiXSoggetto> infoDDT = null;
            List<InfoDocumentiXSoggetto> infoFatture = null;

            // Se richiesto solo il conteggio
            if (IsSoloXConteggioXAgenti)
            {
                // Unsent orders are counted per agent by FaseOrdineNonInoltrato: Sospeso goes to
                // NrDocInCarrello, InElaborazione to NrDocInAnomalia, InErrore or DaElaborare to
                // NrDocInErrore, and Validato to NrDocDaInviare. Orders in any other phase still
                // create the agent's group but add to no counter. Example: one agent with phases
                // Sospeso, DaElaborare, InErrore gets carrello 1 and errore 2.
                infoOrdini = ListaOrdini
                   .GroupBy(e => new { e.AgenteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.AgenteDoc,
                       NrDocInCarrello = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).Count(),
                       NrDocInAnomalia = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InElaborazione).Count(),
                       NrDocInErrore = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErrore || x.FaseOrdineNonInoltrato == FaseTestataOrdine.DaElaborare).Count(),
                       NrDocDaInviare = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Validato).Count(),
                   }).ToList();


                // Sent orders are counted per agent by FaseOrdineInoltrato: DaEvadere goes to
                // NrDocInAccettazione, InCompleta to NrDocDaEvadere, Acquisito to NrDocEvasi, and
                // Altro to NrDocAltri.
                infoOrdiniInoltrati = ListaOrdiniInoltrati
                   .GroupBy(e => new { e.AgenteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.AgenteDoc,
                       NrDocInAccettazione = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.DaEvadere).Count(),
                       NrDocDaEvadere = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.InCompleta).Count(),
                       NrDocEvasi = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.Acquisito).Count(),
                       NrDocAltri = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.Altro).Count(),
                   }).ToList();


               // These DDT conditions are not mutually exclusive, so one DDT can add to several
               // counters. For example, a DDT that is both IsConsegnato and IsUsataXResi counts
               // once in NrDDTConsegnati and once in NrDDTResi.
               infoDDT = ListaDDT
                  .GroupBy(e => new { e.AgenteDoc })
                  .Select(g => new InfoDocumentiXSoggetto()
                  {
                      SoggettoCorrente = g.Key.AgenteDoc,
                      NrDDTConsegnati = g.Where(x => x.IsConsegnato || x.IsCausaleXFatturaAccompagnatoria).Count(),
                      NrDDTResi = g.Where(x => x.IsUsataXResi).Count(),
                      NrDDTContoVisione = g.Where(x => x.IsUsataXContoVisione).Count(),
                      NrDDTContoRiparazione = g.Where(x => x.IsUsataXContoRiparazione).Count(),
                  }).ToList();


                // Invoice counters are tested independently, the same way. An invoice that matches
                // none of the three flags adds to no counter but still makes its agent appear in
                // the result.
                infoFatture = ListaFatture
                     .GroupBy(e => new { e.AgenteDoc })
                     .Select(g => new InfoDocumentiXSoggetto()
                     {
                         SoggettoCorrente = g.Key.AgenteDoc,
                         NrFattureAccompagnatorie = g.Where(x => x.IsCausaleXFatturaAccompagnatoria).Count(),
                         NrFattureDifferite = g.Where(x => x.IsFatturaDifferita).Count(),
                         NrFattureScontrini = g.Where(x => x.IsCorrispettivo).Count(),
                     }).ToList();
            }
            else if (IsSoloXConteggioXClienti)
            {

                // Same counting rules as the agent branch, keyed on ClienteDoc instead. This
                // branch is reached only when IsSoloXConteggioXAgenti is false.
                infoOrdini = ListaOrdini
                   .GroupBy(e => new { e.ClienteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.ClienteDoc,
                       NrDocInCarrello = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).Count(),
                       NrDocInAnomalia = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InElaborazione).Count(),
                       NrDocInErrore = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErrore || x.FaseOrdineNonInoltrato == FaseTestataOrdine.DaElaborare).Count(),
                       NrDocDaInviare = g.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Validato).Count(),
                   }).ToList();


                infoOrdiniInoltrati = ListaOrdiniInoltrati
                   .GroupBy(e => new { e.ClienteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.ClienteDoc,
                       NrDocInAccettazione = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.DaEvadere).Count(),
                       NrDocDaEvadere = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.InCompleta).Count(),
                       NrDocEvasi = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.Acquisito).Count(),
                       NrDocAltri = g.Where(x => x.FaseOrdineInoltrato == FaseTestataOrdine.Altro).Count(),
                   }).ToList();


                infoDDT = ListaDDT
                   .GroupBy(e => new { e.ClienteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.ClienteDoc,
                       NrDDTConsegnati = g.Where(x => x.IsConsegnato || x.IsCausaleXFatturaAccompagnatoria).Count(),
                       NrDDTResi = g.Where(x => x.IsUsataXResi).Count(),
                       NrDDTContoVisione = g.Where(x => x.IsUsataXContoVisione).Count(),
                       NrDDTContoRiparazione = g.Where(x => x.IsUsataXContoRiparazione).Count(),
                   }).ToList();


                infoFatture = ListaFatture
                   .GroupBy(e => new { e.ClienteDoc })
                   .Select(g => new InfoDocumentiXSoggetto()
                   {
                       SoggettoCorrente = g.Key.ClienteDoc,
                       NrFattureAccompagnatorie = g.Where(x => x.IsCausaleXFatturaAccompagnatoria).Count(),
                       NrFattureDifferite = g.Where(x => x.IsFatturaDifferita).Count(),
                       NrFattureScontrini = g.Where(x => x.IsCorrispettivo).Count(),
                   }).ToList();
            }

            // The non-short-circuit | gives the same result as || here, because both operands are
            // plain bool parameters.
            if(IsSoloXConteggioXAgenti | IsSoloXConteggioXClienti)
            {
                // The subjects are the union of SoggettoCorrente from all four partial lists.
                // Union already drops duplicates, so each subject is visited once. Example: orders
                // for A and B and DDT for B and C give A, B, C.
                foreach (var v in infoOrdini.Select(x => x.SoggettoCorrente).Distinct().ToList().Union(infoOrdiniInoltrati.Select(x => x.SoggettoCorrente)).Distinct().ToList().Union(infoDDT.Select(x => x.SoggettoCorrente)).Distinct().ToList().Union(infoFatture.Select(x => x.SoggettoCorrente)).Distinct().ToList())
                {
                    InfoDocumentiXSoggetto InfoDocSoggetto = new InfoDocumentiXSoggetto();

                    InfoDocSoggetto.SoggettoCorrente = v;

                    // GroupBy produced at most one record per subject in each partial list, so
                    // FirstOrDefault returns that record or null. On null, that family's counters
                    // stay at their defaults.
                    InfoDocumentiXSoggetto infoTrovata = infoOrdini.Where(x => x.SoggettoCorrente == v).FirstOrDefault();
                    if (infoTrovata != null)
                    {
                        InfoDocSoggetto.NrDocInCarrello = infoTrovata.NrDocInCarrello;
                        InfoDocSoggetto.NrDocInAnomalia = infoTrovata.NrDocInAnomalia;
                        InfoDocSoggetto.NrDocInErrore = infoTrovata.NrDocInErrore;
                        InfoDocSoggetto.NrDocDaInviare = infoTrovata.NrDocDaInviare;
                    }

                    // Copies the sent-order counters, when this subject has any sent orders.
                    infoTrovata = infoOrdiniInoltrati.Where(x => x.SoggettoCorrente == v).FirstOrDefault();
                    if (infoTrovata != null)
                    {
                        InfoDocSoggetto.NrDocInAccettazione = infoTrovata.NrDocInAccettazione;
                        InfoDocSoggetto.NrDocDaEvadere = infoTrovata.NrDocDaEvadere;
                        InfoDocSoggetto.NrDocEvasi = infoTrovata.NrDocEvasi;
                        InfoDocSoggetto.NrDocAltri = infoTrovata.NrDocAltri;
                    }

                    // Copies the DDT counters, when this subject has any DDT.
                    infoTrovata = infoDDT.Where(x => x.SoggettoCorrente == v).FirstOrDefault();
                    if (infoTrovata != null)
                    {
                        InfoDocSoggetto.NrDDTConsegnati = infoTrovata.NrDDTConsegnati;
                        InfoDocSoggetto.NrDDTResi = infoTrovata.NrDDTResi;
                        InfoDocSoggetto.NrDDTContoVisione = infoTrovata.NrDDTContoVisione;
                        InfoDocSoggetto.NrDDTContoRiparazione = infoTrovata.NrDDTContoRiparazione;
                    }

                    // Copies the invoice counters, when this subject has any invoices.
                    infoTrovata = infoFatture.Where(x => x.SoggettoCorrente == v).FirstOrDefault();
                    if (infoTrovata != null)
                    {
                        InfoDocSoggetto.NrFattureAccompagnatorie = infoTrovata.NrFattureAccompagnatorie;
                        InfoDocSoggetto.NrFattureDifferite = infoTrovata.NrFattureDifferite;
                        InfoDocSoggetto.NrFattureScontrini = infoTrovata.NrFattureScontrini;
                    }
                    // Records follow the union's order: subjects first seen among unsent orders
                    // come first, then those first seen among sent orders, DDT and invoices.
                    ListaInfoDocumentiXSoggetto.Add(InfoDocSoggetto);
                }
            }
            // Holds one merged record per subject when a counting flag is set, otherwise nothing.
            return ListaInfoDocumentiXSoggetto;
        }
    }
}
