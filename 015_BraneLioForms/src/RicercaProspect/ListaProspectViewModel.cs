/*
 * Loads ticket headers from the current environment's ticket data layer, wraps each in a prospect
 * cell and shows them in a searchable list. Every cell is kept in a full backing list, and the
 * bound observable collection holds only what should be shown. A search sets each cell's IsVisible
 * flag from the search terms and refills the bound collection with the visible cells. Clearing
 * empties the criteria and runs the search again. Each pass sets the panel to loading, then to
 * display or no-element, and updates the formatted total.
 */
using Login.BraneLio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.RicercaProspect
{
    public class ListaProspectViewModel : ViewModelBase
    {
        private CellRicercaProspectViewModel _itemSelected;
        private string _totaleProspect;
        private string _searchCriteria;

        /// <summary>
        /// Unfiltered list of every loaded cell; searching only toggles flags here and never
        /// removes entries, so a later search can bring back any cell.
        /// </summary>
        public List<CellRicercaProspectViewModel> ProspectCompleteCollection = new List<CellRicercaProspectViewModel>();
        public ObservableCollection<CellRicercaProspectViewModel> _prospectCollection = new ObservableCollection<CellRicercaProspectViewModel>();

        private StatePanel _statoPannello = StatePanel.InserisciParametri;

        public ListaProspectViewModel()
        {
            // Being async void, the load runs synchronously up to its first await and then
            // returns, so the commands below are created before the data arrives.
            LoadProspect();

            BeginSearchCommand = new Command(BeginSearch);
            ClearSearchCommand = new Command(ClearSearch);
        }

        public Command CreateNewProspectCommand { get; set; }
        public Command ModifyProspectCommand { get; set; }
        public Command CreateNewDocumentCommand { get; set; }

        /// <summary>
        /// Depends on the selection, which is why the ItemSelected setter raises a change for this
        /// property too.
        /// </summary>
        public bool IsVisibleCreateNewDocument => ItemSelected != null && GestioneParametri.IsAbilitataVisualizzazioneCreaDocumentoSuProspect(Ambiente.ambienteCorrente);

        public ObservableCollection<CellRicercaProspectViewModel> ProspectCollection
        {
            get
            {
                return _prospectCollection;
            }
            set
            {
                Set(ref _prospectCollection, value);
            }
        }

        public CellRicercaProspectViewModel ItemSelected
        {
            get
            {
                return _itemSelected;
            }
            set
            {
                // Notifications fire only when the reference actually changes; reassigning the
                // same cell raises nothing.
                if (_itemSelected != value)
                {
                    _itemSelected = value;
                    RaisePropertyChanged(nameof(ItemSelected));
                    RaisePropertyChanged(nameof(IsVisibleCreateNewDocument));
                }
            }
        }


        public StatePanel StatoPannello
        {
            get
            {
                return _statoPannello;
            }
            set
            {
                Set(ref _statoPannello, value);
            }
        }



        public string TotaleProspect
        {
            get
            {
                return _totaleProspect;
            }
            set
            {
                Set(ref _totaleProspect, value);
            }
        }



        public async void LoadProspect()
        {
            SearchCriteria = string.Empty;
            ItemSelected = null;
            ProspectCollection.Clear();
            ProspectCompleteCollection.Clear();
            StatoPannello = StatePanel.Caricamento;
            // Yields after setting the loading state so it can be shown before the synchronous
            // data call runs.
            await Task.Delay(150);

            Ambiente.ambienteCorrente.TicketDAL.GetListaTestateTicket().ForEach(i => ProspectCompleteCollection.Add(new CellRicercaProspectViewModel(i)));


            // On iOS the bound collection is replaced in one assignment; elsewhere the same
            // instance is filled item by item.
            if (Device.RuntimePlatform == "iOS")
                ProspectCollection = new ObservableCollection<CellRicercaProspectViewModel>(ProspectCompleteCollection);
            else
                ProspectCompleteCollection.ForEach(i => ProspectCollection.Add(i));

            // With a comma group separator, 1234 becomes "1,234", and an empty list gives "0".
            TotaleProspect = ProspectCompleteCollection.Count.ToString("#,0");
            StatoPannello = ProspectCompleteCollection.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        public Command BeginSearchCommand { get; private set; }

        public Command ClearSearchCommand { get; private set; }

        public string SearchCriteria
        {
            get
            {
                return _searchCriteria;
            }
            set
            {
                Set(ref _searchCriteria, value);
            }
        }

        private async void BeginSearch()
        {
            ItemSelected = null;
            ProspectCollection.Clear();
            StatoPannello = StatePanel.Caricamento;
            await Task.Delay(150);

            // Splits the criteria into terms and returns a regex that is stripped from the note
            // text before matching.
            var splitFilter = GestioneUtility.GetSplitFilterStandard(SearchCriteria, out Regex rex);


            foreach (var cellListaProspect in ProspectCompleteCollection)
            {
                // Each cell starts visible, and every term must then match, so an empty term list
                // leaves all cells visible. With two terms, a cell stays visible only if each term
                // appears in note 0, 1 or 3 after stripping and uppercasing. Note 2 is never
                // searched.
                cellListaProspect.IsVisible = true;
                splitFilter.ForEach(i =>

                    cellListaProspect.IsVisible &= rex.Replace(cellListaProspect.TestataTicket.NoteAlfaNumeriche[0], string.Empty).ToUpper().Contains(i) ||
                                            rex.Replace(cellListaProspect.TestataTicket.NoteAlfaNumeriche[1], string.Empty).ToUpper().Contains(i) ||
                                            rex.Replace(cellListaProspect.TestataTicket.NoteAlfaNumeriche[3], string.Empty).ToUpper().Contains(i));
            }

            // Follows the same per-platform rule as the initial load.
            if (Device.RuntimePlatform == "iOS")
                ProspectCollection = new ObservableCollection<CellRicercaProspectViewModel>(ProspectCompleteCollection.Where(i => i.IsVisible));
            else
                ProspectCompleteCollection.Where(i => i.IsVisible).ForEach(i => ProspectCollection.Add(i));


            // The total and the final state count the prospects the search leaves visible.
            TotaleProspect = ProspectCompleteCollection.Count(i => i.IsVisible).ToString("#,0");
            StatoPannello = ProspectCompleteCollection.Any(i => i.IsVisible) ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

        }

        void ClearSearch()
        {
            SearchCriteria = string.Empty;
            // Re-filters the cells already in memory rather than reloading them from the data
            // layer.
            BeginSearch();
        }
    }
}
