/*
 * Builds lists of order, delivery-note and invoice headers from the same filters, and picks
 * document reasons by search type. Most list methods make one call to GetInfoDocumentiDatiGrezzi
 * with a different pattern of four boolean flags, which fills four ref lists, and keep just the
 * one they return. Order headers then get a row count from DocumentoDAL and totals from
 * SetTotaliDocumento, one header at a time. The second GetListaTestateDDT overload skips the
 * raw-data call, queries the DAL directly and sets totals through SetTotaliDDT. GetCausali loads
 * one or more reason tables and narrows them by flags on each reason.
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
        /// Returns order headers from the raw-data call with flags (true, false, false, false),
        /// leaving out any whose IDElaborazione is in listaDocumentiAperti, with row count and
        /// totals set on each. The due-date range is passed as null, and isEstraiOrdiniReso is
        /// passed through. The result is never null.
        /// </summary>
        public static List<TestataOrdine> GetListaTestateOrdiniNonInoltrati(IAmbiente ambiente, List<Agente> agentiCoinvolti,
            List<CoppiaStringhe> listaClientiIndirizzo, string causaleDocumento,
            int annoDocumento, int numeroDocumento,
            string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale,
            List<string> listaArticoliCoinvolti, List<TestataOrdine> listaDocumentiAperti,
            string codicePuntoVendita, Boolean isEstraiOrdiniReso)
        {
            // The raw-data call fills these four lists by ref; only lo is read here.
            List<TestataOrdine> lo = null;
            List<TestataOrdine> loInoltrati = null;
            List<TestataDocumento> ld = null;
            List<TestataDocumento> ldInoltrati = null;


            GetInfoDocumentiDatiGrezzi(ambiente, agentiCoinvolti, listaClientiIndirizzo, causaleDocumento,
                annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, false, false,
                dataRegistrazioneIniziale, dataRegistrazioneFinale, null, null, listaArticoliCoinvolti, true, false, false, false, ref lo,
                ref loInoltrati, ref ld, ref ldInoltrati, codicePuntoVendita, isEstraiOrdiniReso, null);

            // A null result becomes an empty list, so the filter and loop below never see null and
            // callers always get a list.
            if (lo == null)
                lo = new List<TestataOrdine>();


            // Matching uses IDElaborazione alone. For example, an open document with ID 7 removes
            // every header with ID 7, whatever its ProgressivoElaborazione.
            if (listaDocumentiAperti != null && listaDocumentiAperti.Any())
                lo = lo.Where(i => !listaDocumentiAperti.Any(y => y.IDElaborazione == i.IDElaborazione)).ToList();



            foreach (TestataOrdine to in lo)
            {
                // The row count is looked up with the definitive/provisional flag, the processing
                // ID and progressive, and the definitive key, so the DAL can find rows in either
                // state.
                to.NrRighe = ambiente.DocumentoDAL.GetNumeroRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione,         to.PkDocDefinitivo);
                // A foreach iteration variable cannot be passed by ref, so a local copy is used.
                // If the callee assigns a new object to t, the list still holds the old one.
                TestataOrdine t = to;
                SetTotaliDocumento(ambiente, ref                            t);
            }

            return lo;
        }

        /// <summary>
        /// Same flow as the non-forwarded variant, but with flags (true, true, false, false), a
        /// due-date range, and loInoltrati as the result. Unlike that variant, it returns null when
        /// the raw-data call leaves loInoltrati null, and it removes no open documents.
        /// </summary>
        public static List<TestataOrdine> GetListaTestateOrdiniInoltrati(IAmbiente Ambiente, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo,
            string CausaleDocumento, int AnnoDocumento, int NumeroDocumento,
            string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,
            DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale,
            DateTime? DataScadenzaIniziale, DateTime? DataScadenzaFinale,
            List<string> ListaArticoliCoinvolti, string CodicePuntoVendita)
        {
            List<TestataOrdine> loInoltrati = null;
            List<TestataOrdine> lo = null;
            List<TestataDocumento> ld = null;
            List<TestataDocumento> ldInoltrati = null;

            GetInfoDocumentiDatiGrezzi(Ambiente, AgentiCoinvolti, ListaClientiIndirizzo, CausaleDocumento,
                AnnoDocumento, NumeroDocumento, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica,
                codiceCategoriaAttivita,
                false, false,
                DataRegistrazioneIniziale, DataRegistrazioneFinale,
                DataScadenzaIniziale, DataScadenzaFinale, ListaArticoliCoinvolti, true, true, false, false, ref lo,
                ref loInoltrati, ref ld, ref ldInoltrati, CodicePuntoVendita, false, null);

            // The guard skips enrichment when the list is null or empty. A null list is still
            // returned as null.
            if (loInoltrati != null && loInoltrati.Count > 0)
                foreach (TestataOrdine to in loInoltrati)
                {
                    to.NrRighe = Ambiente.DocumentoDAL.GetNumeroRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione,            to.PkDocDefinitivo);

                    TestataOrdine t = to;
                    SetTotaliDocumento(Ambiente, ref t);
                }

            return loInoltrati;
        }

        /// <summary>
        /// Calls the raw-data method with flags (false, false, true, false) and returns ld exactly
        /// as filled. No totals are set, and the result may be null.
        /// </summary>
        public static List<TestataDocumento> GetListaTestateDDT(IAmbiente Ambiente, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo,
            string CausaleDocumento, int AnnoDocumento, int NumeroDocumento,
            string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale,
            List<string> ListaArticoliCoinvolti, string CodicePuntoVendita)
        {
            List<TestataOrdine> loInoltrati = null;
            List<TestataOrdine> lo = null;
            List<TestataDocumento> ld = null;
            List<TestataDocumento> ldInoltrati = null;

            GetInfoDocumentiDatiGrezzi(Ambiente, AgentiCoinvolti, ListaClientiIndirizzo, CausaleDocumento,
                AnnoDocumento, NumeroDocumento, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica,
                codiceCategoriaAttivita,
                false, false,
                DataRegistrazioneIniziale, DataRegistrazioneFinale,
                null, null, ListaArticoliCoinvolti, false, false, true, false, ref lo,
                ref loInoltrati, ref ld, ref ldInoltrati, CodicePuntoVendita, false, null);

            return ld;
        }

        /// <summary>
        /// Unlike the other overload, this one passes the document type, the two count-only flags
        /// and an optional external document number straight to DocumentoDAL.GetListaTestateDDT,
        /// then sets totals on each header.
        /// </summary>
        public static List<TestataDocumento> GetListaTestateDDT(IAmbiente Ambiente, TipoDocumento pTipoDocumento, string CausaleDocumento, int AnnoDocumento,
                                          int NumeroDocumento, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, string CodicePuntoVendita,
                                          List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo, string CodiceNazione, string CodiceRegione, string CodiceProvincia,
                                          string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool IsSoloXConteggioXAgenti,
                                          bool IsSoloXConteggioXClienti, List<string> ListaCodiciInterniArticolo, string numeroDocumentoEsterno = null)
        {
            List<TestataDocumento> lst = Ambiente.DocumentoDAL.GetListaTestateDDT(pTipoDocumento, CausaleDocumento, AnnoDocumento, NumeroDocumento, DataRegistrazioneIniziale,
                DataRegistrazioneFinale, CodicePuntoVendita, AgentiCoinvolti, ListaClientiIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia,
                codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti, ListaCodiciInterniArticolo, numeroDocumentoEsterno);

            // Each element is copied to a local so it can be passed by ref. If SetTotaliDDT
            // reassigns td, the list is not updated.
            if (lst != null)
                for (int i = 0; i < lst.Count; i++)
                {
                    TestataDocumento td = lst[i];
                    SetTotaliDDT(Ambiente, ref td);
                }

            return lst;
        }

        /// <summary>
        /// Uses flags (false, false, true, true) and the external document number. It returns
        /// ldInoltrati rather than ld, and that list may be null.
        /// </summary>
        public static List<TestataDocumento> GetListaTestateFatture(IAmbiente Ambiente, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo,
            string CausaleDocumento, int AnnoDocumento, int NumeroDocumento,
            string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,
            DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale,
            List<string> ListaArticoliCoinvolti, string CodicePuntoVendita, string numeroDocumentoEsterno = null)
        {
            List<TestataOrdine> loInoltrati = null;
            List<TestataOrdine> lo = null;
            List<TestataDocumento> ld = null;
            List<TestataDocumento> ldInoltrati = null;

            GetInfoDocumentiDatiGrezzi(Ambiente, AgentiCoinvolti, ListaClientiIndirizzo, CausaleDocumento,
                AnnoDocumento, NumeroDocumento, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica,
                codiceCategoriaAttivita,
                false, false,
                DataRegistrazioneIniziale, DataRegistrazioneFinale,
                null, null, ListaArticoliCoinvolti, false, false, true, true, ref lo,
                ref loInoltrati, ref ld, ref ldInoltrati, CodicePuntoVendita, false, numeroDocumentoEsterno);

            return ldInoltrati;
        }
        
        /// <summary>
        /// Recupera le causali in base al tipo
        /// </summary>
        public static List<CausaleDocumento> GetCausali(IAmbiente Ambiente, TipoRicercaCausaliDocumento pTipoRicerca, TipoDocumento pTipoDocumento)
        {
            // The empty list is only a starting value: every switch branch below either replaces
            // it or throws.
            List<CausaleDocumento> lo = new List<CausaleDocumento>();
            List<CausaleDocumento> lOrdini = null;
            List<CausaleDocumento> lDocumenti = null;
            List<CausaleDocumento> lFatture = null;
            List<CausaleDocumento> lcFatture = null;
            List<CausaleDocumento> lcFattureAccompagnatorieECorrispettivi = null;

	        // The search types map onto three independent flags, and these decide which DAL tables
	        // are read.
	        Boolean isRicercaOrdini = pTipoRicerca == TipoRicercaCausaliDocumento.Ordini;
            Boolean isRicercaFatture = pTipoRicerca == TipoRicercaCausaliDocumento.Fatture || pTipoRicerca == TipoRicercaCausaliDocumento.ContiVisione ||
                                       pTipoRicerca == TipoRicercaCausaliDocumento.ContiRiparazione || pTipoRicerca == TipoRicercaCausaliDocumento.Resi ||
                                       pTipoRicerca == TipoRicercaCausaliDocumento.FatturaAccompagnatoria || pTipoRicerca == TipoRicercaCausaliDocumento.Corrispettivi ||
                                       pTipoRicerca == TipoRicercaCausaliDocumento.FattureEcFattureAccompagnatorie;
            // FatturaAccompagnatoria and FattureEcFattureAccompagnatorie set this flag as well as
            // isRicercaFatture, so both tables are loaded for them.
            Boolean isRicercaDocumenti = pTipoRicerca == TipoRicercaCausaliDocumento.FattureCredito || pTipoRicerca == TipoRicercaCausaliDocumento.FattureEcFattureAccompagnatorie || pTipoRicerca == TipoRicercaCausaliDocumento.FatturaAccompagnatoria;

            if (isRicercaOrdini)
            {
                // Only order reasons are filtered by the given pTipoDocumento. The invoice and
                // document tables below are read with TipoDocumento.None.
                lOrdini = Ambiente.DocumentoDAL.GetCausali(TabellaRicercaCausaliDocumento.Ordini, pTipoDocumento);
                lDocumenti = Ambiente.DocumentoDAL.GetCausali(TabellaRicercaCausaliDocumento.DocumentiOrdini, pTipoDocumento);
            }

            if (isRicercaFatture)
            {
                lFatture = Ambiente.DocumentoDAL.GetCausali(TabellaRicercaCausaliDocumento.Fatture, TipoDocumento.None);
                // Reasons used for order settlement are dropped before any invoice-based branch
                // sees the list.
                lFatture = lFatture.Where(x => x.IsUsataXSaldoOrdine == false).ToList();
            }

            if (isRicercaDocumenti)
            {
                lcFatture = Ambiente.DocumentoDAL.GetCausali(TabellaRicercaCausaliDocumento.Documenti, TipoDocumento.None);
            }

            // The subset of corrispettivo or accompanying-invoice reasons is taken from the
            // already filtered lFatture, so it never includes settlement reasons.
            if ((isRicercaFatture || isRicercaDocumenti) && lFatture != null)
            {
                lcFattureAccompagnatorieECorrispettivi = lFatture.Where(x => x.IsCorrispettivo || x.IsCausaleXFatturaAccompagnatoria).ToList();
            }

            switch (pTipoRicerca)
            {
                case TipoRicercaCausaliDocumento.ContiRiparazione:
                    // This branch and the other lFatture branches rely on isRicercaFatture having
                    // loaded that list for the same search type.
                    lo = lFatture.Where(x => x.IsUsataXContoRiparazione == true).ToList();
                    break;
                case TipoRicercaCausaliDocumento.ContiVisione:
                    lo = lFatture.Where(x => x.IsUsataXContoVisione == true).ToList();
                    break;
                case TipoRicercaCausaliDocumento.Resi:
                    lo = lFatture.Where(x => x.IsUsataXResi == true).ToList();
                    break;
                case TipoRicercaCausaliDocumento.Fatture:
                    // The subset holds the same instances drawn from lFatture, so the ==
                    // comparison removes each reason that is a corrispettivo or an
                    // accompanying-invoice reason.
                    lo = lFatture.Where(x => !lcFattureAccompagnatorieECorrispettivi.Any(y => x == y)).ToList();
                    break;
                case TipoRicercaCausaliDocumento.FatturaAccompagnatoria:
                    lo = lFatture.Where(x => x.IsCausaleXFatturaAccompagnatoria == true).ToList();
                    break;
                case TipoRicercaCausaliDocumento.FattureCredito:
                    // Credit-note reasons come straight from the Documenti table, with no
                    // settlement filter applied.
                    lo = lcFatture;
                    break;
                case TipoRicercaCausaliDocumento.FattureEcFattureAccompagnatorie:
                    // Union drops duplicates under default equality. It combines the Documenti
                    // table with the corrispettivo and accompanying reasons from the invoice
                    // table.
                    lo = lcFatture.Union(lcFattureAccompagnatorieECorrispettivi).ToList();
                    break;
                case TipoRicercaCausaliDocumento.Ordini:
                    // Union merges the order reasons with the order-document reasons, so a reason
                    // returned by both appears once under default equality.
                    lo = lOrdini.Union(lDocumenti).ToList();
                    break;
                case TipoRicercaCausaliDocumento.Corrispettivi:
                    lo = lFatture.Where(x => x.IsCorrispettivo).ToList();
                    break;
                default:
                    // Any search type without a branch here throws, even if it set none of the
                    // flags above.
                    throw new Exception("Caso non Previsto");
            }

            return lo;
        }
    }
}
