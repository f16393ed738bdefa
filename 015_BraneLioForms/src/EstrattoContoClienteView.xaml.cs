/*
 * Shows a list of per-customer statement entries and lets the user sort it through three header
 * buttons and filter it by text. The constructor creates the model, binds it and asks it to load
 * data. The header handlers share the highlighted button and a direction flag, then set a sort
 * code that Ordinamento uses to replace model.ListViewItemsFilter with a reordered collection.
 * Tapping a row stores it in cliente and raises clienteSelezionato.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using SignaturePad.Forms;
using DLToolkit.Forms.Controls;
using System.Threading.Tasks;

namespace BraneLio.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EstrattoContoClienteView : ContentView, IIdentity
	{

		public EstrattoContoClienteModel model;

		/// <summary>
		/// Starts as a detached ButtonExt, so the first header click can reset its colour without a
		/// null check; afterwards it holds the highlighted header button.
		/// </summary>
		private ButtonExt bPrevTipoOrdineSelected = new ButtonExt();
		public bool isOrdineCrescente;
		/// <summary>
		/// Sort code: 1 for code, 2 for description, 3 for balance, positive for ascending and
		/// negative for descending. It stays 0 until a header is clicked.
		/// </summary>
		private int TipoOrdinamento;

		private string filtro = string.Empty;

		public EstrattoContoClienteCellModel cliente;
		public string MyMBId { get { return "EstrattoContoClienteView"; } }

		public EstrattoContoClienteView()
		{
			model = new EstrattoContoClienteModel(MyMBId);
			// The binding context is set before InitializeComponent runs.
			this.BindingContext = model;

			InitializeComponent();

            // Passes the model's own codiceInternoCliente and null for the other nine arguments.
            model.LoadData(model.codiceInternoCliente, null, null, null, null, null, null, null, null,null);
		}



        #region OVERRIDE -------------------------------------------------------
        protected override void OnParentSet()
		{
			base.OnParentSet();
		}
#endregion




		public event EventHandler clienteSelezionato;

		void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
		{
            cliente = e.Item as EstrattoContoClienteCellModel;

			// The tapped cell is passed as the sender and the EventArgs are null, so subscribers
			// must read the sender. If the item is not a cell model, the sender is null.
			if (clienteSelezionato != null)
				clienteSelezionato(cliente, null);
		}

		async void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
		{  
		}


        public void ClickedCodice(object sender, EventArgs e)
        {
            // Clicking a new header highlights it and keeps the current direction. Clicking the
            // same header again flips the direction. Example: isOrdineCrescente starts false, so a
            // first click on Codice gives -1 and a second click gives 1.
            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 1 : -1;

            Ordinamento();

        }
        public void ClickedDescrizioneCliente(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 2 : -2;

            Ordinamento();
        }
        public void ClickedTotaleSaldo(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != sender as ButtonExt)
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = sender as ButtonExt;
            }
            else
            {
                isOrdineCrescente = !isOrdineCrescente;
            }
            TipoOrdinamento = isOrdineCrescente ? 3 : -3;

            Ordinamento();
        }


        public void Ordinamento()
        {
            int dummy;
            bool IdClientibool = false;

            // True if any CodiceCliente is not an integer. In that case the ascending code sort
            // compares strings: "10" comes before "9", where numeric order would give 9 then 10.
            IdClientibool = model.ListViewItemsFilter.Where(x => !int.TryParse(x.CodiceCliente, out dummy)).Count() > 0;

            // A code of 0, or any value not listed here, matches no case and leaves the list
            // unchanged.
            switch (TipoOrdinamento)
            {
                case 1:
                    {
                        
                            if (IdClientibool)
                        {
                                // Each case builds a new collection from the ordered items and
                                // assigns it, rather than sorting the existing instance in place.
                                model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderBy(x => x.CodiceCliente));
                            }else
                        {
                                model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderBy(x => int.Parse(x.CodiceCliente)));
                            }

                    }
                    break;

                case 2:
                    {
                        model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderBy(x => x.DescrizioneCliente));
                    }
                    break;

                case 3:
                    {
                        model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderBy(x => x.TotaleSaldoInt));
                    }
                    break;



                case -1:
                    {
                        model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderByDescending(x => x.CodiceCliente));
                    }
                    break;

                case -2:
                    {
                        model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderByDescending(x => x.DescrizioneCliente));
                    }
                    break;

                case -3:
                    {
                        model.ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(model.ListViewItemsFilter.OrderByDescending(x => x.TotaleSaldoInt));
                    }
                    break;
            }
        }




        private void Filtro_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke forwards the current text to the model's filter.
            model.SetFiltro(e.NewTextValue);
        }

        void FineInserimento(object sender, EventArgs e)
        {
            // A null bound text is treated as empty. The list selection is cleared before the
            // filter is applied again.
            filtro = model.enFiltro_Text ?? string.Empty;

            listaEstrattoContoPerCliente.SelectedItem = null;

            model.SetFiltro(filtro);
        }

        private void Filtro_PulisciClicked(object sender, EventArgs e)
        {
            filtro = string.Empty;
            model.enFiltro_Text = filtro;

            listaEstrattoContoPerCliente.SelectedItem = false;

            // Clearing reloads the data with every argument null, unlike the constructor, which
            // passes codiceInternoCliente.
            model.LoadData(null,null, null, null, null, null, null, null, null, null);

            SetFocusSulFiltro();
        }

        public void SetFocusSulFiltro()
        {
            // Waits 500 ms before focusing. The continuation may run off the UI thread, so Focus
            // is sent back through BeginInvokeOnMainThread.
            Task.Delay(500).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    filtroEstarttoConto.Focus();
                });
            });
        }


    }
}
