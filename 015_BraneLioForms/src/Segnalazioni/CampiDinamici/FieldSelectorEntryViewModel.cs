using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using BraneLio.Forms.Segnalazioni.PopUp;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.Segnalazioni.CampiDinamici
{
    /// <summary>
    /// Field with a pop-up value list plus an optional free-text entry, shown when the manual-entry
    /// item is chosen; each part has its own required-field warning.
    /// </summary>
    public class FieldSelectorEntryViewModel : DynamicFieldViewModel
    {

        #region Variables
        bool _isObbligatorio;
        readonly string _valueForManualInsert;

        string _stringValue;
        string _newStringValue;

        bool _entryIsVisible;
        bool _isEnabledSelector;

        bool _labelControlloSelectorIsVisible;
        bool _labelControlloEntryIsVisible;
        #endregion

        #region Constructors
        public FieldSelectorEntryViewModel(FieldGUI fieldGUI, ObjClassInstance dynamicClassInstance, bool isSolaLettura) : base(fieldGUI, dynamicClassInstance, isSolaLettura)
        {
            _valueForManualInsert = TranslateHelper.GetLabel("DynamicField.NuovoValoreManuale");
            _stringValue = DynamicPropertyInstance.StringValue;
            // Manual entry is recognised by comparing the stored value with the translated label,
            // so the saved value must equal the label text in the current language for the entry
            // to reappear.
            EntryIsVisible = (_stringValue == _valueForManualInsert);

            if (EntryIsVisible)
            {
                try
                {
                    // The typed manual value lives in the related property, not in this one; if
                    // that property can't be read, the entry starts empty.
                    _newStringValue = DynamicClassInstance.Properties[DynamicProperty.ObjClassPropertyIdRelated].StringValue;
                }
                catch (Exception)
                {
                    _newStringValue = null;
                }
            }
            else
                _newStringValue = null;

            // A hidden field keeps its selector enabled only when it already holds a value; a
            // visible field is always enabled here.
            _isEnabledSelector = !FieldGUI.IsNascosto || !string.IsNullOrEmpty(StringValue);

            _isObbligatorio = FieldGUI.IsObbligatorio;
            LabelControlloSelectorText = LabelControlloEntryText = (_isObbligatorio) ? TranslateHelper.GetLabel("DynamicField.Obbligatorio") : string.Empty;
            LabelControlloSelectorIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
            LabelControlloEntryIsVisible = _isObbligatorio && EntryIsVisible && string.IsNullOrEmpty(NewStringValue);

            MaxStringLenght = FieldGUI.MaxLength;
            IsNumericValidation = false;
            EntryKeyboard = (IsNumericValidation ? Keyboard.Numeric : Keyboard.Plain);

            OpenValueSelectorCommand = new Command(OpenValueSelector);

            //Cambio le liste dei valori in base ad un'altra property
            MessagingCenter.Subscribe<string>(this, "ChangeRefferredProperty" + FieldGUI.IdField, ChangeRefferredProperty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Command di apertura del selettore
        /// </summary>
        public Command OpenValueSelectorCommand { get; private set; }

        /// <summary>
        /// Testo per la label di controllo del selettore
        /// </summary>
        public string LabelControlloSelectorText { get; private set; }

        /// <summary>
        /// Testo per la label di controllo dell'entry
        /// </summary>
        public string LabelControlloEntryText { get; private set; }

        /// <summary>
        /// Lunghezza massima della stringa dell'entry
        /// </summary>
        public int MaxStringLenght { get; private set; }

        /// <summary>
        /// Validazione numerica della stringa dell'entry
        /// </summary>
        public bool IsNumericValidation { get; private set; }

        /// <summary>
        /// Restituisce il tipo di tastiera abilitato sull'entry
        /// </summary>
        public Keyboard EntryKeyboard { get; private set; }

        /// <summary>
        /// Restituisce o imposta il valore nel selettore a tendina
        /// </summary>
        public string StringValue
        {
            get { return _stringValue; }
            set
            {
                if (_stringValue != value)
                {
                    _stringValue = value;
                    RaisePropertyChanged(nameof(StringValue));

                    // Any new selection discards the typed text. The warning is refreshed here
                    // with the old visibility and again by EntryIsVisible's setter when visibility
                    // changes, so both setters must keep the same formula.
                    NewStringValue = null;
                    EntryIsVisible = (StringValue == _valueForManualInsert);

                    // Dependent fields listen on "ChangeRefferredProperty" plus their own IdField,
                    // so this channel must be built with the same prefix and with the referenced
                    // field's id.
                    if (!string.IsNullOrEmpty(FieldGUI.RiferimentoCampo))
                        MessagingCenter.Send(StringValue ?? string.Empty, "ChangeRefferredProperty" + FieldGUI.RiferimentoCampo);

                    LabelControlloSelectorIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);

                    // Listeners get null sender and args and must read the values from this
                    // instance.
                    ChangedValue?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il nuovo valore di default da inserire
        /// </summary>
        public string NewStringValue
        {
            get { return _newStringValue; }
            set
            {
                if (_newStringValue != value)
                {
                    _newStringValue = value;
                    RaisePropertyChanged(nameof(NewStringValue));

                    LabelControlloEntryIsVisible = _isObbligatorio && EntryIsVisible && string.IsNullOrEmpty(NewStringValue);

                    ChangedValue?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta un valore che indica se l'entry è visibile o meno
        /// </summary>
        public bool EntryIsVisible
        {
            get { return _entryIsVisible; }
            set
            {
                if (_entryIsVisible != value)
                {
                    _entryIsVisible = value;
                    RaisePropertyChanged(nameof(EntryIsVisible));

                    LabelControlloEntryIsVisible = _isObbligatorio && EntryIsVisible && string.IsNullOrEmpty(NewStringValue);
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta un valore che indica se il selettore è abilitato
        /// </summary>
        public bool IsEnabledSelector
        {
            get { return _isEnabledSelector; }
            set
            {
                // No equality check, so every assignment raises a notification, and the selector
                // warning is not refreshed here; callers recompute LabelControlloSelectorIsVisible
                // themselves.
                _isEnabledSelector = value;
                RaisePropertyChanged(nameof(IsEnabledSelector));
            }
        }

        /// <summary>
        /// Restituisce o imposta un valore che indica se nella label di controllo del selettore è visibile o meno
        /// </summary>
        public bool LabelControlloSelectorIsVisible
        {
            get { return _labelControlloSelectorIsVisible; }
            set
            {
                _labelControlloSelectorIsVisible = value;
                RaisePropertyChanged(nameof(LabelControlloSelectorIsVisible));
            }
        }

        /// <summary>
        /// Restituisce o imposta un valore che indica se nella label di controllo dell'entry è visibile o meno
        /// </summary>
        public bool LabelControlloEntryIsVisible
        {
            get { return _labelControlloEntryIsVisible; }
            set
            {
                _labelControlloEntryIsVisible = value;
                RaisePropertyChanged(nameof(LabelControlloEntryIsVisible));
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Evento al cambio del valore
        /// </summary>
        public override event EventHandler<EventArgs> ChangedValue;
        #endregion

        #region Methods
        /// <summary>
        /// Apre selettore degli elementi
        /// </summary>
        private void OpenValueSelector()
        {
            //Ottengo la lista dei valori
            var valoriModificati = GetValori();

            //Ottengo l'eventuale valore selezionato
            CoppiaValori selectedElement = valoriModificati.FirstOrDefault(i => i.Descrizione == StringValue);

            //Apro il pop-up con i valori
            var valueSelectorPopUp = new ValueSelectorPopUpViewModel(FieldName, valoriModificati, selectedElement, 650, 600);
            // The commands are assigned after opening; the pop-up must read them only when the
            // user acts.
            PopUpManager.OpenPopUp(valueSelectorPopUp);

            //Setto il command di chiusura nel pop-up
            valueSelectorPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            //Setto il comand di conferma
            valueSelectorPopUp.ConfirmCommand = new Command(() =>
            {
                // The pop-up is closed before the value is assigned, so the change notifications
                // and ChangedValue run after it is gone.
                PopUpManager.ClosePopUp();
                StringValue = valueSelectorPopUp.SelectedItem.CoppiaValori.Descrizione;
            });

            valueSelectorPopUp.AddNewManualValueCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                StringValue = _valueForManualInsert;
            });
        }

        /// <summary>
        /// Cambia gli elementi del selettore a tendina in base ad un'altra property
        /// </summary>
        private void ChangeRefferredProperty(string newValue)
        {
            //Pulisco i valori selezionati
            StringValue = null;

            //In base al tipo di assegnazione tra ddl e property modifico la visibilità e lo stato sulla vista
            if (FieldGUI.IdField == "SettoreMerceologico")
            {
                // For this field the linked value decides whether it is required: any value except
                // "RIVENDITORE" makes it required, and the label text follows.
                _isObbligatorio = (newValue != "RIVENDITORE");
                LabelControlloSelectorText = LabelControlloEntryText = (_isObbligatorio) ? TranslateHelper.GetLabel("DynamicField.Obbligatorio") : string.Empty;

                LabelControlloSelectorIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
                LabelControlloEntryIsVisible = _isObbligatorio && EntryIsVisible && string.IsNullOrEmpty(NewStringValue);
            }
            else
            {
                // Other linked fields enable the selector only when the linked value equals this
                // field's DefaultValue, e.g. an empty newValue (a cleared linked field) enables it
                // only if DefaultValue is also empty.
                IsEnabledSelector = (newValue == FieldGUI.DefaultValue);
                LabelControlloSelectorIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
            }
        }

        /// <summary>
        /// Metodo HasError di validazione dell'control
        /// </summary>
        public override bool IsObbligatoryError()
        {
            // These are the same conditions that show the two warning labels, so a field shows a
            // warning exactly when this returns true.
            bool isError1 = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
            bool isError2 = _isObbligatorio && EntryIsVisible && string.IsNullOrEmpty(NewStringValue);

            return (isError1 || isError2);
        }

        /// <summary>
        /// Salva il nuovo valore inserito dall'utente nella property da inviare al servizio
        /// </summary>
        public override void SaveValueOnDynamicProperty()
        {
            // The selector value is always written, including null or the manual-entry label
            // itself.
            DynamicPropertyInstance.StringValue = StringValue;
            DynamicClassInstance.SetProperty(DynamicPropertyInstance);

            // The typed text is written only in manual mode and only when it has non-blank
            // characters; text of only spaces passes IsObbligatoryError but is not saved.
            if (EntryIsVisible && !string.IsNullOrWhiteSpace(NewStringValue))
            {
                try
                {
                    ObjClassPropertyInstance newDynamicPropertyInstance = DynamicClassInstance.Properties[DynamicProperty.ObjClassPropertyIdRelated];
                    newDynamicPropertyInstance.StringValue = NewStringValue;
                    DynamicClassInstance.SetProperty(newDynamicPropertyInstance);
                }
                catch { }
            }
        }
        #endregion

    }
}
