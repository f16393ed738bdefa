/*
 * A Xamarin.Forms view that lists article search results as RigaOrdineModel rows, bound to a
 * GrigliaSemplificataRicercaArticoloModel that the constructor builds and sets as BindingContext.
 * Rows are filled lazily, without pricing, as they scroll into view. Taps and row commands raise
 * rigaSelezionata_Event, whose handler stores the selected row and marks it. The command path then
 * also deselects the other rows and updates the totals label. Completing the filter text reloads
 * the data, and the clear button resets the filter.
 */
using System;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GrigliaSemplificataRicercaArticoloView : ContentView, IIdentity, IResponderView {
		public GrigliaSemplificataRicercaArticoloModel model;
		public PopUpRicercaArticoliSemplificataView.TipoVisualizzazione tipoVisualizzazione;
		public RigaPromozioneCellModel rigaPromozione;
		public bool isVisualizzaFotoEDisponibilita;

		public RigaOrdineModel rigaOrdine;

		public string MyMBId { get { return "GrigliaSemplificataRicercaArticoloView"; } }

		public event EventHandler rigaSelezionata_Event;


		public GrigliaSemplificataRicercaArticoloView(PopUpRicercaArticoliSemplificataView.TipoVisualizzazione tipoVisualizzazione, RigaPromozioneCellModel rigaPromozione, bool isVisualizzaFotoEDisponibilita) {
			InitializeComponent();

			this.tipoVisualizzazione = tipoVisualizzazione;
			this.rigaPromozione = rigaPromozione;
			this.isVisualizzaFotoEDisponibilita = isVisualizzaFotoEDisponibilita;

			this.model = new GrigliaSemplificataRicercaArticoloModel(this, tipoVisualizzazione, rigaPromozione, isVisualizzaFotoEDisponibilita);
			BindingContext = model;

			// Raisers pass the chosen row as sender, not the view, so the handler recovers the row
			// by casting sender.
			rigaSelezionata_Event += delegate (object sender, EventArgs e) {
				rigaOrdine = sender as RigaOrdineModel;
				rigaOrdine.isSelezionato = true;
			};
		}

		void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e) {
			rigaOrdine = e.Item as RigaOrdineModel;
			if (rigaSelezionata_Event != null) {
				this.rigaSelezionata_Event(rigaOrdine, null);
			}
		}

		private void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e) {
			// Rows that are not valid results are left untouched.
			if (!(e.Item as RigaOrdineModel).isRisultatoValido) {
				return;
			}
			var rigadata = e.Item as RigaOrdineModel;
			// The flag set below marks rows already filled, so scrolling back over a row does not
			// rebuild it.
			if (!rigadata.isRisultatoValido || rigadata.rigaOrdine.isPrezzaturaGiaCalcolata) {
				return;
			}

			var nuovaRiga = new RigaOrdine();
			// A fresh RigaOrdine is built from the row's article with the no-pricing routine and
			// then replaces the row's own order line.
			Login.BraneLio.BLL.GestioneDocumento.PopolaRigaDaArticolo_NoPrezzatura(Ambiente.ambienteCorrente, ref nuovaRiga, rigadata.rigaOrdine.art, 0);
			(e.Item as RigaOrdineModel).rigaOrdine = nuovaRiga;
			(e.Item as RigaOrdineModel).rigaOrdine.isPrezzaturaGiaCalcolata = true;

			// Highlighting is recomputed against the current filter text before the row refreshes
			// its display.
			rigadata.SetCodiceEvidenziato(model.textFilter);
			rigadata.SetTextEvidenziato(model.textFilter);
			rigadata.DataRefresh();
		}

		void Filtro_TextChanged(object sender, TextChangedEventArgs e) { }

		void TextFiltroCompleted(object sender, EventArgs e) {
			// The reload happens only when entry is completed, since Filtro_TextChanged does
			// nothing per keystroke.
			model.LoadDataDaFiltro(model.textFilter);
		}

		void btPulisciFiltroClicked(object sender, EventArgs e) {
			model.PulisciFiltro();
		}

		public void Command(object Sender, string Command, object Parameter) {
			if (Sender is BindableObject) {
				// The cell control's binding context identifies which row issued the command.
				if ((Sender as BindableObject).BindingContext is RigaOrdineModel) {
					var rigaOrdine = (Sender as BindableObject).BindingContext as RigaOrdineModel;
					if (rigaSelezionata_Event != null) {
						rigaSelezionata_Event(rigaOrdine, null);
					} else {
						return;
					}
					// Once the event has marked this row, the model clears the selection on every
					// other row and recomputes the totals label.
					model.DeselezionaTuttiTranneElemento(rigaOrdine);
					model.SetLabelCartiniTotali();
				}
			}
		}

		public void ItemSelected(object sender, EventArgs e) {
			if (sender is SuperListView) {
				var selectedItem = (sender as SuperListView).SelectedItem;
			}
		}
	}
}
