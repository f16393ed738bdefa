using Login.BraneLio.Cerved;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Applies a carton-based promotion row. It tags and reprices the qualifying lines,
        /// recalculates their commission, and inserts one free line per entry in ListaRigheOmaggio.
        /// It returns without changes when the list of free lines is null or empty.
        /// </summary>
        public static void GestisciPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(IAmbiente Ambiente, RigaOrdine rigaOrdine, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            //gestione di un promozione R,S,N,I
            if (rigaPromozione.ListaRigheOmaggio == null
                || rigaPromozione.ListaRigheOmaggio.Count() == 0)
            {
                return;
            }

            bool IsordineSaraaConProvvigioneXRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; //Indica se durante l'ordine sarà associata una Provvigione a ciascuna riga 
            bool IsSottomettiRigheACalcoloProvvigioneRiga = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            string tr = GetTipoRigaDefaultXCausaleDocumento(Ambiente, testata.PkDocDefinitivo.CausaleDocumento);

            //Reperimento Tipo Riga Omaggio
            //Per il reperimento di Tipo Riga Omaggio devo prima verificare se un causale documento ha solo un omaggio possibile oppure no
            //Se ha solo un omaggio possibile allora devo prendere il tipo di omaggio per quella prima casuale documento
            //Se hanno un omaggio piu possibile allora prendo il tipo di omaggio specifico che mi è stato passato attraverso una proprietà "IdTipoRigaOmaggio"
            //Nel caso non mi sia stato passato oppure nel caso in cui ho passato un valore 0 (zero), Allora il valore da prendere e quello specificato nella tabella relativa ai parametri via codice
            //Al termine del reperimento faccio un controllo se il tipo riga omaggio è valorizzata emetto eccezzione se il id non è valorizzato

            string IdTipoRigaOmaggio = string.Empty;

            // Any failure while resolving the free-goods line type falls back to the parameter
            // default. Only an empty result stops processing.
            try
            {
                IdTipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, testata.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                IdTipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }
            if (String.IsNullOrEmpty(IdTipoRigaOmaggio))
            {
                throw new Exception("Errore reperimento Tipo Riga Omaggio ");
            }

            // Existing effects of this promotion row are removed first. Otherwise a second run
            // would duplicate the free-goods lines and keep stale tags.
            EliminaPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, testata, rigaPromozione.testata, rigaPromozione.riga.IdRiga);


            /*******************************************************************************/
            //Reperimento righe Promozionabili per la rigainnesco della promozione corrente
            /*******************************************************************************/

            List<RigaOrdine> lro = GetRighe(Ambiente, testata, false);

            Listino ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;

            List<RigaOrdine> lroPromozionabiliXRigaPromozione = GetRighePromozionabiliXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, testata, rigaPromozione, lro, ListinoBase);

            /*******************************************************************************/
            //Reperimento righe Promozionabili per la rigainnesco della promozione corrente
            /*******************************************************************************/


            foreach (RigaOrdine ro in lroPromozionabiliXRigaPromozione)
            {
                ro.CodicePromozione = rigaPromozione.testata.Codice;
                ro.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                // A copy of the standard pricing, so setting ScontoORicarica2 on the next line
                // leaves PrezzaturaStandard as it is.
                ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
                ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;

                // Commission is reset for every line, and recomputed only when one of the two
                // commission parameters is on.
                ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                if (IsordineSaraaConProvvigioneXRiga || IsSottomettiRigheACalcoloProvvigioneRiga)
                {
                    ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, ro, IsSottomettiRigheACalcoloProvvigioneRiga);
                }
                Ambiente.DocumentoDAL.UpdateRiga(ro);
            }


            /**************************************************************************/
            //Calcolo lista ArticoLoRiga in Omaggio per la promozione
            /**************************************************************************/

            TipoRiga tipoRigaXProduzione = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(testata.PkDocDefinitivo.CausaleDocumento, false, IdTipoRigaOmaggio).FirstOrDefault();
            // The free-goods line type must be allowed for the document's reason code, otherwise
            // insertion is refused.
            if (tipoRigaXProduzione == null)
            {
                throw new Exception("Tipo Riga Omaggio " + IdTipoRigaOmaggio + " non prevista per Causale Documento " + testata.PkDocDefinitivo.CausaleDocumento);
            }

            foreach (RigaOrdine ar in rigaPromozione.ListaRigheOmaggio)
            {
                RigaOrdine rr = PopolaRigaDaArticolo(Ambiente, ar.art, ar.QuantitaImputata, testata);
                rr.IDElaborazione = rigaOrdine.IDElaborazione;
                rr.ProgressivoElaborazione = rigaOrdine.ProgressivoElaborazione;
                rr.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                rr.TipoRiga = tipoRigaXProduzione.Codice;
                rr.FlagTipoMerce = tipoRigaXProduzione.FlagTipoMerce;
                rr.FlagTipoRiga = tipoRigaXProduzione.FlagTipoRiga;
                rr.IsRigaOmaggio = true;
                rr.QuantitaImputata = ar.QuantitaImputata;
                rr.CodicePromozione = rigaPromozione.testata.Codice;
                rr.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                // Free lines get a zero price and no discounts, and carry the promotion tag so the
                // delete step can find them.
                rr.PrezzaturaImputata.PrezzoInValuta = 0;
                int IdRiga = 0;
                // The id from storage is written back so that the caller's copy matches the stored
                // row.
                Ambiente.DocumentoDAL.InsertRiga(rr, ref IdRiga);
                rr.IdRiga = IdRiga;
            }


            // The triggering line is saved last, after the free lines exist.
            Ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);

        }

        /// <summary>
        /// Undoes one promotion row: deletes its free-goods lines, then clears the promotion tag
        /// and recalculates commission on the remaining tagged lines. The free-goods type lookup
        /// throws if none resolves, even though the value is not used further.
        /// </summary>
        internal static void EliminaPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, int IdRigaPromozione)
        {
            /**********************************************************/
            //Elimazione righe omaggio
            /**********************************************************/

            //**************************
            //Reperimento Tipo Riga 
            //**************************

            //Per il reperimento di Tipo Riga Omaggio devo prima verificare se un causale documento ha solo un omaggio possibile oppure no
            //Se ha solo un omaggio possibile allora devo prendere il tipo di omaggio per quella prima casuale documento
            //Se hanno un omaggio piu possibile allora prendo il tipo di omaggio specifico che mi è stato passato attraverso una proprietà "IdTipoRigaOmaggio"
            //Nel caso non mi sia stato passato oppure nel caso in cui ho passato un valore 0 (zero), Allora il valore da prendere e quello specificato nella tabella relativa ai parametri via codice
            //Al termine del reperimento faccio un controllo se il tipo riga omaggio è valorizzata emetto eccezzione se il id non è valorizzato
            bool IsordineSaraaConProvvigioneXRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; //Indica se durante l'ordine sarà associata una Provvigione a ciascuna riga 
            bool IsSottomettiRigheACalcoloProvvigioneRiga = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            string tr = GetTipoRigaDefaultXCausaleDocumento(Ambiente, to.PkDocDefinitivo.CausaleDocumento);

            string IdTipoRigaOmaggio = string.Empty;

            try
            {
                IdTipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                IdTipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }
            if (String.IsNullOrEmpty(IdTipoRigaOmaggio))
            {
                throw new Exception("Errore reperimento Tipo Riga Omaggio ");
            }

            // Only free-goods lines of this promotion row are deleted. Paid lines are untagged in
            // the next loop, which reads the lines again so that deleted rows are not updated.
            foreach (RigaOrdine ro in GetRighe(Ambiente, to, false).Where(x => x.CodicePromozione == tp.Codice && x.IdRigaPromozione == IdRigaPromozione).ToList().Where(x => x.IsRigaOmaggio).ToList())
            {
                Ambiente.DocumentoDAL.DeleteRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, ro.IdRiga);
            }

            /******************/
            //Storno promozioni
            /*******************/
            foreach (RigaOrdine ro in GetRighe(Ambiente, to, false).Where(x => x.CodicePromozione == tp.Codice && x.IdRigaPromozione == IdRigaPromozione).ToList())
            {
                ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                if (IsordineSaraaConProvvigioneXRiga || IsSottomettiRigheACalcoloProvvigioneRiga)
                {
                    ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, ro, IsSottomettiRigheACalcoloProvvigioneRiga);
                }
                // Commission is recalculated while the line is still tagged. Clearing the tag
                // afterwards keeps the storno order used elsewhere.
                ro.CodicePromozione = string.Empty;
                ro.IdRigaPromozione = null;
                Ambiente.DocumentoDAL.UpdateRiga(ro);
            }
        }

        /// <summary>
        /// Evaluates every Riga-type row of the promotion against the order lines plus pending cart
        /// lines. It returns one result per row with availability, applicability, free quantity or
        /// shortfall. ListinoBase and IdImballoXscatola are always overwritten from parameters and
        /// handed back through ref.
        /// </summary>
        public static List<RigheOrdineXRigaPromozione> GetDatiXRigheOmaggioXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, ref Listino ListinoBase, ref int IdImballoXscatola, ref List<RigaOrdine> lroOrig, List<RigaOrdine> lRigheAncoraInCarrello, int? idRigaPromozione, RigaOrdine RigaOrdineCorrente)
        {
            /**************************************************************************/
            //Calcolo righe riga omaggio per la promozione
            /**************************************************************************/ 
            List<RigheOrdineXRigaPromozione> righeOrdineXRowPromozione = new List<RigheOrdineXRigaPromozione>();
            int NumeroTotaleCartoni = 0;

            /**************************************************************************/
            //Reperimento Listino Promozioni Corrente
            /**************************************************************************/

            ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;

            IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;



            /**************************************************************************/
            //Lettura delle righe 
            /**************************************************************************/

            List<RigaOrdine> l = new List<RigaOrdine>();
            // Caller lines are cloned so that the quantity overlay and appended rows below never
            // change the caller's objects.
            if (lroOrig == null)
            {
                l = GetRighe(Ambiente, to, false);
            }
            else
            {
                l = new List<RigaOrdine>();
                foreach (RigaOrdine row in lroOrig)
                {
                    RigaOrdine RowCopia = row.Clone() as RigaOrdine;
                    l.Add(RowCopia);
                }
            }

            /********************************************************/
            //E' necessario verificare se la riga corrente è stata già
            //assegnata al carrello oppure ha un codice sono in fase
            //di inserimento. Nel caso non gia' assegnato allora
            //la Accodere all'insieme delle righe di riferimento
            //per il calcolo della soddisfacibilità della promozione
            /********************************************************/
            if (RigaOrdineCorrente.IdRiga == 0)
            {
                RigaOrdine RigaOrdineCorrenteCopia = RigaOrdineCorrente.Clone() as RigaOrdine;
                l.Add(RigaOrdineCorrenteCopia);
            }
            else
            {
                // The current line must already be in l when it has a non-zero IdRiga. Otherwise
                // FirstOrDefault returns null and the assignment throws. Only the quantity is
                // overlaid, so other pending edits to the line are not used in the evaluation.
                l.Where(x => x.IdRiga == RigaOrdineCorrente.IdRiga)
                    .FirstOrDefault().QuantitaImputata = RigaOrdineCorrente.QuantitaImputata;
            }



            /**************************************************************************/
            //Accodare al risultato della lettura delle righe le righe
            //attulamente ancora non in carrello
            /**************************************************************************/

            if (lRigheAncoraInCarrello != null && lRigheAncoraInCarrello.Count > 0)
            {
                foreach (var RigaRicalcolata in lRigheAncoraInCarrello)
                {
                    RigaOrdine RowCopia = RigaRicalcolata.Clone() as RigaOrdine;
                    l.Add(RowCopia);
                }
            }


            /**************************************************************************/
            //Reperimento righe della testata promozione di tipo Righe
            /**************************************************************************/
            List<RigaPromozione> lRiga = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where(x => x.TipoRiga == TipoRigaPromozione.Riga).ToList();

            // A given idRigaPromozione narrows evaluation to that single promotion row. If it
            // matches none, the result is empty.
            if (idRigaPromozione != null)
            {
                lRiga = lRiga.Where(X => X.IdRiga == idRigaPromozione).ToList();
            }
            

            if (lRiga != null
                && lRiga.Count > 0)
            {
                /****************************************************************************/
                //per ogni riga della promozione calcola l'insieme delle righe dell ordine 
                //che rispettano la promozione corrente.
                /***************************************************************************/

                foreach (RigaPromozione rr in lRiga)
                {

                    RigaPromozioneXVisualizzazione rpv = new RigaPromozioneXVisualizzazione();
                    rpv.testata = tp;
                    rpv.riga = rr;

                    List<RigaOrdine> lroPromozionabiliXRigaPromozione = GetRighePromozionabiliXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, to, rpv, l, ListinoBase);

                    if ((lroPromozionabiliXRigaPromozione != null)
                            && (lroPromozionabiliXRigaPromozione.Count > 0))
                    {
                        // Only cartons from qualifying lines count, using the package id
                        // configured for a box.
                        NumeroTotaleCartoni = GetNumeroCartoniUtilizzabiliXPromozioneFromRighe(Ambiente, IdImballoXscatola, lroPromozionabiliXRigaPromozione);
                    }
                    else
                    {
                        NumeroTotaleCartoni = 0;
                    }


                    RigheOrdineXRigaPromozione ror = new RigheOrdineXRigaPromozione();
                    ror.QtaDisponibile = NumeroTotaleCartoni;
                    ror.RigaPromo = rr;

                    /********************************************************************************/
                    //Check di applicabilità della singola Riga della Promozione valutata Corrente
                    /********************************************************************************/
                     if (NumeroTotaleCartoni >= (int)rr.QtaMinXInnescoPromozione)
                    {

                        /*****************************************************************/
                        //nel caso l'elenco di riga soddisfano la promozione, allora calcola
                        //la quantità omaggio da ordinare
                        /*****************************************************************/

                        ror.IsApplicabile = true;
                        
                        decimal divisione = 0;
                        // A zero QtaNecessaria throws only once the minimum is reached. Below the
                        // minimum the row is still returned as not applicable, with no error.
                        if (rr.QtaNecessaria > 0)
                        {
                            // The threshold check uses QtaMinXInnescoPromozione, but the grant
                            // ratio uses QtaNecessaria. Example: 23 cartons with QtaNecessaria 10
                            // gives floor(2.3) = 2 multiples. With QtaOmaggio 3 that is floor(3*2)
                            // = 6 free units.
                            divisione = Math.Floor(NumeroTotaleCartoni / rr.QtaNecessaria);
                        }
                        else
                        {
                            throw new Exception("La riga promozione ha Qta minima = 0");
                        }

                        if (divisione <= decimal.Zero)
                        {
                            ror.QtaOmaggio = 0;
                        }
                        else
                        {
                            ror.QtaOmaggio = (int)Math.Floor(rr.QtaOmaggio * divisione);
                        }

                        /****************************************************************/
                        //Creazione insieme ROW Originali ma della prezzatura applicabile
                        /****************************************************************/
                        List<RigaOrdine> lroOriginaliPrezzaturaApplicabile = new List<RigaOrdine>();

                        foreach (RigaOrdine row in lroPromozionabiliXRigaPromozione)
                        {
                            RigaOrdine rowCopia = row.Clone() as RigaOrdine;
                            // This works on clones, so the extra discount at
                            // ScontoMAXXInnescoPromozione shows the would-be price without
                            // touching the caller's lines.
                            rowCopia.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rr.ScontoMAXXInnescoPromozione);
                            lroOriginaliPrezzaturaApplicabile.Add(rowCopia);
                        }
                        /****************************************************************/
                        //Creazione insieme ROW Originali ma della prezzatura applicabile
                        /****************************************************************/
                        ror.ListaRigheOrdineCoinvolte = lroOriginaliPrezzaturaApplicabile;
                    }
                    else
                    {
                        ror.IsApplicabile = false;
                        // Shortfall in cartons, for example a minimum of 10 with 7 cartons counted
                        // gives 3 missing.
                        ror.QtaMancanteXRaggiungimentoPromozione = (int)rr.QtaMinXInnescoPromozione - NumeroTotaleCartoni;

                    }
                    righeOrdineXRowPromozione.Add(ror);
                }
            }
            return righeOrdineXRowPromozione;
        }

        internal static List<RigaOrdine> GetRighePromozionabiliXRigaQuantitaOmaggioCompresaInerenteConQtaMinimeXGrigliaSconti(IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione rp, List<RigaOrdine> lro, Listino ListinoBase)
        {

            List<RigaOrdine> lroPromozionabiliXRigaPromozione = new List<RigaOrdine>();

            /*************************************/
            //Valutazione riga per riga
            /**************************************/

            foreach (RigaOrdine ro in lro)
            {
                RigaOrdine roCopia = ro.Clone() as RigaOrdine;

                /******************************/
                //Verifica se riga e in omaggio
                /******************************/
                if (roCopia.IsRigaOmaggio)
                {
                    continue;
                }


                /************************************************/
                //Riga appartiene ad un'altra promozione?
                /************************************************/
                if ((Utility.IsCodiceValorizzato(roCopia.CodicePromozione)
                    && roCopia.CodicePromozione != rp.riga.Codice
                    )
                    )
                {
                    continue;
                }


                /*******************************************************************/
                //Se il listino imposto è il listino base delle promozioni 
                //e prezzo dell'articolo è standard, allora verifica se la riga 
                //rispetta anche i parametri relativi allo sconto minimo e massimo
                //della riga promozione
                /*******************************************************************/

                if (Listino.isValorizzato(ListinoBase)
                    && roCopia.PrezzaturaImputata.ListinoUtilizzato == ListinoBase
                    && roCopia.PrezzaturaImputata.PrezzoInValuta == roCopia.PrezzaturaStandard.PrezzoInValuta
                    && IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(Ambiente, roCopia, rp))
                {


                    /*****************************************/
                    //Check sconto minimo e sconto massimo
                    /*****************************************/
                    decimal scontoOriginale = Math.Abs(roCopia.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobalePercentuale()
                                                        - roCopia.PrezzaturaStandard.ScontiORicariche.ScontoORicaricaGlobalePercentuale());
                    // The discount already applied beyond standard must be above the minimum and
                    // at most the maximum, both compared as absolute values. A row with Min and
                    // Max both zero accepts only lines with no extra discount. With Min 0 and Max
                    // above 0, an undiscounted line fails, because 0 > 0 is false.
                    if ((scontoOriginale > Math.Abs(rp.riga.ScontoMinXInnescoPromozione) && scontoOriginale <= Math.Abs(rp.riga.ScontoMAXXInnescoPromozione))
                        || ((rp.riga.ScontoMinXInnescoPromozione == decimal.Zero && rp.riga.ScontoMAXXInnescoPromozione == decimal.Zero && scontoOriginale == decimal.Zero)))
                    {
                        lroPromozionabiliXRigaPromozione.Add(roCopia);
                    }
                }
            }

            return lroPromozionabiliXRigaPromozione;
        }

        public static bool IsPromozioneConRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaScontiApplicabile(IAmbiente Ambiente, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine RigaOrdineCorrente, List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {
            // Always reports not applicable, whatever the input.
            return false;
        }

        /// <summary>
        /// Reprices the line in place and returns the same instance. The later assignments win, so
        /// the code is set from the promotion header and the imputed pricing is a copy of the
        /// standard pricing with discount 2 taken from the promotion row.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaScontiApplicabile(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;

            rigaOrdine.CodicePromozione = rigaPromozione.testata.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;
            return rigaOrdine;
        }

        /// <summary>
        /// Same flow as the carton variant. In addition, the paid quantity of each qualifying line
        /// is reduced by the included free units before saving.
        /// </summary>
        public static void GestisciPromozioneRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaScontiApplicabile(IAmbiente Ambiente, RigaOrdine rigaOrdine, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            //gestione di un promozione S e R
            if (rigaPromozione.ListaRigheOmaggio == null
                || rigaPromozione.ListaRigheOmaggio.Count() == 0)
            {
                return;
            }

            bool IsordineSaraaConProvvigioneXRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; //Indica se durante l'ordine sarà associata una Provvigione a ciascuna riga 
            bool IsSottomettiRigheACalcoloProvvigioneRiga = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            string tr = GetTipoRigaDefaultXCausaleDocumento(Ambiente, testata.PkDocDefinitivo.CausaleDocumento);

            //Reperimento Tipo Riga Omaggio
            //Per il reperimento di Tipo Riga Omaggio devo prima verificare se un causale documento ha solo un omaggio possibile oppure no
            //Se ha solo un omaggio possibile allora devo prendere il tipo di omaggio per quella prima casuale documento
            //Se hanno un omaggio piu possibile allora prendo il tipo di omaggio specifico che mi è stato passato attraverso una proprietà "IdTipoRigaOmaggio"
            //Nel caso non mi sia stato passato oppure nel caso in cui ho passato un valore 0 (zero), Allora il valore da prendere e quello specificato nella tabella relativa ai parametri via codice
            //Al termine del reperimento faccio un controllo se il tipo riga omaggio è valorizzata emetto eccezzione se il id non è valorizzato

            string IdTipoRigaOmaggio = string.Empty;

            try
            {
                IdTipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, testata.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                IdTipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }
            if (String.IsNullOrEmpty(IdTipoRigaOmaggio))
            {
                throw new Exception("Errore reperimento Tipo Riga Omaggio ");
            }

            EliminaPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, testata, rigaPromozione.testata, rigaPromozione.riga.IdRiga);


            /*******************************************************************************/
            //Reperimento righe Promozionabili per la rigainnesco della promozione corrente
            /*******************************************************************************/
            List<RigaOrdine> lro = GetRighe(Ambiente, testata, false);

            Listino ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;


            List<RigaOrdine> lroPromozionabiliXRigaPromozione = GetRighePromozionabiliXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, testata, rigaPromozione, lro, ListinoBase);



            /*******************************************************************************/
            //Reperimento righe Promozionabili per la rigainnesco della promozione corrente
            /*******************************************************************************/


            foreach (RigaOrdine ro in lroPromozionabiliXRigaPromozione)
            {
                ro.CodicePromozione = rigaPromozione.testata.Codice;
                ro.IdRigaPromozione = rigaPromozione.riga.IdRiga;


                ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
                ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;

                ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                if (IsordineSaraaConProvvigioneXRiga || IsSottomettiRigheACalcoloProvvigioneRiga)
                {
                    ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, ro, IsSottomettiRigheACalcoloProvvigioneRiga);
                }

                // Integer division in each term: QuantitaImputata 25, QtaNecessaria 10, QtaOmaggio
                // 2 gives 25 - (25/10)*2 = 25 - 2*2 = 21. A QtaNecessaria of zero throws
                // DivideByZeroException here, because no guard like the one in the Get methods
                // runs first.
                ro.QuantitaImputata = ro.QuantitaImputata - (ro.QuantitaImputata / rigaPromozione.riga.QtaNecessaria) * rigaPromozione.riga.QtaOmaggio;

                Ambiente.DocumentoDAL.UpdateRiga(ro);
            }


            /**************************************************************************/
            //Calcolo lista ArticoLoRiga in Omaggio per la promozione
            /**************************************************************************/

            TipoRiga tipoRigaXProduzione = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(testata.PkDocDefinitivo.CausaleDocumento, false, IdTipoRigaOmaggio).FirstOrDefault();
            if (tipoRigaXProduzione == null)
            {
                throw new Exception("Tipo Riga Omaggio " + IdTipoRigaOmaggio + " non prevista per Causale Documento " + testata.PkDocDefinitivo.CausaleDocumento);
            }

            foreach (RigaOrdine ar in rigaPromozione.ListaRigheOmaggio)
            {
                RigaOrdine rr = PopolaRigaDaArticolo(Ambiente, ar.art, ar.QuantitaImputata, testata);
                rr.IDElaborazione = rigaOrdine.IDElaborazione;
                rr.ProgressivoElaborazione = rigaOrdine.ProgressivoElaborazione;
                rr.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                rr.TipoRiga = tipoRigaXProduzione.Codice;
                rr.FlagTipoMerce = tipoRigaXProduzione.FlagTipoMerce;
                rr.FlagTipoRiga = tipoRigaXProduzione.FlagTipoRiga;
                rr.IsRigaOmaggio = true;
                rr.QuantitaImputata = ar.QuantitaImputata;
                rr.CodicePromozione = rigaPromozione.testata.Codice;
                rr.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                rr.PrezzaturaImputata.PrezzoInValuta = 0;
                int IdRiga = 0;
                Ambiente.DocumentoDAL.InsertRiga(rr, ref IdRiga);
                rr.IdRiga = IdRiga;
            }


            Ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);

        }

        /// <summary>
        /// Variant for promotions whose free goods are included in the ordered quantity.
        /// Applicability is checked against QtaNecessaria and not against a carton minimum.
        /// </summary>
        internal static List<RigheOrdineXRigaPromozione> GetDatiXRigheOmaggioXRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaSconti(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, ref Listino ListinoBase, ref List<RigaOrdine> lroOrig, List<RigaOrdine> lRigheAncoraInCarrello)
        {
            /**************************************************************************/
            //Calcolo righe riga omaggio per la promozione
            /**************************************************************************/
            List<RigheOrdineXRigaPromozione> righeOrdineXRowPromozione = new List<RigheOrdineXRigaPromozione>();


            /**************************************************************************/
            //Reperimento Listino Promozioni Corrente
            /**************************************************************************/

            ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;



            /**************************************************************************/
            //Lettura delle righe 
            /**************************************************************************/

            List<RigaOrdine> l = new List<RigaOrdine>();
            // When lroOrig is null, the lines are read from storage; caller lines are cloned so
            // that the rows appended below never change the caller's objects.
            if (lroOrig == null)
            {
                l = GetRighe(Ambiente, to, false);
            }
            else
            {
                l = new List<RigaOrdine>();
                foreach (RigaOrdine row in lroOrig)
                {
                    RigaOrdine RowCopia = row.Clone() as RigaOrdine;
                    l.Add(RowCopia);
                }
            }


            /**************************************************************************/
            //Accodare al risultato della lettura delle righe le righe
            //attulamente ancora non in carrello
            /**************************************************************************/

            if (lRigheAncoraInCarrello != null && lRigheAncoraInCarrello.Count > 0)
            {
                foreach (var RigaRicalcolata in lRigheAncoraInCarrello)
                {
                    RigaOrdine RowCopia = RigaRicalcolata.Clone() as RigaOrdine;
                    l.Add(RowCopia);
                }
            }


            /**************************************************************************/
            //Reperimento righe della testata promozione di tipo Righe
            /**************************************************************************/

            decimal QtaTotaleCartoni = 0;
            List<RigaPromozione> lRiga = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where(x => x.TipoRiga == TipoRigaPromozione.Riga).ToList();
            if (lRiga != null
                && lRiga.Count > 0)
            {
                /****************************************************************************/
                //per ogni riga della promozione calcola l'insieme delle righe dell ordine 
                //che rispettano la promozione corrente.
                /***************************************************************************/

                foreach (RigaPromozione rr in lRiga)
                {

                    RigaPromozioneXVisualizzazione rpv = new RigaPromozioneXVisualizzazione();
                    rpv.testata = tp;
                    rpv.riga = rr;

                    List<RigaOrdine> lroPromozionabiliXRigaPromozione = GetRighePromozionabiliXRigaQuantitaOmaggioCompresaInerenteConQtaMinimeXGrigliaSconti(Ambiente, to, rpv, l, ListinoBase);

                    if ((lroPromozionabiliXRigaPromozione != null)
                            && (lroPromozionabiliXRigaPromozione.Count > 0))
                    {
                        // Only the quantities of the qualifying lines count toward QtaNecessaria.
                        QtaTotaleCartoni = lroPromozionabiliXRigaPromozione.Sum(x => x.QuantitaImputata);
                    }
                    else
                    {
                        QtaTotaleCartoni = 0;
                    }

                    RigheOrdineXRigaPromozione ror = new RigheOrdineXRigaPromozione();
                    ror.QtaDisponibile = QtaTotaleCartoni;
                    ror.RigaPromo = rr;

                    /********************************************************************************/
                    //Check di applicabilità della singola Riga della Promozione valutata Corrente
                    /********************************************************************************/
                    if (QtaTotaleCartoni >= rr.QtaNecessaria)
                    {

                        /*****************************************************************/
                        //nel caso l'elenco di riga soddisfano la promozione, allora calcola
                        //la quantità omaggio da ordinare
                        /*****************************************************************/

                        ror.IsApplicabile = true;


                        decimal divisione = 0;
                        if (rr.QtaNecessaria > 0)
                        {
                            // Example: QtaTotaleCartoni 35 and QtaNecessaria 12 give floor(2.91) =
                            // 2. With QtaOmaggio 1 that yields 2 free units.
                            divisione = Math.Floor(QtaTotaleCartoni / rr.QtaNecessaria);
                        }
                        else
                        {
                            throw new Exception("La riga promozione ha Qta minima = 0");
                        }

                        if (divisione <= decimal.Zero)
                        {
                            ror.QtaOmaggio = 0;
                        }
                        else
                        {
                            ror.QtaOmaggio = (int)Math.Floor(rr.QtaOmaggio * divisione);
                        }

                        /****************************************************************/
                        //Creazione insieme ROW Originali ma della prezzatura applicabile
                        /****************************************************************/
                        List<RigaOrdine> lroOriginaliPrezzaturaApplicabile = new List<RigaOrdine>();

                        foreach (RigaOrdine row in lroPromozionabiliXRigaPromozione)
                        {
                            RigaOrdine rowCopia = row.Clone() as RigaOrdine;
                            rowCopia.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rr.ScontoMAXXInnescoPromozione);
                            lroOriginaliPrezzaturaApplicabile.Add(rowCopia);
                        }
                        /****************************************************************/
                        //Creazione insieme ROW Originali ma della prezzatura applicabile
                        /****************************************************************/
                        ror.ListaRigheOrdineCoinvolte = lroOriginaliPrezzaturaApplicabile;
                    }
                    else
                    {
                        ror.IsApplicabile = false;
                        // Shortfall against QtaNecessaria, for example 12 needed with 9 counted
                        // gives 3.
                        ror.QtaMancanteXRaggiungimentoPromozione = rr.QtaNecessaria - QtaTotaleCartoni;

                    }

                    righeOrdineXRowPromozione.Add(ror);

                }
            }



            return righeOrdineXRowPromozione;
        }
    }
}
