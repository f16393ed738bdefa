/*
 * Builds a twelve-row monthly grid and three yearly totals from a StatisticaVenduto that arrives
 * through a MessagingCenter message keyed by the function id. Each arriving message replaces the
 * rows and recomputes the totals over the month range stored by SetPeriodoDatiMensili, so that
 * range should be set before data comes in; otherwise both bounds stay zero. Tapping a cell value
 * or a yearly total clears every highlight, marks the new choice, stores a year index (0 current,
 * 1 previous, 2 third) and a month index (-1 for a total), then broadcasts a launch message under
 * the same function id. Dispose empties the list and removes the subscription.
 */
using System;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;

using Xamarin.Forms;

using Login.BraneLio.Entity;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public class ListaDatiMensiliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Month bounds passed to ValoriTraMesi and the percentage methods in SetTotali; only
        /// SetPeriodoDatiMensili writes them.
        /// </summary>
        private int _indiceMeseInizio;
        private int _indiceMeseFine;

        /// <summary>
        /// Year index of the current choice, written by LaunchNewPeriodo and SetPeriodoDatiMensili.
        /// The launch message carries only an empty string, so receivers can learn the choice only
        /// from this field and IndiceMeseSelezionato.
        /// </summary>
        public int IndiceAnnoSelezionato;
        /// <summary>
        /// Month index of the current choice, or -1 when a yearly total was chosen.
        /// </summary>
        public int IndiceMeseSelezionato;
        /// <summary>
        /// Suffix of both message names, so each instance listens and sends only on its own
        /// function's channels.
        /// </summary>
        private Guid _functionId;
        private StatisticaVenduto _statisticaVenduto;

        /// <summary>
        /// The cell whose highlight must be cleared before any new choice is marked; set to null
        /// whenever the rows are rebuilt.
        /// </summary>
        public CellDatiMensiliViewModel RiferimentoMeseSelected;

        public ListaDatiMensiliViewModel(bool isAbilitatoTerzoAnno, Guid functionId)
        {
            IsAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
            _functionId = functionId;
            // Truncated to January 1 of the current year, so AnnoPrecedente and TerzoAnno are
            // January 1 one and two years earlier.
            AnnoCorrente = new DateTime(DateTime.Now.Year, 1, 1);
            AnnoPrecedente = AnnoCorrente.AddYears(-1);
            TerzoAnno = AnnoCorrente.AddYears(-2);
            ListaDatiMesiStatistica = new ObservableCollection<CellDatiMensiliViewModel>();
            TotaleAnnoCorrenteCommand = new Command(SetSelectedTotaleCorrente);
            TotaleAnnoPrecedenteCommand = new Command(SetSelectedTotalePrecedente);
            TotaleTerzoAnnoCommand = new Command(SetSelectedTotaleTerzoAnno);
            // Each message on this key rebuilds the whole grid; Dispose removes it with a key
            // built the same way from the stored id.
            MessagingCenter.Subscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{functionId}", OnStatisticaVendutoLoaded);
        }


        /// <summary>
        /// Gets or sets the abilitato terzo anno
        /// </summary>
        /// <value>
        /// The abilitato terzo anno
        /// </value>
        public Boolean IsAbilitatoTerzoAnno { get; private set; }

        public DateTime AnnoCorrente { get; private set; }

        public DateTime AnnoPrecedente { get; private set; }

        public DateTime TerzoAnno { get; private set; }
        
        /// <summary>
        /// Gets or sets the statistica venduto.
        /// </summary>
        /// <value>
        /// The statistica venduto.
        /// </value>
        public StatisticaVenduto StatisticaVenduto
        {
            get { return _statisticaVenduto; }
            set
            {
                _statisticaVenduto = value;
                RaisePropertyChanged("StatisticaVenduto");
            }
        }

        /// <summary>
        /// Gets or sets the lista dati mesi statistica.
        /// </summary>
        /// <value>
        /// The lista dati mesi statistica.
        /// </value>
        public ObservableCollection<CellDatiMensiliViewModel> ListaDatiMesiStatistica { get; set; }

        /// <summary>
        /// Loads the dati mensili.
        /// </summary>
        /// <param name="statisticaVenduto">The statistica venduto.</param>
        private void LoadDatiMensili(StatisticaVenduto statisticaVenduto)
        {
            // Must come first: GetCellDatiMensili hands this property to every new cell, and
            // SetTotali reads it.
            StatisticaVenduto = statisticaVenduto;
            // The old cells are about to be cleared, so a kept reference would point at a row no
            // longer shown.
            RiferimentoMeseSelected = null;
            
            ClearListaDatiMesiStatistica();

            // One cell per month index 0 to 11, added in order, so a row's position equals its
            // month index.
            for (int i = 0; i < 12; i++)
            {
                ListaDatiMesiStatistica.Add(GetCellDatiMensili(i));
            }

            // Uses the range last given to SetPeriodoDatiMensili, not the whole year unless that
            // range covers it.
            SetTotali();
        }

        private CellDatiMensiliViewModel GetCellDatiMensili(int indiceMese)
        {
            CellDatiMensiliViewModel cellDatiMensili = new CellDatiMensiliViewModel(StatisticaVenduto, indiceMese, IsAbilitatoTerzoAnno);

            // Each of the three column commands captures this cell. It clears the previous cell
            // and all three total flags, makes this cell the selection, marks only the tapped
            // column, and launches with year 0, 1 or 2 and this cell's month index.
            cellDatiMensili.ValoreAnnoCorrenteCommand = new Command(() =>
                {
                    RiferimentoMeseSelected?.ResetSelected();
                    IsSelectedTotaleAnnoCorrente = false;
                    IsSelectedTotaleAnnoPrecedente = false;
                    IsSelectedTotaleTerzoAnno = false;

                    RiferimentoMeseSelected = cellDatiMensili;
                    RiferimentoMeseSelected.IsSelectedAnnoCorrente = true;

                    // For example, tapping the current-year value of the March row (index 2)
                    // stores year 0 and month 2 before broadcasting.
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

        /// <summary>
        /// Gets or sets the totale anno corrente command.
        /// </summary>
        /// <value>
        /// The totale anno corrente command.
        /// </value>
        public Command TotaleAnnoCorrenteCommand { get; private set; }
        /// <summary>
        /// Gets or sets the totale anno precedente command.
        /// </summary>
        /// <value>
        /// The totale anno precedente command.
        /// </value>
        public Command TotaleAnnoPrecedenteCommand { get; private set; }
        /// <summary>
        /// Gets or sets the totale terzo anno command.
        /// </summary>
        /// <value>
        /// The totale terzo anno command.
        /// </value>
        public Command TotaleTerzoAnnoCommand { get; private set; }

        private bool _isSelectedTotaleAnnoCorrente;

        public bool IsSelectedTotaleAnnoCorrente
        {
            get { return _isSelectedTotaleAnnoCorrente; }
            set
            {
                _isSelectedTotaleAnnoCorrente = value;
                RaisePropertyChanged("IsSelectedTotaleAnnoCorrente");
            }
        }


        private decimal _totaleAnnoCorrente;

        public decimal TotaleAnnoCorrente
        {
            get { return _totaleAnnoCorrente; }
            set
            {
                _totaleAnnoCorrente = value;
                RaisePropertyChanged("TotaleAnnoCorrente");
            }
        }

        private decimal _totalePercentualeAnnoCorrente;

        public decimal TotalePercentualeAnnoCorrente
        {
            get { return _totalePercentualeAnnoCorrente; }
            set
            {
                _totalePercentualeAnnoCorrente = value;
                RaisePropertyChanged("TotalePercentualeAnnoCorrente");
            }
        }


        private bool _isSelectedTotaleAnnoPrecedente;

        public bool IsSelectedTotaleAnnoPrecedente
        {
            get { return _isSelectedTotaleAnnoPrecedente; }
            set
            {
                _isSelectedTotaleAnnoPrecedente = value;
                RaisePropertyChanged("IsSelectedTotaleAnnoPrecedente");
            }
        }

        private decimal _totaleAnnoPrecedente;

        public decimal TotaleAnnoPrecedente
        {
            get { return _totaleAnnoPrecedente; }
            set
            {
                _totaleAnnoPrecedente = value;
                RaisePropertyChanged("TotaleAnnoPrecedente");
            }
        }

        private decimal _totalePercentualeAnnoPrecedente;

        public decimal TotalePercentualeAnnoPrecedente
        {
            get { return _totalePercentualeAnnoPrecedente; }
            set
            {
                _totalePercentualeAnnoPrecedente = value;
                RaisePropertyChanged("TotalePercentualeAnnoPrecedente");
            }
        }

        private bool _isSelectedTotaleTerzoAnno;

        public bool IsSelectedTotaleTerzoAnno
        {
            get { return _isSelectedTotaleTerzoAnno; }
            set
            {
                _isSelectedTotaleTerzoAnno = value;
                RaisePropertyChanged("IsSelectedTotaleTerzoAnno");
            }
        }

        private decimal _totaleTerzoAnno;

        public decimal TotaleTerzoAnno
        {
            get { return _totaleTerzoAnno; }
            set
            {
                _totaleTerzoAnno = value;
                RaisePropertyChanged("TotaleTerzoAnno");
            }
        }

        private void SetTotali()
        {
            // Each year's total covers the same month range. The percentage for the current year
            // comes from PercentualeTraMesiAC_AP and for the previous year from
            // PercentualeTraMesiAP_APP; the third year gets only a total.
            TotaleAnnoCorrente = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoCorrente = StatisticaVenduto.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);
            
            TotaleAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoPrecedente = StatisticaVenduto.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);

            TotaleTerzoAnno = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
        }

        /// <summary>
        /// The total commands follow the same clear-then-mark order as the cell commands, but pass
        /// month -1 so receivers know a whole total was chosen.
        /// </summary>
        private void SetSelectedTotaleCorrente()
        {
            RiferimentoMeseSelected?.ResetSelected();
            IsSelectedTotaleAnnoCorrente = false;
            IsSelectedTotaleAnnoPrecedente = false;
            IsSelectedTotaleTerzoAnno = false;

            IsSelectedTotaleAnnoCorrente = true;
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
        /// Stores the choice and range without broadcasting. Only the total of the given year is
        /// highlighted: indiceAnno 1 sets only IsSelectedTotaleAnnoPrecedente, and a value outside
        /// 0 to 2 leaves all three off. The totals are not recomputed here; the new range takes
        /// effect at the next data message.
        /// </summary>
        public void SetPeriodoDatiMensili(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;

            _indiceMeseInizio = indiceMeseInizio;
            _indiceMeseFine = indiceMeseFine;

            // Only the cell's highlight is cleared; the reference stays set until the next reload.
            RiferimentoMeseSelected?.ResetSelected();
            IsSelectedTotaleAnnoCorrente = IndiceAnnoSelezionato == 0;
            IsSelectedTotaleAnnoPrecedente = IndiceAnnoSelezionato == 1;
            IsSelectedTotaleTerzoAnno = IndiceAnnoSelezionato == 2;
        }

        private void LaunchNewPeriodo(int indiceAnno, int indiceMese)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;

            // The payload is an empty string; the name alone, suffixed with the function id,
            // selects the receivers.
            MessagingCenter.Send(string.Empty, string.Format("LaunchNewPeriodoDatiMensili_{0}", _functionId));
        }

        public void Dispose()
        {
            // The null check lets Dispose run a second time without calling Clear on a list it
            // already dropped.
            if (ListaDatiMesiStatistica != null)
            {
                ClearListaDatiMesiStatistica();
                ListaDatiMesiStatistica = null;
            }

            StatisticaVenduto = null;
            // Uses the stored id, producing the same key the constructor subscribed with, so no
            // further data messages reach this instance.
            MessagingCenter.Unsubscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{_functionId}");

            TotaleAnnoCorrenteCommand = null;
            TotaleAnnoPrecedenteCommand = null;
            TotaleTerzoAnnoCommand = null;
            
        }

        /// <summary>
        /// Shared by the reload path and Dispose.
        /// </summary>
        private void ClearListaDatiMesiStatistica()
        {
            ListaDatiMesiStatistica.Clear();
        }

        /// <summary>
        /// Subscription callback; each message replaces the grid and totals with the data it
        /// carries.
        /// </summary>
        private void OnStatisticaVendutoLoaded(StatisticaVenduto totaleStatistico)
        {
            LoadDatiMensili(totaleStatistico);
        }

    }
}
