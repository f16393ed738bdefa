/*
 * Holds the monthly grid and yearly totals of a StatisticaVenduto across up to three years. Data
 * arrives only through a MessagingCenter message keyed by the function id: each message rebuilds
 * twelve month cells and recomputes the totals over the month range last stored by
 * SetPeriodoDatiMensili, which is 0 to 0 until that method runs. Tapping a cell value or a yearly
 * total clears the previous highlight, marks the new one, stores a year index and month index,
 * then sends a launch message keyed by the same id. Dispose unsubscribes and drops the list and
 * the total commands.
 */
using GalaSoft.MvvmLight.Helpers;
using Login.BraneLio.Entity;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Saldato
{
    public class ListaDatiMensiliSaldatoViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Month range bounds passed to ValoriTraMesi and the percentage methods in SetTotali. Only
        /// SetPeriodoDatiMensili assigns them.
        /// </summary>
        int _indiceMeseInizio;
        int _indiceMeseFine;
        /// <summary>
        /// Suffix of both message names, so each instance receives its own load message and sends
        /// its own launch message; Dispose needs the same value to unsubscribe.
        /// </summary>
        Guid _functionId;

        /// <summary>
        /// Year index is 0 for the current year, 1 for the previous and 2 for the third. Month
        /// index is 0 to 11 for a cell or -1 for a whole total. LaunchNewPeriodo sets both before
        /// sending, since the message carries no payload.
        /// </summary>
        public int IndiceAnnoSelezionato;
        public int IndiceMeseSelezionato;

        private StatisticaVenduto _statisticaSaldato;

        public bool IsAbilitatoTerzoAnno { get; private set; }

        public DateTime AnnoCorrente { get; private set; }
        public DateTime AnnoPrecedente { get; private set; }
        public DateTime TerzoAnno { get; private set; }

        public StatisticaVenduto StatisticaSaldato
        {
            get => _statisticaSaldato;
            set
            {
                _statisticaSaldato = value;
                RaisePropertyChanged("StatisticaSaldato");
            }
        }

        public ObservableCollection<CellaDatiMensiliSaldatoViewModel> ListaDatiMesiStatistica { get; set; }

        public ListaDatiMensiliSaldatoViewModel(bool isAbilitatoTerzoAnno, Guid functionId)
        {
            IsAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
            _functionId = functionId;
            // January 1 of the current year; the two fields below step back one and two years from
            // it, so the three columns always cover consecutive years.
            AnnoCorrente = new DateTime(DateTime.Now.Year, 1, 1);
            AnnoPrecedente = AnnoCorrente.AddYears(-1);
            TerzoAnno = AnnoCorrente.AddYears(-2);
            ListaDatiMesiStatistica = new ObservableCollection<CellaDatiMensiliSaldatoViewModel>();
            TotaleAnnoCorrenteCommand = new Command(SetSelectedTotaleCorrente);
            TotaleAnnoPrecedenteCommand = new Command(SetSelectedTotalePrecedente);
            TotaleTerzoAnnoCommand = new Command(SetSelectedTotaleTerzoAnno);
            // The subscription is the only path by which statistics reach this view model.
            MessagingCenter.Subscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{functionId}", OnStatisticaSaldatoCaricata);
        }

        private void LoadDatiMensili(StatisticaVenduto statisticaSaldato)
        {
            StatisticaSaldato = statisticaSaldato;
            // Dropped so the next tap does not reset a cell from the list that is about to be
            // cleared. The three total flags are left as they are.
            RiferimentoMeseSelected = null;
            ClearListaDatiMesiStatistica();

            // One cell per month, indices 0 to 11, in order.
            for (int i = 0; i < 12; i++)
            {
                var cella = GetCellDatiMensili(i);
                ListaDatiMesiStatistica.Add(cella);
            }

            // Runs after StatisticaSaldato is assigned because SetTotali reads it.
            SetTotali();
        }

        /// <summary>
        /// The single cell currently highlighted, kept so the next selection can call ResetSelected
        /// on it.
        /// </summary>
        public CellaDatiMensiliSaldatoViewModel RiferimentoMeseSelected;

        private CellaDatiMensiliSaldatoViewModel GetCellDatiMensili(int indiceMese)
        {

            // Each cell gets three commands, one per year column. They differ only in the flag
            // they set and the year index they send.
            CellaDatiMensiliSaldatoViewModel cellDatiMensili = new CellaDatiMensiliSaldatoViewModel(StatisticaSaldato, indiceMese, IsAbilitatoTerzoAnno);

            cellDatiMensili.ValoreAnnoCorrenteCommand = new Command(() =>
            {
                //effettuare reset dei selected
                RiferimentoMeseSelected?.ResetSelected();
                // Clearing the total flags keeps one highlight across the grid and the totals row.
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;   //conservo riferimento per il reset
                RiferimentoMeseSelected.IsSelectedAnnoCorrente = true;
                // Year 0 with this cell's month index, e.g. 3 for the fourth cell.
                LaunchNewPeriodo(0, RiferimentoMeseSelected.indiceMese);
            });

            cellDatiMensili.ValoreAnnoPrecedenteCommand = new Command(() =>
            {
                //effettuare reset dei selected
                RiferimentoMeseSelected?.ResetSelected();
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;   //conservo riferimento per il reset
                RiferimentoMeseSelected.IsSelectedAnnoPrecedente = true;
                // Same sequence for the previous year column, sent with year index 1.
                LaunchNewPeriodo(1, RiferimentoMeseSelected.indiceMese);
            });

            cellDatiMensili.ValoreTerzoAnnoCommand = new Command(() =>
            {
                //effettuare reset dei selected
                RiferimentoMeseSelected?.ResetSelected();
                IsSelectedTotaleAnnoCorrente = false;
                IsSelectedTotaleAnnoPrecedente = false;
                IsSelectedTotaleTerzoAnno = false;
                RiferimentoMeseSelected = cellDatiMensili;   //conservo riferimento per il reset
                RiferimentoMeseSelected.IsSelectedTerzoAnno = true;
                // Same sequence for the third year column, sent with year index 2.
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
            get => _isSelectedTotaleAnnoCorrente;
            set
            {
                _isSelectedTotaleAnnoCorrente = value;
                RaisePropertyChanged("IsSelectedTotaleAnnoCorrente");
            }
        }

        private decimal _totaleAnnoCorrente;
        public decimal TotaleAnnoCorrente
        {
            get => _totaleAnnoCorrente;
            set
            {
                _totaleAnnoCorrente = value;

                RaisePropertyChanged("TotaleAnnoCorrente");
            }
        }

        private decimal _totalePercentualeAnnoCorrente;
        public decimal TotalePercentualeAnnoCorrente
        {
            get => _totalePercentualeAnnoCorrente;
            set
            {
                _totalePercentualeAnnoCorrente = value;

                RaisePropertyChanged("TotalePercentualeAnnoCorrente");
            }
        }

        private bool _isSelectedTotaleAnnoPrecedente;
        public bool IsSelectedTotaleAnnoPrecedente
        {
            get => _isSelectedTotaleAnnoPrecedente;
            set
            {
                _isSelectedTotaleAnnoPrecedente = value;
                RaisePropertyChanged("IsSelectedTotaleAnnoPrecedente");
            }
        }

        private decimal _totaleAnnoPrecedente;
        public decimal TotaleAnnoPrecedente
        {
            get => _totaleAnnoPrecedente;
            set
            {
                _totaleAnnoPrecedente = value;

                RaisePropertyChanged("TotaleAnnoPrecedente");
            }
        }

        private decimal _totalePercentualeAnnoPrecedente;
        public decimal TotalePercentualeAnnoPrecedente
        {
            get => _totalePercentualeAnnoPrecedente;
            set
            {
                _totalePercentualeAnnoPrecedente = value;

                RaisePropertyChanged("TotalePercentualeAnnoPrecedente");
            }
        }


        private bool _isSelectedTotaleTerzoAnno;
        public bool IsSelectedTotaleTerzoAnno
        {
            get => _isSelectedTotaleTerzoAnno;
            set
            {
                _isSelectedTotaleTerzoAnno = value;
                RaisePropertyChanged("IsSelectedTotaleTerzoAnno");
            }
        }

        private decimal _totaleTerzoAnno;
        public decimal TotaleTerzoAnno
        {
            get => _totaleTerzoAnno;
            set
            {
                _totaleTerzoAnno = value;

                RaisePropertyChanged("TotaleTerzoAnno");
            }
        }

        private void SetTotali()
        {
            // Current and previous year each get a value plus a percentage; the current year's
            // percentage method is named for current versus previous, the previous year's for
            // previous versus the one before. The third year gets only a value.
            TotaleAnnoCorrente = StatisticaSaldato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoCorrente = StatisticaSaldato.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);
            TotaleAnnoPrecedente = StatisticaSaldato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            TotalePercentualeAnnoPrecedente = StatisticaSaldato.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);
            TotaleTerzoAnno = StatisticaSaldato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
        }

        private void SetSelectedTotaleCorrente()
        {
            RiferimentoMeseSelected?.ResetSelected();
            // All three flags go false before the chosen one goes true, so any flag that was on
            // raises its change notification and turns off.
            IsSelectedTotaleAnnoCorrente = false;
            IsSelectedTotaleAnnoPrecedente = false;
            IsSelectedTotaleTerzoAnno = false;
            IsSelectedTotaleAnnoCorrente = true;
            // Month index -1 marks a whole-range total instead of a single month.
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
        /// Stores the period and the month range for the next SetTotali, without recomputing now;
        /// totals change only when the next load message arrives. The matching total flag is set
        /// from indiceAnno even when indiceMese names a month, and an index outside 0 to 2 leaves
        /// all three false.
        /// </summary>
        public void SetPeriodoDatiMensili(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;
            _indiceMeseInizio = indiceMeseInizio;
            _indiceMeseFine = indiceMeseFine;

            RiferimentoMeseSelected?.ResetSelected();
            IsSelectedTotaleAnnoCorrente = IndiceAnnoSelezionato == 0;
            IsSelectedTotaleAnnoPrecedente = IndiceAnnoSelezionato == 1;
            IsSelectedTotaleTerzoAnno = IndiceAnnoSelezionato == 2;
        }

        /// <summary>
        /// Only records the indices and sends an empty string. A receiver must read
        /// IndiceAnnoSelezionato and IndiceMeseSelezionato from this instance.
        /// </summary>
        private void LaunchNewPeriodo(int indiceAnno, int indiceMese)
        {
            IndiceAnnoSelezionato = indiceAnno;
            IndiceMeseSelezionato = indiceMese;
            MessagingCenter.Send<string>(string.Empty, $"LaunchNewPeriodoDatiMensili_{_functionId}");
        }

        public void Dispose()
        {
            // The list is emptied before being set to null so any view bound to it sees the
            // removal.
            if (ListaDatiMesiStatistica != null)
            {
                ClearListaDatiMesiStatistica();
                ListaDatiMesiStatistica = null;
            }
            StatisticaSaldato = null;
            // Unsubscribes using the stored id. The cell commands are not cleared here.
            MessagingCenter.Unsubscribe<StatisticaVenduto>(this, $"StatisticaVendutoLoaded_{_functionId}");

            TotaleAnnoCorrenteCommand = null;
            TotaleAnnoPrecedenteCommand = null;
            TotaleTerzoAnnoCommand = null;
        }

        private void ClearListaDatiMesiStatistica()
        {
            ListaDatiMesiStatistica.Clear();
        }

        private void OnStatisticaSaldatoCaricata(StatisticaVenduto totaleStatistico)
        {
            // Runs on every message with this key, rebuilding the list each time.
            LoadDatiMensili(totaleStatistico);
        }
    }
}
