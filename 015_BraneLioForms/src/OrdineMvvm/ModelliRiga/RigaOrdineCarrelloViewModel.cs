/*
 * Presents one order line in the cart to the UI, with bindable properties that raise change
 * notifications and commands that talk to the rest of the screen through MessagingCenter. The
 * RigaOrdine goes to the base class, which also holds ConversationId, and every message name built
 * here carries that id so that only subscribers of the same conversation react. The constructor
 * fills the line number and note flags, runs LoadArticoloNuovo and then builds the commands. Later
 * calls to LoadPromozioneRigaOrdine and the LoadDescrizioneAggiuntiva overloads fill in promotion,
 * free-item, assortment and extra description data, and some of them also change the wrapped
 * RigaOrdine. Dispose releases the base resources first, then commands, references and the
 * assortment rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using MR.Gestures;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using View = Xamarin.Forms.View;

namespace BraneLio.Forms.OrdineMvvm.ModelliRiga
{
    /// <summary>
    /// One cart row: adds swipe-to-delete, promotion, assortment, new-article and extra description
    /// state on top of RigaOrdineViewModelBase, and overrides its Dispose.
    /// </summary>
    public class RigaOrdineCarrelloViewModel : RigaOrdineViewModelBase, IDisposable
    {
        #region Fields
        /// <summary>
        /// Backing field of IsVisibilePulisciNota; the constructor sets it when the line already
        /// has a note.
        /// </summary>
        private bool _isVisibilePulisciNota;
        private bool _isEliminaVisible;
        /// <summary>
        /// Promotion found for the line. Its setter also drives the text and background colour
        /// fields below.
        /// </summary>
        private RigaPromozioneXVisualizzazione _promoApplicata;
        private FormattedString _labelInfoPromozione;
        private string _labelInfoFineValidita;
        private Color _textColorPromo;
        private Color _backgroundColorPromo;
        private Articolo _articoloOmaggio;
        private decimal _quantitaOmaggio;
        /// <summary>
        /// Set only when LoadDatiPromoAssortimento finds grouped rows; the four strings after it
        /// hold that promotion's formatted figures.
        /// </summary>
        private bool _isCellaRaggruppataAssortimento;
        private string _articoliDiversiNecessari;
        private string _articoliDiversiInseriti;
        private string _scontiAssortimento;
        private string _valoreTotaleAssortimento;
        private bool _isApplicata;
        private string _labelCodiceArticoloNuovo;
        private string _labelUMArticoloNuovo;
        private string _labelDescrizioneArticoloNuovo;
        private bool _isVisualizzaDataConsegna;
        private string _descrizioneAggiuntivaRiga;
        private string _labelDescrizioneAggiuntivaRiga;
        private bool _isActiveModificaMultipla;
        private bool _isRowChecked;
        #endregion

        /// <summary>
        /// Passes null as the fourth base argument. The order is flags, number label, new-article
        /// data, then commands, so the commands are the last members assigned.
        /// </summary>
        public RigaOrdineCarrelloViewModel(RigaOrdine rigaOrdine, String descrizioneMarca, Boolean isActiveModificaMultipla,Boolean isVisualizzaDataConsegna, Boolean isOrdineDiReso,Guid conversationId) : base(rigaOrdine, descrizioneMarca, isOrdineDiReso,null,conversationId)
        {
            IsActiveModificaMultipla = isActiveModificaMultipla;
            IsVisualizzaDataConsegna = isVisualizzaDataConsegna;

            // The translated label and IdRiga joined by one space; with IdRiga 3 this gives
            // "<label> 3".
            NumeroRiga = $"{TranslateHelper.GetLabel("RigaOrdineCarrello.NumeroRiga")} {RigaOrdine.IdRiga}";            
            IsRigaOrdineFigliaVarianti = rigaOrdine.art.IsArticoloFiglioVarianti();
            if (!String.IsNullOrEmpty(rigaOrdine.Nota))
            {
                IsVisibilePulisciNota = true;
            }
            // For new-article lines this copies the external data and overwrites both prices on
            // RigaOrdine before any command exists.
            LoadArticoloNuovo();
            #region CommandChangeAndShowTagliaColorexNewarticle

            // Does nothing for lines used to code new articles; otherwise it calls
            // SendSelezionaCella(false) and asks the subscriber to open the size/colour editor for
            // this line.
            TagliaColoreCommand = new Command(() =>
            {
                if (!RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    SendSelezionaCella(false);

                    MessagingCenter.Send<RigaOrdine>(RigaOrdine,
                        $"OpenCarrelloTagliaColore_{ConversationId}");
                }

            });

            #endregion

            #region CommandShowDeleteRigaOrdine

            // The parameter is cast straight to SwipeEventArgs, so any other argument type throws
            // InvalidCastException. A left swipe shows the delete button; every other direction,
            // up and down included, hides it. Only left and right swipes call
            // SendSelezionaCella(false).
            ShowEliminaCommand = new Command(e =>
            {
                var args = (SwipeEventArgs) e;
                if (args.Direction == Direction.Right || args.Direction == Direction.Left)
                    SendSelezionaCella(false);
                IsEliminaVisible =
                    args.Direction == Direction.Left
                        ? true
                        : false;
            });
            #endregion

            #region CommandOpenEditPromoCommand

            // SendSelezionaCella(false) runs even when the guard below stops the message.
            SetPromoCommand = new Command(() =>
            {
                SendSelezionaCella(false);

                // Promotions stay closed for lines with extra descriptions and for new-article
                // lines.
                if (!RigaOrdine.IsRigaConDescrizioniAggiuntive && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    MessagingCenter.Send<RigaOrdine>(RigaOrdine,
                        $"OpenCarrelloPromozioni_{ConversationId}");
                }
            });
            #endregion

            #region CommandPulisciNotaRiga
            // The message name is "PulisciNotaRigaReso" with the conversation id appended and no
            // separator, so a subscriber must build the name the same way. Unlike the other
            // commands, this one does not call SendSelezionaCella.
            PulisciNotaCommand = new Command(() =>
            {
                MessagingCenter.Send<RigaOrdine>(RigaOrdine, $"PulisciNotaRigaReso{ConversationId}");
            });
            #endregion

            #region CommandOpenDetailAssortimento
            OpenDettaglioAssortimentoCommand = new Command(() =>
            {
                SendSelezionaCella(false);
                MessagingCenter.Send<RigaOrdine>(RigaOrdine, $"OpenCarrelloPromozioniAssortimento_{ConversationId}");
            });
            #endregion
        }
        
        public Command PulisciNotaCommand { get; private set; }

        /// <summary>
        /// Raises PropertyChanged only when the value really changes. Most other setters in this
        /// class raise it on every assignment.
        /// </summary>
        public bool IsVisibilePulisciNota
        {
            get { return _isVisibilePulisciNota; }
            set
            {
                if (_isVisibilePulisciNota != value)
                {
                    _isVisibilePulisciNota = value;
                    RaisePropertyChanged("IsVisibilePulisciNota");
                }
            }
        }
        public Command ShowEliminaCommand { get; private set; }
        /// <summary>
        /// Public setter; the shown class only clears it in Dispose.
        /// </summary>
        public Command EliminaCommand { get; set; }
        public Command TapCellaRigaOrdine { get; set; }
        public String NumeroRiga { get; private set; }
        public Boolean IsRigaOrdineFigliaVarianti { get; private set; }
        
        public Boolean IsEliminaVisible
        {
            get
            {
                return _isEliminaVisible;
            }
            set
            {
                if (_isEliminaVisible != value)
                {
                    _isEliminaVisible = value;
                    RaisePropertyChanged("IsEliminaVisible");
                }
            }
        }

        /// <summary>
        /// Besides its own notification, raises IsPromoApplicataSuRiga, which is derived from this
        /// value. A non-null promotion gives black text on lime green; null gives white text on
        /// red.
        /// </summary>
        public RigaPromozioneXVisualizzazione PromoApplicata
        {
            get { return _promoApplicata; }
            set
            {
                _promoApplicata = value;
                RaisePropertyChanged("PromoApplicata");
                RaisePropertyChanged("IsPromoApplicataSuRiga");
                TextColorPromo = _promoApplicata != null
                    ? Color.Black
                    : Color.White;
                this.BackgroundColorPromo = _promoApplicata != null? Color.LimeGreen : Color.Red;
            }
        }

        public Boolean IsPromoApplicataSuRiga { get { return PromoApplicata != null; } }

        public FormattedString LabelInfoPromozione
        {
            get { return _labelInfoPromozione; }
            set
            {
                _labelInfoPromozione = value;
                RaisePropertyChanged("LabelInfoPromozione");
            }
        }
        public String LabelInfoFineValidita
        {
            get { return _labelInfoFineValidita; }
            set
            {
                _labelInfoFineValidita = value;
                RaisePropertyChanged("LabelInfoFineValidita");
            }
        }
        
        public Color TextColorPromo
        {
            get { return _textColorPromo; }
            set
            {
                _textColorPromo = value;
                RaisePropertyChanged("TextColorPromo");
            }
        }

        public Color BackgroundColorPromo
        {
            get { return _backgroundColorPromo; }
            set
            {
                _backgroundColorPromo = value;
                RaisePropertyChanged("BackgroundColorPromo");
            }
        }

        public Articolo ArticoloOmaggio
        {
            get { return _articoloOmaggio; }
            set
            {
                _articoloOmaggio = value;
                RaisePropertyChanged("ArticoloOmaggio");
                RaisePropertyChanged("DescrizioneArticoloOmaggio");
            }
        }

        public Decimal QuantitaOmaggio
        {
            get { return _quantitaOmaggio; }
            set
            {
                _quantitaOmaggio = value;
                RaisePropertyChanged("QuantitaOmaggio");
            }
        }

        /// <summary>
        /// A null ArticoloOmaggio makes both parts empty, so the result is " - " and not null.
        /// </summary>
        public string DescrizioneArticoloOmaggio { get { return ArticoloOmaggio?.Codice + " - " + ArticoloOmaggio?.Descrizione; } }

        /// <summary>
        /// The base call runs first, and all the work below depends on IsRigaPromozionabile after
        /// it. When no promotion is found, only the size/colour branch further down can change
        /// anything.
        /// </summary>
        public override void LoadPromozioneRigaOrdine(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili)
        {
            base.LoadPromozioneRigaOrdine(testataOrdine, promozioniDisponibili, articoliInPromozioneDisponibili);
            if (IsRigaPromozionabile)
            {
                // Assigning through the property also sets the colours, so the colour change
                // happens even when the result is null.
                PromoApplicata = GestioneListino.GetRigaPromozioneFromIdPromozione(Ambiente.ambienteCorrente, testataOrdine, RigaOrdine);
                if (PromoApplicata != null)
                {
                    // The FormattedString is built and assigned on the main thread, so
                    // LabelInfoPromozione may change after this method returns. The other labels
                    // are set on the calling thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LabelInfoPromozione = new FormattedString();
                        LabelInfoPromozione.Spans.Add(new Span { Text = PromoApplicata.testata.Codice, TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Bold });
                        LabelInfoPromozione.Spans.Add(new Span { Text = "  -  " + PromoApplicata.testata.Descrizione, TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.None });
                    });
                    // DataFineValidita may be missing; the date part of the label is then left
                    // empty.
                    LabelInfoFineValidita = TranslateHelper.GetLabel("CellPromozioni.FineValidita") + "    " + PromoApplicata.testata.DataFineValidita?.ToString("dd/MM/yyyy");
                    // All three quantity or free-item promotion types look up the free article,
                    // but each gets its quantity from a different source.
                    if (PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.RigaPromozioneQuantita ||
                        PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.RigaPromozioneQuantitaEsclusiva ||
                        PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.PromozioneRigaArticoloOmaggio)
                    {
                        ArticoloOmaggio = GestioneDocumento.GetArticoloOmaggioFromPromozione(Ambiente.ambienteCorrente, RigaOrdine, PromoApplicata);
                        if (PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.PromozioneRigaArticoloOmaggio)
                        {
                            QuantitaOmaggio = GestioneDocumento.GetQuantitaOmaggioXPromozione(Ambiente.ambienteCorrente, RigaOrdine, testataOrdine, PromoApplicata, null);
                        }
                        else
                        {
                            // When no free child line exists, the quantity falls back to 0.
                            QuantitaOmaggio = GestioneDocumento.GetFigliaOmaggioDaPromozione(Ambiente.ambienteCorrente, testataOrdine, RigaOrdine)?.QuantitaImputata ?? 0;
                        }
                    }

                    if (PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.PromozioneAssortimento)
                    {
                        LoadDatiPromoAssortimento(testataOrdine, PromoApplicata);
                    }
                }
                else if (RigaOrdine.listaRigheTagliaColore != null)
                {
                    // Sub-rows with no promotion: the text turns green if at least one size/colour
                    // sub-row has a promotion code and red otherwise. The background is left
                    // unchanged.
                    TextColorPromo = RigaOrdine.listaRigheTagliaColore.Any(i => Login.BraneLio.Entity.Utility.IsCodiceValorizzato(i.CodicePromozione)) ? Color.Green : Color.Red;
                }
            }
        }

        #region API

        /* *************************************************************************************** */
        /*                                       Dettaglio Assortimento                            */
        /* *************************************************************************************** */
        public Command OpenDettaglioAssortimentoCommand { get; set; }

        /// <summary>
        /// Rows that GetRighe returns for this line's IdRiga. Dispose clears the list itself, which
        /// also empties it for anyone else holding a reference to it.
        /// </summary>
        public List<RigaOrdine> RigheAssortimento { get; set; }

        public Boolean IsCellaRaggruppataAssortimento
        {
            get { return _isCellaRaggruppataAssortimento; }
            set
            {
                _isCellaRaggruppataAssortimento = value;
                RaisePropertyChanged("IsCellaRaggruppataAssortimento");
            }
        }
        
        public String ArticoliDiversiNecessari
        {
            get { return _articoliDiversiNecessari; }
            set
            {
                _articoliDiversiNecessari = value;
                RaisePropertyChanged("ArticoliDiversiNecessari");
            }
        }

        public String ArticoliDiversiInseriti
        {
            get { return _articoliDiversiInseriti; }
            set
            {
                _articoliDiversiInseriti = value;
                RaisePropertyChanged("ArticoliDiversiInseriti");
            }
        }

        public String ScontiAssortimento
        {
            get { return _scontiAssortimento; }
            set
            {
                _scontiAssortimento = value;
                RaisePropertyChanged("ScontiAssortimento");
            }
        }

        public String ValoreTotaleAssortimento
        {
            get { return _valoreTotaleAssortimento; }
            set
            {
                _valoreTotaleAssortimento = value;
                RaisePropertyChanged("ValoreTotaleAssortimento");
            }
        }
        
        public Boolean IsApplicata
        {
            get { return _isApplicata; }
            set
            {
                _isApplicata = value;
                RaisePropertyChanged("IsApplicata");
            }
        }
        
        /// <summary>
        /// Loads the rows grouped with this line and asks GestioneDocumento whether the assortment
        /// promotion applies. That call also returns, through out parameters, the number of
        /// different articles required, the number entered and the total value.
        /// </summary>
        private void LoadDatiPromoAssortimento(TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            RigheAssortimento = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente,
                testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione,
                testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, 0,
                false, null, null, RigaOrdine.IdRiga, true);
            // A null or empty result sets nothing here, so any earlier assortment values stay in
            // place.
            if (RigheAssortimento?.Any() == true)
            {
                IsCellaRaggruppataAssortimento = true;
                ScontiAssortimento = rigaPromozione.riga.GrigliaScontiAsString;
                int quantitaNecessariaOfferta;
                int quantitaInseritaOfferta;
                decimal valoreTotaleOfferta;
                IsApplicata = GestioneDocumento.IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(Ambiente.ambienteCorrente, testataOrdine, rigaPromozione,
                    RigaOrdine, RigheAssortimento, out quantitaNecessariaOfferta, out quantitaInseritaOfferta, out valoreTotaleOfferta);
                // The "#,0" format uses group separators and no decimals; for example 1234 becomes
                // "1,234" under an English culture. The separators depend on the current culture.
                ArticoliDiversiNecessari = quantitaNecessariaOfferta.ToString("#,0");
                ArticoliDiversiInseriti = quantitaInseritaOfferta.ToString("#,0");
                // Two fixed decimals; for example 1234.5 becomes "1,234.50" under an English
                // culture.
                ValoreTotaleAssortimento = valoreTotaleOfferta.ToString("#,0.00");
            }
        }
        #endregion

        #region Nuovo Articolo        
        public Command ShowNuovoArticoloCommand { get; set; }

        public string LabelCodiceArticoloNuovo
        {
            get { return _labelCodiceArticoloNuovo; }
            set
            {
                _labelCodiceArticoloNuovo = value;
                RaisePropertyChanged("LabelCodiceArticoloNuovo");
            }
        }

        public string LabelUMArticoloNuovo
        {
            get { return _labelUMArticoloNuovo; }
            set
            {
                _labelUMArticoloNuovo = value;
                RaisePropertyChanged("LabelUMArticoloNuovo");
            }
        }

        public string LabelDescrizioneArticoloNuovo
        {
            get { return _labelDescrizioneArticoloNuovo; }
            set
            {
                _labelDescrizioneArticoloNuovo = value;
                RaisePropertyChanged("LabelDescrizioneArticoloNuovo");
            }
        }

        /// <summary>
        /// Runs only for new-article lines that have a reference row. It copies code, description
        /// and UM into the labels and writes PrezzoVendita into both the standard and the imputed
        /// price. A second call writes the same values again.
        /// </summary>
        public void LoadArticoloNuovo()
        {
            if (RigaOrdine.art.IsUsatoXCodificaNuoviArticoli && RigaOrdine.RigaNuovoArticoloRiferimento != null)
            {
                LabelCodiceArticoloNuovo = RigaOrdine.RigaNuovoArticoloRiferimento.CodiceArticoloEsterno;
                LabelDescrizioneArticoloNuovo = RigaOrdine.RigaNuovoArticoloRiferimento.DescrizioneArticoloEsterna;
                LabelUMArticoloNuovo = RigaOrdine.RigaNuovoArticoloRiferimento.UM;
                RigaOrdine.PrezzaturaStandard.PrezzoInValuta = RigaOrdine.RigaNuovoArticoloRiferimento.PrezzoVendita;
                RigaOrdine.PrezzaturaImputata.PrezzoInValuta = RigaOrdine.RigaNuovoArticoloRiferimento.PrezzoVendita;
            }
        }
        #endregion

        public Command ChangeDataConsegnaRigaCommand { get; set; }

        public Boolean IsVisualizzaDataConsegna
        {
            get { return _isVisualizzaDataConsegna; }
            set
            {
                _isVisualizzaDataConsegna = value;
                RaisePropertyChanged("IsVisualizzaDataConsegna");
            }
        }

        public string DescrizioneAggiuntivaRiga
        {
            get { return _descrizioneAggiuntivaRiga; }
            set
            {
                _descrizioneAggiuntivaRiga = value;
                RaisePropertyChanged("DescrizioneAggiuntivaRiga");
            }
        }

        public string LabelDescrizioneAggiuntivaRiga
        {
            get { return _labelDescrizioneAggiuntivaRiga; }
            set
            {
                _labelDescrizioneAggiuntivaRiga = value;
                RaisePropertyChanged("LabelDescrizioneAggiuntivaRiga");
            }
        }

        /// <summary>
        /// Reads the extra descriptions from the data layer, with -1 as the last argument, for this
        /// line of the given order. A type "B" entry is treated as a barcode and not as a
        /// description. Otherwise the entries are joined with no separator, "O" entries for
        /// free-item lines and "D" entries for all others; for example "ab" and "cd" give "abcd".
        /// </summary>
        public void LoadDescrizioneAggiuntiva(TestataOrdine testataOrdine)
        {
            if (RigaOrdine.IsRigaConDescrizioniAggiuntive)
            {
                RigaOrdine.DescrizioniAggiuntive = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(testataOrdine.IsDefinitivoOProvvisorio,
                    testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo,RigaOrdine.IdRiga, -1);
                // One "B" entry anywhere in the list is enough, even if "D" or "O" entries are
                // there too.
                if (RigaOrdine.DescrizioniAggiuntive.Any(i => i.TipoDescrizioneAggiuntiva=="B"))
                {
                    // Clearing the flag and the list means the line no longer counts as having
                    // extra descriptions, so the SetPromoCommand guard no longer blocks it.
                    RigaOrdine.IsRigaConDescrizioniAggiuntive = false;
                    // Takes the first entry of type "B".
                    RigaOrdine.art.CodiceBarcode = RigaOrdine.DescrizioniAggiuntive.FirstOrDefault(i => i.TipoDescrizioneAggiuntiva == "B")?.Descrizione;
                    RigaOrdine.DescrizioniAggiuntive = null;
                }
                else
                {
                    if (RigaOrdine.IsRigaOmaggio)
                    {
                        DescrizioneAggiuntivaRiga = String.Join("", RigaOrdine.DescrizioniAggiuntive.Where(i=>i.TipoDescrizioneAggiuntiva=="O").Select(i=>i.Descrizione));

                    }
                    else
                    {
                        DescrizioneAggiuntivaRiga = String.Join("", RigaOrdine.DescrizioniAggiuntive.Where(i=>i.TipoDescrizioneAggiuntiva=="D").Select(i=>i.Descrizione));
                    }
                    // The label key depends on IsRigaOmaggio and matches the description type
                    // chosen above.
                    LabelDescrizioneAggiuntivaRiga = RigaOrdine == null? String.Empty : TranslateHelper.GetLabel("RigaOrdineCarrello", RigaOrdine.IsRigaOmaggio? "MotivoDellOmaggio" : "DescrizioneAggiuntiva");
                }
            }
        }

        /// <summary>
        /// Applies a list supplied by the caller without calling the data layer, and it does not
        /// check for type "B" entries.
        /// </summary>
        public void LoadDescrizioneAggiuntiva(List<RigaDescrizioneAggiuntiva> descrizioniAggiuntive)
        {
            if (descrizioniAggiuntive != null && descrizioniAggiuntive.Any())
            {
                // A non-empty list marks the line as having extra descriptions, and that blocks
                // SetPromoCommand.
                RigaOrdine.IsRigaConDescrizioniAggiuntive = true;
                RigaOrdine.DescrizioniAggiuntive = descrizioniAggiuntive;
                if (RigaOrdine.IsRigaOmaggio)
                {
                    DescrizioneAggiuntivaRiga = String.Join("", RigaOrdine.DescrizioniAggiuntive.Where(i => i.TipoDescrizioneAggiuntiva == "O").Select(i => i.Descrizione));
                }
                else
                {
                    DescrizioneAggiuntivaRiga = String.Join("", RigaOrdine.DescrizioniAggiuntive.Where(i => i.TipoDescrizioneAggiuntiva == "D").Select(i => i.Descrizione));
                }
                LabelDescrizioneAggiuntivaRiga = RigaOrdine == null ? String.Empty : TranslateHelper.GetLabel("RigaOrdineCarrello", RigaOrdine.IsRigaOmaggio ? "MotivoDellOmaggio" : "DescrizioneAggiuntiva");
            }
            else
            {
                // A null or empty list clears the flag and the list, but DescrizioneAggiuntivaRiga
                // and its label keep their old values.
                RigaOrdine.IsRigaConDescrizioniAggiuntive = false;
                RigaOrdine.DescrizioniAggiuntive = null;
            }
        }

        public Boolean IsActiveModificaMultipla
        {
            get { return _isActiveModificaMultipla; }
            set
            {
                _isActiveModificaMultipla = value;
                RaisePropertyChanged("IsActiveModificaMultipla");
            }
        }

        public Boolean IsRowChecked
        {
            get { return _isRowChecked; }
            set
            {
                _isRowChecked = value;
                RaisePropertyChanged("IsRowChecked");
            }
        }

        /// <summary>
        /// The base cleanup runs first. PromoApplicata is cleared through its setter, so it still
        /// raises notifications and resets the colours to white on red.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            PulisciNotaCommand = null;
            ShowEliminaCommand = null;
            EliminaCommand = null;
            TapCellaRigaOrdine = null;
            PromoApplicata = null;
            LabelInfoPromozione = null;
            ArticoloOmaggio = null;
            OpenDettaglioAssortimentoCommand = null;
            ShowNuovoArticoloCommand = null;
            ChangeDataConsegnaRigaCommand = null;
            
            if (RigheAssortimento != null)
            {
                RigheAssortimento.Clear();
                RigheAssortimento = null;

            }
        }

        public bool? RigaOrdineNonVisibile { get; set; }

        private CarrelloViewModel _carrelloModel;
        /// <summary>
        /// The first read after construction, or after the property is set to null, creates a
        /// CarrelloViewModel. Its collection initializer adds this row to the CartItems collection
        /// that the new model already holds, so CartItems must not be null after construction. A
        /// value that is set replaces the cached model.
        /// </summary>
        public CarrelloViewModel CarrelloModel
        {
            get => _carrelloModel ?? (_carrelloModel = new CarrelloViewModel { CartItems = { this } });
            set => _carrelloModel = value;
        }
    }
}
