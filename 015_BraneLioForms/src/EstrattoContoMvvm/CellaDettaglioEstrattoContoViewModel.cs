using Login.BraneLio.Entity;
using System.Globalization;

namespace BraneLio.Forms.EstrattoContoMvvm
{
    /// <summary>
    ///  Modello di vista che racchiude le informazioni della riga della partita del cliente nell Estratto Conto
    /// </summary>
    public class CellaDettaglioEstrattoContoViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Riga della partita del cliente nell Estratto Conto
        /// </summary>
        public RigaEstrattoConto RigaEstrattoConto { get; private set; }

        /// <summary>
        /// Backing fields for properties that raise PropertyChanged. Changing them after
        /// construction updates the bound cell.
        /// </summary>
        private bool _isSelected;

        private string _data;

        private string _causaleAnno;

        private string _documento;

        private string _numero;

        private string _scadenza;

        private string _importo;

        private string _numeroAnno;

        private string _totalePartita;

        private decimal _totalePartitaInt;

        private bool _isDettaglioPartita;

        private bool _isRaggruppatoPerTotalePartita = false;

        #region Property

        /// <summary>
        /// Booleano che indica se la vista è visibile oppure no
        /// </summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Booleano che indica se la riga è stata selezionata o meno
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Data della partita del cliente
        /// </summary>
        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Causale/Anno documento nella visualizzazione documenti
        /// </summary>
        public string CausaleAnno
        {
            get
            {
                return _causaleAnno;
            }
            set
            {
                _causaleAnno = value;
                RaisePropertyChanged(nameof(CausaleAnno));
            }
        }

        /// <summary>
        /// Descrizione del movimento contabile
        /// </summary>
        public string Documento
        {
            get
            {
                return _documento;
            }
            set
            {
                _documento = value;
                RaisePropertyChanged(nameof(Documento));
            }
        }

        /// <summary>
        /// Numero partita attibuito al movimento
        /// </summary>
        public string Numero
        {
            get
            {
                return _numero;
            }
            set
            {
                _numero = value;
                RaisePropertyChanged(nameof(Numero));
            }
        }

        /// <summary>
        /// Data di scadenza del documento nella Fatturazione Attiva
        /// </summary>
        public string Scadenza
        {
            get
            {
                return _scadenza;
            }
            set
            {
                _scadenza = value;
                RaisePropertyChanged(nameof(Scadenza));
            }
        }

        /// <summary>
        /// Importo del documento
        /// </summary>
        public string Importo
        {
            get
            {
                return _importo;
            }
            set
            {
                _importo = value;
                RaisePropertyChanged(nameof(Importo));
            }
        }

        /// <summary>
        /// Causale/Anno documento nel Totale Partita
        /// </summary>
        public string NumeroAnno
        {
            get
            {
                return _numeroAnno;
            }
            set
            {
                _numeroAnno = value;
                RaisePropertyChanged(nameof(NumeroAnno));
            }
        }

        /// <summary>
        /// Totale della Partita
        /// </summary>
        public string TotalePartita
        {
            get
            {
                return _totalePartita;
            }
            set
            {
                _totalePartita = value;
                RaisePropertyChanged(nameof(TotalePartita));
            }
        }

        /// <summary>
        /// Totale partita 
        /// </summary>
        public decimal TotalePartitaInt
        {
            get
            {
                return _totalePartitaInt;
            }
            set
            {
                _totalePartitaInt = value;

                // Raises a change only for TotalePartitaInt; TotalePartita is not reformatted when
                // this value is set.
                RaisePropertyChanged(nameof(TotalePartitaInt));
            }
        }

        /// <summary>
        /// Booleano che indica se rappresenta una riga del dettaglio della partita
        /// </summary>
        public bool IsDettaglioPartita
        {
            get
            {
                return _isDettaglioPartita;
            }
            set
            {
                _isDettaglioPartita = value;
                RaisePropertyChanged(nameof(IsDettaglioPartita));
            }
        }

        /// <summary>
        /// Booleano che indica se rappresenta il totale della partita
        /// </summary>
        public bool IsRaggruppatoPerTotalePartita
        {
            get
            {
                return _isRaggruppatoPerTotalePartita;
            }
            set
            {
                _isRaggruppatoPerTotalePartita = value;
                RaisePropertyChanged(nameof(IsRaggruppatoPerTotalePartita));
            }
        }
        #endregion Property

        #region Costruttore

        /// <summary>
        /// Costruttore del modello di vista <see cref="CellaDettaglioEstrattoContoViewModel"/>
        /// </summary>
        /// <param name="rigaEstrattoConto">La riga dell'estratto conto</param>
        public CellaDettaglioEstrattoContoViewModel(RigaEstrattoConto rigaEstrattoConto)
        {
            RigaEstrattoConto = rigaEstrattoConto;

            // The constructor fills every display property at once, so the row must already carry
            // its final TipoVisualizzazione. The fields are not refreshed later unless this method
            // is called again.
            SetDatiDettaglioEstrattoContoCliente();
        }

        #endregion Costruttore

        #region Metodi_Pubblici

        /// <summary>
        /// Metodo che va a preparare i dati di DatiDettaglioEstrattoContoCliente in base al tipo di visualizzazione
        /// </summary>
        public void SetDatiDettaglioEstrattoContoCliente()
        {
            // TipoVisualizzazione is stored as an int and compared against the enum's numeric
            // values. Only Dettaglio and AggregataPerPartita produce display data; any other value
            // leaves every property at its default.
            if (RigaEstrattoConto.TipoVisualizzazione == (int)EnumTipoVisualizzazioneEstrattoConto.Dettaglio)
            {
                IsDettaglioPartita = true;
                IsRaggruppatoPerTotalePartita = false;

                // A detail row must have a registration date, because reading .Value on an empty
                // nullable throws. The date is formatted with a fixed two-digit-year pattern, for
                // example 05/03/24.
                Data = RigaEstrattoConto.DataRegistrazioneMovimentoContabile.Value.ToString("dd/MM/yy");

                // The year is shown only when it has exactly four digits. Without a suffix it is
                // cut to its last two digits (2024 gives "24"); with suffix "A" it becomes
                // "A-2024".
                if (RigaEstrattoConto.AnnoPartita.ToString().Length == 4)
                {
                    if (string.IsNullOrEmpty(RigaEstrattoConto.SuffissoPartita))
                        CausaleAnno = RigaEstrattoConto.AnnoPartita.ToString().Substring(2);
                    else
                        CausaleAnno = RigaEstrattoConto.SuffissoPartita + "-" + RigaEstrattoConto.AnnoPartita.ToString();
                }
                else
                {
                    // For a year of any other length, CausaleAnno stays as it was, and the year on
                    // the shared entity row is overwritten with 0. Anything that reads AnnoPartita
                    // afterwards sees 0.
                    RigaEstrattoConto.AnnoPartita = 0;
                }

                Documento = RigaEstrattoConto.DescrizioneMovimentoContabile;

                Numero = RigaEstrattoConto.NumeroPartita.ToString();

                // A missing due date is shown as an empty string instead of null, so the cell
                // always has text to bind.
                if (RigaEstrattoConto.DataScadenza.HasValue)
                    Scadenza = RigaEstrattoConto.DataScadenza.Value.ToString("dd/MM/yy");
                else
                    Scadenza = "";

                var importo = RigaEstrattoConto.Ammontare;

                // N2 gives two decimals with group separators in the current culture. For example,
                // 1234.5 becomes "1,234.50" in en-US and "1.234,50" in it-IT.
                Importo = importo.ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
            }
            else if (RigaEstrattoConto.TipoVisualizzazione == (int)EnumTipoVisualizzazioneEstrattoConto.AggregataPerPartita)
            {
                // The two flags are always set as opposites, so the cell template can switch
                // between the detail layout and the total layout.
                IsDettaglioPartita = false;
                IsRaggruppatoPerTotalePartita = true;

                if (RigaEstrattoConto != null)
                {
                    // The numeric total is kept next to its formatted text, so code can compute or
                    // sort on the decimal without parsing the display string.
                    TotalePartitaInt = RigaEstrattoConto.Ammontare;
                    TotalePartita = TotalePartitaInt.ToString("N2", CultureInfo.CurrentCulture);
                }

                if (string.IsNullOrEmpty(RigaEstrattoConto.SuffissoPartita))
                {
                    // The label has the form "Totale Partita - number / year", for example "Totale
                    // Partita - 15 / 2024". The year is printed in full here, not cut to two
                    // digits.
                    NumeroAnno = "Totale Partita - " +
                             RigaEstrattoConto.NumeroPartita.ToString() + " / " + RigaEstrattoConto.AnnoPartita.ToString();
                }
                else
                {
                    NumeroAnno = "Totale Partita - " +
                             RigaEstrattoConto.NumeroPartita.ToString() + " / " + RigaEstrattoConto.AnnoPartita.ToString();
                }
            }
            else
            {
                return;
            }

            return;
        }

        #endregion Metodi_Pubblici
    }
}
