/*
 * Backs one cell of a list that spreads the current incasso over Scadenza records. The constructor
 * chosen and the Scadenza's TipoVisualizzazione decide whether the cell is a header, a document
 * detail row, a group end or an acconto row. The Scadenza constructor computes the amount still
 * open for this incasso by subtracting what other incassi already booked. Detail rows also get the
 * amount booked by this incasso, a selection flag and colors. SetImportoIncasso later changes that
 * amount, writes it into the shared Scadenza and reapplies the same selection and color rule.
 */
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using Login.BraneLio;
using System.Linq;

namespace BraneLio.Forms.StatoEconomico.Scadenziario.Incassi
{
    public class CellGestioneIncassoViewModel : ViewModelBase
    {
        #region Property

        #region Comandi

        /// <summary>
        /// The commands are settable and never assigned here, so whoever creates the cell must set
        /// them before the view binds.
        /// </summary>
        public Command CheckedAccontoCommand { get; set; }

        public Command SetCheckedAllCommand { get; set; }

        public Command SetsDocumentSelectedCommand { get; set; }

        #endregion

        #region Proprietà

        /// <summary>
        /// Splits IncassiXScadenza into entries of the current incasso (equal id) and entries of
        /// other incassi (different id).
        /// </summary>
        private readonly int _idIncasso;

        #region Tipo di cella

        /// <summary>
        /// A TipoVisualizzazione matching none of the three values leaves every cell-type flag
        /// false.
        /// </summary>
        public bool IsCellaTotaleScadenza { get; private set; }

        public bool IsCellaDettaglioDocumento { get; private set; }

        public bool IsCellaAcconto { get; private set; }

        public bool IsFineRiga { get; private set; }

        #endregion

        #region 
        /// <summary>
        /// Stays null for cells built with the acconto constructor.
        /// </summary>
        public Scadenza Scadenza { get; private set; }

        /// <summary>
        /// Only set for header cells; null otherwise.
        /// </summary>
        public string IconTypeScadenza { get; private set; }

        /// <summary>
        /// Only set for detail cells.
        /// </summary>
        public ChiaveDocumento ChiaveDocumento { get; private set; }

        public string LabelChiaveDocumento { get; private set; }
        #endregion

        #region Scadenza e importo

        private decimal _importoScadenza;
        /// <summary>
        /// Holds the Scadenza amount minus whatever incassi other than the current one have already
        /// covered.
        /// </summary>
        public decimal ImportoScadenza
        {
            get => _importoScadenza;
            set
            {
                _importoScadenza = value;
                RaisePropertyChanged(nameof(ImportoScadenza));
            }
        }

        private decimal _importoIncasso;
        public decimal ImportoIncasso
        {
            get => _importoIncasso;
            set
            {
                _importoIncasso = value;
                RaisePropertyChanged(nameof(ImportoIncasso));
            }
        }

        #endregion

        #region Controlli

        private bool _isCheckedAllDocument;
        /// <summary>
        /// Raises a change notification only when the value actually changes; nothing in this class
        /// sets it.
        /// </summary>
        public bool IsCheckedAllDocument
        {
            get => _isCheckedAllDocument;
            set
            {
                if (_isCheckedAllDocument != value)
                {
                    _isCheckedAllDocument = value;

                    RaisePropertyChanged(nameof(IsCheckedAllDocument));
                }
            }
        }

        private bool _isDocumentSelected;
        public bool IsDocumentSelected
        {
            get => _isDocumentSelected;
            set
            {
                if (_isDocumentSelected != value)
                {
                    _isDocumentSelected = value;

                    RaisePropertyChanged(nameof(IsDocumentSelected));
                }
            }
        }

        private Color _textColorImportoIncasso;
        public Color TextColorImportoIncasso
        {
            get => _textColorImportoIncasso;
            set
            {
                _textColorImportoIncasso = value;

                RaisePropertyChanged(nameof(TextColorImportoIncasso));
            }
        }

        private Color _backgroundColorImportoIncasso;
        public Color BackgroundColorImportoIncasso
        {
            get => _backgroundColorImportoIncasso;
            set
            {
                _backgroundColorImportoIncasso = value;

                RaisePropertyChanged(nameof(BackgroundColorImportoIncasso));
            }
        }

        public void SetImportoIncasso(decimal nuovoImporto)
        {
            ImportoIncasso = nuovoImporto;
            // Writes the value back into the shared Scadenza object, so other holders of that
            // object see the new amount.
            Scadenza.ImportoIncassato = nuovoImporto;
            IsDocumentSelected = ImportoIncasso != decimal.Zero;

            if (ImportoIncasso < decimal.Zero)
            {
                TextColorImportoIncasso = Color.White;
                BackgroundColorImportoIncasso = Color.Red;
            }
            else
            {
                TextColorImportoIncasso = Color.Black;
                // Uses exact decimal equality, so only a full match of the open amount turns
                // green.
                BackgroundColorImportoIncasso = ImportoIncasso == ImportoScadenza ? Color.LimeGreen : Color.Yellow;
            }
        }
        #endregion

        #region Acconto

        private decimal _importoAcconto;
        public decimal ImportoAcconto
        {
            get => _importoAcconto;
            set
            {
                _importoAcconto = value;

                RaisePropertyChanged(nameof(ImportoAcconto));
            }
        }

        private bool _isVisibleCheckAcconto;
        /// <summary>
        /// Hidden when the acconto constructor receives isBloccoTotaleIncasso as true.
        /// </summary>
        public bool IsVisibleCheckAcconto
        {
            get => _isVisibleCheckAcconto;
            set
            {
                _isVisibleCheckAcconto = value;

                RaisePropertyChanged(nameof(IsVisibleCheckAcconto));
            }
        }
        #endregion
        #endregion

        #endregion

        #region Costruttore

        public CellGestioneIncassoViewModel(Scadenza scadenza, int idIncasso)
        {
            Scadenza = scadenza;
            _idIncasso = idIncasso;

            IsCellaTotaleScadenza = Scadenza.TipoVisualizzazione == (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TESTATA;
            IsCellaDettaglioDocumento = Scadenza.TipoVisualizzazione == (int)TipoVisualizzazioneIncassiDetail.ELEMENTO;
            IsCellaAcconto = false;
            IsFineRiga = Scadenza.TipoVisualizzazione == (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TOTALE;

            if (IsCellaTotaleScadenza)
            {
                // With ImportoScadenza 500 and entries of 200 under id 7 and 100 under id 9,
                // current id 9 gives 300. A null IncassiXScadenza subtracts zero.
                ImportoScadenza = Scadenza.ImportoScadenza - (Scadenza.IncassiXScadenza?.Where(i => i.IdIncasso != _idIncasso).Sum(i => i.Importo) ?? decimal.Zero);
                // A due date of today still counts as not overdue, because the comparison uses
                // today's date, not the current time.
                IconTypeScadenza = Scadenza.DataScadenza >= System.DateTime.Today ? "ball_green_300.png" : "ball_red_300.png";
            }

            if (IsCellaDettaglioDocumento)
            {
                ChiaveDocumento = new ChiaveDocumento(Scadenza.CodiceFattura, Scadenza.AnnoFattura, Scadenza.NumeroFattura);
                // When the parameter is enabled the label is CodiceFattura alone, which is null if
                // CodiceFattura is null; otherwise it is the ChiaveDocumento text.
                LabelChiaveDocumento = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno ? Scadenza.CodiceFattura?.ToString() : ChiaveDocumento.ToString();
                // In the example above this yields 100, the sum of entries booked under the
                // current incasso.
                ImportoIncasso = Scadenza.IncassiXScadenza?.Where(i => i.IdIncasso == _idIncasso).Sum(i => i.Importo) ?? decimal.Zero;
                ImportoScadenza = Scadenza.ImportoScadenza - (Scadenza.IncassiXScadenza?.Where(i => i.IdIncasso != _idIncasso).Sum(i => i.Importo) ?? decimal.Zero);
                IsDocumentSelected = ImportoIncasso != decimal.Zero;

                // Repeats the color rule of SetImportoIncasso; a change to one must be mirrored in
                // the other.
                if (ImportoIncasso < decimal.Zero)
                {
                    TextColorImportoIncasso = Color.White;
                    BackgroundColorImportoIncasso = Color.Red;
                }
                else
                {
                    TextColorImportoIncasso = Color.Black;
                    BackgroundColorImportoIncasso = ImportoIncasso == ImportoScadenza ? Color.LimeGreen : Color.Yellow;
                }
            }
        }

        /// <summary>
        /// Builds an acconto cell with no Scadenza, so ImportoScadenza and ImportoIncasso stay
        /// zero.
        /// </summary>
        public CellGestioneIncassoViewModel(decimal valoreAcconto, bool isBloccoTotaleIncasso, int idIncasso)
        {
            ImportoAcconto = valoreAcconto;
            IsVisibleCheckAcconto = !isBloccoTotaleIncasso;
            _idIncasso = idIncasso;

            IsCellaTotaleScadenza = false;
            IsCellaDettaglioDocumento = false;
            IsCellaAcconto = true;
            IsFineRiga = false;
        }

        #endregion
    }
}
