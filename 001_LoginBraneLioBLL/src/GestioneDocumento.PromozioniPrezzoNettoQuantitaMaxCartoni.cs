using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.Cerved;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// La Promo Prezzo Netto Fisso Quantita cartoni massima non prevede che ci siano calcoli da effettuare successivamente
        /// a seconda della quantità acquistata, ogni volta viene forzato il prezzo riportato sulla riga della promozione.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="rigaOrdine">Riga su cui forzare il prezzo</param>
        public static void GestisciPromozioneRigaPrezzoNettoQuantitaMassimaCartoni(IAmbiente Ambiente, RigaOrdine rigaOrdine, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            var IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            var IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // When the promotion no longer applies, the row goes back to standard pricing and its
            // promotion link is dropped.
            if (IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(Ambiente, testata, rigaOrdine, rigaPromozione))
            {
                rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
                // Prezzo is copied from PrezzoInValuta, so the two fields always carry the same
                // forced value.
                rigaOrdine.PrezzaturaImputata.Prezzo = rigaOrdine.PrezzaturaImputata.PrezzoInValuta;
                // Any discounts are cleared so the forced net price is the final price.
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
            }
            else
            {
                rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                rigaOrdine.CodicePromozione = string.Empty;
                rigaOrdine.IdRigaPromozione = null;
            }

            // The commission is reset first, so when neither commission parameter is on, the row
            // is saved with an empty commission and not a stale one.
            rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();
            if (IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }
            // The row is saved in both the applicable and non-applicable cases.
            Ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
        }

        /// <summary>
        /// Per questo tipo di Promozione la rigea non scende mai al di sotto della quantità massima che le è' definita.
        /// </summary>
        /// <param name="rigaOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <returns></returns>
        public static decimal GetQuantitaMassimaXPromozionePrezzoNettoQuantitaMassimaCartoni(IAmbiente Ambiente, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            return GetQuantitàMinimaCompatibileConPromoQtaCartoni(Ambiente, rigaPromozione, rigaOrdine);
        }

        /// <summary>
        /// Recupera la prezzatura da utilizzare in inserimento per imputare la riga nel caso in cui il prezzo sia forzato.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="rigaOrdine">RigaOrdine a cui verrà applicata la promo</param>
        /// <param name="rigaPromozione">Riga di promozione recuperata che contiene il prezzo</param>
        /// <returns></returns>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozionePrezzoNettoQuantitaMassimaCartoni(IAmbiente Ambiente, TestataOrdine to, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Pricing restarts from a clone of the standard pricing, so earlier imputations on
            // this row do not carry over. The order matters: the promotion fields are set after
            // this reset.
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
            rigaOrdine.PrezzaturaImputata.Prezzo = rigaOrdine.PrezzaturaImputata.PrezzoInValuta;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
            rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;

            var IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            var IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            if (IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }
            return rigaOrdine;
        }

        /// <summary>
        /// Elimina la promo di riga prezzo netto con quantità massima fissata
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="testata"></param>
        /// <param name="rigaOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <param name="lro"></param>
        internal static void EliminaPromozioneDiRigaPrezzoNettoQuantitaMassimaCartoni(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> lro = null)
        {
            // A null row is rejected here, because EliminaPromozioneSuRiga needs the row to remove
            // the promotion from.
            if (rigaOrdine == null)
                throw new Exception("Per questo tipo di promozione deve essere passata anche la riga");
            EliminaPromozioneSuRiga(Ambiente, testata, rigaOrdine);
        }

        /// <summary>
        /// Ritorna il quantitativo di cartoni inseriti in riga su cui viene calcolata la promozione.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="rigaOrdine">Riga su cui deve essere fotografato il numero di cartoni inseriti</param>
        /// <param name="IsTotaleQtaSuSingoloColoreETaglia">Determina se il numero di cartoni letto nella singola cella deve 
        /// essere letto in base al totale delle quantità di cartoni su tutte le celle</param>
        /// <returns></returns>
        public static decimal GetCartoniInseritiRigaPrezzoNettoQuantitaMassimaCartoni(IAmbiente Ambiente, RigaOrdine rigaOrdine, bool IsTotaleQtaSuSingoloColoreETaglia)
        {
            decimal NumeroCartoniInseriti = 0;
            if (rigaOrdine != null)
            {
                decimal QtaXCartone;
                if (Ambiente.ParametriDAL.IsCalcoloApplicabilitaPromoSuQuantitaInserita)
                {
                    // When applicability is based on the quantity entered, the article's default
                    // packaging is used, with 1 as the fallback. With a fallback of 1, the carton
                    // count equals the floored quantity.
                    QtaXCartone = GestioneArticolo.GetImballoDiDefault(Ambiente, rigaOrdine.art)?.QtaXImballo ?? 1;
                }
                else
                {
                    int IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                    QtaXCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, rigaOrdine.art, IdImballoXscatola);
                }

                // When requested, each size/colour cell is floored separately and then summed. For
                // example, cells of 5 and 7 units with 6 per carton give 1 carton, while 12 units
                // as a single row would give 2.
                if (IsTotaleQtaSuSingoloColoreETaglia && rigaOrdine.listaRigheTagliaColore != null)
                {
                    // A carton size of 0 or less falls back to counting units, so the division
                    // never runs on zero.
                    if (QtaXCartone > 0)
                        NumeroCartoniInseriti = rigaOrdine.listaRigheTagliaColore.Sum(i => Math.Floor(i.QuantitaImputata / QtaXCartone));
                    else
                        NumeroCartoniInseriti = rigaOrdine.listaRigheTagliaColore.Sum(i => Math.Floor(i.QuantitaImputata));
                }
                else
                {
                    if (QtaXCartone > 0)
                        NumeroCartoniInseriti = Math.Floor(rigaOrdine.QuantitaImputata / QtaXCartone);
                    else
                        NumeroCartoniInseriti = Math.Floor(rigaOrdine.QuantitaImputata);
                }
            }
            return NumeroCartoniInseriti;
        }

        #region PromozioneRigaQuantitaMinimaCartoniOmaggioEsterno

        /// <summary>
        /// Recupera la prezzatura da utilizzare in inserimento per imputare la riga nel caso in cui il prezzo sia forzato.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="rigaOrdine">RigaOrdine a cui verrà applicata la promo</param>
        /// <param name="rigaPromozione">Riga di promozione recuperata che contiene il prezzo</param>
        /// <returns></returns>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozionecartoniOmaggioEsterno(IAmbiente ambiente,
            TestataOrdine testataOrdine,
            RigaOrdine rigaOrdine,
            RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;

            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            // A forced net price applies only when the promotion row has a positive price and an
            // article code. Otherwise the promotion's discounts are applied on top of the standard
            // pricing.
            if (rigaPromozione.riga.PrezzoNetto > 0 && !string.IsNullOrEmpty(rigaPromozione.riga.CodiceInternoArticolo))
            {
                rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();

                rigaOrdine.PrezzaturaImputata.IsPrezzoNetto = true;
                rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
            }
            else if (ambiente.CodiceSocietario == "LAMU")
            {
                // For this company code, each promotion discount replaces the row's discount in
                // the same position, and a zero keeps the existing one. In all other cases the
                // three discounts are appended.
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = rigaPromozione.riga.ScontoORicarica1 != 0 ? rigaPromozione.riga.ScontoORicarica1 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2 != 0 ? rigaPromozione.riga.ScontoORicarica2 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = rigaPromozione.riga.ScontoORicarica3 != 0 ? rigaPromozione.riga.ScontoORicarica3 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3;
            }
            else
            {
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica1);
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica2);
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica3);
            }

            #region Provvigione

            var IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }

            #endregion Provvigione

            return rigaOrdine;
        }

        /// <summary>
        /// Verifica che si possa applicare la promozione
        /// Effettua un check sulla settata sulla quantità inserita
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="rigaOrdine"></param>
        /// <param name="testataOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <returns></returns>
        public static bool IsPromozioneConRigaQuantitaCartoniOmaggioEsternoApplicabile(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, ref List<RigaOrdine> ListaRigheOrdineCompleta, ref List<RigaOrdine> ListaRigheOrdinePromozionabili, List<RigaOrdine> listaRigheNonInseriteInCarrello)
        {
            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                // Without multi-promo, the whole document is counted, and the ref lists are handed
                // back to the caller.
                ListaRigheOrdineCompleta = GestioneDocumento.GetRighe(ambiente, testataOrdine, false);
                #region Riga selezionata
                // Aggiunta riga che si sta selezionando in quel momento
                if (rigaOrdine.IdRiga == 0)
                {
                    // A row with IdRiga 0 has not been saved yet, so a clone is added to make its
                    // cartons count toward the trigger.
                    var rigaDaSommare = rigaOrdine.Clone() as RigaOrdine;
                    ListaRigheOrdineCompleta.Add(rigaDaSommare);
                }
                else
                {
                    // Inserisce la quantità inserita in riga sulla promo
                    ListaRigheOrdineCompleta.FirstOrDefault(x => x.IdRiga == rigaOrdine.IdRiga).QuantitaImputata = rigaOrdine.QuantitaImputata;
                }
                #endregion

                #region Inserimento righe che non sono inserite in carrello
                // Rows still outside the cart are counted as well, cloned so the caller's objects
                // are left untouched.
                if (listaRigheNonInseriteInCarrello != null &&
                    listaRigheNonInseriteInCarrello.Any())
                {
                    foreach (var rigaNonInserita in listaRigheNonInseriteInCarrello)
                    {
                        var rigaDaSommare = rigaNonInserita.Clone() as RigaOrdine;
                        ListaRigheOrdineCompleta.Add(rigaDaSommare);
                    }
                }
                #endregion
            }
            else
            {
                // Only in true scalability System
                ListaRigheOrdineCompleta = new List<RigaOrdine> { rigaOrdine.Clone() as RigaOrdine};
            }

            

            // Passing the full list lets rows from the whole document add up to the required
            // cartons.
            ListaRigheOrdinePromozionabili = GetRighePromozionabiliXRigaQuantitaCartoniOmaggioEsterno(ambiente, testataOrdine, rigaOrdine, rigaPromozione, ListaRigheOrdineCompleta);

            // Calcolo preliminare verifica soddisafazione del criterio di innesco della promozione
            // per sapere se effettivamente vada continuato il calcolo

            int IdImballoXscatola = ambiente.ParametriDAL.IdImballoDefinitoXScatola;

            var NumeroCarotoniInseriti = 0;

            if (ListaRigheOrdinePromozionabili != null &&
                ListaRigheOrdinePromozionabili.Any())
            {
                foreach (var item in ListaRigheOrdinePromozionabili)
                {
                    // Cartons are counted per row with the floor applied, so partial cartons never
                    // add up across rows. For example, 5 and 7 units with 6 per carton give 0 + 1
                    // = 1 carton, not 2. Rows with no carton size are skipped.
                    decimal QtaXCartone = GestioneArticolo.GetQtaXImballoCartone(ambiente, item.art, IdImballoXscatola);

                    if (QtaXCartone > 0)
                    {
                        var NumeroCartoni = Math.Floor(item.QuantitaImputata / QtaXCartone);
                        if (NumeroCartoni > 0)
                        {
                            NumeroCarotoniInseriti += (int)NumeroCartoni;
                        }
                    }
                }
            }

            // A QtaNecessaria of 0 or less never triggers the promotion, even when the carton
            // count is 0.
            return NumeroCarotoniInseriti >= rigaPromozione.riga.QtaNecessaria && rigaPromozione.riga.QtaNecessaria > 0;
        }

        /// <summary>
        /// Determina la lista di righe che possono innescare la promo di riga per la quantità sul cartone
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="testataOrdine"></param>
        /// <param name="rigaOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <param name="listaRighe"></param>
        /// <returns></returns>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaQuantitaCartoniOmaggioEsterno(
            IAmbiente ambiente,
            TestataOrdine testataOrdine,
            RigaOrdine rigaOrdine,
            RigaPromozioneXVisualizzazione rigaPromozione,
            List<RigaOrdine> listaRighe)
        {
            var ListinoBase = ambiente.ParametriDAL.ListinoBaseXPromozioni;

            List<RigaOrdine> listaRighePromozonabili = new List<RigaOrdine>();
            foreach (RigaOrdine ro in listaRighe)
            {
                var isRigaPromozionabile = false;

                // Verifica che la riga sia già stata promozionata con codice promo e codice riga
                if (ro.CodicePromozione == rigaPromozione.riga.Codice && ro.IdRigaPromozione == rigaPromozione.riga.IdRiga ||
                    ro.IdRiga == rigaOrdine.IdRiga || ro.IdRigaDiRiferimento == rigaOrdine.IdRiga && !ro.IsRigaOmaggio)
                {
                    ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
                    isRigaPromozionabile = true;
                }
                else
                {
                    var IsRigaGiaPromozionata = !string.IsNullOrEmpty(ro.CodicePromozione) && ro.IdRigaPromozione != null;

                    // The check only passes when the row's overall discount is strictly greater,
                    // in absolute value, than the promotion's trigger threshold. A row whose
                    // discount exceeds the threshold is excluded.
                    var isSuperatoLimiteScontoMaxine = Math.Abs(ro.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobalePercentuale()) > Math.Abs(rigaPromozione.riga.ScontoMAXXInnescoPromozione);

                    // When a base price list for promotions is configured, only rows priced on
                    // that list at their unchanged standard price qualify. When none is
                    // configured, every row passes this test.
                    var isRigaApplicabileComeListinoBase =
                        !Listino.isValorizzato(ListinoBase) ||
                        (Listino.isValorizzato(ListinoBase) && ro.PrezzaturaImputata.ListinoUtilizzato == ListinoBase && ro.PrezzaturaImputata.PrezzoInValuta == ro.PrezzaturaStandard.PrezzoInValuta);
                    // Controlla se la riga ordine può essere promozionabile
                    if (!ro.IsRigaOmaggio && !ro.IsRigaTesto && !IsRigaGiaPromozionata && !isSuperatoLimiteScontoMaxine && isRigaApplicabileComeListinoBase)
                    {
                        isRigaPromozionabile = IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(ambiente, ro, rigaPromozione);
                    }
                }

                if (isRigaPromozionabile)
                {
                    listaRighePromozonabili.Add(ro);
                }
            }

            return listaRighePromozonabili;
        }

        internal static bool GestisciPromozioneRigaQuantitaCartoniOmaggioEsterno(IAmbiente ambiente, RigaOrdine rigaOrdine,
            TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            List<RigaOrdine> righeOrdine = GetRighe(ambiente, testataOrdine, false);

            // With multi-promo on a saved row, only that row and the rows referencing it take part
            // in the cleanup.
            if (rigaOrdine.IdRiga != 0 && GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                righeOrdine = righeOrdine.Where(i => i.IdRiga == rigaOrdine.IdRiga || i.IdRigaDiRiferimento == rigaOrdine.IdRiga).ToList();
            }

            #region PreCancellazione riga omaggio per composizione

            // Eliminazione delle righe precedenti
            var letturaRigheOrdine = righeOrdine.Where(i => i.CodicePromozione == rigaOrdine.CodicePromozione);
            foreach (var item in letturaRigheOrdine)
            {
                // Pulizia del documento : eliminazione delle righe promo se presente la riga omaggio
                if (item.IsRigaOmaggio)
                {
                    ambiente.DocumentoDAL.DeleteRighe(testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, item.IdRiga);
                }
                else
                {
                    GestioneDocumento.EliminaPromozioneSuRiga(ambiente, testataOrdine, item);
                }
            }

            #endregion PreCancellazione riga omaggio per composizione

            #region Righe

            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                // Rows are read again after the deletions, so the carton count works on the
                // cleaned state and not on the list loaded above.
                righeOrdine = GetRighe(ambiente, testataOrdine, false);
            }
            else
            {
                // Only in true scalability System
                righeOrdine = new List<RigaOrdine> { rigaOrdine };
            }

            #endregion Righe

            #region Calcolo quantità omaggio

            List<RigaOrdine> ListaRigheOrdinePromozionateEffettive = null;
            int IdImballoXscatola = 0;
            var isPromozioneApplicabile = false;
            RigaPromozione RigaPromoOmaggio = null;
            var NumeroCarotoniInseriti = 0;
            var NumeroCartoniNecessari = 0;
            var NumeroCartoniRimanenti = 0;

            var QuantitaOmaggioCalcolata = GetDatiXCalcoloQuantitaOmaggio(ambiente, rigaOrdine, testataOrdine, rigaPromozione, righeOrdine, ref ListaRigheOrdinePromozionateEffettive, ref IdImballoXscatola, ref isPromozioneApplicabile, ref RigaPromoOmaggio, ref NumeroCarotoniInseriti, ref NumeroCartoniNecessari, ref NumeroCartoniRimanenti);

            if (RigaPromoOmaggio != null)
            {
                Articolo ArticoloomaggioXPromo = GestioneArticolo.GetArticolo(ambiente, RigaPromoOmaggio.CodiceInternoArticolo);
                decimal QtaXCartoneOmaggio = GestioneArticolo.GetQtaXImballoCartone(ambiente, ArticoloomaggioXPromo, IdImballoXscatola);

                // N.B. :
                // Viene considerato lo scalino recuperato nella riga di promozione, che in questo tipo di promozione
                // rappresenta il numero di cartoni che compongono l'Omaggio. previsto dalla promozione.
                QuantitaOmaggioCalcolata = QuantitaOmaggioCalcolata * QtaXCartoneOmaggio;
            }

            #endregion Calcolo quantità omaggio

            #region Inserimento/Gestione Riga Omaggio

            // Inserimento della Riga Omaggio e Prezzatura
            bool isPromoGestita = false;
            if (isPromozioneApplicabile)
            {
                // Prendo il tipo riga di defualt per omaggi dalla tab di omaggio di preferenze.
                string TipoRigaOmaggio = string.Empty;
                try
                {
                    // The free-line row type comes from the document reason. If that lookup
                    // throws, the default parameter is used, and if both are empty the process
                    // stops.
                    TipoRigaOmaggio = GestioneDocumento.GetTipoRigaOmaggio(ambiente, testataOrdine.PkDocDefinitivo.CausaleDocumento);
                }
                catch (Exception)
                {
                    TipoRigaOmaggio = ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
                }

                if (string.IsNullOrEmpty(TipoRigaOmaggio))
                {
                    throw new Exception("Errore reperimento Tipo Riga Omaggio");
                }

                // The row type must also be allowed for the document reason. Without that, the
                // free line cannot be inserted.
                TipoRiga tro = ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(testataOrdine.PkDocDefinitivo.CausaleDocumento, false, TipoRigaOmaggio).FirstOrDefault();

                if (tro == null)
                {
                    throw new Exception("Tipo Riga Omaggio " + TipoRigaOmaggio + " non prevista per Causale Documento " + testataOrdine.PkDocDefinitivo.CausaleDocumento);
                }

                // The free line is inserted only when a promotion row for the free item exists and
                // the unit quantity is positive. Otherwise the promotion counts as not applied and
                // no rows are repriced.
                if (RigaPromoOmaggio != null &&
                    QuantitaOmaggioCalcolata > 0)
                {
                    var articoloOmaggio = ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(RigaPromoOmaggio.CodiceInternoArticolo);
                    if (articoloOmaggio != null)
                    {
                        var rigaOrdineOmaggio = GestioneDocumento.PopolaRigaDaArticolo(ambiente, articoloOmaggio, QuantitaOmaggioCalcolata, testataOrdine);

                        rigaOrdineOmaggio.IDElaborazione = rigaOrdine.IDElaborazione;
                        rigaOrdineOmaggio.ProgressivoElaborazione = rigaOrdine.ProgressivoElaborazione;
                        // The free line references the triggering row, and the cleanup above and
                        // the promotable-row filter rely on this link.
                        rigaOrdineOmaggio.IdRigaDiRiferimento = rigaOrdine.IdRiga;

                        // Imputazione dati da Tipo Riga
                        rigaOrdineOmaggio.TipoRiga = tro.Codice;
                        rigaOrdineOmaggio.FlagTipoMerce = tro.FlagTipoMerce;
                        rigaOrdineOmaggio.FlagTipoRiga = tro.FlagTipoRiga;

                        rigaOrdineOmaggio.QuantitaImputata = QuantitaOmaggioCalcolata;

                        // Nel caso in cui la riga non sia stata inserita e non esiste riga da portare
                        // prezzo azzerato e Flag IsOmaggio impostato su true
                        rigaOrdineOmaggio.PrezzaturaImputata.PrezzoInValuta = 0;
                        rigaOrdineOmaggio.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                        rigaOrdineOmaggio.IsRigaOmaggio = true;

                        rigaOrdineOmaggio.CodicePromozione = RigaPromoOmaggio.Codice;
                        rigaOrdineOmaggio.IdRigaPromozione = RigaPromoOmaggio.IdRiga;

                        var progressivo = 0;
                        // InsertRiga returns the new progressive, which becomes the row id.
                        ambiente.DocumentoDAL.InsertRiga(rigaOrdineOmaggio, ref progressivo);
                        rigaOrdineOmaggio.IdRiga = progressivo;
                    }
                    else { isPromozioneApplicabile = false; }

                }
                else { isPromozioneApplicabile = false; }
            }

            #endregion Inserimento/Gestione Riga Omaggio

            #region Modifica delle righe per prezzatura

            // Aggiorna le righe del documento che fanno parte della promozione per la prezzatura se l'omaggio è effettivo
            if (isPromozioneApplicabile)
            {
                // Per tutte le righe
                foreach (var riga in ListaRigheOrdinePromozionateEffettive)
                {
                    RigaOrdine ro = GetPrezzaturaRigaOrdineConPromozionecartoniOmaggioEsterno(ambiente, testataOrdine, riga, rigaPromozione);
                    // Update della riga ordine
                    ambiente.DocumentoDAL.UpdateRiga(ro);
                }
                
            }

            #endregion Modifica delle righe per prezzatura

            if (isPromozioneApplicabile)
            {
                // Returns true only when the free line was inserted and at least one row was
                // repriced.
                return ListaRigheOrdinePromozionateEffettive != null && ListaRigheOrdinePromozionateEffettive.Any();
            }
            else
            { 
                return false;
            }
        }

        /// <summary>
        /// Recupera la quantità a Omaggio calcolata e inserita in riga ordine.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="rigaOrdine"></param>
        /// <param name="testataOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <param name="listaRigheNonInseriteInCarrello"></param>
        /// <returns></returns>
        internal static decimal GetQuantitaOmaggioConPromoQuantitaCartoniOmaggioEsterno(IAmbiente ambiente,
            RigaOrdine rigaOrdine,
            TestataOrdine testataOrdine,
            RigaPromozioneXVisualizzazione rigaPromozione,
            List<RigaOrdine> listaRigheNonInseriteInCarrello)
        {
            List<RigaOrdine> righeOrdine;

            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                righeOrdine = GetRighe(ambiente, testataOrdine, false);

                // Aggiunta riga che si sta selezionando in quel momento
                if (rigaOrdine.IdRiga == 0)
                {
                    var rigaDaSommare = rigaOrdine.Clone() as RigaOrdine;
                    righeOrdine.Add(rigaDaSommare);
                }
                else
                {
                    // Inserisce la quantità inserita in riga sulla promo
                    righeOrdine.FirstOrDefault(x => x.IdRiga == rigaOrdine.IdRiga).QuantitaImputata = rigaOrdine.QuantitaImputata;
                }



                #region Inserimento righe che non sono inserite in carrello
                if (listaRigheNonInseriteInCarrello != null &&
                    listaRigheNonInseriteInCarrello.Any())
                {
                    foreach (var rigaNonInserita in listaRigheNonInseriteInCarrello)
                    {
                        var rigaDaSommare = rigaNonInserita.Clone() as RigaOrdine;
                        righeOrdine.Add(rigaDaSommare);
                    }
                }
                #endregion
            }
            else
            {
                // Only in true scalability System
                righeOrdine = new List<RigaOrdine> { rigaOrdine.Clone() as RigaOrdine };
            }


            // Effettua le verifiche per capire se sono stati raggiunti gli scaglioni e
            // sommare l'omaggio

            List<RigaOrdine> ListaRigheOrdinePromozionateEffettive = null;
            int IdImballoXscatola = 0;
            var isPromozioneApplicabile = false;
            RigaPromozione RigaPromoOmaggio = null;
            var NumeroCarotoniInseriti = 0;
            var NumeroCartoniNecessari = 0;
            var NumeroCartoniRimanenti = 0;

            decimal QuantitaOmaggioCalcolata = GetDatiXCalcoloQuantitaOmaggio(ambiente, rigaOrdine, testataOrdine, rigaPromozione, righeOrdine, ref ListaRigheOrdinePromozionateEffettive, ref IdImballoXscatola, ref isPromozioneApplicabile, ref RigaPromoOmaggio, ref NumeroCarotoniInseriti, ref NumeroCartoniNecessari, ref NumeroCartoniRimanenti);

            if (RigaPromoOmaggio != null)
            {
                Articolo ArticoloomaggioXPromo = GestioneArticolo.GetArticolo(ambiente, RigaPromoOmaggio.CodiceInternoArticolo);
                decimal QtaXCartoneOmaggio = GestioneArticolo.GetQtaXImballoCartone(ambiente, ArticoloomaggioXPromo, IdImballoXscatola);

                // N.B. :
                // Viene considerato lo scalino recuperato nella riga di promozione, che in questo tipo di promozione
                // rappresenta il numero di cartoni che compongono l'Omaggio. previsto dalla promozione.
                QuantitaOmaggioCalcolata = QuantitaOmaggioCalcolata * QtaXCartoneOmaggio;
            }

            return QuantitaOmaggioCalcolata;
        }

        /// <summary>
        /// Gets the righe promo.
        /// </summary>
        /// <param name="ambiente">The ambiente.</param>
        /// <param name="testataOrdine">The testata ordine.</param>
        /// <param name="rigaOrdine">The riga ordine.</param>
        /// <param name="rigaPromozione">The riga promozione.</param>
        /// <param name="listaRighe">The lista righe.</param>
        /// <param name="ListaRigheOrdinePromozionateEffettive">The lista righe ordine promozionate effettive.</param>
        /// <param name="IdImballoXscatola">The identifier imballo xscatola.</param>
        /// <param name="isPromozioneApplicabile">if set to <c>true</c> [is promozione applicabile].</param>
        /// <param name="RigaPromoOmaggio">The riga promo omaggio.</param>
        /// <param name="NumeroCarotoniInseriti">The numero carotoni inseriti.</param>
        /// <param name="NumeroCartoniNecessari">The numero cartoni necessari.</param>
        /// <param name="NumeroCartoniRimanenti">The numero cartoni rimanenti.</param>
        /// <returns></returns>
        internal static decimal GetDatiXCalcoloQuantitaOmaggio(IAmbiente ambiente, RigaOrdine rigaOrdine, 
            TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, 
            List<RigaOrdine> listaRighe,
            ref List<RigaOrdine> ListaRigheOrdinePromozionateEffettive, 
            ref int IdImballoXscatola, 
            ref bool isPromozioneApplicabile,
            ref RigaPromozione RigaPromoOmaggio, 
            ref int NumeroCarotoniInseriti, 
            ref int NumeroCartoniNecessari,
            ref int NumeroCartoniRimanenti)
        {
            // These ref outputs are always overwritten, so values passed in by the caller are
            // ignored.
            ListaRigheOrdinePromozionateEffettive = new List<RigaOrdine>();
            IdImballoXscatola = ambiente.ParametriDAL.IdImballoDefinitoXScatola;

            var ListaRigheOrdinePromozionabili = GetRighePromozionabiliXRigaQuantitaCartoniOmaggioEsterno(ambiente, testataOrdine, rigaOrdine, rigaPromozione, listaRighe);

            var NumeroCartoniConteggiati = 0;

            if (ListaRigheOrdinePromozionabili != null &&
                ListaRigheOrdinePromozionabili.Any())
            {
                foreach (var item in ListaRigheOrdinePromozionabili)
                {
                    decimal QtaXCartone = GestioneArticolo.GetQtaXImballoCartone(ambiente, item.art, IdImballoXscatola);

                    if (QtaXCartone > 0)
                    {
                        // Only rows contributing at least one whole carton are kept as effective.
                        // These are the rows repriced later.
                        var NumeroCartoni = (int)Math.Floor(item.QuantitaImputata / QtaXCartone);
                        if (NumeroCartoni > 0)
                        {
                            ListaRigheOrdinePromozionateEffettive.Add(item);
                            NumeroCartoniConteggiati += NumeroCartoni;
                        }
                    }
                }
            }

            // Calcolo preliminare verifica soddisafazione del criterio di innesco della promozione
            // per sapere se effettivamente vada continuato il calcolo
            isPromozioneApplicabile = NumeroCartoniConteggiati >= rigaPromozione.riga.QtaNecessaria && rigaPromozione.riga.QtaNecessaria > 0;

            NumeroCarotoniInseriti = NumeroCartoniConteggiati;
            NumeroCartoniNecessari = (int)rigaPromozione.riga.QtaNecessaria;
            // Cartons still missing to reach the threshold, never below 0. For example, needing 10
            // with 7 counted leaves 3.
            NumeroCartoniRimanenti = Math.Max(NumeroCartoniNecessari - NumeroCarotoniInseriti, 0);

            if (isPromozioneApplicabile)
            {
                // Verifica del reperimento della riga promo a Omaggio
                RigaPromoOmaggio = ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(rigaPromozione.testata.Codice).FirstOrDefault(i => i.IdRigaDiRiferimento == rigaPromozione.riga.IdRiga && i.TipoRiga == TipoRigaPromozione.QuantitaCartoniOmaggioEsterno && Utility.IsCodiceValorizzato(i.CodiceInternoArticolo));

                if (RigaPromoOmaggio != null)
                {
                    if (rigaPromozione.riga.QtaNecessaria > 0 && NumeroCartoniConteggiati >= rigaPromozione.riga.QtaNecessaria)
                    {
                        if (rigaPromozione.riga.IsQuantitaOmaggioFissa)
                        {
                            return RigaPromoOmaggio.QtaOmaggio;
                        }

                        // Free quantity repeats once per full multiple of the required cartons:
                        // QtaOmaggio 2, QtaNecessaria 5 and 12 cartons counted give 2 * floor(12 /
                        // 5) = 4 free cartons. When IsQuantitaOmaggioFissa is set, the multiple is
                        // ignored and QtaOmaggio is returned once.
                        return RigaPromoOmaggio.QtaOmaggio * Math.Floor(NumeroCartoniConteggiati / rigaPromozione.riga.QtaNecessaria);
                    }

                    return 0;
                }

                return 0;
            }

            return 0;
        }

        #endregion PromozioneRigaQuantitaMinimaCartoniOmaggioEsterno
    }
}
