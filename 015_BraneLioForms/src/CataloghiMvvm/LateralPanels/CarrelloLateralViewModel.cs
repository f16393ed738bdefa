/*
 * Backs a side panel for an order header (TestataOrdine). It exposes commands bound to switches
 * for a customer-reference note, an internal note, an external note and the delivery date. Each
 * change is written straight back through GestioneDocumento.UpdateTestataOrdine. Turning a switch
 * on opens a popup seeded from the header; confirming copies the popup's values into the header,
 * saves, re-derives every switch through RefreshSwitchNote and closes the popup, while cancelling
 * only re-derives and closes. Turning a switch off clears the matching header fields, or restores
 * the original delivery date, and saves at once. Two tab commands alternate between a notes view
 * and a favourites view.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Globalization;

namespace BraneLio.Forms.CataloghiMvvm.LateralPanels
{
    public class CarrelloLateralViewModel : ViewModelBase, IDisposable
    {
        private readonly Guid _functionId;
        /// <summary>
        /// Delivery date captured at construction, kept as "dd/MM/yyyy" text. RefreshSwitchNote
        /// compares it with LabelDataConsegna to decide whether the date switch is on, and the
        /// DataConsegna command parses it back when the switch is turned off.
        /// </summary>
        private string _dataConsegnaOriginal;
        private TestataOrdine _testataOrdine;
        private bool _isActivePreferiti;
        private bool _isNotaRifClienteToggled;
        private bool _isNotaInternaToggled;
        private bool _isNotaEsternaToggled;
        private bool _isDataConsegnaToggled;
        private bool _isNuovoClienteToggled;
        private bool _isVendutoXResoToggled;
        private string _labelDataConsegna;
        /// <summary>
        /// Starts true, so the notes view is active first and ShowNoteCommand cannot execute until
        /// the favourites view is chosen.
        /// </summary>
        private bool _isActiveNote = true;
        private PannelloCollegamentiArticoloViewModel _collegamentiArticoloViewModel;
        private decimal _imponibile;
        private decimal _iva;
        private decimal _totale;

        public CarrelloLateralViewModel(PannelloCollegamentiArticoloViewModel pannelloCollegamentiArticolo, TestataOrdine testataOrdine, Guid functionId)
        {
            CollegamentiArticoloViewModel = pannelloCollegamentiArticolo;
            TestataOrdine = testataOrdine;
            _functionId = functionId;
            // Reads DataConsegna immediately, so the header passed in must not be null. Label and
            // original start as the same string, so the date switch starts off.
            _dataConsegnaOriginal = LabelDataConsegna = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy");
            // Sets the switches from what the header already holds; for example, a header with
            // IdOrdineXCliente 42 and empty notes starts with only the customer-reference switch
            // on.
            RefreshSwitchNote();

            // The two tab commands are mutually exclusive: each can execute only while its own
            // view is inactive. Both ChangeCanExecute calls are needed so the button of the view
            // just left becomes enabled again and the other becomes disabled.
            ShowNoteCommand = new Xamarin.Forms.Command(() =>
            {
                IsActiveNote = true;
                IsActivePreferiti = false;

                ShowNoteCommand.ChangeCanExecute();
                ShowPreferitiCommand.ChangeCanExecute();

            }, () => !IsActiveNote);

            ShowPreferitiCommand = new Xamarin.Forms.Command(() =>
            {
                IsActivePreferiti = true;
                IsActiveNote = false;

                ShowNoteCommand.ChangeCanExecute();
                ShowPreferitiCommand.ChangeCanExecute();

            }, () => !IsActivePreferiti);


            // Reads the switch's current value. When it is on, the popup opens with the header's
            // note, protocol number and suffix. When it is off, those three fields are cleared and
            // saved.
            NotaRiferimentoCliente = new Xamarin.Forms.Command(() =>
            {
                if (IsNotaRifClienteToggled)
                {
                    NotaRiferimentoClientePopUpViewModel notaRiferimentoClientePopUp = new NotaRiferimentoClientePopUpViewModel(TestataOrdine.NotaDoc, TestataOrdine.IdOrdineXCliente, TestataOrdine.SuffissoOrdineXcliente, 600, 400);
                    PopUpManager.OpenPopUp(notaRiferimentoClientePopUp);

                    // The user may confirm with every field emptied, so RefreshSwitchNote runs
                    // after the save and turns the switch back off in that case.
                    notaRiferimentoClientePopUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
                    {
                        TestataOrdine.IdOrdineXCliente = notaRiferimentoClientePopUp.ProtocolloText;
                        TestataOrdine.SuffissoOrdineXcliente = notaRiferimentoClientePopUp.SuffissoText;
                        TestataOrdine.NotaDoc = notaRiferimentoClientePopUp.NotaTestataText;
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });
                    // Cancelling leaves the header untouched. RefreshSwitchNote then turns the
                    // switch off again if the header still has no reference data, so the switch
                    // does not stay on with nothing saved.
                    notaRiferimentoClientePopUp.CloseCommand = new Xamarin.Forms.Command(() =>
                    {
                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });
                }
                else
                {
                    // Clearing all three fields is what makes RefreshSwitchNote's test false.
                    // Leaving any one set, for example a non-zero IdOrdineXCliente, would switch
                    // it back on at the next refresh.
                    TestataOrdine.NotaDoc = string.Empty;
                    TestataOrdine.SuffissoOrdineXcliente = string.Empty;
                    TestataOrdine.IdOrdineXCliente = 0;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                }
            });

            NotaInterna = new Xamarin.Forms.Command(() =>
            {
                if (IsNotaInternaToggled)
                {
                    // The internal-note popup edits NotaEstesa, and confirming or cancelling
                    // follows the same save-refresh-close pattern as the reference note.
                    NotaInternaPopUpViewModel notaInternaPopUp = new NotaInternaPopUpViewModel(TestataOrdine.NotaEstesa, 600, 400);
                    PopUpManager.OpenPopUp(notaInternaPopUp);

                    notaInternaPopUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
                    {
                        TestataOrdine.NotaEstesa = notaInternaPopUp.NotaInternaText;
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });
                    notaInternaPopUp.CloseCommand = new Xamarin.Forms.Command(() =>
                    {
                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });
                }
                else
                {
                    TestataOrdine.NotaEstesa = string.Empty;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                }
            });

            NotaEstesa = new Xamarin.Forms.Command(() =>
            {
                if (IsNotaEsternaToggled)
                {
                    // Despite this command's name, it edits NotaDiTestataXRighe. NotaEstesa is the
                    // field edited by the NotaInterna command.
                    NotaEsternaPopUpViewModel notaEsternaPopUp = new NotaEsternaPopUpViewModel(TestataOrdine.NotaDiTestataXRighe, 600, 400);
                    PopUpManager.OpenPopUp(notaEsternaPopUp);

                    notaEsternaPopUp.ConfirmCommand = new Xamarin.Forms.Command(() =>
                    {
                        TestataOrdine.NotaDiTestataXRighe = notaEsternaPopUp.NotaEsternaText;
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });
                    notaEsternaPopUp.CloseCommand = new Xamarin.Forms.Command(() =>
                    {
                        RefreshSwitchNote();
                        PopUpManager.ClosePopUp();
                    });

                }
                else
                {
                    TestataOrdine.NotaDiTestataXRighe = string.Empty;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                }
            });

            DataConsegna = new Xamarin.Forms.Command(() =>
            {
                if (IsDataConsegnaToggled)
                {
                    // A parameter of 0 falls back to one day, so the search starts no earlier than
                    // tomorrow. For example, a parameter of 3 on the 10th gives the 13th, which is
                    // passed with the point of sale and the delivery-route code (GiroDiConsegna
                    // must be set). The returned date becomes the calendar's starting date.
                    int parametroNumeroGiorniDatadiconsegna = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                    int numeroGiorni = parametroNumeroGiorniDatadiconsegna == 0 ? 1 : parametroNumeroGiorniDatadiconsegna;
                    DateTime primoGiornoUtileXconsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente, DateTime.Now.AddDays(numeroGiorni), TestataOrdine.CodicPuntoVendita, TestataOrdine.GiroDiConsegna.Codice);


                    PopUpCalendario popUp = new PopUpCalendario(TranslateHelper.GetLabel("CarrelloLateral.DataConsegna"), primoGiornoUtileXconsegna, true, true, TestataOrdine)
                    {
                        WidthRequest = 650,
                        HeightRequest = 580
                    };
                    // This popup uses the older event-based mechanism, so it is closed with
                    // CloseOldPopUp rather than ClosePopUp.
                    PopUpManager.OpenOldPopUp(popUp);

                    popUp.ClickedOk += (sender, e) =>
                    {
                        // The chosen date arrives as the event sender and is cast to DateTime. The
                        // label is updated before RefreshSwitchNote, so picking the same day as
                        // the original makes the texts equal and turns the switch back off.
                        TestataOrdine.DataConsegna = (DateTime)sender;
                        LabelDataConsegna = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy");
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();
                        PopUpManager.CloseOldPopUp();
                    };
                    popUp.ClickedChiudi += (sender, e) =>
                    {
                        RefreshSwitchNote();
                        PopUpManager.CloseOldPopUp();
                    };
                }
                else
                {
                    // Restores the date from the stored text, so any time-of-day the header
                    // originally carried comes back as midnight.
                    TestataOrdine.DataConsegna = DateTime.ParseExact(_dataConsegnaOriginal, "dd/MM/yyyy", CultureInfo.CurrentCulture);
                    LabelDataConsegna = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy");
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                }
            });

            ClickNuovoCliente = new Xamarin.Forms.Command(() =>
            {
            }, () => IsNuovoClienteToggled);

            ClickVendutoXReso = new Xamarin.Forms.Command(() =>
            {
            }, () => IsVendutoXResoToggled);
        }


        /// <summary>
        /// Commands mutate the header's fields in place, and only replacing the whole header raises
        /// a change notification.
        /// </summary>
        public TestataOrdine TestataOrdine
        {
            get => _testataOrdine;
            set
            {
                _testataOrdine = value;
                RaisePropertyChanged("TestataOrdine");
            }
        }

        public bool IsOrdineDiReso { get; private set; }

        public Xamarin.Forms.Command ShowNoteCommand { get; set; }

        public Xamarin.Forms.Command ShowPreferitiCommand { get; set; }

        public bool IsActiveNote
        {
            get => _isActiveNote;
            set
            {
                _isActiveNote = value;
                RaisePropertyChanged("IsActiveNote");
            }
        }

        public bool IsActivePreferiti
        {
            get => _isActivePreferiti;
            set
            {
                _isActivePreferiti = value;
                RaisePropertyChanged("IsActivePreferiti");
            }
        }

        public Xamarin.Forms.Command NotaRiferimentoCliente { get; set; }

        public Xamarin.Forms.Command NotaInterna { get; set; }

        public Xamarin.Forms.Command NotaEstesa { get; set; }

        public Xamarin.Forms.Command DataConsegna { get; set; }

        public Xamarin.Forms.Command ClickNuovoCliente { get; set; }

        public Xamarin.Forms.Command ClickVendutoXReso { get; set; }

        public bool IsNotaRifClienteToggled
        {
            get => _isNotaRifClienteToggled;
            set
            {
                _isNotaRifClienteToggled = value;
                RaisePropertyChanged("IsNotaRifClienteToggled");
            }
        }

        public bool IsNotaInternaToggled
        {
            get => _isNotaInternaToggled;
            set
            {
                _isNotaInternaToggled = value;
                RaisePropertyChanged("IsNotaInternaToggled");
            }
        }

        public bool IsNotaEsternaToggled
        {
            get => _isNotaEsternaToggled;
            set
            {
                _isNotaEsternaToggled = value;
                RaisePropertyChanged("IsNotaEsternaToggled");
            }
        }

        public bool IsDataConsegnaToggled
        {
            get => _isDataConsegnaToggled;
            set
            {
                _isDataConsegnaToggled = value;
                RaisePropertyChanged("IsDataConsegnaToggled");
            }
        }

        public bool IsNuovoClienteToggled
        {
            get => _isNuovoClienteToggled;
            set
            {
                _isNuovoClienteToggled = value;
                RaisePropertyChanged("IsNuovoClienteToggled");
            }
        }

        public bool IsVendutoXResoToggled
        {
            get => _isVendutoXResoToggled;
            set
            {
                _isVendutoXResoToggled = value;
                RaisePropertyChanged("IsVendutoXResoToggled");
            }
        }

        /// <summary>
        /// Holds the displayed date as "dd/MM/yyyy" text. It is also the value RefreshSwitchNote
        /// compares with _dataConsegnaOriginal, so both must keep the same format.
        /// </summary>
        public string LabelDataConsegna
        {
            get => _labelDataConsegna;
            set
            {
                _labelDataConsegna = value;
                RaisePropertyChanged("LabelDataConsegna");
            }
        }

        /// <summary>
        /// Reads the current parameter on every get. No change notification is raised for it, so a
        /// later parameter change is not pushed to the view by this class.
        /// </summary>
        public bool IsNotaEsternaVisible
        {
            get
            {
                return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataNotaEsternaTestataOrdine;
            }
        }

        public bool IsNuovoClienteVisible
        {
            get
            {
                return false;
            }
        }

        public bool IsNotaRiferimentoClienteVisible
        {
            get
            {
                // Read from the parameters on every get, like IsNotaEsternaVisible, with no change
                // notification.
                return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataNotaRiferimentoCliente;
            }
        }


        /// <summary>
        /// Derives each switch from the header's content rather than from the last user action. The
        /// reference switch is on if the note, the suffix or a non-zero protocol is present. The
        /// note switches are on for non-empty text. The date switch is on when the label text
        /// differs from the original.
        /// </summary>
        private void RefreshSwitchNote()
        {
            IsNotaRifClienteToggled = (!string.IsNullOrEmpty(TestataOrdine.NotaDoc) || !string.IsNullOrEmpty(TestataOrdine.SuffissoOrdineXcliente) || TestataOrdine.IdOrdineXCliente != 0);
            IsNotaInternaToggled = !string.IsNullOrEmpty(TestataOrdine.NotaEstesa);
            IsNotaEsternaToggled = !string.IsNullOrEmpty(TestataOrdine.NotaDiTestataXRighe);
            IsDataConsegnaToggled = LabelDataConsegna != _dataConsegnaOriginal;
        }


        /// <summary>
        /// Panel view model received from the caller and only held here for binding; nulled again
        /// by Dispose.
        /// </summary>
        public PannelloCollegamentiArticoloViewModel CollegamentiArticoloViewModel
        {
            get => _collegamentiArticoloViewModel;
            set
            {
                _collegamentiArticoloViewModel = value;
                RaisePropertyChanged("CollegamentiArticoloViewModel");
            }
        }

        /// <summary>
        /// Totals are only stored and announced here. Whoever creates the panel must set them,
        /// since nothing in this class computes them.
        /// </summary>
        public decimal Imponibile
        {
            get => _imponibile;
            set
            {
                _imponibile = value;
                RaisePropertyChanged("Imponibile");
            }
        }

        public decimal Iva
        {
            get => _iva;
            set
            {
                _iva = value;
                RaisePropertyChanged("Iva");
            }
        }

        public decimal Totale
        {
            get => _totale;
            set
            {
                _totale = value;
                RaisePropertyChanged("Totale");
            }
        }

        /// <summary>
        /// Nulls the header, the commands and the linked panel so bindings stop referencing them.
        /// Only TestataOrdine and CollegamentiArticoloViewModel raise change notifications; the
        /// command properties are plain setters. After this the instance should not be used, since
        /// every command handler and RefreshSwitchNote read TestataOrdine.
        /// </summary>
        public void Dispose()
        {
            TestataOrdine = null;
            ShowNoteCommand = null;
            ShowPreferitiCommand = null;
            NotaRiferimentoCliente = null;
            NotaInterna = null;
            NotaEstesa = null;
            DataConsegna = null;
            ClickNuovoCliente = null;
            ClickVendutoXReso = null;
            CollegamentiArticoloViewModel = null;
        }
    }
}
