/*
 * Keeps the list of documents not yet forwarded as two collections. The backing list holds every
 * cell view model. The observable list holds the visible cells that the view binds to.
 * CaricaListeDocumenti builds both from order headers, ApplyFilter and ClearFilter decide which
 * cells are visible, and ten sort commands re-sort the backing list and then refill the observable
 * list in that order. The sort state is a signed code plus an ascending flag, and the header
 * background colours mark the active column in grey. After loading or filtering, the count and
 * money totals are recomputed from the visible cells, and selection changes are passed on through
 * the ItemSelected event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;

namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm
{
    /// <summary>
    /// Derives from the MVVM Light ViewModelBase for RaisePropertyChanged. Every bindable setter
    /// here raises its notification, and all of them except ItemSelezionato do so without comparing
    /// the old and new values.
    /// </summary>
    public class ListaDocumentiNonInoltratiBaseMvvmViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised after ItemSelezionato takes a new value, with that value in the event args. It
        /// also fires with null whenever filtering, sorting or Dispose clears the selection, so
        /// handlers must accept null.
        /// </summary>
        public event EventHandler<NewValueEventArgs> ItemSelected;

        /// <summary>
        /// The cells now shown, in display order: the visible subset of the backing list, holding
        /// the same cell objects. It is refilled by clearing and re-adding rather than replaced, so
        /// existing bindings keep seeing it; only Dispose sets it to null.
        /// </summary>
        public ObservableCollection<CellaListaDocumentiNonInoltratiViewModel> ListaDocumentiNonInoltrati { get; private set; }
            = new ObservableCollection<CellaListaDocumentiNonInoltratiViewModel>();

        /// <summary>
        /// All loaded cells, hidden ones included, in the current sort order. It stays null until
        /// the first CaricaListeDocumenti call, and ApplyFilter and ClearFilter test for that to do
        /// nothing before a load. Each sort replaces it with a newly sorted list.
        /// </summary>
        private List<CellaListaDocumentiNonInoltratiViewModel> _documentiNonInoltratiCollection;
        private CellaListaDocumentiNonInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// Mirrors the sign of _tipoOrdinamento: true means ascending. It starts false, and a newly
        /// chosen column takes over whichever direction was last in use.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        /// <summary>
        /// Sort state. The absolute value names the column, 1 to 10 in the order the constructor
        /// wires the commands, from OrdinamentoCliente to OrdinamentoCausale. The sign gives the
        /// direction, positive for ascending. The start value -2 matches the newest-first order
        /// that CaricaListeDocumenti loads and the grey last-change header below.
        /// </summary>
        private int _tipoOrdinamento = -2;

        /// <summary>
        /// Header backgrounds: the column whose sort is active is grey (C0C0C0) and every other one
        /// is white. Only the last-change column starts grey, to agree with the initial sort code
        /// -2.
        /// </summary>
        private Color _backgroundColorCliente = Color.White;
        private Color _backgroundColorDataUltimaModifica = Color.FromHex("C0C0C0");
        private Color _backgroundColorAgente = Color.White; 
        private Color _backgroundColorIdDocumento = Color.White; 
        private Color _backgroundColorRighe = Color.White; 
        private Color _backgroundColorEvasione = Color.White; 
        private Color _backgroundColorDataConsegna = Color.White; 
        private Color _backgroundColorImponibile = Color.White; 
        private Color _backgroundColorTotale = Color.White;
        private Color _backgroundColorCausale = Color.White;

        /// <summary>
        /// Each sort command is bound to its OrderBy method and takes no parameter. The commands
        /// stay in place until Dispose sets them to null.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel(Guid functionId)
        {
            _functionId = functionId;

            OrdinamentoCliente = new Command(OrderByCodiceCliente);
            OrdinamentoDataUltimaModifica = new Command(OrderByDataUltimaModifica);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoIdDocumento = new Command(OrderByIdElaborazione);
            OrdinamentoRighe = new Command(OrderByNumeroRighe);
            OrdinamentoEvasione = new Command(OrderByEvasione);
            OrdinamentoDataConsegna = new Command(OrderByDataConsegna);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoTotale = new Command(OrderByTotale);
            OrdinamentoCausale = new Command(OrderByCausale);
        }

        public CellaListaDocumentiNonInoltratiViewModel ItemSelezionato
        {
            get
            {
                return _itemSelezionato;
            }
            set
            {
                // Assigning the current value again does nothing, so neither a change notification
                // nor ItemSelected is raised for it.
                if (_itemSelezionato != value)
                {
                    // Only on iOS are the cells' IsSelected flags kept in step here. The old cell
                    // is cleared before the new one is set, and either may be null. On other
                    // platforms the flags are left untouched.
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
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                    // Fires after the property notification and carries the new value, which is
                    // null when the selection is being cleared.
                    ItemSelected?.Invoke(this, new NewValueEventArgs(_itemSelezionato));
                }
            }
        }

        /// <summary>
        /// Replaces the loaded documents with one new cell per header, ordered by newest last
        /// change first, shows all of them and recomputes the totals. A filter applied earlier is
        /// not reapplied, and the sort code, direction and header colours keep their previous
        /// values.
        /// </summary>
        public void CaricaListeDocumenti(List<TestataOrdine> testateDocumenti)
        {
            // Null or empty input empties the shown list and zeroes the totals. The backing
            // collection from any earlier load is replaced by an empty one.
            if ((testateDocumenti == null) || (testateDocumenti.Count == 0))
            {
                _documentiNonInoltratiCollection = new List<CellaListaDocumentiNonInoltratiViewModel>();
                ClearListaDocumentiNonInoltrati();
                SetTotali();
                return;
            }
            // Every header must have a DataOraUltimoAggiornamento value, because .Value throws on
            // a null one. For example, headers changed at 10:00, 12:00 and 09:00 are listed as
            // 12:00, 10:00, 09:00.
            _documentiNonInoltratiCollection = testateDocumenti
                .OrderByDescending(i => i.DataOraUltimoAggiornamento.Value)
                .Select(i => new CellaListaDocumentiNonInoltratiViewModel(i, _functionId))
                .ToList();

            ClearListaDocumentiNonInoltrati();
            // Cells are added one at a time, so bound views get the reset from the clear followed
            // by one add notification per document.
            _documentiNonInoltratiCollection.ForEach(i => ListaDocumentiNonInoltrati.Add(i));
            SetTotali();
        }

        /// <summary>
        /// Shows only the cells whose customer code or customer description contains every term in
        /// filters. Both fields are first passed through rex.Replace, which removes every match,
        /// and then upper-cased. Terms are compared as given and case-sensitively, so a term
        /// containing lower-case letters never matches. An empty filters array leaves every cell
        /// visible.
        /// </summary>
        public void ApplyFilter(String[] filters, Regex rex)
        {
            if (_documentiNonInoltratiCollection == null)
            {
                return;
            }
            // The selection is cleared first because the selected cell may end up hidden. This
            // also raises ItemSelected with null.
            ItemSelezionato = null;
            ClearListaDocumentiNonInoltrati();
            _documentiNonInoltratiCollection.ForEach(i => i.IsVisible = true);

            foreach (CellaListaDocumentiNonInoltratiViewModel cellaListaDocumenti in _documentiNonInoltratiCollection)
            {
                // Terms are combined with AND, but each term may match either field on its own.
                // With the terms AB and 12, a cell whose code holds 12 and whose description holds
                // AB stays visible; a cell whose fields hold only AB is hidden.
                filters.ForEach(i =>
                {
                    // Every document starts visible and the &= hides it when a term fails to match,
                    // so a new search starts from all documents.
                    cellaListaDocumenti.IsVisible &=
                        rex.Replace(cellaListaDocumenti.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i) ||
                        rex.Replace(cellaListaDocumenti.DescrizioneCliente, "").ToUpper().Contains(i);
                });
            }
            // Visible cells are added in backing-list order, so the current sort is kept through
            // filtering. The totals that follow cover only the visible cells.
            _documentiNonInoltratiCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiNonInoltrati.Add(i));
            SetTotali();
        }

        /// <summary>
        /// Makes every loaded cell visible again and shows all of them in the current sort order,
        /// clearing the selection and recomputing the totals. Before the first load it does
        /// nothing.
        /// </summary>
        public void ClearFilter()
        {
            if (_documentiNonInoltratiCollection == null)
            {
                return;
            }
            ItemSelezionato = null;
            ClearListaDocumentiNonInoltrati();
            _documentiNonInoltratiCollection.ForEach(i => i.IsVisible = true);
            _documentiNonInoltratiCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiNonInoltrati.Add(i));
            SetTotali();
        }

        /// <summary>
        /// Set once in the constructor and passed unchanged to every cell that CaricaListeDocumenti
        /// creates.
        /// </summary>
        private readonly Guid _functionId;

        /// <summary>
        /// Changed only by the sort methods: it is toggled when the active column is chosen again
        /// and left as it is when a new column is picked.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get
            {
                return _isOrdinamentoCrescente;
            }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        /// <summary>
        /// Each command runs the OrderBy method wired to it in the constructor; _tipoOrdinamento
        /// lists the column code each one uses.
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

        #region Colori Ordinamento

        /// <summary>
        /// Switching sort column assigns all ten colour properties, so one tap raises ten
        /// notifications even for headers that were already white.
        /// </summary>
        public Color BackgroundColorCliente
        {
            get
            {
                return _backgroundColorCliente;
            }
            set
            {
                _backgroundColorCliente = value;
                RaisePropertyChanged(nameof(BackgroundColorCliente));
            }
        }

        public Color BackgroundColorDataUltimaModifica
        {
            get
            {
                return _backgroundColorDataUltimaModifica;
            }
            set
            {
                _backgroundColorDataUltimaModifica = value;
                RaisePropertyChanged(nameof(BackgroundColorDataUltimaModifica));
            }
        }

        public Color BackgroundColorAgente
        {
            get
            {
                return _backgroundColorAgente;
            }
            set
            {
                _backgroundColorAgente = value;
                RaisePropertyChanged(nameof(BackgroundColorAgente));
            }
        }

        public Color BackgroundColorIdDocumento
        {
            get
            {
                return _backgroundColorIdDocumento;
            }
            set
            {
                _backgroundColorIdDocumento = value;
                RaisePropertyChanged(nameof(BackgroundColorIdDocumento));
            }
        }

        public Color BackgroundColorRighe
        {
            get
            {
                return _backgroundColorRighe;
            }
            set
            {
                _backgroundColorRighe = value;
                RaisePropertyChanged(nameof(BackgroundColorRighe));
            }
        }

        public Color BackgroundColorEvasione
        {
            get
            {
                return _backgroundColorEvasione;
            }
            set
            {
                _backgroundColorEvasione = value;
                RaisePropertyChanged(nameof(BackgroundColorEvasione));
            }
        }

        public Color BackgroundColorDataConsegna
        {
            get
            {
                return _backgroundColorDataConsegna;
            }
            set
            {
                _backgroundColorDataConsegna = value;
                RaisePropertyChanged(nameof(BackgroundColorDataConsegna));
            }
        }

        public Color BackgroundColorImponibile
        {
            get
            {
                return _backgroundColorImponibile;
            }
            set
            {
                _backgroundColorImponibile = value;
                RaisePropertyChanged(nameof(BackgroundColorImponibile));
            }
        }

        public Color BackgroundColorTotale
        {
            get
            {
                return _backgroundColorTotale;
            }
            set
            {
                _backgroundColorTotale = value;
                RaisePropertyChanged(nameof(BackgroundColorTotale));
            }
        }

        public Color BackgroundColorCausale
        {
            get
            {
                return _backgroundColorCausale;
            }
            set
            {
                _backgroundColorCausale = value;
                RaisePropertyChanged(nameof(BackgroundColorCausale));
            }
        }

        #endregion

        #region Ordinamento Lista Documenti

        /// <summary>
        /// All ten sort methods share this pattern. Choosing the active column again flips the sign
        /// of the code and the direction. Choosing another column keeps the current direction, sets
        /// that column's code with the matching sign and greys only its header. The whole backing
        /// list, hidden cells included, is then re-sorted and the shown list is refilled. From the
        /// start state (-2, descending): Cliente gives -1, descending by customer code; Cliente
        /// again gives 1, ascending; Agente then gives 3, still ascending.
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
                // The sign comes from the current direction: after an ascending sort the code
                // becomes 1, otherwise -1.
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
            // LINQ OrderBy and OrderByDescending are stable, so cells with equal keys keep the
            // order they had after the previous sort. Every header needs a ClienteDoc here, since
            // the key lambda dereferences it.
            if (IsOrdinamentoCrescente)
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.ClienteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.ClienteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// In the start state the code is already -2, so the first choice of this column only
        /// reverses the load order to oldest first.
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
                // The key is the nullable timestamp itself, not its .Value, so headers without one
                // compare as smallest: they come first when ascending and last when descending.
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.DataOraUltimoAggiornamento)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.DataOraUltimoAggiornamento)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                // Like the customer sort, this key dereferences AgenteDoc, so every header needs
                // one.
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.AgenteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.IDElaborazione)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.IDElaborazione)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.NrRighe)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.NrRighe)
                    .ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByEvasione()
        {
            if (Math.Abs(_tipoOrdinamento) == 6)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.FromHex("C0C0C0");
                BackgroundColorDataConsegna = Color.White;
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                // This sort and the taxable and total sorts read the cell's own properties rather
                // than header fields.
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TipoEvasione)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TipoEvasione)
                    .ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByDataConsegna()
        {
            if (Math.Abs(_tipoOrdinamento) == 7)
            {
                _tipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                _tipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;
                BackgroundColorCliente = Color.White;
                BackgroundColorDataUltimaModifica = Color.White;
                BackgroundColorAgente = Color.White;
                BackgroundColorIdDocumento = Color.White;
                BackgroundColorRighe = Color.White;
                BackgroundColorEvasione = Color.White;
                BackgroundColorDataConsegna = Color.FromHex("C0C0C0");
                BackgroundColorImponibile = Color.White;
                BackgroundColorTotale = Color.White;
                BackgroundColorCausale = Color.White;
            }

            if (IsOrdinamentoCrescente)
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.DataConsegna)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.DataConsegna)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                // These are the same per-cell values that SetTotali sums for the footer.
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.ValoreImponibile)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.ValoreImponibile)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.ValoreTotale)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.ValoreTotale)
                    .ToList();
                OrderListaByParametro();
            }
        }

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
                // The key is reached through PkDocDefinitivo, so every header needs that object
                // set or the sort throws.
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderBy(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    .ToList();
                OrderListaByParametro();
            }
            else
            {
                _documentiNonInoltratiCollection = _documentiNonInoltratiCollection
                    .OrderByDescending(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    .ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Refills the shown list after a sort. It opens the loading popup, clears the selection
        /// and the list, and then waits 250 ms before adding the visible cells back in the new
        /// order. The await returns control to the sort method, which finishes while the list is
        /// still empty, and the backing list is read only after the delay. Totals are not
        /// recomputed because sorting does not change which cells are visible.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento("");
            ItemSelezionato = null;
            ClearListaDocumentiNonInoltrati();
            await Task.Delay(250);
            _documentiNonInoltratiCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiNonInoltrati.Add(i));
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Totali

        private string _totaleDocumenti;

        public string TotaleDocumenti
        {
            get
            {
                return _totaleDocumenti;
            }
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged(nameof(TotaleDocumenti));
            }
        }

        private string _totaleImponibile;

        public string TotaleImponibile
        {
            get
            {
                return _totaleImponibile;
            }
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged(nameof(TotaleImponibile));
            }
        }

        private string _totaleDocumento;

        public string TotaleDocumento
        {
            get
            {
                return _totaleDocumento;
            }
            set
            {
                _totaleDocumento = value;
                RaisePropertyChanged(nameof(TotaleDocumento));
            }
        }

        /// <summary>
        /// Recomputes the three footer texts from the shown cells only, using labels fetched by key
        /// from TranslateHelper. The singular label is used only for exactly one document, so zero
        /// takes the plural. Both sums use the pattern #,0.00 in the current culture: 1234.5
        /// becomes 1,234.50 under an English culture, and an empty list gives 0.00.
        /// </summary>
        private void SetTotali()
        {
            if (ListaDocumentiNonInoltrati.Count == 1)
            {
                TotaleDocumenti = $"{ListaDocumentiNonInoltrati.Count} {TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento")}";
            }
            else
            {
                TotaleDocumenti = $"{ListaDocumentiNonInoltrati.Count} {TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti")}";
            }
            TotaleImponibile = ListaDocumentiNonInoltrati.Sum(i => i.ValoreImponibile).ToString("#,0.00");
            TotaleDocumento = ListaDocumentiNonInoltrati.Sum(i => i.ValoreTotale).ToString("#,0.00");
        }

        #endregion

        /// <summary>
        /// Clears the selection, which raises ItemSelected with null, drops the sort commands, and
        /// empties and then releases both lists. Emptying the observable list first sends a reset
        /// to anything still bound to it. Afterwards ApplyFilter and ClearFilter return at once
        /// because the backing list is null.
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
            
            if (_documentiNonInoltratiCollection != null)
            {
                // The list is emptied in place before the field is dropped; the cell objects
                // themselves are not disposed here.
                Clear_documentiNonInoltratiCollection();
                _documentiNonInoltratiCollection = null;
            }
            if (ListaDocumentiNonInoltrati != null)
            {
                ClearListaDocumentiNonInoltrati();
                ListaDocumentiNonInoltrati = null;
            }
        }

        /// <summary>
        /// Empties the backing list in place. The null check makes a call on a model that was never
        /// loaded, or was already disposed, do nothing.
        /// </summary>
        private void Clear_documentiNonInoltratiCollection()
        {
            if (_documentiNonInoltratiCollection != null)
            {
                _documentiNonInoltratiCollection.Clear();
            }
        }

        /// <summary>
        /// Null-guarded because Dispose sets ListaDocumentiNonInoltrati to null. Loading,
        /// filtering, clearing the filter and sorting all empty the shown list through this method
        /// before refilling it.
        /// </summary>
        private void ClearListaDocumentiNonInoltrati()
        {
            if (ListaDocumentiNonInoltrati != null)
            {
                ListaDocumentiNonInoltrati.Clear();
            }
        }

    }
}
