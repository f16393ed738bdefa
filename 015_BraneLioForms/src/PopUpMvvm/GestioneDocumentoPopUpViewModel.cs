/*
 * Works out which document actions a popup offers for a set of selected order headers, then turns
 * each chosen action into a message. The constructor sets the visibility flags from three inputs:
 * the document type, whether the documents are returns (isReso), and the selection. Duplication
 * also depends on an environment parameter. Each command first runs the base CloseCommand, then
 * calls MessagingCenter.Send with a message name that ends in the function id. Single-document
 * actions send the first header, and bulk actions send the whole list.
 */
using BraneLio.Forms.GestioneDocumenti.Documenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Entity;

using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using static BraneLio.Forms.GestioneDocumenti.Documenti.FunctionDocumentiBaseViewModel;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.PopUpMvvm
{
    public class GestioneDocumentoPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// The same list object given by the caller is kept here. It is the sender of every bulk
        /// message, and its first item is the sender of the single-document messages.
        /// </summary>
        List<TestataOrdine> _testateCollection;
        /// <summary>
        /// Added to every message name, so only subscribers registered with this same id receive
        /// the popup's actions.
        /// </summary>
        private readonly System.Guid _functionId;

        public GestioneDocumentoPopUpViewModel(TipologiaDocumento tipologiaDocumento, List<TestataOrdine> testateCollection, bool isReso, System.Guid functionId,
                                               int width = 500, int height = 400)
        {
            _testateCollection = testateCollection;
            _functionId = functionId;

            HeightRequest = height;
            WidthRequest = width;

            // The returns branch has no default case. Types other than Provvisorio and Definitivo
            // leave every flag at false, and Inoltra is never shown for returns.
            if (isReso)
            {
                switch (tipologiaDocumento)
                {
                    case TipologiaDocumento.Provvisorio:
                        IsVisibleModifica = false;
                        // Duplica needs exactly one selected header and the environment flag. With
                        // two headers, Count == 1 is false and the button is hidden.
                        IsVisibleDuplica = _testateCollection.Count == 1 && ambienteCorrente.ParametriDAL.IsAbilitatoDuplicaDocumento;
                        IsVisibleElimina = true;
                        IsVisibleSetDefinitivo = true;
                        IsVisibleSetProvvisorio = false;
                        break;
                    case TipologiaDocumento.Definitivo:
                        IsVisibleModifica = false;
                        IsVisibleDuplica = false;
                        IsVisibleElimina = true;
                        IsVisibleInoltra = false;
                        IsVisibleSetDefinitivo = false;
                        IsVisibleSetProvvisorio = false;
                        break;

                }
            }
            else
            {
                switch (tipologiaDocumento)
                {
                    case TipologiaDocumento.Provvisorio:
                        // Modifica sends only the first header, so it is offered only when exactly
                        // one is selected.
                        IsVisibleModifica = _testateCollection.Count == 1;
                        IsVisibleElimina = true;
                        IsVisibleSetDefinitivo = true;
                        IsVisibleDuplica = _testateCollection.Count == 1 && ambienteCorrente.ParametriDAL.IsAbilitatoDuplicaDocumento;
                        break;
                    case TipologiaDocumento.InAnomalia:
                        IsVisibleModifica = _testateCollection.Count == 1;
                        IsVisibleElimina = true;
                        break;
                    case TipologiaDocumento.InErrore:
                        IsVisibleModifica = _testateCollection.Count == 1;
                        IsVisibleElimina = true;
                        break;
                    case TipologiaDocumento.Definitivo:
                        IsVisibleModifica = _testateCollection.Count == 1;
                        IsVisibleElimina = true;
                        IsVisibleSetProvvisorio = true;
                        IsVisibleDuplica = _testateCollection.Count == 1 && ambienteCorrente.ParametriDAL.IsAbilitatoDuplicaDocumento;
                        break;
                    case TipologiaDocumento.NonInoltrato:
                        IsVisibleModifica = _testateCollection.Count == 1;
                        IsVisibleElimina = true;
                        // True only when every header is in the ConErrori phase. For example, with
                        // [ConErrori, ConErrori] the non-matching count is 0, so the flag is true.
                        // With an empty list the count is also 0, so the flag is true as well.
                        IsVisibleSetDefinitivo = _testateCollection.Count(x => x.FaseOrdineNonInoltrato != FaseTestataOrdine.ConErrori) == 0;
                        // This is a chained assignment. SetProvvisorio and Inoltra get the same
                        // value, which is true only when every header is in
                        // ErroreElaborazioneRemota.
                        IsVisibleSetProvvisorio = IsVisibleInoltra = _testateCollection.Count(x => x.FaseOrdineNonInoltrato != FaseTestataOrdine.ErroreElaborazioneRemota) == 0;
                        // Duplica needs exactly one selected document, in either error phase,
                        // because Duplica sends the first document in the list.
                        IsVisibleDuplica = _testateCollection.Count == 1 && _testateCollection.Count(i => i.FaseOrdineNonInoltrato == FaseTestataOrdine.ConErrori || i.FaseOrdineNonInoltrato == FaseTestataOrdine.ErroreElaborazioneRemota) == 1 && ambienteCorrente.ParametriDAL.IsAbilitatoDuplicaDocumento;
                        break;
                    // InAccettazione, DaEvadere and Evaso have no statements, so they fall through
                    // to the Inoltrato block and share its flags.
                    case TipologiaDocumento.InAccettazione:


                    case TipologiaDocumento.DaEvadere:

                    case TipologiaDocumento.Evaso:

                    case TipologiaDocumento.Inoltrato:
                        IsVisibleModifica = false;
                        IsVisibleElimina = false;
                        IsVisibleSetDefinitivo = false;
                        IsVisibleSetProvvisorio = false;
                        IsVisibleInoltra = false;
                        // Here Duplica depends only on the environment parameter, whatever the
                        // number of selected headers.
                        IsVisibleDuplica = ambienteCorrente.ParametriDAL.IsAbilitatoDuplicaDocumento;
                        break;
                    // Any other type hides every action.
                    default:
                        IsVisibleModifica = false;
                        IsVisibleElimina = false;
                        IsVisibleSetDefinitivo = false;
                        IsVisibleSetProvvisorio = false;
                        IsVisibleInoltra = false;
                        IsVisibleDuplica = false;
                        break;
                } 
            }


            // These commands are built without a CanExecute predicate, so they can always execute.
            // The IsVisible flags are the only thing that limits which actions appear.
            ModificaCommand = new Command(Modifica);
            EliminaCommand = new Command(Elimina);
            InoltraCommand = new Command(Inoltra);
            DuplicaCommand = new Command(Duplica);
            SetDefinitivoCommand = new Command(SetDefinitivo);
            SetProvvisorioCommand = new Command(SetProvvisorio);
        }

        public Command ModificaCommand { get; private set; }
        public Command EliminaCommand { get; private set; }
        public Command SetDefinitivoCommand { get; private set; }
        public Command SetProvvisorioCommand { get; private set; }
        public Command InoltraCommand { get; private set; }
        public Command DuplicaCommand { get; private set; }

        /// <summary>
        /// These flags have private setters and are set only in the constructor, so they keep the
        /// values chosen there for the life of the popup.
        /// </summary>
        public bool IsVisibleModifica { get; private set; }
        public bool IsVisibleElimina { get; private set; }
        public bool IsVisibleSetDefinitivo { get; private set; }
        public bool IsVisibleSetProvvisorio { get; private set; }
        public bool IsVisibleInoltra { get; private set; }
        public bool IsVisibleDuplica { get; private set; }

        private void Modifica()
        {
            // If CloseCommand is null, nothing closes, but the message below is still sent.
            CloseCommand?.Execute(null);
            // If the list is empty, FirstOrDefault yields null, and null becomes the message
            // sender.
            MessagingCenter.Send(_testateCollection.FirstOrDefault(), $"ModificaDocumentoNonInoltrato{_functionId}");
        }

        private void Elimina()
        {
            CloseCommand?.Execute(null);
            // The whole selection is sent, so the subscriber handles deletion of every listed
            // header.
            MessagingCenter.Send(_testateCollection, $"EliminaDocumenti{_functionId}");
        }

        private void Inoltra()
        {
            CloseCommand?.Execute(null);
            // Inoltra sends the full list, just as Elimina does. It differs only in the message
            // name.
            MessagingCenter.Send(_testateCollection, $"InoltraDocumenti{_functionId}");
        }

        private void Duplica()
        {
            CloseCommand?.Execute(null);
            // Only the first header is duplicated, and the visibility rules above decide how many
            // can be selected when this is offered.
            MessagingCenter.Send(_testateCollection.FirstOrDefault(), $"DuplicaDocumento{_functionId}");
        }

        private void SetDefinitivo()
        {
            CloseCommand?.Execute(null);
            // The full list is sent for moving into the definitive documents.
            MessagingCenter.Send(_testateCollection, $"SpostaInDefinitivi{_functionId}");
        }

        private void SetProvvisorio()
        {
            CloseCommand?.Execute(null);
            // The full list is sent for moving back into the provisional documents.
            MessagingCenter.Send(_testateCollection, $"SpostaInProvvisori{_functionId}");
        }

    }
}
