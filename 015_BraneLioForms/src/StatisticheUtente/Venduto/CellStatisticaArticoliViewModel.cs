/*
 * View model for one cell of a per-article sales statistics view, built around a StatisticaVenduto
 * plus a fixed month range and display flags. LoadDatiCellaGrafica sets the year index (0 current,
 * 1 previous, 2 two years back) and a month index, where -1 means the whole month range. It then
 * fills the single-year values for the standard cell and the values of all three years for the
 * full-screen cell, adding margin figures only when IsMargine is set. Value properties raise no
 * notification of their own, so the values and visibility flags stay at their defaults until
 * LoadDatiCellaGrafica has run.
 */
using GalaSoft.MvvmLight;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
	// CellStatisticaArticoliViewModel
	public class CellStatisticaArticoliViewModel : ViewModelBase
	{
		#region ATTRIBUTI
		/// <summary>
		/// Month bounds passed unchanged to ValoriTraMesi and to the range percentage methods
		/// whenever the cell shows the whole range rather than one month.
		/// </summary>
		readonly int _indiceMeseInizio;
		readonly int _indiceMeseFine;
		/// <summary>
		/// Set only by LoadDatiCellaGrafica; 0, 1 and 2 pick the current, previous and
		/// two-years-back data in every switch below.
		/// </summary>
		int _indiceAnno;
		/// <summary>
		/// Index into Fatturato, used only when _isAnnoIntero is false.
		/// </summary>
		int _indiceMese;
		/// <summary>
		/// True when LoadDatiCellaGrafica received month -1, which sends every setter to the
		/// month-range branch instead of indexing Fatturato.
		/// </summary>
		bool _isAnnoIntero;
		/// <summary>
		/// Makes the full-screen quantities read QuantitaInUMAlternativa instead of Quantita, and
		/// fixes the unit label.
		/// </summary>
		readonly bool _isUMAlternativa;
		bool _isSelectedAll;
		#endregion

		// Ctr
		public CellStatisticaArticoliViewModel(StatisticaVenduto statisticaVenduto, int indiceMeseInizio, int indiceMeseFine, bool isAbilitatoTerzoAnno, bool isVenduto, bool isMargine, bool isUMAlternativa)
		{
			StatisticaVenduto = statisticaVenduto;
			_indiceMeseInizio = indiceMeseInizio;
			_indiceMeseFine = indiceMeseFine;
			IsAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
			IsVenduto = isVenduto;
			IsMargine = isMargine;
			_isUMAlternativa = isUMAlternativa;

			// With the alternative unit the label is always "KG", whatever the article's own
			// UMArticolo is.
			UnitaDiMisura = _isUMAlternativa ? "KG" : StatisticaVenduto.UMArticolo;
		}

		/// <summary>
		/// Read once from ambienteCorrente when the instance is created; a later change to that
		/// parameter does not reach existing cells.
		/// </summary>
		public bool IsVisibleCodiceArticoloFornitore { get; private set; } = ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna;

		/// <summary>
		/// Has a public setter with no change notification, so the owner must set it before the
		/// cell is bound.
		/// </summary>
		public bool IsVisible { get; set; } = true;

		/// <summary>
		/// Never assigned in this class; the owner supplies the command.
		/// </summary>
		public Command ShowImgArticolo { get; set; }

		public StatisticaVenduto StatisticaVenduto { get; private set; }

		public string UnitaDiMisura { get; private set; }

		public bool IsVenduto { get; private set; }
		public bool IsMargine { get; private set; }
		public bool IsAbilitatoTerzoAnno { get; private set; }
		/// <summary>
		/// Unlike the other display properties, this one notifies at once because it can change
		/// outside a data load.
		/// </summary>
		public bool IsSelectedAll
		{
			get { return _isSelectedAll; }
			set
			{
				_isSelectedAll = value;
				// The values set in LoadDatiCellaGrafica are notified together at the end of
				// that method.
				RaisePropertyChanged(nameof(IsSelectedAll));
			}
		}

		/// <summary>
		/// Valore del Venduto visualizzato nella cella
		/// </summary>
		public decimal ValoreVenduto { get; private set; }
		/// <summary>
		/// Percentuale di scostamento tra il venduto dell'anno corrente tra - anno precedente
		/// </summary>
		public decimal PercentualeVenduto { get; private set; }
		/// <summary>
		/// Set from the year index at the end of SetValoriVenduto_Standard.
		/// </summary>
		public bool IsVisibilePercentualeVenduto { get; private set; }

		/// <summary>
		/// Valore del Margine visualizzato nella cella
		/// </summary>
		public decimal ValoreMargine { get; private set; }
		/// <summary>
		/// Percentuale di margine dell'anno visualizzato nella cella
		/// </summary>
		public decimal PercentualeMargine { get; private set; }
		public bool IsVisibilePercentualeMargine { get; private set; }

		/// <summary>
		/// Copies one year's sales value into the standard cell, from the month range or from a
		/// single month. For year 2, and for any index outside 0 to 2, PercentualeVenduto is not
		/// assigned and keeps the value from the previous load. An index outside 0 to 2 also leaves
		/// ValoreVendutoless changed.
		/// </summary>
		void SetValoriVenduto_Standard()
		{
			if (_isAnnoIntero)
			{
				switch (_indiceAnno)
				{
					case 0: // Anno Corrente
						ValoreVenduto = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
						PercentualeVenduto = StatisticaVenduto.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);
						break;
					case 1: // Anno Precedente
						ValoreVenduto = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
						PercentualeVenduto = StatisticaVenduto.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);
						break;
					case 2: // Anno2 Precedente
						ValoreVenduto = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
						break;
				}
			}
			else
			{
				switch (_indiceAnno)
				{
					case 0: // Anno Corrente
						// _indiceMese must be a valid index into Fatturato here; -1 never reaches
						// this branch.
						ValoreVenduto = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].Valore;
						PercentualeVenduto = StatisticaVenduto.PercentualeMeseAC_AP(_indiceMese);
						break;
					case 1: // Anno Precedente
						ValoreVenduto = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].Valore;
						PercentualeVenduto = StatisticaVenduto.PercentualeMeseAP_APP(_indiceMese);
						break;
					case 2: // Anno2 Precedente
						ValoreVenduto = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].Valore;
						break;
				}
			}

			// The percentage is shown for year 0, and for year 1 only with the third year enabled,
			// since it compares against the year before. Example: indiceAnno 1 with the third year
			// disabled gives false, and indiceAnno 2 always gives false.
			IsVisibilePercentualeVenduto = _indiceAnno == 0 || (_indiceAnno == 1 && IsAbilitatoTerzoAnno);
		}
		/// <summary>
		/// Margin counterpart of SetValoriVenduto_Standard. Here every year, including year 2, gets
		/// both the margin value and the margin percentage.
		/// </summary>
		void SetValoriMargine_Standard()
		{
			if (_isAnnoIntero)
			{
				switch (_indiceAnno)
				{
					case 0: // Anno Corrente
						ValoreMargine = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
						// ValoriTraMesi is called again with the same bounds, once for each
						// property read.
						PercentualeMargine = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;
						break;
					case 1: // Anno Precedente
						ValoreMargine = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
						PercentualeMargine = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;
						break;
					case 2: // Anno2 Precedente
						ValoreMargine = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
						PercentualeMargine = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;
						break;
				}
			}
			else
			{
				switch (_indiceAnno)
				{
					case 0: // Anno Corrente
						ValoreMargine = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].ValoreMargine;
						PercentualeMargine = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].Margine;
						break;
					case 1: // Anno Precedente
						ValoreMargine = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].ValoreMargine;
						PercentualeMargine = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].Margine;
						break;
					case 2: // Anno2 Precedente
						ValoreMargine = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].ValoreMargine;
						PercentualeMargine = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].Margine;
						break;
				}
			}

			// Works out to true for years 0 and 1, and for year 2 only when the third year is
			// enabled.
			IsVisibilePercentualeMargine = _indiceAnno != 2 || (_indiceAnno == 2 && IsAbilitatoTerzoAnno);
		}

		#region FullScreen

		public decimal ValoreVendutoAnnoCorrente { get; private set; }
		public decimal ValoreVendutoAnnoPrecedente { get; private set; }
		public decimal ValoreVendutoTerzoAnno { get; private set; }

		public decimal PercentualeVendutoAnnoCorrente { get; private set; }
		public decimal PercentualeVendutoAnnoPrecedente { get; private set; }

		public decimal QuantitaAnnoCorrente { get; private set; }
		public decimal QuantitaAnnoPrecedente { get; private set; }
		public decimal QuantitaTerzoAnno { get; private set; }

		public decimal ValoreMargineAnnoCorrente { get; private set; }
		public decimal ValoreMargineAnnoPrecedente { get; private set; }
		public decimal ValoreMargineTerzoAnno { get; private set; }

		public decimal PercentualeMargineAnnoCorrente { get; private set; }
		public decimal PercentualeMargineAnnoPrecedente { get; private set; }
		public decimal PercentualeMargineTerzoAnno { get; private set; }

		public bool IsVisualizzazioneAnnoCorrente { get; private set; }
		public bool IsVisualizzazioneAnnoPrecedente { get; private set; }
		public bool IsVisualizzazioneTerzoAnno { get; private set; }

		/// <summary>
		/// Fills the sales values and quantities of all three years whatever _indiceAnno is; the
		/// IsVisualizzazione flags tell the view which year to stress. The third year gets no
		/// percentage, because there is no older year to compare it with.
		/// </summary>
		void SetValoriVenduto_FullScreen()
		{
			if (_isAnnoIntero)
			{
				ValoreVendutoAnnoCorrente = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
				// Chooses the alternative-unit or the plain quantity, matching the UnitaDiMisura
				// label chosen in the constructor.
				QuantitaAnnoCorrente = _isUMAlternativa ? StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa : StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;
				PercentualeVendutoAnnoCorrente = StatisticaVenduto.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);

				ValoreVendutoAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
				QuantitaAnnoPrecedente = _isUMAlternativa ? StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa : StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;
				PercentualeVendutoAnnoPrecedente = StatisticaVenduto.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);

				ValoreVendutoTerzoAnno = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
				QuantitaTerzoAnno = _isUMAlternativa ? StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa : StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;

			}
			else
			{
				ValoreVendutoAnnoCorrente = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].Valore;
				QuantitaAnnoCorrente = _isUMAlternativa ? StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].Quantita;
				PercentualeVendutoAnnoCorrente = StatisticaVenduto.PercentualeMeseAC_AP(_indiceMese);

				ValoreVendutoAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].Valore;
				QuantitaAnnoPrecedente = _isUMAlternativa ? StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].Quantita;
				PercentualeVendutoAnnoPrecedente = StatisticaVenduto.PercentualeMeseAP_APP(_indiceMese);

				ValoreVendutoTerzoAnno = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].Valore;
				QuantitaTerzoAnno = _isUMAlternativa ? StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].Quantita;
			}
		}
		/// <summary>
		/// Fills the margin value and margin percentage of all three years for the full-screen
		/// cell, using the same range or single-month choice.
		/// </summary>
		void SetValoriMargine_FullScreen()
		{
			if (_isAnnoIntero)
			{
				ValoreMargineAnnoCorrente = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
				PercentualeMargineAnnoCorrente = StatisticaVenduto.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;

				ValoreMargineAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
				PercentualeMargineAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;

				ValoreMargineTerzoAnno = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).ValoreMargine;
				PercentualeMargineTerzoAnno = StatisticaVenduto.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Margine;
			}
			else
			{
				ValoreMargineAnnoCorrente = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].ValoreMargine;
				PercentualeMargineAnnoCorrente = StatisticaVenduto.AnnoCorrente.Fatturato[_indiceMese].Margine;

				ValoreMargineAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].ValoreMargine;
				PercentualeMargineAnnoPrecedente = StatisticaVenduto.AnnoPrecedente.Fatturato[_indiceMese].Margine;

				ValoreMargineTerzoAnno = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].ValoreMargine;
				PercentualeMargineTerzoAnno = StatisticaVenduto.Anno2Precedente.Fatturato[_indiceMese].Margine;
			}
		}
		#endregion

		/// <summary>
		/// Entry point that reloads the cell. Example: (0, 3) shows month index 3 of the current
		/// year; (1, -1) shows the previous year over the month range. The order matters: the year
		/// index, month index and _isAnnoIntero must be stored before any setter runs, because
		/// every setter reads them.
		/// </summary>
		public void LoadDatiCellaGrafica(int indiceAnno, int indiceMese)
		{
			_indiceAnno = indiceAnno;
			_indiceMese = indiceMese;
			_isAnnoIntero = indiceMese == -1;

			// For indices 0 to 2 exactly one flag is true; for any other index all three are
			// false.
			IsVisualizzazioneAnnoCorrente = indiceAnno == 0;
			IsVisualizzazioneAnnoPrecedente = indiceAnno == 1;
			IsVisualizzazioneTerzoAnno = indiceAnno == 2;

			SetValoriVenduto_Standard();
			SetValoriVenduto_FullScreen();

			// Without IsMargine the margin properties are not touched and keep their earlier
			// values, which are zero if margins were never loaded.
			if (IsMargine)
			{
				SetValoriMargine_Standard();
				SetValoriMargine_FullScreen();
			}

			// An empty property name tells bound views that every property has changed.
			RaisePropertyChanged(string.Empty);
		}
	}
}
