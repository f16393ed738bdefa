/*
 * Adds search-result rows to the current order's cart and keeps the search panel in step
 * afterwards. The add methods write each order line through
 * GestioneDocumento.InsertOrUpdateRigaOrdine against TestataOrdine, then broadcast MessagingCenter
 * messages whose names end with ConversationId, so only views of the same conversation update
 * totals and cart. Afterwards the search is either cleared (when IsPuliziaAggiuntaCarrello is set)
 * or its rows are rebuilt through CreaRigaOrdine to show what is now in the cart. Promotions that
 * total quantity per single size and colour are split by default packaging into a promotional part
 * and a non-promotional remainder.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The setter also notifies IsRicercaAvanzata and IsEnabledOrdinamentoArticoli because
        /// their bound values depend on the search mode; it notifies even when the value is
        /// unchanged.
        /// </summary>
        public TipoRicercaArticolo TipoRicercaArticolo
        {
            get { return _tipoRicercaArticolo; }
            set
            {
                _tipoRicercaArticolo = value;
                RaisePropertyChanged(nameof(TipoRicercaArticolo));
                RaisePropertyChanged(nameof(IsRicercaAvanzata));
                RaisePropertyChanged(nameof(IsEnabledOrdinamentoArticoli));

            }
        }
        /// <summary>
        /// True for every mode except Semplice, so Lucene and LuceneEsteso both count as advanced.
        /// </summary>
        public bool IsRicercaAvanzata
        {
            get
            {
                return TipoRicercaArticolo != TipoRicercaArticolo.Semplice;
            }
        }

        public string LabelParametriRicerca
        {
            get
            {
                // Joins twelve translated labels with newlines in this fixed order, with no
                // trailing newline; the key order is the display order of the help text.
                return TranslateHelper.GetLabel("RicercaArticoli.I") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.M") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.P") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.O") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.S") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.T") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.A") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.Z") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.I3") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.O2") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.N") + "\n" +
                       TranslateHelper.GetLabel("RicercaArticoli.I2");
            }
        }

        public BraneLio.Forms.UtilityMvvm.Collegamenti.PannelloCollegamentiArticoloViewModel CollegamentiModel
        {
            get { return _collegamentiModel; }
            set
            {
                _collegamentiModel = value;
                RaisePropertyChanged(nameof(CollegamentiModel));
            }
        }
        

        public Command NextPage {
            get;
            set;
        }

        public Command<RigaOrdineRicercaViewModel> NextPageXUWP
        {
            get;
            set;
        }

        #region Count Results

        /// <summary>
        /// Computed from _resultItems with LINQ Count(), and 0 when that field is null; no change
        /// notification is raised for it here, so bindings refresh only when some other code
        /// notifies ResultCount.
        /// </summary>
        public int ResultCount
        {
            get
            {
                if (_resultItems != null)
                {
                    return _resultItems.Count();
                }
                return 0;
            }
        }

        public string LabelResultCount
        {
            get { return _labelResultCount; }
            set
            {
                _labelResultCount = value;
                RaisePropertyChanged(nameof(LabelResultCount));
            }
        }
        #endregion
        public Command AddToCart
        {
            get;
            set;
        }

        private bool _topheaderVisible;
        public bool TopheaderVisible
        {
            get { return _topheaderVisible; }
            set { _topheaderVisible = value; RaisePropertyChanged(nameof(TopheaderVisible)); }
        }

        private bool _isTopPanelContattoClienteVisible;
        public bool IsTopPanelContattoClienteVisible
        {
            get { return _isTopPanelContattoClienteVisible; }
            set { _isTopPanelContattoClienteVisible = value; RaisePropertyChanged(nameof(IsTopPanelContattoClienteVisible)); }
        }

        private bool _isOpenCampiVisualizzabili;
        public bool IsOpenCampiVisualizzabili
        {
            get { return _isOpenCampiVisualizzabili; }
            set { _isOpenCampiVisualizzabili = value; RaisePropertyChanged(nameof(IsOpenCampiVisualizzabili)); }
        }

        private bool _emptyMessageVisible;
        public bool EmptyMessageVisible
        {
            get { return _emptyMessageVisible; }
            set { _emptyMessageVisible = value; RaisePropertyChanged(nameof(EmptyMessageVisible)); }
        }

        /// <summary>
        /// Alias of TestataOrdine; assigning it replaces the header that every insert in this part
        /// writes against.
        /// </summary>
        public TestataOrdine TestataRicercaArticoli
        {
            get { return TestataOrdine; }
            set { TestataOrdine = value; }
        }

        /// <summary>
        /// Exposes the same Results collection, not a copy, so changes to it show in the view.
        /// </summary>
        public ObservableCollection<RigaOrdineRicercaViewModel> ListResult
        {
            get { return Results; }
        }

        public void RemoveAllResult()
        {
            ClearResults();
        }

        /// <summary>
        /// Follows NumeroItemDaInserireCarrello, which RefreshBindingPulsanteAggiungiCarrello
        /// recalculates, then notifies this property.
        /// </summary>
        public bool IsVisibleAddCarrello
        {
            get
            {
                return NumeroItemDaInserireCarrello > 0;
            }
        }

        public string AggiungiAlCarrello
        {
            get
            {
                return TranslateHelper.GetLabel("RicercaArticoli.AggiungiAlCarrello");
            }
        }

        public void RefreshBindingPulsanteAggiungiCarrello()
        {
            // Counts rows with a positive quantity that are not variant parent rows; e.g. rows
            // with quantities 2, 0 and 5 where the 5 is a parent give 1.
            NumeroItemDaInserireCarrello = Results.Count(r => r.RigaOrdine.QuantitaImputata > 0 && r.IsRigaPadreVarianti == false);
            // Re-evaluates AddToCart's CanExecute with the new count; the null check covers the
            // command not being assigned yet.
            AddToCart?.ChangeCanExecute();
            RaisePropertyChanged(nameof(AggiungiAlCarrello));
            RaisePropertyChanged(nameof(IsVisibleAddCarrello));
            // Reset to false here, while each add method sets it to true after inserting.
            IsSaltaControlloPulizia = false;
        }

        /// <summary>
        /// Inserts each row with no promotion; idNuovaRigaInserita receives the new row id but is
        /// discarded. An empty list still sends the messages and refreshes the list.
        /// </summary>
        public async void AddListaRigheAlCarrello(List<RigaOrdine> righeDaAggiungere)
        {
            foreach (var rigaOrdine in righeDaAggiungere)
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine, ref idNuovaRigaInserita);
            }
            IsSaltaControlloPulizia = true;
            // Sent only after all inserts so the totals include every new row; the sender is an
            // empty string and only the message name matters.
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"UpdateTotaliDocumento_{ConversationId}");
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"AddCarrello_{ConversationId}");

            // Simple mode puts focus back on the search filter; the other modes reopen the
            // extended search panel instead.
            if (TipoRicercaArticolo == TipoRicercaArticolo.Semplice)
            {
                Xamarin.Forms.MessagingCenter.Send(String.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");
            }
            else
            {
                ShowRicercaEstesa.Execute(null);
            }
            RefreshListaAggiuntaCarrello();
        }
       
        /// <summary>
        /// Supplementary rows go in first without a promotion, then the main row with the applied
        /// promotion, either whole or split by packaging.
        /// </summary>
        public void AddRigaPromozioneAlCarrello(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata, List<RigaOrdine> righeSupplementari)
        {
            foreach (RigaOrdine rigaSupp in righeSupplementari)
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaSupp, TestataOrdine, ref idNuovaRigaInserita, null, true);
            }
            // Splitting needs all three: size/colour sub-rows, an applied promotion, and that
            // promotion's flag for totalling quantity per single size and colour; otherwise the
            // row is inserted as it is.
            if (rigaOrdine.listaRigheTagliaColore != null && promoApplicata != null && promoApplicata.testata.IsTotaleQtaSuSingoloColoreETaglia)
            {
                InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(rigaOrdine, promoApplicata);
            }
            else
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine, ref idNuovaRigaInserita, promoApplicata, true);
            }
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"UpdateTotaliDocumento_{ConversationId}");
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"AddCarrello_{ConversationId}");
            IsSaltaControlloPulizia = true;

            if (TipoRicercaArticolo == TipoRicercaArticolo.Semplice)
            {
                Xamarin.Forms.MessagingCenter.Send(String.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");
            }
            else
            {
                ShowRicercaEstesa.Execute(null);
            }
            RefreshListaAggiuntaCarrello();
        }
        /// <summary>
        /// Batch form of AddRigaPromozioneAlCarrello: each tuple is a row and its promotion, and
        /// Item2 may be null. Unlike the single-row form, focus or the extended panel follow only
        /// when IsPuliziaAggiuntaCarrello is set, and RefreshPannelloDopoAggiuntaCarrello runs at
        /// the end.
        /// </summary>
        public void AddListaRighePromoAlCarrello(List<Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>> righePromo, List<RigaOrdine> righeSupplementari)
        {
            foreach (RigaOrdine rigaSupp in righeSupplementari)
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaSupp, TestataOrdine, ref idNuovaRigaInserita, null, true);
            }
            foreach (Tuple<RigaOrdine, RigaPromozioneXVisualizzazione> rigaPromo in righePromo)
            {
                if (rigaPromo.Item1.listaRigheTagliaColore != null && rigaPromo.Item2 != null && rigaPromo.Item2.testata.IsTotaleQtaSuSingoloColoreETaglia)
                {
                    InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(rigaPromo.Item1, rigaPromo.Item2);
                }
                else
                {
                    int idNuovaRigaInserita = 0;
                    GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaPromo.Item1, TestataOrdine, ref idNuovaRigaInserita, rigaPromo.Item2, true);
                }
            }
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"UpdateTotaliDocumento_{ConversationId}");
            Xamarin.Forms.MessagingCenter.Send(String.Empty, $"AddCarrello_{ConversationId}");
            IsSaltaControlloPulizia = true;

            if (IsPuliziaAggiuntaCarrello)
            {
                if (TipoRicercaArticolo == TipoRicercaArticolo.Semplice)
                {
                    Xamarin.Forms.MessagingCenter.Send(String.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");
                }
                else
                {
                    ShowRicercaEstesa.Execute(null);
                }
            }
            RefreshListaAggiuntaCarrello();

            // Runs after RefreshListaAggiuntaCarrello, so in Lucene modes ShowRicercaEstesa may
            // execute a second time after the one above.
            RefreshPannelloDopoAggiuntaCarrello();
        }

        /// <summary>
        /// Does nothing unless cleanup after adding is on. In Lucene mode it reopens the panel and
        /// sends ResetAllFieldRicercaEstesa; in LuceneEsteso it sends ResetAllFieldRicercaLucene;
        /// Semplice mode is left alone.
        /// </summary>
        public void RefreshPannelloDopoAggiuntaCarrello()
        {
            if (IsPuliziaAggiuntaCarrello)
            {
                if (TipoRicercaArticolo == TipoRicercaArticolo.Lucene)
                {
                    ShowRicercaEstesa.Execute(null);
                    MessagingCenter.Send(String.Empty, $"ResetAllFieldRicercaEstesa_{ConversationId}");
                }
                else
                {
                    if (TipoRicercaArticolo == TipoRicercaArticolo.LuceneEsteso)
                    {
                        ShowRicercaEstesa.Execute(null);
                        MessagingCenter.Send(String.Empty, $"ResetAllFieldRicercaLucene_{ConversationId}");
                    }
                }
            }
        }

        /// <summary>
        /// Splits each size/colour sub-row into whole packs, which keep the promotion, and a
        /// remainder without it. Example with 6 per default pack and a sub-row of 14: 2 packs give
        /// a promo sub-row of 12 and the remainder gives a non-promo sub-row of 2.
        /// </summary>
        private void InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata)
        {
            // Two clones with emptied sub-row lists collect the two halves; the parent quantities
            // are set from those lists later.
            RigaOrdine rigaOrdineConPromo = rigaOrdine.Clone() as RigaOrdine;
            rigaOrdineConPromo.listaRigheTagliaColore = new List<RigaOrdine>();

            RigaOrdine rigaOrdineSenzaPromo = rigaOrdine.Clone() as RigaOrdine;
            rigaOrdineSenzaPromo.listaRigheTagliaColore = new List<RigaOrdine>();

            // The non-promotional parent has its promotion removed and codes cleared, and is
            // repriced at the current time with its original total quantity, since that is only
            // overwritten by the sum further down.
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, _testataOrdine, promoApplicata, rigaOrdineSenzaPromo);
            rigaOrdineSenzaPromo.CodicePromozione = null;
            rigaOrdineSenzaPromo.IdRigaPromozione = null;
            rigaOrdineSenzaPromo.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaOrdineSenzaPromo.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaOrdineSenzaPromo.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
            rigaOrdineSenzaPromo.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(
                Ambiente.ambienteCorrente, 
                _testataOrdine, 
                rigaOrdineSenzaPromo, 
                Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);

            // Falls back to 1 when the article has no default packaging, so every sub-row then
            // goes wholly into the promotional part with no remainder.
            decimal qtaPerImballoPrincipale = GestioneArticolo.GetImballoDiDefault(Ambiente.ambienteCorrente, rigaOrdine.art)?.QtaXImballo ?? 1;
            foreach (RigaOrdine rigaTagliaColore in rigaOrdine.listaRigheTagliaColore)
            {
                // Number of whole packs, rounded down; e.g. 14 / 6 gives 2.
                decimal qtaColliPromo = Math.Floor(rigaTagliaColore.QuantitaImputata / qtaPerImballoPrincipale);
                // Remainder rounded down, so a fractional part is dropped; e.g. 14.5 % 6 = 2.5
                // gives 2.
                decimal qtaDaImballareSeparate = Math.Floor(rigaTagliaColore.QuantitaImputata % qtaPerImballoPrincipale);

                // Righe Con Promozione
                if (qtaColliPromo > 0)
                {
                    RigaOrdine rigaTCClone = rigaTagliaColore.Clone() as RigaOrdine;
                    // Promo quantity is the whole packs times pack size, 2 * 6 = 12 in the
                    // example.
                    rigaTCClone.QuantitaImputata = qtaColliPromo * qtaPerImballoPrincipale;
                    rigaOrdineConPromo.listaRigheTagliaColore.Add(rigaTCClone);
                }

                //Righe Senza Promo imballate Separatamente
                if (qtaDaImballareSeparate > 0)
                {
                    RigaOrdine rigaTCClone = rigaTagliaColore.Clone() as RigaOrdine;
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, _testataOrdine, promoApplicata, rigaTCClone);
                    rigaTCClone.CodicePromozione = null;
                    rigaTCClone.IdRigaPromozione = null;
                    // The price and commission are computed with the clone's full original
                    // quantity; the quantity drops to the remainder only afterwards.
                    rigaTCClone.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaTCClone.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaTCClone.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
                    rigaTCClone.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(
                        Ambiente.ambienteCorrente,
                        _testataOrdine,
                        rigaTCClone,
                        Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                    rigaTCClone.QuantitaImputata = qtaDaImballareSeparate;
                    rigaOrdineSenzaPromo.listaRigheTagliaColore.Add(rigaTCClone);
                }
            }


            // Parent quantity is the sum of its sub-rows; a part is inserted only when that sum is
            // positive, so a sub-row below one pack yields only the non-promotional row.
            rigaOrdineConPromo.QuantitaImputata = rigaOrdineConPromo.listaRigheTagliaColore.Sum(i=>i.QuantitaImputata);
            if (rigaOrdineConPromo.QuantitaImputata > 0)
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineConPromo, TestataOrdine, ref idNuovaRigaInserita, promoApplicata, true);
            }

            rigaOrdineSenzaPromo.QuantitaImputata = rigaOrdineSenzaPromo.listaRigheTagliaColore.Sum(i => i.QuantitaImputata);
            if (rigaOrdineSenzaPromo.QuantitaImputata > 0)
            {
                int idNuovaRigaInserita = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineSenzaPromo, TestataOrdine, ref idNuovaRigaInserita, null, true);
            }
        }

        /// <summary>
        /// With cleanup on, the search is cleared, the indexed way when indexed search is active.
        /// Otherwise the cart references are reloaded and matching result rows are rebuilt so their
        /// state reflects the cart, and the add button is recalculated.
        /// </summary>
        private void RefreshListaAggiuntaCarrello()
        {
            // Se in precedenza era già stato aggiunto il puliscie e non il refresh del prodotti aggiuntinella lista
            if (IsPuliziaAggiuntaCarrello)
            {
                if (IsActiveRicercaIndicizzata)
                {
                    ClearVeloceIndicizzata();
                }
                else
                {
                    Clear?.Execute(null);
                    Clear?.ChangeCanExecute();
                }
            }
            else
            {
                Clear_riferimentiArticoliInCarrello();

                // Codes of the articles already in the cart for this header; both loops below and
                // CreaRigaOrdine read this field.
                _riferimentiArticoliInCarrello = Login.BraneLio.BLL.GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, TestataOrdine);
                // Tutti gli articoli presenti nelle righe carrello (quindi selezioniati in precedenza sopra)
                foreach (var art in Results.Where(i => _riferimentiArticoliInCarrello.Contains(i.RigaOrdine.art.CodiceInterno)))
                {
                    // Only the row's RigaOrdine is replaced, the view model stays in Results; the
                    // new view model built by CreaRigaOrdine is dropped, but its _countPosizione
                    // increment still happens.
                    art.RigaOrdine = CreaRigaOrdine(art.RigaOrdine.art).RigaOrdine;
                }

                // Tutti gli articoli padre presenti nelle righe carrello per i quali nel figlio selezioniato in precedenza e contenuto il padre, lo evidenzio opportunamente
                foreach (var art in Results.Where(i => i.IsRigaPadreVarianti && _riferimentiArticoliInCarrello.Any(y => i.ListaCodiciFigli != null && i.ListaCodiciFigli.Contains(y))))
                {
                    art.RigaOrdine = CreaRigaOrdine(art.RigaOrdine.art).RigaOrdine;
                }
                RefreshBindingPulsanteAggiungiCarrello();
            }
        }

        /// <summary>
        /// Builds a fresh order line from the article, copies the header's elaboration id and
        /// progressive, then wraps it in a result-row view model with promotions, price units,
        /// last-ordered data and commands loaded.
        /// </summary>
        private RigaOrdineRicercaViewModel CreaRigaOrdine(Articolo articolo)
        {
            var rigaOrdine = new RigaOrdine();
            GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaOrdine, articolo, 1,TestataOrdine);
            rigaOrdine.IDElaborazione = TestataOrdine.IDElaborazione;
            rigaOrdine.ProgressivoElaborazione = TestataOrdine.ProgressivoElaborazione;

            var isPadre = rigaOrdine.art.IsArticoloPadreVarianti();
            bool prezzaturaMancante;
            bool isPrezzaturaOmogeneaFigli = false;
            List<string> listaCodiciFigli = null;
            int numArtDaSostituire = 0;

            // For a variant parent the child codes drive everything: price homogeneity, how many
            // children are not replaced, and inserted if any child is in the cart; missing pricing
            // is not checked for parents.
            if (isPadre)
            {
                listaCodiciFigli = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(rigaOrdine.art.CodiceInterno);
                isPrezzaturaOmogeneaFigli = GestioneArticolo.IsPrezzaturaFigliVariantiOmogenea(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, listaCodiciFigli);
                // Intersect removes duplicate codes before counting; a null list of non-replaced
                // articles gives 0.
                numArtDaSostituire = _articoliNonSostituitiXRicerca?.Select(i => i.CodiceInterno).Intersect(listaCodiciFigli).Count() ?? 0;
                rigaOrdine.IsInserted = _riferimentiArticoliInCarrello?.Any(i => listaCodiciFigli.Contains(i)) ?? false;
                prezzaturaMancante = false;
            }
            else
            {
                // A plain article is inserted only when its own code is in the cart, and is
                // checked for missing pricing.
                rigaOrdine.IsInserted = _riferimentiArticoliInCarrello?.Any(c => c == rigaOrdine.art.CodiceInterno) ?? false;
                prezzaturaMancante = GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine);
            }

            // Null when the brand list is null or holds no brand with the article's code.
            string descMarca = _listaMarcheArticolo?.Find(m => m.Codice == articolo.CodiceMarca)?.Descrizione;
            // The sort type is passed as the enum's number in text, and only when ordering is
            // enabled; otherwise null.
            string sortType = IsEnabledOrdinamentoArticoli ? ((int)SortTypeArticolo).ToString() : null;
            // The pre-increment gives each row built the next position, counting rebuilt rows as
            // well.
            var rigaRicerca = new RigaOrdineRicercaViewModel(rigaOrdine, prezzaturaMancante, descMarca, _isVisibleCodiceLungo, isPrezzaturaOmogeneaFigli, numArtDaSostituire, IsOrdineDiReso, ConversationId, ++_countPosizione, sortType, listaCodiciFigli);
            rigaRicerca.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
            rigaRicerca.LoadUnitaPrezzo(_isActiveUnitaDiPrezzo, _isAbilitataVisualizzazioneUnitaDiPrezzo, _isVisualizzaLordo, _isVisualizzaNetto);
            rigaRicerca.LoadUltimoOrdinatoArticolo(UltimoOrdinatoCollection.Select(i => i.Value).ToList());

            // Each command captures this row's view model, so a press acts on the row it belongs
            // to.
            rigaRicerca.PiuCommand = new Command(() => RigaOrdine_PiuPressed(rigaRicerca));
            rigaRicerca.MenoCommand = new Command(() => RigaOrdine_MenoPressed(rigaRicerca));
            rigaRicerca.ScontiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaRicerca, false));
            rigaRicerca.ImballiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaRicerca,true));
            rigaRicerca.TagliaColoreCommand = new Command(() => RigaOrdine_TagliaColorePressed(rigaRicerca));
            rigaRicerca.OpenVariantiCommand = new Command(() => OpenVariantiPanel(rigaRicerca));
            rigaRicerca.SetPromoCommand = new Command(() => OpenPromozioniPanel(rigaRicerca));
            rigaRicerca.ShowUltimoOrdinatoCommand = new Command(() => ShowUltimoOrdinato(rigaRicerca));
            rigaRicerca.ShowArrivoMerceCommand = new Command(() => ShowArrivoMerce(rigaRicerca));
            return rigaRicerca;
        }
  
        /// <summary>
        /// Lighter than RefreshListaAggiuntaCarrello: it reloads the cart references and only
        /// resets each row's IsInserted flag, without rebuilding rows or recalculating the add
        /// button; null references give false.
        /// </summary>
        public void RicaricaLista()
        {
            Clear_riferimentiArticoliInCarrello();
            _riferimentiArticoliInCarrello = Login.BraneLio.BLL.GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, TestataOrdine);
            foreach (var art in Results)
            {
                art.RigaOrdine.IsInserted = _riferimentiArticoliInCarrello?.Any(c => c == art.RigaOrdine.art.CodiceInterno) ?? false;
            }
        }
    }
}
