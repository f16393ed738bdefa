/*
 * Hosts two tabs for one document: an article list and a size-and-colour detail for the selected
 * article. The constructor builds both child view models, then wires two commands that switch the
 * active tab. When the detail tab opens, it loads the selected row and the order header from the
 * list. A message handler, keyed by the function id, appends sales records to the selected row's
 * note and saves the row. The list's ItemSelected event keeps the "last sold" visibility flag in
 * step with the selection. Dispose removes the message subscription.
 */
using GalaSoft.MvvmLight;
using System;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;

namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm
{
    public class TabListaArticoliNonInoltratiMvvmViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Supplies the selected row (ItemSelezionato) and the order header (TestataOrdine), which
        /// both the detail tab command and the message handler read.
        /// </summary>
        private ListaArticoliNonInoltratiMvvmViewModel _listaArticoli;
        /// <summary>
        /// Keeps the internal code of the article it last loaded, which ShowTagliaEColore compares
        /// before reloading.
        /// </summary>
        private DettaglioTagliaEColoreDocumentiNonInoltratiViewModel _dettaglioTagliaEColore;

        /// <summary>
        /// Tab captions are resolved once, when the instance is built; the Text2 captions start
        /// null and change only through their setters.
        /// </summary>
        private string _tabListaArticoli_Text1 = TranslateHelper.GetLabel("TabListaArticoliNonInoltratiMvvm.ListaArticoli");
        private string _tabListaArticoli_Text2;
        private string _tabTagliaEColore_Text1 = TranslateHelper.GetLabel("TabListaArticoliNonInoltratiMvvm.DettaglioTagliaColore");
        private string _tabTagliaEColore_Text2;

        private bool _isVisibileListaArticoli;
        /// <summary>
        /// The list tab starts active. Both commands set the two active flags as a pair, so after
        /// either one runs exactly one tab is active.
        /// </summary>
        private bool _isActiveTabListaArticoli = true;

        private bool _isActiveTabTagliaEColore;
        private bool _isVisibileTagliaEColore;


        /// <summary>
        /// Makes the message name unique to this instance, for example
        /// "SettaQuantitaUltimoVendutoSuReso" followed by the guid. Dispose rebuilds the same
        /// string to unsubscribe, so the two formats must stay identical.
        /// </summary>
        private readonly Guid _functionId;
        private bool _isReso;

        private bool _isVisibleUltimoVendutoReso;

        public TabListaArticoliNonInoltratiMvvmViewModel(bool isReso, Guid FunctionId)
        {
            _functionId = FunctionId;

            // IsReso is set before the list is created because its value is passed into the list's
            // constructor; changing IsReso later does not reach the list.
            IsReso = isReso;

            ListaArticoli = new ListaArticoliNonInoltratiMvvmViewModel(IsReso, _functionId);
            DettaglioTagliaEColore = new DettaglioTagliaEColoreDocumentiNonInoltratiViewModel();

            ShowListaArticoli = new Command(() =>
            {
                IsActiveTabListaArticoli = true;
                IsActiveTabTagliaEColore = false;
            });
            ShowTagliaEColore = new Command(() =>
            {
                IsActiveTabListaArticoli = false;
                IsActiveTabTagliaEColore = true;

                // Opening this tab reloads detail only when the selected article's internal code
                // differs from the one already loaded. Switching back and forth on the same
                // article keeps the earlier detail. Nothing is loaded when no item is selected.
                if (ListaArticoli.ItemSelezionato == null || DettaglioTagliaEColore.codiceInternoArticoloSelezionato == ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno) return;

                DettaglioTagliaEColore.CaricaDettaglioTagliaEColore(ListaArticoli.ItemSelezionato.RigaOrdine, ListaArticoli.TestataOrdine);
            });

            // For each received record, the handler appends "DataRegistrazione - PkDoc - Quantita,
            // " to the selected row's note and saves the row with its header. It then copies the
            // note into NoteDiRiga so the list shows it. With two records, the row is saved twice,
            // and the second save carries both segments. The popup closes after the loop, even
            // when the list is empty.
            MessagingCenter.Subscribe<System.Collections.Generic.List<Login.BraneLio.Entity.RigaDDTConInfo>>(this, string.Format("SettaQuantitaUltimoVendutoSuReso{0}", FunctionId), (listaArticoliDaRedere) =>
            {
                foreach(var x in listaArticoliDaRedere)
                {
                    ListaArticoli.ItemSelezionato.RigaOrdine.Nota += x.DataRegistrazione + " - " + x.PkDoc + " - " + x.Quantita + ",    ";
                    // The row id is copied into a local because InsertOrUpdateRigaOrdine takes it
                    // by ref.
                    int idRigaTroncone = ListaArticoli.ItemSelezionato.RigaOrdine.IdRiga;
                    Login.BraneLio.BLL.GestioneDocumento.InsertOrUpdateRigaOrdine(Login.BraneLio.Ambiente.ambienteCorrente, ListaArticoli.ItemSelezionato.RigaOrdine, ListaArticoli.TestataOrdine, ref idRigaTroncone, null, false);
                    ListaArticoli.ItemSelezionato.NoteDiRiga = ListaArticoli.ItemSelezionato.RigaOrdine.Nota;
                }

                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
            }, null);

            // After each selection event, the flag is true only when an item is selected, and
            // false when the selection is cleared.
            ListaArticoli.ItemSelected += new System.EventHandler<NewValueEventArgs>((s, e) =>
            {
                if (ListaArticoli.ItemSelezionato != null)
                {
                    IsVisibleUltimoVendutoReso = true;
                }
                else
                {
                    IsVisibleUltimoVendutoReso = false;
                }
            });

            // The same check runs once at construction, so the flag matches any existing selection
            // before an ItemSelected event arrives.
            if (ListaArticoli.ItemSelezionato != null)
            {
                IsVisibleUltimoVendutoReso = true;
            }
            else
            {
                IsVisibleUltimoVendutoReso = false;
            }
        }

        public Command UltimoVendutoResoCommand { get; set; }

        public Command ShowListaArticoli { get; set; }
        public Command ShowTagliaEColore { get; set; }

        public bool IsReso
        {
            get { return _isReso; }
            set { _isReso = value; RaisePropertyChanged(() => IsReso); }
        }

        #region Properties

        public ListaArticoliNonInoltratiMvvmViewModel ListaArticoli
        {
            get { return _listaArticoli; }
            set { _listaArticoli = value; RaisePropertyChanged(() => ListaArticoli); }
        }

        public string TabListaArticoli_Text1
        {
            get { return _tabListaArticoli_Text1; }
            set { _tabListaArticoli_Text1 = value; RaisePropertyChanged(() => TabListaArticoli_Text1); }
        }

        public string TabListaArticoli_Text2
        {
            get { return _tabListaArticoli_Text2; }
            set { _tabListaArticoli_Text2 = value; RaisePropertyChanged(() => TabListaArticoli_Text2); }
        }

        public DettaglioTagliaEColoreDocumentiNonInoltratiViewModel DettaglioTagliaEColore
        {
            get { return _dettaglioTagliaEColore; }
            set { _dettaglioTagliaEColore = value; RaisePropertyChanged(() => DettaglioTagliaEColore); }
        }

        public string TabTagliaEColore_Text1
        {
            get { return _tabTagliaEColore_Text1; }
            set { _tabTagliaEColore_Text1 = value; RaisePropertyChanged(() => TabTagliaEColore_Text1); }
        }

        public string TabTagliaEColore_Text2
        {
            get { return _tabTagliaEColore_Text2; }
            set { _tabTagliaEColore_Text2 = value; RaisePropertyChanged(() => TabTagliaEColore_Text2); }
        }

        public bool IsActiveTabListaArticoli
        {
            get { return _isActiveTabListaArticoli; }
            set { _isActiveTabListaArticoli = value; RaisePropertyChanged(() => IsActiveTabListaArticoli); }
        }

        public bool IsVisibileListaArticoli
        {
            get { return _isVisibileListaArticoli; }
            set { _isVisibileListaArticoli = value; RaisePropertyChanged(() => IsVisibileListaArticoli); }
        }

        public bool IsActiveTabTagliaEColore
        {
            get { return _isActiveTabTagliaEColore; }
            set { _isActiveTabTagliaEColore = value; RaisePropertyChanged(() => IsActiveTabTagliaEColore); }
        }

        public bool IsVisibileTagliaEColore
        {
            get { return _isVisibileTagliaEColore; }
            set { _isVisibileTagliaEColore = value; RaisePropertyChanged(() => IsVisibileTagliaEColore); }
        }
        #endregion
        /// <summary>
        /// Bound visibility for the last-sold/return action, driven only by whether the list has a
        /// selected item.
        /// </summary>
        public bool IsVisibleUltimoVendutoReso
        {
            get { return _isVisibleUltimoVendutoReso; }
            set
            {
                _isVisibleUltimoVendutoReso = value; RaisePropertyChanged(() => IsVisibleUltimoVendutoReso);
            }
        }


        #region Dispose
        /// <summary>
        /// Dispose releases both child view models and drops the commands. The MessagingCenter
        /// subscription is removed here.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<System.Collections.Generic.List<Login.BraneLio.Entity.RigaDDTConInfo>>(this, string.Format("SettaQuantitaUltimoVendutoSuReso{0}", _functionId));
            // The children are disposed before their properties are nulled. The null-conditional
            // calls mean a second Dispose skips them instead of throwing.
            ListaArticoli?.Dispose();
            ListaArticoli = null;
            DettaglioTagliaEColore?.Dispose();
            DettaglioTagliaEColore = null;
            UltimoVendutoResoCommand = null;
            ShowListaArticoli = null;
            ShowTagliaEColore = null;
        }
        #endregion
    }
}
