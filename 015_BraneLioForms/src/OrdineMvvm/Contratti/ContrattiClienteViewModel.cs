/*
 * Lists one client's contracts so the user can pick one, then sends the chosen contract's id on a
 * message channel tied to a conversation id. The constructor starts loading the list in the
 * background and returns at once. When loading ends, the cells are filled and, if a default
 * contract id was given, the matching cell becomes the selection. Changing the selection refreshes
 * the visibility flag and the command's enabled state. Dispose clears the command, the selection
 * and the cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.Contratti
{
    public class ContrattiClienteViewModel : ViewModelBase, IDisposable
    {
        public ObservableCollection<CotrattiCellViewModel> ListaContratti { get; set; } = new ObservableCollection<CotrattiCellViewModel>();

        private Cliente _cliente;
        private string _contrattoDefault;

        /// <summary>
        /// Makes the message name unique per conversation: "SetNewContratto_" followed by this
        /// Guid.
        /// </summary>
        private readonly Guid _conversationId;

        public ContrattiClienteViewModel(Cliente cliente, string contrattoDefault, Guid conversationId)
        {
            _cliente = cliente;
            _contrattoDefault = contrattoDefault;
            _conversationId = conversationId;


            PrepareListaContratti();

            SelectContract = new Command
                                 (
                                     () =>
                                     {
                                         // Runs only while CanExecute holds, so SelectedContract
                                         // is not null here.
                                         MessagingCenter.Send<string>(SelectedContract.Contratto.Id, string.Format("SetNewContratto_{0}", _conversationId));
                                     },
                                     () =>
                                     {
                                         return IsVisibleSelectContratto;
                                     }
                                 );

        }

        public Command SelectContract { get; set; }

        private CotrattiCellViewModel _selectedContract;

        public CotrattiCellViewModel SelectedContract
        {
            get
            {
                return _selectedContract;
            }

            set
            {
                if (_selectedContract != value)
                {
                    _selectedContract = value;
                    RaisePropertyChanged(nameof(SelectedContract));
                    RaisePropertyChanged(nameof(IsVisibleSelectContratto));
                    // Re-runs the canExecute lambda so bound controls follow the new selection;
                    // the null check matters in Dispose, where the command is cleared before the
                    // selection.
                    SelectContract?.ChangeCanExecute();
                }
            }
        }
        public bool IsVisibleSelectContratto
        {
            get
            {
                return SelectedContract != null && !SelectedContract.IsSelected;
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it and ListaContratti fills after the constructor
        /// has returned.
        /// </summary>
        private async void PrepareListaContratti()
        {
            List<TestataContrattoXVisualizzazione> tempResultItems = new List<TestataContrattoXVisualizzazione>();
            await Task.Factory.StartNew(() =>
            {
                // Any error from the query is dropped, and the list stays empty.
                try
                {
                    tempResultItems = GestioneListino.GetListaTestateContrattoXCliente(Login.BraneLio.Ambiente.ambienteCorrente, _cliente, DateTime.Now);
                }
                catch (Exception)
                {
                }
            });
            foreach (var item in tempResultItems)
            {
                ListaContratti.Add(new CotrattiCellViewModel(item, item.Testata.Id == _contrattoDefault));
            }
            if (!string.IsNullOrWhiteSpace(_contrattoDefault))
            {
                // SingleOrDefault gives null when no cell matches and throws if more than one
                // does.
                SelectedContract = ListaContratti.SingleOrDefault(c => c.IsDefault);
            }
        }


        public void Dispose()
        {
            SelectContract = null;

            if (SelectedContract != null)
            {
                SelectedContract.Dispose();
                SelectedContract = null;
            }
            if (ListaContratti != null)
            {
                // Loops over a copy so the live collection is not walked while its items are
                // disposed.
                foreach (CotrattiCellViewModel item in ListaContratti.ToArray() ?? Enumerable.Empty<CotrattiCellViewModel>())
                {
                    item?.Dispose();
                }

                ListaContratti.Clear();
                ListaContratti = null;
            }
        }

        public string SelectedIDContract { get; set; }
    }
}
