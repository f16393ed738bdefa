/*
 * Drives a panel that splits one order line into one editable cell per size, or per colour, of its
 * article, and lets the user select cells and change their quantities. The constructor builds the
 * cells from the article's size or colour list, merging in child rows already on the mother line,
 * then restores the listino, discount and availability toggles saved through GestioneUtility. Each
 * command edits the rows of the selected cells, checking every new quantity through
 * IsNuovaQuantitaConforme, and recalculates their pricing and promo state. It then calls
 * SetSelectedCellsQuantity, which rebuilds the mother line's total quantity and the panel value,
 * and raises AggiornaVisibilitaConferma. Selection state, the mother line and the loaded promo
 * list are shared by all these steps.
 */
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
    /// <summary>
    /// A GalaSoft MvvmLight view model: every bindable property raises RaisePropertyChanged with
    /// its name as a literal string, so renaming a property means updating that string too.
    /// </summary>
    public class NuovoPannelloTagliaColoreViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Private

        /// <summary>
        /// Order header passed, together with each cell's row, to every pricing, promo and quantity
        /// check.
        /// </summary>
        private readonly TestataOrdine _testataOrdine;
        private readonly bool _isDisponibiliPromo;                                 //Indica se ci sono promo. mon l'ho messe in ambiente corrente per non rischiare di compromettere la cache sulle promo
        /// <summary>
        /// Filled only in PrepareListaTaglieColori and only when _isDisponibiliPromo is true;
        /// otherwise it stays null, and GetApplicabilitaPromo reads it only under that same
        /// condition.
        /// </summary>
        private List<RigaPromozioneXVisualizzazione> _promoCollection;
        /// <summary>
        /// Holds a cell only while exactly one cell is selected; it is null during any
        /// multi-selection and after a reset.
        /// </summary>
        private NuovaCellTagliaColoreViewModel _tagliaColoreSelezionata;
        private bool _isIconaResetSelezioneVisibile;
        private bool _isVisibleChangeQuantity;                                   // solo quando seleziono celle V3
        /// <summary>
        /// Holds -1 as a marker when several selected cells have different quantities;
        /// LabelSelectedCellsQuantity then shows empty text.
        /// </summary>
        private decimal _selectedCellsQuantity;                                  // solo quando seleziono celle V3
        /// <summary>
        /// Sum of ValoreRiga over all cells, recomputed by SetValoreRiga.
        /// </summary>
        private decimal _valoreRigaPrezzaturaSingolaTagliaColore;
        private bool _isSelectedAll;
        private bool _isActiveMultipleSelection;
        private bool _isActiveListino;
        private bool _isActiveScontistica;
        private bool _isActiveDisponibilita;

        #endregion


        #region Event Handler

        /// <summary>
        /// Raised with a null sender and null args after any quantity or discount change, so
        /// handlers must not read either one.
        /// </summary>
        public event EventHandler<EventArgs> AggiornaVisibilitaConferma;

        #endregion

        #region Public

        /// <summary>
        /// One cell per size or per colour, filled once in the constructor in the order of the
        /// catalogue list returned by ArticoloDAL.
        /// </summary>
        public ObservableCollection<NuovaCellTagliaColoreViewModel> ListaTaglieColori { get; private set; } = new ObservableCollection<NuovaCellTagliaColoreViewModel>();

        /// <summary>
        /// Read once from the global parameters when the instance is created; later changes to the
        /// parameter are not picked up.
        /// </summary>
        public bool IsVisibileDisponibilitaXTaglia { get; private set; } = Ambiente.ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita;

        /// <summary>
        /// Through PrepareListaTaglieColori this throws InvalidOperationException when the article
        /// of rigaOrdineMadre is managed neither by size nor by colour; rigaOrdineMadre and its art
        /// must be non-null.
        /// </summary>
        public NuovoPannelloTagliaColoreViewModel(Login.BraneLio.Entity.TestataOrdine testataOrdine,
                                                  Login.BraneLio.Entity.RigaOrdine rigaOrdineMadre,
                                                  bool isDisponibiliPromo
                                                  )
        {
            // These fields must be set before PrepareListaTaglieColori runs, because it reads
            // RigaOrdineMadre and _isDisponibiliPromo and calls GetApplicabilitaPromo for each new
            // cell.
            _testataOrdine = testataOrdine;
            RigaOrdineMadre = rigaOrdineMadre;
            _isDisponibiliPromo = isDisponibiliPromo;

            //Inizializzo le Taglie e Colori
            PrepareListaTaglieColori();
            // The three toggles below are assigned after the cells exist so that their setters can
            // push visibility to every cell. The setters act only on a change from the false
            // default: a cached "0" leaves the cells untouched, while any other cached value turns
            // the flag on and writes "1" back.
            SetValoreRiga();

            //Carico le proprietà in cache
            IsActiveListino = GestioneUtility.GetTipoFromCodice_PannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveListino") != "0";
            IsActiveScontistica = GestioneUtility.GetTipoFromCodice_PannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveSconti") != "0";
            // Availability needs both the global parameter and the cached panel toggle; with the
            // parameter off it stays false whatever the cache holds.
            IsActiveDisponibilita = Ambiente.ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita && GestioneUtility.GetTipoFromCodice_PannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveDisponibilita") != "0";

            //Inizializzo i comandi
            SelectAllCommand = new Command(SelectAll);
            OpenTastierinoCommand = new Command(OpenTastierino);
            AumentoQuatitaCommand = new Command(AumentoQuatita);
            RiduzioneQuatitaCommand = new Command(RiduzioneQuatita);
            ShowImgArticolo = new Command(ShowImmagineArticolo);
            ResetSelezioneCommand = new Command(ResetSelezione);
        }

        public Command ResetSelezioneCommand { get; private set; }
        /// <summary>
        /// Raises a change only when a different cell instance is assigned.
        /// </summary>
        public NuovaCellTagliaColoreViewModel TagliaColoreSelezionata
        {
            get => _tagliaColoreSelezionata;
            set
            {
                if (_tagliaColoreSelezionata != value)
                {
                    _tagliaColoreSelezionata = value;
                    RaisePropertyChanged("TagliaColoreSelezionata");
                }
            }
        }
        /// <summary>
        /// Raises a change on every assignment, even with the same value; SetSelectedCellsQuantity
        /// sets it to true while any cell is selected.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get => _isIconaResetSelezioneVisibile;
            set
            {
                _isIconaResetSelezioneVisibile = value;
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            }
        }

        public Command OpenTastierinoCommand { get; private set; }
        public Command AumentoQuatitaCommand { get; private set; }
        public Command RiduzioneQuatitaCommand { get; private set; }
        public Command ShowImgArticolo { get; private set; }
        public Login.BraneLio.Entity.RigaOrdine RigaOrdineMadre { get; private set; }

        public bool IsVisibleChangeQuantity
        {
            get
            {
                return _isVisibleChangeQuantity;
            }
            set
            {
                _isVisibleChangeQuantity = value;
                RaisePropertyChanged("IsVisibleChangeQuantity");
            }
        }

        /// <summary>
        /// Always raises both changes, so the formatted label stays in step with the value.
        /// </summary>
        public decimal SelectedCellsQuantity
        {
            get
            {
                return _selectedCellsQuantity;
            }
            set
            {
                _selectedCellsQuantity = value;
                RaisePropertyChanged("SelectedCellsQuantity");
                RaisePropertyChanged("LabelSelectedCellsQuantity");
            }
        }

        public decimal ValoreRigaPrezzaturaSingolaTagliaColore
        {
            get
            {
                return _valoreRigaPrezzaturaSingolaTagliaColore;
            }
            set
            {
                _valoreRigaPrezzaturaSingolaTagliaColore = value;
                RaisePropertyChanged("ValoreRigaPrezzaturaSingolaTagliaColore");
            }
        }

        /// <summary>
        /// -1 is the marker for selected cells with different quantities and gives empty text.
        /// Other values use the "##,0" format: 1234 becomes 1,234 in a culture that groups with
        /// commas, and 0 stays 0.
        /// </summary>
        public string LabelSelectedCellsQuantity
        {
            get
            {
                return SelectedCellsQuantity != -1 ? SelectedCellsQuantity.ToString("##,0") : string.Empty;
            }
        }

        /// <summary>
        /// Public so callers can refresh the panel total; SetSelectedCellsQuantity calls it after
        /// rebuilding the mother quantity. Example: cell values 10.5, 0 and 4 give 14.5.
        /// </summary>
        public void SetValoreRiga()
        {
            ValoreRigaPrezzaturaSingolaTagliaColore = ListaTaglieColori.Sum(i => i.ValoreRiga);
        }

        /// <summary>
        /// Recomputed on each read. Reading it also refreshes IsStatoArticoloEccezione, which
        /// raises no change notification.
        /// </summary>
        public string LabelQuantita
        {
            get
            {
                return GetLabelQuantitaByStato();
            }
        }

        public bool IsStatoArticoloEccezione { get; private set; } = false;

        #endregion


        #region Private

        /// <summary>
        /// Returns the label for the article's exception state when the article is flagged and the
        /// state string is non-empty, otherwise the generic quantity label, and empty text when
        /// there is no mother line.
        /// </summary>
        private string GetLabelQuantitaByStato()
        {
            if (RigaOrdineMadre == null)
            {
                return string.Empty;
            }

            IsStatoArticoloEccezione = RigaOrdineMadre.art.IsStatoArticoloEccezione;
            if (IsStatoArticoloEccezione)
            {
                var statoEccezione = RigaOrdineMadre.art.GetStatoEccezioneArticolo(null);
                if (!string.IsNullOrEmpty(statoEccezione))
                {
                    return TranslateHelper.GetLabel("GrigliaArticoliView." + statoEccezione);
                }
            }

            return TranslateHelper.GetLabel("GrigliaArticoliView.lbQuantita");
        }

        /// <summary>
        /// Refreshes the quantity editor from the current selection, then recomputes the mother
        /// line's total. Every command calls it after changing quantities or the selection.
        /// </summary>
        public void SetSelectedCellsQuantity()
        {
            int selCount = ListaTaglieColori.Count(i => i.IsSelected);
            // With nothing selected the editor is hidden, but SelectedCellsQuantity keeps its
            // previous value.
            if (selCount == 0)
            {
                IsVisibleChangeQuantity = false;
            }
            else if (selCount == 1)
            {
                IsVisibleChangeQuantity = true;
                // FirstOrDefault cannot return null here because exactly one cell is selected.
                SelectedCellsQuantity = ListaTaglieColori.FirstOrDefault(i => i.IsSelected).RigaOrdine.QuantitaImputata;
            }
            else
            {
                IsVisibleChangeQuantity = true;
                var qtaDaCella = ListaTaglieColori.FirstOrDefault(i => i.IsSelected).RigaOrdine.QuantitaImputata;
                // The decimal average of the selected quantities is compared with the first
                // selected one. For 4 and 4 the average 4 equals the first, so the editor shows 4;
                // for 4 and 6 the average 5 differs, so the -1 marker is set and the label is
                // empty.
                var mediaQt = ListaTaglieColori.Where(i => i.IsSelected).Sum(i => i.RigaOrdine.QuantitaImputata) / selCount;

                if (mediaQt == qtaDaCella)
                {
                    SelectedCellsQuantity = qtaDaCella;
                }
                else
                {
                    SelectedCellsQuantity = -1;
                }
            }

            IsIconaResetSelezioneVisibile = ListaTaglieColori.Any(i => i.IsSelected);

            //ricalcolo il totale della riga
            RigaOrdineMadre.QuantitaImputata = decimal.Zero;
            ListaTaglieColori.ForEach(i => { RigaOrdineMadre.QuantitaImputata += i.RigaOrdine.QuantitaImputata; });
            SetValoreRiga();
        }

        /// <summary>
        /// Opens a numeric pad that starts at zero and applies the confirmed number to every
        /// selected cell, all or nothing.
        /// </summary>
        private void OpenTastierino()
        {
            var tastierinoPopUp = new TastierinoPopUpViewModel(decimal.Zero, false, 400, 400);
            PopUpManager.OpenPopUp(tastierinoPopUp);
            tastierinoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            // Every selected cell is checked with the typed value before any is changed. The first
            // failing check stops the loop, its title and text are shown, and no cell is changed.
            // Warnings from passing checks are not shown on this path.
            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                bool conformita = true;
                var titolo = string.Empty;
                var contenuto = string.Empty;

                foreach (var cella in ListaTaglieColori.Where(i => i.IsSelected))
                {
                    // &= keeps the flag false once it fails. The out parameters are overwritten on
                    // each call, so after the break they hold the failing cell's messages.
                    conformita &= this.IsNuovaQuantitaConforme(cella.RigaOrdine, tastierinoPopUp.NumberResult, out titolo, out contenuto);
                    if (!conformita)
                    {
                        break;
                    }
                }

                if (conformita)
                {
                    foreach (var cella in ListaTaglieColori.Where(i => i.IsSelected))
                    {
                        // Pricing is recalculated and the promo state re-read for each row right
                        // after its quantity changes.
                        cella.RigaOrdine.QuantitaImputata = tastierinoPopUp.NumberResult;
                        GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, cella.RigaOrdine);
                        cella.TipoStatoPromozione = GetApplicabilitaPromo(cella.RigaOrdine);
                    }
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(titolo, contenuto, TranslateHelper.GetLabel("CarrelloArticoliView.Ok"), 400, 250);
                }

                //Refresh quanti selezionati
                this.SetSelectedCellsQuantity();
                // The refresh and this event run whether or not the new quantity was accepted.
                AggiornaVisibilitaConferma?.Invoke(null, null);
            });

        }

        /// <summary>
        /// Adds one to each selected cell on its own. A cell whose check fails keeps its quantity
        /// and opens its own alert, so one press can open several alerts, while the passing cells
        /// are still updated. Example: selected cells at 2 and 5 become 3 and 6 when both pass.
        /// </summary>
        private void AumentoQuatita()
        {
            var celleSelezionate = ListaTaglieColori.Where(i => i.IsSelected);
            foreach (var cella in celleSelezionate)
            {
                decimal nuovaQuantita = cella.RigaOrdine.QuantitaImputata + 1;
                if (IsNuovaQuantitaConforme(cella.RigaOrdine, nuovaQuantita, out string titolo, out string contenuto))
                {
                    cella.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, cella.RigaOrdine);
                    cella.TipoStatoPromozione = GetApplicabilitaPromo(cella.RigaOrdine);
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(titolo, contenuto, TranslateHelper.GetLabel("CarrelloArticoliView.Ok"), 400, 250);
                }
            }

            //Refresh quanti selezionati
            this.SetSelectedCellsQuantity();
            AggiornaVisibilitaConferma?.Invoke(null, null);
        }

        /// <summary>
        /// Subtracts one from each selected cell whose quantity is not zero; cells at zero are
        /// skipped. A failing cell keeps its value and opens its own alert.
        /// </summary>
        private void RiduzioneQuatita()
        {
            var celleSelezionate = ListaTaglieColori.Where(i => i.IsSelected && i.RigaOrdine.QuantitaImputata != decimal.Zero);
            foreach (var cella in celleSelezionate)
            {
                decimal nuovaQuantita = cella.RigaOrdine.QuantitaImputata - 1;
                if (IsNuovaQuantitaConforme(cella.RigaOrdine, nuovaQuantita, out string titolo, out string contenuto))
                {
                    cella.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, cella.RigaOrdine);
                    cella.TipoStatoPromozione = GetApplicabilitaPromo(cella.RigaOrdine);
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(titolo, contenuto, TranslateHelper.GetLabel("CarrelloArticoliView.Ok"), 400, 250);
                }
            }

            //Refresh quanti selezionati
            this.SetSelectedCellsQuantity();
            AggiornaVisibilitaConferma?.Invoke(null, null);
        }

        /// <summary>
        /// Shows the media of the mother line's article in a 700 by 500 popup.
        /// </summary>
        private void ShowImmagineArticolo()
        {
            PopUpManager.OpenFileMultimedialePopUp(RigaOrdineMadre.art, 700, 500);
        }

        /// <summary>
        /// Builds one cell per catalogue entry. Size management is checked first, so an article
        /// flagged for both sizes and colours uses sizes. Existing child rows are matched by code
        /// and cloned; a missing entry gets a clone of the mother row reset to a zero-quantity
        /// child. Example: sizes S, M and L with an existing M row at 3 give cells S 0, M 3 and L
        /// 0. A child row whose code is not in the catalogue gets no cell.
        /// </summary>
        private void PrepareListaTaglieColori()
        {
            // Takes a list of the child rows up front, because the mother's collection is cleared
            // at the end; a null collection becomes an empty list.
            var listaRigheTagliaColore = RigaOrdineMadre.listaRigheTagliaColore?.ToList() ?? new List<RigaOrdine>();

            if (this._isDisponibiliPromo)
            {
                // Promotions are loaded before any cell is created because GetApplicabilitaPromo,
                // called for each new cell, reads this list.
                _promoCollection = GestioneListino.GetListaRighePromozione(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdineMadre.art, null, null);
            }

            if (RigaOrdineMadre.art.IsGestitoATaglie)
            {
                var tagliaCollection = Ambiente.ambienteCorrente.ArticoloDAL.GetListaTaglieXArticolo(RigaOrdineMadre.art.CodiceInterno, true);

                foreach (var taglia in tagliaCollection)
                {
                    RigaOrdine riga = null;

                    var rigaEsistente = listaRigheTagliaColore.FirstOrDefault(i => i.CodiceTaglia == taglia.Codice);
                    if (rigaEsistente != null)
                    {
                        //E' una taglia gia presente nell'ordine
                        riga = rigaEsistente.Clone() as RigaOrdine;
                        // The other dimension is set to "0", so the pair of codes identifies the
                        // cell; selection in GetCellaTagliaColore matches on both codes.
                        riga.CodiceTaglia = taglia.Codice;
                        riga.CodiceColore = "0";
                        riga.DescrizioneTaglia = taglia.Descrizione;
                    }
                    else
                    {
                        //E' una taglia non presente nell'ordine
                        riga = RigaOrdineMadre.Clone() as RigaOrdine;
                        // Rows created here get IdRiga 0 and point to the mother through
                        // IdRigaDiRiferimento; clearing the child list and the quantity keeps the
                        // clone from carrying the mother's children or total.
                        riga.IdRiga = 0;
                        riga.IdRigaDiRiferimento = RigaOrdineMadre.IdRiga;
                        riga.listaRigheTagliaColore = null;
                        riga.QuantitaImputata = decimal.Zero;
                        riga.CodiceTaglia = taglia.Codice;
                        riga.CodiceColore = "0";
                        riga.DescrizioneTaglia = taglia.Descrizione;
                    }

                    ListaTaglieColori.Add(GetCellaTagliaColore(riga, GetApplicabilitaPromo(riga)));
                }
            }
            else if (RigaOrdineMadre.art.IsGestitoAColori)
            {
                var coloreCollection = Ambiente.ambienteCorrente.ArticoloDAL.GetListaColoriXArticolo(RigaOrdineMadre.art.CodiceInterno);

                foreach (var colore in coloreCollection)
                {
                    RigaOrdine riga = null;

                    var rigaEsistente = listaRigheTagliaColore.FirstOrDefault(i => i.CodiceColore == colore.Codice);
                    if (rigaEsistente != null)
                    {
                        //E' un colore gia presente nell'ordine
                        riga = rigaEsistente.Clone() as RigaOrdine;
                        // Same steps as the size branch with the codes swapped: the colour comes
                        // from the catalogue and the size is "0".
                        riga.CodiceColore = colore.Codice;
                        riga.CodiceTaglia = "0";
                        riga.DescrizioneColore = colore.Descrizione;
                    }
                    else
                    {
                        //E' un colore non presente nell'ordine
                        riga = RigaOrdineMadre.Clone() as RigaOrdine;
                        riga.IdRiga = 0;
                        riga.IdRigaDiRiferimento = RigaOrdineMadre.IdRiga;
                        riga.listaRigheTagliaColore = null;
                        riga.QuantitaImputata = decimal.Zero;
                        riga.CodiceColore = colore.Codice;
                        riga.CodiceTaglia = "0";
                        riga.DescrizioneColore = colore.Descrizione;
                    }

                    ListaTaglieColori.Add(GetCellaTagliaColore(riga, GetApplicabilitaPromo(riga)));
                }
            }
            else
            {
                // Neither flag is set, so construction fails; the panel can only be built for
                // size- or colour-managed articles.
                throw new InvalidOperationException("Articolo non gestito ne a taglie ne a colori");
            }

            // From here on the child rows exist only in the cells; the mother's quantity is
            // rebuilt from them by SetSelectedCellsQuantity.
            RigaOrdineMadre.listaRigheTagliaColore = null;
        }

        /// <summary>
        /// Wraps a row in a cell and wires its two commands as closures over this view model, so
        /// selection and discount edits update the shared list, the selected cell and the totals.
        /// </summary>
        private NuovaCellTagliaColoreViewModel GetCellaTagliaColore(RigaOrdine rigaOrdine, TipoStatoPromozione statoPromozione)
        {
            var cellTagliaColore = new NuovaCellTagliaColoreViewModel(rigaOrdine, statoPromozione);
            cellTagliaColore.SelectCellCommand = new Command(() =>
            {
                // In single mode the tapped cell becomes the only selected one, matched by its
                // size and colour codes, and tapping it again keeps it selected.
                if (!IsActiveMultipleSelection)
                {
                    ListaTaglieColori.ForEach(i =>
                    {
                        i.IsSelected = (i.RigaOrdine.CodiceTaglia == cellTagliaColore.RigaOrdine.CodiceTaglia) && (i.RigaOrdine.CodiceColore == cellTagliaColore.RigaOrdine.CodiceColore);
                    });
                    TagliaColoreSelezionata = cellTagliaColore; //lo imposto solo qui perchè nel modo multiselct non ha senso mosrtarlo
                }
                else
                {
                    // Multi mode toggles the tapped cell; the single-cell detail is kept only
                    // while exactly one cell stays selected.
                    cellTagliaColore.IsSelected = !cellTagliaColore.IsSelected;
                    if (ListaTaglieColori.Count(i => i.IsSelected) == 1)
                    {
                        TagliaColoreSelezionata = ListaTaglieColori.FirstOrDefault(i => i.IsSelected);
                    }
                    else
                    {
                        TagliaColoreSelezionata = null;
                    }

                }

                // True when no cell is unselected, so an empty list also counts as all selected.
                IsSelectedAll = !ListaTaglieColori.Any(i => !i.IsSelected);
                SetSelectedCellsQuantity();
            });

            // Selects the cell first, then opens the discounts and packaging popup when per-size
            // pricing is enabled globally and discounts are enabled for the row.
            cellTagliaColore.ChangeScontiCommand = new Command(() =>
            {
                if (!IsActiveMultipleSelection)
                {
                    // Reuses the select command, which also refreshes the select-all flag and the
                    // totals.
                    cellTagliaColore.SelectCellCommand?.Execute(null);
                }
                else
                {
                    // In multi mode the cell is only added to the selection, never toggled off, so
                    // opening discounts cannot deselect it.
                    cellTagliaColore.IsSelected = true;

                    if (ListaTaglieColori.Count(i => i.IsSelected) == 1)
                    {
                        TagliaColoreSelezionata = ListaTaglieColori.FirstOrDefault(i => i.IsSelected);
                    }
                    else
                    {
                        TagliaColoreSelezionata = null;
                    }

                    IsSelectedAll = !ListaTaglieColori.Any(i => !i.IsSelected);
                    SetSelectedCellsQuantity();
                }


                if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
                {
                    if (GestioneDocumento.IsAbilitatoScontiAndImballi(Ambiente.ambienteCorrente, cellTagliaColore.RigaOrdine))
                    {
                        // A row that already carries a promotion code only gets a warning, and its
                        // discounts cannot be edited here.
                        if (Utility.IsCodiceValorizzato(cellTagliaColore.RigaOrdine.CodicePromozione))
                        {
                            PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), TranslateHelper.GetLabel("PopUpAlert.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                        }
                        else
                        {
                            var applicazione = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, _testataOrdine, cellTagliaColore.RigaOrdine);
                            // Maps the nullable result: null gives BloccoTotale, true gives
                            // ApplicazioneForzata and false gives BloccoApplicazione.
                            var typeScontiImballi = applicazione == null ? ScontiAndImballiViewModel.TypeScontiImballi.BloccoTotale : (applicazione == true ? ScontiAndImballiViewModel.TypeScontiImballi.ApplicazioneForzata : ScontiAndImballiViewModel.TypeScontiImballi.BloccoApplicazione);

                            // The popup receives the result of Clone rather than the cell's row,
                            // and on confirm only PrezzaturaImputata and QuantitaImputata are
                            // copied back.
                            var scontiAndImballi = new BraneLio.Forms.OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel(_testataOrdine, cellTagliaColore.RigaOrdine.Clone() as RigaOrdine, typeScontiImballi, false, 750, 600);
                            PopUpManager.OpenPopUp(scontiAndImballi);
                            scontiAndImballi.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                            scontiAndImballi.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();

                                cellTagliaColore.RigaOrdine.PrezzaturaImputata = scontiAndImballi.RigaOrdine.PrezzaturaImputata;
                                // The quantity taken from the popup does not go through
                                // IsNuovaQuantitaConforme on this path.
                                cellTagliaColore.RigaOrdine.QuantitaImputata = scontiAndImballi.RigaOrdine.QuantitaImputata;

                                cellTagliaColore.TipoStatoPromozione = GetApplicabilitaPromo(cellTagliaColore.RigaOrdine);
                                cellTagliaColore.SetRiferimentoBackgroundColorSconti();
                                this.SetSelectedCellsQuantity();
                                AggiornaVisibilitaConferma?.Invoke(null, null);
                            });


                        }

                    }
                }


            });

            return cellTagliaColore;
        }

        #endregion

        #region Select all

        public Command SelectAllCommand { get; private set; }

        /// <summary>
        /// Also refreshes LabelSelezionaTutti, whose text depends on this flag.
        /// </summary>
        public bool IsSelectedAll
        {
            get
            {
                return _isSelectedAll;
            }
            set
            {
                _isSelectedAll = value;
                RaisePropertyChanged("IsSelectedAll");
                RaisePropertyChanged("LabelSelezionaTutti");
            }
        }

        /// <summary>
        /// Turning multi-selection off clears every selection, hides the quantity editor and drops
        /// the selected cell; turning it on keeps the current selection.
        /// </summary>
        public bool IsActiveMultipleSelection
        {
            get => _isActiveMultipleSelection;
            set
            {
                if (_isActiveMultipleSelection != value)
                {
                    _isActiveMultipleSelection = value;
                    RaisePropertyChanged("IsActiveMultipleSelection");

                    if (!_isActiveMultipleSelection)
                    {
                        IsSelectedAll = false;
                        ListaTaglieColori.ForEach(i => { i.IsSelected = false; });
                        SetSelectedCellsQuantity();
                        TagliaColoreSelezionata = null;
                    }
                }
            }
        }

        /// <summary>
        /// Each toggle setter saves its state as "1" or "0" in the panel cache under the key the
        /// constructor reads, then pushes the flag to every cell; nothing happens when the value is
        /// unchanged.
        /// </summary>
        public bool IsActiveListino
        {
            get => _isActiveListino;
            set
            {
                if (_isActiveListino != value)
                {
                    _isActiveListino = value;
                    RaisePropertyChanged("IsActiveListino");

                    //Cache
                    GestioneUtility.SaveCachePannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveListino", value ? "1" : "0");

                    //Preparo e carico le celle
                    ListaTaglieColori.ForEach(i => { i.IsVisibleListino = _isActiveListino; });
                }
            }
        }

        /// <summary>
        /// Saved under the key "IsActiveSconti", the same key the constructor reads, rather than
        /// under the property name.
        /// </summary>
        public bool IsActiveScontistica
        {
            get => _isActiveScontistica;
            set
            {
                if (_isActiveScontistica != value)
                {
                    _isActiveScontistica = value;
                    RaisePropertyChanged("IsActiveScontistica");

                    //Cache
                    GestioneUtility.SaveCachePannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveSconti", value ? "1" : "0");

                    //Preparo e carico le celle
                    ListaTaglieColori.ForEach(i => { i.IsVisibleScontistica = _isActiveScontistica; });
                }
            }
        }
        
        /// <summary>
        /// Saving here does not check the global availability parameter; the constructor applies
        /// that parameter when it loads the value.
        /// </summary>
        public bool IsActiveDisponibilita
        {
            get => _isActiveDisponibilita;
            set
            {
                if (_isActiveDisponibilita != value)
                {
                    _isActiveDisponibilita = value;
                    RaisePropertyChanged("IsActiveDisponibilita");

                    //Cache
                    GestioneUtility.SaveCachePannelloTagliaColore(Ambiente.ambienteCorrente, "IsActiveDisponibilita", value ? "1" : "0");

                    //Preparo e carico le celle
                    ListaTaglieColori.ForEach(i => { i.IsVisibleDisponibilita = _isActiveDisponibilita; });
                }
            }
        }

        /// <summary>
        /// Shows the deselect-all text while every cell is selected and the select-all text
        /// otherwise.
        /// </summary>
        public string LabelSelezionaTutti
        {
            get
            {
                return TranslateHelper.GetLabel("PannelloTagliaColore." + (IsSelectedAll ? "DeselezionaTutti" : "SelezionaTutti"));
            }
        }

        /// <summary>
        /// Forces multi-selection on first, because single mode allows only one selected cell. If
        /// any cell is unselected, all become selected; otherwise all are cleared. In both cases
        /// the single-cell detail is dropped.
        /// </summary>
        private void SelectAll()
        {
            this.IsActiveMultipleSelection = true;

            if (ListaTaglieColori.Any(i => !i.IsSelected))
            {
                IsSelectedAll = true;
                ListaTaglieColori.ForEach(i => { i.IsSelected = true; });
            }
            else
            {
                IsSelectedAll = false;
                ListaTaglieColori.ForEach(i => { i.IsSelected = false; });
            }
            SetSelectedCellsQuantity();
            TagliaColoreSelezionata = null;
        }

        /// <summary>
        /// Sets every selected cell to zero, all or nothing as the numeric pad does, then clears
        /// the selection even when the check failed.
        /// </summary>
        public void ResetSelezione()
        {
            //Verifico la conformità per tutte le righe selezionate
            var conformita = true;
            var titolo = string.Empty;
            var contenuto = string.Empty;
            foreach (var cella in ListaTaglieColori.Where(i => i.IsSelected))
            {
                // Zero is checked for each selected cell before any is changed; the first failure
                // stops the loop and its messages are shown.
                conformita &= this.IsNuovaQuantitaConforme(cella.RigaOrdine, decimal.Zero, out titolo, out contenuto);
                if (!conformita)
                {
                    break;
                }
            }

            if (conformita)
            {
                foreach (var cella in ListaTaglieColori.Where(i => i.IsSelected))
                {
                    cella.RigaOrdine.QuantitaImputata = decimal.Zero;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, _testataOrdine, cella.RigaOrdine);
                    cella.TipoStatoPromozione = GetApplicabilitaPromo(cella.RigaOrdine);
                }
            }
            else
            {
                PopUpManager.OpenAlertPopUp(titolo, contenuto, TranslateHelper.GetLabel("CarrelloArticoliView.Ok"), 400, 250);
            }

            //Refresh quanti selezionati
            this.SetSelectedCellsQuantity();
            // The SetSelectedCellsQuantity call just before this refreshes the mother total after
            // the change; the one after the deselection below hides the quantity editor.
            AggiornaVisibilitaConferma?.Invoke(null, null);

            IsSelectedAll = false;
            ListaTaglieColori.ForEach(i => { i.IsSelected = false; });
            SetSelectedCellsQuantity();
            TagliaColoreSelezionata = null;
        }

        #endregion

        /// <summary>
        /// Maps the result of ControlloQuantitaInserita to a flag plus alert texts. Only
        /// EsitoPositivo and EsitoPositivoMaConAvvisi pass, and the second also fills warning
        /// texts. Any other value fails; a value with no case here fails with an empty title and
        /// text.
        /// </summary>
        private bool IsNuovaQuantitaConforme(Login.BraneLio.Entity.RigaOrdine rigaOrdine, decimal nuovaQuantita, out string titoloErrore, out string contenutoErrore)
        {
            bool isConforme = false;
            titoloErrore = string.Empty;
            contenutoErrore = string.Empty;

            var returnValue = GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, _testataOrdine, rigaOrdine, nuovaQuantita, null);

            switch (returnValue)
            {
                case ControlloQuantitaInseritaReturnValues.EsitoPositivo:
                    isConforme = true;
                    break;
                case ControlloQuantitaInseritaReturnValues.EsitoPositivoMaConAvvisi:
                    isConforme = true;
                    titoloErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    contenutoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.RigaPromozioneNonvalida:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Attenzione");
                    contenutoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.LaQuantitaInseritaNonECOmpatibileConLaPromoSelDIsattPromPerInserireNuovaQuant");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromozioneScaduta:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Attenzione");
                    contenutoErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Lapromozionepresentaanomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.RichiestaQuantitaSuperioreDisponibilitaExPrenotazioneMerce:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Articoloinesaurimentoscorta");
                    contenutoErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.RichiestaQuantitaSuperioreDisponibilitaExArticoloNuovo:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloNuovo");
                    contenutoErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.RichiestaQuantitaSuperioreDisponibilitaExArticoloStagionale:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloStagionale");
                    contenutoErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.RichiestaQuantitaSuperioreDisponibilitaExArticoloSuPrenotazione:
                    titoloErrore = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloSuPrenotazione");
                    contenutoErrore = TranslateHelper.GetLabel("CarrelloArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.RichiestaQuantitaSuperioreDisponibilita:
                    titoloErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    contenutoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.IncompatibilePerConfigurazioneIVAArticolo:
                    // Fixed text, not looked up through TranslateHelper as in the other cases.
                    titoloErrore = "Attenzione! Impossibile Inserire Nel Carrello";
                    contenutoErrore = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }


            return isConforme;
        }



        /// <summary>
        /// Returns Applicata when the row already has a promotion code. Otherwise, when promotions
        /// are available, it returns NonApplicata if at least one candidate applies to the row and
        /// Anomala if none does; in all other cases it returns Empty. It runs for each cell when
        /// the cell is created and after every quantity change.
        /// </summary>
        public TipoStatoPromozione GetApplicabilitaPromo(Login.BraneLio.Entity.RigaOrdine rigaOrdine)
        {
            TipoStatoPromozione tipoStatoPromozione = TipoStatoPromozione.Empty;

            if (Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione))
            {
                //esiste una promo associata alla riga ordine passata
                tipoStatoPromozione = TipoStatoPromozione.Applicata;
            }
            else if (this._isDisponibiliPromo)
            {
                // Candidates are the promotions valid for any size and colour plus those tied to
                // exactly this row's size and colour codes. Example: a promotion tied to size M
                // and colour "0" is kept only for the M cell.
                var rigaPromo = _promoCollection.Where(i => !i.riga.IsPromoSoloXTagliaOColoreSpecifico ||
                                                       (i.riga.IsPromoSoloXTagliaOColoreSpecifico && i.riga.CodiceTaglia == rigaOrdine.CodiceTaglia && i.riga.CodiceColore == rigaOrdine.CodiceColore))
                                                       .ToList();
                if (rigaPromo != null)
                {
                    bool isApplicabile = false;

                    // Stops at the first promotion that applies, so the order of the list does not
                    // change the result.
                    foreach (var promozione in rigaPromo)
                    {
                        if (GestioneDocumento.IsRigaPromozioneApplicabileConRigaCorrente(Ambiente.ambienteCorrente,
                                                                                         this._testataOrdine,
                                                                                         rigaOrdine,
                                                                                         promozione,
                                                                                         null))
                        {
                            isApplicabile = true;
                            break;
                        }
                    }

                    // An empty candidate list leaves isApplicabile false, so the result is
                    // Anomala.
                    tipoStatoPromozione = isApplicabile ? TipoStatoPromozione.NonApplicata : TipoStatoPromozione.Anomala;
                }


            }

            return tipoStatoPromozione;
        }


    }
}
