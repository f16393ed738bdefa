/*
 * Lets the user edit one order line through two sub-panels: a size/colour grid, built only when
 * the article is managed by sizes or colours, and a promotions panel, which is always built. The
 * constructor clones the incoming line into RigaOrdineAppoggio and picks which panel starts
 * active. When a panel raises PropertyChanged for "ValoreRiga", the handler copies that panel's
 * line and display values back and rechecks promotions through ControllaPromoApplicabili.
 * AggiornaVisibilitaConferma from either panel reruns SetConferma, which decides which of the
 * confirm and add-to-cart buttons show. Confirm, AggiungiAlCarrello and the switch to promotions
 * first rebuild the per-size/colour child lines from the grid, then notify the host or the
 * promotions panel.
 */
#region IMPORT
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio;
using Login.BraneLio.Entity;
using System.Linq;
using System.Xml.Serialization;
using Login.BraneLio.BLL;
using BraneLio.Forms.UtilityMvvm.PopUp;
using GalaSoft.MvvmLight.Views;
using System.Collections.Concurrent;
#endregion

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
    /// <summary>
    /// The edited line, with its rebuilt child lines, is exposed through the public
    /// RigaOrdineAppoggio property when ConfirmPressed or AggiungiAlCarrelloPressed fire; this
    /// class itself neither saves nor discards it.
    /// </summary>
    public class GestionePannelloTagliaColoreEPromoViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region EVENT
        /// <summary>
        /// Close raises this event and does nothing else; Confirm and AggiungiAlCarrello raise the
        /// next two events only after rebuilding the child lines.
        /// </summary>
        public event EventHandler<EventArgs> ClosePressed;
        public event EventHandler<EventArgs> ConfirmPressed;
        public event EventHandler<EventArgs> AggiungiAlCarrelloPressed;
        public event EventHandler<UtilityMvvm.CustomEventArgs.NewValueEventArgs> PiuPressed;
        public event EventHandler<UtilityMvvm.CustomEventArgs.NewValueEventArgs> MenoPressed;
        #endregion EVENT

        public bool IsInitialized { get; set; }

        #region CONSTRUCTOR
        /// <summary>
        /// Passed unchanged to both sub-panels.
        /// </summary>
        Guid _conversationId;
        TestataOrdine _testataOrdine;
        bool _isGestioneRicerca;
        bool _isAggiutaPromoDiretta;
        /// <summary>
        /// Handed to the promotions panel together with the search-mode flag; this class does not
        /// read it otherwise.
        /// </summary>
        List<RigaOrdine> _listaRigheRicerca;
        public RigaPromozioneXVisualizzazione _rigaPromoApplicata;
        /// <summary>
        /// Replaced on every ControllaPromoApplicabili call with the promotion rows for the current
        /// article; when the lookup returns null, the promotion label and style keep their previous
        /// values.
        /// </summary>
        public List<RigaPromozioneXVisualizzazione> listaRighePromo;
        public GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine testatOrdine, RigaOrdine rigaOrdine, List<RigaOrdine> listaRigheRicerca, bool isGestioneRicerca, bool isAggiuntaPromoDiretta, bool isDaPromo, Guid conversationId)
        {
            _conversationId = conversationId;
            _testataOrdine = testatOrdine;
            _isGestioneRicerca = isGestioneRicerca;
            _isAggiutaPromoDiretta = isAggiuntaPromoDiretta;
            _listaRigheRicerca = listaRigheRicerca;
            // Both panels receive this clone rather than the caller's line, and later edits
            // replace it with further clones.
            RigaOrdineAppoggio = rigaOrdine.Clone() as RigaOrdine;
            // The initial line value is quantity times net display price, so quantity 3 and price
            // 12.50 show the string of 37.50 until a panel reports a new value.
            ValoreRiga = (RigaOrdineAppoggio.QuantitaImputata * RigaOrdineAppoggio.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString();
            QuantitaImputata = RigaOrdineAppoggio.QuantitaImputata.ToString();
            // This flag is read from the article of the line passed in, and it is set only here.
            IsVisibileGestioneTagliaEColore = rigaOrdine.art.IsGestitoAColori || rigaOrdine.art.IsGestitoATaglie;

            // When the article has neither sizes nor colours, PannelloTagliaEColore stays null,
            // and the later null checks rely on that.
            if (IsVisibileGestioneTagliaEColore)
            {
                PannelloTagliaEColore = new PannelloTagliaColoreViewModel(_testataOrdine, RigaOrdineAppoggio, _conversationId);
                PannelloPromozioni = new Promozioni.PannelloPromozioniViewModel(_testataOrdine, RigaOrdineAppoggio, _listaRigheRicerca, _isGestioneRicerca, _isAggiutaPromoDiretta, _conversationId);
            }
            else
            {
                PannelloPromozioni = new Promozioni.PannelloPromozioniViewModel(_testataOrdine, RigaOrdineAppoggio, _listaRigheRicerca, _isGestioneRicerca, _isAggiutaPromoDiretta, _conversationId);
            }

            // Without sizes or colours there is no size/colour panel, so the promotions panel is
            // the active one, as when coming from a promotion.
            if (isDaPromo || !IsVisibileGestioneTagliaEColore)
            {
                // LabelQuantita is always copied from whichever panel is active, so the header
                // matches the panel on screen.
                IsActivePannelloTagliaEColore = false;
                IsActivePannelloPromozioni = true;
                LabelQuantita = PannelloPromozioni?.LabelQuantita;
            }
            else
            {
                IsActivePannelloTagliaEColore = true;
                IsActivePannelloPromozioni = false;
                LabelQuantita = PannelloTagliaEColore?.LabelQuantita;
            }
            // Evaluated once at construction and never recomputed when quantities or promotions
            // change.
            IsAttivaPromoSuRiga = GestioneDocumento.IsRigaOrdinePromozionabileRicerca(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdineAppoggio, null, null, false);
            // Must run after the panels exist, because it reads the grid cells and sets the
            // promotion text and style before the first display.
            ControllaPromoApplicabili();

            // Hands the current working line to the grid, so changes made in the promotions panel
            // carry over. It relies on PannelloTagliaEColore existing, which is the case only for
            // size/colour articles.
            ShowPannelloTagliaEColore = new Command(() =>
            {
                IsActivePannelloTagliaEColore = true;
                IsActivePannelloPromozioni = false;
                PannelloTagliaEColore.RigaOrdine = RigaOrdineAppoggio;
                LabelQuantita = PannelloTagliaEColore.LabelQuantita;
            });

            // Rebuilds the child lines before showing promotions, so PrepareListaPromozioni
            // evaluates the quantities currently entered in the grid.
            ShowPannelloPromozioni = new Command(() =>
            {
                IsActivePannelloTagliaEColore = false;
                IsActivePannelloPromozioni = true;
                LabelQuantita = PannelloPromozioni.LabelQuantita;

                if (PannelloTagliaEColore != null)
                {
                    // Builds one child line per grid cell with a nonzero quantity. Each child has
                    // IdRiga 0, points back through IdRigaDiRiferimento to the working line, has
                    // no children of its own, and takes the cell quantity. It keeps only the size
                    // code or only the colour code, with the other set to "0". For example, sizes
                    // S=2, M=0 and L=1 give two children, S with 2 and L with 1. The list is
                    // replaced, not appended to, so repeated runs never duplicate children.
                    RigaOrdineAppoggio.listaRigheTagliaColore = new List<RigaOrdine>();
                    foreach (CellTagliaColoreViewModel tc in PannelloTagliaEColore.ListaTaglieColori.Where(tc => tc.Quantity != 0))
                    {
                        RigaOrdine clone = RigaOrdineAppoggio.Clone() as RigaOrdine;
                        clone.IdRiga = 0;
                        clone.IdRigaDiRiferimento = RigaOrdineAppoggio.IdRiga;
                        clone.listaRigheTagliaColore = null;
                        clone.QuantitaImputata = tc.Quantity;
                        if (tc.IsGestioneTaglia)
                        {
                            clone.CodiceTaglia = tc.Codice;
                            clone.CodiceColore = "0";
                        }
                        else
                        {
                            clone.CodiceColore = tc.Codice;
                            clone.CodiceTaglia = "0";
                        }
                        RigaOrdineAppoggio.listaRigheTagliaColore.Add(clone);
                    }

                }
                // Receives the working line together with the children just built.
                PannelloPromozioni.PrepareListaPromozioni(RigaOrdineAppoggio);
            });

            Close = new Command(() =>
            {
                ClosePressed?.Invoke(this, new EventArgs());
            });

            // Without the grid, listaRigheTagliaColore is left as it was before ConfirmPressed
            // fires.
            Confirm = new Command(() =>
            {
                if (IsVisibileGestioneTagliaEColore)
                {
                    // Same child-line rebuild as when switching to promotions, so the host
                    // receives children that match the grid at the moment of confirming.
                    RigaOrdineAppoggio.listaRigheTagliaColore = new List<RigaOrdine>();
                    foreach (CellTagliaColoreViewModel tc in PannelloTagliaEColore.ListaTaglieColori.Where(tc => tc.Quantity != 0))
                    {
                        RigaOrdine clone = RigaOrdineAppoggio.Clone() as RigaOrdine;
                        clone.IdRiga = 0;
                        clone.IdRigaDiRiferimento = RigaOrdineAppoggio.IdRiga;
                        clone.listaRigheTagliaColore = null;
                        clone.QuantitaImputata = tc.Quantity;
                        if (tc.IsGestioneTaglia)
                        {
                            clone.CodiceTaglia = tc.Codice;
                            clone.CodiceColore = "0";
                        }
                        else
                        {
                            clone.CodiceColore = tc.Codice;
                            clone.CodiceTaglia = "0";
                        }
                        RigaOrdineAppoggio.listaRigheTagliaColore.Add(clone);
                    }
                }
                ConfirmPressed?.Invoke(this, new EventArgs());
            });

            // Same flow as Confirm, but it raises the add-to-cart event; SetConferma decides which
            // of the two buttons is visible.
            AggiungiAlCarrello = new Command(() =>
            {
                if (IsVisibileGestioneTagliaEColore)
                {
                    // Children are rebuilt from the grid in the same way as for Confirm.
                    RigaOrdineAppoggio.listaRigheTagliaColore = new List<RigaOrdine>();
                    foreach (CellTagliaColoreViewModel tc in PannelloTagliaEColore.ListaTaglieColori.Where(tc => tc.Quantity != 0))
                    {
                        RigaOrdine clone = RigaOrdineAppoggio.Clone() as RigaOrdine;
                        clone.IdRiga = 0;
                        clone.IdRigaDiRiferimento = RigaOrdineAppoggio.IdRiga;
                        clone.listaRigheTagliaColore = null;
                        clone.QuantitaImputata = tc.Quantity;
                        if (tc.IsGestioneTaglia)
                        {
                            clone.CodiceTaglia = tc.Codice;
                            clone.CodiceColore = "0";
                        }
                        else
                        {
                            clone.CodiceColore = tc.Codice;
                            clone.CodiceTaglia = "0";
                        }
                        RigaOrdineAppoggio.listaRigheTagliaColore.Add(clone);
                    }
                }
                AggiungiAlCarrelloPressed?.Invoke(this, new EventArgs());
            });

            // Either panel can change the quantity or the promotion, so both must be able to
            // trigger a recheck of the button visibility.
            if (IsVisibileGestioneTagliaEColore)
            {
                PannelloTagliaEColore.AggiornaVisibilitaConferma += (sender, e) => SetConferma();
                PannelloPromozioni.AggiornaVisibilitaConferma += (sender, e) => SetConferma();
            }
            else
            {
                PannelloPromozioni.AggiornaVisibilitaConferma += (sender, e) => SetConferma();
            }

            // The initial call needs both panels already built, because SetConferma reads the
            // active panel's line and the promotions panel's original promotion fields.
            SetConferma();

            ShowImgArticolo = new Command
            (
                () =>
                {
                    // Opens the media popup for the article of the current working line, passing
                    // the sizes 700 and 500.
                    PopUpManager.OpenFileMultimedialePopUp(RigaOrdineAppoggio.art, 700, 500);
                }
            );

            // PannelloTagliaEColore is non-null exactly when IsVisibileGestioneTagliaEColore was
            // true, so this handler is attached only when the grid exists.
            if (IsVisibileGestioneTagliaEColore || PannelloTagliaEColore != null)
            {
                PannelloTagliaEColore.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "ValoreRiga")
                    {
                        // The working line becomes a fresh clone of the grid's line, so earlier
                        // references to RigaOrdineAppoggio no longer follow the edits.
                        RigaOrdineAppoggio = PannelloTagliaEColore.RigaOrdine.Clone() as RigaOrdine;
                        ValoreRiga = PannelloTagliaEColore.ValoreRiga.ToString();
                        ImmagineDisponibilita = PannelloTagliaEColore.ImmagineDisponibilita;
                        IsSemaforoDisponibilitaVisible = PannelloTagliaEColore.IsSemaforoDisponibilitaVisible;
                        IsDisponibilitaVisible = PannelloTagliaEColore.IsDisponibilitaVisible;
                        IsScontoAttivo = PannelloTagliaEColore.IsScontoAttivo;
                        LabelQuantita = PannelloTagliaEColore.LabelQuantita;
                        // The quantity text comes from the promotions panel's line, not from the
                        // grid's line.
                        QuantitaImputata = PannelloPromozioni.RigaOrdine.QuantitaImputata.ToString();
                        // Rechecks promotions after the new line is in place, which also rebuilds
                        // the children from the grid.
                        ControllaPromoApplicabili();
                    }

                };
            }
            // PannelloPromozioni is built on both constructor paths, so this handler is always
            // attached.
            if (IsAttivaPromoSuRiga || PannelloPromozioni != null)
            {
                PannelloPromozioni.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "ValoreRiga")
                    {
                        // Mirrors the grid handler but leaves ImmagineDisponibilita untouched,
                        // since only the grid supplies the availability image.
                        RigaOrdineAppoggio = PannelloPromozioni.RigaOrdine.Clone() as RigaOrdine;
                        ValoreRiga = PannelloPromozioni.ValoreRiga.ToString();
                        IsSemaforoDisponibilitaVisible = PannelloPromozioni.IsSemaforoDisponibilitaVisible;
                        IsDisponibilitaVisible = PannelloPromozioni.IsDisponibilitaVisible;
                        IsScontoAttivo = PannelloPromozioni.IsScontoAttivo;
                        LabelQuantita = PannelloPromozioni.LabelQuantita;
                        QuantitaImputata = PannelloPromozioni.RigaOrdine.QuantitaImputata.ToString();
                        ControllaPromoApplicabili();
                    }

                };
            }

            // Plus and minus always act on the promotions panel, whichever panel is active; the
            // new value comes back through its "ValoreRiga" notification.
            Piu = new Command
            (
                () =>
                {
                    PannelloPromozioni.Piu.Execute(null);
                })
            ;
            Meno = new Command
            (
                () =>
                {
                    PannelloPromozioni.Meno.Execute(null);
                })
            ;

            ImballiCommand = new Command
            (
                () =>
                {
                    PannelloPromozioni.ImballiCommand.Execute(null);
                }
            );

            // Routes the discount command to the active panel; if neither flag is true, nothing
            // runs.
            ChangeScontiCommand = new Command
            (
                () =>
                {
                    if (IsActivePannelloPromozioni)
                        PannelloPromozioni.ScontiCommand.Execute(null);
                    else if (IsActivePannelloTagliaEColore)
                        PannelloTagliaEColore.ChangeScontiCommand.Execute(null);
                }
            );

            // Forwarded unchanged to the promotions panel.
            SelectingRigaOrdine = new Command
            (
                () =>
                {
                    PannelloPromozioni.SelectingRigaOrdine.Execute(null);
                }
            );
        }
        #endregion CONSTRUCTOR

        #region PROPERTY
        public ObservableCollection<CellTagliaColoreViewModel> ListaTaglieColori { get; set; } = new ObservableCollection<CellTagliaColoreViewModel>();
        public Command ShowPannelloTagliaEColore { get; set; }
        public Command ShowPannelloPromozioni { get; set; }

        public Command Confirm { get; set; }
        public Command Close { get; set; }
        public Command AggiungiAlCarrello { get; set; }
        public Command ShowImgArticolo { get; set; }
        public Command Piu { get; set; }
        public Command Meno { get; set; }
        public Command ImballiCommand { get; set; }
        public Command ChangeScontiCommand { get; set; }
        public Command SelectingRigaOrdine { get; set; }

        private PannelloTagliaColoreViewModel _pannelloTagliaEColore;
        public PannelloTagliaColoreViewModel PannelloTagliaEColore
        {
            get { return _pannelloTagliaEColore; }
            set
            {
                _pannelloTagliaEColore = value;
                base.RaisePropertyChanged("PannelloTagliaEColore");
            }
        }

        /// <summary>
        /// The initial true is always overwritten in the constructor.
        /// </summary>
        private bool _isActivePannelloTagliaEColore = true;
        public bool IsActivePannelloTagliaEColore
        {
            get { return _isActivePannelloTagliaEColore; }
            set
            {
                _isActivePannelloTagliaEColore = value;
                base.RaisePropertyChanged("IsActivePannelloTagliaEColore");
            }
        }

        private Promozioni.PannelloPromozioniViewModel _pannelloPromozioni;
        public Promozioni.PannelloPromozioniViewModel PannelloPromozioni
        {
            get { return _pannelloPromozioni; }
            set
            {
                _pannelloPromozioni = value;
                base.RaisePropertyChanged("PannelloPromozioni");
            }
        }

        private bool _isActivePannelloPromozioni;
        public bool IsActivePannelloPromozioni
        {
            get { return _isActivePannelloPromozioni; }
            set
            {
                _isActivePannelloPromozioni = value;
                base.RaisePropertyChanged("IsActivePannelloPromozioni");
            }
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        private bool _isAttivaPromoSuRiga;
        public bool IsAttivaPromoSuRiga
        {
            get { return _isAttivaPromoSuRiga; }
            set
            {
                _isAttivaPromoSuRiga = value;
                base.RaisePropertyChanged("IsAttivaPromoSuRiga");
            }
        }

        private bool _isVisibileGestioneTagliaEColore;
        public bool IsVisibileGestioneTagliaEColore
        {
            get { return _isVisibileGestioneTagliaEColore; }
            set
            {
                _isVisibileGestioneTagliaEColore = value;
                base.RaisePropertyChanged("IsVisibileGestioneTagliaEColore");
            }
        }

        /// <summary>
        /// Set only by SetConferma.
        /// </summary>
        private bool _isConfermaVisible;
        public bool IsConfermaVisible
        {
            get { return _isConfermaVisible; }
            set
            {
                _isConfermaVisible = value;
                base.RaisePropertyChanged("IsConfermaVisible");
            }
        }

        private bool _isAggiungiAlCarrelloVisible;
        public bool IsAggiungiAlCarrelloVisible
        {
            get { return _isAggiungiAlCarrelloVisible; }
            set
            {
                _isAggiungiAlCarrelloVisible = value;
                base.RaisePropertyChanged("IsAggiungiAlCarrelloVisible");
            }
        }

        /// <summary>
        /// Reads the quantity from the active panel's line, then applies rules in order, so later
        /// rules override earlier ones. Each assignment raises PropertyChanged, so bound views also
        /// see the intermediate values. If neither button ends up visible, IsAnnullaButtonAlert is
        /// set.
        /// </summary>
        private void SetConferma()
        {
            decimal qta = 0;
            // If this flag is true, the grid panel exists, because the constructor and
            // ShowPannelloTagliaEColore are the only places that set it to true.
            if (IsActivePannelloTagliaEColore)
            {
                qta = PannelloTagliaEColore.RigaOrdine.QuantitaImputata;
            }
            else
            {
                qta = PannelloPromozioni.RigaOrdine.QuantitaImputata;
            }
            if (RigaOrdineAppoggio.CodicePromozione != null)
            {
                IsAggiungiAlCarrelloVisible = true;
                IsConfermaVisible = false;
            }
            if(IsVisibileGestioneTagliaEColore == false && qta > 0)
            {
                IsConfermaVisible = true;
                IsAggiungiAlCarrelloVisible = false;
            }

                // Existing lines compare the quantity with the minimum packaging from
                // GestioneDocumento, while new lines compare it with zero. A change of both the
                // promotion code and the promotion row id from the panel's original values also
                // enters this block.
                if (qta > (RigaOrdineAppoggio.IdRiga == 0 ? 0 : GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, RigaOrdineAppoggio))
                    || (PannelloPromozioni._promoApplicataOriginal != RigaOrdineAppoggio.CodicePromozione && PannelloPromozioni._idRigaPromoApplicataOriginal != RigaOrdineAppoggio.IdRigaPromozione))
            {
                IsAggiungiAlCarrelloVisible = qta > (RigaOrdineAppoggio.IdRiga == 0 ? 0 : 1) && Utility.IsCodiceValorizzato(RigaOrdineAppoggio.CodicePromozione);
            }

            // Whatever the earlier blocks set, this block assigns both flags in every case, so the
            // visible result follows it. On a new line with quantity 2 and a promotion code, only
            // add-to-cart shows; with no code, only confirm shows. On an existing line,
            // add-to-cart is hidden and confirm needs a quantity of at least 1.
            if (RigaOrdineAppoggio.IdRiga == 0)
            {
                IsConfermaVisible = qta > (RigaOrdineAppoggio.IdRiga == 0 ? 0 : 1) && !Utility.IsCodiceValorizzato(RigaOrdineAppoggio.CodicePromozione);
                IsAggiungiAlCarrelloVisible = qta > (RigaOrdineAppoggio.IdRiga == 0 ? 0 : 1) && Utility.IsCodiceValorizzato(RigaOrdineAppoggio.CodicePromozione);
            }
            else
            {
                IsAggiungiAlCarrelloVisible = false;
                IsConfermaVisible = qta >= (RigaOrdineAppoggio.IdRiga == 0 ? 0 : 1);
            }
            // With quantity 0 on an existing line, for example, both buttons are hidden and this
            // flag becomes true.
            if (IsAggiungiAlCarrelloVisible == false && IsConfermaVisible == false)
            {
                IsAnnullaButtonAlert = true;
            }
            else
            {
                IsAnnullaButtonAlert = false;
            }
        }

		private bool _isAnnullaButtonAlert;
        public bool IsAnnullaButtonAlert
        {
            get { return _isAnnullaButtonAlert; }
            set
            {
                _isAnnullaButtonAlert = value;
                base.RaisePropertyChanged("IsAnnullaButtonAlert");
            }
        }

		/// <summary>
		/// Reassigned with clones from the panels' lines whenever a panel reports "ValoreRiga".
		/// </summary>
		private RigaOrdine _rigaOrdineAppoggio;
        public RigaOrdine RigaOrdineAppoggio
        {
            get { return _rigaOrdineAppoggio; }
            set
            {
                _rigaOrdineAppoggio = value;
                base.RaisePropertyChanged("RigaOrdineAppoggio");
            }
        }

        /// <summary>
        /// Starts as quantity times price, then is replaced by the text of the reporting panel's
        /// ValoreRiga.
        /// </summary>
        private string _valoreRiga;
        public string ValoreRiga
        {
            get { return _valoreRiga; }
            set
            {
                _valoreRiga = value;
                base.RaisePropertyChanged("ValoreRiga");
            }
        }

        private string _labelQuantita;
        public string LabelQuantita
        {
            get { return _labelQuantita; }
            set
            {
                _labelQuantita = value;
                base.RaisePropertyChanged("LabelQuantita");
            }
        }

        private string _immagineDisponibilita;
        public string ImmagineDisponibilita
        {
            get { return _immagineDisponibilita; }
            set
            {
                _immagineDisponibilita = value;
                base.RaisePropertyChanged("ImmagineDisponibilita");
            }
        }

        private bool _isSemaforoDisponibilitaVisible;
        public bool IsSemaforoDisponibilitaVisible
        {
            get { return _isSemaforoDisponibilitaVisible; }
            set
            {
                _isSemaforoDisponibilitaVisible = value;
                base.RaisePropertyChanged("IsSemaforoDisponibilitaVisible");
            }
        }

        private bool _isDisponibilitaVisible;
        public bool IsDisponibilitaVisible
        {
            get { return _isDisponibilitaVisible; }
            set
            {
                _isDisponibilitaVisible = value;
                base.RaisePropertyChanged("IsDisponibilitaVisible");
            }
        }

        private bool _isScontoAttivo;
        public bool IsScontoAttivo
        {
            get { return _isScontoAttivo; }
            set
            {
                _isScontoAttivo = value;
                base.RaisePropertyChanged("IsScontoAttivo");
            }
        }

        private string _testoPromo;
        public string TestoPromo
        {
            get { return _testoPromo; }
            set
            {
                _testoPromo = value;
                base.RaisePropertyChanged("TestoPromo");
            }
        }

        private Color _textColorPromo;
        public Color TextColorPromo
        {
            get { return _textColorPromo; }
            set
            {
                _textColorPromo = value;
                base.RaisePropertyChanged("TextColorPromo");
            }
        }
        /// <summary>
        /// Always filled from the promotions panel's line, even when the grid triggered the update.
        /// </summary>
        private string _quantitaImputata;

        public string QuantitaImputata
        {
            get { return _quantitaImputata; }
            set
            {
                _quantitaImputata = value;
                base.RaisePropertyChanged("QuantitaImputata");
            }
        }

        /// <summary>
        /// Reset and recomputed only when the promotion lookup returns a list; otherwise it keeps
        /// its last value.
        /// </summary>
        public bool IsAlmenoUnaPromozioneApplicabile = false;
        /// <summary>
        /// Fetches the promotion rows for the article, refreshes the grid children so the check
        /// sees the current split, and stops at the first row that GestioneDocumento accepts for
        /// the working line. It then sets one of three states, with a label, a text colour and a
        /// button style. A promotion code already on the line wins over applicability.
        /// </summary>
        public void ControllaPromoApplicabili()
        {
            listaRighePromo = new List<RigaPromozioneXVisualizzazione>();
            listaRighePromo = GestioneListino.GetListaRighePromozione(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdineAppoggio.art, null, false);
                if (listaRighePromo != null)
                {
                    if (PannelloTagliaEColore != null)
                    {
                        // Each call rewrites listaRigheTagliaColore on the working line, including
                        // calls made from the PropertyChanged handlers.
                        RigaOrdineAppoggio.listaRigheTagliaColore = new List<RigaOrdine>();
                        foreach (CellTagliaColoreViewModel tc in PannelloTagliaEColore.ListaTaglieColori.Where(tc => tc.Quantity != 0))
                        {
                            RigaOrdine clone = RigaOrdineAppoggio.Clone() as RigaOrdine;
                            clone.IdRiga = 0;
                            clone.IdRigaDiRiferimento = RigaOrdineAppoggio.IdRiga;
                            clone.listaRigheTagliaColore = null;
                            clone.QuantitaImputata = tc.Quantity;
                            if (tc.IsGestioneTaglia)
                            {
                                clone.CodiceTaglia = tc.Codice;
                                clone.CodiceColore = "0";
                            }
                            else
                            {
                                clone.CodiceColore = tc.Codice;
                                clone.CodiceTaglia = "0";
                            }
                            RigaOrdineAppoggio.listaRigheTagliaColore.Add(clone);
                        }

                    }
                    IsAlmenoUnaPromozioneApplicabile = false;
                    foreach (var riga in listaRighePromo)
                    {
                        // Every row is tested against the working line with its freshly built
                        // children.
                        if (GestioneDocumento.IsRigaPromozioneApplicabileConRigaCorrente(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdineAppoggio, riga, null))
                        {
                            IsAlmenoUnaPromozioneApplicabile = true;
                            break;
                        }
                    }
                    // A line that already carries a promotion code is shown as applied, even if no
                    // row is applicable now.
                    if (Utility.IsCodiceValorizzato(RigaOrdineAppoggio.CodicePromozione))
                    {
                        SetStylePromozione(TipoStatoPromozione.Applicata);
                        TextColorPromo = Color.Green;
                        TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoApplicata");
                    }
                    else if (IsAlmenoUnaPromozioneApplicabile)
                    {
                        SetStylePromozione(TipoStatoPromozione.Applicabile);
                        // The label colour is violet, while the button background for this state
                        // is yellow.
                        TextColorPromo = Color.Violet;
                        TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoApplicabili");
                    }
                    else
                    {
                        SetStylePromozione(TipoStatoPromozione.Disponibile);
                        TextColorPromo = Color.Red;
                        TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoNonApplicabili");
                    }
                }
        }

		private Style _stylePromo;
        public Style StylePromo
        {
            get { return _stylePromo; }
            set
            {
                _stylePromo = value;
                base.RaisePropertyChanged("StylePromo");
            }
        }

        /// <summary>
        /// Every call builds a new button style with a black border, square corners and bold text
        /// at size 12. The state adds a background and a text colour: red on white text for
        /// Disponibile, yellow with black text for Applicabile, and lime green with black text for
        /// Applicata. Any other enum value gets only the common setters.
        /// </summary>
        private void SetStylePromozione(TipoStatoPromozione tipoStatoPromozione)
        {
            Style style = new Style(typeof(Button));
            style.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            style.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 0 });
            style.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 12 });
            style.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            switch (tipoStatoPromozione)
            {
                case TipoStatoPromozione.Disponibile:
                    style.Setters.Add(new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Color.Red
                    });
                    style.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
                    break;
                case TipoStatoPromozione.Applicabile:
                    style.Setters.Add(new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Color.Yellow
                    });
                    style.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
                    break;
                case TipoStatoPromozione.Applicata:
                    style.Setters.Add(new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Color.LimeGreen
                    });
                    style.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
                    break;
            }

            // Assigning the new Style object raises StylePromo, so the bound button picks up the
            // new look.
            StylePromo = style;
        }
        #endregion PROPERTY


    }
}
