/*
 * Backs a two-tab return-request screen: one tab lists articles, the other shows a size-and-colour
 * breakdown for the article selected in that list. The constructor builds both child view models
 * and wires two commands that switch the active-tab flags, each command setting one flag true and
 * the other false. Opening the breakdown tab pulls the selected order row and the order header
 * from the list view model and hands them to the detail view model. Every property setter raises a
 * change notification even when the value is unchanged. Dispose releases both children and drops
 * the commands.
 */
using System;
using GalaSoft.MvvmLight;
using Xamarin.Essentials;
using Xamarin.Forms;
using BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm;
using Login.BraneLio.BLL;
using RalsaZa;

namespace BraneLio.Forms.DocumentiMvvm.Rischiesteresi
{
    public class TabArticoliRichiestaResoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Tab captions are resolved through TranslateHelper when the instance is built, so a later
        /// language change shows only if a caller reassigns them through the setters.
        /// </summary>
        private string _tabListaArticoli_Text1 = TranslateHelper.GetLabel("TabListaArticoliNonInoltratiMvvm.ListaArticoli");
        private  ListaArticoliNonInoltratiMvvmViewModel _listaArticoli; 

        private string _tabTagliaEColore_Text1 = TranslateHelper.GetLabel("TabListaArticoliNonInoltratiMvvm.DettaglioTagliaColore");
        private DettaglioTagliaEColoreDocumentiNonInoltratiViewModel _dettaglioTagliaEColore;

        /// <summary>
        /// The second caption lines start null, so bound labels stay empty until a value is
        /// assigned.
        /// </summary>
        private string _tabListaArticoli_Text2;
        private string _tabTagliaEColore_Text2;

        /// <summary>
        /// The list tab starts active and the breakdown tab inactive, the same state
        /// ShowListaArticoli produces.
        /// </summary>
        private bool _isActiveTabListaArticoli = true;

        /// <summary>
        /// The visibility flags start false and are separate from the active-tab flags; neither tab
        /// command changes them.
        /// </summary>
        private bool _isVisibileListaArticoli;

        private bool _isActiveTabTagliaEColore;

        private bool _isVisibileTagliaEColore;

        /// <summary>
        /// Stored once and forwarded to the article list; the detail view model does not receive
        /// it.
        /// </summary>
        private readonly Guid _functionId;

        public TabArticoliRichiestaResoViewModel(bool isReso, Guid FunctionId)
        {
            _functionId = FunctionId;

            // Only the article list gets the return flag and function id; the breakdown view model
            // starts empty and receives its data later through CaricaDettaglioTagliaEColore.
            ListaArticoli = new ListaArticoliNonInoltratiMvvmViewModel(isReso, _functionId);

            DettaglioTagliaEColore = new DettaglioTagliaEColoreDocumentiNonInoltratiViewModel();

            // Switching back to the list only flips flags; the list keeps its selection and data.
            ShowListaArticoli = new Command(() =>
            {
                IsActiveTabListaArticoli = true;
                IsActiveTabTagliaEColore = false;
            });

            // The lambda reads ListaArticoli and DettaglioTagliaEColore when it runs, not when it
            // is created, so it always uses the current child instances.
            ShowTagliaEColore = new Command(() =>
            {
                IsActiveTabListaArticoli = false;
                IsActiveTabTagliaEColore = true;
                // The breakdown reloads only when a different item is selected; if the loaded item
                // code matches the selected one, switching tabs keeps the current data. With no
                // item selected nothing is loaded; otherwise this check assumes the selected item
                // has an order row and article.
                if (ListaArticoli.ItemSelezionato == null)
                {
                    return;
                }
                if (DettaglioTagliaEColore.codiceInternoArticoloSelezionato == ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno)
                {
                    return;

                }
                // Both the selected row and the list's order header are passed, so the breakdown
                // is built in the context of the whole order.
                DettaglioTagliaEColore.CaricaDettaglioTagliaEColore(ListaArticoli.ItemSelezionato.RigaOrdine,ListaArticoli.TestataOrdine);

            });

           
        }

        /// <summary>
        /// The constructor does not create this command, so it stays null unless a caller assigns
        /// it.
        /// </summary>
        public Command UltimoVendutoResoCommand { get; set; }
        public Command ShowListaArticoli { get; set; }
        public Command ShowTagliaEColore { get; set; }

        public ListaArticoliNonInoltratiMvvmViewModel ListaArticoli
        {
            get => _listaArticoli;
            set
            {
                _listaArticoli = value;
                RaisePropertyChanged(nameof(ListaArticoli));
            }
        }

        public string TabListaArticoli_Text1
        {
            get => _tabListaArticoli_Text1;
            set
            {
                _tabListaArticoli_Text1 = value;
                RaisePropertyChanged(nameof(TabListaArticoli_Text1));
            }
        }

        public string TabListaArticoli_Text2
        {
            get => _tabListaArticoli_Text2;
            set
            {
                _tabListaArticoli_Text2 = value;
                RaisePropertyChanged(nameof(TabListaArticoli_Text2));
            }
        }

        public DettaglioTagliaEColoreDocumentiNonInoltratiViewModel DettaglioTagliaEColore
        {
            get => _dettaglioTagliaEColore;
            set
            {
                _dettaglioTagliaEColore = value;
                RaisePropertyChanged(nameof(DettaglioTagliaEColore));
            }
        }

        public string TabTagliaEColore_Text1
        {
            get => _tabTagliaEColore_Text1;
            set
            {
                _tabTagliaEColore_Text1 = value;
                RaisePropertyChanged(nameof(TabTagliaEColore_Text1));
            }
        }

        public string TabTagliaEColore_Text2
        {
            get => _tabTagliaEColore_Text2;
            set
            {
                _tabTagliaEColore_Text2 = value;
                RaisePropertyChanged(nameof(TabTagliaEColore_Text2));
            }
        }

        public bool IsActiveTabListaArticoli
        {
            get => _isActiveTabListaArticoli;
            set
            {
                _isActiveTabListaArticoli = value;
                RaisePropertyChanged(nameof(IsActiveTabListaArticoli));
            }
        }

        public bool IsVisibileListaArticoli
        {
            get => _isVisibileListaArticoli;
            set
            {
                _isVisibileListaArticoli = value;
                RaisePropertyChanged(nameof(IsVisibileListaArticoli));
            }
        }

        public bool IsActiveTabTagliaEColore
        {
            get => _isActiveTabTagliaEColore;
            set
            {
                _isActiveTabTagliaEColore = value;
                RaisePropertyChanged(nameof(IsActiveTabTagliaEColore));
            }
        }

        public bool IsVisibileTagliaEColore
        {
            get => _isVisibileTagliaEColore;
            set
            {
                _isVisibileTagliaEColore = value;
                RaisePropertyChanged(nameof(IsVisibileTagliaEColore));
            }
        }

        /// <summary>
        /// Each child is disposed before its reference is cleared, and the null-conditional calls
        /// let a second Dispose pass over already-cleared properties. Clearing through the setters
        /// raises change notifications, so bound views see null.
        /// </summary>
        public void Dispose()
        {
            ListaArticoli?.Dispose();
            ListaArticoli = null;

            DettaglioTagliaEColore?.Dispose();
            DettaglioTagliaEColore = null;

            // Dropping the commands releases the lambdas, which capture this instance.
            UltimoVendutoResoCommand = null;
            ShowListaArticoli = null;
            ShowTagliaEColore = null;
            
        }
    }
}
