/*
 * Drives a popup form for entering a new article: code, description, supplier, brand, purchase and
 * sale prices, unit of measure, quantity and a free extra description. On construction, LoadDati
 * reads per-field settings that decide which fields are enabled or required, loads the brand and
 * unit lists, and fills the fields from an existing row when one is given. Each label setter
 * re-validates its own field and then calls ControlloVisibilityConferma, which recomputes
 * IsConfermaVisible from every field. The brand and unit pickers open a
 * ListaGenericaPopUpViewModel through PopUpManager and map the chosen code back to the loaded
 * entity. GetNuovoArticolo and GetDescrizioneAggiuntiva turn the final state back into entity
 * objects.
 */
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.PopUpMvvm
{
    public class NuovoArticoloPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Brands loaded by LoadDati; stays null when the brand setting disables the field, so
        /// every use goes through the null-conditional operator.
        /// </summary>
        private List<MarcaArticolo> _marcaCollection;
        /// <summary>
        /// Units of measure, always loaded by LoadDati; used both for the picker list and to match
        /// a row's UM code.
        /// </summary>
        private List<UnitaDiMisura> _unitaMisuraCollection;

        /// <summary>
        /// The size is applied before LoadDati runs. The commands are created afterwards because
        /// LoadDati never invokes them directly.
        /// </summary>
        public NuovoArticoloPopUpViewModel(RigaNuovoArticolo rigaNuovoArticolo, decimal quantitaImputata, List<RigaDescrizioneAggiuntiva> descrizioneAggiuntiva, int width = 550, int height = 550) :
            base()
        {
            HeightRequest = height;
            WidthRequest = width;

            LoadDati(rigaNuovoArticolo, quantitaImputata, descrizioneAggiuntiva);

            SetMarcaCommand = new Command(SetMarca);
            SetUnitaMisuraCommand = new Command(SetUnitaMisura);
        }

        #region PROPRIETA'
        #region CONFERMA
        private bool _isConfermaVisible;
        /// <summary>
        /// Bound to the confirm button's visibility; only ControlloVisibilityConferma assigns it.
        /// </summary>
        public bool IsConfermaVisible
        {
            get { return _isConfermaVisible; }
            set
            {
                _isConfermaVisible = value;
                RaisePropertyChanged(nameof(IsConfermaVisible));
            }
        }
        #endregion

        #region CAMPO NOTE
        /// <summary>
        /// Read from the settings on every get and never raised, so a change to the setting is seen
        /// only when the view reads the property again.
        /// </summary>
        public bool IsAbilitatoCampoNote
        {
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsVisibileCampoNotePopUpNuovoArticolo; }
        }
        #endregion

        #region CODICE
        public bool IsAbilitatoCodice { get; private set; }
        public bool IsObbligatorioCodice { get; private set; }

        public string PlaceholderCodice { get; private set; }

        private string _labelCodice;
        /// <summary>
        /// Typed article code. The error flag is updated before the confirm check because
        /// ControlloVisibilityConferma reads IsErroreCodice.
        /// </summary>
        public string LabelCodice
        {
            get { return _labelCodice; }
            set
            {
                _labelCodice = value;
                RaisePropertyChanged(nameof(LabelCodice));

                if (string.IsNullOrEmpty(_labelCodice))
                {
                    IsErroreCodice = false;
                }
                else
                {
                    // An empty code is never an error. A non-empty code is an error when an
                    // article is found for it and Utility.IsCodiceValorizzato accepts that
                    // article's CodiceInterno.
                    var articolo = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodice(_labelCodice);
                    IsErroreCodice = articolo != null && Utility.IsCodiceValorizzato(articolo.CodiceInterno);
                }

                ControlloVisibilityConferma();
            }
        }

        private bool _isErroreCodice;
        public bool IsErroreCodice
        {
            get { return _isErroreCodice; }
            set
            {
                _isErroreCodice = value;
                RaisePropertyChanged(nameof(IsErroreCodice));
            }
        }
        #endregion

        #region DESCRIZIONE
        public bool IsAbilitataDescrizione { get; private set; }
        public bool IsObbligatoriaDescrizione { get; private set; }

        public string PlaceholderDescrizione { get; private set; }

        private string _labelDescrizione;
        /// <summary>
        /// Description has no format check; it only takes part in the required-field check.
        /// </summary>
        public string LabelDescrizione
        {
            get { return _labelDescrizione; }
            set
            {
                _labelDescrizione = value;
                RaisePropertyChanged(nameof(LabelDescrizione));

                ControlloVisibilityConferma();
            }
        }
        #endregion

        #region FORNITORE
        public bool IsAbilitatoFornitore { get; private set; }
        public bool IsObbligatorioFornitore { get; private set; }

        public string PlaceholderFornitore { get; private set; }

        private string _labelFornitore;
        public string LabelFornitore
        {
            get { return _labelFornitore; }
            set
            {
                _labelFornitore = value;
                RaisePropertyChanged(nameof(LabelFornitore));

                ControlloVisibilityConferma();
            }
        }
        #endregion

        #region MARCA
        public Command SetMarcaCommand { get; private set; }  

        public bool IsAbilitataMarca { get; private set; }
        private bool _isObbligatoriaMarca;
        /// <summary>
        /// Besides its own name, this setter raises LabelMarca so the view refreshes the brand
        /// label together with its required state.
        /// </summary>
        public bool IsObbligatoriaMarca
        {
            get { return _isObbligatoriaMarca; }
            set
            {
                _isObbligatoriaMarca = value;
                RaisePropertyChanged(nameof(IsObbligatoriaMarca));
                RaisePropertyChanged(nameof(LabelMarca));
            }
        }

        private string _placeholderMarca;
        public string PlaceholderMarca
        {
            get { return _placeholderMarca; }
            set
            {
                _placeholderMarca = value;
                RaisePropertyChanged(nameof(PlaceholderMarca));
            }
        }

        private MarcaArticolo _marcaSelezionata;
        private string _labelMarca;
        public string LabelMarca
        {
            get { return _labelMarca; }
            set
            {
                _labelMarca = value;
                RaisePropertyChanged(nameof(LabelMarca));

                // After any assignment, a filled brand makes the required flag off, and an empty
                // brand restores it from the setting. It also re-raises LabelMarca for the view.
                if (!string.IsNullOrEmpty(_labelMarca))
                {
                    IsObbligatoriaMarca = false;
                }
                else
                {
                    IsObbligatoriaMarca = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestioneMarca == "VO";
                }

                ControlloVisibilityConferma();
            }
        }

        /// <summary>
        /// Opens the brand picker. The list is built from _marcaCollection as code/description
        /// pairs sorted by code, and is null when brands are disabled.
        /// </summary>
        private void SetMarca()
        {
            var label = TranslateHelper.GetLabel("NuovoArticoloPopUp.SelezioneMarca");
            var collectionMarcheSelezione = _marcaCollection?.Select(i => new CoppiaValori(i.Codice, i.Descrizione)).OrderBy(i => i.Codice).ToList();

            var popUpvVewModel = new ListaGenericaPopUpViewModel(label, collectionMarcheSelezione, width: 450, height: 500);
            PopUpManager.OpenPopUp(popUpvVewModel);
            popUpvVewModel.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            popUpvVewModel.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The picker returns only a code/description pair, so the full brand is looked up
                // again by code. Assigning LabelMarca then updates the required flag and the
                // confirm button.
                _marcaSelezionata = _marcaCollection?.FirstOrDefault(i => i.Codice == popUpvVewModel.ItemSelezionato.Codice);
                LabelMarca = _marcaSelezionata.Descrizione;
            });
        }
        #endregion

        #region PREZZO ACQUISTO
        public bool IsAbilitatoPrezzoAcquisto { get; private set; }
        public bool IsObbligatorioPrezzoAcquisto { get; private set; }

        public string PlaceholderPrezzoAcquisto { get; private set; }

        /// <summary>
        /// Purchase price as text. Empty text is never an error; any other text is an error unless
        /// decimal.TryParse accepts it under the current culture. For example, "12,50" passes under
        /// an Italian culture but not under an invariant one.
        /// </summary>
        private string _labelPrezzoAcquisto;
        public string LabelPrezzoAcquisto
        {
            get { return _labelPrezzoAcquisto; }
            set
            {
                _labelPrezzoAcquisto = value;
                RaisePropertyChanged(nameof(LabelPrezzoAcquisto));

                if (string.IsNullOrEmpty(_labelPrezzoAcquisto))
                {
                    IsErrorPrezzoAcquisto = false;
                }
                else
                {
                    IsErrorPrezzoAcquisto = !decimal.TryParse(_labelPrezzoAcquisto, out decimal _);
                }

                ControlloVisibilityConferma();
            }
        }

        private bool _isErrorPrezzoAcquisto;
        public bool IsErrorPrezzoAcquisto
        {
            get { return _isErrorPrezzoAcquisto; }
            set
            {
                _isErrorPrezzoAcquisto = value;
                RaisePropertyChanged(nameof(IsErrorPrezzoAcquisto));
            }
        }
        #endregion

        #region PREZZO VENDITA
        public bool IsAbilitatoPrezzoVendita { get; private set; }
        public bool IsObbligatorioPrezzoVendita { get; private set; }

        private bool _isCheckedPrezzoVendita;
        /// <summary>
        /// IsCheckedPrezzoVendita and IsNonImpostatoPrezzoVendita are kept as opposites. Each
        /// setter sets the other, and the equality guard stops the ping-pong. For example, setting
        /// this from false to true sets the other to false, which in turn sets this back to true;
        /// that value is unchanged, so the chain stops.
        /// </summary>
        public bool IsCheckedPrezzoVendita
        {
            get { return _isCheckedPrezzoVendita; }
            set
            {
                if (_isCheckedPrezzoVendita != value)
                {
                    _isCheckedPrezzoVendita = value;
                    RaisePropertyChanged(nameof(IsCheckedPrezzoVendita));

                    IsNonImpostatoPrezzoVendita = !_isCheckedPrezzoVendita;
                }
            }
        }

        private bool _isNonImpostatoPrezzoVendita;
        public bool IsNonImpostatoPrezzoVendita
        {
            get { return _isNonImpostatoPrezzoVendita; }
            set
            {
                if (_isNonImpostatoPrezzoVendita != value)
                {
                    _isNonImpostatoPrezzoVendita = value;
                    RaisePropertyChanged(nameof(IsNonImpostatoPrezzoVendita));

                    IsCheckedPrezzoVendita = !_isNonImpostatoPrezzoVendita;

                    // Choosing "not set" wipes the sale price text, which re-runs its validation
                    // and the confirm check through the LabelPrezzoVendita setter.
                    if (_isNonImpostatoPrezzoVendita)
                    {
                        LabelPrezzoVendita = string.Empty;
                    }
                }
            }
        }

        private string _labelPrezzoVendita;
        public string LabelPrezzoVendita
        {
            get { return _labelPrezzoVendita; }
            set
            {
                _labelPrezzoVendita = value;
                RaisePropertyChanged(nameof(LabelPrezzoVendita));

                if (string.IsNullOrEmpty(_labelPrezzoVendita))
                {
                    IsErrorPrezzoVendita = false;
                }
                else
                {
                    IsErrorPrezzoVendita = !decimal.TryParse(_labelPrezzoVendita, out decimal _);
                }

                ControlloVisibilityConferma();
            }
        }

        private bool _isErrorPrezzoVendita;
        public bool IsErrorPrezzoVendita
        {
            get { return _isErrorPrezzoVendita; }
            set
            {
                _isErrorPrezzoVendita = value;
                RaisePropertyChanged(nameof(IsErrorPrezzoVendita));
            }
        }
        #endregion

        #region UNITA DI MISURA
        public Command SetUnitaMisuraCommand { get; private set; }

        private bool _isCheckedUnitaMisura;
        /// <summary>
        /// Mirror pair with IsNonImpostatoUnitaMisura, using the same guarded ping-pong as the sale
        /// price. Checking the box also runs SetUnitaMisura, which opens the unit picker unless
        /// _isHandledCheck suppresses it.
        /// </summary>
        public bool IsCheckedUnitaMisura
        {
            get { return _isCheckedUnitaMisura; }
            set
            {
                if (_isCheckedUnitaMisura != value)
                {
                    _isCheckedUnitaMisura = value;
                    RaisePropertyChanged(nameof(IsCheckedUnitaMisura));

                    IsNonImpostatoUnitaMisura = !_isCheckedUnitaMisura;

                    if (_isCheckedUnitaMisura)
                    {
                        SetUnitaMisura();
                    }
                }
            }
        }

        private bool _isNonImpostatoUnitaMisura;
        public bool IsNonImpostatoUnitaMisura
        {
            get { return _isNonImpostatoUnitaMisura; }
            set
            {
                if (_isNonImpostatoUnitaMisura != value)
                {
                    _isNonImpostatoUnitaMisura = value;
                    RaisePropertyChanged(nameof(IsNonImpostatoUnitaMisura));

                    IsCheckedUnitaMisura = !_isNonImpostatoUnitaMisura;

                    // Clearing the unit drops the selected entity and blanks both the unit and the
                    // quantity. Blanking the quantity re-runs its decimal check with no unit,
                    // which passes for empty text.
                    if (_isNonImpostatoUnitaMisura)
                    {
                        _unitaDiMisuraSelezionata = null;
                        LabelUnitaMisura = string.Empty;
                        LabelQuantity = string.Empty;
                    }
                }
            }
        }

        public bool IsAbilitatoUnitaMisura { get; private set; }
        public bool IsObbligatorioUnitaMisura { get; private set; }

        private UnitaDiMisura _unitaDiMisuraSelezionata;
        private string _labelUnitaMisura;
        public string LabelUnitaMisura
        {
            get { return _labelUnitaMisura; }
            set
            {
                _labelUnitaMisura = value;
                RaisePropertyChanged(nameof(LabelUnitaMisura));

                ControlloVisibilityConferma();
            }
        }

        /// <summary>
        /// One-shot flag. LoadDati sets it just before checking the unit box for a prefilled unit,
        /// so the SetUnitaMisura call made by that setter skips the picker. The flag is then reset,
        /// so later checks by the user open the picker again.
        /// </summary>
        private bool _isHandledCheck;
        private void SetUnitaMisura()
        {
            if (!_isHandledCheck)
            {
                ListaGenericaPopUpViewModel popUpViewModel = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("NuovoArticoloPopUp.SelezionaUnitaDiMisura"), _unitaMisuraCollection.Select(i => new CoppiaValori(i.Codice, i.Descrizione)).OrderBy(i => i.Codice).ToList(), width: 450, height: 500);
                PopUpManager.OpenPopUp(popUpViewModel);
                popUpViewModel.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                popUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    // After mapping the picked code back to the unit, the quantity is re-validated
                    // because the allowed number of decimals depends on the unit's NrDecimali.
                    _unitaDiMisuraSelezionata = _unitaMisuraCollection.FirstOrDefault(i => i.Codice == popUpViewModel.ItemSelezionato.Codice);
                    LabelUnitaMisura = _unitaDiMisuraSelezionata.Descrizione;
                    SetErroreQuantitaInserita();
                });
            }
            else
            {
                _isHandledCheck = false;
            }
        }
        #endregion

        #region QUANTITA
        /// <summary>
        /// The quantity is validated before the confirm check because ControlloVisibilityConferma
        /// reads IsErrorQuantity.
        /// </summary>
        private string _labelQuantity;
        public string LabelQuantity
        {
            get { return _labelQuantity; }
            set
            {
                _labelQuantity = value;
                RaisePropertyChanged(nameof(LabelQuantity));

                SetErroreQuantitaInserita();
                ControlloVisibilityConferma();
            }
        }

        private bool _isErrorQuantity;
        public bool IsErrorQuantity
        {
            get { return _isErrorQuantity; }
            set
            {
                _isErrorQuantity = value;
                RaisePropertyChanged(nameof(IsErrorQuantity));
            }
        }

        /// <summary>
        /// Flags the quantity when the text is neither empty nor a decimal, or when it has more
        /// decimal places than the selected unit allows. With no unit selected, the limit is 0.
        /// </summary>
        private void SetErroreQuantitaInserita()
        {
            decimal qta = default(decimal);
            // On empty text, qta keeps its default of 0, which has scale 0, so empty always passes
            // the decimals check.
            bool _isNumerico = string.IsNullOrEmpty(LabelQuantity) || decimal.TryParse(LabelQuantity, out qta);
            // Reads the decimal's scale: bits 16 to 23 of the flags word from decimal.GetBits,
            // which is byte index 2 on little-endian platforms. Trailing zeros count, so "1.50"
            // has scale 2 while "1.5" has scale 1.
            int _nrDecimali = System.BitConverter.GetBytes(decimal.GetBits(qta)[3])[2];
            // Example: with a unit whose NrDecimali is 1, "2.5" passes and "2.50" fails. With no
            // unit, "3" passes and "3.0" fails.
            bool _isNrDecimaliValido = _nrDecimali <= (_unitaDiMisuraSelezionata?.NrDecimali ?? 0);

            IsErrorQuantity = !(_isNumerico && _isNrDecimaliValido);
        }
        #endregion

        #region DESCRIZIONE AGGIUNTIVA
        private string _labelDescrizioneAggiuntiva;
        public string LabelDescrizioneAggiuntiva
        {
            get { return _labelDescrizioneAggiuntiva; }
            set
            {
                _labelDescrizioneAggiuntiva = value;
                RaisePropertyChanged(nameof(LabelDescrizioneAggiuntiva));
            }
        }
        #endregion
        #endregion

        #region METODI
        #region PUBLIC
        /// <summary>
        /// Splits the extra description into rows of at most 50 characters, all of type "D", with
        /// IdRiga 10, 20, 30 and so on. Returns null when the text is null, empty or whitespace
        /// only.
        /// </summary>
        public List<RigaDescrizioneAggiuntiva> GetDescrizioneAggiuntiva()
        {
            List<RigaDescrizioneAggiuntiva> descrizioneAggiuntiva = null;

            if (!string.IsNullOrWhiteSpace(LabelDescrizioneAggiuntiva))
            {
                descrizioneAggiuntiva = new List<RigaDescrizioneAggiuntiva>();

                // Length = 50

                var numInt = LabelDescrizioneAggiuntiva.Length / 50;
                // Full 50-character chunks first. For 120 characters, numInt is 2, giving rows 10
                // and 20 with characters 0 to 49 and 50 to 99.
                for (int i = 0; i < numInt; ++i)
                {
                    var desc = new RigaDescrizioneAggiuntiva { IdRiga = (i + 1) * 10, Descrizione = LabelDescrizioneAggiuntiva.Substring(50 * i, 50), TipoDescrizioneAggiuntiva = "D" };
                    descrizioneAggiuntiva.Add(desc);
                }

                // The remainder becomes one last shorter row. For 120 characters, numDecimale is
                // 20, so row 30 holds the final 20 characters. For 30 characters there are no full
                // chunks, LastOrDefault is null, the sum is null, and the ?? gives 10.
                var numDecimale = LabelDescrizioneAggiuntiva.Length % 50;
                if (numDecimale != 0)
                {
                    var desc = new RigaDescrizioneAggiuntiva()
                    {
                        IdRiga = descrizioneAggiuntiva.LastOrDefault()?.IdRiga + 10 ?? 10,
                        Descrizione = LabelDescrizioneAggiuntiva.Substring(LabelDescrizioneAggiuntiva.Length - numDecimale, numDecimale),
                        TipoDescrizioneAggiuntiva = "D"
                    };
                    descrizioneAggiuntiva.Add(desc);
                }
            }

            return descrizioneAggiuntiva;
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Runs once from the constructor. All enable and required flags are set before any label
        /// is assigned, because every label setter runs ControlloVisibilityConferma, which reads
        /// those flags.
        /// </summary>
        private void LoadDati(RigaNuovoArticolo rigaNuovoArticolo, decimal quantitaImputata, List<RigaDescrizioneAggiuntiva> descrizioneAggiuntiva)
        {
            #region Codice
            // The same rule holds for each field: any setting value except "NV" enables the field,
            // and only "VO" makes it required and sets the "Obbligatorio" placeholder. Any other
            // value leaves the field enabled but optional.
            var gestioneCodice = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestioneCodiceArticolo;
            IsAbilitatoCodice = gestioneCodice != "NV";
            IsObbligatorioCodice = gestioneCodice == "VO";
            PlaceholderCodice = IsObbligatorioCodice ? "Obbligatorio" : string.Empty;
            #endregion

            #region Descrizione
            var gestioneDescrizione = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestioneDescrizione;
            IsAbilitataDescrizione = gestioneDescrizione != "NV";
            IsObbligatoriaDescrizione = gestioneDescrizione == "VO";
            PlaceholderDescrizione = IsObbligatoriaDescrizione ? "Obbligatorio" : string.Empty;
            #endregion

            #region Fornitore
            var gestioneFornitore = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestioneFornitore;
            IsAbilitatoFornitore = gestioneFornitore != "NV";
            IsObbligatorioFornitore = gestioneFornitore == "VO";
            PlaceholderFornitore = IsObbligatorioFornitore ? "Obbligatorio" : string.Empty;
            #endregion

            #region Marca
            var gestioneMarca = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestioneMarca;
            IsAbilitataMarca = gestioneMarca != "NV";
            // The brand's required flag set here can later be overridden by the LabelMarca setter,
            // which turns it off whenever a brand label is filled.
            IsObbligatoriaMarca = gestioneMarca == "VO";
            PlaceholderMarca = IsObbligatoriaMarca ? "Obbligatorio" : string.Empty;
            // The brand list is loaded only when brands are enabled, which is why it can be null.
            _marcaCollection = IsAbilitataMarca ? Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo() : null;
            #endregion

            #region Prezzo d'acquisto
            var gestionePrezzoAcquisto = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestionePrezzoAcquisto;
            IsAbilitatoPrezzoAcquisto = gestionePrezzoAcquisto != "NV";
            IsObbligatorioPrezzoAcquisto = gestionePrezzoAcquisto == "VO";
            PlaceholderPrezzoAcquisto = IsObbligatorioPrezzoAcquisto ? "Obbligatorio" : string.Empty;
            #endregion

            #region Prezzo vendita
            var gestionePrezzoVendita = Ambiente.ambienteCorrente.ParametriDAL.ArticoloNuovoGestionePrezzoVendita;
            IsAbilitatoPrezzoVendita = gestionePrezzoVendita != "NV";
            IsObbligatorioPrezzoVendita = gestionePrezzoVendita == "VO";
            #endregion

            #region Unita di misura
            _unitaMisuraCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetUnitaDiMisura(null);
            #endregion

            #region AUTO RIEMPIMENTO
            // Prefill path: copies the row into the labels through their setters, so each value is
            // validated as it is assigned.
            if (rigaNuovoArticolo != null)
            {
                LabelCodice = rigaNuovoArticolo.CodiceArticoloEsterno;
                LabelDescrizione = rigaNuovoArticolo.DescrizioneArticoloEsterna;
                LabelFornitore = rigaNuovoArticolo.DescrizioneFornitore;

                // The brand is looked up by code. When the code is not found or brands are
                // disabled, the label becomes null, and the brand's required flag follows the setting.
                _marcaSelezionata = _marcaCollection?.FirstOrDefault(i => i.Codice == rigaNuovoArticolo.CodiceMarca);
                LabelMarca = _marcaSelezionata?.Descrizione;

                LabelPrezzoAcquisto = rigaNuovoArticolo.PrezzoAcquisto.ToString();
                // The sale price text is set before the checkbox logic. When the price is zero and
                // the field is not required, IsNonImpostatoPrezzoVendita becomes true and clears
                // this text again. A price of 12.5 keeps the box checked and the text unchanged.
                LabelPrezzoVendita = rigaNuovoArticolo.PrezzoVendita.ToString();

                if (!IsObbligatorioPrezzoVendita)
                {
                    IsCheckedPrezzoVendita = rigaNuovoArticolo.PrezzoVendita != decimal.Zero;
                    IsNonImpostatoPrezzoVendita = !IsCheckedPrezzoVendita;
                }

                // The unit is matched by the row's UM code. When no unit matches, the label
                // becomes null and the box stays unchecked.
                _unitaDiMisuraSelezionata = _unitaMisuraCollection?.FirstOrDefault(i => i.Codice == rigaNuovoArticolo.UM);
                LabelUnitaMisura = _unitaDiMisuraSelezionata?.Descrizione;
                // The right-hand assignment runs first, so _isHandledCheck is already true when
                // the checkbox setter calls SetUnitaMisura, and the picker does not open during
                // construction.
                IsCheckedUnitaMisura = _isHandledCheck = _unitaDiMisuraSelezionata != null;
                IsNonImpostatoUnitaMisura = !IsCheckedUnitaMisura;

                if (IsCheckedUnitaMisura)
                {
                    // The field is assigned directly, bypassing the setter, so no quantity
                    // validation or confirm check runs on this value here.
                    _labelQuantity = quantitaImputata.ToString();
                }

                #region DESCRIZIONE AGGIUANTIVA
                if (descrizioneAggiuntiva != null)
                {
                    // Rejoins only the "D" rows with no separator, which is the text
                    // GetDescrizioneAggiuntiva splits back into 50-character rows.
                    _labelDescrizioneAggiuntiva = string.Join("", descrizioneAggiuntiva.Where(i => i.TipoDescrizioneAggiuntiva == "D").Select(i => i.Descrizione));
                }
                #endregion
            }
            else
            {
                // On a new instance both checkbox fields start false, so setting IsChecked to
                // false changes nothing. The IsNonImpostato = true assignment is the one that
                // takes effect and clears the matching label through its setter.
                if (!IsObbligatorioPrezzoVendita)
                {
                    IsCheckedPrezzoVendita = false;
                    IsNonImpostatoPrezzoVendita = true;
                }

                IsCheckedUnitaMisura = false;
                IsNonImpostatoUnitaMisura = true;
            }
            #endregion
        }

        /// <summary>
        /// The button shows only when every field passes. A field that is not required passes when
        /// empty; code and both prices must also carry no error flag.
        /// </summary>
        private void ControlloVisibilityConferma()
        {
            bool isValoreCodice = !IsErroreCodice && (IsObbligatorioCodice ? !string.IsNullOrWhiteSpace(LabelCodice) : true);
            bool isValoreDescrizione = IsObbligatoriaDescrizione ? !string.IsNullOrWhiteSpace(LabelDescrizione) : true;
            bool isValoreFornitore = IsObbligatorioFornitore ? !string.IsNullOrWhiteSpace(LabelFornitore) : true;
            bool isValoreMarca = IsObbligatoriaMarca ? !string.IsNullOrWhiteSpace(LabelMarca) : true;
            bool isValorePrezzoAcquisto = !IsErrorPrezzoAcquisto && (IsObbligatorioPrezzoAcquisto ? !string.IsNullOrWhiteSpace(LabelPrezzoAcquisto) : true);
            // The sale price needs text when it is required or its box is checked. For example,
            // with the box checked and the text empty, the button hides.
            bool isValorePrezzoVendita = !IsErrorPrezzoVendita && ((IsObbligatorioPrezzoVendita || IsCheckedPrezzoVendita) ? !string.IsNullOrWhiteSpace(LabelPrezzoVendita) : true);
            // Unit and quantity are demanded only while the unit box is checked. The quantity must
            // also be free of its error flag even when the box is unchecked.
            bool isValoreUnitaMisura = IsCheckedUnitaMisura ? !string.IsNullOrWhiteSpace(LabelUnitaMisura) : true;
            bool isValoreQuantita = !IsErrorQuantity && (IsCheckedUnitaMisura ? !string.IsNullOrWhiteSpace(LabelQuantity) : true);

            IsConfermaVisible = isValoreCodice && isValoreDescrizione && isValoreFornitore && isValoreMarca && isValorePrezzoAcquisto &&
                                isValorePrezzoVendita && isValoreUnitaMisura && isValoreQuantita;
        }
        #endregion

        #region PUBLIC
        /// <summary>
        /// Builds the result from the current labels. Brand and unit codes come from the selected
        /// entities, not from the label text, and are empty strings when nothing is selected.
        /// </summary>
        public RigaNuovoArticolo GetNuovoArticolo()
        {
            var rigaNuovoArticolo = new RigaNuovoArticolo()
            {
                CodiceArticoloEsterno = LabelCodice,
                DescrizioneArticoloEsterna = LabelDescrizione,
                DescrizioneFornitore = LabelFornitore,
                CodiceMarca = _marcaSelezionata?.Codice ?? string.Empty,
                UM = _unitaDiMisuraSelezionata?.Codice ?? string.Empty
            };

            // A price is copied only when its field is enabled and its text parses. Otherwise the
            // property keeps whatever value RigaNuovoArticolo gives it by default.
            if (IsAbilitatoPrezzoAcquisto && decimal.TryParse(LabelPrezzoAcquisto, out decimal prezzoAcquisto))
            {
                rigaNuovoArticolo.PrezzoAcquisto = prezzoAcquisto;
            }

            if (IsAbilitatoPrezzoVendita && decimal.TryParse(LabelPrezzoVendita, out decimal prezzoVendita))
            {
                rigaNuovoArticolo.PrezzoVendita = prezzoVendita;
            }

            return rigaNuovoArticolo;
        }
        #endregion
        #endregion
    }
}
