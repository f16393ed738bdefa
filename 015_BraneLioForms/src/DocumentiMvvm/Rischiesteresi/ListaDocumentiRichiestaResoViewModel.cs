/*
 * Backs a sortable, filterable list of return-request document rows. CaricaListeDocumenti wraps
 * each order header in a cell view model and keeps the cells in a private master list, while
 * ListaDocumentiRichiesteReso holds the rows currently shown. ApplyFilter and ClearFilter mark
 * cells visible or hidden through IsVisible, and each sort command reorders the master list and
 * rebuilds the shown list from its visible cells, so a filter survives a re-sort. Sort state is
 * split between _tipoOrdinamento, which tells the active column, and IsOrdinamentoCrescente, which
 * gives the direction, while a grey header colour marks the active column. Filtering and sorting
 * clear ItemSelezionato before changing rows, and Dispose nulls the commands and both lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;

namespace BraneLio.Forms.DocumentiMvvm.Rischiesteresi
{
    /// <summary>
    /// Both lists hold the same cell objects, so a change to a cell's IsVisible or IsSelected is
    /// seen from either list.
    /// </summary>
    public class ListaDocumentiRichiestaResoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Passed unchanged to every cell created in CaricaListeDocumenti.
        /// </summary>
        private readonly Guid _functionId;
        /// <summary>
        /// The magnitude names the active sort method (1 OrderByCodiceCliente, 2
        /// OrderByDataUltimaModifica, 3 OrderByCodiceAgente, 4 OrderByIdElaborazione, 5
        /// OrderByNumeroRighe, 8 OrderByImponibile, 9 OrderByTotale, 10 OrderByCausale) and the
        /// sign follows the direction. Only Math.Abs of it is read, to tell whether a tap repeats
        /// the active column. The starting -2, with IsOrdinamentoCrescente false and the grey date
        /// header, matches the newest-first order of CaricaListeDocumenti.
        /// </summary>
        private int _tipoOrdinamento = -2;

        /// <summary>
        /// Raised by the ItemSelezionato setter after each real change, carrying the new item,
        /// which is null when the selection is cleared.
        /// </summary>
        public event EventHandler<NewValueEventArgs> ItemSelected;

        /// <summary>
        /// Master list of all cells in the current sort order, hidden ones included. Sorting
        /// replaces it with a new sorted list rather than reordering in place, and Dispose sets it
        /// to null.
        /// </summary>
        private List<CellaDocumentiResiNonInoltratiViewModel> _documentiRichiestaResoCollection = new List<CellaDocumentiResiNonInoltratiViewModel>();

        /// <summary>
        /// Rows bound for display, refilled from the master list after each clear, one Add per
        /// cell, so each addition raises its own collection change.
        /// </summary>
        public ObservableCollection<CellaDocumentiResiNonInoltratiViewModel> ListaDocumentiRichiesteReso { get; private set; } = new ObservableCollection<CellaDocumentiResiNonInoltratiViewModel>();

        private CellaDocumentiResiNonInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// Direction read by every sort. False at start, so a first tap on any column but the date
        /// one sorts descending, while a first tap on the date column flips it to ascending.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        private Color _backgroundColorCliente = Color.White;
        /// <summary>
        /// Only this header starts grey, matching the initial date-descending order.
        /// </summary>
        private Color _backgroundColorDataUltimaModifica = Color.FromHex("C0C0C0");
        private Color _backgroundColorAgente = Color.White;
        private Color _backgroundColorIdDocumento = Color.White;
        private Color _backgroundColorRighe = Color.White;
        private Color _backgroundColorEvasione = Color.White;
        private Color _backgroundColorDataConsegna = Color.White;
        private Color _backgroundColorImponibile = Color.White;
        private Color _backgroundColorTotale = Color.White;
        private Color _backgroundColorCausale = Color.White;
        private bool _isVisibleMessaggioNessunReso;

        /// <summary>
        /// Wires each sort command to its OrderBy method. Commands take no parameter; each
        /// invocation either flips the direction of the active column or switches to a new column.
        /// </summary>
        public ListaDocumentiRichiestaResoViewModel(Guid functionId)
        {
            _functionId = functionId;
            OrdinamentoCliente = new Command(OrderByCodiceCliente);
            OrdinamentoDataUltimaModifica = new Command(OrderByDataUltimaModifica);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoIdDocumento = new Command(OrderByIdElaborazione);
            OrdinamentoRighe = new Command(OrderByNumeroRighe);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoTotale = new Command(OrderByTotale);
            OrdinamentoCausale = new Command(OrderByCausale);
        }

        public CellaDocumentiResiNonInoltratiViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                // The equality check keeps a repeated assignment of the same item from raising
                // ItemSelected again, so the repeated null assignments made during rebuilds stay
                // silent after the first.
                if (_itemSelezionato != value)
                {
                    // Necessario per iOs perchè Selected si trova essere suo un thread separato e non riescono ad avere una relazione fra di loro
                    // Faccio quindi successivamente la relazione
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (_itemSelezionato != null)
                        {
                            _itemSelezionato.IsSelected = false;
                        }

                        if (value != null)
                        {
                            value.IsSelected = true;
                        }
                    }

                    // The field is updated only after the iOS flags, so the previous item is still
                    // reachable above. Both the property change and the event carry the new value.
                    _itemSelezionato = value;
                    RaisePropertyChanged(() => ItemSelezionato);
                    ItemSelected?.Invoke(this, new NewValueEventArgs(_itemSelezionato));
                }
            }
        }

        /// <summary>
        /// Rebuilds both lists from the given headers, one cell per header. The shown collection
        /// instance is kept and only emptied and refilled, so bindings to it stay attached.
        /// </summary>
        public void CaricaListeDocumenti(List<TestataOrdine> testateDocumenti)
        {
            // A null or empty input empties both the master and the displayed list and returns early.
            if (testateDocumenti == null || testateDocumenti.Count == 0)
            {
                _documentiRichiestaResoCollection = new List<CellaDocumentiResiNonInoltratiViewModel>();
                ClearListaDocumentiRichiesteReso();
                return;
            }
                
            // Sorted newest first by last update, the order described by the initial
            // _tipoOrdinamento of -2. The sort state fields and header colours are not touched
            // here.
            _documentiRichiestaResoCollection = testateDocumenti.OrderByDescending(i => i.DataOraUltimoAggiornamento.Value).Select(i => new CellaDocumentiResiNonInoltratiViewModel(i, _functionId)).ToList();
            ClearListaDocumentiRichiesteReso();
            // Every new cell is added to the shown list, whatever filter was applied before this
            // load.
            _documentiRichiestaResoCollection.ForEach(i => { ListaDocumentiRichiesteReso.Add(i); });
        }

        #region Filter

        /// <summary>
        /// Shows only cells whose client code or client description contains each token in filters,
        /// after every rex match is removed and the text is upper-cased. Tokens are compared with a
        /// case-sensitive Contains, so callers pass them upper-cased. An empty filters array leaves
        /// every cell visible. For example, if rex removes none of these letters, filters { "ROSS",
        /// "MI" } keep a cell described as "ROSSI MILANO", while { "ROSS", "TO" } hide it unless
        /// its code contains "TO".
        /// </summary>
        public void ApplyFilter(string[] filters, Regex rex)
        {
            //In caso controllo che la lista non sia  null per evitare eccezioni nella ricerca
            if (_documentiRichiestaResoCollection == null)
            {
                return;
            }
            
            // Clearing the selection first sends ItemSelected with null before the rows go away.
            ItemSelezionato = null;
            ClearListaDocumentiRichiesteReso();
            foreach (var cellaListaDocumenti in _documentiRichiestaResoCollection)
            {
                // Visibility restarts from true on every call, so a new filter replaces the
                // previous one instead of narrowing it.
                cellaListaDocumenti.IsVisible = true;
                filters.ForEach(i =>
                {
                    // The &= makes the tokens AND-combined, while each single token may match
                    // either the code or the description.
                    cellaListaDocumenti.IsVisible &=
                        rex.Replace(cellaListaDocumenti.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i) ||
                        rex.Replace(cellaListaDocumenti.DescrizioneCliente, "").ToUpper().Contains(i);
                });
            }
            
            // The refill keeps the master list's current sort order.
            _documentiRichiestaResoCollection.Where(i => i.IsVisible)
                .ForEach(i => { ListaDocumentiRichiesteReso.Add(i); });

        }

        /// <summary>
        /// Marks every cell visible again and shows the full master list in its current sort order,
        /// sending ItemSelected with null first.
        /// </summary>
        public void ClearFilter()
        {
            //In caso controllo che la lista non sia  null per evitare eccezioni nella ricerca
            if (_documentiRichiestaResoCollection == null)
            {
                return;
            }
            
            ItemSelezionato = null;

            ClearListaDocumentiRichiesteReso();
            _documentiRichiestaResoCollection.ForEach(i => { i.IsVisible = true; });
            
            _documentiRichiestaResoCollection.Where(i => i.IsVisible)
                .ForEach(i => { ListaDocumentiRichiesteReso.Add(i); });
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// The public setter changes only the flag and notifies. It neither re-sorts nor updates
        /// _tipoOrdinamento, so the new direction takes effect at the next sort command.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(() => IsOrdinamentoCrescente);
            }
        }

        /// <summary>
        /// Bound sort commands; Dispose sets every one of them to null.
        /// </summary>
        public Command OrdinamentoCliente { get; private set; }
        public Command OrdinamentoDataUltimaModifica { get; private set; }
        public Command OrdinamentoAgente { get; private set; }
        public Command OrdinamentoIdDocumento { get; private set; }
        public Command OrdinamentoRighe { get; private set; }
        public Command OrdinamentoEvasione { get; private set; }
        public Command OrdinamentoDataConsegna { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoTotale { get; private set; }
        public Command OrdinamentoCausale { get; private set; }

        /// <summary>
        /// Header colours: the active sort column is grey C0C0C0 and the others are white, and each
        /// OrderBy method sets all ten when it switches column. Every setter notifies even when the
        /// value is unchanged.
        /// </summary>
        public Color BackgroundColorCliente
        {
            get { return _backgroundColorCliente; }
            set
            {
                _backgroundColorCliente = value;
                RaisePropertyChanged(() => BackgroundColorCliente);
            }
        }

        public Color BackgroundColorDataUltimaModifica
        {
            get { return _backgroundColorDataUltimaModifica; }
            set
            {
                _backgroundColorDataUltimaModifica = value;
                RaisePropertyChanged(() => BackgroundColorDataUltimaModifica);
            }
        }

        public Color BackgroundColorAgente
        {
            get { return _backgroundColorAgente; }
            set
            {
                _backgroundColorAgente = value;
                RaisePropertyChanged(() => BackgroundColorAgente);
            }
        }

        public Color BackgroundColorIdDocumento
        {
            get { return _backgroundColorIdDocumento; }
            set
            {
                _backgroundColorIdDocumento = value;
                RaisePropertyChanged(() => BackgroundColorIdDocumento);
            }
        }

        public Color BackgroundColorRighe
        {
            get { return _backgroundColorRighe; }
            set
            {
                _backgroundColorRighe = value;
                RaisePropertyChanged(() => BackgroundColorRighe);
            }
        }

        public Color BackgroundColorEvasione
        {
            get { return _backgroundColorEvasione; }
            set
            {
                _backgroundColorEvasione = value;
                RaisePropertyChanged(() => BackgroundColorEvasione);
            }
        }

        public Color BackgroundColorDataConsegna
        {
            get { return _backgroundColorDataConsegna; }
            set
            {
                _backgroundColorDataConsegna = value;
                RaisePropertyChanged(() => BackgroundColorDataConsegna);
            }
        }

        public Color BackgroundColorImponibile
        {
            get { return _backgroundColorImponibile; }
            set
            {
                _backgroundColorImponibile = value;
                RaisePropertyChanged(() => BackgroundColorImponibile);
            }
        }

        public Color BackgroundColorTotale
        {
            get { return _backgroundColorTotale; }
            set
            {
                _backgroundColorTotale = value;
                RaisePropertyChanged(() => BackgroundColorTotale);
            }
        }

        public Color BackgroundColorCausale
        {
            get { return _backgroundColorCausale; }
            set
            {
                _backgroundColorCausale = value;
                RaisePropertyChanged(() => BackgroundColorCausale);
            }
        }

        /// <summary>
        /// A tap on the active column flips the direction: from -1 and descending, a tap gives 1
        /// and ascending. From another column the current direction is kept, so from -2 and
        /// descending it gives -1, still descending, and this header turns grey.
        /// </summary>
        private void OrderByCodiceCliente()
        {
            if (Math.Abs(_tipoOrdinamento) == 1)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;
                BackgroundColorCliente = Color.FromHex("C0C0C0");
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            // Before CaricaListeDocumenti has run with data the master list is empty, so the
            // sort yields no rows. OrderBy is stable, so rows with equal keys keep their
            // previous relative order.
            if (IsOrdinamentoCrescente)
            {
                // Client codes are strings, since they also feed rex.Replace in ApplyFilter, so
                // OrderBy compares them with the default culture-sensitive string comparer.
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.ClienteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.ClienteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 2. From the starting -2 and descending, the first tap here
        /// gives 2 and ascending, putting the oldest update first.
        /// </summary>
        private void OrderByDataUltimaModifica()
        {
            if (Math.Abs(_tipoOrdinamento) == 2)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.FromHex("C0C0C0");
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.DataOraUltimoAggiornamento)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.DataOraUltimoAggiornamento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 3, keyed on the AgenteDoc.Codice of each header.
        /// </summary>
        private void OrderByCodiceAgente()
        {
            if (Math.Abs(_tipoOrdinamento) == 3)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.FromHex("C0C0C0");
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.AgenteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 4, keyed on the IDElaborazione of each header.
        /// </summary>
        private void OrderByIdElaborazione()
        {
            if (Math.Abs(_tipoOrdinamento) == 4)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.FromHex("C0C0C0");
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.IDElaborazione)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.IDElaborazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 5, keyed on the NrRighe of each header.
        /// </summary>
        private void OrderByNumeroRighe()
        {
            if (Math.Abs(_tipoOrdinamento) == 5)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.FromHex("C0C0C0");
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.NrRighe)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.NrRighe)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 8. Unlike most other sorts, the key ValoreImponibile is
        /// read from the cell view model rather than from its TestataOrdine.
        /// </summary>
        private void OrderByImponibile()
        {
            if (Math.Abs(_tipoOrdinamento) == 8)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.FromHex("C0C0C0");
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.ValoreImponibile)
                    .ToList();
                OrderListaByParametro();
            }

            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.ValoreImponibile)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 9, keyed on the cell's ValoreTotale. The Totale colour is
        /// set last here, which leaves the same final colours as the other methods.
        /// </summary>
        private void OrderByTotale()
        {
            if (Math.Abs(_tipoOrdinamento) == 9)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorCausale = Color.White;
                BackgroundColorTotale = Color.FromHex("C0C0C0");
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.ValoreTotale)
                    .ToList();
                OrderListaByParametro();
            }

            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.ValoreTotale)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle scheme with code 10, keyed on the CausaleDocumento of each header's
        /// PkDocDefinitivo.
        /// </summary>
        private void OrderByCausale()
        {
            if (Math.Abs(_tipoOrdinamento) == 10)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.FromHex("C0C0C0");
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderBy(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    .ToList();
                OrderListaByParametro();
            }

            else
            {
                _documentiRichiestaResoCollection = _documentiRichiestaResoCollection
                    .OrderByDescending(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Shows the loading popup, clears the selection and the rows, then after the delay re-adds
        /// the visible cells of the newly sorted master list and closes the popup. Being async
        /// void, it returns to the calling OrderBy method at the first await, so the rows are
        /// refilled after the command has returned, and the caller cannot catch an exception thrown
        /// here.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento("");
            ItemSelezionato = null;
            ClearListaDocumentiRichiesteReso();
            // The await hands control back to the UI loop, so the popup and the emptied list can
            // render before the rows are added back.
            await System.Threading.Tasks.Task.Delay(250);
            // Only visible cells are re-added, so an active filter is kept across re-sorts.
            _documentiRichiestaResoCollection.Where(i => i.IsVisible).ForEach(i => { ListaDocumentiRichiesteReso.Add(i); });
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Getter & Setter

        /// <summary>
        /// The view model only stores this flag and notifies on every set; its value comes from
        /// callers.
        /// </summary>
        public bool IsVisibleMessaggioNessunReso
        {
            get { return _isVisibleMessaggioNessunReso; }
            set
            {
                _isVisibleMessaggioNessunReso = value; 
                RaisePropertyChanged(() => IsVisibleMessaggioNessunReso);   
            }
        }
        #endregion

        /// <summary>
        /// Assigning null to ItemSelezionato goes through the setter, so ItemSelected fires with
        /// null if something was selected. Afterwards ApplyFilter and ClearFilter return at their
        /// null checks, and both clear helpers skip the null lists.
        /// </summary>
        public void Dispose()
        {
            ItemSelezionato = null;
            OrdinamentoCliente = null;
            OrdinamentoDataUltimaModifica = null;
            OrdinamentoAgente = null;
            OrdinamentoIdDocumento = null;
            OrdinamentoRighe = null;
            OrdinamentoEvasione = null;
            OrdinamentoDataConsegna = null;
            OrdinamentoImponibile = null;
            OrdinamentoTotale = null;
            OrdinamentoCausale = null;
            
            if (_documentiRichiestaResoCollection != null)
            {
                // The master list is emptied in place before being dropped; the cell objects
                // themselves are not disposed here.
                Clear_documentiRichiestaResoCollection();
                _documentiRichiestaResoCollection = null;    
            }
            
            if (ListaDocumentiRichiesteReso != null)
            {
                // The shown list is cleared first, so bound views get a reset before the property
                // is set to null. The null assignment itself raises no property change.
                ClearListaDocumentiRichiesteReso();
                ListaDocumentiRichiesteReso = null;    
            }
        }

        /// <summary>
        /// The null guard lets this run at any time, including after the master list has been
        /// dropped.
        /// </summary>
        private void Clear_documentiRichiestaResoCollection()
        {
            if (_documentiRichiestaResoCollection != null)
            {
                _documentiRichiestaResoCollection.Clear();
            }
        }

        /// <summary>
        /// The null guard lets this run after Dispose has set the shown list to null.
        /// </summary>
        private void ClearListaDocumentiRichiesteReso()
        {
            if (ListaDocumentiRichiesteReso != null)
            {
                ListaDocumentiRichiesteReso.Clear();
            }
        }
    }
}
