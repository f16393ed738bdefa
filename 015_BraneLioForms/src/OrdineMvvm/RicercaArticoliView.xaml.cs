/*
 * Hosts the article search panel and moves keyboard focus between its filter entries on request
 * from elsewhere. When a RicercaArticoliViewModel becomes the binding context, the view subscribes
 * to two MessagingCenter string messages whose names end with the model's ConversationId, so each
 * conversation drives only its own view. Each message waits half a second, then focuses or
 * unfocuses one of four entries, picked from model flags and from which quick-search field was
 * focused last. That last choice is persisted per environment through the GestioneUtility cache,
 * so it survives new instances of the view.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using System.Threading.Tasks;

namespace BraneLio.Forms.OrdineMvvm {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RicercaArticoliView : ContentView {
        /// <summary>
        /// Set from BindingContext in OnBindingContextChanged; the focus handlers assume a bound
        /// RicercaArticoliViewModel on entry and check it again after their delay.
        /// </summary>
        private RicercaArticoliViewModel _model;
        /// <summary>
        /// Read once per instance from the cache, so a new view reopens on the field the user last
        /// chose.
        /// </summary>
        private bool _isLastFocusedContiene = GestioneUtility.GetCache_TipoFocusFiltroVeloce(Login.BraneLio.Ambiente.ambienteCorrente);

        public RicercaArticoliView() {
            InitializeComponent();
            // iOS gets its own list content type and every other platform shares ContentListaXUWP.
            if(Device.RuntimePlatform == Device.iOS)
                ContentListView.Content = new ContentListaXiOS();
            else
                ContentListView.Content = new ContentListaXUWP();
        }

        public bool IsLastFocusedContiene {
            get {
                return _isLastFocusedContiene;
            }
            set {
                // Writes the cache only on a real change, stored as "1" for Contiene and "0" for
                // Inizia.
                if(_isLastFocusedContiene != value) {
                    _isLastFocusedContiene = value;
                    GestioneUtility.SaveCache_TipoFocusFiltroVeloce(Login.BraneLio.Ambiente.ambienteCorrente, _isLastFocusedContiene ? "1" : "0");
                }
            }
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            if(BindingContext is RicercaArticoliViewModel model) {
                _model = model;
                MessagingCenter.Subscribe<string>(this, $"FocusFiltroRicercaArticolo{_model.ConversationId}", FocusFiltroRicercaArticolo);
                MessagingCenter.Subscribe<string>(this, $"LostFocusFiltroRicercaArticolo{_model.ConversationId}", LostFocusFiltroRicercaArticolo);
            }
            else if(_model != null) {
                MessagingCenter.Unsubscribe<string>(this, $"FocusFiltroRicercaArticolo{_model.ConversationId}");
                MessagingCenter.Unsubscribe<string>(this, $"LostFocusFiltroRicercaArticolo{_model.ConversationId}");
                _model = null;
            }
        }

        private async void FocusFiltroRicercaArticolo(string msg) {
            // Auto-focus applies only to the plain quick search and only while the result list is
            // still empty.
            if(_model.IsRicercaAvanzata == false && _model.IsRicercaXUltimiOrdini == false && _model.Results.Any() == false) {
                await Task.Delay(500);
                if(_model == null)
                    return;
                // Indexed search with three fields focuses Contiene or Inizia by the last choice;
                // indexed search otherwise uses the single field; non-indexed search uses Filtro.
                if(_model.IsActiveRicercaIndicizzata == true) {
                    if(_model.IsAbilitataRicercaVeloceConFiltroTreCampi == true) {
                        if(IsLastFocusedContiene == true) {
                            Contiene_SearchCriteria.Focus();
                        }
                        else {
                            Inizia_SearchCriteria.Focus();
                        }
                    }
                    else {
                        ContieneSingolo_SearchCriteria.Focus();
                    }
                }
                else {
                    Filtro.Focus();
                }
            }
        }

        private async void LostFocusFiltroRicercaArticolo(string msg) {
            // Unlike the focus handler, this ignores Results, so focus is released even when
            // results exist.
            if(_model.IsRicercaAvanzata == false && _model.IsRicercaXUltimiOrdini == false) {
                await Task.Delay(500);
                if(_model == null)
                    return;
                if(_model.IsActiveRicercaIndicizzata == true) {
                    if(_model.IsAbilitataRicercaVeloceConFiltroTreCampi == true) {
                        if(IsLastFocusedContiene == true) {
                            Contiene_SearchCriteria.Unfocus();
                        }
                        else {
                            Inizia_SearchCriteria.Unfocus();
                        }
                    }
                    else {
                        ContieneSingolo_SearchCriteria.Unfocus();
                    }
                }
                else {
                    Filtro.Unfocus();
                }
            }
        }

        /// <summary>
        /// Each Focused handler records the choice through the property, which also saves it to the
        /// cache.
        /// </summary>
        private void Inizia_SearchCriteria_Focused(object sender, FocusEventArgs e) {
            IsLastFocusedContiene = false;
        }

        private void Contiene_SearchCriteria_Focused(object sender, FocusEventArgs e) {
            IsLastFocusedContiene = true;
        }
    }
}
