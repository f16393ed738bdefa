/*
 * Backs a dynamic form field whose value is picked from a popup list of description pairs and kept
 * as text. Fields are linked through MessagingCenter: when the value changes, it is sent on a
 * channel named after the field's RiferimentoCampo, and each instance listens on a channel named
 * after its own IdField. A field with RiferimentoCampo "B" therefore resets the field whose
 * IdField is "B". The required-field warning and the validation check use one rule: the field is
 * required, enabled, and has an empty value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms.Segnalazioni.CampiDinamici
{
    public class FieldSelectorViewModel : DynamicFieldViewModel
    {
        private readonly bool _isObbligatorio;
        private string _stringValue;
        private bool _isEnabledSelector;
        private bool _labelControlloIsVisible;

        public Command OpenValueSelectorCommand { get; private set; }
        public string LabelControlloText { get; private set; }

        public override event EventHandler<EventArgs> ChangedValue;

        public string StringValue
        {
            get
            {
                return _stringValue;
            }
            set
            {
                // Only a real change broadcasts and raises ChangedValue, so assigning the same
                // text never resets dependent fields.
                if (_stringValue != value)
                {
                    _stringValue = value;
                    RaisePropertyChanged(nameof(StringValue));

                    if (!string.IsNullOrEmpty(FieldGUI.RiferimentoCampo))
                    {
                        MessagingCenter.Send(StringValue ?? string.Empty, "ChangeRefferredProperty" + FieldGUI.RiferimentoCampo);
                    }

                    if (FieldGUI.IdField == "Categoria")
                    {
                        MessagingCenter.Send(StringValue ?? string.Empty, "ChangeRefferredPropertySettoreMerceologico");
                    }

                    // This uses the current IsEnabledSelector. When a caller also changes the
                    // enabled state, it has to compute this again afterwards.
                    LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);

                    // Subscribers get a null sender and null event args.
                    ChangedValue?.Invoke(null, null);
                }
            }
        }
        public bool IsEnabledSelector
        {
            get
            {
                return _isEnabledSelector;
            }
            set
            {
                _isEnabledSelector = value;
                RaisePropertyChanged(nameof(IsEnabledSelector));
            }
        }
        public bool LabelControlloIsVisible
        {
            get
            {
                return _labelControlloIsVisible;
            }
            set
            {
                _labelControlloIsVisible = value;
                RaisePropertyChanged(nameof(LabelControlloIsVisible));
            }
        }

        public FieldSelectorViewModel(FieldGUI fieldGUI, ObjClassInstance dynamicClassInstance, bool isSolaLettura) : base(fieldGUI, dynamicClassInstance, isSolaLettura)
        {
            _stringValue = DynamicPropertyInstance.StringValue;
            // A hidden field is still enabled when it already has a value, so data that is already
            // stored stays visible and checked.
            _isEnabledSelector = !FieldGUI.IsNascosto || !string.IsNullOrEmpty(StringValue);
            _isObbligatorio = FieldGUI.IsObbligatorio;

            LabelControlloText = _isObbligatorio ? TranslateHelper.GetLabel("DynamicField.Obbligatorio") : string.Empty;
            LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);

            OpenValueSelectorCommand = new Command(OpenValueSelector);
            // Listens for the field this one depends on, and resets this field whenever that
            // field's value changes.
            MessagingCenter.Subscribe<string>(this, "ChangeRefferredProperty" + FieldGUI.IdField, ChangeRefferredProperty);
        }

        private void OpenValueSelector()
        {
            List<CoppiaValori> valoriList = GetValori();
            // Preselects the list entry whose Descrizione equals the current text, or none if
            // nothing matches.
            CoppiaValori itemSelezionato = valoriList.FirstOrDefault(i => i.Descrizione == StringValue);

            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel(FieldName, valoriList, itemSelezionato, 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);
            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                StringValue = listaGenericaPopUp.ItemSelezionato.Descrizione;
            });
        }

        private void ChangeRefferredProperty(string newValue)
        {
            // Setting the value to null goes through the setter, so the reset cascades to any
            // fields that depend on this one.
            StringValue = null;
            // Enabled only when the parent's new value equals this field's DefaultValue. The
            // warning is then computed again because the setter ran with the old enabled state.
            IsEnabledSelector = newValue == FieldGUI.DefaultValue;
            LabelControlloIsVisible = _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
        }

        public override bool IsObbligatoryError()
        {
            return _isObbligatorio && IsEnabledSelector && string.IsNullOrEmpty(StringValue);
        }

        public override void SaveValueOnDynamicProperty()
        {
            DynamicPropertyInstance.StringValue = StringValue;
            // The value is written to the property instance first, then that instance is stored on
            // the class instance.
            DynamicClassInstance.SetProperty(DynamicPropertyInstance);
        }
    }
}
