/*
 * Drives a panel that splits one order line's quantity across the sizes or colours of its article.
 * The constructor builds one cell per size or colour, seeded with quantities from existing child
 * lines, and checks which promotions apply. It then wires every command. Quantity commands first
 * compute the prospective total and validate it with ModificaQuantita; only if it passes do they
 * change the cells and call SetNewQuantitySuRigaOrdine, which re-sums, reprices and rechecks
 * promotions. Confirm and AggiungiAlCarrello rebuild the line's child list from the non-zero cells
 * before raising their events, so the host reads the split from RigaOrdine afterwards.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.DAL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
    /// <summary>
    /// The RigaOrdine behind this panel is edited in place: commands write its quantity and child
    /// lines directly, so whoever opened the panel sees the changes on the same object.
    /// </summary>
    public class PannelloTagliaColoreViewModel : ViewModelBase
    {
       
        private readonly Guid _conversationId;
        private readonly TestataOrdine _testataOrdine;

        public string _CodicePromo;
        public int? _RigaPromo;
        /// <summary>
        /// Promotion row chosen in the promotions popup; it is written when that popup is confirmed
        /// and is not read elsewhere in this class.
        /// </summary>
        public RigaPromozioneXVisualizzazione _rigaPromoApplicata;

        /// <summary>
        /// Stays null until SetListaPromoAttive runs, which happens only when the line is
        /// promotable; while it is null ControllaPromoApplicabili does nothing and the promotion
        /// label is never set.
        /// </summary>
        public List<RigaPromozioneXVisualizzazione> listaRighePromo;

        private RigaOrdine _rigaOrdine;

        /// <summary>
        /// Raccolta di tutti i CellTagliaColoreViewModel per l'articolo scelto
        /// </summary>
        public ObservableCollection<CellTagliaColoreViewModel> ListaTaglieColori { get; set; } = new ObservableCollection<CellTagliaColoreViewModel>();

        /// <summary>
        /// Evento di chiusura del pannello
        /// </summary>
        public event EventHandler<EventArgs> ClosePressed;
        /// <summary>
        /// Evento di aggiunta al carrello del pannello
        /// </summary>
        public event EventHandler<EventArgs> ConfirmPressed;

        /// <summary>
        /// Raised after the same split into child lines that Confirm performs, for the case where
        /// SetConferma shows the add-to-cart button instead of the confirm one.
        /// </summary>
        public event EventHandler<EventArgs> AggiungiAlCarrelloPressed;

        /// <summary>
        /// Raised with a null value after every recalculation in SetNewQuantitySuRigaOrdine, so
        /// listeners can refresh their buttons against the new quantity.
        /// </summary>
        public event EventHandler<Forms.UtilityMvvm.CustomEventArgs.NewValueEventArgs> AggiornaVisibilitaConferma;
        public event EventHandler<Forms.UtilityMvvm.CustomEventArgs.NewValueEventArgs> ScontoModificabile;

        /// <summary>
        /// RigaOrdine must be assigned before PrepareListaTaglieColori, because building the cells
        /// reads its article and existing child lines; an article managed by neither sizes nor
        /// colours makes the constructor throw.
        /// </summary>
        public PannelloTagliaColoreViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, Guid conversationId)
        {
            _testataOrdine = testataOrdine;
            _CodicePromo = rigaOrdine.CodicePromozione;
            _RigaPromo = rigaOrdine.IdRigaPromozione;
            RigaOrdine = rigaOrdine;
            _conversationId = conversationId;
            PrepareListaTaglieColori();
            IsVisibileDisponibilitaXTaglia = ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita;
            // Decides once, for the whole lifetime of the panel, whether promotions are loaded and
            // checked at all.
            IsAttivaPromoSuRiga = GestioneDocumento.IsRigaOrdinePromozionabileRicerca(ambienteCorrente, testataOrdine, rigaOrdine, null, null, false);
            if (IsAttivaPromoSuRiga)
            {
                // The list must be loaded before the check, since ControllaPromoApplicabili skips
                // its work while the list is null.
                SetListaPromoAttive();
                ControllaPromoApplicabili();
            }

            Close = new Command(() =>
            {
                ClosePressed?.Invoke(this, new EventArgs());
            });

            // Rebuilds the child list from scratch, so any earlier split is replaced, not merged.
            // Example: cells S=2, M=0, L=3 produce two child lines with quantities 2 and 3 and
            // none for M.
            Confirm = new Command(() =>
            {
                RigaOrdine.listaRigheTagliaColore = new List<RigaOrdine>();
                foreach (var cell in ListaTaglieColori.Where(tc => tc.Quantity != 0))
                {
                    // Each child is a clone of the current line, so it carries its price,
                    // discounts and promotion code. IdRiga 0 marks it as new, and
                    // IdRigaDiRiferimento links it back to the parent. Clearing its own child list
                    // keeps a child from pointing at a list of children.
                    var rigaTagliaColore = RigaOrdine.Clone() as RigaOrdine;
                    rigaTagliaColore.IdRiga = 0;
                    rigaTagliaColore.IdRigaDiRiferimento = RigaOrdine.IdRiga;
                    rigaTagliaColore.listaRigheTagliaColore = null;
                    rigaTagliaColore.QuantitaImputata = cell.Quantity;
                    // A child carries the cell code in the field the cell manages and "0" in the
                    // other one.
                    if (cell.IsGestioneTaglia)
                    {
                        rigaTagliaColore.CodiceTaglia = cell.Codice;
                        rigaTagliaColore.CodiceColore = "0";
                    }
                    else
                    {
                        rigaTagliaColore.CodiceColore = cell.Codice;
                        rigaTagliaColore.CodiceTaglia = "0";
                    }
                    RigaOrdine.listaRigheTagliaColore.Add(rigaTagliaColore);
                }
                ConfirmPressed?.Invoke(this, new EventArgs());
            });

            // Same split as Confirm; only the raised event differs, and which button is shown is
            // decided by SetConferma.
            AggiungiAlCarrello = new Command(() =>
            {
                RigaOrdine.listaRigheTagliaColore = new List<RigaOrdine>();
                foreach (var cell in ListaTaglieColori.Where(tc => tc.Quantity != 0))
                {
                    var rigaTagliaColore = RigaOrdine.Clone() as RigaOrdine;
                    rigaTagliaColore.IdRiga = 0;
                    rigaTagliaColore.IdRigaDiRiferimento = RigaOrdine.IdRiga;
                    rigaTagliaColore.listaRigheTagliaColore = null;
                    rigaTagliaColore.QuantitaImputata = cell.Quantity;
                    if (cell.IsGestioneTaglia)
                    {
                        rigaTagliaColore.CodiceTaglia = cell.Codice;
                        rigaTagliaColore.CodiceColore = "0";
                    }
                    else
                    {
                        rigaTagliaColore.CodiceColore = cell.Codice;
                        rigaTagliaColore.CodiceTaglia = "0";
                    }
                    RigaOrdine.listaRigheTagliaColore.Add(rigaTagliaColore);
                }
                AggiungiAlCarrelloPressed?.Invoke(this, new EventArgs());
            });

            ShowImgArticolo = new Command(() =>
            {
                PopUpManager.OpenFileMultimedialePopUp(RigaOrdine.art, 700, 500);
            });

            // Discounts cannot be edited on a line with a promotion code.
            ChangeScontiCommand = new Command(() =>
            {
                if (!string.IsNullOrEmpty(RigaOrdine.CodicePromozione))
                    return;

                // The popup gets a clone, so closing it without confirming leaves the panel's line
                // untouched.
                var scontiAndImballi = new ScontiAndImballiViewModel(_testataOrdine, RigaOrdine.Clone() as RigaOrdine, ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti, false, 750, 600);
                PopUpManager.OpenPopUp(scontiAndImballi);
                scontiAndImballi.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // On confirm the popup's line replaces RigaOrdine, which raises the dependent
                // properties; the cell sum is then written back onto it and the line is repriced.
                scontiAndImballi.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    RigaOrdine = scontiAndImballi.RigaOrdine;
                    SetNewQuantitySuRigaOrdine();
                });
            });

            SetPromo = new Command(() =>
            {
                // The third argument is true when the line is new, that is when IdRiga is 0.
                var popUpPromozioni = new PromozioniPopUpViewModel(testataOrdine, RigaOrdine, RigaOrdine.IdRiga == 0, false, conversationId, 800, 500);
                PopUpManager.OpenPopUp(popUpPromozioni);
                popUpPromozioni.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUpPromozioni.ConfirmCommand = new Command(() =>
                {
                    _rigaPromoApplicata = popUpPromozioni.PannelloPromozioni.PromoApplicata;
                    // Refreshes the confirm and add-to-cart buttons and the promotion label after
                    // a promotion is applied.
                    SetConferma();
                    PopUpManager.ClosePopUp();
                });
            });

            ShowPannelloTagliaEColore = new Command(() => { });

            // Shows or hides availability on every cell at once.
            SetShowDisponibility = new Command<bool>((isShow) =>
            {
                ListaTaglieColori.ForEach(tc => tc.IsVisibleAvailability = isShow);
            });

            // Runs its body only when multiple selection is off at execution time: it deselects
            // all cells and refreshes every property that depends on the selection.
            ChangeSelectionType = new Command(() =>
            {
                if (!IsActiveMultipleSelection)
                {
                    ListaTaglieColori.ForEach(tc => tc.IsSelectedAddQuantity = false);
                    RaisePropertyChanged("IsSelectedAll");
                    RaisePropertyChanged("LabelSelezionaTutti");
                    RaisePropertyChanged("IsSelectedCellTagliaColore");
                    RaisePropertyChanged("QuantitySelectedCells");
                }
            });

            // The step is the quantity of the article's default packaging, or 1 when there is
            // none. Example: step 6, selected cells 4 and 10, unselected cell 5 gives a checked
            // total of 0+4+5 = 9; if that passes, the selected cells become 0 and 4.
            LessQuantity = new Command(() =>
            {
                decimal totaleQuantita = 0;
                foreach (var cell in ListaTaglieColori)
                {
                    if (cell.IsSelectedAddQuantity)
                        totaleQuantita += Math.Max(0, cell.Quantity - (GestioneArticolo.GetImballoDiDefault(ambienteCorrente, RigaOrdine.art)?.QtaXImballo ?? 1));
                    else
                        totaleQuantita += cell.Quantity;
                }
                // Cells change only when the total passes the quantity check; otherwise an alert
                // is shown and nothing is modified.
                if (ModificaQuantita(RigaOrdine, totaleQuantita))
                {
                    // Cells already at 0 are skipped here and stay at 0 in the checked total, and
                    // no cell goes below 0.
                    ListaTaglieColori.Where(tc => tc.IsSelectedAddQuantity && tc.Quantity != 0)
                        .ForEach(tc => tc.Quantity = Math.Max(0, tc.Quantity - (GestioneArticolo.GetImballoDiDefault(ambienteCorrente, RigaOrdine.art)?.QtaXImballo ?? 1)));
                    SetNewQuantitySuRigaOrdine();
                }
            });

            // Adds one packaging step to every selected cell. Example: step 6, selected cell 4,
            // unselected cell 5 gives a checked total of 10+5 = 15, and the selected cell becomes
            // 10.
            MoreQuantity = new Command(() =>
            {
                decimal totaleQuantita = 0;
                foreach (var cell in ListaTaglieColori)
                {
                    if (cell.IsSelectedAddQuantity)
                        totaleQuantita += cell.Quantity + (GestioneArticolo.GetImballoDiDefault(ambienteCorrente, RigaOrdine.art)?.QtaXImballo ?? 1);
                    else
                        totaleQuantita += cell.Quantity;
                }
                if (ModificaQuantita(RigaOrdine, totaleQuantita))
                {
                    ListaTaglieColori.Where(tc => tc.IsSelectedAddQuantity)
                        .ForEach(tc => tc.Quantity += GestioneArticolo.GetImballoDiDefault(ambienteCorrente, RigaOrdine.art)?.QtaXImballo ?? 1);
                    SetNewQuantitySuRigaOrdine();
                }
            });

            // The keypad starts at 0, and the number entered is assigned to each selected cell,
            // not added to it.
            OpenTastierino = new Command(() =>
            {
                var tastierinoPopUp = new TastierinoPopUpViewModel(0, false, 400, 400);
                PopUpManager.OpenPopUp(tastierinoPopUp);
                tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {
                    // The keypad is closed before validation, so any alert from ModificaQuantita
                    // opens on its own.
                    PopUpManager.ClosePopUp();
                    decimal nuovaQuantita = tastierinoPopUp.NumberResult;
                    // Example: cells 3 (selected), 2 (selected) and 5, entry 7 gives a checked
                    // total of 7+7+5 = 19. With no cell selected the total equals the current sum,
                    // no cell changes, and the line is still recalculated.
                    decimal totaleQuantita = 0;
                    foreach (var cell in ListaTaglieColori)
                    {
                        if (cell.IsSelectedAddQuantity)
                            totaleQuantita += nuovaQuantita;
                        else
                            totaleQuantita += cell.Quantity;
                    }
                    if (ModificaQuantita(RigaOrdine, totaleQuantita))
                    {
                        foreach (var cell in ListaTaglieColori)
                        {
                            if (cell.IsSelectedAddQuantity)
                                cell.Quantity = nuovaQuantita;
                        }
                        SetNewQuantitySuRigaOrdine();
                    }
                });
            });

            // Zeroes and deselects the selected cells without calling ModificaQuantita, then
            // recalculates the line from the remaining quantities.
            ClearSelectedCommand = new Command(() =>
            {
                foreach (var cell in ListaTaglieColori.Where(tc => tc.IsSelectedAddQuantity))
                {
                    cell.Quantity = 0;
                    cell.IsSelectedAddQuantity = false;
                }
                RaisePropertyChanged("IsSelectedAll");
                RaisePropertyChanged("LabelSelezionaTutti");
                RaisePropertyChanged("IsSelectedCellTagliaColore");
                RaisePropertyChanged("QuantitySelectedCells");
                SetNewQuantitySuRigaOrdine();
            });

            // Toggles against the current state: if every cell is selected all are deselected,
            // otherwise all are selected. With no cells IsSelectedAll is true, so this deselects.
            SelectAllCommand = new Command(() =>
            {
                bool selezione = !IsSelectedAll;
                ListaTaglieColori.ForEach(tc => tc.IsSelectedAddQuantity = selezione);
                RaisePropertyChanged("IsSelectedAll");
                RaisePropertyChanged("LabelSelezionaTutti");
                RaisePropertyChanged("IsSelectedCellTagliaColore");
                RaisePropertyChanged("QuantitySelectedCells");
            });

            ShowPannelloPromozioni = new Command(() => { });
        }

        /// <summary>
        /// Command di chiusura del pannello, esegue l'evento ClosePressed
        /// </summary>
        public Command Close { get; set; }
        /// <summary>
        /// Command di conferma nel carrello, esegue l'evento ConfirmPressed
        /// </summary>
        public Command Confirm { get; set; }
        public Command AggiungiAlCarrello { get; set; }
        public Command ShowPannelloPromozioni { get; set; }
        public Command ShowPannelloTagliaEColore { get; set; }

        /// <summary>
        /// Command che visualizza l'immagine dell'articolo
        /// </summary>
        public Command ShowImgArticolo { get; set; } 

        /// <summary>
        /// Command che apre la popup degli sconti
        /// </summary>
        public Command ChangeScontiCommand { get; set; }

        /// <summary>
        /// Command che apre la pagina delle promozioni
        /// </summary>
        public Command SetPromo { get; set; }

        /// <summary>
        /// Riga Ordine del pannello Taglia e Colore
        /// </summary>
        public RigaOrdine RigaOrdine
        {
            get { return _rigaOrdine; }
            // Raising the computed properties here is what refreshes them after the line is
            // replaced by the discount popup; IsConfermaVisible and the promotion label are not
            // refreshed by this setter.
            set
            {
                _rigaOrdine = value;
                RaisePropertyChanged("RigaOrdine");
                RaisePropertyChanged("ImmagineDisponibilita");
                RaisePropertyChanged("IsSemaforoDisponibilitaVisible");
                RaisePropertyChanged("IsDisponibilitaVisible");
                RaisePropertyChanged("IsScontoAttivo");
                RaisePropertyChanged("ValoreRiga");
                RaisePropertyChanged("LabelQuantita");
            }
        }
        /// <summary>
        /// Restituisce l'immagine da visualizzare per il semaforo della disponibilita
        /// in base all'articolo selezionato
        /// </summary>
        public string ImmagineDisponibilita { get { return GestioneDocumento.GetPathImageSemaforoDisponibilita(ambienteCorrente, RigaOrdine); } }
        /// <summary>
        /// Restituisce la visibilita del semaforo della disponibilita
        /// </summary>
        public bool IsSemaforoDisponibilitaVisible { get { return GestioneDocumento.IsVisibileSemaforoDisponibilita(ambienteCorrente, RigaOrdine); } }
        /// <summary>
        /// Restituisce la visibilita della disponibilita
        /// </summary>
        public bool IsDisponibilitaVisible { get { return GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(ambienteCorrente, RigaOrdine); } }
        /// <summary>
        /// Restituisce la visibilita del pannello sconti/omaggi
        /// </summary>
        public bool IsScontoAttivo { get { return GestioneDocumento.IsScontoApplicatoDaRigaOrdine(RigaOrdine); } }

        /// <summary>
        /// Restituisce il subtotale della RigaOrdine (valore x quantita)
        /// </summary>
        public decimal ValoreRiga { get { return RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione; } }

        /// <summary>
        /// Backing fields for the notifying properties below.
        /// </summary>
        private bool _isConfermaVisible;
        private bool _isAggiungiAlCarrelloVisible;
        private string _testoPromo;
        private Color _textColorPromo;
        private bool _isActiveMultipleSelection;
        private bool _isVisibileDisponibilitaXTaglia;

        /// <summary>
        /// Plain field with no change notification; ControllaPromoApplicabili recomputes it and
        /// SetTextColorPromo reads it.
        /// </summary>
        public bool IsAlmenoUnaPromozioneApplicabile;

        /// <summary>
        /// Restituisce l'etichetta della quantita
        /// </summary>
        public string LabelQuantita
        {
            get
            {
                if (RigaOrdine == null)
                    return string.Empty;
                // For articles in an exception state, the label key is built from that state,
                // falling back to the generic quantity label when the state text is empty.
                if (RigaOrdine.art.IsStatoArticoloEccezione)
                {
                    var labelArticolo = RigaOrdine.art.GetStatoEccezioneArticolo();
                    return !string.IsNullOrEmpty(labelArticolo) ? TranslateHelper.GetLabel($"GrigliaArticoliView.{labelArticolo}") : TranslateHelper.GetLabel("GrigliaArticoliView.lbQuantita");
                }
                else
                {
                    return TranslateHelper.GetLabel("GrigliaArticoliView.lbQuantita");
                }
            }
        }
        public bool IsConfermaVisible { get { return _isConfermaVisible; }
            set
            {
                _isConfermaVisible = value;
                RaisePropertyChanged("IsConfermaVisible");
            }
        }
        public bool IsAggiungiAlCarrelloVisible
        {
            get { return _isAggiungiAlCarrelloVisible; }
            set
            {
                _isAggiungiAlCarrelloVisible = value;
                RaisePropertyChanged("IsAggiungiAlCarrelloVisible");
            }
        }
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        public bool IsAttivaPromoSuRiga { get; }
        public string TestoPromo { get { return _testoPromo; }
            set
            {
                _testoPromo = value;
                RaisePropertyChanged("TestoPromo");
            }
        }
        public Color TextColorPromo { get { return _textColorPromo; }
            set
            {
                _textColorPromo = value;
                RaisePropertyChanged("TextColorPromo");
            }
        }
        /// <summary>
        /// Priority order: a promotion already applied on the line (green), then at least one
        /// applicable promotion (violet), otherwise none (red).
        /// </summary>
        public void SetTextColorPromo()
        {
            if (Utility.IsCodiceValorizzato(
                RigaOrdine.CodicePromozione))
            {
                TextColorPromo = Color.Green;
                TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoApplicata");
            }
            else if (IsAlmenoUnaPromozioneApplicabile)
            {
                TextColorPromo = Color.Violet;
                TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoApplicabili");
            }
            else
            {
                TextColorPromo = Color.Red;
                TestoPromo = TranslateHelper.GetLabel("RigaOrdineView.PromoNonApplicabili");
            }
        }
        /// <summary>
        /// For a new line (IdRiga 0) the threshold is 0 and the promotion code decides the button:
        /// confirm without a code, add-to-cart with one. Example: new line, quantity 4, no code
        /// shows confirm and hides add-to-cart. For an existing line add-to-cart is hidden, and
        /// confirm needs a quantity greater than 1.
        /// </summary>
        private void SetConferma()
        {
            if (RigaOrdine.IdRiga == 0 )
            {
                IsConfermaVisible = RigaOrdine.QuantitaImputata > ((RigaOrdine.IdRiga == 0)?0:1) && !Utility.IsCodiceValorizzato(RigaOrdine.CodicePromozione);
                IsAggiungiAlCarrelloVisible = RigaOrdine.QuantitaImputata > ((RigaOrdine.IdRiga == 0) ? 0 : 1) && Utility.IsCodiceValorizzato(RigaOrdine.CodicePromozione);
            }
            else
            {
                IsAggiungiAlCarrelloVisible = false;
                IsConfermaVisible = RigaOrdine.QuantitaImputata > ((RigaOrdine.IdRiga == 0)?0:1);
            }
            // Called after a promotion is confirmed, so the label colour and text follow the new
            // promotion state.
            ControllaPromoApplicabili();
        }
        public Command SetShowDisponibility { get; set; }
        public Command ChangeSelectionType { get; set; }
        public Command LessQuantity { get; set; }
        public Command MoreQuantity { get; set; }
        public Command OpenTastierino { get; set; }
        public Command ClearSelectedCommand { get; set; }
        public Command SelectAllCommand { get; set; }

        /// <summary>
        /// Notifies only on an actual change of value.
        /// </summary>
        public bool IsActiveMultipleSelection
        {
            get { return _isActiveMultipleSelection; }
            set
            {
                if (_isActiveMultipleSelection != value)
                {
                    _isActiveMultipleSelection = value;
                    RaisePropertyChanged("IsActiveMultipleSelection");
                }
            }
        }

        /// <summary>
        /// True when no cell is unselected, which also holds for an empty list.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                return !ListaTaglieColori.Any((tc) => tc.IsSelectedAddQuantity == false);
            }
        }

        public bool IsSelectedCellTagliaColore
        {
            get
            {
                return ListaTaglieColori.Any((tc) => tc.IsSelectedAddQuantity);
            }
        }

        /// <summary>
        /// Quantity of the first selected cell in list order, or 0 when none is selected.
        /// </summary>
        public decimal QuantitySelectedCells
        {
            get
            {
                return ListaTaglieColori.Where((tc) => tc.IsSelectedAddQuantity)?.FirstOrDefault()?.Quantity ?? 0;
            }
        }

        /// <summary>
        /// The label offers the opposite action to the current state, matching the toggle in
        /// SelectAllCommand.
        /// </summary>
        public string LabelSelezionaTutti
        {
            get
            {
                return TranslateHelper.GetLabel($"PannelloTagliaColore.{(IsSelectedAll ? "DeselezionaTutti" : "SelezionaTutti")}");
            }
        }

        /// <summary>
        /// Crea le celle delle taglie o dei colori dell'articolo con disponibilita e quantita gia inserite
        /// </summary>
        private void PrepareListaTaglieColori()
        {
            // Sizes take precedence: an article managed by both sizes and colours gets size cells
            // only.
            if (RigaOrdine.art.IsGestitoATaglie)
            {
                ambienteCorrente.ArticoloDAL.GetListaTaglieXArticolo(RigaOrdine.art.CodiceInterno, true).ForEach(taglia =>
                {
                    // Availability is asked per size, with the colour argument null; the colour
                    // branch below passes them the other way round.
                    decimal disponibilita = GestioneArticolo.GetDisponibilita(ambienteCorrente, RigaOrdine.art, null, string.Empty, null, taglia.Codice);
                    var cellTaglia = new CellTagliaColoreViewModel(taglia.Codice, taglia.Descrizione, disponibilita, true);
                    // The starting quantity comes from the first existing child line with the same
                    // size code, or 0 when there is none.
                    cellTaglia.Quantity = RigaOrdine.listaRigheTagliaColore?.FirstOrDefault(rt => rt.CodiceTaglia == taglia.Codice)?.QuantitaImputata ?? 0;
                    ListaTaglieColori.Add(cellTaglia);
                    // The command is bound per cell, and the lambda captures that cell, so a tap
                    // always reaches CellQuantityPressed with its own cell.
                    cellTaglia.AddQuantityCommand = new Command(() => CellQuantityPressed(cellTaglia));
                });
                return;
            }
            if (RigaOrdine.art.IsGestitoAColori)
            {
                ambienteCorrente.ArticoloDAL.GetListaColoriXArticolo(RigaOrdine.art.CodiceInterno).ForEach(colore =>
                {
                    // Availability is asked per colour, with the size argument null.
                    decimal disponibilita = GestioneArticolo.GetDisponibilita(ambienteCorrente, RigaOrdine.art, null, string.Empty, colore.Codice, null);
                    var cellColore = new CellTagliaColoreViewModel(colore.Codice, colore.Descrizione, disponibilita, false);
                    // The starting quantity comes from the first existing child line with the same
                    // colour code, or 0 when there is none.
                    cellColore.Quantity = RigaOrdine.listaRigheTagliaColore?.FirstOrDefault(rt => rt.CodiceColore == colore.Codice)?.QuantitaImputata ?? 0;
                    ListaTaglieColori.Add(cellColore);
                    cellColore.AddQuantityCommand = new Command(() => CellQuantityPressed(cellColore));
                });
                return;
            }
            // Reached only when the article is managed by neither sizes nor colours.
            throw new InvalidOperationException("Articolo non gestito ne a taglie ne a colori");
        }

        /// <summary>
        /// In multiple selection a tap toggles the cell and copies onto it the quantity of the
        /// first selected cell, read before toggling, without a ModificaQuantita check. Example: A
        /// selected at 4, tap B at 0 and B becomes 4 and selected, raising the total by 4. In
        /// single mode the tap selects only this cell and opens the keypad, whose value is then
        /// assigned to it.
        /// </summary>
        private void CellQuantityPressed(CellTagliaColoreViewModel selectedCell)
        {
            if (IsActiveMultipleSelection)
            {
                selectedCell.Quantity = ListaTaglieColori.FirstOrDefault(tc => tc.IsSelectedAddQuantity)?.Quantity ?? 0;
                selectedCell.IsSelectedAddQuantity = !selectedCell.IsSelectedAddQuantity;
                SetNewQuantitySuRigaOrdine();
                RaisePropertyChanged("IsSelectedAll");
                RaisePropertyChanged("LabelSelezionaTutti");
                RaisePropertyChanged("IsSelectedCellTagliaColore");
                RaisePropertyChanged("QuantitySelectedCells");
                return;
            }
            ListaTaglieColori.ForEach(tc => tc.IsSelectedAddQuantity = tc == selectedCell);
            RaisePropertyChanged("IsSelectedAll");
            RaisePropertyChanged("LabelSelezionaTutti");
            OpenTastierino?.Execute(null);
        }

        /// <summary>
        /// Example: cells 2, 0 and 3 set QuantitaImputata to 5; the line is then repriced,
        /// listeners are told, and promotions are rechecked against the new quantity.
        /// </summary>
        private void SetNewQuantitySuRigaOrdine()
        {
            RigaOrdine.QuantitaImputata = ListaTaglieColori.Sum(tc => tc.Quantity);
            GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(ambienteCorrente, _testataOrdine, RigaOrdine);
            AggiornaVisibilitaConferma?.Invoke(this, new Forms.UtilityMvvm.CustomEventArgs.NewValueEventArgs(null));
            ControllaPromoApplicabili();
            RaisePropertyChanged("QuantitySelectedCells");
            RaisePropertyChanged("ValoreRiga");
        }

        /// <summary>
        /// Controlla la quantita totale inserita, in caso di errore mostra un avviso
        /// </summary>
        private bool ModificaQuantita(RigaOrdine rigaOrdine, decimal totQta)
        {
            // Ok returns true with no side effects. Any other result opens an alert and returns
            // false, so callers leave the cells unchanged; a result not listed here still opens
            // the alert, with an empty title and message.
            string titolo = string.Empty;
            string messaggio = string.Empty;
            switch (GestioneDocumento.ControlloQuantitaInserita(ambienteCorrente, _testataOrdine, rigaOrdine, totQta, null))
            {
                case ControlloQuantitaInseritaReturnValues.Ok:
                    return true;
                case ControlloQuantitaInseritaReturnValues.QuantitaSuperioreDisponibilita:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    messaggio = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QuantitaNonCompatibileConPromo:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.Attenzione");
                    messaggio = TranslateHelper.GetLabel("GrigliaArticoliView.LaQuantitaInseritaNonECOmpatibileConLaPromoSelDIsattPromPerInserireNuovaQuant");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromozioneConAnomalie:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.Attenzione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoliView.Lapromozionepresentaanomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimento:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.Articoloinesaurimentoscorta");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloNuovo:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloNuovo");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloStagionale");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazione:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloSuPrenotazione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.DisponibilitaNonSufficiente:
                    titolo = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    messaggio = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.IvaNonPresente:
                    titolo = "Attenzione! Impossibile Inserire Nel Carrello";
                    messaggio = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }
            // Shared alert for every non-Ok result, 400 by 250.
            PopUpManager.OpenAlertPopUp(titolo, messaggio, TranslateHelper.GetLabel("CarrelloArticoliView.Ok"), 400, 250);
            return false;
        }

        /// <summary>
        /// Restituisce la visibilita della disponibilita x taglia
        /// </summary>
        public bool IsVisibileDisponibilitaXTaglia
        {
            // Set in the constructor from the environment's data-layer parameter.
            get { return _isVisibileDisponibilitaXTaglia; }
            set
            {
                _isVisibileDisponibilitaXTaglia = value;
                RaisePropertyChanged("IsVisibileDisponibilitaXTaglia");
            }
        }

        /// <summary>
        /// Loads the promotion rows for this article under the current order header.
        /// </summary>
        public void SetListaPromoAttive()
        {
                listaRighePromo = new List<RigaPromozioneXVisualizzazione>();
                listaRighePromo = GestioneListino.GetListaRighePromozione(ambienteCorrente, _testataOrdine,
                    RigaOrdine.art, null, false);
        }

        /// <summary>
        /// Every row is evaluated, with no early exit; the flag is true if any row applies to the
        /// line as it is now, and the label is refreshed afterwards.
        /// </summary>
        public void ControllaPromoApplicabili()
        {
            if(listaRighePromo != null)
            {
                IsAlmenoUnaPromozioneApplicabile = false;

                foreach (var rigaPromo in listaRighePromo)
                {
                    if (GestioneDocumento.IsRigaPromozioneApplicabileConRigaCorrente(ambienteCorrente, _testataOrdine, RigaOrdine, rigaPromo, null))
                    {
                        IsAlmenoUnaPromozioneApplicabile = true;
                    }
                }

                SetTextColorPromo();
            }
        }
    }
}
