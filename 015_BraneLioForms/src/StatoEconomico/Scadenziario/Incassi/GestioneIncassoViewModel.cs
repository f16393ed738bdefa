/*
 * Builds the screen for entering or editing a customer's incasso by spreading a collected amount
 * over the customer's open scadenze. All rows live in one observable list with three kinds of
 * cell: a total cell per expiry date, a detail cell per document, and an acconto cell for money
 * not tied to any scadenza. The constructor loads the incasso and its open scadenze, then offers
 * to re-spread any amount whose scadenze have vanished. Each tap, keypad entry or clear changes
 * per-cell amounts and then calls SetTotali, which recomputes counts, totals and colours.
 * IsBloccoTotaleIncasso, true for an existing incasso, fixes the grand total so that amounts only
 * move between scadenze and the acconto.
 */
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms.Internals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.StatoEconomico.Scadenziario.Incassi
{
    /// <summary>
    /// Exposes the list and totals to the view, and wires each cell's command back to the handlers
    /// below.
    /// </summary>
    public class GestioneIncassoViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Client code, passed to the data layer when loading scadenze and stamped on a newly
        /// created incasso.
        /// </summary>
        private readonly string _codiceInternoCliente;

        /// <summary>
        /// Mixed list of total, detail and acconto cells. The acconto cell is always looked up with
        /// FirstOrDefault, and a new one is added only when none is found.
        /// </summary>
        public ObservableCollection<CellGestioneIncassoViewModel> ListaIncassixScadenze { get; set; } = new ObservableCollection<CellGestioneIncassoViewModel>();

        /// <summary>
        /// The order matters: SetIncasso must run first because loading uses Incasso.IdIncasso and
        /// new acconto cells read IsBloccoTotaleIncasso. CheckScadenzeInesistenti needs the list
        /// already filled so it can spread over it.
        /// </summary>
        public GestioneIncassoViewModel(IncassoXVisualizzazione incasso, string codiceInternoCliente)
        {
            _codiceInternoCliente = codiceInternoCliente;
            SetIncasso(incasso);
            LoadDatiScadenze();
            CheckScadenzeInesistenti();

            ClearPanelCommand = new Command(ClearPanel);
            AddAccontoCommand = new Command(AddAcconto);
            SetValoreIncassoCommand = new Command(SetValoreIncasso);
        }

        public IncassoXVisualizzazione Incasso { get; private set; }

        /// <summary>
        /// A null incasso means a new one: id 0, provisional, dated now, with the default tipo
        /// incasso. Only an existing incasso turns the total lock on.
        /// </summary>
        private void SetIncasso(IncassoXVisualizzazione incasso)
        {
            Incasso = incasso;

            if (Incasso is null)
            {
                Incasso = new IncassoXVisualizzazione
                {
                    IdIncasso = 0, //Nuovo incasso
                    CodiceInternoCliente = _codiceInternoCliente,
                    IsDefinitivoOProvvisorio = false,
                    DataInserimento = DateTime.Now,
                    TipoIncasso = Ambiente.ambienteCorrente.IncassoDAL.GetTipiIncasso(null).FirstOrDefault(i => i.IsDefault),
                };
                // The list is still empty here, so the IsBloccoTotaleIncasso setter finds no
                // acconto cell to update.
                IsBloccoTotaleIncasso = false;
            }
            else
            {
                IsBloccoTotaleIncasso = true;
            }
        }

        /// <summary>
        /// Drives the loading panel: Visualizzazione when at least one document or acconto is
        /// listed, otherwise NessunElemento.
        /// </summary>
        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Adds one cell per open scadenza returned for this client and incasso, restores a saved
        /// acconto row if the incasso has one, and sets each total cell's check from whether all
        /// its details are selected.
        /// </summary>
        private void LoadDatiScadenze()
        {
            GestioneAmministrazioneEStatistiche.GetScadenzeAperteXCliente(Ambiente.ambienteCorrente, _codiceInternoCliente, Incasso.IdIncasso)

                .ForEach(i => ListaIncassixScadenze.Add(GetCellGestioneIncasso(i)));

            //Caricamento acconto se già karicato in incasso esistente
            var accontoAlreadySaved = Incasso.ScadenzeXIncasso?.FirstOrDefault(i => i.IsAcconto);
            // Only the first saved entry flagged IsAcconto is restored, keeping its amount and
            // registration date.
            if (accontoAlreadySaved != null)
            {
                ListaIncassixScadenze.Add(GetCellAcconto(accontoAlreadySaved.Importo, accontoAlreadySaved.DataRegistrazione));
            }


            // Imposto lo stato per il check dell'intera sezione documento
            ListaIncassixScadenze.Where(i => i.IsCellaTotaleScadenza).ForEach(i => i.IsCheckedAllDocument = ListaIncassixScadenze.Where(y => y.IsCellaDettaglioDocumento && y.Scadenza.DataScadenza == i.Scadenza.DataScadenza).All(y => y.IsDocumentSelected));

            // Totals must be computed once after loading so the header, colours and panel state
            // match the loaded rows.
            SetTotali();
        }

        /// <summary>
        /// Sums the saved entries whose scadenza is no longer in the scadenziario. If the sum is
        /// positive, it asks whether to spread it over the scadenze still available. Confirm
        /// spreads it; the cancel button moves it into the acconto instead.
        /// </summary>
        private void CheckScadenzeInesistenti()
        {
            if (Incasso.ScadenzeXIncasso?.Any(i => i.IsScadenzaNonPiuPresenteInScadenziario) == true)
            {
                var importoScadenzeInesistenti = Incasso.ScadenzeXIncasso.Where(i => i.IsScadenzaNonPiuPresenteInScadenziario).Sum(i => i.Importo);
                // A zero or negative orphan sum raises no prompt and is left untouched.
                if (importoScadenzeInesistenti > 0)
                {
                    var alertAccontoSpalma = new AlertPopUpViewModel("Attenzione", $"Risulta un valore di {importoScadenzeInesistenti} non associato a scadenze.\nSpalmare il valore sulle scadenze disponibili?", "Annulla", "Conferma");
                    PopUpManager.OpenPopUp(alertAccontoSpalma);

                    // Both commands close the popup before acting, so the list changes happen
                    // after the dialog is gone.
                    alertAccontoSpalma.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        SpalmaValoreSuScadenze(importoScadenzeInesistenti);
                    });

                    // Cancel keeps the orphan money as acconto: it is added to an existing acconto
                    // cell, or a new one dated now is created. Example: orphan 50 with acconto 20
                    // gives acconto 70.
                    alertAccontoSpalma.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        var cell = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                        if (cell != null)
                        {
                            cell.ImportoAcconto += importoScadenzeInesistenti;
                        }
                        else
                        {
                            ListaIncassixScadenze.Add(GetCellAcconto(importoScadenzeInesistenti, DateTime.Now));
                        }
                        SetTotali();
                    });
                }
            }
        }

        /// <summary>
        /// Builds a scadenza cell and binds its total-check and document-check commands to the
        /// handlers for that same cell instance.
        /// </summary>
        private CellGestioneIncassoViewModel GetCellGestioneIncasso(Scadenza scadenza)
        {
            var cellGestioneIncasso = new CellGestioneIncassoViewModel(scadenza, Incasso.IdIncasso);
            cellGestioneIncasso.SetCheckedAllCommand = new Command(() => GestioneSelezioneCellaTotale(cellGestioneIncasso));
            cellGestioneIncasso.SetsDocumentSelectedCommand = new Command(() => GestioneSelezioneCellaDettaglio(cellGestioneIncasso));
            return cellGestioneIncasso;
        }

        /// <summary>
        /// The acconto cell gets the current lock state, which controls whether its own check box
        /// is offered. The registration date argument is not passed to the cell.
        /// </summary>
        private CellGestioneIncassoViewModel GetCellAcconto(decimal importoAcconto, DateTime dataRegistrazioneAcconto)
        {
            var cellAcconto = new CellGestioneIncassoViewModel(importoAcconto, IsBloccoTotaleIncasso, Incasso.IdIncasso);
            cellAcconto.CheckedAccontoCommand = new Command(() => GestioneSelezioneCellaAcconto(cellAcconto));
            return cellAcconto;
        }

        /// <summary>
        /// Handles a tap on an expiry date's total check. The details handled are those with the
        /// same DataScadenza. With the lock on, checking pays them from the acconto, and unchecking
        /// returns their selected amounts to it. Without the lock, each detail is set to its full
        /// amount or zero.
        /// </summary>
        private void GestioneSelezioneCellaTotale(CellGestioneIncassoViewModel cellTotale)
        {
            // After a manual keypad spread, the first tap discards that spread and restarts from a
            // cleared panel, with this total re-checked.
            if (_isGestioneManuale)
            {
                ClearPanel();
                _isGestioneManuale = false;
                cellTotale.IsCheckedAllDocument = true;
            }


            // Expiry dates act as the grouping key: every detail cell with the same DataScadenza
            // belongs to this total.
            var cellDettaglioScadenzeDeterminate = ListaIncassixScadenze.Where(i => i.IsCellaDettaglioDocumento && i.Scadenza.DataScadenza == cellTotale.Scadenza.DataScadenza).ToList();


            // Logica con l'inserimento di un acconto precedentemente
            if (IsBloccoTotaleIncasso)
            {
                var cellAcconto = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                if (cellTotale.IsCheckedAllDocument)
                {
                    if (cellAcconto != null)
                    {
                        // Only the not yet selected details count against the acconto. Example:
                        // acconto 300, unselected details 120 and 80 make 200, so every detail is
                        // set to its full amount and the acconto drops to 100.
                        var importoIncassoScadenze = cellDettaglioScadenzeDeterminate.Where(i => !i.IsDocumentSelected).Sum(i => i.ImportoScadenza);
                        if (cellAcconto.ImportoAcconto > importoIncassoScadenze)
                        {
                            cellDettaglioScadenzeDeterminate.ForEach(i => i.SetImportoIncasso(i.ImportoScadenza));
                            cellAcconto.ImportoAcconto = cellAcconto.ImportoAcconto - importoIncassoScadenze;
                        }
                        else if (cellAcconto.ImportoAcconto == importoIncassoScadenze)
                        {
                            cellDettaglioScadenzeDeterminate.ForEach(i => i.SetImportoIncasso(i.ImportoScadenza));
                            ListaIncassixScadenze.Remove(cellAcconto);
                        }
                        else
                        {
                            // The acconto is too small: its cell is removed and its amount is
                            // spread by date. Example: 150 over details of 100 and 80 gives 100,
                            // then 50.
                            decimal importoAccontoRimanente = cellAcconto.ImportoAcconto;
                            ListaIncassixScadenze.Remove(cellAcconto);
                            foreach (var scadenza in cellDettaglioScadenzeDeterminate.Where(i => i.ImportoScadenza > 0 && i.ImportoIncasso < i.ImportoScadenza).OrderBy(i => i.Scadenza.DataScadenza))
                            {
                                if (importoAccontoRimanente <= 0) break;
                                var valoreIncasso = Math.Min(importoAccontoRimanente, scadenza.ImportoScadenza);
                                importoAccontoRimanente -= valoreIncasso;
                                scadenza.SetImportoIncasso(valoreIncasso);
                            }
                        }
                    }
                    else
                    {
                        // With the lock on and no acconto there is no money to move, so the check
                        // is reverted and the user is warned.
                        cellTotale.IsCheckedAllDocument = false;
                        PopUpManager.OpenAlertPopUp("Attenzione", $"Il blocco sul totale incasso inserito risulta applicato, impossibile aggiungere del valore incassato.", "OK");
                    }
                }
                else
                {
                    // Unchecking frees whatever the selected details had collected and puts it
                    // back into the acconto, keeping the grand total unchanged.
                    var importoSbloccato = cellDettaglioScadenzeDeterminate.Where(i => i.IsDocumentSelected).Sum(i => i.ImportoIncasso);
                    cellDettaglioScadenzeDeterminate.ForEach(i => i.SetImportoIncasso(0));
                    if (cellAcconto != null)
                    {
                        cellAcconto.ImportoAcconto += importoSbloccato;
                    }
                    else
                    {
                        ListaIncassixScadenze.Add(GetCellAcconto(importoSbloccato, DateTime.Now));
                    }
                }
            }

            else
            {
                foreach (var xscadenza in cellDettaglioScadenzeDeterminate)
                {
                    var valoreIncasso = cellTotale.IsCheckedAllDocument ? xscadenza.ImportoScadenza : 0;
                    xscadenza.SetImportoIncasso(valoreIncasso);
                }
            }

            SetTotali();
        }



        /// <summary>
        /// Same flow as the total handler, but for a single document. Afterwards it re-derives its
        /// total cell's check from whether every detail on that date is selected.
        /// </summary>
        private void GestioneSelezioneCellaDettaglio(CellGestioneIncassoViewModel cellDettaglio)
        {
            if (_isGestioneManuale)
            {
                ClearPanel();
                _isGestioneManuale = false;
                cellDettaglio.IsDocumentSelected = true;
            }


            // Logica con l'inserimento di un acconto precedentemente
            if (IsBloccoTotaleIncasso)
            {
                var cellAcconto = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                if (cellDettaglio.IsDocumentSelected)
                {
                    if (cellAcconto != null)
                    {
                        // Example: acconto 100 and scadenza 60 sets the detail to 60 and leaves 40
                        // in the acconto.
                        if (cellAcconto.ImportoAcconto > cellDettaglio.ImportoScadenza)
                        {
                            cellDettaglio.SetImportoIncasso(cellDettaglio.ImportoScadenza);
                            cellAcconto.ImportoAcconto = cellAcconto.ImportoAcconto - cellDettaglio.ImportoIncasso;
                        }
                        else if (cellAcconto.ImportoAcconto == cellDettaglio.ImportoScadenza)
                        {
                            cellDettaglio.SetImportoIncasso(cellDettaglio.ImportoScadenza);
                            ListaIncassixScadenze.Remove(cellAcconto);
                        }
                        else
                        {
                            // A smaller acconto is fully used as a partial payment of this
                            // document, and its cell disappears.
                            cellDettaglio.SetImportoIncasso(cellAcconto.ImportoAcconto);
                            ListaIncassixScadenze.Remove(cellAcconto);
                        }
                    }
                    else
                    {
                        cellDettaglio.IsDocumentSelected = false;
                        PopUpManager.OpenAlertPopUp("Attenzione", $"Il blocco sul totale incasso inserito risulta applicato, impossibile aggiungere del valore incassato.","OK");
                    }
                }
                else
                {
                    // The amount is read before the detail is reset to zero, otherwise the acconto
                    // would receive nothing.
                    var importoDaBloccare = cellDettaglio.ImportoIncasso;
                    cellDettaglio.SetImportoIncasso(0);
                    if (cellAcconto != null)
                    {
                        cellAcconto.ImportoAcconto += importoDaBloccare;
                    }
                    else
                    {
                        ListaIncassixScadenze.Add(GetCellAcconto(importoDaBloccare, DateTime.Now));
                    }
                }
            }


            else
            {
                var valoreIncasso = cellDettaglio.IsDocumentSelected ? cellDettaglio.ImportoScadenza : 0;
                cellDettaglio.SetImportoIncasso(valoreIncasso);
            }

            // Keeps the group header consistent: it shows checked only when all details on that
            // date are selected.
            var cellTotale = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaTotaleScadenza && i.Scadenza.DataScadenza == cellDettaglio.Scadenza.DataScadenza);
            cellTotale.IsCheckedAllDocument = ListaIncassixScadenze.Where(i => i.IsCellaDettaglioDocumento && i.Scadenza.DataScadenza == cellTotale.Scadenza.DataScadenza).All(i => i.IsDocumentSelected);

            SetTotali();
        }

        /// <summary>
        /// The acconto check removes the acconto row, but only while the total is not locked. With
        /// the lock on, tapping it does nothing.
        /// </summary>
        private void GestioneSelezioneCellaAcconto(CellGestioneIncassoViewModel cellAcconto)
        {
            if (!IsBloccoTotaleIncasso)
            {
                ListaIncassixScadenze.Remove(cellAcconto);
                SetTotali();
            }
        }

        /// <summary>
        /// Opens the keypad to enter an amount to spread automatically over the scadenze.
        /// </summary>
        public Command SetValoreIncassoCommand { get; private set; }

        private decimal _totaleIncassato;

        /// <summary>
        /// Sum of the amounts collected on detail cells plus all acconto amounts, computed in
        /// SetTotali. ClearPanel reads it before recomputing, so it still holds the previous total
        /// there.
        /// </summary>
        public decimal TotaleIncassato
        {
            get => _totaleIncassato;
            set
            {
                _totaleIncassato = value;
                RaisePropertyChanged();
            }
        }

        private string _totaleDocumenti;
        public string TotaleDocumenti
        {
            get => _totaleDocumenti;
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Formatted sum of the ImportoScadenza of the total cells, e.g. "1,234.50" with the
        /// current culture's separators.
        /// </summary>
        private string _totaleGenerale;
        public string TotaleGenerale
        {
            get => _totaleGenerale;
            set
            {
                _totaleGenerale = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Switching the lock shows the acconto's check box only when the lock is off, so a locked
        /// acconto cannot be removed.
        /// </summary>
        private bool _isBloccoTotaleIncasso;
        public bool IsBloccoTotaleIncasso
        {
            get => _isBloccoTotaleIncasso;
            set
            {
                if (_isBloccoTotaleIncasso != value)
                {
                    _isBloccoTotaleIncasso = value;
                    RaisePropertyChanged();

                    // Gestione acconto
                    var cell = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                    if (cell != null)
                    {
                        cell.IsVisibleCheckAcconto = !_isBloccoTotaleIncasso;
                    }
                }
            }
        }


        private Color _textColorTotaleIncassato;
        public Color TextColorTotaleIncassato
        {
            get => _textColorTotaleIncassato;
            set
            {
                _textColorTotaleIncassato = value;
                RaisePropertyChanged();
            }
        }

        private Color _backgroundColorTotaleIncassato;
        public Color BackgroundColorTotaleIncassato
        {
            get => _backgroundColorTotaleIncassato;
            set
            {
                _backgroundColorTotaleIncassato = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Recomputes every summary value from the list. Call it after any change to the cells so
        /// the header stays in sync.
        /// </summary>
        private void SetTotali()
        {
            // Documents are counted by distinct ChiaveDocumento, and each acconto cell counts as
            // one more. Example: three detail cells from two documents plus an acconto give "3
            // documenti".
            int totaleDocumenti = ListaIncassixScadenze.Where(i => i.IsCellaDettaglioDocumento).Select(i => i.ChiaveDocumento).Distinct().Count();
            int totaleAccontoPresente = ListaIncassixScadenze.Count(i => i.IsCellaAcconto);

            var totaleIncassatoNelleScadenze = ListaIncassixScadenze.Where(i => i.IsCellaDettaglioDocumento).Sum(i => i.Scadenza.ImportoIncassato);
            var totaleAccontoIncassato = ListaIncassixScadenze.Where(i => i.IsCellaAcconto).Sum(i => i.ImportoAcconto);

            int totaleDocumentiGenerale = totaleDocumenti + totaleAccontoPresente;

            // Singular wording only for exactly one. Zero uses the plural form, "0 documenti".
            if (totaleDocumentiGenerale == 1)
            {
                TotaleDocumenti = "1 documento";
            }
            else
            {
                TotaleDocumenti = $"{totaleDocumentiGenerale:#,0} documenti";
            }

            StatoPannello = totaleDocumentiGenerale > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            TotaleGenerale = ListaIncassixScadenze.Where(i => i.IsCellaTotaleScadenza).Sum(i => i.ImportoScadenza).ToString("#,0.00");
            TotaleIncassato = totaleIncassatoNelleScadenze + totaleAccontoIncassato;

            // Confirm is offered whenever something is collected, including a negative total.
            IsVisibleConferma = TotaleIncassato != 0;

            // Colour code for the collected total: zero keeps the default colours and a negative
            // total is white on red.
            if (TotaleIncassato == 0)
            {
                TextColorTotaleIncassato = Color.FromHex("#093D6B");
                BackgroundColorTotaleIncassato = Color.White;
            }
            else if (TotaleIncassato < 0)
            {
                TextColorTotaleIncassato = Color.White;
                BackgroundColorTotaleIncassato = Color.Red;
            }
            else
            {
                TextColorTotaleIncassato = Color.FromHex("#093D6B");
                // For a positive total, yellow marks any cell with a non-zero ImportoIncasso that
                // differs from its ImportoScadenza, meaning a partial payment. Lime green means
                // every paid cell is paid in full.
                BackgroundColorTotaleIncassato = ListaIncassixScadenze.Where(i => i.ImportoIncasso != 0).Any(i => i.ImportoScadenza != i.ImportoIncasso) ? Color.Yellow : Color.LimeGreen;
            }
        }

        /// <summary>
        /// Presa in carico di un valore di incasso
        /// </summary>
        private void SetValoreIncasso()
        {

            // The keypad opens pre-filled with the current collected total.
            var tastierinoPopUp = new TastierinoPopUpViewModel(TotaleIncassato, true);
            PopUpManager.OpenPopUp(tastierinoPopUp);

            tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // Confirm always clears the panel and sets manual mode, even when the entered
                // value is zero or negative and nothing is spread.
                ClearPanel();
                _isGestioneManuale = true;

                var valore = tastierinoPopUp.NumberResult;
                if (valore > 0)
                {
                    SpalmaValoreSuScadenze(valore);
                }
            });
        }

        /// <summary>
        /// Fills scadenze in date order, each up to its full ImportoScadenza, until the value runs
        /// out. Cells with a zero amount or already fully collected are skipped. Whatever is left
        /// goes to the acconto. Example: 250 over 100 and 80 gives 100, 80 and an acconto of 70.
        /// </summary>
        private void SpalmaValoreSuScadenze(decimal valore)
        {
            // Spalmatura della valore preso in carico nelle scadenze disponibili
            foreach (var cellScadenza in ListaIncassixScadenze.Where(i => i.IsCellaDettaglioDocumento && i.ImportoScadenza > 0 && i.ImportoIncasso < i.ImportoScadenza).OrderBy(i => i.Scadenza.DataScadenza))
            {
                // 1: Gestisco se il valore rimanente è maggiore a 0
                if (valore <= 0) break;

                // 2: Conteggio dell'importo incassabile nella scadenza in passaggio

                var valoreIncasso = Math.Min(valore, cellScadenza.ImportoScadenza);

                // 3: Riassegnazione del valore in corso utile per la prossima scadenza
                valore -= valoreIncasso;

                // 4: Setto all'interno dell'incasso l'importo calcolato
                cellScadenza.SetImportoIncasso(valoreIncasso);
            }

            // Aggiungo all'eventuale cella dell'acconto il valore rimasto
            if (valore > 0)
            {
                // The leftover is added to an existing acconto cell, or becomes a new one dated
                // now.
                var cell = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);

                if (cell != null)
                {
                    cell.ImportoAcconto += valore;
                }
                else
                {
                    ListaIncassixScadenze.Add(GetCellAcconto(valore, DateTime.Now));
                }
            }

            // Header checks are re-derived because the spread may have fully or partly selected
            // the details.
            ListaIncassixScadenze.Where(i => i.IsCellaTotaleScadenza).ForEach(i => i.IsCheckedAllDocument = ListaIncassixScadenze.Where(y => y.IsCellaDettaglioDocumento && y.Scadenza.DataScadenza == i.Scadenza.DataScadenza).All(y => y.IsDocumentSelected));
            SetTotali();
        }

        /// <summary>
        /// Pulizia della pagina
        /// </summary>
        public Command ClearPanelCommand { get; private set; }

        /// <summary>
        /// Chiudi pannello
        /// </summary>
        public Command ClosePanelCommand { get; set; }

        /// <summary>
        /// Aggiunta dell'acconto
        /// </summary>
        public Command AddAccontoCommand { get; set; }

        /// <summary>
        /// Confermo pannello
        /// </summary>
        public Command ConfirmPanelCommand { get; set; }

        /// <summary>
        /// Bound to the visibility of the confirm action and set only by SetTotali.
        /// </summary>
        private bool _isVisibleConferma;
        public bool IsVisibleConferma
        {
            get => _isVisibleConferma;
            set
            {
                _isVisibleConferma = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Set after a keypad spread. The next total or detail tap clears the panel and resets it
        /// to false.
        /// </summary>
        private bool _isGestioneManuale;
        /// <summary>
        /// Unchecks all totals and zeroes all details. With the lock on, the previous collected
        /// total moves into the acconto so the grand total survives. Without the lock, every
        /// acconto cell is removed.
        /// </summary>
        private void ClearPanel()
        {
            foreach (var cell in ListaIncassixScadenze)
            {
                if (cell.IsCellaTotaleScadenza)
                {
                    cell.IsCheckedAllDocument = false;
                }
                if (cell.IsCellaDettaglioDocumento)
                {
                    cell.SetImportoIncasso(0);
                }
            }
            if (IsBloccoTotaleIncasso)
            {
                var cell = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);

                if (cell != null)
                {
                    cell.ImportoAcconto = TotaleIncassato;
                }
                else
                {
                    ListaIncassixScadenze.Add(GetCellAcconto(TotaleIncassato, DateTime.Now));
                }
            }
            else
            {
                // The ToList copy lets cells be removed from the observable list while iterating.
                ListaIncassixScadenze.Where(i => i.IsCellaAcconto).ToList().ForEach(i => ListaIncassixScadenze.Remove(i));
            }

            SetTotali();
        }

        /// <summary>
        /// Opens the keypad pre-filled with the current acconto, or 0. A positive result replaces
        /// the acconto amount rather than adding to it, and a zero or negative result changes
        /// nothing.
        /// </summary>
        private void AddAcconto()
        {
            var cellAcconto = ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
            // The acconto cell is captured when the keypad opens, and the confirm callback updates
            // that cell.
            var tastierinoPopUp = new TastierinoPopUpViewModel(cellAcconto?.ImportoAcconto ?? 0, true);
            PopUpManager.OpenPopUp(tastierinoPopUp);

            tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            tastierinoPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                var result = tastierinoPopUp.NumberResult;
                if (result > 0)
                {
                    if (cellAcconto != null)
                    {
                        cellAcconto.ImportoAcconto = result;
                    }
                    else
                    {
                        ListaIncassixScadenze.Add(GetCellAcconto(result, DateTime.Now));
                    }
                    SetTotali();
                }
            });
        }

        /// <summary>
        /// Drops the incasso, the commands and the list. ListaIncassixScadenze becomes null, and no
        /// method here checks for that, so the instance must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            Incasso = null;
            SetValoreIncassoCommand = null;
            ClearPanelCommand = null;
            ClosePanelCommand = null;
            AddAccontoCommand = null;
            ConfirmPanelCommand = null;
            if (ListaIncassixScadenze != null)
            {
                foreach (var item in ListaIncassixScadenze.ToArray())
                {
                }
                ListaIncassixScadenze.Clear();
                ListaIncassixScadenze = null;
            }
        }
    }
}
