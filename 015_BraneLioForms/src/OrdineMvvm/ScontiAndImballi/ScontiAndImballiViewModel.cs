/*
 * Edits one order line in a popup: its pricing mode (list price, forced net price or free gift),
 * up to six discounts, and its quantity split across the article's packagings. The constructor
 * chooses which tabs show and loads the packaging list before the pricing, because the pricing
 * load ends in a refresh whose confirm check reads that list; it then wires every command as a
 * lambda over shared fields. Pricing edits go through CambioValorePrezzaturaImputata or the three
 * Set* mode methods, which rewrite RigaOrdine.PrezzaturaImputata and then refresh display strings,
 * styles and enable flags. Quantity edits go through ModificaQuantita, followed by
 * RefreshBindingCambioImballi, which recomputes commissions and whether confirm may show.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.ScontiAndImballi
{
    /// <summary>
    /// Child popups (keypad, alerts, list and listino pickers) are opened through PopUpManager, and
    /// this class sets their CloseCommand and ConfirmCommand. Every bindable property raises
    /// RaisePropertyChanged by name, so a new bound value needs either a notifying setter or an
    /// explicit raise in one of the two refresh methods.
    /// </summary>
    public class ScontiAndImballiViewModel : PopUpBaseViewModel
    {

        #region Stati

        /// <summary>
        /// Imballo
        /// </summary>
        private List<ImballiXArticolo> _imballiTemp;

        /// <summary>
        /// The prezzatura original
        /// </summary>
        private readonly Prezzatura _prezzaturaOriginal;

        /// <summary>
        /// The quantita original
        /// </summary>
        private readonly decimal _quantitaOriginal;

        /// <summary>
        /// La testata dell'ordine
        /// </summary>
        private TestataOrdine _testataOrdine;

        /// <summary>
        /// True se la riga non gestisce gli imballi perche con quantita decimali
        /// </summary>
        private bool _isEvitaImballi;

        /// <summary>
        /// Stili dei pulsanti della prezzatura
        /// </summary>
        private Style
            _stylePulsanteBloccato,
            _stylePulsanteAbilitato,
            _stylePulsanteModificato,
            _styleOmaggioAttivo;

        #endregion

        #region Costruttore

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="ScontiAndImballiViewModel"/>.
        /// </summary>
        /// <param name="testatOrdine">The testat ordine.</param>
        /// <param name="rigaOrdine">The riga ordine.</param>
        /// <param name="typeScontiImballi">The type sconti imballi.</param>
        /// <param name="isApertoTabImballi">if set to <c>true</c> [is aperto tab imballi].</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <exception cref="ArgumentNullException">rigaOrdine</exception>
        public ScontiAndImballiViewModel(TestataOrdine testatOrdine, RigaOrdine rigaOrdine, TypeScontiImballi typeScontiImballi, bool isApertoTabImballi, int width = 750, int height = 600)
        {
            // A zero standard price forces the discounts-only layout, so the packaging tab never
            // shows for such a line. The same zero also makes IsEnabledModificaPrezzaturaArticolo
            // false in LoadDatiPrezzatura, which blocks the quantity buttons for non-gift lines.
            if (rigaOrdine.PrezzaturaStandard.PrezzoInValuta == 0)
            {
                typeScontiImballi = TypeScontiImballi.SoloSconti;// se il prezzo è 0 non si gestiscono gli imballi
            }
            // The order header is kept for the quantity check, price recalculation, listino
            // selection, gift row types and the currency decimals used by the weight and euro/kg
            // values.
            _testataOrdine = testatOrdine;
            // RigaOrdine is the single line object that every command and refresh reads and
            // writes, so edits made here land on the caller's line.
            RigaOrdine = rigaOrdine ?? throw new ArgumentNullException(nameof(rigaOrdine));
            // Records the quantity and a Clone of the imputed pricing as they stood when the popup
            // opened, before any command can change them.
            _quantitaOriginal = RigaOrdine.QuantitaImputata;
            _prezzaturaOriginal = rigaOrdine.PrezzaturaImputata.Clone() as Prezzatura;
            // These are the base popup sizes; LoadDatiPrezzatura adds 50 to the height for the
            // gift option and another 50 for the euro/kg row, so the default 600 becomes 700 when
            // both are enabled.
            HeightRequested = height;
            WidthRequested = width;
            // Read here, before the tab setup, because the branches below decide the commission
            // filter icon from it; LoadDatiPrezzatura and RefreshBindingCambioImballi read the
            // same parameter again later.
            IsVisibileProvvigioni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProvvigioni;

            // Each tab is visible unless the mode is limited to the other one, so ScontiImballi
            // shows both. The enum aliases share underlying values, so for example Imballi or
            // ApplicazioneForzata behave exactly like SoloImballi here.
            IsVisibleSconti = typeScontiImballi != TypeScontiImballi.SoloImballi;
            IsVisibleImballi = typeScontiImballi != TypeScontiImballi.SoloSconti;

            // The backing fields are set directly, without change notification, because no view is
            // bound yet while the constructor runs.
            if (typeScontiImballi == TypeScontiImballi.SoloImballi)
            {
                _isActiveImballi = true;
                _isActiveSconti = false;
            }
            else if (typeScontiImballi == TypeScontiImballi.SoloSconti)
            {
                // The commission filter icon belongs to the discounts tab, so it is shown only
                // when that tab starts active and commissions are enabled.
                IsIconaFiltroVisibile = IsVisibileProvvigioni;
                _isActiveImballi = false;
                _isActiveSconti = true;
            }
            else
            {
                // With both tabs available, the caller's flag picks the starting tab; exactly one
                // of the two active flags ends up true.
                _isActiveImballi = isApertoTabImballi;
                _isActiveSconti = !isApertoTabImballi;
                if (_isActiveSconti)
                {
                    IsIconaFiltroVisibile = IsVisibileProvvigioni;
                }
            }

            // Lines flagged here are passed to the total-quantity keypad, whose second argument is
            // this flag, so the quantity is entered without packaging handling.
            _isEvitaImballi = GestioneDocumento.IsRigaOrdineSenzaImballiConQuantitaDecimali(Ambiente.ambienteCorrente, RigaOrdine);

            // Carica gli imballi dall'articolo
            CaricaListaImballiPerArticolo();

            // Carica i dati della prezzatura e lo stile in base allo stato dell'articolo
            LoadDatiPrezzatura();
            // Packagings are loaded before LoadDatiPrezzatura because its closing refresh runs
            // ControllaConferma, which takes the smallest QtaXImballo from _imballiTemp.
            // LabelQuantita and StyleLabelQuantita have no change notification, so this must also
            // run before the view reads them.
            SetStyleByStatoArticolo();

            // Carica le variabili commmand
            // command per far visualizzare le piatte dei bottoni 
            ShowSconti = new Command(() =>
            {
                // Switching tabs only flips the two active flags; the commission icon comes back
                // only when commissions are enabled.
                IsActiveSconti = true;// per nascondere tab imballo
                IsActiveImballi = false;
                IsIconaFiltroVisibile = IsVisibileProvvigioni; // se abilitato recordset valuta visualizzazione provvigioni reinserisco l'icona nella schemata
            });

            ShowImballi = new Command(() =>
            {
                // The commission icon belongs to the discounts page, so it is hidden whenever the
                // packaging tab is shown.
                IsIconaFiltroVisibile = false; // per nascondere icona provvigioni
                IsActiveImballi = true;
                IsActiveSconti = false; // per nascondere tab sconti
            });

            // show pop up cambio valori sconti
            ChangePrimoSconto = new Command(() =>
            {

                // A disabled slot ignores the tap. The current display string seeds the editor; an
                // empty slot shows "-0", which decimal.Parse reads as 0.
                if (PrimoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(PrimoSconto), TipoModificaScontoEImballo.Sconto1);
                }

            });

            // The second slot may open a fixed choice list instead of the keypad;
            // ChangeScontiValue decides that from the installation code.
            ChangeSecondoSconto = new Command(() =>
            {

                if (SecondoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(SecondoSconto), TipoModificaScontoEImballo.Sconto2);
                }


            });

            ChangeTerzoSconto = new Command(() =>
            {

                if (TerzoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(TerzoSconto), TipoModificaScontoEImballo.Sconto3);
                }

            });

            ChangeQuartoSconto = new Command(() =>
            {
                if (QuartoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(QuartoSconto), TipoModificaScontoEImballo.Sconto4);
                }

            });

            ChangeQuintoSconto = new Command(() =>
            {
                if (QuintoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(QuintoSconto), TipoModificaScontoEImballo.Sconto5);
                }


            });

            ChangeSestoSconto = new Command(() =>
            {
                if (SestoSconto_IsEnabled)
                {
                    ChangeScontiValue(decimal.Parse(SestoSconto), TipoModificaScontoEImballo.Sconto6);
                }
            });

            // ChangeValoreNetto opens the editor only in net mode with an editable net price; in
            // other modes the tap does nothing.
            ChangeNetto = new Command(ChangeValoreNetto);

            ChangeEuroKg = new Command(() =>
           {
               // Seeds the editor with the displayed net euro/kg value; for a weightless article
               // EuroKgNetto is "-0", which parses to 0. The new value goes through the same check
               // as the discounts, with the EuroKg kind.
               ChangeScontiValue(decimal.Parse(EuroKgNetto), TipoModificaScontoEImballo.EuroKg);
           });

            // reset Quantita pulsante
            AzzeraQuantita = new Command(() =>
            {
                // resetto la qta totale e qta per ogni imballo
                ModificaQuantita(0);
                // After the total is set to zero, each packaging count is cleared so the grid
                // matches. RipristinaPrezzatura then rebuilds list pricing, and for a gift row
                // that path also turns it back into a normal row, since SetPrezzaturaStandard
                // calls ApplicaOmaggioRigaOrdine(false).
                foreach (var item in _imballiTemp)
                {
                    item.QtaInserita = 0;
                }

                // Riporto lo sconto alla prezzatura originale
                RipristinaPrezzatura.Execute(null);

                // Refreshes totals, the row value and the confirm state after both the quantity
                // and the pricing changed.
                RefreshBindingCambioImballi();
            });



            // aggiunge un imballo sul totale
            Piu = new Command(() =>
            {
                // The same rule appears in IsPiuVisible: a priced non-gift line, or a gift line
                // when the free-gift parameter is on. A zero-priced non-gift line cannot be
                // incremented.
                if ((IsEnabledModificaPrezzaturaArticolo && !RigaOrdine.IsRigaOmaggio) || (RigaOrdine.IsRigaOmaggio && _isOmaggioLibero))
                {
                    // A free gift without the quantity-per-gift parameter steps by one unit; every
                    // other case steps by the article's smallest packaging. Example: total 12 with
                    // a smallest packaging of 6 gives 18.
                    var quantitaImballoPiccolo = RigaOrdine.IsRigaOmaggio
                                                 && _isOmaggioLibero
                                                 && !_isQtaPerOmaggioLibero
                                                 ? 1 : GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, RigaOrdine);
                    var newQta = RigaOrdine.QuantitaImputata + quantitaImballoPiccolo;
                    ModificaQuantita(newQta);
                    // The new total is spread over the packaging counts. _imballiTemp is passed by
                    // ref, so the helper may also replace the list itself.
                    GestioneDocumento.SpalmaQtaTraImballi(Ambiente.ambienteCorrente, newQta, ref _imballiTemp);
                    RefreshBindingCambioImballi();

                }

            });

            // Rimuove un imballo sul totale
            Meno = new Command(() =>
            {
                // Free gifts are handled first and may step by single units. Reaching zero or
                // below goes through AzzeraQuantita instead of a plain update.
                if (RigaOrdine.IsRigaOmaggio && _isOmaggioLibero)
                {
                    // The step mirrors Piu: one unit unless quantity-per-gift is on, otherwise the
                    // smallest packaging.
                    var quantitaImballoPiccolo = !_isQtaPerOmaggioLibero
                                                ? 1 : GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, RigaOrdine);
                    var newQta = RigaOrdine.QuantitaImputata - quantitaImballoPiccolo;
                    // Example: 1 minus a step of 1 gives 0, so the else branch resets quantity and
                    // pricing rather than leaving a zero gift line.
                    if (newQta > 0)
                    {
                        ModificaQuantita(newQta);
                        GestioneDocumento.SpalmaQtaTraImballi(Ambiente.ambienteCorrente, newQta, ref _imballiTemp);
                        RefreshBindingCambioImballi();
                    }
                    else
                    {
                        // Executed through the command so the reset also clears packaging counts
                        // and restores list pricing.
                        AzzeraQuantita?.Execute(null);
                    }

                }
                else if ((IsEnabledModificaPrezzaturaArticolo && !RigaOrdine.IsRigaOmaggio))
                {
                    // No lower bound is checked here. ModificaQuantita returns without changes for
                    // a negative value, so 4 minus a packaging of 6 leaves the quantity at 4.
                    var newQta = RigaOrdine.QuantitaImputata
                                 - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, RigaOrdine);
                    ModificaQuantita(newQta);
                    GestioneDocumento.SpalmaQtaTraImballi(Ambiente.ambienteCorrente, newQta, ref _imballiTemp);
                    RefreshBindingCambioImballi();
                }
            });

            // comandi per i bottoni per andare a inserire le qta corrette
            GoToQtaMaggiore = new Command(() =>
            {
                // QtaMaggiore holds the nearest valid total above the rejected entry, written as
                // text by ControllaCoerenzaQtaTotale, so it parses back into the same decimal.
                var qta = decimal.Parse(QtaMaggiore);
                ModificaQuantita(qta);

                // Modifico la lista per gli imballi facendo in modo di trovare l'imballo e inserire i valori calcolati con il get
                foreach (var item in _listaImballiTemporaneaSup)
                {
                    // The per-packaging split computed for that total is copied onto the working
                    // list, matching entries by IdImballo.
                    _imballiTemp.Find(i => i.IdImballo == item.IdImballo).QtaInserita = item.QtaInserita;
                }

                RefreshBindingCambioImballi();

            });

            GoToQtaMinore = new Command(() =>
            {
                // Same as GoToQtaMaggiore, but with the nearest valid total below the rejected
                // entry and its split.
                var qta = decimal.Parse(QtaMinore);
                ModificaQuantita(qta);

                // Modifico la lista per gli imballi facendo in modo di trovare l'imballo e inserire i valori calcolati con il get
                foreach (var item in _listaImballiTemporaneaInf)
                {
                    _imballiTemp.Find(i => i.IdImballo == item.IdImballo).QtaInserita = item.QtaInserita;
                }
                RefreshBindingCambioImballi();
            });

            InserisciQtaTotale = new Command(() =>
            {
                // coerenza qta
                if ((IsEnabledModificaPrezzaturaArticolo && !RigaOrdine.IsRigaOmaggio) || (RigaOrdine.IsRigaOmaggio && _isOmaggioLibero))
                {
                    // The keypad starts from the current total; _isEvitaImballi goes as its second
                    // argument for lines whose quantities skip packaging handling.
                    PopUpBaseViewModel tastierinoPopUp = new TastierinoPopUpViewModel(RigaOrdine.QuantitaImputata, _isEvitaImballi);
                    PopUpManager.OpenPopUp(tastierinoPopUp);
                    tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    tastierinoPopUp.ConfirmCommand = new Command(() =>
                    {
                        // The keypad closes before validation, so a total that cannot be split
                        // leaves it closed and shows the suggested nearby totals instead.
                        PopUpManager.ClosePopUp();
                        var NewQuantita = (tastierinoPopUp as TastierinoPopUpViewModel).NumberResult;

                        // A total that cannot be split is not applied; ControllaCoerenzaQtaTotale
                        // then hides confirm and fills QtaMinore and QtaMaggiore.
                        if (ControllaCoerenzaQtaTotale(NewQuantita))
                        {

                            ModificaQuantita(NewQuantita);
                            RefreshBindingCambioImballi();
                        }
                    });
                }
            });

            // Command per il reset
            RipristinaPrezzatura = new Command(() =>
            {
                // Clearing the flag makes SetPrezzaturaStandard rebuild even when list pricing is
                // already active, so a manual discount edit is really discarded.
                _isActivePrezzaturaListino = false;// per fare in modo che il metodo di prima non blocchi l'esecuzione.
                SetPrezzaturaStandard();

                if (IsVisibileProvvigioni)
                {
                    // Uses the constructor's testatOrdine and rigaOrdine arguments captured by the
                    // lambda, not the fields, to recompute the commission bracket after the reset.
                    var provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(
                        Ambiente.ambienteCorrente,
                        testatOrdine,
                        rigaOrdine,
                        Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                    // The recomputed commission is stored on the line before the displayed
                    // commission values are refreshed from it.
                    rigaOrdine.Provvigione = provvigione;
                    SetValoriProvvigione();
                }
            });

            // command per impostare la prezzatura corrente impostando la prezzatura standard
            PrezzaturaListinoCommand = new Command(SetPrezzaturaStandard);

            // command per impostare la prezzatura omaggio
            PrezzaturaOmaggioCommand = new Command(SetRigaOmaggio);

            // command per impostare la prezzatura impostando il netto
            PrezzaturaNettoCommand = new Command(() =>
            {
                // When the imputed pricing comes from a listino other than the standard one,
                // switching to net first asks for confirmation, because SetPrezzoNettoForzato
                // rebuilds from the standard pricing.
                if (RigaOrdine.PrezzaturaImputata.ListinoUtilizzato != this.RigaOrdine.PrezzaturaStandard.ListinoUtilizzato)
                {
                    var popUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("ScontiEImballi.Attenzione"),
                                                   TranslateHelper.GetLabel("ScontiEImballi.ForzandoIlNettoVerraApplicatoIlListinoDiAnagrafica"),
                                                   TranslateHelper.GetLabel("ScontiEImballi.Annulla"),
                                                   TranslateHelper.GetLabel("PopUpAlert.Conferma"));
                    PopUpManager.OpenPopUp(popUp);

                    popUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        // Cancelling unchecks the net radio button, which the tap had already
                        // checked, while the previously active mode stays applied.
                        IsCheckedPrezzaturaNetto = false;
                    });

                    popUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        // Only confirmation switches the mode; the popup is closed first so any
                        // follow-up dialog is not stacked on it.
                        this.SetPrezzoNettoForzato();
                    });
                }
                else
                {
                    SetPrezzoNettoForzato();
                }
            });


            // Comando per selezionare il listino applicabile con qunatità impostata
            SelectListinoApplicabileCommand = new Command(SelectListinoApplicabile);

            // The initial refresh sets IsConfermaVisible and raises totals once all commands
            // exist.
            RefreshBindingCambioImballi();
            // Toggles the commission detail panel through SetVisibiliProvvigioni.
            SetVisibileProvvigioni = new Command(() => {
                SetVisibiliProvvigioni();
            });
        }

        public Command SetVisibileProvvigioni { get; set; }

        /// <summary>
        /// The initial size may be raised in LoadDatiPrezzatura before the view reads it.
        /// </summary>
        public int HeightRequested { get; set; }

        public int WidthRequested { get; set; }

        /// <summary>
        /// Field initializers run before the constructor body, so these parameters are already set
        /// when the constructor builds the commands and calls ApplicaOmaggio paths.
        /// </summary>
        private bool _isOmaggioLibero = Ambiente.ambienteCorrente.ParametriDAL.IsOmaggioLibero;

        /// <summary>
        /// With free gifts, this decides whether Piu and Meno step by one unit (false) or by the
        /// smallest packaging (true).
        /// </summary>
        private bool _isQtaPerOmaggioLibero = Ambiente.ambienteCorrente.ParametriDAL.IsQtaPerOmaggioLibero;

        /// <summary>
        /// Read once; it is get-only, so a parameter change needs a new popup.
        /// </summary>
        public bool IsAbilitataSelezioneListino { get; } = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSelezioneListino;

        #endregion

        #region Gestione Visibilità Pagine
        // variabili per la visibilità delle pagine sconti e imballi
        private bool _isIconaFiltroVisibile;
        /// <summary>
        /// Icon that opens the commission view; set by the constructor and the tab commands, never
        /// while the packaging tab is active.
        /// </summary>
        public bool IsIconaFiltroVisibile
        {
            get
            {
                return _isIconaFiltroVisibile;
            }
            set
            {
                _isIconaFiltroVisibile = value;
                RaisePropertyChanged(nameof(IsIconaFiltroVisibile));
            }
        }

        private bool _isActiveProvvigioni;
        /// <summary>
        /// Toggled by SetVisibiliProvvigioni through the SetVisibileProvvigioni command.
        /// </summary>
        public bool IsActiveProvvigioni
        {
            get
            {
                return _isActiveProvvigioni;
            }
            set
            {
                _isActiveProvvigioni = value;
                RaisePropertyChanged(nameof(IsActiveProvvigioni));
            }
        }

        /// <summary>
        /// Flips IsActiveProvvigioni; one of the two branches always runs.
        /// </summary>
        public void SetVisibiliProvvigioni()
        {
            if (IsActiveProvvigioni)
            {
                IsActiveProvvigioni = false;
            }
            else if (!IsActiveProvvigioni)
            {
                IsActiveProvvigioni = true;
            }
        }

        public Command ShowSconti { get; set; }
        public Command ShowImballi { get; set; }

        private bool _isActiveSconti;
        /// <summary>
        /// These two flags say which tab is current; the tab commands and the constructor keep
        /// exactly one of them true.
        /// </summary>
        public bool IsActiveSconti
        {
            get
            {
                return _isActiveSconti;
            }
            set
            {
                _isActiveSconti = value;
                RaisePropertyChanged(nameof(IsActiveSconti));
            }
        }

        private bool _isVisibleSconti;
        /// <summary>
        /// Whether the discounts tab exists at all for this popup; fixed by the mode chosen in the
        /// constructor.
        /// </summary>
        public bool IsVisibleSconti
        {
            get
            {
                return _isVisibleSconti;
            }
            set
            {
                _isVisibleSconti = value;
                RaisePropertyChanged(nameof(IsVisibleSconti));
            }
        }
        private bool _isActiveImballi;

        public bool IsActiveImballi
        {
            get
            {
                return _isActiveImballi;
            }
            set
            {
                _isActiveImballi = value;
                RaisePropertyChanged(nameof(IsActiveImballi));
            }
        }

        private bool _isVisibleImballi;
        public bool IsVisibleImballi
        {
            get
            {
                return _isVisibleImballi;
            }
            set
            {
                _isVisibleImballi = value;
                RaisePropertyChanged(nameof(IsVisibleImballi));
            }
        }

        private bool _isConfermaVisible;
        /// <summary>
        /// Recomputed by ControllaConferma on every refresh; ControllaCoerenzaQtaTotale also forces
        /// it false after a total that cannot be split.
        /// </summary>
        public bool IsConfermaVisible
        {
            get
            {
                return _isConfermaVisible;
            }
            set
            {
                _isConfermaVisible = value;
                RaisePropertyChanged(nameof(IsConfermaVisible));
            }
        }
        /// <summary>
        /// Shown as "code - description" of the line's article.
        /// </summary>
        public string ArticoloSelezionato
        {
            get
            {
                return RigaOrdine.art.Codice + " - " + RigaOrdine.art.Descrizione;
            }
        }

        /// <summary>
        /// Mirrors the line's changed-net flag; RefreshBindingCambioPrezzatura raises it at its
        /// end.
        /// </summary>
        public bool IsIntermittatoreConferma
        {
            get { return RigaOrdine.IsCambiatoPrezzoNetto; }
        }

        /// <summary>
        /// Starts permissive and lets each rule veto; rules never re-enable, so their order does
        /// not matter.
        /// </summary>
        private bool ControllaConferma()
        {
            bool isConfermaVisibile = true;

            // A gift line with no quantity cannot be confirmed.
            if (RigaOrdine.IsRigaOmaggio && RigaOrdine.QuantitaImputata == 0)
            {
                isConfermaVisibile = false;
            }

            // Only lines with a non-zero IdRiga are checked against the smallest packaging.
            // Example: smallest QtaXImballo 6 and total 4 hides confirm.
            // CaricaListaImballiPerArticolo adds a default entry when the article has none.
            if (RigaOrdine.IdRiga != 0)
            {
                if (RigaOrdine.QuantitaImputata < _imballiTemp.Min(i => i.QtaXImballo))
                {
                    isConfermaVisibile = false;
                }
            }

            // A non-gift line with a non-zero IdRiga and a zero imputed price cannot be confirmed.
            if (RigaOrdine.IdRiga != 0
                && !RigaOrdine.IsRigaOmaggio
                && RigaOrdine.PrezzaturaImputata.PrezzoInValuta == 0)
            {
                isConfermaVisibile = false;
            }

            // With the pricing message shown, confirm hides in list mode (a discount above the
            // maximum) and in net mode while the net is editable. It stays available in net mode
            // when the message says the net price cannot be changed.
            if (IsVisibleMassaggioErrorePrezzatura)
            {
                if (IsCheckedPrezzaturaNetto && PrezzoNettoImputato_IsEnabled)
                {
                    isConfermaVisibile = false;
                }
                else if (!IsCheckedPrezzaturaNetto)
                {
                    isConfermaVisibile = false;
                }
            }

            // Callers assign the result to IsConfermaVisible after each refresh.
            return isConfermaVisibile;
        }
        #endregion

        #region Gestione prezzatura

        /// <summary>
        /// The primo sconto_ is enabled
        /// </summary>
        private bool
            _primoSconto_IsEnabled,
            _secondoSconto_IsEnabled,
            _terzoSconto_IsEnabled,
            _quartoSconto_IsEnabled,
            _quintoSconto_IsEnabled,
            _sestoSconto_IsEnabled,
            _prezzoNettoImputato_IsEnabled;

        /// <summary>
        /// The primo sconto_ is visible
        /// </summary>
        private bool
            _primoScontoInputato_IsVisible,
            _secondoScontoInputato_IsVisible,
            _terzoScontoInputato_IsVisible,
            _quartoScontoInputato_IsVisible,
            _quintoScontoInputato_IsVisible,
            _sestoScontoInputato_IsVisible,
            _scontoApplicato_IsVisible;

        /// <summary>
        /// The prezzo lordo_ style
        /// </summary>
        private Style
            _prezzoLordo_Style,
            _primoSconto_Style,
            _secondoSconto_Style,
            _terzoSconto_Style,
            _quartoSconto_Style,
            _quintoSconto_Style,
            _sestoSconto_Style,
            _prezzoNetto_Style,
            _prezzoNettoImputato_Style,
            _primoScontoInputato_Style,
            _secondoScontoInputato_Style,
            _terzoScontoInputato_Style,
            _quartoScontoInputato_Style,
            _quintoScontoInputato_Style,
            _sestoScontoInputato_Style,
            _prezzoOmaggioImputato_Style;

        /// <summary>
        /// These three have private setters without notification and are set once by
        /// SetStyleByStatoArticolo during construction.
        /// </summary>
        public string LabelQuantita { get; private set; }

        public Style StyleLabelQuantita { get; private set; }

        public bool IsStatoArticoloEccezione { get; private set; }

        /// <summary>
        /// Marks articles in an exception state in the quantity label: the label text comes from
        /// the state's translation key and turns red.
        /// </summary>
        private void SetStyleByStatoArticolo()
        {
            IsStatoArticoloEccezione = RigaOrdine.art.IsStatoArticoloEccezione;

            // The state is only queried for exception articles; otherwise it stays null and the
            // plain label is used.
            var statoEccezione = IsStatoArticoloEccezione
                                 ? RigaOrdine.art.GetStatoEccezioneArticolo(null)
                                 : null;

            // The translation key is built as "ScontiEImballi." followed by the state string, so
            // each state needs a matching label entry.
            LabelQuantita = !string.IsNullOrEmpty(statoEccezione)
                            ? TranslateHelper.GetLabel("ScontiEImballi." + statoEccezione)
                            : TranslateHelper.GetLabel("ScontiEImballi.Quantita");

            StyleLabelQuantita = IsStatoArticoloEccezione
                                 ? StyleHelper.GetStileFromCodice("labelRossaPiccola")
                                 : StyleHelper.GetStileFromCodice("labelNera12(T)");
        }

        /// <summary>
        /// Gets the riga ordine.
        /// </summary>
        /// <value>
        /// The riga ordine.
        /// </value>
        public RigaOrdine RigaOrdine
        {
            get
            {
                return _rigaOrdine;
            }
            set
            {
                _rigaOrdine = value;
                RaisePropertyChanged(nameof(RigaOrdine));
            }
        }

        public string ValoreLordo
        {
            get
            {
                return RigaOrdine.PrezzaturaImputata.PrezzoInValutaFormatted;
            }
        }

        /// <summary>
        /// Both values come from the imputed pricing's formatted strings, and both refresh methods
        /// raise them after changes.
        /// </summary>
        public string ValoreNetto
        {
            get
            {
                return RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted;
            }
        }

        /// <summary>
        /// Gets the valore riga.
        /// </summary>
        /// <value>
        /// The valore riga.
        /// </value>
        public string ValoreRiga
        {
            get
            {
                // Quantity times the displayed net price, two decimals. Example: 12 × 1.50 gives
                // "18.00".
                return (RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("N2");
            }
        }

        /// <summary>
        /// Gets the style qta c arrello.
        /// </summary>
        /// <value>
        /// The style qta c arrello.
        /// </value>
        public Style StyleQtaCArrello
        {
            get
            {
                // The quantity button changes style once the total rises above zero.
                return RigaOrdine.QuantitaImputata > 0
                       ? StyleHelper.GetStileFromCodice("buttonBorderAzzText14NB(T)")
                       : StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
            }

        }

        /// <summary>
        /// The ripristina prezzatura
        /// </summary>
        public Command RipristinaPrezzatura { get; set; }
        /// <summary>
        /// Discount commands, created in the constructor, each open an editor for one slot through
        /// ChangeScontiValue.
        /// </summary>
        public Command ChangePrimoSconto { get; set; }
        public Command ChangeSecondoSconto { get; set; }
        public Command ChangeTerzoSconto { get; set; }
        public Command ChangeQuartoSconto { get; set; }
        public Command ChangeQuintoSconto { get; set; }
        public Command ChangeSestoSconto { get; set; }
        public Command ChangeNetto { get; set; }

        /// <summary>
        /// The prezzatura listino command
        /// </summary>
        public Command PrezzaturaListinoCommand { get; private set; }
        /// <summary>
        /// Switches to the forced net price, possibly after a confirmation popup.
        /// </summary>
        public Command PrezzaturaNettoCommand { get; private set; }
        public Command SelectListinoApplicabileCommand { get; private set; }

        /// <summary>
        /// Filled from the IsVisibileTipoListinoPopUpScontiEImballi parameter in
        /// LoadDatiPrezzatura.
        /// </summary>
        public bool
            IsInvisibileTipoListino
        {
            get { return _isInvisibileTipoListino; }
            set
            {
                _isInvisibileTipoListino = value;
                RaisePropertyChanged(nameof(IsInvisibileTipoListino));
            }
        }

        /// <summary>
        /// Formatted as listino type, three spaces, a dash, three spaces, then the listino's
        /// display description; every mode change rebuilds it in the same form.
        /// </summary>
        public string TipoListino
        {
            get { return _tipoListino; }
            set
            {
                _tipoListino = value;
                RaisePropertyChanged(nameof(TipoListino));
            }
        }

        /// <summary>
        /// True when net pricing or gifts are enabled, so the view can show more than the list
        /// option.
        /// </summary>
        public bool IsMultiPrezzaturaDisponibile { get; private set; }
        /// <summary>
        /// False when the standard price is zero; it gates Piu, Meno, the total keypad and the net
        /// option.
        /// </summary>
        public bool IsEnabledModificaPrezzaturaArticolo { get; private set; }
        public bool IsEnabledModificaPrezzoNetto { get; private set; }
        public bool IsDisabledModificaSconti { get; private set; }
        public bool IsEnabledOmaggioArticolo { get; private set; }

        /// <summary>
        /// True se la prezzatura corrispondente (listino, netto o omaggio) è quella attiva.
        /// </summary>
        private bool
            _isActivePrezzaturaListino,
            _isActivePrezzaturaNetto,
            _isActivePrezzaturaOmaggio,
            _isInvisibileTipoListino;

        private string _tipoListino;


        public bool PrimoSconto_IsVisible { get; private set; }
        /// <summary>
        /// Slots two to six are visible by the configured count of discounts, set in
        /// LoadDatiPrezzatura.
        /// </summary>
        public bool SecondoSconto_IsVisible { get; private set; }
        public bool TerzoSconto_IsVisible { get; private set; }
        public bool QuartoSconto_IsVisible { get; private set; }
        public bool QuintoSconto_IsVisible { get; private set; }
        public bool SestoSconto_IsVisible { get; private set; }

        /// <summary>
        /// Grid columns for the reference discounts in net mode, computed in LoadDatiPrezzatura
        /// only when net price editing is enabled.
        /// </summary>
        public int SecondoScontoInputato_GridColumn { get; private set; }
        public int TerzoScontoInputato_GridColumn { get; private set; }
        public int QuartoScontoInputato_GridColumn { get; private set; }
        public int QuintoScontoInputato_GridColumn { get; private set; }
        public int SestoScontoInputato_GridColumn { get; private set; }
        public int EtichettaScontoCalcolato_GridColumn { get; private set; }
        public int ScontoApplicato_GridColumn { get; private set; }

        private bool _isVisibleMassaggioErrorePrezzatura;
        /// <summary>
        /// Set by net mode when the net cannot be changed, and by a discount above the listino
        /// maximum; cleared at the start of each CambioValorePrezzaturaImputata. ControllaConferma
        /// reads it.
        /// </summary>
        public bool IsVisibleMassaggioErrorePrezzatura
        {
            get
            {
                return _isVisibleMassaggioErrorePrezzatura;
            }
            set
            {
                _isVisibleMassaggioErrorePrezzatura = value;
                RaisePropertyChanged(nameof(IsVisibleMassaggioErrorePrezzatura));
            }
        }

        private string _labelMassaggioErrorePrezzatura;
        public string LabelMassaggioErrorePrezzatura
        {
            get
            {
                return _labelMassaggioErrorePrezzatura;
            }
            set
            {
                _labelMassaggioErrorePrezzatura = value;
                RaisePropertyChanged(nameof(LabelMassaggioErrorePrezzatura));
            }
        }

        /// <summary>
        /// Shown when a priced line still has no quantity.
        /// </summary>
        public bool IsVisibleMessaggioErrore
        {
            get { return IsEnabledModificaPrezzaturaArticolo && RigaOrdine.QuantitaImputata == 0; }
        }

        /// <summary>
        /// Radio state for the three pricing modes. Each Set* method checks its own and unchecks
        /// the other two, while the _isActive* flags record which pricing is really applied to the
        /// line.
        /// </summary>
        private bool _isCheckedPrezzaturaListino;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked prezzatura listino.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checked prezzatura listino; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckedPrezzaturaListino
        {
            get
            {
                return _isCheckedPrezzaturaListino;
            }
            set
            {
                _isCheckedPrezzaturaListino = value;
                RaisePropertyChanged(nameof(IsCheckedPrezzaturaListino));
            }
        }

        private bool _isCheckedPrezzaturaNetto;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked prezzatura netto.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is checked prezzatura netto; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckedPrezzaturaNetto
        {
            get
            {
                return _isCheckedPrezzaturaNetto;
            }
            set
            {
                _isCheckedPrezzaturaNetto = value;
                RaisePropertyChanged(nameof(IsCheckedPrezzaturaNetto));
            }
        }

        private bool _isCheckedPrezzaturaOmaggio;
        public bool IsCheckedPrezzaturaOmaggio
        {
            get
            {
                return _isCheckedPrezzaturaOmaggio;
            }
            set
            {
                _isCheckedPrezzaturaOmaggio = value;
                RaisePropertyChanged(nameof(IsCheckedPrezzaturaOmaggio));
            }
        }

        /// <summary>
        /// Text of the gross price button; depending on the mode it shows the imputed or the
        /// standard gross price.
        /// </summary>
        private string _prezzoLordo;
        /// <summary>
        /// Gets or sets the prezzo lordo.
        /// </summary>
        /// <value>
        /// The prezzo lordo.
        /// </value>
        public string PrezzoLordo
        {
            get
            {
                return _prezzoLordo;
            }
            set
            {
                _prezzoLordo = value;
                RaisePropertyChanged(nameof(PrezzoLordo));
            }
        }

        /// <summary>
        /// Display strings for the six slots. "-0" marks a zero slot, and
        /// SetRiferimentiPrezzaturaNetto compares against that exact text to decide which reference
        /// columns show.
        /// </summary>
        private string _primoSconto;
        /// <summary>
        /// Gets or sets the primo sconto.
        /// </summary>
        /// <value>
        /// The primo sconto.
        /// </value>
        public string PrimoSconto
        {
            get
            {
                return _primoSconto;
            }
            set
            {
                _primoSconto = value;
                RaisePropertyChanged(nameof(PrimoSconto));
            }
        }

        private string _secondoSconto;
        /// <summary>
        /// Gets or sets the secondo sconto.
        /// </summary>
        /// <value>
        /// The secondo sconto.
        /// </value>
        public string SecondoSconto
        {
            get
            {
                return _secondoSconto;
            }
            set
            {
                _secondoSconto = value;
                RaisePropertyChanged(nameof(SecondoSconto));
            }
        }

        private string _terzoSconto;
        /// <summary>
        /// Gets or sets the terzo sconto.
        /// </summary>
        /// <value>
        /// The terzo sconto.
        /// </value>
        public string TerzoSconto
        {
            get
            {
                return _terzoSconto;
            }
            set
            {
                _terzoSconto = value;
                RaisePropertyChanged(nameof(TerzoSconto));
            }
        }

        private string _quartoSconto;
        /// <summary>
        /// Gets or sets the quarto sconto.
        /// </summary>
        /// <value>
        /// The quarto sconto.
        /// </value>
        public string QuartoSconto
        {
            get
            {
                return _quartoSconto;
            }
            set
            {
                _quartoSconto = value;
                RaisePropertyChanged(nameof(QuartoSconto));
            }
        }

        private string _quintoSconto;
        /// <summary>
        /// Gets or sets the quinto sconto.
        /// </summary>
        /// <value>
        /// The quinto sconto.
        /// </value>
        public string QuintoSconto
        {
            get
            {
                return _quintoSconto;
            }
            set
            {
                _quintoSconto = value;
                RaisePropertyChanged(nameof(QuintoSconto));
            }
        }

        private string _sestoSconto;
        /// <summary>
        /// Gets or sets the sesto sconto.
        /// </summary>
        /// <value>
        /// The sesto sconto.
        /// </value>
        public string SestoSconto
        {
            get
            {
                return _sestoSconto;
            }
            set
            {
                _sestoSconto = value;
                RaisePropertyChanged(nameof(SestoSconto));
            }
        }

        /// <summary>
        /// Total discount against the standard gross price, recomputed in list mode by both
        /// SetRiferimentiPrezzaturaStandard and RefreshBindingCambioPrezzatura.
        /// </summary>
        private string _scontoTotaleListino;
        /// <summary>
        /// Gets or sets the sconto totale listino.
        /// </summary>
        /// <value>
        /// The sconto totale listino.
        /// </value>
        public string ScontoTotaleListino
        {
            get
            {
                return _scontoTotaleListino;
            }
            set
            {
                _scontoTotaleListino = value;
                RaisePropertyChanged(nameof(ScontoTotaleListino));
            }
        }

        private string _prezzoNetto;
        /// <summary>
        /// Gets or sets the prezzo netto.
        /// </summary>
        /// <value>
        /// The prezzo netto.
        /// </value>
        public string PrezzoNetto
        {
            get
            {
                return _prezzoNetto;
            }
            set
            {
                _prezzoNetto = value;
                RaisePropertyChanged(nameof(PrezzoNetto));
            }
        }

        /// <summary>
        /// Extra discount implied by a forced net price, computed only in the net branch of
        /// RefreshBindingCambioPrezzatura.
        /// </summary>
        private string _scontoApplicato;
        public string ScontoApplicato
        {
            get
            {
                return _scontoApplicato;
            }
            set
            {
                _scontoApplicato = value;
                RaisePropertyChanged(nameof(ScontoApplicato));
            }
        }

        /// <summary>
        /// Set together with ScontoTotaleListino in SetRiferimentiPrezzaturaStandard, but in
        /// RefreshBindingCambioPrezzatura only inside the net-mode branch.
        /// </summary>
        private string _scontoCalcolatoTotale;
        /// <summary>
        /// Gets or sets the total sconto.
        /// </summary>
        /// <value>
        /// The total sconto.
        /// </value>
        public string ScontoTotale
        {
            get
            {
                return _scontoCalcolatoTotale;
            }
            set
            {
                _scontoCalcolatoTotale = value;
                RaisePropertyChanged(nameof(ScontoTotale));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [primo sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [primo sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool PrimoSconto_IsEnabled
        {
            get
            {
                return _primoSconto_IsEnabled;
            }
            set
            {
                _primoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(PrimoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [secondo sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [secondo sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool SecondoSconto_IsEnabled
        {
            get
            {
                return _secondoSconto_IsEnabled;
            }
            set
            {
                _secondoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(SecondoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [terzo sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [terzo sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool TerzoSconto_IsEnabled
        {
            get
            {
                return _terzoSconto_IsEnabled;
            }
            set
            {
                _terzoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(TerzoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [quarto sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [quarto sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool QuartoSconto_IsEnabled
        {
            get
            {
                return _quartoSconto_IsEnabled;
            }
            set
            {
                _quartoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(QuartoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [quinto sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [quinto sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool QuintoSconto_IsEnabled
        {
            get
            {
                return _quintoSconto_IsEnabled;
            }
            set
            {
                _quintoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(QuintoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [sesto sconto is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sesto sconto is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool SestoSconto_IsEnabled
        {
            get
            {
                return _sestoSconto_IsEnabled;
            }
            set
            {
                _sestoSconto_IsEnabled = value;
                RaisePropertyChanged(nameof(SestoSconto_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [prezzo netto imputato is enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [prezzo netto imputato is enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool PrezzoNettoImputato_IsEnabled
        {
            get
            {
                return _prezzoNettoImputato_IsEnabled;
            }
            set
            {
                _prezzoNettoImputato_IsEnabled = value;
                RaisePropertyChanged(nameof(PrezzoNettoImputato_IsEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [primo sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [primo sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool PrimoScontoInputato_IsVisible
        {
            get
            {
                return _primoScontoInputato_IsVisible;
            }
            set
            {
                _primoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(PrimoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [secondo sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [secondo sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool SecondoScontoInputato_IsVisible
        {
            get
            {
                return _secondoScontoInputato_IsVisible;
            }
            set
            {
                _secondoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(SecondoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [terzo sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [terzo sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool TerzoScontoInputato_IsVisible
        {
            get
            {
                return _terzoScontoInputato_IsVisible;
            }
            set
            {
                _terzoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(TerzoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [quarto sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [quarto sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool QuartoScontoInputato_IsVisible
        {
            get
            {
                return _quartoScontoInputato_IsVisible;
            }
            set
            {
                _quartoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(QuartoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [quinto sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [quinto sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool QuintoScontoInputato_IsVisible
        {
            get
            {
                return _quintoScontoInputato_IsVisible;
            }
            set
            {
                _quintoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(QuintoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [sesto sconto inputato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sesto sconto inputato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool SestoScontoInputato_IsVisible
        {
            get
            {
                return _sestoScontoInputato_IsVisible;
            }
            set
            {
                _sestoScontoInputato_IsVisible = value;
                RaisePropertyChanged(nameof(SestoScontoInputato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [sconto applicato is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sconto applicato is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ScontoApplicato_IsVisible
        {
            get
            {
                return _scontoApplicato_IsVisible;
            }
            set
            {
                _scontoApplicato_IsVisible = value;
                RaisePropertyChanged(nameof(ScontoApplicato_IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets the prezzo lordo_ style.
        /// </summary>
        /// <value>
        /// The prezzo lordo_ style.
        /// </value>
        public Style PrezzoLordo_Style
        {
            get
            {
                return _prezzoLordo_Style;
            }
            set
            {
                _prezzoLordo_Style = value;
                RaisePropertyChanged(nameof(PrezzoLordo_Style));
            }
        }

        /// <summary>
        /// Gets or sets the primo sconto_ style.
        /// </summary>
        /// <value>
        /// The primo sconto_ style.
        /// </value>
        public Style PrimoSconto_Style
        {
            get
            {
                return _primoSconto_Style;
            }
            set
            {
                _primoSconto_Style = value;
                RaisePropertyChanged(nameof(PrimoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the secondo sconto_ style.
        /// </summary>
        /// <value>
        /// The secondo sconto_ style.
        /// </value>
        public Style SecondoSconto_Style
        {
            get
            {
                return _secondoSconto_Style;
            }
            set
            {
                _secondoSconto_Style = value;
                RaisePropertyChanged(nameof(SecondoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the terzo sconto_ style.
        /// </summary>
        /// <value>
        /// The terzo sconto_ style.
        /// </value>
        public Style TerzoSconto_Style
        {
            get
            {
                return _terzoSconto_Style;
            }
            set
            {
                _terzoSconto_Style = value;
                RaisePropertyChanged(nameof(TerzoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the quarto sconto_ style.
        /// </summary>
        /// <value>
        /// The quarto sconto_ style.
        /// </value>
        public Style QuartoSconto_Style
        {
            get
            {
                return _quartoSconto_Style;
            }
            set
            {
                _quartoSconto_Style = value;
                RaisePropertyChanged(nameof(QuartoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the quinto sconto_ style.
        /// </summary>
        /// <value>
        /// The quinto sconto_ style.
        /// </value>
        public Style QuintoSconto_Style
        {
            get
            {
                return _quintoSconto_Style;
            }
            set
            {
                _quintoSconto_Style = value;
                RaisePropertyChanged(nameof(QuintoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the sesto sconto_ style.
        /// </summary>
        /// <value>
        /// The sesto sconto_ style.
        /// </value>
        public Style SestoSconto_Style
        {
            get
            {
                return _sestoSconto_Style;
            }
            set
            {
                _sestoSconto_Style = value;
                RaisePropertyChanged(nameof(SestoSconto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the prezzo netto_ style.
        /// </summary>
        /// <value>
        /// The prezzo netto_ style.
        /// </value>
        public Style PrezzoNetto_Style
        {
            get
            {
                return _prezzoNetto_Style;
            }
            set
            {
                _prezzoNetto_Style = value;
                RaisePropertyChanged(nameof(PrezzoNetto_Style));
            }
        }

        /// <summary>
        /// Gets or sets the prezzo netto imputato_ style.
        /// </summary>
        /// <value>
        /// The prezzo netto imputato_ style.
        /// </value>
        public Style PrezzoNettoImputato_Style
        {
            get
            {
                return _prezzoNettoImputato_Style;
            }
            set
            {
                _prezzoNettoImputato_Style = value;
                RaisePropertyChanged(nameof(PrezzoNettoImputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the primo sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The primo sconto inputato_ style.
        /// </value>
        public Style PrimoScontoInputato_Style
        {
            get
            {
                return _primoScontoInputato_Style;
            }
            set
            {
                _primoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(PrimoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the secondo sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The secondo sconto inputato_ style.
        /// </value>
        public Style SecondoScontoInputato_Style
        {
            get
            {
                return _secondoScontoInputato_Style;
            }
            set
            {
                _secondoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(SecondoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the terzo sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The terzo sconto inputato_ style.
        /// </value>
        public Style TerzoScontoInputato_Style
        {
            get
            {
                return _terzoScontoInputato_Style;
            }
            set
            {
                _terzoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(TerzoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the quarto sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The quarto sconto inputato_ style.
        /// </value>
        public Style QuartoScontoInputato_Style
        {
            get
            {
                return _quartoScontoInputato_Style;
            }
            set
            {
                _quartoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(QuartoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the quinto sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The quinto sconto inputato_ style.
        /// </value>
        public Style QuintoScontoInputato_Style
        {
            get
            {
                return _quintoScontoInputato_Style;
            }
            set
            {
                _quintoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(QuintoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the sesto sconto inputato_ style.
        /// </summary>
        /// <value>
        /// The sesto sconto inputato_ style.
        /// </value>
        public Style SestoScontoInputato_Style
        {
            get
            {
                return _sestoScontoInputato_Style;
            }
            set
            {
                _sestoScontoInputato_Style = value;
                RaisePropertyChanged(nameof(SestoScontoInputato_Style));
            }
        }

        /// <summary>
        /// Gets or sets the prezzo omaggio imputato_ style.
        /// </summary>
        /// <value>
        /// The prezzo omaggio imputato_ style.
        /// </value>
        public Style PrezzoOmaggioImputato_Style
        {
            get
            {
                return _prezzoOmaggioImputato_Style;
            }
            set
            {
                _prezzoOmaggioImputato_Style = value;
                RaisePropertyChanged(nameof(PrezzoOmaggioImputato_Style));
            }
        }

        /// <summary>
        /// Loads the dati prezzatura.
        /// </summary>
        private void LoadDatiPrezzatura()
        {
            // Runs once from the constructor; it reads parameters, fetches listino limits, builds
            // button styles and grid columns, then applies the line's current pricing mode.
            IsInvisibileTipoListino = Ambiente.ambienteCorrente.ParametriDAL.IsVisibileTipoListinoPopUpScontiEImballi;
            // A zero standard price locks quantity and price editing.
            IsEnabledModificaPrezzaturaArticolo = RigaOrdine.PrezzaturaStandard.PrezzoInValuta != 0;
            // Net price editing needs both the parameter and a priced article.
            IsEnabledModificaPrezzoNetto = Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && IsEnabledModificaPrezzaturaArticolo;
            IsEnabledOmaggioArticolo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoOmaggio;
            if (IsEnabledOmaggioArticolo)
            {
                // Extra rows in the view need room; each option adds 50 to the requested height.
                HeightRequested += 50;
            }

            IsVisibileEuroKg = Ambiente.ambienteCorrente.ParametriDAL.IsVisibileEuroKg;
            if (IsVisibileEuroKg)
            {
                HeightRequested += 50;
            }

            IsVisibileProvvigioni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProvvigioni;
            // Fills the commission texts before the first refresh.
            SetValoriProvvigione();

            // caricamento tipo listino applicato e verifica se consentito lo sconto
            var infoListino = GestioneListino.GetInfoListino(Ambiente.ambienteCorrente, RigaOrdine.art, RigaOrdine.PrezzaturaStandard.ListinoUtilizzato, DateTime.Now, 0);
            // The standard listino is looked up for today with quantity 0. Its blocked-discount
            // flag and maximum discount are written onto the standard pricing, where later checks
            // can read them.
            RigaOrdine.PrezzaturaStandard.IsScontiBloccati = infoListino.IsScontiBloccati;
            RigaOrdine.PrezzaturaStandard.ScontoMassimoListino = infoListino.ScontoMassimoListino;

            // verifica se la prezzatura che ho e differente dallo standard perche fixata a mano devo riguardarmi il
            // valore del massimo sconto consentito per lo sconto 1.
            if (RigaOrdine.PrezzaturaStandard.ListinoUtilizzato != RigaOrdine.PrezzaturaImputata.ListinoUtilizzato)
            {
                // A pricing set by hand on another listino needs that listino's own maximum
                // discount.
                var infoListinoImputato = GestioneListino.GetInfoListino(Ambiente.ambienteCorrente, RigaOrdine.art, RigaOrdine.PrezzaturaImputata.ListinoUtilizzato, DateTime.Now, 0);
                RigaOrdine.PrezzaturaImputata.ScontoMassimoListino = infoListinoImputato.ScontoMassimoListino;
            }

            // Discounts are reported as blocked only when the parameter enables listino blocking
            // and the standard listino blocks them.
            IsDisabledModificaSconti = GestioneParametri.IsAbilitatoBloccoScontiDaListino(Ambiente.ambienteCorrente) && RigaOrdine.PrezzaturaStandard.IsScontiBloccati;

            TipoListino = RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.Tipo + "   -   " + RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.CodiceDescrizioneXVisualizzazione;

            IsMultiPrezzaturaDisponibile = IsEnabledModificaPrezzoNetto || IsEnabledOmaggioArticolo;

            var numeroScontiVisibili =
                Ambiente.ambienteCorrente.ParametriDAL.NumeroScontiVisibili;

            // Slots open by configured count. Example: a count of 3 shows the second and third
            // slots and hides four to six.
            SecondoSconto_IsVisible = numeroScontiVisibili >= 2;
            TerzoSconto_IsVisible = numeroScontiVisibili >= 3;
            QuartoSconto_IsVisible = numeroScontiVisibili >= 4;
            QuintoSconto_IsVisible = numeroScontiVisibili >= 5;
            SestoSconto_IsVisible = numeroScontiVisibili >= 6;

            // stili pulsnati
            _stylePulsanteBloccato = new Style(typeof(Button));
            // Four button styles are built once per popup and shared by every price button: locked
            // (grey), enabled (white), changed (yellow) and gift active (red).
            _stylePulsanteBloccato.Setters.Add(Button.FontSizeProperty, 10);
            _stylePulsanteBloccato.Setters.Add(Button.TextColorProperty, Color.Black);
            _stylePulsanteBloccato.Setters.Add(Button.BorderColorProperty, Color.LightGray);
            _stylePulsanteBloccato.Setters.Add(Button.BackgroundColorProperty, Color.FromHex("F0F0F0"));

            _stylePulsanteAbilitato = new Style(typeof(Button));
            _stylePulsanteAbilitato.Setters.Add(Button.FontSizeProperty, 10);
            _stylePulsanteAbilitato.Setters.Add(Button.TextColorProperty, Color.FromHex("00A9E4"));
            _stylePulsanteAbilitato.Setters.Add(Button.BorderColorProperty, Color.Black);
            _stylePulsanteAbilitato.Setters.Add(Button.BackgroundColorProperty, Color.White);

            _stylePulsanteModificato = new Style(typeof(Button));
            _stylePulsanteModificato.Setters.Add(Button.FontSizeProperty, 10);
            _stylePulsanteModificato.Setters.Add(Button.TextColorProperty, Color.FromHex("00A9E4"));
            _stylePulsanteModificato.Setters.Add(Button.BorderColorProperty, Color.Black);
            _stylePulsanteModificato.Setters.Add(Button.BackgroundColorProperty, Color.Yellow);

            _styleOmaggioAttivo = new Style(typeof(Button));
            _styleOmaggioAttivo.Setters.Add(Button.FontSizeProperty, 10);
            _styleOmaggioAttivo.Setters.Add(Button.TextColorProperty, Color.White);
            _styleOmaggioAttivo.Setters.Add(Button.BorderColorProperty, Color.Black);
            _styleOmaggioAttivo.Setters.Add(Button.BackgroundColorProperty, Color.Red);

            // colonna dello sconto in input (Per visualizzarli se abilitati) in griglia della prezzatura
            if (IsEnabledModificaPrezzoNetto)
            {
                // Columns are given only to visible slots with a non-zero standard discount,
                // counting from 0 when the first discount is set, from -1 otherwise. Example:
                // first 10, second 0, third 5, three visible: third gets 1, others 0,
                // ScontoApplicato gets 2.
                int colCount = RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 != 0 ? 0 : -1;

                SecondoScontoInputato_GridColumn = SecondoSconto_IsVisible
                                                   && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 != 0
                                                   ? ++colCount : 0;

                TerzoScontoInputato_GridColumn = TerzoSconto_IsVisible
                                                    && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 != 0
                                                   ? ++colCount : 0;

                QuartoScontoInputato_GridColumn = QuartoSconto_IsVisible
                                                     && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 != 0
                                                   ? ++colCount : 0;

                QuintoScontoInputato_GridColumn = QuintoSconto_IsVisible
                                                      && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 != 0
                                                   ? ++colCount : 0;

                SestoScontoInputato_GridColumn = SestoSconto_IsVisible
                                                    && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 != 0
                                                   ? ++colCount : 0;

                // The applied-discount column always follows the last counted slot; with no
                // standard discounts at all it gets column 0.
                ScontoApplicato_GridColumn = ++colCount;

                // The reference discount buttons are always locked; they only show the standard
                // values in net mode.
                PrimoScontoInputato_Style = _stylePulsanteBloccato;
                SecondoScontoInputato_Style = _stylePulsanteBloccato;
                TerzoScontoInputato_Style = _stylePulsanteBloccato;
                QuartoScontoInputato_Style = _stylePulsanteBloccato;
                QuintoScontoInputato_Style = _stylePulsanteBloccato;
                SestoScontoInputato_Style = _stylePulsanteBloccato;
            }

            // imposto la prezzatura corrente e relativi valori
            if (RigaOrdine.IsRigaOmaggio)
            {
                // Backing fields are set directly so the mode is in place before the refresh
                // below, without running the mode-switch logic.
                _isCheckedPrezzaturaOmaggio = _isActivePrezzaturaOmaggio = true;
                SetRiferimentiPrezzaturaOmaggio();

                if (RigaOrdine.DescrizioniAggiuntive?.Any() == true)
                {
                    // The gift text is rebuilt by joining the stored description rows. It is
                    // written to the field, not the property, so the setter's checks and the row
                    // rebuild are skipped.
                    _descrizioneOmaggio = string.Join("", RigaOrdine.DescrizioniAggiuntive.Select(i => i.Descrizione));
                }
            }
            else if (IsEnabledModificaPrezzoNetto && RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato)
            {
                // A line saved with a forced net reopens in net mode only if net editing is still
                // enabled; otherwise it falls to list mode.
                _isCheckedPrezzaturaNetto = _isActivePrezzaturaNetto = true;
                SetRiferimentiPrezzaturaNetto();
            }
            else
            {
                _isCheckedPrezzaturaListino = _isActivePrezzaturaListino = true;
                SetRiferimentiPrezzaturaStandard();
            }

            // Raises the price values and computes the first confirm state; _imballiTemp must
            // already be loaded here.
            RefreshBindingCambioPrezzatura();

        }

        /// <summary>
        /// Sets the prezzatura standard.
        /// </summary>
        private void SetPrezzaturaStandard()
        {
            // Controlli per evitare cambiamenti di prezzatura a cascata.
            if (!_isActivePrezzaturaListino)
            {
                // Only a real mode switch rebuilds the pricing; repeated taps while list mode is
                // active reach only the check updates below.
                _isActivePrezzaturaListino = true;
                _isActivePrezzaturaNetto = false;
                _isActivePrezzaturaOmaggio = false;

                // Leaving gift mode first restores the normal row type and quantity rules.
                if (RigaOrdine.IsRigaOmaggio)
                {
                    ApplicaOmaggioRigaOrdine(false);
                }

                // Imposto i valori della prezzatura della riga ordine (utilizzo il clone e non l'istanza per evitare in caso queste si triggerino simultaneamente)
                // aggiornando vari riferimenti nel rigaordine
                RigaOrdine.PrezzaturaImputata = RigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                // The imputed pricing is replaced with a Clone of the standard one, with the
                // forced-net flag off, so the standard instance is not modified by later edits
                // here.
                RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = false;

                TipoListino = RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.Tipo + "   -   " + RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.CodiceDescrizioneXVisualizzazione;

                // Richiamo il metodo per impostare i riferimenti
                SetRiferimentiPrezzaturaStandard();
            }

            // Azzero le check non utilizzate
            IsCheckedPrezzaturaListino = true;
            // These run even when the guard skipped the rebuild, so a repeat tap just re-syncs the
            // radio buttons and refreshes quantities.
            IsCheckedPrezzaturaNetto = false;
            IsCheckedPrezzaturaOmaggio = false;
            RefreshBindingCambioImballi();
        }

        /// <summary>
        /// Imposta i riferimenti secondo la prezzatura standard
        /// </summary>
        private void SetRiferimentiPrezzaturaStandard()
        {
            // In list mode all shown values come from the imputed pricing, so manual edits appear
            // here.
            PrezzoLordo = RigaOrdine.PrezzaturaImputata.PrezzoInValutaFormatted;

            // Zero discounts show as "-0", which marks an empty slot for the rest of the class.
            PrimoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();

            SecondoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();

            TerzoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();

            QuartoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();

            QuintoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();

            SestoSconto =
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();

            PrezzoNetto = RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted;

            // The total discount divides by the standard gross price, so a zero price skips the
            // formula.
            if (RigaOrdine.PrezzaturaStandard.PrezzoInValuta != 0)
            {
                // Example: standard gross 10.00 and net 8.00 give 100 - 80 = 20; it is negated and
                // rounded, so the view shows "-20".
                var ScontoTotaleTemp = 100 - RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione / RigaOrdine.PrezzaturaStandard.PrezzoInValuta * 100;
                // Rounding uses the configured number of discount decimals with banker's rounding.
                ScontoTotaleListino = ScontoTotale = Math.Round(-ScontoTotaleTemp, Ambiente.ambienteCorrente.ParametriDAL.NrDecimaliPerSconti, MidpointRounding.ToEven).ToString();
            }
            else
            {
                ScontoTotaleListino = "0";
            }

            // comportamento di abilitazione degli sconti, da parametro: inizialmente attivi o disabilitati. Idem per il prezzo netto
            var isScontoStandardFisso = GestioneParametri.IsAbilitataModifcaScontoSettatoDaPrezzaturaStandard(Ambiente.ambienteCorrente);

            // When the parameter is off, slots already holding a standard discount count as set
            // and are locked; when it is on, every slot allowed by its own parameter stays
            // editable.
            var primoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 != 0;
            var secondoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 != 0;
            var terzoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 != 0;
            var quartoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 != 0;
            var quintoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 != 0;
            var sestoScontoVisibile = !isScontoStandardFisso && RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 != 0;

            // Example: parameter off, slot-one modifiable, standard first discount 10: the slot
            // counts as set, so it is disabled.
            PrimoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto1Modificabile && !primoScontoVisibile;
            SecondoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto2Modificabile && !secondoScontoVisibile;
            TerzoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto3Modificabile && !terzoScontoVisibile;
            QuartoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto4Modificabile && !quartoScontoVisibile;
            QuintoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto5Modificabile && !quintoScontoVisibile;
            SestoSconto_IsEnabled = Ambiente.ambienteCorrente.ParametriDAL.IsSconto6Modificabile && !sestoScontoVisibile;

            // disabilito prezzo netto e prezzo sconto
            PrezzoNettoImputato_IsEnabled = false;

            // List mode hides the net-mode reference columns and the applied discount.
            PrimoScontoInputato_IsVisible = false;
            SecondoScontoInputato_IsVisible = false;
            TerzoScontoInputato_IsVisible = false;
            QuartoScontoInputato_IsVisible = false;
            QuintoScontoInputato_IsVisible = false;
            SestoScontoInputato_IsVisible = false;
            ScontoApplicato_IsVisible = false;

            // stili
            PrezzoLordo_Style = _stylePulsanteBloccato;

            // An editable slot turns yellow once the line reports that discount as changed, white
            // otherwise; a locked slot is grey.
            PrimoSconto_Style = PrimoSconto_IsEnabled
                                ? (RigaOrdine.IsCambiatoScontoORicarica1
                                    ? _stylePulsanteModificato
                                    : _stylePulsanteAbilitato)
                                : _stylePulsanteBloccato;

            SecondoSconto_Style = SecondoSconto_IsEnabled
                                  ? (RigaOrdine.IsCambiatoScontoORicarica2
                                      ? _stylePulsanteModificato
                                      : _stylePulsanteAbilitato)
                                  : _stylePulsanteBloccato;

            TerzoSconto_Style = TerzoSconto_IsEnabled
                                ? (RigaOrdine.IsCambiatoScontoORicarica3
                                    ? _stylePulsanteModificato
                                    : _stylePulsanteAbilitato)
                                : _stylePulsanteBloccato;

            QuartoSconto_Style = QuartoSconto_IsEnabled
                                 ? (RigaOrdine.IsCambiatoScontoORicarica4
                                     ? _stylePulsanteModificato
                                     : _stylePulsanteAbilitato)
                                 : _stylePulsanteBloccato;

            QuintoSconto_Style = QuintoSconto_IsEnabled
                                 ? (RigaOrdine.IsCambiatoScontoORicarica5
                                     ? _stylePulsanteModificato
                                     : _stylePulsanteAbilitato)
                                 : _stylePulsanteBloccato;

            SestoSconto_Style = SestoSconto_IsEnabled
                                 ? (RigaOrdine.IsCambiatoScontoORicarica6
                                     ? _stylePulsanteModificato
                                     : _stylePulsanteAbilitato)
                                 : _stylePulsanteBloccato;

            PrezzoNetto_Style = _stylePulsanteBloccato;

            PrezzoNettoImputato_Style = _stylePulsanteBloccato;

            PrezzoOmaggioImputato_Style = _stylePulsanteBloccato;

            // Switching to list mode clears any message left by the net mode.
            IsVisibleMassaggioErrorePrezzatura = false;
        }

        /// <summary>
        /// Sets the prezzo netto forzato.
        /// </summary>
        private void SetPrezzoNettoForzato()
        {
            // Controlli per evitare cambiamenti di prezzatura a cascata.
            if (!_isActivePrezzaturaNetto)
            {
                // Same guard as the list mode: the pricing is rebuilt only when net mode is not
                // already applied.
                _isActivePrezzaturaListino = false;
                _isActivePrezzaturaNetto = true;
                _isActivePrezzaturaOmaggio = false;

                // A gift row is turned back into a normal row before net pricing is built.
                if (RigaOrdine.IsRigaOmaggio)
                {
                    ApplicaOmaggioRigaOrdine(false);
                }

                // Imposto i valori della prezzatura della riga ordine (utilizzo il clone e non l'istanza per evitare in caso queste si triggerino simultaneamente)
                // aggiornando vari riferimenti nel rigaordine
                RigaOrdine.PrezzaturaImputata = RigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                TipoListino = RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.Tipo + "   -   " + RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.CodiceDescrizioneXVisualizzazione;

                // The standard net becomes the new gross price with all discounts zeroed. Example:
                // gross 10 with a 20 percent discount becomes gross 8 with no discounts.
                RigaOrdine.PrezzaturaImputata.PrezzoInValuta = RigaOrdine.PrezzaturaStandard.PrezzoNettoXVisualizzazione;

                // The discounts are zeroed and the forced flag set after the gross price moves, so
                // the net equals the former standard net.
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;

                // Richiamo il medoto per impostare i riferimenti
                SetRiferimentiPrezzaturaNetto();


            }

            // Azzero le check non utilizzate
            IsCheckedPrezzaturaListino = false;
            IsCheckedPrezzaturaNetto = true;
            IsCheckedPrezzaturaOmaggio = false;
            RefreshBindingCambioImballi();
        }

        /// <summary>
        /// Imposta i riferimenti secondo la prezzatura netto
        /// </summary>
        private void SetRiferimentiPrezzaturaNetto()
        {
            // Net mode shows the standard pricing for reference; only the imputed net differs and
            // is edited through ChangeValoreNetto.
            PrezzoLordo = RigaOrdine.PrezzaturaStandard.PrezzoInValutaFormatted;

            PrimoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1.ToString();

            SecondoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2.ToString();

            TerzoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3.ToString();

            QuartoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4.ToString();

            QuintoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5.ToString();

            SestoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6.ToString();

            PrezzoNetto = RigaOrdine.PrezzaturaStandard.PrezzoNettoFormatted;

            // Discounts cannot be edited in net mode; the price is entered only as a net value.
            PrimoSconto_IsEnabled = false;
            SecondoSconto_IsEnabled = false;
            TerzoSconto_IsEnabled = false;
            QuartoSconto_IsEnabled = false;
            QuintoSconto_IsEnabled = false;
            SestoSconto_IsEnabled = false;

            // verifico che il prezzo netto sia modificabile
            PrezzoNettoImputato_IsEnabled = GestioneDocumento.IsAbilitataModificaPrezzoNettoImputato(Ambiente.ambienteCorrente, RigaOrdine);

            // Reference columns appear for slots whose standard discount is not "-0", matching the
            // grid columns computed in LoadDatiPrezzatura.
            PrimoScontoInputato_IsVisible = PrimoSconto != "-0";
            SecondoScontoInputato_IsVisible = SecondoSconto != "-0";
            TerzoScontoInputato_IsVisible = TerzoSconto != "-0";
            QuartoScontoInputato_IsVisible = QuartoSconto != "-0";
            QuintoScontoInputato_IsVisible = QuintoSconto != "-0";
            SestoScontoInputato_IsVisible = SestoSconto != "-0";

            // stili
            PrezzoLordo_Style = _stylePulsanteBloccato;
            PrimoSconto_Style = _stylePulsanteBloccato;
            SecondoSconto_Style = _stylePulsanteBloccato;
            TerzoSconto_Style = _stylePulsanteBloccato;
            QuartoSconto_Style = _stylePulsanteBloccato;
            QuintoSconto_Style = _stylePulsanteBloccato;
            SestoSconto_Style = _stylePulsanteBloccato;
            PrezzoNetto_Style = _stylePulsanteBloccato;
            // An editable net button uses the yellow changed style, a locked one grey.
            PrezzoNettoImputato_Style = PrezzoNettoImputato_IsEnabled ? _stylePulsanteModificato : _stylePulsanteBloccato;
            PrezzoOmaggioImputato_Style = _stylePulsanteBloccato;

            // A locked net shows a fixed message; ControllaConferma then still allows confirm in
            // net mode.
            IsVisibleMassaggioErrorePrezzatura = !PrezzoNettoImputato_IsEnabled;
            LabelMassaggioErrorePrezzatura = IsVisibleMassaggioErrorePrezzatura
                                             ? "Attenzione, il prezzo netto non risulta modificabile"
                                             : string.Empty;
        }

        /// <summary>
        /// Permette di selezionare uno dei listini applicabili all'articolo per la quantita impostata
        /// </summary>
        private void SelectListinoApplicabile()
        {
            // The standard pricing is taken as the master pricing that may need adding to the
            // choices.
            var prezzaturaAnagrafica = RigaOrdine.PrezzaturaStandard;
            // The selectable listini come from parameters; pricings for them are fetched for the
            // current article, header and quantity.
            var listiniSelezionabili = Ambiente.ambienteCorrente.ParametriDAL.ListaListiniSelezionabiliInInserimentoDoc;
            var prezzatureApplicabili = GestioneListino.GetPrezzatureDaListaListini(Ambiente.ambienteCorrente, _testataOrdine, listiniSelezionabili, RigaOrdine.art, RigaOrdine.QuantitaImputata);

            // The picker opens only if some candidate uses another listino; when all use the
            // master one, or none exist, the tap does nothing.
            if (prezzatureApplicabili.Any(i => i.ListinoUtilizzato != prezzaturaAnagrafica.ListinoUtilizzato))
            {
                // aggiungo la prezzatura di anagrafica se non presente tra quelle applicabili
                if (!prezzatureApplicabili.Any(i => i.ListinoUtilizzato == prezzaturaAnagrafica.ListinoUtilizzato))
                {
                    // The master pricing is added so the user can go back to it.
                    prezzatureApplicabili.Add(prezzaturaAnagrafica);
                }

                // Opens the picker with the candidates and the master listino; the picker sizes
                // are fixed at 600 by 500.
                var selezioneTipoListinoPopUp = new SelezioneTipoListinoPopUpViewModel(prezzatureApplicabili, prezzaturaAnagrafica.ListinoUtilizzato, 600, 500);
                PopUpManager.OpenPopUp(selezioneTipoListinoPopUp);
                selezioneTipoListinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                selezioneTipoListinoPopUp.ConfirmCommand = new Command(() =>
                {
                    // The popup closes before the reset, then the chosen pricing is read from its
                    // ItemSelezionato.
                    PopUpManager.ClosePopUp();
                    var prezzaturaSelezionata = selezioneTipoListinoPopUp.ItemSelezionato;

                    // riporto la riga alla prezzatura standard prima di applicare quella selezionata
                    RipristinaPrezzatura?.Execute(null);
                    // RipristinaPrezzatura first resets the line to list mode and recomputes its
                    // commission; the selected pricing instance is then assigned as is, without
                    // Clone.
                    RigaOrdine.PrezzaturaImputata = prezzaturaSelezionata;
                    TipoListino = RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.Tipo + "   -   " + RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.CodiceDescrizioneXVisualizzazione;
                    // The selected pricing is shown with the list mode's display and enable rules.
                    SetRiferimentiPrezzaturaStandard();
                });
            }
        }
        #endregion

        #region Gestione Omaggio

        /// <summary>
        /// Gets the prezzatura omaggio command.
        /// </summary>
        /// <value>
        /// The prezzatura omaggio command.
        /// </value>
        public Command PrezzaturaOmaggioCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Mirrors the gift flag applied by ApplicaOmaggioRigaOrdine, for the view.
        /// </summary>
        private bool _isSettingRigaOmaggio;
        public bool IsSettingRigaOmaggio
        {
            get
            {
                return _isSettingRigaOmaggio;
            }
            set
            {
                _isSettingRigaOmaggio = value;
                RaisePropertyChanged(nameof(IsSettingRigaOmaggio));
            }
        }

        /// <summary>
        /// Text of the gift note; the setter splits it into description rows on the line.
        /// </summary>
        private string _descrizioneOmaggio;
        /// <summary>
        /// Gets or sets the descrizione omaggio.
        /// </summary>
        /// <value>
        /// The descrizione omaggio.
        /// </value>
        public string DescrizioneOmaggio
        {
            get
            {
                return _descrizioneOmaggio;
            }
            set
            {
                // An unchanged value is ignored, so the row list is not rebuilt needlessly.
                if (_descrizioneOmaggio != value)
                {
                    // A value is refused if it has more than four lines by either break character,
                    // is longer than 250 characters, or holds a blank line. Example:
                    // "a\nb\nc\nd\ne" splits into 5 parts and is refused.
                    if (value.Split('\n').Length > 4 ||
                        value.Split('\r').Length > 4 ||
                        value.Length > 250 ||
                        value.Contains("\n\n") ||
                        value.Contains("\r\r"))
                    {
                        // A refused value leaves the field as it was and raises no change.
                        return;
                    }
                    _descrizioneOmaggio = value;
                    RaisePropertyChanged(nameof(DescrizioneOmaggio));
                    // Every accepted value immediately rewrites the line's description rows.
                    AggiornaDescrizioniAggiuntive();
                }
            }
        }

        /// <summary>
        /// Imposta la riga come omaggio.
        /// </summary>
        private void SetRigaOmaggio()
        {
            // For an unpriced article already in gift mode, another tap resets the quantity, and
            // through RipristinaPrezzatura the line returns to list pricing.
            if (!IsEnabledModificaPrezzaturaArticolo && _isActivePrezzaturaOmaggio)
            {
                AzzeraQuantita?.Execute(null);
            }
            else
            {
                // Controlli per evitare cambiamenti di prezzatura a cascata.
                if (!_isActivePrezzaturaOmaggio)
                {
                    // Same guard as the other modes: the gift is built only once per switch.
                    _isActivePrezzaturaListino = false;
                    _isActivePrezzaturaNetto = false;
                    _isActivePrezzaturaOmaggio = true;

                    // The gift starts from a Clone of the standard pricing, which
                    // ApplicaOmaggioRigaOrdine then clears to a zero price.
                    RigaOrdine.PrezzaturaImputata = RigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                    RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = false;
                    TipoListino = RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.Tipo + "   -   " + RigaOrdine.PrezzaturaStandard.ListinoUtilizzato.CodiceDescrizioneXVisualizzazione;

                    // The gift is applied before the references are set, so the buttons show the
                    // standard values next to a zero-priced line.
                    ApplicaOmaggioRigaOrdine(true);
                    SetRiferimentiPrezzaturaOmaggio();
                }

                // Azzero le check non utilizzate
                IsCheckedPrezzaturaListino = false;
                // Checks move to the gift option even when the gift was already active.
                IsCheckedPrezzaturaNetto = false;
                IsCheckedPrezzaturaOmaggio = true;
            }

            // Refreshes totals, since applying the gift may have changed the quantity.
            RefreshBindingCambioImballi();
        }

        /// <summary>
        /// Imposta i riferimenti secondo la prezzatura omaggio
        /// </summary>
        private void SetRiferimentiPrezzaturaOmaggio()
        {
            // Gift mode shows the standard pricing for reference, with every price button locked.
            PrezzoLordo = RigaOrdine.PrezzaturaStandard.PrezzoInValutaFormatted;

            PrimoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1.ToString();

            SecondoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2.ToString();

            TerzoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3.ToString();

            QuartoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4.ToString();

            QuintoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5.ToString();

            SestoSconto =
                RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 == 0
                ? "-0"
                : RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6.ToString();

            PrezzoNetto = RigaOrdine.PrezzaturaStandard.PrezzoNettoFormatted;

            PrimoSconto_IsEnabled = false;
            SecondoSconto_IsEnabled = false;
            TerzoSconto_IsEnabled = false;
            QuartoSconto_IsEnabled = false;
            QuintoSconto_IsEnabled = false;
            SestoSconto_IsEnabled = false;

            PrezzoNettoImputato_IsEnabled = false;

            PrimoScontoInputato_IsVisible = false;
            SecondoScontoInputato_IsVisible = false;
            TerzoScontoInputato_IsVisible = false;
            QuartoScontoInputato_IsVisible = false;
            QuintoScontoInputato_IsVisible = false;
            SestoScontoInputato_IsVisible = false;
            ScontoApplicato_IsVisible = false;

            // stili
            PrezzoLordo_Style = _stylePulsanteBloccato;
            PrimoSconto_Style = _stylePulsanteBloccato;
            SecondoSconto_Style = _stylePulsanteBloccato;
            TerzoSconto_Style = _stylePulsanteBloccato;
            QuartoSconto_Style = _stylePulsanteBloccato;
            QuintoSconto_Style = _stylePulsanteBloccato;
            SestoSconto_Style = _stylePulsanteBloccato;
            PrezzoNetto_Style = _stylePulsanteBloccato;
            PrezzoNettoImputato_Style = _stylePulsanteBloccato;
            // Only the gift button uses the red active style.
            PrezzoOmaggioImputato_Style = _styleOmaggioAttivo;

            IsVisibleMassaggioErrorePrezzatura = false;
        }

        /// <summary>
        /// Turns the gift state on or off; both directions change the row type and may change the
        /// quantity through Piu.
        /// </summary>
        private void ApplicaOmaggioRigaOrdine(bool isApplica)
        {
            // The gift flag is set before Piu can run below, so Piu takes its gift branch.
            RigaOrdine.IsRigaOmaggio = isApplica;
            IsSettingRigaOmaggio = isApplica;
            if (isApplica)
            {
                // The gift row type depends on the causale of the order's definitive document.
                RigaOrdine.TipoRiga = GestioneDocumento.GetTipoRigaOmaggio(Ambiente.ambienteCorrente, _testataOrdine.PkDocDefinitivo.CausaleDocumento);
                // The gift keeps the listino data of the pricing but with zero discounts and a
                // zero price.
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                RigaOrdine.PrezzaturaImputata.PrezzoInValuta = 0;
                // With free gifts, a zero quantity becomes one step through Piu; with fixed gifts
                // the quantity is always 1.
                if (_isOmaggioLibero)
                {
                    if (RigaOrdine.QuantitaImputata == 0)
                    {
                        Piu?.Execute(null);
                    }
                }
                else
                {
                    // Fixed gifts are set directly, bypassing ModificaQuantita and its checks.
                    RigaOrdine.QuantitaImputata = 1;
                }
            }
            else
            {
                // riporto in stato "normale" la riga ordine
                RigaOrdine.TipoRiga = GestioneDocumento.GetTipoRigaDefaultXCausaleDocumento(Ambiente.ambienteCorrente, _testataOrdine.PkDocDefinitivo.CausaleDocumento);
                // Leaving the gift restores the default row type and fetches the pricing again for
                // the customer, address, payment, today's date and the line's total quantity.
                RigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente,
                                            RigaOrdine.art,
                                            _testataOrdine.ClienteDoc,
                                            _testataOrdine.IndirizzoDoc,
                                            _testataOrdine.PagamentoDoc,
                                            DateTime.Now,
                                            RigaOrdine.QtaTotale,
                                            true,
                                            _testataOrdine.IVATestata,
                                            null,
                                            null,
                                            _testataOrdine.GrigliaScontiTestata);
                // Clearing the note through the property also clears the line's description rows.
                DescrizioneOmaggio = string.Empty;
                // For fixed gifts the quantity drops to 0; a line with a non-zero IdRiga then gets
                // one packaging step back through Piu.
                if (!_isOmaggioLibero)
                {
                    RigaOrdine.QuantitaImputata = 0;
                    if (RigaOrdine.IdRiga != 0)
                    {
                        Piu?.Execute(null);
                    }
                }
            }
            // Both button visibilities depend on the gift flag just changed.
            RaisePropertyChanged(nameof(IsPiuVisible));
            RaisePropertyChanged(nameof(IsMenoVisible));
        }

        private void AggiornaDescrizioniAggiuntive()
        {
            // Blank text clears the rows; any other text is cut into rows of at most 50
            // characters.
            if (!string.IsNullOrWhiteSpace(DescrizioneOmaggio))
            {
                var listaDescrizioni = new List<RigaDescrizioneAggiuntiva>();

                int parteIntera = DescrizioneOmaggio.Length / 50;
                // Each full block of 50 characters becomes a row with IdRiga 10, 20, 30 and so on,
                // with type "O".
                for (int i = 0; i < parteIntera; i++)
                {
                    RigaDescrizioneAggiuntiva rigaDescAgg = new RigaDescrizioneAggiuntiva
                    {
                        IdRiga = (i + 1) * 10,
                        Descrizione = DescrizioneOmaggio.Substring(50 * i, 50),
                        TipoDescrizioneAggiuntiva = "O"
                    };

                    listaDescrizioni.Add(rigaDescAgg);
                }

                // The leftover characters become one more row numbered 10 after the last. Example:
                // 120 characters give rows 10 and 20 of 50 each, then row 30 with 20 characters;
                // 30 characters give one row numbered 10.
                int resto = DescrizioneOmaggio.Length % 50;
                if (resto != 0)
                {
                    RigaDescrizioneAggiuntiva rigaDescAgg = new RigaDescrizioneAggiuntiva
                    {
                        IdRiga = (listaDescrizioni.LastOrDefault()?.IdRiga ?? 0) + 10,
                        Descrizione = DescrizioneOmaggio.Substring(DescrizioneOmaggio.Length - resto, resto),
                        TipoDescrizioneAggiuntiva = "O"
                    };
                    listaDescrizioni.Add(rigaDescAgg);
                }
                // The list replaces any earlier rows instead of appending to them.
                RigaOrdine.IsRigaConDescrizioniAggiuntive = true;
                RigaOrdine.DescrizioniAggiuntive = listaDescrizioni;
            }
            else
            {
                // Resetting through the property here raises a change only when the stored text
                // differed.
                DescrizioneOmaggio = string.Empty;
                RigaOrdine.IsRigaConDescrizioniAggiuntive = false;
                RigaOrdine.DescrizioniAggiuntive = null;
            }
        }
        #endregion

        #region Provvigioni e Euro/Kg

        /// <summary>
        /// Gets or sets the change euro kg.
        /// </summary>
        /// <value>
        /// The change euro kg.
        /// </value>
        public Command ChangeEuroKg
        {
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is visibile euro kg.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visibile euro kg; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisibileEuroKg { get; private set; }
        /// <summary>
        /// Gets the peso.
        /// </summary>
        /// <value>
        /// The peso.
        /// </value>
        public string Peso
        {
            get
            {
                // A zero weight shows "-0". Otherwise the weight is rounded away from zero to the
                // payment currency's price decimals.
                if (RigaOrdine.art.QtaPeso != 0)
                {
                    return Math.Round(RigaOrdine.art.QtaPeso, _testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo, MidpointRounding.AwayFromZero).ToString();

                }
                else
                {
                    return "-0";
                }
            }
        }
        /// <summary>
        /// Gets the euro kg.
        /// </summary>
        /// <value>
        /// The euro kg.
        /// </value>
        public string EuroKg
        {
            get
            {
                // Gross euro per kilo from the imputed gross price, rounded to the currency's
                // value decimals; weightless articles show "-0".
                if (RigaOrdine.art.QtaPeso != 0)
                {
                    return Math.Round(GestioneDocumento.GetEuroKilo(RigaOrdine.art, RigaOrdine.PrezzaturaImputata.PrezzoInValuta), _testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore, MidpointRounding.AwayFromZero).ToString();
                }
                else
                {
                    return "-0";
                }
            }
        }
        /// <summary>
        /// Gets the euro kg netto.
        /// </summary>
        /// <value>
        /// The euro kg netto.
        /// </value>
        public string EuroKgNetto
        {
            get
            {
                // Same as EuroKg but from the displayed net price; ChangeEuroKg parses this text
                // to seed its editor.
                if (RigaOrdine.art.QtaPeso != 0)
                {
                    return Math.Round(GestioneDocumento.GetEuroKilo(RigaOrdine.art, RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione), _testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore, MidpointRounding.AwayFromZero).ToString();
                }
                else
                {
                    return "-0";
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visibile provvigioni.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visibile provvigioni; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisibileProvvigioni { get; private set; }

        /// <summary>
        /// Backing field of IsActiveVisualizzazioneProvvigioni.
        /// </summary>
        private bool _isActiveVisualizzazioneProvvigioni;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is active visualizzazione provvigioni.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active visualizzazione provvigioni; otherwise, <c>false</c>.
        /// </value>
        public bool IsActiveVisualizzazioneProvvigioni
        {
            get
            {
                return _isActiveVisualizzazioneProvvigioni;
            }
            set
            {
                _isActiveVisualizzazioneProvvigioni = value;
                RaisePropertyChanged(nameof(IsActiveVisualizzazioneProvvigioni));
            }
        }

        private string _valoreRigaProvvigioni;
        /// <summary>
        /// Gets or sets the valore riga provvigioni.
        /// </summary>
        /// <value>
        /// The valore riga provvigioni.
        /// </value>
        public string ValoreRigaProvvigioni
        {
            get
            {
                return _valoreRigaProvvigioni;
            }
            set
            {
                _valoreRigaProvvigioni = value;
                RaisePropertyChanged(nameof(ValoreRigaProvvigioni));
            }
        }

        private string _percentualeProvvigione;
        /// <summary>
        /// Gets or sets the percentuale provvigione.
        /// </summary>
        /// <value>
        /// The percentuale provvigione.
        /// </value>
        public string PercentualeProvvigione
        {
            get
            {
                return _percentualeProvvigione;
            }
            set
            {
                _percentualeProvvigione = value;
                RaisePropertyChanged(nameof(PercentualeProvvigione));
            }
        }

        private string _valoreProvvigione;
        /// <summary>
        /// Gets or sets the valore provvigione.
        /// </summary>
        /// <value>
        /// The valore provvigione.
        /// </value>
        public string ValoreProvvigione
        {
            get
            {
                return _valoreProvvigione;
            }
            set
            {
                _valoreProvvigione = value;
                RaisePropertyChanged(nameof(ValoreProvvigione));
            }
        }

        /// <summary>
        /// Does nothing when commissions are disabled; called after every quantity or pricing
        /// change to keep the figures current.
        /// </summary>
        public void SetValoriProvvigione()
        {
            if (IsVisibileProvvigioni)
            {
                // The row value is quantity times displayed net. Example: 12 × 1.50 shows "18.00",
                // with group separators above a thousand.
                ValoreRigaProvvigioni = (RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("#,0.00");
                // A line without a commission shows "0" for both percentage and value.
                PercentualeProvvigione = RigaOrdine.Provvigione?.PercentualeProvvigioneAgente.ToString("#,0.00") ?? "0";
                ValoreProvvigione = RigaOrdine.Provvigione?.ValoreDefinitivo.ToString("#,0.00") ?? "0";
            }
        }
        #endregion

        #region Gestione Quantita

        #region Command Quantità
        /// <summary>
        /// Gets or sets the azzera quantita.
        /// </summary>
        /// <value>
        /// The azzera quantita.
        /// </value>
        public Command AzzeraQuantita
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the piu.
        /// </summary>
        /// <value>
        /// The piu.
        /// </value>
        public Command Piu
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the meno.
        /// </summary>
        /// <value>
        /// The meno.
        /// </value>
        public Command Meno
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the go to qta minore.
        /// </summary>
        /// <value>
        /// The go to qta minore.
        /// </value>
        public Command GoToQtaMinore
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the go to qta maggiore.
        /// </summary>
        /// <value>
        /// The go to qta maggiore.
        /// </value>
        public Command GoToQtaMaggiore
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the inserisci qta totale.
        /// </summary>
        /// <value>
        /// The inserisci qta totale.
        /// </value>
        public Command InserisciQtaTotale
        {
            get;
            set;
        }
        #endregion

        #region Controlli Quantità
        /// <summary>
        /// False only after ControllaCoerenzaQtaTotale rejects a total; every
        /// RefreshBindingCambioImballi sets it back to true.
        /// </summary>
        private bool _girdTotaliCorretta = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is grid prima riga corretta.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is grid prima riga corretta; otherwise, <c>false</c>.
        /// </value>
        public bool GirdTotaliCorretta
        {
            get
            {
                return _girdTotaliCorretta;
            }
            set
            {
                _girdTotaliCorretta = value;
                RaisePropertyChanged(nameof(GirdTotaliCorretta));
            }
        }

        /// <summary>
        /// The quantita approssimata imballo inferiore
        /// </summary>
        private List<ImballiXArticolo>
            _listaImballiTemporaneaSup = new List<ImballiXArticolo>(),
            _listaImballiTemporaneaInf = new List<ImballiXArticolo>();

        /// <summary>
        /// Suggested totals, written by ControllaCoerenzaQtaTotale as decimal text and parsed back
        /// by the GoTo commands.
        /// </summary>
        private string qtaMinore;
        /// <summary>
        /// Gets or sets the qta minore.
        /// </summary>
        /// <value>
        /// The qta minore.
        /// </value>
        public string QtaMinore
        {
            get
            {
                return qtaMinore;
            }
            set
            {
                qtaMinore = value;
                RaisePropertyChanged(nameof(QtaMinore));
            }
        }

        private string qtaMaggiore;
        /// <summary>
        /// Gets or sets the qta maggiore.
        /// </summary>
        /// <value>
        /// The qta maggiore.
        /// </value>
        public string QtaMaggiore
        {
            get
            {
                return qtaMaggiore;
            }
            set
            {
                qtaMaggiore = value;
                RaisePropertyChanged(nameof(QtaMaggiore));
            }
        }

        /// <summary>
        /// The rejected total, kept as text for display next to the suggestions.
        /// </summary>
        private string qtaErrata;
        /// <summary>
        /// Gets or sets the qta errata.
        /// </summary>
        /// <value>
        /// The qta errata.
        /// </value>
        public string QtaErrata
        {
            get
            {
                return qtaErrata;
            }
            set
            {
                qtaErrata = value;
                RaisePropertyChanged(nameof(QtaErrata));
            }
        }

        /// <summary>
        /// Hidden when no valid lower total exists, which the code reads as a zero lower
        /// suggestion.
        /// </summary>
        private bool _isVisible_QtaMinore;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible qta minore.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visible qta minore; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible_QtaMinore
        {
            get
            {
                return _isVisible_QtaMinore;
            }
            set
            {
                _isVisible_QtaMinore = value;
                RaisePropertyChanged(nameof(IsVisible_QtaMinore));
            }
        }
        #endregion

        #region Impostazioni visualizzazione bottoni per qta

        /// <summary>
        /// Gets the qta totale.
        /// </summary>
        /// <value>
        /// The qta totale.
        /// </value>
        public string QtaTotale
        {
            // Formatted with the article's decimals for its unit. Example: 12.5 with 2 decimals
            // gives "12.50".
            get
            {
                decimal qtaTotale = RigaOrdine.QuantitaImputata;
                return qtaTotale.ToString("F" + RigaOrdine.art.NrDecimaliXUM);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is piu visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is piu visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPiuVisible
        {
            // Combines the document rule for showing the plus button with the same editability
            // rule used by Piu.
            get { return GestioneDocumento.IsVisibilePiu_CambioQuantita(Ambiente.ambienteCorrente, RigaOrdine, true) && ((IsEnabledModificaPrezzaturaArticolo && !RigaOrdine.IsRigaOmaggio) || (RigaOrdine.IsRigaOmaggio && _isOmaggioLibero)); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is meno visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is meno visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsMenoVisible
        {
            // Same as IsPiuVisible with the minus rule; ApplicaOmaggioRigaOrdine raises both after
            // a gift change.
            get { return GestioneDocumento.IsVisibileMeno_CambioQuantita(Ambiente.ambienteCorrente, RigaOrdine, true, false) && ((IsEnabledModificaPrezzaturaArticolo && !RigaOrdine.IsRigaOmaggio) || (RigaOrdine.IsRigaOmaggio && _isOmaggioLibero)); }
        }

        #endregion

        /// <summary>
        /// Imposta la nuova quantita sulla riga ordine dopo averne verificato l'ammissibilita;
        /// in caso di anomalia mostra un avviso.
        /// </summary>
        /// <param name="nuovaQuantita">La nuova quantita.</param>
        public void ModificaQuantita(decimal nuovaQuantita)
        {
            // Negative totals return silently, with no alert and no change.
            if (nuovaQuantita < 0)
            {
                return;
            }

            var titolo = string.Empty;
            var messaggio = string.Empty;

            // The document check decides whether the total is accepted; only the first two results
            // change the line.
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdine, nuovaQuantita, null))
            {
                // Accepted: the total is stored and pricing recalculated, which may change the
                // price for quantity-based listini. This is the only case with no alert.
                case ControlloQuantitaInseritaReturnValues.AllOk:
                    RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdine);
                    return;

                // Accepted with a stock warning: the total is stored and priced, then the alert
                // still opens.
                case ControlloQuantitaInseritaReturnValues.AllOkQuantitaMaggioreDisponibilita:
                    RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdine);
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.Attenzione");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                // From here on the quantity stays unchanged and only the matching warning is
                // shown.
                case ControlloQuantitaInseritaReturnValues.QuantitaNonCompatibileConPromozione:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.Attenzione");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaNonECOmpatibileConLaPromoSelDIsattPromPerInserireNuovaQuanta");
                    break;

                case ControlloQuantitaInseritaReturnValues.PromozioneConAnomalie:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.Attenzione");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaPromozionePresentaAnomalie");
                    break;

                // Article states reuse the availability message with their own title.
                case ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimentoScorta:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.ArticoloInEsaurimentoScorta");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloOutlet:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.ArticoloOutlet");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloNuovo:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.ArticoloNuovo");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.ArticoloStagionale");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazione:
                    titolo = TranslateHelper.GetLabel("ScontiEImballi.ArticoloSuPrenotazione");
                    messaggio = TranslateHelper.GetLabel("ScontiEImballi.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.QuantitaMaggioreDisponibilita:
                    titolo = TranslateHelper.GetLabel("SelezionaSconto.Attenzione");
                    messaggio = TranslateHelper.GetLabel("SelezionaSconto.LaQuantitaInseritaEMaggioreDellaDisponibilita");
                    break;

                // This case uses fixed text rather than translated labels.
                case ControlloQuantitaInseritaReturnValues.IvaNonPresenteInAnagrafica:
                    titolo = "Attenzione! Impossibile Inserire Nel Carrello";
                    messaggio = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }

            // Every case except AllOk reaches this alert, with fixed size 400 by 250.
            PopUpManager.OpenAlertPopUp(titolo, messaggio, TranslateHelper.GetLabel("SelezionaSconto.Ok"), 400, 250);
        }

        #endregion

        #region Lista Imballi

        /// <summary>
        /// Gets the tot imablli.
        /// </summary>
        /// <value>
        /// The tot imablli.
        /// </value>
        public string TotImablli
        {
            // Count of packaging rows shown in the grid.
            get { return ListaImballi.Count.ToString(); }
        }

        /// <summary>
        /// Gets or sets the lista imballi.
        /// </summary>
        /// <value>
        /// The lista imballi.
        /// </value>
        public ObservableCollection<ImballiViewModel> ListaImballi { get; set; } = new ObservableCollection<ImballiViewModel>();

        #region Metodi Lista Imballi

        /// <summary>
        /// Carica la lista degli imballi per articolo
        /// </summary>
        private void CaricaListaImballiPerArticolo()
        {
            // The working list holds the article's non-priced packagings.
            _imballiTemp = Ambiente.ambienteCorrente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(RigaOrdine.art);
            // An article without packagings gets one default packaging of one unit in its own
            // unit, so the grid and the minimum checks always have an entry.
            if (_imballiTemp == null || _imballiTemp.Count == 0)
            {
                var imballo = new ImballiXArticolo
                {
                    CodiceImballo1 = "1",
                    Descrizione = "Default",
                    IdImballo = 1,
                    QtaXImballo = 1,
                    UM = RigaOrdine.art.UM
                };

                _imballiTemp = new List<ImballiXArticolo> { imballo };

                // Each row view model wraps an entry of _imballiTemp and calls
                // InserisciQuantitaXRiga when its quantity is tapped.
                var imballiViewModel = new ImballiViewModel(imballo);
                imballiViewModel.InserisciQtaXRiga += InserisciQuantitaXRiga;

                ListaImballi.Add(imballiViewModel);
            }
            else
            {
                foreach (var item in _imballiTemp)
                {
                    var imballiViewModel = new ImballiViewModel(item);
                    imballiViewModel.InserisciQtaXRiga += InserisciQuantitaXRiga;
                    ListaImballi.Add(imballiViewModel);
                }
            }
            // The line's current total is spread over the packagings at load time, so the grid
            // matches an existing line.
            GestioneDocumento.SpalmaQtaTraImballi(Ambiente.ambienteCorrente, RigaOrdine.QuantitaImputata, ref _imballiTemp);
        }

        /// <summary>
        /// The inserisci quantita x riga
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void InserisciQuantitaXRiga(object sender, System.EventArgs e)
        {
            // The sender is the tapped row's view model.
            var imballo = sender as ImballiViewModel;

            // The keypad starts from the row's count; false is passed as its second argument.
            PopUpBaseViewModel tastierinoPopUp = new TastierinoPopUpViewModel((decimal)imballo.ImballiXArticolo.QtaInserita, false);
            PopUpManager.OpenPopUp(tastierinoPopUp);
            tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                var NewQuantita = (tastierinoPopUp as TastierinoPopUpViewModel).NumberResult;
                // The new count goes through its string form into an int.
                imballo.ImballiXArticolo.QtaInserita = int.Parse(NewQuantita.ToString());

                // calcolo della qta per il resoconto dei totali
                decimal QtaTotaleTemp = new decimal();
                // The total is rebuilt as the sum of every packaging's QtaTotaleXImballo, not only
                // the edited row's.
                foreach (var item in _imballiTemp)
                {
                    QtaTotaleTemp += item.QtaTotaleXImballo;
                }

                // The summed total is validated like any other, so a rejected sum leaves the line
                // quantity unchanged.
                ModificaQuantita(QtaTotaleTemp);

                RefreshBindingCambioImballi();
            });



        }

        /// <summary>
        /// Controlla coerenza qta totale (Se 0 non fa niente)
        /// </summary>
        /// <param name="qta">The qta.</param>
        /// <returns>
        ///   <c>true</c> if [controlla coerenza qta totale] [the specified qta]; otherwise, <c>false</c>.
        /// </returns>
        public bool ControllaCoerenzaQtaTotale(decimal qta)
        {
            // The split is tried first; when it succeeds _imballiTemp already holds the new counts
            // and the method just returns true.
            if (!GestioneDocumento.SpalmaQtaTraImballi(Ambiente.ambienteCorrente, qta, ref _imballiTemp))
            {
                decimal QuantitaApprossimataSup = 0;
                decimal QuantitaApprossimataInf = 0;
                // A failed split marks the grid wrong and hides confirm until the next refresh.
                GirdTotaliCorretta = false;
                IsConfermaVisible = false;

                // Both helpers fill the suggestion lists by ref, later copied by GoToQtaMaggiore
                // and GoToQtaMinore.
                GestioneDocumento.GetQuantitaApprossimataXEccessoTraImballi(qta, _imballiTemp, ref _listaImballiTemporaneaSup, ref QuantitaApprossimataSup);
                GestioneDocumento.GetQuantitaApprossimataXDifettoTraImballi(qta, _imballiTemp, ref _listaImballiTemporaneaInf, ref QuantitaApprossimataInf);

                // The suggestions are stored as text so the buttons can show them and the commands
                // can parse them back.
                QtaMinore = QuantitaApprossimataInf.ToString();
                QtaMaggiore = QuantitaApprossimataSup.ToString();
                // A lower suggestion of 0 hides its button.
                IsVisible_QtaMinore = QuantitaApprossimataInf != 0;
                QtaErrata = qta.ToString();

                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Aggiorna i binding dopo un cambio di quantita o di imballi.
        /// </summary>
        private void RefreshBindingCambioImballi()
        {
            // Any refresh after a quantity change clears the invalid-total state from
            // ControllaCoerenzaQtaTotale.
            GirdTotaliCorretta = true;
            RaisePropertyChanged(nameof(QtaTotale));
            RaisePropertyChanged(nameof(IsMenoVisible));
            RaisePropertyChanged(nameof(ValoreLordo));
            RaisePropertyChanged(nameof(ValoreNetto));
            RaisePropertyChanged(nameof(ValoreRiga));
            RaisePropertyChanged(nameof(StyleQtaCArrello));
            RaisePropertyChanged(nameof(IsVisibleMessaggioErrore));

            // Reread so the commission figures follow the parameter, then recalculated from the
            // new quantity.
            IsVisibileProvvigioni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProvvigioni;
            SetValoriProvvigione();

            // Confirm is recomputed last, after quantity and pricing are in their final state.
            IsConfermaVisible = ControllaConferma();
        }

        #endregion

        #region Gestione PopUp Prezzatura

        /// <summary>
        /// Changes the value of the scontos.
        /// </summary>
        /// <param name="beforeEditScon">The before edit con.</param>
        /// <param name="tipoModifica">The tipo modifica.</param>
        private void ChangeScontiValue(decimal beforeEditScon, TipoModificaScontoEImballo tipoModifica)
        {
            // For one installation code and the second discount only, a fixed list replaces the
            // keypad; every other slot and installation uses the keypad below.
            if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "IF2808" && tipoModifica == TipoModificaScontoEImballo.Sconto2)
            {
                // Nine fixed choices; the second value of each pair is the discount applied.
                var possibiliSconti = new List<CoppiaValori>
                {
                    new CoppiaValori("1", "0" ),
                    new CoppiaValori("2", "5" ),
                    new CoppiaValori("3", "6" ),
                    new CoppiaValori("4", "8" ),
                    new CoppiaValori("5", "10"),
                    new CoppiaValori("6", "12"),
                    new CoppiaValori("7", "15"),
                    new CoppiaValori("8", "16"),
                    new CoppiaValori("9", "20"),
                };
                var popUb = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ScontiEImballi.SelezionaSconto"), possibiliSconti);
                // Apro pop up e imposto l'azione da eseguire alla pressione del pulsante conferma
                PopUpManager.OpenPopUp(popUb);
                popUb.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUb.ConfirmCommand = new Command(() =>
                {
                    // The selected item's description is read as a 16-bit integer and passed as
                    // the new discount.
                    var newSconto = Convert.ToInt16(popUb.ItemSelezionato.Descrizione);

                    // The list closes only when the value is accepted, so a rejected choice leaves
                    // it open for another pick.
                    if (CambioValorePrezzaturaImputata(tipoModifica, newSconto))
                    {
                        RefreshBindingCambioPrezzatura();
                        PopUpManager.ClosePopUp();
                    }
                });

                // Returns so the keypad is not opened as well.
                return;
            }

            // The keypad starts from the slot's current value; true is passed as its second
            // argument.
            PopUpBaseViewModel tastierinoPopUp = new TastierinoPopUpViewModel(beforeEditScon, true);
            // Apro pop up e imposto l'azione da eseguire alla pressione del pulsante conferma
            PopUpManager.OpenPopUp(tastierinoPopUp);
            tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // As with the list, the keypad closes only when CambioValorePrezzaturaImputata accepts
            // the value.
            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                var NewSconto = (tastierinoPopUp as TastierinoPopUpViewModel).NumberResult;
                if (CambioValorePrezzaturaImputata(tipoModifica, NewSconto))
                {
                    RefreshBindingCambioPrezzatura();
                    PopUpManager.ClosePopUp();
                }

            });
        }

        /// <summary>
        /// Changes the valore netto.
        /// </summary>
        private void ChangeValoreNetto()
        {
            // The net price can be edited only while net mode is checked, the parameter allows
            // it and the net field of the line is not locked.
            if (IsCheckedPrezzaturaNetto && Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && PrezzoNettoImputato_IsEnabled)
            {
                PopUpBaseViewModel tastierinoPopUp = new TastierinoPopUpViewModel(RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione, true);
                // Apro pop up e imposto l'azione da eseguire alla pressione del pulsante conferma
                PopUpManager.OpenPopUp(tastierinoPopUp);
                tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {

                    var NuovoNetto = (tastierinoPopUp as TastierinoPopUpViewModel).NumberResult;
                    if (CambioValorePrezzaturaImputata(TipoModificaScontoEImballo.CambioValorePrezzoNetto, NuovoNetto))
                    {
                        RefreshBindingCambioPrezzatura();
                        PopUpManager.ClosePopUp();
                    }

                });
            }
        }


        /// <summary>
        /// Schimba il valore della prezzatura imputata del riga ordine (Se abilitato) in base al valore ricevuto
        /// </summary>
        /// <param name="tipoModifica">Sconto 1-2-3-4-5-6, EuroKg</param>
        /// <param name="nuovoValore">Nuovo valore da mettere in prezzatura</param>
        public bool CambioValorePrezzaturaImputata(TipoModificaScontoEImballo tipoModifica, decimal nuovoValore)
        {

            // Returns true when the line's pricing was replaced; callers refresh and close their
            // editor only then.
            var valueReturn = false;
            IsVisibleMassaggioErrorePrezzatura = false;
            // A previous pricing message is cleared first, so only this edit's result can show
            // one. The invalid-value check applies to discounts but not to a net price.
            if (GestioneDocumento.IsValoreScontoInseritoNonValido(nuovoValore) && tipoModifica != TipoModificaScontoEImballo.CambioValorePrezzoNetto)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("ScontiEImballi.Attenzione"), TranslateHelper.GetLabel("ScontiEImballi.ValoreInseritoNonAmmesso"), TranslateHelper.GetLabel("ScontiEImballi.Ok"));

                return valueReturn;
            }

            // The check runs on a Clone of the whole line, so rejected values leave the real line
            // untouched.
            var prezzaturaClone = RigaOrdine.Clone() as RigaOrdine;

            // The result decides whether the clone's pricing, and for one case its commission, is
            // copied back.
            var risultato = GestioneDocumento.ControlloValorePrezzaturaInserito(Ambiente.ambienteCorrente, _testataOrdine, prezzaturaClone, tipoModifica, nuovoValore);
            switch (risultato)
            {
                // Accepted: the new pricing is copied back, and the forced-net flag follows the
                // net radio button.
                case ControlloValorePrezzaturaInseritoReturnValues.AllOk:
                    RigaOrdine.PrezzaturaImputata = prezzaturaClone.PrezzaturaImputata;
                    RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = IsCheckedPrezzaturaNetto;
                    valueReturn = true;
                    break;

                // Also copies the commission the check recalculated on the clone.
                case ControlloValorePrezzaturaInseritoReturnValues.AllOkWithProvvigione:
                    RigaOrdine.Provvigione = prezzaturaClone.Provvigione;
                    RigaOrdine.PrezzaturaImputata = prezzaturaClone.PrezzaturaImputata;
                    RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = IsCheckedPrezzaturaNetto;
                    valueReturn = true;
                    break;

                // Rejected net prices and rejected discounts show an alert and change nothing.
                case ControlloValorePrezzaturaInseritoReturnValues.NettoTroppoBasso:
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("ScontiEImballi.Attenzione"), TranslateHelper.GetLabel("ScontiEImballi.PrezzoNettoEMinoreDelMinimoConsentito"), TranslateHelper.GetLabel("ScontiEImballi.Ok"));
                    break;

                // Accepted with a warning: the pricing is applied, but an inline message appears,
                // which in list mode hides confirm through ControllaConferma.
                case ControlloValorePrezzaturaInseritoReturnValues.ScontoDiPiuConsentitoSuPrezzatura:
                    RigaOrdine.PrezzaturaImputata = prezzaturaClone.PrezzaturaImputata;
                    RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = IsCheckedPrezzaturaNetto;
                    valueReturn = true;

                    // apro il popup di errore
                    IsVisibleMassaggioErrorePrezzatura = true;
                    LabelMassaggioErrorePrezzatura = TranslateHelper.GetLabel("PopUpAlert.Attenzione") + ", " + TranslateHelper.GetLabel("PopUpAlert.LoScontoInseritoEMaggioreDelMaxConsentito");
                    break;

                case ControlloValorePrezzaturaInseritoReturnValues.ScontoDiPiuConsentito:
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("ScontiEImballi.Attenzione"), TranslateHelper.GetLabel("ScontiEImballi.LoScontoInseritoEMaggioreDelMaxConsentito"), TranslateHelper.GetLabel("ScontiEImballi.Ok"));
                    break;
            }

            // Commission figures are refreshed even when the value was rejected.
            SetValoriProvvigione();
            return valueReturn;
        }

        /// <summary>
        /// Refreshes the binding cambio prezzatura.
        /// </summary>
        private void RefreshBindingCambioPrezzatura()
        {
            // Raised by literal names here, unlike the nameof calls elsewhere, so a renamed
            // property must be changed here too.
            RaisePropertyChanged("ValoreLordo");
            RaisePropertyChanged("ValoreNetto");
            RaisePropertyChanged("ValoreRiga");
            RaisePropertyChanged("StyleQtaCArrello");
            RaisePropertyChanged(nameof(IsVisibleMessaggioErrore));

            // Confirm is recomputed before the display strings change; it depends on line data,
            // not on those strings.
            IsConfermaVisible = ControllaConferma();

            // Only list mode rewrites the discount and price texts; net and gift modes keep
            // showing the standard reference values.
            if (IsCheckedPrezzaturaListino)
            {
                // aggiornamento valori
                PrezzoLordo = RigaOrdine.PrezzaturaImputata.PrezzoInValutaFormatted;

                PrimoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();

                SecondoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();

                TerzoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();

                QuartoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();

                QuintoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();

                SestoSconto =
                    RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0
                    ? "-0"
                    : RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();

                PrezzoNetto = RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted;

                // Only ScontoTotaleListino is recalculated in this branch; ScontoTotale changes
                // only in the net branch below.
                if (RigaOrdine.PrezzaturaStandard.PrezzoInValuta != 0)
                {
                    var ScontoTotaleTemp = 100 - RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione / RigaOrdine.PrezzaturaStandard.PrezzoInValuta * 100;

                    ScontoTotaleListino = Math.Round(-ScontoTotaleTemp, Ambiente.ambienteCorrente.ParametriDAL.NrDecimaliPerSconti, MidpointRounding.ToEven).ToString();
                }
                else
                {
                    ScontoTotaleListino = "0";
                }

                // Imposto i loro stili
                PrimoSconto_Style = PrimoSconto_IsEnabled
                                    ? (RigaOrdine.IsCambiatoScontoORicarica1
                                        ? _stylePulsanteModificato
                                        : _stylePulsanteAbilitato)
                                    : _stylePulsanteBloccato;

                SecondoSconto_Style = SecondoSconto_IsEnabled
                                      ? (RigaOrdine.IsCambiatoScontoORicarica2
                                          ? _stylePulsanteModificato
                                          : _stylePulsanteAbilitato)
                                      : _stylePulsanteBloccato;

                TerzoSconto_Style = TerzoSconto_IsEnabled
                                    ? (RigaOrdine.IsCambiatoScontoORicarica3
                                        ? _stylePulsanteModificato
                                        : _stylePulsanteAbilitato)
                                    : _stylePulsanteBloccato;

                QuartoSconto_Style = QuartoSconto_IsEnabled
                                     ? (RigaOrdine.IsCambiatoScontoORicarica4
                                         ? _stylePulsanteModificato
                                         : _stylePulsanteAbilitato)
                                     : _stylePulsanteBloccato;

                QuintoSconto_Style = QuintoSconto_IsEnabled
                                     ? (RigaOrdine.IsCambiatoScontoORicarica5
                                         ? _stylePulsanteModificato
                                         : _stylePulsanteAbilitato)
                                     : _stylePulsanteBloccato;

                SestoSconto_Style = SestoSconto_IsEnabled
                                     ? (RigaOrdine.IsCambiatoScontoORicarica6
                                         ? _stylePulsanteModificato
                                         : _stylePulsanteAbilitato)
                                     : _stylePulsanteBloccato;

                // The net price button stays locked in list mode.
                PrezzoNetto_Style = _stylePulsanteBloccato;
            }

            // The applied discount is shown only for a forced net whose gross price changed and
            // whose discounts are no longer valid, on a standard price with no full discount.
            if (IsCheckedPrezzaturaNetto && RigaOrdine.IsCambiatoPrezzoLordo && !RigaOrdine.PrezzaturaImputata.ScontiORicariche.IsScontiValidi() && RigaOrdine.PrezzaturaStandard.PrezzoInValuta * RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicaricaGlobale != 0)
            {
                // Extra discount beyond the standard ones: the imputed gross over standard gross,
                // with each standard discount's factor divided back out. Example: standard 10 with
                // discount -20, forced net 7.20: 0.72 × 100/80 = 0.9, so 100 - 90 = 10, shown as
                // "-10".
                var ScontoApplicatoTemp = 100 - RigaOrdine.PrezzaturaImputata.PrezzoInValuta / RigaOrdine.PrezzaturaStandard.PrezzoInValuta*
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1)) *
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2)) *
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3)) *
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4)) *
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5)) *
                                          (100 / (100 + RigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6)) * 100;

                ScontoApplicato = Math.Round(-ScontoApplicatoTemp, Ambiente.ambienteCorrente.ParametriDAL.NrDecimaliPerSconti, MidpointRounding.ToEven).ToString();
                // The extra discount is shown only when the line reports its net as changed.
                ScontoApplicato_IsVisible = RigaOrdine.IsCambiatoPrezzoNetto;
                // The total discount against the standard gross price uses the same formula as in
                // list mode.
                var ScontoTotaleTemp = 100 - RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione / RigaOrdine.PrezzaturaStandard.PrezzoInValuta * 100;

                ScontoTotale = Math.Round(-ScontoTotaleTemp, Ambiente.ambienteCorrente.ParametriDAL.NrDecimaliPerSconti, MidpointRounding.ToEven).ToString();
            }

            // The weight values depend on the prices just changed.
            RaisePropertyChanged(nameof(EuroKg));
            RaisePropertyChanged(nameof(EuroKgNetto));

            SetValoriProvvigione();
            // The blinking confirm state follows the changed-net flag and is raised last.
            RaisePropertyChanged(nameof(IsIntermittatoreConferma));
        }

        /// <summary>
        /// The riga ordine
        /// </summary>
        private RigaOrdine _rigaOrdine;

        /// <summary>
        /// Tipo di visualizzazione del popup: sconti e imballi, solo sconti o solo imballi.
        /// </summary>
        public enum TypeScontiImballi { ScontiImballi, SoloSconti, SoloImballi,
            /// <summary>
            /// Many names alias the three base values, so any check against ScontiImballi,
            /// SoloSconti or SoloImballi also matches their aliases. Example: BloccoTotale behaves
            /// as ScontiImballi and BloccoApplicazione as SoloSconti.
            /// </summary>
            Sconti = ScontiImballi, TuttiEImballi = ScontiImballi, Libero = ScontiImballi, Nessuno = ScontiImballi, None = ScontiImballi, NessunoSconto = ScontiImballi, BloccoTotale = ScontiImballi,
            Imballi = SoloImballi, ApplicazioneForzata = SoloImballi, BloccoApplicazione = SoloSconti };

        #endregion

        #endregion
    }
}
