/*
 * Models a dashboard cell that holds a decimal value and a command. When the command runs, it
 * shows an alert popup instead of opening the function if the value is zero, unless the item type
 * is Calendario or Agenda. Changes to the value notify bindings.
 */
using Login.BraneLio.Entity;
using System;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;

namespace BraneLio.Forms.CruscottoMvvm.Cruscotto
{
    public class CellIndicatoreViewModel : CellLinkViewModel
    {
        private decimal _value;

        public CellIndicatoreViewModel(IndicatoriFunzioniItemType itemType, String etichetta, decimal value, int columnPosition, int rowPosition) : base(itemType, etichetta, columnPosition, rowPosition)
        {
            // For example, a non-calendar cell built with value 0 shows the alert until
            // SetNewValue gives it a nonzero value.
            OpenFunctionCommand = new Command(() =>
            {
                // The test reads the Value property when the command runs, so a later SetNewValue
                // changes whether the empty-function alert appears.
                if (Value == decimal.Zero && itemType != IndicatoriFunzioniItemType.Calendario && itemType != IndicatoriFunzioniItemType.Agenda)
                {
                    PopUpManager.OpenAlertPopUp(etichetta, TranslateHelper.GetLabel("CellIndicatore.MessaggioFunzioneCruscottoVuota"), TranslateHelper.GetLabel("CellIndicatore.Chiudi"), 400, 250);
                }
                else
                {
                    OpenFunction();
                }
            });
            Value = value;
            // The shown colour and the stored default are set to the same value in one assignment.
            BackgroundColor = _defaultBackgroundColor = Color.FromHex("F0F0F0");
        }

        public decimal Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // The constructor's assignment also passes through here, so a notification fires
                // during construction.
                RaisePropertyChanged(() => Value);
            }
        }

        public void SetNewValue(decimal firstValue)
        {
            // Goes through the property setter so listeners are notified.
            Value = firstValue;
        }
    }
}
