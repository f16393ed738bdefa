/*
 * Popup view model that checks a VAT number typed by the user before a new prospect is created.
 * Setting LabelPartitaIVA runs a length check and puts the confirm button back on search. Pressing
 * confirm runs CheckCliente, which asks the VAT-check service and then, if the parameter allows
 * it, Cerved. The outcome sets LabelConferma and ConfirmCommand to one of three next actions:
 * sending a mail, raising InsertNewProspectClicked, or searching again. Each outcome also sets the
 * entry lock, and the loading popup opened at the start of a check is closed in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio.BLL;
using Login.BraneLio.Cerved.Entity;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.RicercaProspect
{
    public class ControlloEsistenzaPartitaIVAPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Raised with the Cerved profile and score when one company is found in an accepted
        /// activity state. It is raised with two nulls when no subject is found, when the Cerved
        /// search is disabled, or when there is no connection.
        /// </summary>
        public Action<EntityProfile, ScoreImpresaCorporate> InsertNewProspectClicked;

        /// <summary>
        /// The dialog size defaults to 750 by 500, and confirm starts as the search action to match
        /// the initial "Cerca" caption.
        /// </summary>
        public ControlloEsistenzaPartitaIVAPopUpViewModel(int width = 750, int height = 500)
        {
            WidthRequest = width;
            HeightRequest = height;

            ConfirmCommand = new Command(CheckCliente);
        }

        #region Messages
        private string _labelAlertMessage;
        public string LabelAlertMessage
        {
            get => _labelAlertMessage;
            set => Set(ref _labelAlertMessage, value);
        }

        /// <summary>
        /// Runs as the handler of ConfirmCommand. Because it is async void, its failures are
        /// handled by the catch below instead of reaching the command.
        /// </summary>
        private async void CheckCliente()
        {
            BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
            try
            {
            // Waits 150 ms after opening the loading popup before the connectivity and service
            // checks begin.
            await Task.Delay(150);

            if (ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                var serviceControlloPartitaIVA = new ServiceControlloPartitaIVA(ambienteCorrente);
                ClienteExchange clienteTrovato = await serviceControlloPartitaIVA.StartCall(LabelPartitaIVA, null);

                // A result counts as found only when it is non-null and its ReturnCode is 0. Any
                // other code falls through to the Cerved or no-subject branches.
                if (clienteTrovato != null && clienteTrovato.ReturnCode == 0)
                {
                    LabelCodiceCliente = clienteTrovato.Codice;
                    LabelRagioneSociale = clienteTrovato.RagioneSociale;
                    LabelIndirizzo = string.Empty;

                    LabelAlertMessage = "Il soggetto selezionato esiste già in anagrafica, contattare amministrazione.";
                    // The lambda below captures this string as built now. LabelIndirizzo was just
                    // cleared, so the address line in the mail is empty.
                    string message = $"Codice cliente: {LabelCodiceCliente}\nRagione sociale: {LabelRagioneSociale}\nIndirizzo: {LabelIndirizzo}\nPartita IVA: {LabelPartitaIVA}\nIl cliente risulta codificato in anagrafica aziendale ma non in locale.";

                    // Locking the entry keeps the button on "Genera Mail", because an edit would
                    // go through the LabelPartitaIVA setter and reset it to search.
                    IsDisabledEntryPartitaIva = true;
                    LabelConferma = "Genera Mail";
                    ConfirmCommand = new Command(() => GenerateMail(message));
                }
                else if (GestioneParametri.IsAbilitataRicercaSocietaSuCerved(ambienteCorrente))
                {
                    var serviceMB = new GestioneCerved(ambienteCorrente);
                    ResponseSearch responseSearch = await serviceMB.EntitySearchGetAsync(LabelPartitaIVA, null, true);

                    // Exactly one company is required. A null response, zero matches or several
                    // matches all go to the incorrect-number branch.
                    if (responseSearch != null && responseSearch.CompaniesTotalNumber == 1)
                    {
                        Companies company = responseSearch.Companies.FirstOrDefault();
                        LabelCodiceCliente = string.Empty;
                        LabelRagioneSociale = company.Dati_anagrafici.Denominazione;
                        LabelIndirizzo = $"{company.Dati_anagrafici.Indirizzo.Descrizione} {company.Dati_anagrafici.Indirizzo.Cap} {company.Dati_anagrafici.Indirizzo.Descrizione_comune} ({company.Dati_anagrafici.Indirizzo.Provincia})";

                        // The profile and the score are both fetched before the activity check.
                        // They are captured for the event only when the state is accepted.
                        EntityProfile subject = await serviceMB.EntityProfileGetAsync(company.Dati_anagrafici.Id_soggetto);
                        ScoreImpresaCorporate subjectScore = await serviceMB.ScoreGetAsync(company.Dati_anagrafici.Id_soggetto, null);

                        // Only activity codes "A" and "I" allow a new prospect. Any other code,
                        // including null, leads to a mail request.
                        if (subject.Dati_attivita.Codice_Stato_Attivita == "A" || subject.Dati_attivita.Codice_Stato_Attivita == "I")
                        {
                            LabelAlertMessage = string.Empty;
                            IsDisabledEntryPartitaIva = false;
                            LabelConferma = "Nuovo Prospect";
                            ConfirmCommand = new Command(() =>
                            {
                                InsertNewProspectClicked?.Invoke(subject, subjectScore);
                            });
                        }
                        else
                        {
                            LabelAlertMessage = "Il soggetto selezionato risulta essere in uno stato attività non gestibile.";
                            string message = $"Ragione sociale: {LabelRagioneSociale}\nIndirizzo: {LabelIndirizzo}\nPartita IVA: {LabelPartitaIVA}\n\nSi richiede l'inserimento del cliente.";
                            IsDisabledEntryPartitaIva = true;
                            LabelConferma = "Genera Mail";
                            ConfirmCommand = new Command(() => GenerateMail(message));
                        }
                    }
                    else
                    {
                        // The entry stays enabled so the user can correct the number, and confirm
                        // runs the search again.
                        LabelAlertMessage = "La Partita IVA selezionata non risulta essere corretta, controllare i dati immessi.";
                        IsDisabledEntryPartitaIva = false;
                        LabelConferma = "Cerca";
                        ConfirmCommand = new Command(CheckCliente);
                    }
                }
                else
                {
                    // Reached when the first service found nothing and the Cerved search is
                    // disabled. A prospect may then be created without profile data.
                    LabelAlertMessage = "Nessun soggetto associato alla Partita IVA immessa, è possibile inserire un nuovo prospect.";
                    IsDisabledEntryPartitaIva = false;
                    LabelConferma = "Nuovo Prospect";
                    ConfirmCommand = new Command(() =>
                    {
                        InsertNewProspectClicked?.Invoke(null, null);
                    });
                }
            }
            else
            {
                // With no connectivity neither service is called, and a manual prospect with null
                // profile and score is offered.
                LabelAlertMessage = $"Non è stato possibile controllare il soggetto immesso per mancanza di connessione.\nÈ possibile inserire un nuovo prospect manuale.";
                IsDisabledEntryPartitaIva = false;
                LabelConferma = "Nuovo Prospect";
                ConfirmCommand = new Command(() =>
                {
                    InsertNewProspectClicked?.Invoke(null, null);
                });
            }

            }
            catch (Exception)
            {
                // Any exception from a service call or from missing nested data brings back the
                // search state. LabelAlertMessage is not changed, so the previous alert stays
                // shown.
                IsDisabledEntryPartitaIva = false;
                LabelConferma = "Cerca";
                ConfirmCommand = new Command(CheckCliente);
            }
            finally
            {
                // Reached on every path, including an exception from a service call.
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        private void GenerateMail(string message)
        {
            // Recipients come from the parameter list IndirizziMailXSchedaCliente. The popup
            // closes after the send request, and only if a CloseCommand is set.
            string[] tos = ambienteCorrente.ParametriDAL.IndirizziMailXSchedaCliente.ToArray();
            ambienteCorrente.Platform.SendEmail(null, string.Empty, "Richiesta nuovo prospect", message, tos, null, null, null);
            CloseCommand?.Execute(null);
        }
        #endregion

        #region Gestione Pivot
        private string _labelPartitaIVA;
        public string LabelPartitaIVA
        {
            get => _labelPartitaIVA;
            set
            {
                // The guard stops the confirm action from resetting when the same text is assigned
                // again.
                if (_labelPartitaIVA != value)
                {
                    Set(ref _labelPartitaIVA, value);
                    CheckLabelPartitaIVA();
                    // Any real change discards a mail or prospect action worked out for the
                    // previous number and makes the next confirm a fresh search.
                    LabelConferma = "Cerca";
                    ConfirmCommand = new Command(CheckCliente);
                }
            }
        }

        private string _labelControlloPartitaIVA;
        public string LabelControlloPartitaIVA
        {
            get { return _labelControlloPartitaIVA; }
            set { Set(ref _labelControlloPartitaIVA, value); }
        }

        private Color _textColorControlloPartitaIVA;
        public Color TextColorControlloPartitaIVA
        {
            get { return _textColorControlloPartitaIVA; }
            set { Set(ref _textColorControlloPartitaIVA, value); }
        }

        private bool _isDisabledEntryPartitaIva;
        public bool IsDisabledEntryPartitaIva
        {
            get => _isDisabledEntryPartitaIva;
            set { Set(ref _isDisabledEntryPartitaIva, value); }
        }

        /// <summary>
        /// The check is on length only, not on characters or checksum. For example, "1234567890"
        /// has 10 characters and shows the orange minimum message formatted with 11, with confirm
        /// hidden. An 11-character value shows OK in green and confirm becomes visible.
        /// </summary>
        private void CheckLabelPartitaIVA()
        {
            if (string.IsNullOrEmpty(_labelPartitaIVA))
            {
                LabelControlloPartitaIVA = string.Empty;
                TextColorControlloPartitaIVA = Color.Transparent;
                IsConfirmVisible = false;
            }
            else
            {
                if (_labelPartitaIVA.Length == 11)
                {
                    LabelControlloPartitaIVA = TranslateHelper.GetLabel("CellTypeTextProspect.OK");
                    TextColorControlloPartitaIVA = Color.Green;
                    IsConfirmVisible = true;
                }
                else
                {
                    LabelControlloPartitaIVA = string.Format(TranslateHelper.GetLabel("CellTypeTextProspect.MinimoXcaratteri"), 11);
                    TextColorControlloPartitaIVA = Color.Orange;
                    IsConfirmVisible = false;
                }
            }
        }

        private string _labelCodiceCliente;
        public string LabelCodiceCliente
        {
            get => _labelCodiceCliente;
            set => Set(ref _labelCodiceCliente, value);
        }

        private string _labelRagioneSociale;
        public string LabelRagioneSociale
        {
            get => _labelRagioneSociale;
            set => Set(ref _labelRagioneSociale, value);
        }

        private string _labelIndirizzo;
        public string LabelIndirizzo
        {
            get => _labelIndirizzo;
            set => Set(ref _labelIndirizzo, value);
        }
        #endregion

        #region Messaggio btn salva
        /// <summary>
        /// The starting caption matches the search command set in the constructor.
        /// </summary>
        private string _labelConferma = "Cerca";
        public string LabelConferma
        {
            get => _labelConferma;
            set => Set(ref _labelConferma, value);
        }

        /// <summary>
        /// Defaults to false, so confirm stays hidden until an 11-character number has been
        /// entered.
        /// </summary>
        private bool _isConfirmVisible;
        public bool IsConfirmVisible
        {
            get => _isConfirmVisible;
            set => Set(ref _isConfirmVisible, value);
        }
        #endregion
    }
}
