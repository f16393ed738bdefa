/*
 * Holds the state and commands for one selectable cell in a list of customer search types, each
 * backed by a FieldGUI. Cells coordinate through MessagingCenter. Choosing a cell tells every cell
 * registered under the same function id to clear its selection, then marks this cell selected and
 * publishes its IdField. Marking a type as preferred saves it through GestioneUtility and
 * broadcasts a message, so every cell recomputes IsRicercaPreferita and the command's enabled
 * state.
 */
using System;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.RicercaClientiMvvm.SelezioneTipoRicercaClienti
{
    public class CellaTipoRicercaClientiViewModel : ViewModelBase
    {
        private Guid _functionId;
        private FieldGUI _fieldGUI;
        private bool _isRicercaSelezionata;

        public CellaTipoRicercaClientiViewModel(FieldGUI fieldGUI, Guid functionId)
        {
            FieldGUI = fieldGUI;
            _functionId = functionId;
            // A cell starts selected when its IdField is the saved preferred search type for the
            // current environment.
            _isRicercaSelezionata = GestioneUtility.IsTipoRicercaClientePreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);

            // COMANDI
            SetPreferito = new Command(() =>
            {
                GestioneUtility.SaveTipoRicercaClientePreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);
                // Sent after saving so that listeners read the new preference, not the old one.
                MessagingCenter.Send<string>(string.Empty, "ResetPreferitoTipoRicercaCliente");
            }, () => !IsRicercaPreferita);

            SetTipoRicerca = new Command(() =>
            {
                // The reset goes out before this cell marks itself selected; in the reverse order,
                // its own subscription would clear the flag it just set.
                MessagingCenter.Send<string>(string.Empty, $"ResetSelezionatoTipoRicerca_{_functionId}");
                IsRicercaSelezionata = true;
                // Publishes the chosen IdField under a key scoped by function id, so only
                // listeners for the same function react.
                MessagingCenter.Send(FieldGUI.IdField, $"SetTipoRicercaClienti_{_functionId}");
            });

            MessagingCenter.Subscribe<string>(string.Empty, $"ResetSelezionatoTipoRicerca_{_functionId}", (msg) =>
            {
                IsRicercaSelezionata = false;
            });

            MessagingCenter.Subscribe<string>(this, $"ResetPreferitoTipoRicercaCliente", (msg) =>
            {
                RaisePropertyChanged(nameof(IsRicercaPreferita));
                SetPreferito.ChangeCanExecute();
            });
        }

        public Command SetPreferito { get; set; }
        public Command SetTipoRicerca { get; set; }
        public FieldGUI FieldGUI
        {
            get => _fieldGUI;
            set
            {
                _fieldGUI = value;
                RaisePropertyChanged(nameof(FieldGUI));
            }
        }

        public bool IsRicercaSelezionata
        {
            get => _isRicercaSelezionata;
            set
            {
                _isRicercaSelezionata = value;
                RaisePropertyChanged(nameof(IsRicercaSelezionata));
            }
        }

        public string Tipo => GetNomeFromIDField(FieldGUI.IdField);

        /// <summary>
        /// Read from storage on every access with no cached value, which is why the reset message
        /// raises its change notification.
        /// </summary>
        public bool IsRicercaPreferita => GestioneUtility.IsTipoRicercaClientePreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);

        private string GetNomeFromIDField(string idField)
        {
            switch (idField)
            {
                case "RicercaVeloce":
                    return TranslateHelper.GetLabel("CellaTipoRicercaClienti.RicercaVeloce");
                case "RicercaAvanzata":
                    return TranslateHelper.GetLabel("CellaTipoRicercaClienti.RicercaAvanzata");
                default:
                    // Any id other than the two known ones opens an alert on each read of Tipo and
                    // falls back to showing the raw id.
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CellaTipoRicercaClienti.Attenzione"), TranslateHelper.GetLabel("CellaTipoRicercaClienti.Campo") + " " + idField + " " + TranslateHelper.GetLabel("CellaTipoRicercaClienti.NonImplementato") + " ", TranslateHelper.GetLabel("CellaTipoRicercaClienti.Ok"), 400, 250);
                    return idField;
            }
        }
    }
}
