/*
 * Builds a customer exposure report as an A4 PDF file entirely inside the constructor. It chooses
 * a label dictionary for the requested language and creates the output file in the environment's
 * base directory. It then attaches a page-footer helper, opens the document, and writes the logo,
 * the title, a customer data table and an exposure table. Finally it closes the document and the
 * stream. addEsposizioneCliente fetches the figures through calcolaEsposizioneCliente, and the
 * IsVisibile properties decide which optional rows it writes. Every visible caption comes from
 * _labelDictionary through Utility_PDF.GetLabel, so it follows codiceLingua.
 */
using System;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;
using System.Collections;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;


namespace Login.PDFTextViewer.iOS
{
	public class PDFEsposizione
	{
		public Login.BraneLio.Entity.Cliente cliente_;

		public Document document;
		public PdfPTable datiClienteTable;
		public PdfPTable esposizioneTable;
		public Stream output;
		public PdfWriter writer;
		public Font titleFont;
		public Font subTitleFont;
		public Font boldTableFont;
		public Font boldTableFontRED;
		public Font endingMessageFont;
		public Font bodyFont;
		public Font redBoltFont;
		public Font greenBoltFont;
		public Font boldFont;
		public Login.BraneLio.Entity.Esposizione esposizione_;
		public string nomeFile;
		public Font font12Black;

		/// <summary>
		/// Set once in the constructor and read by both table builders. It is either the shared
		/// cached dictionary or a dictionary freshly loaded for another language.
		/// </summary>
		private readonly IDictionary _labelDictionary;

		public PDFEsposizione(Login.BraneLio.Entity.Cliente cliente, string codiceLingua)
		{

			cliente_ = cliente;

			// Labels for the current user's own culture come from the cache; any other language
			// code loads its labels separately.
			if (codiceLingua != Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
			{
				_labelDictionary = GestioneUtility.GetLabels(Login.BraneLio.Ambiente.ambienteCorrente, codiceLingua);
			}
			else
			{
				_labelDictionary = CacheUtility.LabelDictionary;
			}

			// A4 page with margins, in points, of 20 left, 20 right, 25 top and 25 bottom.
			document = new Document(PageSize.A4, 20f, 20f, 25f, 25f);
			DateTime today = DateTime.Today.ToLocalTime();

			// Day, month and year are joined without padding or separators, so day 5 and month 3
			// give "53" before the year. Because the file opens with FileMode.Create, a second
			// report for the same customer on the same day replaces the first.
			nomeFile = "Esposizione_Cliente_" + cliente_.Codice + "_" + today.Day.ToString() + today.Month + today.Year;
			output = new FileStream(Path.Combine(Login.BraneLio.Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);

			// The writer and its page event must be attached before document.Open. Otherwise
			// OnOpenDocument never runs and the footer template it creates stays null.
			writer = PdfWriter.GetInstance(document, output);
			PageEventHelper pageEventHelper = new PageEventHelper();
			writer.PageEvent = pageEventHelper;

			document.Open();
			titleFont = FontFactory.GetFont("Arial", 18, Font.BOLD);
			subTitleFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
			boldTableFont = FontFactory.GetFont("Arial", 10, Font.BOLD);
			boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
			endingMessageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
			bodyFont = FontFactory.GetFont("Arial", 10, Font.NORMAL);
			boldFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
			redBoltFont = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
			greenBoltFont = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.GREEN);
			font12Black = FontFactory.GetFont("Arial", 12, Font.NORMAL, Color.BLACK);

			// Both helpers return the document, which is reassigned. The order of these four steps
			// is the order in which logo, title, customer table and exposure table appear in the
			// file.
			document = Utility_PDF.addLogoA4(document, GestioneLoghi.GetLogo2(Login.BraneLio.Ambiente.ambienteCorrente));
			document = Utility_PDF.addTitoloA4(document, Utility_PDF.GetLabel("PDFEsposizione.EsposizioneCliente", _labelDictionary), titleFont, font12Black);
			addCustomerInfoTable(cliente_);
			addEsposizioneCliente(cliente_);
			// Closing the document fires OnCloseDocument, which writes the final page count into
			// every footer.
			document.Close();
			output.Close();

		}

		/// <summary>
		/// Each optional-row property reads its parameter from GestioneParametri on every access;
		/// nothing is cached here.
		/// </summary>
		public bool IsVisibilePrebolleNonEvase
		{
			get
			{
				return GestioneParametri.IsAbilitataVisualizzazionePrebolleNonEvase(Login.BraneLio.Ambiente.ambienteCorrente);
			}
		}
		public bool IsVisibileCaparre
		{
			get
			{
				return GestioneParametri.IsAbilitataVisualizzazioneCaparre(Login.BraneLio.Ambiente.ambienteCorrente);
			}
		}
		public bool IsVisibileAccontiFatturati
		{
			get
			{
				return GestioneParametri.IsAbilitataVisualizzazioneAccontiFatturati(Login.BraneLio.Ambiente.ambienteCorrente);
			}
		}
		public bool IsVisibileFidoAssicurato
		{
			get
			{
				return GestioneParametri.IsAbilitataVisualizzazioneFidoAssicurato(Login.BraneLio.Ambiente.ambienteCorrente);
			}
		}
		public bool IsVisibileFidoInterno
		{
			get
			{
				return GestioneParametri.IsAbilitataVisualizzazioneFidoInterno(Login.BraneLio.Ambiente.ambienteCorrente);
			}
		}
		/// <summary>
		/// Looks up the figures by cliente_.CodiceInterno, so the result follows the customer given
		/// to the constructor; the argument is not read.
		/// </summary>
		public void calcolaEsposizioneCliente(Login.BraneLio.Entity.Cliente cliente)
		{
			esposizione_ = Login.BraneLio.Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetEsposizione(cliente_.CodiceInterno);
		}

		/// <summary>
		/// Fills a four-column table: a caption column, then the Scaduto, DaScadere and Totale
		/// columns. PdfPTable fills cells left to right and wraps after four, so every row here
		/// adds exactly four cells. A short row would push every later value into the wrong column.
		/// </summary>
		public void addEsposizioneCliente(Login.BraneLio.Entity.Cliente cliente)
		{
			calcolaEsposizioneCliente(cliente);

			esposizioneTable = new PdfPTable(4);
			esposizioneTable.HorizontalAlignment = Element.ALIGN_RIGHT;
			esposizioneTable.SpacingBefore = 10f;
			esposizioneTable.SpacingAfter = 10f;

			esposizioneTable.LockedWidth = true;
			esposizioneTable.TotalWidth = 560f;
			esposizioneTable.DefaultCell.Border = Rectangle.NO_BORDER;

			esposizioneTable.HorizontalAlignment = Element.ALIGN_CENTER;
			// Four equal columns of 140 points, adding up to the locked 560-point width.
			esposizioneTable.SetWidths(new float[] { 140f, 140f, 140f, 140f });



			// Header row: an empty corner cell, then three column captions. HorizontalAlignment 1
			// centres a cell's text, while the figure cells below use 2, which right-aligns them.
			esposizioneTable.AddCell(new Phrase("", boldTableFont));
			PdfPCell emptyCell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Scaduto", _labelDictionary), bodyFont));
			emptyCell.HorizontalAlignment = 1;
			esposizioneTable.AddCell(emptyCell);

			PdfPCell emptyCell2 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.DaScadere", _labelDictionary), bodyFont));
			emptyCell2.HorizontalAlignment = 1;
			esposizioneTable.AddCell(emptyCell2);
			PdfPCell emptyCell3 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Totale", _labelDictionary), bodyFont));
			emptyCell3.HorizontalAlignment = 1;
			esposizioneTable.AddCell(emptyCell3);

			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.EspRimesse", _labelDictionary), boldTableFont));
			// Amounts are printed with plain ToString(), so their decimal format follows the
			// current culture.
			PdfPCell eRSCell = new PdfPCell(new Phrase(esposizione_.EsposizioneRimessaScaduto.ToString(), bodyFont));
			eRSCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eRSCell);
			PdfPCell eRDCell = new PdfPCell(new Phrase(esposizione_.EsposizioneRimessaDaScadere.ToString(), bodyFont));
			eRDCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eRDCell);
			PdfPCell eRTCell = new PdfPCell(new Phrase(esposizione_.EsposizioneRimessaTotale.ToString(), bodyFont));
			eRTCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eRTCell);

			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.EspCambiaria", _labelDictionary), boldTableFont));
			PdfPCell eCaSCell = new PdfPCell(new Phrase(esposizione_.EsposizioneCambiariaScaduto.ToString(), bodyFont));
			eCaSCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eCaSCell);
			PdfPCell eCaDCell = new PdfPCell(new Phrase(esposizione_.EsposizioneCambiariaDaScadere.ToString(), bodyFont));
			eCaDCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eCaDCell);
			PdfPCell eCaTCell = new PdfPCell(new Phrase(esposizione_.EsposizioneCambiariaTotale.ToString(), bodyFont));
			eCaTCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(eCaTCell);

			// From this row on, the Scaduto cell is an empty phrase. From the Caparre row down,
			// both of the first two figure cells are empty, which places the single value under
			// the Totale column.
			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.BolleNonFatturate", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			PdfPCell bolleDSCell = new PdfPCell(new Phrase(esposizione_.BolleNonFatturateDaScadere.ToString(), bodyFont));
			bolleDSCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(bolleDSCell);
			PdfPCell bollefTCell = new PdfPCell(new Phrase(esposizione_.BolleNonFatturateTotale.ToString(), bodyFont));
			bollefTCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(bollefTCell);

			// When a parameter is off, its whole four-cell row is skipped, so the columns of later
			// rows stay aligned.
			if (IsVisibilePrebolleNonEvase)
			{
				esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.PrebolleNonEvase", _labelDictionary), boldTableFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				PdfPCell preBolleDSCell = new PdfPCell(new Phrase(esposizione_.PrebolleNonEvaseDaScadere.ToString(), bodyFont));
				preBolleDSCell.HorizontalAlignment = 2;
				esposizioneTable.AddCell(preBolleDSCell);
				PdfPCell preBollefTCell = new PdfPCell(new Phrase(esposizione_.PrebolleNonEvaseTotale.ToString(), bodyFont));
				preBollefTCell.HorizontalAlignment = 2;
				esposizioneTable.AddCell(preBollefTCell);
			}

			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.OrdiniNonEvasi", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			PdfPCell ordineDSCell = new PdfPCell(new Phrase(esposizione_.OrdiniNonEvasiDaScadere.ToString(), bodyFont));
			ordineDSCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(ordineDSCell);
			PdfPCell ordineTCell = new PdfPCell(new Phrase(esposizione_.OrdiniNonEvasiTotale.ToString(), bodyFont));
			ordineTCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(ordineTCell);
			if (IsVisibileCaparre)
			{
				esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Caparre", _labelDictionary), boldTableFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				PdfPCell accontiNFCell = new PdfPCell(new Phrase(esposizione_.Caparre.ToString(), bodyFont));
				accontiNFCell.HorizontalAlignment = 2;
				esposizioneTable.AddCell(accontiNFCell);
			}


			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Acconti", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			PdfPCell accontiFCell = new PdfPCell(new Phrase(esposizione_.AccontiNonFatturati.ToString(), bodyFont));
			accontiFCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(accontiFCell);
			if (IsVisibileAccontiFatturati)
			{
				esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.AccontiFatturati", _labelDictionary), boldTableFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				PdfPCell accontiNFCAT = new PdfPCell(new Phrase(esposizione_.AccontiFatturati.ToString(), bodyFont));
				accontiNFCAT.HorizontalAlignment = 2;
				esposizioneTable.AddCell(accontiNFCAT);
			}
			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Totale", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			// The overall total and the Differenza row are printed in red bold, while the Fido
			// rows use green bold.
			PdfPCell totaleVCell = new PdfPCell(new Phrase(esposizione_.Totale.ToString(), redBoltFont));
			totaleVCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(totaleVCell);
			if (IsVisibileFidoAssicurato)
			{
				esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.FidoAssicurato", _labelDictionary), boldTableFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				PdfPCell fidoAssicurato = new PdfPCell(new Phrase(esposizione_.FidoCliente.ToString(), greenBoltFont));
				fidoAssicurato.HorizontalAlignment = 2;
				esposizioneTable.AddCell(fidoAssicurato);
			}
			if (IsVisibileFidoInterno)
			{
				esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.FidoInterno", _labelDictionary), boldTableFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				esposizioneTable.AddCell(new Phrase("", bodyFont));
				PdfPCell fidoExtra = new PdfPCell(new Phrase(esposizione_.FidoExtra.ToString(), greenBoltFont));
				fidoExtra.HorizontalAlignment = 2;
				esposizioneTable.AddCell(fidoExtra);
			}
			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.FidoTotale", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			PdfPCell fidoTotale = new PdfPCell(new Phrase(esposizione_.FidoTotale.ToString(), greenBoltFont));
			fidoTotale.HorizontalAlignment = 2;
			esposizioneTable.AddCell(fidoTotale);
			esposizioneTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Differenza", _labelDictionary), boldTableFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			esposizioneTable.AddCell(new Phrase("", bodyFont));
			PdfPCell differenzaVCell = new PdfPCell(new Phrase(esposizione_.Differenza.ToString(), redBoltFont));
			differenzaVCell.HorizontalAlignment = 2;
			esposizioneTable.AddCell(differenzaVCell);


			// The table is added only after all rows are built, so it lands below the customer
			// table that the constructor added first.
			document.Add(esposizioneTable);

		}
		/// <summary>
		/// Two columns of 100 and 460 points, filled as caption/value pairs. The third pair has an
		/// empty caption, which puts the customer description directly under the code.
		/// </summary>
		public void addCustomerInfoTable(Login.BraneLio.Entity.Cliente cliente)
		{
			datiClienteTable = new PdfPTable(2);
			datiClienteTable.HorizontalAlignment = Element.ALIGN_RIGHT;
			datiClienteTable.SpacingBefore = 10f;
			datiClienteTable.SpacingAfter = 10f;

			datiClienteTable.LockedWidth = true;
			datiClienteTable.TotalWidth = 560f;
			datiClienteTable.DefaultCell.Border = Rectangle.NO_BORDER;

			datiClienteTable.SetWidths(new float[] { 100f, 460f });

			datiClienteTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Data:", _labelDictionary), boldTableFont));
			// The date text follows the thread's current culture, not codiceLingua.
			datiClienteTable.AddCell(new Phrase(DateTime.Today.ToLocalTime().ToLongDateString(), bodyFont));
			datiClienteTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFEsposizione.Cliente:", _labelDictionary), boldTableFont));
			datiClienteTable.AddCell(new Phrase(cliente.Codice, bodyFont));
			datiClienteTable.AddCell(new Phrase("", boldTableFont));
			datiClienteTable.AddCell(new Phrase(cliente.Descrizione, bodyFont));

			string idFiscale, tipoIdFiscale;
			// When isPersonaFisicaOGiuridica is true, the row shows CodiceFiscale with the CF
			// label; otherwise it shows PartitaIVA with the PIva label. If the chosen field holds
			// null, ToString throws and the report is not finished.
			if (cliente.isPersonaFisicaOGiuridica)
			{
				idFiscale = cliente.CodiceFiscale.ToString();
				tipoIdFiscale = Utility_PDF.GetLabel("PDFEsposizione.CF:", _labelDictionary);
			}
			else
			{
				idFiscale = cliente.PartitaIVA.ToString();
				tipoIdFiscale = Utility_PDF.GetLabel("PDFEsposizione.PIva:", _labelDictionary);
			}
			datiClienteTable.AddCell(new Phrase(tipoIdFiscale, boldTableFont));
			datiClienteTable.AddCell(new Phrase(idFiscale, bodyFont));

			document.Add(datiClienteTable);

		}


	}
}
