/*
 * Holds one StatisticaVenduto and exposes, for binding, the saldato value, percentage and quantity
 * of an article for a chosen year, either for a single month or for the month range fixed at
 * construction. The constructor fixes the range, the unit and the third-year flag.
 * LoadDatiCellaGrafica must then be called to choose the year and month. That call fills both the
 * single-year properties and the per-year properties for all three years. Until then every numeric
 * property stays zero, and only IsSelectedAll raises a change notification.
 */
using System.Runtime.CompilerServices;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Saldato {
   public class CellaListaStatisticaSaldatoArticoliViewModel : GalaSoft.MvvmLight.ViewModelBase {
      #region ATTRIBUTI PER BINDING

      public Command ShowImgArticolo { get; set; }
      public StatisticaVenduto StatisticaSaldato { get; private set; }

      /// <summary>
      /// "KG" when the alternative unit is chosen, otherwise the article's own unit, matching which
      /// quantity field the full-screen values read.
      /// </summary>
      public string UnitaDiMisura { get; private set; }

      /// <summary>
      /// Also decides whether the previous-year percentage is shown, since that percentage compares
      /// against the third year.
      /// </summary>
      public bool IsAbilitatoTerzoAnno { get; private set; }

      private bool _isSelectedAll;
      public bool IsSelectedAll {
         get => _isSelectedAll;
         set {
            _isSelectedAll = value;
            RaisePropertyChanged(nameof(IsSelectedAll));
         }
      }

      public bool IsVisible { get; set; } = true;

      #endregion

      #region ATTRIBUTI PRIVATI

      /// <summary>
      /// The month range bounds are passed unchanged to ValoriTraMesi and the PercentualeTraMesi
      /// methods, and are used only when _isAnnoIntero is true.
      /// </summary>
      private readonly int _indiceMeseInizio;
      private readonly int _indiceMeseFine;
      /// <summary>
      /// Set by LoadDatiCellaGrafica: 0 is AnnoCorrente, 1 is AnnoPrecedente, 2 is Anno2Precedente.
      /// </summary>
      private int _indiceAnno;
      private int _indiceMese;
      private bool _isAnnoIntero;
      /// <summary>
      /// Selects QuantitaInUMAlternativa instead of Quantita for every quantity property.
      /// </summary>
      private readonly bool _isUMAlternativa;

      #endregion

      #region COSTRUTTORE

      public CellaListaStatisticaSaldatoArticoliViewModel(StatisticaVenduto statisticaSaldato, int indiceMeseInizio, int indiceMeseFine, bool isAbilitatoTerzoAnno, bool isUMAlternativa) {
         StatisticaSaldato = statisticaSaldato;
         _indiceMeseInizio = indiceMeseInizio;
         _indiceMeseFine = indiceMeseFine;
         IsAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
         _isUMAlternativa = isUMAlternativa;
         // For example, with isUMAlternativa false and UMArticolo "PZ", UnitaDiMisura is "PZ".
         UnitaDiMisura = _isUMAlternativa ? "KG" : StatisticaSaldato.UMArticolo;
      }

      #endregion

      #region METODI WIDGET

      /// <summary>
      /// Read from the current environment's parameters once, when the instance is created.
      /// </summary>
      public bool IsVisibleCodiceArticoloFornitore { get; private set; } = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna;

      public decimal ValoreSaldato { get; private set; }

      public decimal PercentualeSaldato { get; private set; }

      public bool IsVisibilePercentualeSaldato { get; private set; }

      /// <summary>
      /// Picks the single year given by _indiceAnno, taking either the month range or one Fatturato
      /// month. The percentage is computed only for years 0 and 1, each against the year before it.
      /// For index 2, PercentualeSaldato keeps whatever it held before, and any other index leaves
      /// both values untouched.
      /// </summary>
      private void SetValoriSaldato_Standard() {
         if (_isAnnoIntero) {
            switch (_indiceAnno) {
               case 0:
                  ValoreSaldato = StatisticaSaldato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
                  PercentualeSaldato = StatisticaSaldato.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);
                  break;
               case 1:
                  ValoreSaldato = StatisticaSaldato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
                  PercentualeSaldato = StatisticaSaldato.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);
                  break;
               case 2:
                  ValoreSaldato = StatisticaSaldato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
                  break;
            }
         } else {
            switch (_indiceAnno) {
               case 0:
                  // _indiceMese is used directly as an index into Fatturato, so it must be a valid
                  // position there.
                  ValoreSaldato = StatisticaSaldato.AnnoCorrente.Fatturato[_indiceMese].Valore;
                  PercentualeSaldato = StatisticaSaldato.PercentualeMeseAC_AP(_indiceMese);
                  break;
               case 1:
                  ValoreSaldato = StatisticaSaldato.AnnoPrecedente.Fatturato[_indiceMese].Valore;
                  PercentualeSaldato = StatisticaSaldato.PercentualeMeseAP_APP(_indiceMese);
                  break;
               case 2:
                  ValoreSaldato = StatisticaSaldato.Anno2Precedente.Fatturato[_indiceMese].Valore;
                  break;
            }
         }
         // Example: with _indiceAnno 1 and the third year disabled, the result is false, because
         // that percentage needs the third year's data. Year 2 is never shown with a percentage.
         IsVisibilePercentualeSaldato = _indiceAnno == 0 || (_indiceAnno == 1 && IsAbilitatoTerzoAnno);
      }

      public decimal ValoreSaldatoAnnoCorrente { get; private set; }
      public decimal ValoreSaldatoAnnoPrecedente { get; private set; }
      public decimal ValoreSaldatoTerzoAnno { get; private set; }
      public decimal PercentualeSaldatoAnnoCorrente { get; private set; }
      public decimal PercentualeSaldatoAnnoPrecedente { get; private set; }

      public decimal QuantitaAnnoCorrente { get; private set; }
      public decimal QuantitaAnnoPrecedente { get; private set; }
      public decimal QuantitaTerzoAnno { get; private set; }

      public bool IsVisualizzazioneAnnoCorrente { get; private set; }
      public bool IsVisualizzazioneAnnoPrecedente { get; private set; }
      public bool IsVisualizzazioneTerzoAnno { get; private set; }

      /// <summary>
      /// Fills all three years at once, whatever _indiceAnno is, so a full-screen view can show
      /// them side by side. There is no percentage for the third year.
      /// </summary>
      private void SetValoriSaldato_FullScreen() {
         if (_isAnnoIntero) {
            ValoreSaldatoAnnoCorrente = StatisticaSaldato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            QuantitaAnnoCorrente = _isUMAlternativa ? StatisticaSaldato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa
                                                    : StatisticaSaldato.AnnoCorrente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;
            PercentualeSaldatoAnnoCorrente = StatisticaSaldato.PercentualeTraMesiAC_AP(_indiceMeseInizio, _indiceMeseFine);

            ValoreSaldatoAnnoPrecedente = StatisticaSaldato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            QuantitaAnnoPrecedente = _isUMAlternativa ? StatisticaSaldato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa
                                                      : StatisticaSaldato.AnnoPrecedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;
            PercentualeSaldatoAnnoPrecedente = StatisticaSaldato.PercentualeTraMesiAP_APP(_indiceMeseInizio, _indiceMeseFine);

            ValoreSaldatoTerzoAnno = StatisticaSaldato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Valore;
            QuantitaTerzoAnno = _isUMAlternativa ? StatisticaSaldato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).QuantitaInUMAlternativa
                                                 : StatisticaSaldato.Anno2Precedente.ValoriTraMesi(_indiceMeseInizio, _indiceMeseFine).Quantita;
         } else {
            ValoreSaldatoAnnoCorrente = StatisticaSaldato.AnnoCorrente.Fatturato[_indiceMese].Valore;
            QuantitaAnnoCorrente = _isUMAlternativa ? StatisticaSaldato.AnnoCorrente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaSaldato.AnnoCorrente.Fatturato[_indiceMese].Quantita;
            PercentualeSaldatoAnnoCorrente = StatisticaSaldato.PercentualeMeseAC_AP(_indiceMese);

            ValoreSaldatoAnnoPrecedente = StatisticaSaldato.AnnoPrecedente.Fatturato[_indiceMese].Valore;
            QuantitaAnnoPrecedente = _isUMAlternativa ? StatisticaSaldato.AnnoPrecedente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaSaldato.AnnoPrecedente.Fatturato[_indiceMese].Quantita;
            PercentualeSaldatoAnnoPrecedente = StatisticaSaldato.PercentualeMeseAP_APP(_indiceMese);

            ValoreSaldatoTerzoAnno = StatisticaSaldato.Anno2Precedente.Fatturato[_indiceMese].Valore;
            QuantitaTerzoAnno = _isUMAlternativa ? StatisticaSaldato.Anno2Precedente.Fatturato[_indiceMese].QuantitaInUMAlternativa : StatisticaSaldato.Anno2Precedente.Fatturato[_indiceMese].Quantita;

         }
      }

      #endregion

      /// <summary>
      /// Both setters run on every call, so the standard and full-screen properties always reflect
      /// the same year and month.
      /// </summary>
      public void LoadDatiCellaGrafica(int indiceAnno, int indiceMese) {
         _indiceAnno = indiceAnno;
         _indiceMese = indiceMese;
         // Passing -1 switches to the month-range mode. Any other value is treated as one month's
         // index.
         _isAnnoIntero = indiceMese == -1;
         // Exactly one of these three flags is true for indices 0 to 2, and none for any other
         // value.
         IsVisualizzazioneAnnoCorrente = indiceAnno == 0;
         IsVisualizzazioneAnnoPrecedente = indiceAnno == 1;
         IsVisualizzazioneTerzoAnno = indiceAnno == 2;
         SetValoriSaldato_Standard();
         SetValoriSaldato_FullScreen();
      }

      public string Codice => StatisticaSaldato.CodiceArticolo;
      public string Descrizione => StatisticaSaldato.DescrizioneArticolo;
      /// <summary>
      /// Reads the full-screen quantities, so it depends on SetValoriSaldato_FullScreen having run.
      /// Example: _indiceAnno 1 gives QuantitaAnnoPrecedente, and any value other than 0 or 1 falls
      /// to QuantitaTerzoAnno.
      /// </summary>
      public decimal Quantita => _indiceAnno == 0 ? QuantitaAnnoCorrente : _indiceAnno == 1 ? QuantitaAnnoPrecedente : QuantitaTerzoAnno;
   }
}
