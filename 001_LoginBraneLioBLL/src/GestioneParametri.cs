/*
 * Exposes per-user configuration values as static, typed accessors. Each method asks
 * ambiente.UtilityDAL for one profile parameter, identified by a private integer constant and
 * scoped by the environment's CodiceFunzione and the current user's Ruolo and CodiceInterno. The
 * raw value is then turned into a bool, int, decimal, string or list, with a fallback where the
 * method defines one. Yes/no flags are stored as text: only the exact string "S" means yes, and
 * each method decides on its own whether an empty value reads as on or off.
 * GetProfiloUtenteFieldGUI differs: it takes role and user explicitly and retries with wider keys.
 * Nothing is cached here, so every call goes through UtilityDAL again.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Classe che contiene tutti le variabili di tipo
    /// globale e utente
    /// </summary>
    public class GestioneParametri
    {
        /// <summary>
        /// Parameter identifiers passed as the last argument of the UtilityDAL profile lookups. The
        /// numbers are not contiguous and are grouped by meaning, not by value. Adding a setting
        /// means picking an id here and writing an accessor that passes it together with the
        /// function, role and user codes, through the getter that matches the value's type.
        /// </summary>
        private const int CODICE_FUNZIONE_DI_BASE = 9101;
        private const int CAUSALE_DOCUMENTO_RECLAMO = 150;
        /// <summary>
        /// Ids 227 to 231 are read with GetProfiloUtenteNumerico and arrive as int. Their accessors
        /// replace 0 with a default, or restrict the range, only where the method says so.
        /// </summary>
        private const int NUMERO_COLONNE_PANNELLO_FACET = 227;
        private const int CAUSALE_DOCUMENTO_OFFERTA_FOTOGRAFICA = 160;
        private const int IS_ABILITATA_SCELTA_CAUSALE_LANCIO_RICERCA_ARTICOLO = 398;
        private const int ATTIVA_RESIUDO_X_DATA_CONSEGNA = 397;
        private const int NR_GG_INIZIO_RICARCA_DDT_CRM = 228;
        private const int NR_GG_FINE_RICARCA_DDT_CRM = 229;
        /// <summary>
        /// This id, like EMAIL_X_INVIO_PDF_RICHIESTA_RESO, is read with GetProfiloUtentePrinter and
        /// not with the alphanumeric getter. It is therefore looked up through a different getter
        /// than the neighbouring ids.
        /// </summary>
        private const int URL_SERVER_SOLR = 22;
        private const int PRIVATE_KEY_SOLR = 399;
        private const int ATTIVA_STATISTICA_SALDATO = 402;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CODICE_LUNGO = 403;
        private const int IS_ABILITATE_PROMOZIONI_X_CANALE = 404;
        private const int IS_ABILITATA_GESTIONE_PROPRIETA_ESTESE_IN_INDICIZZAZIONE = 405;
        private const int CAUSALE_MODALITA_PAGAMENTO_B2C_CONTRASSEGNO = 400;
        private const int CLIENTE_DI_DEFAULT_MANOMANO = 401;
        private const int IS_ABILITATA_MODIFCA_SCONTO_SETTATO_DA_PREZZATURA_STANDARD = 406;
        private const int SCONTO_MASSIMO_POSSIBILE_PRIMO_SCONTO = 407;
        private const int SCONTO_MASSIMO_POSSIBILE_SECONDO_SCONTO = 408;
        private const int SCONTO_MASSIMO_POSSIBILE_TERZO_SCONTO = 409;
        private const int SCONTO_MASSIMO_POSSIBILE_QUARTO_SCONTO = 410;
        private const int SCONTO_MASSIMO_POSSIBILE_QUINTO_SCONTO = 411;
        private const int SCONTO_MASSIMO_POSSIBILE_SESTO_SCONTO = 412;
        private const int IS_ABILITATA_GESTIONE_MULTI_PROMO = 413;
        private const int IS_ABILITATO_BLOCCO_SCONTI_DA_LISTINO = 414;
        private const int IS_ABILITATO_CONTROLLO_SCONTO_MASSIMO_LISTINO = 415;
        private const int IS_ABILITATI_INDICI_LUCENE_RICERCA_VELOCE = 416;
        private const int IS_VISUALIZZA_NUMERO_SETTIMANA_X_DATA_CONSEGNA = 417;
        /// <summary>
        /// This constant and CAUSALE_PAGAMENTO_B2C_PER_ORDINE_FINISCE are handed together to the
        /// range overload in GetListaCausaliPagamentoPerOrdineB2C. The ids between 418 and 423 have
        /// no named constant of their own but lie inside that range, so check that range before
        /// giving one of them to another setting.
        /// </summary>
        private const int CAUSALE_PAGAMENTO_B2C_PER_ORDINE_INIZIA = 418;
        private const int CAUSALE_PAGAMENTO_B2C_PER_ORDINE_FINISCE = 423;
        /// <summary>
        /// Ids 150 to 154 and 160 are read through GetProfiloUtenteCausaleDocumento, so they belong
        /// to the document-reason lookup and not to the alphanumeric flags.
        /// </summary>
        private const int CAUSALE_ORDINE_B2C = 151; //ORDINE B2C (FRONTEND)
        private const int CAUSALE_ORDINE_EBAY = 152; //VISIBILE SOLO A UTENTE EBAY
        private const int CAUSALE_ORDINE_MANO_MANO = 153; //DOCUMENTO DA APPOGGIO ORDINI MOBILE (BACKEND)
        private const int CAUSALE_DOCUMENTO_MANO_MANO = 154; //USADO PER HEADER ORDINE MOBILE (FATTURA,BOLLA)
        private const int IS_ABILITATI_FILTRI_INDICIZZATA_X_PROMOZIONI = 454;
        private const int IS_GESTIONE_STATISTICHE_VENDITA_V2 = 455;
        private const int IS_GESTIONE_STATISTICHE_ORDINATO_V2 = 456;
        private const int IS_ABILITATA_VISUALIZZAZIONE_VETTORE = 425;
        private const int IS_ABILITATA_VISUALIZZAZIONE_PREBOLLE_NON_EVASE = 426;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CAPARRE = 427;
        private const int IS_ABILITATA_VISUALIZZAZIONE_ACCONTI_FATTURATI = 428;
        private const int IS_ABILITATA_VISUALIZZAZIONE_FIDO_INTERNO = 429;
        private const int IS_ABILITATA_VISUALIZZAZIONE_FIDO_ASSICURATO = 430;
        private const int IS_ABILITATO_COLLEGAMENTO_SCONTO_X_CLIENTE = 431;
        private const int IS_ABILITATA_VISUALIZZAZIONE_TIPO_TIPOLOGIA = 432;
        private const int IS_ABILITATA_VISUALIZZAZIONE_DOCUMENTI_CHIUSI = 433;
        private const int IS_DISABILITATA_VISUALIZZAZIONE_CATEGORIA_CLIENTE = 434;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CATEGORIA_ARTICOLO = 435;
        private const int IS_VISIBILE_LISTINO_BASE = 436;
        private const int IS_ABILITATA_GESTIONE_INCASSI = 437;
        private const int IS_ABILITATA_VISUALIZZAZIONE_TRASPORTI_SCHEDA_CLIENTE = 438;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CREAZIONE_DOCUMENTO_PROSPECT = 439;
        private const int IS_ABILITATA_VISUALIZZAZIONE_INSOLUTI_STATO_CLIENTE = 440;
        private const int IS_ABILITATA_VISUALIZZAZIONE_INFO_COSTI_TRASPORTO_ANAGRAFICA_CLIENTE = 441;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CANALE_DI_PROVENINZA_TESTATA_ORDINE = 442;
        private const int EMAIL_X_INVIO_PDF_RICHIESTA_RESO = 23;
        private const int IS_VISUALIZZA_SOLO_ARTICOLI_PREMIATI = 443;
        private const int CODICE_CATEGORIA_STATISTICA_ARTICOLI_PREMIATI = 444;
        private const int IS_VISUALIZZA_NOTE_RIGA_SU_PDF_ORDINE = 445;
        private const int IS_RICERCA_ULTIMI_ORDINI_SU_DATI_STATISTICI = 446;
        private const int IS_ABILITA_SCELTA_TIPI_RIGA_STAMPA_PDF_ORDINE = 447;
        private const int CODICE_ARTICOLO_STAGIONALE = 448;
        private const int CODICE_ARTICOLO_IN_PRENOTAZIONE = 449;
        private const int CODICE_ARTICOLO_ATTIVO = 450;
        private const int IS_ABILITATA_AGGIUNTA_AUTOMATICA_QTA_AD_APERTURA_PROMO = 451;
        private const int IS_ABILITATA_GESTIONE_SEGNALAZIONI = 452;
        private const int IS_ABILITATO_CONTROLLO_CLIENTE_IN_SOFFERENZA = 453;
        private const int IS_ABILITATA_VISUALIZZAZIONE_ESPOSIZIONE_CLIENTE_SOFFERENZA = 457;
        private const int IS_ABILITATO_UTILIZZO_RICERCA_X_SINONIMI = 458;
        private const int IS_ABILITATO_UTILIZZO_TASTIERINO_X_IMBALLI = 459;
        private const int NUMERO_MASSIMO_FUNZIONI_PER_GRUPPO = 230;
        private const int NUMERO_MASSIMO_CARRELLI_CONTEMPORANEI = 231;
        private const int IS_ABILITATO_CALCOLO_SCONTO_PER_MODALITA_PAGAMENTO = 460;
        private const int IS_ABILITATA_VISUALIZZAZIONE_CARATTERISTICHE_ESTESE = 461;
        private const int IS_RICERCA_ULTIMI_ORDINI_SU_TABELLA_ULTIMI_ARTICOLI_ORDINATI = 462;
        private const int IS_ABILITATA_CHIUSURA_PROGRAMMATICA_APPLICAZIONE = 463;
        private const int CODICE_ARTICOLO_IN_STATO_ECCEZIONE = 464;
        private const int IS_ABILITATO_SERVICE_ULTIMO_ORDINATO = 465;
        private const int IS_ABILITATA_FUNZIONE_DOCUMENTI_NON_INOLTRATI = 466;
        private const int IS_ABILITATA_GESTIONE_FILTRI_CAMPI_RICERCA_INDICIZZATA = 467;
        private const int IS_VISUALIZZA_LISTINO_SU_ETICHETTA_LORDO = 468;
        private const int IS_ABILITATO_CARICO_MAGAZZINO = 469;
        private const int IS_ABILITATO_GESTIONE_SEGNALAZIONE_PRINCIPALE_BACHECA = 470;
        private const int IS_ABILITATA_GESTIONE_DATA_LETTURA_BACHECA = 471;
        private const int IS_ABILITATA_RICERCA_SOCIETA_SU_CERVED = 472;
        private const int IS_ABILITATO_CARRELLO_STANDARD = 473;

        /// <summary>
        /// E utilizzato solo per il MANO MANO
        /// </summary>
        public static string CausaleDocumentoMANOMANO(IAmbiente ambiente)
        {
            // The DAL result goes back unchanged. An unset parameter reaches the caller as
            // whatever the DAL yields for a missing value, and no fallback reason is substituted
            // here.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_DOCUMENTO_MANO_MANO);
        }

        public static string CausaleDocumentoOrdineB2C(IAmbiente ambiente)
        {
            // Same lookup shape as the other document-reason accessors, differing only in the id.
            // Nothing here checks the returned reason for null or empty before a caller uses it.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_ORDINE_B2C);
        }

        public static string CausaleDocumentoOrdineEBAY(IAmbiente ambiente)
        {
            // Identical to the B2C accessor apart from the id, so changing the role or user of the
            // environment changes which profile row answers.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_ORDINE_EBAY);
        }

        public static string CausaleDocumentoOrdineMANO_MANO(IAmbiente ambiente)
        {
            // Reads a different id from CausaleDocumentoMANOMANO, even though the two names look
            // alike. Swapping one accessor for the other changes which stored reason is used.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_ORDINE_MANO_MANO);
        }

        public static List<string> GetListaCausaliPagamentoPerOrdineB2C(IAmbiente ambiente)
        {
            // Uses the range overload of GetProfiloUtenteAlfanumerico, which returns a list
            // instead of one string. The list's content, its order and what it holds when nothing
            // is configured all come from the DAL unchanged.
            return ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(
                ambiente.CodiceFunzione,
                ambiente.UtenteCorrente.Ruolo,
                ambiente.UtenteCorrente.CodiceInterno,
                CAUSALE_PAGAMENTO_B2C_PER_ORDINE_INIZIA,
                CAUSALE_PAGAMENTO_B2C_PER_ORDINE_FINISCE);
        }

        /// <summary>
        /// Se IdField = vuoto, restituisce tutti i campi del profio x quella gui (popolifield)
        ///                   restituisce null se il profilo non esiste
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="IdGUI"></param>
        /// <param name="IdField"></param>
        /// <param name="CodiceRuolo"></param>
        /// <param name="CodiceUtente"></param>
        /// <returns></returns>
        public static FieldGUI GetProfiloUtenteFieldGUI(IAmbiente Ambiente, string IdGUI, string IdField, string CodiceRuolo, string CodiceUtente)
        {
            // Null or empty codes become "0", the same value the fallback steps below use to drop
            // a key. For example, CodiceRuolo = null and CodiceUtente = "U1" start the search at
            // role "0", user "U1".
            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            FieldGUI fieldGUI = null;
            // Written back by each DAL call through ref. Each later step runs only if the call
            // before it left the flag false.
            bool TrovatoProifilo = false;

            //carico dalla tabella ProfiloUtenteFieldGUI
            //se non trovato carico dalla ProfiloUtenteFieldGUI ma passando solo utente e poi passando solo il ruolo
            //se non è stato ancora trovato passo 0 - 0
            fieldGUI = Ambiente.UtilityDAL.GetProfiloUtenteFieldGUI(IdGUI, IdField, CodiceRuolo, CodiceUtente, ref TrovatoProifilo);
            // Fallback order: exact role and user, then user only, then role only, then the
            // generic 0-0 profile. The first combination the DAL reports as found ends the chain,
            // so a user-specific profile wins over a role profile, and a role profile wins over
            // the generic one.
            if (!TrovatoProifilo)
            {
                //non trovato ges. profilo new gest
                if (CodiceRuolo != "0" || CodiceUtente != "0")
                {
                    //Passo SOLO UTENTE
                    fieldGUI = Ambiente.UtilityDAL.GetProfiloUtenteFieldGUI(IdGUI, IdField, "0", CodiceUtente, ref TrovatoProifilo);
                    if (!TrovatoProifilo)
                    {
                        //Passo SOLO RUOLO
                        fieldGUI = Ambiente.UtilityDAL.GetProfiloUtenteFieldGUI(IdGUI, IdField, CodiceRuolo, "0", ref TrovatoProifilo);
                        if (!TrovatoProifilo)
                        {
                            //passo 0 - 0
                            fieldGUI = Ambiente.UtilityDAL.GetProfiloUtenteFieldGUI(IdGUI, IdField, "0", "0", ref TrovatoProifilo);
                        }
                    }
                }
            }

            // fieldGUI holds the value of the last call made. On a total miss it is whatever the
            // final DAL call returned, not a value kept from an earlier attempt.
            return fieldGUI;
        }

        /// <summary>
        /// Restituisco la cusale da utilizzare per un nuovo documeto di "reclamo/errore"
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static string CausaleDocumentoReclamo(IAmbiente ambiente)
        {
            // Returns the stored reason as it is, with no default, so the caller sees an empty or
            // null value when the profile has none.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_DOCUMENTO_RECLAMO);
        }

        /// <summary>
        /// Restituisco la cusale da utilizzare per un nuovo documeto di "Offertona Fotografica"
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static string CausaleDocumentoOffertaFotografica(IAmbiente ambiente)
        {
            // Same pattern as the complaint reason: one DAL call with the current user's function,
            // role and internal code, and no default.
            return ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_DOCUMENTO_OFFERTA_FOTOGRAFICA);
        }

        /// <summary>
        /// Restituisce il numero di colonne da visualizzazare nel pannello facets.
        /// Se il valore in db non è compreso tra 2-3-4 restituisco 4
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        public static int NumeroColonnePannelloFacet(IAmbiente ambiente)
        {
            // The raw int from the numeric getter is checked here, not in the DAL, before it
            // reaches the layout code.
            int columnsFacet = ambiente.UtilityDAL.GetProfiloUtenteNumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, NUMERO_COLONNE_PANNELLO_FACET);

            // Anything outside 2, 3 or 4 falls back to 4. A value of 0 gives 4, a stored 6 gives
            // 4, and a stored 3 stays 3.
            if (columnsFacet != 2 && columnsFacet != 3 && columnsFacet != 4)
            {
                columnsFacet = 4;
            }

            return columnsFacet;
        }


        public static bool AbilitaFunzioneResiudoXDataConsegna(IAmbiente ambiente)
        {
            // Default-off flag. Null, empty or any text other than exactly "S" gives false, and
            // because string equality is ordinal and case-sensitive, "s" or "S " also read as
            // disabled.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, ATTIVA_RESIUDO_X_DATA_CONSEGNA);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool AbilitaFunzioneStatisticaSaldato(IAmbiente ambiente)
        {
            // Same default-off reading as the residue flag: only a stored "S" enables it.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, ATTIVA_STATISTICA_SALDATO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataSceltaCausaleLancioRicercaArticolo(IAmbiente ambiente)
        {
            // Default-off. A missing parameter keeps the reason choice hidden until a profile
            // stores "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_SCELTA_CAUSALE_LANCIO_RICERCA_ARTICOLO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static int NumeroGiorniInizioRicercaDdtCrm(IAmbiente ambiente)
        {
            // The value is a day count. A 0 is replaced by 365 on the next line, and any other
            // value, negatives included, passes through unchanged, so a stored 30 returns 30.
            int nrGiorni = ambiente.UtilityDAL.GetProfiloUtenteNumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, NR_GG_INIZIO_RICARCA_DDT_CRM);

            //default
            if (nrGiorni == 0) return 365;

            return nrGiorni;
        }

        public static int NumeroGiorniFineRicercaDdtCrm(IAmbiente ambiente)
        {
            // Unlike the start-day accessor there is no default here. A 0 from the DAL reaches the
            // caller as 0, so the two ends of the search window are not treated the same way.
            return ambiente.UtilityDAL.GetProfiloUtenteNumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, NR_GG_FINE_RICARCA_DDT_CRM);
        }

        public static List<string> GetListaCausaliDiSaldo(IAmbiente ambiente)
        {
            // Starts empty and only gains non-empty reasons, so the caller always gets a list,
            // possibly with no items.
            List<string> listaCausali = new List<string>();

            //Range fissato, quindi sviluppo fisso
            //42 => Saldo- parziale anticipato
            //47 => Rettifiche saldi clienti

            for (int i = 42; i <= 47; i++)
            {
                // Ids 42 through 47 inclusive are queried one at a time, six DAL calls per
                // invocation. These ids are not among the named constants above.
                string causale = ambiente.UtilityDAL.GetProfiloUtenteCausaleDocumento(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, i);

                // Null or empty results are skipped. Duplicates are kept, so two ids that map to
                // the same reason add it twice, and the list keeps id order from 42 upward.
                if (!string.IsNullOrEmpty(causale))
                    listaCausali.Add(causale);
            }

            return listaCausali;
        }

        public static string UrlXSolr(IAmbiente ambiente)
        {
            // Read through GetProfiloUtentePrinter and returned as it is. No URL check, trimming
            // or default is applied.
            return ambiente.UtilityDAL.GetProfiloUtentePrinter(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, URL_SERVER_SOLR);
        }

        public static string PrivateKeyXSolr(IAmbiente ambiente)
        {
            // Returned as the raw alphanumeric value, with no default when the parameter is unset.
            return ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, PRIVATE_KEY_SOLR);
        }

        public static bool IsAbilitataVisualizzazioneCodiceLungo(IAmbiente ambiente)
        {
            // Default-off: only an exact "S" enables it.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CODICE_LUNGO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatePromozioniXCanale(IAmbiente ambiente)
        {
            // Default-off, with the same case-sensitive comparison against "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATE_PROMOZIONI_X_CANALE);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static string CausaleModalitaPagamentoB2C_Contrassegno(IAmbiente ambiente)
        {
            // Raw value with no fallback. An empty result means no cash-on-delivery payment reason
            // is configured for this user's profile.
            return ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CAUSALE_MODALITA_PAGAMENTO_B2C_CONTRASSEGNO);
        }

        public static string ClienteDiDefault_MANOMANO(IAmbiente ambiente)
        {
            // Raw value with no fallback. Nothing here checks that the code exists as a customer.
            return ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CLIENTE_DI_DEFAULT_MANOMANO);
        }


        public static bool IsAbilitataGestioneProprietaEsteseInIndicizzazione(IAmbiente ambiente)
        {
            // Default-off flag, true only for an exact "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_PROPRIETA_ESTESE_IN_INDICIZZAZIONE);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataModifcaScontoSettatoDaPrezzaturaStandard(IAmbiente ambiente)
        {
            // Default-on flag, unlike most of its neighbours.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_MODIFCA_SCONTO_SETTATO_DA_PREZZATURA_STANDARD);

            // Null or empty counts as enabled, and only a stored value other than "S", for example
            // "N", turns it off.
            return (string.IsNullOrEmpty(result) || result == "S");
        }

        public static decimal ScontoMassimoPossibilePrimoSconto(IAmbiente ambiente)
        {
            // 100 is the ceiling kept when the parameter is empty, because the parse step is then
            // skipped.
            decimal scontoMassimoPossibile = 100;

            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_PRIMO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                // If the text does not parse, TryParse writes 0 into the out variable, so a
                // malformed value such as "abc" returns 0 rather than 100. Parsing uses the
                // current culture, so "12,5" and "12.5" can read differently on machines with
                // different regional settings.
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }

        public static decimal ScontoMassimoPossibileSecondoSconto(IAmbiente ambiente)
        {
            decimal scontoMassimoPossibile = 100;

            // Same default, parse and failure rules as the first discount ceiling, applied to the
            // second discount position.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_SECONDO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                // A failed parse yields 0 here too, overwriting the 100 set above.
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }

        public static decimal ScontoMassimoPossibileTerzoSconto(IAmbiente ambiente)
        {
            decimal scontoMassimoPossibile = 100;

            // Third discount position. An empty parameter still returns 100, and unparsable text
            // returns 0.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_TERZO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }

        public static decimal ScontoMassimoPossibileQuartoSconto(IAmbiente ambiente)
        {
            decimal scontoMassimoPossibile = 100;

            // Fourth discount position, with the same 100 default and 0-on-failure behaviour.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_QUARTO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }


        public static decimal ScontoMassimoPossibileQuintoSconto(IAmbiente ambiente)
        {
            decimal scontoMassimoPossibile = 100;

            // Fifth discount position. The ceiling is returned without any check on its range, so
            // negative values or values above 100 pass through.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_QUINTO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }


        public static decimal ScontoMassimoPossibileSestoSconto(IAmbiente ambiente)
        {
            decimal scontoMassimoPossibile = 100;

            // Sixth and last discount position. Each of the six ceilings is a separate DAL call,
            // so a caller that needs all of them makes six lookups.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, SCONTO_MASSIMO_POSSIBILE_SESTO_SCONTO);

            if (!string.IsNullOrEmpty(result))
            {
                decimal.TryParse(result, out scontoMassimoPossibile);
            }

            return scontoMassimoPossibile;
        }


        public static bool IsAbilitataCarrelloStandard(IAmbiente ambiente)
        {
            // Default-off flag, read through the IS_ABILITATO_CARRELLO_STANDARD id.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_CARRELLO_STANDARD);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataGestioneMultiPromo(IAmbiente ambiente)
        {
            // Default-off: only an exact "S" enables the multi-promotion handling.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_MULTI_PROMO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatoBloccoScontiDaListino(IAmbiente ambiente)
        {
            // Default-off, so without a stored "S" the lock on list-price discounts stays
            // inactive.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_BLOCCO_SCONTI_DA_LISTINO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatoControlloScontoMassimoDaListino(IAmbiente ambiente)
        {
            // Default-off. This flag is separate from the six discount-ceiling values above and
            // reads its own id.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_CONTROLLO_SCONTO_MASSIMO_LISTINO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatiIndiciLuceneRicercaVeloce(IAmbiente ambiente)
        {
            // Default-off, true only for an exact "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATI_INDICI_LUCENE_RICERCA_VELOCE);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsVisualizzaNumeroSettimanaXDataConsegna(IAmbiente ambiente)
        {
            // Default-off. Week numbers appear only if the profile stores "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_VISUALIZZA_NUMERO_SETTIMANA_X_DATA_CONSEGNA);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataVisualizzazioneVettore(IAmbiente ambiente)
        {
            // Default-on, so an unset parameter shows the carrier, and any stored value other than
            // "S" hides it.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_VETTORE);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo il vettore
        }

        public static bool IsAbilitataVisualizzazionePrebolleNonEvase(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_PREBOLLE_NON_EVASE);

            // Default-on, with the same rule: an explicit non-"S" value such as "N" is the only
            // way to get false.
            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo le Prebolle Non Evase
        }

        public static bool IsAbilitataVisualizzazioneCaparre(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CAPARRE);

            // Default-on, as for the carrier flag.
            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo le Caparre
        }

        public static bool IsAbilitataVisualizzazioneAccontiFatturati(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_ACCONTI_FATTURATI);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo gli anticipi fatturati
        }

        public static bool IsAbilitataVisualizzazioneFidoInterno(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_FIDO_INTERNO);

            // Default-on, so this flag and the insured-credit flag below read as true when unset.
            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo Fido Interno
        }

        public static bool IsAbilitataVisualizzazioneFidoAssicurato(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_FIDO_ASSICURATO);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo il Fido Assicurato
        }

        public static bool IsAbilitatoCollegamentoScontoPerCliente(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_COLLEGAMENTO_SCONTO_X_CLIENTE);

            // Default-on, though its name refers to a link and not to a display setting.
            return (string.IsNullOrEmpty(result) || result == "S");  //Di default è abilitato
        }

        public static bool IsAbilitataVisualizzazioneTipoTipologia(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_TIPO_TIPOLOGIA);

            // Default-off, the opposite polarity of the display flags just above it.
            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilita
        }

        public static bool IsAbilitataVisualizzazioneDocumentiChiusi(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_DOCUMENTI_CHIUSI);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default VISUALIZZO
        }

        public static bool IsDisabilitataVisualizzazioneCategoriaCliente(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_DISABILITATA_VISUALIZZAZIONE_CATEGORIA_CLIENTE);

            // The code returns true for null, empty or "S". Because this flag is phrased as a
            // disabling switch, true is the hiding case here, and only a stored non-"S" value
            // gives false.
            return (string.IsNullOrEmpty(result) || result == "S");  //Di default non visualizzo IL CAMPO
        }

        public static bool IsAbilitataVisualizzazioneCategoriaArticolo(IAmbiente ambiente)
        {
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CATEGORIA_ARTICOLO);

            // Default-off, true only for an exact "S".
            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilita
        }

        //se è possibile visualizzare il listino base (0)
        public static bool IsVisibileListinoBase(IAmbiente ambiente)
        {
            // Default-off, so the base price list stays hidden unless the profile stores "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_VISIBILE_LISTINO_BASE);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        public static bool IsAbilitataGestioneIncassi(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_INCASSI);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        public static bool IsAbilitataVisualizzazioneTrasportoSuSchedaCliente(IAmbiente ambiente)
        {
            // Default-off, with the usual case-sensitive check against "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_TRASPORTI_SCHEDA_CLIENTE);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        public static bool IsAbilitataVisualizzazioneCreaDocumentoSuProspect(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CREAZIONE_DOCUMENTO_PROSPECT);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        /// <summary>
        /// Se abilitato mostro nella form anagrafica cliente un campo che si riferisce ai documenti insoluti relativi al cliente
        /// che sto visualizzando
        /// </summary>
        public static bool IsAbilitataVisualizzazioneInsolutiStatoCliente(IAmbiente ambiente)
        {
            // Default-off: the unpaid-documents field shows only with an exact "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_INSOLUTI_STATO_CLIENTE);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        public static bool IsAbilitataVisualizzazioneInfoCostiTrasportoSchedaCliente(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_INFO_COSTI_TRASPORTO_ANAGRAFICA_CLIENTE);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitato
        }

        public static bool IsAbilitataVisualizzazioneCanaleDiProvenienzaTestataOrdine(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CANALE_DI_PROVENINZA_TESTATA_ORDINE);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilita
        }

        public static string IndirizzoMailXInvioRichiestaReso(IAmbiente ambiente)
        {
            // Read through GetProfiloUtentePrinter, like UrlXSolr, and returned without a default
            // or format check.
            return ambiente.UtilityDAL.GetProfiloUtentePrinter(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, EMAIL_X_INVIO_PDF_RICHIESTA_RESO);
        }

        public static bool IsVisualizzaSoloArticoliPremiati(IAmbiente ambiente)
        {
            // Default-off flag.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_VISUALIZZA_SOLO_ARTICOLI_PREMIATI);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilitata
        }

        public static string CodiceCategoriaStatisticaArticoliPremiati(IAmbiente ambiente)
        {
            // Raw string with no default. Callers that filter by this category see an empty or
            // null value when it is unset.
            return ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CODICE_CATEGORIA_STATISTICA_ARTICOLI_PREMIATI);
        }

        public static bool IsVisualizzaNoteRigaSuPDFOrdine(IAmbiente ambiente)
        {
            // Default-on.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_VISUALIZZA_NOTE_RIGA_SU_PDF_ORDINE);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default Visualizzo le note riga
        }

        public static bool IsRicercaUltimiOrdiniSuDatiStatistici(IAmbiente ambiente)
        {
            // Default-off. The similarly named flag
            // IsRicercaUltimiOrdiniSuTabellaUltimiArticoliOrdinati reads a separate id, and the
            // two are not checked against each other here.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_RICERCA_ULTIMI_ORDINI_SU_DATI_STATISTICI);

            return (!string.IsNullOrEmpty(result) && result == "S");  //Di default Non Utilizzo
        }

        public static bool IsVisualizzaSceltaTipiRigaDaStampareSuPDF(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITA_SCELTA_TIPI_RIGA_STAMPA_PDF_ORDINE);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static string CodiceArticoloStagionale(IAmbiente ambiente)
        {
            // Null or empty falls back to "STA". A stored code is returned as it is, without
            // trimming or case change.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CODICE_ARTICOLO_STAGIONALE);

            if (!string.IsNullOrEmpty(result))
                return result;
            else
                return "STA";
        }

        public static string CodiceArticoloInPrenotazione(IAmbiente ambiente)
        {
            // Same rule with the fallback "PRENOTAZIONE".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CODICE_ARTICOLO_IN_PRENOTAZIONE);

            if (!string.IsNullOrEmpty(result))
                return result;
            else
                return "PRENOTAZIONE";
        }

        public static string CodiceArticoloAttivo(IAmbiente ambiente)
        {
            // Same rule with the fallback "A".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CODICE_ARTICOLO_ATTIVO);

            if (!string.IsNullOrEmpty(result))
                return result;
            else
                return "A";
        }

        public static bool IsAbilitataAggiuntaAutomaticaQtaAdAperturaPromo(IAmbiente ambiente)
        {
            // Default-on: the quantity is added automatically unless a non-"S" value is stored.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_AGGIUNTA_AUTOMATICA_QTA_AD_APERTURA_PROMO);

            return (string.IsNullOrEmpty(result) || result == "S");
        }

        public static bool IsAbilitataGestioneSegnalazioni(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_SEGNALAZIONI);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatoControlloClienteInSofferenza(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_CONTROLLO_CLIENTE_IN_SOFFERENZA);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatiFiltriIndicizzataXPromozioni(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATI_FILTRI_INDICIZZATA_X_PROMOZIONI);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsGestioneStatisticheVenditaV2(IAmbiente ambiente)
        {
            // Default-off, so the V2 sales statistics are used only with an exact "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_GESTIONE_STATISTICHE_VENDITA_V2);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsGestioneStatisticheOrdinatoV2(IAmbiente ambiente)
        {
            // Default-off, independent of the sales-statistics flag above.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_GESTIONE_STATISTICHE_ORDINATO_V2);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataVisualizzazioneEsposizioneClienteSofferenza(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_ESPOSIZIONE_CLIENTE_SOFFERENZA);

            return (!string.IsNullOrEmpty(result) && result == "S");  //di default è disabilita
        }

        public static bool IsAbilitatoUtilizzoRicercaXSinonimi(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_UTILIZZO_RICERCA_X_SINONIMI);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatoUtilizzoTastierinoXImballi(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_UTILIZZO_TASTIERINO_X_IMBALLI);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static int NumeroMassimoFunzioniPerGruppo(IAmbiente ambiente)
        {
            // The next step turns 0 into 2; any other value, negatives included, is returned as it
            // is.
            int nrMassimo = ambiente.UtilityDAL.GetProfiloUtenteNumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, NUMERO_MASSIMO_FUNZIONI_PER_GRUPPO);

            //default
            if (nrMassimo == 0) return 2;

            return nrMassimo;
        }

        public static int NumeroMassimoCarrelliContemporanei(IAmbiente ambiente)
        {
            // Same rule: 0 becomes 2, so a stored 5 returns 5 and an unset value read as 0 returns
            // 2.
            int nrMassimo = ambiente.UtilityDAL.GetProfiloUtenteNumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, NUMERO_MASSIMO_CARRELLI_CONTEMPORANEI);
            
            //default
            if (nrMassimo == 0) return 2;

            return nrMassimo;
        }

        public static bool IsAbilitatoCalacoloScontoPerModalitaPagamento(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_CALCOLO_SCONTO_PER_MODALITA_PAGAMENTO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataVisualizzazioneCaratteristicheEstese(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_VISUALIZZAZIONE_CARATTERISTICHE_ESTESE);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsRicercaUltimiOrdiniSuTabellaUltimiArticoliOrdinati(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_RICERCA_ULTIMI_ORDINI_SU_TABELLA_ULTIMI_ARTICOLI_ORDINATI);

            return (!string.IsNullOrEmpty(result) && result == "S");  //Di default Non Utilizzo
        }

        public static bool IsAbilitataChiusuraProgrammaticaApplicazione(IAmbiente ambiente)
        {
            // Default-on, so programmatic closing is allowed unless a non-"S" value is stored.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_CHIUSURA_PROGRAMMATICA_APPLICAZIONE);

            return (string.IsNullOrEmpty(result) || result == "S");  //Di default è abilitato
        }

        public static string CodiceArticoloInStatoEccezione(IAmbiente ambiente)
        {
            // Null or empty falls back to "F". Otherwise the stored code is returned unchanged.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, CODICE_ARTICOLO_IN_STATO_ECCEZIONE);

            if (!string.IsNullOrEmpty(result))
                return result;
            else
                return "F";
        }

        public static bool IsAbilitatoServiceUltimoOrdinato(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_SERVICE_ULTIMO_ORDINATO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataFunzioneDocumentiNonInoltrati(IAmbiente ambiente)
        {
            // Default-on.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_FUNZIONE_DOCUMENTI_NON_INOLTRATI);

            return (string.IsNullOrEmpty(result) || result == "S");  //di default la funzione è attiva
        }

        public static bool IsAbilitataGestioneFiltriCampiRicercaIndicizzata(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_FILTRI_CAMPI_RICERCA_INDICIZZATA);

            return (!string.IsNullOrEmpty(result) && result == "S");  // di default non è attivo
        }

        public static bool IsVisualizzaListinoSuEtichettaLordo(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_VISUALIZZA_LISTINO_SU_ETICHETTA_LORDO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitatoCaricoMagazzino(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_CARICO_MAGAZZINO);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataGestioneSegnalazionePrincipaleBacheca(IAmbiente ambiente)
        {
            // Default-off.
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATO_GESTIONE_SEGNALAZIONE_PRINCIPALE_BACHECA);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }


        /// <summary>
        /// mostro la colonna data letta
        /// </summary>
        public static bool IsAbilitataGestioneDataLetturaBacheca(IAmbiente ambiente)
        {
			// Default-off: the read-date column needs an exact "S".
			string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_GESTIONE_DATA_LETTURA_BACHECA);

			return (!string.IsNullOrEmpty(result) && result == "S");
        }

        public static bool IsAbilitataRicercaSocietaSuCerved(IAmbiente ambiente)
        {
            // Default-off, like the other feature flags: the company search is enabled only for an
            // exact "S".
            string result = ambiente.UtilityDAL.GetProfiloUtenteAlfanumerico(ambiente.CodiceFunzione, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno, IS_ABILITATA_RICERCA_SOCIETA_SU_CERVED);

            return (!string.IsNullOrEmpty(result) && result == "S");
        }


    }
}
