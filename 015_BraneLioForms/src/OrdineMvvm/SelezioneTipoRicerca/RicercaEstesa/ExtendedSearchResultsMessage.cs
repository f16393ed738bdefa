using System.Collections.Generic;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa
{
	/// <summary>
	/// Classe che racchiude tutti i campi possibili in un'unita per comodità
	/// </summary>
	public class ExtendedSearchResultsMessage
	{
		/// <summary>
		/// Codice articolo
		/// </summary>
		public ParametroRicercaStringa CodiceArticolo { get; set; }

		/// <summary>
		/// Article code as known by the customer.
		/// </summary>
		public ParametroRicercaStringa CodiceArticoloCliente { get; set; }

		/// <summary>
		/// Article code as known by the supplier.
		/// </summary>
		public ParametroRicercaStringa CodiceArticoloFornitore { get; set; }

		/// <summary>
		/// Barcode inserito
		/// </summary>
		public ParametroRicercaStringa BarcodeArticolo { get; set; }

		/// <summary>
		/// Codice interno inserito
		/// </summary>
		public ParametroRicercaStringa CodiceArticoloInterno { get; set; }

		/// <summary>
		/// Descrizione articolo
		/// </summary>
		public ParametroRicercaStringa DescrizioneArticolo { get; set; }

		/// <summary>
		/// Stato
		/// </summary>
		public ParametroRicercaStringa Stato { get; set; }

		/// <summary>
		/// Marca
		/// </summary>
		public ParametroRicercaStringa Marca { get; set; }

		/// <summary>
		/// Gruppo
		/// </summary>
		public ParametroRicercaStringa Gruppo { get; set; }

		/// <summary>
		/// Tipologia
		/// </summary>
		public ParametroRicercaStringa Tipologia { get; set; }

		/// <summary>
		/// Categoria di stoccaggio
		/// </summary>
		public ParametroRicercaStringa CategoriaStoccaggio { get; set; }

		/// <summary>
		/// Filter on articles already sold to the customer.
		/// </summary>
		public ParametroRicercaStringa VendutoCliente { get; set; }

		/// <summary>
		/// Filter restricting the search to catalogue articles.
		/// </summary>
		public ParametroRicercaStringa ArticoliXCatalogo { get; set; }

		public List<ExtendedSearchProperty> ExtendedProperties { get; set; }
	}
}
