/*
 * View model for a customer account-statement list. LoadData fetches statement rows for the
 * current environment and the cached agent selection, collapses them into one total row per
 * customer, and wraps each in a cell model. SetFiltro narrows that per-customer set by text. Both
 * methods replace ListViewItemsFilter and refresh the count and balance labels. LoadData must run
 * before SetTotali or SetFiltro, because those read the lists it fills.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using System.Runtime.CompilerServices;
namespace BraneLio.Forms
{
	public class EstrattoContoClienteModel : INotifyPropertyChanged, IDisposable
	{
		private string _IDView;
		public List<RigaEstrattoConto> listaRigheEstrattoConto { get; set; }
		public List<RigaEstrattoConto> listaRigheEstrattoContoPerCliente { get; set; }
		/// <summary>
		/// Holds the unfiltered cell models. SetTotali totals this full list, not whatever
		/// ListViewItemsFilter currently shows.
		/// </summary>
		public List<EstrattoContoClienteCellModel> listaEstrattoContoPerCliente = null;
		public string codiceInternoCliente;
		public Cliente cliente;
		private ObservableCollection<EstrattoContoClienteCellModel> _ListViewItemsFilter;
		private Type _CellType;
		/// <summary>
		/// Starts with an empty collection so a bound view has something to show before LoadData
		/// runs.
		/// </summary>
		public EstrattoContoClienteModel(string IDView)
		{
			_IDView = IDView;
			ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>();
			CellType = typeof(EstrattoContoClienteCellView);
			numRow = 0;
			numCol = 1;
		}


		/// <summary>
		/// Callers replace this collection whole instead of editing it, so this setter's change
		/// notification is what makes a bound list redraw.
		/// </summary>
		public ObservableCollection<EstrattoContoClienteCellModel> ListViewItemsFilter
		{
			get { return _ListViewItemsFilter; }
			set
			{
				_ListViewItemsFilter = value;
				OnPropertyChanged("ListViewItemsFilter");
			}
		}
		public Type CellType
		{
			get
			{
				return _CellType;
			}
			set
			{
				_CellType = value;
				OnPropertyChanged("CellType");
			}
		}
		private int _numRow = 0;
		public int numRow
		{
			get
			{
				return _numRow;
			}
			set
			{
				_numRow = value;
				OnPropertyChanged("numRow");
			}
		}
		private int _numCol = 0;
		public int numCol
		{
			get
			{
				return _numCol;
			}
			set
			{
				_numCol = value;
				OnPropertyChanged("numCol");
			}
		}

		private bool _IsVisualizzaFiltro;
		public bool IsVisualizzaFiltro
		{
			get
			{
				return _IsVisualizzaFiltro;
			}
			set
			{
				_IsVisualizzaFiltro = value;
				OnPropertyChanged("IsVisualizzaFiltro");
			}
		}

		private string _enFiltro_Text;
		public string enFiltro_Text
		{
			get
			{
				return _enFiltro_Text;
			}
			set
			{
				_enFiltro_Text = value;
				OnPropertyChanged("enFiltro_Text");
			}
		}

		private string _TotaleClienti;
		public string TotaleClienti
		{
			get
			{
				return _TotaleClienti;
			}
			set
			{
				_TotaleClienti = value;
				OnPropertyChanged("TotaleClienti");
			}
		}

		private string _TotaleSaldoClienti;
		public string TotaleSaldoClienti
		{
			get { return _TotaleSaldoClienti; }
			set {
				_TotaleSaldoClienti = value;
				OnPropertyChanged("TotaleSaldoClienti");
			}
		}
		public string lbDescrizioneCliente { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbDescrizioneCliente"); } }
		public string lbCodiceCliente { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbCodiceCliente"); } }
		public string lbTotaleSaldo { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbTotaleSaldo"); } }
		public string lbPulisci { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbPulisci"); } }
		public string lbFiltro { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbFiltro"); } }
		public string lbClienti { get { return BraneLio.Forms.TranslateHelper.GetLabel(_IDView, "lbClienti"); } }

		/// <summary>
		/// The agent list actually used is the cached selection for the current environment, taken
		/// on the first line, whatever the caller passes in.
		/// </summary>
		public void LoadData(string codiceInternoCliente, Cliente clienteCorrente, DateTime? DaDataAperturaPartita, DateTime? ADataAperturaPartita, DateTime? DataChiusuraPartita, int? DaAnnoPartita, int? DaNumeroPartita, int? AAnnoPartita, int? ANumeroPartita, List<Login.BraneLio.Entity.Agente> la)
		{
			la = GestioneUtility.GetListaAgentiSelezionatiCache(Login.BraneLio.Ambiente.ambienteCorrente);

			//Eseguo l'estratto conto
			try
			{
				//prende tutto a prescindere dai parametri, per velocità
				listaRigheEstrattoConto = GestioneAmministrazioneEStatistiche.GetRigheEstrattoConto(Login.BraneLio.Ambiente.ambienteCorrente, clienteCorrente, null, null, null, null, null, null, null, la);
			}
			catch (Exception)
			{
				throw;
			}
			// If the fetch above throws, the exception propagates to the caller and no totals
			// are built.
			listaRigheEstrattoContoPerCliente = GestioneAmministrazioneEStatistiche.GetTotaliEstrattoContoXCliente(listaRigheEstrattoConto);

			// Builds one cell model per per-customer total row, keeping the order returned by the
			// totals call.
			listaEstrattoContoPerCliente = new List<EstrattoContoClienteCellModel>();

			foreach (var itemEc in listaRigheEstrattoContoPerCliente)
			{
				listaEstrattoContoPerCliente.Add(new EstrattoContoClienteCellModel(itemEc));
			}
			// Goes through the property setter, so bindings get notified of the new list.
			ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(listaEstrattoContoPerCliente);
			SetTotali();
		}

		public void SetTotali()
		{
			// With three customers this gives the translated label, then " : 3".
			TotaleClienti = TranslateHelper.GetLabel(_IDView, "lbClienti") + " : " + listaEstrattoContoPerCliente.Count().ToString();
			// Uses the current culture with two decimals. For example, a sum of 1234.5 shows as
			// "1,234.50" under en-US.
			TotaleSaldoClienti = listaEstrattoContoPerCliente.Sum(x => x.TotaleSaldoInt).ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
		}

		public void SetFiltro(string filtro)
		{
			// Matches the customer code or description as a case-insensitive substring, by
			// upper-casing both sides. An empty filter matches every customer, and a null filter
			// throws on ToUpper. It always starts from the full per-customer rows, so each call
			// replaces the previous filter rather than narrowing it further.
			var clienti = listaRigheEstrattoContoPerCliente.Where(x => x.ClienteCorrente.Codice.ToUpper().Contains(filtro.ToUpper()) || x.ClienteCorrente.Descrizione.ToUpper().Contains(filtro.ToUpper())).ToList();

			List<EstrattoContoClienteCellModel> listaClienti = new List<EstrattoContoClienteCellModel>();
		
			foreach (var itemClienti in clienti)
			{
				listaClienti.Add(new EstrattoContoClienteCellModel(itemClienti));
			}
			ListViewItemsFilter = new ObservableCollection<EstrattoContoClienteCellModel>(listaClienti);
			// Same label format as SetTotali, but counted and summed over the filtered list only.
			TotaleClienti = TranslateHelper.GetLabel(_IDView, "lbClienti") + " : " + listaClienti.Count().ToString();
			TotaleSaldoClienti = listaClienti.Sum(x => x.TotaleSaldoInt).ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The property setters pass their names explicitly, so the CallerMemberName default only
		/// applies to callers that omit the name.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Clears each cell model's link to its statement row before emptying the bound collection.
		/// This works even before LoadData, since the constructor already created the collection.
		/// </summary>
		public void Dispose()
		{
			listaRigheEstrattoConto = null;
			listaRigheEstrattoContoPerCliente = null;
			listaEstrattoContoPerCliente = null;
			foreach (var l in ListViewItemsFilter)
			{
				l.rigaEstrattoConto = null;
			}
			ListViewItemsFilter.Clear();
		}
	}
}
