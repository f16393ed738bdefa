/*
 * A list-cell view model that turns one statement-of-account row (RigaEstrattoConto) into display
 * strings for a Xamarin.Forms cell, raising PropertyChanged for each bound value. The constructor
 * stores the view ID and the row, then runs SetDatiDettaglioEstrattoContoCliente. That method
 * fills either the detail fields or the total fields, depending on the row's TipoVisualizzazione.
 * The two bool flags tell the cell which layout to show. Labels come from TranslateHelper keyed by
 * the view ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Login.BraneLio.Entity;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public class DettaglioEstrattoContoClienteCellModel : INotifyPropertyChanged
    {
        #region Proprietà
        public RigaEstrattoConto rigaEstrattoConto { get; set; }
        public int TipoVisualizzazione;
        public List<FieldGUI> listaCampiDinamici;
        #endregion
        #region Campi
        /// <summary>
        /// Key passed to TranslateHelper.GetLabel to look up the localized total label for this
        /// view.
        /// </summary>
        private string _IDView;
        public string _Data;
        public string _CausaleAnno;
        public string _Documento;
        public string _Numero;
        public string _Scadenza;
        public string _Importo;
        public decimal _ImportoInt;
        public string _NumeroAnno;
        public decimal _TotalePartitaInt;
        public string _TotalePartita;
        public bool _isDettaglioPartita;
        public bool _isRaggruppatoPerTotalePartita;
        #endregion

        #region Costruttori
        /// <summary>
        /// Order matters: _IDView is assigned before the fill because the Saldo branch reads it,
        /// and rigaEstrattoConto must be non-null because the fill dereferences it at once.
        /// listaCampiDinamici is assigned after the fill, so it is still null while the fill runs.
        /// </summary>
        public DettaglioEstrattoContoClienteCellModel(string IDView, RigaEstrattoConto rigaEstrattoConto, List<FieldGUI> listaCampi)
        {
            _IDView = IDView;
            this.rigaEstrattoConto = rigaEstrattoConto;
            SetDatiDettaglioEstrattoContoCliente();
            listaCampiDinamici = listaCampi;
        }
        #endregion

        #region CustomSetter
        public string Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        public string CausaleAnno
        {
            get { return _CausaleAnno; }
            set
            {
                _CausaleAnno = value;
                OnPropertyChanged("CausaleAnno");
            }
        }

        public string Documento
        {
            get { return _Documento; }
            set
            {
                _Documento = value;
                OnPropertyChanged("Documento");
            }
        }

        public string Numero
        {
            get { return _Numero; }
            set
            {
                _Numero = value;
                OnPropertyChanged("Numero");
            }
        }

        public string Scadenza
        {
            get { return _Scadenza; }
            set
            {
                _Scadenza = value;
                OnPropertyChanged("Scadenza");
            }
        }

        public string Importo
        {
            get { return _Importo; }
            set
            {
                _Importo = value;
                OnPropertyChanged("Importo");
            }
        }

        public decimal ImportoInt
        {
            get { return _ImportoInt; }
            set
            {
                _ImportoInt = value;
                OnPropertyChanged("ImportoInt");
            }
        }

        public string NumeroAnno
        {
            get { return _NumeroAnno; }
            set
            {
                _NumeroAnno = value;
                OnPropertyChanged("NumeroAnno");
            }
        }

        public decimal TotalePartitaInt
        {
            get { return _TotalePartitaInt; }
            set
            {
                _TotalePartitaInt = value;
                OnPropertyChanged("TotalePartitaInt");
            }
        }

        public string TotalePartita
        {
            get { return _TotalePartita; }
            set
            {
                _TotalePartita = value;
                OnPropertyChanged("TotalePartita");
            }
        }

        public bool isDettaglioPartita
        {
            get { return _isDettaglioPartita; }
            set
            {
                _isDettaglioPartita = value;
                OnPropertyChanged("isDettaglioPartita");
            }
        }

        public bool isRaggruppatoPerTotalePartita
        {
            get { return _isRaggruppatoPerTotalePartita; }
            set
            {
                _isRaggruppatoPerTotalePartita = value;
                OnPropertyChanged("isRaggruppatoPerTotalePartita");
            }
        }

        /// <summary>
        /// Read-only and recomputed on every get. It has no setter, so it never raises
        /// PropertyChanged.
        /// </summary>
        public string lbTotalePartita
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbTotalePartita"); }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// The two checks are independent ifs. A row whose TipoVisualizzazione is neither Riga nor
        /// Saldo leaves every field at its default: null strings, zero amounts and both flags
        /// false. Every assignment goes through a setter, so each one raises PropertyChanged.
        /// </summary>
        public void SetDatiDettaglioEstrattoContoCliente()
        {
            if (rigaEstrattoConto.TipoVisualizzazione == (int)EnumTipoVisualizzazioneEC.Riga)
            {
                isDettaglioPartita = true;
                isRaggruppatoPerTotalePartita = false;

                // Assumes the registration date is present, since .Value on an empty nullable
                // throws InvalidOperationException. The format gives a two-digit day, month and
                // year.
                Data = rigaEstrattoConto.DataRegistrazioneMovimentoContabile.Value.ToString("dd/MM/yy");
                // A four-digit year is shown either as its last two digits or behind the suffix.
                // For example, 2019 with no suffix gives "19", and 2019 with suffix "B" gives
                // "B-2019".
                if (rigaEstrattoConto.AnnoPartita.ToString().Length == 4)
                {
                    if (String.IsNullOrEmpty(rigaEstrattoConto.SuffissoPartita))
                    {
                        CausaleAnno = rigaEstrattoConto.AnnoPartita.ToString().Substring(2);
                    }
                    else
                    {
                        CausaleAnno = rigaEstrattoConto.SuffissoPartita + "-" + rigaEstrattoConto.AnnoPartita.ToString();

                    }
                }
                else
                {
                    // Any other length writes 0 back into the row object itself, so the caller's
                    // entity changes too. CausaleAnno stays null in this case.
                    rigaEstrattoConto.AnnoPartita = 0;
                }
                Documento = rigaEstrattoConto.DescrizioneMovimentoContabile;
                Numero = rigaEstrattoConto.NumeroPartita.ToString();
                // A missing due date shows as an empty string instead of null.
                if (rigaEstrattoConto.DataScadenza.HasValue)
                {
                    Scadenza = rigaEstrattoConto.DataScadenza.Value.ToString("dd/MM/yy");
                }
                else
                {
                    Scadenza = "";
                }
                // The raw decimal is kept alongside the formatted text. "N2" uses the device
                // culture, so 1234.5 becomes "1,234.50" in en-US or "1.234,50" in it-IT.
                ImportoInt = rigaEstrattoConto.Ammontare;
                Importo = ImportoInt.ToString("N2", CultureInfo.CurrentCulture);
            }
            // Saldo rows show only the partita total and the number/year caption, not the movement
            // details.
            if (rigaEstrattoConto.TipoVisualizzazione == (int)EnumTipoVisualizzazioneEC.Saldo)
            {
                isDettaglioPartita = false;
                isRaggruppatoPerTotalePartita = true;
                if (rigaEstrattoConto != null)
                {
                    TotalePartitaInt = rigaEstrattoConto.Ammontare;
                    // Same two-decimal, culture-dependent format as Importo.
                    TotalePartita = TotalePartitaInt.ToString("N2", CultureInfo.CurrentCulture);
                }
                if (String.IsNullOrEmpty(rigaEstrattoConto.SuffissoPartita))
                {
                    // Concatenation converts the numbers with default formatting. For example,
                    // number 15 and year 2019 give the label followed by " - 15 / 2019".
                    NumeroAnno = TranslateHelper.GetLabel(_IDView, "lbTotalePartita") + " - " + rigaEstrattoConto.NumeroPartita + " / " + rigaEstrattoConto.AnnoPartita;
                }
                else
                {
                    NumeroAnno = TranslateHelper.GetLabel(_IDView, "lbTotalePartita") + " - " + rigaEstrattoConto.NumeroPartita + " / " + rigaEstrattoConto.AnnoPartita;

                }
            }
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would fill the name automatically, but every setter here passes it
        /// explicitly. The null-conditional invoke makes raising the event harmless when no view
        /// has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
