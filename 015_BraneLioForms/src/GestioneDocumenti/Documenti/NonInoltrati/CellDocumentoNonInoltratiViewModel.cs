/*
 * Backs one row in the list of order documents not yet sent, built from a single order header. The
 * constructor reads the header once and fixes the status label and its style, the customer
 * description and address, and the fulfilment-type label; after that these values never change.
 * The totals and the alert flag are worked out from the header each time they are read.
 * InvioErroreCommand opens a popup chosen from the header's error and anomaly flags. In the two
 * error cases, the popup's confirm button closes it and starts a support email built from company,
 * agent and customer data.
 */
namespace BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati
{
    using Login.BraneLio;
    using Login.BraneLio.BLL;
    using Login.BraneLio.Entity;
    using BraneLio.Forms.PopUpMvvm;
    using BraneLio.Forms.UtilityMvvm.PopUp;
    using System;
    using Xamarin.Forms;
    using GalaSoft.MvvmLight;

    public class CellDocumentoNonInoltratiViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsSelected, which is the only property here that raises a change
        /// notification.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Plain auto-property with no notification, so a change made after binding does not reach
        /// the view by itself.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        public CellDocumentoNonInoltratiViewModel(TestataOrdine testataOrdine)
        {
            // The null check comes first because every step below dereferences TestataOrdine.
            this.TestataOrdine = testataOrdine ?? throw new ArgumentNullException(nameof(testataOrdine));
            // Maps the unsent phase to a localized label and a style code. A phase not listed
            // leaves both StatoDocumento and StyleEtichettaStatoDocumento null. InErroreVero and
            // InErroreAttesa get the same label and style.
            switch (this.TestataOrdine.FaseOrdineNonInoltrato)
            {
                case FaseTestataOrdine.Sospeso:
                    this.StatoDocumento = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Provvisorio");
                    this.StyleEtichettaStatoDocumento = StyleHelper.GetStileFromCodice("buttonBackground(Giallo)Text(Blu)");
                    break;
                case FaseTestataOrdine.InAnomalia:
                    this.StatoDocumento = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.InAnomalia");
                    this.StyleEtichettaStatoDocumento = StyleHelper.GetStileFromCodice("buttonBackground(Rosso)Text(Bianco)");
                    break;
                case FaseTestataOrdine.InErroreVero:
                    this.StatoDocumento = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.InErrore");
                    this.StyleEtichettaStatoDocumento = StyleHelper.GetStileFromCodice("buttonBackground(Rosso)Text(Bianco)");
                    break;
                case FaseTestataOrdine.InErroreAttesa:
                    this.StatoDocumento = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.InErrore");
                    this.StyleEtichettaStatoDocumento = StyleHelper.GetStileFromCodice("buttonBackground(Rosso)Text(Bianco)");
                    break;
                case FaseTestataOrdine.DaInviare:
                    this.StatoDocumento = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Definitivo");
                    this.StyleEtichettaStatoDocumento = StyleHelper.GetStileFromCodice("buttonBackground(Verde)Text(Blu)");
                    break;
            }

            // For the default customer, or the customer with the specific new-customer internal
            // code, the name and address can come from the ticket linked to the document. Note 0
            // is appended to the name and note 1 replaces the address. For example, name "ROSSI"
            // with note 0 "Bar Centrale" gives "ROSSI - Bar Centrale".
            if (GestioneSoggetto.IsClienteDiDefault(this.TestataOrdine.ClienteDoc.Codice) || this.TestataOrdine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico)
            {
                TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, this.TestataOrdine);
                if (testataTicket != null)
                {
                    this.DescrizioneCliente = this.TestataOrdine.ClienteDoc.Descrizione + " - " + testataTicket.NoteAlfaNumeriche[0];
                    this.IndirizzoCliente = testataTicket.NoteAlfaNumeriche[1];
                }
                else
                {
                    // No ticket was found, so the header's own customer name and extended address
                    // are used, as for any other customer.
                    this.DescrizioneCliente = this.TestataOrdine.ClienteDoc.Descrizione;
                    this.IndirizzoCliente = this.TestataOrdine.IndirizzoDoc.IndirizzoEsteso;
                }
            }
            else
            {
                this.DescrizioneCliente = this.TestataOrdine.ClienteDoc.Descrizione;
                this.IndirizzoCliente = this.TestataOrdine.IndirizzoDoc.IndirizzoEsteso;
            }

            // Codes "C", "S" and "T" each get their own label. Any other value, null included,
            // falls to the default and gets the undefined label.
            switch (this.TestataOrdine.TipoSaldoOrdine)
            {
                case "C":
                    this.TipoEvasione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.EvasioneConSaldo");
                    break;
                case "S":
                    this.TipoEvasione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.EvasioneSenzaSaldo");
                    break;
                case "T":
                    this.TipoEvasione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.EvasioneConsegna");
                    break;
                default:
                    this.TipoEvasione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.EvasioneNonDefinito");
                    break;
            }
            // Bound by the cell view to the alert button, whose visibility follows
            // IsVisibileAlert.
            this.InvioErroreCommand = new Command(new Action(this.OpenAlert));
        }

        public Command InvioErroreCommand { get; private set; }

        public TestataOrdine TestataOrdine { get; private set; }

        public string DescrizioneCliente { get; private set; }

        public string IndirizzoCliente { get; private set; }

        public string StatoDocumento { get; private set; }

        public Style StyleEtichettaStatoDocumento { get; private set; }

        public string TipoEvasione { get; private set; }

        public bool IsSelected
        {
            get => this._isSelected;
            // Raises PropertyChanged on every assignment, even when the value does not change.
            set
            {
                this._isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string LabelImponibile
        {
            // Element 0 of the header totals, formatted with group separators and two decimals in
            // the current culture. For example, 1234.5 shows as "1,234.50" where the culture uses
            // a comma for groups and a point for decimals.
            get => this.TestataOrdine.TotaliDocumento[0].ToString("#,0.00");
        }

        public string LabelTotale
        {
            // Element 2 of the same totals array is the value shown as the document total.
            get => this.TestataOrdine.TotaliDocumento[2].ToString("#,0.00");
        }

        public bool IsVisibileAlert
        {
            // True in the same three situations OpenAlert handles: a sending error, anomalies that
            // block sending, or the phase waiting on an error reply.
            get => this.TestataOrdine.IsAnomalieXBloccoInoltro || this.TestataOrdine.IsErroreInoltro
                   || this.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa;
        }

        /// <summary>
        /// Branches are checked in priority order. A sending error wins over the waiting phase, and
        /// only when neither holds is the anomaly popup shown.
        /// </summary>
        private void OpenAlert()
        {
            if (this.TestataOrdine.IsErroreInoltro)
            {
                // Arguments are title, error text, close label and support label, then a width of
                // 600 and a height of 500.
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.ErroreInoltroDocumento"),
                    this.TestataOrdine.DescrizioneErroreInoltro,
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Chiudi"),
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Supporto"),
                    600,
                    500);
                PopUpManager.OpenPopUp(alertPopUp);
                // Both commands are attached to the popup right after it is opened. Close only
                // dismisses it; confirm dismisses it and then composes the email.
                alertPopUp.CloseCommand = new Command(new Action(PopUpManager.ClosePopUp));
                alertPopUp.ConfirmCommand = new Command(
                    () =>
                        {
                            PopUpManager.ClosePopUp();

                            // The subject joins the company name, the "CSOCI =" company code, a
                            // localized label and the agent code. The body holds the customer code
                            // and name, then the error text on a new line.
                            string ragSoc = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale;
                            string subject = ragSoc + " CSOCI = " + Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario + " " + TranslateHelper.GetLabel("CellDocumentoNonInoltrati.ErroreInvioOrdineAgente:") + " " + this.TestataOrdine.AgenteDoc.Codice;
                            string body = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Cliente:") + " " + this.TestataOrdine.ClienteDoc.Codice + " " + this.TestataOrdine.ClienteDoc.Descrizione + "\n" + this.TestataOrdine.DescrizioneErroreInoltro;
                            // Only the subject, body and single recipient array are supplied;
                            // every other argument is null or an empty string.
                            Ambiente.ambienteCorrente.Platform.SendEmail(
                                null,
                                string.Empty,
                                subject,
                                body,
                                new string[] { "support@helpdesk.example" },
                                null,
                                null,
                                null);
                        });
            }
            else if (this.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)
            {
                // Same popup and commands as the sending-error branch, reached when the phase is
                // awaiting an error reply.
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.ErroreInoltroDocumento"),
                    this.TestataOrdine.DescrizioneErroreInoltro,
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Chiudi"),
                    TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Supporto"),
                    600,
                    500);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(new Action(PopUpManager.ClosePopUp));
                alertPopUp.ConfirmCommand = new Command(
                    () =>
                        {
                            PopUpManager.ClosePopUp();

                            string ragSoc = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale;
                            string subject = ragSoc + " CSOCI = " + Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario + " " + TranslateHelper.GetLabel("CellDocumentoNonInoltrati.ErroreInvioOrdineAgente:") + " " + this.TestataOrdine.AgenteDoc.Codice;
                            // Differs from the sending-error body only by a last line telling the
                            // user that a server reply is awaited and to sync again.
                            string body = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Cliente:") + " " + this.TestataOrdine.ClienteDoc.Codice + " " + this.TestataOrdine.ClienteDoc.Descrizione + "\n" + this.TestataOrdine.DescrizioneErroreInoltro + "\n" + TranslateHelper.GetLabel("CellDocumentoNonInoltrati.InAttesaDiUnaRispDalServerEffettuareNuovamenteLaSinc");
                            Ambiente.ambienteCorrente.Platform.SendEmail(
                                null,
                                string.Empty,
                                subject,
                                body,
                                new string[] { "support@helpdesk.example" },
                                null,
                                null,
                                null);
                        });
            }
            else
            {
                // The anomaly checks run in order and the first match sets the texts. If none
                // matches, the title and description stay empty. The expired-contract case sets
                // only the title.
                string titolo = string.Empty;
                string descrizione = string.Empty;
                string labelPulsante = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.Conferma");

                if (this.TestataOrdine.IsImportoInferioreAMinimoOrdine)
                {
                    titolo = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.AnomaliaImportoMinimo");
                    descrizione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.ImportoDocNonRaggiungeIlMinimo");
                }
                else if (this.TestataOrdine.IsRigheConListinoScaduto)
                {
                    titolo = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.AnomaliaListinoScaduto");
                    descrizione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.IlDocPresentaRigheConValoriDiListinoScaduti");
                }
                else if (this.TestataOrdine.IsRigheConPromozioneScaduta)
                {
                    titolo = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.AnomaliaPromozioneScaduta");
                    descrizione = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.IlDocPresentaRigheConPromScadute");
                }
                else if (this.TestataOrdine.IsContrattoScaduto)
                {
                    titolo = TranslateHelper.GetLabel("CellDocumentoNonInoltrati.AnomaliaContrattoScaduto");
                }

                // A smaller 400 by 250 alert with a single confirm button and no email action.
                PopUpManager.OpenAlertPopUp(titolo, descrizione, labelPulsante, 400, 250);
            }
        }
    }
}
