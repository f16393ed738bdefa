/*
 * Backs one row in a list of article search types for a given conversation, tracking whether the
 * row is the selected search and whether it is the stored favorite. Rows coordinate through
 * MessagingCenter. Selection messages carry the conversation id, so only rows of the same list
 * react, while the favorite reset message is global. Selecting a row publishes its IdField on that
 * conversation's SetTipoRicerca channel.
 */
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using System;
using Xamarin.Forms;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca
{
    public class CellaTipoRicercaViewModel : ViewModelBase, IDisposable
    {
        FieldGUI _fieldGUI;
        Guid _conversationId;
        bool _isRicercaSelezionata;
        public CellaTipoRicercaViewModel(FieldGUI field, Guid conversationId)
        {
            FieldGUI = field;
            _conversationId = conversationId;
            // A row starts selected when its field is the stored favorite, so the favorite is
            // preselected when the list opens.
            _isRicercaSelezionata = GestioneUtility.IsTipoRicercaArticoloPreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);
            // Enabled only while this field is not already the favorite. After saving, the
            // broadcast makes every row re-raise IsRicercaPreferita and re-evaluate this
            // CanExecute, so the previous favorite's command becomes enabled again.
            SetPreferito = new Command(
                () =>
                {
                    GestioneUtility.SaveTipoRicercaArticoloPreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);

                    MessagingCenter.Send<string>(string.Empty, "ResetPreferitoTipoRicerca");
                },
                () => !IsRicercaPreferita);
            SetTipoRicerca = new Command(() =>
            {
                // Deselects every row of this conversation, this one included, which is why the
                // flag is set to true only after the broadcast. Reversing the two steps would
                // leave no row selected.
                MessagingCenter.Send<string>(string.Empty, string.Format("ResetSelezionatoTipoRicerca_{0}", _conversationId));

                this.IsRicercaSelezionata = true;


                MessagingCenter.Send<string>(FieldGUI.IdField, string.Format("SetTipoRicerca_{0}", _conversationId));
            }
                );

            // The payload is ignored; any send on this conversation's reset channel clears the
            // flag.
            MessagingCenter.Subscribe<string>(string.Empty, string.Format("ResetSelezionatoTipoRicerca_{0}", _conversationId), msg =>
            {

                this.IsRicercaSelezionata = false;
            });

            MessagingCenter.Subscribe<string>(this, "ResetPreferitoTipoRicerca", msg =>
            {
                RaisePropertyChanged(() => IsRicercaPreferita);
                SetPreferito?.ChangeCanExecute();
            });
        }

        public Command SetPreferito { get; set; }

        public Command SetTipoRicerca { get; set; }

        public FieldGUI FieldGUI
        {

            get
            {
                return _fieldGUI;
            }
            set
            {
                _fieldGUI = value;
                RaisePropertyChanged(() => FieldGUI);
            }
        }

        public bool IsRicercaSelezionata
        {

            get
            {
                return this._isRicercaSelezionata;
            }
            set
            {
                _isRicercaSelezionata = value;
                RaisePropertyChanged(() => IsRicercaSelezionata);

            }
        }

        public string Tipo
        {
            get
            {
                // Computed from the current FieldGUI on each read rather than cached.
                return GetCodiceLabelFromIdField(FieldGUI.IdField);
            }
        }

        public bool IsRicercaPreferita
        {
            get
            {
                // Reads the stored favorite on every access, so bindings see the new value once
                // the reset message raises the change.
                return GestioneUtility.IsTipoRicercaArticoloPreferito(Ambiente.ambienteCorrente, FieldGUI.IdField);
            }
        }

        private string GetCodiceLabelFromIdField(string idField)
        {
            switch (idField)
            {
                case "RicercaVeloce":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.RicercaVeloce");
                case "RicercaAvanzata":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.RicercaAvanzata");
                case "Catalogo":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.Catalogo");
                case "Modelli":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.Modelli");
                case "Proposta":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.Proposta");
                case "Barcode":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.Barcode");
                case "CaratteristicheTecniche":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.CaratteristicheTecniche");
                // The id RicercaLucene maps to the Indicizzata label key, not to a key with its
                // own name.
                case "RicercaLucene":
                    return TranslateHelper.GetLabel("ListaTipiRicerca.Indicizzata");
                default:
                    // An unknown id shows an alert on each read of Tipo and yields an empty label.
                    PopUpManager.OpenAlertPopUp("Attenzione!", "Campo " + idField + " non implementato", "Ok", 400, 250);
                    return "";
            }
        }

        public void Dispose()
        {
            SetPreferito = null;
            SetTipoRicerca = null;
            // Goes through the property setter, so clearing the field also raises a change
            // notification.
            FieldGUI = null;
        }
    }
}
