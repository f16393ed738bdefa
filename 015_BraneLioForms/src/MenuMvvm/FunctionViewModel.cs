/*
 * View model for a single menu entry. It decides once whether the entry is usable and turns taps
 * into either a built-in popup or a request to the parent to open the function. Long presses offer
 * to add the function as a Cruscotto link. State is shared through Ambiente.ambienteCorrente and
 * through MessagingCenter: the "RefreshRiferimentiLinkCruscotto" message refreshes the link flag,
 * and this class sends "AddLinkCruscotto".
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity.MAL;
using BraneLio.Forms.LoginSyncMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.BloccoApplicazione;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.MenuMvvm
{
    public partial class FunctionViewModel : ViewModelBase
    {
        private MainFunctionViewModel _parent;

        private bool _isActive;

        private bool _isCurrentOpened;

        public FunctionViewModel(MenuItem item, MainFunctionViewModel parent)
        {
            MenuItem = item;

            _parent = parent;
            // Set only here, so an entry whose function is NotImplemented ignores both taps and
            // long presses for its whole lifetime.
            IsFunzioneDisponibile = item.FunctionEnum != Login.BraneLio.Entity.MAL.FunctionEnum.NotImplemented;

            OpenFunctionCommand = new Command(OpenFunction);
            LongPressedCommand = new Command(ControlloAggiuntaLink);

            // Any string message with this name makes bound views re-read IsItemCruscotto, because
            // that property has no backing field to raise its own change notice.
            MessagingCenter.Subscribe<string>(this, "RefreshRiferimentiLinkCruscotto", (msg) =>
            {
                RaisePropertyChanged("IsItemCruscotto");               
            });          
        }

        public Command OpenFunctionCommand { get; set; }

        public Command LongPressedCommand { get; set; }

        public MenuItem MenuItem { get; set; }

        public int FunctionGroup { get; set; }

        public bool IsFunzioneDisponibile { get; private set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                RaisePropertyChanged(nameof(IsActive));
            }
        }

        public bool IsCurrentOpened
        {
            get => _isCurrentOpened;
            set
            {
                _isCurrentOpened = value;
                RaisePropertyChanged(nameof(IsCurrentOpened));
            }
        }

        public bool IsVisibleIcon
        {
            get
            {
                return !string.IsNullOrWhiteSpace(MenuItem.IconKind);
            }
        }

        public bool IsItemCruscotto
        {
            // Computed on every read from the current environment's cache, and always false while
            // the new Cruscotto is disabled.
            get => Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCruscotto ? GestioneUtility.IsItemCruscottoInCache(Login.BraneLio.Ambiente.ambienteCorrente, MenuItem.FunctionEnum) : false;            
        }

        /// <summary>
        /// Four fixed ViewModel strings open their own popups or the logout flow. Every other value
        /// is treated as a regular function and must pass the block check first.
        /// </summary>
        private async void OpenFunction()
        {
            if (!IsFunzioneDisponibile)
                return;
                        
            switch (MenuItem.ViewModel)
            {
                case "BraneLio.Forms.Sincornizza":
                    OpenSincronizzazione();
                    break;
                case "BraneLio.Forms.LogOut":
                    OpenLogOut();
                    break;
                case "BraneLio.Forms.Impostazioni":
                    OpenImpostazioni();
                    break;
                case "BraneLio.Forms.SupportoBraneLio":
                    OpenSupportoBraneLio();
                    break;
                default:
                    // If the user is blocked, the tap does nothing: there is no loading popup and
                    // the last activity time is not updated.
                    ControlloBlocco blocco = new ControlloBlocco();
                    if (!blocco.IsUtenteBloccatoDaControllo)
                    {
                        // The loading popup is opened before the 200 ms await, which returns
                        // control to the UI loop before the parent opens the function.
                        PopUpManager.OpenPopUpCaricamento();
                        await Task.Delay(200);
                        _parent.OpenNewFunction(this);
                        // The last activity time is recorded only after the parent has been asked
                        // to open the function.
                        GestioneLogin.SetDataUltimaAttivita(Ambiente.ambienteCorrente, DateTime.Now);
                    }

                    break;
            }
        }

        /// <summary>
        /// A long press can end in three ways: an alert for excluded functions, an alert when the
        /// item is already linked, or a confirmation popup.
        /// </summary>
        void ControlloAggiuntaLink()
        {
            if (!IsFunzioneDisponibile)
                return;

            if (!Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCruscotto)
                return;

            // Entries whose function enum value is 204 or 205 get an alert instead of the
            // confirmation popup.
            if ((int)this.MenuItem.FunctionEnum == 204 || (int)this.MenuItem.FunctionEnum == 205)
            {
                string title = TranslateHelper.GetLabel("MenuView.AggiuntaLink");
                string message = String.Format(TranslateHelper.GetLabel("MenuView.FunzioneNonUtilizzabileACruscotto"), this.MenuItem.Title);
                string okText = TranslateHelper.GetLabel("MenuView.Ok");

                PopUpManager.OpenAlertPopUp(title, message, okText, 400, 250);

                return;
            }

            // This check runs after the 204/205 check, so excluded functions always get the "not
            // usable" message, even if they are cached.
            if (IsItemCruscotto)
            {
                string title = TranslateHelper.GetLabel("MenuView.AggiuntaLink");
                string message = String.Format(TranslateHelper.GetLabel("MenuView.ImpossibileAggiungereFunzioneACruscotto"), this.MenuItem.Title);
                string okText = TranslateHelper.GetLabel("MenuView.Ok");

                PopUpManager.OpenAlertPopUp(title, message, okText, 400, 250);

                return;
            }

            string titleConfirm = TranslateHelper.GetLabel("MenuView.AggiuntaLink");
            string messageConfirm = String.Format(TranslateHelper.GetLabel("MenuView.AggiungereLaFunzioneACruscotto"), this.MenuItem.Title);
            string cancelText = TranslateHelper.GetLabel("MenuView.Annulla");
            string confirmText = TranslateHelper.GetLabel("MenuView.Conferma");           

            AlertPopUpViewModel popup = new AlertPopUpViewModel(titleConfirm, messageConfirm, cancelText, confirmText, 250, 400);
            PopUpManager.OpenPopUp(popup);

            popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // Confirming closes the popup and sends this view model to subscribers of
            // "AddLinkCruscotto". MessagingCenter.Send runs the subscribers before it returns, so
            // the change notice that follows can see any cache update they make.
            popup.ConfirmCommand = new Command((s) =>
            {
                PopUpManager.ClosePopUp();
                MessagingCenter.Send<FunctionViewModel>(this, "AddLinkCruscotto");                           
                RaisePropertyChanged("IsItemCruscotto");
            });
        }

        void OpenSincronizzazione()
        {
            try
            {
                // The sync view's service address is the configured host base address with
                // "Service/" appended.
                string baseAddressService = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/";
                SincronizzazioneView sv = new SincronizzazioneView(baseAddressService, Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.MENU_IMPOSTAZIONI)
                {
                    HeightRequest = 535,
                    WidthRequest = 550,
                };

                PopUpManager.OpenOldPopUp(sv);

                // The close handler is attached after opening. Any exception while building or
                // opening the view is discarded, and the menu stays as it was.
                sv.closed += (s, ea) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            catch (Exception)
            {
                // ignored
            }
        }

        void OpenLogOut()
        {
            // Open functions are closed through the parent's own parent before the login menu is
            // shown.
            this._parent.Parent.CloseFunctionsOpened();
            LoginManager.OpenLoginMenu(false);
        }

        void OpenSupportoBraneLio()
        {
            PopUpManager.OpenPopUp(new SupportoBraneLioViewModel());
        }

        void OpenImpostazioni()
        {
            PopUpImpostazioniRentadorView popUpImpostazioni = new PopUpImpostazioniRentadorView(Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione)
            {
                HeightRequest = 400,
                WidthRequest = 600,
            };

            PopUpManager.OpenOldPopUp(popUpImpostazioni);

            // The OK and close events are handled the same way: both close the popup and all open
            // functions.
            popUpImpostazioni.eventoOk += (s, e) =>
            {
                PopUpManager.CloseOldPopUp();
                this._parent.Parent.CloseFunctionsOpened();
            };

            popUpImpostazioni.eventoChiudi += (s, e) =>
            {
                PopUpManager.CloseOldPopUp();
                this._parent.Parent.CloseFunctionsOpened();
            };
        }
    }
}
