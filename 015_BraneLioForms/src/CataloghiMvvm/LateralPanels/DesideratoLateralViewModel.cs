/*
 * A side-panel view model that shows a list of cart rows and a favorites view, and switches
 * between the two. Rows arrive through a MessagingCenter message whose key carries the function
 * id, and each message replaces the whole list. The selected row controls the photo visibility and
 * the row label. Its commands open the article's media popup or send the row id back through a
 * second keyed message. Dispose unsubscribes from the message and releases the commands, the
 * selection and the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.LateralPanels;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using GalaSoft.MvvmLight;

namespace BraneLio.Forms.CataloghiMvvm.LateralPanels
{
    public class DesideratoLateralViewModel : ViewModelBase, IDisposable
    {
        #region ImplementazioneCarrellino

        /// <summary>
        /// Added to both message keys, so panels created with different function ids neither
        /// receive nor send each other's messages.
        /// </summary>
        private readonly Guid _functionId;
        public ObservableCollection<CellCarrellinoViewModel> ItemsCarrellino { get; set; } = new ObservableCollection<CellCarrellinoViewModel>();

        #endregion ImplementazioneCarrellino

        public DesideratoLateralViewModel(PannelloCollegamentiArticoloViewModel pannelloCollegamentiArticolo, Guid functionId)
        {
            CollegamentiArticoloViewModel = pannelloCollegamentiArticolo;
            _functionId = functionId;

            // IsVisibleCarellino is computed from the list and has no setter, so every add, remove
            // or clear must announce its change from here.
            ItemsCarrellino.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged("IsVisibleCarellino");
            };

            #region ImplementazioneCarrellino

            //Gestione Carrellino
            ShowCarrellinoCommand = new Command(() =>
             {
                 // The two commands act as an exclusive toggle: each is enabled only while its own
                 // view is inactive. Both are refreshed so that both bound buttons re-evaluate. At
                 // start favorites is active, so only this command is enabled.
                 IsActiveCarrellino = true;
                 IsActivePreferiti = false;
                 ShowCarrellinoCommand.ChangeCanExecute();
                 ShowPreferitiCommand.ChangeCanExecute();
             }, () => !IsActiveCarrellino);

            ShowPreferitiCommand = new Command(() =>
            {
                IsActivePreferiti = true;
                IsActiveCarrellino = false;
                ShowCarrellinoCommand.ChangeCanExecute();
                ShowPreferitiCommand.ChangeCanExecute();
            }, () => !IsActivePreferiti);

            ShowImageSelectedCommand = new Command(() =>
            {
                // Opens the multimedia popup for the article of the currently selected row.
                PopUpManager.OpenFileMultimedialePopUp(SelectedItem.RigaOrdine.art, 700, 500);
            });

            GoToRigaCarrelloCommand = new Command(() =>
            {
                // Sends the selected row's IdRiga as text on the RicercaToCarrello key for this
                // function id, for whichever subscriber uses the same id.
                MessagingCenter.Send(SelectedItem.RigaOrdine.IdRiga.ToString(), $"RicercaToCarrello_{_functionId}");
            });

            //Gestione visualizzazione di listview carrello e preferiti
            MessagingCenter.Subscribe<System.Collections.Generic.List<CellCarrellinoViewModel>>(this, $"CaricamentoCarrellino_{_functionId}", (databaseItems) =>
            {
                // The selection is reset before the new rows are added, so it never points to a
                // row from the previous load. Clear and each Add fire CollectionChanged,
                // refreshing IsVisibleCarellino every time.
                ItemsCarrellino.Clear();
                SelectedItem = null;
                databaseItems.ForEach(i => { ItemsCarrellino.Add(i); });
            }, null);

            #endregion ImplementazioneCarrellino
        }

        #region ImplementazioneCarrellino

        #region Commands

        public Command ShowCarrellinoCommand
        {
            get;
            set;
        }

        public Command ShowPreferitiCommand
        {
            get;
            set;
        }

        #endregion Commands

        #region Properties

        private bool _isActiveCarrellino;

        public bool IsActiveCarrellino
        {
            get { return _isActiveCarrellino; }
            set
            {
                _isActiveCarrellino = value;
                RaisePropertyChanged("IsActiveCarrellino");
            }
        }

        /// <summary>
        /// Starts true, so the panel opens on the favorites view with the cart command enabled.
        /// </summary>
        private bool _isActivePreferiti = true;

        public bool IsActivePreferiti
        {
            get { return _isActivePreferiti; }
            set
            {
                _isActivePreferiti = value;
                RaisePropertyChanged("IsActivePreferiti");
            }
        }

        /// <summary>
        /// Becomes true once the list holds at least one row.
        /// </summary>
        public bool IsVisibleCarellino => ItemsCarrellino.Any();

        public Command ShowImageSelectedCommand
        {
            get;
            set;
        }

        public Command GoToRigaCarrelloCommand
        {
            get;
            set;
        }

        #endregion Properties

        #region SelectedItem

        private CellCarrellinoViewModel _selectedItem;

        public CellCarrellinoViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // An unchanged selection returns early and sends no notifications. Any real change
                // also notifies the two properties computed from the selection.
                if (_selectedItem == value)
                    return;

                _selectedItem = value;

                RaisePropertyChanged("SelectedItem");
                RaisePropertyChanged("IsVisibleFotoCarrellino");
                RaisePropertyChanged("LabelIdRiga");
            }
        }

        public bool IsVisibleFotoCarrellino
        {
            get
            {
                // False when nothing is selected. Otherwise true only if film media is available
                // for the selected article.
                return SelectedItem != null &&
                       Utility_view.IsMediaArticoloDisponibile(SelectedItem.RigaOrdine.art, MediaFormat.Film);
            }
        }

        /// <summary>
        /// With no selection the null-conditional leaves the id empty, so the label is the
        /// translated text followed by a space.
        /// </summary>
        public string LabelIdRiga => $"{TranslateHelper.GetLabel("DesideratoLateral.Riga")} {SelectedItem?.RigaOrdine.IdRiga}";

        #endregion SelectedItem

        #region Information

        private PannelloCollegamentiArticoloViewModel _collegamentiArticoloViewModel;

        public PannelloCollegamentiArticoloViewModel CollegamentiArticoloViewModel
        {
            get
            {
                return _collegamentiArticoloViewModel;
            }
            set
            {
                _collegamentiArticoloViewModel = value;
                RaisePropertyChanged("CollegamentiArticoloViewModel");
            }
        }

        /// <summary>
        /// Imponibile, Iva and Totale are plain notifying values. Nothing in this class assigns
        /// them or derives Totale from the other two.
        /// </summary>
        private decimal _imponibile;

        public decimal Imponibile
        {
            get { return _imponibile; }
            set
            {
                _imponibile = value;
                RaisePropertyChanged("Imponibile");
            }
        }

        private decimal _iva;

        public decimal Iva
        {
            get { return _iva; }
            set
            {
                _iva = value;
                RaisePropertyChanged("Iva");
            }
        }

        private decimal _totale;

        public decimal Totale
        {
            get { return _totale; }
            set
            {
                _totale = value;
                RaisePropertyChanged("Totale");
            }
        }

        #endregion Information

        #endregion ImplementazioneCarrellino

        /// <summary>
        /// The unsubscribe comes first and uses the same key built from _functionId, so a late
        /// message cannot refill the list while it is being released.
        /// </summary>
        public void Dispose()
        {
            #region ImplementazioneCarrellino

            MessagingCenter.Unsubscribe<System.Collections.Generic.List<CellCarrellinoViewModel>>(this, $"CaricamentoCarrellino_{_functionId}");

            ShowCarrellinoCommand = null;
            ShowPreferitiCommand = null;
            ShowImageSelectedCommand = null;
            GoToRigaCarrelloCommand = null;
            SelectedItem = null;

            CollegamentiArticoloViewModel = null;

            if (ItemsCarrellino != null)
            {
                // The list is cleared while still referenced, so bound views get the Reset
                // notification before the reference is dropped.
                ClearItemsCarrellino();
                ItemsCarrellino = null;
            }

            #endregion ImplementazioneCarrellino
        }

        private void ClearItemsCarrellino()
        {
            #region ImplementazioneCarrellino

            // Lets the helper be called even after Dispose has set the list to null.
            if (ItemsCarrellino == null)
                return;

            ItemsCarrellino.Clear();

            #endregion ImplementazioneCarrellino
        }
    }
}
