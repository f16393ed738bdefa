using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        #region Imballi

        #region Metodi per ricerca imballi con QB massima

        /// <summary>
        /// Metodo per scomporre una QtaDaSpalmare in funzione degli imballi presenti sull'articolo spalmandoli secondo la seguente logica:
        /// 1) prende la prima QtaDaSpalmare e la associa al imballo che ha una QB <= al valore di QtaDaSpalmare e che è la massima QB raggiungibile
        /// 2) calcola la QtaResidua=(QtaDaSpalmare-QB_Utilizzata)
        /// 3) associa a tale QtaResidua (se >0) gli imballi successivi che partendo da quello trovato al punto 1 hanno una QB <= QtaResidua, partendo da questo  per individuare nuovamente a parità da QtaResiduaInseriti l'imballo con QB massima
        /// 4) fino a quando ho QtaResidua==0 (se sono fortunato) o fino a quando non arrivo ad un punto in cui non riesco più ad associare Qta a Imballi
        /// </summary>
        public static bool SpalmaQtaTraImballiXRicorsione(IAmbiente Ambiente, decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiDiPartenza, ref List<ImballiXArticolo> ListImballiUtilizzati)
        {
            // A zero quantity needs no packages, so it counts as success and the caller's list is
            // left untouched.
            if (QtaDaSpalmare == 0)
                return true;

            decimal QtaResidua = 0;
            List<ImballiXArticolo> ListaImballiFiltrati = new List<ImballiXArticolo>();
            // Sizes of zero are dropped so the division by QtaXImballo below can never divide by
            // zero. Sorting in descending order puts the largest size that still fits first.
            ListaImballiFiltrati = ListaImballiDiPartenza.Where(x => x.QtaXImballo <= QtaDaSpalmare && x.QtaXImballo > 0).OrderByDescending(x => x.QtaXImballo).ToList();
            if (ListaImballiFiltrati.Count == 0)
                return false;

            //PRENDO L'IMBALLO CON QB MASSIMA
            ImballiXArticolo ImballiXArticoloMax = ListaImballiFiltrati[0];

            //ALLA FINE DELLA RICORSIONE AVRÒ UNA LISTA DI IMBALLI CON LE QB E LE QTA APPROSSIMATE SPALMATE IN QUANTITA' SU OGNI IMBALLO
            ListImballiUtilizzati = new List<ImballiXArticolo>();

            //RICERCHIAMO L'IMBALLO CON L'EFFETTIVA QTA IN BASE AD ALGORITMO DI SALVATAGGIO QB
            int QtaIntera = (int)Math.Floor(QtaDaSpalmare / ImballiXArticoloMax.QtaXImballo);
            bool TrovatoImballo = false;

            #region SE LA QTA INTERA X RIGA == QTADASPALMARE ALLORA FINE DELLA RICORSIONE

            // This tries the most packages of the largest fitting size first, then backs off one
            // at a time so smaller sizes can cover the remainder. For example, 25 with sizes 12
            // and 5: two of 12 leaves 1, which nothing covers; one of 12 leaves 13, which also
            // fails; zero of 12 leaves 25, which is five of 5.
            for (int i = QtaIntera; i >= 0; i--)
            {
                QtaResidua = QtaDaSpalmare - i * ImballiXArticoloMax.QtaXImballo;

                if (QtaResidua > 0)
                {
                    // Only sizes strictly smaller than the current one are passed down. Each level
                    // therefore has fewer candidates, and the recursion always ends.
                    List<ImballiXArticolo> ListaImballiRestanti = ListaImballiDiPartenza.Where(x => x.QtaXImballo < ImballiXArticoloMax.QtaXImballo && x.QtaXImballo <= QtaResidua).ToList();
                    TrovatoImballo = SpalmaQtaTraImballiXRicorsione(Ambiente, QtaResidua, ListaImballiRestanti, ref ListImballiUtilizzati);
                }
                else
                {
                    TrovatoImballo = true;
                }
                // The first count that works is kept. The result is the greedy-with-backtracking
                // mix, not necessarily the one with the fewest packages.
                if (TrovatoImballo)
                {
                    // This is a clone, so setting QtaInserita never changes the caller's package
                    // objects.
                    ImballiXArticolo ImbUtilizzato = (ListaImballiFiltrati[0].Clone() as ImballiXArticolo);
                    ImbUtilizzato.QtaInserita = i;

                    ListImballiUtilizzati.Add(ImbUtilizzato);
                    break;
                }
            }
            #endregion

            return TrovatoImballo;

        }

        /// <summary>
        /// Metodo per scomporre una QtaDaSpalmare in funzione degli imballi presenti sull'articolo: 
        /// Partendo da una soluzione di partenza di tipo approssimativo, cercare tutte le configurazioni utilizzando imballi con Qta minore di quello attualmente utilizzato
        /// quando ho una QtaResidua più minore di quella di base, bisogna cominciare a provare a sostituire l'uno per l'altro imballo con Qta inferiore ma max 1 imballo in più sostituito rispetto all'iterazione di prima: questo anche poichè il suo ePrice diminuirà!!!!
        /// finche non ho una configurazione con l'imballo più piccolo che non permetta di approssimare per eccesso se la qta garantisce sia prezzo che QBMin
        /// </summary>
        /// <returns></returns>
        public static bool GetQuantitaApprossimataXEccessoTraImballi(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiOriginale, ref List<ImballiXArticolo> ListaImballiSoluzione, ref decimal QtaApprossimata)
        {
            // The caller's packages are cloned because the rounding-up step writes QtaInserita
            // directly onto the chosen starting package.
            List<ImballiXArticolo> ListaImballi = new List<ImballiXArticolo>();
            foreach (ImballiXArticolo ixo in ListaImballiOriginale)
            {
                ListaImballi.Add(ixo.Clone() as ImballiXArticolo);
            }
            decimal QtaInEccesso = 0;
            return ApprossimaXEccessoQtaTraImballi(QtaDaSpalmare, ListaImballi, ref ListaImballiSoluzione, ref QtaApprossimata, ref QtaInEccesso);
        }

        /// <summary>
        /// Metodo per scomporre una QtaDaSpalmare in funzione degli imballi presenti sull'articolo: 
        /// Partendo da una soluzione di partenza di tipo approssimativo, cercare tutte le configurazioni utilizzando imballi con Qta minore di quello attualmente utilizzato
        /// quando ho una QtaResidua più minore di quella di base, bisogna cominciare a provare a sostituire l'uno per l'altro imballo con Qta inferiore ma max 1 imballo in più sostituito rispetto all'iterazione di prima: questo anche poichè il suo ePrice diminuirà!!!!
        /// finche non ho una configurazione con l'imballo più piccolo che non permetta di approssimare per eccesso se la qta garantisce sia prezzo che QBMin
        /// </summary>
        /// <returns></returns>
        public static bool ApprossimaXEccessoQtaTraImballi(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiOriginale, ref List<ImballiXArticolo> ListaImballiSoluzione, ref decimal QtaApprossimata, ref decimal QtaInEccesso)
        {
            bool SoluzioneTrovata = false;

            ListaImballiSoluzione = new List<ImballiXArticolo>();

            QtaInEccesso = 0;
            QtaApprossimata = 0;

            List<ComposizioneImballi> Soluzioni = new List<ComposizioneImballi>();

            //se l'articolo non ha imballi non ha senso andare avanti
            if (ListaImballiOriginale.Where(x => x.QtaXImballo > 0).Count() > 0)
            {
                //SOLUZIONE IN ECCESSO DI PARTENZA DOVE IL CRITERIO DEVE ESSERE OTTIMALE E CONSIDERARE QtaDaSpalmare malgrado l'articolo sia spalmabile
                //utilizzo QtaDaSpalmare poichè mi serve partire dalla configurazione che soddisfi tale quantità nei due casi seguenti:
                //1) articolo non spalmabile (e sperando che abbia questo imballo altrimenti ca..volo) la quantità è quella di QtaDaSpalmare
                //2) articolo spalmabile, la quantità dell'imballo è >= a QtaDaSpalmare

                ImballiXArticolo ixo = null;

                //prendo imballo sicuramente > QtaDaSpalmare per cominciare con una configurazione che sia >= alla QtaDaSpalmare
                List<ImballiXArticolo> ListImballiFiltrati = ListaImballiOriginale.Where(x => x.QtaXImballo > QtaDaSpalmare).OrderBy(x => x.QtaXImballo).ToList();
                if (ListImballiFiltrati != null && ListImballiFiltrati.Count > 0)
                {
                    ixo = ListImballiFiltrati[0];
                    // A single package larger than the quantity always covers it, so it is the
                    // starting configuration. For example, 25 with sizes 30 and 12 starts from one
                    // package of 30.
                    ixo.QtaInserita = 1;
                }
                else    //se non ci sono imballi con Qta > di quella da spalmare
                {
                    // This branch is reached only when every size is at most the quantity. The
                    // largest size is taken, and the count is rounded up so the total covers the
                    // quantity. For example, 25 with sizes 12 and 5 gives ceil(25/12) = 3, a total
                    // of 36. The largest size is positive because of the earlier check.
                    ixo = ListaImballiOriginale.OrderByDescending(x => x.QtaXImballo).ToList()[0];
                    ixo.QtaInserita = (int)Math.Ceiling(QtaDaSpalmare / ixo.QtaXImballo);
                }
                if (ixo != null && ixo.QtaInserita > 0)
                {
                    List<ImballiXArticolo> ListaImballiDiPartenza = new List<ImballiXArticolo>();
                    ListaImballiDiPartenza.Add(ixo);

                    // The search may only use sizes no larger than the starting package, so every
                    // configuration is built by swapping toward smaller sizes.
                    List<ImballiXArticolo> ListaImballiUtilizzabili = ListaImballiOriginale.Where(x => x.QtaXImballo <= ixo.QtaXImballo && x.QtaXImballo > 0).OrderByDescending(x => x.QtaXImballo).ToList(); ;

                    ApprossimaXEccessoQtaTraImballiXRicorsione(QtaDaSpalmare, ListaImballiUtilizzabili, ListaImballiDiPartenza, ref Soluzioni);

                    //seleziono la soluzione più corretta: quella che ha una QtaTotaleInserita==QtaDaSpalmare e se ne
                    //ha più di una quella che ha il minor numero di imballi
                    //QUEST'ALGORITMO CI GARANTISCE QUANTO SEGUE
                    //- Se esiste almeno un imballo con Qta < QtaDaSpalmare almeno una soluzione (quella originale di partenza DEVE ESISTERE)
                    //- I vincoli posti in fase di costruzione della configurazione di partenza su come la costruisco prima di passare ai livelli inferiori DEVONO ESSERE UGUALI 
                    // a quelli della ricorsione che viene attivata dentro alla prima ricorsione creata
                    if (Soluzioni.Count > 0)
                    {
                        // Ascending order on the total makes the smallest total that covers the
                        // quantity win. Among equal totals, the one with fewer packages wins.
                        List<ComposizioneImballi> SoluzioniOrdinate = Soluzioni.OrderBy(x => x.QtaTotaleInserita).ThenBy(x => x.NrImballiTotaliUsati).ToList<ComposizioneImballi>();

                        ///aggiungo alla soluzione trovata per QtaDaSpalmare tutti gli imballi non utilizzati
                        for (int i = 0; i < ListaImballiOriginale.Count(); i++)
                        {
                            bool TrovatoImballo = false;
                            foreach (ImballiXArticolo ixoUsato in SoluzioniOrdinate[0].ListaImballiUsati)
                            {
                                if (ixoUsato.IdImballo == ListaImballiOriginale[i].IdImballo)
                                {
                                    ImballiXArticolo ImbUtilizzato = new ImballiXArticolo();
                                    ImbUtilizzato = ixoUsato.Clone() as ImballiXArticolo;

                                    ListaImballiSoluzione.Add(ImbUtilizzato);
                                    TrovatoImballo = true;
                                    break;
                                }
                            }
                            //se l'elemento non è stato trovato nella soluzione ve lo aggiungo a 0
                            if (!TrovatoImballo)
                            {
                                ImballiXArticolo ImbNonUtilizzati = new ImballiXArticolo();
                                ImbNonUtilizzati = ListaImballiOriginale[i].Clone() as ImballiXArticolo;
                                ImbNonUtilizzati.QtaInserita = 0;

                                ListaImballiSoluzione.Add(ImbNonUtilizzati);
                            }
                        }
                        // This value is never negative, because the recursion throws if any
                        // configuration falls below the quantity.
                        QtaInEccesso = SoluzioniOrdinate[0].QtaTotaleInserita - QtaDaSpalmare;
                        QtaApprossimata = SoluzioniOrdinate[0].QtaTotaleInserita;
                        SoluzioneTrovata = true;
                    }
                }
            }
            return SoluzioneTrovata;
        }

        /// <summary>
        /// Metodo ricorsivo per l'approssimazione al'unità superiore di un qta rispetto a imballi di QB diversa.
        /// La logica è la seguente:
        /// Cominico da ListaImballiAttuale utilizzata per contenere le unità da ordinare.
        /// 1) Verifico che QtaDaSpalmare sia spalmabile su tale lista. questo verrà fatto nel calcolo della ComposizioneImballi. Se totale lo inserisco nella lista soluzioni. a quel punto avrò sicuramente la composizione con QtaTotaleInserita >= QtaDaSpalmare
        /// 2) diminuisco la QtaInserita dell'imballo che ha la QtaXImballo più piccola e ricerco nuove combinazioni rimpiazzando con la stessa QB dell'imballo diminuito (QtaInserita==0) gli imballi restanti, lasciando fisso il nuovo imballo a QtaInserita-1
        /// 3) lancio l'aggiunta della combinazioni in Lista Soluzioni verificando però per ognuna di esse se è già esistente una composizione con questa QtaTotaleInserita e se con meno imballi totali
        /// </summary>
        /// <param name="QtaDaSpalmare"></param>
        /// <param name="ListaImballiAttuale"></param>
        /// <param name="ListaSoluzioni"></param>
        public static void ApprossimaXEccessoQtaTraImballiXRicorsione(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiUtilizzabili, List<ImballiXArticolo> ListaImballiAttuale, ref List<ComposizioneImballi> ListaSoluzioni)
        {
            // The configuration is stored as a snapshot of clones, so later changes to
            // ListaImballiAttuale on deeper levels do not alter it.
            ComposizioneImballi Soluzione = new ComposizioneImballi();
            foreach (ImballiXArticolo ixo in ListaImballiAttuale)
            {
                ImballiXArticolo ixoTmp = new ImballiXArticolo();
                ixoTmp = ixo.Clone() as ImballiXArticolo;
                Soluzione.ListaImballiUsati.Add(ixoTmp);
            }
            //ORDINO LE SOLUZIONI PER QtaTotaleInserita e se uguale Per minor numero di imballi
            List<ComposizioneImballi> ListaSoluzioniOrdinate = ListaSoluzioni.OrderBy(x => x.QtaTotaleInserita).ThenBy(x => x.NrImballiTotaliUsati).ToList();

            //INSERIMENTO CONFIGURAZIONE SOLO SE IL SUO TOTALE INSERITO E' MINORE DI QUELLO CHE C'E' IN LISTA E NON VI SONO ALTRE CONFIGURAZIONI CON LO STESSO TOTALE INSERITO
            //OPPURE  O VI E' TALE CONFIGURAZIONE MA CON TOT. IMBALLI USATI > DI QUELLO ATTUALE
            if (ListaSoluzioniOrdinate.Count == 0 || Soluzione.QtaTotaleInserita < ListaSoluzioniOrdinate[0].QtaTotaleInserita || (Soluzione.QtaTotaleInserita == ListaSoluzioniOrdinate[0].QtaTotaleInserita && Soluzione.NrImballiTotaliUsati < ListaSoluzioniOrdinate[0].NrImballiTotaliUsati))
            {
                ListaSoluzioni.Add(Soluzione);
            }

            //SE LA composizione ha QtaTotaleInserita < QtaDaSpalmare ho fatto un algorimo errato!!!! che nn deve accadere
            if (Soluzione.QtaTotaleInserita < QtaDaSpalmare)
                throw new Exception("Qta inserita inferire a QtaDaSpalmare: errore nell'Algoritmo");

            List<ImballiXArticolo> ListaImballiSoluzioni = new List<ImballiXArticolo>();

            //CERCO PRIMA DI RIDURRE LA QTA DELL'IMBALLO CON QtaXImballo più piccola!!!
            List<ImballiXArticolo> ListaImballiFiltrati = ListaImballiAttuale.Where(x => x.QtaInserita > 0).OrderBy(x => x.QtaXImballo).ToList();
            if (ListaImballiFiltrati != null && ListaImballiFiltrati.Count > 0)
            {
                ImballiXArticolo ixoDaDiminuire = ListaImballiFiltrati[0];

                List<ImballiXArticolo> ListaImballiOrdinatiDesc = ListaImballiUtilizzabili.Where(x => x.QtaXImballo < ixoDaDiminuire.QtaXImballo).OrderByDescending(x => x.QtaXImballo).ToList();
                if (ListaImballiOrdinatiDesc != null && ListaImballiOrdinatiDesc.Count > 0)
                {
                    ImballiXArticolo ixoMinoreQtaXImballo = ListaImballiOrdinatiDesc[0];

                    // Each iteration keeps i - 1 packages of the reduced size and fills the gap
                    // with the next smaller size, rounded up. For 25 starting from 3 × 12: i = 3
                    // gives 2 × 12 + 1 × 5 = 29; i = 2 gives 1 × 12 + 3 × 5 = 27; i = 1 gives 5 ×
                    // 5 = 25.
                    for (int i = ixoDaDiminuire.QtaInserita; i > 0; i--)  //i inizia da == a QtaInserita per il'imballo con QtaImballo+piccola in UPI per restare in Eccesso rispetto a QtaDaSpalmare
                    {
                        ListaImballiSoluzioni = new List<ImballiXArticolo>();

                        if (i == 1)
                        {
                            //se i==1 vado a eliminare dalla lista dell'attuale l'imballo più piccolo
                            ListaImballiSoluzioni = ListaImballiAttuale.Where(x => x.IdImballo != ixoDaDiminuire.IdImballo).ToList();
                        }
                        else
                        {
                            //scorro tutti gli elementi dell'attuale e clono i quelli con IdImballo != da Ixo.IdImballoDiminuito che passo in toto
                            //mentre per l'imballo da diminuire gli passo l'attuale-1
                            foreach (ImballiXArticolo ixo in ListaImballiAttuale)
                            {
                                ImballiXArticolo ImbLocale = new ImballiXArticolo();
                                ImbLocale = ixo.Clone() as ImballiXArticolo;

                                if (ImbLocale.IdImballo == ixoDaDiminuire.IdImballo)
                                {
                                    ImbLocale.QtaInserita = i - 1;
                                }
                                ListaImballiSoluzioni.Add(ImbLocale);
                            }
                        }

                        //per l'imballo con QB immediatamente inferiore devo individuare la QtaInserita minima che mi garantisca QtaTotaleXImballoInseriti>=QtaDaSpalmare
                        //reimposto la Qta=0 per ricalcolare il totale DI TUTTI GLI ALTRI IMBALLI
                        ixoMinoreQtaXImballo = new ImballiXArticolo();
                        ixoMinoreQtaXImballo = ListaImballiOrdinatiDesc[0].Clone() as ImballiXArticolo;
                        // The count is the smallest number of the next smaller size that lifts the
                        // total back to at least the quantity. For example, 25 minus 24 already
                        // placed leaves 1, and ceil(1/5) = 1.
                        ixoMinoreQtaXImballo.QtaInserita = (int)Math.Ceiling((QtaDaSpalmare - ListaImballiSoluzioni.Sum(x => x.QtaTotaleXImballo)) / ixoMinoreQtaXImballo.QtaXImballo);

                        // A count of zero or less would mean the remaining packages already cover
                        // the quantity without this size, which the reduction above does not
                        // produce.
                        if (ixoMinoreQtaXImballo.QtaInserita <= 0)
                            throw new Exception("Qta inserita dell'imballo più piccolo <= 0: errore nell'Algoritmo");

                        ListaImballiSoluzioni.Add(ixoMinoreQtaXImballo);

                        //riordino la lista di imballi per provare a ottimizzare poichè un imballo con QB tra quella dell'attuale potrebbe andare meglio di quella appena calcolata
                        ListaImballiSoluzioni = ListaImballiSoluzioni.OrderByDescending(x => x.QtaXImballo).ToList();

                        // The recursion continues from the new configuration, which can in turn
                        // swap its smallest size for an even smaller one.
                        ApprossimaXEccessoQtaTraImballiXRicorsione(QtaDaSpalmare, ListaImballiUtilizzabili, ListaImballiSoluzioni, ref ListaSoluzioni);
                    }
                }
            }
            else
                throw new Exception("Non trovo una imballo usato con Qta > 0 nella lista degli imballi attualmente usati. Errore nell'Algoritmo");
        }

        #endregion

        #region Metodi per ricerca imballi con QB minima

        /// <summary>
        /// Metodo per scomporre una QtaDaSpalmare in funzione degli imballi presenti sull'articolo: 
        /// Partendo da una soluzione di partenza di tipo approssimativo, cercare tutte le configurazioni utilizzando imballi con Qta maggiore di quello attualmente utilizzato
        /// quando ho una QtaResidua minore di quella di base, bisogna cominciare a provare metterci un imballo con Qta superiore affinche si vada a compensare con quanto sottrae il nuovo imballo.
        /// identificata un compromesso e verificato il completamento della QtaDaSpalmare in qta minima > 0 ricavo la situazione con e_price minimo (identico algoritmo a ApprossimaXEccessoQtaTraImballi)
        /// </summary>
        /// <returns></returns>
        public static bool GetQuantitaApprossimataXDifettoTraImballi(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiOriginale, ref List<ImballiXArticolo> ListaImballiSoluzione, ref decimal QtaApprossimata)
        {
            // The caller's packages are cloned because QtaInserita is set on the chosen starting
            // package.
            List<ImballiXArticolo> ListaImballi = new List<ImballiXArticolo>();
            foreach (ImballiXArticolo ixo in ListaImballiOriginale)
            {
                ListaImballi.Add(ixo.Clone() as ImballiXArticolo);
            }
            decimal QtaInEccesso = 0;
            return ApprossimaXDifettoQtaTraImballi(QtaDaSpalmare, ListaImballi, ref ListaImballiSoluzione, ref QtaApprossimata, ref QtaInEccesso);
        }

        /// <summary>
        /// Metodo per scomporre una QtaDaSpalmare in funzione degli imballi presenti sull'articolo approssimandola per difetto:
        /// tra le configurazioni con QtaTotaleInserita <= QtaDaSpalmare sceglie quella con il totale maggiore e, a parità, con meno imballi
        /// </summary>
        /// <returns></returns>
        public static bool ApprossimaXDifettoQtaTraImballi(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiOriginale, ref List<ImballiXArticolo> ListaImballiSoluzione, ref decimal QtaApprossimata, ref decimal QtaInEccesso)
        {
            bool SoluzioneTrovata = false;

            ListaImballiSoluzione = new List<ImballiXArticolo>();

            QtaInEccesso = 0;
            QtaApprossimata = 0;

            List<ComposizioneImballi> Soluzioni = new List<ComposizioneImballi>();

            //se l'articolo non ha imballi non ha senso andare avanti
            if (ListaImballiOriginale.Where(x => x.QtaXImballo > 0).Count() > 0)
            {
                //SOLUZIONE IN DIFETTO DI PARTENZA DOVE IL CRITERIO DEVE ESSERE OTTIMALE E CONSIDERARE QtaDaSpalmare malgrado l'articolo sia spalmabile
                //utilizzo QtaDaSpalmare poichè mi serve partire dalla configurazione che soddisfi tale quantità nei due casi seguenti:
                //1) articolo non spalmabile (e sperando che abbia questo imballo altrimenti ca..volo) la quantità è quella di QtaDaSpalmare
                //2) articolo spalmabile, la quantità dell'imballo è >= a QtaDaSpalmare

                ImballiXArticolo ixo = null;

                //prendo imballo sicuramente < caa QtaDaSpalmare per iniziare a cercare idonea configurazione
                List<ImballiXArticolo> ListImballiFiltrati = ListaImballiOriginale.Where(x => x.QtaXImballo <= QtaDaSpalmare && x.QtaXImballo > 0).OrderByDescending(x => x.QtaXImballo).ToList();
                if (ListImballiFiltrati != null && ListImballiFiltrati.Count > 0)
                {
                    ixo = ListImballiFiltrati[0];
                    // Rounding down keeps the start at or below the quantity. For example, 25 with
                    // size 12 gives 2 packages, a total of 24.
                    ixo.QtaInserita = (int)Math.Floor(QtaDaSpalmare / ixo.QtaXImballo);
                }

                if (ixo != null && ixo.QtaInserita > 0)
                {
                    List<ImballiXArticolo> ListaImballiDiPartenza = new List<ImballiXArticolo>();
                    ListaImballiDiPartenza.Add(ixo);

                    List<ImballiXArticolo> ListaImballiUtilizzabili = ListaImballiOriginale.Where(x => x.QtaXImballo <= ixo.QtaXImballo && x.QtaXImballo > 0).OrderByDescending(x => x.QtaXImballo).ToList();

                    //devo creare la soluzione di partenza ottimale: vuol dire partendo dalle qta approssimate correttamente ottenute dall'istruzione precedente se la Qta scelta comporta utilizzo di imballi da parte dell'algoritmo.
                    CreaSoluzioneDiPartenzaRicorsivaXApprossimazioneDifetto(QtaDaSpalmare, ListaImballiUtilizzabili, ref ListaImballiDiPartenza);


                    ApprossimaXDifettoQtaTraImballiXRicorsione(QtaDaSpalmare, ListaImballiUtilizzabili, ListaImballiDiPartenza, ref Soluzioni);


                    //seleziono la soluzione più corretta: quella che ha una QtaTotaleInserita==QtaDaSpalmare e se ne
                    //ha più di una quella che ha il minor numero di imballi
                    //QUEST'ALGORITMO CI GARANTISCE QUANTO SEGUE
                    //- Se esiste almeno un imballo con Qta < QtaDaSpalmare almeno una soluzione (quella originale di partenza DEVE ESISTERE)
                    //- I vincoli posti in fase di costruzione della configurazione di partenza su come la costruisco prima di passare ai livelli inferiori DEVONO ESSERE UGUALI 
                    // a quelli della ricorsione che viene attivata dentro alla prima ricorsione creata
                    if (Soluzioni.Count > 0)
                    {
                        // Descending order on the total makes the largest total that does not
                        // exceed the quantity win. Among equal totals, the one with fewer packages
                        // wins.
                        List<ComposizioneImballi> SoluzioniOrdinate = Soluzioni.OrderByDescending(x => x.QtaTotaleInserita).ThenBy(x => x.NrImballiTotaliUsati).ToList<ComposizioneImballi>();

                        ///aggiungo alla soluzione trovata per QtaDaSpalmare tutti gli imballi non utilizzati
                        for (int i = 0; i < ListaImballiOriginale.Count(); i++)
                        {
                            bool TrovatoImballo = false;
                            foreach (ImballiXArticolo ixoUsato in SoluzioniOrdinate[0].ListaImballiUsati)
                            {
                                if (ixoUsato.IdImballo == ListaImballiOriginale[i].IdImballo)
                                {
                                    ImballiXArticolo ImbUtilizzato = new ImballiXArticolo();
                                    ImbUtilizzato = ixoUsato.Clone() as ImballiXArticolo;

                                    ListaImballiSoluzione.Add(ImbUtilizzato);
                                    TrovatoImballo = true;
                                    break;
                                }
                            }
                            //se l'elemento non è stato trovato nella soluzione ve lo aggiungo a 0
                            if (!TrovatoImballo)
                            {
                                ImballiXArticolo ImbNonUtilizzati = new ImballiXArticolo();
                                ImbNonUtilizzati = ListaImballiOriginale[i].Clone() as ImballiXArticolo;
                                ImbNonUtilizzati.QtaInserita = 0;

                                ListaImballiSoluzione.Add(ImbNonUtilizzati);
                            }
                        }
                        // Here the value is the shortfall, the quantity minus the chosen total,
                        // even though the variable name refers to excess.
                        QtaInEccesso = QtaDaSpalmare - SoluzioniOrdinate[0].QtaTotaleInserita;
                        QtaApprossimata = SoluzioniOrdinate[0].QtaTotaleInserita;
                        SoluzioneTrovata = true;
                    }
                }
            }

            return SoluzioneTrovata;
        }

        public static void CreaSoluzioneDiPartenzaRicorsivaXApprossimazioneDifetto(decimal QtaDaSpalmare, List<ImballiXArticolo> ListaImballiUtilizzabili, ref List<ImballiXArticolo> ListaImballiAttuale)
        {
            // This is the part of the quantity not yet covered by the packages already in the
            // list. When it is zero or less, the configuration is complete and the recursion
            // stops.
            decimal QtaConSoluzioneAttuale = QtaDaSpalmare - ListaImballiAttuale.Sum(x => x.QtaTotaleXImballo);

            if (QtaConSoluzioneAttuale > 0)
            {
                List<ImballiXArticolo> ListaImballiOrdinatiAsc = ListaImballiAttuale.OrderBy(x => x.QtaXImballo).ToList<ImballiXArticolo>();

                //in questo caso prendo la soluzione attualmente usata con l'imballo più piccolo e verifico se ve n'è uno più piccolo 
                //1) sicuramente se ve n'è uno più piccolo lo aggiungo alla configurazione
                //2) se non vi sono imballi più piccoli chiudo
                ImballiXArticolo ImbPiuPiccoloUsato = ListaImballiOrdinatiAsc[0];

                //cerco la lista degli imballi meno pesanti di quello più piccolo utilizzato nella soluzione presa dall'elenco degli imballi effettivamente utilizzabili per l'articolo
                List<ImballiXArticolo> ListaSoluzioniRicorsione = ListaImballiUtilizzabili.Where(x => x.QtaXImballo < ImbPiuPiccoloUsato.QtaXImballo).OrderByDescending(x => x.QtaXImballo).ToList();

                if (ListaSoluzioniRicorsione.Count() > 0)
                {
                    //recupero il primo imballo dalla lista e ricontrollo QtaCon ...
                    ImballiXArticolo ixo = new ImballiXArticolo();
                    ixo = ListaSoluzioniRicorsione[0].Clone() as ImballiXArticolo;
                    // Rounding down can give 0. For example, a remainder of 1 with size 5 adds a
                    // package with count 0. That entry then becomes the smallest used size, so the
                    // next level moves on to the even smaller sizes.
                    ixo.QtaInserita = (int)Math.Floor(QtaConSoluzioneAttuale / ixo.QtaXImballo);
                    ListaImballiAttuale.Add(ixo);

                    //chiamo ricorsione
                    CreaSoluzioneDiPartenzaRicorsivaXApprossimazioneDifetto(QtaDaSpalmare, ListaImballiUtilizzabili, ref ListaImballiAttuale);
                }
            }
        }

        #endregion

        #endregion

    }
}
