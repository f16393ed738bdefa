/*
 * Backs a dynamic form field whose value is an article's internal code, picked through a search
 * pop-up. The code lives in StringValue: on load it is read from the dynamic property and resolved
 * to an Articolo, and on save it is written back. Fields are linked through MessagingCenter. A
 * change here is broadcast on the channel named after FieldGUI.RiferimentoCampo, and each instance
 * listens on the channel named after its own FieldGUI.IdField, where it clears itself and decides
 * again whether it is enabled.
 */
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.Segnalazioni.CampiDinamici
{
    public class FieldSelectorArticoloViewModel : DynamicFieldViewModel
    {
        private readonly bool _isObbligatorio;

        private string _stringValue;
        public Command OpenValueSelectorCommand { get; private set; }
        public Command ShowImageArticoloCommand { get; private set; }
        public string LabelControlloText { get; private set; }
        public string StringValue
        {
            get { return _stringValue; }
            set
            {
                // The equality guard stops a repeated assignment of the same code from
                // broadcasting again or raising ChangedValue again.
                if (_stringValue != value)
                {
                    _stringValue = value;
                    RaisePropertyChanged(nameof(StringValue));
                    if (!string.IsNullOrEmpty(FieldGUI.RiferimentoCampo))
                    {
                        // A null value is sent as an empty string, so receivers never get null.
                        MessagingCenter.Send(StringValue ?? string.Empty, "ChangeRefferredProperty" + FieldGUI.RiferimentoCampo);
                    }

                    // Uses the same condition as IsObbligatoryError, so the warning shows exactly
                    // when the required check would fail.
                    LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
                    ChangedValue?.Invoke(null, null);
                }
            }
        }

        private Articolo _articolo;
        public Articolo Articolo
        {
            get { return _articolo; }
            set
            {
                _articolo = value;
                RaisePropertyChanged(nameof(Articolo));
            }
        }

        private bool _isEnabledSelector;
        public bool IsEnabledSelector
        {
            get { return _isEnabledSelector; }
            set
            {
                _isEnabledSelector = value;
                RaisePropertyChanged(nameof(IsEnabledSelector));
            }
        }

        private bool _labelControlloIsVisible;
        public bool LabelControlloIsVisible
        {
            get { return _labelControlloIsVisible; }
            set
            {
                _labelControlloIsVisible = value;
                RaisePropertyChanged(nameof(LabelControlloIsVisible));
            }
        }

        public override event System.EventHandler<System.EventArgs> ChangedValue;

        public FieldSelectorArticoloViewModel(FieldGUI fieldGUI, ObjClassInstance dynamicClassInstance, bool isSolaLettura) :
            base(fieldGUI, dynamicClassInstance, isSolaLettura)
        {
            // Assigns the backing field rather than the property, so loading the stored value
            // sends no message and raises no ChangedValue.
            _stringValue = DynamicPropertyInstance.StringValue;
            if (!string.IsNullOrEmpty(_stringValue))
            {
                Articolo = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(_stringValue);
            }

            // A hidden field starts disabled only when it has no stored value; a hidden field with
            // a stored code stays enabled.
            _isEnabledSelector = !FieldGUI.IsNascosto || !string.IsNullOrEmpty(StringValue);

            _isObbligatorio = FieldGUI.IsObbligatorio;
            LabelControlloText = _isObbligatorio ? TranslateHelper.GetLabel("DynamicField.Obbligatorio") : string.Empty;
            LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);

            OpenValueSelectorCommand = new Command(OpenValueSelector);
            ShowImageArticoloCommand = new Command(ShowImageArticolo);

            // Receives values broadcast by any field whose RiferimentoCampo equals this field's
            // IdField.
            MessagingCenter.Subscribe<string>(this, "ChangeRefferredProperty" + FieldGUI.IdField, ChangeRefferredProperty);
        }

        private void OpenValueSelector()
        {
            var ricercaArticoliPopUp = new BraneLio.Forms.PopUpMvvm.RicercaArticoli.RicercaArticoliPopUpViewModel(750, 700);
            BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.OpenPopUp(ricercaArticoliPopUp);
            ricercaArticoliPopUp.CloseCommand = new Command(BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp);
            ricercaArticoliPopUp.ConfirmCommand = new Command(() =>
            {
                BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
                // The article is set before the code, so Articolo is already current when the
                // StringValue setter broadcasts and raises ChangedValue.
                Articolo = ricercaArticoliPopUp.ArticoloSelezionato;
                StringValue = Articolo.CodiceInterno;
            });
        }

        private void ShowImageArticolo()
        {
            if (Articolo != null)
            {
                PopUpManager.OpenFileMultimedialePopUp(Articolo, 700, 500);
            }
        }

        private void ChangeRefferredProperty(string newValue)
        {
            // Clearing goes through the setter, so a field that itself references another passes
            // the empty value on along the chain.
            StringValue = null;

            // The selector is enabled only when the received value equals this field's
            // DefaultValue. For example, with DefaultValue "A", receiving "A" enables it and
            // receiving "B" disables it.
            IsEnabledSelector = newValue == FieldGUI.DefaultValue;
            // This is recomputed because the setter call above used the enablement from before
            // this change.
            LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
        }

        public override bool IsObbligatoryError()
        {
            // A disabled field never reports an error, even when it is required and empty.
            return _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
        }

        public override void SaveValueOnDynamicProperty()
        {
            // Copies the current code, which may be null, into the property and then stores that
            // property on the class instance.
            DynamicPropertyInstance.StringValue = StringValue;
            DynamicClassInstance.SetProperty(DynamicPropertyInstance);
        }


    }
}
