/*
 * View model for a support pop-up whose commands open the product site or privacy page, close the
 * pop-up, or compose a support email. The constructor reads the customer support address and wires
 * every command against the shared Ambiente.ambienteCorrente environment, so that environment must
 * already be set up.
 */
using System;
using Login.BraneLio;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.LoginSyncMvvm
{
    public class SupportoBraneLioViewModel : PopUpBaseViewModel
    {
        #region Commads
        public Command OpenUrl { get; set; }

        public Command OpenPolicy { get; set; }

        public Command Chiudi { get; set; }

        public Command InviaRichiesta { get; set; }

        #endregion

        #region constructor
        string _MailSupportCliente;
        public SupportoBraneLioViewModel()
        {
            // Assigned through the property so the change notification fires; it is read once,
            // when the view model is created.
            MailSupportCliente = Ambiente.ambienteCorrente.ParametriDAL.IndirizziMailXSupportMyMB;

            OpenUrl = new Command(() =>
            {
                Ambiente.ambienteCorrente.Platform.OpenURL("http://www.product.example");
            });
            OpenPolicy = new Command(() =>
            {
                Ambiente.ambienteCorrente.Platform.OpenURL("http://www.product.example/privacy.php");
            });


            Chiudi = new Command(() =>
            {
                PopUpManager.ClosePopUp();
            });

            InviaRichiesta = new Command(() =>
            {
                String CodiceSoc = Environment.NewLine + TranslateHelper.GetLabel("SupportoBraneLio.CodiceSoc") + " " + Ambiente.ambienteCorrente.CodiceSocietario;
                String Utente = Environment.NewLine + TranslateHelper.GetLabel("SupportoBraneLio.Utente") + " " + Ambiente.ambienteCorrente.UtenteCorrente.Codice + " - " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione;
               
                // Both parts already begin with a line break, so the body has a blank line between
                // them, e.g. break, company label and code, break, break, user label, code " - "
                // description.
                String Body = CodiceSoc + "\n" + Utente;
                // The configured customer address goes in the second address list beside a fixed
                // one; the subject is a translated label.
                Ambiente.ambienteCorrente.Platform.SendEmail(null,"",TranslateHelper.GetLabel("SupportoBraneLio.Suggerimenti"), Body, new String[] { "support@helpdesk.example" },new string[]{ "team@mailbox.example", MailSupportCliente}, null, null);

                // The pop-up is closed once the email has been handed to the platform.
                PopUpManager.ClosePopUp();
            });
        }


        #region properties

        public string MailSupportCliente
        {
            get { return _MailSupportCliente; }
            // Raising the change lets bound views show the new address.
            set { _MailSupportCliente = value; RaisePropertyChanged("MailSupportCliente"); }

        }

        #endregion

        #endregion


    }
}
