/*
 * Turns a loaded StatisticaVenduto into twelve month cells plus whole-year totals for the current
 * year and the two before it, and tracks the one cell or total the user has tapped. Data arrives
 * through MessagingCenter under a key suffixed with the function id. LoadDatiMensili rebuilds the
 * cells and recomputes the totals over the month range last given to SetPeriodoDatiMensili. A tap
 * clears any earlier highlight, records a year index (0, 1 or 2) and a month index (-1 for a
 * whole-year total), and broadcasts a request under the same function id. Dispose unsubscribes and
 * drops the list and commands.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
    public class ListaDatiMensiliOrdinatoViewModel : ViewModelBase, IDisposable
    {
        #region Costruttore
        /// <summary>
        /// Passed unchanged to each month cell when it is built.
        /// </summary>
        public bool IsAbilitatoTerzoAnno { get; private set; }
        public DateTime AnnoCorrente { get; private set; }
        public DateTime AnnoPrecedente { get; private set; }
        public DateTime TerzoAnno { get; private set; }
        /// <summary>
        /// Month range for the totals; both start at 0 until SetPeriodoDatiMensili sets them, and
        /// only SetTotali reads them, so a new range shows only after the next load.
        /// </summary>
        private int _indiceMeseInizio;
        private int _indiceMeseFine;
        /// <summary>
        /// Suffix for both the subscription key and the outgoing message key, so instances built
        /// with different ids ignore each other's messages.
        /// </summary>
        private Guid _functionId;
        /// <summary>
        /// Plain fields with no change notification: 0 is the current year, 1 the previous, 2 the
        /// third; they are written before the message is sent so a listener reading them sees the
        /// new selection.
        /// </summary>
        public int IndiceAnnoSelezionato;
        public int IndiceMeseSelezionato;
        #endregion

        #region Datasource
        private StatisticaVenduto _statisticaOrdinato;
        public StatisticaVenduto StatisticaOrdinato
        {
            get { return _statisticaOrdinato; }
            set { _statisticaOrdinato = value; RaisePropertyChanged(); }
        }
        public ObservableCollection<CellaDatiMesiStatisticaOrdinatoViewModel> ListaDatiMesiStatistica { get; set; }

        public ListaDatiMensiliOrdinatoViewModel(bool isAbilitatoTerzoAnno, Guid functionId)
        {
            IsAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
            _functionId = functionId;
            // Every year is the first of January, from the device clock: for a clock in year Y the
            // other two are Y-1 and Y-2.
            AnnoCorrente = new DateTime(DateTime.Now.Year, 1, 1);
            AnnoPrecedente = AnnoCorrente.AddYears(-1);
            TerzoAnno = AnnoCorrente.AddYears(-2);
            ListaDatiMesiStatistica = new ObservableCollection<CellaDatiMesiStatisticaOrdinatoViewModel>();
            TotaleAnnoCorrenteCommand = new Command(SetSelectedTotaleCorrente);
            TotaleAnnoPrecedenteCommand = new Command(SetSelectedTotalePrecedente);
            TotaleTerzoAnnoCommand = new Command(SetSelectedTotaleTerzoAnno);
            // The key here must match the one built in Dispose, or the subscription outlives the
            // view model.
            MessagingCenter.Subscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{functionId}", OnStatisticaOrdinatoCaricata);
        }
        /// <summary>
        /// The single month cell currently highlighted; null before any tap and after every reload.
        /// </summary>
        public CellaDatiMesiStatisticaOrdinatoViewModel RiferimentoMeseSelected;

        /// <summary>
        /// The reference is dropped without calling ResetSelected because the old cells are
        /// discarded by the Clear below.
        /// </summary>
        private void LoadDatiMensili(StatisticaVenduto statisticaOrdinato)
        {
            StatisticaOrdinato = statisticaOrdinato;
            RiferimentoMeseSelected = null;

            ListaDatiMesiStatistica.Clear();
            // Builds the cells in month order, so each cell's index equals its position 0 to 11 in
            // the list.
            for (int i = 0; i < 12; i++)
                ListaDatiMesiStatistica.Add(GetCellDatiMensili(i));

            // Runs after StatisticaOrdinato is assigned, because SetTotali reads it.
            SetTotali();
        }

        /// <summary>
        /// Each lambda captures its own cellDatiMensili, so a tap always selects the cell that owns
        /// the command; the three commands differ only in the flag set and the year index sent.
        /// </summary>
        private CellaDatiMesiStatisticaOrdinatoViewModel GetCellDatiMensili(int indiceMese)
        {
            CellaDatiMesiStatisticaOrdinatoViewModel cellDatiMensili = new CellaDatiMesiStatisticaOrdinatoViewModel(StatisticaOrdinato, indiceMese, IsAbilitatoTerzoAnno);
            cellDatiMensili.ValoreAnnoCorrenteCommand = new Command(() =>
            {
                // Unhighlight the old cell and all totals first, then mark the new one, so at most
                // one item is highlighted; tapping the same cell again resets it and sets the flag
                // back.
                RiferimentoMeseSelected?.ResetSelected();
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;
                RiferimentoMeseSelected.IsSelectedAnnoCorrente = true;

                // Year index 0 with the cell's own month, e.g. tapping the fourth cell's current
                // value sends year 0, month 3.
                LaunchNewPeriodo(0, RiferimentoMeseSelected.indiceMese);
            });

            cellDatiMensili.ValoreAnnoPrecedenteCommand = new Command(() =>
            {
                RiferimentoMeseSelected?.ResetSelected();
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;
                RiferimentoMeseSelected.IsSelectedAnnoPrecedente = true;

                LaunchNewPeriodo(1, RiferimentoMeseSelected.indiceMese);
            });

            cellDatiMensili.ValoreTerzoAnnoCommand = new Command(() =>
            {
                RiferimentoMeseSelected?.ResetSelected();
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;
                RiferimentoMeseSelected.IsSelectedTerzoAnno = true;

                LaunchNewPeriodo(2, RiferimentoMeseSelected.indiceMese);
            });

            return cellDatiMensili;
        }


        public Command TotaleAnnoCorrenteCommand { get; private set; }
        public Command TotaleAnnoPrecedenteCommand { get; private set; }
        public Command TotaleTerzoAnnoCommand { get; private set; }

        private bool _isSelectedTotaleAnnoCorrente;
        public bool IsSelectedTotaleAnnoCorrente
        {
            get { return _isSelectedTotaleAnnoCorrente; }
            set { _isSelectedTotaleAnnoCorrente = value; RaisePropertyChanged(); }
        }

        private decimal _totaleAnnoCorrente;
        public decimal TotaleAnnoCorrente
        {
            get { return _totaleAnnoCorrente; }
            set { _totaleAnnoCorrente = value; RaisePropertyChanged(); }
        }

        private decimal _totalePercentualeAnnoCorrente;
        public decimal TotalePercentualeAnnoCorrente
        {
            get { return _totalePercentualeAnnoCorrente; }
            set { _totalePercentualeAnnoCorrente = value; RaisePropertyChanged(); }
        }

        private bool _isSelectedTotaleAnnoPrecedente;
        public bool IsSelectedTotaleAnnoPrecedente
        {
            get { return _isSelectedTotaleAnnoPrecedente; }
            set { _isSelectedTotaleAnnoPrecedente = value; RaisePropertyChanged(); }
        }

        private decimal _totaleAnnoPrecedente;
        public decimal TotaleAnnoPrecedente
        {
            get { return _totaleAnnoPrecedente; }
            set { _totaleAnnoPrecedente = value; RaisePropertyChanged(); }
        }

        private decimal _totalePercentualeAnnoPrecedente;
        public decimal TotalePercentualeAnnoPrecedente
        {
            get { return _totalePercentualeAnnoPrecedente; }
            set { _totalePercentualeAnnoPrecedente = value; RaisePropertyChanged(); }
        }

        private bool _isSelectedTotaleTerzoAnno;
        public bool IsSelectedTotaleTerzoAnno
        {
            get { return _isSelectedTotaleTerzoAnno; }
            set { _isSelectedTotaleTerzoAnno = value; RaisePropertyChanged(); }
        }

        private decimal _totaleTerzoAnno;
        public decimal TotaleTerzoAnno
        {
            get { return _totaleTerzoAnno; }
            set { _totaleTerzoAnno = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Each total is ValoriTraMesi over the stored month range; the percentages compare current
        /// with previous and previous with the year before, and the third year gets no percentage.
        /// StatisticaOrdinato must be set before this runs.
        /// </summary>
        private void SetTotali()
        {
            TotaleAnnoCorrente = StatisticaOrdinato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoCorrente = StatisticaOrdinato.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);
            TotaleAnnoPrecedente = StatisticaOrdinato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoPrecedente = StatisticaOrdinato.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);
            TotaleTerzoAnno = StatisticaOrdinato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
        }

        private void SetSelectedTotaleCorrente()
        {
            RiferimentoMeseSelected?.ResetSelected();
            // All three go false before the chosen one goes true, so bindings receive a false
            // notification before the true.
            IsSelectedTotaleAnnoCorrente = false;
            IsSelectedTotaleAnnoPrecedente = false;
            IsSelectedTotaleTerzoAnno = false;
            IsSelectedTotaleAnnoCorrente = true;

            // Month -1 marks a whole-year total rather than a single month.
            LaunchNewPeriodo(0, -1);
        }

        private void SetSelectedTotalePrecedente()
        {
            RiferimentoMeseSelected?.ResetSelected();
            IsSelectedTotaleAnnoCorrente = false;
            IsSelectedTotaleAnnoPrecedente = false;
            IsSelectedTotaleTerzoAnno = false;
            IsSelectedTotaleAnnoPrecedente = true;

            LaunchNewPeriodo(1, -1);
        }

        private void SetSelectedTotaleTerzoAnno()
        {
            RiferimentoMeseSelected?.ResetSelected();
            IsSelectedTotaleAnnoCorrente = false;
            IsSelectedTotaleAnnoPrecedente = false;
            IsSelectedTotaleTerzoAnno = false;
            IsSelectedTotaleTerzoAnno = true;

            LaunchNewPeriodo(2, -1);
        }

        /// <summary>
        /// Stores the selection and range from outside but does not recompute totals; the range
        /// takes effect at the next LoadDatiMensili.
        /// </summary>
        public void SetPeriodoDatiMensili(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;
            _indiceMeseInizio = indiceMeseInizio;
            _indiceMeseFine = indiceMeseFine;

            // The old cell is unhighlighted but the reference to it is kept, and no month cell is
            // highlighted from indiceMese.
            RiferimentoMeseSelected?.ResetSelected();
            // Highlights the total matching indiceAnno; a value outside 0 to 2 leaves all three
            // false.
            IsSelectedTotaleAnnoCorrente = IndiceAnnoSelezionato == 0;
            IsSelectedTotaleAnnoPrecedente = IndiceAnnoSelezionato == 1;
            IsSelectedTotaleTerzoAnno = IndiceAnnoSelezionato == 2;
        }

        private void LaunchNewPeriodo(int indiceAnno, int indiceMese)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;
            // The message carries only an empty string as sender and no payload, so listeners must
            // read IndiceAnnoSelezionato and IndiceMeseSelezionato from this instance.
            MessagingCenter.Send(string.Empty, string.Format("LaunchNewPeriodoDatiMensili_{0}", _functionId));
        }

        private void OnStatisticaOrdinatoCaricata(StatisticaVenduto totaleStatistico)
        {
            LoadDatiMensili(totaleStatistico);
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            // Clearing before nulling sends a reset to bound views; the null check lets a second
            // Dispose skip this step.
            if (ListaDatiMesiStatistica != null)
            {
                ClearListaDatiMesiStatistica();
                ListaDatiMesiStatistica = null;
            }
            StatisticaOrdinato = null;
            // Rebuilt from the stored _functionId so it matches the key used in the constructor.
            MessagingCenter.Unsubscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{_functionId}");
            TotaleAnnoCorrenteCommand = null;
            TotaleAnnoPrecedenteCommand = null;
            TotaleTerzoAnnoCommand = null;
        }

        private void ClearListaDatiMesiStatistica()
        {
            ListaDatiMesiStatistica.Clear();
        }
        #endregion
    }

}
